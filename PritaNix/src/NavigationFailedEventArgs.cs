using System;

namespace PritaNix {
    /// <summary>
    /// A tab's view could not go to a place: the item, or its path when there is no item.
    /// </summary>
    internal sealed class NavigationFailedEventArgs : EventArgs {
        public ShellItem ShellItem { get; set; }
        public string Path { get; set; }
    }
}
