namespace PritaNix.Interop {
    /// <summary>
    /// WM_CHANGEUISTATE actions.
    /// </summary>
    internal enum UIS {
        UIS_SET = 1,
    }
}
