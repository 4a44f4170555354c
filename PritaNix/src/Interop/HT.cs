namespace PritaNix.Interop {
    /// <summary>
    /// WM_NCHITTEST results.
    /// </summary>
    internal enum HT {
        CLIENT = 1,
    }
}
