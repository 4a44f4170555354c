/*
 * Builds the ToolStrip items for launcher entries, groups, recently closed tabs and recent files
 * from the registry and from the group, recent-tab and recent-file managers. It also supplies the
 * handlers those menus wire up for renaming, removing, right-clicking and dragging. Launcher items
 * carry their backslash-separated registry path in Name, and the rename, icon and remove methods
 * split it with ParentName to find the key and value again. Group items carry their GroupItemInfo,
 * and removing one folder rebuilds the group from the paths that remain. Renaming runs in two
 * steps: a Renaming handler fills or cancels the edit, then the Renamed handler stores the new
 * name or cancels. Menu mode combines the InMenuLoop flag with the GUI thread flags from
 * GetGUIThreadInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Builds the menus the bars share (groups, recently closed tabs, recent files, launcher
    /// items) and handles what their items do when renamed, removed or right-clicked.
    /// </summary>
    internal static class MenuUtility {
        /// <summary>
        /// Text and Name given to the placeholder items made by CreateDummyItem.
        /// </summary>
        private const string DUMMY = "dummy";

        /// <summary>
        /// The program's own menu-loop flag; InMenuMode ORs it with the system's menu flag, and
        /// ExitMenuMode clears it.
        /// </summary>
        public static bool InMenuLoop { get; set; }

        /// <summary>
        /// True while a menu of this program or the shell is open on this thread.
        /// </summary>
        public static bool InMenuMode => InMenuLoop || (GetCurrentMenuState() & 0x4) != 0;

        public static void ExitMenuMode() {
            // Ends the calling thread's active system menu before the program's own flag is
            // cleared.
            EndMenu();
            InMenuLoop = false;
        }

        /// <summary>
        /// A placeholder that makes an empty drop-down show its arrow, so it can fill on opening.
        /// </summary>
        public static ToolStripItem CreateDummyItem(bool fEnabled = false) {
            // Disabled unless fEnabled is passed, so the placeholder cannot be clicked.
            return new ToolStripMenuItem(DUMMY) { Name = DUMMY, Enabled = fEnabled };
        }

        public static Point MakeRightClickedLocation(ItemRightClickedEventArgs e) {
            // e.Point is relative to the owning strip, so it is turned into screen coordinates; an
            // item with no owner falls back to the cursor position.
            ToolStrip owner = e.ClickedItem?.Owner;
            return owner == null ? Control.MousePosition : owner.PointToScreen(e.Point);
        }

        #region Launcher items

        /// <summary>
        /// The launcher items (folders as sub-menus) of the given key, "AppLauncher" at the top.
        /// </summary>
        public static List<ToolStripItem> CreateAppLauncherItems(EventPack ep, bool fSubMenus, string folder = "") {
            var items = new List<ToolStripItem>();
            // A non-empty folder opens the sub-key below AppLauncher, so folder Tools\\Web opens
            // AppLauncher\\Tools\\Web. A missing key gives an empty list.
            using(RegistryKey rk = RegistryUtil.OpenUserRoot("AppLauncher" + (folder.Length > 0 ? "\\" + folder : string.Empty), false, false)) {
                if(rk == null) {
                    return items;
                }
                // The nameless default value is skipped. Every other value is either an item or,
                // when a sub-key of the same name exists, a folder.
                foreach(string name in rk.GetValueNames().Where(n => n.Length > 0)) {
                    string fullName = folder.Length > 0 ? folder + "\\" + name : name;
                    // An item value is a string array with at least three entries: path, arguments
                    // and working directory, then optionally the key shortcut and the icon
                    // resource.
                    if(rk.GetValue(name) is string[] value && value.Length > 2) {
                        // A missing or non-numeric shortcut becomes 0, so for a value of four
                        // entries whose fourth is "x" the shortcut is 0 and there is no icon
                        // resource.
                        var mia = new MenuItemArguments(value[0], value[1], value[2], value.Length > 3 && int.TryParse(value[3], out int key) ? key : 0, MenuGenre.Application) {
                            DisplayName = name,
                            IconResource = value.Length > 4 ? value[4] : null,
                            RegistryKeyPath = rk.Name
                        };
                        // Name keeps the full backslash path from the AppLauncher root, which the
                        // rename, icon and remove methods depend on. The tooltip adds the
                        // arguments after a space only when there are any.
                        var qmi = new QMenuItem(PathString.MakeMenuEllipsis(name), MenuGenre.Application) {
                            Name = fullName,
                            Path = value[0],
                            MenuItemArguments = mia,
                            ToolTipText = value[0] + (string.IsNullOrEmpty(value[1]) ? string.Empty : " " + value[1])
                        };
                        // A stored icon resource takes the place of the icon of the target path.
                        qmi.ImageKey = string.IsNullOrEmpty(mia.IconResource)
                            ? Graphic.GetImageKey(value[0], null, PathString.GetExtension(value[0]), null, Graphic.ImageList, false)
                            : Graphic.EnsureImageKeyFromIconResource(mia.IconResource, Graphic.ImageList);
                        // ep may be null; then no handlers are attached at all.
                        if(ep?.DoubleClickHandler != null) {
                            qmi.DoubleClick += ep.DoubleClickHandler;
                        }
                        items.Add(qmi);
                    }
                    else if(fSubMenus) {
                        // Only values that are not item arrays reach this point. The sub-key is
                        // opened just to check that it exists, and it is closed before the
                        // recursive call opens it again.
                        using(RegistryKey rkSub = rk.OpenSubKey(name)) {
                            if(rkSub == null) {
                                continue;
                            }
                        }
                        var qmiFolder = new QMenuItem(PathString.MakeMenuEllipsis(name), MenuGenre.Application) { Name = fullName, ImageKey = "folder" };
                        var dropDown = new DropDownMenuEx((System.ComponentModel.IContainer)null) { ImageList = Graphic.ImageList, EventPack = ep };
                        // Recursion passes the full path, so names nest: folder Web under Tools
                        // gives items named Tools\\Web\\ followed by the item name.
                        dropDown.Items.AddRange(CreateAppLauncherItems(ep, true, fullName).ToArray());
                        if(ep?.ItemRightClickedHandler != null) {
                            dropDown.ItemRightClicked += ep.ItemRightClickedHandler;
                        }
                        if(ep?.DropToMenuEventHandler != null) {
                            dropDown.DropToMenu += ep.DropToMenuEventHandler;
                        }
                        // The new drop-down is handed to the pack's status-text hook, if there is
                        // one.
                        ep?.SubscribeStatusText?.Invoke(dropDown);
                        qmiFolder.DropDown = dropDown;
                        items.Add(qmiFolder);
                    }
                }
            }
            return items;
        }

        public static string RenameAppLauncherItem(QMenuItem qmi, string newName) {
            // A backslash is refused because it separates folders in Name. Items without
            // arguments, such as folders, are refused too.
            if(string.IsNullOrEmpty(newName) || newName.Contains("\\") || qmi.MenuItemArguments == null) {
                return null;
            }
            string[] value = LauncherManager.Get(qmi.Name);
            if(value == null) {
                return null;
            }
            // The new entry goes into the same folder: renaming Tools\\Old to New adds Tools\\New
            // with the old path, arguments and working directory.
            string name = LauncherManager.AddFile(new[] { ParentName(qmi.Name) + newName, value[0], value[1], value[2] }, false);
            // The old entry is deleted only when the add returned a name, so a failed add leaves
            // the item as it was.
            if(!string.IsNullOrEmpty(name)) {
                LauncherManager.Delete(qmi.Name);
            }
            return name;
        }

        private static string ParentName(string name) {
            // Returns the folder part of a full name with its trailing backslash:
            // Tools\\Web\\Editor gives Tools\\Web\\, and a top-level Editor gives an empty string.
            int i = name.LastIndexOf('\\');
            return i < 0 ? string.Empty : name.Substring(0, i + 1);
        }

        public static void SetIconForAppLauncherItem(QMenuItem qmi, string iconResource) {
            using(RegistryKey rk = RegistryUtil.OpenUserRoot("AppLauncher\\" + ParentName(qmi.Name), true, false)) {
                // The value name is the full name without its folder part, read from the folder's
                // key opened for writing.
                string valueName = qmi.Name.Substring(ParentName(qmi.Name).Length);
                // Only values with at least four entries are updated. The first four are kept and
                // the icon resource becomes the fifth, with null stored as an empty string.
                if(rk?.GetValue(valueName) is string[] value && value.Length > 3) {
                    var newValue = value.Take(4).Concat(new[] { iconResource ?? string.Empty }).ToArray();
                    rk.SetValue(valueName, newValue);
                    if(qmi.MenuItemArguments != null) {
                        qmi.MenuItemArguments.IconResource = iconResource;
                    }
                    // Uses the same rule as CreateAppLauncherItems, so clearing the icon brings
                    // back the target's own icon.
                    qmi.ImageKey = string.IsNullOrEmpty(iconResource)
                        ? Graphic.GetImageKey(value[0], null, PathString.GetExtension(value[0]), null, Graphic.ImageList, false)
                        : Graphic.EnsureImageKeyFromIconResource(iconResource, Graphic.ImageList);
                    // Marks the launcher data as changed once the registry value has been written.
                    LauncherManager.SetDirty();
                }
            }
        }

        public static void RemoveAppLauncherItem(QMenuItem qmi) {
            LauncherManager.Delete(qmi.Name);
        }

        public static void ApplicationLauncherMenu_Renaming(object sender, QCancelEventArgs e) {
            // Only launcher items with arguments can be renamed. The edit box starts with the name
            // without its folder part, and any other item cancels the edit.
            if(e.QMenuItem.Genre == MenuGenre.Application && e.QMenuItem.MenuItemArguments != null) {
                e.DisplayName = e.QMenuItem.Name.Substring(ParentName(e.QMenuItem.Name).Length);
            }
            else {
                e.Cancel = true;
            }
        }

        public static void ApplicationLauncherMenu_Renamed(object sender, QCancelEventArgs e) {
            // A refused or failed rename cancels the edit. Otherwise the item takes the new full
            // name and shows only its last segment.
            string name = RenameAppLauncherItem(e.QMenuItem, e.DisplayName);
            if(string.IsNullOrEmpty(name)) {
                e.Cancel = true;
                return;
            }
            e.QMenuItem.Name = name;
            e.QMenuItem.Text = PathString.MakeMenuEllipsis(name.Substring(ParentName(name).Length));
        }

        #endregion

        #region Groups

        /// <summary>
        /// Fills a group button's menu: every group, then the group management items.
        /// </summary>
        public static void CreateGroupItems(ToolStripDropDownItem dropDownItem, EventHandler managementClicked, ToolStripItemClickedEventHandler subItemClicked,
                EventHandler<ItemRightClickedEventArgs> rightClicked, EventPack ep) {
            // Null when the drop-down is of another type; it is passed on as the owner.
            DropDownMenuEx dropDown = dropDownItem.DropDown as DropDownMenuEx;
            // Layout is suspended while the items are rebuilt and resumed in finally, even if
            // building an item throws.
            dropDownItem.DropDown.SuspendLayout();
            try {
                dropDownItem.DropDownItems.Clear();
                foreach(GroupItemInfo gi in GroupManager.Items) {
                    // The two settings are read for each group and decide whether it gets folder
                    // sub-menus and sub-folder menus.
                    dropDownItem.DropDownItems.Add(CreateGroupItemCore(dropDown, gi, subItemClicked, rightClicked, ep,
                        Config.Bool(Scts.GroupExpandSubItems), Config.Bool(Scts.GroupFolderMenuForSubItems)));
                }
                // The separator is added only when there is at least one group, so an empty list
                // shows just the management item.
                if(dropDownItem.DropDownItems.Count > 0) {
                    dropDownItem.DropDownItems.Add(new ToolStripSeparator());
                }
                var management = new QMenuItem(MenuTextTable.Get(PopupMenuCommand.CreateGroupFile), MenuGenre.GroupManagement) { Name = "groupsManagement", Tag = 0 };
                management.Click += managementClicked;
                dropDownItem.DropDownItems.Add(management);
            }
            finally {
                dropDownItem.DropDown.ResumeLayout();
            }
        }

        /// <summary>
        /// The item of one group; with fExpand it has a sub-menu of the group's folders (fFolderMenu:
        /// each of those with its own sub-folder menu).
        /// </summary>
        public static QMenuItem CreateGroupItemCore(DropDownMenuEx owner, GroupItemInfo gi, ToolStripItemClickedEventHandler subItemClicked,
                EventHandler<ItemRightClickedEventArgs> rightClicked, EventPack ep, bool fExpand, bool fFolderMenu) {
            var qmi = new QMenuItem(PathString.MakeMenuEllipsis(gi.Name), MenuGenre.Group) { GroupItemInfo = gi, Name = gi.Name };
            // The icon is that of the first folder; a group without folders has none.
            if(gi.Items.Count > 0) {
                qmi.ImageKey = Graphic.GetImageKey(gi.EnsurePath(0), gi.Items[0], null, null, Graphic.ImageList, false);
            }
            if(gi.IsStartUp) {
                // Start-up groups are marked with an underlined font.
                SetStartUpMenuFont(qmi);
            }
            // With fExpand, a sub-menu is made only for two or more folders, so a one-folder group
            // opens directly, while fFolderMenu always gives one. For example, fExpand with one
            // folder and no fFolderMenu gives no drop-down.
            if((fExpand && gi.Items.Count > 1) || fFolderMenu) {
                var dropDown = new DropDownMenuEx((System.ComponentModel.IContainer)null) { ImageList = Graphic.ImageList, EventPack = ep };
                dropDown.Items.AddRange(MakeGroupSubItems(gi, fFolderMenu, ep).ToArray());
                if(subItemClicked != null) {
                    dropDown.ItemClicked += subItemClicked;
                }
                if(rightClicked != null) {
                    dropDown.ItemRightClicked += rightClicked;
                }
                qmi.DropDown = dropDown;
            }
            return qmi;
        }

        /// <summary>
        /// One item for each folder of the group; fFolderMenu gives each its sub-folder menu.
        /// </summary>
        public static List<ToolStripItem> MakeGroupSubItems(GroupItemInfo gi, bool fFolderMenu, EventPack ep) {
            var items = new List<ToolStripItem>();
            for(int i = 0; i < gi.Items.Count; i++) {
                byte[] idl = gi.Items[i];
                // The shell item is disposed after each folder, since only its name and kind are
                // read.
                using(var si = new ShellItem(idl, false)) {
                    // A folder the shell cannot resolve is shown by its stored path.
                    var qmi = new QMenuItem(si.Available ? si.DisplayName : gi.EnsurePath(i), MenuGenre.GroupSubItem) {
                        IDL = idl,
                        Path = gi.EnsurePath(i),
                        ToolTipText = gi.EnsurePath(i),
                        GroupItemInfo = gi
                    };
                    qmi.ImageKey = Graphic.GetImageKey(qmi.Path, idl, null, null, Graphic.ImageList, false);
                    // Sub-folder menus are built only for available folders, and only when the
                    // pack can create one.
                    if(fFolderMenu && ep?.CreateSubDirTip != null && si.Available && si.IsFolder) {
                        qmi.DropDown = ep.CreateSubDirTip().CreateDirectoryDropDown(idl, ep.TipSource, qmi, ep.TargetView);
                    }
                    items.Add(qmi);
                }
            }
            return items;
        }

        public static void SetStartUpMenuFont(QMenuItem qmi) {
            // The style becomes Underline alone, built from the item's current font.
            qmi.Font = new Font(qmi.Font, FontStyle.Underline);
        }

        public static void RemoveGroupItem(QMenuItem qmi) {
            // The groups are saved only when the manager reports that the group was removed.
            if(qmi.GroupItemInfo != null && GroupManager.Remove(qmi.GroupItemInfo.Name)) {
                GroupManager.Save(true);
            }
        }

        /// <summary>
        /// Removes the folder from its group (and the group once empty).
        /// </summary>
        public static void RemoveGroupSubItem(QMenuItem qmi) {
            GroupItemInfo gi = qmi.GroupItemInfo;
            if(gi == null) {
                return;
            }
            // The remaining paths are every folder whose ID list differs from the item's; a null
            // IDL is compared as an empty array. A group of three folders losing one is added
            // again with the other two.
            var paths = Enumerable.Range(0, gi.Items.Count).Where(i => !((byte[])qmi.IDL ?? new byte[0]).SequenceEqual(gi.Items[i]))
                .Select(i => gi.EnsurePath(i)).ToArray();
            // The group is removed and added again with those paths. When none remain, it stays
            // removed.
            GroupManager.Remove(gi.Name);
            if(paths.Length > 0) {
                GroupManager.Add(gi.Name, paths);
            }
            GroupManager.Save(true);
        }

        public static void GroupMenu_Renaming(object sender, QCancelEventArgs e) {
            // Only group items with group data can be renamed; the edit box starts with the full
            // group name.
            if(e.QMenuItem.Genre == MenuGenre.Group && e.QMenuItem.GroupItemInfo != null) {
                e.DisplayName = e.QMenuItem.GroupItemInfo.Name;
            }
            else {
                e.Cancel = true;
            }
        }

        public static void GroupMenu_Renamed(object sender, QCancelEventArgs e) {
            // A null or empty result from GroupManager.Rename cancels the edit and leaves the
            // item's text as it was.
            string name = e.QMenuItem.GroupItemInfo == null ? null : GroupManager.Rename(e.QMenuItem.GroupItemInfo, e.DisplayName);
            if(string.IsNullOrEmpty(name)) {
                e.Cancel = true;
                return;
            }
            e.QMenuItem.Text = PathString.MakeMenuEllipsis(name);
        }

        /// <summary>
        /// A group's right-click: its folders to pick from, and removing it.
        /// </summary>
        public static void GroupMenu_ItemRightClicked(object sender, ItemRightClickedEventArgs e) {
            if(e.ClickedItem is QMenuItem qmi && qmi.Genre == MenuGenre.Group && qmi.GroupItemInfo != null) {
                // Only items of kind Group are handled. The menu is shown at the click point, over
                // the window of the menu's message handler.
                byte[] idl = TrackGroupContextMenu(qmi.GroupItemInfo.Name, MakeRightClickedLocation(e), e.MessageHandlerObject.Hwnd, false, out PopupMenuCommand command);
                // A chosen folder opens in Explorer and all menus close; otherwise Remove deletes
                // the group and drops its item from the strip.
                if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                    ExplorerOpener.Perform(new List<ItemIDList> { (ItemIDList)idl });
                    e.PostProcess = RightClickedPostProcess.CloseAll;
                }
                else if(command == PopupMenuCommand.RemoveThis) {
                    RemoveGroupItem(qmi);
                    qmi.Owner?.Items.Remove(qmi);
                }
            }
        }

        /// <summary>
        /// The group's context menu: its folders (choosing one gives its ID list) and Remove.
        /// </summary>
        public static byte[] TrackGroupContextMenu(string groupName, Point pnt, IntPtr hwnd, bool fKey, out PopupMenuCommand command) {
            // Set first so that every early return reports a cancel.
            command = PopupMenuCommand.UserCancelOrError;
            if(!GroupManager.TryGet(groupName, out GroupItemInfo gi)) {
                return null;
            }
            using(var menu = new ContextMenu()) {
                for(int i = 0; i < gi.Items.Count; i++) {
                    // Each folder item's Tag is its index in the group, and Remove is tagged -1.
                    menu.MenuItems.Add(new MenuItem(gi.EnsurePath(i)) { Tag = i });
                }
                menu.MenuItems.Add("-");
                menu.MenuItems.Add(new MenuItem(MenuTextTable.Get(PopupMenuCommand.RemoveThis)) { Tag = -1 });
                PopupMenuCommand chosen = PopupMenuCommand.UserCancelOrError;
                byte[] idl = null;
                foreach(MenuItem mi in menu.MenuItems) {
                    // The handlers write into the locals chosen and idl, which are read once the
                    // menu is done.
                    mi.Click += (s, e) => {
                        int index = (int)((MenuItem)s).Tag;
                        if(index < 0) {
                            chosen = PopupMenuCommand.RemoveThis;
                        }
                        else {
                            idl = gi.Items[index];
                        }
                    };
                }
                Control control = Control.FromHandle(hwnd);
                // hwnd must belong to a Windows Forms control. Otherwise the menu is not shown,
                // and the call returns null with a cancel.
                if(control != null) {
                    menu.Show(control, control.PointToClient(pnt));
                    // Lets pending messages, such as the item's click, be handled before chosen
                    // and idl are read.
                    Application.DoEvents();
                }
                command = chosen;
                return idl;
            }
        }

        #endregion

        #region Recent tabs and files

        /// <summary>
        /// The recently closed tabs, newest first; given a drop-down item, its menu is filled too.
        /// </summary>
        public static List<ToolStripItem> CreateRecentTabItems(ToolStripDropDownItem dropDownItem) {
            var items = new List<ToolStripItem>();
            using(RecentTabManager.ReadLocker) {
                // The manager's list is read under its read lock and reversed, so the last stored
                // tab comes first.
                foreach(LogData log in RecentTabManager.Items.Reverse()) {
                    using(var si = new ShellItem(log.IDL, false)) {
                        // Shows the shell name when the tab's folder still resolves, and its
                        // stored path otherwise.
                        var qmi = new QMenuItem(PathString.MakeMenuEllipsis(si.Available ? si.DisplayName : log.Path), MenuGenre.RecentlyClosedTab) {
                            IDL = log.IDL,
                            Path = log.Path,
                            ToolTipText = log.Path
                        };
                        qmi.ImageKey = Graphic.GetImageKey(log.Path, log.IDL, null, null, Graphic.ImageList, false);
                        items.Add(qmi);
                    }
                }
            }
            if(dropDownItem != null) {
                // The drop-down's old items are replaced by the same list that is returned.
                dropDownItem.DropDownItems.Clear();
                dropDownItem.DropDownItems.AddRange(items.ToArray());
            }
            return items;
        }

        /// <summary>
        /// The recent files, newest first, each run through the launcher when clicked.
        /// </summary>
        public static List<ToolStripItem> CreateRecentFilesItems() {
            var items = new List<ToolStripItem>();
            using(RecentFileManager.ReadLocker) {
                // Ordinary recent files come before the executables, both read under the manager's
                // read lock. Each record starts with the path; missing arguments or working
                // directory become empty strings, and the whole record is kept in
                // arrRecentFileData.
                foreach(string[] data in RecentFileManager.Items.Concat(RecentFileManager.ExeItems)) {
                    string path = data[0];
                    var mia = new MenuItemArguments(path, data.Length > 1 ? data[1] : string.Empty, data.Length > 2 ? data[2] : string.Empty, 0, MenuGenre.RecentFile) {
                        arrRecentFileData = data
                    };
                    var qmi = new QMenuItem(PathString.MakeMenuEllipsis(PathString.GetFileName(path)), MenuGenre.RecentFile) {
                        Path = path,
                        MenuItemArguments = mia,
                        ToolTipText = path
                    };
                    qmi.ImageKey = Graphic.GetImageKey(path, null, PathString.GetExtension(path), null, Graphic.ImageList, false);
                    items.Add(qmi);
                }
            }
            return items;
        }

        /// <summary>
        /// Remembers the file pressed in the recent files menu, for dragging it out.
        /// </summary>
        public static void RecentFileMenu_MenuMouseDown(object sender, QMenuMouseEventArgs e) {
            // A left or right press on an item records the drag source, its index and the start
            // point, and MenuDragMove starts the drag from these.
            if((e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) && e.Item != null && sender is DropDownMenuEx dropDown) {
                dropDown.SuppressStartIndex = dropDown.Items.IndexOf(e.Item);
                dropDown.DragStarted = true;
                dropDown.DragSourceItem = e.Item;
                dropDown.DragStartPoint = e.Location;
            }
        }

        public static void RecentFileMenu_MenuDragMove(object sender, MouseEventArgs e) {
            // The drag starts only once the mouse leaves the system drag rectangle around the
            // start point, and DragStarted is cleared first. No drag happens when the path gives
            // no ID list.
            if(sender is DropDownMenuEx dropDown && dropDown.DragSourceItem is QMenuItem item && DragDropUtils.OutOfSystemDragSize(dropDown.DragStartPoint, e.Location, 0f)) {
                dropDown.DragStarted = false;
                byte[] idl = ShellMethods.GetIDLData(item.Path);
                if(idl != null) {
                    ShellMethods.DoDragDrop(idl, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// The commands of this program offered for an item: open it in the ways that suit its
        /// kind; launcher and group items can also be removed or renamed.
        /// </summary>
        public static PopupMenuCommand[] MakePopupMenuCommandForMenuItem(QMenuItem qmi, bool fDesktop = false) {
            var commands = new List<PopupMenuCommand>();
            // Items that are not files can open in a new tab or window. Every kind except recently
            // closed tabs can open its parent.
            if(qmi.Target != MenuTarget.File) {
                commands.AddRange(new[] { PopupMenuCommand.OpenNewTab, PopupMenuCommand.OpenNewWindow });
            }
            if(qmi.Genre != MenuGenre.RecentlyClosedTab) {
                commands.Add(PopupMenuCommand.OpenParent);
            }
            // For example, a launcher item that runs a file gets OpenParent, RemoveThis,
            // RenameItem, SetIcon and RemoveIcon, while a recently closed tab of a folder gets
            // OpenNewTab, OpenNewWindow and RemoveThis.
            if(qmi.Genre == MenuGenre.Application || qmi.Genre == MenuGenre.GroupSubItem || qmi.Genre == MenuGenre.RecentlyClosedTab || qmi.Genre == MenuGenre.RecentFile) {
                commands.Add(PopupMenuCommand.RemoveThis);
            }
            if(qmi.Genre == MenuGenre.Application) {
                commands.AddRange(new[] { PopupMenuCommand.RenameItem, PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon });
            }
            return commands.ToArray();
        }

        /// <summary>
        /// Showing and hiding the extra views, checked while shown.
        /// </summary>
        public static ToolStripItem[] CreateToolbarMenuItems(bool fDesktop, bool fKey) {
            ExplorerManager em = ExplorerManager.ThreadInstance;
            // Without a manager on this thread, or for the desktop, the list is a single disabled
            // placeholder.
            if(em == null || fDesktop) {
                return new[] { CreateDummyItem(false) };
            }
            return new[] { TargetView.Second, TargetView.Third }.Select(tv => {
                // fShown is read when the menu is built and a click asks for the opposite, so a
                // shown view is hidden and a hidden one is shown.
                bool fShown = tv == TargetView.Second ? em.Toolbars.IsSecondViewBarAvailable : em.Toolbars.IsThirdViewBarAvailable;
                var item = new ToolStripMenuItem(tv == TargetView.Second ? "Second view" : "Third view") { Checked = fShown };
                item.Click += (s, e) => em.Toolbars.ShowExtraView(tv, !fShown);
                return (ToolStripItem)item;
            }).ToArray();
        }

        /// <summary>
        /// Ends the active menu of the calling thread.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EndMenu();

        [StructLayout(LayoutKind.Sequential)]
        private struct GUITHREADINFO {
            public int cbSize, flags;
            public IntPtr hwndActive, hwndFocus, hwndCapture, hwndMenuOwner, hwndMoveSize, hwndCaret;
            /// <summary>
            /// System.Drawing.Rectangle holds four ints, the same size as RECT, so the layout
            /// matches the Win32 structure.
            /// </summary>
            public Rectangle rcCaret;
        }

        [DllImport("user32.dll", EntryPoint = "GetGUIThreadInfo")]
        private static extern bool GetGUIThreadInfoCore(int idThread, ref GUITHREADINFO info);

        /// <summary>
        /// The GUI thread flags of this thread (GUI_INMENUMODE is 4).
        /// </summary>
        private static int GetCurrentMenuState() {
            try {
                // cbSize must hold the structure's size before the call, and thread id 0 asks for
                // the foreground thread. A failed call or a missing entry point gives 0, so
                // InMenuMode then rests on InMenuLoop alone.
                var info = new GUITHREADINFO { cbSize = Marshal.SizeOf(typeof(GUITHREADINFO)) };
                return GetGUIThreadInfoCore(0, ref info) ? info.flags : 0;
            }
            catch(Exception) {
                return 0;
            }
        }
    }
}
