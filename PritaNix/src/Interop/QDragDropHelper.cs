/*
 * Wraps the shell's drag-and-drop helper object for this program's drag sources and drop targets.
 * One DragDropHelper instance is cast on demand to the drop-target or drag-source helper
 * interface. On the source side it can set a drag image from a Bitmap, converted to a GDI bitmap,
 * and enable drop descriptions. Static methods build a file drop description for a target and
 * divide a hovered rectangle into Near, Center and Far zones, mirroring the horizontal zones for
 * right-to-left layout. Dispose releases the bitmap and the COM references.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix.Interop {
    internal sealed class QDragDropHelper : IDisposable {
        private DragDropHelper dragDropHelper;
        private IDropTargetHelper dropTargetHelper;
        private IDragSourceHelper2 dragSourceHelper;
        private Bitmap bmp;
        private bool disposed;

        public QDragDropHelper() {
            dragDropHelper = new DragDropHelper();
        }
        public QDragDropHelper(Bitmap bmpDragImage)
            : this() {
            // From here on this object owns the bitmap and disposes it in Dispose.
            bmp = bmpDragImage;
        }

        public IDropTargetHelper DropTargetHelper {
            get {
                // The cast is done on first access and cached; it is null when the helper object
                // does not support the interface.
                if(dropTargetHelper == null) {
                    dropTargetHelper = dragDropHelper as IDropTargetHelper;
                }
                return dropTargetHelper;
            }
        }

        /// <summary>
        /// Returns true only when a bitmap was supplied, the source helper is available and the
        /// shell accepted the image; any exception is swallowed and reported as false.
        /// </summary>
        public bool InitializeFromBitmap(IDataObject dataObject, Point pntOffSet, int colorKey, IntPtr hwnd) {
            try {
                if(bmp != null) {
                    CreateSourceHelper();
                    if(dragSourceHelper != null) {
                        SHDRAGIMAGE shdi = new SHDRAGIMAGE();
                        shdi.sizeDragImage = bmp.Size;
                        shdi.ptOffset = pntOffSet;
                        shdi.hbmpDragImage = CreateHBitmap(bmp, hwnd);
                        shdi.crColorKey = unchecked((int)0xFFFFFFFF);
                        if(dragSourceHelper.InitializeFromBitmap(ref shdi, dataObject) != MCR.S_OK) {
                            // The GDI bitmap is deleted here only when the call fails.
                            if(shdi.hbmpDragImage != IntPtr.Zero) {
                                PInvoke.DeleteObject(shdi.hbmpDragImage);
                            }
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch(Exception) {
            }
            return false;
        }

        /// <summary>
        /// Draws the Bitmap into a device-dependent bitmap compatible with the window's DC. The old
        /// bitmap is selected back into the memory DC before that DC is deleted, and the window DC
        /// is released; the caller owns the returned handle.
        /// </summary>
        private static IntPtr CreateHBitmap(Bitmap bmp, IntPtr hwnd) {
            IntPtr hdc = PInvoke.GetDC(hwnd);
            IntPtr memDC = PInvoke.CreateCompatibleDC(hdc);
            IntPtr hBmp = PInvoke.CreateCompatibleBitmap(hdc, bmp.Width, bmp.Height);
            IntPtr oldBmp = PInvoke.SelectObject(memDC, hBmp);
            using(Graphics g = Graphics.FromHdc(memDC)) {
                g.DrawImage(bmp, Point.Empty);
            }
            PInvoke.SelectObject(memDC, oldBmp);
            PInvoke.DeleteDC(memDC);
            PInvoke.ReleaseDC(hwnd, hdc);

            return hBmp;
        }

        public void EnableDescription() {
            CreateSourceHelper();
            if(dragSourceHelper != null) {
                // Does nothing when the helper object does not support IDragSourceHelper2.
                dragSourceHelper.SetFlags(1);
            }
        }

        /// <summary>
        /// Chooses the message text from the effect and always puts the target's display name in
        /// szInsert.
        /// </summary>
        public static DROPDESCRIPTION CreateFileDropDescription(ItemIDList idlTarget, DragDropEffects effects) {
            DROPDESCRIPTION ddsc = new DROPDESCRIPTION();
            using(ShellItem target = new ShellItem(idlTarget, false)) {
                switch(effects) {
                    case DragDropEffects.Copy:
                        ddsc.szMessage = StringResources.CopyTo;
                        break;
                    case DragDropEffects.Move:
                        ddsc.szMessage = StringResources.MoveTo;
                        break;
                    case DragDropEffects.Link:
                        ddsc.szMessage = StringResources.LinkIn;
                        break;
                    // Copy plus Link shows the open-with text for a non-folder file whose
                    // extension is a pure executable, and the copy text otherwise; in both cases
                    // the image type is reported as Copy.
                    case DragDropEffects.Copy | DragDropEffects.Link:
                        if(target.HasPath && PathString.IsPureExecutable(PathString.GetExtension(target.Path)) && !target.IsFolder) {
                            ddsc.szMessage = StringResources.OpenWith;
                        }
                        else {
                            ddsc.szMessage = StringResources.CopyTo;
                        }
                        effects = DragDropEffects.Copy;
                        break;
                    // Any other combination, such as None or Copy plus Move, uses the copy text
                    // while type keeps the combined value.
                    default:
                        ddsc.szMessage = StringResources.CopyTo;
                        break;
                }
                // The effect is converted to the image type by a numeric cast.
                ddsc.type = (DROPIMAGETYPE)effects;
                ddsc.szInsert = target.DisplayName;
            }
            return ddsc;
        }

        private void CreateSourceHelper() {
            if(dragSourceHelper == null) {
                dragSourceHelper = dragDropHelper as IDragSourceHelper2;
            }
        }

        #region IDisposable
        ~QDragDropHelper() {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing) {
            if(!disposed) {
                disposed = true;

                if(bmp != null) {
                    bmp.Dispose();
                    bmp = null;
                }
                if(dragDropHelper != null) {
                    Marshal.ReleaseComObject(dragDropHelper);
                    dragDropHelper = null;
                }
                if(dropTargetHelper != null) {
                    Marshal.ReleaseComObject(dropTargetHelper);
                    dropTargetHelper = null;
                }
                if(dragSourceHelper != null) {
                    Marshal.ReleaseComObject(dragSourceHelper);
                    dragSourceHelper = null;
                }
            }
        }
        #endregion

        public static DragOverPart MakeVerticalDragOverPart(Rectangle rct, int y) {
            // Splits the height into fifths. With Top 0 and Height 100, y = 10 gives Near (top
            // fifth), y = 50 gives Center, and y = 85 gives Far because Bottom - y = 15 is not
            // above 20.
            if(rct.Bottom - y > (rct.Height / 5)) {
                if(y - rct.Top >= (rct.Height / 5)) {
                   return DragOverPart.Center;
                }
                return DragOverPart.Near;
            }
            return DragOverPart.Far;
        }
        public static DragOverPart MakeHorizontalDragOverPart(Rectangle rct, int x) {
            // The same fifths apply across the width, but under right-to-left the left edge is Far
            // and the right edge is Near.
            if(QEnvironment.RightToLeft) {
                if(rct.Right - x > (rct.Width / 5)) {
                    if(x - rct.Left >= (rct.Width / 5)) {
                        return DragOverPart.Center;
                    }
                    return DragOverPart.Far;
                }
                return DragOverPart.Near;
            }
            else {
                if(rct.Right - x > (rct.Width / 5)) {
                    if(x - rct.Left >= (rct.Width / 5)) {
                        return DragOverPart.Center;
                    }
                    return DragOverPart.Near;
                }
                return DragOverPart.Far;
            }
        }

        public static DragOverPart MakeDragOverPart(Rectangle rct, Point pnt, bool fVertical) {
            if(!fVertical) {
                return MakeHorizontalDragOverPart(rct, pnt.X);
            }
            else {
                return MakeVerticalDragOverPart(rct, pnt.Y);
            }
        }
        /// <summary>
        /// Uses halves instead of fifths, so there is no Center. With Top 0 and Height 100, y = 49
        /// gives Near and y = 50 gives Far, since Bottom - y = 50 is not above 50.
        /// </summary>
        public static DragOverPart MakeDragOverPartNoCenter(Rectangle rct, Point pnt, bool fVertival) {
            if(fVertival) {
                if(rct.Bottom - pnt.Y > rct.Height / 2) {
                    return DragOverPart.Near;
                }
                return DragOverPart.Far;
            }
            if(QEnvironment.RightToLeft) {
                if(rct.Right - pnt.X > rct.Width / 2) {
                    return DragOverPart.Far;
                }
                return DragOverPart.Near;
            }
            if(rct.Right - pnt.X > rct.Width / 2) {
                return DragOverPart.Near;
            }
            return DragOverPart.Far;
        }
    }
}
