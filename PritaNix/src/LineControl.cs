/*
 * Draws a heading as its text followed by a two-tone horizontal line, and redraws it when resized
 * or when the text changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A heading: its text, then an etched line to the right end.
    /// </summary>
    internal sealed class LineControl : Control {
        public LineControl() {
            // ResizeRedraw makes a resize repaint the whole control, so the line always reaches
            // the new right edge.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            TabStop = false;
        }

        protected override void OnTextChanged(System.EventArgs e) {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Size textSize = Text.Length > 0 ? TextRenderer.MeasureText(e.Graphics, Text, Font) : Size.Empty;
            // In night mode the shell text colour replaces ForeColor.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, (Height - textSize.Height) / 2), QEnvironment.InNightMode ? ShellColors.Text : ForeColor, TextFormatFlags.NoPrefix);
            // The line starts 4 pixels after the text, at 54 for text 50 pixels wide, or at 0 when
            // there is no text, and sits at half the height.
            int x = textSize.Width + (textSize.Width > 0 ? 4 : 0), y = Height / 2;
            // No line is drawn when the text fills the width; the dark line with a light line
            // under it gives the etched look.
            if(x < Width) {
                e.Graphics.DrawLine(SystemPens.ControlDark, x, y, Width - 1, y);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, x, y + 1, Width - 1, y + 1);
            }
        }
    }
}
