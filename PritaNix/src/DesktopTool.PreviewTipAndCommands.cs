/*
 * Implements the desktop list view's subfolder-tip actions, drag-hover subfolder menus, hover and
 * selection file previews, command dispatch and root-menu reordering for DesktopTool. SubDirTip
 * events arrive in the subDirTip_* handlers and OnSubFolderMultipleItemsClick, which turn the
 * tip's ExecutedIDLs and ExecutedGroups into clipboard data, pastes or OpenFolders/OpenGroups
 * calls. Previews pass through ShowPreviewTip into previewDelayer, which calls back into
 * ShowPreviewCallback and then PreviewTip.Show. The StillWantPreview flag and the list view handle
 * (PreviewIDWindow) are shared state between these steps. External commands enter through
 * ICommandInvokerWindow.InvokeCommand, are marshalled onto syncControlDesktop's thread and are
 * handled in InvokeDesktopCommandCore. The root context menu handlers save a new section order or
 * group and launcher lists to the registry.
 */
using QTPlugin.Interop;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace PritaNix {
    internal sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow {

        /// <summary>
        /// Carries out a multi-item click in a subfolder tip. The config value picks the action:
        /// clipboard, paste and explorer-open cases return early, and every other value falls
        /// through to open the executed groups and then the executed folders.
        /// </summary>
        private void OnSubFolderMultipleItemsClick(object sender, TargetView targetView, int config) {
            SubDirTip subDirTip = (SubDirTip)sender;
            // The desktop's own tip acts on the list view window. Any other tip, such as the
            // taskbar one, acts on this control's window.
            IntPtr hwndTarget = (subDirTip == this.subDirTip) ? this.hwndListView : this.hwndThis;
            BarCommandOptions options = BarCommandOptions.IgnoreModKeys;
            // Values 1, 4, 7 and 10 only add NoActivate before falling through to the open step. A
            // value not listed here, such as 0, opens with IgnoreModKeys alone.
            switch(config) {
                case 1:
                case 4:
                case 7:
                case 10:
                    options |= BarCommandOptions.NoActivate;
                    break;

                // When there are executed IDLs, the groups are passed along with them in a single
                // call. Groups are opened alone only when there are no IDLs. When both lists are
                // empty, nothing happens.
                case 12:
                    if(subDirTip.ExecutedIDLs.Count > 0) {
                        ExplorerOpener.Perform(subDirTip.ExecutedIDLs.ToItemIDList(), targetView, subDirTip.ExecutedGroups, 0);
                    } else if(subDirTip.ExecutedGroups.Count > 0) {
                        ExplorerOpener.Perform(subDirTip.ExecutedGroups, targetView);
                    }
                    return;

                // Cases 13 and 14 differ only in the flag passed to SetClipboardFileDropPaths,
                // which is true for 14. Items with no file system path are skipped. If none
                // remain, the clipboard is left untouched.
                case 13:
                case 14: {
                        List<string> strings = new List<string>();
                        foreach(byte[] buffer in subDirTip.ExecutedIDLs) {
                            using(ShellItem item = new ShellItem(buffer)) {
                                if(item.HasPath) {
                                    strings.Add(item.Path);
                                }
                            }
                        }
                        if(strings.Count > 0) {
                            ShellMethods.SetClipboardFileDropPaths(strings, config == 14, hwndTarget);
                        }
                        return;
                    }
                case 15:
                    ShellUtils.PasteInto(subDirTip.ExecutedIDLs.ToItemIDList(), hwndTarget);
                    return;

                // Case 16 deliberately does nothing and skips the open step.
                case 16:
                    return;

                // Builds one line per item that has a path, each ending in CRLF, then appends the
                // group text. For C:\A and C:\B this gives "C:\A\r\nC:\B\r\n" followed by the
                // groups. The clipboard is set even when both parts are empty.
                case 17: {
                        string str = string.Empty;
                        foreach(byte[] buffer2 in subDirTip.ExecutedIDLs) {
                            using(ShellItem item2 = new ShellItem(buffer2)) {
                                if(item2.HasPath) {
                                    str = str + item2.Path + "\r\n";
                                }
                            }
                        }
                        str += GroupManager.StringFromGroups(subDirTip.ExecutedGroups);
                        ShellMethods.SetStringClipboard(str);
                        return;
                    }
            }
            // Groups are opened before folders, and both requests are asynchronous.
            if(subDirTip.ExecutedGroups.Count > 0) {
                OpenGroups(subDirTip.ExecutedGroups, targetView, options | BarCommandOptions.Async);
            }
            if(subDirTip.ExecutedIDLs.Count > 0) {
                List<ItemIDList> list = new List<ItemIDList>();
                foreach(byte[] buffer3 in subDirTip.ExecutedIDLs) {
                    using(ShellItem item3 = new ShellItem(buffer3)) {
                        // A link is resolved with modal UI and the long resolver timeout. It is
                        // kept only if its target is an available folder. In that case the link
                        // itself is added when it reports as a folder, and otherwise its target is
                        // added.
                        if(item3.IsLink) {
                            using(ShellItem item4 = item3.ResolveLink(IntPtr.Zero, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
                                if(item4.Available && item4.IsFolder) {
                                    if(item3.IsFolder) {
                                        list.Add((ItemIDList)item3);
                                    } else {
                                        list.Add((ItemIDList)item4);
                                    }
                                }
                                // Skips the add below, so a link is never added twice, and links
                                // whose target is not an available folder are dropped.
                                continue;
                            }
                        }
                        list.Add((ItemIDList)item3);
                    }
                }
                // The list can be empty when every entry was a dropped link. In that case
                // OpenFolders is not called.
                if(list.Count > 0) {
                    OpenFolders(list, targetView, options | BarCommandOptions.Async);
                }
            }
        }

        /// <summary>
        /// For a single item, shows that item's context menu with the subfolder tip's extra
        /// commands. OpenParent opens the parent folder and closes every menu. RenameItem starts
        /// in-place rename in the owning drop-down. Any other result leaves PostProcess unchanged.
        /// </summary>
        private void subDirTip_MenuItemRightClicked(object sender, ItemRightClickedEventArgs e) {
            if(!e.MultipleItemClicked) {
                QMenuItem clickedItem = e.ClickedItem as QMenuItem;
                if(clickedItem != null) {
                    using(ShellItem item = new ShellItem(clickedItem.IDL)) {
                        PopupMenuCommand command = ShellMethods.PopUpContextMenu(item, MenuUtility.MakeRightClickedLocation(e), ref e.MessageHandlerObject.ContextMenu2, e.MessageHandlerObject.Hwnd, SubDirTip.GetContextMenuCommands(TargetView.None), null);
                        switch(command) {
                            case PopupMenuCommand.OpenParent:
                                using(ShellItem item2 = item.Parent) {
                                    if(item2.Available) {
                                        OpenFolders(item2.ItemIDList.AsArray<ItemIDList>(), TargetView.None, BarCommandOptions.Async);
                                    }
                                }
                                e.PostProcess = RightClickedPostProcess.CloseAll;
                                return;

                            case PopupMenuCommand.RenameItem: {
                                    DropDownMenuEx owner = clickedItem.Owner as DropDownMenuEx;
                                    if(owner != null) {
                                        owner.RenameItem(clickedItem);
                                    }
                                    return;
                                }
                        }
                    }
                }
            } else if(sender == subDirTip) {
                if(PopupMenuCommand.ShellContextMenuInvoked == ShellMethods.PopUpContextMenu(subDirTip.ExecutedIDLs, MenuUtility.MakeRightClickedLocation(e), ref e.MessageHandlerObject.ContextMenu2, e.MessageHandlerObject.Hwnd)) {
                    e.PostProcess = RightClickedPostProcess.CloseAll;
                }
            } else if(sender == this.subDirTipTaskBar && (PopupMenuCommand.ShellContextMenuInvoked == ShellMethods.PopUpContextMenu(this.subDirTipTaskBar.ExecutedIDLs, MenuUtility.MakeRightClickedLocation(e), ref e.MessageHandlerObject.ContextMenu2, e.MessageHandlerObject.Hwnd))) {
                e.PostProcess = RightClickedPostProcess.CloseAll;
            }
        }
        /// <summary>
        /// Hides the tip only when the cursor has moved to a window other than the desktop list
        /// view, so moving back onto the icons keeps the tip open.
        /// </summary>
        private void subDirTip_MouseLeaving(object sender, EventArgs e) {
            if(hwndListView != PInvoke.WindowFromPoint(Control.MousePosition)) {
                HideSubDirTip();
            }
        }
        /// <summary>
        /// Closing the subfolder menu also removes the ghost tip that goes with it.
        /// </summary>
        private void subDirTip_MenuClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            HideGhostTip();
        }
        /// <summary>
        /// One-shot timer, disabled first so it fires once per arming. During a drag it opens the
        /// subfolder menu for the drop-highlighted item. If that cannot happen and the cursor is on
        /// the menus, the menus are kept. Every other path hides the tip.
        /// </summary>
        private void timerDropHighlight_Tick(object sender, EventArgs e) {
            timerDropHighlight.Enabled = false;
            int itemIndexDROPHILITED = this.itemIndexDROPHILITED;
            if(WindowUtil.InDragDropProcess) {
                // The menu opens only if the cursor is still over the same item that was
                // highlighted when the timer was armed.
                if(itemIndexDROPHILITED == View.CompatibleView.HitTest(Control.MousePosition)) {
                    using(ShellItem item = new ShellItem(GetItemPIDL(itemIndexDROPHILITED), true)) {
                        if(item.Available) {
                            if(this.subDirTip != null) {
                                this.subDirTip.HideMenu();
                            }
                            // One namespace path is excluded. The menu is shown only when
                            // ShowSubDirTip succeeds. The list view is brought to the foreground
                            // and any preview is hidden first, so the menu does not compete with
                            // the preview.
                            if(!string.Equals(item.Path, "::{645FF040-5081-101B-9F08-00AA002F954E}", StringComparison.OrdinalIgnoreCase) && this.ShowSubDirTip(item.PIDL, itemIndexDROPHILITED, true, false)) {
                                PInvoke.SetForegroundWindow(hwndListView);
                                HidePreviewTip();
                                this.subDirTip.ShowMenuForDropHilited(GetDesktopIconSize(), TargetView.Default);
                                return;
                            }
                        }
                    }
                }
                // The open menus are left in place, but the recorded highlight index is cleared to
                // -1, so it no longer matches any item.
                if(this.subDirTip != null && this.subDirTip.IsMouseOnMenus) {
                    this.itemIndexDROPHILITED = -1;
                    return;
                }
            }
            HideSubDirTip();
        }

        /// <summary>
        /// Chooses the rectangle the subfolder tip is anchored to: the icon in Icon and Tile views,
        /// the label in Details and List views, and the whole item bounds in any other view mode.
        /// </summary>
        private Rectangle GetSubDirTipPos(int iItem) {
            switch(View.CompatibleView.View) {
                case ListViewMode.Icon:
                case ListViewMode.Tile:
                    return View.CompatibleView.GetItemBounds(iItem, 0, ListViewItemPortion.Icon, false);

                case ListViewMode.Details:
                case ListViewMode.List:
                    return View.CompatibleView.GetItemBounds(iItem, 0, ListViewItemPortion.Label, false);
            }
            return View.CompatibleView.GetItemBounds(iItem, 0, ListViewItemPortion.Bounds, false);
        }

        /// <summary>
        /// Reads the desktop icon size from the current user's desktop shell bag. The result is 48
        /// (0x30) when the key or the value is missing.
        /// </summary>
        private static int GetDesktopIconSize() {
            using(RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Bags\\1\\Desktop")) {
                if(key != null) {
                    return (int)key.GetValue("IconSize", 0x30);
                }
            }
            return 0x30;
        }

        /// <summary>
        /// Returns true when a preview was requested, or when a key-triggered preview is kept.
        /// Namespace items, network items with network preview off, and Details-view hits outside
        /// the name column are rejected. Items without a path return false without hiding anything.
        /// </summary>
        private bool ShowPreviewTip(QHitTestInfo hitTestInfo, bool fKey, bool fManual) {
            using(ShellItem item = new ShellItem(GetItemPIDL(hitTestInfo.index), true)) {
                if(item.HasPath) {
                    if(PathString.IsNamespace(item.Path) || (PathString.IsNetwork(item.Path) && !Config.Bool(Scts.PreviewForFileInNetwork))) {
                        return false;
                    }
                    if((hitTestInfo.fvm == FOLDERVIEWMODE.FVM_DETAILS) && (hitTestInfo.AutomationId != "System.ItemNameDisplay")) {
                        return false;
                    }
                    // The extension is lowercased so the enabled-extension lookup is
                    // case-insensitive. For example, "Photo.JPG" becomes ".jpg".
                    string extension = PathString.GetExtension(item.Path).ToLower();
                    string path = item.Path;
                    if(item.IsLink) {
                        // The link's target path and extension replace the link's own. The resolve
                        // timeout is 3000 for a manual request and 150 otherwise, and a failed
                        // resolve rejects the preview.
                        using(ShellItem item2 = item.ResolveLink(IntPtr.Zero, ResolveOption.Silent, fManual ? 0xbb8 : 150)) {
                            if(!item2.Available || !item2.HasPath) {
                                return false;
                            }
                            path = item2.Path;
                            extension = PathString.GetExtension(item2.Path).ToLower();
                        }
                    }
                    if(PreviewTip.ExtIsSupportedAndEnabled(extension)) {
                        // A preview opened by key takes priority. A hover request only gives up
                        // the by-key flag and reports success, without replacing what is shown.
                        if(PreviewTip.IsByKey(PreviewIDWindow) && !fKey) {
                            PreviewTip.fCurrentSourceByKey = false;
                            return true;
                        }
                        hitTestInfo.Path = path;
                        // The third argument skips the delay. It is true for key requests, while
                        // PreviewTip is still waiting, or when a desktop preview is already
                        // visible, so moving between items updates the preview at once.
                        return previewDelayer.ShowPreview(hitTestInfo, fKey, fKey || (PreviewTip.CurrentPreviewMode == PreviewWaitingMode.Waiting) || PreviewTip.IsVisibleFor(PreviewIDWindow));
                    }
                    // Reached only for a file with an extension that is unsupported or disabled,
                    // so a preview left over from an earlier item is removed.
                    HidePreviewTip();
                }
            }
            return false;
        }

        /// <summary>
        /// Called by previewDelayer after its delay. Unless fNoDelay is set, it hit-tests the
        /// current mouse position again and shows the preview only if the cursor is still on the
        /// item that started the request.
        /// </summary>
        private void ShowPreviewCallback(bool fNoDelay) {
            QHitTestInfo hitTestInfo = new QHitTestInfo(this.previewDelayer.HitTestInfo.hwnd, View.ViewMode, Control.MousePosition, false, false, true);
            if(fNoDelay || (QUIAutomation.HitTestOnView(hitTestInfo) && (hitTestInfo.index == this.previewDelayer.HitTestInfo.index))) {
                // StillWantPreview must be set before fMouseHoverOnPreviewShowing, because its
                // setter clears the hover flag.
                StillWantPreview = true;
                fMouseHoverOnPreviewShowing = !this.previewDelayer.ByKey;
                PreviewOptions options = this.previewDelayer.ByKey ? PreviewOptions.FlagByKey : PreviewOptions.None;
                PreviewTip.Show(this.previewDelayer.HitTestInfo.Path, previewDelayer.HitTestInfo.pntForThumbnail, this.previewDelayer.HitTestInfo.UIItemBounds.Location, this.previewDelayer.HitTestInfo.UIItemBounds, options, CreatePreviewWindowBucket());
            }
        }

        /// <summary>
        /// Previews the selected item at its on-screen bounds instead of the mouse position.
        /// Nothing happens when that item's preview is already visible.
        /// </summary>
        private void ShowPreviewTipForSelectedItem(bool fManual) {
            QHitTestInfo info = new QHitTestInfo(hwndListView, View.ViewMode, Point.Empty, false, true, true);
            if(QUIAutomation.GetSelectedItemBounds(info)) {
                if((info.index != previewDelayer.Index) || !PreviewTip.IsVisibleFor(PreviewIDWindow)) {
                    // Marks the hit as the name column so the Details-view check in ShowPreviewTip
                    // lets it through.
                    info.AutomationId = "System.ItemNameDisplay";
                    ShowPreviewTip(info, true, fManual);
                }
            }
        }

        /// <summary>
        /// Hides the desktop's preview. fForce also drops by-key ownership. The delayer is cleared
        /// only when PreviewTip reports that it hid something, and any exception is swallowed.
        /// </summary>
        public void HidePreviewTip(bool fForce = false) {
            try {
                if(fForce && PreviewTip.IsByKey(PreviewIDWindow)) {
                    PreviewTip.fCurrentSourceByKey = false;
                }
                StillWantPreview = false;
                if(PreviewTip.Hide(PreviewIDWindow, false)) {
                    previewDelayer.Clear();
                }
            } catch(Exception) {
            }
        }

        /// <summary>
        /// One-shot timer after a selection change. It previews the selection only when nothing
        /// holds mouse capture, the list view has focus, previews are enabled, no delete is in
        /// progress and Shift-key preview mode is off. On a Vista layout the focus rectangle is
        /// hidden in every case.
        /// </summary>
        private void timerSelectionChanged_Tick(object sender, EventArgs e) {
            timerSelectionChanged.Enabled = false;
            if(((PInvoke.GetCapture() == IntPtr.Zero) && (PInvoke.GetFocus() == this.hwndListView) && PreviewTip.IsEnabled) && (!ShellFileOperation.NowDeleting && !Config.Bool(Scts.PreviewWithShiftKeyDown))) {
                ShowPreviewTipForSelectedItem(false);
            }
            if(View.VistaLayout) {
                View.CompatibleView.HideFocus(true);
            }
        }

        /// <summary>
        /// Same conditions as the selection timer, except that Shift-key preview mode must be on.
        /// </summary>
        private void ShowPreviewTipByShiftKey() {
            if((PInvoke.GetCapture() == IntPtr.Zero) && (PInvoke.GetFocus() == this.hwndListView) && PreviewTip.IsEnabled && (!ShellFileOperation.NowDeleting && Config.Bool(Scts.PreviewWithShiftKeyDown))) {
                ShowPreviewTipForSelectedItem(false);
            }
        }


        /// <summary>
        /// The list view handle is used as the preview ID and both source handles. SourceWindow
        /// lets PreviewTip call back into this window.
        /// </summary>
        private PreviewWindowBucket CreatePreviewWindowBucket() {
            PreviewWindowBucket bucket = new PreviewWindowBucket(this.PreviewIDWindow, hwndListView, hwndListView, IntPtr.Zero);
            bucket.SourceWindow = this;
            return bucket;
        }

        /// <summary>
        /// PreviewTip's IsVisibleFor, IsByKey and Hide calls use this handle to tell the desktop's
        /// previews apart from other sources.
        /// </summary>
        private IntPtr PreviewIDWindow => this.hwndListView;
        /// <summary>
        /// When the preview was shown by mouse hover, the wish to keep it lasts only while the
        /// cursor is over the list view. Setting the value clears the hover flag.
        /// </summary>
        public bool StillWantPreview {
            get {
                if(fMouseHoverOnPreviewShowing) {
                    return fStillWantPreview && ((IntPtr)View.ListViewHandle == PInvoke.WindowFromPoint(System.Windows.Forms.Control.MousePosition));
                }
                return fStillWantPreview;
            }
            set {
                fStillWantPreview = value;
                fMouseHoverOnPreviewShowing = false;
            }
        }

        /// <summary>
        /// Runs the command synchronously on the thread that owns syncControlDesktop. A caller on
        /// another thread blocks until the core method returns, and gets back its result.
        /// </summary>
        internal bool InvokeDesktopCommand(CommandInfoBase info) {
            if(syncControlDesktop.InvokeRequired) {
                return (bool)syncControlDesktop.Invoke(new Func<bool>(() => this.InvokeDesktopCommandCore(info)));
            } else {
                return InvokeDesktopCommandCore(info);
            }
        }

        /// <summary>
        /// Returns true when the command belongs to the desktop, even if the action itself did
        /// nothing. It returns false for unknown commands and when a selection command throws.
        /// Results travel back through the Return* members of info.
        /// </summary>
        private bool InvokeDesktopCommandCore(CommandInfoBase info) {
            switch(info.Command) {
                case BarCommand.ClipboardSelectionPaths:
                case BarCommand.ClipboardSelectionNames:
                case BarCommand.ClipboardSelectionHashes:
                case BarCommand.ShowHashWindowForSelection:
                case BarCommand.AnalyzeFolder:
                case BarCommand.EditAttributes:
                case BarCommand.CreateSymbolicLink:
                // Collects the selected items that have a path: their display names for
                // ClipboardSelectionNames, and their paths for every other command here.
                case BarCommand.GetSelectionInDekstop: {
                        try {
                            int num;
                            List<string> strs = new List<string>();
                            foreach(IntPtr ptr in GetSelectedItemPIDL(out num)) {
                                using(ShellItem item = new ShellItem(ptr, true)) {
                                    if(item.HasPath) {
                                        if(info.Command == BarCommand.ClipboardSelectionNames) {
                                            strs.Add(item.DisplayName);
                                        } else {
                                            strs.Add(item.Path);
                                        }
                                    }
                                }
                            }
                            string text;
                            string path;
                            switch(info.Command) {
                                case BarCommand.ClipboardSelectionPaths:
                                case BarCommand.ClipboardSelectionNames:
                                    text = string.Empty;
                                    foreach(string str in strs) {
                                        text = text + str + "\n";
                                    }
                                    // Lines are joined with "\n" and the trailing one is trimmed,
                                    // so "a" and "b" become "a\nb". An empty selection puts an
                                    // empty string on the clipboard.
                                    ShellMethods.SetStringClipboard(text.TrimEnd(new char[] { '\n' }));
                                    break;

                                case BarCommand.ClipboardSelectionHashes:
                                    QHash.GetForPath(strs, hwndListView);
                                    break;

                                case BarCommand.GetSelectionInDekstop:
                                    info.ReturnStringArray = strs.ToArray();
                                    break;

                                case BarCommand.ShowHashWindowForSelection:
                                    FileHashComputer.ShowForm(strs);
                                    break;

                                // The target starts as the desktop directory and is replaced by
                                // the first selected path that is an existing directory. A
                                // non-null info.Str overrides both.
                                case BarCommand.AnalyzeFolder:
                                case BarCommand.EditAttributes:
                                    path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                                    foreach(string str in strs) {
                                        if(Directory.Exists(str)) {
                                            path = str;
                                            break;
                                        }
                                    }
                                    if(info.Command == BarCommand.AnalyzeFolder) {
                                        AppLauncher.ExecuteDirectoryAnalyzer(info.Str ?? path);
                                    } else {
                                        AppLauncher.ExecuteAttributeEditor(info.Str ?? path);
                                    }
                                    break;

                                case BarCommand.CreateSymbolicLink:
                                    // Uses the first selected path, or null when nothing with a
                                    // path is selected, and places the UI at the mouse position.
                                    Link.CreateFromPath(strs.Count > 0 ? strs[0] : null, new Win32Window(hwndListView), Control.MousePosition);
                                    break;
                            }
                            return true;
                        } catch {
                            return false;
                        }
                    }
                // A null Strs counts as an empty list. The selection outcome goes to
                // ReturnBoolean, while the method still returns true.
                case BarCommand.SetSelectionInDesktop: {
                        List<string> pathStrings = (info.Strs == null) ? new List<string>() : new List<string>(info.Strs);
                        info.ReturnBoolean = shellBrowser.TrySetSelection(ShellUtils.ParseSelectionData(pathStrings, null, shellBrowser));

                        return true;
                    }
                // These report the desktop folder itself, not the selection.
                case BarCommand.ClipboardCurrentPath:
                case BarCommand.ClipboardCurrentName: {
                        using(ShellItem item = ShellItem.Desktop) {
                            ShellMethods.SetStringClipboard((info.Command == BarCommand.ClipboardCurrentPath) ? item.Path : item.DisplayName);
                        }
                        return true;
                    }
                case BarCommand.GetWindowText:
                case BarCommand.GetCurrentPath: {
                        // GetWindowText asks for the editing form of the display name, and
                        // GetCurrentPath for the normal form.
                        bool forEditing = info.Command == BarCommand.GetWindowText;
                        using(ShellItem item = ShellItem.Desktop) {
                            info.ReturnString = ShellMethods.GetDisplayName(item.PIDL, forEditing);
                        }
                        return true;
                    }
                // A rooted path is created directly, intermediate directories included. Any other
                // value goes to the shell's new-item creation on the desktop, with info.Str passed
                // as the name. info.Int == 1 then opens the new folder.
                case BarCommand.CreateNewFolder: {
                        if(info.Str != null && Path.IsPathRooted(info.Str)) {
                            DirectoryInfo info2 = Directory.CreateDirectory(info.Str);
                            if(info2.Exists) {
                                info.ReturnString = info2.FullName;
                                if(info.Int == 1) {
                                    using(ShellItem item = new ShellItem(info2.FullName)) {
                                        OpenFolders(item.ItemIDList.AsArray<ItemIDList>(), info.TargetView, BarCommandOptions.IgnoreModKeys);
                                    }
                                }
                            }
                        } else {
                            using(ShellItem item2 = ShellItem.Desktop) {
                                using(ShellItem item3 = new ShellItem(ShellMethods.CreateNewItem(shellBrowser, item2, true, hwndListView, info.Str), true)) {
                                    if(item3.Available) {
                                        if(item3.HasPath) {
                                            info.ReturnString = item3.Path;
                                        }
                                        if(info.Int == 1) {
                                            OpenFolders(item3.ItemIDList.AsArray<ItemIDList>(), info.TargetView, BarCommandOptions.IgnoreModKeys);
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    }
                // A rooted path is used as given. A relative path with a separator, such as
                // "notes\a.txt", is placed under the desktop folder. A null or plain name goes
                // through the shell's new-item creation in the desktop folder.
                case BarCommand.CreateNewTxtFile: {
                        if(info.Str != null) {
                            if(Path.IsPathRooted(info.Str)) {
                                info.ReturnString = FileOperationHelper.CreateNewFileFromPath(null, info.Str, info.Bool, info.Scripting);
                                return true;
                            }
                            if(info.Str.Contains(Path.DirectorySeparatorChar.ToString())) {
                                info.ReturnString = FileOperationHelper.CreateNewFileFromPath(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), info.Str, info.Bool, info.Scripting);
                                return true;
                            }
                        }
                        using(ShellItem item = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.Desktop))) {
                            using(ShellItem item2 = new ShellItem(ShellMethods.CreateNewItem(null, item, false, hwndListView, info.Str), true)) {
                                if(item2.HasPath) {
                                    info.ReturnString = item2.Path;
                                }
                            }
                        }
                        return true;
                    }
                case BarCommand.DeleteSelectedFiles: {
                        // Deletes permanently when info.Bool is set or the Nuke option is present.
                        this.DeleteSelection(info.Bool || info.Options.HasFlag(BarCommandOptions.Nuke));
                        return true;
                    }
                // Prefers the IDL over the path string. With neither one, nothing is shown, but
                // the command still counts as handled.
                case BarCommand.ShowProperties: {
                        if(!ShellMethods.IsIDLNullOrEmpty(info.IDL)) {
                            ShellMethods.ShowProperties(info.IDL, IntPtr.Zero);
                        } else if(!string.IsNullOrEmpty(info.Str)) {
                            using(ShellItem item = new ShellItem(info.Str)) {
                                if(item.Available) {
                                    ShellMethods.ShowProperties(item.IDL, IntPtr.Zero);
                                }
                            }
                        }
                        return true;
                    }
                case BarCommand.ViewSort: {
                        this.Sort(info.Str, info.Int);
                        return true;
                    }
                case BarCommand.GetViewSort: {
                        info.ReturnString = GetSortString(info.Int);
                        return true;
                    }
                case BarCommand.GetViewSortDirection: {
                        info.ReturnInt32 = GetSortDirection();
                        return true;
                    }
                case BarCommand.ViewPasteInto: {
                        PasteIntoSelection(hwndListView);
                        return true;
                    }
                // Tokens in the command line are replaced from the current selection, with the
                // desktop as the current folder. Launch errors are swallowed.
                case BarCommand.LaunchApplication: {
                        try {
                            if(!string.IsNullOrEmpty(info.Str)) {
                                AppLauncher.Execute(info.Str, hwndListView, new TokenReplacer(GetSelection(), ShellItem.Desktop));
                            }
                        } catch { }
                        return true;
                    }
                // Expands tokens in a path, argument and working directory triple. A blank path
                // returns with no result, and null argument or directory entries become empty
                // strings.
                case BarCommand.MakeMia: {
                        if((info.Strs != null) && (info.Strs.Length != 0)) {
                            if(string.IsNullOrWhiteSpace(info.Strs[0])) {
                                return true;
                            }
                            MenuItemArguments args2 = new MenuItemArguments(info.Strs[0], info.Strs[1] ?? string.Empty, info.Strs[2] ?? string.Empty, 0, MenuGenre.None);
                            new TokenReplacer(GetSelection(), ShellItem.Desktop).Process(args2);
                            info.ReturnStringArray = new string[] { args2.Path, args2.Argument, args2.WorkingDirectory };
                        }
                        return true;
                    }
                // These commands do not depend on a view, so the shared invoker handles them with
                // the list view as owner.
                case BarCommand.CreateNewApplicationLauncher:
                case BarCommand.GetApplicationLauncher:
                case BarCommand.DeleteApplicationLauncher:
                case BarCommand.ClipboardPath:
                case BarCommand.ClipboardName:
                case BarCommand.ShowKeyFinder:
                case BarCommand.Alert:
                case BarCommand.MessageBox:
                case BarCommand.InputBox:
                case BarCommand.PlaySound:
                case BarCommand.DeleteMRU:
                case BarCommand.RenameItem:
                case BarCommand.Export:
                case BarCommand.Import:
                case BarCommand.ShowMessageForm:
                case BarCommand.GetClipboardString:
                case BarCommand.SetClipboardString: {
                        CommandInvoker.InvokeNeutral(info, hwndListView);
                        return true;
                    }
                // Looks up the slot numbered info.Int. When it is found, the slot type goes to
                // ReturnInt32, the data to ReturnObject, and ReturnBoolean is set. A missing slot
                // leaves all three untouched.
                case BarCommand.GetDataInternal: {
                        Tuple<SlotDataType, object> tuple;
                        if((tuple = CommandDataSlot.GetSlotdata(info.Int)) != null) {
                            info.ReturnInt32 = (int)tuple.Item1;
                            info.ReturnObject = tuple.Item2;
                            info.ReturnBoolean = true;
                        }
                        return true;
                    }
                case BarCommand.SetDataInternal: {
                        // Exactly two ints are required: the slot index first, then the slot type.
                        // Any other shape is ignored.
                        if(info.Ints != null && info.Ints.Length == 2) {
                            int index = info.Ints[0];
                            int type = info.Ints[1];
                            CommandDataSlot.SetSlotData(index, (SlotDataType)type, info.Object);
                            info.ReturnBoolean = true;
                        }
                        return true;
                    }
                // info.Str is passed straight through for both saving and loading, and the list
                // view is the window whose icons are stored or restored.
                case BarCommand.SaveDesktopIconPos: {
                        ShellUtils.SaveDesktopIconPositions(new Win32Window(this.hwndListView), info.Str);
                        return true;
                    }
                case BarCommand.LoadDesktopIconPos: {
                        ShellUtils.LoadDesktopIconPositions(new Win32Window(this.hwndListView), info.Str);
                        return true;
                    }
            }
            // False tells the caller that this window does not handle the command.
            return false;
        }

        bool ICommandInvokerWindow.InvokeCommand(CommandInfo info) {
            return InvokeDesktopCommand(info);
        }

        /// <summary>
        /// The target view is ignored, because the desktop has only one view.
        /// </summary>
        CustomViewBase ICommandInvokerWindow.GetView(TargetView targetView) {
            return View;
        }

        IntPtr ICommandInvokerWindow.CommandWindowHandle => hwndListView;

        internal static bool EnableDesktopTool(bool fForceEnable) {
            // The tool lives on the background thread, whose message loop lasts as long as the
            // process; its hooks post to its window from the desktop's thread.
            if(InstanceManager.DesktopTool == null) {
                BackgroundThreadInvoker.Invoke(() => new DesktopTool());
            }
            // Reports whether an instance exists after the attempt, so calling this again when one
            // exists creates nothing new.
            return InstanceManager.DesktopTool != null;
        }

        /// <summary>
        /// Cuts the title skin image into up to four bitmaps: two stacked 16x16 icons at the left,
        /// then the remaining width split into top and bottom halves. An image narrower than 16 or
        /// shorter than 32, a disabled skin or any failure gives null.
        /// </summary>
        private static Bitmap[] CreateBitmaps() {
            if(Config.Bool(Scts.Desktop_EnableTitleSkin) && File.Exists(Config.Path_DesktopToolMenuImage)) {
                try {
                    Bitmap[] bitmapArray = new Bitmap[4];
                    using(Bitmap bitmap = new Bitmap(Config.Path_DesktopToolMenuImage)) {
                        if(bitmap.Width < 16 || bitmap.Height < 32) {
                            return null;
                        }
                        int height = bitmap.Height / 2;
                        bitmapArray[0] = bitmap.CloneEx(new Rectangle(0, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        bitmapArray[1] = bitmap.CloneEx(new Rectangle(0, 16, 16, 16), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        // The halves need at least 32x32. For a 64x40 image they are (16,0,48,20)
                        // and (16,20,48,20). Below that size, entries 2 and 3 stay null.
                        if(bitmap.Width > 31 && bitmap.Height > 31) {
                            bitmapArray[2] = bitmap.CloneEx(new Rectangle(16, 0, bitmap.Width - 16, height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            bitmapArray[3] = bitmap.CloneEx(new Rectangle(16, height, bitmap.Width - 16, height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        }
                    }
                    // Bitmap files have no alpha, so magenta is used as the transparent colour for
                    // them.
                    if(string.Equals(PathString.GetExtension(Config.Path_DesktopToolMenuImage), ".bmp", StringComparison.OrdinalIgnoreCase)) {
                        bitmapArray[0].MakeTransparent(Color.Magenta);
                        bitmapArray[1].MakeTransparent(Color.Magenta);
                        if(bitmapArray[2] != null) {
                            bitmapArray[2].MakeTransparent(Color.Magenta);
                        }
                        if(bitmapArray[3] != null) {
                            bitmapArray[3].MakeTransparent(Color.Magenta);
                        }
                    }
                    return bitmapArray;
                } catch { }
            }
            return null;
        }

        private void contextMenu_Opened(object sender, EventArgs e) {
            // Index 4 of ExpandState is the desktop section, matching the numbering used in
            // contextMenu_Closing. The taskbar tip is told that desktop contents are visible.
            if(fNowOpeningSingle_DesktopContens || (Config.Bool(Scts.Desktop_IncludeDesktop) && ExpandState[4])) {
                if(subDirTipTaskBar != null) {
                    subDirTipTaskBar.NotifyDekstopContentsVisibleChange(true);
                }
            }
        }

        /// <summary>
        /// fCancelClosing cancels a single close and then clears itself. Otherwise, after a root
        /// reorder, the order of the five sections is rebuilt from the menu and saved.
        /// </summary>
        private void contextMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e) {
            if(fCancelClosing) {
                e.Cancel = true;
                fCancelClosing = false;
            } else if(fRootReordered) {
                fRootReordered = false;
                List<int> list = new List<int>();
                for(int i = 0; i < contextMenu.Items.Count; i++) {
                    // The scan stops after five sections, and any that are missing are appended in
                    // index order. A menu showing Desktop, Group and History gives [4,0,1], which
                    // becomes [4,0,1,2,3].
                    if(list.Count == 5) {
                        break;
                    }
                    ToolStripItem item = contextMenu.Items[i];
                    // A section's item and its label item map to the same index.
                    if(item is TitleMenuItem) {
                        if((item == tmiGroup) || (item == tmiLabel_Group)) {
                            list.Add(0);
                        } else if((item == tmiHistory) || (item == tmiLabel_History)) {
                            list.Add(1);
                        } else if((item == tmiUserApp) || (item == tmiLabel_UserApp)) {
                            list.Add(2);
                        } else if((item == tmiRecentFile) || (item == tmiLabel_RecentFile)) {
                            list.Add(3);
                        } else if((item == tmiDesktop) || (item == tmiLabel_Desktop)) {
                            list.Add(4);
                        }
                    }
                }
                if(list.Count < 5) {
                    for(int j = 0; j < 5; j++) {
                        if(!list.Contains(j)) {
                            list.Add(j);
                        }
                    }
                }
                lstItemOrder.Clear();
                for(int k = 0; k < list.Count; k++) {
                    lstItemOrder.Add(list[k]);
                }
                SaveSetting();
            }
        }

        /// <summary>
        /// Mirrors contextMenu_Opened and tests the same condition before the single-desktop flag
        /// is cleared.
        /// </summary>
        private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            if(fNowOpeningSingle_DesktopContens || (Config.Bool(Scts.Desktop_IncludeDesktop) && ExpandState[4])) {
                if(subDirTipTaskBar != null) {
                    subDirTipTaskBar.NotifyDekstopContentsVisibleChange(false);
                }
            }
            fNowOpeningSingle_DesktopContens = false;
            if(subDirTipTaskBar != null) {
                // The menu thumbnail is hidden only when a taskbar tip exists.
                HideThumbnailForMenu(true);
            }
        }

        /// <summary>
        /// Sets fRootReordered for contextMenu_Closing to use. A reordered group or launcher item
        /// rewrites that registry list in the current menu order, rebuilds the matching item list,
        /// reloads the manager and notifies other processes.
        /// </summary>
        private void contextMenu_ReorderFinished(object sender, ToolStripItemClickedEventArgs e) {
            this.fRootReordered = e.ClickedItem is TitleMenuItem;
            QMenuItem clickedItem = e.ClickedItem as QMenuItem;
            if(clickedItem != null) {
                if(clickedItem.Genre == MenuGenre.Group) {
                    this.lstGroupItems.Clear();
                    using(RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Zenrabex\\EvbeTec\\Groups")) {
                        int num = 1;
                        // All values are deleted first, so items that no longer exist do not
                        // survive, and the value order follows the menu order.
                        key.DeleteAllValues();
                        foreach(ToolStripItem item in this.contextMenu.Items) {
                            QMenuItem menu2 = item as QMenuItem;
                            if(menu2 != null) {
                                if(menu2.Genre == MenuGenre.Group) {
                                    key.SetValue(menu2.GroupItemInfo.Name, menu2.GroupItemInfo.KeyboardShortcut);
                                    this.lstGroupItems.Add(menu2);
                                }
                            } else if((item is ToolStripSeparator) && (item.Name == "groupSep")) {
                                // Separators are numbered from 1, so two separators are stored as
                                // Separator1 and Separator2.
                                key.SetValue("Separator" + num++, 0);
                                this.lstGroupItems.Add(item);
                            }
                        }
                    }
                    GroupManager.Initialize(false, true);
                    InstanceManager.SyncProcesses(0x8004, IntPtr.Zero, IntPtr.Zero, true);
                } else if(clickedItem.Genre == MenuGenre.Application) {
                    this.lstUserAppItems.Clear();
                    using(RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Zenrabex\\EvbeTec\\AppLauncher")) {
                        key.DeleteAllValues();
                        int num = 1;
                        string[] lstItems = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
                        foreach(ToolStripItem item in this.contextMenu.Items) {
                            QMenuItem menu3 = item as QMenuItem;
                            if(menu3 != null) {
                                if(menu3.Genre == MenuGenre.Application) {
                                    // Virtual folders are stored as an empty byte array. Other
                                    // entries copy LauncherManager's data, and an item it does not
                                    // know is still added to the list but not written to the
                                    // registry.
                                    if(menu3.Target == MenuTarget.VirtualFolder) {
                                        key.SetValue(menu3.Name, new byte[0]);
                                    } else {
                                        string[] value;
                                        if(LauncherManager.TryGet(menu3.Name, out value)) {
                                            key.SetValue(menu3.Name, value);
                                        }
                                    }
                                    this.lstUserAppItems.Add(item);
                                }
                            } else if((item is ToolStripSeparator) && (item.Name == "appSep")) {
                                // A launcher separator is stored as four empty strings.
                                key.SetValue("Separator" + num++, lstItems);
                                this.lstUserAppItems.Add(item);
                            }
                        }
                    }
                    // Reloads from the just-written key before the other processes are notified.
                    LauncherManager.Initialize(false);
                    InstanceManager.SyncProcesses(0x8006, IntPtr.Zero, IntPtr.Zero, true);
                }
            }
        }
    }
}
