/*
 * Locates and manipulates shell windows from outside their own code, mostly by walking the native
 * window tree by class name with FindWindowEx or EnumChildWindows and by querying the shell's COM
 * interfaces. Child searches share one pattern: a static callback writes the first matching handle
 * into a stack slot and returns false to stop enumeration. Focus helpers compare GetFocus or the
 * foreground window against those found handles, and window helpers change styles, position,
 * transparency and redraw state with Win32 calls. Form bounds and list-view column layouts are
 * saved to and restored from byte arrays in the user registry root. The only shared state is a
 * cached band height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Stateless apart from the cached band height, so every lookup re-walks the live window tree
    /// and may return IntPtr.Zero once a window has closed.
    /// </summary>
    internal static class WindowUtil {
        /// <summary>
        /// Zero until the first successful measurement; GetFolderBandHeight only fills it on
        /// Windows 7 and retries while it stays zero.
        /// </summary>
        private static int folderBandHeight;

        // Get ListView that shares the specified ShellBrowser
        unsafe public static bool GetListView(IShellBrowser shellBrowser, out IntPtr hwndListView, out IntPtr hwndShellView) {
            hwndListView = hwndShellView = IntPtr.Zero;
            IShellView activeShellView = null;
            try {
                // A non-zero HRESULT means there is no active view, so the method jumps to the
                // shared false exit without touching activeShellView.
                if(shellBrowser == null || shellBrowser.QueryActiveShellView(out activeShellView) != 0)
                    goto Error;
                activeShellView.GetWindow(out hwndShellView);
                if(hwndShellView == IntPtr.Zero)
                    goto Error;
                IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
                var callback = new EnumWndProcUnsafe(callbackEnumChildProc_ListView);
                PInvoke.EnumChildWindows(hwndShellView, callback, lpReturnHwnd);
                // The delegate is handed to native code, so it must stay reachable until
                // EnumChildWindows returns or the collector could reclaim it mid-enumeration.
                GC.KeepAlive(callback);
                // Enumeration stops at the first DirectUIHWND as well, so hwndListView can hold a
                // non-null handle even when the class check below fails and false is returned.
                hwndListView = *lpReturnHwnd;
                if(hwndListView != IntPtr.Zero && PInvoke.GetClassName(hwndListView) == "SysListView32")
                    return true;
            }
            catch(Exception) {
            }
            finally {
                // Runs on every path, including the early goto, so the view obtained from
                // QueryActiveShellView is released exactly once per call.
                QMarshal.ReleaseComObject(activeShellView);
            }
            Error:
            return false;
        }
        /// <summary>
        /// Does the same search as the browser overload but starts from a view the caller already
        /// holds, so nothing is released here; the caller keeps ownership of shellView.
        /// </summary>
        unsafe public static bool GetListView(IShellView shellView, out IntPtr hwndListView, out IntPtr hwndShellView) {
            hwndListView = hwndShellView = IntPtr.Zero;
            try {
                shellView.GetWindow(out hwndShellView);
                if(hwndShellView == IntPtr.Zero)
                    goto Error;
                IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
                var callback = new EnumWndProcUnsafe(callbackEnumChildProc_ListView);
                PInvoke.EnumChildWindows(hwndShellView, callback, lpReturnHwnd);
                GC.KeepAlive(callback);
                hwndListView = *lpReturnHwnd;
                if(hwndListView != IntPtr.Zero && PInvoke.GetClassName(hwndListView) == "SysListView32")
                    return true;
            }
            catch(Exception) {
            }
            Error:
            return false;
        }

        /// <summary>
        /// Discards the shell-view handle and the success flag. Callers must test the result
        /// against IntPtr.Zero, and a DirectUIHWND handle may come back where no list view exists.
        /// </summary>
        unsafe public static IntPtr GetListView(IShellBrowser shellBrowser) {
            IntPtr hwndListView, dummy;
            GetListView(shellBrowser, out hwndListView, out dummy);
            return hwndListView;
        }
        /// <summary>
        /// Finds only a direct child of hwndExplorer with this class; deeper descendants are not
        /// searched.
        /// </summary>
        public static IntPtr GetShellTabWindowClass(IntPtr hwndExplorer) {
            return PInvoke.FindWindowEx(hwndExplorer, IntPtr.Zero, "ShellTabWindowClass", null);
        }
        /// <summary>
        /// Despite the shared name, this overload does not search by class; it returns whatever
        /// window the browser reports for itself, or zero for a null browser.
        /// </summary>
        public static IntPtr GetShellTabWindowClass(IShellBrowser shellBrowser) {
            IntPtr hwnd = IntPtr.Zero;
            if(shellBrowser != null)
                shellBrowser.GetWindow(out hwnd);
            return hwnd;
        }

        public static IntPtr GetDUIViewWndClassName(IShellBrowser shellBrowser) {
            return PInvoke.FindWindowEx(WindowUtil.GetShellTabWindowClass(shellBrowser), IntPtr.Zero, "DUIViewWndClassName", null);
        }
        /// <summary>
        /// Descends DUIViewWndClassName, DirectUIHWND, CtrlNotifySink and XBabyHost under the
        /// browser window. When XBabyHost exists, the inner DirectUIHWND is returned (possibly
        /// zero); otherwise the outer DirectUIHWND is returned. Any missing earlier level gives
        /// zero.
        /// </summary>
        public static IntPtr GetControlPanelView(IShellBrowser shellBrowser) {
            if(shellBrowser is IOleWindow oleWindow) {
                IntPtr hwndExplorer;
                oleWindow.GetWindow(out hwndExplorer);
                if(hwndExplorer != IntPtr.Zero) {
                    var hwndDUIView = PInvoke.FindWindowEx(hwndExplorer, IntPtr.Zero, "DUIViewWndClassName", null);
                    if(hwndDUIView != IntPtr.Zero) {
                        var hwndDirectUI = PInvoke.FindWindowEx(hwndDUIView, IntPtr.Zero, "DirectUIHWND", null);
                        if(hwndDirectUI != IntPtr.Zero) {
                            var hwndCtrlNotify = PInvoke.FindWindowEx(hwndDirectUI, IntPtr.Zero, "CtrlNotifySink", null);
                            if(hwndCtrlNotify != IntPtr.Zero) {
                                var hwndXBabyHost = PInvoke.FindWindowEx(hwndCtrlNotify, IntPtr.Zero, "XBabyHost", null);
                                if(hwndXBabyHost != IntPtr.Zero)
                                    return PInvoke.FindWindowEx(hwndXBabyHost, IntPtr.Zero, "DirectUIHWND", null);
                            }
                            return hwndDirectUI;
                        }
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Finds the first TravelBand descendant and returns its ToolbarWindow32 child, or zero if
        /// either is absent.
        /// </summary>
        unsafe public static IntPtr GetTravelToolbar(IntPtr hwndExplorer) {
            IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
            var callback = new EnumWndProcUnsafe(callbackEnumChildProc_TravelBand);
            PInvoke.EnumChildWindows(hwndExplorer, callback, lpReturnHwnd);
            GC.KeepAlive(callback);
            IntPtr hwnd = *lpReturnHwnd;
            return hwnd != IntPtr.Zero ? PInvoke.FindWindowEx(hwnd, IntPtr.Zero, "ToolbarWindow32", null) : IntPtr.Zero;
        }
        /// <summary>
        /// Same two-step search as GetTravelToolbar, but keyed on the UpBand class.
        /// </summary>
        unsafe public static IntPtr GetUpButtonToolbar(IntPtr hwndExplorer) {
            IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
            var callback = new EnumWndProcUnsafe(callbackEnumChildProc_UpBand);
            PInvoke.EnumChildWindows(hwndExplorer, callback, lpReturnHwnd);
            GC.KeepAlive(callback);
            IntPtr hwnd = *lpReturnHwnd;
            return hwnd != IntPtr.Zero ? PInvoke.FindWindowEx(hwnd, IntPtr.Zero, "ToolbarWindow32", null) : IntPtr.Zero;
        }
        /// <summary>
        /// Returns the band window itself rather than a child of it, because the callback already
        /// matches the outer class.
        /// </summary>
        unsafe public static IntPtr GetAddressBandRoot(IntPtr hwndExplorer) {
            IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
            var callback = new EnumWndProcUnsafe(callbackEnumChildProc_AddressBandRoot);
            PInvoke.EnumChildWindows(hwndExplorer, callback, lpReturnHwnd);
            GC.KeepAlive(callback);
            return *lpReturnHwnd;
        }
        unsafe public static IntPtr GetSearchBox(IntPtr hwndExplorer) {
            IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
            var callback = new EnumWndProcUnsafe(callbackEnumChildProc_SearchBand);
            PInvoke.EnumChildWindows(hwndExplorer, callback, lpReturnHwnd);
            GC.KeepAlive(callback);
            IntPtr hwnd = *lpReturnHwnd;
            // The inner window class contains a space; FindWindowEx matches class names exactly,
            // so the literal must stay as written.
            return (hwnd != IntPtr.Zero) ? PInvoke.FindWindowEx(hwnd, IntPtr.Zero, "Search Box", null) : IntPtr.Zero;
        }
        unsafe public static IntPtr GetBreadcrumbParent(IntPtr hwndExplorer) {
            IntPtr* lpReturnHwnd = stackalloc IntPtr[1];
            var callback = new EnumWndProcUnsafe(callbackEnumChildProc_BreadcrumbParent);
            PInvoke.EnumChildWindows(hwndExplorer, callback, lpReturnHwnd);
            GC.KeepAlive(callback);
            return *lpReturnHwnd;
        }
        /// <summary>
        /// FCW.TREE yields the tree pane's host window; the actual tree control is its
        /// SysTreeView32 child. Returns zero when the browser has no tree pane.
        /// </summary>
        public static IntPtr GetTreeView(IShellBrowser shellBrowser) {
            IntPtr hwndTree;
            if(shellBrowser != null && shellBrowser.GetControlWindow(FCW.TREE, out hwndTree) == HR.S_OK)
                return PInvoke.FindWindowEx(hwndTree, IntPtr.Zero, "SysTreeView32", null);
            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns the list view that shows desktop icons by looking under the desktop's shell
        /// view.
        /// </summary>
        public static IntPtr GetDesktopHwnd() {
            IntPtr hwnd = WindowUtil.GetDesktopShellView();
            return (hwnd == IntPtr.Zero) ? IntPtr.Zero : PInvoke.FindWindowEx(hwnd, IntPtr.Zero, "SysListView32", null);
        }
        /// <summary>
        /// First looks for the shell view under the Progman window. If it is not there, scans every
        /// top-level WorkerW in z-order and takes the first one that hosts it. Returns zero if none
        /// does.
        /// </summary>
        public static IntPtr GetDesktopShellView() {
            IntPtr hwndShellView = PInvoke.FindWindowEx(PInvoke.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null);
            if(hwndShellView == IntPtr.Zero) {
                // Passing the previous WorkerW as the child-after argument continues the top-level
                // scan past it, so each WorkerW is visited once.
                for(IntPtr hwndParent = IntPtr.Zero; (hwndParent = PInvoke.FindWindowEx(IntPtr.Zero, hwndParent, "WorkerW", null)) != IntPtr.Zero; ) {
                    if((hwndShellView = PInvoke.FindWindowEx(hwndParent, IntPtr.Zero, "SHELLDLL_DefView", null)) != IntPtr.Zero)
                        break;
                }
            }
            return hwndShellView;
        }
        public static IntPtr GetShellTrayWnd() {
            return PInvoke.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Shell_TrayWnd", null);
        }
        /// <summary>
        /// Lazy iterator: each MoveNext resumes FindWindowEx after the last handle, so windows
        /// opened or closed during iteration may or may not be seen.
        /// </summary>
        public static IEnumerable<IntPtr> EnumExplorerWindows() {
            for(IntPtr hwnd = IntPtr.Zero; (hwnd = PInvoke.FindWindowEx(IntPtr.Zero, hwnd, "CabinetWClass", null)) != IntPtr.Zero; )
                yield return hwnd;
        }
        /// <summary>
        /// Shared by both GetListView overloads. Returning false halts EnumChildWindows at the
        /// first DirectUIHWND or SysListView32, and the null check lets the callback run without a
        /// result slot.
        /// </summary>
        unsafe private static bool callbackEnumChildProc_ListView(IntPtr hwnd, void* lParam) {
            var name = PInvoke.GetClassName(hwnd);
            if(name == "DirectUIHWND" || name == "SysListView32") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same stop-at-first-match contract as the list-view callback; the remaining callbacks
        /// differ only in the class name they compare.
        /// </summary>
        unsafe private static bool callbackEnumChildProc_TravelBand(IntPtr hwnd, void* lParam) {
            if(PInvoke.GetClassName(hwnd) == "TravelBand") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }
        unsafe private static bool callbackEnumChildProc_UpBand(IntPtr hwnd, void* lParam) {
            if(PInvoke.GetClassName(hwnd) == "UpBand") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }
        unsafe private static bool callbackEnumChildProc_AddressBandRoot(IntPtr hwnd, void* lParam) {
            if(PInvoke.GetClassName(hwnd) == "Address Band Root") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }
        unsafe private static bool callbackEnumChildProc_SearchBand(IntPtr hwnd, void* lParam) {
            if(PInvoke.GetClassName(hwnd) == "UniversalSearchBand") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }
        unsafe private static bool callbackEnumChildProc_BreadcrumbParent(IntPtr hwnd, void* lParam) {
            if(PInvoke.GetClassName(hwnd) == "Breadcrumb Parent") {
                if(lParam != null)
                    *((IntPtr*)lParam) = hwnd;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Reads a window handle stored under a fixed user key by another component. Returns zero
        /// when the key is absent; the key is opened writable although it is only read here.
        /// </summary>
        public static IntPtr GetDesktopToolWindow() {
            using(RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec", true)) {
                if(key != null)
                    return RegistryUtil.ReadPtr("DesktopToolWindow", key);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Identifies the shell process through the Progman window titled "Program Manager";
        /// returns 0 when that window is not found.
        /// </summary>
        public static int GetShellProcessID() {
            IntPtr hwndShell = PInvoke.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Progman", "Program Manager");
            return (hwndShell == IntPtr.Zero) ? 0 : PInvoke.GetWindowProcessId(hwndShell);
        }
        /// <summary>
        /// Checks only the first WorkerW that hosts a shell view and compares it with the
        /// foreground window. A desktop whose view sits under Progman always reports false.
        /// </summary>
        public static bool DesktopHasFocus {
            get {
                for(IntPtr hwndParent = IntPtr.Zero; (hwndParent = PInvoke.FindWindowEx(IntPtr.Zero, hwndParent, "WorkerW", null)) != IntPtr.Zero; ) {
                    if(PInvoke.FindWindowEx(hwndParent, IntPtr.Zero, "SHELLDLL_DefView", null) != IntPtr.Zero) {
                        return (hwndParent == PInvoke.GetForegroundWindow());
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True when keyboard focus is on the control-panel view or any descendant of it. GetFocus
        /// only reports focus owned by the calling thread's input queue, so another thread's focus
        /// reads as zero and gives false.
        /// </summary>
        public static bool ControlPanelHasFocus(IShellBrowser shellBrowser) {
            IntPtr hwnd = GetControlPanelView(shellBrowser);
            if(hwnd != IntPtr.Zero) {
                var hwndFocus = PInvoke.GetFocus();
                if(hwndFocus != IntPtr.Zero)
                    return (hwndFocus == hwnd || PInvoke.IsChild(hwnd, hwndFocus));
            }
            return false;
        }
        /// <summary>
        /// Queries band 0 (the null wParam) for its style only. It counts as locked when the
        /// message succeeds and that band lacks a gripper; a failed query reads as unlocked.
        /// </summary>
        unsafe public static bool IsToolbarLocked(IntPtr hwndReBar) {
            var rbBand = new REBARBANDINFO();
            rbBand.cbSize = sizeof(REBARBANDINFO);
            rbBand.fMask = RBBIM.STYLE;
            return IntPtr.Zero != PInvoke.SendMessage(hwndReBar, RBC.GETBANDINFOW, null, &rbBand) && (rbBand.fStyle & RBBS.NOGRIPPER) != 0;
        }
        public static void LockToolbar(bool fLock, IntPtr hwndExplr, IntPtr hwndReBar) {
            // The XOR is false when the current state already equals fLock. For example, locked
            // and fLock true gives false ^ true, which is negated to true, so it returns. The
            // command is sent only when the states differ.
            if(!(WindowUtil.IsToolbarLocked(hwndReBar) ^ fLock)) return;
            // The window-handle overload is used here, so the shell tab is looked up as a direct
            // child of hwndExplr before the fixed command id is posted to it.
            PInvoke.SendMessage(WindowUtil.GetShellTabWindowClass(hwndExplr), W32.WM_COMMAND, (IntPtr)41484, IntPtr.Zero);
        }
        /// <summary>
        /// Restores a minimized window, or simply shows it, before asking for foreground. The
        /// returned flag tells the caller whether it had been minimized.
        /// </summary>
        public static bool BringExplorerToFront(IntPtr hwndExplr) {
            var fMinimized = PInvoke.IsIconic(hwndExplr);
            PInvoke.ShowWindow(hwndExplr, fMinimized ? Interop.SHOWWINDOW.RESTORE : Interop.SHOWWINDOW.SHOW);
            PInvoke.SetForegroundWindow(hwndExplr);
            return fMinimized;
        }
        public static void CloseExplorer(IntPtr hwndExplr, WMCLOSEARG nCode) {
            // nCode travels in lParam; WM_CLOSE's default handling ignores it, so only a window
            // that handles the message itself can read it.
            PInvoke.SendMessage(hwndExplr, W32.WM_CLOSE, IntPtr.Zero, (IntPtr)(int)nCode);
        }
        /// <summary>
        /// Walks up from a focused Edit through GWL.HWNDPARENT until the chain ends, succeeding on
        /// the first ancestor of the address band class.
        /// </summary>
        public static bool AddressBarHasFocus() {
            IntPtr hWnd = PInvoke.GetFocus();
            if(hWnd != IntPtr.Zero && PInvoke.GetClassName(hWnd) == "Edit") {
                while((hWnd = PInvoke.GetWindowLongPtr(hWnd, GWL.HWNDPARENT)) != IntPtr.Zero) {
                    if(PInvoke.GetClassName(hWnd) == "Address Band Root") {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same walk as AddressBarHasFocus, but it starts from a DirectUIHWND and looks for the
        /// search band class.
        /// </summary>
        public static bool SearchBarHasFocus() {
            var hWnd = PInvoke.GetFocus();
            if(hWnd != IntPtr.Zero && PInvoke.GetClassName(hWnd) == "DirectUIHWND") {
                while((hWnd = PInvoke.GetWindowLongPtr(hWnd, GWL.HWNDPARENT)) != IntPtr.Zero) {
                    if(PInvoke.GetClassName(hWnd) == "UniversalSearchBand") {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Measures once through UI Automation and then serves the cached value. On other Windows
        /// versions it never measures and returns 0.
        /// </summary>
        public static int GetFolderBandHeight(IntPtr hwndShellTab) {
            if(QEnvironment.IsWindows7 && folderBandHeight == 0) {
                folderBandHeight = QUIAutomation.GetFolderBandModuleInnerHeight(hwndShellTab);
            }
            return folderBandHeight;
        }
        /// <summary>
        /// With the window size locked, the system hit-test is bypassed and a custom 8-pixel strip
        /// is tested. With Left = 100, HTLEFT accepts X from 101 to 108 and Y in [Top, Bottom).
        /// HTBOTTOM accepts the bottom 8 rows. Any other hit code gives false.
        /// </summary>
        unsafe public static bool MouseCursorIsOnTheBorder(IntPtr hwnd, int nchittest, Point pntMouse) {
            if(Config.Bool(Scts.LockWindowSize)) {
                var rect = PInvoke.GetWindowRect(hwnd);
                const int lengthOfExtraClickableBorderRange = 8;
                switch(nchittest) {
                    case HitTest.HTLEFT:
                        return rect.Left < pntMouse.X && pntMouse.X <= rect.Left + lengthOfExtraClickableBorderRange 
                            && rect.Top <= pntMouse.Y && pntMouse.Y < rect.Bottom;
                    case HitTest.HTBOTTOM:
                        return rect.Left < pntMouse.X && pntMouse.X <= rect.Right
                            && rect.Bottom - lengthOfExtraClickableBorderRange <= pntMouse.Y && pntMouse.Y < rect.Bottom;
                }
                return false;
            }
            // Otherwise the window's own WM_NCHITTEST answer is compared with nchittest, so custom
            // non-client handling is respected.
            return (IntPtr)nchittest == PInvoke.SendMessage(hwnd, W32.WM_NCHITTEST, IntPtr.Zero, MCR.MAKELPARAM(pntMouse));
        }
       
        /// <summary>
        /// Checks the main view first when a list view handle is supplied, then each extra view bar
        /// that is visible. The first hit wins.
        /// </summary>
        public static bool MouseCursorIsInFolderBand(IntPtr hwndShellTab, IntPtr hwndListView, ExplorerManager.ToolbarManager toolBarManager) {
            if(hwndListView != IntPtr.Zero && mouseCursorIsInFolderBandCore(hwndShellTab, hwndListView)) return true;
            if(toolBarManager.IsSecondViewBarVisible && toolBarManager.SecondViewBar.MouseCursorIsOnFolderBand()) return true;
            if(toolBarManager.IsThirdViewBarVisible && toolBarManager.ThirdViewBar.MouseCursorIsOnFolderBand()) return true;
            return false;
        }
        /// <summary>
        /// The cursor counts as inside the band when the window under it is the view's
        /// DirectUIHWND, the point lies within the DUI view's rectangle, and it is above the list
        /// view's top edge. Example: the list view top is at Y = 180 and the cursor is at Y = 150
        /// inside the rectangle, so this returns true.
        /// </summary>
        public static bool mouseCursorIsInFolderBandCore(IntPtr hwndShellTab, IntPtr hwndListView) {
            var DUIViewWndClassName = PInvoke.FindWindowEx(hwndShellTab, IntPtr.Zero, "DUIViewWndClassName", null);
            if(DUIViewWndClassName != IntPtr.Zero) {
                Point ptMouseCursorPosition = Control.MousePosition;
                var hwndDirectUIHWND = PInvoke.FindWindowEx(DUIViewWndClassName, IntPtr.Zero, "DirectUIHWND", null);
                if(PInvoke.WindowFromPoint(ptMouseCursorPosition) == hwndDirectUIHWND) {
                    var rectDirectUIHWND = PInvoke.GetWindowRect(DUIViewWndClassName);
                    var rectListView = PInvoke.GetWindowRect(hwndListView);
                    if(rectDirectUIHWND.Contains(ptMouseCursorPosition)
                        && ptMouseCursorPosition.Y < rectListView.Top)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides the first toolbar child of the rebar. NOSIZE, NOMOVE and NOZORDER make HIDEWINDOW
        /// the only effect, so the HWND_TOP argument is ignored.
        /// </summary>
        public static void HideBasebarCloseButton(IntPtr hwndRebar) {
            var hwndTOOLBAR = PInvoke.FindWindowEx(hwndRebar, IntPtr.Zero, "ToolbarWindow32", null);
            if(hwndTOOLBAR != IntPtr.Zero) {
                PInvoke.SetWindowPos(hwndTOOLBAR, W32.HWND_TOP, 0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOZORDER | SWP.NOACTIVATE | SWP.HIDEWINDOW);
            }
        }

        public static byte SetTransparency(IntPtr hwndExplorer, byte alpha) {//0(hidden) ~ 255(visible, default)
            // Clamps to 20..255, so a request of 5 becomes 20 and the window never fully
            // disappears. The clamped value is returned so callers can store what was actually
            // applied.
            alpha = (byte)Math.Min(255, Math.Max(20, (int)alpha));
            // SetLayeredWindowAttributes has effect only on a window with the layered style, so
            // that style is ORed in first.
            PInvoke.SetWindowLongPtr(hwndExplorer, GWL.EXSTYLE, PInvoke.Ptr_OP_OR(PInvoke.GetWindowLongPtr(hwndExplorer, GWL.EXSTYLE), (IntPtr)0x00080000/* WS_EX_LAYERED */));
            PInvoke.SetLayeredWindowAttributes(hwndExplorer, 0, alpha, 0x00000002/* LWA_ALPHA */);
            // At full opacity the layered style is removed again, returning the window to normal
            // non-layered drawing.
            if(alpha == byte.MaxValue) {
                PInvoke.SetWindowLongPtr(hwndExplorer, GWL.EXSTYLE, PInvoke.Ptr_OP_AND(PInvoke.GetWindowLongPtr(hwndExplorer, GWL.EXSTYLE), (IntPtr)(~0x00080000)/* ~WS_EX_LAYERED */));
            }
            return alpha;
        }

        /// <summary>
        /// Scans message-only windows of class CLIPBRDWNDCLASS. It reports true as soon as one of
        /// them holds mouse capture in its own GUI thread, which the code treats as a drag in
        /// progress.
        /// </summary>
        public static bool InDragDropProcess {
            get {
                for(IntPtr hv = IntPtr.Zero; (hv = PInvoke.FindWindowEx(W32.HWND_MESSAGE, hv, "CLIPBRDWNDCLASS", null)) != IntPtr.Zero; ) {
                    var gti = new GUITHREADINFO();
                    gti.cbSize = Marshal.SizeOf(gti);
                    if(PInvoke.GetGUIThreadInfo(PInvoke.GetWindowThreadID(hv), ref gti) && gti.hwndCapture == hv) return true;
                }
                return false;
            }
        }

        public static void SetRedraw(IntPtr hwnd, bool fRedraw) {
            // WM_SETREDRAW takes its on/off flag in wParam; turning it back on does not repaint by
            // itself, so callers must invalidate afterwards.
            PInvoke.SendMessage(hwnd, W32.WM_SETREDRAW, fRedraw ? 1 : 0, 0);
        }
        public static bool IsTopmost(IntPtr hwnd) {
            return PInvoke.Ptr_OP_AND(PInvoke.GetWindowLongPtr(hwnd, GWL.EXSTYLE), WinConst.WS_EX_TOPMOST) != IntPtr.Zero;
        }
        /// <summary>
        /// Acts only on the foreground window. It widens the window by one pixel and then restores
        /// its width, each time with FRAMECHANGED, forcing the frame to be recalculated and
        /// repainted. The insert-after handle keeps a topmost window topmost.
        /// </summary>
        public static void RedrawNonClientArea(IntPtr hwnd) {
            if(PInvoke.GetForegroundWindow() == hwnd) {
                var rect = PInvoke.GetWindowRect(hwnd);
                var hwndInsertAfter = IsTopmost(hwnd) ? W32.HWND_TOPMOST : W32.HWND_TOP;
                PInvoke.SetWindowPos(hwnd, hwndInsertAfter, 0, 0, (rect.Width + 1), rect.Height, SWP.NOMOVE | SWP.FRAMECHANGED);
                PInvoke.SetWindowPos(hwnd, hwndInsertAfter, 0, 0, rect.Width, rect.Height, SWP.NOMOVE | SWP.FRAMECHANGED);
            }
        }

        /// <summary>
        /// True when the window's bottom edge is within 63 pixels of its monitor's work-area bottom
        /// and the window is not maximized. Example: work area bottom 1040 and window bottom 1000
        /// give a difference of 40, so it returns true.
        /// </summary>
        public static bool IsAtBottomOfScreen(IntPtr hwnd) {
            var rect1 = Screen.FromHandle(hwnd).WorkingArea;
            var rect2 = new Win32Window(hwnd).Bounds;
            return (Math.Abs(rect1.Bottom - rect2.Bottom) < 64) && !PInvoke.IsZoomed(hwnd);
        }
        /// <summary>
        /// Requires exactly four values and checks only that the top-left point lies on some
        /// screen; width and height are not validated.
        /// </summary>
        public static bool ValidateBounds(int[] bounds) {
            if(bounds != null && bounds.Length == 4) {
                var ptTopLeft = new Point(bounds[0], bounds[1]);
                foreach(Screen screen in Screen.AllScreens) {
                    if(screen.Bounds.Contains(ptTopLeft))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Restores bounds saved by SetFormStartBounds. The value must be exactly 16 bytes (four
        /// Int32s) with an on-screen top-left corner. fNoWindowPos applies only the size and leaves
        /// the start position to the form. Returns false whenever nothing was applied.
        /// </summary>
        public static bool GetFormStartBounds(Form form, string valName, bool fNoWindowPos = false) {
            using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", false, false)) {
                if(key != null) {
                    var data = key.GetValue(valName) as byte[];
                    if(data != null && data.Length == 16) {
                        var bounds = RegistryUtil.ByteToInt32(data);
                        if(ValidateBounds(bounds)) {
                            if(fNoWindowPos) {
                                form.Size = new Size(bounds[2], bounds[3]);
                            }
                            else {
                                // Bounds set before showing are honoured only when StartPosition
                                // is Manual; otherwise the form would reposition itself.
                                form.StartPosition = FormStartPosition.Manual;
                                form.Bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Saves left, top, width and height in the 16-byte form that GetFormStartBounds reads. Any
        /// exception is swallowed, including the null reference raised when the key cannot be
        /// opened.
        /// </summary>
        public static void SetFormStartBounds(Form form, string valName) {
            try {
                using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    // RestoreBounds is used when the form is minimized or maximized, so the
                    // normal-state size is saved rather than the screen-filling one.
                    var bounds = (form.WindowState == FormWindowState.Normal) ? form.Bounds : form.RestoreBounds;
                    if(form is DpiAwareForm) {
                        // Converts size to 96-DPI units for DPI-aware forms while the location
                        // stays in raw pixels. At 144 DPI the scale is 1.5, so a width of 1200 is
                        // stored as 800.
                        float dpiScale = DpiManager.GetDpiFromPoint(bounds.Location) / 96f;
                        bounds.Width = QMath.Round(bounds.Width / dpiScale);
                        bounds.Height = QMath.Round(bounds.Height / dpiScale);
                    }
                    key.SetValue(valName, RegistryUtil.Int32ToByte(new[] { bounds.Left, bounds.Top, bounds.Width, bounds.Height }));
                }
            }
            catch(Exception) { }
        }
        /// <summary>
        /// Applies stored widths by position. Extra stored values are ignored and columns beyond
        /// the stored count keep their current width. Any length that is a multiple of 4, including
        /// zero, is accepted.
        /// </summary>
        public static void GetColumnWidths(ListView.ColumnHeaderCollection columns, string valName) {
            using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", false, false)) {
                if(key != null) {
                    var data = key.GetValue(valName) as byte[];
                    if(data != null && data.Length % 4 == 0) {
                        var colWidths = RegistryUtil.ByteToInt32(data);
                        for(int i = 0; i < columns.Count; ++i) {
                            if(i < colWidths.Length)
                                columns[i].Width = colWidths[i];
                        }
                    }
                }
            }
        }
        public static void SetColumnWidths(ListView.ColumnHeaderCollection columns, string valName) {
            try {
                using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    // Writes one Int32 per column in collection order, the layout GetColumnWidths
                    // expects.
                    key.SetValue(valName, RegistryUtil.Int32ToByte(columns.Cast<ColumnHeader>().Select(c => c.Width).ToArray()));
                }
            }
            catch(Exception) { }
        }
        public static void GetColumnOrder(ListView.ColumnHeaderCollection columns, string valName) {
            using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", false, false)) {
                if(key != null) {
                    var data = key.GetValue(valName) as byte[];
                    // Order data is applied only when its count exactly matches the column count,
                    // because a partial DisplayIndex set could conflict with the columns left
                    // unchanged.
                    if(data != null && data.Length == columns.Count * 4) {
                        var colOrders = RegistryUtil.ByteToInt32(data);
                        for(int i = 0; i < columns.Count; ++i) {
                            if(i < colOrders.Length)
                                columns[i].DisplayIndex = colOrders[i];
                        }
                    }
                }
            }
        }
        public static void SetColumnOrder(ListView.ColumnHeaderCollection columns, string valName) {
            try {
                using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", true, true)) {
                    key.SetValue(valName, RegistryUtil.Int32ToByte(columns.Cast<ColumnHeader>().Select(c => c.DisplayIndex).ToArray()));
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// A zero point is treated as "no position" and ignored. Otherwise the work area of the
        /// screen containing the point is sent to the manager window as four ints with message id
        /// 9.
        /// </summary>
        public static void MoveWindow(IntPtr hwndExplorerManager, Point pntScreen) {
            if(!pntScreen.IsEmpty) {
                var rect = Screen.FromPoint(pntScreen).WorkingArea;
                InterProcessCommunication.SendSerializedData(hwndExplorerManager, IntPtr.Zero, 9, new int[] { rect.X, rect.Y, rect.Width, rect.Height }, 0, 0, 0);
            }
        }
        /// <summary>
        /// Launches the item by ID list with no error UI, synchronously unless fAsync is set. An
        /// explicit verb always wins. With no verb, items that are streams, browsable, not
        /// file-system ancestors and have a path get "opennewwindow"; anything else uses the
        /// default verb.
        /// </summary>
        unsafe public static bool OpenExplorerWithVerb(ShellItem shellItem, string verb, bool fAsync = false) {
            var sei = new SHELLEXECUTEINFO();
            sei.cbSize = Marshal.SizeOf(sei);
            sei.nShow = SHOWWINDOW.SHOWNORMAL;
            sei.fMask = SEEMASK.IDLIST | SEEMASK.FLAG_NO_UI | (fAsync ? SEEMASK.ASYNCOK : SEEMASK.NOASYNC);
            // The item's ID list is borrowed through the explicit conversion; it must stay alive
            // until ShellExecuteEx returns.
            sei.lpIDList = (IntPtr)shellItem;

            if(!string.IsNullOrEmpty(verb)) {
                sei.lpVerb = Marshal.StringToCoTaskMemUni(verb);
            }
            else if(shellItem.IsStream && shellItem.IsBrowsable && !shellItem.IsFileSystemAncestor && shellItem.HasPath) {
                sei.lpVerb = Marshal.StringToCoTaskMemUni("opennewwindow");
            }

            try {
                return PInvoke.ShellExecuteEx(ref sei);
            }
            finally {
                // The verb string lives in COM task memory allocated above, so it is freed whether
                // ShellExecuteEx returns or throws.
                if(sei.lpVerb != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(sei.lpVerb);
            }
        }
        public static bool OpenExplorerWithVerb(ShellItem shellItem, FolderVerb verb, bool fAsync = false) {
            return OpenExplorerWithVerb(shellItem, verbToString(verb), fAsync);
        }
        /// <summary>
        /// Unknown values map to null, which sends OpenExplorerWithVerb down its no-verb path.
        /// </summary>
        private static string verbToString(FolderVerb verb) {
            switch(verb) {
                case FolderVerb.Open:
                    return "open";
                case FolderVerb.OpenNewWindow:
                    return "opennewwindow";
                case FolderVerb.OpenInTab:
                    return "EvbeTec.openInTab";
                case FolderVerb.OpenNewProcess:
                    return "opennewprocess";
                case FolderVerb.Explore:
                    return "explore";
                case FolderVerb.OpenNewWindow2:
                    return "EvbeTec.openNewWindow";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes the string into the window's property store under the AppUserModel format id with
        /// pid 5. Returns true only when the store accepts the value; every failure, including a
        /// failed PROPVARIANT init, gives false.
        /// </summary>
        public static bool SetAppUserModelID(IntPtr hwnd, string strAppUserModelID) {
            PROPVARIANT pv;
            if(PInvoke.InitPropVariantFromString(strAppUserModelID, out pv)) {
                object objStore = null;
                try {
                    if(PInvoke.SHGetPropertyStoreForWindow(hwnd, COMGUIDS.IID_IPropertyStore, out objStore) == HR.S_OK) {
                        var store = objStore as IPropertyStore;
                        if(store != null) {
                            var pk = new PROPERTYKEY();
                            pk.fmtid = COMGUIDS.FMTID_AppUserModel_ID;
                            pk.pid = 5;
                            return store.SetValue(ref pk, ref pv) == HR.S_OK;
                        }
                    }
                }
                finally {
                    // Cleanup runs on every exit once the PROPVARIANT was initialized, so the COM
                    // store is released and the variant's string memory is freed even on early
                    // return.
                    if(objStore != null)
                        Marshal.ReleaseComObject(objStore);
                    PInvoke.PropVariantClear(ref pv);
                }
            }
            return false;
        }

        /// <summary>
        /// Injects a press and then a release of the same virtual key in one SendInput call, so no
        /// other input can slip between them. Type 1 marks keyboard input, matching the KEYBDINPUT
        /// union member.
        /// </summary>
        unsafe public static void SendKey(Keys key) {
            var input = stackalloc INPUT[2];
            input[0].type = 1;
            input[0].Union.ki = new KEYBDINPUT();
            input[0].Union.ki.wVk = (short)key;
            input[1].type = 1;
            input[1].Union.ki = new KEYBDINPUT();
            input[1].Union.ki.wVk = (short)key;
            input[1].Union.ki.dwFlags = KEYBDINPUT.KEYEVENTF_KEYUP;
            PInvoke.SendInput(2, input, sizeof(INPUT));
        }

        /// <summary>
        /// Stores the point as two Int32s for another component to read when it opens the next
        /// window; nothing is written if the user root cannot be opened.
        /// </summary>
        public static void SetNextWindowPosition(Point pnt) {
            using(RegistryKey key = RegistryUtil.OpenUserRoot(true)) {
                if(key != null) {
                    key.SetValue("TabDroppedLocation", RegistryUtil.Int32ToByte(new int[] { pnt.X, pnt.Y }));
                }
            }
        }
        /// <summary>
        /// Stores the work area of the screen under the point, not the point itself, as four
        /// Int32s.
        /// </summary>
        public static void SetNextWindowScreen(Point pnt) {
            using(RegistryKey key = RegistryUtil.OpenUserRoot(true)) {
                if(key != null) {
                    Rectangle rect = Screen.FromPoint(pnt).WorkingArea;
                    key.SetValue("PreferredScreenBounds", RegistryUtil.Int32ToByte(new[] { rect.X, rect.Y, rect.Width, rect.Height }));
                }
            }
        }
        /// <summary>
        /// True only when the handle is non-zero, still refers to a window, and that window answers
        /// the private message 0xBA01 with zero.
        /// </summary>
        public static bool IsExplorerManagerAvailable(IntPtr hwndExplorerManager) {
            return (hwndExplorerManager != IntPtr.Zero) && (PInvoke.IsWindow(hwndExplorerManager)) && IntPtr.Zero == PInvoke.SendMessage(hwndExplorerManager, 0xBA01, 0, 0);
        }


        /// <summary>
        /// Checks whether a list item's label is being edited in-view.
        /// </summary>
        public static bool EditInViewHasFocus(IntPtr hwndListView, bool fVistaLayout) {
            // GetFocus sees only the calling thread's focus, so these checks assume they run on
            // the view's UI thread.
            IntPtr hWnd = PInvoke.GetFocus();
            if(hWnd != IntPtr.Zero) {
                if(fVistaLayout) {
                    // In the newer layout the list view reports its own label editor, which is
                    // compared directly with the focused window.
                    return PInvoke.SendMessage(hwndListView, SysLVM.GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero) == hWnd;
                }
                else if("Edit" == PInvoke.GetClassName(hWnd)) {
                    // Otherwise a focused Edit counts only when the window three GWL.HWNDPARENT
                    // steps above it is the shell view. Any other depth returns false.
                    var hwndTmp = PInvoke.GetWindowLongPtr(hWnd, GWL.HWNDPARENT);
                    hwndTmp = PInvoke.GetWindowLongPtr(hwndTmp, GWL.HWNDPARENT);
                    hwndTmp = PInvoke.GetWindowLongPtr(hwndTmp, GWL.HWNDPARENT);
                    if("SHELLDLL_DefView" == PInvoke.GetClassName(hwndTmp))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether a text box has keyboard focus.
        /// </summary>
        public static bool EditHasFocus() {
            // Treats any class name containing "edit" in any case as a text box, such as Edit or
            // RichEdit variants.
            var hwnd = PInvoke.GetFocus();
            if(hwnd == IntPtr.Zero)
                return false;
            if(PInvoke.GetClassName(hwnd).IndexOf("edit", StringComparison.OrdinalIgnoreCase) != -1)
                return true;
            GUITHREADINFO gui = new GUITHREADINFO();
            gui.cbSize = Marshal.SizeOf(typeof(GUITHREADINFO));
            // Falls back to caret ownership: when the thread's focus window also owns the caret,
            // it is treated as accepting text input.
            if(PInvoke.GetGUIThreadInfo(PInvoke.GetCurrentThreadId(), ref gui) 
                && gui.hwndFocus != IntPtr.Zero
                && gui.hwndFocus == gui.hwndCaret)
                return true;
            return false;
        }
    }
}
