using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// A check box hosted as a tool strip item, e.g. in a MenuStrip. Text, Size, Margin and
    /// BackColor are the host's, which hands them on to the check box.
    /// </summary>
    internal sealed class ToolStripCheckBox : ToolStripControlHost {
        public ToolStripCheckBox()
            : base(new CheckBox()) {
        }

        public bool Checked {
            get {
                return ((CheckBox)Control).Checked;
            }
            set {
                ((CheckBox)Control).Checked = value;
            }
        }
    }
}
