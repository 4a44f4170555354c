/*
 * Exposes the Explorer window to plugins by implementing the plugin host interface on top of the
 * explorer and plugin managers. Plugin calls come in through methods such as ExecuteCommand and
 * InvokeCommand, which are mapped onto bar commands and run by the explorer manager. The tab bar,
 * views, groups and launcher are read through the same manager. Host notifications go the other
 * way through the On* methods, which raise server events for the default view and pass every
 * notification to the lazily created view event source. RemoveEvents and ClearEvents detach a
 * plugin's handlers when it is unloaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using QTPlugin;
using QTPlugin.Interop;
using PritaNix.Interop;
using System.Reflection;
using View = QTPlugin.View;

namespace PritaNix {
    #region PluginServer
    /// <summary>プラグインに公開するメソッドやメンバを記述します。</summary>
    internal sealed class PluginServer : IPluginServer {
        #region Variables
        /// <summary>
        /// Both references are set by the constructor and cleared by Close. After Close, any member
        /// that reaches the explorer or plugin manager dereferences null, so Close must come after
        /// the last plugin call.
        /// </summary>
        private ExplorerManager explorerManager;
        private PluginManager pluginManager;

        /// <summary>
        /// Tab, navigation, selection, pointed-tab and mouse events on the server are raised only
        /// for TargetView.Default. Listeners that need other views subscribe through
        /// ViewEventSource instead.
        /// </summary>
        public event PluginEventHandler TabChanged;
        public event PluginEventHandler TabAdded;
        public event PluginEventHandler TabRemoved;
        public event PluginEventHandler NavigationComplete;
        public event PluginEventHandler SettingsChanged;
        public event PluginEventHandler SelectionChanged;
        public event PluginEventHandler ExplorerStateChanged;
        public event EventHandler MouseEnter;
        public event PluginEventHandler PointedTabChanged;
        public event EventHandler MouseLeave;
        public event EventHandler MenuRendererChanged;
        /// <summary>
        /// Not broadcast: OnShortcutKeyPressed calls only the first handler whose delegate target
        /// is the plugin instance named in the event info.
        /// </summary>
        public event PluginKeyEventHandler ShortcutKeyPressed;

        /// <summary>
        /// Delivered like ShortcutKeyPressed, only to the first handler bound to the plugin
        /// instance in the event info.
        /// </summary>
        public event EventHandler ButtonItemAddedToBar;

        /// <summary>
        /// Stays null until a plugin reads ViewEventSource. Until then the On* methods skip
        /// per-view forwarding, and RemoveEvents and ClearEvents have nothing to clear there.
        /// </summary>
        private PluginViewEventSource viewEventSource;
        #endregion

        /// <summary>
        /// Static, so the version read by LibraryVersion is computed once and shared by every
        /// server instance.
        /// </summary>
        static Version libVer;

        #region Constructor
        public PluginServer(ExplorerManager explorerManager, PluginManager manager) {
            this.explorerManager = explorerManager;
            this.pluginManager = manager;
        }
        #endregion

        #region IPluginServer メンバ

        /// <summary>
        /// Opens the plugin with this server and the explorer's shell browser, then returns
        /// whatever the plugin reports from QueryShortcutKeys. The action names come back through
        /// shortcutActions. Open must run first so the plugin holds the server before it is
        /// queried.
        /// </summary>
        public bool OpenPlugin(IPluginClient pluginClient, out string[] shortcutActions) {
            pluginClient.Open(this, (QTPlugin.Interop.IShellBrowser)explorerManager.ShellBrowser);
            return pluginClient.QueryShortcutKeys(out shortcutActions);
        }

        public void Close() {
            explorerManager = null;
            pluginManager = null;
        }

        /// <summary>
        /// Null or empty menu text is ignored silently, so nothing is registered or unregistered
        /// for it.
        /// </summary>
        public void RegisterMenu(IPluginClient pluginClient, MenuType menuType, string menuText, bool fRegister) {
            if(!String.IsNullOrEmpty(menuText)) {
                pluginManager.RegisterMenu(pluginClient, menuType, menuText, fRegister);
            }
        }

        /// <summary>
        /// Applies the update to every available command control owner, so each bar that shows the
        /// button refreshes it.
        /// </summary>
        public void UpdateItem(IBarButton barItem, bool fEnabled, bool fRefreshImage) {
            this.explorerManager.Toolbars.AllAvailableCommandControlOwner(cco => {
                cco.UpdatePluginButton(barItem, fEnabled, fRefreshImage);
            });
        }

        /// <summary>
        /// Runs a scripting command on behalf of a plugin. The command is checked as a
        /// ScriptingCommand, the plugin arguments are translated, it is invoked on the scripting
        /// window for this explorer handle with TargetView.Plugin, and the result is translated
        /// back for the plugin. An invalid command or any exception yields null.
        /// </summary>
        public object InvokeCommand(QCommand command, params object[] args) {
            try {
                // QCommand and ScriptingCommand are converted by numeric cast, so an unknown value
                // is rejected here before any translator is built.
                if(!ScriptingHelper.IsValidCommad((ScriptingCommand)command)) {
                    return null;
                }

                // A new translator and scripting object are built on each call, and
                // CommandSite.Plugin marks the plugin as the caller.
                return DefaultCommandTranslator.TranslateScriptingReturn(
                    new WindowCommandTranslator(new CommandBarScriptingObject(explorerManager, false), CommandSite.Plugin).InvokeCommand(
                        Scripting.Window.Instance(explorerManager.Handle), (ScriptingCommand)command,
                        TargetView.Plugin, DefaultCommandTranslator.TranslatePluginArgs(args)), explorerManager);
            }
            catch(Exception exception) {
                // Exceptions are reported through the plugin manager instead of reaching the
                // plugin, with the command name in the message, and the method falls through to
                // return null.
                PluginManager.HandlePluginException(exception, ExplorerHandle, "?", "InvokeCommand with " + command);
            }

            return null;
        }

        /// <summary>
        /// Uses the same validity check as InvokeCommand, so a true result means InvokeCommand will
        /// not reject the value outright.
        /// </summary>
        public bool IsCommandDefined(int command) {
            return ScriptingHelper.IsValidCommad((ScriptingCommand)command);
        }

        /// <summary>
        /// Maps the legacy Commands enum onto bar commands. Most cases return the explorer
        /// manager's result, while argument-checked cases return false when the argument has the
        /// wrong type. Some cases return true without looking at the command result.
        /// </summary>
        public bool ExecuteCommand(Commands command, object arg) {
            switch(command) {
                case Commands.DuplicateTab:
                case Commands.DuplicateTabNext:
                    // The int argument is passed to the duplicate command as-is. DuplicateTab and
                    // DuplicateTabNext differ only in the bar command they pick.
                    if(arg is int) {
                        explorerManager.InvokeCommand(new CommandInfo(command == Commands.DuplicateTab ? BarCommand.DuplicateTab : BarCommand.DuplicateTabNext, (int)arg, BarCommandOptions.None));
                        return true;
                    }
                    return false;

                case Commands.GoUp:
                    return explorerManager.InvokeCommand(BarCommand.GoUpOneLevel, TargetView.Default);

                case Commands.Refresh:
                    return explorerManager.InvokeCommand(BarCommand.ViewRefresh, TargetView.Default);

                case Commands.Close:
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.CloseTab, BarCommandArg.Current, BarCommandOptions.None));

                case Commands.CloseAllButCurrent:
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.CloseTab, BarCommandArg.AllButCurrent, BarCommandOptions.None));

                case Commands.CloseLeftTabs:
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.CloseTab, BarCommandArg.Left, BarCommandOptions.None));

                case Commands.CloseRightTabs:
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.CloseTab, BarCommandArg.Right, BarCommandOptions.None));

                // Needs a TabWrapper argument. The command closes every tab but the wrapped one,
                // in the view the wrapper belongs to, not the default view.
                case Commands.CloseAllButThis: {
                        var tbw = arg as TabBarBase.TabWrapper;
                        if(tbw != null) {
                            return explorerManager.InvokeCommand(new CommandInfo(BarCommand.CloseAllButOne, tbw.Tab) { TargetView = tbw.View });
                        }
                    }
                    return false;

                case Commands.CloseWindow:
                    return explorerManager.InvokeCommand(BarCommand.CloseWindow, TargetView.Default);

                case Commands.UndoClose:
                    return explorerManager.InvokeCommand(BarCommand.UndoClose, TargetView.Default);

                case Commands.BrowseFolder:
                    return explorerManager.InvokeCommand(BarCommand.BrowseFolder, TargetView.Default);

                case Commands.ToggleTopMost:
                    return explorerManager.InvokeCommand(BarCommand.ToggleTopmost, TargetView.Default);

                case Commands.FocusOnListView:
                    return explorerManager.InvokeCommand(BarCommand.FocusListView, TargetView.Default);

                case Commands.OpenOptionsDialog:
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.GlobalOption, -1, BarCommandOptions.None));

                // The result of the options command is discarded, and true is returned in every
                // case.
                case Commands.OpenCDBurningWizard:
                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.GlobalOption, (int)GlobalOptionFlags.CDBurning, BarCommandOptions.None));
                    return true;

                case Commands.IsExplorerBarVisible:
                    return explorerManager.IsFolderTreeVisible;

                case Commands.AreTabbarAndCommandbarVisible:
                    return explorerManager.Toolbars.IsCommandBar1stVisible;

                case Commands.AreMenuBarVisible:
                    return false;

                // Shows or hides only the first command bar. Any argument that is not a bool
                // leaves the bars unchanged and returns false.
                case Commands.SetCommandbarVisibility:
                    if(arg is bool) {
                        explorerManager.Toolbars.Show(Toolbar.CommandBar1, (bool)arg, true);
                        return true;
                    }
                    return false;

                case Commands.OpenPropertyHashDialog:
                    if(arg is string[]) {
                        FileHashComputer.ShowForm((string[])arg);
                        return true;
                    }
                    return false;

                // The address is converted to an ID list first. A null or empty ID list returns
                // false without opening a dialog, and the dialog is owned by the explorer window.
                case Commands.ShowPropertyDialog:
                    if(arg is QTPlugin.Address) {
                        byte[] idl = PluginUtils.AddressToIDL((QTPlugin.Address)arg);
                        if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                            ShellMethods.ShowProperties(idl, explorerManager.ExplorerHandle);
                            return true;
                        }
                    }
                    return false;

                // Sets the explorer manager's InModal flag directly from the bool argument.
                case Commands.SetFixed:
                    if(arg is bool) {
                        explorerManager.InModal = (bool)arg;
                        return true;
                    }
                    return false;

                // Needs a string. The text goes to the first visible command control owner whose
                // filter box accepts it, and false means no owner took it.
                case Commands.SetFocusOnFilterBox:
                    if(arg is string && this.explorerManager.Toolbars.FirstVisibleCommandControlOwner(cco =>
                        cco.TrySetFilterBoxText((string)arg, true))) {
                        return true;
                    }
                    return false;

                case Commands.MoveTabLeft:
                case Commands.MoveTabRight:
                case Commands.MoveTabFirst:
                case Commands.MoveTabLast:
                case Commands.MoveTabToFirstinCurrentGroup:
                case Commands.MoveTabToLastinCurrentGroup:
                case Commands.MoveTabToNextGroup:
                case Commands.MoveTabToPreviousGroup: {
                        // dir is the command's offset from MoveTabLeft plus one, so MoveTabLeft
                        // gives 1. An offset giving 4 is remapped to 0, and one giving 5 is
                        // remapped to 4. A true bool argument negates the value, so MoveTabLeft
                        // with true sends -1 to ReorderTabs.
                        int dir = (int)command - (int)Commands.MoveTabLeft + 1;
                        if(dir == 4) dir = 0; else if(dir == 5) dir = 4;
                        if((arg is bool) && (bool)arg) dir *= -1;
                        return explorerManager.InvokeCommand(new CommandInfo(BarCommand.ReorderTabs, dir, BarCommandOptions.None));
                    }

                case Commands.CreateNewFolder:
                    this.explorerManager.InvokeCommand(BarCommand.CreateNewFolder, TargetView.Default);
                    break;

                case Commands.CreateNewTextFile:
                    this.explorerManager.InvokeCommand(BarCommand.CreateNewTxtFile, TargetView.Default);
                    break;
            }

            // Commands with no case above, and the cases that break out of the switch, end here
            // with false.
            return false;
        }

        public bool TryGetLocalizedStrings(IPluginClient pluginClient, int count, out string[] arrStrings) {
            arrStrings = null;
            return false;
        }

        /// <summary>
        /// Wraps each selected shell item of the current view in an Address built from its pointer
        /// and path. Each item is disposed once its Address exists. The method returns true even
        /// when nothing is selected, and the array is then empty.
        /// </summary>
        public bool TryGetSelection(out Address[] addresses) {
            var resultList = new List<Address>();
            foreach(ShellItem si in this.explorerManager.View.GetSelection()) {
                using(si) {
                    resultList.Add(new Address((IntPtr)si, si.Path));
                }
            }
            addresses = resultList.ToArray();
            return true;
        }

        public bool TrySetSelection(Address[] itemsToSelect, bool fDeselectOthers) {
            return this.explorerManager.TrySetSelection(itemsToSelect, null, fDeselectOthers);
        }

        #region タブ
        /// <summary>
        /// Returns false without touching the tab bar when it is hidden. Otherwise the tab bar's
        /// own result is returned.
        /// </summary>
        public bool CreateTab(Address address, int index, bool fLocked, bool fSelect) {
            return this.explorerManager.Toolbars.IsTabBarVisible &&
                this.explorerManager.Toolbars.TabBar.pi_CreateTab(address, index, fLocked, fSelect);
        }

        /// <summary>
        /// Returns an empty array, never null, when the tab bar is hidden.
        /// </summary>
        public ITab[] GetTabs() {
            return this.explorerManager.Toolbars.IsTabBarVisible ? this.explorerManager.Toolbars.TabBar.pi_GetTabs() : new ITab[0];
        }

        /// <summary>
        /// With the tab bar hidden, the getter returns a virtual tab for the current folder, or
        /// null when that folder is unavailable. The setter then does nothing.
        /// </summary>
        public ITab SelectedTab {
            get {
                return this.explorerManager.Toolbars.IsTabBarVisible ?
                    this.explorerManager.Toolbars.TabBar.pi_SelectedTab : this.createVirtualTab();
            }
            set {
                if(this.explorerManager.Toolbars.IsTabBarVisible) {
                    this.explorerManager.Toolbars.TabBar.pi_SelectedTab = value;
                }
            }
        }

        /// <summary>
        /// Builds a tab item from the current view's shell item and navigates it to that item's
        /// path and ID list, so it can stand in for a real tab. Returns null when the shell item is
        /// not available, and the item is disposed either way.
        /// </summary>
        ITab createVirtualTab() {
            using(var si = this.explorerManager.View.ShellItem) {
                if(si.Available) {
                    var qti = new QTabItem(si.DisplayName, null);
                    qti.NavigatedTo(si.Path, si.IDL);
                    return TabBarBase.TabWrapper.CreateVirtaulTabWrapper(qti, this.explorerManager);
                }
            }
            return null;
        }

        /// <summary>
        /// The point is in screen coordinates. Each tab bar converts it to its own client
        /// coordinates, and the first bar that hits a tab wins. Any exception, and a point over no
        /// tab, both give null.
        /// </summary>
        public ITab HitTest(Point pnt) {
            try {
                foreach(TabBarBase tb in this.explorerManager.Toolbars.TabBars) {
                    int hit;
                    var tc = tb.tabControl.HitTest(tb.tabControl.PointToClient(pnt), out hit);
                    if(tc != null) {
                        return TabBarBase.TabWrapper.CreateTabWrapper(tc, tb);
                    }
                }
            }
            catch(Exception) {
            }
            return null;
        }
        #endregion
        #region ウィンドウ
        /// <summary>
        /// Resolves the address to a shell item and opens a new window on its ID list. An
        /// unavailable item returns false without invoking anything.
        /// </summary>
        public bool CreateWindow(Address address) {
            using(var si = PluginUtils.AddressToIDLW(address)) {
                if(si.Available) {
                    return explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewWindow, si.IDL, BarCommandOptions.None, 0, CommandReturnType.None));
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Passes the group names unchanged as the argument of the Group bar command.
        /// </summary>
        public void OpenGroup(string[] groupNames) {
            this.explorerManager.InvokeCommand(new CommandInfo(BarCommand.Group, groupNames, BarCommandOptions.None));
        }

        /// <summary>
        /// Lists only groups that contain at least one item. Empty groups are hidden from plugins
        /// even though they exist.
        /// </summary>
        public string[] Groups {
            get {
                return GroupManager.Items.Where(gi => gi.Items.Count > 0).Select(gi => gi.Name).ToArray();
            }
        }

        /// <summary>
        /// Null, empty or unknown group names give an empty array. Entries whose path resolves to
        /// an empty string are skipped, so the result can be shorter than the group's item count.
        /// </summary>
        public string[] GetGroupPaths(string groupName) {
            GroupItemInfo gii;
            if(!String.IsNullOrEmpty(groupName) && GroupManager.TryGet(groupName, out gii)) {
                var pl = new List<string>();
                for(int i = 0; i < gii.Items.Count; i++) {
                    string p = gii.EnsurePath(i);
                    if(p.Length > 0) {
                        pl.Add(p);
                    }
                }
                return pl.ToArray();
            }
            return new string[0];
        }

        public bool AddGroup(string groupName, string[] paths) {
            return GroupManager.Add(groupName, paths);
        }

        public bool RemoveGroup(string groupName) {
            return GroupManager.Remove(groupName);
        }

        /// <summary>
        /// Registers a launcher entry from name, file name, arguments and working directory, in
        /// that order. It needs a non-null start info whose file exists on disk. Any exception is
        /// swallowed and reported as false.
        /// </summary>
        public bool AddApplication(string name, ProcessStartInfo psi) {
            try {
                if(psi != null && !String.IsNullOrEmpty(psi.FileName) && File.Exists(psi.FileName)) {
                    LauncherManager.AddFile(new[] { name, psi.FileName, psi.Arguments, psi.WorkingDirectory }, false);
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Removal goes through the DeleteApplicationLauncher bar command by name. An exception
        /// gives false, as does the command's own result.
        /// </summary>
        public bool RemoveApplication(string name) {
            try {
                return this.explorerManager.InvokeCommand(new CommandInfo(BarCommand.DeleteApplicationLauncher, name, BarCommandOptions.None));
            }
            catch { }
            return false;
        }

        public ProcessStartInfo[] GetApplications(string name) {
            return null;
        }

        // メニューとその仲間たち
        public ToolStripRenderer GetMenuRenderer() {
            return RendererProvider.Renderer;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// The handle of the tab bar, not of the Explorer window. ExplorerHandle gives that
        /// instead.
        /// </summary>
        public IntPtr Handle {
            get {
                return explorerManager.Toolbars.TabBarHandle;
            }
        }

        public IntPtr ExplorerHandle {
            get {
                return explorerManager.ExplorerHandle;
            }
        }

        public TabBarOption TabBarOption {
            get {
                return null;
            }
            set {
            }
        }

        public bool OwnerIsDesktopTool {
            get {
                return false;
            }
        }

        /// <summary>
        /// ID list of the current view, taken as a byte array from its ItemIDList.
        /// </summary>
        public byte[] IDL {
            get {
                return (byte[])explorerManager.View.ItemIDList;
            }
        }

        public string Path {
            get {
                return explorerManager.View.Path;
            }
        }

        /// <summary>
        /// View and TargetView are converted by numeric cast in both directions, so their members
        /// must keep matching underlying values.
        /// </summary>
        public View FocusedView {
            get {
                TargetView tv;
                explorerManager.GetFocusedView(out tv);

                return (View)tv;
            }
            set {
                explorerManager.FocusListView((TargetView)value);
            }
        }

        public byte[] GetIDL(View view) {
            CustomViewBase cv = explorerManager.GetView((TargetView)view);
            return cv == null ? null : (byte[])cv.ItemIDList;
        }

        public string GetPath(View view) {
            CustomViewBase cv = explorerManager.GetView((TargetView)view);
            return cv == null ? null : cv.Path;
        }

        /// <summary>
        /// A tab bar for the view with no active tab gives null. A missing tab bar gives a virtual
        /// tab only for View.Default, and null for any other view.
        /// </summary>
        public ITab GetSelectedTab(View view = View.Default) {
            TabBarBase tb = this.explorerManager.Toolbars.GetTabBar((TargetView)view, false);
            if(tb != null) {
                var tc = tb.TabManager.ActiveTab;
                if(tc != null) {
                    return TabBarBase.TabWrapper.CreateTabWrapper(tc, tb);
                }
            }
            else if(view == View.Default) {
                return this.createVirtualTab();
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetSelectedTab, but for the view the explorer manager reports as focused.
        /// The active tab is wrapped without a null check.
        /// </summary>
        public ITab SelectedTabInFocusedView {
            get {
                TargetView tv;
                explorerManager.GetFocusedView(out tv);

                TabBarBase tb = this.explorerManager.Toolbars.GetTabBar(tv, false);
                if(tb != null) {
                    return TabBarBase.TabWrapper.CreateTabWrapper(tb.TabManager.ActiveTab, tb);
                }
                else if(tv == TargetView.Default) {
                    return this.createVirtualTab();
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the parameterless GetTabs, a view with no tab bar gives null here instead of an
        /// empty array.
        /// </summary>
        public ITab[] GetTabs(View view) {
            TabBarBase tb = explorerManager.Toolbars.GetTabBar((TargetView)view, false);
            if(tb != null) {
                var list = new List<ITab>();
                foreach(QTabItem qti in tb.TabManager.Items) {
                    list.Add(TabBarBase.TabWrapper.CreateTabWrapper(qti, tb));
                }
                return list.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Created on first access and kept afterwards. From then on the On* methods forward every
        /// notification to it, whatever the target view.
        /// </summary>
        public IEventSource ViewEventSource {
            get {
                if(this.viewEventSource == null) {
                    this.viewEventSource = new PluginViewEventSource(this.explorerManager);
                }
                return this.viewEventSource;
            }
        }

        /// <summary>
        /// Reads the file version attribute of the assembly that defines IPluginServer and caches
        /// the parsed Version in the static field.
        /// </summary>
        public Version LibraryVersion {
            get {
                if(libVer == null) {
                    libVer = new Version(
                        ((AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(
                            Assembly.GetAssembly(typeof(IPluginServer)),
                            typeof(AssemblyFileVersionAttribute))).Version);
                }
                return libVer;
            }
        }

        /// <summary>
        /// Returns the window rectangle of the view's list view control, or Rectangle.Empty when
        /// the view does not exist.
        /// </summary>
        public Rectangle GetViewBounds(View view) {
            CustomViewBase cv = explorerManager.GetView((TargetView)view);
            return cv == null ? Rectangle.Empty : PInvoke.GetWindowRect(cv.ListViewHandle);
        }

        public String GetCodebase(IPluginClient instance) {
            return pluginManager.GetCodebaseFromInstance(instance);
        }
        #endregion

        #region イベント
        /// <summary>
        /// Unsubscribes every handler whose delegate target is the given plugin object, across all
        /// server events and the view event source. A handler bound to a different object, such as
        /// a closure created by the plugin, has a different target and stays attached.
        /// </summary>
        internal void RemoveEvents(IPluginClient pluginClient) {
            if(TabChanged != null) {
                // GetInvocationList returns a copy of the handler list, so removing handlers
                // inside the loop leaves the iteration unaffected.
                foreach(PluginEventHandler handler in TabChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        TabChanged -= handler;
                    }
                }
            }

            if(TabAdded != null) {
                foreach(PluginEventHandler handler in TabAdded.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        TabAdded -= handler;
                    }
                }
            }

            if(TabRemoved != null) {
                foreach(PluginEventHandler handler in TabRemoved.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        TabRemoved -= handler;
                    }
                }
            }

            if(NavigationComplete != null) {
                foreach(PluginEventHandler handler in NavigationComplete.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        NavigationComplete -= handler;
                    }
                }
            }

            if(SelectionChanged != null) {
                foreach(PluginEventHandler handler in SelectionChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        SelectionChanged -= handler;
                    }
                }
            }

            if(ExplorerStateChanged != null) {
                foreach(PluginEventHandler handler in ExplorerStateChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        ExplorerStateChanged -= handler;
                    }
                }
            }

            if(SettingsChanged != null) {
                foreach(PluginEventHandler handler in SettingsChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        SettingsChanged -= handler;
                    }
                }
            }

            if(MouseEnter != null) {
                foreach(EventHandler handler in MouseEnter.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        MouseEnter -= handler;
                    }
                }
            }

            if(PointedTabChanged != null) {
                foreach(PluginEventHandler handler in PointedTabChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        PointedTabChanged -= handler;
                    }
                }
            }

            if(MouseLeave != null) {
                foreach(EventHandler handler in MouseLeave.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        MouseLeave -= handler;
                    }
                }
            }

            if(MenuRendererChanged != null) {
                foreach(EventHandler handler in MenuRendererChanged.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        MenuRendererChanged -= handler;
                    }
                }
            }

            if(ShortcutKeyPressed != null) {
                foreach(PluginKeyEventHandler handler in ShortcutKeyPressed.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        ShortcutKeyPressed -= handler;
                    }
                }
            }

            if(ButtonItemAddedToBar != null) {
                foreach(EventHandler handler in ButtonItemAddedToBar.GetInvocationList()) {
                    if(handler.Target == pluginClient) {
                        ButtonItemAddedToBar -= handler;
                    }
                }
            }

            // Per-view subscriptions are held by the view event source, so they are removed there
            // as well.
            if(this.viewEventSource != null) {
                this.viewEventSource.RemoveEvents(pluginClient);
            }
        }

        /// <summary>
        /// Drops all subscribers of every plugin at once, including those held by the view event
        /// source.
        /// </summary>
        internal void ClearEvents() {
            TabChanged = null;
            TabAdded = null;
            TabRemoved = null;
            NavigationComplete = null;
            SelectionChanged = null;
            ExplorerStateChanged = null;
            SettingsChanged = null;
            MouseEnter = null;
            PointedTabChanged = null;
            MouseLeave = null;
            MenuRendererChanged = null;
            ShortcutKeyPressed = null;
            ButtonItemAddedToBar = null;

            if(this.viewEventSource != null) {
                this.viewEventSource.ClearEvents();
            }
        }

        /// <summary>
        /// The server event fires only for the default view, with the tab index and an Address
        /// built from the event's ID list and path. The view event source receives the notification
        /// for every view.
        /// </summary>
        public void OnTabChanged(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && TabChanged != null) {
                TabChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            // Forwarding happens whether or not the server event fired, so per-view listeners also
            // see non-default views.
            if(this.viewEventSource != null) {
                this.viewEventSource.OnTabChanged(info);
            }
        }

        public void OnTabAdded(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && TabAdded != null) {
                TabAdded(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnTabAdded(info);
            }
        }

        public void OnTabRemoved(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && TabRemoved != null) {
                TabRemoved(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnTabRemoved(info);
            }
        }

        public void OnNavigationComplete(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && NavigationComplete != null) {
                NavigationComplete(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnNavigationComplete(info);
            }
        }

        public void OnSelectionChanged(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && SelectionChanged != null) {
                SelectionChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnSelectionChanged(info);
            }
        }

        /// <summary>
        /// The event info is used only to pick the view. Server subscribers receive empty event
        /// args.
        /// </summary>
        public void OnMouseEnter(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && MouseEnter != null) {
                MouseEnter(this, EventArgs.Empty);
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnMouseEnter(info);
            }
        }

        public void OnPointedTabChanged(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && PointedTabChanged != null) {
                PointedTabChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)));
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnPointedTabChanged(info);
            }
        }

        public void OnMouseLeave(PluginEventInfo info) {
            if(info.TargetView == TargetView.Default && MouseLeave != null) {
                MouseLeave(this, EventArgs.Empty);
            }
            if(this.viewEventSource != null) {
                this.viewEventSource.OnMouseLeave(info);
            }
        }

        /// <summary>
        /// There is no server-level event for this, so only view event source listeners are
        /// notified.
        /// </summary>
        public void OnActiveViewChanged(PluginEventInfo info) {
            if(this.viewEventSource != null) {
                this.viewEventSource.OnActiveViewChanged(info);
            }
        }

        /// <summary>
        /// Raised for every window action, with no view filter and no forwarding to the view event
        /// source.
        /// </summary>
        public void OnExplorerStateChanged(ExplorerWindowActions windowAction) {
            if(ExplorerStateChanged != null) {
                ExplorerStateChanged(this, new PluginEventArgs(windowAction));
            }
        }

        /// <summary>
        /// The settings type is sent in the index slot of the event args, together with an empty
        /// Address.
        /// </summary>
        public void OnSettingsChanged(int iType) {
            if(SettingsChanged != null) {
                SettingsChanged(this, new PluginEventArgs(iType, new Address()));
            }
        }

        public void OnMenuRendererChanged() {
            if(MenuRendererChanged != null) {
                MenuRendererChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Delivers the key only to the plugin instance named in the event info and stops at its
        /// first matching handler. Other plugins' handlers are never called.
        /// </summary>
        public void OnShortcutKeyPressed(PluginEventInfo info) {
            if(ShortcutKeyPressed != null) {
                foreach(PluginKeyEventHandler handler in ShortcutKeyPressed.GetInvocationList()) {
                    if(handler.Target == info.Instance) {
                        handler(this, new PluginKeyEventArgs(info.Keys, info.Index, info.Repeat));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Like OnShortcutKeyPressed, notifies only the first handler bound to the plugin instance
        /// in the event info.
        /// </summary>
        public void OnButtonItemAddedToBar(PluginEventInfo info) {
            if(ButtonItemAddedToBar != null) {
                foreach(EventHandler handler in ButtonItemAddedToBar.GetInvocationList()) {
                    if(handler.Target == info.Instance) {
                        handler(this, EventArgs.Empty);
                        break;
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
