using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The renderer of the bars' tool strips (versatile bar, command bar): no border of their own
    /// over the rebar, the night-mode separator line and greyed images of disabled items.
    /// </summary>
    internal sealed class ToolbarRenderer : ToolStripSystemRenderer {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e) {
            if(QEnvironment.InNightMode && e.Item is ToolStripSeparator separator) {
                ToolStripRendererHelper.DrawSeparatorInNightMode(separator, new PaintEventArgs(e.Graphics, e.Item.ContentRectangle), e.Vertical);
            }
            else {
                base.OnRenderSeparator(e);
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e) {
            if(e.Item.Enabled) {
                base.OnRenderItemImage(e);
            }
            else {
                ToolStripRendererHelper.DrawDisabledImage(e);
            }
        }
    }
}
