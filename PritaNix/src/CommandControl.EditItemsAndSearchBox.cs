/*
 * Editing operations for the command bar's tool strip and the handlers for its search box. Items
 * come in from drag and drop, group or launcher entries, separators, browsed files and the editor
 * dialog, and they are renamed, re-iconed, relabelled or removed through the item commands. Each
 * change is made to both the visible tool strip and CommandButtonItems, either by editing both
 * directly or by rebuilding the list from the strip, and is then written out and broadcast through
 * SaveAndSync. Items whose Fixation is not None are kept ahead of unfixed ones by routing them
 * through InsertBeforeFirstNotFixed. Search-box events feed the text into the view filter and copy
 * it, without raising events, to the other command-bar owners.
 */
using Microsoft.Win32;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed partial class CommandControl : DpiAwareControl {

        /// <summary>
        /// Handles the end of a drag and drop: puts or copies the dragged item onto a target item or onto the command bar.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="finalEffect"></param>
        private void AddDroppedItemsFromID(int id, DragDropEffects finalEffect) {
            // The first lookup passes false and is used only to learn the owning bar type and the
            // source's type, which together decide fUpdateRef below.
            CommandBarType cbt;
            CommandButtonInfo cbiSource = CommandButtonManager.FindByID(id, false, out cbt);
            // True when this control recorded a drag start item, separator or sub item, which
            // means the drag began on this bar.
            bool onTheSameCommandBar =
                (tsiDragStart ?? separatorDragStart ?? tsiDragStartSubitem) != null
                ;
            // True only when the drag began from an item the explorer manager recorded for another
            // command bar or menu, and not from this bar.
            bool onTheSameMenu =
                !onTheSameCommandBar &&
                (explorerManager.CommandBarDragStartItem ?? explorerManager.CommandBarDragStartMenuItem) != null
                ;

            bool onTheSameCommandBarOrMenu = onTheSameCommandBar || onTheSameMenu;

            // The reference is updated only when the owning bar is not frozen and either the drop
            // is a move or the source is a plug-in. A plug-in is therefore treated like a move
            // even when the drop effect is Copy.
            bool fUpdateRef = !CommandButtonManager.IsOwnerFrozen(cbt) && (finalEffect == DragDropEffects.Move || (cbiSource != null && cbiSource.Type == CommandType.PlugIn));
            // The second lookup passes the computed flag, and its result replaces the source found
            // by the first lookup.
            cbiSource = CommandButtonManager.FindByID(id, fUpdateRef);
            if(cbiSource != null) {
                // A drop onto an item that IsDropTarget accepts nests the source inside that item
                // and stops here, so nothing is inserted on the bar itself.
                if(tsiDropTarget != null) {
                    CommandButtonInfo cbiTarget = GetCommandButtonInfoFromItem(tsiDropTarget);
                    if(IsDropTarget(cbiTarget)) {
                        AddDroppedItemIntoTarget(cbiSource, cbiTarget, fUpdateRef);
                        return;
                    }
                }
                // The source item is searched for on every available owner, and the search stops
                // at the first match. If no owner holds it, the drop adds nothing.
                ToolStripItem tsiSource = null;
                    foreach(ICommandControlOwner foiBar in explorerManager.Toolbars.AvailableCommandControlOwners) {
                        if((tsiSource = foiBar.CommandControl.GetItemFromID(id)) != null) {
                            break;
                        }
                    }
                if(tsiSource != null) {
                    CommandButtonInfo cbiDropped = cbiSource.Clone(true, false, false);
                    // Flips the fixation of the copy: None becomes NotFixed, and any other value
                    // becomes None.
                    if(fToggleSourceFixationOnDrop) {
                        cbiDropped.Fixation = (cbiDropped.Fixation == CommandFixation.None) ?
                            CommandFixation.NotFixed : CommandFixation.None;
                    }
                    ToolStripItem tsiDropped = CreateItemFromInfo(cbiDropped);
                    if(tsiDropped != null) {
                        // An InsertionPoint of -1 means append. With 5 items on the strip the
                        // index is 5; with InsertionPoint 2 the copy goes between the second and
                        // third items.
                        int index = ((toolStrip.InsertionPoint == -1) ? toolStrip.Items.Count : toolStrip.InsertionPoint);

                        toolStrip.Items.Insert(index, tsiDropped);
                        // The original item is disposed only when its reference was updated, so a
                        // plain copy leaves it in place.
                        if(fUpdateRef) {
                            tsiSource.Dispose();
                        }
                        // The list is rebuilt from the strip so that its order matches the new
                        // visual order after the insert.
                        RebuildCommandButtonInfosFromToolStrip();
                        // The sync goes to Menu when the drag began from a menu or from outside
                        // any known bar, and to Bar when it began on this bar.
                        SaveAndSync(false, (onTheSameMenu || !onTheSameCommandBarOrMenu) ? CommandBarType.Menu : CommandBarType.Bar);
                    }
                }
            }
        }

        /// <summary>
        /// Nests the source under cbiTarget. A known drag start allows a true move; otherwise the
        /// target gets a clone. Does nothing if tsiDropTarget is null.
        /// </summary>
        private void AddDroppedItemIntoTarget(CommandButtonInfo cbiSource, CommandButtonInfo cbiTarget, bool fMove) {
            if(tsiDropTarget != null) {
                // SubItems is created on first use, so a target that never had children can still
                // accept one.
                if(cbiTarget.SubItems == null) {
                    cbiTarget.SubItems = new List<CommandButtonInfo>();
                }
                // True when no drag start item is recorded here or in the explorer manager,
                // meaning the item came from outside every command bar and menu.
                bool onDifferentCommandBar =
                    (tsiDragStart ?? separatorDragStart ?? tsiDragStartSubitem ?? explorerManager.CommandBarDragStartItem ?? explorerManager.CommandBarDragStartMenuItem) == null
                ;
                if(fMove && !onDifferentCommandBar) {
                    // Remove dragged item from its host 1.menu 2.command bar 3.submenu
                    CommandButtonInfo cbiParent = cbiSource.Parent;
                    // Detaches the source from its current parent's children first, so it is never
                    // listed under two parents.
                    if(cbiParent != null && cbiParent.SubItems != null) {  // 1. menu
                        cbiParent.SubItems.Remove(cbiSource);
                    }
                     // The source object itself is moved under the target and re-parented; no
                     // clone is made on this path.
                     cbiTarget.SubItems.Add(cbiSource);
                    cbiSource.Parent = cbiTarget;
                    // Only a top-level bar item or separator is also removed from
                    // CommandButtonItems, because sub items are not stored in that list.
                    ToolStripItem tsi = tsiDragStart ?? separatorDragStart;
                    if(tsi != null) { // 2. command bar
                        CommandButtonItems.Remove(cbiSource);
                        tsi.Dispose();
                        SaveAndSync(false, CommandBarType.Bar);
                    }
                    // 3.submenu
                    else if (tsiDragStartSubitem != null)
                    {
                        tsiDragStartSubitem.Dispose();
                        SaveAndSync(false, CommandBarType.Bar);
                    }
                    else if (explorerManager.CommandBarDragStartItem != null)
                    {
                        // Clearing the explorer manager's start item after disposing it stops a
                        // later drop from finding a disposed item.
                        explorerManager.CommandBarDragStartItem.Dispose();
                        explorerManager.CommandBarDragStartItem = null;
                        // The sync uses the bar type that the explorer manager recorded for the
                        // drag, rather than this control's own type.
                        SaveAndSync(false, explorerManager.CommandBarDragStartSource);
                    }
                    else if (explorerManager.CommandBarDragStartMenuItem != null)
                    {
                        explorerManager.CommandBarDragStartMenuItem.Dispose();
                        explorerManager.CommandBarDragStartMenuItem = null;
                        SaveAndSync(false, explorerManager.CommandBarDragStartMenuSource);
                    }
                }
                else { // Add item with no removing
                    // The clone is a separate object, so the original stays where it was.
                    cbiSource = cbiSource.Clone(true, false, false);
                    cbiTarget.SubItems.Add(cbiSource);
                    cbiSource.Parent = cbiTarget;
                    SaveAndSync(false, CommandBarType.Bar); // sync command bar
                }
                // The target's current fixation is passed as its state before the edit, so
                // RefreshEditedItem puts the rebuilt target back at its old index.
                RefreshEditedItem(tsiDropTarget, cbiTarget, cbiTarget.Fixation != CommandFixation.None);
            }
        }

        /// <summary>
        /// Adds a group item to the command bar.
        /// </summary>
        /// <param name="groupName"></param>
        public void AddFromGroupItem(string groupName) {
            // The group button is appended at the end of the bar, with its label visibility taken
            // from DefaultLabelVisible.
            CommandButtonInfo cbi = CommandButtonInfo.FromGroupName(groupName);
            cbi.TextLabelEnabled = DefaultLabelVisible;
            CommandButtonItems.Add(cbi);
            toolStrip.Items.Add(CreateGroupButton(cbi));
            SaveAndSync(false, CommandBarType.Bar);
        }

        public void AddFromAppLauncherItem(QMenuItem qmi) {
            // Only launcher entries that point at files are accepted. The owning menu's Name is
            // used as the registry key path for the entry.
            if(qmi != null && qmi.Target == MenuTarget.File) {
                string parentKeyPath = ((DropDownMenuEx)qmi.Owner).Name;
                string itemName = qmi.Name;
                // Keys outside the fixed launcher prefix are ignored, so the lookup stays within
                // that part of the current user's registry.
                if(parentKeyPath.StartsWith(@"Software\Zenrabex\EvbeTec\AppLauncher")) {
                    using(RegistryKey parent = Registry.CurrentUser.OpenSubKey(parentKeyPath)) {
                        if(parent != null) {
                            // The entry is stored as a multi-string value under the item's name. A
                            // missing value, a value of another type or an empty array adds
                            // nothing.
                            string[] raw = parent.GetValue(itemName) as string[];
                            if((raw != null) && (raw.Length > 0)) {
                                CommandButtonInfo cbi = CommandButtonInfo.FromAppLauncherRaw(raw);
                                cbi.TextLabelEnabled = DefaultLabelVisible;
                                CommandButtonItems.Add(cbi);
                                ToolStripItem tsi = CreateItemFromInfo(cbi);
                                if(tsi != null) {
                                    toolStrip.Items.Add(tsi);
                                }
                                SaveAndSync(false, CommandBarType.Bar);
                            }
                        }
                    }
                }
            }
        }

        public void AddSeparator() {
            // A separator is a built-in command, appended at the end of both the list and the
            // strip.
            CommandButtonInfo cbi = CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator);
            CommandButtonItems.Add(cbi);
            toolStrip.Items.Add(CreateBuiltinButton(cbi));
            SaveAndSync(false, CommandBarType.Bar);
        }
        public void AddBrowsedFolderAndFile() {
            // The file dialog runs inside a ModalSetter scope tied to the Explorer window, with
            // that window as its owner.
            using(ModalSetter.Activate(hwndExplorer)) {
                using(var dialog = new FileOpenDialogEx(true)) {
                    if(dialog.ShowDialog(hwndExplorer) == DialogResult.OK) {
                        IShellItemArray isiArray = dialog.ShellItemArray;

                        try {
                            // The selected shell items are turned into PIDLs, and they are passed
                            // on only when at least one was selected.
                            List<IntPtr> lstPidls = isiArray.ExtractToPidl();

                            if(lstPidls.Count > 0) {
                                AddItemsFromPIDLs(lstPidls, false);
                            }
                        }
                        finally {
                            // The shell item array is a COM object, so it is released in the
                            // finally block even if extracting the PIDLs or adding the items
                            // throws.
                            if(isiArray != null) {
                                Marshal.ReleaseComObject(isiArray);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds CommandButtonItems from the items on the tool strip.
        /// </summary>
        /// <param name="fRequireLock"></param>
        private void RebuildCommandButtonInfosFromToolStrip(bool fRequireLock = false) {
            // The write lock is taken only when the caller asks for it, since some callers already
            // hold it or run without it.
            try {
                if(fRequireLock) {
                    CommandButtonManager.EnterWriteLock(BarType);
                }
                CommandButtonItems.Clear();
                foreach(ToolStripItem tsi in toolStrip.Items) {
                    // Strip items that carry no CommandButtonInfo are left out, so the list can be
                    // shorter than the strip.
                    CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                    if(cbi != null) {
                        CommandButtonItems.Add(cbi);
                    }
                }
            }
            finally {
                // The lock is released in finally, so an exception during the rebuild does not
                // leave it held, and it is released only if it was taken.
                if(fRequireLock) {
                    CommandButtonManager.ReleaseWriteLock(BarType);
                }
            }
        }
        /// <summary>
        /// Returns null for an unhandled type or for a refused built-in duplicate. Callers check
        /// for null before inserting.
        /// </summary>
        private ToolStripItem CreateItemFromInfo(CommandButtonInfo cbi, bool fSkipDuplicationCheck = false) {
            ToolStripItem tsi = null;
            switch(cbi.Type) {
                case CommandType.BuiltIn:
                    // A built-in command whose nonzero ID is already in CommandButtonItems is
                    // refused. If the list holds built-in ID 7, a second ID 7 returns null, while
                    // ID 0 is always allowed. RefreshEditedItem skips this check because the
                    // edited item is already in the list.
                    if(fSkipDuplicationCheck || (cbi.CommandID == 0) || !CommandButtonItems.Any(c =>
 (c.Type == CommandType.BuiltIn) && (c.CommandID == cbi.CommandID))) {
                        tsi = CreateBuiltinButton(cbi);
                    }
                    break;
                case CommandType.PlugIn:
                    tsi = CreatePluginItem(cbi);
                    // A plug-in item keeps the text its plug-in gave it unless the info carries
                    // its own display text.
                    if((tsi != null) && !string.IsNullOrEmpty(cbi.DisplayText)) {
                        tsi.Text = cbi.DisplayText;
                    }
                    break;
                case CommandType.ScriptingCommand:
                    tsi = CreateScriptingCommandButton(cbi);
                    break;
                case CommandType.File:
                    tsi = CreateFileButton(cbi);
                    break;
                case CommandType.Group:
                    tsi = CreateGroupButton(cbi);
                    break;
            }
            if(tsi != null) {
                // Every created item uses the control's current text and image layout.
                tsi.TextImageRelation = TextImageRelation;
            }
            return tsi;
        }
        /// <summary>
        /// Only a scripting command that is a NoOp, or that has a non-default subtype, can hold
        /// dropped sub items.
        /// </summary>
        private static bool IsDropTarget(CommandButtonInfo cbiTarget) {
            return
                (cbiTarget != null)
                &&
                (cbiTarget.Type == CommandType.ScriptingCommand)
                &&
                ((cbiTarget.ScriptingCommand == ScriptingCommand.NoOp) || (cbiTarget.SubType != default(CommandSubType)));
        }

        /// <summary>
        /// Keeps the toolbars from shrinking while the search box has focus.
        /// </summary>
        private void searchBox_GotFocus(object sender, EventArgs e)
        {
            explorerManager.StopShrinkToolbars = true;
        }

        /// <summary>
        /// Lets the toolbars shrink again when the search box loses focus.
        /// </summary>
        private void searchBox_LostFocus(object sender, EventArgs e)
        {
            explorerManager.StopShrinkToolbars = false;
        }

        /// <summary>
        /// When Esc is pressed, move focus to Explorer's list view.
        /// </summary>
        private void searchBox_Escaped(object sender, EventArgs e)
        {
            explorerManager.FocusListView(TargetView.Default);
        }

        /// <summary>
        /// Handle with resizing
        /// </summary>
        private void searchBox_ResizeComplete(object sender, EventArgs e)
        {
            // The width is stored only for horizontal bars.
            if (!IsVertical)
            {
                // If it is not a vertical toolbar we need to update width
                Config.SearchBoxWidth = ((ToolStripSearchBox)sender).Width;
                // The width is written to the user's registry root, so it persists beyond this
                // session.
                using (RegistryKey key = RegistryUtil.OpenUserRoot(true))
                {
                    key.SetValue("SearchBoxWidth", Config.SearchBoxWidth);
                }

                // Then sync with CommandControlThreads
                InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxWidthChanged, Handle, Config.SearchBoxWidth);
                // Other processes are told of the new width as well as other threads, passing the
                // width as the last value.
                InstanceManager.SyncProcesses(0x8002, (IntPtr)5, (IntPtr)Config.SearchBoxWidth, true);

                // Let it recalculate size
                toolStrip.RaiseOnResize();
            }
        }

        /// <summary>
        /// Handle with when Search starts
        /// </summary>
        private void searchBox_SearchStart(object sender, CancelEventArgs e)
        {
            // The filter is applied on every search start. Empty text also refreshes Explorer,
            // which is how clearing the box restores the full view.
            ToolStripSearchBox searchBox = (ToolStripSearchBox)sender;
            viewFilter.Filter(searchBox.Text, TargetView.Default);
            if (searchBox.Text.Length == 0)
            {
                explorerManager.Explorer.Refresh();
            }
        }

        /// <summary>
        /// Handle with when Search stops
        /// </summary>
        private void searchBox_SearchComplete(object sender, EventArgs e)
        {
            // The text is copied to the other owners with events suppressed, so they do not start
            // their own searches and send the text back here.
            bool searchBoxIsEmpty = (filterBox.Text.Length == 0);
            foreach (ICommandControlOwner ccOwner in explorerManager.Toolbars.CommandControlOwners)
            {
                if (ccOwner == null) continue;
                // This control's own owner is skipped because it already holds the text.
                if (ccOwner != Proxy.CommandControlOwner)
                {
                    if (searchBoxIsEmpty)
                    {
                        ccOwner.ClearFilterBox(false);
                    }
                    else
                    {
                        ccOwner.TrySetFilterBoxText(filterBox.Text, false);
                    }
                }
            }
        }

        private void searchBox_AutoCompleteSourceUpdated(object sender, EventArgs e)
        {
            // Both the other command-bar threads and the other processes are told that the
            // autocomplete source changed.
            InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxACUpdated, Handle, 0);
            InstanceManager.SyncProcesses(0x8002, (IntPtr)6, IntPtr.Zero, true);
        }


        /// <summary>
        /// The view filter is cleared even when there is no filter box, but the result reports true
        /// only if a box existed. Focus moves to the list view only when asked and only if the box
        /// had focus.
        /// </summary>
        public bool ClearFilterBox(bool fFocusListView) {
            bool success = false;
            if(filterBox != null) {
                filterBox.RefreshText();
                if(fFocusListView && filterBox.Focused) {
                    explorerManager.FocusListView(TargetView.Default);
                }
                success = true;
            }
            viewFilter.Clear(true);
            return success;
        }
        public bool FocusFilterBox() {
            // A disposed box is treated like a missing one and reports false.
            if((filterBox != null) && !filterBox.IsDisposed) {
                filterBox.Focus();
                return true;
            }
            return false;
        }
        public bool TrySetFilterBoxText(string str, bool fFiringEvent = true) {
            // A disabled box refuses the text, for example after NavigateComplete disables it
            // under a library.
            if((filterBox != null) && filterBox.Enabled) {
                // With events, the box is focused and given the text, with null turned into an
                // empty string. Without events, SetTextWithoutEvent is used, which is what
                // SearchComplete relies on to avoid an echo.
                if(fFiringEvent) {
                    filterBox.Focus();
                    filterBox.Text = str ?? string.Empty;
                }
                else {
                    filterBox.SetTextWithoutEvent(str);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false, and does nothing, while no search box has been added to the strip.
        /// </summary>
        public bool ClearFilterBoxAutoCompleteSource() {
            if(filterBox != null) {
                filterBox.ClearAutoCompleteSource();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Searches only the top-level items and acts on the first built-in match. A drop-down item
        /// toggles its menu instead of being clicked.
        /// </summary>
        public bool PerformClickBuiltInItem(BuiltinCommandID builInCommandID) {
            foreach(ToolStripItem tsi in toolStrip.Items) {
                ICommandButton ccb = tsi as ICommandButton;
                if((ccb != null) && (ccb.ButtonInfo != null) && (ccb.ButtonInfo.Type == CommandType.BuiltIn) && (ccb.ButtonInfo.CommandID == (int)builInCommandID)) {
                    ToolStripDropDownItem tsiDropDown = tsi as ToolStripDropDownItem;
                    if(tsiDropDown != null) {
                        if(tsiDropDown.DropDown.Visible) {
                            tsiDropDown.HideDropDown();
                        }
                        else {
                            tsiDropDown.ShowDropDown();
                        }
                    }
                    else {
                        tsi.PerformClick();
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches by info ID among the top-level items only. A split button clicks its button
        /// part, a plain drop-down toggles its menu, and any other item is clicked.
        /// </summary>
        public bool PerformClickFromID(int id) {
            foreach(ToolStripItem tsi in toolStrip.Items) {
                CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                if((cbi != null) && cbi.ID == id) {
                    ToolStripSplitDropDownButtonSB tsiSplitDDButton = tsi as ToolStripSplitDropDownButtonSB;
                    if(tsiSplitDDButton != null) {
                        tsiSplitDDButton.PerformButtonClick();
                    }
                    else {
                        ToolStripDropDownButtonSB tsiDDButton = tsi as ToolStripDropDownButtonSB;
                        if(tsiDDButton != null) {
                            if(tsiDDButton.DropDown.Visible) {
                                tsiDDButton.HideDropDown();
                            }
                            else {
                                tsiDDButton.ShowDropDown();
                            }
                        }
                        else {
                            tsi.PerformClick();
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates only the first matching built-in item, and passes fEnable for both flags of
        /// UpdateItem.
        /// </summary>
        private void EnableBuilInItemByID(BuiltinCommandID id, bool fEnable) {
            foreach(ToolStripItem tsi in toolStrip.Items) {
                ICommandButton ccb = tsi as ICommandButton;
                if((ccb != null) && (ccb.ButtonInfo != null) && (ccb.ButtonInfo.Type == CommandType.BuiltIn) && (ccb.ButtonInfo.BuiltinCommand == id)) {
                    UpdateItem(tsi, fEnable, fEnable);
                    return;
                }
            }
        }
        private void StartEditItem(CommandButtonInfo cbi, ToolStripItem tsiTarget = null) {
            // Captured before the dialog because the same cbi is handed to the editor and may come
            // back with a different fixation.
            bool wasFixedBeforeEdit = (cbi.Fixation != CommandFixation.None);
            using(CommandEditorForm editor = new CommandEditorForm(cbi, null, false, IsForbiddenBuiltinDuplication, null, null, true)) {
                if((cbi.Type == CommandType.PlugIn) && (tsiTarget != null)) {
                    // A plug-in's current text is shown in the editor, since it may come from the
                    // plug-in rather than from cbi.
                    editor.InitialDisplayText = tsiTarget.Text;
                }
                if(DialogResult.OK == editor.ShowDialog(new Win32Window(this.hwndExplorer))) {
                    // The cached image is refreshed before the item is rebuilt, so the new item
                    // gets the edited icon.
                    commandBarImageCache.Refresh(cbi);
                    if(tsiTarget != null) {
                        RefreshEditedItem(tsiTarget, cbi, wasFixedBeforeEdit);
                    }
                    SaveAndSync(false, CommandBarType.Bar);
                }
            }
        }

        /// <summary>
        /// NOTE: it doesn't add menu item to menu, but a new CommandBar item.
        /// </summary>
        public void CreateNewItem() {
            // A new item starts with its text label on. Nothing is added if the dialog is
            // cancelled or no item can be built from the result.
            CommandButtonInfo cbi = new CommandButtonInfo {
                TextLabelEnabled = true,
            };
            using (CommandEditorForm editor = new CommandEditorForm(cbi, null, true, IsForbiddenBuiltinDuplication, null, null, true)) {
                if (DialogResult.OK == editor.ShowDialog(new Win32Window(this.hwndExplorer)))
                {
                    ToolStripItem tsi = CreateItemFromInfo(cbi);
                    if (tsi != null)
                    {
                        if (cbi.Fixation != CommandFixation.None)
                        {
                            // A fixed item goes in front of the first unfixed one, and the list is
                            // rebuilt from the strip, even when every item is already fixed.
                            InsertBeforeFirstNotFixed(tsi, true, false, true);
                        }
                        else
                        {
                            // An unfixed item is appended to both the strip and the list, which
                            // keeps their orders in step.
                            toolStrip.Items.Add(tsi);
                            CommandButtonItems.Add(cbi);
                        }
                        SaveAndSync(false, CommandBarType.Bar);
                    }
                }
            }
        }
        public void CreateVirtaulFolder()
        {
            // Builds a fixed scripting drop-down with a system icon and no editor dialog. It is
            // appended at the end whatever its fixation.
            CommandButtonInfo cbi = new CommandButtonInfo
            {
                Type = CommandType.ScriptingCommand,
                SubType = CommandSubType.DropDown,
                TextLabelEnabled = true,
                CommandID = 104,
                DisplayText = "Virtual folder",
                TooltipText = StringResources.ButtonBar.Tooltip[35],
                IconResource = @"""%SystemRoot%\system32\SHELL32.dll"", 3"
            };
            ToolStripItem tsi = CreateItemFromInfo(cbi);
            // Add it to the end.
            toolStrip.Items.Add(tsi);
            CommandButtonItems.Add(cbi);
            SaveAndSync(false, CommandBarType.Bar);
        }

        /// <summary>
        /// Replaces tsiOld with a freshly built item for cbi. A menu item is rebuilt as a sub item
        /// at the same index; a bar item's place depends on its fixation before and after the edit.
        /// </summary>
        private void RefreshEditedItem(ToolStripItem tsiOld, CommandButtonInfo cbi, bool fFixedBeforeEdit) {
            ToolStrip parent = tsiOld.Owner;
            if(parent != null) {
                // Is it on the menu or on the commandbar?
                bool fOnMenu = (parent is ToolStripDropDown);
                // Nothing happens if the old item is no longer in its owner's collection.
                int index = parent.Items.IndexOf(tsiOld);
                if(index != -1) {
                    ToolStripItem tsiNew = (fOnMenu ?
                        CreateSubItem(cbi, (DropDownMenuEx)parent) : CreateItemFromInfo(cbi, true));
                    if(tsiNew != null) {
                        parent.SuspendLayout();
                        QMenuItem qmi = tsiOld as QMenuItem;
                        // The old menu item's DropDown is detached before the item is disposed.
                        if (qmi != null) qmi.DropDown = null;
                        tsiOld.Dispose();
                        if(fOnMenu) {
                            parent.Items.Insert(index, tsiNew);
                        }       // Commandbar
                        else if(fFixedBeforeEdit) {
                            if(cbi.Fixation == CommandFixation.None) {
                                InsertBeforeFirstNotFixed(tsiNew, true);
                            }
                            else {
                                toolStrip.Items.Insert(index, tsiNew);
                            }
                        }
                        else if(cbi.Fixation != CommandFixation.None) {
                            InsertBeforeFirstNotFixed(tsiNew, true);
                        }
                        else {
                            toolStrip.Items.Insert(index, tsiNew);
                        }
                        parent.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Remove Bar Item
        /// </summary>
        /// <param name="tsi"></param>
        /// <param name="fByKey"></param>
        private void RemoveItem(ToolStripItem tsi, bool fByKey)
        {
            // Stays -1 for sub items, so keyboard selection afterwards falls back to the last
            // selectable item.
            int idx = -1;
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            // The confirmation dialog is skipped when the matching config setting is on. Items
            // without info are never removed.
            if (cbi != null && (Config.Bool(Scts.NoDialogForRemoveItemFromVBar) ||
                (int)DialogResult.Yes == (int)MessageForm.Show(hwndExplorer, string.Format(StringResources.Dialogs.VersatileBar[0], cbi.DisplayText),
                    StringResources.Dialogs.VersatileBar[1], MessageBoxIcon.Question, -1, Scts.NoDialogForRemoveItemFromVBar)))
            {
                NotifyToOptionWindow(0x8001, cbi);
                if (cbi.Parent != null)
                { // it's a sub item
                    // A sub item is taken only from its parent's children, since
                    // CommandButtonItems holds top-level items alone.
                    cbi.Parent.SubItems.Remove(cbi);
                }
                else
                {
                    // The index is read before Dispose removes the item, so the next item slides
                    // into that index and is selected by SelectNextItemOnChange.
                    idx = toolStrip.Items.IndexOf(tsi);
                    CommandButtonItems.Remove(cbi);
                }
                tsi.Dispose();
                // The first flag of SaveAndSync is true only when a plug-in item is removed.
                SaveAndSync(cbi.Type == CommandType.PlugIn, CommandBarType.Bar);

                if (fByKey)
                {
                    SelectNextItemOnChange(idx);
                }
            }
        }

        private void RenameItem(ToolStripItem tsi, bool fByKey) {
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            if(cbi != null) {
                // Empty names are allowed, and RenameItemCore turns an empty name into the item's
                // default text.
                using(var dlg = new RenameDialog { AllowEmpty = true }) {
                    if (explorerManager.IsTopMost)
                    {
                        dlg.TopMost = true;
                    }
                    if(dlg.ShowDialog(hwndExplorer, tsi.Text, StringResources.Dialogs.VersatileBar[2]) == DialogResult.OK) {
                        RenameItemCore(cbi, dlg.NewName);
                        SaveAndSync(true, CommandBarType.Bar);
                    }
                    // A keyboard-driven rename reselects the item whether the dialog was confirmed
                    // or cancelled.
                    if(fByKey) {
                        tsi.Select();
                    }
                }
            }
        }

        /// <summary>
        /// Sets cbi.DisplayText from strNewName, or from a default when the name is empty. A
        /// removable drive whose volume serial can be read instead stores the name against that
        /// serial.
        /// </summary>
        private void RenameItemCore(CommandButtonInfo cbi, string strNewName) {
            if(cbi.Type == CommandType.File) {
                using(ShellItem si = cbi.CreateShellItem(hwndExplorer, ResolveOption.ModalUI, cbi.ResolutionTimeout, true, false)) {
                    // This branch applies only to a file item whose path is the root of a
                    // removable drive.
                    if(si.HasPath && PathString.IsDrive(si.Path) && si.IsRemovable) {
                        if(DriveMonitor.IsReady(si.Path) && si.Validate()) {
                            int serialNo = PathString.GetVolumeSerialNumber(si.Path);
                            // A serial number of -1 counts as failure and falls through to setting
                            // DisplayText directly.
                            if(serialNo != -1) {
                                CommandButtonManager.UpdateVolumeSerialNumber(serialNo, strNewName);
                                // With a serial, DisplayText is changed only when the name is
                                // cleared, and then it becomes the drive's shell display name.
                                if(string.IsNullOrEmpty(strNewName)) {
                                    cbi.DisplayText = si.DisplayName;
                                }
                                return;
                            }
                        }
                        if(!string.IsNullOrEmpty(strNewName)) {
                            cbi.DisplayText = strNewName;
                        }
                        else {
                            cbi.DisplayText = si.DisplayName;
                        }
                        return;
                    }
                }
                if(!string.IsNullOrEmpty(strNewName)) {
                    cbi.DisplayText = strNewName;
                }
                else {
                    // An emptied name on any other file item falls back to the file-name part of
                    // its path.
                    cbi.DisplayText = PathString.GetFileName(cbi.Path);
                }
                return;
            }
            if(!string.IsNullOrEmpty(strNewName)) {
                cbi.DisplayText = strNewName;
            }
            else {
                // Non-file items fall back to the default text built by CommandBarImageHelper.
                cbi.DisplayText = CommandBarImageHelper.MakeItemDefaultDisplayText(cbi);
            }
        }

        private void ToggleItemText(ToolStripItem tsi, bool fByKey) {
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            if(cbi != null) {
                cbi.TextLabelEnabled = !cbi.TextLabelEnabled;
                // A menu item changes only the flag. A bar item also changes its display style,
                // and the bar's size limits and rebar are recomputed because its width changes.
                if(!(tsi is ToolStripMenuItem)) {
                    tsi.DisplayStyle = MakeItemDisplayStyle(cbi);
                    ResetMinSize();
                    ResetMaxSize();
                    Proxy.RefreshRebar();
                }
                SaveAndSync(false, CommandBarType.Bar);
                // The item is reselected only if it is visible, since Select has no useful effect
                // on a hidden item.
                if(fByKey && tsi.Visible) {
                    tsi.Select();
                }
            }
        }

        public void ToggleAllTextLabels() {
            // If any item has its label on, all labels are turned off; only when none are on are
            // all turned on. With three items and one label showing, the result is three items
            // without labels.
            bool flag = false;
            foreach(CommandButtonInfo cbi in CommandButtonItems) {
                if(cbi.TextLabelEnabled) {
                    flag = true;
                    break;
                }
            }
            foreach(CommandButtonInfo cbi in CommandButtonItems) {
                cbi.TextLabelEnabled = !flag;
            }
            toolStrip.SuspendLayout();
            // The style is set on every strip item, including any item that has no
            // CommandButtonInfo.
            foreach(ToolStripItem tsi in toolStrip.Items) {
                tsi.DisplayStyle = (flag ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText);
            }
            toolStrip.ResumeLayout();
            RefreshCommandBar();
            SaveAndSync(false, CommandBarType.Bar);
        }
        private void SetIcon(ToolStripItem tsi) {
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            if(cbi != null) {
                // The picker starts at the current icon resource. Menu items reload their image
                // through the menu path, while bar items get a new image at the bar's IconSize.
                IconPickDialog chooser = new IconPickDialog();
                chooser.IconResource = cbi.IconResource;
                if(DialogResult.OK == chooser.ShowDialog(this)) {
                    cbi.IconResource = chooser.IconResource;
                    if(tsi is QMenuItem) {
                        LoadImageForMenuItem((QMenuItem)tsi);
                    }
                    else {
                        tsi.Image = commandBarImageCache.CreateImageForInfo(cbi, this.IconSize, ImageTrash, true);
                    }
                    SaveAndSync(false, CommandBarType.Bar);
                }
            }
        }
        private void ResetIcon(ToolStripItem tsi) {
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            if(cbi != null) {
                // A null resource means the default icon. A plug-in asks its own item for its
                // default image, and other types rebuild the image from the cache.
                cbi.IconResource = null;
                if(cbi.Type == CommandType.PlugIn) {
                    LoadPluginDefaultImageFromItem(tsi);
                }
                else {
                    tsi.Image = commandBarImageCache.CreateImageForInfo(cbi, IconSize, ImageTrash, true);
                }
                SaveAndSync(false, CommandBarType.Bar);
            }
        }

        /// <summary>
        /// Selects the first non-separator at or after index. If there is none, or index is -1, it
        /// selects the last non-separator. With [Sep, B] and index 0, B is selected; with only
        /// separators left, nothing is selected.
        /// </summary>
        private void SelectNextItemOnChange(int index) {
            if((index > -1) && (toolStrip.Items.Count > index)) {
                while((toolStrip.Items.Count > index) && (toolStrip.Items[index] is ToolStripSeparator)) {
                    index++;
                }
                if(toolStrip.Items.Count > index) {
                    toolStrip.Items[index].Select();
                    return;
                }
            }
            if(toolStrip.Items.Count > 0) {
                index = toolStrip.Items.Count - 1;
                while(((index > -1) && (toolStrip.Items[index] is ToolStripSeparator))) {
                    index--;
                }
                if(index > -1) {
                    toolStrip.Items[index].Select();
                }
            }
        }

        /// <summary>
        /// Inserts the item before the first item that is not fixed.
        /// </summary>
        /// <param name="tsi"></param>
        /// <param name="fRefreshInfoList"></param>
        /// <param name="fRequireLock"></param>
        /// <param name="fRefreshInfoListIfAllFixed"></param>
        private void InsertBeforeFirstNotFixed(ToolStripItem tsi, bool fRefreshInfoList = false,
                bool fRequireLock = false, bool fRefreshInfoListIfAllFixed = false) {
            // Items without info count as not fixed, so a new item goes before them as well. With
            // [F1, F2, U1], the item is inserted at index 2.
            for(int i = 0; i < toolStrip.Items.Count; i++) {
                CommandButtonInfo cbi = GetCommandButtonInfoFromItem(toolStrip.Items[i]);
                if((cbi == null) || (cbi.Fixation == CommandFixation.None)) {
                    toolStrip.Items.Insert(i, tsi);
                    if(fRefreshInfoList) {
                        RebuildCommandButtonInfosFromToolStrip(fRequireLock);
                    }
                    return;
                }
            }
            // When every item is fixed the item is appended, and the list is rebuilt only if
            // fRefreshInfoListIfAllFixed is set, whatever fRefreshInfoList says.
            toolStrip.Items.Add(tsi);
            if(fRefreshInfoListIfAllFixed) {
                RebuildCommandButtonInfosFromToolStrip(fRequireLock);
            }
        }

        private Tuple<ToolStripItem, CommandButtonInfo> FirstNotFixedOrDefault() {
            // Unlike InsertBeforeFirstNotFixed, this loop skips items without info. It returns
            // null when the strip has no unfixed command item.
            for(int i = 0; i < toolStrip.Items.Count; i++) {
                ToolStripItem tsi = toolStrip.Items[i];
                CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                if((cbi != null) && (cbi.Fixation == CommandFixation.None)) {
                    return Tuple.Create(tsi, cbi);
                }
            }
            return null;
        }
        private static CommandButtonInfo GetCommandButtonInfoFromItem(ToolStripItem tsi) {
            if(tsi != null) {
                // An ICommandButton always answers with its ButtonInfo, even when that is null,
                // and the Tag is checked only for other items.
                ICommandButton cb = tsi as ICommandButton;
                if(cb != null) {
                    return cb.ButtonInfo;
                }
                CommandButtonInfo cbi = tsi.Tag as CommandButtonInfo;
                if(cbi != null) {
                    return cbi;
                }
            }
            return null;
        }

        public ToolStripItem GetItemFromID(int id) {
            // Searches each top-level item depth-first through its drop-down items and returns the
            // first item whose info ID matches.
            foreach(ToolStripItem tsi in toolStrip.Items) {
                // The delegate is declared as null first so that the lambda can call itself
                // through search.
                Func<ToolStripItem, ToolStripItem> search = null;
                search = (_tsi) => {
                    CommandButtonInfo cbi = GetCommandButtonInfoFromItem(_tsi);
                    // Only items that carry info are matched or searched below, so a drop-down
                    // without info hides its children.
                    if(cbi != null) {
                        if(cbi.ID == id) {
                            return _tsi;
                        }
                        ToolStripDropDownItem tsiDropDown = _tsi as ToolStripDropDownItem;
                        if((tsiDropDown != null) && tsiDropDown.HasDropDownItems) {
                            foreach(ToolStripItem tsiSub in tsiDropDown.DropDownItems) {
                                ToolStripItem tsiRet = search(tsiSub);
                                if(tsiRet != null) {
                                    return tsiRet;
                                }
                            }
                        }
                    }
                    return null;
                };
                ToolStripItem tsi2 = search(tsi);
                if(tsi2 != null) {
                    return tsi2;
                }
            }
            return null;
        }

        private void explorerManager_NavigateComplete(object sender, ExplorerManagerEventArgs e) {
            if(filterBox != null) {
                // The filter box is disabled while the view is inside a library.
                filterBox.Enabled = !ShellItem.IsUnderLibrary(e.IDL);
            }
        }

        private void explorerManager_SubFolderMenuEvents(object sender, ExplorerManagerEventArgs e) {
            // Only tip events raised for this control's own tip are handled.
            if(e.Source == TipSource) {
                switch(e.SubFolderTipEventKind) {
                    case SubFolderTipEventKind.MouseLeaving: {
                            // Leaving the tip hides it unless the cursor is now over this tool
                            // strip, so the tip stays up when the mouse moves from the tip back
                            // onto the bar.
                            if(toolStrip.IsHandleCreated && (toolStrip.Handle != PInvoke.WindowFromPoint(Control.MousePosition))) {
                                HideSubDirTip();
                            }
                            break;
                        }
                    case SubFolderTipEventKind.MouseWheelEx: {
                            HideSubDirTip();
                            this.HandleMouseWheel(e.MouseEventArgs);
                            break;
                        }
                }
            }
        }

        private void explorerManager_KeyUp(object sender, KeyHookEventArgs e) {
            // Releasing Ctrl ends the icon-size display, and the refresh repaints the strip
            // without the overlay drawn in toolStrip_AfterPaint.
            if(e.KeyCode == Keys.ControlKey) {
                fIconSizeUpdating = false;
                toolStrip.Refresh();
            }
        }

        private void toolStrip_GotFocus(object sender, EventArgs e) {
            Proxy.OnGotFocus();
        }

        private void toolStrip_MouseDoubleClick(object sender, MouseEventArgs e) {
            ToolStripItem tsi = toolStrip.GetItemAt(e.Location);
            // A double-click on empty space or on the spacer item is passed on only from
            // non-vertical bars while the top tab bar is visible.
            if((tsi == null) || (tsi.GetType().Name == "ToolStripSpacerItem")) {
                if((explorerManager != null) && (BarType != CommandBarType.Vertical) && explorerManager.Toolbars.IsTopTabBarVisible) {
                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.NotifyDoubleClick));
                }
            }
        }

        private void toolStrip_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            switch(e.KeyCode) {
                case Keys.Tab:
                case Keys.Left:
                case Keys.Right:
                // These keys are taken as input keys and leave menu mode, so they reach the
                // strip's own key handling.
                case Keys.F6: {
                        e.IsInputKey = true;
                        MenuUtility.ExitMenuMode();
                        break;
                    }
            }
        }

        private void toolStrip_MouseLeave(object sender, EventArgs e) {
            // The tip stays open while the mouse has moved onto the tip itself.
            if(!MouseIsOnSubDirTip()) {
                HideSubDirTip();
            }
        }
        private void toolStrip_MouseWheel(object sender, MouseEventArgs e) {
            this.HandleMouseWheel(e);
        }
        private void toolStrip_AfterPaint(object sender, PaintEventArgs e) {
            // While the icon size is being changed, the current size is drawn in a 64-pixel-wide
            // box along the bottom edge, at the right of a horizontal bar or the left of a
            // vertical one. Any exception from drawing is ignored.
            if(fIconSizeUpdating) {
                try {
                    using(Font font = Graphic.CreateDefaultFont(15F, FontStyle.Regular)) {
                        Graphic.DrawDriveLetter(e.Graphics, IconSize.ToString(), font, IsVertical ?
                             new Rectangle(0, toolStrip.Height - IconSizeSmall32, 64, IconSizeSmall32) :
                             new Rectangle(toolStrip.Width - 64, toolStrip.Height - IconSizeSmall32, 64, IconSizeSmall32),
                             true, IsVertical ? TextFormatFlags.Bottom : (TextFormatFlags.Right | TextFormatFlags.Bottom));
                    }
                }
                catch {
                }
            }
        }

        private void toolStrip_ItemAdding(object sender, ToolStripItemEventArgs e) {
            // Every item added gets the margin for the bar's orientation.
            e.Item.Margin = IsVertical ? CommandBarConstants.ItemMarginV : CommandBarConstants.ItemMargin;
        }
        private void toolStrip_ControlHostAdded(object sender, ToolStripItemEventArgs e) {
            // The filter methods in this file work only after a search box has been hosted on the
            // strip, because filterBox is set here.
            ToolStripSearchBox box = e.Item as ToolStripSearchBox;
            if(box != null) {
                filterBox = box;
            }
        }
    }
}
