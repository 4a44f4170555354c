using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// A button of the command bar for a command button (ButtonInfo) or a plugin's button, with
    /// the text it puts in Explorer's status bar.
    /// </summary>
    internal class ToolStripButtonSB : ToolStripButton, ICommandButton, IStatusbarTextItem {
        public ToolStripButtonSB(CommandButtonInfo cbi) {
            ButtonInfo = cbi;
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public IMenuCommandItemBasic CommandItem { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Sized and painted as the bars size and paint their command buttons.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize) {
            int fullTextWidth;
            Size size = ToolStripRendererHelper.GetPreferredSize(base.GetPreferredSize(constrainingSize), this, out fullTextWidth);
            FullTextWidth = fullTextWidth;
            return size;
        }

        protected override void OnPaint(PaintEventArgs e) {
            ToolStripEx owner = Owner as ToolStripEx;
            if(!ToolStripRendererHelper.OnPaintToolStripButtonCore(e, this, ButtonInfo, ContextMenued, false, owner != null ? owner.Scaling : DpiManager.SystemScaling)) {
                base.OnPaint(e);
            }
        }
    }
}
