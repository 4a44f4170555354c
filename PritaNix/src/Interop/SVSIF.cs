namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// SVSI_ flags of IShellView.SelectItem and IFolderView.SelectItem, with and without their prefix.
    /// </summary>
    [Flags]
    internal enum SVSIF : uint {
        SVSI_DESELECT = 0x0,
        SVSI_SELECT = 0x1,
        SVSI_DESELECTOTHERS = 0x4,
        SVSI_ENSUREVISIBLE = 0x8,
        SVSI_FOCUSED = 0x10,
        SVSI_SELECTIONMARK = 0x40,
        SVSI_NOTAKEFOCUS = 0x40000000,
        SELECT = SVSI_SELECT,
        DESELECTOTHERS = SVSI_DESELECTOTHERS,
        ENSUREVISIBLE = SVSI_ENSUREVISIBLE,
        FOCUSED = SVSI_FOCUSED,
        SELECTIONMARK = SVSI_SELECTIONMARK,
        NOTAKEFOCUS = SVSI_NOTAKEFOCUS,
    }
}
