using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A separator of the bars and menus. An emphasized one stands for a heading (an empty
    /// group); ContextMenued is set while its context menu is shown.
    /// </summary>
    internal sealed class ToolStripSeparatorEx : ToolStripSeparator {
        public ToolStripSeparatorEx() {
        }

        public ToolStripSeparatorEx(bool fEmphasized) {
            Emphasized = fEmphasized;
        }

        public bool Emphasized { get; set; }

        public bool ContextMenued { get; set; }
    }
}
