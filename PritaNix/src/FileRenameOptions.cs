/*
 * Holds the settings for one file rename run: find and replace text with case and regex switches,
 * the scope (selection only, or subfolders to a given depth), which targets to rename, how name
 * collisions are handled, and consecutive numbering from a start value by an increment that can
 * restart in each folder.
 */
namespace PritaNix {
    internal sealed class FileRenameOptions {
        public FileRenameOptions(string strFind, string strReplace, bool fCaseSensitive, bool fUseRegex, bool fSelection, bool fSubFolder, int depth, FileRenameTargets targets, FileRenameCollision collision, bool fConsecutive, bool fResetNumPerFolder, int start, int increment) {
            FindString = strFind;
            ReplaceString = strReplace;
            CaseSensitive = fCaseSensitive;
            UseRegex = fUseRegex;
            SelectionScope = fSelection;
            Subfolder = fSubFolder;
            Depth = depth;
            Targets = targets;
            Collision = collision;
            Consecutive = fConsecutive;
            ConsecutivePerFolder = fResetNumPerFolder;
            Start = start;
            Increment = increment;
        }

        public string FindString { get; set; }
        public string ReplaceString { get; set; }
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Only the find text, replace text and case switch can change after construction; every
        /// setting from here down is fixed by the constructor.
        /// </summary>
        public bool UseRegex { get; private set; }
        public bool SelectionScope { get; private set; }
        public bool Subfolder { get; private set; }
        public int Depth { get; private set; }
        public FileRenameTargets Targets { get; private set; }
        public FileRenameCollision Collision { get; private set; }
        public bool Consecutive { get; private set; }
        public bool ConsecutivePerFolder { get; private set; }
        public int Start { get; private set; }
        public int Increment { get; private set; }
    }
}
