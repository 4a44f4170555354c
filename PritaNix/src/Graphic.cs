using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Drawing helpers. This part of the class is also compiled into 001 EvbeTec (its image browser
    /// draws its selection the same way), so it uses nothing but the framework; the rest of Graphic
    /// lives in the other part of the class.
    /// </summary>
    internal static partial class Graphic {
        /// <summary>
        /// Draws the image into rect as nine pieces: the corners as they are, the edges stretched
        /// along their length, and the middle stretched both ways.
        /// </summary>
        public static void DrawImageWithSizingMargin(Image img, Graphics g, Padding margin, Rectangle rect) {
            if(img == null || rect.Width <= 0 || rect.Height <= 0) {
                return;
            }
            int[] srcX = { 0, margin.Left, img.Width - margin.Right, img.Width };
            int[] srcY = { 0, margin.Top, img.Height - margin.Bottom, img.Height };
            int[] dstX = { rect.Left, rect.Left + margin.Left, rect.Right - margin.Right, rect.Right };
            int[] dstY = { rect.Top, rect.Top + margin.Top, rect.Bottom - margin.Bottom, rect.Bottom };
            InterpolationMode im = g.InterpolationMode;
            PixelOffsetMode pm = g.PixelOffsetMode;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            using(ImageAttributes ia = new ImageAttributes()) {
                ia.SetWrapMode(WrapMode.TileFlipXY);
                for(int y = 0; y < 3; y++) {
                    for(int x = 0; x < 3; x++) {
                        Rectangle src = Rectangle.FromLTRB(srcX[x], srcY[y], srcX[x + 1], srcY[y + 1]);
                        Rectangle dst = Rectangle.FromLTRB(dstX[x], dstY[y], dstX[x + 1], dstY[y + 1]);
                        if(src.Width > 0 && src.Height > 0 && dst.Width > 0 && dst.Height > 0) {
                            g.DrawImage(img, dst, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, ia);
                        }
                    }
                }
            }
            g.InterpolationMode = im;
            g.PixelOffsetMode = pm;
        }
    }
}
