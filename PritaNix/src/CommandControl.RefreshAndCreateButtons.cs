/*
 * Keeps the command bar's tool strip in step with shell changes and with the other bar instances.
 * NotifyShellChange maps a shell change event to the buttons whose file or folder it touches, then
 * refreshes their drop-downs, images or stored state. RefreshBarState and RefreshBarStaticState
 * set the enabled and checked state of built-in buttons from flag, mask and value arguments.
 * CreateButtons rebuilds the whole strip from the configured button list under a read lock and
 * hands built-in commands to CreateBuiltinButton, which also stores some items in fields that the
 * refresh methods use later. Icon size and item changes are saved and synced to other instances
 * through QCommandBar, and an open options window is told about added or edited buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using QTPlugin;
using PritaNix.Interop;
using SHDocVw;

using Timer = System.Windows.Forms.Timer;

namespace PritaNix {
    sealed partial class CommandControl : DpiAwareControl {

        /// <summary>
        /// Only the top-level items of toolStrip are searched, not items inside drop-downs, and
        /// events not listed in the switch do nothing. fPrimaryInProcess decides whether a change
        /// is written back with QCommandBar.SaveSettings, which only the rename and item-update
        /// cases do.
        /// </summary>
        public void NotifyShellChange(ShellNotifyInfo sni, bool fPrimaryInProcess) {
            // Each matched item is collected with its button info, so a single refresh call covers
            // every match.
            List<Tuple<ToolStripItem, CommandButtonInfo>> lstAffectedItems = new List<Tuple<ToolStripItem, CommandButtonInfo>>();
            // Set only by the UPDATEITEM case, where it decides whether settings are saved after
            // the scan.
            bool fAnyChange = false;

            SHCNE shellEvent = (SHCNE)sni.lEvent;
            Action<ToolStripItem> search = null;

            switch(shellEvent) {
                case SHCNE.CREATE:
                case SHCNE.DELETE:
                case SHCNE.MKDIR:
                case SHCNE.RMDIR:
                case SHCNE.MEDIAINSERTED:
                case SHCNE.MEDIAREMOVED:
                case SHCNE.DRIVEREMOVED:
                case SHCNE.DRIVEADD:
                {
                    // The first PIDL's path is compared with each button's stored path using the
                    // invariant culture and ignoring case, so a button for C:\Data matches an
                    // event for c:\data.
                    string path = ShellMethods.GetPath(sni.pidl1);
                    search = tsi => {
                        ICommandButton cb = tsi as ICommandButton;
                        // Items that are not command buttons, or that lack button info or a
                        // command item, are skipped here and in every case below.
                        if(cb != null && cb.ButtonInfo != null && cb.CommandItem != null) {
                            if(string.Equals(path, ((IMenuCommandItemBasic)cb.CommandItem).Path, StringComparison.InvariantCultureIgnoreCase)) {
                                lstAffectedItems.Add(new Tuple<ToolStripItem, CommandButtonInfo>(tsi, cb.ButtonInfo));
                            }
                        }
                    };
                    foreach(ToolStripItem tsi in toolStrip.Items) {
                        search(tsi);
                    }
                    // RefreshItemsOnNotifyShellChange is called only when at least one button
                    // matched.
                    if(lstAffectedItems.Count > 0) {
                        RefreshItemsOnNotifyShellChange(lstAffectedItems, sni);
                    }
                    break;
                }
                case SHCNE.RENAMEITEM:
                case SHCNE.RENAMEFOLDER: {
                    IShellFolder shellFolder = null;
                    try {
                        // For rename events the shell puts the old name in pidl1, so buttons are
                        // matched against the old location they hold. Nothing is searched when pidl1 is zero
                        // or the desktop folder cannot be obtained.
                        if(sni.pidl1 != IntPtr.Zero && PInvoke.SHGetDesktopFolder(out shellFolder) == HRESULT.S_OK) {
                            search = tsi => {
                                ICommandButton cb = tsi as ICommandButton;
                                if(cb != null && cb.ButtonInfo != null && cb.CommandItem != null) {
                                    // A ComparePidls result of zero counts as a match.
                                    if(ShellMethods.ComparePidls(sni.pidl1, ((IMenuCommandItemBasic)cb.CommandItem).Pidl) == 0) {
                                        lstAffectedItems.Add(new Tuple<ToolStripItem, CommandButtonInfo>(tsi, cb.ButtonInfo));
                                    }
                                }
                            };
                            foreach(ToolStripItem tsi in toolStrip.Items) {
                                search(tsi);
                            }
                        }
                    }
                    finally {
                        // Runs in finally so the desktop folder's COM reference is released even
                        // if matching throws.
                        if(shellFolder != null) {
                            Marshal.ReleaseComObject(shellFolder);
                        }
                    }
                    if(lstAffectedItems.Count > 0) {
                        RefreshItemsOnNotifyShellChange(lstAffectedItems, sni);
                        // Only the primary instance in this process saves the item list after a
                        // rename.
                        if(fPrimaryInProcess) {
                            QCommandBar.SaveSettings(CommandBarSyncGenres.Items, BarType);
                        }
                    }
                    break;
                }
                case SHCNE.UPDATEDIR:
                    search = tsi => {
                        ICommandButton cb = tsi as ICommandButton;
                        if(cb != null && cb.ButtonInfo != null && cb.CommandItem != null) {
                            // With no second PIDL, the first one is compared directly with the
                            // button's PIDL; otherwise the second PIDL is compared, passing false
                            // and IntPtr.Size as extra arguments.
                            if(sni.pidl2 == IntPtr.Zero) {
                                if(ShellMethods.ComparePidls(sni.pidl1, ((IMenuCommandItemBasic)cb.CommandItem).Pidl) == 0) {
                                    lstAffectedItems.Add(new Tuple<ToolStripItem, CommandButtonInfo>(tsi, cb.ButtonInfo));
                                }
                            }
                            else if(Marshal.SizeOf(sni.pidl2) >= 8) {
                                if(ShellMethods.ComparePidls(sni.pidl2, ((IMenuCommandItemBasic)cb.CommandItem).Pidl, false, IntPtr.Size) == 0) {
                                    lstAffectedItems.Add(new Tuple<ToolStripItem, CommandButtonInfo>(tsi, cb.ButtonInfo));
                                }
                            }
                        }
                    };
                    foreach(ToolStripItem tsi in toolStrip.Items) {
                        search(tsi);
                    }
                    if(lstAffectedItems.Count > 0) {
                        RefreshItemsOnNotifyShellChange(lstAffectedItems, sni);
                    }
                    break;
                // Rebuilds the drop-down children and the image of each button whose path matches
                // the updated item, and saves settings when any image info changed.
                case SHCNE.UPDATEITEM: {
                    IShellFolder shellFolder = null;
                    // The returned HRESULT is not checked; if no folder is returned shellFolder
                    // stays null, and the finally block releases it only when it was set.
                    PInvoke.SHGetDesktopFolder(out shellFolder);
                    try {
                        search = tsi => {
                            ICommandButton cb = tsi as ICommandButton;
                            if(cb != null && cb.ButtonInfo != null && cb.CommandItem != null) {
                                IntPtr pidlToUpdate;
                                // The first PIDL is preferred; the second is used only when the
                                // first is zero.
                                if(sni.pidl1 != IntPtr.Zero) {
                                    pidlToUpdate = sni.pidl1;
                                }
                                else {
                                    pidlToUpdate = sni.pidl2;
                                }
                                // ComparePidlToPath decides the match using the desktop folder
                                // obtained above.
                                if(ShellMethods.ComparePidlToPath(shellFolder, pidlToUpdate, ((IMenuCommandItemBasic)cb.CommandItem).Path)) {
                                    // Children are rebuilt into the parent of the matched command
                                    // item, not into the button itself.
                                    IMenuCommandParentScriptItem parent = cb.CommandItem.Parent as IMenuCommandParentScriptItem;
                                    // Children are rebuilt only when the parent already holds
                                    // drop-down items; a parent with none is left as it is.
                                    if(parent != null && parent.GetDropDownItems().Count > 0) {
                                        List<ToolStripItem> ltsi = new List<ToolStripItem>();
                                        InsertChildItems(cb.CommandItem, ltsi, BarType);
                                        // In hold mode, when the parent had more items than the
                                        // fresh listing, a separator and an entry that runs the
                                        // command itself are appended. Example: a parent with 5
                                        // items whose folder now lists 3 entries ends up with 3 +
                                        // 2 = 5 items.
                                        if(cb.CommandItem.ExecuteHoldMode && parent.GetDropDownItems().Count > ltsi.Count) {
                                            ltsi.Add(new ToolStripSeparator());
                                            ltsi.Add(new ToolStripMenuItem(Localization.Strings.ExecFolderItems, null, (o, e) => cb.CommandItem.Execute()));
                                        }
                                        // One image list slot per new item at the bar's icon size;
                                        // item i takes image i, so the list is created from
                                        // ltsi.Count after the extra entries have been added.
                                        CImageListEx cImageListEx = CImageListHost.Create(ltsi.Count, IconSize, IconSize);
                                        for(int i = 0; i < ltsi.Count; ++i) {
                                            ltsi[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                                            _SetItemSize(ltsi[i]);
                                            ltsi[i].Image = cImageListEx.Images[i];
                                        }
                                        parent.SetDropDownItems(ltsi.ToArray());
                                        // Cleared once the children have been rebuilt from disk.
                                        cb.CommandItem.NeedsUpdate = false;
                                    }
                                    Image image;
                                    // A default item with display text gets an image built from
                                    // both its path and its text; any other item gets one from its
                                    // path alone.
                                    if(cb.ButtonInfo.IsDefaultItem && !string.IsNullOrEmpty(cb.CommandItem.DisplayText)) {
                                        image = commandBarImageCache.Create(cb.CommandItem.Path, cb.CommandItem.DisplayText, IconSize, ImageTrash, false);
                                    }
                                    else {
                                        image = commandBarImageCache.Create(cb.CommandItem.Path, IconSize, ImageTrash, false);
                                    }
                                    // Icon info is applied only when an image was made and the
                                    // cached image has both an X and a Y icon.
                                    if(image != null && cb.ButtonInfo.CachedImage.XIcon != null && cb.ButtonInfo.CachedImage.YIcon != null) {
                                        // The result of SetImageInfo is or-ed into fAnyChange; the
                                        // item is recorded and its NeedsUpdate cleared when the
                                        // combined value is true.
                                        if((fAnyChange |= commandBarImageCache.SetImageInfo(image, cb.ButtonInfo.CachedImage.XIcon, cb.ButtonInfo.CachedImage.YIcon)) == true) {
                                            cb.CommandItem.NeedsUpdate = false;
                                            lstAffectedItems.Add(new Tuple<ToolStripItem, CommandButtonInfo>(tsi, cb.ButtonInfo));
                                        }
                                    }
                                }
                            }
                        };
                        foreach(ToolStripItem tsi in toolStrip.Items) {
                            search(tsi);
                        }
                        // Settings are saved once after the whole scan, and only by the primary
                        // instance.
                        if(fAnyChange) {
                            if(fPrimaryInProcess) {
                                QCommandBar.SaveSettings(CommandBarSyncGenres.Items, BarType);
                            }
                        }
                    }
                    finally {
                        if(shellFolder != null) {
                            Marshal.ReleaseComObject(shellFolder);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Adds a menu item for each entry of the item's folder; clicking one opens it. Lists the
        /// same on every bar type.
        /// </summary>
        private static void InsertChildItems(IMenuCommandItemBasic item, List<ToolStripItem> items, CommandBarType barType) {
            // A path that is not an existing directory adds nothing, so the caller's list stays as
            // it was.
            if(Directory.Exists(item.Path)) {
                foreach(string path in Directory.GetFileSystemEntries(item.Path)) {
                    // Each entry's full path is captured by its click handler and passed to
                    // Process.Start; the menu shows only the file name.
                    items.Add(new ToolStripMenuItem(Path.GetFileName(path), null, (o, e) => System.Diagnostics.Process.Start(path)));
                }
            }
        }

        /// <summary>
        /// Gives an image-only item the bar's icon size plus its padding.
        /// </summary>
        private void _SetItemSize(ToolStripItem tsi) {
            // AutoSize is turned off first so the explicit size set next is kept. Example: icon
            // size 16 with a padding of 2 on each side gives a 20 by 20 item.
            tsi.AutoSize = false;
            tsi.Size = new Size(IconSize + tsi.Padding.Horizontal, IconSize + tsi.Padding.Vertical);
        }

        // Called indirectly from QTabBarClass.TravelLog_Travel.
        public void RefreshBarState(BuiltinButtonRefreshes flag, BuiltinButtonRefreshes mask, BuiltinButtonRefreshSource source) {
            // mask decides which kinds of button are touched; flag gives the new value for each
            // kind that is touched.
            bool fUpdateView = mask.HasFlag(BuiltinButtonRefreshes.ActiveView);
            bool fUpdateBack = mask.HasFlag(BuiltinButtonRefreshes.TravelBack);
            bool fUpdataFwrd = mask.HasFlag(BuiltinButtonRefreshes.TravelForward);
            bool fEnableBack = flag.HasFlag(BuiltinButtonRefreshes.TravelBack);
            bool fEnableFwrd = flag.HasFlag(BuiltinButtonRefreshes.TravelForward);
            // The drop-down half of the back and forward split buttons is enabled whenever either
            // direction can travel.
            bool fEnableMenu = fEnableBack || fEnableFwrd;
            bool fUpdateCloseLeft = mask.HasFlag(BuiltinButtonRefreshes.CloseLeft);
            bool fUpdateCloseRight = mask.HasFlag(BuiltinButtonRefreshes.CloseRight);
            bool fUpdateCloseAllButCurrent = mask.HasFlag(BuiltinButtonRefreshes.CloseAllButActive);
            bool fUpdateCloseCurrent = mask.HasFlag(BuiltinButtonRefreshes.CloseActive);
            bool fUpdateTopmost = mask.HasFlag(BuiltinButtonRefreshes.Topmost);
            bool fUpdateGoUp = mask.HasFlag(BuiltinButtonRefreshes.DisableGoUpOneLevel);
            bool fUpdateCloseWindow = mask.HasFlag(BuiltinButtonRefreshes.CloseWindow);
            // NoTabBar is read from mask, not flag; when set it forces the travel buttons and the
            // close-left, close-right and close-all-but-current buttons off.
            bool fNoTabBar = mask.HasFlag(BuiltinButtonRefreshes.NoTabBar);

            Action<ToolStripItem> refresh = null;
            // refresh is declared before it is assigned so the lambda can call itself for
            // drop-down children.
            refresh =
                tsi => {
                    ICommandButton cb = tsi as ICommandButton;
                    if(cb != null && cb.ButtonInfo != null) {
                        if(cb.ButtonInfo.Type == CommandType.BuiltIn) {
                            // True when the button's target view shares a bit with the views this
                            // refresh came from; most cases below require it.
                            bool fAssocView = assocViewContainsSource(cb.ButtonInfo, source);
                            switch(cb.ButtonInfo.BuiltinCommand) {
                                case BuiltinCommandID.NavigationBack:
                                    if(fUpdateBack && fAssocView) {
                                        if(fNoTabBar) {
                                            // Without a tab bar both halves of the back button are
                                            // disabled and its tooltip is cleared.
                                            UpdateItem(tsi, false, false);
                                            UpdateNavButtonTexts(tsi, false, true);
                                        }
                                        else {
                                            UpdateItem(tsi, fEnableBack, fEnableMenu);
                                            UpdateNavButtonTexts(tsi, fEnableBack, true);
                                        }
                                    }
                                    break;
                                case BuiltinCommandID.NavigationForward:
                                    if(fUpdataFwrd && fAssocView) {
                                        if(fNoTabBar) {
                                            UpdateItem(tsi, false, false);
                                            UpdateNavButtonTexts(tsi, false, false);
                                        }
                                        else {
                                            UpdateItem(tsi, fEnableFwrd, fEnableMenu);
                                            UpdateNavButtonTexts(tsi, fEnableFwrd, false);
                                        }
                                    }
                                    break;
                                case BuiltinCommandID.CloseLeft:
                                    if(fUpdateCloseLeft && fAssocView) {
                                        // Enabled only when a tab bar exists and flag allows it;
                                        // the two cases below follow the same rule.
                                        tsi.Enabled = !fNoTabBar && flag.HasFlag(BuiltinButtonRefreshes.CloseLeft);
                                    }
                                    break;
                                case BuiltinCommandID.CloseRight:
                                    if(fUpdateCloseRight && fAssocView) {
                                        tsi.Enabled = !fNoTabBar && flag.HasFlag(BuiltinButtonRefreshes.CloseRight);
                                    }
                                    break;
                                case BuiltinCommandID.CloseAllButCurrent:
                                    if(fUpdateCloseAllButCurrent && fAssocView) {
                                        tsi.Enabled = !fNoTabBar && flag.HasFlag(BuiltinButtonRefreshes.CloseAllButActive);
                                    }
                                    break;
                                case BuiltinCommandID.CloseCurrent:
                                    if(fUpdateCloseCurrent && fAssocView) {
                                        // Unlike the other close buttons, this one does not
                                        // consult NoTabBar.
                                        tsi.Enabled = flag.HasFlag(BuiltinButtonRefreshes.CloseActive);
                                    }
                                    break;
                                case BuiltinCommandID.WindowTopMost:
                                    // Applied regardless of the button's target view; only
                                    // ToolStripButton items can show a checked state, others are
                                    // left unchanged.
                                    if(fUpdateTopmost) {
                                        ToolStripButton tsb = tsi as ToolStripButton;
                                        if(tsb != null) {
                                            tsb.Checked = flag.HasFlag(BuiltinButtonRefreshes.Topmost);
                                        }
                                    }
                                    break;
                                case BuiltinCommandID.GoUpOne:
                                    if(fUpdateGoUp && fAssocView) {
                                        // The flag disables, so its absence enables the button.
                                        tsi.Enabled = !flag.HasFlag(BuiltinButtonRefreshes.DisableGoUpOneLevel);
                                    }
                                    break;
                                case BuiltinCommandID.CloseWindow:
                                    // Refreshed only when the source includes the Default view,
                                    // whatever the button's own target view is.
                                    if(fUpdateCloseWindow && source.HasFlag(BuiltinButtonRefreshSource.Default)) {
                                        tsi.Enabled = flag.HasFlag(BuiltinButtonRefreshes.CloseWindow);
                                    }
                                    break;
                            }
                        }
                        // Drop-down children are visited recursively for every button type, not
                        // only built-in ones.
                        ToolStripDropDownItem tsDropDownItem = tsi as ToolStripDropDownItem;
                        if(tsDropDownItem != null) {
                            if(tsDropDownItem.HasDropDownItems) {
                                foreach(ToolStripItem item in tsDropDownItem.DropDownItems) {
                                    refresh(item);
                                }
                            }
                        }
                    }
                };

            foreach(ToolStripItem tsi in toolStrip.Items) {
                refresh(tsi);
            }

            // Any built-in drop-down menu still open is closed once states have changed, with the
            // close reason of a clicked item.
            if(ddmbNavigation != null && ddmbNavigation.Visible) {
                ddmbNavigation.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            if(ddmrGroupButton != null && ddmrGroupButton.Visible) {
                ddmrGroupButton.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            if(ddmrRecentlyClosed != null && ddmrRecentlyClosed.Visible) {
                ddmrRecentlyClosed.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            if(ddmrAppLauncherButton != null && ddmrAppLauncherButton.Visible) {
                ddmrAppLauncherButton.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            if(ddmrRecentFiles != null && ddmrRecentFiles.Visible) {
                ddmrRecentFiles.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
        }

        /// <summary>
        /// Maps the button's target view to a source flag and tests for a shared bit. A button with
        /// TargetView.None maps to All and so reacts to any source sharing a bit with All; a
        /// Second-target button reacts only when source includes the Second flag. A target view not
        /// listed keeps the None flag.
        /// </summary>
        private static bool assocViewContainsSource(CommandButtonInfo cbi, BuiltinButtonRefreshSource source) {
            BuiltinButtonRefreshSource flag = BuiltinButtonRefreshSource.None;
            switch(cbi.TargetView) {
                case TargetView.Default:
                    flag = BuiltinButtonRefreshSource.Default;
                    break;
                case TargetView.Second:
                    flag = BuiltinButtonRefreshSource.Second;
                    break;
                case TargetView.Third:
                    flag = BuiltinButtonRefreshSource.Third;
                    break;
                case TargetView.None:
                    flag = BuiltinButtonRefreshSource.All;
                    break;
            }
            return (source & flag) != 0;
        }

        public void RefreshBarStaticState(CommandBarSyncStaticCommand command, int value) {
            // Any nonzero value counts as true.
            bool b = value != 0;
            switch(command) {
                case CommandBarSyncStaticCommand.EnableGroupButton:
                    // The four enable commands toggle a built-in button found by its ID.
                    EnableBuilInItemByID(BuiltinCommandID.Group, b);
                    break;
                case CommandBarSyncStaticCommand.EnableRecentTabButton:
                    EnableBuilInItemByID(BuiltinCommandID.RecentTab, b);
                    break;
                case CommandBarSyncStaticCommand.EnableLauncherButton:
                    EnableBuilInItemByID(BuiltinCommandID.AppLauncher, b);
                    break;
                case CommandBarSyncStaticCommand.EnableRecentFileButton:
                    EnableBuilInItemByID(BuiltinCommandID.RecentFile, b);
                    break;
                case CommandBarSyncStaticCommand.RefreshMediaButton:
                    // The XOR lets the change happen only when the current checked state differs
                    // from b, so an unchanged value causes no layout pass.
                    if(tssbPreviewStopMedia != null && tssbPreviewStopMedia.Checked ^ b) {
                        toolStrip.SuspendLayout();
                        tssbPreviewStopMedia.Checked = b;
                        toolStrip.ResumeLayout();
                    }
                    break;
                case CommandBarSyncStaticCommand.SearchBoxWidthChanged:
                    // Applies only on a horizontal bar; the new width is also stored in Config,
                    // and RaiseOnResize lets the strip lay out again.
                    if(filterBox != null && !IsVertical) {
                        filterBox.Width = Config.SearchBoxWidth = value;
                        toolStrip.RaiseOnResize();
                    }
                    break;
                case CommandBarSyncStaticCommand.SearchBoxACUpdated:
                    if(filterBox != null) {
                        filterBox.RefreshAutoCompleteSource();
                    }
                    break;
            }
        }

        /// <summary>
        /// CreateButtons runs last, after any text-image and plugin refresh requested in the same
        /// call.
        /// </summary>
        public void RefreshInstance(CommandBarSyncGenres flags) {
            if(flags.HasFlag(CommandBarSyncGenres.Config)) {
                RefreshItemTextImageRelation();
            }
            if(flags.HasFlag(CommandBarSyncGenres.Plugins)) {
                UnloadPluginsOnCreation();
            }
            if(flags.HasFlag(CommandBarSyncGenres.Items)) {
                CreateButtons();
            }
        }

        #region UpdateItem

        /// <summary>
        /// Split buttons enable their button and drop-down halves separately; any other item takes
        /// fEnable alone and ignores fEnableMenu.
        /// </summary>
        private void UpdateItem(ToolStripItem item, bool fEnable, bool fEnableMenu) {
            ToolStripSplitDropDownButtonSB tssdb = item as ToolStripSplitDropDownButtonSB;
            if(tssdb != null) {
                tssdb.ButtonEnabled = fEnable;
                tssdb.DropDownButtonEnabled = fEnableMenu;
            }
            else {
                item.Enabled = fEnable;
            }
        }

        #endregion UpdateItem

        #region UpdateNavButtonTexts

        /// <summary>
        /// Status text is refreshed only while the tab bar is available; when tooltips are on, the
        /// tooltip shows that text while the button is enabled and is cleared while it is disabled.
        /// </summary>
        private void UpdateNavButtonTexts(ToolStripItem item, bool fEnable, bool fBack) {
            IStatusbarTextItem isbti = item as IStatusbarTextItem;
            if(isbti != null) {
                if(explorerManager.Toolbars.IsTabBarAvailable) {
                    isbti.StatusText = explorerManager.Toolbars.TabBar.MakeTravelBtnTooltipText(fBack);
                }
                if(Config.Bool(Scts.ShowTooltip) && explorerManager.Toolbars.IsTabBarAvailable) {
                    item.ToolTipText = fEnable ? isbti.StatusText : null;
                }
            }
        }

        #endregion UpdateNavButtonTexts

        #region SetIconSize

        /// <summary>
        /// Nothing happens when the size is unchanged. Otherwise the size is stored in the Config
        /// field for this bar type, saved, synced to other instances for both config and items, and
        /// then every button's image is rebuilt at the new size.
        /// </summary>
        private void SetIconSize(int iconSize) {
            if(IconSize != iconSize) {
                switch(BarType) {
                    case CommandBarType.Horizontal1st:
                        Config.CommandBarIconSize1st = iconSize;
                        break;
                    case CommandBarType.Horizontal2nd:
                        Config.CommandBarIconSize2nd = iconSize;
                        break;
                    case CommandBarType.Vertical:
                        Config.CommandBarIconSizeVrt = iconSize;
                        break;
                }
                QCommandBar.SaveSettings(CommandBarSyncGenres.Config, BarType);
                QCommandBar.Sync(CommandBarSyncGenres.Config | CommandBarSyncGenres.Items, BarType, explorerManager.Handle);

                // Layout is suspended while every image is replaced, so the strip is laid out once
                // at the end.
                toolStrip.SuspendLayout();
                toolStrip.ImageScalingSize = new Size(IconSize, IconSize);
                foreach(ToolStripItem tsi in toolStrip.Items) {
                    CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                    if(cbi != null) {
                        // Plugin buttons whose image cannot be built fall back to the plugin's
                        // default image; other types take the result as it is, even null.
                        Bitmap bitmap = commandBarImageCache.CreateImageForInfo(cbi, iconSize, ImageTrash, false);
                        if(cbi.Type == CommandType.PlugIn) {
                            if(bitmap != null) {
                                tsi.Image = bitmap;
                            }
                            else {
                                LoadPluginDefaultImageFromItem(tsi);
                            }
                        }
                        else {
                            tsi.Image = bitmap;
                        }
                    }
                    // Drop-down buttons also get their extra button size updated for the new icon
                    // size and orientation.
                    ToolStripDropDownButtonSB tsddb = tsi as ToolStripDropDownButtonSB;
                    if(tsddb != null) {
                        tsddb.SetExtraButtonSize(IconSize, IsVertical);
                    }
                }
                toolStrip.ResumeLayout();
                toolStrip.RaiseOnResize();

                // Size limits and the rebar are refreshed after layout resumes, so they are
                // computed from the resized items.
                ResetMaxSize();
                ResetMinSize();
                Proxy.RefreshRebar();
            }
        }

        public void UpdateIconSize(PopupMenuCommand popupMenuCommand) {
            // Any command not listed falls back to IconSizeSmall16.
            int iconSize = IconSizeSmall16;
            switch(popupMenuCommand) {
                case PopupMenuCommand.ImageSizeSmall:
                    iconSize = IconSizeSmall16;
                    break;
                case PopupMenuCommand.ImageSizeSmall24:
                    iconSize = IconSizeSmall24;
                    break;
                case PopupMenuCommand.ImageSizeSmall32:
                    iconSize = IconSizeSmall32;
                    break;
                case PopupMenuCommand.ImageSizeMedium:
                    iconSize = IconSizeMedium;
                    break;
                case PopupMenuCommand.ImageSizeLarge:
                    iconSize = IconSizeLarge;
                    break;
                case PopupMenuCommand.ImageSizeExtraLarge:
                    iconSize = IconSizeExtraLarge;
                    break;
            }
            SetIconSize(iconSize);
        }

        #endregion SetIconSize

        /// <summary>
        /// The wheel timer is stopped first. additionalType is or-ed into this bar's type, so its
        /// default value adds no other bar; the item list is saved, synced to other instances, and
        /// rebuilt here only when fCreateItems is true.
        /// </summary>
        private void SaveAndSync(bool fCreateItems = false, CommandBarType additionalType = default(CommandBarType)) {
            if(timerWheel != null) {
                timerWheel.Enabled = false;
            }
            QCommandBar.SaveSettings(CommandBarSyncGenres.Items, BarType | additionalType);
            QCommandBar.Sync(CommandBarSyncGenres.Items, BarType | additionalType, explorerManager.Handle);
            if(fCreateItems) {
                CreateButtons();
            }
        }

        /// <summary>
        /// Does nothing when no options window is open. An add is posted and returns at once, while
        /// an edit is sent with a timeout and waits for the window; both pass the button's ID. Any
        /// other message value is ignored.
        /// </summary>
        private static void NotifyToOptionWindow(int message, CommandButtonInfo cbi) {
            const int WM_BARINFO_ADD = 0x8000;
            const int WM_BARINFO_EDIT = 0x8001;
            IntPtr hwndOption = OptionDialog.CurrentWindowHandle;
            if(hwndOption != IntPtr.Zero) {
                switch(message) {
                    case WM_BARINFO_ADD:
                        PInvoke.PostMessage(hwndOption, WM_BARINFO_ADD, cbi.ID, 0);
                        break;
                    case WM_BARINFO_EDIT:
                        PInvoke.SendMessageTimeout(hwndOption, WM_BARINFO_EDIT, new IntPtr(cbi.ID), IntPtr.Zero);
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses among the first, second and vertical button lists through
        /// GetObjectForCommandBar.
        /// </summary>
        private IList<CommandButtonInfo> CommandButtonItems {
            get {
                return GetObjectForCommandBar(CommandButtonManager.Items1st,
                                              CommandButtonManager.Items2nd,
                                              CommandButtonManager.VerticalItems);
            }
        }

        #region CreateButtons, CreateBuiltinButton, CreateBuiltinMenuDropDown, etc. (42)

        /// <summary>
        /// Rebuilds every item from scratch with layout suspended. A horizontal bar gets its
        /// height, stored as the restore height while shrunk, and an active filter is cleared and
        /// the view refreshed before the old items are dropped.
        /// </summary>
        public void CreateButtons() {
            toolStrip.SuspendLayout();

            toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
            toolStrip.ImageScalingSize = new Size(IconSize, IconSize);

            // "Details in Status Bar Text" in Options
            explorerManager.StatusbarMessageHelper.Subscribe(toolStrip, Config.Bool(Scts.DetailsInStatusText));

            if(!IsVertical) {
                if(Proxy.Shrunken) {
                    Proxy.RestoreHeight = BarHeight;
                }
                else {
                    Proxy.Height = BarHeight;
                }
            }

            // Clear filter.
            if(viewFilter.Filtered) {
                ClearFilterBox(false);
                explorerManager.Explorer.Refresh();
            }

            // Old items, plugin background entries and cached images are all cleared before
            // anything is rebuilt.
            ClearToolStripItems();
            explorerManager.PluginManager.ClearBackgroundMultiples();
            ClearImageCache();

            TextImageRelation tir = TextImageRelation;

            try {
                // The read lock is held while the configured list is enumerated and released in
                // finally, even if building an item throws.
                CommandButtonManager.EnterReadLock(BarType);
                foreach(CommandButtonInfo cbi in CommandButtonItems) {
                    ToolStripItem itemCreated = null;
                    if(cbi.Type == CommandType.BuiltIn) {
                        // Built-in commands that may not appear twice are skipped.
                        if(IsForbiddenBuiltinDuplication(cbi.BuiltinCommand)) {
                            continue;
                        }
                        itemCreated = CreateBuiltinButton(cbi);
                    }
                    // This check is a separate if after the built-in branch; a built-in type
                    // matches none of the branches below.
                    if(cbi.Type == CommandType.PlugIn) {
                        itemCreated = CreatePluginItem(cbi);
                        // A plugin item takes the configured display text only when one is set.
                        if(itemCreated != null && !string.IsNullOrEmpty(cbi.DisplayText)) {
                            itemCreated.Text = cbi.DisplayText;
                        }
                    }
                    else if(cbi.Type == CommandType.ScriptingCommand) {
                        itemCreated = CreateScriptingCommandButton(cbi);
                    }
                    else if(cbi.Type == CommandType.File) {
                        itemCreated = CreateFileButton(cbi);
                    }
                    else if(cbi.Type == CommandType.Group) {
                        itemCreated = CreateGroupButton(cbi);
                    }

                    if(itemCreated != null) {
                        itemCreated.TextImageRelation = tir;
                        ToolStripDropDownItem tsddi = itemCreated as ToolStripDropDownItem;
                        if(tsddi != null) {
                            // Every top-level drop-down item gets the same opening handler.
                            tsddi.DropDownOpening += topLevel_commandButton_DropDownOpening;
                        }
                        // Items with a nonzero Fixation are placed through
                        // InsertBeforeFirstNotFixed; the rest are appended in list order.
                        if(cbi.Fixation != 0) {
                            InsertBeforeFirstNotFixed(itemCreated);
                        }
                        else {
                            toolStrip.Items.Add(itemCreated);
                        }
                    }
                }
            }
            finally {
                CommandButtonManager.ReleaseReadLock(BarType);
            }

            toolStrip.ResumeLayout();

            // After layout resumes, size limits and the rebar are reset, plugin background orders
            // cleared, ItemCreated set and the manager notified.
            ResetMinSize();
            ResetMaxSize();
            Proxy.RefreshRebar();
            explorerManager.PluginManager.ClearBackgroundMultipleOrders();
            ItemCreated = true;

            explorerManager.OnCommandBarItemsCreated(Proxy.CommandControlOwner);
        }

        /// <summary>
        /// The separator, opacity track bar, stop-preview and filter box cases return straight from
        /// the switch and skip the shared setup after it; every other case falls through to get its
        /// display style, image, tooltip and status text.
        /// </summary>
        private ToolStripItem CreateBuiltinButton(CommandButtonInfo cbi) {
            ToolStripItem tsi;

            switch((BuiltinCommandID)cbi.CommandID) {
                case BuiltinCommandID.Separator:
                    return new ToolStripSeparatorEx { Tag = cbi };
                case BuiltinCommandID.Group:
                case BuiltinCommandID.RecentTab:
                case BuiltinCommandID.AppLauncher:
                case BuiltinCommandID.RecentFile:
                    tsi = CreateBuiltInDropDownButton(cbi);
                    break;
                case BuiltinCommandID.MiscTool:
                    ToolStripDropDownButtonSB tsddb = new ToolStripDropDownButtonSB(cbi) {
                        DropDown = CreateBuiltinMenuDropDownMiscTool(),
                    };
                    tsddb.SetExtraButtonSize(IconSize, IsVertical);
                    tsi = tsddb;
                    break;
                case BuiltinCommandID.WindowTopMost:
                    // The created button is also kept in tsbTopMost.
                    tsbTopMost = new ToolStripButtonSB(cbi);
                    tsi = tsbTopMost;
                    break;
                case BuiltinCommandID.WindowOpacity:
                    ToolStripTrackBar tstb = new ToolStripTrackBar(cbi.DisplayText);
                    tstb.ToolTipText = CommandBarImageHelper.MakeBuiltinTooltipStr(cbi.CommandID);
                    tstb.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
                    tstb.ButtonInfo = cbi;
                    int dummyKey, opa;
                    byte opacity;
                    // The window's current opacity is shown only when reading the attribute
                    // succeeds; SetValueWithoutEvent, plus attaching the handler afterwards, keeps
                    // that initial value from raising ValueChanged.
                    if(PInvoke.GetLayeredWindowAttributes(hwndExplorer, out dummyKey, out opacity, out opa)) {
                        tstb.SetValueWithoutEvent(opacity);
                    }
                    tstb.ValueChanged += trackBar_ValueChanged;
                    return tstb;
                case BuiltinCommandID.StopPreview:
                    // Stored in tssbPreviewStopMedia, which RefreshBarStaticState updates; it sets
                    // its own image and display style because it returns before the shared setup.
                    tssbPreviewStopMedia = new ToolStripSplitDropDownButtonSB(cbi);
                    tssbPreviewStopMedia.ToolTipText = CommandBarImageHelper.MakeBuiltinTooltipStr(cbi.CommandID);
                    tssbPreviewStopMedia.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
                    tssbPreviewStopMedia.UseAltImage = true;
                    tssbPreviewStopMedia.Checked = Config.Bool(Scts.PreviewStop);
                    tssbPreviewStopMedia.CheckOnClick = true;
                    tssbPreviewStopMedia.CheckedChanged += tssbPreviewStopMedia_CheckedChanged;

                    tssbPreviewStopMedia.Image = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
                    tssbPreviewStopMedia.DisplayStyle = MakeItemDisplayStyle(cbi);
                    tssbPreviewStopMedia.SetExtraButtonSize(IconSize, IsVertical);
                    tssbPreviewStopMedia.DropDown = CreateBuiltinMenuDropDownStopPreview(false);
                    // The drop-down half is enabled only while preview stop is off.
                    tssbPreviewStopMedia.DropDownButtonEnabled = !tssbPreviewStopMedia.Checked;
                    tssbPreviewStopMedia.DropDownOpening += builtInCommandItems_DropDownOpening;
                    return tssbPreviewStopMedia;
                case BuiltinCommandID.FilterBox:
                    // Stored in filterBox, which the search box width and autocomplete refreshes
                    // use.
                    filterBox = new ToolStripSearchBox(IconSize, IsVertical, Config.SearchBoxWidth, components, QEnvironment.InNightMode);
                    // The system icon title font is disposed after its family and point size are
                    // turned into a regular pixel font scaled by the window scaling.
                    using(Font ft = SystemFonts.IconTitleFont) {
                        filterBox.Font = new Font(ft.FontFamily, Graphic.GetFontPixelSize(ft.SizeInPoints, ExplorerManager.WindowScaling), FontStyle.Regular, GraphicsUnit.Pixel);
                    }
                    filterBox.ToolTipText = CommandBarImageHelper.MakeBuiltinTooltipStr(cbi.CommandID);
                    filterBox.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
                    filterBox.ButtonInfo = cbi;
                    // Auto sizing is used only on a vertical bar; a horizontal bar keeps the
                    // configured width.
                    filterBox.AutoSize = IsVertical;
                    filterBox.SearchStart += searchBox_SearchStart;
                    filterBox.SearchComplete += searchBox_SearchComplete;
                    filterBox.ResizeComplete += searchBox_ResizeComplete;
                    filterBox.Escaped += searchBox_Escaped;
                    filterBox.GotFocus += searchBox_GotFocus;
                    filterBox.LostFocus += searchBox_LostFocus;
                    filterBox.AutoCompleteSourceUpdated += searchBox_AutoCompleteSourceUpdated;
                    if(QEnvironment.InNightMode) {
                        filterBox.ForeColor = ShellColors.Text;
                        filterBox.BackColor = ShellColors.Default;
                    }
                    return filterBox;
                case BuiltinCommandID.NavigationBack:
                case BuiltinCommandID.NavigationForward:
                    // && binds before ||: the button with ID 1 gets the split navigation menu only
                    // when no configured button has ID 2, while ID 2 always gets it. So with both
                    // present only ID 2 carries the menu and ID 1 becomes a plain button.
                    if(cbi.CommandID == 1 && CommandButtonItems.FirstOrDefault(info => info.CommandID == 2) == null || cbi.CommandID == 2) {
                        ToolStripSplitDropDownButtonSB tsddbMenu = new ToolStripSplitDropDownButtonSB(cbi);

                        // The navigation drop-down is created once and reused by later rebuilds.
                        if(ddmbNavigation == null) {
                            ddmbNavigation = new DropDownMenuBase(components, true, true, true);
                            ddmbNavigation.ImageList = Graphic.ImageList;
                            ddmbNavigation.Closed += builtInCommandDropDowns_Closed;
                            explorerManager.StatusbarMessageHelper.Subscribe(ddmbNavigation);
                        }
                        tsddbMenu.DropDown = ddmbNavigation;
                        tsddbMenu.DropDownOpening += builtInCommandItems_DropDownOpening;
                        tsddbMenu.SetExtraButtonSize(IconSize, IsVertical);
                        tsi = tsddbMenu;
                    }
                    else {
                        tsi = new ToolStripButtonSB(cbi);
                    }
                    break;
                default:
                    tsi = new ToolStripButtonSB(cbi);
                    break;
            }

            tsi.DisplayStyle = MakeItemDisplayStyle(cbi);
            tsi.Image = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
            tsi.ToolTipText = CommandBarImageHelper.MakeBuiltinTooltipStr(cbi.CommandID);
            IStatusbarTextItem isbti = tsi as IStatusbarTextItem;
            if(isbti != null) {
                isbti.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
            }
            // Disable when AllTabBarDisabled
            if(cbi.BuiltinCommand == BuiltinCommandID.Clone ||
               cbi.BuiltinCommand == BuiltinCommandID.Lock ||
               cbi.BuiltinCommand == BuiltinCommandID.CloseAllButCurrent) {
                // These buttons start disabled when all tab bars are disabled; they are never
                // enabled here.
                if(ExplorerManager.ToolbarManager.AllTabBarDisabled) {
                    tsi.Enabled = false;
                }
            }
            return tsi;
        }

        /// <summary>
        /// The group, recent tab, launcher and recent file buttons start enabled only when their
        /// source has something to show.
        /// </summary>
        private ToolStripDropDownButtonSB CreateBuiltInDropDownButton(CommandButtonInfo cbi) {
            ToolStripDropDownButtonSB ret = new ToolStripDropDownButtonSB(cbi);
            ret.SetExtraButtonSize(IconSize, IsVertical);
            ret.DropDown = CreateBuiltInDropDown(cbi);
            ret.DropDownOpening += builtInCommandItems_DropDownOpening;
            switch((BuiltinCommandID)cbi.CommandID) {
                case BuiltinCommandID.Group:
                    // The group button also stays enabled with no groups when the management items
                    // option is on.
                    ret.Enabled = GroupManager.ItemCount > 0 || Config.Bool(Scts.GroupMenuManagementItems);
                    break;
                case BuiltinCommandID.RecentTab:
                    ret.Enabled = RecentTabManager.ItemCount > 0;
                    break;
                case BuiltinCommandID.AppLauncher:
                    ret.Enabled = LauncherManager.ItemExists;
                    break;
                case BuiltinCommandID.RecentFile:
                    // A positive count in either recent-file list is enough.
                    ret.Enabled = RecentFileManager.ItemCount(false) > 0 || RecentFileManager.ItemCount(true) > 0;
                    break;
            }
            return ret;
        }

        #endregion CreateButtons, CreateBuiltinButton, CreateBuiltinMenuDropDown, etc. (42)
    }
}
