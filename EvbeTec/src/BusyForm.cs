using System.Drawing;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// A small modeless window over its owner that says which network action is going on.
    /// </summary>
    internal sealed class BusyForm : Form {
        private static readonly string[] ActionTexts = {
            "Loading the list from the server...", "Uploading...", "Downloading...", "Deleting..."
        };
        private readonly Label label = new Label();

        public BusyForm() {
            this.Font = new Font("Segoe UI", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(280, 60);
            this.Text = "EvbeTec";
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(label);
        }

        /// <summary>Shows the text of the action, centred over the owner.</summary>
        public void Show(IWin32Window owner, NetworkAction action) {
            label.Text = ActionTexts[(int)action];
            Form form = owner as Form;
            if(form != null) {
                this.Location = new Point(form.Left + (form.Width - this.Width) / 2, form.Top + (form.Height - this.Height) / 2);
            }
            Show(owner);
        }
    }
}
