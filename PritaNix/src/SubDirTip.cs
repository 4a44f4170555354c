/*
 * Shows a borderless, top-most arrow window that does not take the focus, and opens from it a
 * drop-down of a folder's subfolders (and, by setting, its files) or of groups and their folders.
 * Callers either place the tip with ShowSubDirTip or open a menu directly with ShowMenu. Both
 * paths store the folder IDL or the groups, along with the source and target view, and
 * ShowMenuCore reads these to build a fresh menu on each opening. Folder items get a placeholder
 * sub-menu that CreateDropDownFor fills on first opening, by calling CreateDirectoryDropDown
 * again. A click records the item's IDL or group name in ExecutedIDLs or ExecutedGroups before
 * MenuItemClicked is raised, so handlers can read those lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The small arrow shown on a folder (in a view, on a tab or a button) and the menu of its
    /// subfolders and files that it opens; each folder in the menu opens its own sub-menu. The
    /// items clicked are handed on through MenuItemClicked, with ExecutedIDLs and ExecutedGroups.
    /// </summary>
    internal sealed class SubDirTip : Form {
        /// <summary>
        /// Unscaled side of the square tip in pixels; GetTipSize scales it before it is used as the
        /// bounds.
        /// </summary>
        public const int WIDTH_TIP = 16;
        private readonly IntPtr hwndOwner;
        private readonly IObjectWithRegex regexProvider;
        /// <summary>
        /// Container handed to every drop-down this tip builds, so Dispose releases them together.
        /// </summary>
        private readonly IContainer menus = new Container();
        /// <summary>
        /// The menu last opened, or null; ShowMenuCore replaces it and HideMenu closes and clears
        /// it.
        /// </summary>
        private DropDownMenuEx menu;
        /// <summary>
        /// Each Show call sets one of idlTip and groupsTip and clears the other; ShowMenuCore
        /// builds a group menu when groupsTip is non-null, else a folder menu.
        /// </summary>
        private byte[] idlTip;
        private GroupItemInfo[] groupsTip;
        private SubFolderTipSource source = SubFolderTipSource.NotAvailable;
        private TargetView targetView = TargetView.None;
        /// <summary>
        /// Set while the menu was opened for a drag hovering a drop target; the menu's Closed
        /// handler resets it.
        /// </summary>
        private bool fDropHilitedOpen;

        public SubDirTip(IntPtr hwndOwner, IObjectWithRegex regexProvider) {
            this.hwndOwner = hwndOwner;
            this.regexProvider = regexProvider;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            // Initial size only; ShowTipAt resizes the window to the scaled size each time the tip
            // is placed.
            Size = new Size(WIDTH_TIP, WIDTH_TIP);
            BackColor = SystemColors.Window;
            ExecutedIDLs = new List<byte[]>();
            ExecutedGroups = new List<string>();
        }

        public event EventHandler<ItemClickedEventArgs> MenuItemClicked;
        public event EventHandler<ItemRightClickedEventArgs> MenuItemRightClicked;
        public event EventHandler MouseLeaving;
        public event ToolStripDropDownClosedEventHandler MenuClosed;

        /// <summary>
        /// Showing the tip does not activate it, so the owner window keeps the focus while the
        /// arrow appears.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        #region Static helpers

        public static bool DropHiliteMenuEnabled => Config.Bool(Scts.SubDirMenuForDropHilited);

        /// <summary>
        /// The tip's size on the screen at the point, scaled by that screen's scaling.
        /// </summary>
        public static int GetTipSize(Point pnt) {
            // The result comes from WIDTH_TIP and the Explorer manager's window scaling.
            return Graphic.ScaleBy(ExplorerManager.WindowScaling, WIDTH_TIP);
        }

        /// <summary>
        /// The commands of this program above the shell's in a sub-folder menu item's context menu.
        /// </summary>
        public static PopupMenuCommand[] GetContextMenuCommands(TargetView targetView) {
            // The same four commands are returned whatever the view.
            return new[] { PopupMenuCommand.OpenNewTab, PopupMenuCommand.OpenNewWindow, PopupMenuCommand.OpenParent, PopupMenuCommand.RenameItem };
        }

        /// <summary>
        /// True when every non-empty IDL in the list has the same parent IDL. Null or empty IDLs
        /// are ignored, and a list with none left gives false. Example: two files in one folder
        /// give true; two files in different folders give false.
        /// </summary>
        public static bool IDLsShareParent(List<byte[]> idls) {
            var parents = idls.Where(idl => !ShellMethods.IsIDLNullOrEmpty(idl)).Select(idl => {
                // Each shell item and its parent are disposed after the parent's IDL bytes are
                // read.
                using(var si = new ShellItem(idl, false))
                using(var parent = si.Parent) {
                    return parent.IDL;
                }
            }).ToList();
            // A null parent IDL makes the result false.
            return parents.Count > 0 && parents.All(p => p != null && p.SequenceEqual(parents[0]));
        }

        #endregion

        #region State

        public List<byte[]> ExecutedIDLs { get; private set; }
        public List<string> ExecutedGroups { get; private set; }
        public bool IsShownByKey { get; private set; }
        /// <summary>
        /// The menu counts as visible only while it exists and is shown; IsMouseOnMenus tests the
        /// cursor against the bounds of the top menu only, not against sub-menus it opened.
        /// </summary>
        public bool MenuIsVisible => menu != null && menu.Visible;
        public bool IsMouseOnMenus => MenuIsVisible && menu.Bounds.Contains(MousePosition);

        /// <summary>
        /// Where the tip or its menu was last shown.
        /// </summary>
        public SubFolderTipSource Source => source;

        /// <summary>
        /// Lets a caller ask whether the open menu belongs to its own source, since one tip serves
        /// tabs, bars and views.
        /// </summary>
        public bool GetMenuIsVisible(SubFolderTipSource tipSource) {
            return MenuIsVisible && source == tipSource;
        }

        public bool MouseIsOnThis() {
            return Visible && Bounds.Contains(MousePosition);
        }

        /// <summary>
        /// Source and target view are kept here and read when the menu is built and when a click is
        /// reported.
        /// </summary>
        public void UpdateEventInfo(SubFolderTipSource tipSource, TargetView view) {
            source = tipSource;
            targetView = view;
        }

        #endregion

        #region The tip

        /// <summary>
        /// Places the tip for a folder; clearing groupsTip makes the next menu a folder menu.
        /// </summary>
        public void ShowSubDirTip(byte[] idl, Point pnt, bool fByKey, SubFolderTipSource tipSource, TargetView view = TargetView.None) {
            idlTip = idl;
            groupsTip = null;
            UpdateEventInfo(tipSource, view);
            ShowTipAt(pnt, fByKey);
        }

        public void ShowSubDirTip(GroupItemInfo group, Point pnt, SubFolderTipSource tipSource) {
            ShowSubDirTip(new[] { group }, pnt, tipSource, TargetView.None);
        }

        /// <summary>
        /// Places the tip for groups; clearing idlTip makes the next menu a group menu. Group tips
        /// are not marked as shown by key.
        /// </summary>
        public void ShowSubDirTip(GroupItemInfo[] groups, Point pnt, SubFolderTipSource tipSource, TargetView view) {
            idlTip = null;
            groupsTip = groups;
            UpdateEventInfo(tipSource, view);
            ShowTipAt(pnt, false);
        }

        /// <summary>
        /// Moves and resizes the tip to the scaled square at the point; Show is called only when
        /// the tip is hidden, so a visible tip just moves.
        /// </summary>
        private void ShowTipAt(Point pnt, bool fByKey) {
            IsShownByKey = fByKey;
            int size = GetTipSize(pnt);
            Bounds = new Rectangle(pnt, new Size(size, size));
            if(!Visible) {
                Show();
            }
        }

        /// <summary>
        /// Any menu is closed first, then the window is hidden and the key flag cleared.
        /// </summary>
        public void HideSubDirTip(bool fForce) {
            HideMenu();
            if(Visible) {
                Hide();
            }
            IsShownByKey = false;
        }

        public void OnExplorerInactivated() {
            // The tip stays while the cursor is over its menu; otherwise the tip and its menu are
            // hidden.
            if(!IsMouseOnMenus) {
                HideSubDirTip(true);
            }
        }

        /// <summary>
        /// Opens the menu below the tip's lower-left corner and selects its first item so keys act
        /// on it at once.
        /// </summary>
        public void PerformClickByKey() {
            IsShownByKey = true;
            ShowMenuCore(new Point(Left, Bottom), true);
            FocusMenu();
        }

        protected override void OnPaint(PaintEventArgs e) {
            // The arrow is drawn pushed while the menu is open; ShowMenuCore and the menu's Closed
            // handler invalidate the window to repaint it.
            ControlPaint.DrawScrollButton(e.Graphics, ClientRectangle, ScrollButton.Right, MenuIsVisible ? ButtonState.Pushed : ButtonState.Flat);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // A left press toggles the menu: it closes an open one, else opens one below the tip.
            if(e.Button == MouseButtons.Left) {
                if(MenuIsVisible) {
                    HideMenu();
                }
                else {
                    ShowMenuCore(new Point(Left, Bottom), false);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            // Moving the cursor from the arrow onto the opened menu therefore does not raise
            // MouseLeaving.
            if(!MenuIsVisible) {
                MouseLeaving?.Invoke(this, e);
            }
        }

        #endregion

        #region The menu

        /// <summary>
        /// Opens the menu of the folder at the point without the tip (tabs and bars); true when it
        /// opened.
        /// </summary>
        public bool ShowMenu(byte[] idl, Point pnt, bool fParent, bool fAbove, bool fByKey, bool fFocus, SubFolderTipSource tipSource, TargetView view, byte[] idlSelect) {
            idlTip = idl;
            groupsTip = null;
            // With fParent the menu lists the folder's parent, so it shows the folder among its
            // siblings, and idlSelect can then mark the folder.
            if(fParent && idl != null) {
                using(var si = new ShellItem(idl, false))
                using(var parent = si.Parent) {
                    idlTip = parent.IDL;
                }
            }
            UpdateEventInfo(tipSource, view);
            IsShownByKey = fByKey;
            // A menu without items is not shown and false is returned, for example for an empty
            // folder or one that cannot be listed.
            if(!ShowMenuCore(pnt, fAbove)) {
                return false;
            }
            // Focus moves only when it was asked for and the menu was opened by key.
            if(fFocus && fByKey) {
                FocusMenu();
            }
            SelectItem(idlSelect);
            return true;
        }

        /// <summary>
        /// The menu of the desktop's items for the root of the address bar, marking the item shown.
        /// </summary>
        public void ShowMenuForBreadcrumbsRoot(Point pnt, bool fAbove, SubFolderTipSource tipSource, IntPtr pidlShown) {
            using(var desktop = ShellItem.Desktop) {
                // The desktop menu keeps the current target view and is not opened by key, so it
                // takes no focus; the shown place's IDL picks the item to select.
                ShowMenu(desktop.IDL, pnt, false, fAbove, false, true, tipSource, targetView, ShellMethods.GetIDLData(pidlShown));
            }
        }

        private void SelectItem(byte[] idl) {
            if(idl != null && MenuIsVisible) {
                // Selects the first top-level item whose IDL bytes equal idl; with no match the
                // selection is left as it is.
                menu.Items.OfType<QMenuItem>().FirstOrDefault(item => item.IDL != null && item.IDL.SequenceEqual(idl))?.Select();
            }
        }

        /// <summary>
        /// The view the clicked items open in.
        /// </summary>
        public TargetView CurrentTargetView {
            get { return targetView; }
            set { targetView = value; }
        }

        /// <summary>
        /// The tab whose icon opened the menu.
        /// </summary>
        public QTabItemWithView SourceTab { get; set; }

        /// <summary>
        /// Opens the menu for the tip placed on a drop target, so the drag can continue into it.
        /// </summary>
        public void ShowMenuForDropHilited(int iconSize, TargetView view = TargetView.None) {
            // Stores the view and marks the drag opening, then opens the menu below the tip as a
            // click would.
            targetView = view;
            StartDropHilitedOpen();
            ShowMenuCore(new Point(Left, Bottom), false);
        }

        public void StartDropHilitedOpen() {
            fDropHilitedOpen = true;
        }

        private bool ShowMenuCore(Point pnt, bool fAbove) {
            // The previous menu is closed and the executed lists emptied before the new menu is
            // built, so the lists only ever describe a click in the current menu.
            HideMenu();
            ExecutedIDLs.Clear();
            ExecutedGroups.Clear();
            // A new menu is built on every opening, from whichever of groupsTip or idlTip is set.
            menu = groupsTip != null ? CreateGroupFileDropDown(new GroupFileResolver(groupsTip), source) as DropDownMenuEx : CreateDirectoryDropDown(idlTip, source, null, targetView);
            if(menu == null || menu.Items.Count == 0) {
                return false;
            }
            // Closing resets the drag flag, repaints the arrow as raised and passes the close on
            // through MenuClosed.
            menu.Closed += (s, e) => {
                fDropHilitedOpen = false;
                Invalidate();
                MenuClosed?.Invoke(this, e);
            };
            // fAbove opens the menu upward from the point, else downward; either way it opens to
            // the right.
            menu.Show(pnt, fAbove ? ToolStripDropDownDirection.AboveRight : ToolStripDropDownDirection.BelowRight);
            Invalidate();
            return true;
        }

        public void HideMenu() {
            // menu is cleared even when it is already hidden, so MenuIsVisible is false
            // afterwards.
            if(menu != null) {
                if(menu.Visible) {
                    menu.Close(ToolStripDropDownCloseReason.CloseCalled);
                }
                menu = null;
            }
        }

        public void FocusMenu() {
            if(MenuIsVisible) {
                menu.Focus();
                if(menu.Items.Count > 0) {
                    menu.Items[0].Select();
                }
            }
        }

        /// <summary>
        /// A menu of the folder's subfolders then files; each subfolder fills its own menu when it
        /// opens.
        /// </summary>
        public FolderDropDownMenu CreateDirectoryDropDown(byte[] idl, SubFolderTipSource tipSource, QMenuItem owner = null, TargetView view = TargetView.None) {
            // Items are added only when the IDL has a file system path that exists as a directory.
            // Otherwise, or when listing throws, the empty menu is returned without click
            // handlers.
            var dropDown = new FolderDropDownMenu(menus, false, false, false, hwndOwner, false, false, false) { ImageList = Graphic.ImageList, IDL = idl };
            using(var si = new ShellItem(idl, false)) {
                if(!si.HasPath || !Directory.Exists(si.Path)) {
                    return dropDown;
                }
                IEnumerable<string> entries;
                try {
                    // Files, hidden and system items are listed only when the settings ask.
                    var dir = new DirectoryInfo(si.Path);
                    // Directories are listed before files, because files are appended after them.
                    IEnumerable<FileSystemInfo> infos = dir.EnumerateDirectories();
                    if(Config.Bool(Scts.SubDirTipMenuIncludeFiles)) {
                        infos = infos.Concat(dir.EnumerateFiles());
                    }
                    entries = infos.Where(fsi => (Config.Bool(Scts.SubDirTipMenuIncludeHiddens) || !fsi.Attributes.HasFlag(FileAttributes.Hidden))
                        && (Config.Bool(Scts.SubDirTipMenuIncludeSystems) || !fsi.Attributes.HasFlag(FileAttributes.System))).Select(fsi => fsi.FullName).ToList();
                }
                catch(Exception) {
                    return dropDown;
                }
                foreach(string path in entries) {
                    // ThumbnailIndex is the item's position when it is created: 0 for the first
                    // entry, 1 for the next, and so on.
                    var item = new ToolStripMenuItemEx(System.IO.Path.GetFileName(path)) { Path = path, IDL = ShellMethods.GetIDLData(path), ThumbnailIndex = dropDown.Items.Count };
                    item.ImageKey = Graphic.GetImageKey(path, item.IDL, null, null, Graphic.ImageList, false);
                    if(Directory.Exists(path)) {
                        // A single separator gives the folder item a sub-menu arrow before the
                        // folder is listed; CreateDropDownFor replaces it on first opening.
                        item.DropDownItems.Add(new ToolStripSeparator());
                        item.DropDownOpening += (s, e) => CreateDropDownFor(item);
                    }
                    dropDown.Items.Add(item);
                }
            }
            dropDown.ItemClicked += (s, e) => OnItemClicked(e.ClickedItem as QMenuItem);
            dropDown.ItemRightClicked += (s, e) => MenuItemRightClicked?.Invoke(this, e);
            return dropDown;
        }

        /// <summary>
        /// Fills a folder item's sub-menu when it opens.
        /// </summary>
        public void CreateDropDownFor(QMenuItem item) {
            // Only a sub-menu that still holds just that separator is built, so each folder is
            // listed once per menu.
            if(item.DropDownItems.Count == 1 && item.DropDownItems[0] is ToolStripSeparator) {
                item.DropDown = CreateDirectoryDropDown(item.IDL, source, item, targetView);
            }
        }

        /// <summary>
        /// A menu of the groups of a group file (or the given groups), each opening its folders.
        /// </summary>
        public ToolStripDropDown CreateGroupFileDropDown(GroupFileResolver resolver, SubFolderTipSource tipSource) {
            var dropDown = new DropDownMenuEx(menus) { ImageList = Graphic.ImageList };
            // Each group becomes a root item whose sub-items are its folders, shown by display
            // name.
            foreach(GroupItemInfo group in resolver.Resolve()) {
                var item = new QMenuItem(PathString.MakeMenuEllipsis(group.Name), MenuGenre.SubDirTip_QTGRootItem) { GroupItemInfo = group };
                foreach(byte[] idl in group.Items) {
                    using(var si = new ShellItem(idl, false)) {
                        var sub = new QMenuItem(si.DisplayName, MenuGenre.SubDirTip_QTG) { IDL = idl, Path = si.Path };
                        // Sub-items report their own clicks; the drop-down's ItemClicked covers
                        // the group items at its top level.
                        sub.Click += (s, e) => OnItemClicked(sub);
                        item.DropDownItems.Add(sub);
                    }
                }
                dropDown.Items.Add(item);
            }
            dropDown.ItemClicked += (s, e) => OnItemClicked(e.ClickedItem as QMenuItem);
            return dropDown;
        }

        /// <summary>
        /// The desktop's items, as a menu of the desktop tool shows them.
        /// </summary>
        public List<ToolStripItem> CreateDesktopItems() {
            using(var desktop = ShellItem.Desktop) {
                // Builds the desktop's folder menu and then empties it, so its items can be moved
                // into another menu.
                DropDownMenuEx dropDown = CreateDirectoryDropDown(desktop.IDL, SubFolderTipSource.DesktopContents);
                var items = dropDown.Items.Cast<ToolStripItem>().ToList();
                dropDown.Items.Clear();
                return items;
            }
        }

        public void NotifyDekstopContentsVisibleChange(bool fVisible) {
            if(!fVisible) {
                // Hiding the desktop contents also hides any preview tip.
                HideThumbnailTooltip(false);
            }
        }

        private void OnItemClicked(QMenuItem item) {
            // A null item, such as a click on an item that is not a QMenuItem, is ignored.
            if(item == null) {
                return;
            }
            ExecutedIDLs.Clear();
            ExecutedGroups.Clear();
            // A group item records its name and any other item its IDL, so each list holds at most
            // the one clicked item.
            if(item.GroupItemInfo != null) {
                ExecutedGroups.Add(item.GroupItemInfo.Name);
            }
            else if(item.IDL != null) {
                ExecutedIDLs.Add(item.IDL);
            }
            // The click is reported as a left click in the stored target view.
            MenuItemClicked?.Invoke(this, new ItemClickedEventArgs(item, false, MouseButtons.Left, targetView));
        }

        #endregion

        #region Thumbnails

        public bool ShowThumbnailTooltip(ToolStripMenuItemEx item, bool fKey, bool fUseDelay) {
            string path = item.Path;
            // There is no preview for an item without a path, when previews are off, or when the
            // lower-cased extension is not enabled; false tells the caller that nothing showed.
            if(string.IsNullOrEmpty(path) || !PreviewTip.IsEnabled || !PreviewTip.ExtIsSupportedAndEnabled(PathString.GetExtension(path).ToLower())) {
                return false;
            }
            // The preview goes at the right edge of the item's screen rectangle; an item without
            // an owner gives an empty rectangle at the origin and no menu handle.
            Rectangle bounds = item.Owner == null ? Rectangle.Empty : item.Owner.RectangleToScreen(item.Bounds);
            IntPtr hwndMenu = item.Owner == null ? IntPtr.Zero : item.Owner.Handle;
            PreviewTip.Show(path, new Point(bounds.Right, bounds.Top), bounds.Location, bounds, fKey ? PreviewOptions.FlagByKey : PreviewOptions.None, new PreviewWindowBucket(Handle, hwndMenu, hwndOwner, IntPtr.Zero));
            return true;
        }

        public void HideThumbnailTooltip(bool fKey) {
            // Hides the preview tied to this window's handle.
            PreviewTip.Hide(Handle);
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if(disposing) {
                // Disposing the container releases every drop-down built with it.
                menus.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// An item of a sub-folder menu.
        /// </summary>
        internal sealed class ToolStripMenuItemEx : QMenuItem {
            public ToolStripMenuItemEx(string text) : base(text, MenuGenre.SubDirTip) {
            }

            /// <summary>
            /// The item's place in its folder's listing; tells the item whose tip shows.
            /// </summary>
            public int ThumbnailIndex { get; set; } = -1;
        }
    }
}
