/*
 * Builds the command bar's plugin buttons, loads images for plugin and menu items, refills the
 * dropdown menus (travel log, groups, app launcher, recent files, preview stop) each time one
 * opens, and forwards plugin button and dropdown events to the plugin interfaces. Plugin calls are
 * wrapped so exceptions go to PluginManager.HandlePluginException instead of escaping. Three
 * pieces of state link the methods. Bitmaps created here are collected in ImageTrash and disposed
 * by ClearImageCache. dicPluginCustomItem maps plugin-created items to their plugin index and is
 * read by LoadPluginDefaultImageFromItem and ClearToolStripItems. lstTokenedItems is filled when
 * the launcher menu is first built and reused on later openings.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;
using PritaNix.Properties;

namespace PritaNix {
    internal sealed partial class CommandControl : DpiAwareControl {
        /// <summary>
        /// ImageDisabled forces text only. Otherwise ImageAndText is used only when both
        /// ShowTextLabel and cbi.TextLabelEnabled are true. For example, ShowTextLabel true with
        /// TextLabelEnabled false gives Image.
        /// </summary>
        private ToolStripItemDisplayStyle MakeItemDisplayStyle(CommandButtonInfo cbi) =>
            cbi.ImageDisabled ?
                ToolStripItemDisplayStyle.Text :
                ShowTextLabel ?
                    cbi.TextLabelEnabled ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image :
                    ToolStripItemDisplayStyle.Image;
        /// <summary>
        /// The image cache is tried first, and the plugin is asked only when the cache has nothing.
        /// IPluginItemWithImage is tested before IBarButton, so an instance implementing both is
        /// asked through GetItemImage with index 0. If the plugin returns nothing or throws, the
        /// unknown icon is used.
        /// </summary>
        private Image? LoadImageForPluginItem(QTPlugin.IPluginClient instance, CommandButtonInfo cbi) {
            Image? image = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
            if(image is null) {
                try {
                    if(instance is QTPlugin.IPluginItemWithImage plugin) {
                        image = plugin.GetItemImage(IconSize, 0);
                        if(image is not null) {
                            // The plugin's image is replaced by a square copy at IconSize, with
                            // the interpolation mode chosen from the source width. The copy goes
                            // into ImageTrash so ClearImageCache disposes it.
                            image = Graphic.CreateScaledBitmap(image, IconSize, IconSize, Graphic.GetInterpolationModeFromSize(image.Width, IconSize));
                            ImageTrash.Add(image);
                        }
                    } else if(instance is QTPlugin.IBarButton buttonPlugin) {
                        // The large variant is requested when IconSize exceeds IconSizeSmall16 or
                        // the DPI is at least 144, which is 150% of 96.
                        image = buttonPlugin.GetImage(IconSize > IconSizeSmall16 || Dpi >= 144);
                        if(image is not null) {
                            image = Graphic.CreateScaledBitmap(image, IconSize, IconSize, Graphic.GetInterpolationModeFromSize(image.Width, IconSize));
                            ImageTrash.Add(image);
                        }
                    }
                } catch(Exception ex) {
                    PluginManager.HandlePluginException(ex, hwndExplorer, cbi.PluginID, "Refreshing plugin image and text.");
                }
                // This is reached both when the plugin returned null and when it threw.
                if(image is null) {
                    image = commandBarImageCache.GetUnknownIcon(IconSize, ImageTrash, false);
                }
            }
            return image;
        }
        /// <summary>
        /// ICommandButton items that hold a plugin client get their image reloaded. Any other item
        /// (one created by a custom-item plugin) only has the plugin told the current icon size;
        /// its Image is not set here.
        /// </summary>
        private void LoadPluginDefaultImageFromItem(ToolStripItem tsi) {
            if(tsi is ICommandButton icb) {
                if(icb.PluginClient is not null) {
                    tsi.Image = LoadImageForPluginItem(icb.PluginClient, icb.ButtonInfo!);
                }
            } else {
                CommandButtonInfo? cbi = GetCommandButtonInfoFromItem(tsi);
                if(cbi is not null && explorerManager.PluginManager.TryGetPlugin(cbi.PluginID, out Plugin plugin)) {
                    int index = 0;
                    // Only multiple-item plugins use a per-item index. If the item is missing from
                    // the dictionary, TryGetValue leaves index at 0, the same value single custom
                    // items use.
                    if(plugin.Instance is QTPlugin.IBarMultipleCustomItems) {
                        dicPluginCustomItem.TryGetValue(tsi, out index);
                    }
                    NotifyCustomButtonIconSize(plugin, index);
                }
            }
        }
        /// <summary>
        /// GetItemImage is called only for its effect on the plugin. The returned image is
        /// discarded, so the call just passes the current IconSize and item index.
        /// </summary>
        private void NotifyCustomButtonIconSize(Plugin plugin, int index) {
            if(plugin.Instance is QTPlugin.IPluginItemWithImage iwi) {
                iwi.GetItemImage(IconSize, index);
            }
        }
        /// <summary>
        /// A non-empty IconResource always wins and is turned into a key in the shared
        /// Graphic.ImageList. Otherwise File and Group items reserve an image key by path, and
        /// BuiltIn and ScriptingCommand items are drawn from the cache at the small icon width for
        /// the current Scaling. Any other type gets no image.
        /// </summary>
        private void LoadImageForMenuItem(QMenuItem qmi) {
            if(!string.IsNullOrEmpty(qmi.ButtonInfo.IconResource)) {
                qmi.ImageKey = Graphic.EnsureImageKeyFromIconResource(qmi.ButtonInfo.IconResource!, Graphic.ImageList);
            } else {
                switch(qmi.ButtonInfo.Type) {
                    case CommandType.File:
                        qmi.SetImageReservationKey(qmi.Path, null);
                        return;
                    case CommandType.BuiltIn:
                        qmi.Image = commandBarImageCache.CreateImageForInfo(qmi.ButtonInfo, Graphic.GetSmallIconSize(Scaling).Width, ImageTrash, false);
                        return;
                    case CommandType.Group:
                        if(qmi.GroupItemInfo is not null) {
                            // The group takes its first entry as the item's IDL, so a group whose
                            // Items list is empty would throw here.
                            qmi.IDL = qmi.GroupItemInfo.Items[0];
                            if(string.IsNullOrEmpty(qmi.GroupItemInfo.IconResource)) {
                                qmi.SetImageReservationKey(qmi.GroupItemInfo.EnsurePath(0), null);
                            } else {
                                qmi.ImageKey = Graphic.EnsureImageKeyFromIconResource(qmi.GroupItemInfo.IconResource!, Graphic.ImageList);
                            }
                        }
                        return;
                    case CommandType.ScriptingCommand:
                        qmi.Image = commandBarImageCache.CreateImageForInfo(qmi.ButtonInfo, Graphic.GetSmallIconSize(Scaling).Width, ImageTrash, false);
                        return;
                }
            }
        }
        /// <summary>
        /// Repeatedly disposing entry 0 empties the list, because disposing a ToolStripItem removes
        /// it from its owner's collection. The menu is therefore rebuilt from scratch on every
        /// opening.
        /// </summary>
        private void OnTravelLogDropDownOpening(ToolStripDropDownItem button) {
            while(button.DropDownItems.Count > 0) {
                button.DropDownItems[0].Dispose();
            }
            TabBarBase? tabBar = null;
            CommandButtonInfo? cbi = GetCommandButtonInfoFromItem(button);
            if(cbi is not null) {
                // Second and Third views are used only when their tab bar is available, None means
                // whichever tab bar has focus, and any other value uses the primary tab bar if
                // present.
                switch(cbi.TargetView) {
                    case TargetView.Second:
                        if(explorerManager.Toolbars.IsSecondViewBarTabAvailable) {
                            tabBar = explorerManager.Toolbars.SecondViewBar;
                        }
                        break;
                    case TargetView.Third:
                        if(explorerManager.Toolbars.IsThirdViewBarTabAvailable) {
                            tabBar = explorerManager.Toolbars.ThirdViewBar;
                        }
                        break;
                    case TargetView.None:
                        tabBar = explorerManager.GetFocusedTabBar();
                        break;
                    default:
                        tabBar = explorerManager.Toolbars.IsTabBarAvailable ? explorerManager.Toolbars.TabBar : null;
                        break;
                }
            }
            if(tabBar is not null) {
                List<QMenuItem> lstItems = tabBar.CreateNavBtnMenuItems(true);
                // The branch menu is appended only when there is at least one navigation entry;
                // otherwise the placeholder path below runs.
                if(lstItems.Count > 0) {
                    button.DropDownItems.AddRange(lstItems.ToArray());
                    button.DropDownItems.AddRange(tabBar.CreateBranchMenu(true, components!).ToArray());
                    ((ToolStripSplitDropDownButtonSB)button).InitializeDropDownClickedEvent(tabBar.travelLogDropDown_ItemClicked);
                    explorerManager.StatusbarMessageHelper.Subscribe((DropDownMenuBase)button.DropDown, Config.Bool(Scts.DetailsInStatusText));
                    return;
                }
            }
            ((ToolStripSplitDropDownButtonSB)button).InitializeDropDownClickedEvent(null);
            ToolStripMenuItem item = new ToolStripMenuItem("none");
            item.Enabled = false;
            button.DropDownItems.Add(item);
        }
        /// <summary>
        /// The shared group menu is rebuilt only when GroupManager reports ddmrGroupButton dirty.
        /// Otherwise only the existing sub-directory tip is pointed at this button's TargetView.
        /// Storing TargetView on the menu afterward makes the shared menu act on the view of
        /// whichever button opened it.
        /// </summary>
        private void OnGroupDropDownOpening(ToolStripDropDownItem dropDownItem, CommandButtonInfo cbi) {
            if(GroupManager.IsDirtyFor(ddmrGroupButton)) {
                MenuUtility.CreateGroupItems(dropDownItem,
                    groupManagementItems_Click, groupSubItems_Click, builtInCommandDropDowns_ItemRightClicked,
                    new EventPack(CreateSubDirTip, TipSource) { TargetView = cbi.TargetView });
            } else if(subDirTip is not null) {
                subDirTip.UpdateEventInfo(TipSource, cbi.TargetView);
            }
            explorerManager.StatusbarMessageHelper.Subscribe(ddmrGroupButton, Config.Bool(Scts.DetailsInStatusText));
            ddmrGroupButton.TargetView = cbi.TargetView;
        }
        /// <summary>
        /// Nothing happens when no launcher items exist or the launcher menu has not been created.
        /// A dirty state empties the menu, and an empty menu triggers a full rebuild. The target
        /// view is resolved from the command's TargetView combined with the currently focused view.
        /// </summary>
        private void OnAppLauncherDropDownOpening(CommandButtonInfo cbi) {
            if(LauncherManager.ItemExists && ddmrAppLauncherButton is not null) {
                if(LauncherManager.IsDirtyFor(toolStrip)) {
                    while(ddmrAppLauncherButton.Items.Count > 0) {
                        ddmrAppLauncherButton.Items[0].Dispose();
                    }
                }
                TargetView focusedTv = explorerManager.GetFocusedTargetView(false);
                TargetView targetView = CommandInvoker.MakeTargetViewFromCommandAndEnvironment(cbi.TargetView, focusedTv);
                // This branch also covers the first opening, when the menu has never been filled.
                if(ddmrAppLauncherButton.Items.Count == 0) {
                    // lstTokenedItems is cleared before the rebuild because ReplaceTokens with
                    // fInitialize true re-adds every tokened item it finds.
                    lstTokenedItems!.Clear();
                    List<ToolStripItem> lstTSI = MenuUtility.CreateAppLauncherItems(new EventPack(this.Handle, hwndExplorer, builtInCommandDropDowns_ItemRightClicked,
                        directoryMenuItems_DoubleClicked, ReplaceTokenCallback, CreateSubDirTip, TipSource, SubscribeStatusText) {
                            TargetView = targetView,
                            DropToMenuEventHandler = AppLauncherDropDowns_DropToMenu,
                            QueryDropDescriptionHandler = AppLauncherDropDowns_QueryDropDescription
                        }, true);
                    ReplaceTokenCallback(lstTSI, true, targetView);
                    ddmrAppLauncherButton.AddItemsRange(lstTSI.ToArray(), "u");
                } else {
                    // On later openings only the recorded tokened items are processed. Their
                    // original arguments are restored first, so the tokens are resolved against
                    // the current target view rather than against the previous result.
                    if(lstTokenedItems!.Count > 0) {
                        foreach(QMenuItem item in lstTokenedItems!) {
                            item.MenuItemArguments!.RestoreOriginalArgs();
                        }
                        ReplaceTokenCallback(lstTokenedItems.ToArray(), false, targetView);
                    }
                    if(subDirTip is not null) {
                        subDirTip.UpdateEventInfo(TipSource, targetView);
                    }
                }
                explorerManager.StatusbarMessageHelper.Subscribe(ddmrAppLauncherButton, Config.Bool(Scts.DetailsInStatusText));
            }
        }
        /// <summary>
        /// Recent files are rebuilt only when the manager reports them dirty for this toolStrip. An
        /// empty result leaves the menu empty. The status-text subscription still runs on every
        /// opening.
        /// </summary>
        private void OnRecentFileDropDownOpening() {
            if(RecentFileManager.IsDirtyFor(toolStrip)) {
                while(ddmrRecentFiles.Items.Count > 0) {
                    ddmrRecentFiles.Items[0].Dispose();
                }
                List<ToolStripItem> lstTSI = MenuUtility.CreateRecentFilesItems();
                if(lstTSI.Count > 0) {
                    ddmrRecentFiles.Items.AddRange(lstTSI.ToArray());
                }
            }
            explorerManager.StatusbarMessageHelper.Subscribe(ddmrRecentFiles, Config.Bool(Scts.DetailsInStatusText));
        }
        /// <summary>
        /// Config is read each time the menu opens, so the check marks follow settings changed
        /// elsewhere. Items that are not QMenuItem are skipped.
        /// </summary>
        private static void OnStopPreviewDropDownOpening(ToolStripDropDownItem dropDownItem) {
            foreach(object obj in dropDownItem.DropDown.Items) {
                ToolStripItem? tsi = obj as ToolStripItem;
                if(tsi is QMenuItem qmi) {
                    // PreviewStop acts as the master switch. While it is on, the picture, movie
                    // and text entries keep their own checked state but are disabled. For example,
                    // PreviewStop true makes StopPreview checked and the three sub-entries greyed
                    // out.
                    bool mode = Config.Bool(Scts.PreviewStop);
                    switch(qmi.PopupMenuCommand) {
                        case PopupMenuCommand.StopPreview:
                            qmi.Checked = mode;
                            break;

                        case PopupMenuCommand.StopPreviewPicture:
                            qmi.Checked = Config.Bool(Scts.PreviewStopPicture);
                            qmi.Enabled = !mode;
                            break;

                        case PopupMenuCommand.StopPreviewMovie:
                            qmi.Checked = Config.Bool(Scts.PreviewStopMedia);
                            qmi.Enabled = !mode;
                            break;

                        case PopupMenuCommand.StopPreviewText:
                            qmi.Checked = Config.Bool(Scts.PreviewStopText);
                            qmi.Enabled = !mode;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// When no view exists for targetView, the current explorer view is used. A new
        /// TokenReplacer is built for every call.
        /// </summary>
        private void ReplaceTokenCallback(IEnumerable<ToolStripItem> items, bool fInitialize, TargetView targetView) {
            CustomViewBase? view = explorerManager.GetView(targetView) ?? explorerManager.View;
            ReplaceTokens(items, new TokenReplacer(view!), fInitialize);
        }
        /// <summary>
        /// Only QMenuItems whose arguments target a file are relabelled. Virtual-folder items that
        /// have children are recursed into with the same replacer and flag. All other items are
        /// left unchanged.
        /// </summary>
        private void ReplaceTokens(IEnumerable<ToolStripItem> lstItems, TokenReplacer tokenReplacer, bool fInitialize) {
            foreach(ToolStripItem tsi in lstItems) {
                QMenuItem? qmi = tsi as QMenuItem;
                if(qmi is not null) {
                    MenuItemArguments? args = qmi.MenuItemArguments;
                    if(args is not null) {
                        if(args.Target == MenuTarget.File) {
                            string name = qmi.Name;
                            string status = PathString.GetFileName(args.Path)!;
                            TokenReplacementResults result = tokenReplacer.Process(args);
                            // A trailing "*" on the label shows that the working directory was
                            // token-replaced.
                            if(result.HasFlag(TokenReplacementResults.WorkingDirectory)) {
                                name += "*";
                            }
                            // HasFlag with the combined value is true only when both Arguments and
                            // Exact are set. Single is then checked before CurrentFolder, and
                            // CurrentFolder before Multiple. For example, with name "Edit", if
                            // GetFileName gives "edit.exe" for the path and "b.txt" for a single
                            // argument, the text becomes "Edit - b.txt" and the status becomes
                            // "edit.exe, b.txt".
                            if(result.HasFlag(TokenReplacementResults.Arguments | TokenReplacementResults.Exact)) {
                                if(result.HasFlag(TokenReplacementResults.Single)) {
                                    string arg = PathString.GetFileName(args.Argument)!;
                                    name = $"{name} - {arg}";
                                    status += $", {arg}";
                                } else if(result.HasFlag(TokenReplacementResults.CurrentFolder)) {
                                    // For the current-folder case the string is appended to both
                                    // the label and the status, with a tab after the comma in the
                                    // status.
                                    string cf = StringResources.ButtonBar.Menu[8];
                                    name = $"{name} - {cf}";
                                    status += $", \t{cf}";
                                } else if(result.HasFlag(TokenReplacementResults.Multiple)) {
                                    string multi = StringResources.ButtonBar.Menu[9];
                                    name = $"{name} - {multi}";
                                    status += $", {multi}";
                                }
                            }
                            // Items are recorded only during the initial build. This lets
                            // OnAppLauncherDropDownOpening re-run replacement on just these items
                            // on later openings.
                            if(fInitialize && AppLauncher.IsTokened(args)) {
                                lstTokenedItems!.Add(qmi);
                            }
                            // Only the menu text goes through MakeMenuEllipsis; the status text
                            // keeps the full form.
                            qmi.Text = PathString.MakeMenuEllipsis(name);
                            qmi.StatusText = status;
                        } else if(args.Target == MenuTarget.VirtualFolder && qmi.HasDropDownItems) {
                            ReplaceTokens(qmi.DropDownItems.OfType<ToolStripItem>(), tokenReplacer, fInitialize);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Passed into EventPack as a callback so submenus built by MenuUtility register for
        /// status-bar text. It uses the Subscribe overload without the DetailsInStatusText flag.
        /// </summary>
        private void SubscribeStatusText(DropDownMenuEx dropDown) {
            explorerManager.StatusbarMessageHelper.Subscribe(dropDown);
        }
        /// <summary>
        /// Only registered, enabled plugins are loaded. IBarButton plugins become a split, dropdown
        /// or plain button built here. IBarCustomItem and IBarMultipleCustomItems plugins create
        /// their own item. The method returns null when the plugin is disabled or fails to load,
        /// matches none of these interfaces, creates no item, or throws; a thrown exception is also
        /// reported.
        /// </summary>
        private ToolStripItem? CreatePluginItem(CommandButtonInfo cbi) {
            try {
                // largeIcon is passed only to the custom-item plugins. Buttons built here take
                // their size from IconSize instead.
                bool largeIcon = IconSize > IconSizeSmall16;
                if(PluginManager.TryGetPluginInformation(cbi.PluginID, out PluginInformation pi) && pi.Enabled) {
                    Plugin? plugin = explorerManager.PluginManager.Load(pi, null);
                    if(plugin is not null) {
                        if(plugin.Instance is QTPlugin.IBarButton button) {
                            // InitializeItem runs before the plugin's Text is read for the
                            // button's labels.
                            button.InitializeItem();
                            ToolStripItem buttonItem;
                            if(plugin.Instance is QTPlugin.IBarDropButton dropButton) {
                                if(dropButton.IsSplitButton) {
                                    ToolStripSplitDropDownButtonSB sddmbutton = new ToolStripSplitDropDownButtonSB(cbi) {
                                        Text = dropButton.Text,
                                        ToolTipText = dropButton.Text,
                                        StatusText = dropButton.Text,
                                        ImageScaling = ToolStripItemImageScaling.None,
                                    };
                                    sddmbutton.SetExtraButtonSize(IconSize, IsVertical);
                                    sddmbutton.PluginClient = plugin.Instance;
                                    sddmbutton.DisplayStyle = MakeItemDisplayStyle(cbi);
                                    DropDownMenuEx dropDown = new DropDownMenuEx(components!);
                                    sddmbutton.DropDown = dropDown;
                                    // On the split button the arrow opens the plugin menu and the
                                    // body raises ButtonClick. The plain dropdown button below has
                                    // no separate click target.
                                    sddmbutton.DropDownOpening += pluginButton_DropDownOpening;
                                    sddmbutton.ButtonClick += pluginButton_ButtonClick;
                                    dropDown.ItemClicked += pluginDropDown_ItemClicked;
                                    dropDown.ItemRightClicked += pluginDropDown_ItemRightClicked;
                                    buttonItem = sddmbutton;
                                } else {
                                    ToolStripDropDownButtonSB sdmbutton = new ToolStripDropDownButtonSB(cbi) {
                                        Text = dropButton.Text,
                                        ToolTipText = dropButton.Text,
                                        StatusText = dropButton.Text,
                                        ImageScaling = ToolStripItemImageScaling.None,
                                        PluginClient = plugin.Instance,
                                        DisplayStyle = MakeItemDisplayStyle(cbi)
                                    };
                                    sdmbutton.SetExtraButtonSize(IconSize, IsVertical);
                                    DropDownMenuEx dropDown = new DropDownMenuEx(components!);
                                    sdmbutton.DropDown = dropDown;
                                    sdmbutton.DropDownOpening += pluginButton_DropDownOpening;
                                    dropDown.ItemClicked += pluginDropDown_ItemClicked;
                                    dropDown.ItemRightClicked += pluginDropDown_ItemRightClicked;
                                    buttonItem = sdmbutton;
                                }
                            } else {
                                ToolStripButtonSB basicButton = new ToolStripButtonSB(cbi) {
                                    Text = button.Text,
                                    ToolTipText = button.Text,
                                    StatusText = button.Text,
                                    PluginClient = plugin.Instance,
                                    DisplayStyle = MakeItemDisplayStyle(cbi),
                                };
                                basicButton.Click += pluginButton_ButtonClick;
                                buttonItem = basicButton;
                            }
                            // The plugin's text is copied into DisplayText only when DisplayText
                            // is empty, so text already set there is kept.
                            if(string.IsNullOrEmpty(cbi.DisplayText)) {
                                cbi.DisplayText = buttonItem.Text;
                            }
                            buttonItem.Image = LoadImageForPluginItem(button, cbi);
                            return buttonItem;
                        } else if(plugin.Instance is QTPlugin.IBarCustomItem cItem) {
                            // This mirrors MakeItemDisplayStyle in the plugin's own enum, without
                            // the ImageDisabled case.
                            QTPlugin.DisplayStyle dStyle = ShowTextLabel && cbi.TextLabelEnabled ?
                                QTPlugin.DisplayStyle.ImageAndText :
                                QTPlugin.DisplayStyle.Image;
                            ToolStripItem? item = cItem.CreateItem(largeIcon, dStyle);
                            if(item is not null) {
                                // The plugin builds this item itself, so the button info is
                                // attached through Tag.
                                item.Tag = cbi;
                                if(string.IsNullOrEmpty(cbi.DisplayText)) {
                                    cbi.DisplayText = item.Text;
                                }
                                // A cached image replaces the plugin's own only when the cache has
                                // one. ImageScaling None stops the toolbar from rescaling it.
                                Bitmap? img = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
                                if(img is not null) {
                                    item.ImageScaling = ToolStripItemImageScaling.None;
                                    item.Image = img;
                                }
                                // Key is the item, value is the index of the plugin. (MultipleItemPlugin)
                                dicPluginCustomItem[item] = 0;
                                NotifyCustomButtonIconSize(plugin, 0);
                                return item;
                            }
                        } else if(plugin.Instance is QTPlugin.IBarMultipleCustomItems cItems) {
                            QTPlugin.DisplayStyle dStyle = ShowTextLabel && cbi.TextLabelEnabled ?
                                QTPlugin.DisplayStyle.ImageAndText :
                                QTPlugin.DisplayStyle.Image;
                            // Each button of the same multiple-item plugin gets its own index from
                            // the manager. When the index is 0, Initialize runs first with the
                            // saved item order, or with null if none is saved.
                            int index = explorerManager.PluginManager.IncrementBackgroundMultiple(pi);
                            if(index == 0) {
                                int[]? order = null;
                                if(explorerManager.PluginManager.TryGetMultipleOrder(pi.PluginID, out List<int> orderSaved)) {
                                    order = orderSaved.ToArray();
                                }
                                cItems.Initialize(order);
                            }
                            ToolStripItem? item = cItems.CreateItem(largeIcon, dStyle, index);
                            if(item is not null) {
                                item.Tag = cbi;
                                if(string.IsNullOrEmpty(cbi.DisplayText)) {
                                    cbi.DisplayText = item.Text;
                                }
                                Bitmap? img = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
                                if(img is not null) {
                                    item.ImageScaling = ToolStripItemImageScaling.None;
                                    item.Image = img;
                                }
                                // The index is stored so LoadPluginDefaultImageFromItem can later
                                // notify the plugin with the right item index.
                                dicPluginCustomItem[item] = index;
                                NotifyCustomButtonIconSize(plugin, index);
                                return item;
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                PluginManager.HandlePluginException(ex, hwndExplorer, cbi.PluginID, "Loading plugin button.");
            }
            return null;
        }
        /// <summary>
        /// Every loaded plugin whose ID does not appear among the bar's plugin buttons is unloaded.
        /// Duplicate IDs in the list do not change the Contains test.
        /// </summary>
        private void UnloadPluginsOnCreation() {
            List<string> plugins = CommandButtonManager.PluginItems.Select(cbi => cbi.PluginID).ToList();
            foreach(Plugin plugin in explorerManager.PluginManager.Plugins) {
                if(!plugins.Contains(plugin.PluginInformation.PluginID)) {
                    UnloadPluginCore(plugin);
                }
            }
        }
        /// <summary>
        /// Expendable plugins are destroyed through the manager. Resident and Background plugins
        /// are only closed with Hide and stay registered. Other plugin types are left alone. Close
        /// failures are reported under the plugin's Name rather than its ID.
        /// </summary>
        private void UnloadPluginCore(Plugin p) {
            if(p.PluginInformation.PluginType == QTPlugin.PluginType.Expendable) {
                explorerManager.PluginManager.UnloadPluginInstance(p.PluginInformation.PluginID, QTPlugin.EndCode.Destroy);
            } else if(p.PluginInformation.PluginType == QTPlugin.PluginType.Resident || p.PluginInformation.PluginType == QTPlugin.PluginType.Background) {
                try {
                    p.Instance?.Close(QTPlugin.EndCode.Hide);
                } catch(Exception ex) {
                    PluginManager.HandlePluginException(ex, hwndExplorer, p.PluginInformation.Name, "Closing plugin button. (EndCode.Hidden)");
                }
            }
        }
        /// <summary>
        /// Only the toolbar's top-level items are scanned. Matching uses reference equality of the
        /// plugin client, and every matching button is updated rather than just the first. The
        /// return value tells whether any button matched. The tooltip is refreshed on each match,
        /// and the image only when fRefreshImage is set.
        /// </summary>
        public bool UpdatePluginButton(QTPlugin.IBarButton barButton, bool fEnabled, bool fRefreshImage) {
            bool found = false;
            foreach(ToolStripItem tsi in toolStrip.Items) {
                if(tsi is ICommandButton icb && icb.ButtonInfo is not null && icb.ButtonInfo.Type == CommandType.PlugIn && (object?)icb.PluginClient == barButton) {
                    UpdateItem(tsi, fEnabled, fEnabled);
                    tsi.ToolTipText = barButton.Text;
                    if(fRefreshImage) {
                        tsi.Image = LoadImageForPluginItem(icb.PluginClient, icb.ButtonInfo);
                    }
                    found = true;
                }
            }
            return found;
        }
        /// <summary>
        /// The sender is the plugin's dropdown, and its OwnerItem is the button that carries the
        /// plugin client. A left click is forwarded to OnDropDownItemClick.
        /// </summary>
        private void pluginDropDown_ItemClicked(object? sender, ToolStripItemClickedEventArgs e) {
            ICommandButton? icb = ((ToolStripDropDown)sender!).OwnerItem as ICommandButton;
            if(icb is not null && icb.ButtonInfo is not null) {
                QTPlugin.IBarDropButton? barDB = icb.PluginClient as QTPlugin.IBarDropButton;
                if(barDB is not null) {
                    try {
                        barDB.OnDropDownItemClick(e.ClickedItem!, MouseButtons.Left);
                    } catch(Exception ex) {
                        PluginManager.HandlePluginException(ex, hwndExplorer, icb.ButtonInfo.PluginID, "Dropdown menu is clicked.");
                    }
                }
            }
        }
        /// <summary>
        /// This is the same routing as the left-click handler, with MouseButtons.Right passed to
        /// the same plugin method.
        /// </summary>
        private void pluginDropDown_ItemRightClicked(object? sender, ItemRightClickedEventArgs e) {
            ICommandButton? icb = ((ToolStripDropDown)sender!).OwnerItem as ICommandButton;
            if(icb is not null && icb.ButtonInfo is not null) {
                QTPlugin.IBarDropButton? barDB = icb.PluginClient as QTPlugin.IBarDropButton;
                if(barDB is not null) {
                    try {
                        barDB.OnDropDownItemClick(e.ClickedItem!, MouseButtons.Right);
                    } catch(Exception ex) {
                        PluginManager.HandlePluginException(ex, hwndExplorer, icb.ButtonInfo.PluginID, "Dropdown menu is right clicked.");
                    }
                }
            }
        }
        /// <summary>
        /// The tooltip is hidden so it does not sit over the opening menu. Layout is suspended
        /// around the plugin's OnDropDownOpening so its changes are laid out once. ResumeLayout
        /// still runs when the plugin throws, because the exception is caught.
        /// </summary>
        private void pluginButton_DropDownOpening(object? sender, EventArgs e) {
            // ToolStripDropDownButton
            toolStrip.HideToolTip();
            ToolStripDropDownItem sddmb = (ToolStripDropDownItem)sender!;
            sddmb.DropDown.SuspendLayout();
            ICommandButton? icb = sddmb as ICommandButton;
            if(icb is not null && icb.ButtonInfo is not null) {
                QTPlugin.IBarDropButton? plugin = icb.PluginClient as QTPlugin.IBarDropButton;
                if(plugin is not null) {
                    try {
                        plugin.OnDropDownOpening((ToolStripDropDownMenu)sddmb.DropDown);
                    } catch(Exception ex) {
                        PluginManager.HandlePluginException(ex, hwndExplorer, icb.ButtonInfo.PluginID, "On dropdwon menu is showing.");
                    }
                }
            }
            sddmb.DropDown.ResumeLayout();
        }
        /// <summary>
        /// Shared by the split button's ButtonClick and the plain button's Click.
        /// </summary>
        private void pluginButton_ButtonClick(object? sender, EventArgs e) {
            ToolStripItem? button = sender as ToolStripItem;
            ICommandButton? icb = button as ICommandButton;
            if(icb is not null && icb.ButtonInfo is not null) {
                QTPlugin.IBarButton? plugin = icb.PluginClient as QTPlugin.IBarButton;
                if(plugin is not null) {
                    try {
                        plugin.OnButtonClick();
                    } catch(Exception ex) {
                        PluginManager.HandlePluginException(ex, hwndExplorer, icb.ButtonInfo.PluginID, "On button clicked.");
                    }
                }
            }
        }
        /// <summary>
        /// Items registered in dicPluginCustomItem are removed from the toolbar but not disposed;
        /// every other item is collected and disposed only after Items.Clear has detached it.
        /// Clearing the dictionary makes plugin indexes start fresh. Disposing the old container
        /// also disposes the components it holds before a new one is made.
        /// </summary>
        private void ClearToolStripItems() {
            tsbTopMost = null;
            tssbPreviewStopMedia = null;
            // Keys are ToolStrip Items (sequential plugins), values are indexes of their respective plugins.
            List<ToolStripItem> trash = new List<ToolStripItem>();
            foreach(ToolStripItem item in toolStrip.Items) {
                if(!dicPluginCustomItem.ContainsKey(item)) {
                    trash.Add(item);
                }
            }
            toolStrip.Items.Clear();
            dicPluginCustomItem.Clear();
            foreach(ToolStripItem item in trash) {
                item.Dispose();
            }
            if(dropDownTrashBin is not null) {
                dropDownTrashBin.Dispose();
            }
            dropDownTrashBin = new Container();
        }
        /// <summary>
        /// Every bitmap created into ImageTrash is disposed and the list is emptied. Any item still
        /// showing one of these images is left with a disposed bitmap.
        /// </summary>
        private void ClearImageCache() {
            ImageTrash.ForEach(b => { b.Dispose(); });
            ImageTrash.Clear();
        }
    }
}
