/*
 * Edits three option pages of the dialog: a tree of user application entries, a list of plugin
 * assemblies, and a list of keyboard shortcuts. In the launcher tree, a node whose Tag is null is
 * a folder, and a node holding MenuItemArguments is a launch entry or a separator; the text box
 * and checkbox handlers write straight into the selected node's MenuItemArguments. Shortcut keys
 * are stored as a Keys value OR'd with bit 0x100000, which records the checkbox state; the
 * launcher and the shortcut list both run the same three conflict checks before accepting a key.
 * SavePlugins and SaveShortcuts copy the page state back into plugin objects, Config, the callback
 * and the registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog2 : Form {
        /// <summary>
        /// Places a separator by the same rule as the other add buttons. With no selection or the
        /// root selected, it goes at the end of the root. With an entry selected (Tag set), it goes
        /// right after that entry. With a folder selected (Tag null), it goes at the end of that
        /// folder. Example: selecting the entry at index 2 of a folder inserts the separator at
        /// index 3 of the same folder.
        /// </summary>
        private void btnAddApplicationSeparator_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode, insertParent = tnRoot_UserApps;
            int insertIndex = tnRoot_UserApps.Nodes.Count;
            if(null != selNode && 0 < selNode.Level) {
                if(null != selNode.Tag) {
                    insertIndex = selNode.Index + 1;
                    insertParent = selNode.Parent;
                }
                else {
                    insertIndex = selNode.Nodes.Count;
                    insertParent = selNode;
                }
            }
            // A separator is an empty MenuItemArguments flagged IsEmpty rather than a null Tag, so
            // the up/down and insert logic treats it as an entry, not as a folder.
            TreeNode tn = new TreeNode(TEXT_SEPDISPLAY);
            tn.ImageKey = tn.SelectedImageKey = "noimage";
            MenuItemArguments mia = new MenuItemArguments(string.Empty, string.Empty, string.Empty, 0, MenuGenre.Application);
            mia.IsEmpty = true;
            tn.Tag = mia;
            tn.ForeColor = SystemColors.GrayText;
            insertParent.Nodes.Insert(insertIndex, tn);
            treeViewAppLauncher.SelectedNode = tn;
        }

        private void btnAddApplicationFolder_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode, insertParent = tnRoot_UserApps;
            int insertIndex = tnRoot_UserApps.Nodes.Count;
            if(null != selNode && 0 < selNode.Level) {
                if(null != selNode.Tag) {
                    insertIndex = selNode.Index + 1;
                    insertParent = selNode.Parent;
                }
                else {
                    insertIndex = selNode.Nodes.Count;
                    insertParent = selNode;
                }
            }
            // The null Tag below is what marks this node as a folder everywhere else on this page.
            TreeNode tn = new TreeNode(CreateUniqueName("New Folder", null, insertParent));
            tn.ImageKey = tn.SelectedImageKey = "folder";
            tn.Tag = null;
            insertParent.Nodes.Insert(insertIndex, tn);
            treeViewAppLauncher.SelectedNode = tn;
            // Starts the label edit at once so the user can rename the generated folder name.
            tn.BeginEdit();
        }
        /// <summary>
        /// Moves the selected node one step, and the step can cross folder boundaries. An entry
        /// neighbour swaps places. A folder neighbour takes the node in, at its end when moving up
        /// and at its start when moving down. With no neighbour and a depth above 1, the node
        /// leaves its folder and lands just before it (up) or just after it (down) in the
        /// grandparent. With no neighbour at depth 1, nothing moves.
        /// </summary>
        private void btnUpDownApplication_Click(object sender, EventArgs e) {
            bool fUp = sender == btnUpApplication;
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && selNode != tnRoot_UserApps) {
                TreeNode parent = selNode.Parent;
                TreeNode precede = fUp ? selNode.PrevNode : selNode.NextNode;
                treeViewAppLauncher.BeginUpdate();
                if(null != precede) {
                    // Removing first shifts indexes. When moving down, the next sibling's Index
                    // drops by one, so Index + 1 lands after it. When moving up, the previous
                    // sibling's Index is unchanged, so inserting at its Index lands before it.
                    selNode.Remove();
                    if(null != precede.Tag) {
                        parent.Nodes.Insert(fUp ? precede.Index : precede.Index + 1, selNode);
                    }
                    else {
                        precede.Nodes.Insert(fUp ? precede.Nodes.Count : 0, selNode);
                    }
                }
                else if(1 < selNode.Level) {
                    TreeNode grandParent = parent.Parent;
                    TreeNode greatUncle = fUp ? parent.PrevNode : parent.NextNode;
                    selNode.Remove();
                    if(null != greatUncle) {
                        // Both branches give the same final position, next to the old parent. For
                        // example, moving up with a previous sibling of the parent at index 1
                        // inserts at 2, which is where the parent sits.
                        grandParent.Nodes.Insert(fUp ? greatUncle.Index + 1 : greatUncle.Index, selNode);
                    }
                    else {
                        grandParent.Nodes.Insert(fUp ? parent.Index : parent.Index + 1, selNode);
                    }
                }
                // Reselects the node, because Remove and Insert drop the tree's selection.
                treeViewAppLauncher.SelectedNode = selNode;
                treeViewAppLauncher.EndUpdate();
                selNode.EnsureVisible();
            }
        }
        /// <summary>
        /// Unlike the separator and folder buttons, insertIndex starts at 0. It only matters when
        /// the root itself carries a Tag; otherwise the Nodes.Add branch below appends to the root.
        /// </summary>
        private void btnNewApplicationItem_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode, insertParent = tnRoot_UserApps;
            int insertIndex = 0;
            if(null != selNode && 0 < selNode.Level) {
                if(null != selNode.Tag) {
                    insertIndex = selNode.Index + 1;
                    insertParent = selNode.Parent;
                }
                else {
                    insertParent = selNode;
                }
            }
            else {
                selNode = tnRoot_UserApps;
            }
            TreeNode tn = new TreeNode(CreateUniqueName(TEXT_NEWITEM, null, insertParent));
            tn.ImageKey = tn.SelectedImageKey = "noimage";
            tn.Tag = new MenuItemArguments(string.Empty, string.Empty, string.Empty, 0, MenuGenre.Application);
            // A folder (or a root with a null Tag) gets the new entry appended at its end; an
            // entry gets it placed right after itself.
            if(null == selNode.Tag) {
                selNode.Nodes.Add(tn);
            }
            else {
                insertParent.Nodes.Insert(insertIndex, tn);
            }
            treeViewAppLauncher.SelectedNode = tn;
            tn.BeginEdit();
        }
        /// <summary>
        /// Level 0 is the root, which is never removed. Removing a folder also removes everything
        /// under it.
        /// </summary>
        private void btnRemoveApplication_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && 0 < selNode.Level) {
                selNode.Remove();
            }
        }
        private void btnBrowseApplicationFile_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            // Folders have a null Tag, so the browse buttons do nothing for them.
            if(null != selNode && null != selNode.Tag) {
                using(OpenFileDialog dialog = new OpenFileDialog()) {
                    dialog.RestoreDirectory = true;
                    // With DereferenceLinks off, picking a .lnk returns the link's own path
                    // instead of its target.
                    dialog.DereferenceLinks = false;
                    string path = ((MenuItemArguments)selNode.Tag).Path;
                    // Pre-selects the current path only when it is longer than a bare drive root
                    // such as "C:\" (three characters), is not a network path, and exists on disk.
                    if(3 < path.Length && !PathString.IsNetwork(path) && (File.Exists(path) || Directory.Exists(path))) {
                        dialog.FileName = path;
                    }
                    if(DialogResult.OK == dialog.ShowDialog()) {
                        // Only the text box is set here; the value reaches the node's
                        // MenuItemArguments when tbApplications_TextChanged runs for tbPath.
                        tbPath.Text = dialog.FileName;
                        // Fills a default working directory from the chosen file only if the user
                        // has left that box empty.
                        if(0 == tbWorking.Text.Length) {
                            tbWorking.Text = PathString.MakeDefaultWorkingDirectoryStr(dialog.FileName);
                        }
                        // Renames the node after the file only while it still carries the default
                        // TEXT_NEWITEM label, so a name the user typed is kept.
                        if(selNode.Text.StartsWith(TEXT_NEWITEM)) {
                            selNode.Text = CreateUniqueName(PathString.GetFileName(dialog.FileName), selNode, selNode.Parent);
                        }
                    }
                }
            }
        }
        private void btnBrowseApplicationFolder_Click(object sender, EventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && null != selNode.Tag) {
                using(FolderBrowserDialog dialog = new FolderBrowserDialog()) {
                    string path = ((MenuItemArguments)selNode.Tag).Path;
                    // Normalises the current path for the dialog's SelectedPath. An existing
                    // folder loses its trailing backslashes, except a three-character drive root,
                    // which keeps "C:\" intact. An existing file is reduced to its folder. Any
                    // other path is passed through unchanged.
                    if(2 < path.Length && !PathString.IsNetwork(path)) {
                        if(Directory.Exists(path)) {
                            if(3 < path.Length) {
                                path = path.TrimEnd('\\');
                            }
                        }
                        else if(File.Exists(path)) {
                            path = Path.GetDirectoryName(path);
                        }
                        dialog.SelectedPath = path;
                    }
                    if(DialogResult.OK == dialog.ShowDialog()) {
                        tbPath.Text = dialog.SelectedPath;
                        // A folder target has no use for the arguments or working directory
                        // entered earlier, so both are cleared.
                        tbArgs.Text = tbWorking.Text = string.Empty;
                        if(selNode.Text.StartsWith(TEXT_NEWITEM)) {
                            // A drive root such as "D:\" is exactly three characters and has no
                            // last segment to use as a name, so the whole path becomes the label.
                            selNode.Text = CreateUniqueName(3 == dialog.SelectedPath.Length ? dialog.SelectedPath :
                                PathString.GetFileName(dialog.SelectedPath), selNode, selNode.Parent);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes each edited text box back into the selected node's MenuItemArguments. The
        /// suppress flag is checked first so that filling the boxes from code does not write values
        /// back.
        /// </summary>
        private void tbApplications_TextChanged(object sender, EventArgs e) {
            if(fSuppressTextChangeEvent_UserApps) {
                return;
            }
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && null != selNode.Tag && selNode.Tag is MenuItemArguments) {
                MenuItemArguments mia = (MenuItemArguments)selNode.Tag;
                if(tbPath == sender) {
                    // The path is stored sanitized, and an environment-variable expansion is used
                    // only for the existence test and the icon lookup; mia.Path keeps the
                    // unexpanded form.
                    string path = PathString.SanitizePathString(tbPath.Text);
                    mia.Path = path;
                    if(2 < path.Length) {
                        string expPath = PathString.ExpandEnvironmentVariables(path);
                        if(PathString.IsNetwork(expPath) || PathString.IsNamespace(expPath) ||
                        File.Exists(expPath) || Directory.Exists(expPath)) {
                            // An extension is passed for network paths and for anything that is
                            // not an existing directory; an existing local folder is passed with a
                            // null extension.
                            selNode.ImageKey = selNode.SelectedImageKey = Graphic.GetImageKey(expPath, null,
                                (PathString.IsNetwork(expPath) || !Directory.Exists(expPath)) ? PathString.GetExtension(expPath) : null,
                                selNode.ImageKey, imageList, false);
                            return;
                        }
                    }
                    // Paths of two characters or fewer, and paths that do not resolve to anything,
                    // fall back to the blank icon.
                    selNode.ImageKey = selNode.SelectedImageKey = "noimage";
                }
                else if(tbArgs == sender) {
                    // Both the current and the Original fields are set, so the edited text becomes
                    // the new baseline for this entry.
                    mia.Argument = mia.OriginalArgument = tbArgs.Text;
                }
                else if(tbWorking == sender) {
                    mia.WorkingDirectory = mia.OriginalWorkingDirectory = PathString.SanitizePathString(tbWorking.Text);
                }
            }
        }
        /// <summary>
        /// Items 2 and 4 of the token menu are enabled only when it is opened from the arguments
        /// button. cmsAddToken_ItemClicked reads the state of item 2 to decide which text box
        /// receives the token.
        /// </summary>
        private void btnAddToken_Arg_Click(object sender, EventArgs e) {
            CreateTokenMenu();
            cmsAddToken.Items[2].Enabled = true;
            cmsAddToken.Items[4].Enabled = true;
            // The button bounds are relative to optionPanelItem10, so they are converted to screen
            // coordinates, and the menu opens at the button's top-right corner.
            Rectangle screenRect = optionPanelItem10.RectangleToScreen(btnAddToken_Arg.Bounds);
            cmsAddToken.Show(screenRect.Right, screenRect.Top);
        }
        private void btnAddToken_Wrk_Click(object sender, EventArgs e) {
            CreateTokenMenu();
            cmsAddToken.Items[2].Enabled = false;
            cmsAddToken.Items[4].Enabled = false;
            Rectangle screenRect = optionPanelItem10.RectangleToScreen(btnAddToken_Wrk.Bounds);
            cmsAddToken.Show(screenRect.Right, screenRect.Top);
        }
        private void cmsAddToken_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            // The clicked item's Name holds the token text. Items with an empty Name insert
            // nothing.
            if(!string.IsNullOrEmpty(e.ClickedItem.Name)) {
                if(cmsAddToken.Items[2].Enabled) {
                    tbArgs.Paste(e.ClickedItem.Name);
                } else {
                    tbWorking.Paste(e.ClickedItem.Name);
                }
            }
        }
        /// <summary>
        /// Captures a shortcut for the selected launcher entry. Escape clears the key but keeps the
        /// 0x100000 bit that mirrors chbApplicationKey. Example: with the box checked, Ctrl+Shift+K
        /// is 0x20000 | 0x10000 | 0x4B = 0x3004B, and it is stored as 0x13004B.
        /// </summary>
        private void tbApplicationKey_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && null != selNode.Tag && selNode.Tag is MenuItemArguments && !IsInvalidShortcutKey(e.KeyCode, e.Modifiers)) {
                MenuItemArguments mia = (MenuItemArguments)selNode.Tag;
                int menuGroup = (chbApplicationKey.Checked ? 0x100000 : 0);
                if(e.KeyCode.Equals(Keys.Escape)) {
                    tbApplicationKey.Text = "";
                    mia.KeyShortcut = menuGroup;
                    return;
                }
                else if(0 != (int)e.Modifiers || chbAllowOnekey.Checked) {
                    // The three checks run left to right and stop at the first refusal. A
                    // reassignment already accepted by an earlier check is not undone. The
                    // selected node is passed so that its own current key does not count as a
                    // clash.
                    if(CheckKeyExistence_Shortcuts(e.KeyData, null) && CheckKeyExistence_AppLauncher(e.KeyData, tnRoot_UserApps, selNode) && CheckKeyExistence_Group(e.KeyData, null)) {
                        tbApplicationKey.Text = KeyShortcuts.ToString(e.KeyData);
                        mia.KeyShortcut = menuGroup | (int)e.KeyData;
                    }
                }
            }
        }
        /// <summary>
        /// Swallows the character so the key-capture box shows only the text set by the
        /// PreviewKeyDown handler.
        /// </summary>
        private void tbApplicationKey_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = true;
        }
        /// <summary>
        /// Toggles only the 0x100000 bit, so the key itself survives. Example: 0x20041 (Ctrl+A)
        /// becomes 0x120041 when checked and returns to 0x20041 when unchecked.
        /// </summary>
        private void chbApplicationKey_CheckedChanged(object sender, EventArgs e) {
            if(fSuppressTextChangeEvent_UserApps) {
                return;
            }
            TreeNode selNode = treeViewAppLauncher.SelectedNode;
            if(null != selNode && null != selNode.Tag && selNode.Tag is MenuItemArguments) {
                MenuItemArguments mia = (MenuItemArguments)selNode.Tag;
                if(chbApplicationKey.Checked) {
                    mia.KeyShortcut |= 0x100000;
                }
                else {
                    mia.KeyShortcut &= ~0x100000;
                }
                tbApplicationKey.Enabled = chbApplicationKey.Checked;
            }
        }
        /// <summary>
        /// Items are created before the handlers are attached, so building the initial list raises
        /// none of the view's plugin events through them.
        /// </summary>
        private void InitializePluginView() {
            pluginView.SuspendLayout();
            CreatePluginViewItem(PluginManager.PluginAssemblies.ToArray(), false);
            pluginView.ResumeLayout();
            pluginView.PluginRemoved += new EventHandler<PluginOptionEventArgs>(pluginView_PluginRemoved);
            pluginView.PluginOptionRequired += new EventHandler<PluginOptionEventArgs>(pluginView_PluginOptionRequired);
            pluginView.PluginAboutRequired += new EventHandler<PluginOptionEventArgs>(pluginView_PluginAboutRequired);
            pluginView.QueryPluginInfoHasOption += new EventHandler<PluginOptionEventArgs>(pluginView_QueryPluginInfoHasOption);
            pluginView.DragDropEx += new EventHandler(pluginView_DragDropEx);
        }
        /// <summary>
        /// Adds one view item per plugin in each assembly. Assemblies with no plugin information,
        /// and those whose path already appears on an existing item, are skipped. For assemblies
        /// the user adds, every plugin and the assembly are enabled. For loaded ones, a plugin's
        /// existing Enabled state is kept, and the assembly is enabled if any plugin is. The
        /// assembly's Enabled flag is only ever set to true here.
        /// </summary>
        private void CreatePluginViewItem(PluginAssembly[] pluginAssemblies, bool fAddedByUser) {
            bool fExists;
            foreach(PluginAssembly pa in pluginAssemblies) {
                if(pa.PluginInfosExist) {
                    fExists = false;
                    foreach(var pvi in pluginView.PluginViewItems) {
                        if(pa.Path == pvi.PluginInfo.Path) {
                            fExists = true;
                            break;
                        }
                    }
                    if(!fExists) {
                        int count = 0;
                        foreach(var pi in pa.PluginInformations) {
                            if(fAddedByUser || pi.Enabled) {
                                pi.Enabled = pa.Enabled = true;
                            }
                            pluginView.AddPluginViewItem(pi, pa);
                            count++;
                        }
                        // An assembly is recorded as user-added only when it produced at least one
                        // item; DeletePluginAssembly later uses this list to decide whether to
                        // dispose it.
                        if(count > 0) {
                            if(fAddedByUser) {
                                lstPluginAssembliesUserAdded.Add(pa);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clearing the user-added list first means assemblies added before this save are no longer
        /// disposed by a later removal.
        /// </summary>
        private void SavePlugins(bool fApply) {
            lstPluginAssembliesUserAdded.Clear();
            var lst = new List<PluginAssembly>();
            PluginAssembly assem;
            foreach(PluginViewItem pvi in pluginView.PluginViewItems) {
                assem = pvi.PluingAssembly;
                // Each distinct assembly is set to disabled on its first appearance, then turned
                // back on by any enabled plugin it contains. Example: an assembly with plugins A
                // (off) and B (on) ends up enabled.
                if(!lst.Contains(assem)) {
                    assem.Enabled = false;
                    lst.Add(assem);
                }
                PluginInformation pi =  pvi.PluginInfo;
                pi.Enabled = pvi.PluginEnabled;
                if(pi.Enabled) {
                    assem.Enabled = true;
                }
                else {
                    // A disabled plugin loses its shortcut group on the keyboard page, so
                    // SaveShortcuts will not store keys for it.
                    RemovePluginShortcutKeys(pi.PluginID);
                }
            }
            if(null != callBack) {
                callBack(new OptionDialogCallbackInfo(lst));
            }
            // On apply, each enabled background plugin that declares shortcut actions but has no
            // keyboard group yet receives a new group of blank, unchecked entries. Each entry's
            // Tag is 0, which reads as Keys.None, and its Name is the plugin ID so that
            // SaveShortcuts can group it.
            if(fApply) {
                pluginView.NotifyApplied();
                string[] groupNames = StringResources.Get("ShortcutKeys_Groups");
                foreach(Plugin p in pluginManager.Plugins) {
                    PluginInformation pi = p.PluginInformation;
                    if(pi == null || !pi.Enabled) {
                        continue;
                    }
                    if(pi.PluginType != QTPlugin.PluginType.Background &&
                       pi.PluginType != QTPlugin.PluginType.BackgroundMultiple) {
                        continue;
                    }
                    var lvg = listViewKeyboard.Groups[pi.PluginID];
                    if(lvg != null) {
                        continue;
                    }
                    string[] actions = pi.ShortcutKeyActions;
                    if(actions == null || actions.Length == 0) {
                        continue;
                    }
                    imageListLVGroup.Images.Add(pi.PluginID, pi.ImageSmall ?? imageCache[BmpCacheKey.Unknown16]);
                    CollapsibleListView.CollapsibleListViewGroup lvgNew = listViewKeyboard.InsertGroup(pi.PluginID, pi.Name + " (" + groupNames[1] + ")", true, pi.PluginID);
                    for(int i = 0; i < actions.Length; i++) {
                        ListViewItem lviAction = new ListViewItem(new string[] { actions[i], "" });
                        lviAction.Checked = false;
                        lviAction.Group = lvgNew.ListViewGroup;
                        lviAction.Tag = 0;
                        lviAction.Name = pi.PluginID;
                        listViewKeyboard.Items.Add(lviAction);
                    }
                }
            }
        }
        private void SelectPluginBottom() {
            int idx = pluginView.ItemsCount - 1;
            if(0 < idx) {
                pluginView.SelectPlugin(idx);
            }
        }
        /// <summary>
        /// Shortcut groups are removed for every plugin in the assembly. Only assemblies added
        /// since the last save are disposed, because the others are still held by the plugin
        /// manager's list.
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
        /// Items are copied to a separate list before removal so the group's item collection is not
        /// changed while it is being enumerated.
        /// </summary>
        private void RemovePluginShortcutKeys(string pluginID) {
            listViewKeyboard.BeginUpdate();
            var lvg = listViewKeyboard.Groups[pluginID];
            if(lvg != null) {
                var lst = new List<ListViewItem>();
                foreach(ListViewItem item in lvg.Items) {
                    lst.Add(item);
                }
                foreach(ListViewItem item in lst) {
                    listViewKeyboard.Items.Remove(item);
                }
                listViewKeyboard.Groups.Remove(lvg);
            }
            listViewKeyboard.EndUpdate();
        }
        /// <summary>
        /// For an assembly with several plugins, the user must confirm, since all of its items go
        /// together. Cancel sets e.Cancel and leaves the view as it was. Example: plugins "A" and
        /// "B" build " A, B," and become " A, B" once the trailing comma is trimmed.
        /// </summary>
        private void pluginView_PluginRemoved(object sender, PluginOptionEventArgs e) {
            var pvi = e.PluginViewItem;
            var pa = pvi.PluingAssembly;
            if(1 < pa.PluginInformations.Count) {
                string names = string.Empty;
                foreach(var pi in pa.PluginInformations) {
                    names = names + " " + pi.Name + ",";
                }
                names = names.TrimEnd(',');
                if(DialogResult.OK != MessageForm.Show(Handle, string.Format(RES_REMOVEPLGIN, names),
                string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                    e.Cancel = true;
                    return;
                }
                pluginView.RemovePluginsRange(pa.PluginInformations.ToArray());
            }
            DeletePluginAssembly(pa);
        }
        /// <summary>
        /// Each non-empty dropped file is loaded as an assembly. The bottom item is selected once,
        /// after the first file that contains plugin information.
        /// </summary>
        private void pluginView_DragDropEx(object sender, EventArgs e) {
            bool fFirstAlso = true;
            PluginAssembly pa;
            foreach(string file in pluginView.DroppedFiles) {
                if(!string.IsNullOrEmpty(file)) {
                    pa = new PluginAssembly(file);
                    if(pa.PluginInfosExist) {
                        CreatePluginViewItem(new PluginAssembly[] { pa }, true);
                        if(fFirstAlso) {
                            fFirstAlso = false;
                            SelectPluginBottom();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// HasOption is read from the live plugin instance only when the manager knows the plugin
        /// ID. If the call throws, the error is reported and logged, and e.HasOption keeps its
        /// incoming value.
        /// </summary>
        private void pluginView_QueryPluginInfoHasOption(object sender, PluginOptionEventArgs e) {
            Plugin p;
            if(pluginManager.TryGetPlugin(e.PluginViewItem.PluginInfo.PluginID, out p)) {
                try {
                    e.HasOption = p.Instance.HasOption;
                }
                catch(Exception ex) {
                    PluginManager.HandlePluginException(ex, Handle, e.PluginViewItem.PluginInfo.Name, "Checking if the plugin has option.");
                    DebugUtil.AppendToCriticalExceptionLog(ex, "Error at Plugin: " + e.PluginViewItem.PluginInfo.Name);
                }
            }
        }
        private void pluginView_PluginAboutRequired(object sender, PluginOptionEventArgs e) {
            new PluginAboutForm(e.PluginViewItem.PluginInfo, Bounds).Show(this);
        }
        /// <summary>
        /// Opening the option page is left to the dialog's owner, which receives only the plugin ID
        /// through the callback.
        /// </summary>
        private void pluginView_PluginOptionRequired(object sender, PluginOptionEventArgs e) {
            if(null != callBack) {
                var info = new OptionDialogCallbackInfo(e.PluginViewItem.PluginInfo.PluginID);
                callBack(info);
            }
        }
        private void btnBrowsePlugin_Click(object sender, EventArgs e) {
            using(var dialog = new OpenFileDialog()) {
                dialog.Filter = "Plugin files (*.dll)|*.dll";
                dialog.RestoreDirectory = true;
                dialog.Multiselect = true;
                // Starts browsing in the folder of the last loaded assembly. Any exception while
                // deriving that folder is ignored, and the dialog opens in its default location.
                var lstAssemi = PluginManager.PluginAssemblies;
                if(0 < lstAssemi.Count) {
                    try {
                        dialog.InitialDirectory = Path.GetDirectoryName(lstAssemi[lstAssemi.Count - 1].Path);
                    }
                    catch { }
                }
                if(DialogResult.OK == dialog.ShowDialog()) {
                    bool first = true;
                    PluginAssembly pa;
                    foreach(string file in dialog.FileNames) {
                        pa = new PluginAssembly(file);
                        if(pa.PluginInfosExist) {
                            CreatePluginViewItem(new PluginAssembly[] { pa }, true);
                            if(first) {
                                first = false;
                                SelectPluginBottom();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the keyboard list: six built-in groups in a fixed order, which take groupNames 0
        /// to 5, followed by one group per plugin with saved keys. Built-in rows are ListViewItemEx
        /// objects carrying a command number. Plugin rows are plain ListViewItem objects named by
        /// plugin ID, and SaveShortcuts relies on this type difference to tell the two apart.
        /// </summary>
        private void CreateShortcutItems() {
            imageListLVGroup = new ImageList(components);
            imageListLVGroup.ColorDepth = ColorDepth.Depth32Bit;
            listViewKeyboard.SetGroupImageList(imageListLVGroup, true);
            string[] actionNames = StringResources.Get("ShortcutKeys_ActionNames");
            string[] groupNames = StringResources.Get("ShortcutKeys_Groups");
            listViewKeyboard.BeginUpdate();
            var lvg_TabNav = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV, groupNames[0], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_TabAndNavigation, actionNames, lvg_TabNav.ListViewGroup);
            var lvg_WinBar = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR, groupNames[1], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_WindowAndToolbar, actionNames, lvg_WinBar.ListViewGroup);
            var lvg_Menu = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU, groupNames[2], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_Menu, actionNames, lvg_Menu.ListViewGroup);
            var lvgEdit = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT, groupNames[3], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_Edit, actionNames, lvgEdit.ListViewGroup);
            var lvg_Prev = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV, groupNames[4], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_Preview, actionNames, lvg_Prev.ListViewGroup);
            var lvg_Etc = listViewKeyboard.InsertGroup(LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS, groupNames[5], true, string.Empty);
            AddShortcutKeyGroup(KeyShortcutGroup_Miscs, actionNames, lvg_Etc.ListViewGroup);
            Plugin p;
            foreach(string pluginID in Config.PluginShortcutKeys.Keys) {
                int[] keys = Config.PluginShortcutKeys[pluginID];
                // Saved keys are skipped for plugins the manager cannot find or that declare no
                // shortcut actions.
                if(!pluginManager.TryGetPlugin(pluginID, out p) ||
                   p.PluginInformation.ShortcutKeyActions == null) {
                    continue;
                }
                imageListLVGroup.Images.Add(p.PluginInformation.PluginID, p.PluginInformation.ImageSmall ?? imageCache[BmpCacheKey.Unknown16]);
                var lvg = listViewKeyboard.InsertGroup(p.PluginInformation.PluginID, p.PluginInformation.Name + " (" + groupNames[6] + ")", true, p.PluginInformation.PluginID);
                // Saved keys are used only when their count matches the plugin's current action
                // list. Otherwise, every action gets a blank, unchecked row, because the saved
                // array cannot be matched to the actions by position.
                if(keys != null && p.PluginInformation.ShortcutKeyActions.Length == keys.Length) {
                    for(int i = 0; i < keys.Length; i++) {
                        bool fChecked = 0 != (keys[i] & 0x100000);
                        // Stripping bit 0x100000 leaves the pure Keys value kept in the Tag; the
                        // bit itself becomes the row's checkbox.
                        Keys key = (Keys)(keys[i] & ~0x100000);
                        ListViewItem lviKeyShortcuts = new ListViewItem(new string[] { p.PluginInformation.ShortcutKeyActions[i], KeyShortcuts.ToString(key) });
                        lviKeyShortcuts.Checked = fChecked;
                        lviKeyShortcuts.Group = lvg.ListViewGroup;
                        lviKeyShortcuts.Tag = key;
                        lviKeyShortcuts.Name = pluginID;
                        lviKeyShortcuts.ToolTipText = p.PluginInformation.Name + " ver:" + p.PluginInformation.Version;
                        listViewKeyboard.Items.Add(lviKeyShortcuts);
                    }
                }
                else {
                    for(int i = 0; i < p.PluginInformation.ShortcutKeyActions.Length; i++) {
                        ListViewItem lviAction = new ListViewItem(new string[] { p.PluginInformation.ShortcutKeyActions[i], "" });
                        lviAction.Checked = false;
                        lviAction.Group = lvg.ListViewGroup;
                        lviAction.Tag = 0;
                        lviAction.Name = pluginID;
                        listViewKeyboard.Items.Add(lviAction);
                    }
                }
            }
            listViewKeyboard.EndUpdate();
        }
        /// <summary>
        /// Each value in arrKeyShortcuts is a command number that indexes both Config.ShortcutKeys
        /// and the action-name array. Example: command 5 reads Config.ShortcutKeys[5] and
        /// arrActions[5].
        /// </summary>
        private void AddShortcutKeyGroup(int[] arrKeyShortcuts, string[] arrActions, ListViewGroup lvg) {
            for(int i = 0; i < arrKeyShortcuts.Length; i++) {
                int iKey = Config.ShortcutKeys[arrKeyShortcuts[i]];
                bool fChecked = 0 != (iKey & 0x100000);
                Keys Key = (Keys)(iKey & ~0x100000);
                ListViewItemEx lviKeyShortcuts = new ListViewItemEx(new string[] { arrActions[arrKeyShortcuts[i]], KeyShortcuts.ToString(Key) });
                lviKeyShortcuts.Checked = fChecked;
                lviKeyShortcuts.Group = lvg;
                lviKeyShortcuts.Tag = Key;
                lviKeyShortcuts.KeyShortcut = arrKeyShortcuts[i]; /* A command number */
                listViewKeyboard.Items.Add(lviKeyShortcuts);
            }
        }
        /// <summary>
        /// Looks for another row that already uses this key. On the first match, the user is asked
        /// whether to reassign it. OK clears that row's key, text and check and returns true;
        /// Cancel returns false. Only the first match is handled. Passing lviCurrent keeps the row
        /// being edited from matching itself.
        /// </summary>
        private bool CheckKeyExistence_Shortcuts(Keys keys, ListViewItem lviCurrent) {
            foreach(ListViewItem lvi in listViewKeyboard.Items) {
                if(keys == (Keys)lvi.Tag && lvi != lviCurrent) {
                    string[] res = StringResources.Get("ShortcutKeys_MsgReassign");
                    string msg = string.Format(res[0], KeyShortcuts.ToString(keys), lvi.SubItems[0].Text);
                    if(DialogResult.OK == MessageForm.Show(Handle, msg, res[1], MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                        lvi.Checked = false;
                        lvi.SubItems[1].Text = "";
                        lvi.Tag = Keys.None;
                        return true;
                    }
                    else {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Splits the rows into built-in rows, which are ListViewItemEx, and plugin rows, which are
        /// grouped by their plugin ID. Plugin keys are kept only for plugins the manager reports as
        /// instantiated, in the order they appear in the list.
        /// </summary>
        private void SaveShortcuts() {
            var lstLVI = new List<ListViewItemEx>();
            var dic = new Dictionary<string, List<int>>();
            for(int i = 0; i < listViewKeyboard.Items.Count; i++) {
                var lvi = listViewKeyboard.Items[i];
                var fChecked = lvi.Checked;
                var key = (int)(Keys)lvi.Tag | (fChecked ? 0x100000 : 0);
                var ex = lvi as ListViewItemEx;
                if(ex != null) {
                    lstLVI.Add(ex);
                    continue;
                }
                string pid = lvi.Name;
                if(pluginManager.PluginInstantialized(pid)) {
                    if(!dic.ContainsKey(pid)) {
                        dic[pid] = new List<int>();
                    }
                    dic[pid].Add(key);
                }
            }
            var lstKeys = new List<int>();
            // Sorting by command number writes Config.ShortcutKeys in the order that
            // AddShortcutKeyGroup reads back by index.
            lstLVI.Sort((x, y) => (x.KeyShortcut - y.KeyShortcut));
            lstLVI.ForEach(x => lstKeys.Add((int)(Keys)x.Tag | (x.Checked ? 0x100000 : 0)));
            Config.ShortcutKeys = lstKeys.ToArray();

            var lstPluginKeys = new List<PluginKey>();
            foreach(string pid in dic.Keys) {
                lstPluginKeys.Add(new PluginKey(pid, dic[pid].ToArray()));
            }
            // Plugin keys are rebuilt from scratch, so entries for plugins that were removed or
            // disabled disappear. The flat cache holds every plugin key in group order, and the
            // same list is serialized to the current user's registry.
            Config.PluginShortcutKeys.Clear();
            var lstAll = new List<int>();
            foreach(PluginKey key in lstPluginKeys) {
                Config.PluginShortcutKeys[key.PluginID] = key.Keys;
                for(int j = 0; j < key.Keys.Length; j++) {
                    lstAll.Add(key.Keys[j]);
                }

            }
            PluginManager.ShortcutKeysCache = lstAll.ToArray();
            using(var subkey = Registry.CurrentUser.CreateSubKey("Software\\Zenrabex\\EvbeTec\\Plugins")) {
                RegistryUtil.Serialize<PluginKey>(lstPluginKeys.ToArray(), "KeyboardShortcuts", subkey);
            }
        }
        /// <summary>
        /// Assigns a shortcut to the single selected row. Nothing happens when several rows are
        /// selected, when the row has no Tag, or when the key equals the current one. Escape clears
        /// the row and unchecks it. Otherwise, the key must carry a modifier (unless one-key
        /// shortcuts are allowed) and must pass all three conflict checks.
        /// </summary>
        private void listViewKeyboard_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if(IsInvalidShortcutKey(e.KeyCode, e.Modifiers)) {
                return;
            }
            if(listViewKeyboard.SelectedItems.Count != 1) {
                return;
            }
            var lvi = listViewKeyboard.SelectedItems[0];
            if(lvi.Tag == null || (Keys)lvi.Tag == e.KeyData) {
                return;
            }
            if(e.KeyCode.Equals(Keys.Escape)) {
                lvi.SubItems[1].Text = "";
                lvi.Tag = Keys.None;
                lvi.Checked = false;
            }
            else if(0 != (int)e.Modifiers || chbAllowOnekey.Checked) {
                if(CheckKeyExistence_Shortcuts(e.KeyData, lvi) && CheckKeyExistence_AppLauncher(e.KeyData, tnRoot_UserApps, null) && CheckKeyExistence_Group(e.KeyData, null)) {
                    lvi.SubItems[1].Text = KeyShortcuts.ToString(e.KeyData);
                    lvi.Tag = e.KeyData;
                    lvi.Checked = true;
                }
            }
            // Marks the key as not an input key, so the list view does not act on it as normal
            // input.
            e.IsInputKey = false;
        }
        /// <summary>
        /// Stops typed characters from triggering the list view's type-ahead search while a key is
        /// being captured.
        /// </summary>
        private void listViewKeyboard_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = true;
        }
        /// <summary>
        /// Puts every shortcut on the clipboard as tab-separated lines: the key, the action, then
        /// the path and the genre only when each is non-empty. Example: an entry without a path or
        /// genre yields only the key text, a tab, the action and a newline.
        /// </summary>
        private void btnCopyKeys_Click(object sender, EventArgs e) {
            string CopyText = string.Empty;
            string dlmt = "\t";
            foreach(var data in KeyboardShortcutFinder.CreateDataSource()) {
                CopyText += KeyShortcuts.ToString(data.Keys) + dlmt + data.Action +
                    (string.IsNullOrEmpty(data.Path) ? string.Empty : dlmt + data.Path) +
                    (string.IsNullOrEmpty(data.Genre) ? string.Empty : dlmt + data.Genre) +
                    "\n";
            }
            ShellMethods.SetStringClipboard(CopyText);
        }
    }
}
