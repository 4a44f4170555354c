/*
 * Handles editing of app launcher tree items: path, arguments, working directory, folder browsing,
 * placeholder tokens, hotkey and icon. Each handler acts on the selected tree node and writes into
 * the MenuItemArguments stored in its Tag. Folder nodes store only an icon resource string.
 * fSuppressTextChangeEvent_UserApps must be set while fields are filled from code, so those
 * changes are not written back as user edits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QTPlugin;
using PritaNix.Properties;
using PritaNix.Interop;

namespace PritaNix {
    using FORMATETC = System.Runtime.InteropServices.ComTypes.FORMATETC;
    using STGMEDIUM = System.Runtime.InteropServices.ComTypes.STGMEDIUM;
    using TYMED = System.Runtime.InteropServices.ComTypes.TYMED;

    internal sealed partial class OptionDialog {
        /// <summary>
        /// Bit ORed into an item's KeyShortcut when the hotkey checkbox is checked. Hotkeys are
        /// stored as this flag plus the Keys value.
        /// </summary>
        private const int APPKEY_WITHWIN_FLAG = 0x100000;

        /// <summary>
        /// Starts the folder browser at the item's current location, skipping network paths and
        /// paths of two characters or fewer. An existing folder loses its trailing backslash except
        /// at a root such as "C:\". An existing file is replaced by its parent folder.
        /// </summary>
        private void btnBrowseApplicationFolder_Click(object sender, EventArgs e) {
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            if(tn != null && tn.Tag != null) {
                using(FolderBrowserDialog fDialog = new FolderBrowserDialog()) {
                    string path = ((MenuItemArguments)tn.Tag).Path;
                    if(path.Length > 2 && !PathString.IsNetwork(path)) {
                        if(Directory.Exists(path)) {
                            if(path.Length > 3) {
                                path = path.TrimEnd('\\');
                            }
                        } else if(File.Exists(path)) {
                            path = Path.GetDirectoryName(path);
                        }
                        fDialog.SelectedPath = path;
                    }
                    if(DialogResult.OK == fDialog.ShowDialog()) {
                        tbPath.Text = fDialog.SelectedPath;
                        // Choosing a folder replaces the target, so arguments and working
                        // directory are cleared.
                        tbArgs.Text = tbWorking.Text = string.Empty;
                        // Only placeholder items are renamed. A drive root (three characters) uses
                        // the whole path as its name, and any other folder uses its last segment.
                        if(tn.Text.StartsWith(TEXT_NEWITEM)) {
                            tn.Text = CreateUniqueName((fDialog.SelectedPath.Length == 3) ? fDialog.SelectedPath : PathString.GetFileName(fDialog.SelectedPath), tn, tn.Parent);
                        }
                    }
                }
            }
        }

        private void tbApplications_TextChanged(object sender, EventArgs e) {
            // Return if the change was not done by user. (rather, done in LoadItem method)
            if(fSuppressTextChangeEvent_UserApps) {
                return;
            }
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            if(tn != null) {
                if(tn.Tag != null) {
                    MenuItemArguments mia = tn.Tag as MenuItemArguments;
                    if(mia != null) {
                        if(object.ReferenceEquals(sender, tbPath)) {
                            // The sanitized path is stored as typed, with variables unexpanded.
                            // Expansion is used only to decide whether the target exists and which
                            // icon to show.
                            string path = PathString.SanitizePathString(tbPath.Text);
                            mia.Path = path;
                            if(path.Length > 2) {
                                path = PathString.ExpandEnvironmentVariables(path);
                                if(PathString.IsNetwork(path) ||
                                        PathString.IsNamespace(path) ||
                                        File.Exists(path) ||
                                        Directory.Exists(path)) {
                                    // Existing local folders get no extension, so they receive a
                                    // folder icon. Files and network paths use their extension for
                                    // the icon key.
                                    tn.ImageKey = tn.SelectedImageKey = Graphic.GetImageKey(path, null, (!PathString.IsNetwork(path) && Directory.Exists(path)) ? null : PathString.GetExtension(path), tn.ImageKey, imageList);
                                } else {
                                    tn.ImageKey = tn.SelectedImageKey = "noimage";
                                }
                            } else {
                                tn.ImageKey = tn.SelectedImageKey = "noimage";
                            }
                        } else if(object.ReferenceEquals(sender, tbArgs)) {
                            // Original values are set together with the working values, so the
                            // typed text becomes the new baseline.
                            mia.Argument = mia.OriginalArgument = tbArgs.Text;
                        } else if(object.ReferenceEquals(sender, tbWorking)) {
                            mia.WorkingDirectory = mia.OriginalWorkingDirectory = PathString.SanitizePathString(tbWorking.Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both token buttons share one menu. Items 2, 4, 8 and 10 are enabled only when it opens
        /// from the arguments button.
        /// </summary>
        private void btnAddToken_Arg_Click(object sender, EventArgs e) {
            CreateTokenMenu();
            contextMenuTokens.Items[2].Enabled = true;
			contextMenuTokens.Items[4].Enabled = true;
			contextMenuTokens.Items[8].Enabled = true;
			contextMenuTokens.Items[10].Enabled = true;
            Rectangle pos = optionPanelItemApps.RectangleToScreen(btnAddToken_Arg.Bounds);
            contextMenuTokens.Show(pos.Right, pos.Top);
        }
        private void btnAddToken_Wrk_Click(object sender, EventArgs e) {
            CreateTokenMenu();
            contextMenuTokens.Items[2].Enabled = false;
			contextMenuTokens.Items[4].Enabled = false;
			contextMenuTokens.Items[8].Enabled = false;
			contextMenuTokens.Items[10].Enabled = false;
            Rectangle pos = optionPanelItemApps.RectangleToScreen(btnAddToken_Wrk.Bounds);
            contextMenuTokens.Show(pos.Right, pos.Top);
        }
        private void contextMenuTokens_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(!string.IsNullOrEmpty(e.ClickedItem.Name)) {
                // Whether item 2 is enabled tells which button opened the menu, and so which text
                // box receives the token.
                if(contextMenuTokens.Items[2].Enabled) {
                    tbArgs.Paste(e.ClickedItem.Name);
                } else {
                    tbWorking.Paste(e.ClickedItem.Name);
                }
            }
        }

        private void tbApplicationKey_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            // Builds the hotkey from the key press itself, not from typed text. Escape clears it
            // but keeps the flag bit.
            if(tn != null && tn.Tag != null && tn.Tag is MenuItemArguments && !KeyShortcuts.IsInvalid(e.KeyCode, e.Modifiers)) {
                MenuItemArguments mia = (MenuItemArguments)tn.Tag;
                int keyFlag = ((chbApplicationKey.Checked) ? APPKEY_WITHWIN_FLAG : 0);
                if(e.KeyCode == Keys.Escape) {
                    tbApplicationKey.Text = "";
                    mia.KeyShortcut = keyFlag;
                } else if(e.Modifiers != 0 || chbAllowOnekey.Checked) {
                    if(CheckKeyExistence_Shortcuts(e.KeyData, null) &&
                            CheckKeyExistence_AppLauncher(e.KeyData, tnRoot_UserApps, tn) &&
                            CheckKeyExistence_Group(e.KeyData, null) &&
                            CheckKeyExistence_CommandButton(e.KeyData, null, null)) {
                        tbApplicationKey.Text = KeyShortcuts.ToString(e.KeyData);
                        // For example, Ctrl+Shift+A with the checkbox checked is stored as
                        // 0x100000 | (int)(Keys.Control | Keys.Shift | Keys.A).
                        mia.KeyShortcut = keyFlag | (int)e.KeyData;
                    }
                }
            }
        }
        private void tbApplicationKey_KeyPress(object sender, KeyPressEventArgs e) {
            // Keeps typed characters out of the box. Its text is set only by the PreviewKeyDown
            // handler.
            e.Handled = true;
        }
        private void chbApplicationKey_CheckedChanged(object sender, EventArgs e) {
            // Return if the change was not done by user. (rather, done in LoadItem method)
            if(fSuppressTextChangeEvent_UserApps) {
                return;
            }
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            if(tn != null && tn.Tag != null && tn.Tag is MenuItemArguments) {
                MenuItemArguments mia = (MenuItemArguments)tn.Tag;
                // Sets or clears only the flag bit, so any assigned key stays stored while the box
                // is disabled.
                if(chbApplicationKey.Checked) {
                    mia.KeyShortcut |= APPKEY_WITHWIN_FLAG;
                } else {
                    mia.KeyShortcut &= ~APPKEY_WITHWIN_FLAG;
                }
                tbApplicationKey.Enabled = chbApplicationKey.Checked;
            }
        }

        private void btnAppSetIcon_Click(object sender, EventArgs e) {
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            // Works for items and folders. An item starts from its icon resource, or from its path
            // if none is set. A folder starts from the string kept in its Tag.
            if(tn != null && (tn is TreeNodeEx || tn is TreeNodeFolder)) {
                string originalPath = string.Empty;
                MenuItemArguments mia = tn.Tag as MenuItemArguments;
                if(mia != null) {
                    if(string.IsNullOrEmpty(mia.IconResource)) {
                        originalPath = mia.Path;
                    } else {
                        originalPath = mia.IconResource;
                    }
                } else {
                    originalPath = tn.Tag as string;
                }
                IconPickDialog fSelectIcon = new IconPickDialog();
                fSelectIcon.IconResource = originalPath;
                if(DialogResult.OK == fSelectIcon.ShowDialog(this)) {
                    if(mia != null) {
                        mia.IconResource = fSelectIcon.IconResource;
                    } else {
                        tn.Tag = fSelectIcon.IconResource;
                    }
                    // The chosen resource is loaded into the image list if needed, and its key is
                    // shown for both normal and selected states.
                    tn.ImageKey = tn.SelectedImageKey = Graphic.EnsureImageKeyFromIconResource(fSelectIcon.IconResource, imageList);
                }
            }
        }

        /// <summary>
        /// For items, clears the custom icon and requests the icon for the path again. Namespace
        /// paths and local folders get no extension. Folders go back to the stock folder image with
        /// no stored resource.
        /// </summary>
        private void btnAppClearIcon_Click(object sender, EventArgs e) {
            TreeNode tn = treeViewAppLauncher.SelectedNode;
            if(tn != null) {
                if(tn is TreeNodeEx) {
                    MenuItemArguments mia = tn.Tag as MenuItemArguments;
                    if(mia != null) {
                        mia.IconResource = null;
                        string path = PathString.ExpandEnvironmentVariables(mia.Path);
                        string extension = null;
                        if(!PathString.IsNamespace(path)) {
                            extension = (!PathString.IsNetwork(path) && Directory.Exists(path)) ? null : PathString.GetExtension(path);
                        }
                        ((TreeNodeEx)tn).SetImageReservationKey(path, extension);
                    }
                } else if(tn is TreeNodeFolder) {
                    tn.ImageKey = tn.SelectedImageKey = "folder";
                    tn.Tag = null;
                }
                btnAppClearIcon.Enabled = false;
            }
        }
    }
}
