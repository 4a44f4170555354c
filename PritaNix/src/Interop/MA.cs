namespace PritaNix.Interop {
    /// <summary>
    /// WM_MOUSEACTIVATE results.
    /// </summary>
    internal enum MA {
        ACTIVATE = 1,
        NOACTIVATE = 3,
    }
}
