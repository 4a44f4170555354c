/*
 * Window message ids, a tooltip notification code, the S_OK result, and special handle values for
 * the z-order and for invalid handles.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Window messages, notifications and special window handles.
    /// </summary>
    internal static class W32 {
        public const int WM_CLOSE = 0x0010;
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_MOUSEACTIVATE = 0x0021;
        public const int WM_NOTIFY = 0x004E;
        public const int WM_NCHITTEST = 0x0084;
        public const int WM_COMMAND = 0x0111;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        /// <summary>
        /// This is a negative notification code, read from NMHDR.code inside WM_NOTIFY rather than
        /// sent as a message.
        /// </summary>
        public const int TTN_SHOW = -521;
        public const int S_OK = 0;
        public static readonly IntPtr HWND_TOP = (IntPtr)0;
        public static readonly IntPtr HWND_BOTTOM = (IntPtr)1;
        public static readonly IntPtr HWND_TOPMOST = (IntPtr)(-1);
        public static readonly IntPtr HWND_NOTOPMOST = (IntPtr)(-2);
        public static readonly IntPtr HWND_MESSAGE = (IntPtr)(-3);
        /// <summary>
        /// INVALID_HANDLE_VALUE and HWND_TOPMOST share the value -1; which one is meant depends on
        /// the call it is passed to.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = (IntPtr)(-1);
    }
}
