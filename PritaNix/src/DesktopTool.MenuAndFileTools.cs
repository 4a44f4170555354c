/*
 * Builds and shows the desktop tool's popup menu from five sections (groups, recently closed tabs,
 * application launcher, recent files, desktop contents), and carries out file tools and copy, move
 * or link actions on the current selection. ShowMenu first calls each section's Build method to
 * learn whether it has content. It then adds the sections in the order held in lstItemOrder, and
 * GetInsertionIndex places each one after the section before it in that order. ExpandState decides
 * whether a section appears inline or as a submenu; it is indexed 0 to 4 by the same section
 * numbers GenreToInt32 returns, and the title and submenu click handlers flip it. The selection
 * helpers query the active shell view through shellBrowser and release that COM view on each call,
 * and the copy code filters ID lists by shell attributes before a tab-choice dialog picks the
 * targets.
 */
using Microsoft.Win32;
using QTPlugin;
using PritaNix.Interop;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Linq;

using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

using LogKind = System.Int32;

namespace PritaNix {
    partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow {

        #region Menu
        /// <summary>
        /// Builds the full menu. The menu and every section drop-down are suspended first so the
        /// inserts below cause no relayout until all sections are in place, and all are resumed
        /// together at the end.
        /// </summary>
        private void ShowMenu(Point popUpPoint) {
            contextMenu.SuspendLayout();

            ddmrGroups.SuspendLayout();
            ddmrHistory.SuspendLayout();
            ddmrUserapps.SuspendLayout();
            ddmrRecentFile.SuspendLayout();
            ddmrDesktop.SuspendLayout();

            contextMenu.Alpha = MenuOpacity;
            // Flat items left by the single-section overload are cleared once here. When the
            // previous menu was a full one, this method clears nothing.
            if( fPrevMenuWasSingle ) {
                contextMenu.ItemsClear();
                fPrevMenuWasSingle = false;
            }

            // Every Build call runs, for sections 0 to 4 in that fixed order and with false as its
            // argument. Each result says whether that section is shown and sits at the same index
            // that lstItemOrder and ExpandState use.
            bool[] lstWillDisplay = new bool[]{BuildGroupItems(false), BuildRecentTabItems(false), BuildAppLauncherItems(false), BuildRecentFileItems(false), BuildDesktopItems(false)};

            // lstItemOrder sets the order in which sections are added. A section whose Build call
            // returned false is skipped, and GetInsertionIndex still places later sections
            // correctly because it walks further back past missing ones.
            foreach(int itemIndex in lstItemOrder) {
                if( lstWillDisplay[itemIndex] ) {
                    switch(itemIndex) {
                        case 0:
                            AddMenuItems_Group(); break;
                        case 1:
                            AddMenuItems_RecentTab(); break;
                        case 2:
                            AddMenuItems_AppLauncher(); break;
                        case 3:
                            AddMenuItems_RecentFile(); break;
                        case 4:
                            AddMenuITems_DesktopContents(); break;
                    }
                }
            }

            ddmrUserapps.ResumeLayout();
            ddmrHistory.ResumeLayout();
            ddmrGroups.ResumeLayout();
            ddmrRecentFile.ResumeLayout();
            ddmrDesktop.ResumeLayout();

            contextMenu.ResumeLayout();
            // Show is only called when some section added items; SetForegroundWindow then targets
            // the menu's own window handle.
            if( contextMenu.Items.Count > 0 ) {
                contextMenu.SendToBack();
                contextMenu.Show(popUpPoint);
                PInvoke.SetForegroundWindow(contextMenu.Handle);
            }
        }
        /// <summary>
        /// Shows one section alone as a flat list, with no title label and no submenu. The flags
        /// are tested in the order Group, RecentTabs, AppLauncher, RecentFiles, DesktopContents,
        /// and only the first one set is used, so a value holding several flags shows only the
        /// earliest. A value with none of them leaves the menu empty, and nothing is shown.
        /// </summary>
        private void ShowMenu(Point popUpPoint, PopUpMenuType popUpMenuType) {
            contextMenu.SuspendLayout();
            contextMenu.Items.Clear();
            if( popUpMenuType.HasFlag(PopUpMenuType.Group) ) {
                BuildGroupItems(true);
                contextMenu.Items.AddRange(lstGroupItems.ToArray());
            } else if( popUpMenuType.HasFlag(PopUpMenuType.RecentTabs) ) {
                BuildRecentTabItems(true);
                contextMenu.Items.AddRange(lstUndoClosedItems.ToArray());
            } else if( popUpMenuType.HasFlag(PopUpMenuType.AppLauncher) ) {
                BuildAppLauncherItems(true);
                contextMenu.Items.AddRange(lstUserAppItems.ToArray());
            } else if( popUpMenuType.HasFlag(PopUpMenuType.RecentFiles) ) {
                BuildRecentFileItems(true);
                contextMenu.Items.AddRange(lstRecentFileItems.ToArray());
            } else if( popUpMenuType.HasFlag(PopUpMenuType.DesktopContents) ) {
                // Only the desktop-contents branch raises this flag, and it does so before its
                // items are built.
                fNowOpeningSingle_DesktopContens = true;
                BuildDesktopItems(true);
                contextMenu.Items.AddRange(lstDesktopItems.ToArray());
            }
            // All five entries, one per section number, are reset to true after a single-section
            // build.
            lstRefreshRequired = new List<bool>{true, true, true, true, true};
            contextMenu.ResumeLayout();
            if( contextMenu.Items.Count > 0 ) {
                contextMenu.SendToBack();
                contextMenu.Show(popUpPoint);
                PInvoke.SetForegroundWindow(contextMenu.Handle);
                // Recorded only when the menu was actually shown, so the next full ShowMenu clears
                // these flat items before adding its sections.
                fPrevMenuWasSingle = true;
            }
        }

        /// <summary>
        /// Adds section 0 at the slot GetInsertionIndex picks. When expanded, the title label goes
        /// at that slot and each item follows it by pre-incrementing index. When collapsed, the
        /// items go into the group drop-down and only the submenu item is inserted into the menu.
        /// </summary>
        private void AddMenuItems_Group() {
            if( ExpandState[0] ) {
                int index = GetInsertionIndex(0);
                contextMenu.InsertItem(index, tmiLabel_Group, MENUKEY_LABEL_GROUP);
                foreach(ToolStripItem tsi in lstGroupItems) {
                    contextMenu.InsertItem(++index, tsi, MENUKEY_ITEM_GROUP);
                }
            } else {
                ddmrGroups.AddItemsRange(lstGroupItems.ToArray(), MENUKEY_ITEM_GROUP);
                contextMenu.InsertItem(GetInsertionIndex(0), tmiGroup, MENUKEY_SUBMENUS);
            }
        }
        /// <summary>
        /// Same layout as the group section, for section 1 and the recently closed tab items.
        /// </summary>
        private void AddMenuItems_RecentTab() {
            if( ExpandState[1] ) {
                int index = GetInsertionIndex(1);
                contextMenu.InsertItem(index, tmiLabel_History, MENUKEY_LABEL_HISTORY);
                foreach(ToolStripItem tsi in lstUndoClosedItems) {
                    contextMenu.InsertItem(++index, tsi, MENUKEY_ITEM_HISTORY);
                }
            } else {
                ddmrHistory.AddItemsRange(lstUndoClosedItems.ToArray(), MENUKEY_ITEM_HISTORY);
                contextMenu.InsertItem(GetInsertionIndex(1), tmiHistory, MENUKEY_SUBMENUS);
            }
        }
        /// <summary>
        /// Same layout as the group section, for section 2 and the application launcher items.
        /// </summary>
        private void AddMenuItems_AppLauncher() {
            if( ExpandState[2] ) {
                int index = GetInsertionIndex(2);
                contextMenu.InsertItem(index, tmiLabel_UserApp, MENUKEY_LABEL_USERAPP);
                foreach(ToolStripItem tsi in lstUserAppItems) {
                    contextMenu.InsertItem(++index, tsi, MENUKEY_ITEM_USERAPP);
                }
            } else {
                ddmrUserapps.AddItemsRange(lstUserAppItems.ToArray(), MENUKEY_ITEM_USERAPP);
                contextMenu.InsertItem(GetInsertionIndex(2), tmiUserApp, MENUKEY_SUBMENUS);
            }
        }
        /// <summary>
        /// Same layout as the group section, for section 3 and the recent file items.
        /// </summary>
        private void AddMenuItems_RecentFile() {
            if( ExpandState[3] ) {
                int index = GetInsertionIndex(3);
                contextMenu.InsertItem(index, tmiLabel_RecentFile, MENUKEY_LABEL_RECENT);
                foreach(ToolStripItem tsi in lstRecentFileItems) {
                    contextMenu.InsertItem(++index, tsi, MENUKEY_ITEM_RECENT);
                }
            } else {
                ddmrRecentFile.AddItemsRange(lstRecentFileItems.ToArray(), MENUKEY_ITEM_RECENT);
                contextMenu.InsertItem(GetInsertionIndex(3), tmiRecentFile, MENUKEY_SUBMENUS);
            }
        }
        /// <summary>
        /// Unlike the other sections, the collapsed desktop section inserts only its submenu item
        /// and fills no drop-down. Its items are placed inline when OnSubMenuTitleClickedToOpen
        /// opens the section.
        /// </summary>
        private void AddMenuITems_DesktopContents() {
            if( ExpandState[4] ) {
                int index = GetInsertionIndex(4);
                contextMenu.InsertItem(index, tmiLabel_Desktop, MENUKEY_LABEL_DESKTOP);
                foreach(ToolStripItem tsi in lstDesktopItems) {
                    contextMenu.InsertItem(++index, tsi, MENUKEY_ITEM_DESKTOP);
                }
            } else {
                contextMenu.InsertItem(GetInsertionIndex(4), tmiDesktop, MENUKEY_SUBMENUS);
            }
        }
        /// <summary>
        /// Returns the menu index where section ITEMINDEX should start. It finds the section listed
        /// just before it in lstItemOrder, locates the first TitleMenuItem whose genre maps to that
        /// section, and returns the index of the next TitleMenuItem after it, or the item count if
        /// none follows. Example: order [2,0,1] and a menu holding an Application-genre
        /// TitleMenuItem at 0 plus three plain items. For section 0 the previous section is 2,
        /// found at 0, and no title follows, so the result is 4.
        /// </summary>
        private int GetInsertionIndex(int ITEMINDEX) {
            int ii = -1;
            for(int i = 0; i < lstItemOrder.Count; i++) {
                if( lstItemOrder[i] == ITEMINDEX ) {
                    if( i == 0 ) { break; }
                    ii = lstItemOrder[i - 1];
                    break;
                }
            }
            // ii stays -1 when ITEMINDEX is first in the order or not listed at all, and that
            // section goes to the top.
            if( ii == -1 ) { return 0; }

            for(int i = 0; i < contextMenu.Items.Count; i++) {
                if( contextMenu.Items[i] is TitleMenuItem tmi && GenreToInt32(tmi.Genre) == ii ) {
                    for(int j = i+1; j < contextMenu.Items.Count; j++) {
                        if( contextMenu.Items[j] is TitleMenuItem ) {
                            return j;
                        }
                    }
                    return contextMenu.Items.Count;
                }
            }
            // The previous section has no TitleMenuItem in the menu, for instance because it was
            // skipped, so the search steps one further back in the order. It ends at 0 once the
            // first listed section is reached.
            return GetInsertionIndex(ii);
        }
        /// <summary>
        /// Maps a menu genre to its section number, the index shared by ExpandState, lstItemOrder
        /// and the Build results. The three group genres share section 0, and any genre not listed
        /// also maps to 0.
        /// </summary>
        private static int GenreToInt32(MenuGenre genre) {
            switch(genre) {
                case MenuGenre.RecentlyClosedTab: return 1;
                case MenuGenre.Group:
                case MenuGenre.GroupSubItem:
                case MenuGenre.GroupManagement: return 0;
                case MenuGenre.Application: return 2;
                case MenuGenre.RecentFile: return 3;
                case MenuGenre.DesktopContents: return 4;
            }
            return 0;
        }

        #endregion

        #region Events
        /// <summary>
        /// Collapses an inline section into a submenu. It flips the section's ExpandState entry,
        /// removes the title label and every item of the section from the menu, and puts the
        /// submenu item where the label stood. fCancelClosing is set to true on each call.
        /// </summary>
        private void OnLabelTitleClickedToClose(MenuGenre genre) {
            int ITEMINDEX = GenreToInt32(genre);

            ExpandState[ITEMINDEX] = !ExpandState[ITEMINDEX];
            fCancelClosing = true;

            ToolStripMenuItem titleTmi = null;
            List<ToolStripItem> lstTarget = null;
            ToolStripMenuItem submenuTmi = null;
            string itemKey = null;

            if( ITEMINDEX == 0 ) {
                titleTmi = tmiLabel_Group;
                lstTarget = lstGroupItems;
                submenuTmi = tmiGroup;
                itemKey = MENUKEY_ITEM_GROUP;
            } else if( ITEMINDEX == 1 ) {
                titleTmi = tmiLabel_History;
                lstTarget = lstUndoClosedItems;
                submenuTmi = tmiHistory;
                itemKey = MENUKEY_ITEM_HISTORY;
            } else if( ITEMINDEX == 2 ) {
                titleTmi = tmiLabel_UserApp;
                lstTarget = lstUserAppItems;
                submenuTmi = tmiUserApp;
                itemKey = MENUKEY_ITEM_USERAPP;
            } else if( ITEMINDEX == 3 ) {
                titleTmi = tmiLabel_RecentFile;
                lstTarget = lstRecentFileItems;
                submenuTmi = tmiRecentFile;
                itemKey = MENUKEY_ITEM_RECENT;
            } else if( ITEMINDEX == 4 ) {
                titleTmi = tmiLabel_Desktop;
                lstTarget = lstDesktopItems;
                submenuTmi = tmiDesktop;
                itemKey = MENUKEY_ITEM_DESKTOP;
            }

            // The label's index is read before removal so the submenu item lands at the same
            // place. The section's items all sit after the label, so removing them does not move
            // that index.
            int index = contextMenu.Items.IndexOf(titleTmi);

            contextMenu.SuspendLayout();
            int width = contextMenu.Width;
            contextMenu.Items.Remove(titleTmi);

            foreach(ToolStripItem tsi in lstTarget) {
                contextMenu.Items.Remove(tsi);
            }
            contextMenu.InsertItem(index, submenuTmi, MENUKEY_SUBMENUS);
            // The desktop drop-down is not refilled here, matching AddMenuITems_DesktopContents,
            // which never fills it either.
            if( ITEMINDEX != 4 ) {
                ((DropDownMenuEx)submenuTmi.DropDown).AddItemsRange(lstTarget.ToArray(), itemKey);
            }
            contextMenu.ResumeLayout();
        }
        /// <summary>
        /// Reverse of OnLabelTitleClickedToClose. It flips ExpandState, hides the section's
        /// drop-down, swaps the submenu item for the title label at the same index, and inserts the
        /// section's items inline beneath it.
        /// </summary>
        private void OnSubMenuTitleClickedToOpen(MenuGenre genre) {
            int ITEMINDEX = GenreToInt32(genre);

            ExpandState[ITEMINDEX] = !ExpandState[ITEMINDEX];
            fCancelClosing = true;

            ToolStripMenuItem submenuTmi = null;
            ToolStripMenuItem titleTmi = null;
            List<ToolStripItem> lstTarget = null;
            string itemKey = null;
            if( ITEMINDEX == 0 ) {
                submenuTmi = tmiGroup;
                titleTmi = tmiLabel_Group;
                lstTarget = lstGroupItems;
                itemKey = MENUKEY_ITEM_GROUP;
            } else if( ITEMINDEX == 1 ) {
                submenuTmi = tmiHistory;
                titleTmi = tmiLabel_History;
                lstTarget = lstUndoClosedItems;
                itemKey = MENUKEY_ITEM_HISTORY;
            } else if( ITEMINDEX == 2 ) {
                submenuTmi = tmiUserApp;
                titleTmi = tmiLabel_UserApp;
                lstTarget = lstUserAppItems;
                itemKey = MENUKEY_ITEM_USERAPP;
            } else if( ITEMINDEX == 3 ) {
                submenuTmi = tmiRecentFile;
                titleTmi = tmiLabel_RecentFile;
                lstTarget = lstRecentFileItems;
                itemKey = MENUKEY_ITEM_RECENT;
            } else if( ITEMINDEX == 4 ) {
                submenuTmi = tmiDesktop;
                titleTmi = tmiLabel_Desktop;
                // The desktop items are filled lazily from the shared SubDirTip when the list is
                // empty; later opens reuse the list as it stands.
                if( lstDesktopItems.Count == 0 ) {
                    lstDesktopItems.AddRange(CreateSubDirTip().CreateDesktopItems());
                }
                lstTarget = lstDesktopItems;
                itemKey = MENUKEY_ITEM_DESKTOP;
            }

            // The drop-down is hidden before its owning item leaves the menu.
            submenuTmi.DropDown.Hide();

            contextMenu.SuspendLayout();
            int width = contextMenu.Width;
            int index = contextMenu.Items.IndexOf(submenuTmi);
            contextMenu.Items.Remove(submenuTmi);
            // The label key is MENUKEY_LABELS plus the section number, not the fixed
            // MENUKEY_LABEL_* keys that the AddMenuItems methods use.
            contextMenu.InsertItem(index, titleTmi, MENUKEY_LABELS + ITEMINDEX.ToString());

            foreach(ToolStripItem tsi in lstTarget) {
                // Pre-increment puts the first item at index + 1, directly under the label, and
                // each later item under the one before.
                contextMenu.InsertItem(++index, tsi, itemKey);
            }
            contextMenu.ResumeLayout();
            // For the desktop section only, fCancelClosing is cleared again and fPrepairThumbnail
            // is raised once its items are inline.
            if( ITEMINDEX == 4 ) {
                fCancelClosing = false;
                fPrepairThumbnail = true;
            }
        }
        /// <summary>
        /// Writes all five ExpandState entries to their settings in section order 0 to 4, then
        /// saves the configuration once for the whole set.
        /// </summary>
        private void ExpandStateChanged() {
            Config.Set(Scts.Desktop_GroupExpanded, ExpandState[0]);
            Config.Set(Scts.Desktop_RecentTabExpanded, ExpandState[1]);
            Config.Set(Scts.Desktop_ApplicationExpanded, ExpandState[2]);
            Config.Set(Scts.Desktop_RecentFileExpanded, ExpandState[3]);
            Config.Set(Scts.Desktop_DesktopExpanded, ExpandState[4]);
            Config.Save();
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Creates the SubDirTip on first use, attaching the click and right-click handlers only
        /// then, and returns the same instance on every later call.
        /// </summary>
        private SubDirTip CreateSubDirTip() {
            if( subDirTipTaskBar == null ) {
                subDirTipTaskBar = new SubDirTip(hwndThis, new RegexProvider());
                subDirTipTaskBar.MenuItemClicked += subDirTip_MenuItemClicked;
                subDirTipTaskBar.MenuItemRightClicked += subDirTip_MenuItemRightClicked;
            }
            return subDirTipTaskBar;
        }

        /// <summary>
        /// True only for the two SubDirTip genres; every other genre, including the title genres,
        /// gives false.
        /// </summary>
        private static bool MenuGenreIsDesktopContentsExTitles(MenuGenre genre) {
            return (genre == MenuGenre.SubDirTip || genre == MenuGenre.SubDirTip_QTG);
        }
        /// <summary>
        /// Returns the last write time of the desktop's file-system folder path.
        /// </summary>
        private static DateTime GetCurrentModTime() {
            return Directory.GetLastWriteTime(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        #endregion

        #region Keyboard Filter
        /// <summary>
        /// Created on first read with components_Taskbar as its container, then reused.
        /// </summary>
        private IncrementalSelector IncrementalSelector {
            get {
                if( incrementalSelector == null ) {
                    incrementalSelector = new IncrementalSelector(components_Taskbar, new RegexProvider());
                }
                return incrementalSelector;
            }
        }
        #endregion

        #region OpenItem
        /// <summary>
        /// With the Async flag, the same call is queued to StaTaskScheduler.One with that flag
        /// removed, and this call returns at once. Otherwise ExplorerOpener.Delegate is tried
        /// first. ExplorerOpener.Perform runs instead when Control alone is held (unless
        /// IgnoreModKeys is set), when Desktop_NoCaptureDesktop is on, or when Delegate returns
        /// false; the short-circuit means Delegate is not called in the first two cases.
        /// </summary>
        private static void OpenGroups(IList<string> groupNames, TargetView targetView = TargetView.None, BarCommandOptions opt = BarCommandOptions.None) {
            if( opt.HasFlag(BarCommandOptions.Async) ) {
                // Clearing Async before re-entry keeps the queued call from queueing itself again.
                Task.Factory.StartNew(() => OpenGroups(groupNames, targetView, opt & ~BarCommandOptions.Async), CancellationToken.None, TaskCreationOptions.None, System.Threading.Tasks.Schedulers.StaTaskScheduler.One);
                return;
            }
            // The mouse position is captured only when opening on the current monitor is enabled;
            // otherwise Point.Empty is passed.
            var location = Config.Bool(Scts.Desktop_OpenFolderInCurrentMonitor) ? MousePosition : Point.Empty;
            if( ( ( !opt.HasFlag(BarCommandOptions.IgnoreModKeys) && ModifierKeys == Keys.Control )
                    || Config.Bool(Scts.Desktop_NoCaptureDesktop)
                ) || !ExplorerOpener.Delegate(groupNames, location, targetView) ) {
                ExplorerOpener.Perform(groupNames, targetView);
            }
        }
        /// <summary>
        /// Same Async and fallback pattern as OpenGroups, with two differences. A single selected
        /// link is resolved first, and a dead one stops the call after an error dialog. The Window
        /// option, not the NoCaptureDesktop setting, forces ExplorerOpener.Perform.
        /// </summary>
        private static void OpenFolders(IList<ItemIDList> idls, TargetView targetView = TargetView.None, BarCommandOptions opt = BarCommandOptions.None) {
            if( opt.HasFlag(BarCommandOptions.Async) ) {
                Task.Factory.StartNew(() => OpenFolders(idls, targetView, opt & ~BarCommandOptions.Async), CancellationToken.None, TaskCreationOptions.None, System.Threading.Tasks.Schedulers.StaTaskScheduler.One);
                return;
            }

            // 複数選択の場合を除外
            if( idls.Count == 1 ) {
                // Only an unavailable link target returns early. A live link or a non-link goes on
                // to open with the original ID lists, not the resolved target, and both shell
                // items are disposed by their using blocks.
                using(var si = new ShellItem(idls[0], true)) {
                    if( si.IsLink ) {
                        using(var psi = si.ResolveLink(IntPtr.Zero, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
                            if( !psi.Available ) {
                                ErrorDialog.Show(ErrorKind.DeadLink, IntPtr.Zero, $"'{si.DisplayName}'", "EvbeTec", si.TargetPath);
                                return;
                            }
                        }
                    }
                }
            }

            // Control alone (unless IgnoreModKeys) or the Window option skips Delegate entirely; a
            // false result from Delegate also falls back to Perform.
            if( ( ( !opt.HasFlag(BarCommandOptions.IgnoreModKeys) && ModifierKeys == Keys.Control )
                        || opt.HasFlag(BarCommandOptions.Window)
                    ) || !ExplorerOpener.Delegate(idls, Config.Bool(Scts.Desktop_OpenFolderInCurrentMonitor) ? MousePosition : Point.Empty, targetView, opt) ) {
                ExplorerOpener.Perform(idls, targetView);
            }
        }
        #endregion

        #region File Tools

        /// <summary>
        /// Runs one file tool chosen by index. 0 and 1 copy the selected items' paths or names, 2
        /// and 3 copy the desktop path or display name, 4 and 6 hash the selected files, and 5 uses
        /// the subfolder tip on a single selection. Any exception is caught and dropped. An index
        /// outside 0 to 6 fetches the selection and returns without further action.
        /// </summary>
        private void DoFileTools(int index) {
            try {
                if( index == 2 || index == 3 ) {
                    string displayname = string.Empty;
                    // デスクトップパス
                    if( index == 2 ) { displayname = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
                    // デスクトップ名
                    else {
                        using(var psiDesktop = new ShellItem(new byte[2], true)) {
                            if( psiDesktop.Available ) {
                                displayname = psiDesktop.DisplayName;
                            }
                        }
                    }
                    // An empty result, such as an unavailable desktop item for index 3, leaves the
                    // clipboard unchanged.
                    if( displayname.Length > 0 ) { ShellMethods.SetStringClipboard(displayname, true); }
                    return;
                }

                int count;
                // count is filled by GetSelectedItemPIDL and is passed on only to ShowSubDirTip.
                var lstPidlSelected = GetSelectedItemPIDL(out count);
                // ハッシュ計算
                if( index == 4 || index == 6 ) {
                    List<string> lstPath = new List<string>();
                    foreach(var pidl in lstPidlSelected) {
                        using(var psi = new ShellItem(pidl, true)) {
                            // A link is added only when its resolved target exists as a file. A
                            // plain item is added only when it is a file-system file, so folders
                            // and other items stay out of the hash list.
                            if( psi.IsLink ) {
                                using(var psiLink = psi.ResolveLink(IntPtr.Zero, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
                                    if( psiLink.Available && psiLink.HasPath && File.Exists(psiLink.Path) ) { lstPath.Add(psiLink.Path); }
                                }
                            } else if( psi.IsFileSystemFile ) { lstPath.Add(psi.Path); }
                        }
                    }
                    // Index 4 opens the hash form for the paths, and index 6 hands them to QHash
                    // with the list view's window handle.
                    if( index == 4 ) { FileHashComputer.ShowForm(lstPath); } else { QHash.GetForPath(lstPath, hwndListView); }
                    return;
                }
                if( index == 5 ) {
                    // The subfolder tip acts only on exactly one selected item. It is shown and
                    // its key-driven click performed, or it is hidden when ShowSubDirTip returns
                    // false. The ID lists are freed in every case.
                    if( lstPidlSelected.Count == 1 ) {
                        if( ShowSubDirTip(lstPidlSelected[0], count, false, true) ) {
                            subDirTip.PerformClickByKey();
                        } else {
                            HideSubDirTip();
                        }
                    }
                    foreach(var pidl in lstPidlSelected) { PInvoke.CoTaskMemFree(pidl); }
                    return;
                }

                // パスorファイル名
                if( index == 0 || index == 1 ) {
                    // fullpath is true only for index 0, and its negation is passed to
                    // GetDisplayName.
                    bool fullpath = index == 0;
                    string path = string.Empty;
                    foreach(var pidl in lstPidlSelected) {
                        var name = ShellMethods.GetDisplayName(pidl, !fullpath);
                        // Names are joined with CRLF and no leading separator, so names a and b
                        // give a, CRLF, b. Empty names are skipped, but their ID lists are still
                        // freed.
                        if( name.Length > 0 ) { path += ( ( path.Length == 0 ) ? string.Empty : "\r\n" ) + name; }
                        PInvoke.CoTaskMemFree(pidl);
                    }

                    if( path.Length > 0 ) { ShellMethods.SetStringClipboard(path, true); }
                }
            } catch(Exception) {
            }
        }

        #endregion

        #region Comunication

        /// <summary>
        /// Asks shellBrowser for the active view and returns its selection. With no browser or a
        /// failed query, an empty list comes back. The view is released in finally after its result
        /// has been read.
        /// </summary>
        private IList<ShellItem> GetSelection() {
            IShellView psv = null;
            try {
                if( shellBrowser != null && MCR.SUCCEEDED(shellBrowser.QueryActiveShellView(out psv)) ) {
                    return psv.GetSelection();
                }
            } finally {
                if( psv != null ) { Marshal.ReleaseComObject(psv); }
            }
            return new List<ShellItem>();
        }
        /// <summary>
        /// Same pattern, returning ID lists (absolute by default); the focused item the view
        /// reports is discarded.
        /// </summary>
        private IList<ItemIDList> GetSelectionItemIDList(bool fAbsolute = true) {
            IShellView psv = null;
            try {
                if( shellBrowser != null && MCR.SUCCEEDED(shellBrowser.QueryActiveShellView(out psv)) ) {
                    ItemIDList focused;
                    return psv.GetSelectionIDL(out focused, fAbsolute);
                }
            } finally {
                if( psv != null ) { Marshal.ReleaseComObject(psv); }
            }
            return new List<ItemIDList>();
        }
        /// <summary>
        /// Same pattern, but returns null when no view is available; the caller releases the
        /// returned array, as DeleteSelection does.
        /// </summary>
        private IShellItemArray GetSelectionArray() {
            IShellView psv = null;
            try {
                if( shellBrowser != null && MCR.SUCCEEDED(shellBrowser.QueryActiveShellView(out psv)) ) {
                    return psv.GetSelectionArray();
                }
            } finally {
                if( psv != null ) { Marshal.ReleaseComObject(psv); }
            }
            return null;
        }
        /// <summary>
        /// Notifies the plugin server, and also the rename dialog but only while it is visible.
        /// Exceptions from each are swallowed separately, so a failure in the first does not stop
        /// the second.
        /// </summary>
        private void OnSelectionChanged() {
            if( pluginServer != null ) {
                try {
                    pluginServer.OnSelectionChanged();
                } catch { }
            }
            if( fileRenameDialog != null ) {
                try {
                    if( fileRenameDialog.Visible ) {
                        fileRenameDialog.NotifySelectionChange(TargetView.Invalid);
                    }
                } catch { }
            }
        }

        /// <summary>
        /// Deletes the current selection through the shell; fNuke picks the NoUI option instead of
        /// Default. The delete sound plays only when a selection existed and Delete returned true;
        /// any other outcome beeps. The array is released in finally either way.
        /// </summary>
        private void DeleteSelection(bool fNuke) {
            var selArray = GetSelectionArray();
            try {
                if( selArray != null
                        && ShellFileOperation.Delete(selArray, hwndListView, fNuke ? FileOperationOptions.NoUI : FileOperationOptions.Default, OperationLogger.LogSite.Unknown) ) {
                    FileOperationSound.Play(OperationSound.Delete);
                } else {
                    SystemSounds.Beep.Play2();
                }
            } finally {
                if( selArray != null ) {
                    Marshal.ReleaseComObject(selArray);
                }
            }
        }
        /// <summary>
        /// Passes the selected ID lists to the static overload, which frees them, and mirrors the
        /// dialog's open and closed state into fNowModalDialog.
        /// </summary>
        private void CopyMoveToTab(DragDropEffects effect) {
            int count;
            CopyMoveToTab(GetSelectedItemPIDL(out count), effect, fModal => fNowModalDialog = fModal);
        }

        /// <summary>
        /// The items (absolute ID lists, freed here) are copied, moved or linked to the tabs
        /// chosen in the tab dialog; setModal is told when the dialog opens and closes.
        /// </summary>
        internal static void CopyMoveToTab(List<IntPtr> pidlArray, DragDropEffects effect, Action<bool> setModal) {
            // pidlDesk is the parent ID list given to the data object and the dialog; it is freed
            // in the outer finally.
            var pidlDesk = ShellMethods.CreateIDL(new byte[2]);
            var lstCopyFromPidl = new List<IntPtr>();
            IShellFolder psfDesk = null;
            try {
                if( PInvoke.SHGetDesktopFolder(out psfDesk) == HRESULT.S_OK ) {
                    foreach(var pidl in pidlArray) {
                        // effect is cast to SFGAO and used both as the requested attributes and as
                        // the mask. An item is kept only when the shell reports at least one of
                        // those bits set for it.
                        var flags = (SFGAO)effect;
                        if( psfDesk.GetAttributesOf(1, new[] { pidl }, ref flags) == HRESULT.S_OK ) {
                            // move可能か
                            if( ((int)flags & (int)effect ) != 0) {
                                lstCopyFromPidl.Add(pidl);
                            }
                        }
                    }
                }
                // When no item passes, or the desktop folder could not be obtained, the method
                // only beeps.
                if( lstCopyFromPidl.Count > 0 ) {
                    var lstHidden = new List<byte[]>();
                    IDataObject pdo = null;
                    try {
                        pdo = ShellMethods.CreateDataObjectFrom(pidlDesk, lstCopyFromPidl.ToArray());
                        if( pdo != null ) {
                            // A tab is collected into lstHidden only when its folder is none of
                            // the three listed locations, is available, and can accept the data
                            // with this effect. Every other tab is left out of that list.
                            foreach(var tab in InstanceManager.AllTabs) {
                                using(var psiTab = new ShellItem(tab.CurrentIDL, false)) {
                                    var path = psiTab.Path;
                                    if( path != "::{645FF040-5081-101B-9F08-00AA002F954E}"
                                            && path != "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"
                                            && path != "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}"
                                            && psiTab.Available && ShellMethods.CanDropTo(pdo, psiTab, effect) ) {
                                        lstHidden.Add(tab.CurrentIDL);
                                    }
                                }
                            }
                            using(var chooseTabDialog = new ChooseTabDialog()) {
                                chooseTabDialog.SourceDataObject = pdo;
                                // setModal(true) comes just before the dialog and setModal(false)
                                // runs in finally, so the flag drops even if the dialog or an
                                // operation throws.
                                setModal(true);
                                try {
                                    if( DialogResult.OK == chooseTabDialog.ShowDialog(null, pidlDesk, lstCopyFromPidl, null, lstHidden, effect) ) {
                                        // 実行
                                        var lstCopyTo = ShellMethods.EliminateDuplicateIDLs(chooseTabDialog.SelectedIDLs);
                                        if( lstCopyTo != null && lstCopyTo.Count > 0 ) {
                                            var psia_Source = pdo.ToShellItemArray();
                                            try {
                                                // For a move, every target except the last gets a
                                                // copy and only the last gets the move, so the
                                                // sources still exist for the earlier copies.
                                                // Example: targets A, B, C copy to A and B, then
                                                // move to C. Only those copies add the creation-time
                                                // callback, while all steps of the move check hashes
                                                // afterwards.
                                                if( effect == DragDropEffects.Move ) {
                                                    // move
                                                    for(int i = 0; i < lstCopyTo.Count - 1; i++) {
                                                        using(var psi = new ShellItem(lstCopyTo[i], true)) {
                                                            ShellFileOperation.Copy(psia_Source, psi, new ShellFileOperationArgs(true, ShellFileOperation.ExplicitCopyCreationTimeCallback + ShellFileOperation.CheckHashOnPostOperationCallback));
                                                        }
                                                    }
                                                    using(var psi = new ShellItem(lstCopyTo[lstCopyTo.Count - 1], true)) {
                                                        ShellFileOperation.Copy(psia_Source, psi, new ShellFileOperationArgs(false, ShellFileOperation.CheckHashOnPostOperationCallback));
                                                    }
                                                } else if( effect == DragDropEffects.Copy ) {
                                                    // copy
                                                    foreach(var pidl in lstCopyTo) {
                                                        using(var psi = new ShellItem(pidl, true)) {
                                                            ShellFileOperation.Copy(psia_Source, psi, new ShellFileOperationArgs(true, ShellFileOperation.DefaultPostOperationsCallback));
                                                        }
                                                    }
                                                } else if( effect == DragDropEffects.Link ) {
                                                    // Links are made from the data object itself, not
                                                    // from the shell item array.
                                                    foreach(var pidl in lstCopyTo) {
                                                        using(var psi = new ShellItem(pidl, true)) {
                                                            ShellFileOperation.Link(pdo, psi);
                                                        }
                                                    }
                                                }
                                            } finally {
                                                if( psia_Source != null ) { Marshal.ReleaseComObject(psia_Source); }
                                            }
                                        }
                                    }
                                } finally {
                                    setModal(false);
                                }
                            }
                        }
                    } finally {
                        if( pdo != null ) { Marshal.ReleaseComObject(pdo); }
                    }
                } else { SystemSounds.Beep.Play2(); }
            } finally {
                // Every PIDL of pidlArray is freed here, including those also held in
                // lstCopyFromPidl, which share the same pointers.
                if( pidlDesk != IntPtr.Zero ) { Marshal.FreeCoTaskMem(pidlDesk); }
                if( psfDesk != null ) { Marshal.ReleaseComObject(psfDesk); }
                foreach(var pidl in pidlArray) {
                    if( pidl != IntPtr.Zero ) { PInvoke.CoTaskMemFree(pidl); }
                }
            }
        }

        /// <summary>
        /// Lets the user pick items in a file dialog and copies, moves or links them to the desktop
        /// item. The title joins resource entries 0, 1 or 2 with entry 4, 5 or 6 formatted with the
        /// desktop's display name, picked by effect; any other effect keeps the default title.
        /// fNowModalDialog stays true while the dialog and the operation run and is cleared in
        /// finally. Exceptions are swallowed.
        /// </summary>
        private void CopyFromFolder(DragDropEffects effect) {
            using(FileOpenDialogEx fileOpenDialog = new FileOpenDialogEx(true)) {
                using(ShellItem psiDesktop = ShellItem.Desktop) {
                    var s = StringResources.Dialogs.CopyMove;
                    switch(effect) {
                        case DragDropEffects.Copy: fileOpenDialog.Title = s[0] + string.Format(s[4], psiDesktop.DisplayName); break;
                        case DragDropEffects.Move: fileOpenDialog.Title = s[1] + string.Format(s[5], psiDesktop.DisplayName); break;
                        case DragDropEffects.Link: fileOpenDialog.Title = s[2] + string.Format(s[6], psiDesktop.DisplayName); break;
                    }
                    fNowModalDialog = true;
                    try {
                        if( fileOpenDialog.ShowDialog(hwndListView) == DialogResult.OK ) {
                            var psia = fileOpenDialog.ShellItemArray;
                            if( psia != null ) {
                                try {
                                    // A link needs a data object, converted from the array and
                                    // released after use. Copy and move take the array directly,
                                    // with the first argument true only for Copy.
                                    if( effect == DragDropEffects.Link ) {
                                        var pdo = psia.ToDataObject();
                                        if( pdo != null ) {
                                            try {
                                                ShellFileOperation.Link(pdo, psiDesktop);
                                            } finally {
                                                Marshal.ReleaseComObject(pdo);
                                            }
                                        }
                                    } else {
                                        ShellFileOperation.Copy(psia, psiDesktop, new ShellFileOperationArgs(effect == DragDropEffects.Copy, ShellFileOperation.DefaultPostOperationsCallback));
                                    }
                                } finally {
                                    // The array from the dialog is released after the operation,
                                    // whatever its outcome.
                                    Marshal.ReleaseComObject(psia);
                                }
                            }
                        }
                    } catch(Exception) {
                    } finally {
                        fNowModalDialog = false;
                    }
                }
            }
        }

        #endregion
    }
}
