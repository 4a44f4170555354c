using System;

namespace PritaNix {
    /// <summary>
    /// A tab's view failed to navigate: the view's events give the shell item, an extra view's own
    /// check gives only the path.
    /// </summary>
    internal sealed class NavigationFailedEventArgs : EventArgs {
        private string path;

        public ShellItem ShellItem { get; set; }

        /// <summary>
        /// The path given, else the shell item's path; null when neither is known.
        /// </summary>
        public string Path {
            get { return path ?? ShellItem?.Path; }
            set { path = value; }
        }
    }
}
