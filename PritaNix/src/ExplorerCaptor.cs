/*
 * Lets a folder verb and its drop target send folder opens to an already running managing window
 * instead of a new Explorer window. It also runs a set of commands that do not depend on any
 * particular window. InitializeUser registers an openInTab verb under the user's Folder shell key,
 * with a DropTarget CLSID that points back at ExplorerCaptor, so the shell hands the chosen items
 * to OleDrop as a data object. OleDrop turns them into ID lists and tries several routes in order:
 * the site's shell browser, this process's window, DelegateOpen's registry or window-enumeration
 * lookup, and finally a new Explorer window. NeutralCommandInvoker dispatches clipboard, launcher,
 * message-form and config import/export commands by command code.
 */
namespace PritaNix {
    using Microsoft.Win32;
    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
    using QTPlugin;
    using PritaNix.Interop;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Automation;
    using System.Windows.Forms;
    using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

    [ComVisible(true), Guid("D2BF470E-ED1C-487F-A999-2BD8835EB6CE")]
    public class ExplorerCaptor : Interop.IObjectWithSite, Interop._IDropTarget {
        /// <summary>
        /// Tries to hand the ID lists to an existing managing window and returns true only if one
        /// accepted them. It first uses a window handle stored under the user's registry key. If
        /// that window is not usable or refuses the lists, it enumerates top-level windows for a
        /// listener that can name one. pntScreen is where the accepting window is moved.
        /// </summary>
        internal static bool DelegateOpen(List<byte[]> lstIDLs, Point pntWindow, Point pntScreen) {
            // A missing key leaves rkCU null, and the code falls through to the window enumeration
            // below.
            using(RegistryKey rkCU = Registry.CurrentUser.OpenSubKey("Software\\Zenrabex\\EvbeTec")) {
                if(rkCU != null) {
                    IntPtr hwnd = RegistryUtil.ReadPtr("ExplorerManager", rkCU);
                    if(WindowUtil.IsExplorerManagerAvailable(hwnd)) {
                        // Foreground rights are granted before the send so the target can activate
                        // itself once it opens the lists.
                        PInvoke.AllowSetForegroundWindow(hwnd);
                        // A non-zero reply counts as acceptance. A zero reply leaves the using
                        // block and continues to the enumeration path.
                        if(IntPtr.Zero != InstanceManager.SendSerializedData(hwnd, MessageHeader.OpenIDLs, lstIDLs.ToArray(), (IntPtr)1)) {
                            WindowUtil.MoveWindow(hwnd, pntScreen);
                            return true;
                        }
                    }
                }
            }
            // The enumeration callback fills this unmanaged buffer with the found handle. The
            // finally block frees it on every path.
            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(EnumWindowsInfo)));
            try {
                // EnumWindows returns false both when the callback stops it and when it fails. The
                // marker error code set by the callback tells a real hit apart from a failure or
                // from a full pass with no match.
                if (!PritaNix.Interop.PInvoke.EnumWindows(new EnumWndProc(enumWndProc_FirstMessageListenerWindow), lParam) && Marshal.GetLastWin32Error() == DELEGATEOPEN_SUCCESS) {
                    // The buffer is read only after the callback has confirmed it wrote the
                    // structure, so it is never read uninitialized.
                    EnumWindowsInfo eWinInfo = PInvoke.PtrToStructure<EnumWindowsInfo>(lParam);
                    PInvoke.AllowSetForegroundWindow(eWinInfo.ptr);
                    if(IntPtr.Zero != InstanceManager.SendSerializedData(eWinInfo.ptr, MessageHeader.OpenIDLs, lstIDLs.ToArray(), (IntPtr)1)) {
                        WindowUtil.MoveWindow(eWinInfo.ptr, pntScreen);
                        return true;
                    }
                }
                return false;
            }
            finally {
                Marshal.FreeCoTaskMem(lParam);
            }
        }

        /// <summary>
        /// (1 &lt;&lt; 29) | 1 is 0x20000001. Win32 reserves bit 29 for application-defined error
        /// codes, so this value cannot be confused with a system error left by the enumeration.
        /// </summary>
        private const int DELEGATEOPEN_SUCCESS = (1 << 29) | 1;
        /// <summary>
        /// Returning true keeps EnumWindows going. Returning false stops it at the first listener
        /// window whose reply names an available managing window. On a hit, the callback writes
        /// that handle into the lParam buffer and sets the marker code that DelegateOpen checks.
        /// </summary>
        private static bool enumWndProc_FirstMessageListenerWindow(IntPtr hwnd, IntPtr lParam) {
            if(PInvoke.GetWindowText(hwnd) == "EvbeTecMessageListenerWindow") {
                // The reply to this WM_APP-range message is taken as a managing window's handle. A
                // listener whose reply is not an available window is skipped, and enumeration
                // continues.
                IntPtr FirstEvbeTecHandle = PInvoke.SendMessage(hwnd, 0x800D, IntPtr.Zero, IntPtr.Zero);
                if(WindowUtil.IsExplorerManagerAvailable(FirstEvbeTecHandle)) {
                    // fDeleteOld is false because the freshly allocated buffer holds no earlier
                    // structure to free.
                    Marshal.StructureToPtr(new EnumWindowsInfo {
                        ptr = FirstEvbeTecHandle
                    }, lParam, false);
                    PInvoke.SetLastError(DELEGATEOPEN_SUCCESS);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This verb name is used both as the subkey under Folder\shell and as the Autoplay
        /// InvokeVerb. SetEnabled compares stored values against it so it only undoes entries that
        /// still name this verb.
        /// </summary>
        internal const string VERB_OPENINTAB = "openInTab";
        /// <summary>
        /// Holds the host's site object, set by SetSite. OleDrop queries it for a shell browser.
        /// </summary>
        private object site = null;

        /// <summary>
        /// Turns the openInTab verb on or off for the current user. Enabling makes it the default
        /// verb of Folder\shell and registers an Autoplay handler that invokes it. Disabling undoes
        /// each change only if the stored value still names openInTab, so settings made by
        /// something else are kept. Exceptions are logged and swallowed, so a partial change can
        /// remain.
        /// </summary>
        internal static void SetEnabled(bool fEnable) {
            try {
                using(RegistryKey rkShellVerb = Registry.CurrentUser.CreateSubKey(@"Software\Classes\Folder\shell")) {
                    if(fEnable) {
                        // The unnamed value of a shell key names its default verb, so this makes
                        // openInTab the default action for folders.
                        rkShellVerb.SetValue(string.Empty, VERB_OPENINTAB);
                    }
                    else if(VERB_OPENINTAB == (rkShellVerb.GetValue(string.Empty) as string)) {
                        rkShellVerb.SetValue(string.Empty, string.Empty);
                    }
                }
                if (fEnable) {
                    using (RegistryKey shellAutoplay = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers\Handlers\MSOpenFolder")) {
                        // These are shell32 resource references, stored as ExpandString so
                        // %SystemRoot% is expanded when the value is read.
                        shellAutoplay.SetValue("Action", "@%SystemRoot%\\system32\\shell32.dll,-17410", RegistryValueKind.ExpandString);
                        shellAutoplay.SetValue("DefaultIcon", "%SystemRoot%\\system32\\shell32.dll,-5", RegistryValueKind.ExpandString);
                        shellAutoplay.SetValue("InvokeProgID", "Folder");
                        shellAutoplay.SetValue("InvokeVerb", VERB_OPENINTAB);
                        shellAutoplay.SetValue("Provider", "@%SystemRoot%\\system32\\shell32.dll,-17411", RegistryValueKind.ExpandString);
                    }
                } else {
                    // The key is opened writable because subkeys may be deleted below. It is null
                    // when the key does not exist, and then nothing is done.
                    using (RegistryKey rkAutoplayHandlers = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers", true)) {
                        if (rkAutoplayHandlers != null) {
                            bool canDelete = false;
                            // The handler key is opened read-only and closed before any deletion.
                            // It is deleted only if its InvokeVerb still names openInTab.
                            using (RegistryKey rkHandler = rkAutoplayHandlers.OpenSubKey("Handlers\\MSOpenFolder")) {
                                if (rkHandler != null) {
                                    string invokeVerb = (rkHandler.GetValue("InvokeVerb") as string);
                                    if (invokeVerb == VERB_OPENINTAB) {
                                        canDelete = true;
                                    }
                                }
                            }
                            if (canDelete) {
                                // throwOnMissingSubKey is false, so a key that has already
                                // vanished does not throw.
                                rkAutoplayHandlers.DeleteSubKeyTree("Handlers\\MSOpenFolder", false);
                                // The parent Handlers key is removed only when deleting
                                // MSOpenFolder left it empty, so other handlers' registrations
                                // survive.
                                bool hasSubKeys = false;
                                using (RegistryKey rkHandlers = rkAutoplayHandlers.OpenSubKey("Handlers")) {
                                    if (rkHandlers != null) {
                                        hasSubKeys = rkHandlers.GetSubKeyNames().Length > 0;
                                    }
                                }
                                if (!hasSubKeys) {
                                    rkAutoplayHandlers.DeleteSubKeyTree("Handlers", false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Creates the openInTab verb key with its display text, a DropTarget CLSID and a command
        /// line, but does not make it the default verb; SetEnabled does that. Any exception is
        /// swallowed, so a failed write can leave the verb partly registered.
        /// </summary>
        internal static void InitializeUser() {
            try {
                using (RegistryKey rkShellVerb = Registry.CurrentUser.CreateSubKey(@"Software\Classes\Folder\shell")) {
                    using(RegistryKey rkShellVerbName = rkShellVerb.CreateSubKey(VERB_OPENINTAB)) {
                        rkShellVerbName.SetValue(string.Empty,StringResources.EnsureSafeLength(StringResources.Global._Global[1]));
                        rkShellVerbName.SetValue("MultiSelectModel", "Document");
                        rkShellVerbName.SetValue("EvbeTec created this key.", "can be deleted safely.");
                        using(RegistryKey rkShellDropTarget = rkShellVerbName.CreateSubKey("DropTarget")) {
                            // The "B" format writes the GUID in braces, taken from this class's
                            // Guid attribute. This is how the shell finds the COM object whose
                            // OleDrop receives the verb's items.
                            rkShellDropTarget.SetValue("CLSID", typeof(ExplorerCaptor).GUID.ToString("B"));
                        }
                        using(RegistryKey rkShellCommand = rkShellVerbName.CreateSubKey("command")) {
                            // Stored as ExpandString so %SystemRoot% resolves, with %1 standing
                            // for the folder path.
                            rkShellCommand.SetValue(string.Empty, "%SystemRoot%\\explorer.exe \"%1\"", RegistryValueKind.ExpandString);
                        }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Stores the host's site. A null site after a non-null one releases the held COM
        /// reference. The method returns 0 (S_OK) even if the release throws.
        /// </summary>
        public int SetSite(object pUnkSite) {
            try {
                if (site != null && pUnkSite == null) {
                    QMarshal.ReleaseComObject(site);
                    site = null;
                }
                else {
                    site = pUnkSite;
                }
            }
            catch (Exception) {
            } return 0;
        }

        public int GetSite(Guid riid, out IntPtr ppvSite) {
            // GetIUnknownForObject returns a pointer that carries an added reference owned by the
            // caller.
            ppvSite = this.site == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(this.site);
            return 0;
        }

        /// <summary>
        /// The drag notifications only return 0 and leave pdwEffect unchanged; all the work happens
        /// in OleDrop.
        /// </summary>
        public int OleDragEnter(IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            return 0;
        }

        public int OleDragOver(int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            return 0;
        }

        public int OleDragLeave() {
            return 0;
        }

        /// <summary>
        /// Opens the dropped folders by the first route that works: the site's shell browser, this
        /// process's window, another managing window via DelegateOpen, or a new Explorer window.
        /// Every path returns 0, and exceptions are swallowed. The finally block releases the data
        /// object and any browser object obtained.
        /// </summary>
        public int OleDrop(IDataObject pDataObj, int grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            object objWebBrowser = null;
            try {
                try {
                    IExplorerBrowser browser = null;
                    Interop._IServiceProvider sp;
                    try {
                        if (this.site != null) {
                            sp = (this.site as Interop._IServiceProvider);
                            // If the service cannot be obtained, browser stays null and the drop
                            // goes down the window-based routes below.
                            if (sp != null && MCR.SUCCEEDED(sp.QueryService(COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out objWebBrowser))) {
                                browser = (objWebBrowser as IExplorerBrowser);
                            }
                        }
                    }
                    catch (Exception) {
                    }
                    // Yields one ID-list pointer per dropped item. A null or empty list reaches
                    // the final return 0 with nothing opened.
                    List<IntPtr> lstIDLPtrs = pDataObj.ExtractToPidl();
                    if (lstIDLPtrs != null && lstIDLPtrs.Count > 0) {
                        if (browser != null) {
                            // When a browser is available, only the first item is browsed.
                            browser.BrowseToIDList(lstIDLPtrs[0], 0);
                            lstIDLPtrs.FreePidls();
                            return 0;
                        }
                        else {
                            // Without a browser, each folder is copied to a byte ID list and
                            // non-folders are skipped. A drop made only of files therefore returns
                            // without opening anything.
                            List<byte[]> lstIDLBytes = new List<byte[]>();
                            IDLWrapper idlFolder;
                            foreach (IntPtr lPIDLFolder in lstIDLPtrs) {
                                idlFolder = new IDLWrapper(lPIDLFolder);
                                try {
                                    if (idlFolder.IsFolder) {
                                        lstIDLBytes.Add(idlFolder.IDL);
                                    }
                                }
                                finally {
                                    // Each wrapper is disposed even when IsFolder throws.
                                    if (idlFolder != null) {
                                        ((IDisposable)idlFolder).Dispose();
                                    }
                                }
                            }
                            lstIDLPtrs.Clear();
                            if (lstIDLBytes.Count == 0) {
                                return 0;
                            }
                            // A non-zero CurrentHandle means this process already has a window
                            // that can receive the folders.
                            IntPtr ptr = InstanceManager.CurrentHandle;
                            Point pntScreen = Point.Empty;
                            if (ptr != IntPtr.Zero) {
                                // The folders are staged before the message is sent so the window
                                // can pick them up while handling it. The current modifier keys
                                // travel in wParam.
                                InstanceManager.InitializeOpeningsWith(null, lstIDLBytes);
                                // A zero reply means the window did not take the folders, and the
                                // code falls back to delegation below.
                                if (IntPtr.Zero != PInvoke.SendMessage(ptr, 0x8003, (IntPtr)(int)Control.ModifierKeys, IntPtr.Zero)) {
                                    Config.Initialize();
                                    // A (0,0) drop point is replaced by the current cursor
                                    // position before the window is moved.
                                    if (Config.Bool(Scts.MoveCaptorWindow)) {
                                        pntScreen = pt.ToPoint();
                                        if (pntScreen.IsEmpty) {
                                            pntScreen = Control.MousePosition;
                                        }
                                        WindowUtil.MoveWindow(ptr, pntScreen);
                                    }
                                    return 0;
                                }
                            }
                            Config.Initialize();
                            if (Config.Bool(Scts.MoveCaptorWindow)) {
                                pntScreen = pt.ToPoint();
                                if (pntScreen.IsEmpty) {
                                    pntScreen = Control.MousePosition;
                                }
                            }
                            // pntScreen stays Point.Empty unless MoveCaptorWindow is set, and
                            // DelegateOpen moves the accepting window to it either way.
                            if (DelegateOpen(lstIDLBytes, Point.Empty, pntScreen)) {
                                return 0;
                            }
                            // This is the last resort: a new Explorer window opens directly on the
                            // first folder.
                            using (IDLWrapper firstFolder = new IDLWrapper(lstIDLBytes[0], false)) {
                                // The first folder is passed straight to the new window, so
                                // only the rest are staged.
                                if (lstIDLBytes.Count > 1) {
                                    InstanceManager.InitializeOpeningsWith(null, lstIDLBytes.GetRange(1, lstIDLBytes.Count - 1));
                                }
                                // With OpenFolderInCurrentMonitor, the drop point, or else the
                                // cursor, is passed to SetNextWindowScreen before the window
                                // opens.
                                if (Config.Bool(Scts.OpenFolderInCurrentMonitor)) {
                                    pntScreen = pt.ToPoint();
                                    if (pntScreen.IsEmpty) {
                                        pntScreen = Control.MousePosition;
                                    }
                                    WindowUtil.SetNextWindowScreen(pntScreen);
                                }
                                WindowUtil.OpenExplorerWithVerb(firstFolder, FolderVerb.OpenNewWindow);
                                return 0;
                            }
                        }
                    }
                }
                catch (Exception) {
                }
            }
            finally {
                try {
                    // The data object is released fully here, whichever route was taken.
                    QMarshal.FinalReleaseComObject(pDataObj);
                    QMarshal.ReleaseComObject(objWebBrowser);
                }
                catch (Exception) {
                }
            } return 0;
        }
    }

    /// <summary>
    /// Runs commands that need no particular window state, reading inputs from the CommandInfoBase
    /// and writing results back onto it. Return values differ by command: most return true, the two
    /// clipboard string commands and unknown commands return false, and Import returns whether
    /// loading succeeded.
    /// </summary>
    internal static class NeutralCommandInvoker {
        /// <summary>
        /// hwnd is only used as the owner of the dialogs and the message form.
        /// </summary>
        public static bool Invoke(CommandInfoBase info, IntPtr hwnd) {
            switch (info.Command) {
                case BarCommand.ClipboardPath:
                case BarCommand.ClipboardName:
                    if (!ShellMethods.IsIDLNullOrEmpty(info.IDL)) {
                        try {
                            using (IDLWrapper IDL = new IDLWrapper(info.IDL, false)) {
                                if (IDL.Available) {
                                    // The second argument is true only for ClipboardName, which is
                                    // the sole difference between the two commands. An empty name
                                    // leaves the clipboard untouched.
                                    string displayName = ShellMethods.GetDisplayName(IDL.PIDL,info.Command == BarCommand.ClipboardName);
                                    if (!string.IsNullOrEmpty(displayName)) {
                                        ShellMethods.SetStringClipboard(displayName);
                                    }
                                }
                            }
                        }
                        catch {
                        }
                    }
                    return true;

                case BarCommand.ShowKeyFinder:
                    KeyboardShortcutFinder.ShowFinder();
                    return true;

                case BarCommand.CreateNewApplicationLauncher:
                    // At least two strings are required. The third and fourth are optional and
                    // padded with empty strings, so AddFile always receives four. For example,
                    // Strs of length 2 becomes {Strs[0], Strs[1], "", ""}, and any fifth string is
                    // ignored.
                    if ((info.Strs != null) && (info.Strs.Length > 1)) {
                        List<string> ls = new List<string>();
                        ls.Add(info.Strs[0]);
                        ls.Add(info.Strs[1]);
                        if (info.Strs.Length > 2) {
                            ls.Add(info.Strs[2]);
                        }
                        else {
                            ls.Add(string.Empty);
                        }
                        if (info.Strs.Length > 3) {
                            ls.Add(info.Strs[3]);
                        }
                        else {
                            ls.Add(string.Empty);
                        }
                        info.ReturnString = LauncherManager.AddFile(ls.ToArray(), info.Bool);
                    }
                    return true;

                case BarCommand.GetApplicationLauncher:
                    if (!string.IsNullOrEmpty(info.Str)) {
                        info.ReturnStringArray = LauncherManager.Get(info.Str);
                    }
                    return true;

                case BarCommand.DeleteApplicationLauncher:
                    if (!string.IsNullOrEmpty(info.Str)) {
                        LauncherManager.Delete(info.Str);
                    }
                    return true;

                case BarCommand.ShowMessageForm:
                    // Ints must hold at least two values, because Ints[0] and Ints[1] are read
                    // without a check. Ints[1] is cast to MessageBoxIcon.
                    MessageForm.ShowWithoutStringResource(hwnd, info.Str, "EvbeTec", (MessageBoxIcon)info.Ints[1], info.Ints[0]);
                    return true;

                case BarCommand.GetClipboardString:
                    try {
                        info.ReturnString = Clipboard.GetText();
                    }
                    catch {
                    }
                    // A clipboard failure leaves ReturnString unchanged.
                    return false;

                case BarCommand.SetClipboardString:
                    try {
                        if (info.Str == null) {
                            info.Str = string.Empty;
                        }
                        Clipboard.SetText(info.Str);
                    }
                    catch {
                    }
                    return false;

                case BarCommand.Export:
                    // A value of 0 means no parts were chosen and is replaced by 63, which has
                    // bits 0 through 5 set (1+2+4+8+16+32). It is then passed on as the
                    // ConfigExportParts mask.
                    if (info.Int == 0) {
                        info.Int = 63;
                    }
                    // Without a path, a save dialog owned by hwnd asks for one. Cancelling ends
                    // the command with true and nothing written.
                    if (string.IsNullOrEmpty(info.Str)) {
                        using (SaveFileDialog sfd = new SaveFileDialog()) {
                            sfd.Filter = "XML file (*.xml)|*.xml";
                            sfd.FileName = "EvbeTecConfig";
                            sfd.RestoreDirectory = true;
                            if (DialogResult.OK == sfd.ShowDialog(new Win32Window(hwnd))) {
                                info.Str = sfd.FileName;
                            }
                            else {
                                return true;
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(info.Str)) {
                        Config.Serialize(info.Str, (ConfigExportParts)info.Int);
                    }
                    return true;

                case BarCommand.Import:
                    if (info.Int == 0) {
                        info.Int = 63;
                    }
                    if (string.IsNullOrEmpty(info.Str)) {
                        using (OpenFileDialog ofd = new OpenFileDialog()) {
                            ofd.Filter = "XML file (*.xml)|*.xml";
                            ofd.RestoreDirectory = true;
                            // Unlike Export, cancelling the open dialog returns false.
                            if (DialogResult.OK == ofd.ShowDialog(new Win32Window(hwnd))) {
                                info.Str = ofd.FileName;
                            }
                            else {
                                return false;
                            }
                        }
                    }
                    // Returns whatever Deserialize reports for the chosen file and parts.
                    return ((!string.IsNullOrEmpty(info.Str)) && Config.Deserialize(info.Str, (ConfigExportParts)info.Int));
            }
            return false;
        }
    }
}
