/*
 * Handles events from the desktop tool's context menu and its drop-downs (renaming, left and right
 * clicks, reordering, dragging, keyboard navigation and thumbnail tooltips) and rebuilds the
 * cached item list of each menu section. Most handlers branch on the item's MenuGenre. Groups go
 * to GroupManager, application entries to MenuUtility and LauncherManager, recent tabs and files
 * to their managers, and desktop contents to ShellItem and SubDirTip. A pending drag is carried
 * from mouse-down to drag-move in qmiDragged and pntDragStart, and timerToolTipByKey and
 * iToolTipIndex track tooltips triggered from the keyboard. lstRefreshRequired holds five flags (0
 * groups, 1 recent tabs, 2 applications, 3 recent files, 4 desktop) that OnSettingChanged sets and
 * each Build method clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow
    {
        /// <summary>
        /// Decides whether an inline rename may start and fills the edit box with the starting
        /// text. A group uses its stored GroupItemInfo name and an application uses its full Name.
        /// A desktop item uses the shell display name, but only if it resolves, lies in the file
        /// system and can be renamed. Every other case sets Cancel, including a group item whose
        /// GroupItemInfo is null, so no edit begins.
        /// </summary>
        private void contextMenu_Renaming(object sender, QCancelEventArgs e)
        {
            if (e.QMenuItem.Genre == MenuGenre.Group)
            {
                GroupItemInfo groupItemInfo = e.QMenuItem.GroupItemInfo;
                if (groupItemInfo != null)
                {
                    e.DisplayName = groupItemInfo.Name;
                    return;
                }
                e.Cancel = true;
                return;
            }
            if (e.QMenuItem.Genre == MenuGenre.Application)
            {
                e.DisplayName = e.QMenuItem.Name;
                return;
            }
            if (MenuGenreIsDesktopContentsExTitles(e.QMenuItem.Genre))
            {
                // The shell item is built from the menu item's ID list and is disposed when the
                // block ends, on both the accept path and the cancel path.
                using (ShellItem shellItem = new ShellItem(e.QMenuItem.IDL, false))
                {
                    if (shellItem.Available && shellItem.IsFileSystem && shellItem.CanRename)
                    {
                        e.DisplayName = shellItem.DisplayName;
                        return;
                    }
                    e.Cancel = true;
                    return;
                }
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Applies the text the user typed. For groups and applications, the helper returns the
        /// name it actually stored; a null or empty result means the rename failed and sets Cancel.
        /// Desktop items are passed on to the folder drop-down's own rename handler, and any other
        /// genre is left unchanged without setting Cancel.
        /// </summary>
        private void contextMenu_Renamed(object sender, QCancelEventArgs e)
        {
            if (e.QMenuItem.Genre == MenuGenre.Group)
            {
                string name = GroupManager.Rename(e.QMenuItem.GroupItemInfo, e.DisplayName);
                if (!string.IsNullOrEmpty(name))
                {
                    // The display text is shortened with MakeMenuEllipsis, while the group keeps
                    // its full name in GroupItemInfo, which contextMenu_Renaming reads on the next
                    // edit.
                    e.QMenuItem.Text = PathString.MakeMenuEllipsis(name);
                    return;
                }
                e.Cancel = true;
                return;
            }
            else if (e.QMenuItem.Genre == MenuGenre.Application)
            {
                string text = MenuUtility.RenameAppLauncherItem(e.QMenuItem, e.DisplayName);
                if (!string.IsNullOrEmpty(text))
                {
                    // Name keeps the full returned text and only Text is shortened, so the next
                    // rename starts from the unshortened name.
                    e.QMenuItem.Name = text;
                    e.QMenuItem.Text = PathString.MakeMenuEllipsis(text);
                    return;
                }
                e.Cancel = true;
                return;
            }
            else if (MenuGenreIsDesktopContentsExTitles(e.QMenuItem.Genre))
            {
                contextMenu.folderDropDownMenu_Renamed(sender, e);
            }
        }

        /// <summary>
        /// Handles a left click in any of the menus. A section title toggles its section: if it is
        /// open it closes, otherwise it opens, and ExpandStateChanged runs after either case. Other
        /// QMenuItems are dispatched by genre: a group opens its folders, a closed tab reopens, and
        /// applications and recent files are launched. Desktop contents are passed to the
        /// sub-folder tip's click handler. Items that are not QMenuItems are ignored.
        /// </summary>
        private void dropDowns_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            TitleMenuItem titleMenuItem = e.ClickedItem as DesktopTool.TitleMenuItem;
            if (titleMenuItem != null)
            {
                if (titleMenuItem.IsOpened)
                {
                    OnLabelTitleClickedToClose(titleMenuItem.Genre);
                }
                else
                {
                    OnSubMenuTitleClickedToOpen(titleMenuItem.Genre);
                }
                ExpandStateChanged();
                return;
            }
            QMenuItem qmenuItem = e.ClickedItem as QMenuItem;
            if (qmenuItem == null)
            {
                return;
            }
            if (qmenuItem.Genre == MenuGenre.Group)
            {
                // The group is opened by name with BarCommandOptions.Async, the same option used
                // for a recently closed tab below.
                OpenGroups(new string[] { qmenuItem.GroupItemInfo.Name }, TargetView.None, BarCommandOptions.Async);
                return;
            }
            if (qmenuItem.Genre == MenuGenre.RecentlyClosedTab)
            {
                OpenFolders(new ItemIDList[] { (ItemIDList)qmenuItem.IDL }, TargetView.None, BarCommandOptions.Async);
                return;
            }
            if (qmenuItem.Genre == MenuGenre.Application && qmenuItem.Target == MenuTarget.File)
            {
                // Tokens in the launcher arguments are replaced against the desktop shell item
                // only once, and TokenReplaced stops a second pass on later clicks of the same
                // item.
                if (!qmenuItem.MenuItemArguments.TokenReplaced)
                {
                    new TokenReplacer(null, ShellItem.Desktop).Process(qmenuItem.MenuItemArguments);
                }
                AppLauncher.Execute(qmenuItem.MenuItemArguments, IntPtr.Zero);
                return;
            }
            // A recent file is executed with its stored arguments and skips the token replacement
            // done for application items.
            if (qmenuItem.Genre == MenuGenre.RecentFile)
            {
                AppLauncher.Execute(qmenuItem.MenuItemArguments, IntPtr.Zero);
                return;
            }
            if (DesktopTool.MenuGenreIsDesktopContentsExTitles(qmenuItem.Genre))
            {
                // A desktop item is handled as a plain left click with TargetView.Default, so it
                // follows the same path as a click inside the sub-folder tip menus.
                subDirTip_MenuItemClicked(subDirTipTaskBar, new ItemClickedEventArgs(qmenuItem, false, MouseButtons.Left, TargetView.Default));
            }
        }

        /// <summary>
        /// Shows a context menu for the right-clicked item and carries out the chosen command.
        /// Groups get the dedicated group menu from TrackGroupContextMenu. All other items get the
        /// shell context menu, with extra commands that depend on whether the item resolves.
        /// e.PostProcess tells the caller whether to close only this drop-down (Close) or every
        /// open menu (CloseAll) afterwards.
        /// </summary>
        private void dropDowns_ItemRightClicked(object sender, ItemRightClickedEventArgs e)
        {
            QMenuItem qmenuItem = e.ClickedItem as QMenuItem;
            if (qmenuItem == null)
            {
                return;
            }
            DropDownMenuEx dropDownMenuEx = (DropDownMenuEx)sender;
            Point point = MenuUtility.MakeRightClickedLocation(e);
            if (qmenuItem.Genre == MenuGenre.Group)
            {
                PopupMenuCommand popupMenuCommand;
                byte[] array = MenuUtility.TrackGroupContextMenu(qmenuItem.GroupItemInfo.Name, point, dropDownMenuEx.Handle, false, out popupMenuCommand);
                // A non-empty ID list means the user picked one of the group's folders from the
                // menu. That folder is opened and popupMenuCommand is not examined.
                if (!ShellMethods.IsIDLNullOrEmpty(array))
                {
                    OpenFolders(new ItemIDList[]
                    {
                        (ItemIDList)array
                    }, TargetView.None, BarCommandOptions.None);
                    return;
                }
                switch (popupMenuCommand)
                {
                    case PopupMenuCommand.CreateGroupFile:
                        // The drop-down is force-closed before the group file is created, and
                        // PostProcess then closes the rest of the menu chain.
                        dropDownMenuEx.ForceClose();
                        QGroupOpener.CreateGroupFile(qmenuItem.GroupItemInfo.Name, this);
                        e.PostProcess = RightClickedPostProcess.CloseAll;
                        return;
                    case PopupMenuCommand.RemoveGroupItem:
                        // fNowModalDialog is true only while TryRemoveItem may show its
                        // confirmation, and the message and caption come from the group dialog
                        // strings. MenuUtility.RemoveGroupItem is the action applied to the item.
                        this.fNowModalDialog = true;
                        dropDownMenuEx.TryRemoveItem(qmenuItem, string.Format(StringResources.Dialogs.Group[3], qmenuItem.GroupItemInfo.Name), StringResources.Dialogs.Group[4], Scts.NoDialogForRemoveGroupItem, new Action<QMenuItem>(MenuUtility.RemoveGroupItem), false);
                        this.fNowModalDialog = false;
                        // After the dialog, the main context menu is sent to the bottom of the
                        // z-order. NOSIZE and NOMOVE keep its bounds, and NOACTIVATE keeps focus
                        // where it is.
                        PInvoke.SetWindowPos(this.contextMenu.Handle, W32.HWND_BOTTOM, 0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
                        // If the removal emptied this drop-down, only this drop-down is closed;
                        // otherwise the menus stay open.
                        if (dropDownMenuEx.Items.Count == 0)
                        {
                            e.PostProcess = RightClickedPostProcess.Close;
                            return;
                        }
                        break;
                    case PopupMenuCommand.RenameItem:
                        dropDownMenuEx.RenameItem(qmenuItem);
                        return;
                    case PopupMenuCommand.SetIcon:
                        {
                            // The icon picker starts from the group's current icon resource. On OK
                            // the new resource is stored and the groups are saved; on cancel
                            // nothing changes.
                            IconPickDialog iconPickDialog = new IconPickDialog();
                            iconPickDialog.IconResource = qmenuItem.GroupItemInfo.IconResource;
                            if (DialogResult.OK == iconPickDialog.ShowDialog(new Win32Window(dropDownMenuEx.Handle)))
                            {
                                qmenuItem.GroupItemInfo.IconResource = iconPickDialog.IconResource;
                                GroupManager.Save(true);
                                return;
                            }
                            break;
                        }
                    case PopupMenuCommand.RemoveIcon:
                        // A null icon resource makes BuildGroupItems fall back to the icon of the
                        // group's first folder path the next time it builds the group items.
                        qmenuItem.GroupItemInfo.IconResource = null;
                        GroupManager.Save(true);
                        return;
                    default:
                        return;
                }
                return;
            }
            // The thumbnail tooltip is hidden before a shell menu opens over the main context
            // menu. The subDirTipTaskBar check avoids creating a SubDirTip just to hide it,
            // because HideThumbnailForMenu calls CreateSubDirTip.
            if (sender == this.contextMenu && this.subDirTipTaskBar != null)
            {
                this.HideThumbnailForMenu(true);
            }
            // Recently closed tabs, group sub-items and desktop contents are resolved from their
            // ID list, and every other genre is resolved from its Path. Both forms use
            // ResolveOption.UI with the long resolver timeout, and the shell item is disposed once
            // the command has been handled.
            using (ShellItem shellItem = (qmenuItem.Genre == MenuGenre.RecentlyClosedTab || qmenuItem.Genre == MenuGenre.GroupSubItem || DesktopTool.MenuGenreIsDesktopContentsExTitles(qmenuItem.Genre)) ? new ShellItem(qmenuItem.IDL, IntPtr.Zero, ResolveOption.UI, Config.ResolverLongTimeout, false) : new ShellItem(qmenuItem.Path, IntPtr.Zero, ResolveOption.UI, Config.ResolverLongTimeout))
            {
                PopupMenuCommand[] arrCommand;
                // The extra commands depend on resolution. A resolved item gets the set built by
                // MakePopupMenuCommandForMenuItem. An unresolved virtual folder gets icon, rename
                // and remove commands. Unresolved desktop contents get no extras. Any other
                // unresolved item gets only RemoveThis, so a broken entry can still be deleted.
                if (shellItem.Available)
                {
                    arrCommand = MenuUtility.MakePopupMenuCommandForMenuItem(qmenuItem, true);
                }
                else if (qmenuItem.Target == MenuTarget.VirtualFolder)
                {
                    arrCommand = new PopupMenuCommand[]
                    {
                        PopupMenuCommand.SetIcon,
                        (qmenuItem.ImageKey == "folder") ? PopupMenuCommand.UserCancelOrError : PopupMenuCommand.SetIconHere,
                        PopupMenuCommand.Separator,
                        PopupMenuCommand.ForceRename,
                        PopupMenuCommand.RemoveThis
                    };
                }
                else if (DesktopTool.MenuGenreIsDesktopContentsExTitles(qmenuItem.Genre))
                {
                    arrCommand = new PopupMenuCommand[0];
                }
                else
                {
                    arrCommand = new PopupMenuCommand[]
                    {
                        PopupMenuCommand.RemoveThis
                    };
                }
                // If resolving the item showed a modal dialog, the drop-down chain is activated
                // again from its root before the popup menu appears.
                if (shellItem.ModalDialogShownWhileResolve)
                {
                    dropDownMenuEx.SetActiveFromRoot();
                }
                // The popup receives the extra commands and the message handler's window and
                // ContextMenu2 field. The returned value chooses the action in the switch below,
                // and any command not listed there does nothing.
                PopupMenuCommand popupMenuCommand = ShellMethods.PopUpContextMenu(shellItem, point, ref e.MessageHandlerObject.ContextMenu2, e.MessageHandlerObject.Hwnd, arrCommand, null);
                switch (popupMenuCommand)
                {
                    case PopupMenuCommand.ShellContextMenuInvoked:
                        e.PostProcess = RightClickedPostProcess.CloseAll;
                        break;
                    case PopupMenuCommand.OpenParent:
                        // The parent is opened only if it resolves, but every menu closes in
                        // either case.
                        using (ShellItem parent = shellItem.Parent)
                        {
                            if (parent.Available)
                            {
                                OpenFolders(new ItemIDList[]
                                {
                                    parent.ItemIDList
                                }, TargetView.None, BarCommandOptions.Async);
                            }
                        }
                        e.PostProcess = RightClickedPostProcess.CloseAll;
                        break;
                    case PopupMenuCommand.RemoveThis:
                        // Recent tabs and recent files are removed from their manager's store and
                        // from the cached list, and then the item is disposed. Application entries
                        // and group sub-items go through TryRemoveItem with its confirmation. Any
                        // other genre reaches only the empty-menu check.
                        if (qmenuItem.Genre == MenuGenre.RecentlyClosedTab)
                        {
                            // The LogData built from the item's ID list and path identifies which
                            // recent-tab entry to remove.
                            RecentTabManager.Remove(new LogData[]
                            {
                                new LogData(qmenuItem.IDL, qmenuItem.Path)
                            });
                            this.lstUndoClosedItems.Remove(qmenuItem);
                            qmenuItem.Dispose();
                        }
                        else if (qmenuItem.Genre == MenuGenre.RecentFile)
                        {
                            // arrRecentFileData holds the stored record of this file, and
                            // RecentFileManager.Remove takes an array of such records.
                            RecentFileManager.Remove(new string[][]
                            {
                                qmenuItem.MenuItemArguments.arrRecentFileData
                            });
                            this.lstRecentFileItems.Remove(qmenuItem);
                            qmenuItem.Dispose();
                        }
                        else if (qmenuItem.Genre == MenuGenre.Application)
                        {
                            this.fNowModalDialog = true;
                            dropDownMenuEx.TryRemoveItem(qmenuItem, string.Format(StringResources.Dialogs.AppLauncher[0], qmenuItem.Name), StringResources.Dialogs.AppLauncher[1], Scts.NODialogForRemoveAppItem, new Action<QMenuItem>(MenuUtility.RemoveAppLauncherItem), false);
                            this.fNowModalDialog = false;
                            // As in the group case above, the context menu is sent back to the
                            // bottom of the z-order after the confirmation, without moving,
                            // resizing or activating it.
                            PInvoke.SetWindowPos(this.contextMenu.Handle, W32.HWND_BOTTOM, 0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
                        }
                        else if (qmenuItem.Genre == MenuGenre.GroupSubItem)
                        {
                            this.fNowModalDialog = true;
                            dropDownMenuEx.TryRemoveItem(qmenuItem, string.Format(StringResources.Dialogs.Group[5], qmenuItem.Name), StringResources.Dialogs.Group[6], Scts.NoDialogForRemoveGroupSubItem, new Action<QMenuItem>(MenuUtility.RemoveGroupSubItem), false);
                            this.fNowModalDialog = false;
                        }
                        // If this removal emptied the drop-down, only this drop-down is closed.
                        if (dropDownMenuEx.Items.Count == 0)
                        {
                            e.PostProcess = RightClickedPostProcess.Close;
                        }
                        break;
                    case PopupMenuCommand.RenameItem:
                        dropDownMenuEx.RenameItem(qmenuItem);
                        break;
                    case PopupMenuCommand.SetIcon:
                        // SetIcon acts only on items that have MenuItemArguments. The dialog
                        // starts from the existing icon resource. When no resource is set, it
                        // starts from the item's path, but a virtual folder starts with an empty
                        // dialog.
                        if (qmenuItem.MenuItemArguments != null)
                        {
                            using (IconPickDialog iconPickDialog2 = new IconPickDialog())
                            {
                                if (string.IsNullOrEmpty(qmenuItem.MenuItemArguments.IconResource))
                                {
                                    if (qmenuItem.Target != MenuTarget.VirtualFolder)
                                    {
                                        iconPickDialog2.Path = qmenuItem.MenuItemArguments.Path;
                                    }
                                }
                                else
                                {
                                    iconPickDialog2.IconResource = qmenuItem.MenuItemArguments.IconResource;
                                }
                                if (DialogResult.OK == iconPickDialog2.ShowDialog(new Win32Window(dropDownMenuEx.Handle)))
                                {
                                    // The chosen icon resource is applied only when the dialog
                                    // returns OK; cancelling leaves the item's icon unchanged.
                                    MenuUtility.SetIconForAppLauncherItem(qmenuItem, iconPickDialog2.IconResource);
                                }
                            }
                        }
                        break;
                    case PopupMenuCommand.RemoveIcon:
                        // Passing null clears the custom icon of a launcher item.
                        MenuUtility.SetIconForAppLauncherItem(qmenuItem, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after drag-reordering the groups or application menus. The manager is told the new
        /// order, and the cached list is refilled in the same order, so the list that the Build
        /// methods dispose and rebuild matches what the drop-down shows. Drop-downs other than
        /// these two are ignored.
        /// </summary>
        private void dropDowns_ReorderFinished(object sender, ToolStripItemClickedEventArgs e)
        {
            if (sender == this.ddmrGroups)
            {
                GroupManager.OnReorderFinished(this.ddmrGroups.Items);
                this.lstGroupItems.Clear();
                foreach (ToolStripItem item in this.ddmrGroups.Items)
                {
                    this.lstGroupItems.Add(item);
                }
                return;
            }
            if (sender == this.ddmrUserapps)
            {
                LauncherManager.OnReorderFinished(this.ddmrUserapps.Items);
                this.lstUserAppItems.Clear();
                foreach (ToolStripItem item2 in this.ddmrUserapps.Items)
                {
                    this.lstUserAppItems.Add(item2);
                }
            }
        }

        /// <summary>
        /// A double-clicked directory item opens its folder with BarCommandOptions.None, whereas
        /// the click handlers in this class open with Async.
        /// </summary>
        private void directoryMenuItems_DoubleClick(object sender, EventArgs e)
        {
            OpenFolders(new ItemIDList[]
            {
                (ItemIDList)((DirectoryMenuItem)sender).IDL
            }, TargetView.None, BarCommandOptions.None);
        }

        private void shellFolderView_SelectionChanged()
        {
            this.OnSelectionChanged();
        }

        /// <summary>
        /// Fills a group's sub-menu on its first opening. The placeholder added by BuildGroupItems
        /// is cleared, and the handler unsubscribes itself so later openings keep the built items.
        /// The group is looked up by the drop-down's Name, which BuildGroupItems set to the group
        /// name. If that group no longer exists, the drop-down stays empty.
        /// </summary>
        private void dropDownSub_Opening(object sender, CancelEventArgs e)
        {
            DropDownMenuEx dropDownMenuEx = (DropDownMenuEx)sender;
            dropDownMenuEx.Items.Clear();
            dropDownMenuEx.Opening -= new CancelEventHandler(this.dropDownSub_Opening);
            GroupItemInfo groupItemInfo;
            if (GroupManager.TryGet(dropDownMenuEx.Name, out groupItemInfo))
            {
                dropDownMenuEx.AddItemsRange(MenuUtility.MakeGroupSubItems(groupItemInfo, true, dropDownMenuEx.EventPack).ToArray<ToolStripItem>(), dropDownMenuEx.Name);
            }
        }

        /// <summary>
        /// A click on a group sub-item opens that single folder asynchronously, not the whole
        /// group.
        /// </summary>
        private void groupSubItems_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            OpenFolders(new ItemIDList[]
            {
                (ItemIDList)((QMenuItem)e.ClickedItem).IDL
            }, TargetView.None, BarCommandOptions.Async);
        }

        /// <summary>
        /// After the sub-items of a group are reordered, the group's contents are replaced by the
        /// QMenuItems in their new order. OfType skips separators and other item types. The group
        /// is then saved and GroupManager is marked dirty, so the next BuildGroupItems rebuilds.
        /// Other running instances are then notified through InstanceManager.SyncProcesses.
        /// </summary>
        private void groupSubItems_ReorderFinished(object sender, ToolStripItemClickedEventArgs e)
        {
            QMenuItem qmenuItem = e.ClickedItem as QMenuItem;
            if (qmenuItem != null)
            {
                GroupItemInfo groupItemInfo = qmenuItem.GroupItemInfo;
                groupItemInfo.Clear();
                groupItemInfo.AddRange(from it in ((ToolStripDropDown)sender).Items.OfType<QMenuItem>()
                                       select it);
                groupItemInfo.Save();
                GroupManager.SetDirty();
                InstanceManager.SyncProcesses(32772, IntPtr.Zero, IntPtr.Zero, true);
            }
        }

        /// <summary>
        /// Leaving the menu cancels any pending drag state. The thumbnail is hidden only when the
        /// cursor is really outside the menu's bounds.
        /// </summary>
        private void contextMenu_MouseLeave(object sender, EventArgs e)
        {
            contextMenu.DragStarted = false;
            if (!contextMenu.Bounds.Contains(Control.MousePosition))
            {
                this.HideThumbnailForMenu(false);
            }
        }

        private void contextMenu_MenuScroll(object sender, EventArgs e)
        {
            this.HideThumbnailForMenu(true);
        }

        /// <summary>
        /// Moving over a desktop file shows its thumbnail tooltip with a delay, and moving over any
        /// other sub-folder tip item hides it. For other items, the tooltip is hidden only if a
        /// SubDirTip already exists, so one is not created just to hide it.
        /// </summary>
        private void contextMenu_MenuMouseMove(object sender, QMenuMouseEventArgs e)
        {
            SubDirTip.ToolStripMenuItemEx toolStripMenuItemEx = e.Item as SubDirTip.ToolStripMenuItemEx;
            if (toolStripMenuItemEx != null)
            {
                if (DesktopTool.MenuGenreIsDesktopContentsExTitles(toolStripMenuItemEx.Genre) && toolStripMenuItemEx.Target == MenuTarget.File)
                {
                    this.ShowThumbnialForMenu(toolStripMenuItemEx, false, true);
                    return;
                }
                this.HideThumbnailForMenu(false);
                return;
            }
            else if (this.subDirTipTaskBar != null)
            {
                this.HideThumbnailForMenu(false);
            }
        }

        /// <summary>
        /// A left or right press on a desktop item records a possible drag start. It stores the
        /// item's index in SuppressStartIndex, sets DragStarted, keeps the item in qmiDragged and
        /// keeps the press point in pntDragStart. contextMenu_MenuDragMove reads these.
        /// </summary>
        private void contextMenu_MenuMouseDown(object sender, QMenuMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                QMenuItem item = e.Item;
                if (item != null && DesktopTool.MenuGenreIsDesktopContentsExTitles(item.Genre))
                {
                    contextMenu.SuppressStartIndex = contextMenu.Items.IndexOf(item);
                    contextMenu.DragStarted = true;
                    qmiDragged = item;
                    pntDragStart = e.Location;
                }
            }
        }

        /// <summary>
        /// The drag starts only once the pointer has moved beyond the system drag rectangle from
        /// pntDragStart. If the pressed item is checked, all checked items are dragged together.
        /// Otherwise only that item is dragged, allowing copy, move or link. Shell-change watching
        /// starts before DoDragDrop, and qmiDragged is cleared afterwards so later moves cannot
        /// start the drag again.
        /// </summary>
        private void contextMenu_MenuDragMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                if (qmiDragged != null && DragDropUtils.OutOfSystemDragSize(pntDragStart, e.Location, 0f))
                {
                    contextMenu.DragStarted = false;
                    this.HideThumbnailForMenu(false);
                    if (qmiDragged.Checked)
                    {
                        this.DoDragDropCheckedItems();
                        return;
                    }
                    contextMenu.StartWatchingShellChange(new QMenuItem[]
                    {
                        qmiDragged
                    });
                    ShellMethods.DoDragDrop(qmiDragged.IDL, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link, true);
                    qmiDragged = null;
                }
            }
        }

        /// <summary>
        /// Releasing the button before any drag started drops the pending item and hides the
        /// thumbnail.
        /// </summary>
        private void contextMenu_MenuMouseUpBeforeDragStart(object sender, EventArgs e)
        {
            qmiDragged = null;
            this.HideThumbnailForMenu(false);
        }

        /// <summary>
        /// A mouse-up with a drag already started only clears the pending item; the thumbnail is
        /// left as it is.
        /// </summary>
        private void contextMenu_MenuMouseUp(object sender, QMenuMouseEventArgs e)
        {
            qmiDragged = null;
        }

        /// <summary>
        /// Runs after the arrow keys (Left through Down form one consecutive range of Keys), Home,
        /// End, Page Up and Page Down. It clears the tooltip and finds the selected desktop item.
        /// For a sub-folder tip item, it tries the thumbnail first and otherwise arms a delayed
        /// tooltip. If no desktop item is selected, or the selected one is another kind, the loop
        /// ends and the thumbnail is hidden.
        /// </summary>
        private void contextMenu_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode >= Keys.Left && e.KeyCode <= Keys.Down) || e.KeyCode == Keys.End || e.KeyCode == Keys.Home || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next)
            {
                contextMenu.UpdateToolTipEx(null);
                foreach (ToolStripItem item in this.lstDesktopItems)
                {
                    if (item.Selected)
                    {
                        // The key that opens a sub-menu is Right, or Left in right-to-left
                        // layouts, and it counts only when no modifier keys are held.
                        if (e.KeyCode == (QEnvironment.RightToLeft ? Keys.Left : Keys.Right) && e.Modifiers == Keys.None)
                        {
                            QMenuItem qmenuItem = item as QMenuItem;
                            // A folder marked as a dead link with no drop-down gets one built on
                            // demand. If that produces items, the dead-link flag is cleared and
                            // the sub-menu opens; in either case the search ends there.
                            if (qmenuItem != null && qmenuItem.Target == MenuTarget.Folder && qmenuItem.IsDeadLink && !qmenuItem.HasDropDownItems)
                            {
                                this.CreateSubDirTip().CreateDropDownFor(qmenuItem);
                                if (qmenuItem.HasDropDownItems)
                                {
                                    qmenuItem.IsDeadLink = false;
                                    qmenuItem.ShowDropDown();
                                    break;
                                }
                                break;
                            }
                        }
                        SubDirTip.ToolStripMenuItemEx toolStripMenuItemEx = item as SubDirTip.ToolStripMenuItemEx;
                        if (toolStripMenuItemEx != null)
                        {
                            contextMenu.SuppressMouseMoveOnce = true;
                            if (!this.ShowThumbnialForMenu(toolStripMenuItemEx, true, false))
                            {
                                // If the tooltip already shown came from this same item's
                                // ThumbnailIndex, the timer is not armed again.
                                if (toolStripMenuItemEx.ThumbnailIndex == this.iToolTipIndex)
                                {
                                    return;
                                }
                                // The timer is created on first use, owned by components_Taskbar,
                                // with the system mouse-hover time as its delay.
                                if (this.timerToolTipByKey == null)
                                {
                                    this.timerToolTipByKey = new Timer(this.components_Taskbar);
                                    this.timerToolTipByKey.Interval = SystemInformation.MouseHoverTime;
                                    this.timerToolTipByKey.Tick += new EventHandler(this.timerToolTipByKey_Tick);
                                }
                                this.timerToolTipByKey.Tag = toolStripMenuItemEx;
                                // Setting Enabled to false and then true restarts the interval, so
                                // each key press postpones the tooltip by a full hover time.
                                this.timerToolTipByKey.Enabled = false;
                                this.timerToolTipByKey.Enabled = true;
                            }
                            return;
                        }
                        break;
                    }
                }
                this.HideThumbnailForMenu(true);
            }
        }

        /// <summary>
        /// Arrow keys cancel a pending keyboard tooltip and reset iToolTipIndex to -1, meaning no
        /// tooltip is tracked. Up and Down also clear the tooltip that is shown, but only when one
        /// is tracked. Escape hides the thumbnail.
        /// </summary>
        private void contextMenu_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode >= Keys.Left && e.KeyCode <= Keys.Down)
            {
                if (this.timerToolTipByKey != null)
                {
                    this.timerToolTipByKey.Enabled = false;
                }
                if (this.iToolTipIndex != -1 && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
                {
                    ((DropDownMenuEx)sender).UpdateToolTipEx(null);
                }
                this.iToolTipIndex = -1;
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                this.HideThumbnailForMenu(true);
            }
        }

        /// <summary>
        /// Fires once per arming, because it disables itself first. The tooltip is shown for the
        /// item stored in Tag only if that item is not disposed and its owning DropDownMenuEx is
        /// still visible and not being disposed. The shown index is recorded in iToolTipIndex. Tag
        /// is cleared afterwards, and any exception is caught and ignored.
        /// </summary>
        private void timerToolTipByKey_Tick(object sender, EventArgs e)
        {
            try
            {
                this.timerToolTipByKey.Enabled = false;
                SubDirTip.ToolStripMenuItemEx toolStripMenuItemEx = this.timerToolTipByKey.Tag as SubDirTip.ToolStripMenuItemEx;
                if (toolStripMenuItemEx != null && !toolStripMenuItemEx.IsDisposed)
                {
                    DropDownMenuEx dropDownMenuEx = toolStripMenuItemEx.Owner as DropDownMenuEx;
                    if (dropDownMenuEx != null && dropDownMenuEx.Visible && !dropDownMenuEx.IsDisposed && !dropDownMenuEx.Disposing)
                    {
                        dropDownMenuEx.UpdateToolTipEx(toolStripMenuItemEx);
                        this.iToolTipIndex = toolStripMenuItemEx.ThumbnailIndex;
                    }
                }
                this.timerToolTipByKey.Tag = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes sure the SubDirTip exists. After fPrepairThumbnail has been set, the first call
        /// tells it that desktop contents are visible and then clears the flag, so later calls skip
        /// this step. The result is whether a thumbnail tooltip was shown, which contextMenu_KeyUp
        /// uses to decide whether to arm its timer.
        /// </summary>
        private bool ShowThumbnialForMenu(SubDirTip.ToolStripMenuItemEx tsmix, bool fKey, bool fUseDelay)
        {
            this.CreateSubDirTip();
            if (this.fPrepairThumbnail)
            {
                this.fPrepairThumbnail = false;
                this.subDirTipTaskBar.NotifyDekstopContentsVisibleChange(true);
            }
            return this.subDirTipTaskBar.ShowThumbnailTooltip(tsmix, fKey, fUseDelay);
        }

        /// <summary>
        /// CreateSubDirTip creates the SubDirTip if it is missing, which is why several callers
        /// check subDirTipTaskBar before hiding.
        /// </summary>
        private void HideThumbnailForMenu(bool fKey)
        {
            this.CreateSubDirTip().HideThumbnailTooltip(fKey);
        }

        /// <summary>
        /// Drags every checked desktop item at once. The drag proceeds only if at least one usable
        /// ID list was found and all of them share one parent. Otherwise it beeps and suppresses
        /// the coming mouse-up. If nothing is checked, nothing happens and qmiDragged stays set.
        /// </summary>
        private void DoDragDropCheckedItems()
        {
            List<byte[]> idls = new List<byte[]>();
            List<QMenuItem> menuItems = new List<QMenuItem>();
            if (DesktopTool.GetCheckedItems(this.contextMenu, idls, menuItems))
            {
                if (idls.Count > 0 && SubDirTip.IDLsShareParent(idls))
                {
                    contextMenu.StartWatchingShellChange(menuItems);
                    ShellMethods.DoDragDrop(idls);
                    qmiDragged = null;
                    return;
                }
                System.Media.SystemSounds.Beep.Play2();
                contextMenu.SetSuppressMouseUp();
            }
        }

        /// <summary>
        /// Walks the menu depth first over desktop items only. A checked item is added to
        /// lstCheckedItems, and its ID list is added only when that list is non-empty, so the two
        /// lists can differ in length. An unchecked item with a drop-down is searched recursively,
        /// but a checked item's children are not. For example, a checked folder with checked
        /// children adds only the folder. The result is true when anything checked was found at any
        /// depth.
        /// </summary>
        private static bool GetCheckedItems(ToolStripDropDown tsdd, List<byte[]> lstCheckedIDLs, List<QMenuItem> lstCheckedItems)
        {
            bool fFound = false;
            foreach (object item in tsdd.Items)
            {
                QMenuItem qmenuItem = item as QMenuItem;
                if (qmenuItem != null && MenuGenreIsDesktopContentsExTitles(qmenuItem.Genre))
                {
                    if (qmenuItem.Checked)
                    {
                        fFound = true;
                        lstCheckedItems.Add(qmenuItem);
                        if (!ShellMethods.IsIDLNullOrEmpty(qmenuItem.IDL))
                        {
                            lstCheckedIDLs.Add(qmenuItem.IDL);
                        }
                    }
                    else if (qmenuItem.HasDropDownItems && DesktopTool.GetCheckedItems(qmenuItem.DropDown, lstCheckedIDLs, lstCheckedItems))
                    {
                        fFound = true;
                    }
                }
            }
            return fFound;
        }

        private void OnSkinChanged()
        {
            DesktopTool.TitleMenuItem.RefreshOptions();
        }

        /// <summary>
        /// A new list of five true flags forces every Build method to rebuild on its next call,
        /// whatever the managers' dirty state. The options of the title items are refreshed, and a
        /// message is posted to the desktop list view's thread.
        /// </summary>
        private void OnSettingChanged()
        {
            this.lstRefreshRequired = new List<bool>
            {
                true,
                true,
                true,
                true,
                true
            };
            DesktopTool.TitleMenuItem.RefreshOptions();
            PInvoke.PostMessage(this.hwndListView, RegisteredMessage.InvokeInDesktopThread, 1, 0);
        }

        /// <summary>
        /// Rebuilds the group items only when GroupManager reports the cached list stale or flag 0
        /// is set, disposing the old items first. fSingle forces the section in whatever the
        /// setting says. The result is true only after a rebuild with the section included. When
        /// excluded, the group label and title are removed from the menu, and the result is false,
        /// as it is when nothing needed rebuilding.
        /// </summary>
        private bool BuildGroupItems(bool fSingle)
        {
            if (GroupManager.IsDirtyFor(this.lstGroupItems) || this.lstRefreshRequired[0])
            {
                this.lstRefreshRequired[0] = false;
                foreach (ToolStripItem toolStripItem in this.lstGroupItems)
                {
                    toolStripItem.Dispose();
                }
                this.lstGroupItems.Clear();
                if (Config.Bool(Scts.Desktop_IncludeGroup) | fSingle)
                {
                    bool fExpandSubItems = Config.Bool(Scts.GroupExpandSubItems);
                    // Folder menus for sub-items count only when sub-item expansion is also
                    // enabled.
                    bool fFolderMenuForSubItems = fExpandSubItems && Config.Bool(Scts.GroupFolderMenuForSubItems);
                    // One EventPack is created on first use and shared by all group sub-menus
                    // across rebuilds.
                    if (this.epForGroupSubFolderMenu == null)
                    {
                        this.epForGroupSubFolderMenu = new EventPack(new Func<SubDirTip>(this.CreateSubDirTip), SubFolderTipSource.Desktop);
                    }
                    foreach (GroupItemInfo groupItemInfo in GroupManager.Items)
                    {
                        // A group with no folders is shown as a separator named TSS_NAME_GRP
                        // rather than as a menu item.
                        if (groupItemInfo.Items.Count == 0)
                        {
                            ToolStripSeparator toolStripSeparator = new ToolStripSeparatorEx(true);
                            toolStripSeparator.Name = DesktopTool.TSS_NAME_GRP;
                            this.lstGroupItems.Add(toolStripSeparator);
                        }
                        else
                        {
                            QMenuItem qmenuItem = new QMenuItem(PathString.MakeMenuEllipsis(groupItemInfo.Name), MenuGenre.Group);
                            // The item carries the group's first folder ID list. Without a custom
                            // icon resource, its image comes from that first folder's path.
                            qmenuItem.IDL = groupItemInfo.Items[0];
                            if (string.IsNullOrEmpty(groupItemInfo.IconResource))
                            {
                                qmenuItem.SetImageReservationKey(groupItemInfo.EnsurePath(0), null);
                            }
                            else
                            {
                                qmenuItem.ImageKey = Graphic.EnsureImageKeyFromIconResource(groupItemInfo.IconResource, Graphic.ImageList);
                            }
                            qmenuItem.GroupItemInfo = groupItemInfo;
                            qmenuItem.HasValidColor = (!Config.Bool(Scts.TabGroupColorNoApplyToMenu) && groupItemInfo.HasValidColor);
                            if (groupItemInfo.IsStartUp)
                            {
                                MenuUtility.SetStartUpMenuFont(qmenuItem);
                            }
                            this.lstGroupItems.Add(qmenuItem);
                            // A sub-menu is attached when expansion is on and the group has more
                            // than one folder, or whenever folder menus are on. For example, with
                            // expansion on and folder menus off, a one-folder group gets no
                            // sub-menu and a two-folder group gets one.
                            if ((fExpandSubItems && groupItemInfo.Items.Count > 1) | fFolderMenuForSubItems)
                            {
                                DropDownMenuEx dropDownMenuEx = new DropDownMenuEx(null);
                                dropDownMenuEx.Name = groupItemInfo.Name;
                                dropDownMenuEx.ImageList = Graphic.ImageList;
                                dropDownMenuEx.IncrementalSelector = this.IncrementalSelector;
                                dropDownMenuEx.EventPack = this.epForGroupSubFolderMenu;
                                dropDownMenuEx.ReorderEnabled = this.contextMenu.ReorderEnabled;
                                dropDownMenuEx.Opening += new CancelEventHandler(this.dropDownSub_Opening);
                                dropDownMenuEx.ItemClicked += new ToolStripItemClickedEventHandler(this.groupSubItems_Click);
                                dropDownMenuEx.ItemRightClicked += new EventHandler<ItemRightClickedEventArgs>(this.dropDowns_ItemRightClicked);
                                dropDownMenuEx.ReorderFinished += new EventHandler<ToolStripItemClickedEventArgs>(this.groupSubItems_ReorderFinished);
                                // The dummy item is a placeholder that dropDownSub_Opening clears
                                // and replaces with the real sub-items on first opening.
                                dropDownMenuEx.Items.Add(MenuUtility.CreateDummyItem(false));
                                qmenuItem.DropDown = dropDownMenuEx;
                            }
                        }
                    }
                    return true;
                }
                this.contextMenu.Items.Remove(this.tmiLabel_Group);
                this.contextMenu.Items.Remove(this.tmiGroup);
            }
            return false;
        }

        /// <summary>
        /// Recent tabs have no dirty check, so every call rebuilds them. A new list object from
        /// CreateRecentTabItems replaces lstUndoClosedItems rather than being copied into it. When
        /// the section is excluded, its label and title are removed and the result is false.
        /// </summary>
        private bool BuildRecentTabItems(bool fSingle)
        {
            this.lstRefreshRequired[1] = false;
            foreach (ToolStripItem toolStripItem in this.lstUndoClosedItems)
            {
                toolStripItem.Dispose();
            }
            this.lstUndoClosedItems.Clear();
            if (Config.Bool(Scts.Desktop_IncludeRecentTab) | fSingle)
            {
                this.lstUndoClosedItems = MenuUtility.CreateRecentTabItems(null);
                return true;
            }
            this.contextMenu.Items.Remove(this.tmiLabel_History);
            this.contextMenu.Items.Remove(this.tmiHistory);
            return false;
        }

        /// <summary>
        /// Follows the same rebuild rule as BuildGroupItems, using LauncherManager's dirty check
        /// and flag 2. The EventPack wires this class's right-click and double-click handlers into
        /// the launcher items. Reading base.Handle creates the control's window handle if it does
        /// not exist yet.
        /// </summary>
        private bool BuildAppLauncherItems(bool fSingle)
        {
            if (LauncherManager.IsDirtyFor(this.lstUserAppItems) || this.lstRefreshRequired[2])
            {
                this.lstRefreshRequired[2] = false;
                foreach (ToolStripItem toolStripItem in this.lstUserAppItems)
                {
                    toolStripItem.Dispose();
                }
                this.lstUserAppItems.Clear();
                if (Config.Bool(Scts.Desktop_IncludeApplication) | fSingle)
                {
                    this.lstUserAppItems.AddRange(MenuUtility.CreateAppLauncherItems(new EventPack(base.Handle, IntPtr.Zero, new EventHandler<ItemRightClickedEventArgs>(this.dropDowns_ItemRightClicked), new EventHandler(this.directoryMenuItems_DoubleClick), null, new Func<SubDirTip>(this.CreateSubDirTip), SubFolderTipSource.Desktop, null), true));
                    return true;
                }
                this.contextMenu.Items.Remove(this.tmiLabel_UserApp);
                this.contextMenu.Items.Remove(this.tmiUserApp);
            }
            return false;
        }

        /// <summary>
        /// Follows the same rebuild rule as BuildGroupItems, using RecentFileManager's dirty check
        /// and flag 3. When the section is excluded, the recent-file label and title are removed.
        /// </summary>
        private bool BuildRecentFileItems(bool fSingle)
        {
            if (RecentFileManager.IsDirtyFor(this.lstRecentFileItems) || this.lstRefreshRequired[3])
            {
                this.lstRefreshRequired[3] = false;
                foreach (ToolStripItem toolStripItem in this.lstRecentFileItems)
                {
                    toolStripItem.Dispose();
                }
                this.lstRecentFileItems.Clear();
                if (Config.Bool(Scts.Desktop_IncludeRecentFile) | fSingle)
                {
                    this.lstRecentFileItems.AddRange(MenuUtility.CreateRecentFilesItems());
                    return true;
                }
                this.contextMenu.Items.Remove(this.tmiLabel_RecentFile);
                this.contextMenu.Items.Remove(this.tmiRecentFile);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds when the desktop's current modification time differs from the static
        /// dtDesktopModified, which all instances share, when the cache is empty, or when flag 4 is
        /// set. Items are created only if the desktop section is expanded (ExpandState[4]) or
        /// fSingle is set. A collapsed section therefore returns true with an empty list, and that
        /// empty list forces a rebuild on the next call.
        /// </summary>
        private bool BuildDesktopItems(bool fSingle)
        {
            DateTime currentModTime = GetCurrentModTime();
            if (currentModTime != DesktopTool.dtDesktopModified || this.lstDesktopItems.Count == 0 || this.lstRefreshRequired[4])
            {
                DesktopTool.dtDesktopModified = currentModTime;
                this.lstRefreshRequired[4] = false;
                foreach (ToolStripItem toolStripItem in this.lstDesktopItems)
                {
                    toolStripItem.Dispose();
                }
                this.lstDesktopItems.Clear();
                if (Config.Bool(Scts.Desktop_IncludeDesktop) | fSingle)
                {
                    if (this.ExpandState[4] | fSingle)
                    {
                        SubDirTip subDirTip = this.CreateSubDirTip();
                        // The context menu's thumbnail owner is pointed at the SubDirTip window
                        // that creates the desktop items.
                        this.contextMenu.ThumbnailOwnerHandle = subDirTip.Handle;
                        this.lstDesktopItems.AddRange(subDirTip.CreateDesktopItems());
                    }
                    return true;
                }
                this.contextMenu.Items.Remove(this.tmiLabel_Desktop);
                this.contextMenu.Items.Remove(this.tmiDesktop);
            }
            return false;
        }
    }
}
