/*
 * Builds the toolbar buttons and menu items for the command bar's built-in, file, group and
 * scripting commands. Each command is described by a CommandButtonInfo. The builders choose a
 * plain button, a drop-down button or a split button from its SubType. For menu entries,
 * CreateSubItem picks a per-type builder and may then attach a sub-menu. Sub-menus come from three
 * sources: the subfolder/group-file tip for expanded folders and groups, a cached drop-down for
 * the four list-style built-ins, or a default drop-down that starts with a dummy item. The
 * built-in drop-downs are created once and kept in fields, so every later request returns the same
 * menu with the same handlers.
 */
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QTPlugin;
using Timer = System.Windows.Forms.Timer;

namespace PritaNix {
    internal sealed partial class CommandControl : DpiAwareControl {

        #region BuiltIn CommandMenu
        /// <summary>
        /// Returns the drop-down for a list-style built-in command and creates it on first use.
        /// Each menu is stored in its own field, so handlers are attached only once and later calls
        /// reuse the same instance. Any ID not matched below falls through to the Group menu.
        /// </summary>
        private ToolStripDropDown CreateBuiltInDropDown(CommandButtonInfo cbi) {
            switch((BuiltinCommandID)cbi.CommandID) {
                case BuiltinCommandID.Group:
                default: {
                        // The null check makes this lazy and single-instance; without it, each
                        // call would build a new menu and subscribe the handlers again.
                        if(ddmrGroupButton == null) {
                            ddmrGroupButton = new DropDownMenuEx(components, true, false) {
                                ImageList = Graphic.ImageList,
                                IncrementalSelector = IncrementalSelector,
                                ExplorerHandle = hwndExplorer,
                                ReorderEnabled = true,
                                Renamable = true
                            };
                            // The "groupsManagement" key is added to ProhibitedKey on the group
                            // menu.
                            ddmrGroupButton.ProhibitedKey.Add("groupsManagement");

                            // The group menu gets middle-click, rename and reorder handlers on top
                            // of the shared click, close and key handlers.
                            ddmrGroupButton.ItemRightClicked += MenuUtility.GroupMenu_ItemRightClicked;
                            ddmrGroupButton.ItemMiddleClicked += groupButtonDropDown_ItemMiddleClicked;
                            ddmrGroupButton.ReorderFinished += builtInCommandDropDowns_ReorderFinished;
                            ddmrGroupButton.ItemClicked += builtInCommandDropDowns_ItemClicked;
                            ddmrGroupButton.Closed += builtInCommandDropDowns_Closed;
                            ddmrGroupButton.Renaming += MenuUtility.GroupMenu_Renaming;
                            ddmrGroupButton.Renamed += MenuUtility.GroupMenu_Renamed;
                            ddmrGroupButton.PreviewKeyDown += builtInCommandDropDowns_PreviewKeyDown;
                        }
                        return ddmrGroupButton;
                    }
                case BuiltinCommandID.RecentTab: {
                        if(ddmrRecentlyClosed == null) {
                            // The recently-closed-tab menu has reordering turned off, and unlike
                            // the group and launcher menus it gets no rename handlers.
                            ddmrRecentlyClosed = new FolderDropDownMenu(components, true, false, true, Handle, true, false, true) {
                                ImageList = Graphic.ImageList,
                                IncrementalSelector = IncrementalSelector,
                                ReorderEnabled = false
                            };
                            ddmrRecentlyClosed.ItemRightClicked += builtInCommandDropDowns_ItemRightClicked;
                            ddmrRecentlyClosed.ItemClicked += builtInCommandDropDowns_ItemClicked;
                            ddmrRecentlyClosed.Closed += builtInCommandDropDowns_Closed;
                            ddmrRecentlyClosed.PreviewKeyDown += builtInCommandDropDowns_PreviewKeyDown;
                        }
                        return ddmrRecentlyClosed;
                    }
                case BuiltinCommandID.AppLauncher: {
                        if(ddmrAppLauncherButton == null) {
                            // The launcher menu is the only one here that takes drops. DropToMenu
                            // and QueryDropDescription let items be dragged onto it.
                            ddmrAppLauncherButton = new FolderDropDownMenu(components, false, false, true, Handle, false, true, false) {
                                ImageList = Graphic.ImageList,
                                IncrementalSelector = IncrementalSelector,
                                ReorderEnabled = true,
                                ExplorerHandle = hwndExplorer,
                                Name = "Software\\Zenrabex\\EvbeTec\\AppLauncher",
                                Renamable = true
                            };
                            ddmrAppLauncherButton.ItemRightClicked += builtInCommandDropDowns_ItemRightClicked;
                            ddmrAppLauncherButton.ReorderFinished += builtInCommandDropDowns_ReorderFinished;
                            ddmrAppLauncherButton.ItemClicked += builtInCommandDropDowns_ItemClicked;
                            ddmrAppLauncherButton.Closed += builtInCommandDropDowns_Closed;
                            ddmrAppLauncherButton.Renaming += MenuUtility.ApplicationLauncherMenu_Renaming;
                            ddmrAppLauncherButton.Renamed += MenuUtility.ApplicationLauncherMenu_Renamed;
                            ddmrAppLauncherButton.DropToMenu += AppLauncherDropDowns_DropToMenu;
                            ddmrAppLauncherButton.QueryDropDescription += AppLauncherDropDowns_QueryDropDescription;
                        }
                        return ddmrAppLauncherButton;
                    }
                case BuiltinCommandID.RecentFile: {
                        if(ddmrRecentFiles == null) {
                            // The recent-files menu sets DragParentWindow and hooks mouse-down and
                            // drag-move, so its entries can be dragged out toward the Explorer
                            // window.
                            ddmrRecentFiles = new DropDownMenuEx(components) {
                                ImageList = Graphic.ImageList,
                                IncrementalSelector = IncrementalSelector,
                                ReorderEnabled = false,
                                DragParentWindow = hwndExplorer
                            };
                            ddmrRecentFiles.MenuMouseDown += MenuUtility.RecentFileMenu_MenuMouseDown;
                            ddmrRecentFiles.MenuDragMove += MenuUtility.RecentFileMenu_MenuDragMove;
                            ddmrRecentFiles.ItemRightClicked += builtInCommandDropDowns_ItemRightClicked;
                            ddmrRecentFiles.ItemClicked += builtInCommandDropDowns_ItemClicked;
                            ddmrRecentFiles.Closed += builtInCommandDropDowns_Closed;
                            ddmrRecentFiles.PreviewKeyDown += builtInCommandDropDowns_PreviewKeyDown;
                        }
                        return ddmrRecentFiles;
                    }
            }
        }

        /// <summary>
        /// Reports whether adding this built-in would duplicate one already on the toolbar.
        /// Separators may repeat freely, so they always return false. Any other ID returns true
        /// once a toolbar item already carries it.
        /// </summary>
        private bool IsForbiddenBuiltinDuplication(BuiltinCommandID id) {
            if(id == BuiltinCommandID.Separator) {
                return false;
            }
            return this.searchBuiltinCommandInToolStrip(id);
        }

        /// <summary>
        /// 指定された組み込みコマンドがツールストリップ内にあるかをチェック
        /// </summary>
        private bool searchBuiltinCommandInToolStrip(BuiltinCommandID id) {
            // Linear scan of the current toolbar items. Items without a CommandButtonInfo, and
            // non-built-in items, are skipped.
            foreach(ToolStripItem item in this.toolStrip.Items) {
                CommandButtonInfo checkInfo = GetCommandButtonInfoFromItem(item);
                if(checkInfo != null && checkInfo.Type == CommandType.BuiltIn && checkInfo.BuiltinCommand == id) {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Command Button
        /// <summary>
        /// Builds the toolbar item for a file or folder command. It first resolves the shell item
        /// to work out the label, icon, tooltip, status text and enabled state. It then wraps them
        /// in a plain, drop-down or split button according to SubType. Text, tooltip and status
        /// start from the stored values and are replaced only when the shell item resolves.
        /// </summary>
        private ToolStripItem CreateFileButton(CommandButtonInfo cbi) {
            byte[] idl;
            Bitmap bmp;
            string text = cbi.DisplayText;
            string tooltip = cbi.TooltipText;
            string statusbar = cbi.StatusText;
            bool enabled = true;
            // The shell item is disposed at the end of the using block, so its IDL is copied into
            // idl here for the later CreateDirectoryDropDown call.
            using(ShellItem shi = cbi.CreateShellItemSimpleOnFail(hwndExplorer)) {
                if(shi.Available) {
                    idl = shi.IDL;
                    bmp = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
                    string path = shi.Path;
                    // Namespace paths are not readable file-system paths, so the shell display
                    // name takes their place in the drive test and the tooltip.
                    if(PathString.IsNamespace(path)) {
                        path = shi.DisplayName;
                    }
                    bool defaultDrive = false;
                    // Removable drives are special-cased. A drive that is not ready is disabled,
                    // and a drive's volume label can replace the stored caption.
                    if(PathString.IsDrive(path) && shi.IsRemovable) {
                        // Show Volume Name atop displayname
                        try {
                            if((enabled = DriveMonitor.IsReady(path))) { // dead network driveは重いので、動いている時だけ変える。
                                // A known volume serial maps to a saved label. That label becomes
                                // the button text, and defaultDrive makes the tooltip's first line
                                // use it instead of the stored caption.
                                if(CommandButtonManager.dicVolumeDisplayNames.TryGetValue(PathString.GetVolumeSerialNumber(path), out string volName)) {
                                    defaultDrive = true;
                                    text = volName;
                                }
                                else {
                                    string assumedRemovableDriveName = PathString.GetDefaultRemovableDriveDisplayName(path, shi.DisplayName);
                                    // If the stored caption equals the generated default name for
                                    // this removable drive, the live shell display name is shown
                                    // instead, so the text follows the drive's current name.
                                    if(cbi.DisplayText == assumedRemovableDriveName) {
                                        text = shi.DisplayName;
                                    }
                                }
                            }
                        }
                        catch {
                            // Any failure while querying the drive leaves the button disabled
                            // rather than letting the exception escape.
                            enabled = false;
                        }
                    }
                    else if(cbi.IsSlow == false) {
                        // Non-removable targets are validated only when the command is not flagged
                        // slow, which avoids a possibly costly check.
                        if(!shi.Validate()) {
                            enabled = false;
                        }
                    }
                    // The tooltip is empty when a text label is shown or the caption already
                    // equals the path. Otherwise it is caption, path and shell info tip on
                    // separate lines; the info tip is skipped for slow or disabled targets. For
                    // example, caption "Work", path "C:\Work" and an enabled target give
                    // "Work\r\nC:\Work\r\n<info tip>", and a status text of "Work, C:\Work, <info
                    // tip>".
                    tooltip = (cbi.TextLabelEnabled || cbi.DisplayText == path) ? string.Empty :
                    ((defaultDrive) ? text + "\r\n" : cbi.DisplayText + "\r\n") +
                        path +
                        ((cbi.IsSlow || !enabled) ? string.Empty : "\r\n" + ShellMethods.GetShellInfoTipText(shi.PIDL));
                    statusbar = tooltip.Replace("\r\n", ", ");
                }
                else {
                    // For an unresolved target: no IDL, the unknown icon, and the raw path as the
                    // tooltip. The button stays enabled only for network paths; the status text
                    // keeps its stored value.
                    idl = null;
                    bmp = commandBarImageCache.GetUnknownIcon(IconSize, ImageTrash);
                    tooltip = cbi.Path;
                    enabled = PathString.IsNetwork(cbi.Path);
                }
            }

            switch(cbi.SubType) {
                case CommandSubType.DropDown: {
                    ToolStripDropDownButtonSB ddb = new ToolStripDropDownButtonSB(cbi) {
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Text = text,
                        ToolTipText = tooltip,
                        StatusText = statusbar,
                        Image = bmp,
                        Enabled = enabled || !cbi.ExpandTypeDependentMembers
                    };
                    // SetExtraButtonSize is called with the icon size and toolbar orientation.
                    ddb.SetExtraButtonSize(IconSize, IsVertical);

                    if(cbi.ExpandTypeDependentMembers) {
                        if(cbi.IsGroupFile) {
                            // Group files get a drop-down built from the file's group entries.
                            // Other targets get a listing of the folder addressed by idl, which is
                            // null when the target did not resolve.
                            ddb.DropDown = CreateSubDirTip().CreateGroupFileDropDown(new GroupFileResolver(cbi.Path), TipSource);
                        }
                        else {
                            ddb.DropDown = CreateSubDirTip().CreateDirectoryDropDown(idl, TipSource);
                        }
                    }
                    else {
                        // With type-dependent expansion off, the drop-down holds the command's own
                        // sub-items. It starts with a placeholder filled by
                        // commandButtonDropDown_Opening.
                        ddb.DropDown = CreateDefaultCommandDropDown();
                    }
                    return ddb;
                }
                case CommandSubType.Split: {
                    ToolStripSplitDropDownButtonSB ddb = new ToolStripSplitDropDownButtonSB(cbi) {
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Text = text,
                        ToolTipText = tooltip,
                        StatusText = statusbar,
                        Image = bmp,
                        ButtonEnabled = enabled,
                        DropDownButtonEnabled = enabled || !cbi.ExpandTypeDependentMembers
                    };
                    ddb.SetExtraButtonSize(IconSize, IsVertical);

                    if(cbi.ExpandTypeDependentMembers) {
                        if(cbi.IsGroupFile) {
                            ddb.DropDown = CreateSubDirTip().CreateGroupFileDropDown(new GroupFileResolver(cbi.Path), TipSource);
                        }
                        else {
                            ddb.DropDown = CreateSubDirTip().CreateDirectoryDropDown(idl, TipSource);
                        }
                    }
                    else {
                        ddb.DropDown = CreateDefaultCommandDropDown();
                    }
                    return ddb;
                }
            }
            // ボタンのデザイン設定
            return new ToolStripButtonSB(cbi) {
                DisplayStyle = MakeItemDisplayStyle(cbi),
                Text = text,
                ToolTipText = tooltip,
                StatusText = statusbar,
                Image = bmp,
                Enabled = enabled
            };
        }

        /// <summary>
        /// Builds the toolbar item for a group command. The tooltip and status text name the groups
        /// and give their total member count, and the button is disabled only when no group names
        /// are stored.
        /// </summary>
        private ToolStripItem CreateGroupButton(CommandButtonInfo cbi) {
            Bitmap icon = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);

            bool hasMember = true;
            string itemText = cbi.DisplayText ?? string.Empty;
            string tooltip, statbar;
            // Only groups that GroupManager can resolve add to the item total. Names that are not
            // found still appear in the list.
            if(cbi.GroupNames != null) {
                int groups = 0, items = 0;
                string names = string.Empty;
                foreach(string name in cbi.GroupNames) {
                    ++groups;
                    names += name + ", ";
                    if(GroupManager.TryGet(name, out var groupItem)) {
                        items += groupItem.Items.Count;
                    }
                }
                // Names are joined with ", " and the trailing separator is trimmed. For example,
                // groups A (3 items) and B (2 items) give "A, B" and a total of 5, which is
                // formatted through the plural resource.
                names = names.TrimEnd(',', ' ');
                string text = StringResources.PluralizeWithFormat(StringResources.Global._Global[0], items);
                tooltip = StringResources.VersatileBar.Menu[21] + names + "\r\n" + text;
                statbar = StringResources.VersatileBar.Menu[21] + names + ", " + text;

                // Without a caption, the first group name becomes the button text. The loop only
                // reads the first element of the collection.
                if(string.IsNullOrEmpty(itemText)) {
                    foreach(var name in cbi.GroupNames) {
                        itemText = name;
                        break;
                    }
                }
            }
            else {
                hasMember = false;
                // A null name list yields a fixed "No members." text and disables the plain button
                // and the split button's main half.
                tooltip = statbar = StringResources.VersatileBar.Menu[21] + "No members.";
            }

            switch(cbi.SubType) {
                case CommandSubType.DropDown: {
                    var ddb = new ToolStripDropDownButtonSB(cbi) {
                        Text = itemText,
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Image = icon,
                        Enabled = hasMember || !cbi.ExpandTypeDependentMembers,
                        StatusText = statbar,
                        ToolTipText = tooltip
                    };
                    ddb.SetExtraButtonSize(IconSize, IsVertical);

                    if(cbi.ExpandTypeDependentMembers) {
                        // When expanded, the drop-down lists the members of all the named groups
                        // through one resolver built from those names.
                        ddb.DropDown = CreateSubDirTip().CreateGroupFileDropDown(new GroupFileResolver(GroupItemInfo.FromNames(cbi.GroupNames)), TipSource);
                    }
                    else {
                        ddb.DropDown = CreateDefaultCommandDropDown();
                    }
                    return ddb;
                }
                case CommandSubType.Split: {
                    var ddb = new ToolStripSplitDropDownButtonSB(cbi) {
                        Text = itemText,
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Image = icon,
                        ButtonEnabled = hasMember,
                        DropDownButtonEnabled = hasMember || !cbi.ExpandTypeDependentMembers,
                        StatusText = statbar,
                        ToolTipText = tooltip
                    };
                    ddb.SetExtraButtonSize(IconSize, IsVertical);

                    if(cbi.ExpandTypeDependentMembers) {
                        ddb.DropDown = CreateSubDirTip().CreateGroupFileDropDown(new GroupFileResolver(GroupItemInfo.FromNames(cbi.GroupNames)), TipSource);
                    }
                    else {
                        ddb.DropDown = CreateDefaultCommandDropDown();
                    }
                    return ddb;
                }
            }
            return new ToolStripButtonSB(cbi) {
                DisplayStyle = MakeItemDisplayStyle(cbi),
                Text = itemText,
                Image = icon,
                Enabled = hasMember,
                ToolTipText = tooltip,
                StatusText = statbar
            };
        }

        /// <summary>
        /// Builds the toolbar item for a scripting command. Only icon, display style, tooltip and
        /// status text are set here, and any drop-down form always gets the default sub-command
        /// drop-down.
        /// </summary>
        private ToolStripItem CreateScriptingCommandButton(CommandButtonInfo cbi) {
            Bitmap icon = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, false);
            switch(cbi.SubType) {
                case CommandSubType.DropDown: {
                    var ddb = new ToolStripDropDownButtonSB(cbi) {
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Image = icon,
                        StatusText = cbi.StatusText,
                        ToolTipText = cbi.TooltipText
                    };
                    ddb.SetExtraButtonSize(IconSize, IsVertical);
                    ddb.DropDown = CreateDefaultCommandDropDown();
                    return ddb;
                }
                case CommandSubType.Split: {
                    var ddb = new ToolStripSplitDropDownButtonSB(cbi) {
                        DisplayStyle = MakeItemDisplayStyle(cbi),
                        Image = icon,
                        StatusText = cbi.StatusText,
                        ToolTipText = cbi.TooltipText
                    };
                    ddb.SetExtraButtonSize(IconSize, IsVertical);
                    ddb.DropDown = CreateDefaultCommandDropDown();
                    return ddb;
                }
            }
            return new ToolStripButtonSB(cbi) {
                DisplayStyle = MakeItemDisplayStyle(cbi),
                Image = icon,
                StatusText = cbi.StatusText,
                ToolTipText = cbi.TooltipText
            };
        }
        #endregion

        #region Command MenuItem
        /// <summary>
        /// Builds one menu entry for a sub-command and, for non-Normal subtypes, attaches a
        /// sub-menu. It returns null for built-ins that have no menu form, since
        /// CreateBuiltinMenuItem returns null for those.
        /// </summary>
        private ToolStripItem CreateSubItem(CommandButtonInfo cbiSub, DropDownMenuEx ddmr) {
            ToolStripItem item = null;
            switch(cbiSub.Type) {
                case CommandType.BuiltIn:
                    item = CreateBuiltinMenuItem(cbiSub);
                    // Built-ins that already bring their own menu, or that are plain entries, are
                    // returned as built. Other built-ins go on to the drop-down step.
                    if(CommandButtonInfo.BuiltInSubCommandHasMenu(cbiSub.BuiltinCommand) || cbiSub.SubType == CommandSubType.Normal) {
                        return item;
                    }
                    break;
                case CommandType.Group:
                    item = CreateGroupMenuItem(cbiSub, ddmr);
                    break;
                case CommandType.File:
                    item = CreateFileMenuItem(cbiSub);
                    break;
                case CommandType.ScriptingCommand:
                    item = CreateScriptingCommandMenuItem(cbiSub);
                    break;
            }
            if(cbiSub.SubType == CommandSubType.Normal) {
                return item;
            }

            // Only enabled menu items get a sub-menu. Disabled entries and separators are returned
            // unchanged.
            if(item is ToolStripMenuItem menuitem && menuitem.Enabled == true) {
                ToolStripDropDown dd = null;
                if(cbiSub.ExpandTypeDependentMembers) {
                    if(cbiSub.IsGroupFile) {
                        dd = CreateSubDirTip().CreateGroupFileDropDown(new GroupFileResolver(cbiSub.Path), TipSource);
                    }
                    else if(cbiSub.IsFolder) {
                        dd = CreateSubDirTip().CreateDirectoryDropDown(cbiSub.IDL, TipSource);
                    }
                    else if(cbiSub.Type == CommandType.Group) {
                        return item;
                    }
                }
                else {
                    // A default sub-command drop-down is attached only when there are sub-items.
                    // Otherwise dd stays null, so the item is left with no drop-down.
                    if(cbiSub.SubItems != null && cbiSub.SubItems.Count > 0) {
                        dd = CreateDefaultCommandDropDown();
                    }
                }
                // This assignment replaces any drop-down the item already had, including the
                // multi-group menu set up by CreateGroupMenuItem.
                menuitem.DropDown = dd;
            }
            return item;
        }

        /// <summary>
        /// Builds the menu entry for a group command. A null name list, a missing group or an empty
        /// group gives a disabled placeholder.
        /// </summary>
        private ToolStripItem CreateGroupMenuItem(CommandButtonInfo cbiSub, DropDownMenuEx ddmr) {
            if(cbiSub.GroupNames != null) {
                // A single group, or any Normal entry, is shown as one item built from the first
                // group only. Type-dependent expansion is requested only when the subtype is not
                // Normal.
                if(cbiSub.GroupNames.Length == 1 || cbiSub.SubType == CommandSubType.Normal) {
                    if(cbiSub.GroupNames.Length > 0 && GroupManager.TryGet(cbiSub.GroupNames[0], out GroupItemInfo gii) && gii.Items.Count > 0) {
                        var qmi = MenuUtility.CreateGroupItemCore(ddmr, gii,
                            new ToolStripItemClickedEventHandler(this.groupSubItems_Click),
                            new EventHandler<ItemRightClickedEventArgs>(this.builtInCommandDropDowns_ItemRightClicked),
                            new EventPack(CreateSubDirTip, TipSource) {
                                TargetView = cbiSub.TargetView
                            },
                            cbiSub.ExpandTypeDependentMembers && cbiSub.SubType != CommandSubType.Normal,
                            Config.Bool(Scts.GroupFolderMenuForSubItems));
                        // The stored caption and button info overwrite what the core builder set,
                        // so the later click handlers can reach the command's TargetView.
                        qmi.Text = cbiSub.DisplayText;
                        qmi.ButtonInfo = cbiSub;
                        return qmi;
                    }
                    return new QMenuItem(cbiSub) { Enabled = false };
                }
                else {
                    // Several groups become a sub-menu with one entry per name. Missing or empty
                    // groups still take a slot, as disabled placeholders.
                    var rootDD = new DropDownMenuEx((IContainer)null);
                    foreach(var groupName in cbiSub.GroupNames) {
                        if(GroupManager.TryGet(groupName, out GroupItemInfo gii) && gii.Items.Count > 0) {
                            var qmi = MenuUtility.CreateGroupItemCore(rootDD, gii,
                                new ToolStripItemClickedEventHandler(this.groupSubItems_Click),
                                new EventHandler<ItemRightClickedEventArgs>(this.builtInCommandDropDowns_ItemRightClicked),
                                new EventPack(CreateSubDirTip, TipSource) {
                                    TargetView = cbiSub.TargetView
                                },
                                cbiSub.ExpandTypeDependentMembers,
                                Config.Bool(Scts.GroupFolderMenuForSubItems));
                            rootDD.Items.Add(qmi);
                        }
                        else {
                            QMenuItem qmi = new QMenuItem(cbiSub) { Enabled = false };
                            rootDD.Items.Add(qmi);
                        }
                    }
                    // The count is zero only when the name array is empty. In that case the unused
                    // menu is disposed and a disabled placeholder is returned.
                    if(rootDD.Items.Count > 0) {
                        rootDD.ItemClicked += groupItemRootDropDown_ItemClicked;
                        rootDD.ImageList = Graphic.ImageList;
                        return new QMenuItem(cbiSub) {
                            DropDown = rootDD,
                            ImageKey = rootDD.Items[0].ImageKey
                        };
                    }
                    else {
                        rootDD.Dispose();
                        return new QMenuItem(cbiSub) { Enabled = false };
                    }
                }
            }
            else {
                return new QMenuItem(cbiSub) { Enabled = false };
            }
        }

        /// <summary>
        /// Handles a click on a group inside a multi-group sub-menu. It closes the whole menu
        /// chain, then opens that group through the Group command aimed at the parent entry's
        /// TargetView. Clicks whose item or owner is not a QMenuItem are ignored.
        /// </summary>
        private void groupItemRootDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem is QMenuItem item) {
                if(item.OwnerItem is QMenuItem rootItem) {
                    var gii = item.GroupItemInfo;
                    item.GetRootDropDown().Close(ToolStripDropDownCloseReason.ItemClicked);
                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.Group, gii.Name, BarCommandOptions.None) {
                        TargetView = rootItem.ButtonInfo.TargetView
                    });
                }
            }
        }

        /// <summary>
        /// Builds the menu form of a built-in command. Separators map to a separator, and the four
        /// list-style commands reuse their cached drop-downs. WindowOpacity and FilterBox return
        /// null because they have no menu form. All other IDs get a plain item with icon, tooltip
        /// and status text.
        /// </summary>
        private ToolStripItem CreateBuiltinMenuItem(CommandButtonInfo cbi) {
            switch((BuiltinCommandID)cbi.CommandID) {
                case BuiltinCommandID.Separator:
                    return new ToolStripSeparatorEx();
                case BuiltinCommandID.Group:
                case BuiltinCommandID.RecentTab:
                case BuiltinCommandID.AppLauncher:
                case BuiltinCommandID.RecentFile:
                    return CreateBuiltInDropDownMenuItem(cbi);
                case BuiltinCommandID.WindowOpacity:
                case BuiltinCommandID.FilterBox:
                    return null;
            }
            QMenuItem item = new QMenuItem(cbi);
            LoadImageForMenuItem(item);
            item.ToolTipText = CommandBarImageHelper.MakeBuiltinTooltipStr(cbi.CommandID);
            item.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
            if(cbi.BuiltinCommand == BuiltinCommandID.MiscTool) {
                // MiscTool gets its clipboard and hash sub-menu, and StopPreview gets its
                // preview-type sub-menu in submenu form.
                item.DropDown = CreateBuiltinMenuDropDownMiscTool();
            }
            else if(cbi.BuiltinCommand == BuiltinCommandID.StopPreview) {
                item.DropDown = CreateBuiltinMenuDropDownStopPreview(true);
                item.DropDownOpening += builtInCommandItems_DropDownOpening;
            }
            return item;
        }

        #region ToolStripDropDown Creator
        /// <summary>
        /// Creates the MiscTool sub-menu of six copy and hash commands. There is no image margin,
        /// and a check margin appears only when the renderer requires one.
        /// </summary>
        private ToolStripDropDown CreateBuiltinMenuDropDownMiscTool() {
            DropDownMenuBase ddmr = new DropDownMenuBase(components) {
                ShowCheckMargin = RendererProvider.RequiresCheckMargin,
                ShowImageMargin = false
            };
            ddmr.Items.AddRange(new ToolStripItem[] {
                new QMenuItem(StringResources.ButtonBar.Menu[2], BarCommand.ClipboardSelectionPaths),
                new QMenuItem(StringResources.ButtonBar.Menu[3], BarCommand.ClipboardSelectionNames),
                new QMenuItem(StringResources.ButtonBar.Menu[4], BarCommand.ClipboardCurrentPath),
                new QMenuItem(StringResources.ButtonBar.Menu[5], BarCommand.ClipboardCurrentName),
                new QMenuItem(StringResources.ButtonBar.Menu[6], BarCommand.ShowHashWindowForSelection),
                new QMenuItem(StringResources.ButtonBar.Menu[7], BarCommand.ClipboardAllTabPaths)
            });
            bool details = Config.Bool(Scts.ShowTooltip) && Config.Bool(Scts.DetailTooltip);
            // Each entry's status text comes from the tooltip resources at its index offset by
            // IconSizeSmall24, so these entries must stay in the same order as those resources.
            for(int i = 0; i < ddmr.Items.Count; ++i) {
                if(ddmr.Items[i] is QMenuItem item) {
                    item.StatusText = StringResources.ButtonBar.Tooltip[i + IconSizeSmall24];
                    // Tooltips repeat the status text only when both tooltips and detailed
                    // tooltips are enabled.
                    if(details) {
                        item.ToolTipText = item.StatusText;
                    }
                }
            }
            ddmr.ItemClicked += copyButtonDropDown_ItemClicked;
            ddmr.Opening += copyButtonDropDown_Opening;
            ddmr.Closed += builtInCommandDropDowns_Closed;
            // Registering with the status-bar helper lets hovered entries show their StatusText in
            // the status bar.
            explorerManager.StatusbarMessageHelper.Subscribe<DropDownMenuBase>(ddmr);
            return ddmr;
        }

        /// <summary>
        /// Creates the stop-preview sub-menu with one entry each for pictures, movies and text. In
        /// submenu form it starts with the general StopPreview entry and a separator.
        /// </summary>
        private ToolStripDropDown CreateBuiltinMenuDropDownStopPreview(bool fSubItem = false) {
            DropDownMenuBase ddmr = new DropDownMenuBase(components);
            if(fSubItem) {
                ddmr.Items.AddRange(new ToolStripItem[] {
                    new QMenuItem(PopupMenuCommand.StopPreview, MenuGenre.CommandBarBuilin, StringResources.ButtonBar.Buttons[22], StringResources.ButtonBar.Tooltip[22], null),
                    new ToolStripSeparatorEx()
                });
            }
            ddmr.Items.AddRange(new ToolStripItem[] {
                new QMenuItem(PopupMenuCommand.StopPreviewPicture, MenuGenre.CommandBarBuilin, StringResources.ButtonBar.Menu[11], StringResources.ButtonBar.Tooltip[IconSizeSmall32], null),
                new QMenuItem(PopupMenuCommand.StopPreviewMovie, MenuGenre.CommandBarBuilin, StringResources.ButtonBar.Menu[12], StringResources.ButtonBar.Tooltip[33], null),
                new QMenuItem(PopupMenuCommand.StopPreviewText, MenuGenre.CommandBarBuilin, StringResources.ButtonBar.Menu[13], StringResources.ButtonBar.Tooltip[34], null)
            });
            ddmr.ItemClicked += builtInCommandDropDowns_ItemClicked;
            explorerManager.StatusbarMessageHelper.Subscribe<DropDownMenuBase>(ddmr);
            return ddmr;
        }
        #endregion

        /// <summary>
        /// 組み込み形式のDropDownMenuを含んでいたら追加する
        /// </summary>
        private QMenuItem CreateBuiltInDropDownMenuItem(CommandButtonInfo cbi) {
            var item = new QMenuItem(cbi);
            LoadImageForMenuItem(item);
            item.StatusText = CommandBarImageHelper.MakeBuiltinStatusbarStr(cbi.CommandID);
            item.DropDown = CreateBuiltInDropDown(cbi);
            // An empty drop-down gets a dummy entry so the item is treated as having sub-items.
            // This gives the DropDownOpening handler a chance to run and fill it.
            if(item.DropDown.Items.Count == 0) {
                item.DropDown.Items.Add(MenuUtility.CreateDummyItem(false));
            }
            item.DropDownOpening += builtInCommandItems_DropDownOpening;
            switch((BuiltinCommandID)cbi.CommandID) {
                case BuiltinCommandID.Group:
                    // The group item also stays enabled with no groups when group management
                    // entries are configured to show. The recent-file item is enabled when either
                    // of the two recent-file lists has entries.
                    item.Enabled = 0 < GroupManager.ItemCount || Config.Bool(Scts.GroupMenuManagementItems);
                    break;
                case BuiltinCommandID.RecentTab:
                    item.Enabled = 0 < RecentTabManager.ItemCount;
                    break;
                case BuiltinCommandID.AppLauncher:
                    item.Enabled = LauncherManager.ItemExists;
                    break;
                case BuiltinCommandID.RecentFile:
                    item.Enabled = RecentFileManager.ItemCount(false) > 0 || RecentFileManager.ItemCount(true) > 0;
                    break;
            }
            return item;
        }

        /// <summary>
        /// Creates Folder item as Context Menu Item
        /// </summary>
        private QMenuItem CreateFileMenuItem(CommandButtonInfo cbi) {
            // Unlike the toolbar button, the shell item is resolved with no owner window here.
            using(ShellItem shi = cbi.CreateShellItemSimpleOnFail(IntPtr.Zero)) {
                var qmi = new QMenuItem(cbi);
                if(shi.Available) {
                    qmi.IDL = shi.IDL;
                    qmi.Path = shi.Path;
                    LoadImageForMenuItem(qmi);
                    string path = shi.Path;
                    if(PathString.IsNamespace(path)) {
                        path = shi.DisplayName;
                    }
                    bool defaultDrive = false;
                    if(PathString.IsDrive(path) && shi.IsRemovable) {
                        try {
                            // Removable drives are enabled only when ready. A saved volume label,
                            // or the live display name replacing a default caption, sets the text
                            // as in CreateFileButton, and any failure disables the entry.
                            qmi.Enabled = DriveMonitor.IsReady(path);
                            if(qmi.Enabled) {
                                if(CommandButtonManager.dicVolumeDisplayNames.TryGetValue(PathString.GetVolumeSerialNumber(path), out string str)) {
                                    defaultDrive = true;
                                    qmi.Text = str;
                                }
                                else {
                                    string assumedRemovableDriveName = PathString.GetDefaultRemovableDriveDisplayName(path, shi.DisplayName);
                                    if(cbi.DisplayText == assumedRemovableDriveName) {
                                        qmi.Text = shi.DisplayName;
                                    }
                                }
                            }
                        }
                        catch {
                            qmi.Enabled = false;
                        }
                    }
                    else if(cbi.IsSlow == false) {
                        if(!shi.Validate()) {
                            qmi.Enabled = false;
                        }
                    }
                    // The detail line is empty when a text label is shown or the caption equals
                    // the path. When a saved volume label was applied, that label is used in place
                    // of the caption.
                    string sDetail = (cbi.TextLabelEnabled || cbi.DisplayText == path) ? string.Empty :
                        ((defaultDrive) ? qmi.Text + "\r\n" : cbi.DisplayText + "\r\n");
                    // The info tip is added only for enabled, non-slow targets. The status text is
                    // the tooltip with line breaks turned into ", ".
                    qmi.ToolTipText = sDetail + path + ((cbi.IsSlow || !qmi.Enabled) ? string.Empty : "\r\n" + ShellMethods.GetShellInfoTipText(shi.PIDL));
                    qmi.StatusText = qmi.ToolTipText.Replace("\r\n", ", ");
                }
                else {
                    qmi.Enabled = false;
                }
                return qmi;
            }
        }

        /// <summary>
        /// Creates Scripting-command item as Context Menu Item
        /// </summary>
        private QMenuItem CreateScriptingCommandMenuItem(CommandButtonInfo cbi) {
            var qmi = new QMenuItem(cbi);
            LoadImageForMenuItem(qmi);
            qmi.StatusText = cbi.StatusText;
            qmi.ToolTipText = cbi.TooltipText;
            return qmi;
        }

        /// <summary>
        /// Creates Default Command as Context Menu Item
        /// </summary>
        private ToolStripDropDown CreateDefaultCommandDropDown() {
            DropDownMenuEx ddmr = new DropDownMenuEx(null, false, false, false) {
                ImageList = Graphic.ImageList,
                IncrementalSelector = IncrementalSelector,
                Items = {
                    MenuUtility.CreateDummyItem(true)
                }
            };
            // Click, middle-click, right-click and drag handlers are attached here, so every
            // default drop-down behaves the same wherever it is attached.
            ddmr.Opening += commandButtonDropDown_Opening;
            ddmr.ItemClicked += commandButtonDropDown_ItemClicked;
            ddmr.ItemMiddleClicked += commandButtonDropDown_ItemMiddleClicked;
            ddmr.ItemRightClicked += commandButtonDropDown_ItemRightClicked;
            ddmr.MenuMouseDown += commandButtonDropDown_MenuMouseDown;
            ddmr.MenuDragMove += commandButtonDropDown_MenuDragMove;
            return ddmr;
        }
        #endregion

        #region Common Method
        /// <summary>
        /// サブフォルダ／グループメニュー直後に呼び出される。
        /// 任意の一部のサブアイテムが表示された直後に呼び出されるため、フェールセーフ目的の検査に使うことはできない。
        /// </summary>
        private void ValidateSubItemsOnOpening(IEnumerable<ICommandButton> items) {
        }
        #endregion
    }
}
