/*
 * Shows a fixed dialog that names the selected item and its author and returns whatever keyword is
 * typed. It checks nothing itself: the caller shows it modally, reads Keyword after OK and
 * compares its hash with the item's stored delete key.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Asks the author of a shared file for the delete keyword given at its upload.
    /// </summary>
    internal sealed class DeleteImageForm : Form {
        private readonly TextBox textKeyword = new TextBox { Bounds = new Rectangle(12, 58, 316, 23) };

        public DeleteImageForm(UserFileItem item) {
            this.Font = new Font("Segoe UI", 9F);
            this.Text = "Delete";
            this.ClientSize = new Size(340, 130);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // UseMnemonic is off, so an '&' in a file name or author name shows as itself rather
            // than marking an access key.
            var label = new Label {
                Text = "Delete \"" + item.Name + "\" by " + item.Author + ".\r\nDelete keyword:",
                Bounds = new Rectangle(12, 12, 316, 40), UseMnemonic = false
            };
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(146, 94, 88, 26) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(240, 94, 88, 26) };
            this.Controls.AddRange(new Control[] { label, textKeyword, buttonOK, buttonCancel });
            // Enter chooses OK and Escape chooses Cancel, and each button's DialogResult closes
            // the modal dialog.
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
        }

        /// <summary>
        /// Returned untrimmed, so leading or trailing spaces count as part of the keyword.
        /// </summary>
        public string Keyword {
            get {
                return textKeyword.Text;
            }
        }
    }
}
