/*
 * Builds and runs a popup menu for the desktop, hosted in a WinForms control. The constructor must
 * run in this order: it reads the section order and expand state from configuration, builds a root
 * menu plus five section drop-downs, then hooks the thread that owns the desktop list view.
 * Private window messages then open the menu at a screen point. The shared ITEMINDEX constants
 * index the order list, the expand flags and the refresh flags together. While its handle exists,
 * the control publishes it in the current user's registry and in InstanceManager.
 */
using Microsoft.Win32;
using Shell32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;


namespace PritaNix {
    sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow {
        /// <summary>
        /// Hook handles returned by SetWindowsHookEx for the desktop thread's message and keyboard
        /// hooks.
        /// </summary>
        IntPtr hHook_MsgDesktop;
        IntPtr hHook_KeyDesktop;
        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds the hook
        /// callbacks; a delegate collected by the garbage collector would leave the hooks calling
        /// freed code.
        /// </summary>
        HookProc hookProc_Msg_Desktop;
        HookProc hookProc_Keys_Desktop;
        /// <summary>
        /// Set once the hooks are installed, so a later call to InstallDesktopHook does not install
        /// them a second time.
        /// </summary>
        bool fHooksInstalled;
        IntPtr hwndListView,
                  hwndShellView,
                  hwndShellTrayWnd,
                  hwndThis;
        IShellBrowser shellBrowser;
        ShellFolderView shellFolderView;
        DesktopView View;
        WindowSubclass listViewWindowSubclass,
                       shellViewWindowSubclass;
        IContainer components_Taskbar;
        FolderDropDownMenu contextMenu;
        FolderDropDownMenu ddmrDesktop;
        DropDownMenuEx ddmrGroups;
        DropDownMenuEx ddmrHistory;
        DropDownMenuEx ddmrUserapps;
        DropDownMenuEx ddmrRecentFile;
        TitleMenuItem tmiLabel_Group;
        TitleMenuItem tmiLabel_History;
        TitleMenuItem tmiLabel_UserApp;
        TitleMenuItem tmiLabel_RecentFile;
        TitleMenuItem tmiLabel_Desktop;
        TitleMenuItem tmiGroup;
        TitleMenuItem tmiHistory;
        TitleMenuItem tmiUserApp;
        TitleMenuItem tmiRecentFile;
        TitleMenuItem tmiDesktop;
        List<ToolStripItem> lstGroupItems            = new List<ToolStripItem>();
        List<ToolStripItem> lstUndoClosedItems       = new List<ToolStripItem>();
        List<ToolStripItem> lstUserAppItems          = new List<ToolStripItem>();
        List<ToolStripItem> lstRecentFileItems       = new List<ToolStripItem>();
        List<ToolStripItem> lstDesktopItems          = new List<ToolStripItem>();
        Timer timerHooks;
        Timer timerHooks2;
        /// <summary>
        /// Counts the retry ticks of timerHooks; once it passes 5, retrying stops.
        /// </summary>
        int iHookTimeout;
        int retriesGetFolder;
        static IntPtr hwndMessageForm = IntPtr.Zero;
        Timer timerSelectionChanged;
        SubDirTip subDirTip;
        SubDirTip subDirTipTaskBar;
        GhostTip ghostTip;
        Timer timerDropHighlight;
        /// <summary>
        /// -1 is the starting value and means no index is set yet.
        /// </summary>
        int subDirIndex = -1;
        FileRenameDialog fileRenameDialog;
        PreviewDelayer previewDelayer;
        bool fCancelClosing;
        bool fNowModalDialog;
        bool fPrevMenuWasSingle;
        bool fNowOpeningSingle_DesktopContens;
        bool fMenuWasVisibleBeforeMouseUp;
        bool fPrepairThumbnail;
        
        /// <summary>
        /// The five ITEMINDEX values run from 0 to 4. They are used both as positions in
        /// ExpandState and lstRefreshRequired and as the entries of lstItemOrder.
        /// </summary>
        const int ITEMTYPE_COUNT    = 5;
        const int ITEMINDEX_GROUP       = 0,
                  ITEMINDEX_RECENTTAB   = 1,
                  ITEMINDEX_APPLAUNCHER = 2,
                  ITEMINDEX_RECENTFILE  = 3,
                  ITEMINDEX_DESKTOP     = 4;
        /// <summary>
        /// -1 is the starting value, meaning no section index is set.
        /// </summary>
        int itemIndexDROPHILITED = -1;
        bool[] ExpandState = new bool[ITEMTYPE_COUNT];
        /// <summary>
        /// Display order of the five sections. ReadSetting replaces this default order with the
        /// configured one.
        /// </summary>
        UniqueList<int> lstItemOrder = new UniqueList<int> { ITEMINDEX_GROUP, 
            ITEMINDEX_RECENTTAB, ITEMINDEX_APPLAUNCHER, ITEMINDEX_RECENTFILE, ITEMINDEX_DESKTOP };
        /// <summary>
        /// One flag per section, in ITEMINDEX order. Only the desktop-contents entry starts as
        /// true.
        /// </summary>
        List<bool> lstRefreshRequired = new List<bool> { false, false, false, false, true };

        EventPack epForGroupSubFolderMenu;

        const string TEXT_TOOLBAR = "QTTab Desktop Tool";
        const string MENUKEY_LABEL_GROUP     = "labelG",
                     MENUKEY_LABEL_HISTORY   = "labelH",
                     MENUKEY_LABEL_USERAPP   = "labelU",
                     MENUKEY_LABEL_RECENT    = "labelR",
                     MENUKEY_LABEL_DESKTOP   = "labelD",
                     MENUKEY_ITEM_GROUP      = "groupItem",
                     MENUKEY_ITEM_HISTORY    = "historyItem",
                     MENUKEY_ITEM_USERAPP    = "userappItem",
                     MENUKEY_ITEM_RECENT     = "recentItem",
                     MENUKEY_ITEM_DESKTOP    = "desktopItem",
                     MENUKEY_SUBMENUS        = "submenu",
                                     MENUKEY_LABELS      = "label",
                                     TSS_NAME_GRP = "groupSep",
                                     TSS_NAME_APP = "appSep";

        PluginServer pluginServer;
        SyncControl syncControlDesktop;
        IntPtr wParamPreviousMouseMove;
        IntPtr lParamPreviousMouseMove;
        Rectangle rctUIItemHover;
        bool fStillWantPreview;
        bool fMouseHoverOnPreviewShowing;
        bool fRootReordered;
        QMenuItem qmiDragged;
        Point pntDragStart;
        Timer timerToolTipByKey;
        static DateTime dtDesktopModified;
        IncrementalSelector incrementalSelector;
        byte MenuOpacity = 255;
        int iToolTipIndex = -1;

       

        /// <summary>
        /// The order matters: the section order must be loaded before the menus are built, and
        /// InitializeComponent reads Handle, which creates the native window before the hooks are
        /// installed.
        /// </summary>
        public DesktopTool() {
            ReadSetting();
            InitializeComponent();
            InstallDesktopHook();
            TitleMenuItem.DrawBackground = Config.Bool(Scts.Desktop_TitleBackground);
        }


        /// <summary>
        /// Reading Handle here creates the native window, which runs OnHandleCreated and publishes
        /// the window handle. Every drop-down is created inside components_Taskbar, so one Dispose
        /// call releases them all. Each drop-down, except the desktop one, routes its clicks and
        /// right clicks to the same shared handlers. Each section has a TitleMenuItem that owns its
        /// drop-down, plus a second TitleMenuItem created with true as the label.
        /// </summary>
        void InitializeComponent() {
            hwndThis = this.Handle;
            bool arg = true;
            components_Taskbar = new Container();
            contextMenu = new FolderDropDownMenu(components_Taskbar, false, false, true, Handle, false, false, true);
            tmiLabel_Group          = new TitleMenuItem(MenuGenre.Group, true);
            tmiLabel_History        = new TitleMenuItem(MenuGenre.RecentlyClosedTab, true);
            tmiLabel_UserApp        = new TitleMenuItem(MenuGenre.Application, true);
            tmiLabel_RecentFile     = new TitleMenuItem(MenuGenre.RecentFile, true);
            tmiLabel_Desktop        = new TitleMenuItem(MenuGenre.DesktopContents, true);
            contextMenu.SuspendLayout();
            this.SuspendLayout();



            
            contextMenu.ProhibitedKey.Add(MENUKEY_ITEM_HISTORY);
            contextMenu.ProhibitedKey.Add(MENUKEY_ITEM_RECENT);
            contextMenu.ProhibitedKey.Add(MENUKEY_ITEM_DESKTOP);
            contextMenu.ReorderEnabled = arg;
            contextMenu.Name = "Software\\Zenrabex\\EvbeTec\\AppLauncher";
            contextMenu.IDL = ShellItem.RootIDL;
            contextMenu.ImageList = Graphic.ImageList;
            contextMenu.IncrementalSelector = IncrementalSelector;
            contextMenu.Renamable = true;
            contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(dropDowns_ItemClicked);
            contextMenu.Opened += new EventHandler(contextMenu_Opened);
            contextMenu.Closing += new ToolStripDropDownClosingEventHandler(contextMenu_Closing);
            contextMenu.Closed += new ToolStripDropDownClosedEventHandler(contextMenu_Closed);
            contextMenu.ReorderFinished += new EventHandler<ToolStripItemClickedEventArgs>(contextMenu_ReorderFinished);
            contextMenu.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(dropDowns_ItemRightClicked);
            contextMenu.Renaming += new EventHandler<QCancelEventArgs>(contextMenu_Renaming);
            contextMenu.Renamed += new EventHandler<QCancelEventArgs>(contextMenu_Renamed);
            contextMenu.MouseLeave += new EventHandler(contextMenu_MouseLeave);
            contextMenu.MenuScroll += new EventHandler(contextMenu_MenuScroll);
            contextMenu.MenuMouseMove += new EventHandler<QMenuMouseEventArgs>(contextMenu_MenuMouseMove);
            contextMenu.MenuDragMove += new MouseEventHandler(contextMenu_MenuDragMove);
            contextMenu.MenuMouseUpBeforeDragStart += new EventHandler(contextMenu_MenuMouseUpBeforeDragStart);
            contextMenu.MenuMouseDown += new EventHandler<QMenuMouseEventArgs>(contextMenu_MenuMouseDown);
            contextMenu.MenuMouseUp += new EventHandler<QMenuMouseEventArgs>(this.contextMenu_MenuMouseUp);
            contextMenu.KeyUp += new KeyEventHandler(contextMenu_KeyUp);
            contextMenu.PreviewKeyDown += new PreviewKeyDownEventHandler(contextMenu_PreviewKeyDown);
            IntPtr birthdayOfContextMenu = contextMenu.Handle;
            ddmrGroups = new DropDownMenuEx(components_Taskbar, true, false);
            ddmrGroups.ReorderEnabled = arg;
            ddmrGroups.Renamable = true;
            ddmrGroups.ImageList = Graphic.ImageList;
            ddmrGroups.IncrementalSelector = IncrementalSelector;
            ddmrGroups.ReorderFinished += new EventHandler<ToolStripItemClickedEventArgs>(dropDowns_ReorderFinished);
            ddmrGroups.ItemClicked += new ToolStripItemClickedEventHandler(dropDowns_ItemClicked);
            ddmrGroups.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(dropDowns_ItemRightClicked);
            ddmrGroups.Renaming += new EventHandler<QCancelEventArgs>(MenuUtility.GroupMenu_Renaming);
            ddmrGroups.Renamed += new EventHandler<QCancelEventArgs>(MenuUtility.GroupMenu_Renamed);
            tmiGroup = new TitleMenuItem(MenuGenre.Group, false);
            tmiGroup.DropDown = ddmrGroups;
            ddmrHistory = new DropDownMenuEx(components_Taskbar, true, false);
            ddmrHistory.ReorderEnabled = false;
            ddmrHistory.ImageList = Graphic.ImageList;
            ddmrHistory.IncrementalSelector = IncrementalSelector;
            ddmrHistory.ItemClicked += new ToolStripItemClickedEventHandler(dropDowns_ItemClicked);
            ddmrHistory.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(dropDowns_ItemRightClicked);
            tmiHistory = new TitleMenuItem(MenuGenre.RecentlyClosedTab, false);
            tmiHistory.DropDown = ddmrHistory;
            ddmrUserapps = new DropDownMenuEx(components_Taskbar);
            ddmrUserapps.ReorderEnabled = arg;
            ddmrUserapps.ImageList = Graphic.ImageList;
            ddmrUserapps.IncrementalSelector = IncrementalSelector;
            ddmrUserapps.Name = "Software\\Zenrabex\\EvbeTec\\AppLauncher";
            ddmrUserapps.Renamable = true;
            ddmrUserapps.Renaming += new EventHandler<QCancelEventArgs>(MenuUtility.ApplicationLauncherMenu_Renaming);
            ddmrUserapps.Renamed += new EventHandler<QCancelEventArgs>(MenuUtility.ApplicationLauncherMenu_Renamed);
            ddmrUserapps.ReorderFinished += new EventHandler<ToolStripItemClickedEventArgs>(dropDowns_ReorderFinished);
            ddmrUserapps.ItemClicked += new ToolStripItemClickedEventHandler(dropDowns_ItemClicked);
            ddmrUserapps.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(dropDowns_ItemRightClicked);
            tmiUserApp = new TitleMenuItem(MenuGenre.Application, false);
            tmiUserApp.DropDown = ddmrUserapps;
            ddmrRecentFile = new DropDownMenuEx(components_Taskbar, false, false, false);
            ddmrRecentFile.ImageList = Graphic.ImageList;
            ddmrRecentFile.IncrementalSelector = IncrementalSelector;
            ddmrRecentFile.ItemClicked += new ToolStripItemClickedEventHandler(dropDowns_ItemClicked);
            ddmrRecentFile.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(dropDowns_ItemRightClicked);
            tmiRecentFile = new TitleMenuItem(MenuGenre.RecentFile, false);
            tmiRecentFile.DropDown = ddmrRecentFile;

            ddmrDesktop = CreateSubDirTip().CreateDirectoryDropDown(ShellItem.RootIDL, SubFolderTipSource.DesktopContents, null, TargetView.Default);
            tmiDesktop = new TitleMenuItem(MenuGenre.DesktopContents, false);
            tmiDesktop.DropDown = ddmrDesktop;

            RefreshStringResources();
            contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Cases 0x8001 and 0x8002 return early, so they never reach base.WndProc or the
        /// registered-message checks. Cases 0x8000 and 0xBE09 break out of the switch and fall
        /// through to both.
        /// </summary>
        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                case 0x8000:
                    // String resources are reloaded only when LParam is nonzero; settings are
                    // reapplied for every 0x8000 message.
                    if(m.LParam != IntPtr.Zero) {
                        this.RefreshStringResources();
                    }
                    OnSettingChanged();
                    break;
                case 0x8001:
                    if(contextMenu != null && contextMenu.IsHandleCreated) {
                        // Answers 1 when the menu is visible and 0 otherwise. The result stays
                        // unset if the menu's handle has not been created yet.
                        m.Result = contextMenu.Visible ? (IntPtr)1 : IntPtr.Zero;
                    }
                    return;  // SHOWDESKTOPMENU_CHECK
                case 0x8002:
                    PInvoke.InvalidateRect(hwndListView, IntPtr.Zero, true);
                    return;  // RERENDER
                case 0xBE09: // TB_SKINCHANGED
                    OnSkinChanged();
                    break;
            }

            if(m.Msg == RegisteredMessage.ShowDesktopToolMenu) {
                
                
                // A WParam that is not a defined PopUpMenuType value is changed to zero. This
                // sends it to the parameterless ShowMenu rather than casting an unknown value into
                // the enum.
                if(false == Enum.IsDefined(typeof(PopUpMenuType), (Int32)(IntPtr)m.WParam)) {
                    m.WParam = IntPtr.Zero;
                }
 

                Point pnt = MCR.GET_POINT_LPARAM(m.LParam);
                // Moves the point one pixel in the reading direction. For example, a point at
                // (100, 200) becomes (101, 200) left to right, and (99, 200) right to left.
                pnt.X += QEnvironment.RightToLeft ? -1 : 1;
                if(m.WParam == IntPtr.Zero) {
                    ShowMenu(pnt);
                }
                else {
                    ShowMenu(pnt, (PopUpMenuType)(Int32)(IntPtr)m.WParam);
                }
            }
            else if(m.Msg == RegisteredMessage.ShowDesktopContentsMenu) {

                Point pnt = MCR.GET_POINT_LPARAM(m.LParam);
                pnt.X += QEnvironment.RightToLeft ? -1 : 1;
                ShowMenu(pnt, PopUpMenuType.DesktopContents);
            }

            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing) {
            // Disposing the container disposes every menu that was created with it in
            // InitializeComponent.
            if(disposing && components_Taskbar != null) {
                components_Taskbar.Dispose();
            }
            base.Dispose(disposing);
        }


        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);

            if(IsHandleCreated) {
                // The key is opened writable; if it does not exist, nothing is written, but
                // InstanceManager is still set.
                using(RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Zenrabex\\EvbeTec", true)) {
                    if(rk != null) {
                        RegistryUtil.WritePtr("DesktopToolWindow", rk, Handle);
                    }
                }
            }
            InstanceManager.DesktopTool = this;
        }

        protected override void OnHandleDestroyed(EventArgs e) {
            base.OnHandleDestroyed(e);
            // Writes a zero handle so that readers of the registry value no longer find a window
            // that is gone.
            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Zenrabex\\EvbeTec", true)) {
                if(rk != null) {
                    RegistryUtil.WritePtr("DesktopToolWindow", rk, IntPtr.Zero);
                }
            }
            InstanceManager.DesktopTool = null;
        }
        
        
        /// <summary>
        /// While the desktop window is missing, the first call starts a 3-second timer, and each
        /// tick calls this method again. On ticks 1 to 5 it retries; on tick 6 the timer stops and
        /// a message is shown, about 18 seconds after the start. A retry that finds the desktop
        /// stops and disposes the timer, then installs the hooks. A retry that still finds nothing
        /// returns and leaves the timer running.
        /// </summary>
        void InstallDesktopHook() {
            IntPtr hwndDesktop = WindowUtil.GetDesktopHwnd();

            if(timerHooks == null) {
                if(hwndDesktop == IntPtr.Zero) {
                    timerHooks = new Timer();
                    timerHooks.Tick += delegate {
                        if(++iHookTimeout > 5) {
                            timerHooks.Stop();
                            MessageForm.Show(Handle, 
                                "Failed to hook Desktop. Please re-enable QT Tab Desktop tool.",
                                "EvbeTec", MessageBoxIcon.Information, 20000);
                        }
                        else {
                            InstallDesktopHook();
                        }
                    };
                    
                    timerHooks.Interval = 3000;
                    timerHooks.Start();
                    return;
                }
            }
            else {
                if(hwndDesktop == IntPtr.Zero) {
                    return;
                }
                timerHooks.Stop();
                timerHooks.Dispose();
                timerHooks = null;
            }

            if(!fHooksInstalled) {
                fHooksInstalled = true;
                hwndListView = hwndDesktop;
                hwndShellTrayWnd = WindowUtil.GetShellTrayWnd();

                // The hooks are thread-specific, bound to the thread that owns the desktop list
                // view. The shell tray's thread ID is read but not passed to either hook.
                hookProc_Msg_Desktop = new HookProc(GetMsgProc_Desktop);
                hookProc_Keys_Desktop = new HookProc(KeyboardProc_Desktop);
                
                int tid = PInvoke.GetWindowThreadID(hwndListView);
                int tid_ShellTray = PInvoke.GetWindowThreadID(hwndShellTrayWnd);
                hHook_MsgDesktop = PInvoke.SetWindowsHookEx(HookType.WH_GETMESSAGE, hookProc_Msg_Desktop, IntPtr.Zero, tid);
                hHook_KeyDesktop = PInvoke.SetWindowsHookEx(HookType.WH_KEYBOARD, hookProc_Keys_Desktop, IntPtr.Zero, tid);

                // After hooking, posts the registered message to the list view, so the follow-up
                // work runs on the desktop's own thread.
                PInvoke.PostMessage(hwndListView, RegisteredMessage.InvokeInDesktopThread, 4, 0);
            }
        }

        /// <summary>
        /// Collects the nonzero PIDLs of the active shell view's selection. The index out-parameter
        /// is filled only when exactly one item is selected. In that case it holds the first
        /// selected list-view item, found by searching from -1, that is, from the beginning. With
        /// no shell browser, or when any query fails, the method returns an empty list and -1. The
        /// COM objects are released in finally, even when an exception is thrown.
        /// </summary>
        List<IntPtr> GetSelectedItemPIDL(out int index) {
            index = -1;
            List<IntPtr> list = new List<IntPtr>();
            IShellView shellView = null;
            IEnumIDList enumIDList = null;
            try {
                if((shellBrowser != null)
                    && (shellBrowser.QueryActiveShellView(out shellView) == HResult.S_OK)) {
                    IFolderView folderView = shellView as IFolderView;
                    if((folderView != null)
                        && (folderView.GetEnumIDList(SVGIO.SELECTION, out enumIDList) == HResult.S_OK)) {
                        IntPtr raw;
                        Int32 i;
                        while(enumIDList.Next(1, out raw, out i) == HResult.S_OK) {
                            if(raw != IntPtr.Zero) {
                                list.Add(raw);
                            }
                        }
                    }
                    if(list.Count == 1) {
                        index = (Int32)(IntPtr)PInvoke.SendMessage(hwndListView, LVM.GETNEXTITEM, (IntPtr)(-1), (IntPtr)LVNI.SELECTED);
                    }
                }
            }
            finally {
                if(shellView != null) {
                    Marshal.ReleaseComObject(shellView);
                }
                if(enumIDList != null) {
                    Marshal.ReleaseComObject(enumIDList);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the selection count reported by the folder view, or 0 when the view or the count
        /// cannot be obtained.
        /// </summary>
        int GetSelectionCount() {
            IShellView shellView = null;
            try {
                if(shellBrowser.QueryActiveShellView(out shellView) == HResult.S_OK) {
                    IFolderView folderView = shellView as IFolderView;
                    Int32 count;
                    if(folderView != null && folderView.ItemCount(SVGIO.SELECTION, out count) == HResult.S_OK) {
                        return count;
                    }
                }
                return 0;
            }
            finally {
                if(shellView != null) {
                    Marshal.ReleaseComObject(shellView);
                }
            }
        }

        /// <summary>
        /// True while the subfolder tip's menu is visible or while the menu utility reports menu
        /// mode.
        /// </summary>
        bool MenusVisible() {
            return (subDirTip != null && subDirTip.MenuIsVisible) || MenuUtility.InMenuMode;
        }


        void ReadSetting()
        {
            // Each configured slot is clamped to the range 0 to 4. The loop then appends any
            // section index still absent, so every section appears at least once, after the
            // configured ones.
            lstItemOrder.Clear();
            lstItemOrder.Add(Config.EnsureRange(Config.Get(Scts.Desktop_FirstItem), ITEMINDEX_GROUP, ITEMINDEX_DESKTOP));
            lstItemOrder.Add(Config.EnsureRange(Config.Get(Scts.Desktop_SecondItem), ITEMINDEX_GROUP, ITEMINDEX_DESKTOP));
            lstItemOrder.Add(Config.EnsureRange(Config.Get(Scts.Desktop_ThirdItem), ITEMINDEX_GROUP, ITEMINDEX_DESKTOP));
            lstItemOrder.Add(Config.EnsureRange(Config.Get(Scts.Desktop_FourthItem), ITEMINDEX_GROUP, ITEMINDEX_DESKTOP));
            lstItemOrder.Add(Config.EnsureRange(Config.Get(Scts.Desktop_FifthItem), ITEMINDEX_GROUP, ITEMINDEX_DESKTOP));
            for(int i = 0; i < 5; i++)
            {
                if(!lstItemOrder.Contains(i))
                {
                    lstItemOrder.Add(i);
                }
            }

            ExpandState[ITEMINDEX_GROUP] = Config.Bool(Scts.Desktop_GroupExpanded);
            ExpandState[ITEMINDEX_RECENTTAB] = Config.Bool(Scts.Desktop_RecentTabExpanded);
            ExpandState[ITEMINDEX_APPLAUNCHER] = Config.Bool(Scts.Desktop_ApplicationExpanded);
            ExpandState[ITEMINDEX_RECENTFILE] = Config.Bool(Scts.Desktop_RecentFileExpanded);
            ExpandState[ITEMINDEX_DESKTOP] = Config.Bool(Scts.Desktop_DesktopExpanded);

            using(RegistryKey rkSettings = Registry.CurrentUser.OpenSubKey("Software\\Zenrabex\\EvbeTec")) {
                if(rkSettings != null) {
                    // Opacity is read only when the settings key exists; a missing value defaults
                    // to 255.
                    MenuOpacity = (byte)Config.EnsureRange(RegistryUtil.GetValueSafe<int>(rkSettings, "DesktopToolMenuOpacity", 255), 255, 51); 
                }
            }
        }


        void SaveSetting()
        {
            // Reads positions 0 to 4 directly, which depends on lstItemOrder holding at least five
            // entries. ReadSetting's fill loop provides that.
            Config.Set(Scts.Desktop_FirstItem, lstItemOrder[0]);
            Config.Set(Scts.Desktop_SecondItem, lstItemOrder[1]);
            Config.Set(Scts.Desktop_ThirdItem, lstItemOrder[2]);
            Config.Set(Scts.Desktop_FourthItem, lstItemOrder[3]);
            Config.Set(Scts.Desktop_FifthItem, lstItemOrder[4]);
            Config.Set(Scts.Desktop_GroupExpanded, ExpandState[ITEMINDEX_GROUP]);
            Config.Set(Scts.Desktop_RecentTabExpanded, ExpandState[ITEMINDEX_RECENTTAB]);
            Config.Set(Scts.Desktop_ApplicationExpanded, ExpandState[ITEMINDEX_APPLAUNCHER]);
            Config.Set(Scts.Desktop_RecentFileExpanded, ExpandState[ITEMINDEX_RECENTFILE]);
            Config.Set(Scts.Desktop_DesktopExpanded, ExpandState[ITEMINDEX_DESKTOP]);

            // The configuration and the opacity are written only if the key already exists;
            // nothing is created when it is missing.
            using(RegistryKey rkTabBar = Registry.CurrentUser.OpenSubKey("Software\\Zenrabex\\EvbeTec", true)) {
                if(rkTabBar != null) {
                    Config.Save(rkTabBar);
                    rkTabBar.SetValue("DesktopToolMenuOpacity", (Int32)MenuOpacity);
                }
            }
        }

        void RefreshStringResources()
        {
            // Each section's label item and drop-down title item get the same text, taken from
            // entries 7 to 11 of the tool's string table in ITEMINDEX order.
            tmiLabel_Group.Text = tmiGroup.Text = StringResources.DesktopTool._DesktopTool[7];
            tmiHistory.Text = tmiLabel_History.Text = StringResources.DesktopTool._DesktopTool[8];
            tmiUserApp.Text = tmiLabel_UserApp.Text = StringResources.DesktopTool._DesktopTool[9];
            tmiRecentFile.Text = tmiLabel_RecentFile.Text = StringResources.DesktopTool._DesktopTool[10];
            tmiDesktop.Text = tmiLabel_Desktop.Text = StringResources.DesktopTool._DesktopTool[11];
        }

        /// <summary>
        /// A new PreviewDelayer is created on every call, while each window subclass is created
        /// only once. The shell view handle is taken as the list view's parent window.
        /// </summary>
        void SubclassDesktop()
        {
            previewDelayer = new PreviewDelayer(ShowPreviewCallback);
            if(listViewWindowSubclass == null)
            {
                listViewWindowSubclass = new WindowSubclass(hwndListView, listViewSubclassProc);
            }
            this.View.CompatibleView.Style |= 8;
            hwndShellView = PInvoke.GetWindowLongPtr(hwndListView, GWL.HWNDPARENT);
            if(hwndShellView != IntPtr.Zero)
            {
                if(shellViewWindowSubclass == null)
                {
                    shellViewWindowSubclass = new WindowSubclass(hwndShellView, shellViewSubclassProc);
                }
                PInvoke.SetClassLongPtr(hwndShellView, GCL.STYLE, PInvoke.Ptr_OP_OR(PInvoke.GetClassLongPtr(hwndShellView, GCL.STYLE), 8u));
                // When the view color manager is enabled, the whole list view is invalidated so
                // that it repaints with the changed class style.
                if(ViewColorManager.Enabled)
                {
                    PInvoke.InvalidateRect(hwndListView, IntPtr.Zero, true);
                }
            }
        }

        /// <summary>
        /// The plugin server is created at most once. A failure is written to the critical
        /// exception log and not rethrown, so the tool keeps running without plugins.
        /// </summary>
        void InitializePlugins() {
            try {
                if(pluginServer == null)
                    pluginServer = new PluginServer(this);
            } catch(Exception exc) {
                DebugUtil.AppendToCriticalExceptionLog(exc);
            }
        }
    }
}
