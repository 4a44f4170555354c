/*
 * Fills and edits the options page that lists command-bar commands in three groups: built-in
 * commands, plugin commands not yet placed on the bar, and user-defined pool commands.
 * InitializeCommandListViewItems builds the list from CommandButtonManager and the plugin manager.
 * Create, edit and delete handlers change the pool, save it, and send MSG_SYNC_COMMANDBAR to other
 * processes. The assignedKeyItemsSubset dictionary holds the command-button shortcuts of the
 * editing session, and conflict checks read and update it. Dragging an item packs a
 * CommandOptionItemInfo into global memory and starts a shell drag-and-drop of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QTPlugin;
using PritaNix.Properties;
using PritaNix.Interop;
using IO = System.IO;

namespace PritaNix {
    using FORMATETC = System.Runtime.InteropServices.ComTypes.FORMATETC;
    using STGMEDIUM = System.Runtime.InteropServices.ComTypes.STGMEDIUM;
    using TYMED = System.Runtime.InteropServices.ComTypes.TYMED;

    internal sealed partial class OptionDialog {

        /// <summary>
        /// Message broadcast through InstanceManager.SyncProcesses after the pool is saved, so
        /// other processes reload their command bars.
        /// </summary>
        private const int MSG_SYNC_COMMANDBAR = 0x801C;
        /// <summary>
        /// Low word of the sync message's lParam, telling receivers that a pool item changed.
        /// </summary>
        private const int PARAM_POOLITEMCHANGED = 2;
        /// <summary>
        /// GlobalAlloc flags for a moveable block whose bytes start at zero, so
        /// CommandOptionItemInfo fields left unset read as zero.
        /// </summary>
        private const uint GMEM_MOVEABLE_ZEROINIT = 0x42;
        /// <summary>
        /// Built-in command IDs 0 through 23 are each turned into a list item by
        /// InitializeCommandListViewItems.
        /// </summary>
        private const int COUNT_BUILTIN_COMMANDS = 24;

        /// <summary>
        /// Picks the icon edge length from the dialog DPI. At 96 DPI the scale is 1, giving 24; at
        /// 120 DPI it is 1.25, giving 32; at 144 DPI it is 1.5, giving 48.
        /// </summary>
        private int CommandImageSize {
            get {
                float fScale = Dpi / 96f;
                if(fScale <= 1) {
                    return 24;
                }
                if(fScale <= 1.25) {
                    return 32;
                }
                return 48;
            }
        }

        private void InitializeCommadButtonListView() {
            if(QEnvironment.InNightMode) {
                lvCommands.BackColor = ShellColors.Default;
                lvCommands.ForeColor = ShellColors.Text;
            }

            // The list view is also a drop target, so commands dragged back from elsewhere can be
            // received.
            dropTargetCommandBar = new Interop.QDropTarget(lvCommands, true);
            dropTargetCommandBar.DragEnter += dropTargetCommandBar_DragEnter;
            dropTargetCommandBar.Drop += dropTargetCommandBar_Drop;

            imageListCommand = new ImageList(components);
            imageListCommand.ImageSize = new Size(CommandImageSize, CommandImageSize);
            imageListCommand.ColorDepth = ColorDepth.Depth32Bit;
            lvCommands.LargeImageList = imageListCommand;

            lvgBuiltin = new ListViewGroup(StringResources.CommandBar.Type[(int)CommandType.BuiltIn]);
            lvgPlugin = new ListViewGroup(StringResources.Option.Commandbar[1]);
            lvgPool = new ListViewGroup(StringResources.Option.Commandbar[2]);
            lvCommands.Groups.Add(lvgBuiltin);
            lvCommands.Groups.Add(lvgPlugin);
            lvCommands.Groups.Add(lvgPool);

            tbCommandBarImage.Text = Config.Path_ButtonBarIamge;

            // Items must exist before EnsureVisiblePluginCommand can scroll to the last plugin
            // item. The flag is cleared before use so the scroll happens only once.
            InitializeCommandListViewItems();
            buildcommandButtonKeysShadow();
            if(fPluginButtonsInViewRequired) {
                fPluginButtonsInViewRequired = false;
                EnsureVisiblePluginCommand();
            }
        }
        /// <summary>
        /// Rebuilds every list item from the current manager state. The order is fixed: built-ins,
        /// free plugin items, then pool items. dicActivePluginMulti is refilled here with how many
        /// instances of each multi-item plugin already sit on the bar.
        /// </summary>
        private void InitializeCommandListViewItems() {
            lvCommands.BeginUpdate();
            lvCommands.Items.Clear();
            dicActivePluginMulti.Clear();

            for(int i = 0; i < COUNT_BUILTIN_COMMANDS; i++) {
                var cbi = CommandButtonInfo.FromBuiltinID((BuiltinCommandID)i);
                lvCommands.Items.Add(CreateCommandListViewItemFromInfo(cbi, lvgBuiltin));
            }

            // Collects single-instance plugins already on the bar. They are left out of the plugin
            // group so they cannot be placed twice.
            List<string> lstPluginInBar = new();
            foreach(CommandButtonInfo cbiPlugin in CommandButtonManager.PluginItems) {
                var plugin = PluginManager.PluginInformations.FirstOrDefault(info => info.PluginID == cbiPlugin.PluginID);
                if(plugin != null) {
                    if(plugin.PluginType == PluginType.MultipleCustomizableItems) {
                        if(dicActivePluginMulti.TryGetValue(plugin.PluginID, out var activeCount)) {
                            dicActivePluginMulti[plugin.PluginID] = activeCount + 1;
                        } else {
                            dicActivePluginMulti[plugin.PluginID] = 1;
                        }
                    } else if(plugin.Options.HasFlag(PluginOptions.SingleInstance)) {
                        lstPluginInBar.Add(plugin.PluginID);
                    }
                }
            }

            // Enabled customizable-item plugins are offered unless their single instance is
            // already on the bar.
            foreach(PluginInformation pi in PluginManager.PluginInformations) {
                if(pi.Enabled && pi.PluginType == PluginType.CustomizableItem && !lstPluginInBar.Contains(pi.PluginID)) {
                    lvCommands.Items.Add(CreateCommandListViewItemFromPluginInfo(pi));
                }
            }

            // For a multi-item plugin, only the instances not yet on the bar are listed. With
            // Count 3 and 1 already active, Clone(1) and Clone(2) are added. A Count of -1 adds
            // one Clone(-1) entry instead.
            foreach(Plugin plugin in pluginManager.Plugins) {
                if(plugin.PluginInformation.PluginType == PluginType.MultipleCustomizableItems) {
                    if(plugin.Instance is IBarMultipleCustomItems barMulti) {
                        try {
                            int count = barMulti.Count;
                            if(count > 0) { 
                                dicActivePluginMulti.TryGetValue(plugin.PluginInformation.PluginID, out var activeCount);
                                for(int i = 0; i < (count - activeCount); i++) {
                                    lvCommands.Items.Add(CreateCommandListViewItemFromPluginInfo(plugin.PluginInformation.Clone(activeCount + i)));
                                }
                            } else if(count == -1) {
                                lvCommands.Items.Add(CreateCommandListViewItemFromPluginInfo(plugin.PluginInformation.Clone(-1)));
                            }
                        } catch(Exception ex) {
                            PluginManager.HandlePluginException(ex, IntPtr.Zero, plugin.PluginInformation.Name, "Adding multi items to pool.");
                        }
                    }
                } else if(plugin.PluginInformation.PluginType == PluginType.ClickableItem && plugin.BackgroundButtonSupported) {
                    if(!lstPluginInBar.Contains(plugin.PluginInformation.PluginID)) {
                        lvCommands.Items.Add(CreateCommandListViewItemFromPluginInfo(plugin.PluginInformation));
                    }
                }
            }

            foreach(CommandButtonInfo cbi in CommandButtonManager.PooledItems) {
                lvCommands.Items.Add(CreateCommandListViewItemFromInfo(cbi, lvgPool));
            }

            lvCommands.EndUpdate();
        }
        /// <summary>
        /// Builds or refreshes a list item for a command. When lvi is given, that existing item is
        /// updated in place instead of a new one being made in lvg. The icon comes from the
        /// command-bar image cache, then a built-in fallback bitmap, then the generic unknown icon.
        /// </summary>
        private ListViewItem CreateCommandListViewItemFromInfo(CommandButtonInfo cbi, ListViewGroup lvg, ListViewItem lvi = null) {
            Bitmap bmp = QCommandBar.ImageCache.CreateImageForInfo(cbi, CommandImageSize);
            if(bmp == null) {
                if(cbi.Type == CommandType.BuiltIn) {
                    if(cbi.BuiltinCommand == BuiltinCommandID.Separator) {
                        bmp = Resources_Image.separator32;
                    } else if(cbi.BuiltinCommand == BuiltinCommandID.WindowOpacity) {
                        bmp = Resources_Image.transParency32;
                    } else if(cbi.BuiltinCommand == BuiltinCommandID.FilterBox) {
                        bmp = Resources_Image.filterBox32;
                    }
                }
                if(bmp == null) {
                    bmp = QCommandBar.ImageCache.GetUnknownIcon(CommandImageSize);
                }
            }
            // Removing the key first makes a refresh replace the stored image, because the ID
            // string is both the image key and the item's ImageKey.
            imageListCommand.Images.RemoveByKey(cbi.ID.ToString());
            imageListCommand.Images.Add(cbi.ID.ToString(), bmp);

            if(lvi == null) {
                lvi = new ListViewItem(lvg);
            }

            lvi.Text   = cbi.DisplayText;
            lvi.Tag    = cbi;
            lvi.ImageKey = cbi.ID.ToString();

            return lvi;
        }
        /// <summary>
        /// Plugin entries always go into the plugin group. Their icon comes from the plugin
        /// information, with the unknown icon as fallback.
        /// </summary>
        private ListViewItem CreateCommandListViewItemFromPluginInfo(PluginInformation pi) {
            CommandButtonInfo cbi = CommandButtonInfo.FromPluginID(pi.PluginID, pi);
            Image bmp = pi.GetImage(CommandImageSize);
            if(bmp == null) {
                bmp = QCommandBar.ImageCache.GetUnknownIcon(CommandImageSize);
            }
            imageListCommand.Images.Add(cbi.ID.ToString(), bmp);
            return new ListViewItem(lvgPlugin) { Text = pi.Name, Tag = cbi, ImageKey = cbi.ID.ToString() };
        }

        /// <summary>
        /// Called when a plugin command with this ID is on the bar. It removes that plugin's entry
        /// from the list once no more instances can be placed. For a single-instance plugin that is
        /// immediate. For a multi-item plugin it happens when the plugin's Count minus the active
        /// count is zero or less.
        /// </summary>
        private void RemoveCommandPluginItem(int id) {
            bool fRemoved = false;

            // 現在ボタンバーにあるか
            var activeItem = CommandButtonManager.PluginItems.FirstOrDefault(info => info.ID == id);
            if(activeItem != null) {
                var pluginInfo = PluginManager.PluginInformations.FirstOrDefault(info => info.PluginID == activeItem.PluginID);
                if(pluginInfo != null) {
                    if(pluginInfo.PluginType == PluginType.MultipleCustomizableItems) {
                        if(dicActivePluginMulti.TryGetValue(pluginInfo.PluginID, out var activeCount)) {
                            var plugin = pluginManager.Plugins.Find(p => p.PluginInformation.PluginID == pluginInfo.PluginID);
                            if(plugin != null) {
                                if(plugin.Instance is IBarMultipleCustomItems multiplePlugin) {
                                    if((multiplePlugin.Count - activeCount) <= 0) {
                                        fRemoved = true;
                                    }
                                }
                            }
                        }
                    } else if(pluginInfo.Options.HasFlag(PluginOptions.SingleInstance)) {
                        fRemoved = true;
                    }
                }

                if(fRemoved) {
                    // Matches by PluginID, so the first list item of that plugin is removed,
                    // whatever group it is in.
                    ListViewItem existingLvi = lvCommands.Items.OfType<ListViewItem>().FirstOrDefault(item => {
                        var cButtonBarItem = item.Tag as CommandButtonInfo;
                        return cButtonBarItem != null && cButtonBarItem.PluginID == pluginInfo.PluginID;
                    });
                    if(existingLvi != null) {
                        lvCommands.Items.Remove(existingLvi);
                    }
                }
            }
        }

        /// <summary>
        /// Keys are always written. The list is rebuilt only when applying, so it shows the saved
        /// state.
        /// </summary>
        private void SaveCommandBar(bool fApply) {
            saveCommandButtonKeys();

            if(fApply) {
                InitializeCommandListViewItems();
            }
        }

        private void EnsureVisiblePluginCommand() {
            if(lvgPlugin.Items.Count > 0) {
                lvgPlugin.Items[lvgPlugin.Items.Count - 1].EnsureVisible();
            }
        }

        /// <summary>
        /// Copies the stored command-button shortcuts into assignedKeyItemsSubset, keyed by raw
        /// key. Conflict checks during editing then work on this copy, not on the saved settings.
        /// </summary>
        private void buildcommandButtonKeysShadow() {
            assignedKeyItemsSubset.Clear();

            //Collect keyboard-shortcuts belonging to commandbuttons
            foreach(KeyboardShortcutItem item in KeyboardShortcutManager.GetAll(KeyboardShortcutType.CommandButton)) {
                if(item.CommandButtonInfo != null) {
                    assignedKeyItemsSubset[item.RawKey] = item;
                }
            }
        }

        /// <summary>
        /// Returns true when the key is free, or when the user agrees to take it from its current
        /// command. Returns false when the user cancels. A key already held by the same command
        /// (IsIdentical) is not a conflict. When cbi is null, every existing holder counts as a
        /// conflict.
        /// </summary>
        private bool CheckKeyExistence_CommandButton(Keys keys, CommandButtonInfo cbi = null, Dictionary<int, KeyboardShortcutItem> keyItemsSubset = null, List<KeyboardShortcutItem> sessionCanceller = null) {
            int rawKey = (int)keys;
            keyItemsSubset = keyItemsSubset ?? this.assignedKeyItemsSubset;

            if(keyItemsSubset.TryGetValue(rawKey, out var item)) {
                if(cbi == null || !item.CommandButtonInfo.IsIdentical(cbi)) {
                    string assignedCommandName = item.CommandButtonInfo.DisplayText;
                    // Plugin commands may have no display text, so the plugin's name is used in
                    // the prompt instead.
                    if(string.IsNullOrEmpty(item.CommandButtonInfo.DisplayText) && item.CommandButtonInfo.Type == CommandType.PlugIn) {
                        if(PluginManager.TryGetPluginInformation(item.CommandButtonInfo.PluginID, out var pi)) {
                            assignedCommandName = pi.Name;
                        }
                    }

                    var mes = string.Format(StringResources.Option.KeyShortcut[12], KeyShortcuts.ToString(keys), assignedCommandName);
                    if(DialogResult.OK == MessageForm.Show(
                            Handle,
                            mes,
                            StringResources.Option.KeyShortcut[13],
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question)) {
                        // Taking the key drops it from the session map and clears the previous
                        // owner's temporary shortcut. KeyChanged marks that owner for the next
                        // save. sessionCanceller records the owner so the caller can restore it if
                        // the edit is abandoned.
                        keyItemsSubset.Remove(rawKey);
                        item.CommandButtonInfo.TemporaryKeyboardShortcut = 0;
                        item.CommandButtonInfo.KeyChanged = true;
                        if(sessionCanceller != null) {
                            sessionCanceller.Add(item);
                        }
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks all shortcut kinds in order: global shortcuts, groups, app launcher, then command
        /// buttons. The &amp;&amp; chain stops at the first check the user refuses, so later checks
        /// and their prompts do not run.
        /// </summary>
        private bool CommandButtonOverwriteKeyHandler(Keys key, CommandButtonInfo cbi, Dictionary<int, KeyboardShortcutItem> keyItemsSubset, List<KeyboardShortcutItem> sessionCanceller) {
            return CheckKeyExistence_Shortcuts(key, null) &&
                    CheckKeyExistence_Group(key, null) &&
                    CheckKeyExistence_AppLauncher(key, tnRoot_UserApps, null) &&
                    CheckKeyExistence_CommandButton(key, cbi, keyItemsSubset, sessionCanceller);
        }

        /// <summary>
        /// Clears every stored command-button shortcut, then re-registers one per command from its
        /// current values. nameCounter is passed by ref so one running counter is shared across all
        /// commands.
        /// </summary>
        private void saveCommandButtonKeys() {
            KeyboardShortcutManager.Clear(KeyboardShortcutType.CommandButton);

            int nameCounter = 0;
            foreach(CommandButtonInfo cbi in CommandButtonManager.AllItems) {
                CommandButtonManager.RefreshCommandButtonInfoKey(cbi, ref nameCounter);
            }

            // Persisted for all bar types because the shortcut registrations cover every command.
            CommandButtonManager.Save(CommandBarType.All);
        }

        private void EditPoolCommandItem() {
            if(lvCommands.SelectedItems.Count == 1 && lvCommands.SelectedItems[0].Group == lvgPool) {
                if(lvCommands.SelectedItems[0].Tag is CommandButtonInfo cbi) {
                    EditPoolCommandItemCore(cbi);
                }
            }
        }

        /// <summary>
        /// Opens the editor on an existing pool command. When the user confirms, it updates the
        /// session key map, refreshes the selected list item, saves the pool and notifies other
        /// processes. Pass fListView false when the selected list item is not this command, so no
        /// list item is overwritten.
        /// </summary>
        private void EditPoolCommandItemCore(CommandButtonInfo cbi, bool fListView = true) {
            using(var editor = new CommandEditorForm(cbi, null, false, null, CommandButtonOverwriteKeyHandler, assignedKeyItemsSubset, false)) {
                if(DialogResult.OK == editor.ShowDialog(this)) {
                    if(cbi.KeyChanged) {
                        if(cbi.KeyboardShortcut != 0) {
                            // The old key entry is removed only if it still belongs to this
                            // command. A key already taken over by another command stays with that
                            // command.
                            if(assignedKeyItemsSubset.TryGetValue(cbi.KeyboardShortcutWithoutFlags, out var item) && cbi == item.CommandButtonInfo) {
                                assignedKeyItemsSubset.Remove(cbi.KeyboardShortcutWithoutFlags);
                            }
                        }
                        // Registers the new key under its value without flag bits, the same form
                        // used as the dictionary key elsewhere.
                        if(cbi.TemporaryKeyboardShortcutWithoutFlags != 0) {
                            assignedKeyItemsSubset[cbi.TemporaryKeyboardShortcutWithoutFlags] = new KeyboardShortcutItem(cbi.TemporaryKeyboardShortcut, cbi);
                        }
                    }
                    if(fListView) {
                        CreateCommandListViewItemFromInfo(cbi, lvgPool, lvCommands.SelectedItems[0]);
                    }
                    CommandButtonManager.Save(CommandBarType.QTButtonBar);
                    InstanceManager.SyncProcesses(MSG_SYNC_COMMANDBAR, Interop.MCR.MAKELPARAM(PARAM_POOLITEMCHANGED, 0), IntPtr.Zero, true);
                }
            }
        }

        /// <summary>
        /// Adds the item to the list and the pool, scrolls it into view, then saves and syncs.
        /// Saving comes before the broadcast so receivers read the new pool.
        /// </summary>
        private void CreateNewPoolCommandItem(CommandButtonInfo cbi) {
            ListViewItem lviNew = CreateCommandListViewItemFromInfo(cbi, lvgPool);
            lvCommands.Items.Add(lviNew);
            lvCommands.EnsureVisible(lvCommands.Items.IndexOf(lviNew));
            CommandButtonManager.PooledItems.Add(cbi);
            CommandButtonManager.Save(CommandBarType.QTButtonBar);
            InstanceManager.SyncProcesses(MSG_SYNC_COMMANDBAR, Interop.MCR.MAKELPARAM(PARAM_POOLITEMCHANGED, 0), IntPtr.Zero, true);
        }

        /// <summary>
        /// Only a single selected pool item can be deleted. The confirmation is skipped when the
        /// user earlier chose the dialog's do-not-ask option.
        /// </summary>
        private void DeleteSelectedCommadItem() {
            if(lvCommands.SelectedItems.Count == 1) {
                ListViewItem lvi = lvCommands.SelectedItems[0];
                if(lvi.Group == lvgPool) {
                    CommandButtonInfo cbi = lvi.Tag as CommandButtonInfo;
                    if(Config.Bool(Scts.NoDialogForCommandButtonDelete) || (DialogResult)6 == MessageForm.Show(
                        Handle,
                        string.Format(StringResources.Dialogs.VersatileBar[0], cbi.DisplayText),
                        StringResources.Dialogs.VersatileBar[1],
                        MessageBoxIcon.Question,
                        -1,
                        checkboxOption: Scts.NoDialogForCommandButtonDelete)
                    ) {
                        // Iterates over a snapshot so entries can be removed from the dictionary
                        // during the loop. Only the first key found for this command is freed.
                        foreach(KeyValuePair<int, KeyboardShortcutItem> kvp in assignedKeyItemsSubset.ToArray()) {
                            if(kvp.Value.CommandButtonInfo.IsIdentical(cbi)) {
                                assignedKeyItemsSubset.Remove(kvp.Key);
                                break;
                            }
                        }
                        // The list item is removed before the pool entry, and the pool is saved
                        // afterwards.
                        lvCommands.RemoveItemAndSelectNext(lvi);
                        CommandButtonManager.PooledItems.Remove(cbi);
                        CommandButtonManager.Save(CommandBarType.QTButtonBar);
                    }
                }
            }
        }

        private void btnCreateCommand_Click(object sender, EventArgs e) {
            CreateNewCommandInPool();
        }

        /// <summary>
        /// Returns the new command, or null if the editor was cancelled. New commands start with
        /// their text label shown.
        /// </summary>
        private CommandButtonInfo CreateNewCommandInPool() {
            CommandButtonInfo cbi = new CommandButtonInfo { TextLabelEnabled = true };
            using(var editor = new CommandEditorForm(cbi, null, true, null, CommandButtonOverwriteKeyHandler, assignedKeyItemsSubset, false)) {
                if(DialogResult.OK == editor.ShowDialog(this)) {
                    if(cbi.KeyChanged) {
                        // On a new command a changed key is registered without the zero check used
                        // when editing.
                        assignedKeyItemsSubset[cbi.TemporaryKeyboardShortcutWithoutFlags] = new KeyboardShortcutItem(cbi.TemporaryKeyboardShortcut, cbi);
                    }
                    CreateNewPoolCommandItem(cbi);

                    return cbi;
                }
            }

            return null;
        }

        private void btnRemoveCommand_Click(object sender, EventArgs e) {
            DeleteSelectedCommadItem();
            btnRemoveCommand.Focus();
        }

        private void btnEditCommand_Click(object sender, EventArgs e) {
            EditPoolCommandItem();
        }

        private void btnBrowseCommandBarImage_Click(object sender, EventArgs e) {
            using(var dlg = new OpenFileDialog()) {
                dlg.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                dlg.FileName = tbCommandBarImage.Text;
                dlg.RestoreDirectory = true;
                dlg.Title = "CommandBar Image";
                if(DialogResult.OK == dlg.ShowDialog()) {
                    tbCommandBarImage.Text = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Remembers the item and point where a possible drag began. MouseUp clears both, so a
        /// later move without a press starts nothing.
        /// </summary>
        private void lvCommands_MouseDown(object sender, MouseEventArgs e) {
            ListViewItem lvi = lvCommands.GetItemAt(e.X, e.Y);
            if(lvi != null) {
                lviCommandDragStart = lvi;
                pntCommandDragStart = e.Location;
            }
            return;
        }

        private void lvCommands_MouseUp(object sender, MouseEventArgs e) {
            lviCommandDragStart = null;
            pntCommandDragStart = Point.Empty;
        }

        /// <summary>
        /// A drag starts only after the pointer leaves the system drag rectangle around the press
        /// point. The command is offered in the custom CommandOptionItemInfo clipboard format as an
        /// HGLOBAL.
        /// </summary>
        private void lvCommands_MouseMove(object sender, MouseEventArgs e) {
            if(lviCommandDragStart != null && Interop.DragDropUtils.OutOfSystemDragSize(pntCommandDragStart, e.Location, Scaling)) {
                if(lviCommandDragStart.Tag is CommandButtonInfo cbi) {
                    using(Interop.QDataObject data = new Interop.QDataObject()) {
                        // Pool items are identified by their own ID. Other items are identified by
                        // command or plugin ID, see AllocateGlobalMemForDragDrop.
                        nint hGlobal = AllocateGlobalMemForDragDrop(cbi, (lviCommandDragStart.Group == lvgPool));

                        if(hGlobal != IntPtr.Zero) {
                            FORMATETC fmt = Interop.ClipboardFormats.CreateDefaultFormat(Interop.ClipboardFormats.CommandOptionItemInfo, TYMED.TYMED_HGLOBAL);
                            STGMEDIUM sm = new() {
                                tymed = TYMED.TYMED_HGLOBAL,
                                unionmember = hGlobal
                            };
                            try {
                                // Passing true for release gives the data object ownership of the
                                // storage medium, as IDataObject.SetData defines.
                                data.SetData(ref fmt, ref sm, true);

                                using(Interop.QDragDropHelper fDragImage = new Interop.QDragDropHelper(CreateCommandItemDragImage(lviCommandDragStart))) {
                                    fDragImage.EnableDescription();
                                    Rectangle bounds = lvCommands.GetItemRect(lvCommands.Items.IndexOf(lviCommandDragStart), ItemBoundsPortion.Entire);
                                    // The offset is the cursor's position inside the item.
                                    // Pressing at (50,40) on an item whose bounds start at (30,20)
                                    // gives an offset of (20,20), so the image stays under the
                                    // cursor where it was grabbed.
                                    fDragImage.InitializeFromBitmap(data, new Point(e.X - bounds.X, e.Y - bounds.Y), ColorTranslator.ToWin32(Color.White), lvCommands.Handle);
                                }
                                // Blocks until the drag ends. Only the Move effect is offered.
                                Interop.PInvoke.SHDoDragDrop(
                                    IntPtr.Zero,
                                    data,
                                    null,
                                    DragDropEffects.Move,
                                    out _
                                );
                                // Drag state is cleared after the drop so the next mouse move does
                                // not start another drag.
                                lviCommandDragStart = null;
                                pntCommandDragStart = Point.Empty;

                                return;
                            } catch(Exception) {
                            }
                        }
                    }
                }
            }
        }

        private void lvCommands_SelectedIndexChanged(object sender, EventArgs e) {
            if(lvCommands.SelectedItems.Count == 1) {
                ListViewItem lvi = lvCommands.SelectedItems[0];
                // Edit and remove apply only to user pool commands, so built-in and plugin items
                // leave both buttons disabled.
                btnEditCommand.Enabled = btnRemoveCommand.Enabled = (lvi.Group == lvgPool);
            } else {
                btnEditCommand.Enabled = btnRemoveCommand.Enabled = false;
            }
        }

        private void lvCommands_ItemActivate(object sender, EventArgs e) {
            EditPoolCommandItem();
        }

        private void lvCommands_KeyPress(object sender, KeyPressEventArgs e) {
            // Marks every typed character as handled, so typing in the list has no effect.
            e.Handled = true;
        }

        private void lvCommands_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyData == Keys.Delete) {
                DeleteSelectedCommadItem();
            }
        }

        /// <summary>
        /// Packs the drag payload into global memory and returns the handle, or zero if allocation
        /// failed. It carries the command type plus exactly one identifier: the pool ID, the
        /// built-in command ID, or the plugin ID. The other fields stay zero.
        /// </summary>
        private static nint AllocateGlobalMemForDragDrop(CommandButtonInfo cbi, bool fFromPool) {
            // Type & Items
            CommandOptionItemInfo coii = new CommandOptionItemInfo { type = (int)cbi.Type };
            if(fFromPool) {
                coii.id = cbi.ID;
            } else if(cbi.Type == CommandType.BuiltIn) {
                coii.commandID = cbi.CommandID;
            } else if(cbi.Type == CommandType.PlugIn) {
                coii.pluginID = cbi.PluginID;
            }
            int cbSize = Marshal.SizeOf(coii);

            // Allocate
            nint hGlobal = Interop.PInvoke.GlobalAlloc(GMEM_MOVEABLE_ZEROINIT, (IntPtr)cbSize);
            if(hGlobal != IntPtr.Zero) {
                nint pGlobal = Interop.PInvoke.GlobalLock(hGlobal);
                // The block is locked only long enough to copy the struct in. After unlocking, the
                // handle stays valid for the data object.
                Marshal.StructureToPtr(coii, pGlobal, false);
                Interop.PInvoke.GlobalUnlock(hGlobal);
            }
            return hGlobal;
        }
    }
}
