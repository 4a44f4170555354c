/*
 * Holds the behaviour that all tab bar bands share, built on members that each derived bar
 * supplies: the active tab, the view, the tip sources and the abstract operations. Opening,
 * cloning and closing go through tabManager, and selection and layout go through tabControl.
 * Commands flow through InvokeCommand, which a derived bar implements; InvokeCommandBase handles
 * the commands common to every bar and reports whether it took one. The Initialize methods use
 * components at once and use tabControl, tabManager and explorerManager from their handlers, so
 * those fields need to be set first. Plugins reach tabs through TabWrapper, which wraps a QTabItem
 * together with its bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BandObjectLib;
using PritaNix.Interop;
using QTPlugin;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix {
    /// <summary>
    /// The part a tab bar band shares with every bar that has tabs: the tab strip, the tab
    /// manager, the tab and bar context menus, the travel buttons, tab dragging between bars,
    /// and the plugin view of the tabs. The bar itself says what its tabs show and open.
    /// </summary>
    public abstract class TabBarBase : BandObject {
        /// <summary>
        /// Used directly by the menus and wrappers; OnTabLayoutChanged also copes with null.
        /// </summary>
        internal ExplorerManager explorerManager;
        /// <summary>
        /// Owner of the context menus and the tooltip created here.
        /// </summary>
        protected IContainer components;
        internal QTabControl tabControl;
        internal TabManagerBase tabManager;
        internal ContextMenuStripEx contextMenuTab, contextMenuBar;
        internal ToolStripEx toolStrip;
        internal ToolStripButton buttonBack, buttonForward;
        internal ToolStripDropDownButtonSB buttonNavHistoryMenu;
        /// <summary>
        /// tabContextMenued is the tab the tab menu acts on and is cleared after that menu closes;
        /// tabDragSource is the tab being dragged and is null outside OnItemDrag.
        /// </summary>
        internal QTabItem tabContextMenued, tabDragSource;
        internal int navBtnsFlag;
        internal bool fEventsActivated, fHookInstalled, fProcessingStartups, fUnderStartUpProcess, fStartUpSelectionPending;
        /// <summary>
        /// Icons cached by key, built with the ToIcon converter.
        /// </summary>
        internal readonly ResourceCache<IconCacheKey, Icon> iconCache = new ResourceCache<IconCacheKey, Icon>(KeyResourceConverters.ToIcon);
        private QDropTarget dropTarget;
        /// <summary>
        /// Created on first need and reused after that.
        /// </summary>
        private ToolTip toolTipInfo;

        internal TabManagerBase TabManager => tabManager;
        internal float Scaling => ExplorerManager.WindowScaling;
        internal virtual bool IsVertical => false;

        /// <summary>
        /// The configured bar colour, else the night-mode or default one, as the command bar.
        /// </summary>
        internal Color VerticalExplorerBarBackgroundColor => Config.Bool(Scts.DrawVerticalExplorerBarBgColor) ? Config.ExplorerBarVertBGColor
            : QEnvironment.InNightMode ? ShellColors.Default : Config.Default.ExplorerBarVertBGColor;
        /// <summary>
        /// Works like the vertical colour: the configured colour when its draw setting is on, the
        /// shell default in night mode, else the default configuration's colour.
        /// </summary>
        internal Color HorizontalExplorerBarBackgroundColor => Config.Bool(Scts.DrawHorizontalExplorerBarBgColor) ? Config.ExplorerBarHrztBGColor
            : QEnvironment.InNightMode ? ShellColors.Default : Config.Default.ExplorerBarHrztBGColor;

        /// <summary>
        /// True while the active tab is locked and locked tabs keep the selection.
        /// </summary>
        internal bool CanNotActivateAnotherTab {
            // True only when there is an active tab, it is locked, and the setting is on.
            get {
                QTabItem active = ActiveTabBase;
                return active != null && active.Locked && Config.Bool(Scts.LockedTabPreventsSelectionChange);
            }
        }

        #region What each bar says

        internal virtual bool IsBottomBar => false;
        protected abstract int CalcBandHeight(int count);
        /// <summary>
        /// The shared code reads the active tab, view and tip sources through these members and
        /// calls the operations by name; each derived bar gives their meaning.
        /// </summary>
        internal abstract TargetView TargetView { get; }
        internal abstract QTabItem ActiveTabBase { get; }
        internal abstract CustomViewBase ActiveView { get; }
        internal abstract SubFolderTipSource BarTipSource { get; }
        internal abstract SubFolderTipSource TabTipSource { get; }
        internal abstract CustomViewBase GetViewFromTab(QTabItem tab);
        protected abstract void OpenGroups(IList<string> groupNames, bool fNewWindow = false, bool fNoActivate = false, bool fNoCloseOthers = false, int insertPos = -1, bool fForceRemoveAll = false);
        protected abstract bool IsTabSubFolderMenuVisible { get; }
        protected abstract void HideTabSubFolderMenu();
        internal abstract void ReparentTab(QTabItem tab);
        internal abstract void Filter(string str);
        internal abstract bool HandleTabClickEvent(QTabItem tab, MouseButtons mb, bool fDoubleClick = false);
        internal abstract bool HandleBarClickEvent(MouseButtons mb, bool fDoubleClick = false);
        internal abstract void ShowTabSubFolderMenu(QTabItem tab, bool fShow, int offsetX, bool fKey, bool fParent, bool fDropHilitedOpen);
        protected abstract void OnItemDragSavingSelection();
        protected abstract void OnItemDragSeparatingTab(bool fDoNotCloseWindow = false);
        protected abstract bool HandleTabDropFromOtherTabBar(IDataObject dataObject, int insertPos);
        internal abstract bool OnTabTraveling(QTabItem tab, bool fBack, int n = 1, bool fNoFocusView = false);
        internal abstract void OnTabClosing(QTabItem tab, bool fDoNotCloseWindow);
        public abstract int BrowseFolder(byte[] idlInitial);
        public abstract void GoUpOneLevel();
        internal abstract bool OnNavigateToWithPreprocess(QTabItem tab, ShellItem shellItem, IList<ItemIDList> lst = null);
        internal abstract void ModifyActiveTab(QTabItem tab, bool fNavComp = false);
        internal abstract bool InvokeCommand(CommandInfo info);
        internal abstract BuiltinButtonRefreshes MakeSyncFlagsFromMask(BuiltinButtonRefreshes mask);

        /// <summary>
        /// Empty by default; a derived bar overrides it to react to a DPI change.
        /// </summary>
        protected virtual void OnDpiChanged(int oldDpi, int newDpi) {
        }

        #endregion

        #region Controls

        /// <summary>
        /// The tab menu (for the tab right-clicked) and the bar menu.
        /// </summary>
        internal void InitializeContextMenus() {
            // Tab menu items by index: 0 new window, 1 lock (its check mark is set on opening), 2
            // duplicate, 3 close, 4 close others.
            contextMenuTab = new ContextMenuStripEx(components);
            contextMenuTab.Items.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem(MenuTextTable.Get(PopupMenuCommand.OpenNewWindow), null, (s, e) => {
                    using(var si = new ShellItem(tabContextMenued.CurrentIDL, false)) {
                        tabManager.OpenWindow(si);
                    }
                }),
                new ToolStripMenuItem("Lock", null, (s, e) => tabContextMenued.Locked = !tabContextMenued.Locked),
                new ToolStripMenuItem("Duplicate", null, (s, e) => tabManager.Clone(tabContextMenued)),
                new ToolStripMenuItem("Close", null, (s, e) => tabManager.Close(tabContextMenued)),
                new ToolStripMenuItem("Close others", null, (s, e) => CloseAllButOne(tabContextMenued))
            });
            contextMenuTab.Opening += (s, e) => {
                // A tab already set by the caller is kept; else the tab under the mouse is used,
                // else the active one. With no tab at all the menu does not open.
                tabContextMenued = tabContextMenued ?? tabControl.GetTabMouseOn() ?? ActiveTabBase;
                e.Cancel = tabContextMenued == null;
                if(!e.Cancel) {
                    ((ToolStripMenuItem)contextMenuTab.Items[1]).Checked = tabContextMenued.Locked;
                }
            };
            // The reset is posted with BeginInvoke, so it runs after the current message rather
            // than inside Closed, and the field stays set while the close is still being handled.
            contextMenuTab.Closed += (s, e) => BeginInvoke((Action)(() => tabContextMenued = null));
            // Bar menu: reopen the last closed tabs, or open the options.
            contextMenuBar = new ContextMenuStripEx(components);
            contextMenuBar.Items.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem("Reopen closed tab", null, (s, e) => ReopenLastClosedTabSet()),
                new ToolStripMenuItem(MenuTextTable.Get(PopupMenuCommand.Options), null, (s, e) => explorerManager.OpenOptionDialog())
            });
        }

        /// <summary>
        /// The back, forward and history buttons beside the tabs.
        /// </summary>
        internal void InitializeNavButtons(bool fLarge, int config, bool fTooltips) {
            // Config 0 docks the buttons on the right, any other value on the left.
            toolStrip = new ToolStripEx {
                Dock = config == 0 ? DockStyle.Right : DockStyle.Left,
                GripStyle = ToolStripGripStyle.Hidden,
                BackColor = Color.Transparent,
                ShowItemToolTipsEx = fTooltips
            };
            // Both buttons go through InvokeCommand, so the derived bar decides how to travel.
            buttonBack = new ToolStripButton("<", null, (s, e) => InvokeCommand(new CommandInfo(BarCommand.GoBack)));
            buttonForward = new ToolStripButton(">", null, (s, e) => InvokeCommand(new CommandInfo(BarCommand.GoForward)));
            toolStrip.Items.AddRange(new ToolStripItem[] { buttonBack, buttonForward, buttonNavHistoryMenu });
        }

        internal void InitializeDropTarget() {
            dropTarget = new QDropTarget(tabControl);
            // Only drags carrying the tab format are accepted, as a move. The drop goes to the
            // derived bar with the index of the tab under the cursor, or -1 over empty space, and
            // Continue is set when the bar did not handle it.
            dropTarget.DragEnter += (s, e) => e.Effect = e.Data != null && e.Data.QueryDataFormats(ClipboardFormats.Tab) ? DragDropEffects.Move : DragDropEffects.None;
            dropTarget.Drop += (s, e) => {
                QTabItem tab = tabControl.HitTest(tabControl.PointToClient(new Point(e.X, e.Y)), out _);
                e.Continue = !HandleTabDropFromOtherTabBar(e.Data, tab == null ? -1 : tabControl.Tabs.IndexOf(tab));
            };
        }

        internal void travelLogDropDownItem_DropDownOpening(object sender, EventArgs e) {
            // The menu is rebuilt on every opening, so it follows the active tab's current
            // history.
            buttonNavHistoryMenu.DropDown.Items.Clear();
            buttonNavHistoryMenu.DropDown.Items.AddRange(CreateNavBtnMenuItems(true).ToArray());
            buttonNavHistoryMenu.DropDown.Items.AddRange(CreateBranchMenu(true, components).ToArray());
        }

        /// <summary>
        /// The active tab's history, forward places first; each item's tag is its distance (back
        /// positive, forward negative, 0 the current place, shown checked with fCurrent).
        /// </summary>
        internal List<QMenuItem> CreateNavBtnMenuItems(bool fCurrent) {
            // Example: back = [C, B, A] with C current and forward = [D, E] with D nearest gives
            // E(-2), D(-1), C(0, checked), B(1), A(2). With fCurrent false, C is left out. Without
            // an active tab the list is empty.
            var items = new List<QMenuItem>();
            QTabItem tab = ActiveTabBase;
            if(tab == null) {
                return items;
            }
            LogData[] back = tab.NavigationLog.GetLogBack(), forward = tab.NavigationLog.GetLogForward();
            // Forward entries are walked from the farthest to the nearest, so the farthest forward
            // place is on top.
            for(int i = forward.Length - 1; i >= 0; i--) {
                items.Add(CreateLogItem(forward[i], -(i + 1)));
            }
            // back[0] is the current place; starting at 1 leaves it out when fCurrent is false.
            for(int i = fCurrent ? 0 : 1; i < back.Length; i++) {
                QMenuItem item = CreateLogItem(back[i], i);
                item.Checked = i == 0;
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// The places left by navigating elsewhere, in a sub-menu; choosing one goes there.
        /// </summary>
        internal List<ToolStripItem> CreateBranchMenu(bool fSeparator, IContainer container) {
            var items = new List<ToolStripItem>();
            QTabItem tab = ActiveTabBase;
            // No active tab counts as no branches; the list then stays empty and no separator is
            // added.
            LogData[] branches = tab == null ? new LogData[0] : tab.NavigationLog.Branches;
            if(branches.Length == 0) {
                return items;
            }
            if(fSeparator) {
                items.Add(new ToolStripSeparator());
            }
            var branchItem = new QMenuItem("Branches", MenuGenre.None);
            for(int i = 0; i < branches.Length; i++) {
                // Branch items carry distance 0 plus arguments holding the branch's index, which
                // the click handler uses instead of the distance.
                QMenuItem item = CreateLogItem(branches[i], 0);
                item.MenuItemArguments = new MenuItemArguments(branches[i].Path, string.Empty, string.Empty, 0, MenuGenre.None) { Index = i };
                branchItem.DropDownItems.Add(item);
            }
            // Clicks on a branch reach travelLogDropDown_ItemClicked through this sub-menu.
            branchItem.DropDownItemClicked += travelLogDropDown_ItemClicked;
            items.Add(branchItem);
            return items;
        }

        private static QMenuItem CreateLogItem(LogData log, int distance) {
            using(var si = new ShellItem(log.IDL, false)) {
                // An unavailable place shows its stored path instead of a display name.
                return new QMenuItem(si.Available ? si.DisplayName : log.Path, MenuGenre.None) {
                    Tag = distance,
                    ToolTipText = log.Path,
                    IDL = log.IDL,
                    ImageKey = Graphic.GetImageKey(log.Path, log.IDL, null, null, Graphic.ImageList, false)
                };
            }
        }

        /// <summary>
        /// A history entry goes that many places back or forward; a branch is gone to.
        /// </summary>
        internal void travelLogDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            QTabItem tab = ActiveTabBase;
            if(tab == null) {
                return;
            }
            // Items with arguments are branches; other items travel by their distance, back when
            // it is positive. Example: Tag 2 goes back two places and Tag -1 forward one; 0, the
            // current place, does nothing.
            if(e.ClickedItem is QMenuItem qmi && qmi.MenuItemArguments != null) {
                InvokeCommand(new CommandInfo(BarCommand.Branch, qmi.MenuItemArguments));
            }
            else if(e.ClickedItem.Tag is int n && n != 0) {
                OnTabTraveling(tab, n > 0, Math.Abs(n));
            }
        }

        /// <summary>
        /// The tooltip of the back or forward button: the place it goes to.
        /// </summary>
        internal string MakeTravelBtnTooltipText(bool fBack) {
            QTabItem tab = ActiveTabBase;
            if(tab == null) {
                return string.Empty;
            }
            LogData[] logs = fBack ? tab.NavigationLog.GetLogBack() : tab.NavigationLog.GetLogForward();
            // back[0] is the current place, so Back names logs[1], while Forward names the nearest
            // forward entry, logs[0]. When there is no such entry only the word is shown.
            return MakeTravelBtnTooltipText(fBack, fBack ? (logs.Length > 1 ? logs[1] : null) : (logs.Length > 0 ? logs[0] : null));
        }

        /// <summary>
        /// Keeps this bar's band above the default view after the rebar moved it.
        /// </summary>
        internal void StayAboveDefaultView() {
            if(IsHandleCreated) {
                // A zero insert-after handle puts the band at the top of the Z order; its size,
                // position and activation are left unchanged.
                PInvoke.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP.NOMOVE | SWP.NOSIZE | SWP.NOACTIVATE);
            }
        }

        internal static string MakeTravelBtnTooltipText(bool fBack, LogData logData) {
            string text = fBack ? "Back" : "Forward";
            // Gives the word alone, or the word followed by " - " and the place's path.
            return logData == null ? text : text + " - " + logData.Path;
        }

        internal void OnTabLayoutChanged(TabLayoutChanges changes) {
            // Only changes in tab count or active position refresh the close and travel buttons;
            // the derived bar filters the mask, and the source names this bar's view.
            if(changes.HasFlag(TabLayoutChanges.Count) || changes.HasFlag(TabLayoutChanges.ActivePosition)) {
                explorerManager?.SyncTabBarAndCommandBars(MakeSyncFlagsFromMask(BuiltinButtonRefreshes.TabCloseButtons | BuiltinButtonRefreshes.TravelButtons),
                    TargetView == TargetView.Third ? BuiltinButtonRefreshSource.Third : BuiltinButtonRefreshSource.Second);
            }
        }

        internal void tabControl_MouseEnter(object sender, EventArgs e) {
            if(Config.Bool(Scts.ShowTooltip)) {
                // The tooltip is made on the first entry, and only when tooltips are on; once
                // made, it stays.
                toolTipInfo = toolTipInfo ?? new ToolTip(components);
            }
        }

        internal void tabControl_MouseLeave(object sender, EventArgs e) {
            toolTipInfo?.Hide(tabControl);
        }

        internal void tabControl_PointedTabChanged(object sender, QEventArgs e) {
            if(toolTipInfo != null) {
                // Shows the tab text and its tooltip text on two lines; null when no tab is
                // pointed at, which clears the tooltip.
                toolTipInfo.SetToolTip(tabControl, e.Tab == null ? null : (e.Tab.Text + "\r\n" + e.Tab.ToolTipText));
            }
        }

        internal void tabControl_PlusButtonClicked(object sender, MouseEventArgs e) {
            // With an active tab the plus button duplicates it; with none, a tab opens at the
            // default location.
            QTabItem tab = ActiveTabBase;
            if(tab != null) {
                tabManager.Clone(tab);
            }
            else {
                using(var si = tabManager.CreateDefaultLocation()) {
                    tabManager.OpenNewTab(si);
                }
            }
        }

        internal void tabControl_PlusButtonTooltipRequired(object sender, QEventArgs e) {
            toolTipInfo?.SetToolTip(tabControl, MenuTextTable.Get(PopupMenuCommand.OpenNewTab));
        }

        internal void explorerManager_SubFolderMenuEvents(object sender, ExplorerManagerEventArgs e) {
            // Only the closing of this bar's own tab menu is passed to the tab control.
            if(e.Source == TabTipSource && e.SubFolderTipEventKind == SubFolderTipEventKind.MenuClosed) {
                tabControl.NotifySubFolderMenu(false);
            }
        }

        /// <summary>
        /// A tooltip under the tab for duration ms, such as after files were copied into it.
        /// </summary>
        internal void ShowTabInformation(QTabItem tab, string title, string text, int duration, Icon icon) {
            // The tooltip is made here whatever the tooltip setting is.
            toolTipInfo = toolTipInfo ?? new ToolTip(components);
            toolTipInfo.ToolTipTitle = title ?? string.Empty;
            // Shown at the tab's lower-left corner for duration milliseconds.
            toolTipInfo.Show(text ?? string.Empty, tabControl, tab.Bounds.X, tab.Bounds.Bottom, duration);
        }

        #endregion

        #region Tab operations

        internal bool InvokeCommand(BarCommand command) {
            return InvokeCommand(new CommandInfo(command));
        }

        /// <summary>
        /// Returns true when it took the command and false so the caller handles the rest; retval
        /// is always false here. Commands that need a tab do nothing without one but still count as
        /// handled.
        /// </summary>
        internal bool InvokeCommandBase(CommandInfo info, out bool retval) {
            retval = false;
            // info.Tab takes precedence over the active tab.
            QTabItem tab = info.Tab ?? ActiveTabBase;
            switch(info.Command) {
                case BarCommand.UndoClose:
                    ReopenLastClosedTabSet();
                    return true;
                case BarCommand.ToggleLockTab:
                    if(tab != null) {
                        tab.Locked = !tab.Locked;
                    }
                    return true;
                case BarCommand.CloneTab:
                case BarCommand.DuplicateTab:
                    if(tab != null) {
                        tabManager.Clone(tab);
                    }
                    return true;
                case BarCommand.DuplicateTabNext:
                    if(tab != null) {
                        // The copy is inserted right after the source tab.
                        tabManager.Clone(tab, null, true, tabControl.Tabs.IndexOf(tab) + 1);
                    }
                    return true;
                case BarCommand.ReorderTabs:
                    tabManager.Reorder(info.Int, info.Bool);
                    return true;
                case BarCommand.GoUpOneLevel:
                    GoUpOneLevel();
                    return true;
                case BarCommand.BrowseFolder:
                    // The browse result is handed back through ReturnInt32.
                    info.ReturnInt32 = BrowseFolder(info.IDL);
                    return true;
                case BarCommand.OpenSearchFolder:
                    // The search folder opens in a new tab with New, else in the active tab.
                    using(var si = new ShellItem("::{9343812E-1C37-4A49-A12E-4B2D810D956B}")) {
                        if(si.Available) {
                            InvokeCommand(new CommandInfo(info.Options.HasFlag(BarCommandOptions.New) ? BarCommand.NewTab : BarCommand.OpenInPlace, si.IDL, BarCommandOptions.IgnoreModKeys));
                        }
                    }
                    return true;
                case BarCommand.NewTabs:
                    if(info.IDLs != null) {
                        // Each byte array becomes an IDL; because -1 is passed, the position
                        // follows the new-tab location setting.
                        tabManager.OpenMultipleTabs(info.IDLs.Select(idl => ShellMethods.CreateIDL(idl)).ToList(), info.Options.HasFlag(BarCommandOptions.NoActivate),
                            info.Options.HasFlag(BarCommandOptions.New), info.Options.HasFlag(BarCommandOptions.Window), MakeMultipleTabsInsertionPoint(-1));
                    }
                    return true;
                case BarCommand.GroupOpen:
                case BarCommand.GroupNewTab:
                    // A group opened in new tabs keeps the tabs open beside it.
                    OpenGroups(new[] { info.Str }, false, false, info.Command == BarCommand.GroupNewTab);
                    return true;
                case BarCommand.CreateNewGroup:
                    // A group of the tab's folder, or of every tab's folder, named after the tab.
                    if(tab != null) {
                        // BarCommandArg.All in Int takes every tab's folder; whatever Create
                        // returns goes back in ReturnString.
                        var tabs = info.Int == (int)BarCommandArg.All ? tabControl.Tabs.ToList() : new List<QTabItem> { tab };
                        info.ReturnString = NewGroupOrLibraryForm.Create(tab.Text, tabs.Select(t => t.CurrentIDL).ToList());
                    }
                    return true;
                case BarCommand.CopyFromFolder:
                case BarCommand.MoveFromFolder:
                case BarCommand.LinkFromFolder:
                    // Files picked in an open dialog go into the tab's folder.
                    if(tab != null) {
                        using(var si = new ShellItem(tab.CurrentIDL, false)) {
                            // The verb follows the command: copy, move, or otherwise link.
                            ShellFileOperation.CopyFrom(si, hwndExplorer, info.Command == BarCommand.CopyFromFolder ? FileOperationVerb.Copy
                                : info.Command == BarCommand.MoveFromFolder ? FileOperationVerb.Move : FileOperationVerb.Link);
                        }
                    }
                    return true;
                case BarCommand.NotifyDoubleClick:
                    // The command bar beside the tabs was double-clicked where it has no button.
                    HandleBarClickEvent(MouseButtons.Left, true);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the tab's place where a tab can be selected: the main view's bar, or a window.
        /// </summary>
        internal void DelegateOpen(QTabItem tab, bool fCloseIfOpenedElsewhere) {
            // Opens a window on the tab's place when that place is available.
            using(var si = new ShellItem(tab.CurrentIDL, false)) {
                if(si.Available) {
                    tabManager.OpenWindow(si);
                }
            }
        }

        internal void ActivateLast() {
            // Selects the tab the manager last activated, if there is one.
            QTabItem tab = tabManager.LastActivatedTab;
            if(tab != null) {
                tabControl.SelectTab(tab);
            }
        }

        internal void ToggleTabLock() {
            QTabItem tab = ActiveTabBase;
            if(tab != null) {
                tab.Locked = !tab.Locked;
            }
        }

        internal void CloseAllButCurrentTab() {
            CloseAllButOne(ActiveTabBase);
        }

        private void CloseAllButOne(QTabItem tabKept) {
            // The kept tab is skipped. The list is copied first because closing changes Tabs, and
            // layout is suspended so the strip is laid out once at the end.
            tabControl.SuspendTabLayout(true);
            try {
                foreach(QTabItem tab in tabControl.Tabs.Where(t => t != tabKept).ToList()) {
                    tabManager.Close(tab, false, true);
                }
            }
            finally {
                tabControl.ResumeTabLayout();
            }
        }

        /// <summary>
        /// Closes the tabs left (or right) of the tab at index (-1: the active tab).
        /// </summary>
        internal void CloseLeftRight(bool fLeft, int index) {
            // Example: with five tabs and index 2, left closes tabs 0 and 1 and right closes 3 and
            // 4; an invalid index closes nothing.
            if(index == -1) {
                index = tabControl.SelectedIndex;
            }
            if(!tabControl.IsValidIndex(index)) {
                return;
            }
            var tabs = fLeft ? tabControl.Tabs.Take(index).ToList() : tabControl.Tabs.Skip(index + 1).ToList();
            tabControl.SuspendTabLayout(true);
            try {
                tabs.ForEach(tab => tabManager.Close(tab, false, true));
            }
            finally {
                tabControl.ResumeTabLayout();
            }
        }

        internal void ReopenLastClosedTabSet() {
            // Shift held on its own is passed as the flag; the reopened tab is found by the
            // returned ID and selected.
            int id = tabManager.ReopenLastClosedTabSet(Control.ModifierKeys == Keys.Shift);
            QTabItem tab = tabControl.GetTabFromID(id);
            if(tab != null) {
                tabControl.SelectTab(tab);
            }
        }

        /// <summary>
        /// Goes to the history branch at index (the places left by navigating elsewhere).
        /// </summary>
        internal void NavigateBranches(QTabItem tab, int index) {
            // Indexes outside the branch list, and places that are unavailable, are ignored.
            var branches = tab.NavigationLog.Branches;
            if(index > -1 && index < branches.Length) {
                using(var si = new ShellItem(branches[index].IDL, false)) {
                    if(si.Available) {
                        tab.NavigateTo(si);
                    }
                }
            }
        }

        /// <summary>
        /// Where tabs opened together go: the given position, or by the new-tab location setting.
        /// </summary>
        internal int MakeMultipleTabsInsertionPoint(int insertPos) {
            // An explicit position, or any position on an empty bar, is returned unchanged.
            // Otherwise the setting decides: 1 the start, 2 right after the active tab, 3 the
            // active tab's index (0 with none selected), anything else -1. Example: active index 3
            // with setting 2 gives 4.
            if(insertPos != -1 || tabControl.TabCount == 0) {
                return insertPos;
            }
            switch(Config.Get(Scts.NewTabLocation)) {
                case 1:
                    return 0;
                case 2:
                    return tabControl.SelectedIndex + 1;
                case 3:
                    return Math.Max(tabControl.SelectedIndex, 0);
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The wheel over the strip selects the next or previous tab.
        /// </summary>
        internal bool OnTabWheel(bool fNext) {
            // There is no wrap: at either end the index is invalid and false is returned.
            int index = tabControl.SelectedIndex + (fNext ? 1 : -1);
            if(tabControl.IsValidIndex(index)) {
                tabControl.SelectTab(tabControl.Tabs[index]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies (or cuts) the tab's folder to the clipboard.
        /// </summary>
        internal void ClipboardTab(QTabItem tab, bool fCut) {
            using(var si = new ShellItem(tab.CurrentIDL, false)) {
                if(si.Available) {
                    si.SetToClipboard(fCut, hwndExplorer);
                }
            }
        }

        internal void PasteToTab(QTabItem tab) {
            using(var si = new ShellItem(tab.CurrentIDL, false)) {
                // Pastes only into an available folder, and only when the clipboard holds a file
                // drop list.
                if(si.Available && si.IsFolder && ShellMethods.ClipboardContainsFileDropList()) {
                    si.PasteInto(OperationLogger.LogSite.Unknown);
                }
            }
        }

        /// <summary>
        /// Deletes the tab's folder (fNuke: without the recycle bin) and closes the tab.
        /// </summary>
        internal void DeleteTab(QTabItem tab, bool fNuke) {
            using(var si = new ShellItem(tab.CurrentIDL, false)) {
                // The tab closes only when the delete reported success.
                if(si.Available && si.CanDelete && ShellFileOperation.Delete(si.ShellItemArray, hwndExplorer, fNuke ? FileOperationOptions.Nuke : FileOperationOptions.Normal)) {
                    tabManager.Close(tab, true);
                }
            }
        }

        /// <summary>
        /// Opens a view item the way a user event asks: a new tab, a background tab, in place or
        /// in a new window; with a selection, each selected folder.
        /// </summary>
        internal void OnViewItemUserEvent(ShellItem shellItem, IList<ItemIDList> selection, UserEventOption option) {
            // A non-empty selection is opened item by item; otherwise a clone of shellItem is
            // used, so disposing every item in finally leaves the caller's item alive.
            var items = selection != null && selection.Count > 0 ? selection.Select(idl => new ShellItem((byte[])idl, false)).ToList() : new List<ShellItem> { shellItem.Clone() };
            try {
                // Items that are unavailable or are not folders are skipped.
                foreach(ShellItem si in items.Where(s => s.Available && s.IsFolder)) {
                    switch(option) {
                        case UserEventOption.InPlace:
                            // InPlace navigates the active tab, or opens a new tab when there is
                            // none.
                            QTabItem active = ActiveTabBase;
                            if(active != null) {
                                active.NavigateTo(si);
                            }
                            else {
                                tabManager.OpenNewTab(si);
                            }
                            break;
                        case UserEventOption.NewWindow:
                            tabManager.OpenWindow(si);
                            break;
                        default:
                            // Any other option opens a new tab, in the background for Background.
                            tabManager.OpenNewTab(si, option == UserEventOption.Background);
                            break;
                    }
                }
            }
            finally {
                items.ForEach(s => s.Dispose());
            }
        }

        #endregion

        #region Tab drag

        /// <summary>
        /// Drags a tab; dropped on another bar it moves there (this bar then closes it), dropped
        /// elsewhere its folder is dropped.
        /// </summary>
        internal void OnItemDrag(ItemDragEventArgs e) {
            // Only tab items start a drag.
            tabDragSource = e.Item as QTabItem;
            if(tabDragSource == null) {
                return;
            }
            // The derived bar saves the selection before the drag begins.
            OnItemDragSavingSelection();
            var data = new DataObject();
            // The tab travels serialized under the tab format so another bar can rebuild it; a
            // file drop list with its path lets other targets take the folder.
            data.SetData(DataFormats.GetFormat(ClipboardFormats.Tab).Name, new MemoryStream(tabDragSource.Serialize()));
            using(var si = new ShellItem(tabDragSource.CurrentIDL, false)) {
                if(si.HasPath) {
                    data.SetFileDropList(new System.Collections.Specialized.StringCollection { si.Path });
                }
            }
            // DoDragDrop returns only once the drag has ended.
            DragDropEffects effect = tabControl.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            // A move that leaves the tab still in this strip is handed to the derived bar to
            // separate the tab.
            if(effect == DragDropEffects.Move && tabControl.Tabs.Contains(tabDragSource)) {
                OnItemDragSeparatingTab();
            }
            tabDragSource = null;
        }

        internal void OnDragSourceGiveFeedback(GiveFeedbackEventArgs e) {
            // The standard drag cursors are shown.
            e.UseDefaultCursors = true;
        }

        internal void OnDragSourceQueryContinueDrag(QueryContinueDragEventArgs e) {
            // Escape cancels the drag; otherwise the action is left as it was given.
            if(e.EscapePressed) {
                e.Action = DragAction.Cancel;
            }
        }

        #endregion

        #region Plugins

        internal ITab[] pi_GetTabs() {
            // Each call wraps the current tabs anew.
            return tabControl.Tabs.Select(t => (ITab)TabWrapper.CreateTabWrapper(t, this)).ToArray();
        }

        internal ITab pi_SelectedTab {
            get {
                QTabItem tab = ActiveTabBase;
                return tab == null ? null : TabWrapper.CreateTabWrapper(tab, this);
            }
            set {
                // Only a wrapper holding a tab changes the selection; any other value is ignored.
                if(value is TabWrapper wrapper && wrapper.Tab != null) {
                    tabControl.SelectTab(wrapper.Tab);
                }
            }
        }

        internal bool pi_CreateTab(Address address, int index, bool fLocked, bool fSelect) {
            // False when the address is unavailable; otherwise the tab opens at index, takes the
            // lock state, and is selected when asked.
            using(var si = new ShellItem(address.ITEMIDLIST, false)) {
                if(!si.Available) {
                    return false;
                }
                QTabItem tab = tabManager.Open(si, index);
                tab.Locked = fLocked;
                if(fSelect) {
                    tabControl.SelectTab(tab);
                }
                return true;
            }
        }

        /// <summary>
        /// A tab as plugins see it.
        /// </summary>
        internal sealed class TabWrapper : ITab {
            /// <summary>
            /// Null for a virtual wrapper, which makes Clone do nothing, Close return false and
            /// View report Default.
            /// </summary>
            private readonly TabBarBase tabBar;
            /// <summary>
            /// Set only for virtual wrappers.
            /// </summary>
            private readonly ExplorerManager explorerManager;

            private TabWrapper(QTabItem tab, TabBarBase tabBar, ExplorerManager explorerManager) {
                Tab = tab;
                this.tabBar = tabBar;
                this.explorerManager = explorerManager;
            }

            public static TabWrapper CreateTabWrapper(QTabItem tab, TabBarBase tabBar) => new TabWrapper(tab, tabBar, null);

            /// <summary>
            /// The wrapper of the bar's tab with this ID, or null when it has none.
            /// </summary>
            public static TabWrapper CreateTabWrapper(int id, TabBarBase tabBar) {
                QTabItem tab = tabBar.tabControl.GetTabFromID(id);
                return tab == null ? null : new TabWrapper(tab, tabBar, null);
            }

            /// <summary>
            /// A tab of no bar, for the main view when no tab bar shows.
            /// </summary>
            public static TabWrapper CreateVirtaulTabWrapper(QTabItem tab, ExplorerManager explorerManager) => new TabWrapper(tab, null, explorerManager);

            public QTabItem Tab { get; private set; }
            public int ID => Tab.ID;
            public TargetView View => tabBar == null ? TargetView.Default : tabBar.TargetView;

            /// <summary>
            /// Address, IDL and path read the tab's current place on every call.
            /// </summary>
            public Address Address => new Address(Tab.CurrentIDL, Tab.CurrentPath);
            public byte[] IDL => Tab.CurrentIDL;
            public string Path => Tab.CurrentPath;

            public bool Browse(Address address) {
                using(var si = new ShellItem(address.ITEMIDLIST, false)) {
                    // False when the address is unavailable or the navigation fails.
                    return si.Available && Tab.NavigateTo(si);
                }
            }

            /// <summary>
            /// Travels one step back or forward.
            /// </summary>
            public bool Browse(bool fBack) => Tab.Travel(fBack, 1, false);

            public void Clone(int index, bool fSelect) {
                tabBar?.tabManager.Clone(Tab, null, fSelect, index);
            }

            public bool Close() => tabBar != null && tabBar.tabManager.Close(Tab);

            public Address[] GetBraches() => Tab.NavigationLog.Branches.Select(l => new Address(l.IDL, l.Path)).ToArray();

            public Address[] GetHistory(bool fBack) => (fBack ? Tab.NavigationLog.GetLogBack() : Tab.NavigationLog.GetLogForward()).Select(l => new Address(l.IDL, l.Path)).ToArray();
        }

        #endregion
    }
}
