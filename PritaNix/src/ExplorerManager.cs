/*
 * Gives each file manager window one hidden control on the window's own thread, which the window's
 * bars share to reach its browser, views, plugins and state. The constructor makes the control the
 * calling thread's instance and creates its handle. The window's bars join through AddBar, and the
 * first horizontal bar calls Initialize, which finds the browser, creates the plugins, records the
 * handle in the registry, subclasses the window and hooks the thread's keyboard and mouse. Bar
 * commands, verbs and requests from other processes (private messages and WM_COPYDATA) all end in
 * InvokeCommand, which moves to the window's thread. Close undoes the setup and disposes the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;
using QTPlugin;
using RestoreWindow;

namespace PritaNix {
    /// <summary>
    /// The object each file manager window gets: a hidden window on the window's thread that knows
    /// the window's bars and views, runs bar commands for them, takes the requests other threads
    /// and processes send the window, and relays the window's keys, mouse and state to the bars.
    /// </summary>
    internal sealed partial class ExplorerManager : Control, ICommandInvokerWindow {
        /// <summary>
        /// Standard Windows message numbers, used by the window subclass, by WndProc for the copied
        /// data and when commands are posted or sent to the window.
        /// </summary>
        private const int WM_ACTIVATE = 0x0006, WM_SIZE = 0x0005, WM_CLOSE = 0x0010, WM_COPYDATA = 0x004A, WM_COMMAND = 0x0111;
        /// <summary>
        /// Private messages that WndProc answers: AVAILABLE replies 1 while the manager is closing,
        /// EXPLORERMANAGER hands out the window handle or brings the window up, and CREATE_TAB
        /// opens what other processes left.
        /// </summary>
        private const int MSG_CREATE_TAB = 0x8003, MSG_EXPLORERMANAGER = 0xBA00, MSG_EXPLORERMANAGER_AVAILABLE = 0xBA01;

        /// <summary>
        /// One instance per thread: the constructor sets it, so the static members below answer for
        /// the window whose thread calls them. Close clears it only while it still points to the
        /// closing manager.
        /// </summary>
        [ThreadStatic]
        private static ExplorerManager threadInstance;
        /// <summary>
        /// The COM site handed to the constructor; Initialize asks it, as a service provider, for
        /// the shell browser and the automation browser.
        /// </summary>
        private object site;
        /// <summary>
        /// The browser's automation object, reached late-bound by ExplorerWindow; while it is null,
        /// the calls of ExplorerWindow do nothing and return null.
        /// </summary>
        private object webBrowser;
        /// <summary>
        /// Null until Initialize gets it from the site; IsFolderTreeVisible and TrySetSelection
        /// answer false while it is null.
        /// </summary>
        private IShellBrowser shellBrowser;
        /// <summary>
        /// Makes Initialize run once, even when several bars call it.
        /// </summary>
        private bool fInitialized;
        /// <summary>
        /// Routes the window's messages to explorerSubclassProc from Initialize on; Close releases
        /// it and sets it back to null.
        /// </summary>
        private WindowSubclass explorerSubclass;
        /// <summary>
        /// The native hooks hold only pointers to these delegates, so the fields keep them from
        /// being collected until the hooks are removed.
        /// </summary>
        private HookProc hookProcKeyboard, hookProcMouse;
        /// <summary>
        /// Zero while no hook is installed; UninstallHooks resets them, so a second uninstall does
        /// nothing.
        /// </summary>
        private IntPtr hHookKeyboard, hHookMouse;
        /// <summary>
        /// The bars of this window, each bar at most once; RemoveBar uses its count to tell when
        /// the last bar has gone.
        /// </summary>
        private List<BandObject> lstBars = new List<BandObject>();
        /// <summary>
        /// Keyed by the caller's key; a second SetUserEventData with the same key replaces the
        /// entry. Each array holds the event data, source, modifier index and target view, in that
        /// order.
        /// </summary>
        private Dictionary<int, object[]> dicUserEventData = new Dictionary<int, object[]>();
        /// <summary>
        /// Made by the first ShowFileRenamer, shown again by later ones and disposed by Close.
        /// </summary>
        private FileRenameDialog fileRenameDialog;
        /// <summary>
        /// The window's own view, made only when Initialize gets a shell browser; GetView falls
        /// back to it for the Default and None targets.
        /// </summary>
        private ExplorerView explorerView;

        /// <summary>
        /// The thread's instance is set before the helpers are built, so ThreadInstance already
        /// answers with this manager while they are made.
        /// </summary>
        public ExplorerManager(IntPtr hwndExplorer, object site) {
            ExplorerHandle = hwndExplorer;
            this.site = site;
            threadInstance = this;
            // Hidden before the control is created, so the control itself is never shown; it
            // serves only as a message target.
            Visible = false;
            Toolbars = new ToolbarManager(this);
            StatusbarMessageHelper = new StatusbarMessageHelper(this);
            ViewSyncManager = new ViewSyncManager(this);
            Explorer = new ExplorerWindow(this);
            CreateControl();
            // Reading Handle makes sure the window handle exists now, on this thread, whatever
            // CreateControl did for a hidden control; WndProc and Invoke need that handle, and
            // Initialize hands it to other processes.
            IntPtr handle = Handle;
        }

        #region Static
        /// <summary>
        /// Null on a thread that has no manager, and again after its manager has closed.
        /// </summary>
        public static ExplorerManager ThreadInstance {
            get { return threadInstance; }
        }

        public static IntPtr ThreadExplorerHandle {
            // IntPtr.Zero when the calling thread has no manager.
            get { return threadInstance != null ? threadInstance.ExplorerHandle : IntPtr.Zero; }
        }

        /// <summary>
        /// The DPI scaling of the calling thread's window, or of the system when it has none.
        /// </summary>
        public static float WindowScaling {
            get {
                // Without a live window the system DPI is scaled against 96; for example, a
                // DefaultDpi of 144 gives 1.5, and one of 96 gives 1.
                return threadInstance != null && threadInstance.IsAlive
                    ? DpiManager.GetScalingFromPoint(threadInstance.Bounds.Location) : DpiManager.DefaultDpi / 96f;
            }
        }

        /// <summary>
        /// True when any of the four horizontal bars hides itself; ToggleAutoHideMode flips all
        /// four from this answer.
        /// </summary>
        public static bool AnyToolbarAutoHide {
            get {
                return Config.Bool(Scts.AutoHideTabBar) || Config.Bool(Scts.AutoHideCommandBar1st) || Config.Bool(Scts.AutoHideCommandBar2nd) || Config.Bool(Scts.AutoHideBottomTabBar);
            }
        }

        /// <summary>
        /// Set once the first window of the process has finished starting.
        /// </summary>
        public static bool StartUpProcessComplete { get; private set; }

        /// <summary>
        /// A window opened with a root folder (explorer /root) is not the user's ordinary window,
        /// so its tabs are not saved for restoring.
        /// </summary>
        public static bool CurrentExplorerIsRooted {
            // Matches "/root" anywhere in the process's command line, in any letter case.
            get { return Environment.CommandLine.IndexOf("/root", StringComparison.OrdinalIgnoreCase) >= 0; }
        }

        /// <summary>
        /// Whether a subfolder tip can be shown for the item: it must be available and a folder (a
        /// link is followed to its target, whose path and ID list are given back). fDesktop tells
        /// whether the folder is the desktop.
        /// </summary>
        public static bool TryMakeSubFolderTipPath(ref string path, ref byte[] idl, bool fAllowFiles, bool fExplicit, out bool fDesktop, IntPtr hwnd = default(IntPtr)) {
            // An out parameter must be set before any return, so fDesktop starts false for every
            // failure path.
            fDesktop = false;
            // With the option off, only an explicit request is served; path and idl are left as
            // they came.
            if(!Config.Bool(Scts.SubDirTip) && !fExplicit) {
                return false;
            }
            // The ID list is used before the path; with both empty there is no item and the answer
            // is false.
            ShellItem si = !ShellMethods.IsIDLNullOrEmpty(idl) ? new ShellItem(idl, false) : !String.IsNullOrEmpty(path) ? new ShellItem(path) : null;
            if(si == null) {
                return false;
            }
            try {
                // A link is replaced by its target: the link item is disposed here and si then
                // holds the target, which the finally block disposes.
                if(si.Available && si.IsLink) {
                    ShellItem target = si.ResolveLink(hwnd, ResolveOption.Silent, Config.ResolverLongTimeout);
                    si.Dispose();
                    si = target;
                }
                // The resolved target can be null. Files pass only when fAllowFiles is set and the
                // item is a file of the file system; every other non-folder fails.
                if(si == null || !si.Available || !(si.IsFolder || (fAllowFiles && si.IsFileSystemFile))) {
                    return false;
                }
                fDesktop = si.IsDesktop;
                // path and idl are written back only on success, so the caller's values survive a
                // false answer.
                path = si.Path;
                idl = si.IDL;
                return true;
            }
            finally {
                // Disposes whichever item si holds at the end: the original item, or the link's
                // target after resolution.
                if(si != null) {
                    si.Dispose();
                }
            }
        }

        /// <summary>
        /// F2 in the list view: while renaming, select the name without its extension.
        /// </summary>
        public static void HandleF2(IntPtr hwndListView, bool fNameOnly) {
            // LVM_GETEDITCONTROL gives the label edit box, or zero when no item is being renamed;
            // EM_SETSEL takes the start in wParam and the end in lParam.
            const int LVM_GETEDITCONTROL = 0x1018, EM_SETSEL = 0x00B1;
            IntPtr hwndEdit = PInvoke.SendMessage(hwndListView, LVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero);
            if(hwndEdit != IntPtr.Zero) {
                string text = PInvoke.GetWindowText(hwndEdit) ?? String.Empty;
                int dot = text.LastIndexOf('.');
                // The selection runs from 0 to the last dot: "report.txt" selects "report", and
                // "archive.tar.gz" selects "archive.tar". A name with no dot, or with its only dot
                // in front such as ".profile", gets the whole text selected, as does fNameOnly
                // false.
                PInvoke.SendMessage(hwndEdit, EM_SETSEL, IntPtr.Zero, (IntPtr)(fNameOnly && dot > 0 ? dot : text.Length));
            }
        }
        #endregion

        #region Window
        /// <summary>
        /// Set once by the constructor; every window operation of the class is sent to this handle,
        /// not to the control's own.
        /// </summary>
        public IntPtr ExplorerHandle { get; private set; }
        public ToolbarManager Toolbars { get; private set; }
        public PluginManager PluginManager { get; private set; }
        public ViewSyncManager ViewSyncManager { get; private set; }
        public StatusbarMessageHelper StatusbarMessageHelper { get; private set; }
        public ExplorerWindow Explorer { get; private set; }
        /// <summary>
        /// Set first thing in Close and never cleared, so IsAlive and the AVAILABLE message report
        /// the closing at once.
        /// </summary>
        public bool IsClosing { get; private set; }
        /// <summary>
        /// Set by Initialize once its setup is done.
        /// </summary>
        public bool ExplorerIsComplete { get; private set; }
        /// <summary>
        /// Set by Initialize and by every reported navigation.
        /// </summary>
        public bool FirstNavigationComplete { get; private set; }

        /// <summary>
        /// False after Close, before the handle exists, or once the file manager window is gone.
        /// </summary>
        public bool IsAlive {
            get { return !IsDisposed && !IsClosing && IsHandleCreated && PInvoke.IsWindow(ExplorerHandle); }
        }

        public IShellBrowser ShellBrowser {
            get { return shellBrowser; }
        }

        /// <summary>
        /// Hides Control.Bounds: the screen rectangle of the file manager window, not of this
        /// hidden control.
        /// </summary>
        public new Rectangle Bounds {
            get { return PInvoke.GetWindowRect(ExplorerHandle); }
        }

        public bool IsTopMost {
            get { return WindowUtil.IsTopmost(ExplorerHandle); }
        }

        public bool IsFolderTreeVisible {
            // False before Initialize has found a shell browser.
            get { return shellBrowser != null && PInvoke.IsWindowVisible(WindowUtil.GetTreeView(shellBrowser)); }
        }

        /// <summary>
        /// Set while a modal dialog of the window is open (by the bars, or by ModalSetter's
        /// SetModal message to the window).
        /// </summary>
        public bool InModal { get; set; }

        public IContextMenu2 ContextMenu2 { get; set; }
        /// <summary>
        /// Drag and versatile bar state shared by the bars of the window; this class only stores
        /// them.
        /// </summary>
        public ToolStripItem CommandBarDragStartItem { get; set; }
        public ToolStripItem CommandBarDragStartMenuItem { get; set; }
        public CommandBarType CommandBarDragStartSource { get; set; }
        public CommandBarType CommandBarDragStartMenuSource { get; set; }
        /// <summary>
        /// ShrinkToolbar does nothing while StopShrinkToolbars is set, and it sets
        /// VerticalBarShrunken when it hides the vertical bar.
        /// </summary>
        public bool StopShrinkToolbars { get; set; }
        public bool VerticalBarShrunken { get; set; }
        public QTVersatileBar HorizontalVersatileBar { get; set; }
        public QTVersatileBar VerticalVersatileBar { get; set; }
        public IntPtr HorizontalVersatileBarHandle { get; set; }
        public IntPtr VerticalVersatileBarHandle { get; set; }

        // What a bar hands to a bar of the window that is not there yet; the bar takes it when it
        // starts.
        public List<ItemIDList> PendingFoldersDefault { get; set; }
        public bool PendingFoldersDefaultProcessed { get; set; }
        public IList<ItemIDList> PendingFoldersExtraView { get; set; }
        public List<string> PendingGroupsExtraView { get; set; }
        public CommandInfo PendingCommandExtraView { get; set; }
        public QTabItem PendingTabExtraView { get; set; }
        public QTabItem PendingModifyTabExtraView2nd { get; set; }
        public QTabItem PendingModifyTabExtraView3rd { get; set; }
        public bool StartUpSelectionPendingExtraView { get; set; }

        /// <summary>
        /// These hide the control's own key events; they are raised by the thread's keyboard hook,
        /// so they carry every key of the window's thread.
        /// </summary>
        public new event EventHandler<KeyHookEventArgs> KeyDown;
        public new event EventHandler<KeyHookEventArgs> KeyUp;
        /// <summary>
        /// The mouse hook calls each handler in turn until one returns nonzero.
        /// </summary>
        public event HookProc MouseHookProc;
        /// <summary>
        /// Raised when the window is deactivated and when a view's selection changes.
        /// </summary>
        public event EventHandler<ExplorerManagerEventArgs> ExplorerManagerEvent;
        /// <summary>
        /// Raised only when a subfolder menu item is opened in place with Shift.
        /// </summary>
        public event EventHandler<ExplorerManagerEventArgs> SubFolderMenuEvents;
        /// <summary>
        /// Raised for each reported navigation, before the plugins hear of it.
        /// </summary>
        public event EventHandler<ExplorerManagerEventArgs> NavigateComplete;

        /// <summary>
        /// The bar joins its window; the first bar of a window sets the window up.
        /// </summary>
        internal void AddBar(BandObject bar) {
            // The Contains check keeps each bar in the list once, while Toolbars.Add is still
            // called every time.
            if(!lstBars.Contains(bar)) {
                lstBars.Add(bar);
            }
            Toolbars.Add(bar);
        }

        /// <summary>
        /// Returns false while other bars of the window remain.
        /// </summary>
        internal bool RemoveBar(BandObject bar) {
            // Removing a bar that is not in the list does nothing; the answer is true whenever the
            // list is empty afterwards.
            lstBars.Remove(bar);
            return lstBars.Count == 0;
        }

        /// <summary>
        /// Runs once per window, with the first horizontal bar's rebar: gets the window's browser,
        /// creates its plugins, publishes the manager's handle and starts following the window.
        /// </summary>
        public void Initialize(IntPtr hwndRebar) {
            // A second call, such as from another horizontal bar, returns at once.
            if(fInitialized) {
                return;
            }
            // Set before any work, so a step below that throws does not make a later call run the
            // setup again.
            fInitialized = true;
            // A site that is not a service provider leaves both browsers null; the window then has
            // no view of its own and ExplorerWindow calls do nothing.
            var sp = site as _IServiceProvider;
            if(sp != null) {
                object obj;
                if(MCR.SUCCEEDED(sp.QueryService(COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out obj))) {
                    shellBrowser = obj as IShellBrowser;
                    if(shellBrowser != null) {
                        // The window's own view exists only with a shell browser; without it,
                        // GetView answers only from the tab bars.
                        explorerView = new ExplorerView(shellBrowser, ExplorerHandle);
                    }
                }
                if(MCR.SUCCEEDED(sp.QueryService(COMGUIDS.SID_SWebBrowserApp, COMGUIDS.IID_IWebBrowserApp, out obj))) {
                    webBrowser = obj;
                }
            }
            // Until this line PluginManager is null, and the null checks elsewhere skip plugin
            // events.
            PluginManager = new PluginManager(this);
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                // Other processes read this value to find a manager; Close writes back another
                // handle only while the value still names this one.
                RegistryUtil.WritePtr("ExplorerManager", rk, Handle);
            }
            // The window subclass and the thread hooks start only after the plugin manager exists.
            explorerSubclass = new WindowSubclass(ExplorerHandle, explorerSubclassProc);
            InstallHooks();
            // Toggling happens only when saving is on and the saved state differs from the
            // window's, so the window takes on the saved state.
            if(Config.Bool(Scts.SaveExplorerTopMost) && Config.Bool(Scts.ExplorerTopMost) != IsTopMost) {
                ToggleTopMost();
            }
            // Openings left by other processes become tabs only now, when the bars and plugins
            // exist.
            OpenPendingOpenings();
            // Both flags are set here whether or not a navigation has been reported yet.
            ExplorerIsComplete = FirstNavigationComplete = true;
            StartUpProcessComplete = true;
        }

        /// <summary>
        /// A first run shows the first command bar, so the new user sees the bars at all.
        /// </summary>
        public void InitializeInstallation(bool fForce) {
            // The flag is cleared before the bar is shown, so later windows do not show it again;
            // fForce shows the bar anyway and clears the flag too.
            if(fForce || Config.UserFirstLoad) {
                Config.UserFirstLoad = false;
                Toolbars.Show(Toolbar.CommandBar1, true, true);
            }
        }

        /// <summary>
        /// Brings the bars' navigation buttons to the window's state; with fTrigger the window's
        /// location is also reported as a navigation.
        /// </summary>
        public void InitializeNavigationStatus(bool fTrigger) {
            // The travel and go-up buttons of every command bar follow the tab bars of all three
            // views.
            SyncTabBarAndCommandBars(BuiltinButtonRefreshes.TravelButtons | BuiltinButtonRefreshes.DisableGoUpOneLevel, BuiltinButtonRefreshSource.All);
            CustomViewBase view = View;
            if(fTrigger && view != null) {
                // The default view's current folder is reported as if it had just been navigated
                // to.
                OnNavigateComplete((byte[])view.ItemIDList, TargetView.Default);
            }
        }

        /// <summary>
        /// Listeners of NavigateComplete hear first, then the plugins; before Initialize,
        /// PluginManager is null and only the listeners hear.
        /// </summary>
        private void OnNavigateComplete(byte[] idl, TargetView targetView) {
            FirstNavigationComplete = true;
            NavigateComplete?.Invoke(this, new ExplorerManagerEventArgs(idl));
            PluginManager?.FireEvent(new PluginEventInfo(PluginEvents.NavigationComplete, 0, idl, null) { TargetView = targetView });
        }

        /// <summary>
        /// The window's process is told to close the window: the manager stops taking requests,
        /// its plugins close and its hooks go.
        /// </summary>
        internal void Close() {
            // A second call returns at once, so teardown runs only once.
            if(IsClosing) {
                return;
            }
            // Set before teardown, so IsAlive turns false and the AVAILABLE message answers 1
            // while the steps below run.
            IsClosing = true;
            // The hooks go first, so no key or mouse event reaches a handler of a half-closed
            // manager.
            UninstallHooks();
            if(explorerSubclass != null) {
                // Releasing the handle detaches explorerSubclassProc from the window.
                explorerSubclass.ReleaseHandle();
                explorerSubclass = null;
            }
            if(PluginManager != null) {
                PluginManager.Close();
            }
            fileRenameDialog?.Dispose();
            explorerView?.Dispose();
            using(RegistryKey rk = RegistryUtil.OpenUserRoot(true)) {
                // The shared value goes to InstanceManager.CurrentHandle only if it still names
                // this manager; a value written since by another manager is kept, and a missing
                // key is skipped.
                if(rk != null && RegistryUtil.ReadPtr("ExplorerManager", rk) == Handle) {
                    RegistryUtil.WritePtr("ExplorerManager", rk, InstanceManager.CurrentHandle);
                }
            }
            if(threadInstance == this) {
                threadInstance = null;
            }
            // Disposing destroys the hidden window, after which messages to it are no longer
            // answered.
            Dispose();
        }
        #endregion

        #region Views
        /// <summary>
        /// The default view: the one the main tab bar shows, or else the window's own view.
        /// </summary>
        public CustomViewBase View {
            get { return GetView(TargetView.Default); }
        }

        public CustomViewBase GetView(TargetView targetView) {
            // None is treated as Default when the tab bar is looked up.
            TabBarBase tb = Toolbars.GetTabBar(targetView == TargetView.None ? TargetView.Default : targetView, true);
            // The tab bar's active view comes first; only Default and None fall back to the
            // window's own view, which is null before Initialize or without a shell browser, while
            // Second and Third give null.
            return tb?.ActiveView ?? (targetView == TargetView.None || targetView == TargetView.Default ? explorerView : null);
        }

        CustomViewBase ICommandInvokerWindow.GetView(TargetView targetView) {
            return GetView(targetView);
        }

        /// <summary>
        /// Commands act on the file manager window, not on this hidden control.
        /// </summary>
        IntPtr ICommandInvokerWindow.CommandWindowHandle {
            get { return ExplorerHandle; }
        }

        public CustomViewBase GetFocusedView(out TargetView targetView) {
            // The views are tried in the order Default, Second, Third, and the first focused one
            // wins.
            foreach(TargetView tv in new[] { TargetView.Default, TargetView.Second, TargetView.Third }) {
                CustomViewBase view = GetView(tv);
                if(view != null && view.Focused) {
                    targetView = tv;
                    return view;
                }
            }
            // With no view focused the default view is given, which may be null.
            targetView = TargetView.Default;
            return View;
        }

        /// <summary>
        /// The view that has the focus; with no view focused, Default, or None when fDefault is
        /// false.
        /// </summary>
        public TargetView GetFocusedTargetView(bool fDefault = true) {
            foreach(TargetView tv in new[] { TargetView.Default, TargetView.Second, TargetView.Third }) {
                CustomViewBase view = GetView(tv);
                if(view != null && view.Focused) {
                    return tv;
                }
            }
            return fDefault ? TargetView.Default : TargetView.None;
        }

        public TabBarBase GetFocusedTabBar() {
            return Toolbars.GetTabBar(GetFocusedTargetView(), false);
        }

        public List<ExtraView> GetExtraViews(TargetView targetView) {
            TabBarBase tb = Toolbars.GetTabBar(targetView, true);
            // Only tabs that carry a view count, and tabs whose view is null are dropped; without
            // a tab bar the list is empty, never null.
            return tb == null ? new List<ExtraView>() : tb.TabManager.Items.OfType<QTabItemWithView>().Select(tab => tab.View).Where(view => view != null).ToList();
        }

        /// <summary>
        /// The active view of the first extra view bar that has one.
        /// </summary>
        public ExtraView GetFirstExtraView() {
            // The second view is tried before the third; a view that is not an ExtraView gives
            // null.
            return (GetView(TargetView.Second) ?? GetView(TargetView.Third)) as ExtraView;
        }

        public void FocusListView(TargetView targetView) {
            // Without a view for the target nothing is focused.
            CustomViewBase view = GetView(targetView);
            if(view != null) {
                view.Focus();
            }
        }

        /// <summary>
        /// Selects the items in the default view; the first found gets the focus and, with
        /// fDeselectOthers, the old selection goes.
        /// </summary>
        public bool TrySetSelection(Address[] addresses, string pathToFocus, bool fDeselectOthers) {
            IShellView view = null;
            try {
                // Without a shell browser or an active shell view the answer is false and nothing
                // is selected.
                if(shellBrowser == null || shellBrowser.QueryActiveShellView(out view) != HRESULT.S_OK || view == null) {
                    return false;
                }
                bool fFirst = true;
                // An address that gives no PIDL is skipped without using up fFirst, so the first
                // address that converts gets the focus.
                foreach(Address address in addresses) {
                    IntPtr pidl = PluginUtils.AddressToPIDL(address);
                    if(pidl != IntPtr.Zero) {
                        // The first item gets select, focus and, with fDeselectOthers, the
                        // clearing of the old selection; every later item is only added to the
                        // selection.
                        view.SelectItem(pidl, fFirst ? (SVSIF.SVSI_SELECT | SVSIF.SVSI_FOCUSED | (fDeselectOthers ? SVSIF.SVSI_DESELECTOTHERS : 0)) : SVSIF.SVSI_SELECT);
                        fFirst = false;
                        // The PIDL from AddressToPIDL is freed as soon as SelectItem has used it.
                        Marshal.FreeCoTaskMem(pidl);
                    }
                }
                // True once the view was found, even when no address could be converted.
                return true;
            }
            finally {
                if(view != null) {
                    // The COM view from QueryActiveShellView is released on every path that
                    // obtained one.
                    Marshal.ReleaseComObject(view);
                }
            }
        }

        public SubDirTip CreateSubFolderTip() {
            CustomViewBase view = View;
            // Null when there is no default view.
            return view != null ? view.CreateSubFolderTip() : null;
        }
        #endregion

        #region Commands
        public bool InvokeCommand(BarCommand command, TargetView targetView) {
            // Wraps the command and view in a CommandInfo for the general path below.
            return InvokeCommand(new CommandInfo(command, targetView));
        }

        bool ICommandInvokerWindow.InvokeCommand(CommandInfo info) {
            return InvokeCommand(info);
        }

        /// <summary>
        /// Runs the command on the window's thread: window commands here, the others by the tab bar
        /// of the command's view (the focused one when none is given).
        /// </summary>
        public bool InvokeCommand(CommandInfoBase info) {
            // From another thread, Invoke blocks until the window's thread has run the command and
            // returns its result; the constructor made sure the handle it needs exists.
            if(InvokeRequired) {
                return (bool)Invoke(new Func<bool>(() => InvokeCommand(info)));
            }
            if(info.TargetView == TargetView.None) {
                // The target is written into info itself, so the caller's object keeps the focused
                // view chosen here.
                info.TargetView = GetFocusedTargetView();
            }
            switch(info.Command) {
                case BarCommand.GlobalOption:
                    if(info.Int == (int)GlobalOptionFlags.CDBurning) {
                        // This option is not a tab of the option dialog: a menu command is posted
                        // to the shell tab window, and the method returns before it runs.
                        PInvoke.PostMessage(WindowUtil.GetShellTabWindowClass(ExplorerHandle), WM_COMMAND, (IntPtr)(int)ExplorerMenuCommand.Unknown01, IntPtr.Zero);
                    }
                    else {
                        // A negative Int opens the dialog on no set tab; any other value is taken
                        // as the tab.
                        OpenOptionDialog(info.Int < 0 ? OptionDialogTab.NotSpecified : (OptionDialogTab)info.Int);
                    }
                    return true;
                case BarCommand.ToggleTopmost:
                    ToggleTopMost();
                    return true;
                case BarCommand.FocusListView:
                    FocusListView(info.TargetView);
                    return true;
                case BarCommand.ShowHashWindowForSelection:
                case BarCommand.ClipboardSelectionHashes:
                case BarCommand.AnalyzeFolder:
                case BarCommand.EditAttributes: {
                        // As the desktop does for its own view: the selected paths; the folder
                        // tools take info.Str, else the first selected folder, else the view's.
                        CustomViewBase selView = GetView(info.TargetView);
                        if(selView == null) {
                            // Without a view the tool is not started and the answer is false.
                            return false;
                        }
                        IList<string> paths = selView.GetSelectionString(true);
                        // For example, with info.Str null and a selection of "C:\a.txt" and
                        // "C:\Docs" where only the folder exists, the folder is "C:\Docs"; with no
                        // folder selected, it is the view's own path.
                        string folder = info.Str ?? paths.FirstOrDefault(System.IO.Directory.Exists) ?? selView.Path;
                        switch(info.Command) {
                            case BarCommand.ShowHashWindowForSelection:
                                FileHashComputer.ShowForm(paths);
                                break;
                            case BarCommand.ClipboardSelectionHashes:
                                QHash.GetForPath(paths, selView.ListViewHandle);
                                break;
                            case BarCommand.AnalyzeFolder:
                                AppLauncher.ExecuteDirectoryAnalyzer(folder);
                                break;
                            default:
                                AppLauncher.ExecuteAttributeEditor(folder);
                                break;
                        }
                        return true;
                    }
                case BarCommand.CloseWindow:
                    // Posted, so the answer comes before the window has closed.
                    PInvoke.PostMessage(ExplorerHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    return true;
                case BarCommand.CreateNewFolder:
                case BarCommand.CreateNewTxtFile:
                    CustomViewBase view = GetView(info.TargetView);
                    if(view != null) {
                        using(ShellItem folder = view.ShellItem) {
                            // A new folder or text file is created in the view's folder; the
                            // returned PIDL is not needed here and is freed, and the answer is
                            // true even without a view.
                            IntPtr pidl = ShellMethods.CreateNewItem(view.ShellBrowser, folder, info.Command == BarCommand.CreateNewFolder, ExplorerHandle);
                            if(pidl != IntPtr.Zero) {
                                PInvoke.CoTaskMemFree(pidl);
                            }
                        }
                    }
                    return true;
                case BarCommand.ViewRefresh:
                    // A window without a shell browser has no view of its own: the window refreshes itself.
                    CustomViewBase viewRefreshed = GetView(info.TargetView);
                    if(viewRefreshed != null) {
                        viewRefreshed.Refresh();
                    }
                    else if(info.TargetView == TargetView.Default) {
                        // Only the default target falls back to the window's own refresh; a
                        // missing second or third view is left alone.
                        Explorer.Refresh();
                    }
                    return true;
                case BarCommand.PreviewStopFor:
                    // Int names the previews stopped or let go: 0 all, 1 pictures, 2 movies, 3 texts.
                    Config.Set(info.Int == 1 ? Scts.PreviewStopPicture : info.Int == 2 ? Scts.PreviewStopMedia : info.Int == 3 ? Scts.PreviewStopText : Scts.PreviewStop, info.Bool);
                    Config.Sync();
                    // Only the command for all previews reaches the command bars of the other
                    // threads, with Bool given as 1 or 0.
                    if(info.Int == 0) {
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.RefreshMediaButton, IntPtr.Zero, info.Bool ? 1 : 0);
                    }
                    return true;
                case BarCommand.SetExtraviewSize:
                    // Ints: the size; 1 for the second view's height, 0 for the third view's width;
                    // 1 when the size is a percentage of the window, 0 when it is in pixels.
                    QSecondViewBar extraViewBar;
                    if(Toolbars.TryGetAvailableExtraViewBar(info.Ints[1] == 1 ? TargetView.Second : TargetView.Third, out extraViewBar)) {
                        int whole = info.Ints[1] == 1 ? Bounds.Height : Bounds.Width;
                        // For example, Ints {30, 1, 1} with a window 800 pixels high give the
                        // second view 800 * 30 / 100 = 240 pixels, and Ints {300, 0, 0} give the
                        // third view 300 pixels; integer division drops fractions. Without an
                        // available bar nothing changes, but the answer is still true.
                        extraViewBar.BaseBarSize = info.Ints[2] == 1 ? whole * info.Ints[0] / 100 : info.Ints[0];
                    }
                    return true;
                case BarCommand.LaunchApplicationByMia:
                    // A CommandInfoBase that is not a CommandInfo hands AppLauncher a null Mia.
                    AppLauncher.Execute((info as CommandInfo)?.Mia, ExplorerHandle);
                    return true;
                case BarCommand.LaunchApplicationByIDL:
                    // Int carries the show state for the launched program.
                    LaunchApplication(info.IDL, info.Str, info.Strs, (SHOWWINDOW)info.Int);
                    return true;
            }
            // Commands not handled above go first to NeutralCommandInvoker with the window handle;
            // true when it has taken the command.
            if(NeutralCommandInvoker.Invoke(info, ExplorerHandle)) {
                return true;
            }
            TabBarBase tb = Toolbars.GetTabBar(info.TargetView, true);
            // Else the tab bar of the target view runs it, with a plain CommandInfoBase copied
            // into a new CommandInfo; without a tab bar the answer is false.
            return tb != null && tb.InvokeCommand(info as CommandInfo ?? new CommandInfo(info));
        }

        /// <summary>
        /// Runs the item with the verb (null: its default), the parameters args[0] and the working
        /// folder args[1] (else the item's own folder), shown as show asks.
        /// </summary>
        private void LaunchApplication(byte[] idl, string verb, string[] args, SHOWWINDOW show) {
            using(var si = new ShellItem(idl, false)) {
                // An item that is not available is not launched, and nothing is allocated.
                if(!si.Available) {
                    return;
                }
                // Null or empty strings become IntPtr.Zero, so ShellExecuteEx sees no value; the
                // other strings are copied to COM task memory and freed in the finally block.
                Func<string, IntPtr> alloc = str => string.IsNullOrEmpty(str) ? IntPtr.Zero : Marshal.StringToCoTaskMemUni(str);
                // The second argument, unquoted, is the working folder; an empty result falls back
                // to the folder made from the item's path.
                string dir = args != null && args.Length > 1 ? PathString.Unquote(args[1]) : null;
                var sei = new SHELLEXECUTEINFO {
                    fMask = SEEMASK.IDLIST,
                    hwnd = ExplorerHandle,
                    lpIDList = si.PIDL,
                    nShow = show,
                    lpVerb = alloc(verb),
                    lpParameters = alloc(args != null && args.Length > 0 ? args[0] : null),
                    lpDirectory = alloc(string.IsNullOrEmpty(dir) ? PathString.MakeDefaultWorkingDirectoryStr(si.Path) : dir)
                };
                // ShellExecuteEx checks cbSize against the structure's size, so it is set from the
                // filled structure before the call.
                sei.cbSize = Marshal.SizeOf(sei);
                try {
                    PInvoke.ShellExecuteEx(ref sei);
                }
                finally {
                    // Only the strings actually allocated are freed, and they are freed even when
                    // ShellExecuteEx throws.
                    foreach(IntPtr ptr in new[] { sei.lpVerb, sei.lpParameters, sei.lpDirectory }.Where(p => p != IntPtr.Zero)) {
                        Marshal.FreeCoTaskMem(ptr);
                    }
                }
            }
        }

        public void InvokeMenuCommand(ExplorerMenuCommand command) {
            // Sent, not posted, so the command has run in the window before this method returns.
            PInvoke.SendMessage(WindowUtil.GetShellTabWindowClass(ExplorerHandle), WM_COMMAND, (IntPtr)(int)command, IntPtr.Zero);
        }

        /// <summary>
        /// Opens the folders a folder verb was invoked with as tabs of this window; false when
        /// nothing was opened.
        /// </summary>
        public bool OnVerbInvoked(List<byte[]> idls, string verb) {
            // Null or empty input opens nothing and answers false.
            if(idls == null || idls.Count == 0) {
                return false;
            }
            var info = new CommandInfo(BarCommand.NewTabs, idls, BarCommandOptions.None) {
                TargetView = verb == Verbs.OpenInView ? Toolbars.GetTheOtherView(GetFocusedTargetView()) : TargetView.Default
            };
            return InvokeCommand(info);
        }

        public bool OnVerbInvoked(List<ItemIDList> idls, string verb) {
            // Each ItemIDList is turned into its byte array before the shared overload runs.
            return OnVerbInvoked(idls.Select(idl => (byte[])idl).ToList(), verb);
        }

        /// <summary>
        /// A tool of the shell context menu was chosen in an extra view: it is done for that view
        /// as the desktop does it for its own, through the same commands.
        /// </summary>
        public void OnDynamicVerbInvoked(Message msg, TargetView targetView) {
            // The view is focused first, so the commands below act on it and on its selection.
            FocusListView(targetView);
            CustomViewBase view = GetView(targetView);
            if(view == null) {
                return;
            }
            // WParam carries the verb; for StartRename a nonzero high word of LParam asks for the
            // selection rather than the whole folder.
            var verb = (ShellContextMenuVerb)(int)msg.WParam;
            switch(verb) {
                case ShellContextMenuVerb.CopyToTab:
                case ShellContextMenuVerb.MoveToTab:
                case ShellContextMenuVerb.LinkInTab:
                    // Each selected ID list is turned into a native ID list for the copy; the
                    // effect follows the verb, and the callback keeps InModal set while its dialog
                    // is open.
                    DesktopTool.CopyMoveToTab(view.GetSelectionItemIDList(true).Select(idl => ShellMethods.CreateIDL((byte[])idl)).ToList(),
                        verb == ShellContextMenuVerb.CopyToTab ? DragDropEffects.Copy : verb == ShellContextMenuVerb.MoveToTab ? DragDropEffects.Move : DragDropEffects.Link,
                        fModal => InModal = fModal);
                    break;
                case ShellContextMenuVerb.CopyToFolder:
                    // Copying and moving to a folder are the view's own menu commands.
                    view.InvokeMenuCommand(ExplorerMenuCommand.CopyToFolder);
                    break;
                case ShellContextMenuVerb.MoveToFolder:
                    view.InvokeMenuCommand(ExplorerMenuCommand.MoveToFolder);
                    break;
                case ShellContextMenuVerb.StartRename:
                    ShowFileRenamer(view, targetView, MCR.HIWORD(msg.LParam) != 0);
                    break;
                case ShellContextMenuVerb.ComputeHash:
                    // The tools go through InvokeCommand, so they act as the bar buttons do for
                    // the same view; verbs not listed here do nothing.
                    InvokeCommand(new CommandInfo(BarCommand.ShowHashWindowForSelection, targetView));
                    break;
                case ShellContextMenuVerb.SendHashToClipboard:
                    InvokeCommand(new CommandInfo(BarCommand.ClipboardSelectionHashes, targetView));
                    break;
                case ShellContextMenuVerb.AnlyzeDirectory:
                    InvokeCommand(new CommandInfo(BarCommand.AnalyzeFolder, targetView));
                    break;
                case ShellContextMenuVerb.EditAttributes:
                    InvokeCommand(new CommandInfo(BarCommand.EditAttributes, targetView));
                    break;
            }
        }

        /// <summary>
        /// The rename window for the view's folder, or its selection with fSelection; made once and
        /// shown again. The selection is read on this window's thread.
        /// </summary>
        private void ShowFileRenamer(CustomViewBase view, TargetView targetView, bool fSelection) {
            // The dialog and its proxy are made once; later calls reuse them and hand the current
            // target view to Show.
            if(fileRenameDialog == null) {
                // The dialog's selection request is run through Invoke, so the view is read on the
                // window's thread whichever thread asks.
                var proxy = new FileOperationProxy(tv => (IEnumerable<string>)Invoke(new Func<IEnumerable<string>>(() => GetView(tv).GetSelectionString(true))), null, targetView);
                // Undo runs the Undo menu command of the view the proxy targets when it is called.
                proxy.Undo = () => GetView(proxy.TargetView).InvokeMenuCommand(ExplorerMenuCommand.Undo);
                fileRenameDialog = new FileRenameDialog(proxy, ExplorerHandle);
            }
            fileRenameDialog.Show(null, view.Path, fSelection, targetView);
        }

        public void OnGoingUp() {
            // Only the go-up button is refreshed, from the tab bars of all three views.
            SyncTabBarAndCommandBars(BuiltinButtonRefreshes.DisableGoUpOneLevel, BuiltinButtonRefreshSource.All);
        }

        /// <summary>
        /// A subfolder menu item was clicked: the folders open as new tabs of the view, or in place
        /// when Shift is held and the menu belongs to a tab.
        /// </summary>
        public void OnSubFolderMenuItemClicked(TipControlEventArgs e) {
            // A click that chose no folder does nothing.
            if(e.ExecutedIDLs == null || e.ExecutedIDLs.Count == 0) {
                return;
            }
            // Only Shift alone counts, since Ctrl+Shift fails the equality; it also needs a source
            // tab and a listener, and only the first folder is opened in place.
            if(ModifierKeys == Keys.Shift && e.SourceTab != null && SubFolderMenuEvents != null) {
                SubFolderMenuEvents(this, new ExplorerManagerEventArgs(e.Source, SubFolderTipEventKind.MenuItemClickedOpenInPlace) {
                    TipControlEventArgs = e,
                    IDL = e.ExecutedIDLs[0]
                });
                return;
            }
            // Otherwise every chosen folder opens as a new tab in the source tab's view, or in the
            // default view when the menu has no tab.
            InvokeCommand(new CommandInfo(BarCommand.NewTabs, e.ExecutedIDLs.ToList(), BarCommandOptions.None) { TargetView = e.SourceTab != null ? e.SourceTab.TargetView : TargetView.Default });
        }

        public void SetUserEventData(int key, Tuple<SlotDataType, object> eventData, EventSource source, int modifierIndex, TargetView targetView) {
            // An existing entry under the same key is replaced.
            dicUserEventData[key] = new object[] { eventData, source, modifierIndex, targetView };
        }

        public void NotifyNavigationToFileRenamer(byte[] idl, TargetView targetView) {
            // The navigation is reported to the listeners and plugins just as the window's own
            // navigations are, with its target view.
            OnNavigateComplete(idl, targetView);
        }

        public void NotifySelectionChangeToFileRenamer(TargetView targetView) {
            // The rename dialog hears first; the plugins hear only when the view exists and the
            // plugin manager has been made, and the manager's listeners always hear.
            fileRenameDialog?.NotifySelectionChange(targetView);
            CustomViewBase view = GetView(targetView);
            if(view != null && PluginManager != null) {
                PluginManager.FireEvent(new PluginEventInfo(PluginEvents.SelectionChanged, 0, (byte[])view.ItemIDList, view.Path) { TargetView = targetView });
            }
            ExplorerManagerEvent?.Invoke(this, new ExplorerManagerEventArgs(ExplorerManagerEventKind.SelectionChanged));
        }
        #endregion

        #region Bars
        /// <summary>
        /// Brings the buttons of every command bar to the state of the source's tab bar (mask names
        /// the buttons), and to the window's topmost state.
        /// </summary>
        public void SyncTabBarAndCommandBars(BuiltinButtonRefreshes mask, BuiltinButtonRefreshSource source) {
            // The result starts with the topmost bit when the window is topmost.
            BuiltinButtonRefreshes flag = IsTopMost ? BuiltinButtonRefreshes.Topmost : 0;
            // Each source bit stands for one view's tab bar: for example, source Default|Second
            // ORs the flags of the first two tab bars, and a view without a tab bar adds nothing.
            foreach(var pair in new[] { Tuple.Create(BuiltinButtonRefreshSource.Default, TargetView.Default), Tuple.Create(BuiltinButtonRefreshSource.Second, TargetView.Second), Tuple.Create(BuiltinButtonRefreshSource.Third, TargetView.Third) }) {
                TabBarBase tb;
                if((source & pair.Item1) != 0 && (tb = Toolbars.GetTabBar(pair.Item2, true)) != null) {
                    flag |= tb.MakeSyncFlagsFromMask(mask);
                }
            }
            // NoTabBar tells the command bars that no tab bar is in use.
            if(ToolbarManager.AllTabBarDisabled) {
                flag |= BuiltinButtonRefreshes.NoTabBar;
            }
            // The mask is widened with Topmost and NoTabBar, so these two states are refreshed
            // whatever mask the caller gave.
            Toolbars.AllAvailableCommandControlOwner(cco => cco.RefreshBarState(flag, mask | BuiltinButtonRefreshes.Topmost | BuiltinButtonRefreshes.NoTabBar, source));
        }

        public void OnTabBarEnabledChanged() {
            SyncTabBarAndCommandBars(BuiltinButtonRefreshes.NoTabBar, BuiltinButtonRefreshSource.All);
        }

        public void OnCommandBarItemsCreated(ICommandControlOwner owner) {
            // New command bar items get their full state, and the plugins are told the menu
            // renderer has changed.
            SyncTabBarAndCommandBars(BuiltinButtonRefreshes.TravelButtons | BuiltinButtonRefreshes.CloseButtons | BuiltinButtonRefreshes.DisableGoUpOneLevel, BuiltinButtonRefreshSource.All);
            if(PluginManager != null) {
                PluginManager.FireEvent(new PluginEventInfo(PluginEvents.MenuRendererChanged));
            }
        }

        public void ToggleTopMost() {
            // The new state is the opposite of the window's current one.
            bool fTopMost = !IsTopMost;
            // NOSIZE, NOMOVE and NOACTIVATE leave everything but the z-order as it was.
            PInvoke.SetWindowPos(ExplorerHandle, fTopMost ? W32.HWND_TOPMOST : W32.HWND_NOTOPMOST, 0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
            // The state is saved only while saving it is turned on.
            if(Config.Bool(Scts.SaveExplorerTopMost)) {
                Config.Set(Scts.ExplorerTopMost, fTopMost);
                Config.Sync();
            }
            SyncTabBarAndCommandBars(BuiltinButtonRefreshes.Topmost, BuiltinButtonRefreshSource.All);
        }

        public void ToggleAutoHideMode() {
            // If any bar hides itself, all four stop; only when none does do all four start. The
            // vertical bar has its own toggle below.
            bool fAutoHide = !AnyToolbarAutoHide;
            Config.Set(Scts.AutoHideTabBar, fAutoHide);
            Config.Set(Scts.AutoHideCommandBar1st, fAutoHide);
            Config.Set(Scts.AutoHideCommandBar2nd, fAutoHide);
            Config.Set(Scts.AutoHideBottomTabBar, fAutoHide);
            Config.Sync();
        }

        public void ToggleVerticalAutoHideMode() {
            Config.Set(Scts.AutoHideCommandBarV, !Config.Bool(Scts.AutoHideCommandBarV));
            Config.Sync();
        }

        /// <summary>
        /// Hides an auto-hide bar until it is shown again; nothing shrinks while
        /// StopShrinkToolbars is set.
        /// </summary>
        public void ShrinkToolbar(Toolbar toolbar) {
            if(StopShrinkToolbars) {
                return;
            }
            // The flag records that the vertical bar was hidden by shrinking rather than by the
            // user.
            if(toolbar == Toolbar.VerticalVersatileBar) {
                VerticalBarShrunken = true;
            }
            // The bar is hidden without being turned off, so it can come back.
            Toolbars.Show(toolbar, false, false);
        }

        /// <summary>
        /// Forgets the saved place of the band, so it is laid out anew when shown.
        /// </summary>
        public void ClearBandLayout(Guid clsid) {
            using(RegistryKey rk = RegistryUtil.OpenUserRoot("BandLayout", true)) {
                if(rk != null) {
                    // The value is named by the CLSID in braces; false means a missing value is
                    // not an error, and a missing key is skipped.
                    rk.DeleteValue(clsid.ToString("B"), false);
                }
            }
        }

        public void RestoreFromTray() {
            WindowUtil.BringExplorerToFront(ExplorerHandle);
        }

        /// <summary>
        /// Checks the items of the toolbars menu (named by their band's CLSID) whose band is shown.
        /// </summary>
        public void OnToolbarMenuOpening(ToolStripItemCollection items) {
            foreach(ToolStripMenuItem item in items.OfType<ToolStripMenuItem>()) {
                Guid clsid;
                // Items whose name is not a GUID are left unchanged.
                if(Guid.TryParse(item.Name, out clsid)) {
                    // The item is checked when any bar of that class is visible.
                    item.Checked = lstBars.Any(bar => bar.GetType().GUID == clsid && bar.Visible);
                }
            }
        }

        public void OnToolbarMenuItemClicked(ToolStripItem item) {
            Guid clsid;
            if(Guid.TryParse(item.Name, out clsid)) {
                // Toggles the band: shown when no bar of that class is visible, hidden otherwise,
                // through the browser's ShowBrowserBar.
                Explorer.ShowBrowserBar(clsid, !lstBars.Any(bar => bar.GetType().GUID == clsid && bar.Visible));
            }
        }

        /// <summary>
        /// The option dialog of the process; its Apply and OK reach every window.
        /// </summary>
        public void OpenOptionDialog(OptionDialogTab tab = OptionDialogTab.NotSpecified) {
            if(tab != OptionDialogTab.NotSpecified) {
                // The tab is kept in a static field for the dialog; NotSpecified leaves the field
                // as it was.
                OptionDialog.indexOptionsDialogTab = (int)tab;
            }
            var dialog = new OptionDialog(PluginManager, OnOptionDialogCallback);
            // Shown without blocking, with the file manager window as owner.
            dialog.Show(new Win32Window(ExplorerHandle));
        }

        private void OnOptionDialogCallback(OptionDialogCallbackInfo info) {
            switch(info.CallBackKind) {
                case OptionCallbackKind.Apply:
                case OptionCallbackKind.OK:
                case OptionCallbackKind.ConfigFileLoaded:
                    // Every window is refreshed; the argument is true only when a settings file
                    // has been loaded.
                    InstanceManager.RefreshAll(info.CallBackKind == OptionCallbackKind.ConfigFileLoaded);
                    break;
                case OptionCallbackKind.PluginOption:
                    Plugin plugin;
                    // Loaded plugins are looked up before static ones; an unknown ID does nothing.
                    if(PluginManager.TryGetPlugin(info.PluginID, out plugin) || PluginManager.TryGetStaticPlugin(info.PluginID, out plugin)) {
                        try {
                            plugin.Instance.OnOption();
                        }
                        catch(Exception ex) {
                            // An exception from the plugin is reported through the plugin manager
                            // and does not leave the callback.
                            PluginManager.HandlePluginException(ex, ExplorerHandle, plugin.PluginInformation.Name, "Opening option.");
                        }
                    }
                    break;
                case OptionCallbackKind.AutoCompleteSourceCleared:
                    // The command bars of every thread are told to update their search box lists.
                    InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxACUpdated, IntPtr.Zero, 0);
                    break;
            }
        }

        /// <summary>
        /// Applies the settings anew: bars repaint and rebuild, plugins hear of it.
        /// </summary>
        internal void RefreshSettings() {
            foreach(BandObject bar in lstBars) {
                // Every bar of the window repaints with the current colours before the command
                // bars rebuild.
                bar.RefreshThemeColors();
            }
            Toolbars.AllAvailableCommandControlOwner(cco => cco.RefreshInstance(CommandBarSyncGenres.All));
            if(PluginManager != null) {
                PluginManager.FireEvent(new PluginEventInfo(PluginEvents.SettingsChanged));
            }
        }
        #endregion

        #region Messages
        /// <summary>
        /// Opens what other processes left for the window (InstanceManager.InitializeOpeningsWith).
        /// </summary>
        private bool OpenPendingOpenings() {
            List<string> groups;
            List<byte[]> idls;
            // False when nothing was left for this window.
            if(!InstanceManager.TakeOpenings(out groups, out idls)) {
                return false;
            }
            if(groups != null && groups.Count > 0) {
                // Groups open before folders; with no target given, InvokeCommand sends them to
                // the focused view.
                InvokeCommand(new CommandInfo(BarCommand.Group, groups.ToArray(), BarCommandOptions.None));
            }
            if(idls != null && idls.Count > 0) {
                // The left folders open as new tabs of the default view.
                InvokeCommand(new CommandInfo(BarCommand.NewTabs, idls, BarCommandOptions.None) { TargetView = TargetView.Default });
            }
            return true;
        }

        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                case MSG_EXPLORERMANAGER_AVAILABLE:
                    // 1 while the manager is closing, 0 while it can take requests.
                    m.Result = (IntPtr)(IsClosing ? 1 : 0);
                    return;
                case MSG_EXPLORERMANAGER:
                    // WParam 7 asks for the window handle and 1 for bringing the window to the
                    // front; other values leave Result as it came.
                    if((int)m.WParam == 7) {
                        m.Result = ExplorerHandle;
                    }
                    else if((int)m.WParam == 1) {
                        m.Result = (IntPtr)(WindowUtil.BringExplorerToFront(ExplorerHandle) ? 1 : 0);
                    }
                    return;
                case MSG_CREATE_TAB:
                    // 1 when openings were taken and opened, 0 when none were waiting.
                    m.Result = (IntPtr)(OpenPendingOpenings() ? 1 : 0);
                    return;
                case WM_COPYDATA:
                    // 1 when the copied data was understood and acted on, 0 otherwise.
                    m.Result = (IntPtr)(OnCopyData(m.LParam) ? 1 : 0);
                    return;
            }
            // Every other message gets the control's usual handling.
            base.WndProc(ref m);
        }

        /// <summary>
        /// The WM_COPYDATA requests of InterProcessCommunication.SendSerializedData: ID lists or
        /// groups to open as tabs, and the screen to move the window to.
        /// </summary>
        private bool OnCopyData(IntPtr lParam) {
            // The structure and its data belong to the sender and are valid only while this
            // message is handled, so everything is deserialized here.
            var cds = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
            InterProcComHeader header;
            // The low 16 bits of dwData tell the kind of data.
            switch((int)cds.dwData & 0xFFFF) {
                case (int)MessageHeader.OpenIDLs:
                // Kind 16 carries options in Option1 and the view in Option2; OpenIDLs always
                // opens in the default view with no options.
                case 16: {
                        byte[][] idls = InterProcessCommunication.DeserializePtr<byte[]>(cds.lpData, cds.cbData, out header);
                        return idls != null && InvokeCommand(new CommandInfo(BarCommand.NewTabs, idls.ToList(), header.Message == 16 ? (BarCommandOptions)header.Option1 : BarCommandOptions.None) {
                            TargetView = header.Message == 16 ? (TargetView)header.Option2 : TargetView.Default
                        });
                    }
                case 17: {
                        string[] groups = InterProcessCommunication.DeserializePtr<string>(cds.lpData, cds.cbData, out header);
                        // Groups open with the options and view from the header.
                        return groups != null && InvokeCommand(new CommandInfo(BarCommand.Group, groups, (BarCommandOptions)header.Option1) { TargetView = (TargetView)header.Option2 });
                    }
                case InterProcessCommunication.DataType.aSingleTab: {
                        byte[] idl = InterProcessCommunication.DeserializePtr<byte>(cds.lpData, cds.cbData, out header);
                        // One ID list opens as a single new tab of the view named in the header.
                        return idl != null && InvokeCommand(new CommandInfo(BarCommand.NewTab, idl) { TargetView = (TargetView)header.Option2 });
                    }
                case InterProcessCommunication.DataType.SeveralTabs: {
                        byte[][] idls = InterProcessCommunication.DeserializePtr<byte[]>(cds.lpData, cds.cbData, out header);
                        return idls != null && InvokeCommand(new CommandInfo(BarCommand.NewTabs, idls.ToList(), BarCommandOptions.None) { TargetView = (TargetView)header.Option2 });
                    }
                case 9: {
                        // The four numbers are the left, top, width and height of the area; any
                        // other count is refused.
                        int[] area = InterProcessCommunication.DeserializePtr<int>(cds.lpData, cds.cbData, out header);
                        if(area == null || area.Length != 4) {
                            return false;
                        }
                        // The window keeps its size and is centred in the working area given.
                        Rectangle rct = Bounds;
                        // For example, an area {0, 0, 1920, 1040} with a window of 1000 x 600 puts
                        // the window at (460, 220); a window larger than the area is placed at its
                        // left or top edge.
                        PInvoke.SetWindowPos(ExplorerHandle, IntPtr.Zero, area[0] + Math.Max(0, (area[2] - rct.Width) / 2), area[1] + Math.Max(0, (area[3] - rct.Height) / 2), 0, 0, SWP.NOSIZE | SWP.NOZORDER | SWP.NOACTIVATE);
                        return true;
                    }
            }
            // Unknown kinds are refused.
            return false;
        }

        /// <summary>
        /// Follows the window: activation makes it the process's current window, deactivation and
        /// state changes are reported, and closing closes the manager.
        /// </summary>
        private bool explorerSubclassProc(ref Message msg) {
            // Nonzero WParam marks a modal dialog as open, zero as closed.
            if(msg.Msg == RegisteredMessage.SetModal) {
                InModal = msg.WParam != IntPtr.Zero;
                return true;
            }
            switch(msg.Msg) {
                case WM_ACTIVATE:
                    // A zero low word of WParam is deactivation; any other value is activation.
                    if(((int)msg.WParam & 0xFFFF) == 0) {
                        ExplorerManagerEvent?.Invoke(this, new ExplorerManagerEventArgs(ExplorerManagerEventKind.WindowDeactivated));
                    }
                    else {
                        // On activation the hidden control's handle becomes the current one, the
                        // value Close compares against the registry.
                        InstanceManager.CurrentHandle = Handle;
                        PluginManager?.FireEvent(new PluginEventInfo(PluginEvents.ExplorerStateChanged, ExplorerWindowActions.WindowActivated));
                    }
                    break;
                case WM_SIZE:
                    // WParam 0 is restored, 1 minimized, 2 maximized; larger values are skipped.
                    int type = (int)msg.WParam;
                    if(type <= 2 && PluginManager != null) {
                        PluginManager.FireEvent(new PluginEventInfo(PluginEvents.ExplorerStateChanged,
                            type == 1 ? ExplorerWindowActions.Minimized : type == 2 ? ExplorerWindowActions.Maximized : ExplorerWindowActions.Restored));
                    }
                    break;
            }
            // False for every other message, including those acted on above.
            return false;
        }

        private void InstallHooks() {
            // The hooks cover only this thread's input, so no module handle is given.
            int threadID = PInvoke.GetCurrentThreadId();
            hookProcKeyboard = new HookProc(keyboardHookProc);
            hookProcMouse = new HookProc(mouseHookProc);
            // Type 2 is the keyboard hook and type 7 the mouse hook of the Windows API.
            hHookKeyboard = PInvoke.SetWindowsHookEx(2, hookProcKeyboard, IntPtr.Zero, threadID);   // WH_KEYBOARD
            hHookMouse = PInvoke.SetWindowsHookEx(7, hookProcMouse, IntPtr.Zero, threadID);         // WH_MOUSE
        }

        private void UninstallHooks() {
            if(hHookKeyboard != IntPtr.Zero) {
                PInvoke.UnhookWindowsHookEx(hHookKeyboard);
                hHookKeyboard = IntPtr.Zero;
            }
            if(hHookMouse != IntPtr.Zero) {
                PInvoke.UnhookWindowsHookEx(hHookMouse);
                hHookMouse = IntPtr.Zero;
            }
        }

        /// <summary>
        /// lParam bit 31 tells a key going up, bit 30 a key that was already down (a repeat).
        /// </summary>
        private IntPtr keyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam) {
            // A negative nCode must go straight to the next hook without being handled.
            if(nCode >= 0) {
                long flags = (long)lParam;
                // The key code is taken from wParam; bit 30 of lParam marks a repeat.
                var e = new KeyHookEventArgs((Keys)(int)wParam, (flags & 0x40000000) != 0);
                try {
                    if((flags & 0x80000000) != 0) {
                        KeyUp?.Invoke(this, e);
                    }
                    else {
                        KeyDown?.Invoke(this, e);
                    }
                }
                catch(Exception ex) {
                    DebugUtil.AppendToCriticalExceptionLog(ex, "ExplorerManager keyboard hook");
                }
            }
            // The next hook is always called, so no keystroke is taken from the window here.
            return PInvoke.CallNextHookEx(hHookKeyboard, nCode, wParam, lParam);
        }

        /// <summary>
        /// A handler that returns nonzero takes the mouse message from the window.
        /// </summary>
        private IntPtr mouseHookProc(int nCode, IntPtr wParam, IntPtr lParam) {
            if(nCode >= 0 && MouseHookProc != null) {
                // Each handler is called separately, so one that throws does not stop the others.
                foreach(HookProc handler in MouseHookProc.GetInvocationList()) {
                    try {
                        if(handler(nCode, wParam, lParam) != IntPtr.Zero) {
                            // The first nonzero answer ends the loop and skips the remaining
                            // handlers and the next hook, taking the message from the window.
                            return (IntPtr)1;
                        }
                    }
                    catch(Exception ex) {
                        DebugUtil.AppendToCriticalExceptionLog(ex, "ExplorerManager mouse hook");
                    }
                }
            }
            // With no handler taking the message, it goes on to the next hook.
            return PInvoke.CallNextHookEx(hHookMouse, nCode, wParam, lParam);
        }
        #endregion

        /// <summary>
        /// The file manager window itself, reached through its browser's automation interface.
        /// </summary>
        internal sealed class ExplorerWindow {
            /// <summary>
            /// The manager whose automation browser every call goes through.
            /// </summary>
            private ExplorerManager explorerManager;

            public ExplorerWindow(ExplorerManager explorerManager) {
                this.explorerManager = explorerManager;
            }

            private object Call(string name, BindingFlags flags, params object[] args) {
                object browser = explorerManager.webBrowser;
                // Late-bound by name on the browser object; with no browser, nothing is called and
                // the answer is null.
                return browser == null ? null : browser.GetType().InvokeMember(name, flags, null, browser, args);
            }

            public void Refresh() {
                Call("Refresh", BindingFlags.InvokeMethod);
            }

            public string StatusText {
                set { Call("StatusText", BindingFlags.SetProperty, value); }
            }

            public void ShowBrowserBar(Guid clsid, bool fShow) {
                // The CLSID goes as a string in braces, and the third argument is passed as null.
                Call("ShowBrowserBar", BindingFlags.InvokeMethod, clsid.ToString("B"), fShow, null);
            }
        }
    }
}
