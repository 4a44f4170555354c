/*
 * Carries the options for one rename request, the pattern compiled from them and the results of a
 * preview fetch. CreateRegex must run before Regex is read. It compiles FindString either as a
 * regular expression or, through parseWildCards, as a wildcard pattern, ignoring case unless
 * CaseSensitive is set. In List mode an empty FindString becomes '.+'. FileRenamer fills
 * FetchedItems and UnfetchedItems, sets Canceled when a fetch is superseded, and then calls
 * FetchCallback.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PritaNix
{
    internal sealed class FileRenameCommand
    {
        public FileRenameCommand(FileRenameMode mode)
        {
            this.Mode = mode;
        }

        #region User Params

        #region Mode

        public FileRenameMode Mode { get; set; }
        #endregion


        #region General

        public String FindString { get; set; }
        public String ReplaceString { get; set; }
        public Boolean CaseSensitive { get; set; }
        public Boolean UseRegex { get; set; }

        // NameMode
        public Boolean SelectionScope { get; set; }
        public Boolean Subfolder { get; set; }
        public Int32 Depth { get; set; }
        public FileRenameTargets Targets { get; set; }
        public FileOperationCollision Collision { get; set; }
        public Boolean Consecutive { get; set; }
        public Boolean ConsecutivePerFolder { get; set; }
        public Int32 Start { get; set; }
        public Int32 Increment { get; set; }
        #endregion


        public Regex Regex { get; set; }
        public void CreateRegex()
        {
            try
            {
                if (Mode == FileRenameMode.List && string.IsNullOrEmpty(FindString))
                    Regex = new Regex(".+");
                else
                {
                    Regex = new Regex(UseRegex ? FindString : parseWildCards(FindString), CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                }
            }
            catch
            {
                // A null or malformed pattern throws above. A null Regex is the failure signal
                // that FileRenamer checks before fetching or renaming.
                Regex = null;
            }
        }
        static Regex reWildcard1 = new Regex(@"^\\\*");
        static Regex reWildcard2 = new Regex(@"\\\*$");

        /// <summary>
        /// Example: '*.txt' escapes to '\*\.txt', and the leading escaped star becomes '^.*',
        /// giving '^.*\.txt', which is not anchored at the end. Inner '*' and '?' become '.*' and
        /// '.'.
        /// </summary>
        static string parseWildCards(string str)
        {
            string result = Regex.Escape(str);
            result = reWildcard1.Replace(result, "^.*");
            result = reWildcard2.Replace(result, @".*$");
            return result.Replace("\\*", ".*").Replace("\\?", ".");
        }

        #region Fetch

        public Action<FileRenameCommand> FetchCallback { get; set; }

        #region FetchedItems


        public List<FileRenameTargetInfo> FetchedItems { get; set; }
        public List<FileRenameTargetInfo> UnfetchedItems { get; set; }

        #endregion
        #endregion



        #region List

        public List<String> Paths { get; set; }

        public List<String> Names { get; set; }

        public Boolean PreserveExt { get; set; }
        #endregion

        public Boolean Canceled { get; set; }
        #endregion
    }
}
