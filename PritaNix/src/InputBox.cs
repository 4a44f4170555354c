/*
 * Shows a small modal form with a prompt, one text box and OK/Cancel buttons, and returns the
 * entered text through the static Show.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Asks the user for one line of text (the InputBox command of buttons and scripts).
    /// </summary>
    internal sealed class InputBox : Form {
        private readonly TextBox textBox;

        private InputBox(string title, string defaultText, bool fPassword) {
            Text = "EvbeTec";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 104);
            var label = new Label { Text = title, Location = new Point(12, 12), Size = new Size(336, 20), AutoEllipsis = true };
            // A null defaultText starts the box empty. fPassword masks the input with the system
            // password character.
            textBox = new TextBox { Text = defaultText ?? string.Empty, Location = new Point(12, 36), Width = 336, UseSystemPasswordChar = fPassword };
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 68), Size = new Size(75, 24) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 68), Size = new Size(75, 24) };
            Controls.AddRange(new Control[] { label, textBox, buttonOK, buttonCancel });
            // Enter and Esc press OK and Cancel, whose DialogResult closes the form.
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// The text entered, or null when the user cancels.
        /// </summary>
        public static string Show(IWin32Window owner, string title, string defaultText, bool fPassword) {
            using(var box = new InputBox(title, defaultText, fPassword)) {
                // The text is read before the using block disposes the form. Any result other than
                // OK, including closing the window, gives null.
                return box.ShowDialog(owner) == DialogResult.OK ? box.textBox.Text : null;
            }
        }
    }
}
