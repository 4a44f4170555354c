/*
 * Loads a user-chosen image file and paints it as the background of a rebar control in a layout
 * chosen by configuration. The image is loaded lazily on the first Draw and kept, with a texture
 * brush for tiling, until Dispose or the next CreateRebarImage. Draw reports whether it painted
 * the image; it returns false when no image could be loaded, leaving painting to the caller.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed class ToolbarImageHelper : IDisposable {
        /// <summary>
        /// Copy of the file's image, made so the file-backed bitmap can be disposed at once.
        /// </summary>
        private Bitmap bmpRebar;
        private TextureBrush textureBrushRebar;
        private bool disposed;

        /// <summary>
        /// Repeated calls after the first do nothing.
        /// </summary>
        public void Dispose() {
            if(!disposed) {
                disposed = true;
                ClearBitmaps();
            }
        }
        private void ClearBitmaps() {
            if(this.bmpRebar != null) {
                this.bmpRebar.Dispose();
                this.bmpRebar = null;
            }
            if(this.textureBrushRebar != null) {
                this.textureBrushRebar.Dispose();
                this.textureBrushRebar = null;
            }
        }
        /// <summary>
        /// Any failure is swallowed and leaves the fields null, so Draw returns false. Magenta
        /// becomes transparent only for .bmp files.
        /// </summary>
        public void CreateRebarImage() {
            ClearBitmaps();
            try {
                if(File.Exists(Config.Path_RebarImage)) {
                    using(Bitmap image = new Bitmap(Config.Path_RebarImage)) {
                        this.bmpRebar = new Bitmap(image, image.Size);
                        if(string.Equals(PathString.GetExtension(Config.Path_RebarImage), ".bmp", StringComparison.OrdinalIgnoreCase)) {
                            this.bmpRebar.MakeTransparent(Color.Magenta);
                        }
                        this.textureBrushRebar = new TextureBrush(this.bmpRebar);
                    }
                }
            }
            catch {
            }
        }
        /// <summary>
        /// Background first: a non-transparent backColor fills the rectangle; a transparent one
        /// lets the default procedure paint the message instead. The image is then drawn over it.
        /// </summary>
        public unsafe bool Draw(Graphics g, Rectangle rectangle, ref Message msg, DefWndProc processByDefaultProc, Color backColor) {
            if(this.bmpRebar == null) {
                CreateRebarImage();
            }
            if(this.bmpRebar != null) {
                if(backColor != Color.Transparent) {
                    using(SolidBrush brush = new SolidBrush(backColor)) {
                        g.FillRectangle(brush, rectangle);
                    }
                }
                else if(processByDefaultProc != null) {
                    processByDefaultProc(ref msg);
                }
                // Mode 0 tiles with the brush, mode 1 draws the image once at natural size from
                // the top-left, mode 3 stretches one copy over each band, and other values stretch
                // it over the whole rectangle.
                switch(Config.Get(Scts.RebarBackgroundImageMode)) {
                    case 0:
                        if(this.textureBrushRebar == null) {
                            this.textureBrushRebar = new TextureBrush(this.bmpRebar);
                        }
                        g.FillRectangle(this.textureBrushRebar, rectangle);
                        break;
                    case 1:
                        Rectangle imgSize = new Rectangle(Point.Empty, this.bmpRebar.Size);
                        g.DrawImage(this.bmpRebar, imgSize, imgSize, GraphicsUnit.Pixel);
                        break;
                    case 3:
                        {
                            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                            int count = (int)Interop.PInvoke.SendMessage(msg.HWnd, (uint)Interop.RB.GETBANDCOUNT, IntPtr.Zero, IntPtr.Zero);
                            // Single structs are allocated on the stack once and reused for every
                            // band; cbSize must be set before the band info query.
                            Interop.RECT* bRect = stackalloc Interop.RECT[1];
                            Interop.RECT* cRect = stackalloc Interop.RECT[1];
                            Interop.REBARBANDINFO* rbbi = stackalloc Interop.REBARBANDINFO[1];
                            (*rbbi).cbSize = sizeof(Interop.REBARBANDINFO);
                            (*rbbi).fMask = Interop.RBBIM.STYLE;
                            for(int i = 0; i < count; i++) {
                                Interop.PInvoke.SendMessage(msg.HWnd, (uint)Interop.RB.GETBANDINFOW, (void*)i, rbbi);
                                // Bands with style bit 0x8 set, or whose rectangle cannot be read,
                                // get no image.
                                if(((uint)(*rbbi).fStyle & 0x8) == 0 && Interop.PInvoke.SendMessage(msg.HWnd, (uint)Interop.RB.GETRECT, (void*)i, bRect) != IntPtr.Zero) {
                                    // The rectangle's left edge moves left by the band's left
                                    // border width, e.g. left 20 with border 10 draws from 10.
                                    Interop.PInvoke.SendMessage(msg.HWnd, (uint)Interop.RB.GETBANDBORDERS, (void*)i, cRect);
                                    (*bRect).left -= (*cRect).left;
                                    g.DrawImage(this.bmpRebar, (*bRect).ToRectangle());
                                }
                            }
                            break;

                        }
                    default:
                        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                        g.DrawImage(bmpRebar, rectangle);
                        break;
                }
                return true;
            }
            return false;
        }
    }
}
