using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Asks where to make a link to a target and of which kind (Link.CreateFromPath). Each change
    /// is checked through PathValidating, which turns OK on or off; OKClick makes the link, and a
    /// failure is shown while the form stays open.
    /// </summary>
    internal sealed class CreateLinkForm : Form {
        private readonly TextBox textBoxLink, textBoxTarget;
        private readonly ComboBox comboBoxType;
        private readonly Button buttonOK;

        public event EventHandler OKClick;
        public event EventHandler<PathValidatingEventArg> PathValidating;

        public CreateLinkForm(string pathLink, string pathTarget) {
            Text = "EvbeTec";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(420, 150);
            StartPosition = FormStartPosition.Manual;
            textBoxLink = new TextBox { Location = new Point(96, 12), Width = 312, Text = pathLink ?? string.Empty };
            textBoxTarget = new TextBox { Location = new Point(96, 42), Width = 312, Text = pathTarget ?? string.Empty };
            comboBoxType = new ComboBox { Location = new Point(96, 72), Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxType.Items.AddRange(Enum.GetNames(typeof(LinkType)));
            comboBoxType.SelectedIndex = 0;
            buttonOK = new Button { Text = "OK", Location = new Point(252, 114), Size = new Size(75, 24), Enabled = false };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 114), Size = new Size(75, 24) };
            Controls.AddRange(new Control[] {
                new Label { Text = "Link", Location = new Point(12, 15), AutoSize = true }, textBoxLink,
                new Label { Text = "Target", Location = new Point(12, 45), AutoSize = true }, textBoxTarget,
                new Label { Text = "Type", Location = new Point(12, 75), AutoSize = true }, comboBoxType,
                buttonOK, buttonCancel });
            CancelButton = buttonCancel;
            EventHandler validate = (sender, e) => {
                var args = new PathValidatingEventArg(LinkPath, TargetPath, LinkType);
                PathValidating?.Invoke(this, args);
                buttonOK.Enabled = args.OK;
            };
            textBoxLink.TextChanged += validate;
            textBoxTarget.TextChanged += validate;
            comboBoxType.SelectedIndexChanged += validate;
            buttonCancel.Click += (sender, e) => Close();
            buttonOK.Click += (sender, e) => {
                try {
                    OKClick?.Invoke(this, EventArgs.Empty);
                    Close();
                }
                catch(Exception ex) when(ex is LinkException || ex is ArgumentException) {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            };
        }

        public IntPtr OwnerHandle { get; set; }
        public string LinkPath { get { return textBoxLink.Text.Trim(); } }
        public string TargetPath { get { return textBoxTarget.Text.Trim(); } }
        public LinkType LinkType { get { return (LinkType)comboBoxType.SelectedIndex; } }
    }
}
