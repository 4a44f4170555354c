/*
 * Shows a picture with text and status marks painted over it. Each of the four properties stores
 * its value and calls Invalidate, so the next OnPaint redraws with the new state. OnPaint draws
 * the base picture first, then the info text with a one-pixel black shadow, then the marks in
 * slots running leftward from the right edge. DisposeImage lets the owner free the current bitmap
 * without the box keeping a reference to a disposed image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The picture of the full-screen player with its information drawn over it: the info text
    /// at the top left, and marks for a paused slide show, a locked player and a picture turned
    /// by its EXIF orientation.
    /// </summary>
    internal sealed class PictureInfoPanel : PictureBox {
        private string infoText = string.Empty;
        private bool fPaused;
        private bool fLocked;
        private ExifOrientaion orientation = ExifOrientaion.Horizontal;

        public PictureInfoPanel() {
            // Double buffering with all painting in WM_PAINT keeps the overlay from flickering
            // each time a property change invalidates the control.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public string InfoText {
            get { return infoText; }
            // Null is stored as empty so OnPaint can test Length without a null check.
            set { infoText = value ?? string.Empty; Invalidate(); }
        }

        public bool Paused {
            get { return fPaused; }
            set { fPaused = value; Invalidate(); }
        }

        public bool Locked {
            get { return fLocked; }
            set { fLocked = value; Invalidate(); }
        }

        public ExifOrientaion Orientation {
            get { return orientation; }
            set { orientation = value; Invalidate(); }
        }

        /// <summary>
        /// Disposes the shown picture and shows none.
        /// </summary>
        public void DisposeImage() {
            Image image = Image;
            // Image is cleared before disposing, so the box never paints a disposed image.
            Image = null;
            if(image != null) {
                image.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
            Graphics g = pe.Graphics;
            if(infoText.Length > 0) {
                // An 8-pixel margin on every side; the text wraps at word breaks inside it.
                Rectangle rect = new Rectangle(8, 8, Width - 16, Height - 16);
                // Drawing the text first in black, one pixel down and right, and then in white
                // gives a shadow that stays readable over light and dark pictures; NoPrefix keeps
                // ampersands literal.
                TextRenderer.DrawText(g, infoText, Font, new Rectangle(rect.X + 1, rect.Y + 1, rect.Width, rect.Height), Color.Black, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
                TextRenderer.DrawText(g, infoText, Font, rect, Color.White, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            }
            // Marks fill 24-pixel slots from the right edge leftward, and each shown mark moves x
            // one slot left. With a width of 800, the rotation mark sits at 776, the lock at 752
            // and the pause mark at 728. A hidden mark leaves no gap.
            int x = Width - 24;
            if(orientation != ExifOrientaion.Horizontal) {
                // Any orientation other than Horizontal, Rotate90 or Rotate180 gets the 270 image;
                // each bitmap is disposed right after drawing.
                using(Bitmap bmp = orientation == ExifOrientaion.Rotate90 ? Resources_Image.rotate90 : orientation == ExifOrientaion.Rotate180 ? Resources_Image.rotate180 : Resources_Image.rotate270) {
                    g.DrawImage(bmp, x, 0, 24, 24);
                }
                x -= 24;
            }
            if(fLocked) {
                using(Bitmap bmp = Resources_Image.mediaLock11) {
                    // The 11-pixel mark is inset 6 pixels into its 24-pixel slot.
                    g.DrawImage(bmp, x + 6, 6, 11, 11);
                }
                x -= 24;
            }
            if(fPaused) {
                using(Bitmap bmp = Resources_Image.mediaPause11) {
                    g.DrawImage(bmp, x + 6, 6, 11, 11);
                }
            }
        }
    }
}
