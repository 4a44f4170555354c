namespace PritaNix.Interop {
    /// <summary>
    /// Window messages.
    /// </summary>
    internal static class WindowMessages {
        public const int WM_COMMAND = 0x0111;
    }
}
