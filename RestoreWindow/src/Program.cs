/*
 * Looks through the top-level windows for the one whose caption equals MESSAGE_LISTENER_CAPTION.
 * If one is found, it sends that window a WM_COPYDATA message in which only dwData, a restore
 * code, is set. SendMessage waits until the listener has handled the message, and its result is
 * ignored.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RestoreWindow
{
    internal static class Program
    {
        private const int WM_COPYDATA = 0x004A;
        private const string MESSAGE_LISTENER_CAPTION = "EvbeTecMessageListenerWindow";

        private delegate bool EnumWndProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWndProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Asks the running file manager, through 002's message listener window, to reopen the
        /// window closed last. With no listener there is nothing to ask, and it ends quietly.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            IntPtr hwndListener = IntPtr.Zero;
            // The lambda stores the match in the captured hwndListener; returning false stops
            // EnumWindows at the first match.
            EnumWndProc callback = (hwnd, lParam) =>
            {
                var sb = new StringBuilder(64);
                // Longer captions are cut to 63 characters, which cannot equal the shorter
                // listener caption, so only exact matches count.
                GetWindowText(hwnd, sb, sb.Capacity);
                if(sb.ToString() == MESSAGE_LISTENER_CAPTION)
                {
                    hwndListener = hwnd;
                    return false;
                }
                return true;
            };
            EnumWindows(callback, IntPtr.Zero);
            // Keeps the delegate reachable until EnumWindows has returned, since the native
            // function pointer made from it does not keep it alive.
            GC.KeepAlive(callback);

            if(hwndListener != IntPtr.Zero)
            {
                COPYDATASTRUCT copyData = new COPYDATASTRUCT { dwData = (IntPtr)COPYDATASTRUCT.COPYDATA_RESTORE_WINDOW };
                SendMessage(hwndListener, WM_COPYDATA, IntPtr.Zero, ref copyData);
            }
        }
    }
}
