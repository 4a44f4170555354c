/*
 * Event handlers for the command bar's drop-down menus and a few hosted controls, plus code that
 * appends shell items to the app launcher list in the registry. Built-in buttons (travel log,
 * groups, recent tabs, launcher, recent files, preview stop) share one set of opening, click, key,
 * right-click and close handlers, and each handler switches on the owning button's BuiltinCommand.
 * User command buttons fill their sub-menus lazily, on the first time they open. Most actions end
 * as a CommandInfo passed to explorerManager.InvokeCommand, and several list changes are followed
 * by InstanceManager sync calls so other bars refresh. Drag handling spans three handlers: mouse
 * down records the source item, drag move starts the drag, and a Move result removes the item from
 * the menu and from its parent list.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PritaNix
{
    internal sealed partial class CommandControl : DpiAwareControl
    {
        /// <summary>
        /// Static, so one image cache is shared by every CommandControl instance in the process
        /// rather than one per bar.
        /// </summary>
        private static CommandBarImageCache commandBarImageCache = new CommandBarImageCache();

        void toolStrip_ControlHostRemoved(object sender, ToolStripItemEventArgs e)
        {
            // Only the removal of the very instance held in filterBox clears the field; removing
            // any other hosted control leaves the reference untouched.
            ToolStripSearchBox tssb = e.Item as ToolStripSearchBox;
            if (tssb != null && tssb == filterBox)
            {
                filterBox = null; // 确保SearchBox被析构
            }
        }

        void topLevel_commandButton_DropDownOpening(object sender, EventArgs e)
        {
            // Any sub-folder tip still showing is hidden before a top-level button's menu appears,
            // so the tip is not left floating over the menu.
            HideSubDirTip();
        }

        void trackBar_ValueChanged(object sender, EventArgs e)
        {
            // The track bar value is used directly as a 0–255 opacity byte for the whole Explorer
            // window.
            int alpha = ((ToolStripTrackBar)sender).Value;
            // SetLayeredWindowAttributes only works on a window with the layered extended style,
            // so that bit is ORed into the existing style first. The other style bits are kept.
            PInvoke.SetWindowLongPtr(hwndExplorer, GWL.EXSTYLE,
                PInvoke.Ptr_OP_OR(PInvoke.GetWindowLongPtr(hwndExplorer, GWL.EXSTYLE), 0x00080000u));
            // Flag 2 selects alpha mode, so the color key argument of 0 is ignored and only the
            // byte opacity applies.
            PInvoke.SetLayeredWindowAttributes(hwndExplorer, 0, (byte)alpha, 2u);
            // Converts the byte to a whole percent with integer division, for example 128 * 100 /
            // 255 = 50 shows "50%" and 255 shows "100%".
            explorerManager.Explorer.StatusText = (alpha * 100 / 255).ToString() + "%";
        }

        void tssbPreviewStopMedia_CheckedChanged(object sender, EventArgs e)
        {
            // While stopping is checked, the drop-down with per-type choices is disabled, because
            // the single check already covers them.
            tssbPreviewStopMedia.DropDownButtonEnabled = !tssbPreviewStopMedia.Checked;
            // The command is sent only when the check state differs from the stored setting.
            // Setting the check to match the config therefore issues no command.
            bool fChanged = (tssbPreviewStopMedia.Checked != Config.Bool(Scts.PreviewStop));
            if (fChanged)
            {
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.PreviewStopFor)
                {
                    Bool = tssbPreviewStopMedia.Checked,
                });
            }
        }

        void builtInCommandItems_DropDownOpening(object sender, EventArgs e)
        {
            // Shared opening handler for built-in buttons. Layout is suspended while the
            // item-specific code below rebuilds the menu, so the items are laid out once at
            // ResumeLayout instead of after each add.
            toolStrip.HideToolTip();
            ToolStripDropDownItem freshItem = (ToolStripDropDownItem)sender;
            freshItem.DropDown.SuspendLayout();
            ((DropDownMenuBase)freshItem.DropDown).Alpha = Config.MenuOpacity;
            // Items that map to no CommandButtonInfo, and built-in IDs not listed below, open with
            // their current contents unchanged.
            CommandButtonInfo buttonInfo = GetCommandButtonInfoFromItem(freshItem);
            if (buttonInfo != null)
            {
                switch (buttonInfo.BuiltinCommand)
                {
                    case BuiltinCommandID.NavigationBack:
                    case BuiltinCommandID.NavigationForward:
                        this.OnTravelLogDropDownOpening(freshItem);
                        break;

                    case BuiltinCommandID.Group:
                        this.OnGroupDropDownOpening(freshItem, buttonInfo);
                        break;

                    case BuiltinCommandID.RecentTab:
                        MenuUtility.CreateRecentTabItems(freshItem);
                        // The recently closed menu is registered with the status bar helper each
                        // time it opens. The second argument is the setting for showing details in
                        // the status text.
                        this.explorerManager.StatusbarMessageHelper.Subscribe<FolderDropDownMenu>(
                            this.ddmrRecentlyClosed, Config.Bool(Scts.DetailsInStatusText));
                        break;

                    case BuiltinCommandID.AppLauncher:
                        this.OnAppLauncherDropDownOpening(buttonInfo);
                        break;

                    case BuiltinCommandID.RecentFile:
                        this.OnRecentFileDropDownOpening();
                        break;

                    case BuiltinCommandID.StopPreview:
                        OnStopPreviewDropDownOpening(freshItem);
                        break;
                }
            }
            freshItem.DropDown.ResumeLayout();
        }

        void commandButtonDropDown_Opening(object sender, CancelEventArgs e)
        {
            // Lazy fill for user command buttons: a menu that still holds only its placeholder
            // item gets its real items built here on the first open.
            DropDownMenuEx dropDown = (DropDownMenuEx)sender;
            if (dropDown.OnlyDummyItem)
            {
                CommandButtonInfo info = null;
                ICommandButton button = dropDown.OwnerItem as ICommandButton;
                if (button != null)
                {
                    info = button.ButtonInfo;
                }
                // With no sub-items the placeholder is kept, so the menu still has one item to
                // show.
                if (info != null && info.SubItems != null && info.SubItems.Count > 0)
                {
                    // The placeholder is disposed before adding, which also removes it from the
                    // menu. After this OnlyDummyItem no longer holds, so later opens skip the
                    // rebuild.
                    dropDown.Items[0].Dispose();
                    foreach (CommandButtonInfo info2 in info.SubItems)
                    {
                        // CreateSubItem may return null for an entry, and such entries are
                        // skipped, so the menu can hold fewer items than SubItems.
                        ToolStripItem item2 = this.CreateSubItem(info2, dropDown);
                        if (item2 != null)
                        {
                            dropDown.Items.Add(item2);
                        }
                    }
                }
            }
            // Runs on every open, including opens after the first fill, so enabled states follow
            // the current environment.
            this.ValidateSubItemsOnOpening(dropDown.Items.OfType<ICommandButton>());
        }

        void commandButtonDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            if (qmi != null && qmi.ButtonInfo != null)
            {
                // Whether the item has a sub-menu is read before the command runs, and the
                // decision to close below uses that value.
                bool fHasSubMenu = qmi.HasDropDownItems;
                this.InvokeCommand(qmi.ButtonInfo, qmi, MouseButtons.Left, PopupMenuCommand.InvokedAsRoot);
                if (fHasSubMenu)
                {
                    // A menu item that owns a sub-menu does not close the menu chain when clicked,
                    // so the root drop-down is closed explicitly after the command.
                    qmi.GetRootDropDown().Close(ToolStripDropDownCloseReason.ItemClicked);
                }
            }
        }

        void commandButtonDropDown_ItemMiddleClicked(object sender, ItemRightClickedEventArgs e)
        {
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            if (qmi != null && qmi.ButtonInfo != null)
            {
                this.InvokeCommand(qmi.ButtonInfo, qmi, MouseButtons.Middle, PopupMenuCommand.InvokedAsRoot);
            }
        }

        void commandButtonDropDown_ItemRightClicked(object sender, ItemRightClickedEventArgs e)
        {
            // The click point arrives in menu client coordinates and is converted to screen
            // coordinates for the context menu.
            this.ShowItemContextMenu(e.ClickedItem, ((DropDownMenuEx)sender).PointToScreen(e.Point), false, e.MessageHandlerObject);
        }

        void commandButtonDropDown_MenuMouseDown(object sender, QMenuMouseEventArgs e)
        {
            // Left and right presses both arm a possible drag, but only on an item. A press on
            // empty menu space records nothing.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                if (e.Item != null)
                {
                    DropDownMenuEx dropDown = (DropDownMenuEx)sender;
                    // Stores the item's index and the press position. MenuDragMove compares later
                    // positions against this point to decide when a drag begins.
                    dropDown.SuppressStartIndex = dropDown.Items.IndexOf(e.Item);
                    dropDown.DragStarted = true;
                    dropDown.DragSourceItem = e.Item;
                    dropDown.DragStartPoint = e.Location;
                }
            }
        }

        void commandButtonDropDown_MenuDragMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                DropDownMenuEx dropDown = (DropDownMenuEx)sender;
                QMenuItem draggedItem = dropDown.DragSourceItem;
                // A drag starts only after the pointer leaves the system drag rectangle around the
                // press point, scaled for DPI. Smaller moves stay ordinary clicks.
                if (draggedItem != null && DragDropUtils.OutOfSystemDragSize(dropDown.DragStartPoint, e.Location, Scaling))
                {
                    // DragStarted is cleared before the blocking drag call, so further move events
                    // during and after the drag do not start a second one.
                    dropDown.DragStarted = false;
                    CommandButtonInfo source = GetCommandButtonInfoFromItem(draggedItem);
                    if (source != null)
                    {
                        // The source item is published on this control and on the manager while
                        // the drag runs, so a drop target can recognise it. ClearDragStartItems
                        // resets this once DoDragDropCommandButtonInfo returns.
                        tsiDragStartSubitem = draggedItem;
                        explorerManager.CommandBarDragStartMenuItem = draggedItem;
                        explorerManager.CommandBarDragStartMenuSource = BarType;
                        DragDropEffects effects = this.DoDragDropCommandButtonInfo(source, draggedItem);
                        ClearDragStartItems();
                        if (effects != DragDropEffects.None)
                        {
                            // Any accepted drop, whether copy or move, closes the menu. A
                            // cancelled drag leaves it open.
                            dropDown.Close();
                        }
                        if (effects == DragDropEffects.Move)
                        {
                            // For a move, the item leaves the menu and its entry leaves its
                            // parent's SubItems. The settings are saved only when a parent exists,
                            // because only then has the stored tree changed.
                            dropDown.Items.Remove(draggedItem);
                            if (source.Parent != null)
                            {
                                source.Parent.SubItems.Remove(source);
                                this.SaveAndSync(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the user reorders items by dragging inside a menu, the new order is handed to the
        /// manager that owns the list. Only group and app launcher menus are handled here.
        /// </summary>
        void builtInCommandDropDowns_ReorderFinished(object sender, ToolStripItemClickedEventArgs e)
        {
            DropDownMenuEx dropDown = (DropDownMenuEx)sender;
            ICommandButton cmdButton = dropDown.OwnerItem as ICommandButton;
            if (cmdButton != null && cmdButton.ButtonInfo != null)
            {
                if (cmdButton.ButtonInfo.MatchWithBuiltinID(BuiltinCommandID.Group))
                {
                    GroupManager.OnReorderFinished(dropDown.Items);
                }
                else if (cmdButton.ButtonInfo.MatchWithBuiltinID(BuiltinCommandID.AppLauncher))
                {
                    LauncherManager.OnReorderFinished(dropDown.Items);
                }
            }
        }

        void builtInCommandDropDowns_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem freshItem = ((ToolStripDropDown)sender).OwnerItem;
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            // Clicks on non-QMenuItem entries, or in a menu with no owner button, are ignored.
            if (freshItem == null || qmi == null)
            {
                return;
            }
            CommandButtonInfo buttonInfo = GetCommandButtonInfoFromItem(freshItem);
            // Only built-in buttons are dispatched here, and user command buttons are left to
            // their own handlers.
            if (buttonInfo != null && buttonInfo.Type == CommandType.BuiltIn)
            {
                switch (buttonInfo.BuiltinCommand)
                {
                    case BuiltinCommandID.Group:
                        {
                            // Only real group entries act on click. The group management items in
                            // the same menu have their own Click handler.
                            if (qmi.Genre == MenuGenre.Group)
                            {
                                // The menu is closed before the group is opened, so new tabs do
                                // not appear while the menu is still up.
                                qmi.GetRootDropDown().Close(ToolStripDropDownCloseReason.ItemClicked);
                                CommandInfo ci = GroupManager.OnMenuItemClicked(qmi.GroupItemInfo.Name, MouseButtons.Left,
                                    buttonInfo.TargetView, explorerManager.GetFocusedTargetView());
                                // GroupManager may answer DoNothing, for example when the click
                                // resolves to no action, and then no command is sent.
                                if (ci.Options != BarCommandOptions.DoNothing)
                                {
                                    explorerManager.InvokeCommand(ci);
                                }
                            }
                            break;
                        }
                    case BuiltinCommandID.RecentTab:
                        {
                            explorerManager.InvokeCommand(
                                new CommandInfo(BarCommand.NewTab, qmi.IDL)
                                {
                                    TargetView = CommandInvoker.MakeTargetViewFromCommandAndEnvironment(buttonInfo.TargetView,
                                        explorerManager.GetFocusedTargetView())
                                });
                            break;
                        }
                    case BuiltinCommandID.AppLauncher:
                        {
                            // Launcher menus also contain folders and other targets, and only file
                            // entries are executed on a plain click.
                            if (qmi.Target == MenuTarget.File)
                            {
                                AppLauncher.Execute(qmi.MenuItemArguments, hwndExplorer);
                            }
                            break;
                        }
                    case BuiltinCommandID.RecentFile:
                        {
                            AppLauncher.Execute(qmi.MenuItemArguments, hwndExplorer);
                            break;
                        }
                    case BuiltinCommandID.StopPreview:
                        {
                            // Each entry toggles one preview category. Int selects the category (0
                            // all, 1 pictures, 2 movies, 3 text) and Bool is the inverse of its
                            // stored setting; for example, if pictures are stopped, the click
                            // sends Int 1 with Bool false to resume them.
                            CommandInfo cmdInfo = new CommandInfo(BarCommand.PreviewStopFor);
                            switch (qmi.PopupMenuCommand)
                            {
                                case PopupMenuCommand.StopPreview:
                                    {
                                        cmdInfo.Int = 0;
                                        cmdInfo.Bool = (!Config.Bool(Scts.PreviewStop));
                                        break;
                                    }
                                case PopupMenuCommand.StopPreviewPicture:
                                    {
                                        cmdInfo.Int = 1;
                                        cmdInfo.Bool = (!Config.Bool(Scts.PreviewStopPicture));
                                        break;
                                    }
                                case PopupMenuCommand.StopPreviewMovie:
                                    {
                                        cmdInfo.Int = 2;
                                        cmdInfo.Bool = (!Config.Bool(Scts.PreviewStopMedia));
                                        break;
                                    }
                                case PopupMenuCommand.StopPreviewText:
                                    {
                                        cmdInfo.Int = 3;
                                        cmdInfo.Bool = (!Config.Bool(Scts.PreviewStopText));
                                        break;
                                    }
                            }
                            // Sent even if none of the cases matched, in which case the
                            // CommandInfo carries its default Int and Bool.
                            explorerManager.InvokeCommand(cmdInfo);
                            break;
                        }
                }
            }
        }

        void builtInCommandDropDowns_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Delete removes the selected entry from the recently closed, recent files or group
            // menus. Other menus ignore the key.
            if (e.KeyCode == Keys.Delete)
            {
                QMenuItem selectedItem = ((DropDownMenuBase)sender).GetSelectedItem() as QMenuItem;
                if (selectedItem != null)
                {
                    // The next item down is found before the selected one is disposed, so
                    // selection can move to it afterwards. This keeps repeated Delete presses
                    // working through the list.
                    ToolStripItem ni = ((DropDownMenuBase)sender).GetNextItem(selectedItem, ArrowDirection.Down);
                    if (sender == this.ddmrRecentlyClosed)
                    {
                        RecentTabManager.Remove(new LogData[] { new LogData(selectedItem.IDL, selectedItem.Path) });
                        selectedItem.Dispose();
                        // The removal changes shared recent tab data, so command bar threads are
                        // told to update their recent tab button state.
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentTabButton, IntPtr.Zero, 0);
                    }
                    else if (sender == this.ddmrRecentFiles)
                    {
                        RecentFileManager.Remove(new string[][] { selectedItem.MenuItemArguments.arrRecentFileData });
                        selectedItem.Dispose();
                    }
                    else if (sender == this.ddmrGroupButton)
                    {
                        // While a context menu for this menu is open, Delete is left alone, which
                        // also skips reselecting the next item.
                        if (ddmrGroupButton.ContextMenuVisible)
                        {
                            return;
                        }
                        // TryRemoveItem is given the formatted prompt text, the caption and the
                        // setting that suppresses the prompt, together with the removal callback.
                        ddmrGroupButton.TryRemoveItem(selectedItem, string.Format(StringResources.Dialogs.Group[3], selectedItem.GroupItemInfo.Name), StringResources.Dialogs.Group[4],
                            Scts.NoDialogForRemoveGroupItem, MenuUtility.RemoveGroupItem, false);
                    }
                    if (ni != null)
                    {
                        ni.Select();
                    }
                }
            }
        }

        void builtInCommandDropDowns_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (explorerManager.Toolbars.IsTabBarAvailable)
            {
                // When a tab bar exists, it is sent a custom message each time a built-in menu
                // closes.
                PInvoke.SendMessage(explorerManager.Toolbars.TabBarHandle, 32772, 0, 0);
            }
            // Menus owned by a ToolStripMenuItem are sub-menus, so only a top-level drop-down ends
            // menu mode when it closes.
            if (!(((ToolStripDropDown)sender).OwnerItem is ToolStripMenuItem))
            {
                MenuUtility.ExitMenuMode();
            }
        }

        void builtInCommandDropDowns_ItemRightClicked(object sender, ItemRightClickedEventArgs e)
        {
            QMenuItem clickedItem = e.ClickedItem as QMenuItem;
            if (clickedItem != null)
            {
                DropDownMenuEx menu = sender as DropDownMenuEx;
                // Recently closed tabs and group sub-items are resolved from their ID list, and
                // other items from their path string. Resolving may show UI, and the ShellItem is
                // disposed when the handler ends.
                using (ShellItem shellItem = clickedItem.Genre == MenuGenre.RecentlyClosedTab
                    || clickedItem.Genre == MenuGenre.GroupSubItem
                        ? new ShellItem(clickedItem.IDL, this.hwndExplorer, ResolveOption.UI, Config.ResolverLongTimeout, false)
                        : new ShellItem(clickedItem.Path, this.hwndExplorer, ResolveOption.UI, Config.ResolverLongTimeout))
                {
                    PopupMenuCommand[] cmds;
                    // A resolvable item gets its full command list. An unresolvable one only
                    // offers what does not need the target: icon and rename edits for virtual
                    // folders, otherwise just removal.
                    if (shellItem.Available)
                    {
                        cmds = MenuUtility.MakePopupMenuCommandForMenuItem(clickedItem);
                    }
                    else
                    {
                        if (clickedItem.Target == MenuTarget.VirtualFolder)
                        {
                            // When the item already shows the default folder image, the
                            // remove-icon command is offered in its disabled form.
                            cmds = new PopupMenuCommand[] { PopupMenuCommand.SetIcon, clickedItem.ImageKey == "folder" ? PopupMenuCommand.RemoveIconDisabled : PopupMenuCommand.RemoveIcon,
                                                            PopupMenuCommand.Separator, PopupMenuCommand.ForceRename, PopupMenuCommand.RemoveThis };
                        }
                        else
                        {
                            cmds = new PopupMenuCommand[] { PopupMenuCommand.RemoveThis };
                        }
                    }
                    // If resolving showed a modal dialog, the menu chain lost activation and is
                    // reactivated from the root before the context menu opens.
                    if (shellItem.ModalDialogShownWhileResolve)
                    {
                        menu.SetActiveFromRoot();
                    }
                    // Shows the shell context menu with the extra commands appended. The returned
                    // value tells which extra command ran, or that a shell verb ran, was cancelled
                    // or failed. The callback lets the shell menu force this menu closed.
                    PopupMenuCommand postProcessCommand = ShellMethods.PopUpContextMenu(shellItem,
                        MenuUtility.MakeRightClickedLocation(e), ref e.MessageHandlerObject.ContextMenu2,
                        e.MessageHandlerObject.Hwnd, cmds, () => { menu.ForceClose(); });
                    switch (postProcessCommand)
                    {
                        case PopupMenuCommand.ShellContextMenuInvoked:
                            {
                                // After a shell verb runs, the whole menu chain is closed.
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                break;
                            }
                        case PopupMenuCommand.OpenParent:
                            {
                                // The parent ShellItem is disposed after use. A new tab opens only
                                // if the parent resolves, but the menus close in either case.
                                using (ShellItem si = shellItem.Parent)
                                {
                                    if (si.Available)
                                    {
                                        menu.ForceClose();
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, si.IDL));
                                    }
                                }
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                break;
                            }
                        case PopupMenuCommand.OpenInPlace:
                            {
                                menu.ForceClose();
                                explorerManager.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, shellItem.IDL));
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                break;
                            }
                        // Removal depends on the item's genre, and genres not listed leave the
                        // menu unchanged.
                        case PopupMenuCommand.RemoveThis:
                            {
                                switch (clickedItem.Genre)
                                {
                                    case MenuGenre.RecentlyClosedTab:
                                        {
                                            RecentTabManager.Remove(new LogData[] { new LogData(clickedItem.IDL, clickedItem.Path) });
                                            clickedItem.Dispose();
                                            InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentTabButton, IntPtr.Zero, 0);
                                            break;
                                        }
                                    case MenuGenre.RecentFile:
                                        {
                                            RecentFileManager.Remove(new string[][] { clickedItem.MenuItemArguments.arrRecentFileData });
                                            clickedItem.Dispose();
                                            break;
                                        }
                                    case MenuGenre.Application:
                                        {
                                            if (menu.TryRemoveItem(clickedItem, string.Format(StringResources.Dialogs.AppLauncher[0], clickedItem.Name),
                                                StringResources.Dialogs.AppLauncher[1], Scts.NODialogForRemoveAppItem, MenuUtility.RemoveAppLauncherItem, false))
                                            {
                                                // Once the last launcher entry is gone, the owning
                                                // button is disabled, so an empty menu cannot be
                                                // opened.
                                                if ((menu.Items.Count == 0) && menu.OwnerItem != null)
                                                {
                                                    menu.OwnerItem.Enabled = false;
                                                }
                                            }
                                            break;
                                        }
                                    case MenuGenre.GroupSubItem:
                                        {
                                            // Removing the only item of a group removes the whole
                                            // group from the parent menu, using the group prompt
                                            // instead of the sub-item prompt.
                                            if (clickedItem.GroupItemInfo.Items.Count == 1)
                                            {
                                                DropDownMenuEx ownerMenu = menu.OwnerItem.Owner as DropDownMenuEx;
                                                if (ownerMenu != null)
                                                {
                                                    QMenuItem qmi3 = menu.OwnerItem as QMenuItem;
                                                    if (qmi3 != null)
                                                    {
                                                        ownerMenu.TryRemoveItem(qmi3, string.Format(StringResources.Dialogs.Group[3], clickedItem.GroupItemInfo.Name),
                                                            StringResources.Dialogs.Group[4], Scts.NoDialogForRemoveGroupItem, MenuUtility.RemoveGroupItem, false);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                menu.TryRemoveItem(clickedItem, string.Format(StringResources.Dialogs.Group[5], clickedItem.Name),
                                                    StringResources.Dialogs.Group[6], Scts.NoDialogForRemoveGroupSubItem, MenuUtility.RemoveGroupSubItem, false);
                                            }
                                            break;
                                        }
                                }
                                // After any removal that empties this menu it is closed.
                                if (menu.Items.Count == 0)
                                {
                                    e.PostProcess = RightClickedPostProcess.Close;
                                }
                                break;
                            }
                        case PopupMenuCommand.RenameItem:
                            {
                                // Rename is acted on only for launcher application entries.
                                if (clickedItem.Genre == MenuGenre.Application)
                                {
                                    menu.RenameItem(clickedItem);
                                }
                                break;
                            }
                        case PopupMenuCommand.SetIcon:
                            {
                                // Items without MenuItemArguments get no icon dialog.
                                if (clickedItem.MenuItemArguments != null)
                                {
                                    IconPickDialog dlgIcon = new IconPickDialog();
                                    // The dialog starts from the current icon resource when one is
                                    // set. Otherwise it starts from the item's path, except for
                                    // virtual folders, which leave the dialog unset.
                                    if (string.IsNullOrEmpty(clickedItem.MenuItemArguments.IconResource))
                                    {
                                        if (clickedItem.Target != MenuTarget.VirtualFolder)
                                        {
                                            dlgIcon.Path = clickedItem.MenuItemArguments.Path;
                                        }
                                    }
                                    else
                                    {
                                        dlgIcon.IconResource = clickedItem.MenuItemArguments.IconResource;
                                    }
                                    // The dialog is owned by the shield window from the event, so
                                    // it stays modal above the menu. The icon is stored only on
                                    // OK.
                                    if (DialogResult.OK == dlgIcon.ShowDialog(new Win32Window(e.ShieldWindow)))
                                    {
                                        MenuUtility.SetIconForAppLauncherItem(clickedItem, dlgIcon.IconResource);
                                    }
                                }
                                break;
                            }
                        case PopupMenuCommand.RemoveIcon:
                            {
                                // A null resource clears the custom icon.
                                MenuUtility.SetIconForAppLauncherItem(clickedItem, null);
                                break;
                            }
                        case PopupMenuCommand.OpenInNewTab2nd:
                            {
                                menu.ForceClose();
                                explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, shellItem.IDL) { TargetView = TargetView.Second });
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                break;
                            }
                        case PopupMenuCommand.OpenInNewTab3rd:
                            {
                                menu.ForceClose();
                                explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, shellItem.IDL) { TargetView = TargetView.Third });
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                break;
                            }
                        // Cancel and error results need no follow-up, and the menu stays as it is.
                        case PopupMenuCommand.UserCancel:
                        case PopupMenuCommand.Error: break;
                    }
                }
            }
        }

        void groupButtonDropDown_ItemMiddleClicked(object sender, ItemRightClickedEventArgs e)
        {
            QMenuItem clickedItem = e.ClickedItem as QMenuItem;
            ToolStripItem ownerItem = ((ToolStripDropDown)sender).OwnerItem;

            if (ownerItem != null && clickedItem != null)
            {
                CommandButtonInfo buttonInfo = GetCommandButtonInfoFromItem(ownerItem);
                if (buttonInfo != null)
                {
                    // A middle click on a group passes MouseButtons.Middle, so GroupManager can
                    // choose different behaviour than for a left click. The result is sent unless
                    // it is DoNothing.
                    CommandInfo ci = GroupManager.OnMenuItemClicked(clickedItem.GroupItemInfo.Name, MouseButtons.Middle, buttonInfo.TargetView, explorerManager.GetFocusedTargetView());
                    if (ci.Options != BarCommandOptions.DoNothing)
                    {
                        explorerManager.InvokeCommand(ci);
                    }
                }
            }
        }

        void groupManagementItems_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            // Each management item carries its action number in Tag as a boxed int. Any other Tag
            // type would make the unboxing cast below throw, and numbers outside 0–3 do nothing.
            if (tsi != null && tsi.Tag != null)
            {
                if (explorerManager == null)
                {
                    return;
                }
                switch ((int)tsi.Tag)
                {
                    case 0:
                        {
                            // Cases 0 and 1 both create a new group, from the current tab
                            // (Current) or from all tabs (All).
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.CreateNewGroup, BarCommandArg.Current));
                            return;
                        }
                    case 1:
                        {
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.CreateNewGroup, BarCommandArg.All));
                            return;
                        }
                    case 2:
                        {
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.GlobalOption, 11));
                            return;
                        }
                    case 3:
                        {
                            NewGroupOrLibraryForm.CreateNew(hwndExplorer);
                            return;
                        }
                }
            }
        }

        void groupSubItems_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            if (qmi != null)
            {
                // The target view comes from the drop-down holding the item. It falls back to
                // Default when the owner is not a DropDownMenuEx.
                TargetView targetView = TargetView.Default;
                DropDownMenuEx parentDropDown = e.ClickedItem.Owner as DropDownMenuEx;
                if (parentDropDown != null)
                {
                    targetView = parentDropDown.TargetView;
                }

                // A group sub-item with its own sub-menu would not close the chain on click, so
                // the root is closed before the tab opens.
                if (qmi.HasDropDownItems)
                {
                    qmi.GetRootDropDown().Close(ToolStripDropDownCloseReason.ItemClicked);
                }
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, qmi.IDL) { TargetView = targetView });
            }
        }

        void directoryMenuItems_DoubleClicked(object sender, EventArgs e)
        {
            // A double-clicked folder entry opens as a new tab. The launcher menu is closed first
            // even when explorerManager is null.
            this.ddmrAppLauncherButton.Close();
            if (explorerManager != null)
            {
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, ((QMenuItem)sender).IDL));
            }
        }

        void copyButtonDropDown_Opening(object sender, CancelEventArgs e)
        {
            this.toolStrip.HideToolTip();
            // The first five menu items must be ToolStripMenuItems. Each gets the display string
            // for one shortcut slot from Config.ShortcutKeys, starting at index 0x1B, or an empty
            // string when shortcut strings are disabled.
            DropDownMenuBase menu = (DropDownMenuBase)sender;
            menu.Alpha = Config.MenuOpacity;
            for (int i = 0; i < 5; i++)
            {
                if (!Config.Bool(Scts.DisableMenuShortcutKeyString))
                {
                    ((ToolStripMenuItem)menu.Items[i]).ShortcutKeyDisplayString =
                        KeyShortcuts.ToMenuString(Config.ShortcutKeys[0x1B + i]);
                }
                else
                {
                    ((ToolStripMenuItem)menu.Items[i]).ShortcutKeyDisplayString = string.Empty;
                }
            }

            // Stays 0 when the menu's owner has no button info or the chosen extra view has no
            // tab, which disables the first two items.
            int selCount = 0;
            CommandButtonInfo buttonInfo = GetCommandButtonInfoFromItem(menu.OwnerItem);
            if (buttonInfo != null)
            {
                TargetView targetView = buttonInfo.TargetView;
                // A button with no fixed target follows whichever view has focus.
                if (targetView == TargetView.None)
                { targetView = explorerManager.GetFocusedTargetView(); }
                switch (targetView)
                {
                    case TargetView.Second:
                        {
                            if (explorerManager.Toolbars.IsSecondViewBarTabAvailable)
                            { selCount = explorerManager.Toolbars.SecondViewBar.ActiveTab.View.SelectedItemCount; }
                            break;
                        }
                    case TargetView.Third:
                        {
                            if (explorerManager.Toolbars.IsThirdViewBarTabAvailable)
                            { selCount = explorerManager.Toolbars.ThirdViewBar.ActiveTab.View.SelectedItemCount; }
                            break;
                        }
                    default:
                        {
                            selCount = explorerManager.View.SelectedItemCount;
                            break;
                        }
                }
            }
            // Items 0 and 1 need a selection in the chosen view, and items 2 and 3 are always
            // enabled. Item 4 keeps whatever state it had.
            menu.Items[0].Enabled = menu.Items[1].Enabled = (selCount > 0);
            menu.Items[2].Enabled = menu.Items[3].Enabled = true;
        }

        void copyButtonDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The redirect view uses the same rule as in the opening handler: the button's fixed
            // target, else the focused view, else Default when no button info is found.
            TargetView ctrlPressedRedirectView = TargetView.Default;
            CommandButtonInfo buttonInfo = GetCommandButtonInfoFromItem(e.ClickedItem.OwnerItem);
            if (buttonInfo != null)
            {
                ctrlPressedRedirectView = buttonInfo.TargetView;
                if (ctrlPressedRedirectView == TargetView.None)
                { ctrlPressedRedirectView = explorerManager.GetFocusedTargetView(); }
            }
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            if (qmi != null)
            {
                explorerManager.InvokeCommand(qmi.Command, ctrlPressedRedirectView);
            }
        }

        //** 往applauncher里 DragToMenu 自动追加路径
        void AppLauncherDropDowns_DropToMenu(object sender, QDragEventArgs e)
        {
            // The drop target menu's Name is used as the registry subkey under HKCU that holds
            // this launcher list. Drops with no ID lists change nothing, but the menu still closes
            // at the end.
            List<IntPtr> pidls = ComExtensionMethods.ExtractToPidl(e.Data);
            if (pidls != null && pidls.Count > 0)
            {
                FolderDropDownMenu dropDown = (FolderDropDownMenu)sender;
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(dropDown.Name, true))
                {
                    if (rk != null)
                    {
                        // The list is rebuilt from scratch: all values are deleted and rewritten
                        // in current menu order, with the dropped items placed at the drop index
                        // e.Index.
                        rk.DeleteAllValues();
                        bool fDroppedWritten = false;
                        int separatorIndex = 1;
                        string[] arrEmpty = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
                        for (int i = 0; i < dropDown.Items.Count; i++)
                        {
                            // For example, with items A, separator, B and a drop at index 1, the
                            // values are written as A, the dropped entries, Separator1, B. An
                            // index at or past the end is handled after the loop.
                            if ((i == e.Index) && !fDroppedWritten)
                            {
                                // The existing item names are passed so that new entries get names
                                // that do not collide with them.
                                writeRegDroppedNewAppLaunchers(pidls, rk, dropDown.Items.OfType<ToolStripItem>().Select(tsi => tsi.Name));
                                fDroppedWritten = true;
                            }
                            ToolStripItem toolItem = dropDown.Items[i];
                            if (toolItem is ToolStripSeparator)
                            {
                                // Separators have no stable name, so they are stored as
                                // Separator1, Separator2 and so on, each with four empty strings.
                                rk.SetValue("Separator" + (separatorIndex++).ToString(), arrEmpty);
                                continue;
                            }
                            QMenuItem qmi = toolItem as QMenuItem;
                            if (qmi != null)
                            {
                                MenuItemArguments args = qmi.MenuItemArguments;
                                if (args.Target == MenuTarget.VirtualFolder)
                                {
                                    // Virtual folders are stored as an empty binary value instead
                                    // of the five-string record.
                                    rk.SetValue(toolItem.Name, new byte[0]);
                                }
                                else
                                {
                                    // Record layout is path, argument, working directory, shortcut
                                    // key and icon resource. A null icon resource is stored as an
                                    // empty string.
                                    rk.SetValue(toolItem.Name, new string[5]
                                        {
                                            args.OriginalPath, args.OriginalArgument, args.OriginalWorkingDirectory,
                                            args.KeyShortcut.ToString(), args.IconResource ?? string.Empty
                                        });
                                }
                            }
                        }
                        if (!fDroppedWritten)
                        {
                            writeRegDroppedNewAppLaunchers(pidls, rk, dropDown.Items.OfType<ToolStripItem>().Select(tsi => tsi.Name));
                        }
                        // After the registry is rewritten, the launcher is reloaded and marked
                        // dirty, and other processes are notified to resync.
                        LauncherManager.Initialize(false);
                        LauncherManager.SetDirty();
                        InstanceManager.SyncProcesses(32790, IntPtr.Zero, IntPtr.Zero, true);
                    }
                }
            }
            // Closes the launcher menu in every case, including when nothing was written.
            this.ddmrAppLauncherButton.Close(ToolStripDropDownCloseReason.AppFocusChange);
        }

        void AppLauncherDropDowns_QueryDropDescription(object sender, QDragEventArgs e)
        {
            e.DropDescription = StringResources.Global.DropHelper[2];
        }

        private static void writeRegDroppedNewAppLaunchers(IEnumerable<IntPtr> pidls, RegistryKey rk, IEnumerable<string> names)
        {
            // Works on a copy of the names so the caller's sequence is not changed. Each new name
            // is added to the copy, so two drops with the same display name also get distinct
            // names.
            List<string> lstNames = new List<string>(names);
            foreach (IntPtr pidl in pidls)
            {
                try
                {
                    // Each ID list is handled on its own. One that fails is logged and skipped,
                    // and the rest are still written. Items without a file system path are skipped
                    // silently.
                    using (ShellItem item = new ShellItem(pidl, true))
                    {
                        if (item.HasPath)
                        {
                            int extra = 2; // (2)
                            // Duplicate names get a counter suffix compared without case. For
                            // example, if "report" exists, "Report" becomes "Report (2)", then
                            // "Report (3)" if that is also taken.
                            string dispName = PathString.LimitLength(item.DisplayName, 2556);
                            string regName = dispName;
                            while (lstNames.Contains(regName, StringComparer.OrdinalIgnoreCase))
                            {
                                regName = dispName + " (" + (extra++).ToString() + ")";
                            }
                            lstNames.Add(regName);
                            if (item.IsFolder)
                            {
                                // Folders and files use the same five-field layout, with an empty
                                // argument and a shortcut of "0".
                                rk.SetValue(regName, new string[] { item.Path, string.Empty, string.Empty, "0", string.Empty });
                            }
                            else
                            {
                                // Files get their own directory as working directory. For a root
                                // path GetDirectoryName returns null, which is stored as an empty
                                // string.
                                rk.SetValue(regName, new string[] { item.Path, string.Empty, Path.GetDirectoryName(item.Path) ?? string.Empty, "0", string.Empty });
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    DebugUtil.AppendToCriticalExceptionLog(exception);
                }
            }
        }

        void AppendToApplauncher(List<IntPtr> pidls)
        {
            // Appends to the user's AppLauncher key. Unlike the drop handler it keeps all existing
            // values and only uses their names to avoid collisions.
            using (RegistryKey hKey = RegistryUtil.OpenUserRoot("AppLauncher", true, true))
            {
                string[] valueNames = hKey.GetValueNames();
                writeRegDroppedNewAppLaunchers(pidls, hKey, valueNames);
                LauncherManager.Initialize(false);
                LauncherManager.SetDirty();
                InstanceManager.SyncProcesses(32790, IntPtr.Zero, IntPtr.Zero, true);
                // The launcher may have gone from empty to non-empty, so the button states are
                // refreshed after the reload.
                RefreshApplauncherBtnState();
            }
        }

        void RefreshApplauncherBtnState()
        {
            // Every built-in launcher button on this bar is enabled exactly when the launcher has
            // at least one item.
            bool available = LauncherManager.ItemExists;
            foreach (ToolStripItem tsi in this.toolStrip.Items)
            {
                ICommandButton button = tsi as ICommandButton;
                if (button != null)
                {
                    CommandButtonInfo info = button.ButtonInfo;
                    if (info != null)
                    {
                        if (info.Type == CommandType.BuiltIn && info.BuiltinCommand == BuiltinCommandID.AppLauncher)
                        {
                            tsi.Enabled = available;
                            // The cast assumes every launcher button is a ToolStripDropDownButton.
                            // Its menu is closed so the stale item list is not left on screen.
                            ToolStripDropDownButton tsddb = (ToolStripDropDownButton)tsi;
                            if (tsddb.HasDropDownItems)
                            {// 关闭下拉菜单
                                tsddb.DropDown.Close();
                            }
                        }
                    }
                }
            }
        }
    }
}
