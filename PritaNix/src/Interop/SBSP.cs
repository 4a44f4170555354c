namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Navigation flags of IShellBrowser.BrowseObject and IExplorerBrowser.BrowseToIDList.
    /// </summary>
    [Flags]
    internal enum SBSP : uint {
        DEFBROWSER = 0x0,
        SAMEBROWSER = 0x1,
        RELATIVE = 0x1000,
        PARENT = 0x2000,
        ACTIVATE_NOFOCUS = 0x80000,
        /// <summary>Another name of ACTIVATE_NOFOCUS: the view is shown without taking the focus.</summary>
        NOFOCUSCHANGE = ACTIVATE_NOFOCUS,
        PLAYNOSOUND = 0x200000,
    }
}
