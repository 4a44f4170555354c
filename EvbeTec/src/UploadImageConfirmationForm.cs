/*
 * Builds an upload dialog in code and lays it out as label and control pairs in a two-column
 * table. The Type list holds only the names whose flags are set in potentialTypes and starts on
 * the item's current type. Choosing another type switches the four margin boxes on or off. The OK
 * button's DialogResult closes the form after its click handler has copied every field into the
 * item it was given.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Asks for what an upload describes: name, type (among those the image size allows), author,
    /// revision, tag, delete keyword and sizing margins. OK fills the item, the keyword as its hash.
    /// </summary>
    internal sealed class UploadImageConfirmationForm : Form {
        /// <summary>
        /// This order sets the order of the Type list, and SelectedType searches only these six
        /// values, so a type missing here can never be chosen.
        /// </summary>
        private static readonly ImageType[] Types = {
            ImageType.Button, ImageType.Tab, ImageType.Desktop, ImageType.TabCloseButton, ImageType.TabLockIcon, ImageType.SingleIcon
        };
        private readonly ImageFileItem item;
        /// <summary>
        /// With two columns, each AddRow call fills exactly one row: the label goes in the first
        /// cell and the control in the second.
        /// </summary>
        private readonly TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, Padding = new Padding(8) };
        private readonly TextBox textName = new TextBox { Width = 240 };
        private readonly ComboBox comboType = new ComboBox { Width = 240, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox textAuthor = new TextBox { Width = 240 };
        private readonly NumericUpDown numRevision = new NumericUpDown { Minimum = 1, Maximum = 9999 };
        private readonly TextBox textTag = new TextBox { Width = 240 };
        private readonly TextBox textKeyword = new TextBox { Width = 240 };
        /// <summary>
        /// Four boxes in the order of Padding's constructor: left, top, right and bottom, each from
        /// 0 to 255.
        /// </summary>
        private readonly NumericUpDown[] numMargins = new NumericUpDown[4];
        /// <summary>
        /// The button starts disabled because EnableOK runs only on text changes, so it stays off
        /// until the user types.
        /// </summary>
        private readonly Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

        public UploadImageConfirmationForm(ImageFileItem item, ImageType potentialTypes) {
            this.item = item;
            this.Font = new Font("Segoe UI", 9F);
            this.Text = "Upload";
            this.ClientSize = new Size(380, 330);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            var margins = new FlowLayoutPanel { AutoSize = true };
            for(int i = 0; i < numMargins.Length; i++) {
                numMargins[i] = new NumericUpDown { Width = 50, Maximum = 255 };
                margins.Controls.Add(numMargins[i]);
            }
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { buttonOK, buttonCancel });

            AddRow("Name:", textName);
            AddRow("Type:", comboType);
            AddRow("Author:", textAuthor);
            AddRow("Revision:", numRevision);
            AddRow("Tag:", textTag);
            AddRow("Delete keyword:", textKeyword);
            AddRow("Sizing margins:", margins);
            AddRow(string.Empty, buttons);
            this.Controls.Add(table);
            // Enter clicks OK only while it is enabled, and Escape always cancels.
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;

            textAuthor.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textAuthor.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textAuthor.AutoCompleteCustomSource = Program.config.authorNameAutoCompleteSource;
            // HasFlag keeps each type whose bits are set in potentialTypes; for example,
            // Button|Tab lists just those two names.
            comboType.Items.AddRange(Types.Where(type => potentialTypes.HasFlag(type)).Select(TypeName).ToArray());
            // The selection is made before the handler below is attached, so EnableMargins is
            // called once by hand at the end.
            comboType.SelectedItem = TypeName(item.ImageType);
            comboType.SelectedIndexChanged += (sender, e) => EnableMargins();
            textName.TextChanged += (sender, e) => EnableOK();
            textAuthor.TextChanged += (sender, e) => EnableOK();
            textKeyword.TextChanged += (sender, e) => EnableOK();
            buttonOK.Click += buttonOK_Click;
            EnableMargins();
        }

        private void AddRow(string text, Control control) {
            table.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        private ImageType SelectedType {
            get {
                // Reverses TypeName by matching the displayed string against each entry of Types.
                return Types.First(type => TypeName(type) == (string)comboType.SelectedItem);
            }
        }

        /// <summary>
        /// Any type other than the five named here falls through to the single-icon name.
        /// </summary>
        private static string TypeName(ImageType type) {
            switch(type) {
                case ImageType.Button: return ImageBrowser.DISPLAYNAME_BUTTON;
                case ImageType.Tab: return ImageBrowser.DISPLAYNAME_TAB;
                case ImageType.Desktop: return ImageBrowser.DISPLAYNAME_DESKTOP;
                case ImageType.TabCloseButton: return ImageBrowser.DISPLAYNAME_TABCLOSE;
                case ImageType.TabLockIcon: return ImageBrowser.DISPLAYNAME_TABLOCK;
                default: return ImageBrowser.DISPLAYNAME_SINGLE;
            }
        }

        /// <summary>Only Tab Bar and Desktop Tool images are stretched by their margins.</summary>
        private void EnableMargins() {
            bool enable = SelectedType == ImageType.Tab || SelectedType == ImageType.Desktop;
            foreach(var num in numMargins) {
                num.Enabled = enable;
            }
        }

        private void EnableOK() {
            // Name and author must contain text after trimming, but the keyword is checked
            // untrimmed, so a single space counts.
            buttonOK.Enabled = textName.Text.Trim().Length > 0 && textAuthor.Text.Trim().Length > 0 && textKeyword.Text.Length > 0;
        }

        /// <summary>
        /// Runs before the dialog closes with DialogResult.OK, so the caller finds the item already
        /// filled.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e) {
            item.Name = textName.Text.Trim();
            item.ImageType = SelectedType;
            item.Author = textAuthor.Text.Trim();
            item.Revision = (int)numRevision.Value;
            item.Tag = textTag.Text;
            item.DeleteKey = DriveServiceUtil.ComputeKeyHash(textKeyword.Text);
            // Margins are read only while enabled, that is for Tab or Desktop; for any other type,
            // values typed earlier are dropped in favour of Padding.Empty.
            item.SizingMargin = numMargins[0].Enabled
                ? new Padding((int)numMargins[0].Value, (int)numMargins[1].Value, (int)numMargins[2].Value, (int)numMargins[3].Value)
                : Padding.Empty;
        }
    }
}
