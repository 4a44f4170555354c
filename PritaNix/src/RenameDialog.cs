/*
 * Builds a small modal name prompt in code: a label, a text box, and OK and Cancel buttons in a
 * padded flow panel that sizes the form around them. ShowDialog fills in the prompt and the
 * current name, and the caller reads NewName once the result is OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Asks for a new name; OK stays off while the name is empty unless AllowEmpty.
    /// </summary>
    internal sealed class RenameDialog : Form {
        private readonly Label label = new Label { AutoSize = true };
        private readonly TextBox textBox = new TextBox { Width = 320 };
        private readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };

        public RenameDialog() {
            Font = Graphic.CreateDefaultFont();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            // Cancel is added first and the flow runs right to left, so Cancel sits at the right
            // edge with OK to its left.
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[] { label, textBox, buttons });
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // The rule runs only when the text changes, such as when ShowDialog puts the name in,
            // so AllowEmpty must be set before that call to count.
            textBox.TextChanged += (s, e) => btnOK.Enabled = AllowEmpty || textBox.TextLength > 0;
        }

        public bool AllowEmpty { get; set; }

        public string NewName {
            get { return textBox.Text; }
        }

        /// <summary>
        /// Shows the dialog over hwnd with the name to change and the prompt.
        /// </summary>
        public DialogResult ShowDialog(IntPtr hwnd, string name, string prompt) {
            Text = label.Text = prompt;
            textBox.Text = name;
            textBox.SelectAll();
            // A zero handle shows the dialog with no owner; otherwise the native window owns it,
            // and CenterParent centres the dialog over that window.
            return ShowDialog(hwnd == IntPtr.Zero ? null : new Win32Window(hwnd));
        }
    }
}
