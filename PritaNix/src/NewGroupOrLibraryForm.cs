/*
 * Shows a modal dialog where the user names a group or library and collects folder ID lists, then
 * creates the chosen kind. Create and CreateNew build the form, and ShowAndCreate shows it.
 * ShowAndCreate acts only after OK, with a non-empty name and at least one folder. AddFolder keeps
 * idls and lbFolders in step by adding to both only for available items. A library is made through
 * Library with FileMode.CreateNew, and a group is handed to GroupManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Makes a group, or a library, of folders: the user names it, chooses the kind and adds
    /// folders to the list it starts with.
    /// </summary>
    internal sealed class NewGroupOrLibraryForm : Form {
        private readonly TextBox tbName = new TextBox { Width = 320 };
        private readonly RadioButton rbGroup = new RadioButton { Text = "Group", AutoSize = true, Checked = true };
        private readonly RadioButton rbLibrary = new RadioButton { Text = "Library", AutoSize = true };
        private readonly ListBox lbFolders = new ListBox { Width = 320, Height = 120 };
        /// <summary>
        /// Parallel to the entries of lbFolders; only available folders are added to either.
        /// </summary>
        private readonly List<byte[]> idls = new List<byte[]>();

        /// <summary>
        /// A null name gives an empty text box, and Group is the kind selected at first.
        /// </summary>
        private NewGroupOrLibraryForm(string name, IEnumerable<byte[]> idlsInitial) {
            Text = "New group or library";
            Font = Graphic.CreateDefaultFont();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tbName.Text = name ?? string.Empty;
            var btnAdd = new Button { Text = "Add folder...", AutoSize = true };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var kinds = new FlowLayoutPanel { AutoSize = true };
            kinds.Controls.AddRange(new Control[] { rbGroup, rbLibrary });
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // Right-to-left flow puts Cancel at the right edge, then OK, then Add folder.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnAdd });
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[] { tbName, kinds, lbFolders, buttons });
            Controls.Add(panel);
            // Enter and Escape close the dialog through the buttons' DialogResult values.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // Initial folders pass through AddFolder, so unavailable ones are dropped without
            // notice.
            foreach(byte[] idl in idlsInitial) {
                AddFolder(idl);
            }
            btnAdd.Click += (s, e) => {
                using(var fbd = new FolderBrowserDialogEx()) {
                    if(fbd.ShowDialog(Handle) == DialogResult.OK) {
                        using(var item = new ShellItem(fbd.PIDL, true)) {
                            AddFolder(item.IDL);
                        }
                    }
                }
            };
        }

        private void AddFolder(byte[] idl) {
            using(var item = new ShellItem(idl, false)) {
                // Unavailable items are skipped; the list shows the item's path when it has one
                // and its display name otherwise.
                if(item.Available) {
                    idls.Add(idl);
                    lbFolders.Items.Add(item.HasPath ? item.Path : item.DisplayName);
                }
            }
        }

        /// <summary>
        /// The name of the group or library made, or null when none was (cancelled, no name or
        /// no folders).
        /// </summary>
        private string ShowAndCreate(IWin32Window owner) {
            // Cancelling, leaving the name empty or having no folders creates nothing and returns
            // null.
            if(ShowDialog(owner) != DialogResult.OK || tbName.TextLength == 0 || idls.Count == 0) {
                return null;
            }
            if(rbLibrary.Checked) {
                // The library receives all gathered folders in one call, and its Name is returned.
                using(var library = new Library(tbName.Text, FileMode.CreateNew)) {
                    library.Add(idls);
                    return library.Name;
                }
            }
            // The group gets the folders in the order they appear in the list.
            var gi = new GroupItemInfo(tbName.Text);
            foreach(byte[] idl in idls) {
                gi.Add(idl);
            }
            GroupManager.Add(gi);
            return gi.Name;
        }

        /// <summary>
        /// Offers a group or library of the folders, named name at first.
        /// </summary>
        public static string Create(string name, List<byte[]> idlsFolders) {
            using(var form = new NewGroupOrLibraryForm(name, idlsFolders)) {
                return form.ShowAndCreate(null);
            }
        }

        /// <summary>
        /// Offers a new, empty group or library over the window.
        /// </summary>
        public static void CreateNew(IntPtr hwndOwner) {
            // Starts with no folders; a zero handle shows the dialog without an owner, and the
            // created name is discarded.
            using(var form = new NewGroupOrLibraryForm(null, new byte[0][])) {
                form.ShowAndCreate(hwndOwner == IntPtr.Zero ? null : new Win32Window(hwndOwner));
            }
        }
    }
}
