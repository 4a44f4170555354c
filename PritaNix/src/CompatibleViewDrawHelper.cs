/*
 * Paints list item backgrounds and focus outlines onto a raw device context, choosing at each call
 * between right-to-left helpers, a plain one-pixel outline and a bitmap frame according to
 * environment and config flags.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace PritaNix {
    internal static class CompatibleViewDrawHelper {
        private const float factor_deepcolor = 0.9775f;
        public static Color GridLineColor = Color.FromArgb(20, 0, 113, 239);

        /// <summary>
        /// Color is a Win32 color value converted with ColorTranslator; right-to-left layouts go
        /// through the RTL fill helper, others through GDI+ on the hdc, and fRemoveEdge fills
        /// without the corners.
        /// </summary>
        public static void DrawItemBackground(IntPtr hdc, Rectangle rct, int color, bool fRemoveEdge = false) {
            if(QEnvironment.RightToLeft) {
                Graphic.FillRectangleRTL(hdc, ColorTranslator.FromWin32(color), rct, true, fRemoveEdge);
                return;
            }
            using(var g = Graphics.FromHdc(hdc))
            using(var br = new SolidBrush(ColorTranslator.FromWin32(color))) {
                if(fRemoveEdge) {
                    Graphic.FillRectangleWithoutCorners(g, br, rct);
                }
                else {
                    g.FillRectangle(br, rct);
                }
            }
        }
        public static void DrawFocusRectangle(IntPtr hdc, Rectangle rct, bool fSelected = false) {
            // With this setting on, no focus rectangle is drawn at all.
            if(Config.Bool(Scts.NoOriginalFocusRectangle)) {
                return;
            }
            using(var g = Graphics.FromHdc(hdc)) {
                // Shrinking width and height by 1 keeps the one-pixel outline's right and bottom
                // lines inside rct; night mode uses the shell selection color, otherwise selected
                // items get the darker blue.
                if(QEnvironment.RightToLeft || QEnvironment.LaterThan7) {
                    rct.Height -= 1;
                    rct.Width -= 1;
                    Color color;
                    if(QEnvironment.InNightMode) {
                        color = ShellColors.ViewSelection;
                    }
                    else if(fSelected) {
                        color = Color.FromArgb(136, 192, 238);
                    }
                    else {
                        color = Color.FromArgb(153, 209, 255);
                    }
                    Graphic.DrawRectangleRTL(hdc, rct, color, QEnvironment.RightToLeft);
                    return;
                }
                // Otherwise a focus bitmap is stretched over rct with a 3-pixel sizing margin on
                // every side.
                using(var bmp = Resources_Image.focusRectangle7) {
                    Graphic.DrawImageWithSizingMargin(bmp, g, new Padding(3), rct);
                }
            }
        }
    }
}
