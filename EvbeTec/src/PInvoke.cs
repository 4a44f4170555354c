/*
 * Declares Win32 imports from user32 and shlwapi for sending messages, showing and activating
 * windows, enumerating windows, reading their titles and formatting byte counts. The GetWindowText
 * import is private and is reached only through the string wrapper. That wrapper allocates the
 * buffer and turns a zero return into null.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace EvbeTec {
    internal static class PInvoke {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, SHOWWINDOW nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumWindows(EnumWndProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowText(IntPtr hWnd, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, Int32 nMaxCount);

        [DllImport("shlwapi.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr StrFormatByteSize64A(Int64 qdw, StringBuilder pszBuf, Int32 cchBuf);

        public static string GetWindowText(IntPtr hWnd) {
            // GetWindowText copies at most nMaxCount minus one characters plus a terminating null,
            // so titles longer than 259 characters come back cut short.
            StringBuilder lpString = new StringBuilder(260);
            // A zero return covers both failure and an empty title, so either yields null.
            return (PInvoke.GetWindowText(hWnd, lpString, lpString.Capacity) == 0) ? (null) : (lpString.ToString());
        }
    }
}
