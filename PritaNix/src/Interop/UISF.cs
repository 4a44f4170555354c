namespace PritaNix.Interop {
    /// <summary>
    /// WM_CHANGEUISTATE elements.
    /// </summary>
    internal enum UISF {
        UISF_HIDEFOCUS = 0x1,
    }
}
