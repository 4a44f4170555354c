namespace PritaNix.Interop {
    /// <summary>
    /// Which items IShellView.GetItemObject and IFolderView.Items return.
    /// </summary>
    internal enum SVGIO : uint {
        BACKGROUND = 0x0,
        SELECTION = 0x1,
        ALLVIEW = 0x2,
    }
}
