using System;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// What a launcher, recent file or versatile bar item runs: path, arguments and working
    /// directory. Token replacement changes those three; the Original ones keep the stored values.
    /// </summary>
    internal sealed class MenuItemArguments {
        public string[] arrRecentFileData;

        public MenuItemArguments(string path, string argument, string workingDirectory, int keyShortcut, MenuGenre genre) {
            Path = OriginalPath = path;
            Argument = OriginalArgument = argument;
            WorkingDirectory = OriginalWorkingDirectory = workingDirectory;
            KeyShortcut = keyShortcut;
            Genre = genre;
            WindowStyle = SHOWWINDOW.SHOWNORMAL;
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
        public MenuTarget Target { get; set; }
        public string DisplayName { get; set; }
        public string IconResource { get; set; }
        public string RegistryKeyPath { get; set; }
        public bool IsEmpty { get; set; }
        public bool TokenReplaced { get; set; }
        public SHOWWINDOW WindowStyle { get; set; }
        public bool WaitOnReturn { get; set; }
        public bool Scripting { get; set; }

        /// <summary>
        /// The place in a travel or branch menu; IsBack for the back side of the travel log.
        /// </summary>
        public int Index { get; set; }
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
    }
}
