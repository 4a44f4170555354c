using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The renderer of the bars' tool strips: no background or border of its own (the bar paints
    /// its background), and in night mode the separators and texts in the shell's colours.
    /// </summary>
    internal sealed class ToolbarRenderer : ToolStripSystemRenderer {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            if(QEnvironment.InNightMode) {
                using(SolidBrush brush = new SolidBrush(ShellColors.Default)) {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e) {
            if(QEnvironment.InNightMode) {
                var bounds = new Rectangle(Point.Empty, e.Item.Size);
                ToolStripRendererHelper.DrawSeparatorInNightMode((ToolStripSeparator)e.Item, new PaintEventArgs(e.Graphics, bounds), e.Vertical);
                return;
            }
            base.OnRenderSeparator(e);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
            if(QEnvironment.InNightMode && e.Item.Enabled) {
                e.TextColor = ShellColors.Text;
            }
            base.OnRenderItemText(e);
        }
    }
}
