/*
 * Window-message, extended-style and cursor identifiers kept as constants for native calls.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// Window messages, styles and cursors.
    /// </summary>
    internal static class Win32 {
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_COMMAND = 0x0111;
        public const int WM_APPCOMMAND = 0x0319;
        public const int WS_EX_COMPOSITED = 0x02000000;
        /// <summary>
        /// The resource ID passed when loading the standard arrow cursor.
        /// </summary>
        public const int IDC_ARROW = 32512;
    }
}
