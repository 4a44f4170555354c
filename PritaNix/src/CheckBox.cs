using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix
{
    /// <summary>
    /// A ListBox that draws every row itself as a check box with optional image, tooltip, disabled
    /// flag and emphasis, keeping each row's checked state in lst by the same index as Items.
    /// Painting runs through OnPaint, which calls OnDrawItem for each visible row. Clicks toggle a
    /// row only when the press and the release land on the same row. lst and the two rectangle
    /// lists are sized only when the data source changes, so OnDrawItem and OnMouseUp skip indices
    /// at or past lst.Count.
    /// </summary>
    [DefaultEvent("ItemCheckedChanged")]
    sealed class CheckBoxCollection : ListBox
    {
        /// <summary>
        /// Raised only from the indexer setter and only when the stored value really flips. Space,
        /// mouse clicks and ClearSelected all toggle through the indexer, so they all raise it.
        /// </summary>
        public event EventHandler<QCheckedChangeEventArgs> ItemCheckedChanged;

        List<bool> lst = new List<bool>();
        /// <summary>
        /// Full-row rectangles recorded by the last paint, so OnMouseUp can confirm the release
        /// happened inside the pressed row.
        /// </summary>
        List<Rectangle> lstItemRcts = new List<Rectangle>();
        /// <summary>
        /// Text-plus-image extents recorded by the last paint, so OnMouseMove can place a tooltip
        /// to the right of the item text.
        /// </summary>
        List<Rectangle> lstTextRcts = new List<Rectangle>();

        /// <summary>
        /// The per-item arrays below may be null or shorter than Items; an index beyond their
        /// length means no image, no tooltip or not disabled.
        /// </summary>
        Bitmap[] bmps = null;
        ToolTip toolTip = null;
        string[] toolTipStrings = null;
        bool[] disableds = null;
        int hotIndex = -1;
        /// <summary>
        /// Row under the last mouse press, or -1; a release toggles only when it lands on this same
        /// row.
        /// </summary>
        int pressedIndex = -1;
        /// <summary>
        /// Row whose tooltip is showing, so moving within that row does not show it again.
        /// </summary>
        int toolTipIndex = -1;
        /// <summary>
        /// Row height at 100% scaling; the ItemHeight setter always derives the real height from
        /// it.
        /// </summary>
        const int UNSCALED_LINEHEIGHT = 21;
        private Color foreColor = SystemColors.ControlText;
        /// <summary>
        /// Check box size in unscaled pixels; CheckBoxSize scales it, and OnMouseMove uses it
        /// unscaled as the tooltip's minimum offset from the cursor.
        /// </summary>
        const int defaultCheckBoxSize = 16;

        public CheckBoxCollection()
            : base()
        {
            // With UserPaint the native list does not draw rows, so OnPaint has to call OnDrawItem
            // for each row itself.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.FormattingEnabled = false;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.IntegralHeight = false;
            // The value assigned here is ignored: the overridden setter computes the height from
            // the window scaling.
            this.ItemHeight = UNSCALED_LINEHEIGHT;    // Note: auto DPI scaling 
        }
        public new bool this[int index]
        {
            get { return lst[index]; }
            set
            {
                // XOR is true only when the new value differs, e.g. true ^ true is false, so
                // reassigning the same state repaints but raises no event.
                bool changed = lst[index] ^ value;
                lst[index] = value;
                // Only the check box area of that row is repainted, not the whole row.
                Invalidate(GetCheckBoxRectangle(index));
                if (changed && ItemCheckedChanged != null)
                    ItemCheckedChanged(this, new QCheckedChangeEventArgs(value, index));
            }
        }
        [DefaultValue(false)]
        public bool UseAlternateColor { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool MultiColumn { get { return false; } private set { } }
        /// <summary>
        /// The array must have exactly one entry per item already counted in lst; it is copied into
        /// a new list. No ItemCheckedChanged events are raised, and nothing repaints unless
        /// fRefresh is true.
        /// </summary>
        public void InitializeValues(bool[] values, bool fRefresh = false)
        {
            if (values.Length != lst.Count)
                throw new ArgumentException("Values count doesn't match the count of items.", "values");
            lst = new List<bool>(values);
            if (fRefresh) Invalidate();
        }
        /// <summary>
        /// Images drawn after each item's text, by the same index as Items; the array reference is
        /// stored as given.
        /// </summary>
        public new Bitmap[] Images
        {
            get { return bmps; }
            set { bmps = value; }
        }
        public void SetToolTipStrings(string[] strs)
        {
            toolTipStrings = strs;
        }
        /// <summary>
        /// Returns an empty string when no tooltip strings were set or the index lies past the end
        /// of the array.
        /// </summary>
        public string GetToolTipString(int index)
        {
            if (toolTipStrings != null && toolTipStrings.Length > index)
                return toolTipStrings[index];
            return string.Empty;
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool[] Disabled
        {
            get
            {
                // Lazily creates an all-false array sized to the current item count, so callers
                // can set entries in place; such in-place changes do not repaint, only assigning
                // the whole array does.
                if (disableds == null) disableds = new bool[lst.Count];
                return disableds;
            }
            set
            {
                disableds = value;
                Invalidate();
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool[] Emphasized { get; set; }
        /// <summary>
        /// Unchecks every item rather than touching the selection; each item that was checked
        /// raises ItemCheckedChanged. BeginUpdate and EndUpdate hold back redrawing during the
        /// loop.
        /// </summary>
        public void ClearSelected()
        {
            this.BeginUpdate();
            for (int c = 0; c < lst.Count; c++)
                this[c] = false;
            this.EndUpdate();
        }
        [DefaultValue(false)]
        public bool GrayUnchecked { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool FormattingEnabled
        {
            get { return base.FormattingEnabled; }
            set { base.FormattingEnabled = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// The tooltip is created lazily in OnMouseMove and disposed here; the bitmaps are only
        /// dropped, not disposed, so whoever supplied them still owns them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.bmps = null;
            if (this.toolTip != null)
            {
                this.toolTip.Dispose();
                this.toolTip = null;
            }
            base.Dispose(disposing);
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool disabled = IndexIsDisabled(e.Index);
            // Odd rows get a stripe when UseAlternateColor is set. Inside a tab page the stripe
            // color is used as is; elsewhere it goes through ControlColors.CreateParentBackColor.
            // Either fill spans the full control width.
            if (ControlColors.TabPageInAncestor(this))
            {
                using (SolidBrush brush = new SolidBrush(UseAlternateColor && e.Index % 2 == 1 ? this.Enabled ? ControlColors.StripeBackground : ControlColors.DisabledColor : this.BackColor))
                    e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X, e.Bounds.Y, this.Width, e.Bounds.Height));
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(UseAlternateColor && e.Index % 2 == 1 ? ControlColors.CreateParentBackColor(this, this.Enabled ? ControlColors.StripeBackground : ControlColors.DisabledColor) : this.BackColor))
                    e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X, e.Bounds.Y, this.Width, e.Bounds.Height));
            }

            // Guards against rows that have no entry in lst.
            if (e.Index > -1 && e.Index < lst.Count)
            {
                bool isChecked = lst[e.Index];
                TextFormatFlags tff = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                // Text starts 5 pixels right of the scaled check box; at 150% scaling CheckBoxSize
                // is Round(16 * 1.5) = 24, so the text starts at x = 29.
                Rectangle rctText = new Rectangle(this.CheckBoxSize + 5, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                // This measured width places the image and sizes both the focus rectangle and the
                // stored text rectangle.
                Size proposedSize = TextRenderer.MeasureText(e.Graphics, this.Items[e.Index].ToString(), this.Font, rctText.Size, tff);
                bool emphasized = this.Emphasized != null && this.Emphasized.Length > e.Index && this.Emphasized[e.Index];
                if (emphasized) rctText.Offset(0, -2);
                Point location = new Point(e.Bounds.X, e.Bounds.Y);
                // The check box square is row height by row height at the row's left edge. It is
                // drawn enabled only if the control is enabled, the row is not disabled and the
                // row is not grayed by GrayUnchecked. It is drawn pressed while this row is
                // pressedIndex.
                CheckBoxDrawingHelper.Draw(e.Graphics,
                    new Rectangle(location, new Size(e.Bounds.Height, e.Bounds.Height)),
                    rctText, Rectangle.Empty, this.Items[e.Index].ToString(), this.Font, tff, this.ForeColor,
                    isChecked, this.Enabled && !disabled && !this.grayText(e.Index),
                    e.Index == pressedIndex, false, false, (e.State).HasFlag(DrawItemState.Focus), 
                    OptionDialog.WindowDpi);

                if (emphasized)
                {
                    // The wavy line's width comes from GDI+ measuring, and its height is 4 pixels
                    // less than the text rectangle.
                    SizeF sf = e.Graphics.MeasureString(Items[e.Index].ToString(), Font);
                    Graphic.DrawWaveLine(e.Graphics, Pens.Tomato,
                        new Rectangle(rctText.X, rctText.Y, (int)sf.Width, rctText.Height - 4), 1f, 1.5f);
                }

                // The image sits 4 pixels after the text. Its height is clipped to the row while
                // its width is kept, and it is centred vertically: a 16-pixel image in a 21-pixel
                // row gets (21 - 16) / 2 = 2 added to rctText.Y.
                if (bmps != null && bmps.Length > e.Index && bmps[e.Index] != null)
                {
                    Size szImage = bmps[e.Index].Size;
                    int height = Math.Min(szImage.Height, e.Bounds.Height);
                    int y = Math.Max(0, (e.Bounds.Height - height) / 2) + rctText.Y;
                    if (this.Enabled)
                        e.Graphics.DrawImage(bmps[e.Index], new Rectangle(rctText.X + proposedSize.Width + 4, y, szImage.Width, height));
                    else
                    {
                        // A disabled control draws a grayed copy of the image, which is disposed
                        // right after drawing.
                        using (Image bmp = ToolStripRenderer.CreateDisabledImage(bmps[e.Index]))
                            e.Graphics.DrawImage(bmp, new Rectangle(rctText.X + proposedSize.Width + 4, y, szImage.Width, height));
                    }
                    // Widening the measured size makes the focus rectangle and the stored text
                    // rectangle include the image.
                    proposedSize.Width += szImage.Width + 4;
                }
                if (e.State.HasFlag(DrawItemState.Focus))
                    ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(rctText.X - 2, rctText.Y, proposedSize.Width + 4, e.Bounds.Height));

                // Cached for hit testing in OnMouseUp and tooltip placement in OnMouseMove; the
                // text rectangle gets an extra 24 pixels of width.
                lstItemRcts[e.Index] = new Rectangle(e.Bounds.X, e.Bounds.Y, Width, e.Bounds.Height);
                lstTextRcts[e.Index] = new Rectangle(e.Bounds.X, e.Bounds.Y, proposedSize.Width + (24), e.Bounds.Height);
            }
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Region none = new Region(e.ClipRectangle);
            // The whole clip area is filled with BackColor first, so space below the last row
            // shows the background.
            e.Graphics.FillRegion(new SolidBrush(this.BackColor), none);
            if (this.Items.Count > 0)
            {
                int focused = -1;
                if (this.Focused)
                {
                    // Because the native drawing is bypassed, the caret row is read from the
                    // native list box; it is only read while focused, so an unfocused control
                    // draws no focus rectangle.
                    focused = (int)Interop.PInvoke.SendMessage(this.Handle, Interop.PInvoke.LB_GETCARETINDEX, 0, 0);
                }
                for (int i = 0; i < this.Items.Count; i++)
                {
                    Rectangle rect = this.GetItemRectangle(i);
                    // Only rows that intersect the invalidated area are redrawn.
                    if (e.ClipRectangle.IntersectsWith(rect))
                    {
                        DrawItemState state;
                        // With SelectionMode.None no row is ever marked selected.
                        if (((this.SelectionMode == SelectionMode.One) && (this.SelectedIndex == i)) || ((this.SelectionMode == SelectionMode.MultiSimple) && (this.SelectedIndices.Contains(i)) || (((this.SelectionMode == SelectionMode.MultiExtended) && (this.SelectedIndices.Contains(i))))))
                        {
                            state = DrawItemState.Selected;
                        }
                        else
                        {
                            state = DrawItemState.Default;
                        }
                        if (focused == i)
                        {
                            state |= DrawItemState.Focus;
                        }
                        this.OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, rect, i, state, this.ForeColor, this.BackColor));
                        none.Complement(rect);
                    }
                }
            }
            base.OnPaint(e);
            // In the designer a solid placeholder covers the control and shows its name and how
            // many rows of ItemHeight fit in its height.
            if (this.DesignMode)
            {
                e.Graphics.FillRectangle(Brushes.SkyBlue, new Rectangle(0, 0, this.Width, this.Height));
                TextRenderer.DrawText(e.Graphics, this.Name + ", " + (this.Height / this.ItemHeight).ToString() + " items", this.Font, Point.Empty, Color.White);
            }
        }
        protected override void OnDataSourceChanged(EventArgs e)
        {
            // The base runs first so Items.Count already reflects the new source. All check states
            // reset to false, the cached rectangles reset to empty, and the height fits every row
            // plus 4 pixels: five rows of 21 give 109.
            base.OnDataSourceChanged(e);
            int count = this.Items.Count;
            lst = new List<bool>(new bool[count]);
            lstItemRcts = new List<Rectangle>(new Rectangle[count]);
            lstTextRcts = new List<Rectangle>(new Rectangle[count]);
            this.Height = (this.ItemHeight * count) + 4;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Space flips the selected row, which need not be a checked one; the key counts as
            // handled even when that row is disabled.
            if ((e.KeyCode == Keys.Space) && this.SelectedIndex != -1)
            {
                if (!IndexIsDisabled(SelectedIndex)) this[this.SelectedIndex] = !this[this.SelectedIndex];
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // IndexFromPointEx also matches points to the right of the item area by retrying at x
            // = 0 on the same row.
            int index = this.IndexFromPointEx(e.Location);
            if (index != -1 && !IndexIsDisabled(index))
            {
                pressedIndex = index;
                // Repaints just the check box so it shows its pressed look.
                this.Invalidate(GetCheckBoxRectangle(index));
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            int index = this.IndexFromPointEx(e.Location);
            if (index != -1 && !IndexIsDisabled(index))
            {

                // Guards against rows that have no entry in lst.
                if (index > -1 && index < lst.Count)
                {
                    if (index == pressedIndex)
                    {
                        // An empty cached rectangle means the row has not been painted yet, and
                        // the release is then accepted anywhere that maps to the row.
                        if (lstItemRcts[index] == Rectangle.Empty || lstItemRcts[index].Contains(e.Location))
                            this[index] = !this[index];
                    }
                    pressedIndex = -1;
                }
                else if (pressedIndex != -1)
                {
                    pressedIndex = -1;
                }
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            // The check box column, from x = 0 to the scaled check box size, is repainted for the
            // hot and pressed rows so the pressed look clears.
            int cbHeight = Graphic.GetCheckBoxSize(OptionDialog.WindowScaling);
            if (hotIndex != -1)
            {
                Rectangle rect = GetItemRectangle(hotIndex);
                Invalidate(new Rectangle(0, rect.Y, cbHeight, rect.Height));
            }
            if (pressedIndex != -1)
            {
                Rectangle rect = GetItemRectangle(pressedIndex);
                Invalidate(new Rectangle(0, rect.Y, cbHeight, rect.Height));
            }
            if (toolTipIndex != -1)
            {
                if (toolTip != null) toolTip.Hide(this);
                // The tooltip index is kept while the cursor is still inside the control's screen
                // bounds, so the next move over the same row does not show it again.
                if (!this.RectangleToScreen(this.ClientRectangle).Contains(Cursor.Position))
                    toolTipIndex = -1;
            }
            hotIndex = pressedIndex = -1;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Tooltips work only after SetToolTipStrings; rows with an empty or missing string
            // hide any visible tooltip.
            if (toolTipStrings != null)
            {
                int index = this.IndexFromPointEx(e.Location);
                if (index != -1)
                {
                    if (index != toolTipIndex)
                    {
                        if (toolTipStrings.Length > index && !string.IsNullOrEmpty(toolTipStrings[index]))
                        {
                            toolTipIndex = index;
                            if (toolTip == null)
                                toolTip = new ToolTip();
                            Rectangle bounds = GetItemRectangle(index);
                            // The tooltip goes at least 16 pixels right of the cursor and no
                            // further left than the end of the text rectangle: a cursor at x = 30
                            // over a row whose text rectangle is 100 wide gives max(46, 100) =
                            // 100.
                            toolTip.Show(toolTipStrings[index], this, Math.Max(e.Location.X + defaultCheckBoxSize, bounds.X + (lstTextRcts[index].Width)), bounds.Y);
                        }
                        else
                        {
                            toolTipIndex = -1;
                            if (toolTip != null)
                                toolTip.Hide(this);
                        }
                    }
                }
                else
                {
                    toolTipIndex = -1;
                    if (toolTip != null)
                        toolTip.Hide(this);
                }
            }
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Tab and Shift+Tab move the selection one row and are taken as input keys, so focus
            // stays in the list. On the last or first row they fall through and focus leaves. With
            // nothing selected (-1), Tab selects row 0.
            if (e.KeyCode == Keys.Tab && Items.Count > 0)
            {
                int si = this.SelectedIndex;
                if ((e.Modifiers).HasFlag(Keys.Shift))
                {
                    if (si > 0)
                    {
                        this.SelectedIndex = si - 1;
                        e.IsInputKey = true;
                    }
                }
                else if (si != Items.Count - 1)
                {
                    this.SelectedIndex = si + 1;
                    e.IsInputKey = true;
                }
            }
            base.OnPreviewKeyDown(e);
        }
        protected override void Select(bool directed, bool forward)
        {
            // Tabbing in forward selects the first row; tabbing in backward selects the last.
            if (directed && Items.Count > 0)
            {
                if (forward)
                    this.SelectedIndex = 0;
                else
                    this.SelectedIndex = Items.Count - 1;
            }
            base.Select(directed, forward);
        }
        protected override void WndProc(ref Message m)
        {
            // Mouse-move messages outside the client size, or while the mouse is captured, are
            // dropped before the base sees them, so OnMouseMove and its tooltips do not run for
            // them.
            if (m.Msg == Interop.PInvoke.WM_MOUSEMOVE)
            {
                Point loc = Interop.MCR.GET_POINT_LPARAM(m.LParam);
                if (loc.X < 0 || loc.X > this.Width ||
                    loc.Y < 0 || loc.Y > this.Height || this.Capture)
                {
                    return;
                }
            }
            base.WndProc(ref m);
        }
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // After scaling, the height fits the rows exactly, without the extra 4 pixels added
            // when the data source changes.
            this.Height = this.ItemHeight * this.Items.Count;
        }
        // force an item height and size recalc 
        public void RefreshItemHeightAndSize()
        {
            // Any assignment makes the setter recompute the height from the current scaling; the
            // control height is then resized to fit all rows.
            this.ItemHeight = 0;
            this.Height = ItemHeight * Items.Count;
        }
        public override int ItemHeight
        {
            get { return base.ItemHeight; }
            set
            {
                // determine size based on display dpi, independently of auto-scaling...
                base.ItemHeight = Graphic.ScaleBy(OptionDialog.WindowScaling, UNSCALED_LINEHEIGHT);
            }
        }

        /// <summary>
        /// Stored in a field without calling the base, so the value does not follow the parent's
        /// color and raises no change events; it starts as ControlText.
        /// </summary>
        public override Color ForeColor { get { return foreColor; } set { foreColor = value; } }

        private Rectangle GetCheckBoxRectangle(int index)
        {
            Rectangle rect = this.GetItemRectangle(index);
            // Centres the box vertically, but the returned rectangle keeps the full row height: a
            // 21-pixel row with a 16-pixel box starts 2 pixels down and is 21 pixels tall.
            int vcenter = Math.Max((rect.Height - Graphic.GetCheckBoxSize(OptionDialog.WindowScaling)) / 2, 0);
            return new Rectangle(rect.X, rect.Y + vcenter, Graphic.GetCheckBoxSize(OptionDialog.WindowScaling), rect.Height);
        }
        private int IndexFromPointEx(Point pnt)
        {
            int i = this.IndexFromPoint(pnt);
            if (i != -1)
                return i;
            // Retrying at x = 0 maps any point on a row's line to that row.
            return this.IndexFromPoint(new Point(0, pnt.Y));
        }
        private bool IndexIsDisabled(int index)
        {
            // A null or shorter array means the row is enabled.
            return disableds != null && disableds.Length > index && disableds[index];
        }
        private bool grayText(int index)
        {
            // True only when GrayUnchecked is on, the row is unchecked and some other row is
            // checked: with [true, false] row 1 is grayed, and with [false, false] nothing is.
            if (this.GrayUnchecked && -1 < index && index < lst.Count)
            {
                if (!lst[index])
                    return lst.Any(v => v);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Scaled check box size, e.g. Round(16 * 1.25) = 20 at 125%.
        /// </summary>
        private int CheckBoxSize { get { return QMath.Round(defaultCheckBoxSize * OptionDialog.WindowScaling); } }
    }

    /// <summary>
    /// Carries the new checked state and the row index of an ItemCheckedChanged event.
    /// </summary>
    public sealed class QCheckedChangeEventArgs : EventArgs
    {
        public bool Checked { get; private set; }
        public int Index { get; private set; }
        public QCheckedChangeEventArgs(bool c, int i)
        {
            Checked = c;
            Index = i;
        }
    }
}
