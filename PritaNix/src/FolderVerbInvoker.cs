/*
 * Opens the folders from a shell verb invocation as tabs or windows of this program, trying one
 * route after another until one accepts them. OnInvoked first navigates an IExplorerBrowser
 * obtained from the site, if there is one. Otherwise it gives the folders to the ExplorerManager
 * on the calling thread, then sends a create-tab message to InstanceManager.CurrentHandle, then
 * tries DelegateOpen, and last asks the shell browser to browse or opens an ordinary Explorer
 * window. DelegateOpen finds a target ExplorerManager through a handle stored in the registry or
 * by enumerating top-level windows for the listener window, and sends it the IDLs as copy-data.
 * Exceptions in the main path end in fallBack, and the queried shell browser is released on every
 * exit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix {
    internal sealed class FolderVerbInvoker {     // invoked by ExplorerBHO
        /// <summary>
        /// Passed by address to EnumWindows as lParam so the callback can write the found manager
        /// handle back into this stack struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct EnumWindowsInfo {
            public IntPtr ptr;
        }

        /// <summary>
        /// Sentinel last-error value set by the enumeration callback; bit 29 is the bit Win32
        /// reserves for application-defined codes, so a real system failure cannot produce it.
        /// </summary>
        private const Int32 DELEGATEOPEN_SUCCESS = unchecked((Int32)0x20000001);
        /// <summary>
        /// Private message numbers and the copy-data identifier; they only mean something to the
        /// windows that receive them.
        /// </summary>
        private const int MSG_CREATE_TAB = 0x8003;
        private const int MSG_GET_EXPLORERMANAGER_HANDLE = 0x800D;
        private const int COPYDATA_CREATE_TAB = 5;

        /// <summary>
        /// Returns an HRESULT: S_OK when some route opened the folders or there was nothing to
        /// open, otherwise the result of fallBack. A pt of (0,0) counts as empty and is replaced by
        /// the mouse position wherever a screen point is needed.
        /// </summary>
        public static Int32 OnInvoked(string verb, bool fInFolderView, Int32 threadID, IDataObject pDataObj, Point pt, Object site) {
            Object shellBrowserUnknown = null;

            try {
                try {
                    IExplorerBrowser shellBrowserR = null;
                    _IServiceProvider psp;

                    // site를 통해 ShellBrowser 얻기.
                    try {
                        if(site != null) {
                            psp = site as _IServiceProvider;
                            if(psp != null) {
                                // Any failure here just leaves shellBrowserR null, and the
                                // tab-based routes below are used instead.
                                if(MCR.SUCCEEDED(psp.QueryService(COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out shellBrowserUnknown))) {
                                    shellBrowserR = shellBrowserUnknown as IExplorerBrowser;
                                }
                            }
                        }
                    }
                    catch(Exception) { /* nothing to do */ }

                    List<IntPtr> lst = pDataObj.ExtractToPidl();
                    if(lst != null && lst.Count > 0) {
                        // With an IExplorerBrowser only the first item is navigated in place, and
                        // the other items are dropped.
                        if(shellBrowserR != null) {
                            shellBrowserR.BrowseToIDList(lst[0], 0);

                            // freeing lst should be earlier than releasing shellBrowser.
                            lst.FreePidls();
                            return (Int32)HRESULT.S_OK;
                        }
                        // Non-folders are discarded and excluded folders are opened at once, so
                        // lstIDLs can be empty even when lst was not.
                        List<byte[]> lstIDLs = preprocessSourcePidls(lst, fInFolderView);
                        lst.Clear();

                        if(lstIDLs.Count == 0) {
                            return (Int32)HRESULT.S_OK;
                        }

                        IntPtr p = InstanceManager.CurrentHandle;
                        if(p != IntPtr.Zero) {
                            if(fInFolderView) {
                                // In folder view the ExplorerManager of the calling thread gets
                                // the first chance; Invoke runs the call on its thread, and true
                                // means it handled the verb.
                                ExplorerManager emgr = InstanceManager.ExplorerManagerFromThreadID(threadID);
                                if(emgr != null && emgr.IsAlive) {
                                    if((bool)emgr.Invoke(new Func<bool>(() => emgr.OnVerbInvoked(lstIDLs, verb)), null)) {
                                        return (Int32)HRESULT.S_OK;
                                    }
                                }
                            }

                            // The IDLs are staged in InstanceManager before the message is sent;
                            // the current modifier keys go in wParam, and a nonzero reply means
                            // the window accepted.
                            InstanceManager.InitializeOpeningsWith(null, lstIDLs);
                            if(PInvoke.SendMessage(p, MSG_CREATE_TAB, (IntPtr)(int)Control.ModifierKeys, IntPtr.Zero) != IntPtr.Zero) {
                                Config.Initialize(false);

                                // Report error 151011-A1
                                if(Config.Bool(Scts.MoveCaptorWindow)) {
                                    WindowUtil.MoveWindow(p, pt.IsEmpty ? Control.MousePosition : pt);
                                }
                                return (Int32)HRESULT.S_OK;
                            }
                        }

                        Config.Initialize(false);
                        // The window is moved only when MoveCaptorWindow is set; otherwise
                        // Point.Empty is passed. For example, pt (0,0) with the option on yields
                        // the mouse position.
                        var pntScreen = Config.Bool(Scts.MoveCaptorWindow) ? pt.IsEmpty ? Control.MousePosition : pt : Point.Empty;
                        if(DelegateOpen(lstIDLs.ToArray(), Point.Empty, pntScreen)) {
                            return (Int32)HRESULT.S_OK;
                        }

                        // From a folder view the shell browser is asked to navigate, and no new
                        // Explorer window is opened.
                        if(fInFolderView) {
                            return fallBack(shellBrowserUnknown, pDataObj);
                        }

                        // Only the first folder opens the Explorer window, and the rest are staged
                        // first; with three folders, items 1 and 2 are staged.
                        using(var shItem = new ShellItem(lstIDLs[0], false)) {
                            if(lstIDLs.Count > 1) {
                                InstanceManager.InitializeOpeningsWith(null, lstIDLs.GetRange(1, lstIDLs.Count - 1));
                            }
                            if(Config.Bool(Scts.OpenFolderInCurrentMonitor)) {
                                WindowUtil.SetNextWindowScreen(pt.IsEmpty ? Control.MousePosition : pt);
                            }
                            WindowUtil.OpenExplorerWithVerb(shItem, FolderVerb.Open);
                        }
                    }
                }
                catch(Exception) {
                    // Any exception in the routes above ends in the shell-browser fallback, which
                    // reports E_FAIL if that also cannot browse.
                    return fallBack(shellBrowserUnknown, pDataObj);
                }
            }
            finally {
                // Test case : Opening some virtual folder while windows explorer is running in different thread (named "by another session" or so in TaskManager)
                try {
                    // Runs on every exit, early returns included; errors from the release are
                    // swallowed so they cannot replace the returned HRESULT.
                    QMarshal.ReleaseComObject(shellBrowserUnknown);
                }
                catch(Exception) { /* nothing to do */ }
            }

            return (Int32)HRESULT.S_OK;
        }

        /// <summary>
        /// Converts raw PIDLs into IDL byte arrays and keeps folders only; outside folder view,
        /// folders that WindowCaptureManager excludes open at once in a new window and are left out
        /// of the result.
        /// </summary>
        private static List<byte[]> preprocessSourcePidls(IList<IntPtr> lst, bool fIsFolderView) {
            List<byte[]> lstIDLs = new List<byte[]>();

            foreach(IntPtr p in lst) {
                using(ShellItem si = new ShellItem(p, true)) {
                    if(si.IsFolder) {
                        if(!fIsFolderView && WindowCaptureManager.IsExcluded(si)) {
                            WindowUtil.OpenExplorerWithVerb(si, FolderVerb.OpenNewWindow);
                        }
                        else {
                            lstIDLs.Add(si.IDL);
                        }
                    }
                }
            }
            return lstIDLs;
        }

        /// <summary>
        /// Tries the handle stored in the registry first, then one found by enumerating windows.
        /// Returns true only when the copy-data send got a nonzero reply, and that window is then
        /// moved to pntScreen.
        /// </summary>
        unsafe public static bool DelegateOpen(Byte[][] idls, Point pntWindow, Point pntScreen) {
            #region Delegation to the first Explorer
            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec")) {
                if(rk != null) {
                    IntPtr ptr = RegistryUtil.ReadPtr("ExplorerManager", rk);
                    if(WindowUtil.IsExplorerManagerAvailable(ptr)) {
                        // Lets the receiving process bring its window to the foreground, which
                        // Windows otherwise restricts for a background process.
                        PInvoke.AllowSetForegroundWindow(ptr);
                        if(InterProcessCommunication.SendSerializedData(ptr, IntPtr.Zero, COPYDATA_CREATE_TAB, idls, (short)IDLS_SOURCE.SourceIsFixed) != IntPtr.Zero) {
                            WindowUtil.MoveWindow(ptr, pntScreen);
                            return true;
                        }
                    }
                }
            }

            EnumWindowsInfo ewi;
            EnumWndProc pfnProc = new EnumWndProc(enumWndProc_FirstMessageListenerWindow);
            // EnumWindows returns false both on failure and when the callback stops early, so the
            // sentinel in the last error tells the two apart; ewi.ptr is read only when the
            // callback has written it.
            if(!PInvoke.EnumWindows(pfnProc, &ewi) && Marshal.GetLastWin32Error() == DELEGATEOPEN_SUCCESS) {         // As told by the MSDN, SetLastError before calling EnumWindows has no effect.
                PInvoke.AllowSetForegroundWindow(ewi.ptr);
                if(InterProcessCommunication.SendSerializedData(ewi.ptr, IntPtr.Zero, COPYDATA_CREATE_TAB, idls, (short)IDLS_SOURCE.SourceIsFixed) != IntPtr.Zero) {
                    WindowUtil.MoveWindow(ewi.ptr, pntScreen);
                    return true;
                }
            }
            // Keeps the callback delegate reachable until the native enumeration has finished.
            GC.KeepAlive(pfnProc);
            return false;
            #endregion
        }

        /// <summary>
        /// Extracts the PIDLs again and asks the IShellBrowser form of the site object to browse
        /// the first one with the default browser, returning that HRESULT. No browser, no items or
        /// any exception yield E_FAIL.
        /// </summary>
        private static Int32 fallBack(Object unk, IDataObject dataObject) {
            try {
                IShellBrowser sb = unk as IShellBrowser;
                if(sb != null) {
                    List<IntPtr> lst = dataObject.ExtractToPidl();
                    if(lst != null && lst.Count > 0) {
                        try {
                            return sb.BrowseObject(lst[0], SBSP.DEFBROWSER); // Fallback
                        }
                        finally {  // freeing lst should be earlier than releasing shellBrowser.
                            lst.FreePidls();
                        }
                    }
                }
            }
            catch(Exception) { }
            return (Int32)HRESULT.E_FAIL;
        }

        /// <summary>
        /// Matches top-level windows by title and asks each match for its manager handle. On the
        /// first valid handle it stores the handle through lParam, sets the sentinel and returns
        /// false to stop the enumeration.
        /// </summary>
        unsafe private static bool enumWndProc_FirstMessageListenerWindow(IntPtr hwnd, IntPtr lParam) {
            if(PInvoke.GetWindowText(hwnd) == "EvbeTecMessageListenerWindow") {
                IntPtr ptr = PInvoke.SendMessage(hwnd, MSG_GET_EXPLORERMANAGER_HANDLE, IntPtr.Zero, IntPtr.Zero);
                if(WindowUtil.IsExplorerManagerAvailable(ptr)) {
                    EnumWindowsInfo* ewi = (EnumWindowsInfo*)lParam;
                    ewi->ptr = ptr;
                    PInvoke.SetLastError(DELEGATEOPEN_SUCCESS);
                    return false; // ExplorerManager found
                }
            }
            return true; // continue
        }
    }
}
