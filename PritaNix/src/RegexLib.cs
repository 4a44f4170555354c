/*
 * Holds regular expressions for the tokens used in command templates: percent-delimited
 * placeholders, numbered sub-command, sibling and data-slot references, event-data tokens, quoted
 * list items and list-rename tokens. Each property builds its Regex on first access and keeps it
 * in a static field for later calls. Patterns without IgnoreCase are case-sensitive, so each
 * lowercase token and its uppercase NonQuoted partner are matched separately.
 */
using System.Text.RegularExpressions;

namespace PritaNix
{
    internal static class RegexLib
    {
        static Regex reFile;
        public static Regex File
        {
            get
            {
                if (reFile == null)
                {
                    // Case-sensitive, so "%F%" is left to FileNonQuoted. Compiled costs more up
                    // front in exchange for faster matching on later uses.
                    reFile = new Regex("%f%", RegexOptions.Compiled);
                }
                return reFile;
            }
        }

        static Regex reFileNQ;
        public static Regex FileNonQuoted
        {
            get
            {
                if (reFileNQ == null)
                {
                    // Uppercase counterpart of File.
                    reFileNQ = new Regex("%F%", RegexOptions.Compiled);
                }
                return reFileNQ;
            }
        }

        static Regex reDirs;
        public static Regex Directory
        {
            get
            {
                if (reDirs == null)
                {
                    // Matches only the exact "%d%"; "%D%" belongs to DirectoryNonQuoted.
                    reDirs = new Regex("%d%", RegexOptions.Compiled);
                }
                return reDirs;
            }
        }

        static Regex reDirsNQ;
        public static Regex DirectoryNonQuoted
        {
            get
            {
                if (reDirsNQ == null)
                {
                    reDirsNQ = new Regex("%D%", RegexOptions.Compiled);
                }
                return reDirsNQ;
            }
        }

        static Regex reSlct;
        public static Regex Selection
        {
            get
            {
                if (reSlct == null)
                {
                    // Matches only "%s%"; "%S%" belongs to SelectionNonQuoted.
                    reSlct = new Regex("%s%", RegexOptions.Compiled);
                }
                return reSlct;
            }
        }

        static Regex reSlctNQ;
        public static Regex SelectionNonQuoted
        {
            get
            {
                if (reSlctNQ == null)
                {
                    reSlctNQ = new Regex("%S%", RegexOptions.Compiled);
                }
                return reSlctNQ;
            }
        }

        static Regex reCrnt;
        public static Regex CurrentDirectory
        {
            get
            {
                if (reCrnt == null)
                {
                    // Does not match inside "%cd%", because "%c%" needs a percent sign right after
                    // the c.
                    reCrnt = new Regex("%c%", RegexOptions.Compiled);
                }
                return reCrnt;
            }
        }

        static Regex reCrntNQ;
        public static Regex CurrentDirectoryNonQuoted
        {
            get
            {
                if (reCrntNQ == null)
                {
                    reCrntNQ = new Regex("%C%", RegexOptions.Compiled);
                }
                return reCrntNQ;
            }
        }

        static Regex reDrCr;
        public static Regex CurrentOrSelectedDir
        {
            get
            {
                if (reDrCr == null)
                {
                    // Case-sensitive, so "%CD%" is matched only by CurrentOrSelectedDirNonQuoted.
                    reDrCr = new Regex("%cd%", RegexOptions.Compiled);
                }
                return reDrCr;
            }
        }

        static Regex reDrCrNQ;
        public static Regex CurrentOrSelectedDirNonQuoted
        {
            get
            {
                if (reDrCrNQ == null)
                {
                    reDrCrNQ = new Regex("%CD%", RegexOptions.Compiled);
                }
                return reDrCrNQ;
            }
        }

        static Regex reSubCommand;
        public static Regex SubCommand
        {
            get
            {
                if (reSubCommand == null)
                {
                    // Group 1 captures the digits: "%#12%" gives "12". "%#%" does not match,
                    // because at least one digit is required.
                    reSubCommand = new Regex("%#(\\d+)%", RegexOptions.Compiled);
                }
                return reSubCommand;
            }
        }

        static Regex reSibling;
        public static Regex SiblingCommand
        {
            get
            {
                if (reSibling == null)
                {
                    // Same shape as SubCommand with '&': "%&3%" gives group 1 "3".
                    reSibling = new Regex("%&(\\d+)%", RegexOptions.Compiled);
                }
                return reSibling;
            }
        }

        static Regex reAll;
        public static Regex ApplicationLauncherTokens
        {
            get
            {
                if (reAll == null)
                {
                    // Case-insensitive, so "%F%", "%Cd%" and "%TabPath%" all match. "%cd%" still
                    // matches even though "c" is listed first, because the closing % forces
                    // backtracking to "cd".
                    reAll = new Regex("%(f|d|s|c|cd|n|tab|tabpath)%", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                return reAll;
            }
        }

        static Regex reName;
        public static Regex DisplayName
        {
            get
            {
                if (reName == null)
                {
                    // Case-insensitive, so "%N%" matches too.
                    reName = new Regex("%n%", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                return reName;
            }
        }

        static Regex reWoringDirectorySet;
        public static Regex WorkingDirectoryTokenSet
        {
            get
            {
                if (reWoringDirectorySet == null)
                {
                    // Case-insensitive subset of the launcher tokens: "%d%", "%s%" and "%cd%" in
                    // any case.
                    reWoringDirectorySet = new Regex("%(d|s|cd)%", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
                return reWoringDirectorySet;
            }
        }

        static Regex reTabID;
        public static Regex TabID
        {
            get
            {
                if(reTabID == null)
                {
                    // Not compiled, and case-insensitive. It does not match inside "%tabpath%",
                    // because a percent sign must follow "tab".
                    reTabID = new Regex("%tab%", RegexOptions.IgnoreCase);
                }
                return reTabID;
            }
        }

        static Regex reTabPath;
        public static Regex TabPath
        {
            get
            {
                if(reTabPath == null)
                {
                    reTabPath = new Regex("%tabpath%", RegexOptions.IgnoreCase);
                }
                return reTabPath;
            }
        }

        static Regex reDataSlot;
        public static Regex DataSlot
        {
            get
            {
                if(reDataSlot == null)
                {
                    // The dollar sign is escaped to match literally: "%$5%" gives group 1 "5".
                    reDataSlot = new Regex("%\\$(\\d+)%", RegexOptions.Compiled);
                }
                return reDataSlot;
            }
        }

        static Regex reEventDataStr;
        public static Regex EventDataString
        {
            get
            {
                if(reEventDataStr == null)
                {
                    // Case-insensitive literal token, not compiled.
                    reEventDataStr = new Regex("%eventdata_str%", RegexOptions.IgnoreCase);
                }
                return reEventDataStr;
            }
        }

        static Regex reEventDataKey;
        public static Regex EventDataKey
        {
            get
            {
                if(reEventDataKey == null)
                {
                    // Case-insensitive literal token, not compiled.
                    reEventDataKey = new Regex("%eventdata_key%", RegexOptions.IgnoreCase);
                }
                return reEventDataKey;
            }
        }

        static Regex reQuoteConcat;
        public static Regex QuoteConcat
        {
            get
            {
                if(reQuoteConcat == null)
                {
                    // Matches a non-empty double-quoted run, followed by optional spaces, an
                    // optional comma and more spaces. Group 1 is the text inside the quotes, so
                    // "\"a b\" , \"c\"" gives two matches, "a b" and "c". Empty quotes do not
                    // match.
                    reQuoteConcat = new Regex("\"([^\"]+)\" *,? *");
                }
                return reQuoteConcat;
            }
        }

        static Regex reListRenameTokens;
        public static Regex ListRenameTokens
        {
            get
            {
                if (reListRenameTokens == null)
                {
                    // Matches $ followed by digits, &, _, x or w (any case), or by {text}, with
                    // the braces' content in group 2, or by [m-n], with m and n in groups 3 and 4.
                    // Example: "$[2-5]" gives group 3 "2" and group 4 "5".
                    reListRenameTokens = new Regex("\\$(\\d+|&|_|x|w|{([^}]+)}|\\[(\\d+)-(\\d+)\\])", RegexOptions.IgnoreCase);
                }
                return reListRenameTokens;
            }
        }

        static Regex reListRenameTokens2Pass;
        public static Regex ListRenameTokens2Pass
        {
            get
            {
                if(reListRenameTokens2Pass == null)
                {
                    // Matches $L[...], $U[...] or $I[...] in any case. The bracket content is in
                    // group 2, 3 or 4 respectively, so "$U[abc]" gives group 3 "abc". It cannot
                    // contain a closing bracket.
                    reListRenameTokens2Pass = new Regex("\\$(L\\[([^\\]]+)\\]|U\\[([^\\]]+)\\]|I\\[([^\\]]+)\\])", RegexOptions.IgnoreCase);
                }
                return reListRenameTokens2Pass;
            }
        }

        static Regex reConsecutiveRenameToken;
        public static Regex ConsecutiveToken
        {
            get
            {
                if(reConsecutiveRenameToken == null)
                {
                    // Each run of question marks is one match: "a??b?" yields "??" and "?".
                    reConsecutiveRenameToken = new Regex("\\?+");
                }
                return reConsecutiveRenameToken;
            }
        }
    }
}
