using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PritaNix {
    /// <summary>
    /// A row of equal images cut from one strip bitmap; the strip keeps the cut images and
    /// disposes them with itself.
    /// </summary>
    internal sealed class ImageStrip : IDisposable {
        private Bitmap[] images;

        /// <summary>
        /// Cells of cellSize from the left. A strip without alpha (fAlpha false) keeps magenta as
        /// its transparent colour, as bitmap strips do.
        /// </summary>
        public ImageStrip(Bitmap bmp, Size cellSize, bool fAlpha) {
            Cut(bmp, cellSize, cellSize, fAlpha ? Color.Empty : Color.Magenta);
        }

        /// <summary>
        /// Square cells of size / factor px in the strip, each scaled to size px; the
        /// transparent colour (if not empty) becomes transparent.
        /// </summary>
        public ImageStrip(Bitmap bmp, int size, float factor, Color transparentColor) {
            int source = (int)Math.Round(size / factor);
            Cut(bmp, new Size(source, source), new Size(size, size), transparentColor);
        }

        private void Cut(Bitmap bmp, Size source, Size size, Color transparentColor) {
            int count = source.Width > 0 ? bmp.Width / source.Width : 0;
            images = new Bitmap[count];
            for(int i = 0; i < count; i++) {
                Bitmap cell = new Bitmap(size.Width, size.Height);
                using(Graphics g = Graphics.FromImage(cell)) {
                    g.InterpolationMode = source == size ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(bmp, new Rectangle(Point.Empty, size), new Rectangle(i * source.Width, 0, source.Width, source.Height), GraphicsUnit.Pixel);
                }
                if(transparentColor != Color.Empty) {
                    cell.MakeTransparent(transparentColor);
                }
                images[i] = cell;
            }
        }

        /// <summary>
        /// The image at the index, or null past the end of the strip.
        /// </summary>
        public Bitmap this[int index] {
            get { return index >= 0 && index < images.Length ? images[index] : null; }
        }

        public void Dispose() {
            foreach(Bitmap bmp in images) {
                bmp.Dispose();
            }
            images = new Bitmap[0];
        }
    }
}
