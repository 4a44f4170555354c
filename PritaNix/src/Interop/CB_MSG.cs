namespace PritaNix.Interop {
    /// <summary>
    /// The command bar's own message to the other processes.
    /// </summary>
    internal enum CB_MSG {
        NOTIFY = 0x8002,
    }
}
