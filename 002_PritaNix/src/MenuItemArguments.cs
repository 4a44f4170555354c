using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// What a launcher or group menu item starts: path, arguments and working directory (the
    /// Original ones keep the values before their tokens were replaced), with its shortcut key,
    /// icon and how the program is run.
    /// </summary>
    internal sealed class MenuItemArguments {
        public MenuItemArguments(string path, string argument, string workingDirectory, int keyShortcut, MenuGenre genre) {
            Path = OriginalPath = path;
            Argument = OriginalArgument = argument;
            WorkingDirectory = OriginalWorkingDirectory = workingDirectory;
            KeyShortcut = keyShortcut;
            Genre = genre;
            WindowStyle = SHOWWINDOW.SHOWNORMAL;
            // A namespace path ("::{CLSID}") is a virtual folder; anything else is started as a file.
            Target = path != null && path.StartsWith("::") ? MenuTarget.VirtualFolder : MenuTarget.File;
        }

        public string Path { get; set; }
        public string Argument { get; set; }
        public string WorkingDirectory { get; set; }
        public string OriginalPath { get; set; }
        public string OriginalArgument { get; set; }
        public string OriginalWorkingDirectory { get; set; }
        public int KeyShortcut { get; set; }
        public MenuGenre Genre { get; private set; }
        public string DisplayName { get; set; }
        public string IconResource { get; set; }
        public MenuTarget Target { get; set; }

        /// <summary>
        /// The place of the item in its list.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// A placeholder with nothing to start.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// The registry key the launcher item is stored under.
        /// </summary>
        public string RegistryKeyPath { get; set; }

        /// <summary>
        /// Started by a script: the window style and waiting come from the script.
        /// </summary>
        public bool Scripting { get; set; }
        public SHOWWINDOW WindowStyle { get; set; }
        public bool WaitOnReturn { get; set; }
        public bool TokenReplaced { get; set; }

        /// <summary>
        /// A navigation history item that lies back (not forward) from the current location.
        /// </summary>
        public bool IsBack { get; set; }

        /// <summary>
        /// Puts back the path, arguments and working directory from before their tokens were
        /// replaced, so the tokens can be replaced anew.
        /// </summary>
        public void RestoreOriginalArgs() {
            Path = OriginalPath;
            Argument = OriginalArgument;
            WorkingDirectory = OriginalWorkingDirectory;
            TokenReplaced = false;
        }

        /// <summary>
        /// The recent file entry the item was made from, as RecentFileManager keeps it.
        /// </summary>
        public string[] arrRecentFileData;
    }
}
