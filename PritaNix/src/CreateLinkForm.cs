/*
 * A dialog that takes a link's path and kind for a given target, leaving the decision to accept
 * and the making of the link to its handlers. Each edit of the path, each change of kind and the
 * first showing build a PathValidatingEventArg and raise PathValidating, and OK is enabled only
 * when a handler sets its OK. Pressing OK raises OKClick: when it returns, the form closes; when
 * it throws, the message is shown and the form stays open for another try. Closing the form
 * disposes it.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Makes a link (symbolic link, junction or hard link) to a target: the user gives the link's
    /// path and kind. PathValidating decides whether OK may be pressed; OKClick makes the link.
    /// </summary>
    internal sealed class CreateLinkForm : Form {
        private readonly TextBox tbLink = new TextBox { Width = 360 };
        private readonly ComboBox cmbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        /// <summary>
        /// OK starts disabled and stays so until the first validation on showing.
        /// </summary>
        private readonly Button btnOK = new Button { Text = "OK", AutoSize = true, Enabled = false };

        public event EventHandler OKClick;
        public event EventHandler<PathValidatingEventArg> PathValidating;

        public CreateLinkForm(string pathLink, string pathTarget) {
            TargetPath = pathTarget;
            Text = "Create link";
            Font = Graphic.CreateDefaultFont();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Enum.GetNames lists the names in order of their values, so the cast in LinkType
            // gives the chosen kind only while those values run 0, 1, 2 and so on.
            cmbType.Items.AddRange(Enum.GetNames(typeof(LinkType)));
            cmbType.SelectedIndex = 0;
            // The default link sits beside the target: "C:\a\b\" is trimmed to "C:\a\b", giving
            // "C:\a" and "b", so "C:\a\b - link". The trim keeps a trailing slash from making the
            // file name empty. A null target gives an empty path.
            tbLink.Text = pathLink ?? (pathTarget == null ? string.Empty : Path.Combine(Path.GetDirectoryName(pathTarget.TrimEnd('\\', '/')) ?? string.Empty, Path.GetFileName(pathTarget.TrimEnd('\\', '/')) + " - link"));
            var btnCancel = new Button { Text = "Cancel", AutoSize = true };
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[] { new Label { Text = pathTarget, AutoSize = true }, tbLink, cmbType, buttons });
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            tbLink.TextChanged += (s, e) => Validate();
            cmbType.SelectedIndexChanged += (s, e) => Validate();
            btnOK.Click += (s, e) => {
                try {
                    // With no OKClick handler nothing is made and the form just closes.
                    OKClick?.Invoke(this, EventArgs.Empty);
                    Close();
                }
                catch(Exception ex) {
                    MessageForm.Show(Handle, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            };
            btnCancel.Click += (s, e) => Close();
            // A closed form is disposed, so it cannot be shown again.
            FormClosed += (s, e) => Dispose();
        }

        public string LinkPath {
            get { return tbLink.Text; }
        }

        public string TargetPath { get; private set; }

        public LinkType LinkType {
            get { return (LinkType)cmbType.SelectedIndex; }
        }

        /// <summary>
        /// The window the link is made for (its owner when shown).
        /// </summary>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// Hides Control.Validate; the handlers above call this one, which only sets the OK
        /// button's state.
        /// </summary>
        private new void Validate() {
            var e = new PathValidatingEventArg(LinkPath, TargetPath, LinkType);
            PathValidating?.Invoke(this, e);
            btnOK.Enabled = e.OK;
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            // Runs once on showing so OK reflects the initial path before any edit.
            Validate();
        }
    }
}
