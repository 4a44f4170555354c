/*
 * A COM object that the shell creates as the DropTarget of the static Folder verbs: it gets the
 * verb name through Initialize, the hosting site through SetSite, and the selected items through
 * OleDrop. SetSite records the thread of the site's window and classifies that window as a
 * VerbSource, and OleDrop then dispatches on the verb. The tab and view verbs do one of three
 * things with the folders: send them to a running extra view or Explorer manager, browse the
 * hosting Explorer in place, or hand them to ExplorerOpener. fallBack browses the first item in
 * the same window when those routes fail, and every path returns a result code instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using PritaNix.Interop;
using COMTYPES = System.Runtime.InteropServices.ComTypes;

namespace PritaNix {
    using static Interop.COMGUIDS;
    using static Interop.MCR;

    [ComVisible(true)]
    [Guid("6D07A5B5-E874-4F60-A3DF-2741D9D4384A")]
    public class StaticVerbInvocation :
        IObjectWithSite,
        IInitializeCommand,
        _IDropTarget {
            #region Fields (2)

        /// <summary>
        /// Holds the object passed to SetSite until SetSite(null) releases it; OnVerbInvokedCore
        /// queries it for the hosting shell browser.
        /// </summary>
        private Object site;
        private String verb;
        /// <summary>
        /// Thread of the site's window, used to find the ExplorerManager that owns that window.
        /// </summary>
        private Int32 threadID;

            #endregion Fields

            #region Methods (5)

        /// <summary>
        /// Routes on the verb name stored by Initialize; an unknown or missing verb does nothing
        /// and still returns S_OK.
        /// </summary>
        private Int32 OnVerbInvoked(COMTYPES.IDataObject dataObject, Point pt) {
            switch(verb) {
                case Verbs.OpenInTab:
                case Verbs.OpenNewTab:
                case Verbs.OpenInView:
                    return OnVerbInvokedCore(dataObject, pt);
                case Verbs.EditColor:
                    return ViewColorManager.OnVerbInvoked(dataObject);
                case Verbs.OpenNewWindow:
                    return OnOpenNewWindowInvoked(dataObject, pt);
                default:
                    return S_OK;
            }
        }

        /// <summary>
        /// Picks a route for the dropped items. If the site yields an IShellBrowser that is also an
        /// IExplorerBrowser, the items go to an extra view when its window answers AreYouExtraView;
        /// otherwise that browser navigates to the first item. Without such a browser, the items
        /// are filtered and tried on an existing instance, then ExplorerOpener.Delegate, then
        /// ExplorerOpener.Perform. unk is released in the finally block whichever path is taken.
        /// </summary>
        private int OnVerbInvokedCore(COMTYPES.IDataObject dataObject, Point pt) {
            // site may be IExplorerBrowser
            Object unk = null;
            try {
                IExplorerBrowser ieb = null;
                try {
                    if(site != null) {
                        // Query failures are ignored, leaving ieb null and sending the drop down
                        // the desktop and start-menu branch.
                        _IServiceProvider isp = site as _IServiceProvider;
                        if(isp != null
                        && isp.QueryService(SID_SShellBrowser, IID_IShellBrowser, out unk).Succeeded()) {
                            ieb = unk as IExplorerBrowser;
                        }
                    }
                }
                catch(Exception) { }

                List<IntPtr> pidlList = dataObject.ExtractToPidl();
                if(pidlList != null && pidlList.Count > 0) {        // count is 0 when right-clicking the ".." navigate-up item
                    if(ieb != null) {   // DefaultView
                        var oleWindow = ieb as IOleWindow;
                        if(oleWindow != null) {
                            IntPtr windowHandle;
                            oleWindow.GetWindow(out windowHandle);
                            if(windowHandle != IntPtr.Zero) {
                                // A reply of TargetView.None means the window is not an extra
                                // view, so control skips ahead to BrowseToIDList.
                                TargetView targetView = (TargetView)(Int32)PInvoke.SendMessage(windowHandle, RegisteredMessage.AreYouExtraView, 0, 0);
                                if(targetView != TargetView.None) {   // QTTab Extra view
                                    IntPtr hmgrwnd = PInvoke.SendMessage(windowHandle, RegisteredMessage.GetExplorerManagerWindow, IntPtr.Zero, IntPtr.Zero);
                                    if(hmgrwnd != IntPtr.Zero) {
                                        // A single item with OpenInTab is sent as one serialized
                                        // ID list, and if that send fails, control falls through
                                        // to browsing the hosting browser to the item. Several
                                        // items, or any other verb, go as a list of accepted
                                        // folders, with OpenInView switching the target to a new
                                        // default view. S_FALSE reports that no item was accepted.
                                        if(pidlList.Count == 1 && verb == Verbs.OpenInTab) {
                                            using(var si = new ShellItem(pidlList[0], false)) {
                                                if(IntPtr.Zero != InterProcessCommunication.SendSerializedData(
                                                  hmgrwnd, IntPtr.Zero, InterProcessCommunication.DataType.aSingleTab, si.IDL, 1024, (Int32)targetView, 0)) {
                                                    pidlList.FreePidls();
                                                    return S_OK;
                                                }
                                            }
                                        }
                                        else {
                                            List<ItemIDList> accepted = PreprocessSourcePidls(pidlList);
                                            if(accepted.Count > 0) {
                                                if(verb == Verbs.OpenInView) {
                                                    targetView = TargetView.Default;    // New view
                                                }
                                                InterProcessCommunication.SendSerializedData(
                                                    hmgrwnd, IntPtr.Zero, InterProcessCommunication.DataType.SeveralTabs, accepted.ToByteArray(), 1024, (Int32)targetView, 0);
                                                return S_OK;
                                            }
                                            return S_FALSE;
                                        }
                                    }
                                }
                            }
                        }

                        // In a plain Explorer view, navigation happens in place to the first item
                        // only; the other items are freed unused.
                        ieb.BrowseToIDList(pidlList[0], 0);
                        pidlList.FreePidls();
                        return S_OK;
                    }
                    else {              // DesktopView or default of StartMenu
                        // We don't use IShellDispatch::Explorer.Navigate() because it can be unreliable when a navigation is triggered remotely by someone like DirectoryChange.
                        // Still using SendSerializedData by a WM_COPYDATA.
                        // It is seemingly needed for managing a new tab (ExplorerManager), or extra view (ExplorerBrowserControl).
                        // New view is obsoleted if "Capture Explorer's new window" is enabled:
                        // - Desktop => TargetView.Default
                        // - StartMenu => Not performed if another Explorer than Desktop.exe is opened

                        List<ItemIDList> idls = PreprocessSourcePidls(pidlList);
                        // The raw list is emptied once its pointers have been turned into
                        // ItemIDLists.
                        pidlList.Clear();
                        
                        if(Source == VerbSource.Tree) {
                            // If DataObject of a dropped item is a course of library or a simple item (e.g "This pc" folder), ExtractFiles returns PIDL indicating its parent library or PIDL pointing a root folder respectively,
                            // because the additional PIDL snapped by those items is neglected as far as Environment.CurrentDirectory is concerned.
                            PreprocessForTree(idls);
                        }
                        
                        // An empty list ends here with success, for example when every folder was
                        // excluded and already opened separately by PreprocessSourcePidls.
                        if(idls.Count == 0) {
                            return S_OK;
                        }
                        BarCommandOptions options = BarCommandOptions.None;
                        if(Source == VerbSource.Desktop || Source == VerbSource.Tree) {
                            if(verb == Verbs.OpenInView) {
                                options |= BarCommandOptions.OtherView;
                            }
                        }
                        // When an instance is running and the drop came from a default view, the
                        // work is marshalled onto the ExplorerManager of the site's thread, found
                        // through threadID.
                        if(InstanceManager.CurrentHandle != IntPtr.Zero) {  // If there is any instance && QTTab is enabled on the active tab
                            if(Source == VerbSource.DefaultView) {
                                ExplorerManager mgr = InstanceManager.ExplorerManagerFromThreadID(threadID);
                                if(mgr != null && mgr.IsAlive) {
                                    mgr.Invoke(new Action(() => mgr.OnVerbInvoked(idls, verb)), null);
                                    return S_OK;
                                }
                            }
                            // Worked cases: OpenInView from the tree or a start menu gives
                            // TargetView.Other; from the desktop it gives Other only while
                            // CapturingView is 0, and None otherwise; any other verb gives None.
                            var delegateView = TargetView.None;
                            if(verb == Verbs.OpenInView) {
                                if((Source != VerbSource.Desktop) || Config.Get(Scts.CapturingView) == 0) {
                                    delegateView = TargetView.Other;
                                }
                            }
                            if(ExplorerOpener.Delegate(idls, pt.IsEmpty ? Control.MousePosition : pt, delegateView, options)) {
                                ShellExtHelper.BroadCastShellFileOpened();
                                return S_OK;
                            }
                        }

                        // We cannot derive QTTab option status from an Explorer window created by another process using CreateInstanceWithParameter_A()
                        // since "Take over" option won't be inherited to the shell context menu. Ctrl pressing in the "ExplorerBrowser.exe Path" usage
                        // can be deemed as "Take over" for the moment.
                        Config.Initialize(); // Not saved for Desktop extension
                        // Second attempt, after settings are reloaded: delegates with no target
                        // view, passing a captor window position only when MoveCaptorWindow is on;
                        // it runs whether or not the first attempt happened.
                        Point capturorWndPos = Config.Bool(Scts.MoveCaptorWindow) ? (pt.IsEmpty ? Control.MousePosition : pt) : Point.Empty;
                        if(ExplorerOpener.Delegate(idls, capturorWndPos, TargetView.None, options)) {
                            ShellExtHelper.BroadCastShellFileOpened();
                            return S_OK;
                        }

                        // A default view that neither delegate accepted browses the first item in
                        // the same window through fallBack.
                        if(Source == VerbSource.DefaultView) {
                            return fallBack(unk, dataObject);
                        }
                        if(Config.Bool(Scts.OpenFolderInCurrentMonitor)) {
                            WindowUtil.SetNextWindowScreen(pt.IsEmpty ? Control.MousePosition : pt);
                        }

                        // Example: OpenInView from the desktop sets OtherView; with CapturingView
                        // 0 the new view is Other if ExtraViewPriority is on and Default if not,
                        // and with any other CapturingView it is Default. Without OtherView the
                        // option stays None.
                        TargetView newViewOption = TargetView.None;
                        if(options.HasFlag(BarCommandOptions.OtherView)) {
                            if(Config.Get(Scts.CapturingView) == 0) {   // Default + fallback
                                newViewOption = Config.Bool(Scts.ExtraViewPriority) ? TargetView.Other : TargetView.Default;
                            }
                            else {
                                newViewOption = TargetView.Default;     // for Quick Look and RE
                            }
                        }
                        ExplorerOpener.Perform(idls, newViewOption);

                        return S_OK;
                    }
                }
                return S_OK;
            }
            catch(Exception) {
                // Any exception falls back to browsing the first item in the site's browser;
                // fallBack returns E_FAIL when there is no such browser.
                return fallBack(unk, dataObject);
            }
            finally {
                try {
                    QMarshal.ReleaseComObject(unk);
                }
                catch(Exception) { }
            }
        }

        /// <summary>
        /// From a start menu with CaptureWindow on, the new-window verb is handled like the tab
        /// verbs so the window can be captured; otherwise the filtered folders go to
        /// ExplorerOpener.Perform with a default target view.
        /// </summary>
        private int OnOpenNewWindowInvoked(COMTYPES.IDataObject dataObject, Point pt) {
            Config.Initialize();    // Not saved for Desktop extension
            if(Source == VerbSource.StartMenu && Config.Bool(Scts.CaptureWindow)) {
                return OnVerbInvokedCore(dataObject, pt);
            }
            List<IntPtr> pidlList = dataObject.ExtractToPidl();
            if(pidlList != null && pidlList.Count > 0) {
                List<ItemIDList> idls = PreprocessSourcePidls(pidlList);
                pidlList.Clear();
                if(idls.Count > 0) {
                    ExplorerOpener.Perform(idls, TargetView.Default, null, 0, false, true);
                }
            }
            return S_OK;
        }

        /// <summary>
        /// Turns raw ID lists into ItemIDLists and keeps folders; a non-folder survives only when
        /// it is the sole item dropped from the tree. For sources outside an Explorer window
        /// (desktop, start menu or NA), a folder excluded by WindowCaptureManager is left out and
        /// opened at once in a new Explorer window, unless the verb is itself a new-window verb, in
        /// which case the folder is kept. For example, openInTab on an excluded folder from the
        /// desktop opens that folder separately and returns an empty list.
        /// </summary>
        private List<ItemIDList> PreprocessSourcePidls(IList<IntPtr> pidls) {
            var idls = new List<ItemIDList>();
            foreach(IntPtr pidl in pidls) {
                using(var newPidl = new ShellItem(pidl, true)) {
                    if(newPidl.IsFolder) {
                        if(IsSourceOutOfWindow(Source) && WindowCaptureManager.IsExcluded(newPidl)) {
                            if(verb != Verbs.OpenNewWindow && verb != Verbs.OpenNewWindowCompat) {
                                WindowUtil.OpenExplorerWithVerb(newPidl, FolderVerb.OpenNewWindow, true);   // to distinguish from IST
                            }
                            else {
                                idls.Add(newPidl);
                            }
                            continue;
                        }
                        idls.Add(newPidl);
                    }
                    else if(Source == VerbSource.Tree && pidls.Count == 1) {
                        // In case of Explorer reuse, fallBack redirects the tree view to a destined folder that is not really wrong, but it is unpreferable.
                        idls.Add(newPidl);
                    }
                }
            }
            return idls;
        }

        /// <summary>
        /// Navigates the site's IShellBrowser to the first dropped item in the same window and
        /// returns BrowseObject's result, freeing the extracted pointers afterwards. Returns E_FAIL
        /// when unk is not a shell browser, when no items were extracted, or when anything throws.
        /// </summary>
        private static int fallBack(Object unk, COMTYPES.IDataObject dataObject) {
            try {
                IShellBrowser isb = unk as IShellBrowser;
                if(isb != null) {
                    List<IntPtr> pidlList = dataObject.ExtractToPidl();
                    if(pidlList != null && pidlList.Count > 0) {
                        try {
                            return isb.BrowseObject(pidlList[0], SBSP.SAMEBROWSER);
                        }
                        finally {
                            pidlList.FreePidls();
                        }
                    }
                }
            }
            catch(Exception) { }
            return E_FAIL;
        }

        // Convert from "Users" to "Libraries\\..."
        private static void PreprocessForTree(List<ItemIDList> idls) {
            // Only the first item is examined: when its ID list has two levels and its path lies
            // under a library, it is replaced by the ID list parsed again from that path.
            if(idls.Count > 0) {
                using(var si = new ShellItem(idls[0], false)) {
                    if(si.Available && ShellMethods.ILCount(si) == 2 && PathString.IsUnderLibrary(si.Path)) {
                        using(var si0 = new ShellItem(si.Path)) {
                            idls[0] = si0.ItemIDList;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for the desktop, start menu and NA sources, that is, any source other than a
        /// default view, an extra view or the tree.
        /// </summary>
        private static Boolean IsSourceOutOfWindow(VerbSource source) {
            return source != VerbSource.DefaultView && source != VerbSource.ExtraView && source != VerbSource.Tree;
        }

        #region IInitializeCommand Implementation
        /// <summary>
        /// The shell passes the verb key name, such as EvbeTec.openInTab, which selects the action
        /// in OnVerbInvoked.
        /// </summary>
        public Int32 Initialize(String pszCommandName, IntPtr ppb) {
            verb = pszCommandName;
            return S_OK;
        }
        #endregion

        #region IObjectWithSite Implementation
        /// <summary>
        /// SetSite(null) releases and clears a held site, and any other call stores the new site.
        /// If that site exposes a window, its thread and VerbSource are recorded for the later
        /// drop; if the window handle is zero, threadID and Source keep their earlier values.
        /// Errors are logged, and S_OK is always returned.
        /// </summary>
        public Int32 SetSite(Object pUnkSite) {
            try {
                if(site != null && pUnkSite == null) {
                    QMarshal.ReleaseComObject(site);
                    site = null;
                }
                else {
                    site = pUnkSite;
                    IOleWindow oleWindow = site as IOleWindow;
                    if(oleWindow != null) {
                        IntPtr windowHandle;
                        oleWindow.GetWindow(out windowHandle);
                        if(windowHandle != IntPtr.Zero) {
                            threadID = PInvoke.GetWindowThreadID(windowHandle);
                            Source = ShellExtHelper.MakeSourceFromClassName(windowHandle);
                        }
                    }
                }
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return S_OK;
        }
        /// <summary>
        /// Set only by SetSite; stays at default(VerbSource) until a site with a window arrives.
        /// </summary>
        private VerbSource Source { get; set; }

        /// <summary>
        /// Returns an AddRef'd IUnknown for the stored site, which the caller must release; when
        /// there is no site, or on error, the out pointer is zero and E_FAIL is returned.
        /// </summary>
        public Int32 GetSite(Guid riid, out IntPtr ppvSite) {
            try {
                if(site != null) {
                    ppvSite = Marshal.GetIUnknownForObject(site);
                    return S_OK;
                }
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            ppvSite = IntPtr.Zero;
            return E_FAIL;
        }
        #endregion

        #region _IDropTarget Members
        /// <summary>
        /// Drag enter, over and leave all accept without touching pdwEffect; only OleDrop acts.
        /// </summary>
        public int OleDragEnter(COMTYPES.IDataObject pDataObj, Int32 grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            return S_OK;
        }

        public int OleDragOver(Int32 grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            return S_OK;
        }

        public int OleDragLeave() {
            return S_OK;
        }

        /// <summary>
        /// Runs the verb on the dropped items. The finally block always releases the data object
        /// and reports DragDropEffects.None back to the source; E_UNEXPECTED is returned only when
        /// the verb threw.
        /// </summary>
        public int OleDrop(COMTYPES.IDataObject pDataObj, Int32 grfKeyState, POINT pt, ref DragDropEffects pdwEffect) {
            try {
                return OnVerbInvoked(pDataObj, pt.ToPoint());
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            finally {
                pDataObj.QFinalRelease();
                pdwEffect = DragDropEffects.None;
            }
            return E_UNEXPECTED;
        }
        #endregion

            #endregion Methods
    }
}
