namespace PritaNix.Interop {
    /// <summary>
    /// WM_CHANGEUISTATE actions.
    /// </summary>
    internal enum Pmsg {
        UIS_SET = 1,
    }
}
