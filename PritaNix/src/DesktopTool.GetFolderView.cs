using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class DesktopTool {
        /// <summary>
        /// Runs in the desktop's thread once the hooks are in (InvokeInDesktopThread, 4): the
        /// desktop window hands out its shell browser (CWM_GETISHELLBROWSER, WM_USER + 7), over
        /// which the desktop view is made; the list view is then subclassed and the plugins are
        /// loaded. While the desktop has no browser yet, the timer asks again (lr).
        /// </summary>
        private void GetFolderView() {
            if(shellBrowser != null) {
                return;
            }
            hwndShellView = PInvoke.GetWindowLongPtr(hwndListView, GWL.HWNDPARENT);
            IntPtr hwndDesktopWindow = hwndShellView == IntPtr.Zero ? IntPtr.Zero : PInvoke.GetWindowLongPtr(hwndShellView, GWL.HWNDPARENT);
            IntPtr pShellBrowser = hwndDesktopWindow == IntPtr.Zero ? IntPtr.Zero : PInvoke.SendMessage(hwndDesktopWindow, 0x0407, IntPtr.Zero, IntPtr.Zero);
            if(pShellBrowser != IntPtr.Zero) {
                shellBrowser = (IShellBrowser)Marshal.GetObjectForIUnknown(pShellBrowser);
                View = new DesktopView(shellBrowser, hwndListView, hwndShellView);
                SubclassDesktop();
                InitializePlugins();
            }
            else {
                if(timerHooks2 == null) {
                    timerHooks2 = new Timer { Interval = 100 };
                    timerHooks2.Tick += lr;
                }
                timerHooks2.Start();
            }
        }
    }
}
