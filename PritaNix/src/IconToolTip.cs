using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The tip of the icon buttons of the bars. Drawn by itself (fOwnerDraw), it takes the
    /// colours of the night mode.
    /// </summary>
    internal sealed class IconToolTip : ToolTip {
        public IconToolTip(bool fOwnerDraw) {
            OwnerDraw = fOwnerDraw;
            Draw += (s, e) => {
                using(SolidBrush brush = new SolidBrush(QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Info))
                using(Pen pen = new Pen(QEnvironment.InNightMode ? ShellColors.Border : SystemColors.InfoText)) {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                    e.Graphics.DrawRectangle(pen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                }
                TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font, e.Bounds, QEnvironment.InNightMode ? ShellColors.Text : SystemColors.InfoText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            };
        }
    }
}
