namespace PritaNix.Interop {
    /// <summary>
    /// IShellBrowser.GetControlWindow controls.
    /// </summary>
    internal enum FCW {
        TREE = 3,
    }
}
