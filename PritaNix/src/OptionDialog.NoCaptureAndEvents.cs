/*
 * Handles the option dialog's events for resetting settings, the list of folders excluded from
 * window capture, the interactive and default event bindings, and several checkbox interlocks.
 * Each excluded-folder item keeps the folder's ID list in its Tag and its raw path in its Name.
 * Items come from the capture manager at startup, the folder browser or drag and drop through
 * CreateNoCaptureItems, and label edits change items in place; SaveNoCapture hands the Tags back
 * to the manager. Event bindings are kept per modifier-key combination, indexed by a 3-bit
 * Ctrl/Shift/Alt mask, and the combo boxes are reloaded from that table whenever a modifier
 * checkbox changes. One shared context menu binds a command to either an interactive or a default
 * event, and fChoosingEventMenuInteractive tells its click handler which table to write.
 */
using Microsoft.Win32;
using PritaNix.Interop;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Xml.Linq;
using SWF = System.Windows.Forms;
namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// Yes resets everything, including the folder groups, user apps, plugins, extension colors
        /// and shortcut list; No only reloads defaults through LoadDefault; Cancel leaves the
        /// dialog untouched. Layout is suspended around each reset so the controls lay out once at
        /// the end.
        /// </summary>
        private void btnLoadDefaultSetting_Click(object sender, EventArgs e) {
            DialogResult dr = MessageBox.Show(this, StringResources.Option.Miscs[10], StringResources.Option.Miscs[11], MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            if(dr == DialogResult.Cancel) {
                return;
            }
            if(dr == DialogResult.No) {
                SuspendLayout();
                LoadDefault();
                ResumeLayout();
                Refresh();
                return;
            }
            if(dr != DialogResult.No) {
                SuspendLayout();
                LoadDefault();
                tnGroupsRoot.Nodes.Clear();
                tnRoot_UserApps.Nodes.Clear();

                // The items are copied first so the loop below doesn't enumerate PluginViewItems
                // while removals change it.
                List<PluginViewItem> plusToDelete = new List<PluginViewItem>();
                foreach(var item in pluginView.PluginViewItems) {
                    plusToDelete.Add(item);
                }
                foreach(var item in plusToDelete) {
                    PluginAssembly pa = item.PluingAssembly;
                    pluginView.RemovePluginsRange(pa.PluginInformations.ToArray());
                    DeletePluginAssembly(pa);
                }

                lvViewExtColors.Items.Clear();
                // The default shortcut array is swapped into Config.ShortcutKeys while the groups
                // are built, and the previous array is put back in finally even if building
                // throws.
                int[] sckeys = Config.ShortcutKeys;
                Config.ShortcutKeys = (int[])Config.Default.ShortcutKeys;
                try {
                    listViewKeyboard.BeginUpdate();
                    listViewKeyboard.Items.Clear();
                    // Groups are inserted in display order while the name indices run 0, 1, 9, 2,
                    // 7, 8, 3, 4, 5, so each key constant must stay paired with its name index and
                    // its group array.
                    CollapsibleListView.CollapsibleListViewGroup group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV,
                        keyShortcutGroupNames[0], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_TabAndNavigation, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR,
                        keyShortcutGroupNames[1], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_WindowAndToolbar, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_FOCUS,
                        keyShortcutGroupNames[9], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_Focusing, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU,
                        keyShortcutGroupNames[2], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_Menu, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_VIEW,
                        keyShortcutGroupNames[7], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_FolderView, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_EXTRVW,
                        keyShortcutGroupNames[8], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_ExtraViews, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT,
                        keyShortcutGroupNames[3], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_FileOps, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV,
                        keyShortcutGroupNames[4], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_Preview, group.ListViewGroup);
                    group = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS,
                        keyShortcutGroupNames[5], true, string.Empty, false);
                    AddShortcutKeyGroup(KeyShortcutGroup_Miscs, group.ListViewGroup);
                } finally {
                    Config.ShortcutKeys = sckeys;
                }
                listViewKeyboard.EndUpdate();
                ResumeLayout();
                Refresh();
            }
        }
        private void btnBrowseSaveSetting_Click(object sender, EventArgs e) {
            using(FolderBrowserDialog dlg = new FolderBrowserDialog()) {
                // The dialog opens at the folder currently typed in the box and only writes back
                // on OK.
                dlg.SelectedPath = tbSaveSetting.Text;
                if(DialogResult.OK == dlg.ShowDialog()) {
                    tbSaveSetting.Text = dlg.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Items 0 and 1 exclude each other: checking item 0 clears item 1, and checking any other
        /// item clears item 0. Unchecking changes nothing, so both may be off.
        /// </summary>
        private void cbcTabCloseButtons_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            if(e.Checked) {
                if(e.Index == 0) {
                    cbcTabCloseButtons[1] = false;
                } else {
                    cbcTabCloseButtons[0] = false;
                }
            }
        }

        /// <summary>
        /// Item 2 here and item 0 of cbcRestoreTabs exclude each other;
        /// cbcRestoreTabs_ItemCheckedChanged covers the other direction.
        /// </summary>
        private void cbcLockedTabBehaviors_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            if(e.Checked && e.Index == 2) {
                cbcRestoreTabs[0] = false;
            }
        }

        private void lcDragHoverAction_SelectedIndexChanged(object sender, EventArgs e) {
            // The delay only applies to the drag-hover action at index 1.
            lnTabDragHoverChangeDelay.Enabled = (lcDragHoverAction.SelectedIndex == 1);
        }


        private void InitializeNoCapture() {
            // DragEnter records the matched format in cfNocapture and Drop reads it back, so the
            // two handlers depend on running in that order.
            dropTargetNoCapture = new PritaNix.Interop.QDropTarget(lvNoCapture, true);
            dropTargetNoCapture.DragEnter += dropTargetNoCapture_DragEnter;
            dropTargetNoCapture.Drop += dropTargetNoCapture_Drop;
            lvNoCapture.SmallImageList = imageList;

            // Loaded items are passed with fOwnPidls false and fInit true: the ShellItems are told
            // they don't own the pointers, and loading skips the duplicate check and leaves
            // nothing selected.
            WindowCaptureManager.Initialize(false);
            CreateNoCaptureItems(WindowCaptureManager.Items, false, true);
        }
        private void SaveNoCapture() {
            // Only the ID lists in each item's Tag are saved; items with a null or empty Tag are
            // dropped, and display text and typed names are not kept.
            List<byte[]> idls = new List<byte[]>();
            foreach(ListViewItem item in lvNoCapture.Items) {
                byte[] idl = item.Tag as byte[];
                if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                    idls.Add(idl);
                }
            }
            WindowCaptureManager.Save(idls);
        }
        /// <summary>
        /// fOwnPidls is passed straight to each ShellItem, and fInit marks the initial load.
        /// Entries that aren't available or aren't folders are skipped silently. Outside the
        /// initial load, a duplicate is skipped and the existing copy selected instead, while each
        /// new item is selected so the user sees what was added. A null sequence returns before the
        /// list is touched.
        /// </summary>
        private void CreateNoCaptureItems(IEnumerable<IntPtr> pidls, bool fOwnPidls = true, bool fInit = false) {
            if(pidls == null) {
                return;
            }
            lvNoCapture.BeginUpdate();
            lvNoCapture.SelectedItems.Clear();

            foreach(IntPtr pidl in pidls) {
                using(ShellItem si = new ShellItem(pidl, fOwnPidls)) {
                    if(!si.Available || !si.IsFolder) {
                        continue;
                    }
                    if(!fInit && IsNoCaptureItemDuplicated(pidl, null)) {
                        continue;
                    }
                    // The label is the file system path, the display name for parsing names
                    // starting with "::", or a fixed text when there is no path. Name keeps the
                    // raw path for label editing, and Tag keeps the ID list that saving and
                    // duplicate checks read.
                    ListViewItem lvi = new ListViewItem(si.HasPath ? si.Path.StartsWith("::") ? si.DisplayName : si.Path : "Unknown folder");
                    lvi.Name = si.Path;
                    lvi.ImageKey = Graphic.GetImageKey(si.Path, si.IDL, null, null, imageList, false);
                    lvi.ToolTipText = si.Path;
                    lvi.Tag = (byte[])si.IDL;
                    lvNoCapture.Items.Add(lvi);
                    if(!fInit) {
                        lvi.Selected = true;
                    }
                }
            }
            lvNoCapture.EndUpdate();
        }
        /// <summary>
        /// Compares pidl against each item's stored ID list through the desktop folder and returns
        /// on the first match. lvi, when given, is the item being edited and is left out; when it
        /// is null the matching item is selected so the user sees the existing entry.
        /// </summary>
        private bool IsNoCaptureItemDuplicated(IntPtr pidl, ListViewItem lvi) {
            IShellFolder desktop = null;
            try {
                foreach(ListViewItem item in lvNoCapture.Items) {
                    if(lvi != null && (object)lvi == item) {
                        continue;
                    }
                    // The desktop folder is fetched on the first comparison, so an empty list
                    // never calls into the shell, and it is released in finally on every exit
                    // path.
                    if(desktop == null) {
                        PInvoke.SHGetDesktopFolder(out desktop);
                    }
                    if(desktop != null) {
                        using(ShellItem si = new ShellItem(item.Tag as byte[], false)) {
                            if(ShellMethods.CompareIDs(pidl, si, desktop)) {
                                if(lvi == null) {
                                    item.Selected = true;
                                }
                                return true;
                            }
                        }
                    }
                }
                return false;
            } finally {
                if(desktop != null) {
                    Marshal.ReleaseComObject(desktop);
                }
            }
        }
        private void RemoveSelectedNoCaptureItems() {
            // newIdx ends as one past the index of the last selected item visited, read before
            // that item is removed, and is then clamped into range: removing index 2 of three
            // items gives newIdx 3, the count drops to 2, and index 1 is selected. With nothing
            // left, nothing is selected.
            int newIdx = -1;
            lvNoCapture.BeginUpdate();
            foreach(ListViewItem item in lvNoCapture.SelectedItems) {
                newIdx = item.Index + 1;
                lvNoCapture.Items.Remove(item);
            }
            if(lvNoCapture.Items.Count > 0) {
                lvNoCapture.Items[Math.Max(0, Math.Min(newIdx, lvNoCapture.Items.Count - 1))].Selected = true;
            }
            lvNoCapture.EndUpdate();
        }

        /// <summary>
        /// Checking item 0 here clears item 2 of cbcLockedTabBehaviors, mirroring that list's
        /// handler.
        /// </summary>
        private void cbcRestoreTabs_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            if(e.Checked && e.Index == 0) {
                cbcLockedTabBehaviors[2] = false;
            }
        }

        private void cbcCapturing_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            // Item 1 is usable only while item 0 is checked and item 0 is not itself disabled.
            if(e.Index == 0) {
                cbcCapturing.Disabled[1] = !e.Checked || cbcCapturing.Disabled[0];
            }
        }
        /// <summary>
        /// Checking the group forces cbFolderVerbs on and locks it; unchecking unlocks it but keeps
        /// its current value. Item 0 of cbcCapturing is cleared in both cases.
        /// </summary>
        private void cgbCapturing_CheckedChanged(object sender, EventArgs e) {
            if(cgbCapturing.Checked) {
                cbFolderVerbs.Checked = true;
            }
            cbFolderVerbs.Enabled = !cgbCapturing.Checked;
            cbcCapturing[0] = false;
        }
        private void lvNoCapture_SelectedIndexChanged(object sender, EventArgs e) {
            btnNoCpatureRemove.Enabled = (lvNoCapture.SelectedItems.Count > 0);
        }
        private void lvNoCapture_BeforeLabelEdit(object sender, LabelEditEventArgs e) {
            // The flag is raised before any early return, so it is set for every edit that starts;
            // AfterLabelEdit lowers it.
            fNowLabelEditing = true;
            if(e.Item <= -1 || e.Item >= lvNoCapture.Items.Count) {
                return;
            }
            ListViewItem lvi = lvNoCapture.Items[e.Item];
            // When the shown label differs from the stored path, the edit box is loaded with the
            // path so the user edits the text that gets resolved. 4096 + 24 is LVM_FIRST + 24,
            // LVM_GETEDITCONTROL, which returns the list view's edit box handle.
            if(lvi.Text != lvi.Name) {
                IntPtr hwndEdit = PInvoke.SendMessage(lvNoCapture.Handle, 4096 + 24, IntPtr.Zero, IntPtr.Zero);
                if(hwndEdit != IntPtr.Zero) {
                    // The string is copied to COM task memory for WM_SETTEXT and freed as soon as
                    // the synchronous SendMessage returns.
                    IntPtr ptrStr = Marshal.StringToCoTaskMemUni(lvi.Name);
                    PInvoke.SendMessage(hwndEdit, NativeConstants.WM_SETTEXT, IntPtr.Zero, ptrStr);
                    Marshal.FreeCoTaskMem(ptrStr);
                }
            }
        }
        private void lvNoCapture_AfterLabelEdit(object sender, LabelEditEventArgs e) {
            fNowLabelEditing = false;
            // A null Label means the edit was cancelled, so the item is left as it is.
            if(e.Label == null || e.Item <= -1 || e.Item >= lvNoCapture.Items.Count) {
                return;
            }
            ListViewItem lvi = lvNoCapture.Items[e.Item];
            // The typed text is resolved as a shell item, possibly showing modal UI owned by this
            // dialog, within the long resolver timeout.
            using(ShellItem si = new ShellItem(e.Label, Handle, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
                // The edit is cancelled in both branches so the list view never keeps the raw
                // typed text; on success the text, Name, Tag and icon are set directly. A name
                // that doesn't resolve or matches another item beeps and leaves the item
                // unchanged.
                if(si.Available && !IsNoCaptureItemDuplicated(si, lvi)) {
                    e.CancelEdit = true;
                    lvi.Text = si.HasPath ? si.Path.StartsWith("::") ? si.DisplayName : si.Path : "Unknown folder";
                    lvi.Name = e.Label;
                    lvi.Tag = (byte[])si.IDL;
                    lvi.ImageKey = Graphic.GetImageKey(si.Path, si.IDL, null, null, imageList, false);
                } else {
                    System.Media.SystemSounds.Beep.Play();
                    e.CancelEdit = true;
                }
            }
        }
        private void lvNoCapture_KeyDown(object sender, KeyEventArgs e) {
            ListViewItem lvi = lvNoCapture.FocusedItem;
            // F2 edits the focused item and Delete removes every selected item; other keys are
            // left to the list view.
            if(lvi != null && e.KeyCode == Keys.F2) {
                lvi.BeginEdit();
            } else if(lvNoCapture.SelectedItems.Count > 0 && e.KeyCode == Keys.Delete) {
                RemoveSelectedNoCaptureItems();
            }
        }
        private void lvNoCapture_ItemActivate(object sender, EventArgs e) {
            // Activating an item starts label editing rather than opening the folder.
            ListViewItem lvi = lvNoCapture.FocusedItem;
            if(lvi != null) {
                lvi.BeginEdit();
            }
        }
        private void btnNoCaptureBrowse_Click(object sender, EventArgs e) {
            using(FolderBrowserDialogEx fbdex = new FolderBrowserDialogEx()) {
                if(fbdex.ShowDialog(Handle) == DialogResult.OK) {
                    // The picked folder is added with fOwnPidls at its default of true; a
                    // duplicate is selected instead of added.
                    CreateNoCaptureItems(fbdex.PIDL.AsArray());
                }
            }
        }
        private void btnNoCpatureRemove_Click(object sender, EventArgs e) {
            RemoveSelectedNoCaptureItems();
        }
        private void dropTargetNoCapture_DragEnter(object sender, QDragEventArgs e) {
            // The matched format is kept in cfNocapture for the Drop handler. Only
            // Link is offered, because the folder is referenced and nothing is moved or copied.
            if(e.Data.QueryDataFormats(new ushort[] {
                ClipboardFormats.ShellIDList, ClipboardFormats.CF_HDROP, ClipboardFormats.Tab
            }, out cfNocapture)) {
                e.Effect = DragDropEffects.Link;
            } else {
                e.Effect = DragDropEffects.None;
            }
        }
        private void dropTargetNoCapture_Drop(object sender, QDragEventArgs e) {
            // Shell ID lists and file drops both become PIDLs through ExtractToPidl; a tab payload
            // is deserialized and its current folder added. A null extraction or deserialization
            // result adds nothing.
            if(cfNocapture == ClipboardFormats.ShellIDList || cfNocapture == ClipboardFormats.CF_HDROP) {
                CreateNoCaptureItems(e.Data.ExtractToPidl());
            } else if(cfNocapture == ClipboardFormats.Tab) {
                using(GlobalMemoryObject gmo = e.Data.Extract(ClipboardFormats.Tab)) {
                    if(gmo != null) {
                        QTabItem tab = QTabItem.Deserialize(gmo.Pointer, false, TargetView.Second);
                        if(tab != null) {
                            using(ShellItem si = new ShellItem(tab.CurrentIDL, false)) {
                                CreateNoCaptureItems(si.PIDL.AsArray(), false);
                            }
                        }
                    }
                }
                // For a tab drop only, a TabCancel format is then written onto the dragged data
                // object, backed by a 4-byte block that GHND allocates zero-filled. It is written
                // even when the tab payload could not be read, and skipped if the allocation
                // fails.
                IntPtr hData = PInvoke.GlobalAlloc(PInvoke.GHND, (IntPtr)4);
                if(hData != IntPtr.Zero) {
                    FORMATETC format = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.TabCancel, TYMED.TYMED_HGLOBAL);
                    STGMEDIUM medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = hData;
                    e.Data.SetDataEx(ref format, ref medium, true);
                }
            }
        }


        /// <summary>
        /// Saves the combo box selections and the middle-click checkbox into the slot of the
        /// previous combination, then loads the new combination's slot. Slots are the mask from
        /// makeEventModifierIndex, so with Ctrl alone values go to slot 1, and switching to
        /// Ctrl+Alt loads slot 5. The flag keeps chbEventIncludeSelViewMdlClick_CheckedChanged from
        /// recording the programmatic change. While defaults load, saving is skipped and
        /// previousEventModKeyState stays as it is.
        /// </summary>
        private void chbEventModkeys_CheckedChanged(object sender, EventArgs e) {
            fNowUpdatingEventModKeys = true;
            try {
                int modind = makeEventModifierIndex();
                if(!fNowLoadingDefaultValue_Event) {
                    for(int i = 0; i < interactiveEventComboBoxes.Length; i++) {
                        // The argument is false only for the six sources named in
                        // comboBoxIndexNoUserEvent.
                        interactiveEventValues[i][previousEventModKeyState] =
                            interactiveEventComboBoxes[i].GetSelectedIndexSafeWithEvents(!comboBoxIndexNoUserEvent((InteractiveEventSource)i));
                    }
                    viewMiddleClickIncludeSels[previousEventModKeyState] = chbEventIncludeSelViewMdlClick.Checked;
                    previousEventModKeyState = modind;
                }
                // CheckBoxの色を変えて押されているキーがどれかをユーザに伝える
                chbEventModkeyCtrl.ForeColor = (chbEventModkeyCtrl.Checked ? SystemColors.ControlText : SystemColors.GrayText);
                chbEventModkeyShft.ForeColor = (chbEventModkeyShft.Checked ? SystemColors.ControlText : SystemColors.GrayText);
                chbEventModkeyAlt.ForeColor = (chbEventModkeyAlt.Checked ? SystemColors.ControlText : SystemColors.GrayText);
                // Single Click Navigationでなしを選んでシングルクリック項目が無効になるのを反映
                lcTabClick.Enabled = (modind != 0);
                // ダブルクリック動作のシングルクリック・ナビゲーション考慮
                lcViewIconDoubleClick.Enabled = (modind != 0);
                // Enterキーはダブルクリック動作の影響を受けないので専用で処理
                lcViewEnterKey.Enabled = (modind != 0);
                // ローカルにキャッシュされたエントリからコンボボックスに項目を設定
                for(int i = 0; i < interactiveEventComboBoxes.Length; i++) {
                    // save_sel is the index before the slot's value is applied, so forceEditFlag
                    // is true exactly when applying it moved the selection.
                    int save_sel = interactiveEventComboBoxes[i].SelectedIndex;
                    interactiveEventComboBoxes[i].SetSelectedIndexSafeWithEvents(interactiveEventValues[i][modind]);
                    // UserEventの時は軽微な違いでもトリガーしたいので(アイコン等を更新しなければならない)常に検知されるよう強制
                    bool forceEditFlag = save_sel != interactiveEventComboBoxes[i].SelectedIndex;
                    // The second-to-last entry is the new-user-event entry. This branch runs only
                    // when the selection did not move, and refreshes the tip button's image and
                    // tooltip from the combo box's UserEventValue; a command that can't be found
                    // gets the fallback tooltip and image.
                    if(interactiveEventComboBoxes[i].SelectedIndex == (interactiveEventComboBoxes[i].Items.Count - 2) && !forceEditFlag && !comboBoxIndexNoUserEvent((InteractiveEventSource)i)) {
                        Button btnTip = interactiveEventButtons[i];
                        btnTip.Visible = true;
                        CommandButtonInfo cbi = CommandButtonManager.FindByPersistentID(interactiveEventComboBoxes[i].UserEventValue);
                        if(cbi != null) {
                            toolTip.SetToolTip(btnTip, cbi.DisplayText);
                            btnTip.Image = QCommandBar.ImageCache.CreateImageForInfo(cbi, 16);
                        } else {
                            toolTip.SetToolTip(btnTip, StringResources.Option.OptionTooltip[22]);
                            btnTip.Image = imageStripFileOps[7];
                        }
                    }
                }
                // 対応するエントリからコンボボックスに項目を設定
                chbEventIncludeSelViewMdlClick.Checked = viewMiddleClickIncludeSels[modind];
            } finally {
                fNowUpdatingEventModKeys = false;
            }
        }

        private void comboBoxesInteractiveEvents_SelectedIndexChanged(object sender, EventArgs e) {
            // The combo box's Index is its position in interactiveEventButtons and
            // interactiveEventValues. Choosing the second-to-last entry on a source that accepts
            // user events shows the tip button and stores UserEventValue, a command persistent ID,
            // in the current modifier slot; any other choice hides the button and stores the
            // selected index. A slot therefore holds either kind of value.
            LabeledComboBox lc = (LabeledComboBox)sender;
            Button btnTip = interactiveEventButtons[lc.Index];
            if(lc.SelectedIndex == (lc.Items.Count - 2) /* == new UserEvent */ && !comboBoxIndexNoUserEvent((InteractiveEventSource)lc.Index)) {
                btnTip.Visible = true;
                CommandButtonInfo cbi = CommandButtonManager.FindByPersistentID(lc.UserEventValue);
                if(cbi != null) {
                    toolTip.SetToolTip(btnTip, cbi.DisplayText);
                    btnTip.Image = makeEventButtonImage(cbi);
                } else {
                    toolTip.SetToolTip(btnTip, StringResources.Option.OptionTooltip[22]);
                    btnTip.Image = imageStripFileOps[7];
                }
                interactiveEventValues[lc.Index][makeEventModifierIndex()] = lc.UserEventValue;
            } else {
                toolTip.SetToolTip(btnTip, StringResources.Option.OptionTooltip[22]);
                btnTip.Visible = false;
                btnTip.Image = imageStripFileOps[7];
                interactiveEventValues[lc.Index][makeEventModifierIndex()] = lc.SelectedIndex;
            }
        }

        private int makeEventModifierIndex() {
            // Ctrl is 1, Shift 2, Alt 4, so results run 0 to 7 and Shift+Alt gives 6. The value
            // indexes the per-combination slots in interactiveEventValues and
            // viewMiddleClickIncludeSels.
            return (chbEventModkeyCtrl.Checked ? 1 : 0) | (chbEventModkeyShft.Checked ? 2 : 0) | (chbEventModkeyAlt.Checked ? 4 : 0);
        }
        private Image makeEventButtonImage(CommandButtonInfo cbi) {
            // Plugin commands use the plugin's small image, or the Unknown16 cache image when the
            // plugin ID isn't found; other commands get a 16-pixel image built from the command
            // info.
            if(cbi.Type == CommandType.PlugIn) {
                PluginInformation pi;
                return PluginManager.TryGetPluginInformation(cbi.PluginID, out pi) ? pi.ImageSmall : imageCache[BmpCacheKey.Unknown16];
            } else {
                return QCommandBar.ImageCache.CreateImageForInfo(cbi, 16);
            }
        }

        private bool comboBoxIndexNoUserEvent(InteractiveEventSource source) {
            // For these six sources the second-to-last combo box entry is never treated as a user
            // event, so no tip button is shown or command ID stored for them.
            return source == InteractiveEventSource.CommandButtonClick || source == InteractiveEventSource.CommandButtonMiddleClick ||
                   source == InteractiveEventSource.GroupMenuClick || source == InteractiveEventSource.GroupMenuMiddleClick ||
                   source == InteractiveEventSource.SubFolderMenuClick || source == InteractiveEventSource.SubFolderMenuMiddleClick;
        }

        private void btnAddUserEvents_Click(object sender, EventArgs e) {
            Button btn = (Button)sender;
            // The button's position in interactiveEventButtons is the event index; true selects
            // the per-modifier table as the target.
            int index = Array.IndexOf(interactiveEventButtons, sender);
            ShowChooseCommandMenuForEvent(btn, index, true);
        }

        private void ShowChooseCommandMenuForEvent(Button btn, int index, bool fInteractive) {
            // The flag lasts until a menu item is clicked, which is how
            // contextMenuEventButton_ItemClicked picks interactiveEventValues or
            // defaultEventsValues.
            fChoosingEventMenuInteractive = fInteractive;
            // The menu is created once, added to components, and reused; its items are cleared and
            // rebuilt on each show.
            if(contextMenuEventButton == null) {
                contextMenuEventButton = new ContextMenuStrip(components);
                contextMenuEventButton.ItemClicked += contextMenuEventButton_ItemClicked;
            }
            contextMenuEventButton.SuspendLayout();
            contextMenuEventButton.Items.Clear();
            // Create new button
            contextMenuEventButton.Items.Add(new QMenuItem(StringResources.Option.Event[17]) {
                Index = index, Name = strCreateNewCommandForEvent
            });
            // Edit current button
            int pid = fInteractive ? interactiveEventValues[index][makeEventModifierIndex()] : defaultEventsValues[index];
            CommandButtonInfo current = CommandButtonManager.PooledItems.FirstOrDefault(cbi => cbi.PersistentID == pid);
            contextMenuEventButton.Items.Add(new QMenuItem(StringResources.Option.Event[19]) {
                Enabled = (current != null), ButtonInfo = current, Index = index, Name = strEditCurrentCommand
            });
            contextMenuEventButton.Items.Add(new ToolStripSeparatorEx());
            // Root level
            if(CommandButtonManager.Items1st.Count > 0) {
                QMenuItem rootitem = new QMenuItem(StringResources.Global.Toolbar[4]);
                contextMenuEventButton.Items.Add(rootitem);
                foreach(CommandButtonInfo cbi in CommandButtonManager.Items1st) {
                    QMenuItem data = makeEventButtonMenuItem(cbi, index);
                    if(data != null) {
                        rootitem.DropDown.Items.Add(data);
                    }
                }
                // Clicks inside a submenu are raised on that dropdown rather than the top menu, so
                // each category's dropdown gets the same handler.
                rootitem.DropDown.ItemClicked += contextMenuEventButton_ItemClicked;
            }
            // Bar level
            if(CommandButtonManager.Items2nd.Count > 0) {
                QMenuItem baritem = new QMenuItem(StringResources.Global.Toolbar[5]);
                contextMenuEventButton.Items.Add(baritem);
                foreach(CommandButtonInfo cbi in CommandButtonManager.Items2nd) {
                    QMenuItem data = makeEventButtonMenuItem(cbi, index);
                    if(data != null) {
                        baritem.DropDown.Items.Add(data);
                    }
                }
                baritem.DropDown.ItemClicked += contextMenuEventButton_ItemClicked;
            }
            // Vertical bar level
            if(CommandButtonManager.VerticalItems.Count > 0) {
                QMenuItem norizonItem = new QMenuItem(StringResources.Global.Toolbar[6]);
                contextMenuEventButton.Items.Add(norizonItem);
                foreach(CommandButtonInfo cbi in CommandButtonManager.VerticalItems) {
                    QMenuItem data = makeEventButtonMenuItem(cbi, index);
                    if(data != null) {
                        norizonItem.DropDown.Items.Add(data);
                    }
                }
                norizonItem.DropDown.ItemClicked += contextMenuEventButton_ItemClicked;
            }
            // Pool
            if(CommandButtonManager.PooledItems.Count > 0) {
                QMenuItem poolitem = new QMenuItem(StringResources.Option.Commandbar[2]);
                contextMenuEventButton.Items.Add(poolitem);
                foreach(CommandButtonInfo cbi in CommandButtonManager.PooledItems) {
                    QMenuItem data = makeEventButtonMenuItem(cbi, index);
                    if(data != null) {
                        poolitem.DropDown.Items.Add(data);
                    }
                }
                poolitem.DropDown.ItemClicked += contextMenuEventButton_ItemClicked;
            }
            contextMenuEventButton.ResumeLayout();
            // The menu opens at the button's bottom-right corner.
            contextMenuEventButton.Show(btn, btn.Width, btn.Height);
        }

        private void contextMenuEventButton_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            // Category headers carry no ButtonInfo and are ignored. The create entry takes a
            // command from CreateNewCommandInPool and stops on null; the edit entry edits the
            // bound command in place. The chosen persistent ID is then written to the table picked
            // in ShowChooseCommandMenuForEvent, and the matching button, tooltip or label is
            // refreshed.
            QMenuItem qmitem = e.ClickedItem as QMenuItem;
            if(qmitem != null) {
                CommandButtonInfo cbi = qmitem.ButtonInfo;
                if(e.ClickedItem.Name == strCreateNewCommandForEvent) {
                    cbi = CreateNewCommandInPool();
                    if(cbi == null) return;
                    qmitem.ButtonInfo = cbi;
                    qmitem.Image = makeEventButtonImage(qmitem.ButtonInfo);
                } else if(e.ClickedItem.Name == strEditCurrentCommand) {
                    EditPoolCommandItemCore(qmitem.ButtonInfo, false);
                    qmitem.Image = makeEventButtonImage(qmitem.ButtonInfo);
                } else if(qmitem.ButtonInfo == null) {
                    return;
                }
                int intIndex = qmitem.Index;
                int intPid = qmitem.ButtonInfo.PersistentID;
                if(fChoosingEventMenuInteractive) {
                    interactiveEventValues[intIndex][makeEventModifierIndex()] = intPid;
                    interactiveEventComboBoxes[intIndex].UserEventValue = intPid;
                    toolTip.SetToolTip(interactiveEventButtons[intIndex], qmitem.ButtonInfo.DisplayText);
                    interactiveEventButtons[intIndex].Image = qmitem.Image;
                } else {
                    defaultEventsValues[intIndex] = intPid;
                    defaultEventButtons[intIndex].Image = qmitem.Image;
                    defaultEventLabels[intIndex].Text = qmitem.ButtonInfo.DisplayText;
                    defaultEventRemoveButtons[intIndex].Enabled = true;
                }
                // An item with a dropdown opens its submenu instead of closing the menu, so the
                // menu is closed here once such an item is bound.
                if(qmitem.HasDropDownItems) {
                    contextMenuEventButton.Close(ToolStripDropDownCloseReason.ItemClicked);
                }
            }
        }

        private QMenuItem makeEventButtonMenuItem(CommandButtonInfo cbi, int eventIndex) {
            // Built-in commands of the listed kinds return null so they can't be bound to an
            // event. Commands with sub-items get a dropdown built recursively with the same event
            // index and click handler; excluded children are dropped, so a parent may end up with
            // an empty dropdown.
            if(cbi.Type == CommandType.BuiltIn) {
                switch(cbi.BuiltinCommand) {
                case BuiltinCommandID.Separator:
                case BuiltinCommandID.Group:
                case BuiltinCommandID.RecentTab:
                case BuiltinCommandID.AppLauncher:
                case BuiltinCommandID.MiscTool:
                case BuiltinCommandID.RecentFile:
                case BuiltinCommandID.WindowOpacity:
                case BuiltinCommandID.FilterBox:
                    return null;
                }
            }
            QMenuItem qmitem = new QMenuItem(cbi);
            qmitem.Index = eventIndex;
            qmitem.Image = makeEventButtonImage(cbi);
            if(cbi.SubItems != null && cbi.SubItems.Count > 0) {
                qmitem.DropDown = new ToolStripDropDownMenu();
                qmitem.DropDown.ItemClicked += contextMenuEventButton_ItemClicked;
                foreach(CommandButtonInfo subcbi in cbi.SubItems) {
                    QMenuItem subitem = makeEventButtonMenuItem(subcbi, eventIndex);
                    if(subitem != null) {
                        qmitem.DropDown.Items.Add(subitem);
                    }
                }
            }
            return qmitem;
        }

        private void btnSelectDefEvent_Click(object sender, EventArgs e) {
            Button btn = (Button)sender;
            // The button's position in defaultEventButtons is the event index; false selects the
            // default table as the target.
            int index = Array.IndexOf(defaultEventButtons, sender);
            ShowChooseCommandMenuForEvent(btn, index, false);
        }

        private void removeDefaultEventButton_Click(object sender, EventArgs e) {
            Button btn = (Button)sender;
            int index = Array.IndexOf(defaultEventRemoveButtons, sender);
            // 0 marks the default event as unbound. Focus moves to the select button before the
            // remove button is disabled, because a disabled control can't keep focus.
            defaultEventsValues[index] = 0;
            defaultEventButtons[index].Image = imageStripFileOps[7];
            defaultEventButtons[index].Focus();
            defaultEventLabels[index].Text = string.Empty;
            btn.Enabled = false;
        }

        private void chbEventIncludeSelViewMdlClick_CheckedChanged(object sender, EventArgs e) {
            // Only user toggles are recorded; while defaults load or a modifier switch sets the
            // box, the slot is left alone.
            if(!fNowLoadingDefaultValue_Event && !fNowUpdatingEventModKeys) {
                viewMiddleClickIncludeSels[makeEventModifierIndex()] = chbEventIncludeSelViewMdlClick.Checked;
            }
        }

        private void cbcAutoShrinkToolbars_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            // Items 0 and 1 each gate the item at the same position in cbcAutoShrinkOnSoleTab; the
            // edited Disabled array is assigned back through the property.
            if(e.Index == 0 || e.Index == 1) {
                var disabled = cbcAutoShrinkOnSoleTab.Disabled;
                disabled[e.Index] = !cbcAutoShrinkToolbars[e.Index];
                cbcAutoShrinkOnSoleTab.Disabled = disabled;
            }
        }

        private void cbcToolbarOptions_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            if(e.Index == 0) {
                // Item 0's image follows its state: strip image 16 when checked, 15 when not.
                cbcToolbarOptions.Images[0] = imageStrip[cbcToolbarOptions[0] ? 16 : 15];
            }
        }
    }
}
