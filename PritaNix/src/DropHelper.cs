/*
 * Shows two borderless layered windows next to a shell item, one offering Copy and one offering
 * Move, so that items dragged onto them are copied or moved into the folder that the item stands
 * for. DropHelper owns both DropHelperForm instances. Its Show turns the item into a folder ID
 * list, places the forms by the item's screen rectangle and view mode, and then shows them. The
 * forms report drops, drag-leaves and clicks back through events. Each form paints itself by
 * passing a cached bitmap to UpdateLayeredWindow, and switches to a highlighted bitmap while a
 * drag hovers over it. StripeTableLayoutPanel is a separate table panel that tints even-numbered
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    sealed partial class DropHelperForm : Form {
        // Normal Fields
        private QDropTarget dropTarget;
        /// <summary>
        /// Selects the small image set. Show stores it before RefreshImage runs, so getCachedImage
        /// reads the matching cache slot.
        /// </summary>
        private bool fSmall;
        /// <summary>
        /// Unscaled base sizes. HelperLargeSize and HelperSmallSize scale them, and createImage may
        /// widen them further to fit the label text.
        /// </summary>
        private static readonly Size baseLargeImageSize = new Size(78, 48);
        private static readonly Size baseSmalImageSize = new Size(64, 32);

        // GDI+ Stuff
        private static readonly Color HotColor = Color.FromArgb(214, 232, 254);
        /// <summary>
        /// Lazily built images, one for each combination of large/small, copy/move and hot/normal.
        /// getCachedImage fills them and Dispose releases them.
        /// </summary>
        private Bitmap bmpCopyNormal;
        private Bitmap bmpCopyHot;
        private Bitmap bmpMoveNormal;
        private Bitmap bmpMoveHot;
        private Bitmap bmpCopyNormalSmall;
        private Bitmap bmpCopyHotSmall;
        private Bitmap bmpMoveNormalSmall;
        private Bitmap bmpMoveHotSamll;
        private const float FontSize = 12.0f, SmallFontSize = 10.5f;

        /// <summary>
        /// Handled by the owning DropHelper. HelperDrop passes on the original drag arguments so
        /// the handler can read the dropped data.
        /// </summary>
        public event EventHandler<QDragEventArgs> HelperDrop;
        public event EventHandler HelperDragLeave;
        public event EventHandler HelperClick;


        /// <summary>
        /// fCopy fixes for the form's whole life whether it offers copy or move, which selects both
        /// its images and the drag effect it reports.
        /// </summary>
        public DropHelperForm(bool fCopy) {
            InitializeComponent();
            Copy = fCopy;
        }

        /// <summary>
        /// The layered style means the window's pixels come only from UpdateLayeredWindow in
        /// SetLayeredWindow, not from normal painting.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x80000;     // WS_EX_LAYERED
                return createParams;
            }
        }

        /// <summary>
        /// Showing the form does not take activation away from the window where the drag is
        /// happening.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get { return true; }
        }

        /// <summary>
        /// The drop target is registered here because it needs the window handle, which does not
        /// exist yet in the constructor.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            dropTarget = new QDropTarget(this, true);
            dropTarget.DragEnter += dropTarget_DragEnter;
            dropTarget.DragOver += dropTarget_DragOver;
            dropTarget.DragLeave += dropTarget_DragLeave;
            dropTarget.Drop += dropTarget_Drop;
            base.OnHandleCreated(e);
        }

        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                // A mouse press is answered so that the window stays inactive and the click is
                // thrown away, then HelperClick is raised. DropHelper responds to it by hiding
                // both forms.
                case W32.WM_MOUSEACTIVATE:
                    m.Result = (IntPtr)4; // MA_NOACTIVATEANDEAT
                    if(HelperClick != null) {
                        HelperClick(this, EventArgs.Empty);
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Switches to the hot image, then accepts the drag only if the data offers at least one of
        /// the shell ID list, file drop or tab formats. Continue set to false rejects the drag.
        /// </summary>
        private void dropTarget_DragEnter(object sender, QDragEventArgs e) {
            RefreshImage(true);
            ushort format;
            e.Continue = e.Data.QueryDataFormats(new ushort[] { ClipboardFormats.ShellIDList, ClipboardFormats.CF_HDROP, ClipboardFormats.Tab, ClipboardFormats.TabInternal }, out format);
        }

        /// <summary>
        /// While items are dragged, reports Copy or Move according to this form's role. When the
        /// drag carries zero items it reports None.
        /// </summary>
        private void dropTarget_DragOver(object sender, QDragEventArgs e) {
            e.Effect = e.ItemCount > 0 ? Copy ? DragDropEffects.Copy : DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Restores the normal image, then leaves the choice to hide to DropHelper, which checks
        /// where the cursor went.
        /// </summary>
        private void dropTarget_DragLeave(object sender, EventArgs e) {
            RefreshImage(false);
            if(HelperDragLeave != null) {
                HelperDragLeave(this, EventArgs.Empty);
            }
        }

        private void dropTarget_Drop(object sender, QDragEventArgs e) {
            if(HelperDrop != null) {
                HelperDrop(this, e);
            }
        }

        private void DropHelperForm_Load(object sender, EventArgs e) {
            RefreshImage(false);
        }

        /// <summary>
        /// The size flag must be stored before RefreshImage, because the cached image, and so the
        /// window size set in SetLayeredWindow, depends on it. DropHelper has already set the
        /// location before this call.
        /// </summary>
        internal void Show(bool fSmall, Rectangle rctItem) {
            this.fSmall = fSmall;
            RefreshImage(false);
            base.Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// DropHelper uses these sizes for layout before any image exists. They give only the
        /// scaled base size, without the widening for text that createImage applies.
        /// </summary>
        public static Size HelperSmallSize {
            get { return baseSmalImageSize.ScaleSize(); }
        }

        public static Size HelperLargeSize {
            get { return baseLargeImageSize.ScaleSize(); }
        }

        private void RefreshImage(bool fHot) {
            SetLayeredWindow(getCachedImage(fHot));
        }

        /// <summary>
        /// Picks one of eight slots from fSmall, Copy and fHot, creating the bitmap on the first
        /// request and reusing it afterwards. For example, a small move form entering a drag
        /// creates or reuses bmpMoveHotSamll.
        /// </summary>
        private Bitmap getCachedImage(bool fHot) {
            if(fSmall) {
                if(Copy) {
                    if(fHot) {
                        if(bmpCopyHotSmall == null) {
                            bmpCopyHotSmall = createImage(true, true, true);
                        }
                        return bmpCopyHotSmall;
                    } else {
                        if(bmpCopyNormalSmall == null) {
                            bmpCopyNormalSmall = createImage(true, false, true);
                        }
                        return bmpCopyNormalSmall;
                    }
                } else {
                    if(fHot) {
                        if(bmpMoveHotSamll == null) {
                            bmpMoveHotSamll = createImage(true, true, false);
                        }
                        return bmpMoveHotSamll;
                    } else {
                        if(bmpMoveNormalSmall == null) {
                            bmpMoveNormalSmall = createImage(true, false, false);
                        }
                        return bmpMoveNormalSmall;
                    }
                }
            } else {
                if(Copy) {
                    if(fHot) {
                        if(bmpCopyHot == null) {
                            bmpCopyHot = createImage(false, true, true);
                        }
                        return bmpCopyHot;
                    } else {
                        if(bmpCopyNormal == null) {
                            bmpCopyNormal = createImage(false, false, true);
                        }
                        return bmpCopyNormal;
                    }
                } else {
                    if(fHot) {
                        if(bmpMoveHot == null) {
                            bmpMoveHot = createImage(false, true, false);
                        }
                        return bmpMoveHot;
                    } else {
                        if(bmpMoveNormal == null) {
                            bmpMoveNormal = createImage(false, false, false);
                        }
                        return bmpMoveNormal;
                    }
                }
            }
        }

        private bool Copy { get; set; }

        /// <summary>
        /// Draws a filled, bordered box with the copy or move label centred in it, at the scaled
        /// base size for the requested size.
        /// </summary>
        private static Bitmap createImage(bool fSmall, bool fHot, bool fCopy) {
            Size imgSize = fSmall ? HelperSmallSize : HelperLargeSize;
            using(Font font = Graphic.CreateDefaultFont(fSmall ? SmallFontSize : FontSize, FontStyle.Regular)) {
                string text = StringResources.Global.DropHelper[fCopy ? 0 : 1];
                TextFormatFlags textFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                // Width becomes 1.25 times the measured text width when that is larger than the
                // base width. For example, text measuring 60 px against a base width of 64 gives
                // (int)(60*1.25)=75, so the width becomes 75. The height is never changed here.
                imgSize.Width = Math.Max(imgSize.Width, (int)((TextRenderer.MeasureText(text, font, new Size(256, 64), textFlags).Width) * 1.25));
                Bitmap retImage = new Bitmap(imgSize.Width, imgSize.Height);

                using(Graphics g = Graphics.FromImage(retImage)) {
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    // The same colour is passed to DrawText as the text background, so the text
                    // cell blends with the fill.
                    Color color = fHot ? HotColor : Color.White;

                    using(SolidBrush br = new SolidBrush(color)) {
                        g.FillRectangle(br, new Rectangle(Point.Empty, imgSize));
                    }
                    using(Pen p = new Pen(Color.LightGray)) {
                        g.DrawRectangle(p, new Rectangle(Point.Empty, new Size(imgSize.Width - 1, imgSize.Height - 1)));
                    }
                    // This flip is applied before the text is drawn, so it affects only the
                    // background and border.
                    if(fSmall | fCopy) {
                        retImage.Flip(QEnvironment.RightToLeft);
                    }

                    // Small images lose 5 px of height and large copy images 6 px, which lifts the
                    // vertically centred text. For example, a 32 px high small image centres its
                    // text within 27 px.
                    Size textRect = imgSize;
                    if(fSmall) {
                        textRect.Height -= 5;
                    }
                    TextRenderer.DrawText(g, text, font, new Rectangle(Point.Empty, new Size(textRect.Width, textRect.Height - ((fCopy && !fSmall) ? 6 : 0))), Color.Black, color, textFlags);
                }

                // The large move image is turned a quarter turn after drawing, so it becomes tall
                // and narrow with vertical text. This is why DropHelper uses the large height as
                // the move form's width.
                if(!fCopy && !fSmall) {
                    retImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                return retImage;
            }
        }

        /// <summary>
        /// Converts the bitmap to a GDI bitmap and selects it into a memory DC compatible with the
        /// screen. It then resizes the form to the bitmap and hands the pixels to
        /// UpdateLayeredWindow with per-pixel alpha at the form's current position.
        /// </summary>
        private void SetLayeredWindow(Bitmap bmpSrc) {
            IntPtr screenDC = IntPtr.Zero;
            IntPtr memDC = IntPtr.Zero;
            IntPtr oldObj = IntPtr.Zero;
            IntPtr winObj = IntPtr.Zero;

            try {
                screenDC = PInvoke.GetDC(IntPtr.Zero);
                memDC = PInvoke.CreateCompatibleDC(screenDC);
                winObj = bmpSrc.GetHbitmap(Color.FromArgb(0));
                oldObj = PInvoke.SelectObject(memDC, winObj);

                BLENDFUNCTION overBlend = new BLENDFUNCTION();
                overBlend.BlendOp = 0; //AC_SRC_OVER
                overBlend.BlendFlags = 0;
                overBlend.SourceConstantAlpha = 255;
                overBlend.AlphaFormat = 1; //AC_SRC_ALPHA

                // Size is set first because wndSize is read back from Width and Height, so the
                // window matches the bitmap.
                Size = new Size(bmpSrc.Width, bmpSrc.Height);
                Point ptSrc = new Point(0, 0);
                Size wndSize = new Size(Width, Height);
                Point layeredWindowPos = new Point(Left, Top);
                PInvoke.UpdateLayeredWindow(Handle, screenDC, ref layeredWindowPos, ref wndSize, memDC, ref ptSrc, 0, ref overBlend, 2); //ULW_ALPHA
            }
            finally {
                if(screenDC != IntPtr.Zero) {
                    PInvoke.ReleaseDC(IntPtr.Zero, screenDC);
                }
                if(memDC != IntPtr.Zero) {
                    if(oldObj != IntPtr.Zero) {
                        PInvoke.SelectObject(memDC, oldObj);
                    }
                    PInvoke.DeleteDC(memDC);
                }
                if(winObj != IntPtr.Zero) {
                    PInvoke.DeleteObject(winObj);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }

            // The drop target and the cached bitmaps are released whether or not disposing is
            // true.
            if(dropTarget != null) {
                dropTarget.Dispose();
                dropTarget = null;
            }

            if(bmpCopyNormal != null) {
                bmpCopyNormal.Dispose();
                bmpCopyNormal = null;
            }
            if(bmpCopyHot != null) {
                bmpCopyHot.Dispose();
                bmpCopyHot = null;
            }
            if(bmpMoveNormal != null) {
                bmpMoveNormal.Dispose();
                bmpMoveNormal = null;
            }
            if(bmpMoveHot != null) {
                bmpMoveHot.Dispose();
                bmpMoveHot = null;
            }
            if(bmpCopyNormalSmall != null) {
                bmpCopyNormalSmall.Dispose();
                bmpCopyNormalSmall = null;
            }
            if(bmpCopyHotSmall != null) {
                bmpCopyHotSmall.Dispose();
                bmpCopyHotSmall = null;
            }
            if(bmpMoveNormalSmall != null) {
                bmpMoveNormalSmall.Dispose();
                bmpMoveNormalSmall = null;
            }
            if(bmpMoveHotSamll != null) {
                bmpMoveHotSamll.Dispose();
                bmpMoveHotSamll = null;
            }
            base.Dispose(disposing);
        }
    }

    sealed partial class DropHelperForm : Form {
        private System.ComponentModel.IContainer components = null;

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナのサポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // DropHelperForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(32, 32);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;            
            this.Name = "DropHelperForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DropHelperForm";
            this.Load += new System.EventHandler(this.DropHelperForm_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Coordinates the copy and move forms for one target at a time. Hide resets all state, and
    /// HitTest tells callers whether a point lies over either visible form.
    /// </summary>
    sealed class DropHelper : IDisposable {
        private DropHelperForm dropHelperFormCopy;
        private DropHelperForm dropHelperFormMove;

        private bool disposed;

        private bool fSmallIcon;

        /// <summary>
        /// Both forms share the same handlers, and the drop handler tells them apart by sender.
        /// TargetIndex starts at -1, the same value Hide resets it to.
        /// </summary>
        public DropHelper() {
            dropHelperFormCopy = new DropHelperForm(true);
            dropHelperFormMove = new DropHelperForm(false);

            dropHelperFormCopy.HelperDrop += dropHelperForms_HelperDrop;
            dropHelperFormMove.HelperDrop += dropHelperForms_HelperDrop;

            dropHelperFormCopy.HelperDragLeave += dropHelperForms_HelperDragLeave;
            dropHelperFormMove.HelperDragLeave += dropHelperForms_HelperDragLeave;

            dropHelperFormCopy.HelperClick += dropHelperForms_HelperClick;
            dropHelperFormMove.HelperClick += dropHelperForms_HelperClick;

            TargetIndex = -1;
        }

        ~DropHelper() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both forms are disposed even on the finalizer path. The disposed flag makes repeated
        /// calls do nothing.
        /// </summary>
        private void Dispose(bool disposing) {
            if(!disposed) {
                if(dropHelperFormCopy != null) {
                    dropHelperFormCopy.Dispose();
                }
                if(dropHelperFormMove != null) {
                    dropHelperFormMove.Dispose();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Hides first, then builds a shell item from the stored target ID list. If that item is
        /// available and the data converts to a shell item array, it runs a copy or a move
        /// depending on which form received the drop. The COM array is released in finally even if
        /// the operation throws.
        /// </summary>
        private void dropHelperForms_HelperDrop(object sender, QDragEventArgs e) {
            bool fCopy = sender == dropHelperFormCopy;
            Hide();
            using(ShellItem target = new ShellItem(Target, false)) {
                if(target.Available) {
                    IShellItemArray ia = e.Data.ToShellItemArray();
                    if(ia != null) {
                        try {
                            ShellFileOperation.Copy(ia, target, new ShellFileOperationArgs(fCopy,
                                ShellFileOperation.CopyCreationTimeCallback, null,
                                OperationLogger.LogSite.Unknown,
                                FileOperationCollision.Default));

                        }
                        finally {
                            if(ia != null) {
                                Marshal.ReleaseComObject(ia);
                            }
                        }
                    }
                }
            }
        }

        private void dropHelperForms_HelperClick(object sender, EventArgs e) {
            Hide();
        }

        /// <summary>
        /// The helpers are hidden only when the cursor is outside the item's rectangle, so a drag
        /// returning onto the item keeps them up.
        /// </summary>
        private void dropHelperForms_HelperDragLeave(object sender, EventArgs e) {
            if(!ItemBounds.Contains(Control.MousePosition)) {
                Hide();
            }
        }

        /// <summary>
        /// If pidl does not resolve to a folder, the helpers are hidden. Otherwise it stores the
        /// target and item rectangle, raises both forms to topmost without moving or activating
        /// them, then places and shows them.
        /// </summary>
        public void Show(IntPtr pidl, Rectangle rctItem, QFolderViewMode viewMode, bool fVistaLayout) {
            byte[] target = checkTarget(pidl);
            if(target != null) {
                Target = target;
                ItemBounds = rctItem;

                Rectangle rctScreen = Screen.FromPoint(rctItem.Location).WorkingArea;

                PInvoke.SetWindowPos(dropHelperFormCopy.Handle, W32.HWND_TOPMOST, 0, 0, 0, 0,
                    SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
                PInvoke.SetWindowPos(dropHelperFormMove.Handle, W32.HWND_TOPMOST, 0, 0, 0, 0,
                    SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);

                // Details, SmallIcon and List views use the small images, and every other view
                // uses the large ones.
                fSmallIcon = viewMode == QFolderViewMode.Details || viewMode == QFolderViewMode.SmallIcon || viewMode == QFolderViewMode.List;
                int imgsz = fSmallIcon ? DropHelperForm.HelperSmallSize.Height : DropHelperForm.HelperLargeSize.Height;
                
                // True when placing a helper outside the item would cross the near edge of the
                // working area. For example, left-to-right with the item at x=10, imgsz 48 and the
                // screen's left edge at 0, 10-48 is beyond the edge, so placement switches.
                bool fForceOnItem = QEnvironment.RightToLeft ?
                    rctScreen.Right < rctItem.Right + imgsz :
                    rctScreen.Left > rctItem.Left - imgsz;

                // Tile items shrink from the near side and the top, by imgsz with the Vista layout
                // and by 16 otherwise. Other large views shrink only the near side, by 4 px scaled
                // for the DPI at the item's location.
                if(viewMode == QFolderViewMode.Tile) {
                    if(fVistaLayout) {
                        DrawingUtil.ShrinkNear(ref rctItem, (imgsz), QEnvironment.RightToLeft);
                        DrawingUtil.ShrinkTop(ref rctItem, (imgsz));
                    }
                    else {
                        DrawingUtil.ShrinkNear(ref rctItem, (16), QEnvironment.RightToLeft);
                        DrawingUtil.ShrinkTop(ref rctItem, (16));
                    }
                }
                else if(!fSmallIcon) {
                    float scaling = DpiManager.GetScalingFromPoint(rctItem.Location);
                    DrawingUtil.ShrinkNear(ref rctItem, Graphic.ScaleBy(scaling, 4), QEnvironment.RightToLeft);
                }

                // Mirrors the left-to-right placement below from the right edge. The move form's
                // width comes from the large height because the large move image is rotated.
                if(QEnvironment.RightToLeft) {
                    int width = fSmallIcon ? DropHelperForm.HelperSmallSize.Width : DropHelperForm.HelperLargeSize.Width;
                    int width1 = fSmallIcon ? DropHelperForm.HelperSmallSize.Width : DropHelperForm.HelperLargeSize.Height;
                    dropHelperFormCopy.Location = new Point(fForceOnItem && fSmallIcon ? rctScreen.Right - width : rctItem.Right - width,
                        rctScreen.Top > rctItem.Top - imgsz ? rctItem.Bottom : rctItem.Top - imgsz);
                    dropHelperFormMove.Location = new Point(fForceOnItem ? fSmallIcon ? rctScreen.Right - width1 : rctItem.Left - width1 : fSmallIcon ? rctItem.Right - width1 : rctItem.Right,
                        fSmallIcon ? rctItem.Bottom : rctItem.Top);
                }
                else {
                    // Copy sits above the item, or below it when the space above is off the
                    // working area. The large move form stands to the left of the item, or at its
                    // right edge when forced. The small move form sits under the item.
                    dropHelperFormCopy.Location = new Point(fForceOnItem && fSmallIcon ? rctScreen.Left : rctItem.Left,
                        rctScreen.Top > rctItem.Top - imgsz ? rctItem.Bottom : rctItem.Top - imgsz);
                    dropHelperFormMove.Location = new Point(fForceOnItem ? fSmallIcon ? rctScreen.Left : rctItem.Right : fSmallIcon ? rctItem.Left : rctItem.Left - imgsz,
                        fSmallIcon ? rctItem.Bottom : rctItem.Top);
                }

                dropHelperFormCopy.Show(fSmallIcon, rctItem);
                dropHelperFormMove.Show(fSmallIcon, rctItem);

                Visible = true;
            }
            else {
                Hide();
            }
        }

        public void Hide() {
            dropHelperFormCopy.Hide();
            dropHelperFormMove.Hide();
            TargetIndex = -1;
            ItemBounds = Rectangle.Empty;
            Visible = false;
        }

        public void Hide(int i) {
            Hide();
        }

        public bool Visible { get; private set; }

        /// <summary>
        /// ID list of the folder that receives dropped items, as returned by checkTarget.
        /// </summary>
        private byte[] Target { get; set; }

        public int TargetIndex { get; set; }

        /// <summary>
        /// Screen rectangle of the item as passed to Show, before any shrinking. The drag-leave
        /// handler uses it, and Hide empties it.
        /// </summary>
        private Rectangle ItemBounds { get; set; }

        public static bool EnabledOnDesktop {
            get {
                return Config.Bool(Scts.DropHelperOnDesktop);
            }
        }

        public static bool EnabledOnFolderWindow {
            get {
                return Config.Bool(Scts.DropHelperOnFolderView);
            }
        }

        /// <summary>
        /// Pads each form's bounds by a few pixels, with the move form padded on different sides
        /// depending on its size, so points in the narrow gap next to a form still count. Always
        /// returns false while the helpers are hidden.
        /// </summary>
        public bool HitTest(Point pnt) {
            Rectangle CopyShown = dropHelperFormCopy.Bounds.InflateBy(0, 4, 0, 4);
            Rectangle MoveShown = dropHelperFormMove.Bounds.InflateBy(fSmallIcon ? 0 : 8, fSmallIcon ? 4 : 0, fSmallIcon ? 0 : 8, fSmallIcon ? 4 : 0);
            return Visible && (CopyShown.Contains(pnt) || MoveShown.Contains(pnt));
        }

        /// <summary>
        /// Returns the item's ID list if it is a folder, or the link target's ID list if the link
        /// resolves silently to a folder within the given timeout. Excluded special folders,
        /// unavailable items and everything else give null, which makes Show hide the helpers.
        /// </summary>
        private byte[] checkTarget(IntPtr pidl) {
            using(ShellItem psi = new ShellItem(pidl, true)) {
                if(psi.Available) {
                    if(pathIsExcluded(psi.Path)) { return null; }
                    if(psi.IsFolder) { 
                        return psi.IDL; 
                    }
                    else if(psi.IsLink) {
                        using(ShellItem sl = psi.ResolveLink(IntPtr.Zero, ResolveOption.Silent, 200)) {
                            if(sl.Available && sl.IsFolder) {
                                return sl.IDL;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the item's parsing path, ignoring case, with three special shell folders, which
        /// are never offered as drop targets.
        /// </summary>
        private static bool pathIsExcluded(string path) {
            return string.Equals(path, "::{645FF040-5081-101B-9F08-00AA002F954E}", StringComparison.OrdinalIgnoreCase) || // Recycle bin
                string.Equals(path, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}", StringComparison.OrdinalIgnoreCase) || // Computer
                string.Equals(path, "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}", StringComparison.OrdinalIgnoreCase);   // Library
        }
    }

    /// <summary>
    /// Table layout panel that fills every even-numbered row, starting at row 0, with StripeColor.
    /// </summary>
    sealed class StripeTableLayoutPanel : TableLayoutPanel {
        public StripeTableLayoutPanel() {
            StripeColor = Color.FromArgb(0xf6, 0xfa, 0xff);
        }

        /// <summary>
        /// Matches the value set in the constructor, so the designer treats that colour as the
        /// default.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Color), "246, 250, 255")]
        public Color StripeColor { get; set; }

        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e) {
            base.OnCellPaint(e);
            // The stripe is painted after the base cell painting, so it covers the cell
            // background. A new brush is created for each cell.
            if(e.Row % 2 == 0) {
                using(SolidBrush br = new SolidBrush(StripeColor)) {
                    e.Graphics.FillRectangle(br, e.CellBounds);
                }
            }
        }
    }
}
