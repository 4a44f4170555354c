/*
 * Hosts the Shell's COM explorer browser inside a WinForms control for an ExtraView owner, and
 * acts as its site, service provider, pane-visibility source, event sink and common-dialog
 * browser. The COM object is created late: BrowseTo calls made before it exists only store a
 * cloned target and options. InitializeBrowser, run from OnCreateControl or OnVisibleChanged
 * depending on startup state, creates and configures the browser and then replays that stored
 * navigation. Browser events are forwarded to the owner, and a Busy flag is set when navigation is
 * pending and cleared on failure, on enumeration completion, or by a 300 ms timer started after
 * completion. Handle destruction removes the window subclass, the event link, the site and the COM
 * object, in that order; two small event-args classes carry navigation and browser event data.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ComTypes = PritaNix.Interop;
namespace PritaNix.Interop {
    internal sealed class ExplorerBrowser : UserControl, __IServiceProvider, IExplorerPaneVisibility, IExplorerBrowserEvents, ICommDlgBrowser3 {
        public const string WINDOWTEXT = "QTTabExplorerBrowserContainer";
        /// <summary>
        /// Default frame colour depends on the OS version flag; the NCPAINT handler in
        /// browserWindowSubclassProc draws with it.
        /// </summary>
        private Color borderColor = QEnvironment.LaterThan7 ? SystemColors.Window : Color.Silver;
        private IExplorerBrowser explorerBrowserCore;
        /// <summary>
        /// Cookie returned by Advise in InitializeBrowser; DestroyBrowser must pass the same value
        /// to Unadvise.
        /// </summary>
        private int eventsCookie;
        /// <summary>
        /// Clone owned by this control, set only when BrowseTo runs before the COM browser exists;
        /// InitializeBrowser disposes it after replaying the navigation.
        /// </summary>
        private ShellItem antecreationNavigationTarget;
        /// <summary>
        /// Holds only PLAYNOSOUND and NOFOCUSCHANGE bits from a pre-creation BrowseTo; the replay
        /// in InitializeBrowser reads back only the sound bit.
        /// </summary>
        private SBSP pendingNavigationOptions; 
        private ShellFolderViewEventsSink viewEvents;
        /// <summary>
        /// Vista layout requested before creation; list view held focus when navigation began; at
        /// least one navigation has completed (the first one plays no sound); a rename-driven
        /// navigation is in progress, which suppresses owner notifications.
        /// </summary>
        private bool fVistaLayoutPending, fViewFocusingPending, fFirstNavigationComplete, fRenaming;
        private WindowSubclass browserWindowSubclass;
        /// <summary>
        /// hwndBrowser comes from IOleWindow in OnViewCreated and stays zero until then; hwndOwner
        /// only supplies the initial size.
        /// </summary>
        private IntPtr hwndBrowser, hwndOwner;
        private ExtraView owner;

        /// <summary>
        /// Stores references only; the COM browser is not created until InitializeBrowser runs.
        /// </summary>
        public ExplorerBrowser(NavigationLog navigationLog, ExtraView owner, IntPtr hwndOwner) {
            NavigationLog = navigationLog;
            this.owner = owner;
            Text = WINDOWTEXT;
            this.hwndOwner = hwndOwner;
            if (QEnvironment.RightToLeft) {
                RightToLeft = RightToLeft.Yes;
            }
        }

        /// <summary>
        /// Order matters: layout options, site and event sink are set up before Initialize, so the
        /// first navigation already sees QueryService and raises events here. Any exception is
        /// logged and swallowed, which leaves explorerBrowserCore possibly non-null but
        /// uninitialized.
        /// </summary>
        private void InitializeBrowser() {
            try {
                CreateBrowser();

                // Applies a layout request that SetVistaLayout recorded while no browser existed.
                if (fVistaLayoutPending) {
                    IFolderViewOptions fvo = explorerBrowserCore as IFolderViewOptions;
                    if (fvo != null) {
                        fvo.SetFolderViewOptions(FOLDERVIEWOPTIONS.FVO_VISTALAYOUT, FOLDERVIEWOPTIONS.FVO_VISTALAYOUT);
                    }
                }

                // Sets this control as the site, so the browser can call QueryService for pane
                // visibility and ICommDlgBrowser.
                PInvoke.IUnknown_SetSite(explorerBrowserCore, this);

                explorerBrowserCore.Advise(Marshal.GetComInterfaceForObject(this, typeof(IExplorerBrowserEvents)), out eventsCookie);
                viewEvents = new ShellFolderViewEventsSink(this);

                var folderSettings = new FOLDERSETTINGS();
                // Same flag rules as RefreshFolderSettings: without Vista layout the column header
                // is always hidden; with it, the header is hidden unless AlwaysColumnHeader is on.
                folderSettings.fFlags = FOLDERFLAGS.FWF_AUTOARRANGE | FOLDERFLAGS.FWF_SNAPTOGRID | FOLDERFLAGS.FWF_SHOWSELALWAYS;
                if (VistaLayout) {
                    if (!Config.Bool(Scts.AlwaysColumnHeader)) {
                        folderSettings.fFlags |= FOLDERFLAGS.FWF_NOHEADERINALLVIEWS;
                    }
                }
                else {
                    folderSettings.fFlags |= FOLDERFLAGS.FWF_NOHEADERINALLVIEWS;
                }

                // Uses the owner window's size with origin 0,0 in this control's coordinates;
                // OnSizeChanged keeps it sized to the client area afterwards.
                var r = PInvoke.GetWindowRect(hwndOwner);
                var rc = new RECT { left = 0, top = 0, right = r.Width, bottom = r.Height };
                explorerBrowserCore.Initialize(Handle, ref rc, ref folderSettings);
                explorerBrowserCore.SetOptions(EXPLORER_BROWSER_OPTIONS.EBO_SHOWFRAMES);

                // Names the view-state property bag after this type, so saved view state is kept
                // apart from other browser hosts.
                explorerBrowserCore.SetPropertyBag(typeof(ExplorerBrowser).FullName);

                // Replays the stored navigation; the using block disposes the clone, and
                // ClearPendings also clears the navigation log's pending ID list.
                if (antecreationNavigationTarget != null) {
                    using (antecreationNavigationTarget) {
                        if (!antecreationNavigationTarget.Resolved) {
                            // Network path should be resolved before navigation.
                            var path = antecreationNavigationTarget.Path;
                            // Show modal UI before creationcomplete to prevent flickering
                            antecreationNavigationTarget.ResolveNetwork(Handle, ResolveOption.ModalUI, Config.ResolverLongTimeout);
                            if (!antecreationNavigationTarget.Available) {
                                owner.NotifyNavigationFailure(path);
                            }
                        }

                        if (antecreationNavigationTarget.Available) {
                            // explorerBrowserCore now exists, so BrowseTo takes its live branch
                            // instead of storing the target again.
                            BrowseTo(antecreationNavigationTarget, false, pendingNavigationOptions.HasFlag(SBSP.PLAYNOSOUND), false);
                        }
                    }
                    ClearPendings();
                }
            } catch (Exception e) {
                DebugUtil.AppendToCriticalExceptionLog(e);
            }
        }

        /// <summary>
        /// Only drops references and resets the options to DEFBROWSER; it does not dispose the
        /// stored target.
        /// </summary>
        private void ClearPendings() {
            antecreationNavigationTarget = null;
            pendingNavigationOptions = SBSP.DEFBROWSER;
            NavigationLog.PendingItemIDList = null;
        }

        /// <summary>
        /// Idempotent: an existing COM object is reused.
        /// </summary>
        private void CreateBrowser() {
            if (explorerBrowserCore == null) {
                explorerBrowserCore = new ExplorerBrowserClass() as IExplorerBrowser;
            }
        }

        /// <summary>
        /// Teardown order: subclass released, view sink disconnected, event sink unadvised with the
        /// saved cookie, site cleared, browser destroyed, and the COM wrapper released last. Errors
        /// are logged rather than thrown.
        /// </summary>
        private void DestroyBrowser() {
            try {
                // Handle is already became null.
                // Unsubclassing is now needless but clear variables.
                hwndBrowser = IntPtr.Zero;
                if (browserWindowSubclass != null) {
                    browserWindowSubclass.ReleaseHandle();
                    browserWindowSubclass = null;
                }

                if (explorerBrowserCore != null) {
                    viewEvents.DisconnectFromView();
                    explorerBrowserCore.Unadvise(eventsCookie);
                    PInvoke.IUnknown_SetSite(explorerBrowserCore, null);
                    explorerBrowserCore.Destroy();
                    Marshal.ReleaseComObject(explorerBrowserCore);
                    explorerBrowserCore = null;
                }
            } catch (Exception e) {
                DebugUtil.AppendToCriticalExceptionLog(e);
            }
        }

        /// <summary>
        /// Applies the change immediately when the browser exists; otherwise it records it for
        /// InitializeBrowser. Example: SetVistaLayout(true) before creation sets the pending flag,
        /// and a later SetVistaLayout(false) resets it.
        /// </summary>
        public void SetVistaLayout(bool fEnable) {
            if (VistaLayout != fEnable) {
                VistaLayout = fEnable;
                if (explorerBrowserCore != null) {
                    IFolderViewOptions fvo = explorerBrowserCore as IFolderViewOptions;
                    if (fvo != null) {
                        fvo.SetFolderViewOptions(FOLDERVIEWOPTIONS.FVO_VISTALAYOUT, (fEnable ? FOLDERVIEWOPTIONS.FVO_VISTALAYOUT : 0));
                    }
                    fVistaLayoutPending = false;
                }
                else {
                    fVistaLayoutPending = fEnable;
                }
            }
        }

        /// <summary>
        /// Re-applies folder flags and navigation-tree colours after configuration changes.
        /// </summary>
        public void OnSettingChanged() {
            RefreshFolderSettings();
            CustomizeNavigationPane();
        }

        /// <summary>
        /// Does nothing before creation, because InitializeBrowser computes the same flags itself.
        /// </summary>
        private void RefreshFolderSettings() {
            if (explorerBrowserCore != null) {
                var folderSettings = new FOLDERSETTINGS();
                folderSettings.fFlags = FOLDERFLAGS.FWF_AUTOARRANGE | FOLDERFLAGS.FWF_SNAPTOGRID | FOLDERFLAGS.FWF_SHOWSELALWAYS;
                if (VistaLayout) {
                    if (!Config.Bool(Scts.AlwaysColumnHeader)) {
                        folderSettings.fFlags |= FOLDERFLAGS.FWF_NOHEADERINALLVIEWS;
                    }
                }
                else {
                    folderSettings.fFlags |= FOLDERFLAGS.FWF_NOHEADERINALLVIEWS;
                }
                explorerBrowserCore.SetFolderSettings(ref folderSettings);
            }
        }

        /// <summary>
        /// Returns null when the pane is disabled, before the browser window is known, or when no
        /// tree view is found. The callback writes the handle into a one-slot stack buffer, and
        /// KeepAlive keeps the delegate alive through the native enumeration.
        /// </summary>
        private NavigationPane GetNavigationWindow() {
            if (NavigationPaneEnabled && hwndBrowser != IntPtr.Zero) {
                unsafe {
                    IntPtr* param = stackalloc IntPtr[1];
                    var proc = new EnumWndProcUnsafe(callbackEnumChildProc_NavigationPane);
                    PInvoke.EnumChildWindows(hwndBrowser, proc, (void*)param);
                    GC.KeepAlive(proc);
                    if (*param != IntPtr.Zero) {
                        return new NavigationPane(*param) { TargetView = owner.TargetView };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returning false stops EnumChildWindows at the first descendant of class SysTreeView32;
        /// returning true continues the search.
        /// </summary>
        private unsafe static bool callbackEnumChildProc_NavigationPane(IntPtr hwnd, void* lParam) {
            if (PInvoke.GetClassName(hwnd) == "SysTreeView32") {
                if ((IntPtr)lParam != IntPtr.Zero) {
                    *((IntPtr*)lParam) = hwnd;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls UpdateColors only when at least one colour option is enabled, and skips it while
        /// no pane has been found.
        /// </summary>
        private void CustomizeNavigationPane() {
            bool fore = Config.Bool(Scts.FolderTreeForeColorEnabled);
            bool back = Config.Bool(Scts.FolderTreeBackColorEnabled);
            if (back || fore) {
                NavigationPane?.UpdateColors(fore, back);
            }
        }

        public NavigationLog NavigationLog { get; private set; }
        public IShellBrowser ShellBrowser {
            get {
                // Null until InitializeBrowser has created and initialized the browser.
                return explorerBrowserCore as IShellBrowser;
            }
        }
        /// <summary>
        /// Repaints only when the colour actually changes.
        /// </summary>
        public Color BorderColor {
            get { return borderColor; }
            set {
                if (borderColor != value) {
                    borderColor = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Non-null only between a pre-creation BrowseTo and InitializeBrowser, OnTraveling or
        /// OnRenamed clearing it.
        /// </summary>
        public ShellItem PendingShellItem {
            get { return antecreationNavigationTarget; }
        }
        private bool VistaLayout { get; set; }
        public NavigationPane NavigationPane { get; private set; }

        /// <summary>
        /// Before creation it navigates nothing and returns 0. It stores the target instead, and if
        /// a target is already stored it reports that one to the log as completed first. Example:
        /// BrowseTo(A) then BrowseTo(B) tells the log A completed and leaves B pending. fRelative
        /// is ignored on that path. Once the browser exists, the flags are combined into SBSP
        /// options and the HRESULT of BrowseToIDList is returned.
        /// </summary>
        public int BrowseTo(ShellItem shellItem, bool fRelative = false, bool fNoSound = false, bool fNoFocus = false) {
            if (shellItem == null) {
                throw new ArgumentNullException(nameof(shellItem));
            }

            if (explorerBrowserCore == null) {
                if (antecreationNavigationTarget != null) {
                    byte[] prevPidl = antecreationNavigationTarget.IDL;
                    ClearPendings();
                    NavigationLog.OnNavigationComplete(prevPidl, null);
                }
                // Cloned because callers may dispose their item right after the call, as OnRenamed
                // does.
                antecreationNavigationTarget = shellItem.Clone();
                NavigationLog.PendingItemIDList = (ItemIDList)shellItem.IDL;
                pendingNavigationOptions = (fNoSound ? SBSP.PLAYNOSOUND : 0) | (fNoFocus ? SBSP.NOFOCUSCHANGE : 0);
                return 0;
            }
            var option = fRelative ? SBSP.RELATIVE : 0;
            if (fNoSound) {
                option |= SBSP.PLAYNOSOUND;
            }
            if (fNoFocus) {
                option |= SBSP.NOFOCUSCHANGE;
            }
            return explorerBrowserCore.BrowseToIDList((IntPtr)shellItem, (int)option);
        }

        /// <summary>
        /// Returns the preset failure code when no browser exists. A non-zero result from the
        /// parent navigation is reported to the owner with a null folder.
        /// </summary>
        public int GoUp() {
            int hr = unchecked((int)0x80004005);
            if (explorerBrowserCore != null) {
                hr = explorerBrowserCore.BrowseToIDList(IntPtr.Zero, (int)SBSP.PARENT);
                if (hr != 0) {
                    owner.OnNavigationFailed(IntPtr.Zero, hr);
                }
            }
            return hr;
        }

        /// <summary>
        /// Drops any stored pre-creation navigation.
        /// </summary>
        public void OnTraveling() {
            ClearPendings();
        }

        /// <summary>
        /// Silently re-navigates to the renamed item. With a live browser, fRenaming stays set
        /// until OnNavigationComplete or OnNavigationFailed clears it. Before creation the old
        /// target is dropped first, so BrowseTo does not report it to the log, and the flag is
        /// reset at once because no browser event will follow.
        /// </summary>
        public void OnRenamed(IntPtr pidlNew) {
            if (explorerBrowserCore == null) {
                antecreationNavigationTarget = null;
            }
            fRenaming = true;
            using (ShellItem newsi = new ShellItem(pidlNew, false)) {
                BrowseTo(newsi, false, true, false);
            }
            if (explorerBrowserCore == null) {
                fRenaming = false;
            }
        }

        /// <summary>
        /// Timer that clears Busy INTERVAL_BUSYTIMER ms after a navigation completes, unless
        /// content enumeration completion clears it earlier.
        /// </summary>
        private Timer timerBusy;
        const int INTERVAL_BUSYTIMER = 300;
        public volatile bool Busy;
        /// <summary>
        /// Creates the timer lazily on first use and restarts it on each call; exceptions are
        /// swallowed.
        /// </summary>
        private void StartBusyTimer() {
            try {
                if (timerBusy == null) {
                    timerBusy = new Timer();
                    timerBusy.Interval = INTERVAL_BUSYTIMER;
                    timerBusy.Tick += new EventHandler(timerBusy_Tick);
                }
                timerBusy.Restart();
            } catch (Exception) {
            }
        }
        private void StopBusyTimer() {
            try {
                if (timerBusy != null) {
                    timerBusy.Stop();
                }
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Acts as a one-shot timer: it stops itself and then clears Busy.
        /// </summary>
        private void timerBusy_Tick(object sender, EventArgs e) {
            timerBusy.Stop();
            Busy = false;
        }
        /// <summary>
        /// These flags are read by GetPaneState, and changing them takes effect only when the
        /// browser queries again, for example after RefreshPaneVisibilities.
        /// </summary>
        public bool NavigationPaneEnabled { get; set; }
        public bool PreviewPaneVisible { get; set; }
        public bool DetailsPaneVisible { get; set; }
        public bool CommandBarVisible { get; set; }
        /// <summary>
        /// Re-navigates to the log's current folder with no options, so the browser asks
        /// GetPaneState again. It needs the browser to exist and NavigationLog.Current to be set.
        /// </summary>
        public void RefreshPaneVisibilities() {
            using (var si = new ShellItem(NavigationLog.Current.IDL, false)) {
                explorerBrowserCore.BrowseToIDList((IntPtr)si, 0);
            }
        }

        /// <summary>
        /// After startup has completed, the browser is created together with the control; during
        /// startup, OnVisibleChanged creates it on first visibility instead.
        /// </summary>
        protected override void OnCreateControl() {
            base.OnCreateControl();
            if (ExplorerManager.StartUpProcessComplete) {
                InitializeBrowser();
            }
        }

        protected override void OnVisibleChanged(EventArgs e) {
            // The null check stops a second initialization when the control becomes visible again.
            if (!ExplorerManager.StartUpProcessComplete && Visible && explorerBrowserCore == null) {
                InitializeBrowser();
            }
            base.OnVisibleChanged(e);
        }
        protected override CreateParams CreateParams {
            get {
                var cp = base.CreateParams;
                if (QEnvironment.RightToLeft) {
                    // Mirrors the control's window layout for right-to-left UI.
                    cp.ExStyle |= (int)PritaNix.NativeMethods.WindowStylesEx.WS_EX_LAYOUTRTL;
                }
                return cp;
            }
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            if (explorerBrowserCore != null) {
                // Keeps the hosted browser filling the client area.
                explorerBrowserCore.SetRect(IntPtr.Zero, new RECT(ClientRectangle));
            }
        }

        protected override void OnHandleDestroyed(EventArgs e) {
            // The COM browser is torn down before the owner reference and the busy timer are
            // dropped.
            DestroyBrowser();
            owner = null;
            if (timerBusy != null) {
                timerBusy.Dispose();
                timerBusy = null;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Determines whether ExplorerBrowser has focus in IOleWindow chain.
        /// </summary>
        /// <returns>
        /// true if ExplorerBrowser has focus in IOleWindow chain, otherwise false.
        /// </returns>
        public override bool Focused {
            // Uses the COM input-object focus query when the browser exists, because focus can sit
            // in its child windows; otherwise it uses the WinForms answer.
            get {
                if (explorerBrowserCore != null) {
                    return ((ComTypes.IInputObject)explorerBrowserCore).HasFocusIO() == (int)HRESULT.S_OK;
                }
                return base.Focused;
            }
        }

        /// <summary>
        /// UI-activates the hosted browser; it does nothing before creation.
        /// </summary>
        public unsafe void ForceFocus() {
            if (explorerBrowserCore != null) {
                ((ComTypes.IInputObject)explorerBrowserCore).UIActivateIO(true, null);
            }
        }

        /// <summary>
        /// Handles messages for the browser window: it paints the border on NCPAINT and answers
        /// registered messages with owner or manager data. It returns false for anything else.
        /// </summary>
        private bool browserWindowSubclassProc(ref Message msg) {
            if (msg.Msg == (int)WM.NCPAINT) {
                IntPtr hdc = PInvoke.GetWindowDC(msg.HWnd);
                try {
                    var r = PInvoke.GetWindowRect(msg.HWnd);
                    using (var g = Graphics.FromHdcInternal(hdc)) {
                        using (var pen = new Pen(BorderColor)) {
                            // Uses window coordinates with width and height minus 1, because
                            // DrawRectangle covers width+1 pixels; a 200x100 window gets its right
                            // and bottom edges at pixels 199 and 99.
                            g.DrawRectangle(pen, 0, 0, r.Width - 1, r.Height - 1);
                        }
                    }
                }
                finally {
                    // The window DC is released even if drawing throws.
                    PInvoke.ReleaseDC(msg.HWnd, hdc);
                }
                msg.Result = IntPtr.Zero;
                return true;
            }
            else if (msg.Msg == RegisteredMessage.ShellContextmenuHandler) {
                owner.OnExplorerBrowserEvents(new ExplorerBrowserEventArgs(ExplorerBrowserEventAction.DynamicVerbInvoked) { Message = msg });
                return true;
            }
            else if (msg.Msg == RegisteredMessage.AreYouExtraView) {
                // The owner's TargetView value is returned as an integer result.
                msg.Result = (IntPtr)(int)owner.TargetView;
                return true;
            }
            else if (msg.Msg == RegisteredMessage.GetExplorerManagerWindow) {
                msg.Result = ExplorerManager.ThreadInstance.Handle;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only on messages aimed at descendants of the browser window while the browser has
        /// focus, and returns true only when the message was consumed. Backspace in the list view:
        /// a non-repeat press either goes back through the owner or, if ViewBSKeyGoUp is on, falls
        /// through to the browser; repeats are swallowed. Return is never translated. Backspace in
        /// other child windows and all other keys go to TranslateAcceleratorIO.
        /// </summary>
        public unsafe bool ProcessViewKey(MSG* msg) {
            int hr = (int)HRESULT.S_FALSE; // Call ancestors' method
            if (PInvoke.IsChild(hwndBrowser, msg->hwnd)) {
                var inputMessage = explorerBrowserCore as ComTypes.IInputObject;
                if (inputMessage != null && inputMessage.HasFocusIO() == (int)HRESULT.S_OK) {
                    var key = MCR.KEYSFROMWPARAM(msg->wParam);
                    var repeat = MCR.KEYMESSAGEFLAGS_REPEAT(msg->lParam);
                    switch (key) {
                        case Keys.Back:
                            if (msg->hwnd == owner.ListViewHandle) {
                                if (!repeat) {
                                    if (Config.Bool(Scts.ViewBSKeyGoUp)) {
                                        break;
                                    }
                                    else {
                                        owner.OnExplorerBrowserEvents(new ExplorerBrowserEventArgs(ExplorerBrowserEventAction.GoingBack));
                                    }
                                }
                                return true;
                            }
                            break;
                        case Keys.Return:
                            return false;
                    }
                    // The browser receives a local copy, and any changes it makes are written back
                    // through the pointer.
                    MSG copy = *msg;
                    hr = inputMessage.TranslateAcceleratorIO(ref copy);
                    *msg = copy;
                }
            }
            return hr == (int)HRESULT.S_OK;
        }
        #region Explorer Browser Events

        #region IServiceProvider
        /// <summary>
        /// The pane-visibility service is returned for any riid. The ICommDlgBrowser service is
        /// returned only for the ICommDlgBrowser or ICommDlgBrowser3 riid, and both yield the
        /// ICommDlgBrowser3 pointer. Everything else gets a zero pointer and E_NOINTERFACE.
        /// </summary>
        int __IServiceProvider.QueryService(Guid guidService, Guid riid, out IntPtr ppvObject) {
            if (guidService.Equals(COMGUIDS.IID_IExplorerPaneVisibility)) {
                ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IExplorerPaneVisibility));
                return (int)HRESULT.S_OK;
            }
            else if (guidService.Equals(COMGUIDS.IID_ICommDlgBrowser)) {
                if (riid.Equals(COMGUIDS.IID_ICommDlgBrowser)) {
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(ICommDlgBrowser3));
                    return (int)HRESULT.S_OK;
                }
                else if (riid.Equals(COMGUIDS.IID_ICommDlgBrowser3)) {
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(ICommDlgBrowser3));
                    return (int)HRESULT.S_OK;
                }
                else {
                    ppvObject = IntPtr.Zero;
                    return (int)HRESULT.E_NOINTERFACE;
                }
            }
            ppvObject = IntPtr.Zero;
            return (int)HRESULT.E_NOINTERFACE;
        }
        #endregion

        #region IExplorerPaneVisibility
        /// <summary>
        /// Each listed pane GUID, compared in Guid.ToString's lowercase hyphenated form, is tied to
        /// one visibility property and reported as Visible or Force_Hide, combined with Force.
        /// Unlisted panes get DoNotCare, and the method always returns S_OK.
        /// </summary>
        int IExplorerPaneVisibility.GetPaneState(ref Guid explorerPane, out ExplorerPaneState peps) {
            peps = ExplorerPaneState.DoNotCare;
            switch (explorerPane.ToString()) {
                case "cb316b22-25f7-42b8-8a09-540d23a43c2f":
                    peps = (NavigationPaneEnabled ? ExplorerPaneState.Visible : ExplorerPaneState.Force_Hide) | ExplorerPaneState.Force;
                    break;
                case "d9745868-ca5f-4a76-91cd-f5a129fbb076":
                    peps = (CommandBarVisible ? ExplorerPaneState.Visible : ExplorerPaneState.Force_Hide) | ExplorerPaneState.Force;
                    break;
                case "43abf98b-89b8-472d-b9ce-e69b8229f019":
                    peps = (DetailsPaneVisible ? ExplorerPaneState.Visible : ExplorerPaneState.Force_Hide) | ExplorerPaneState.Force;
                    break;
                case "893c63d1-45c8-4d17-be19-223be71be365":
                    peps = (PreviewPaneVisible ? ExplorerPaneState.Visible : ExplorerPaneState.Force_Hide) | ExplorerPaneState.Force;
                    break;
                default:
                    peps = ExplorerPaneState.DoNotCare;
                    break;
            }
            return (int)HRESULT.S_OK;
        }
        #endregion

        #region IExplorerBrowserEvents
        /// <summary>
        /// Stops any pending Busy-clearing timer and marks Busy. If the owner handles the
        /// navigation, the cancel code makes the browser abort it. Otherwise the method records
        /// whether the list view had focus, so OnNavigationComplete can restore it.
        /// </summary>
        int IExplorerBrowserEvents.OnNavigationPending(IntPtr pidlFolder) {
            StopBusyTimer();
            Busy = true;
            bool handled = owner.OnNavigationPending(pidlFolder);
            if (!handled) {
                fViewFocusingPending = (IntPtr)PInvoke.GetFocus() == owner.ListViewHandle;
            }
            return handled ? unchecked((int)0x800704C7) /*HRESULT_FROM_WIN32(ERROR_CANCELLED)*/ : (int)HRESULT.S_OK;
        }
        /// <summary>
        /// The subclass is installed only once, on the first view, using the browser window from
        /// IOleWindow; the view event sink is reconnected to every new view.
        /// </summary>
        int IExplorerBrowserEvents.OnViewCreated(IShellView psv) {
            if (browserWindowSubclass == null) {
                IOleWindow oleWindow = explorerBrowserCore as IOleWindow;
                if (oleWindow != null) {
                    oleWindow.GetWindow(out hwndBrowser);
                    if (hwndBrowser != IntPtr.Zero) {
                        browserWindowSubclass = new WindowSubclass(hwndBrowser, browserWindowSubclassProc);
                    }
                }
            }
            viewEvents.ConnectToView(psv);
            if (owner != null) {
                owner.OnViewCreated(psv);
            }
            return (int)HRESULT.S_OK;
        }
        /// <summary>
        /// A rename-driven completion skips owner notification, pane lookup, focus restore and
        /// sound, but still clears fRenaming and starts the busy timer. The sound is never played
        /// for the first completion; later ones play it unless the setting is Indeterminate.
        /// </summary>
        int IExplorerBrowserEvents.OnNavigationComplete(IntPtr pidlFolder) {
            if (!fRenaming) {
                owner.OnNavigationComplete(pidlFolder);
                // Navigation pane windows can be created at any timing even after navigation complete.
                // We try on getting proper navigation pane window multiple times upto 0.5s.
                if (NavigationPaneEnabled) {
                    // The lambda re-finds the tree pane only when none is held or its window is
                    // gone, and reports whether a pane is now available.
                    ActionDelayer.Add(() => {
                        if (NavigationPane == null || !PInvoke.IsWindow(NavigationPane.Handle)) {
                            NavigationPane = GetNavigationWindow();
                            CustomizeNavigationPane();
                            return NavigationPane != null;
                        }
                        return true;
                    }, 100, 500, 6);
                }
                if (fViewFocusingPending) {
                    PInvoke.SetFocus(owner.ListViewHandle);
                }
                if (fFirstNavigationComplete) {
                    if (Config.Get(Scts.PlaySoundOnNavigation) != (uint)CheckState.Indeterminate) {
                        FileOperationSound.PlayNavSound();
                    }
                }
                fFirstNavigationComplete = true;
            }
            fRenaming = false;
            StartBusyTimer();
            return (int)HRESULT.S_OK;
        }
        /// <summary>
        /// Reports the failure to the owner with HRESULT 0, cancels any pending focus restore, and
        /// clears Busy at once instead of waiting for the timer.
        /// </summary>
        int IExplorerBrowserEvents.OnNavigationFailed(IntPtr pidlFolder) {
            if (!fRenaming) {
                owner.OnNavigationFailed(pidlFolder, 0);
                fViewFocusingPending = false;
            }
            fRenaming = false;
            Busy = false;
            return (int)HRESULT.S_OK;
        }
        #endregion

        #region ICommDlgBrowser3
        /// <summary>
        /// ICommDlgBrowser3 is implemented only to let the browser treat this host as a
        /// common-dialog browser; most callbacks return neutral results.
        /// </summary>
        int ICommDlgBrowser3.OnDefaultCommand(IntPtr ppshv) {
            return (int)HRESULT.S_FALSE; // SHELL will now try and open the double-clicked file;
        }
        int ICommDlgBrowser3.OnStateChange(IntPtr ppshv, CommDlgBrowserStateChange uChange) {
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.IncludeObject(IntPtr ppshv, IntPtr pidl) {
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.GetDefaultMenuText(IShellView shellView, IntPtr text, int cchMax) {
            return (int)HRESULT.S_FALSE; // Use the default menu;
        }
        /// <summary>
        /// NoIncludeItem tells the view not to call IncludeObject, so no items are filtered.
        /// </summary>
        int ICommDlgBrowser3.GetViewFlags(out CommDlgBrowser2ViewFlags pdwFlags) {
            pdwFlags = CommDlgBrowser2ViewFlags.NoIncludeItem;
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.Notify(IntPtr pshv, int notifyType) {
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.GetCurrentFilter(IntPtr pszFileSpec, int cchFileSpec) {
            // We don't do anything here BUT return S_OK indicating we did. This
            // is required to ensure the dialog doesn't try and do any filtering
            // based on the "Files of type" combo.
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.OnColumnClicked(IShellView ppshv, int iColumn) {
            return (int)HRESULT.S_OK;
        }
        int ICommDlgBrowser3.OnPreViewCreated(IShellView ppshv) {
            return (int)HRESULT.S_OK;
        }
        #endregion

        /// <summary>
        /// Called by the ShellFolderViewEventsSink created in InitializeBrowser; each of these
        /// methods forwards to the owner.
        /// </summary>
        internal void FireSelectionChanged() {
            owner.OnSelectionChanged();
        }
        internal void FireContentChanged() {
            owner.OnContentChanged();
        }
        internal void FireContentEnumerationComplete() {
            owner.OnContentEnumerationComplete();
            // Enumeration completion clears Busy without waiting for the timer.
            Busy = false;
        }
        internal void FireSelectedItemChanged() {
            owner.OnSelectedItemChanged();
        }
        internal void FireBeginDrag() {
            owner.OnBeginDrag();
        }
        #endregion

        [Conditional("DEBUG")]
        public void Debug() {
        }
    }

    /// <summary>
    /// Navigation event data; as a CancelEventArgs, handlers can cancel. The HRESULT defaults to 0
    /// and the URL to null.
    /// </summary>
    internal sealed class ExplorerBrowserNavigationEventArgs : CancelEventArgs {
        public ExplorerBrowserNavigationEventArgs(ShellItem si, int hresult = 0, string url = null) {
            ShellItem = si;
            HRESULT = hresult;
            URL = url;
        }
        public ShellItem ShellItem { get; private set; }
        public byte[] IDL { get; private set; }
        public int HRESULT { get; private set; }
        public string URL { get; private set; }
        public object StatusCode { get; set; }
    }

    /// <summary>
    /// Browser event data; Message carries the raw window message for DynamicVerbInvoked events.
    /// </summary>
    internal sealed class ExplorerBrowserEventArgs : EventArgs {
        public ExplorerBrowserEventArgs(ExplorerBrowserEventAction action) {
            Action = action;
        }

        public ExplorerBrowserEventAction Action { get; set; }
        public Message Message { get; set; }
    }
}
