/*
 * Draws menus with rounded corners and a one-pixel border. The whole strip is filled with the
 * border colour, then a rounded region inset by one pixel is filled with the background, leaving
 * the border visible around the curve. Background, border and separator colours switch on night
 * mode, and the base border drawing is suppressed.
 */
using System.Drawing;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    class Win11MenuRenderer : Win10MenuRenderer {
        /// <summary>
        /// Width and height of the ellipse used for the rounded corners.
        /// </summary>
        public const int RoundEllipse = 14;
        protected override Color BackColor {
            get {
                if (QEnvironment.InNightMode) {
                    return ShellColors.Light;
                }
                else {
                    return Color.FromArgb(249, 249, 249);
                }
            }
        }
        Color Border {
            get {
                if (QEnvironment.InNightMode) {
                    return ShellColors.Border;
                }
                else {
                    return Color.FromArgb(228, 228, 228);
                }
            }
        }
        protected override Color Separator {
            get {
                if (QEnvironment.InNightMode) {
                    return ShellColors.Border;
                }
                else {
                    return base.Separator;
                }
            }
        }
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            using(var brush = new SolidBrush(this.Border)) {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
            // The region runs from (1, 1) to (Width - 1, Height - 1), so one pixel of border
            // colour shows on each side. The GDI region handle is deleted after the managed Region
            // has been created from it.
            var hRgn = PInvoke.CreateRoundRectRgn(1, 1, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1, RoundEllipse, RoundEllipse);
            using(var region = Region.FromHrgn(hRgn))
            using (var brush = new SolidBrush(BackColor)) {
                PInvoke.DeleteObject(hRgn);
                e.Graphics.FillRegion(brush, region);
            }
        }
        /// <summary>
        /// Left empty so that the base renderer's border does not paint over the rounded shape.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
        }
        protected override int ArrowOSFactor => 4;
        protected override int SelectionBackgroundOSFactor => 4;
    }
}
