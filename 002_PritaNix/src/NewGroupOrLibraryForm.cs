using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Makes a new group of folders, or a library of them: from code (Create) or by asking the
    /// user for the name, the kind and the folders, one path a line (CreateNew).
    /// </summary>
    internal sealed class NewGroupOrLibraryForm : Form {
        private readonly TextBox textBoxName, textBoxPaths;
        private readonly RadioButton radioLibrary;

        private NewGroupOrLibraryForm() {
            Text = "EvbeTec";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 244);
            textBoxName = new TextBox { Location = new Point(12, 12), Width = 376 };
            var radioGroup = new RadioButton { Text = "Group", Location = new Point(12, 40), AutoSize = true, Checked = true };
            radioLibrary = new RadioButton { Text = "Library", Location = new Point(120, 40), AutoSize = true };
            textBoxPaths = new TextBox { Location = new Point(12, 68), Size = new Size(376, 132), Multiline = true, ScrollBars = ScrollBars.Vertical };
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 210), Size = new Size(75, 24) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 210), Size = new Size(75, 24) };
            Controls.AddRange(new Control[] { textBoxName, radioGroup, radioLibrary, textBoxPaths, buttonOK, buttonCancel });
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Adds a group of the ID lists under the name (made unique); its final name, or null when
        /// there was nothing to add.
        /// </summary>
        public static string Create(string groupName, List<byte[]> idls) {
            var gi = new GroupItemInfo(groupName);
            idls.ForEach(idl => gi.Add(idl, false));
            if(string.IsNullOrEmpty(groupName) || gi.Items.Count == 0) {
                return null;
            }
            GroupManager.Add(gi);
            return gi.Name;
        }

        public static void CreateNew(IntPtr hwnd) {
            using(var form = new NewGroupOrLibraryForm()) {
                if(form.ShowDialog(new Win32Window(hwnd)) == DialogResult.OK) {
                    var idls = new List<byte[]>();
                    foreach(string path in form.textBoxPaths.Lines.Select(line => line.Trim()).Where(line => line.Length > 0)) {
                        using(var item = new ShellItem(path)) {
                            if(item.Available) {
                                idls.Add(item.IDL);
                            }
                        }
                    }
                    string name = form.textBoxName.Text.Trim();
                    if(!form.radioLibrary.Checked) {
                        Create(name, idls);
                    }
                    else if(name.Length > 0 && idls.Count > 0) {
                        using(var library = new Library(name, FileMode.CreateNew)) {
                            library.Add(idls);
                        }
                    }
                }
            }
        }
    }
}
