namespace PritaNix.Interop {
    /// <summary>
    /// WM_CHANGEUISTATE elements.
    /// </summary>
    internal enum Ucs {
        UISF_HIDEFOCUS = 0x1,
    }
}
