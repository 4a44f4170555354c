namespace PritaNix.Interop {
    /// <summary>
    /// SetWindowsHookEx hook kinds.
    /// </summary>
    internal enum HookType {
        WH_KEYBOARD = 2,
        WH_GETMESSAGE = 3,
    }
}
