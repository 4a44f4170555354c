/*
 * Displays fixed help text for image authors in a read-only, scrollable box, with one button that
 * closes the dialog. The size and type rules it lists are only text here; nothing in this form
 * checks an image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Help for authors: which images the server takes and how the browser tells their types.
    /// </summary>
    internal sealed class HelpForm : Form {
        /// <summary>
        /// Lines are joined with CR LF because a multiline TextBox starts a new line only at that
        /// pair.
        /// </summary>
        private const string HelpText =
            "Images are PNG, JPEG, GIF or BMP files of 256 KB at most, 1024 x 512 pixels at most.\r\n\r\n" +
            "The type is proposed from the image size; you can pick another one the size allows:\r\n" +
            "- Command Bar: 40 pixels high and a multiple of 24 wide (432 to 696), or 32, 48, 96, 128 or 256 pixels high and 21 or 22 times as wide.\r\n" +
            "- Tab Bar: a height that is a multiple of 3 (one row per state).\r\n" +
            "- Desktop Tool: an even height of 32 pixels or more, 16 pixels wide or more.\r\n" +
            "- Tab Close Button: a height that is a multiple of 4 (32 to 256), 64 pixels wide at most.\r\n" +
            "- Tab Lock Icon: 64 x 64 pixels at most.\r\n" +
            "- Single icon image: square, 16, 24, 32, 48, 96, 128 or 256 pixels.\r\n\r\n" +
            "Tab Bar and Desktop Tool images are stretched: give their sizing margins (left, top, right, bottom), " +
            "the border that is drawn as it is.\r\n\r\n" +
            "Give your name as the author and a keyword. Only with the same author name and keyword can you " +
            "delete the image later, or upload the same file again to replace your copy.";

        public HelpForm() {
            this.Font = new Font("Segoe UI", 9F);
            this.Text = "Help for Authors";
            this.ClientSize = new Size(520, 340);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // The text box is read-only, but it can still scroll and its text can be selected and
            // copied.
            var textBox = new TextBox {
                Multiline = true, ReadOnly = true, Text = HelpText, ScrollBars = ScrollBars.Vertical,
                Bounds = new Rectangle(12, 12, 496, 278)
            };
            // The button's DialogResult closes the modal dialog with OK without any click handler.
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(418, 302, 90, 26) };
            this.Controls.AddRange(new Control[] { textBox, buttonOK });
            // One button serves as both accept and cancel button, so Enter and Escape both close
            // the dialog.
            this.AcceptButton = this.CancelButton = buttonOK;
            // Focus starts on the OK button instead of in the text box.
            this.ActiveControl = buttonOK;
        }
    }
}
