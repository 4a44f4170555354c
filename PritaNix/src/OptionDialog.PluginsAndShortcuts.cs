/*
 * Runs the plugin and keyboard-shortcut pages of the options dialog. Plugin assemblies are listed
 * in a plugin view, added by browsing or dropping DLLs, removed with their shortcut groups, and
 * written to the per-user registry by SavePlugins. Built-in shortcuts are read from
 * Config.ShortcutKeys into ListViewItemEx rows, while plugin shortcuts use plain ListViewItem rows
 * keyed by plugin ID. While the page is edited, each row's Tag holds the key combination and its
 * Checked state holds the enabled flag. SaveShortcuts and SavePluginShortcuts fold the two back
 * together into stored values. The command bar drop target handles buttons dragged off the bar,
 * returning plugin and pool items to the command list.
 */
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using QTPlugin;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// Builds the drag feedback image for a command list item: the item's full bounds sized
        /// bitmap, with the icon at the top and the label drawn over a highlight fill. Returns null
        /// when the image list has no image under the key of lviCommandDragStart, which is read
        /// instead of lvi's own key. The caller owns the returned bitmap.
        /// </summary>
        private Bitmap CreateCommandItemDragImage(ListViewItem lvi) {
            if(imageListCommand.Images.ContainsKey(lviCommandDragStart.ImageKey)) {
                int index = lvCommands.Items.IndexOf(lvi);
                // The Entire rectangle sets the bitmap size; the icon and label rectangles are
                // later converted into this bitmap's coordinates.
                Rectangle iconBounds = lvCommands.GetItemRect(index, ItemBoundsPortion.Entire);
                Bitmap bmpDrag = new Bitmap(iconBounds.Width, iconBounds.Height);
                using(Graphics g = Graphics.FromImage(bmpDrag)) {
                    if(imageListCommand.Images[lviCommandDragStart.ImageKey] is Bitmap bmpIcon) {
                        Rectangle rcOrgIcon = lvCommands.GetItemRect(index, ItemBoundsPortion.Icon);
                        // Centres a 32-pixel-wide icon in the icon column, e.g. an icon rectangle
                        // 48 pixels wide gives an x of (48 - 32) / 2 = 8.
                        g.DrawImage(bmpIcon, new Point((rcOrgIcon.Width - 32) / 2, 0));
                    }
                    Rectangle rcLabel = lvCommands.GetItemRect(index, ItemBoundsPortion.Label);
                    // The label rectangle comes in list view coordinates, so subtracting the item
                    // origin moves it into the bitmap, whose origin is the item's top-left corner.
                    rcLabel.X -= iconBounds.X;
                    rcLabel.Y -= iconBounds.Y;
                    g.FillRectangle(SystemBrushes.Highlight, rcLabel);
                    TextRenderer.DrawText(g, lvi.Text, lvCommands.Font, rcLabel, SystemColors.HighlightText, SystemColors.Highlight,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                }
                return bmpDrag;
            }
            return null;
        }

        /// <summary>
        /// Accepts a drag over the command bar drop target only when the data offers a command
        /// button or a command option item format, and shows a Move effect. Any other data gets
        /// None, so Drop is not raised for it.
        /// </summary>
        private void dropTargetCommandBar_DragEnter(object sender, QDragEventArgs e) {
            if(e.Data.QueryDataFormats(new[] { ClipboardFormats.CommandButtonInfo, ClipboardFormats.CommandOptionItemInfo }, out ushort fmt)) {
                e.Effect = DragDropEffects.Move;
            }
            else {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handles a command button being dropped onto this target, which removes it from the
        /// command bar. Plugin buttons go through OnPluginButtonRemovedFromCommandBar. Other
        /// buttons cause the bar settings to be saved and synced first, and then the command list
        /// is rebuilt.
        /// </summary>
        private void dropTargetCommandBar_Drop(object sender, QDragEventArgs e) {
            // An ID of -1 means no button ID could be read from the dropped data, so nothing
            // happens.
            int id = CommandButtonInfo.ExtractIDFromDataObject(e.Data);
            if(id != -1) {
                CommandButtonInfo cbi = CommandButtonManager.FindByID(id, true);
                if(cbi != null) {
                    if(cbi.Type == CommandType.PlugIn) {
                        OnPluginButtonRemovedFromCommandBar(cbi, /*fRefresCommandBar*/ true);
                    }
                    else {
                        // Saving and syncing happen before the list is rebuilt, so
                        // InitializeCommandListViewItems sees the bar without the dropped button.
                        QCommandBar.SaveSettings(CommandBarSyncGenres.Items, CommandBarType.All);
                        QCommandBar.Sync(CommandBarSyncGenres.Items, CommandBarType.All, IntPtr.Zero);
                        if(cbi.Type != CommandType.PlugIn) {
                            // Only file, group and scripting command buttons get a new pool item
                            // before the list is rebuilt.
                            if(cbi.Type == CommandType.File || cbi.Type == CommandType.Group || cbi.Type == CommandType.ScriptingCommand) {
                                CreateNewPoolCommandItem(cbi);
                            }
                        }
                        InitializeCommandListViewItems();
                    }
                }
            }
        }

        /// <summary>
        /// Updates plugin bookkeeping after a plugin button leaves the command bar. It decides
        /// whether the plugin should reappear in the command list and whether its instance should
        /// be unloaded. When fRefresCommandBar is set, the bar settings are saved and synced even
        /// if no plugin information is found for the button's ID.
        /// </summary>
        private void OnPluginButtonRemovedFromCommandBar(CommandButtonInfo cbi, bool fRefresCommandBar) {
            if(PluginManager.TryGetPluginInformation(cbi.PluginID, out PluginInformation pi)) {
                bool addListViewItem = false;
                bool unloadPluginInstance = false;
                // Factory plugins keep a count in dicActivePluginMulti of how many of their
                // buttons are on the bar. Removing a button decrements that count, so a count of 3
                // becomes 2.
                if(pi.PluginType == PluginType.Factory) {
                    if(dicActivePluginMulti.TryGetValue(pi.PluginID, out int refcnt)) {
                        dicActivePluginMulti[pi.PluginID] = refcnt - 1;
                        if(pluginManager.TryGetPlugin(pi.PluginID, out Plugin p)) {
                            // A factory instance whose Count is -1 or less is not offered again in
                            // the list. Otherwise a clone of the information built with the
                            // decremented count is added back.
                            if(p.Instance is IBarMultipleCustomItems factoryIface && factoryIface.Count > -1) {
                                addListViewItem = true;
                                pi = pi.Clone(refcnt - 1);
                            }
                            // The instance is unloaded only when this was the last button, i.e.
                            // the count was 1 and is now 0. This happens only if the plugin
                            // instance was found.
                            unloadPluginInstance = (refcnt == 1);
                        }
                    }
                }
                else {
                    // Plugins with the Multiple option are always re-added to the list and
                    // unloaded. Single-instance plugins are unloaded only when
                    // CommandButtonManager.PluginItems no longer holds an item with this plugin
                    // ID.
                    if(pi.Options.HasFlag(PluginOptions.Multiple)) {
                        addListViewItem = true;
                        unloadPluginInstance = true;
                    }
                    else {
                        unloadPluginInstance = CommandButtonManager.PluginItems.FirstOrDefault(info => info.PluginID == cbi.PluginID) == null;
                    }
                }
                if(addListViewItem) {
                    lvCommands.Items.Add(CreateCommandListViewItemFromPluginInfo(pi));
                }
                // Static plugins have their instance unloaded through the plugin manager.
                // InfoPanel and Factory plugins are closed on their own instance. Other plugin
                // types are left loaded.
                if(unloadPluginInstance) {
                    if(pi.PluginType == PluginType.Static) {
                        pluginManager.UnloadPluginInstance(pi.PluginID, EndCode.Assembly);
                    }
                    else if(pi.PluginType == PluginType.InfoPanel || pi.PluginType == PluginType.Factory) {
                        if(pluginManager.TryGetPlugin(pi.PluginID, out Plugin iPanel)) {
                            iPanel.Instance.Close(EndCode.PluginUnload);
                        }
                    }
                }
            }
            if(fRefresCommandBar) {
                QCommandBar.SaveSettings(CommandBarSyncGenres.Items, CommandBarType.All);
                QCommandBar.Sync(CommandBarSyncGenres.Items, CommandBarType.All, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Sets the plugin view up as one column and one row and fills it from the registered
        /// assemblies. The assemblies are added as not user-added, so only plugins already enabled
        /// stay enabled. Event handlers are attached after the items are added.
        /// </summary>
        private void InitializePluginView() {
            pluginView.SuspendLayout();
            pluginView.ColumnCount = 1;
            pluginView.RowCount = 1;
            pluginView.ColumnStyles.Clear();
            pluginView.ColumnStyles.Add(new ColumnStyle());
            pluginView.RowStyles.Add(new RowStyle());
            CreatePluginViewItem(PluginManager.PluginAssemblies.ToArray(), false);
            pluginView.ResumeLayout();
            pluginView.PluginRemoved += new EventHandler<PluginOptionEventArgs>(pluginView_PluginRemoved);
            pluginView.PluginOptionRequired += new EventHandler<PluginOptionEventArgs>(pluginView_PluginOptionRequired);
            pluginView.PluginAboutRequired += new EventHandler<PluginOptionEventArgs>(pluginView_PluginAboutRequired);
            pluginView.QueryPluginInfoHasOption += new EventHandler<PluginOptionEventArgs>(pluginView_QueryPluginInfoHasOption);
            pluginView.DragDropEx += new EventHandler(pluginView_DragDropEx);
        }

        /// <summary>
        /// Adds a view row for every plugin in each assembly that has plugin information and whose
        /// path is not already shown. Dropping or browsing the same DLL twice therefore adds
        /// nothing the second time.
        /// </summary>
        private void CreatePluginViewItem(PluginAssembly[] pluginAssemblies, bool fAddedByUser) {
            foreach(PluginAssembly pluginAssembly in pluginAssemblies) {
                if(pluginAssembly.PluginInfosExist) {
                    bool fExist = false;
                    foreach(PluginViewItem pvi in pluginView.PluginViewItems) {
                        if(pluginAssembly.Path == pvi.PluginInfo.Path) {
                            fExist = true;
                            break;
                        }
                    }
                    if(!fExist) {
                        int count = 0;
                        foreach(PluginInformation pluginInfo in pluginAssembly.PluginInformations) {
                            // A user-added assembly has each of its plugins enabled, along with
                            // the assembly itself. Registered assemblies keep each plugin's stored
                            // Enabled state.
                            if(fAddedByUser || pluginInfo.Enabled) {
                                pluginInfo.Enabled = pluginAssembly.Enabled = true;
                            }
                            pluginView.AddPluginViewItem(pluginInfo, pluginAssembly);
                            count += 1;
                        }
                        // Assemblies added by the user in this session are tracked so
                        // DeletePluginAssembly can dispose them if they are removed before saving.
                        if(count > 0 & fAddedByUser) {
                            lstPluginAssembliesUserAdded.Add(pluginAssembly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the plugin page to the registry. Assemblies that are certificated, or all
        /// assemblies when third-party plugins are allowed, are kept with their enabled plugin IDs.
        /// Disabled or excluded plugins lose their shortcut rows. Plugin shortcuts are then saved
        /// and the plugin process refreshed. With fApply set, shortcut groups are added for loaded,
        /// enabled InfoPanel and Factory plugins that do not have one yet.
        /// </summary>
        private void SavePlugins(bool fApply) {
            // After saving, added assemblies count as registered, so later removals no longer
            // dispose them.
            lstPluginAssembliesUserAdded.Clear();
            List<PluginAssembly> lstPluginAssemblies = new List<PluginAssembly>();
            foreach(PluginViewItem pvi in pluginView.PluginViewItems) {
                PluginAssembly pluginAssembly = pvi.PluingAssembly;
                if(pluginAssembly.Certificated | chb3rdPartyPlugin.Checked) {
                    if(!lstPluginAssemblies.Contains(pluginAssembly)) {
                        // Each kept assembly starts disabled on first sight and becomes enabled as
                        // soon as one of its plugins is enabled. For example, with plugin A
                        // checked and plugin B unchecked, the assembly is enabled, only A's ID is
                        // stored, and B's shortcut group is removed.
                        pluginAssembly.Enabled = false;
                        lstPluginAssemblies.Add(pluginAssembly);
                    }
                    PluginInformation pluginInfo = pvi.PluginInfo;
                    if((pluginInfo.Enabled = pvi.PluginEnabled)) {
                        pluginAssembly.Enabled = true;
                    }
                    else {
                        // Shortcut rows are removed before SavePluginShortcuts runs, so disabled
                        // plugins' shortcuts are not written.
                        RemovePluginShortcutKeys(pluginInfo.PluginID);
                    }
                }
                else {
                    RemovePluginShortcutKeys(pvi.PluginInfo.PluginID);
                }
            }
            using(RegistryKey rkPlugins = RegistryUtil.OpenUserRoot("Plugins", true, true))
            using(RegistryKey rkPaths = rkPlugins.CreateSubKey("Paths")) {
                // The Paths values are rebuilt from scratch, so assemblies no longer in the kept
                // list drop out of the registry.
                rkPaths.DeleteAllValues();
                List<string> lstEnabledPlugins = new List<string>();
                foreach(PluginAssembly pluginAssembly in lstPluginAssemblies) {
                    if(pluginAssembly.PluginInfosExist) {
                        foreach(PluginInformation pluginInfo in pluginAssembly.PluginInformations) {
                            if(pluginInfo.Enabled) {
                                lstEnabledPlugins.Add(pluginInfo.PluginID);
                            }
                        }
                        // Each kept assembly with plugin information is written under the name
                        // Title + Version with its path as the value, even when all its plugins
                        // are disabled.
                        rkPaths.SetValue(pluginAssembly.Title + pluginAssembly.Version, pluginAssembly.Path);
                    }
                }
                RegistryUtil.Serialize<string>(lstEnabledPlugins.ToArray(), "Enabled", rkPlugins);
            }
            SavePluginShortcuts();
            PluginManager.RefreshProcess(true);
            if(fApply) {
                pluginView.NotifyApplied();
                foreach(Plugin plugin in pluginManager.Plugins) {
                    PluginInformation pi = plugin.PluginInformation;
                    // Only enabled InfoPanel and Factory plugins with loaded instances get a group
                    // here. A group whose key is the plugin ID and that already exists is left as
                    // it is.
                    if(pi != null && pi.Enabled && ((pi.PluginType == PluginType.InfoPanel) || (pi.PluginType == PluginType.Factory))) {
                        if(listViewKeyboard.Groups[pi.PluginID] == null) {
                            string[] shortcutActions = pi.ShortcutKeyActions;
                            if(shortcutActions != null && shortcutActions.Length != 0) {
                                imageListLVGroup.Images.Add(pi.PluginID, pi.ImageSmall ?? imageCache[BmpCacheKey.Unknown16]);
                                CollapsibleListView.CollapsibleListViewGroup group = listViewKeyboard.InsertGroup(pi.PluginID, pi.Name
                                    + " (" + keyShortcutGroupNames[6] + ")", true, pi.PluginID, false);
                                for(int i = 0; i < shortcutActions.Length; i++) {
                                    // New rows start unchecked with a Tag of 0, meaning no key.
                                    // They are named by plugin ID so SavePluginShortcuts can group
                                    // them, and they are added in action order.
                                    var item = new ListViewItem(new[] { shortcutActions[i], string.Empty }) {
                                        Checked = false,
                                        Group = group.ListViewGroup,
                                        Tag = 0,
                                        Name = pi.PluginID
                                    };
                                    listViewKeyboard.Items.Add(item);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the plugin shortcut rows by plugin ID, keeping their list order, for plugins
        /// whose instance exists. Each row's Tag is combined with the 0x100000 enabled bit when
        /// checked and passed through makeKeyShortcutVal. The result is stored as PluginKey entries
        /// under the KeyboardShortcuts value of the per-user plugins key.
        /// </summary>
        private void SavePluginShortcuts() {
            var dic = new Dictionary<string, List<int>>();
            for(int i = 0; i < listViewKeyboard.Items.Count; i++) {
                ListViewItem lvi = listViewKeyboard.Items[i];
                if(IsPluginKeyboardShortcutItem(lvi)) {
                    string pluginID = lvi.Name;
                    if(pluginManager.PluginInstantialized(pluginID)) {
                        if(!dic.ContainsKey(pluginID)) {
                            dic[pluginID] = new List<int>();
                        }
                        // For example, a checked row for Ctrl+S has a Tag of Keys.Control | Keys.S
                        // = 0x20053, which becomes 0x120053 before conversion.
                        int bComplement = makeKeyShortcutVal((int)lvi.Tag | (lvi.Checked ? 0x100000 : 0));
                        dic[pluginID].Add(bComplement);
                    }
                }
            }
            var lstPluginKeys = new List<PluginKey>();
            foreach(string pluginID in dic.Keys) {
                lstPluginKeys.Add(new PluginKey(pluginID, dic[pluginID].ToArray()));
            }
            using(RegistryKey rkPlugins = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec\Plugins")) {
                RegistryUtil.Serialize<PluginKey>(lstPluginKeys.ToArray(), "KeyboardShortcuts", rkPlugins);
            }
        }

        /// <summary>
        /// Built-in shortcut rows are ListViewItemEx, so any other row in the keyboard list is
        /// treated as a plugin shortcut row.
        /// </summary>
        private bool IsPluginKeyboardShortcutItem(ListViewItem lvi) {
            return !(lvi is ListViewItemEx);
        }

        /// <summary>
        /// Selects the last plugin row, but only when the view holds at least two rows.
        /// </summary>
        private void SelectPluginBottom() {
            int lastindex = (pluginView.ItemsCount - 1);
            if(lastindex > 0) {
                pluginView.SelectPlugin(lastindex);
            }
        }

        /// <summary>
        /// Removes the shortcut groups for every plugin in the assembly. Only assemblies added by
        /// the user and not yet saved are disposed and forgotten.
        /// </summary>
        private void DeletePluginAssembly(PluginAssembly pa) {
            foreach(PluginInformation pi in pa.PluginInformations) {
                RemovePluginShortcutKeys(pi.PluginID);
            }
            if(lstPluginAssembliesUserAdded.Contains(pa)) {
                pa.Dispose();
                lstPluginAssembliesUserAdded.Remove(pa);
            }
        }

        /// <summary>
        /// Removes the group keyed by the plugin ID together with all its rows; nothing happens
        /// when there is no such group. The rows are copied to a separate list first, because
        /// removing them from Items while enumerating group.Items would change the collection being
        /// walked.
        /// </summary>
        private void RemovePluginShortcutKeys(string pluginID) {
            listViewKeyboard.BeginUpdate();
            ListViewGroup group = listViewKeyboard.Groups[pluginID];
            if(group != null) {
                List<ListViewItem> lstRemove = new List<ListViewItem>();
                foreach(ListViewItem lvi in group.Items) {
                    lstRemove.Add(lvi);
                }
                foreach(ListViewItem lvi in lstRemove) {
                    listViewKeyboard.Items.Remove(lvi);
                }
                listViewKeyboard.Groups.Remove(group);
            }
            listViewKeyboard.EndUpdate();
        }

        /// <summary>
        /// An assembly holding several plugins can only be removed as a whole, so the user is asked
        /// first with the plugin names listed. Cancelling sets e.Cancel and leaves everything in
        /// place. A single-plugin assembly is removed without asking.
        /// </summary>
        private void pluginView_PluginRemoved(object sender, PluginOptionEventArgs e) {
            PluginAssembly pa = e.PluginViewItem.PluingAssembly;
            if(pa.PluginInformations.Count > 1) {
                string mmsg = string.Empty;
                foreach(PluginInformation pi in pa.PluginInformations) {
                    mmsg += " " + pi.Name + ",";
                }
                // Only the trailing comma is trimmed, so two plugins A and B give " A, B".
                mmsg = mmsg.TrimEnd(new char[] { ',' });
                if(DialogResult.OK != MessageForm.Show(Handle,
                        string.Format(StringResources.Option.Plugin[6], mmsg),
                        string.Empty,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question)) {
                    e.Cancel = true;
                    return;
                }
                else {
                    // OK removes every plugin row of the assembly from the view before its
                    // shortcuts are cleared and the assembly is deleted.
                    pluginView.RemovePluginsRange(pa.PluginInformations.ToArray());
                }
            }
            DeletePluginAssembly(pa);
        }

        /// <summary>
        /// Loads each non-empty dropped path as a plugin assembly and adds it as user-added when it
        /// contains plugin information. The selection moves to the bottom row once, after the first
        /// successful file.
        /// </summary>
        private void pluginView_DragDropEx(object sender, EventArgs e) {
            bool fFirst = true;
            foreach(string path in pluginView.DroppedFiles) {
                if(!string.IsNullOrEmpty(path)) {
                    try {
                        if(PluginAssembly.CreateFromPath(path, false) is PluginAssembly pa && pa.PluginInfosExist) {
                            CreatePluginViewItem(new PluginAssembly[] { pa }, true);
                            if(fFirst) {
                                fFirst = false;
                                SelectPluginBottom();
                            }
                        }
                    }
                    catch(ThirdPartyPluginNotAllowedException) {
                        // A blocked third-party plugin shows a message and the loop continues with
                        // the next file, so several blocked files show several messages.
                        Show3rdPartyPluginMessage();
                    }
                }
            }
        }

        /// <summary>
        /// Brings the options dialog to the front before showing the message, so the message box
        /// appears over it.
        /// </summary>
        private void Show3rdPartyPluginMessage() {
            Activate();
            MessageBox.Show(StringResources.Dialogs.Error[21],
                    "EvbeTec",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
        }

        /// <summary>
        /// Answers whether a plugin offers an options page. The loaded instance is looked up first
        /// and the static plugin second. An exception thrown by the plugin while reading HasOption
        /// is reported and logged, and e.HasOption is left as it was.
        /// </summary>
        private void pluginView_QueryPluginInfoHasOption(object sender, PluginOptionEventArgs e) {
            if(pluginManager.TryGetPlugin(e.PluginViewItem.PluginInfo.PluginID, out Plugin plugin)
                || PluginManager.TryGetStaticPlugin(e.PluginViewItem.PluginInfo.PluginID, out plugin)) {
                try {
                    e.HasOption = plugin.Instance.HasOption;
                }
                catch(Exception exception) {
                    PluginManager.HandlePluginException(exception, Handle, e.PluginViewItem.PluginInfo.Name, "Checking if the plugin has option.");
                    DebugUtil.AppendToCriticalExceptionLog(exception, "Error at Plugin: " + e.PluginViewItem.PluginInfo.Name);
                }
            }
        }

        /// <summary>
        /// Opens the about form modeless and owned by this dialog, passing the dialog bounds for
        /// placement.
        /// </summary>
        private void pluginView_PluginAboutRequired(object sender, PluginOptionEventArgs e) {
            new PluginAboutForm(e.PluginViewItem.PluginInfo, Bounds).Show(this);
        }

        /// <summary>
        /// Forwards an options request for the plugin's ID to the callback. Nothing happens when no
        /// callback is set.
        /// </summary>
        private void pluginView_PluginOptionRequired(object sender, PluginOptionEventArgs e) {
            if(callBack != null) {
                OptionDialogCallbackInfo ocid = new OptionDialogCallbackInfo(
                    OptionCallbackKind.PluginOption, e.PluginViewItem.PluginInfo.PluginID);
                callBack(ocid);
            }
        }

        /// <summary>
        /// Lets the user pick one or more DLLs and adds each one like a dropped file, selecting the
        /// bottom row after the first success.
        /// </summary>
        private void btnBrowsePlugin_Click(object sender, EventArgs e) {
            using(OpenFileDialog ofd = new OpenFileDialog()) {
                ofd.Filter = "Plugin files (*.dll)|*.dll";
                ofd.RestoreDirectory = true;
                ofd.Multiselect = true;
                var lstpa = PluginManager.PluginAssemblies;
                if(lstpa.Count > 0) {
                    try {
                        // Starts in the folder of the most recently registered assembly. A path
                        // that GetDirectoryName rejects is ignored and the default folder is used.
                        ofd.InitialDirectory = Path.GetDirectoryName(lstpa[lstpa.Count - 1].Path);
                    }
                    catch { }
                }
                if(DialogResult.OK == ofd.ShowDialog()) {
                    bool fFirst = true;
                    foreach(string path in ofd.FileNames) {
                        try {
                            if(PluginAssembly.CreateFromPath(path, false) is PluginAssembly pa && pa.PluginInfosExist) {
                                CreatePluginViewItem(new PluginAssembly[] { pa }, true);
                                if(fFirst) {
                                    fFirst = false;
                                    SelectPluginBottom();
                                }
                            }
                        }
                        catch(ThirdPartyPluginNotAllowedException) {
                            Show3rdPartyPluginMessage();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the keyboard list with the built-in shortcut groups in a fixed display order,
        /// followed by a group for each loaded plugin that declares shortcut actions. The counter i
        /// advances once per inserted group. It picks the collapsed state by position, so the
        /// stored states line up with this exact group order.
        /// </summary>
        private void CreateShortcutItems() {
            imageListLVGroup = new ImageList(components) {ColorDepth = ColorDepth.Depth32Bit};
            listViewKeyboard.SetGroupImageList(imageListLVGroup, true);
            var groupStates = loadGroupStates();
            int i = 0;
            listViewKeyboard.BeginUpdate();
            // Display order and name index differ, e.g. the third group uses
            // keyShortcutGroupNames[9].
            CollapsibleListView.CollapsibleListViewGroup group0 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV, keyShortcutGroupNames[0], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_TabAndNavigation, group0.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group1 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR, keyShortcutGroupNames[1], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_WindowAndToolbar, group1.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group2 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_FOCUS, keyShortcutGroupNames[9], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_Focusing, group2.ListViewGroup);
            
            CollapsibleListView.CollapsibleListViewGroup group3 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU, keyShortcutGroupNames[2], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_Menu, group3.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group7 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_VIEW, keyShortcutGroupNames[7], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_FolderView, group7.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group8 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_EXTRVW, keyShortcutGroupNames[8], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_ExtraViews, group8.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group4 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT, keyShortcutGroupNames[3], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_FileOps, group4.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group5 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV, keyShortcutGroupNames[4], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_Preview, group5.ListViewGroup);

            CollapsibleListView.CollapsibleListViewGroup group6 = listViewKeyboard.InsertGroup(
                LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS, keyShortcutGroupNames[5], true, string.Empty, collapsedFor(groupStates, i++));
            AddShortcutKeyGroup(KeyShortcutGroup_Miscs, group6.ListViewGroup);

            // Registered plugin shortcuts are matched to actions by their Index. An action without
            // a registered shortcut gets no key and stays unchecked.
            var pluginActions = KeyboardShortcutManager.GetAll(KeyboardShortcutType.Plugin);
            foreach(Plugin plugin in pluginManager.Plugins) {
                if(plugin.PluginInformation.ShortcutKeyActions != null && plugin.PluginInformation.ShortcutKeyActions.Length != 0) {
                    imageListLVGroup.Images.Add(plugin.PluginInformation.PluginID, plugin.PluginInformation.ImageSmall ?? imageCache[BmpCacheKey.Unknown16]);
                    CollapsibleListView.CollapsibleListViewGroup groupPlugin = listViewKeyboard.InsertGroup(
                        plugin.PluginInformation.PluginID,
                        plugin.PluginInformation.Name + " (" + keyShortcutGroupNames[6] + ")",
                        true, plugin.PluginInformation.PluginID, collapsedFor(groupStates, i++));
                    KeyboardShortcutItem[] ksis = pluginActions.Where(ksi => ksi.PluginID == plugin.PluginInformation.PluginID).OrderBy(ksi => ksi.Index).ToArray();
                    for(int j = 0; j < plugin.PluginInformation.ShortcutKeyActions.Length; j++) {
                        var ksi = ksis.FirstOrDefault(k => k.Index == j);
                        bool enabled = ksi != null && KeyShortcuts.Enabled(ksi.Value);
                        // The stored value carries the enabled bit 0x100000, which is cleared so
                        // the Tag holds only the key combination, e.g. 0x120053 gives Ctrl+S.
                        Keys keys = (Keys)(ksi != null ? ksi.Value & ~0x100000 : 0);
                        var item = new ListViewItem(new[] { plugin.PluginInformation.ShortcutKeyActions[j], KeyShortcuts.ToString(keys) }) {
                            Checked = enabled,
                            Group = groupPlugin.ListViewGroup,
                            Tag = keys,
                            Name = plugin.PluginInformation.PluginID,
                            ToolTipText = plugin.PluginInformation.Name + " ver:" + plugin.PluginInformation.Version
                        };
                        listViewKeyboard.Items.Add(item);
                    }
                }
            }
            listViewKeyboard.EndUpdate();
        }
        /// <summary>
        /// Adds a row for each Config.ShortcutKeys index in arrKeyShortcuts. The 0x100000 bit sets
        /// the check state and the remaining bits go into the Tag. KeyShortcut remembers the config
        /// index for SaveShortcuts.
        /// </summary>
        private void AddShortcutKeyGroup(int[] arrKeyShortcuts, ListViewGroup lvg) {
            for(int i = 0; i < arrKeyShortcuts.Length; i++) {
                int scVal = Config.ShortcutKeys[arrKeyShortcuts[i]];
                bool enabled = (scVal & 0x100000) != 0;
                Keys keys = (Keys)(scVal & ~0x100000);
                // Shortcuts listed in Index_CanPassThru get " *" appended to their name.
                bool getKeyState = Index_CanPassThru.Contains(arrKeyShortcuts[i]);
                var item = new ListViewItemEx(new[] { StringResources.Global.ShortcutKeyName[arrKeyShortcuts[i]]
                        + ((getKeyState == true) ? " *" : string.Empty), KeyShortcuts.ToString(keys) }) {
                    Checked = enabled,
                    Group = lvg,
                    Tag = keys,
                    KeyShortcut = arrKeyShortcuts[i]
                };
                listViewKeyboard.Items.Add(item);
            }
        }

        /// <summary>
        /// Looks for another row already using the same key combination, ignoring the 0x200000 bit
        /// in Tags. On the first match the user is asked whether to take the key over. OK clears
        /// that row's key, keeping its 0x200000 bit, unchecks it and returns true. Cancel returns
        /// false. With no match it returns true.
        /// </summary>
        private bool CheckKeyExistence_Shortcuts(Keys keys, ListViewItem lviCurrent) {
            foreach(ListViewItem lvi in listViewKeyboard.Items) {
                bool enabled = ((int)lvi.Tag & 0x200000) != 0;
                Keys iKeys = (Keys)((int)lvi.Tag & ~0x200000);
                if(keys == iKeys && !ReferenceEquals(lvi, lviCurrent)) {
                    string msg = string.Format(
                        StringResources.Option.KeyShortcut[12],
                        KeyShortcuts.ToString(keys), lvi.SubItems[0].Text);

                    if(DialogResult.OK == MessageForm.Show(Handle, msg,
                            StringResources.Option.KeyShortcut[13],
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                        Keys clearKeys = (Keys)(enabled ? 0x200000 : 0);
                        lvi.Checked = false;
                        lvi.SubItems[1].Text = KeyShortcuts.ToString(clearKeys);
                        lvi.Tag = clearKeys;
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        private void SaveShortcuts() {
            // Rebuilds Config.ShortcutKeys from the built-in rows sorted by config index, putting
            // the 0x100000 enabled bit back on checked rows. Position i holds the i-th smallest
            // KeyShortcut, so it matches config index i only when the groups cover each index
            // exactly once.
            Config.ShortcutKeys = listViewKeyboard.Items.OfType<ListViewItemEx>().OrderBy(x => x.KeyShortcut)
                .Select(x => (int)x.Tag | (x.Checked ? 0x100000 : 0)).ToArray();
            // Zero entries, with no key and not enabled, are not registered. Every other entry is
            // registered under its array position.
            for(int i = 0; i < Config.ShortcutKeys.Length; i++) {
                if(Config.ShortcutKeys[i] != 0) {
                    KeyboardShortcutManager.Register(new KeyboardShortcutItem(Config.ShortcutKeys[i], i), false);
                }
            }
        }

        /// <summary>
        /// Assigns the pressed key combination to the single selected row. Escape alone clears the
        /// row and unchecks it. Shift+Escape on a pass-through shortcut sets the 0x200000 bit. Any
        /// other key needs a modifier unless one-key shortcuts are allowed, and must pass the
        /// conflict checks against shortcuts, app launchers, groups and command buttons.
        /// </summary>
        private void listViewKeyboard_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if(!KeyShortcuts.IsInvalid(e.KeyCode, e.Modifiers) && listViewKeyboard.SelectedItems.Count == 1) {
                ListViewItem lvi = listViewKeyboard.SelectedItems[0];
                if(lvi.Tag != null) {
                    bool fChecked = ((int)lvi.Tag & 0x200000) != 0;
                    int keys = (int)lvi.Tag & ~0x200000; // previous key
                    // Pressing the combination the row already holds does nothing.
                    if(keys != (int)e.KeyData) {
                        if(e.KeyCode == Keys.Escape) {
                            if(e.Modifiers == Keys.Shift) {
                                if(lvi is ListViewItemEx lvie && Index_CanPassThru.Contains(lvie.KeyShortcut)) {
                                    //  When the shortcut key can pass through, user can set to enabled it without any key shortcut.
                                    if(!fChecked) {
                                        keys |= 0x200000;
                                    }
                                    lvi.SubItems[1].Text = KeyShortcuts.ToString((Keys)keys);
                                    lvi.Tag = keys;
                                }
                            }
                            else {
                                lvi.SubItems[1].Text = KeyShortcuts.ToString((Keys)(fChecked ? 0x200000 : 0));
                                lvi.Tag = fChecked ? 0x200000 : 0;
                                lvi.Checked = false;
                            }
                        }
                        else if(e.Modifiers != Keys.None || chbAllowOnekey.Checked) { // allow skip control key
                            // The checks run in order and stop at the first one that returns
                            // false, so a cancelled takeover leaves later lists unchecked and this
                            // row unchanged.
                            if(CheckKeyExistence_Shortcuts(e.KeyData, lvi)
                                && CheckKeyExistence_AppLauncher(e.KeyData, tnRoot_UserApps, null)
                                && CheckKeyExistence_Group(e.KeyData, null)
                                && CheckKeyExistence_CommandButton(e.KeyData, null, null, null)
                            ) {
                                // The row's 0x200000 bit is kept with the new keys, e.g. Ctrl+S on
                                // a row with the bit set gives 0x220053.
                                Keys keysVal = (Keys)((int)e.KeyData | (fChecked ? 0x200000 : 0));
                                lvi.SubItems[1].Text = KeyShortcuts.ToString(keysVal);
                                lvi.Tag = keysVal;
                                lvi.Checked = true;
                            }
                        }
                        // Marks the key as not an input key once the row has been handled.
                        e.IsInputKey = false;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every character key as handled, so typed characters are not processed further by
        /// the list view.
        /// </summary>
        private void listViewKeyboard_KeyPress(object sender, KeyPressEventArgs e) {
            // control key and invalid keys
            e.Handled = true;
        }

        /// <summary>
        /// Copies every known shortcut to the clipboard as one line each: keys, a tab, and the
        /// action name. The path and genre follow, each with its own tab, only when they are not
        /// empty. A line can therefore have two, three or four columns.
        /// </summary>
        private void btnCopyKeys_Click(object sender, EventArgs e) {
            string buff = string.Empty;
            string tab = "\t";
            foreach(var keyAct in KeyboardShortcutFinder.CreateDataSource()) {
                buff += KeyShortcuts.ToString(keyAct.Keys) + tab + keyAct.Action
                    + (string.IsNullOrEmpty(keyAct.Path) ? string.Empty : tab + keyAct.Path)
                    + (string.IsNullOrEmpty(keyAct.Genre) ? string.Empty : tab + keyAct.Genre)
                    + "\n";
            }
            ShellMethods.SetStringClipboard(buff, true);
        }

        private void btnCollapseAll_Click(object sender, EventArgs e) {
            listViewKeyboard.CollapseAll();
        }

        /// <summary>
        /// Returns the saved collapsed flags for the keyboard groups, one per byte and true for any
        /// non-zero byte, in group insertion order. Returns null when the key or the value is
        /// missing or the value is not a byte array.
        /// </summary>
        private static bool[] loadGroupStates() {
            using(RegistryKey cukVolatile = RegistryUtil.OpenUserRoot("Volatile", false, false)) {
                if(cukVolatile != null && cukVolatile.GetValue("OptionKeyCollapsedGroups") is byte[] states) {
                    return (states.Select(b => b != 0)).ToArray();
                }
            }
            return null;
        }
    }
}
