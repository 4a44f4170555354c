using System;

namespace PritaNix {
    /// <summary>
    /// The command a command button stands for (ICommandButton.CommandItem): the shell item it
    /// runs and how it shows.
    /// </summary>
    internal interface IMenuCommandItemBasic {
        IntPtr Pidl { get; }
        string Path { get; }
        string DisplayText { get; }
        /// <summary>
        /// The item whose drop-down lists this one, or null.
        /// </summary>
        IMenuCommandItemBasic Parent { get; }
        /// <summary>
        /// Set when the item's drop-down also offers to run the folder's items.
        /// </summary>
        bool ExecuteHoldMode { get; }
        /// <summary>
        /// Set while the item's image or drop-down waits to be made anew.
        /// </summary>
        bool NeedsUpdate { get; set; }
        void Execute();
    }
}
