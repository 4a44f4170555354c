/*
 * Extends ToolStrip with extra mouse, paint and item events, an insertion marker for drop
 * positions, keyboard-style item selection and a right-to-left tooltip path. In RTL mode the
 * built-in item tooltips stay off, and ToolStripToolTipHelper shows them instead: OnMouseMove and
 * OnMouseLeave feed it, and WndProc calls it on TTN_SHOW to move the tooltip. Items implementing
 * IToolStripControlHostMouseEvents are counted as they are added and removed, and that count lets
 * OnMouseMove hit-test for them and raise their MouseEnter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PritaNix.Interop;
using System.Security.Permissions;

namespace PritaNix {
    internal sealed class ToolStripEx : ToolStrip, IStatusbarTextParent, IObjectWithDpi {

        /// <summary>
        /// The helper is created only in RTL mode, so every use of rtlToolTipHelper checks it for
        /// null.
        /// </summary>
        public ToolStripEx() {
            if(QEnvironment.RightToLeft) {
                RightToLeft = RightToLeft.Yes;
                rtlToolTipHelper = new ToolStripToolTipHelper(this);
            }
        }

        protected override void OnMouseMove(MouseEventArgs mea) {
            // While any shown item has its drop-down open, the move is dropped entirely: base
            // hover handling, tooltips and MouseMoveForStatusbar are all skipped.
            foreach(ToolStripItem item in DisplayedItems) {
                if(item.Visible) {
                    ToolStripDropDownItem tsddi = item as ToolStripDropDownItem;
                    if(tsddi != null && tsddi.HasDropDownItems && tsddi.DropDown.Visible) {
                        return;
                    }
                }
            }
            if(RightToLeft == RightToLeft.Yes && fShowItemToolTIps && rtlToolTipHelper != null) {
                rtlToolTipHelper.OnMouseMove(mea.Location);
            }
            bool fEntered = false;
            ToolStripItem itemAtMouse = null;
            IToolStripControlHostMouseEvents events = null;
            // Hit-testing runs only when control-host items exist. The last active item is read
            // before base.OnMouseMove and stored after it, so MouseEnter is raised only when the
            // pointer is over a control-host item that differs from the stored one.
            if(controlHostCount > 0) {
                itemAtMouse = GetItemAt(mea.Location);
                events = itemAtMouse as IToolStripControlHostMouseEvents;
                if(events != null) {
                    fEntered = ReflectionUtil.GetLastMouseActiveItem(this) != itemAtMouse;
                }
            }
            base.OnMouseMove(mea);
            if(fEntered) {
                events.RaiseMouseEnter();
                ReflectionUtil.SetLastMouseActiveItem(this, itemAtMouse);
            }
            if(MouseMoveForStatusbar != null) {
                MouseMoveForStatusbar(this, mea);
            }
        }
        protected override void OnMouseLeave(EventArgs e) {
            if(RightToLeft == RightToLeft.Yes && fShowItemToolTIps && rtlToolTipHelper != null) {
                rtlToolTipHelper.OnMouseLeave();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mea) {
            // BeforeMouseDown handlers see the press before the strip handles it, and
            // AfterMouseDown handlers see it afterward.
            if(BeforeMouseDown != null) {
                BeforeMouseDown(this, mea);
            }
            base.OnMouseDown(mea);
            if(AfterMouseDown != null) {
                AfterMouseDown(this, mea);
            }
        }
        protected override void OnMouseUp(MouseEventArgs mea) {
            base.OnMouseUp(mea);
            if(MouseUpEx != null) {
                MouseUpEx(this, mea);
            }
        }
        /// <summary>
        /// Item tooltips start off and are turned on through ShowItemToolTips or
        /// ShowItemToolTipsEx.
        /// </summary>
        protected override bool DefaultShowItemToolTips {
            get { return false; }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override unsafe void WndProc(ref Message m) {
            switch(m.Msg) {
                case W32.WM_MOUSEACTIVATE: {
                    // For a left-button activation the base result is kept unless it is 2, which
                    // becomes MA.ACTIVATE; the message then returns without the final base call.
                    if(MCR.GET_Y_LPARAM(m.LParam) == W32.WM_LBUTTONDOWN) {
                        base.WndProc(ref m);
                        if(2 == (int)m.Result) {
                            m.Result = (IntPtr)MA.ACTIVATE;
                        }
                        return;
                    }
                    break;
                }

                case W32.WM_NOTIFY: {
                    // Only RTL strips take this path: LParam points to an NMHDR, and on TTN_SHOW
                    // the base runs first, then the helper moves the tooltip window and the result
                    // is set to 1.
                    if(rtlToolTipHelper != null) {
                        NMHDR* nmhdr = (NMHDR*)m.LParam;
                        if(nmhdr->code == W32.TTN_SHOW) {
                            base.WndProc(ref m);
                            rtlToolTipHelper.OnShowNotified(*nmhdr);
                            m.Result = (IntPtr)1;
                            return;
                        }
                    }
                    break;
                }
            }
            base.WndProc(ref m);
        }
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The marker is drawn only for an index from 0 to Items.Count inclusive, where
            // Items.Count means after the last item; -1 means no marker.
            if(fDrawInsertionMark && iInsertionPoint > -1 && Items.Count > 0 && iInsertionPoint < Items.Count + 1) {
                Color color = QEnvironment.InNightMode ? ShellColors.Text : Color.Black;
                int x;
                if(Orientation == Orientation.Horizontal) {
                    if(iInsertionPoint == Items.Count) {
                        x = Items[Items.Count - 1].Bounds.Right;
                    }
                    else {
                        int num = iInsertionPoint;
                        ToolStripItem item = null;
                        // Overflow items have no place on the strip, so the scan steps back to the
                        // nearest item that has one. If it moved, the marker goes at that item's
                        // trailing edge (Right, or X in RTL), otherwise at the leading edge of the
                        // item at the index. Example: items A, B, C with C in overflow and index 2
                        // give B.Bounds.Right in left-to-right mode.
                        while(-1 < num && (item = Items[num]).Placement == ToolStripItemPlacement.Overflow) {
                            num--;
                        }
                        if(QEnvironment.RightToLeft) {
                            x = (num != iInsertionPoint) ? item.Bounds.X : item.Bounds.Right;
                        }
                        else {
                            x = (num != iInsertionPoint) ? item.Bounds.Right : item.Bounds.X;
                        }
                    }
                    // At index 0 the marker moves one pixel further in from the first item's edge.
                    if(iInsertionPoint == 0) {
                        x++;
                    }
                    // A 2-pixel line spans the strip from 2 to Height - 2, with two 1-pixel bars
                    // at each end, 6 and 4 pixels wide, forming an I-shaped marker.
                    using(Pen pen = new Pen(color, 2f))
                    using(Pen pen2 = new Pen(color, 1f)) {
                        e.Graphics.DrawLine(pen, x, 2, x, Height - 2);
                        e.Graphics.DrawLine(pen2, x - 3, 2, x + 2, 2);
                        e.Graphics.DrawLine(pen2, x - 2, 3, x + 1, 3);

                        e.Graphics.DrawLine(pen2, x - 3, Height - 2, x + 2, Height - 2);
                        e.Graphics.DrawLine(pen2, x - 2, Height - 3, x + 1, Height - 3);
                    }
                }
                else {
                    int y;
                    // Vertical strips follow the same rules with Bottom and Y, and have no
                    // right-to-left branch.
                    if(iInsertionPoint == Items.Count) {
                        y = Items[Items.Count - 1].Bounds.Bottom;
                    }
                    else {
                        int num = iInsertionPoint;
                        ToolStripItem item = null;
                        while(-1 < num && (item = Items[num]).Placement == ToolStripItemPlacement.Overflow) {
                            num--;
                        }
                        y = (num != iInsertionPoint) ? item.Bounds.Bottom : item.Bounds.Y;
                    }
                    if(iInsertionPoint == 0) {
                        y++;
                    }
                    using(Pen pen = new Pen(color, 2f))
                    using(Pen pen2 = new Pen(color, 1f)) {
                        // The horizontal marker runs from x 3 to Width - 2 and is capped by short
                        // vertical bars at both ends.
                        e.Graphics.DrawLine(pen, 3, y, Width - 2, y);
                        e.Graphics.DrawLine(pen2, 3, y - 3, 3, y + 2);
                        e.Graphics.DrawLine(pen2, 4, y - 2, 4, y + 1);

                        e.Graphics.DrawLine(pen2, Width - 2, y - 3, Width - 2, y + 2);
                        e.Graphics.DrawLine(pen2, Width - 3, y - 2, Width - 3, y + 1);
                    }
                }
            }
            // AfterPaint handlers draw over both the base rendering and the marker.
            if(AfterPaint != null) {
                AfterPaint(this, e);
            }
        }

        protected override void Dispose(bool disposing) {
            // The helper owns an IconToolTip, so it is disposed and dropped before the strip
            // itself.
            if(rtlToolTipHelper != null) {
                rtlToolTipHelper.Dispose();
                rtlToolTipHelper = null;
            }
            base.Dispose(disposing);
        }
        protected override void OnItemAdded(ToolStripItemEventArgs e) {
            // ItemAdding is raised before base.OnItemAdded, so its handlers run ahead of ItemAdded
            // handlers; the control-host count rises only for items implementing
            // IToolStripControlHostMouseEvents.
            if(ItemAdding != null) {
                ItemAdding(this, e);
            }
            if(e.Item is IToolStripControlHostMouseEvents) {
                controlHostCount++;
                if(ControlHostAdded != null) {
                    ControlHostAdded(this, e);
                }
            }
            base.OnItemAdded(e);
        }
        protected override void OnItemRemoved(ToolStripItemEventArgs e) {
            // This decrements the count kept by OnItemAdded, so OnMouseMove stops hit-testing once
            // the last control host is removed.
            if(e.Item is IToolStripControlHostMouseEvents) {
                controlHostCount--;
                if(ControlHostRemoved != null) {
                    ControlHostRemoved(this, e);
                }
            }
            base.OnItemRemoved(e);
        }

        public void HideToolTip() {
            // With built-in tooltips on, the shown tip and the hover timer are cleared through
            // reflection, and any exception is ignored; in RTL mode the helper is told that the
            // mouse left.
            if(ShowItemToolTips) {
                try {
                    ReflectionUtil.UpdateToolTip(this, null);
                    ReflectionUtil.MouseHoverTimer_Cancel(this);
                }
                catch(Exception) { }
            }
            else if(ShowItemToolTipsEx && rtlToolTipHelper != null) {
                rtlToolTipHelper.OnMouseLeave();
            }
        }
        public void RaiseOnResize() {
            OnResize(EventArgs.Empty);
        }
        public void RaiseOnMouseLeave() {
            // This calls base.OnMouseLeave directly, so the RTL tooltip is not hidden by this
            // path.
            base.OnMouseLeave(EventArgs.Empty);
        }

        /// <summary>
        /// The index where the insertion marker is drawn, or -1 for none. A change repaints at once
        /// through Refresh, while DrawInsertionMark only invalidates.
        /// </summary>
        public int InsertionPoint {
            get { return iInsertionPoint; }
            set {
                if(iInsertionPoint != value) {
                    iInsertionPoint = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// False keeps the marker hidden while InsertionPoint still tracks the drop position.
        /// </summary>
        public bool DrawInsertionMark {
            get { return fDrawInsertionMark; }
            set {
                if(fDrawInsertionMark != value) {
                    fDrawInsertionMark = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// The value is stored only; nothing in this class reads it.
        /// </summary>
        public bool NotifyMouseWheel {
            get { return fNotifyMouseWheel; }
            set { fNotifyMouseWheel = value; }
        }
        /// <summary>
        /// Lets hosted child controls pass their mouse moves to MouseMoveForStatusbar, with the
        /// strip as the sender.
        /// </summary>
        public void OnMouseMoveInChildControl(MouseEventArgs mea) {
            if(MouseMoveForStatusbar != null) {
                MouseMoveForStatusbar(this, mea);
            }
        }
        /// <summary>
        /// ToolStripSplitDropDownButtonSB calls this when its button part is clicked.
        /// </summary>
        public void OnSplitButtonClick(ToolStripItemClickedEventArgs e) {
            if(SplitButtonClick != null) {
                SplitButtonClick(this, e);
            }
        }

        public bool ShowItemToolTipsEx {
            // In RTL mode the flag is kept here and ShowItemToolTips is forced off, so only the
            // helper shows tooltips; otherwise the built-in property is used directly.
            get {
                if(RightToLeft == RightToLeft.Yes) return fShowItemToolTIps;
                else return ShowItemToolTips;
            }
            set {
                if(RightToLeft == RightToLeft.Yes) {
                    fShowItemToolTIps = value;
                    ShowItemToolTips = false;
                }
                else {
                    ShowItemToolTips = value;
                }
            }
        }
        public ToolStripItem SelectedItem {
            // Scans Items, not DisplayedItems, and returns the first selected item, or null if
            // none is selected.
            get {
                for(int i = 0; i < Items.Count; i++) {
                    ToolStripItem item = Items[i];
                    if(item.Selected) {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Moves the selection one enabled displayed item forward or back, with no wrap. With
        /// nothing selected, the search starts at the last item when going back and at the first
        /// otherwise. It returns false at either end or when the selected item is not displayed;
        /// for example, with 4 items and index 3 selected, going forward starts at 4 and finds
        /// nothing.
        /// </summary>
        public bool SelectNextItem(bool fBack) {
            ToolStripItem item = SelectedItem;
            if(item == null) {
                if(DisplayedItems.Count > 0) {
                    ToolStripItem itemFirst = GetFirstEnabledItem(fBack ? DisplayedItems.Count - 1 : 0, fBack);
                    if(itemFirst != null) {
                        itemFirst.Select();
                        return true;
                    }
                }
            }
            else {
                int indexStart = DisplayedItems.IndexOf(item);
                if(indexStart != -1) {
                    ToolStripItem itemNext = GetFirstEnabledItem(fBack ? indexStart - 1 : indexStart + 1, fBack);
                    if(itemNext != null) {
                        itemNext.Select();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Focuses the strip and selects the first enabled displayed item, or the last one when
        /// fBack is true; it returns false if no displayed item is enabled.
        /// </summary>
        public bool OnUIActivate(bool fBack) {
            if(DisplayedItems.Count > 0) {
                ToolStripItem item = GetFirstEnabledItem(fBack ? DisplayedItems.Count - 1 : 0, fBack);
                if(item != null) {
                    Focus();
                    item.Select();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans from indexStart inclusive toward the chosen end; a start of -1 going back, or of
        /// Count going forward, returns null at once.
        /// </summary>
        private ToolStripItem GetFirstEnabledItem(int indexStart, bool fBack) {
            if(fBack) {
                for(int j = indexStart; j > -1; j--) {
                    if(DisplayedItems[j].Enabled) {
                        return DisplayedItems[j];
                    }
                }
            }
            else {
                for(int i = indexStart; i < DisplayedItems.Count; i++) {
                    if(DisplayedItems[i].Enabled) {
                        return DisplayedItems[i];
                    }
                }
            }
            return null;
        }

        public ToolStripItemCollection VisibleItems {
            get { return DisplayedItems; }
        }

        public bool Frozen { get; set; }

        /// <summary>
        /// The value is read from DpiManager on each access, and the setter ignores its value.
        /// </summary>
        public int Dpi {
            get { return DpiManager.GetDpiForControl(this); }
            set { }
        }

        // for circumstances where Dpi is not enough to work on multi-dpi
        public float Scaling {
            get {
                // This is the ratio to 96 DPI; for example, 144 DPI gives 1.5.
                return Dpi / 96.0f;
            }
        }

        /// <summary>
        /// The overrides and methods above raise these only when handlers are attached.
        /// </summary>
        public event MouseEventHandler BeforeMouseDown;
        public event MouseEventHandler AfterMouseDown;
        public event MouseEventHandler MouseUpEx;
        public event MouseEventHandler MouseMoveForStatusbar;
        public event PaintEventHandler AfterPaint;
        public event ToolStripItemClickedEventHandler SplitButtonClick;
        public event ToolStripItemEventHandler ItemAdding;
        public event ToolStripItemEventHandler ControlHostAdded;
        public event ToolStripItemEventHandler ControlHostRemoved;

        private bool fNotifyMouseWheel = false;
        private ToolStripToolTipHelper rtlToolTipHelper;
        private bool fShowItemToolTIps = false;
        private int controlHostCount = 0;
        private int iInsertionPoint = -1;
        private bool fDrawInsertionMark = true;
    }
}
