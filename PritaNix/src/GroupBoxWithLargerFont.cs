/*
 * Draws a group box whose caption uses a font 1.25 times the size of the control's font, and moves
 * the area for child controls down by the extra height that font needs. DisplayRectangle and
 * OnPaint each build their own caption font and dispose it, so no font is kept between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A group box whose caption is drawn a quarter larger than its font; the controls inside keep
    /// the font.
    /// </summary>
    internal sealed class GroupBoxWithLargerFont : GroupBox {
        private Font CreateCaptionFont() {
            return new Font(Font.FontFamily, Font.Size * 1.25f, Font.Style, Font.Unit);
        }

        public override Rectangle DisplayRectangle {
            get {
                Rectangle rect = base.DisplayRectangle;
                using(Font font = CreateCaptionFont()) {
                    // The extra height is the caption font's height minus the control font's
                    // height. For example, 16 px against 13 px gives 3, so children start 3 px
                    // lower and the area loses 3 px, never going below 0.
                    int extra = font.Height - Font.Height;
                    return new Rectangle(rect.X, rect.Y + extra, rect.Width, Math.Max(0, rect.Height - extra));
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            using(Font font = CreateCaptionFont()) {
                Size textSize = TextRenderer.MeasureText(e.Graphics, Text, font);
                // The frame's top edge runs through the middle of the caption, so the text sits on
                // the border line.
                int top = textSize.Height / 2;
                using(Pen pen = new Pen(QEnvironment.InNightMode ? ShellColors.Border : SystemColors.ControlDark)) {
                    e.Graphics.DrawRectangle(pen, 0, top, Width - 1, Height - top - 1);
                }
                if(Text.Length > 0) {
                    // The caption starts 6 px in and is clipped to the width minus 12. Filling it
                    // with BackColor first erases the frame line behind the text.
                    Rectangle rectText = new Rectangle(6, 0, Math.Min(textSize.Width, Width - 12), textSize.Height);
                    using(SolidBrush brush = new SolidBrush(BackColor)) {
                        e.Graphics.FillRectangle(brush, rectText);
                    }
                    TextRenderer.DrawText(e.Graphics, Text, font, rectText, ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
