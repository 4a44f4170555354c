using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Asks for a bar item's new name, starting from its current one. OK stays off while the name
    /// is empty, unless AllowEmpty (an empty name then shows the item without text).
    /// </summary>
    internal sealed class RenameDialog : Form {
        private readonly TextBox textBox;
        private readonly Button buttonOK;

        public RenameDialog() {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 76);
            textBox = new TextBox { Location = new Point(12, 12), Width = 296 };
            buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 42), Size = new Size(75, 24) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 42), Size = new Size(75, 24) };
            textBox.TextChanged += (sender, e) => buttonOK.Enabled = AllowEmpty || textBox.TextLength > 0;
            Controls.AddRange(new Control[] { textBox, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        public bool AllowEmpty { get; set; }

        public string NewName {
            get { return textBox.Text; }
        }

        public DialogResult ShowDialog(IntPtr hwndOwner, string currentName, string caption) {
            Text = caption;
            textBox.Text = currentName ?? string.Empty;
            buttonOK.Enabled = AllowEmpty || textBox.TextLength > 0;
            textBox.SelectAll();
            return ShowDialog(new Win32Window(hwndOwner));
        }
    }
}
