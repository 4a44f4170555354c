/*
 * Lays tabs out left to right, wrapping them into rows of scaled height, draws them, and turns
 * mouse and keyboard input into selection, drag, close and plus-button events. The nested
 * QTabCollection routes every insert, remove and swap back to the control, so the selected index
 * follows the same tab and count events fire. Between SuspendTabLayout and ResumeTabLayout those
 * changes are collected and reported once. Layout is lazy: changes set fLayoutPending, and
 * EnsureLayout recomputes bounds only when painting, hit testing or a layout notification needs
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The tab strip of a tab bar: lays the tabs out in rows, draws them, selects them by mouse
    /// and keyboard and tells the bar about every change through its events.
    /// </summary>
    internal sealed class QTabControl : Control {
        private const int ICON_SIZE = 16;
        /// <summary>
        /// -1 means nothing is selected; the collection rewrites it after each insert, remove or
        /// swap so it keeps pointing at the same tab.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// Nesting depth of SuspendTabLayout calls; layout notifications and count events wait
        /// until it is back to 0.
        /// </summary>
        private int suspendCount;
        /// <summary>
        /// Only the outermost suspend call sets this; it stops drawing of the tabs until the last
        /// resume.
        /// </summary>
        private bool fSuspendPaint;
        /// <summary>
        /// Set whenever bounds may be stale; EnsureLayout clears it when it recomputes.
        /// </summary>
        private bool fLayoutPending;
        private int rowCount = 1;
        /// <summary>
        /// Tab holding the keyboard focus rectangle; it can differ from selectedIndex after
        /// FocusNextTab without selecting or after OnUIActivate from behind.
        /// </summary>
        private int focusedIndex = -1;
        /// <summary>
        /// Tab under the mouse or set by SetPseudoHotIndex; it is painted lighter and is the only
        /// tab drawn with a close mark.
        /// </summary>
        private QTabItem hotTab;
        private bool fShowCloseButton;
        private Point pntMouseDown;
        /// <summary>
        /// Tab under the last press; cleared on release or once a drag starts, so one press raises
        /// ItemDrag at most once.
        /// </summary>
        private QTabItem tabMouseDown;
        /// <summary>
        /// Tabs added or removed during a suspended batch, each at most once, reported together on
        /// resume.
        /// </summary>
        private readonly List<QTabItem> lstChangedTabs = new List<QTabItem>();
        /// <summary>
        /// Set by EnsureLayout right after the last tab, one row height wide.
        /// </summary>
        private Rectangle rctPlusButton;

        public QTabControl(TabBarBase ownerToolbar, bool fExtraView) {
            OwnerToolbar = ownerToolbar;
            Tabs = new QTabCollection(this);
            // Double buffering with all painting in WM_PAINT avoids flicker, ResizeRedraw repaints
            // on every resize, and Selectable lets the strip take keyboard focus.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
        }

        #region Events

        /// <summary>
        /// Most events carry a QEventArgs naming the tab involved; RowCountChanged puts the new row
        /// count in NewValue.
        /// </summary>
        public event EventHandler<QEventArgs> Selecting, Deselecting, TabAdded, TabCountChanged, MultipleTabCountChanged,
            RowCountChanged, PointedTabChanged, CloseButtonClicked, TabIconMouseDown, PlusButtonTooltipRequired;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler<TabLayoutChnagedEventArgs> TabLayoutChanged;
        public event ItemDragEventHandler ItemDrag;
        public event MouseEventHandler PlusButtonClicked;

        #endregion

        #region Tabs and selection

        public TabBarBase OwnerToolbar { get; private set; }
        public QTabCollection Tabs { get; private set; }
        public int TabCount => Tabs.Count;
        public int RowCount => rowCount;
        public bool ParentLayoutInit { get; set; }

        public int SelectedIndex {
            get { return selectedIndex; }
            // An out-of-range value, -1 included, clears the selection instead of throwing; a
            // Selecting handler can still refuse a valid one and leave the index as it was.
            set { Select(IsValidIndex(value) ? Tabs[value] : null, false); }
        }

        public QTabItem SelectedTab => IsValidIndex(selectedIndex) ? Tabs[selectedIndex] : null;

        public bool SelectTab(QTabItem tab) {
            return Select(tab, false);
        }

        /// <summary>
        /// Selects the tab (or nothing), asking the Deselecting and Selecting handlers first;
        /// false when a handler cancelled.
        /// </summary>
        private bool Select(QTabItem tab, bool fByKey) {
            int index = tab == null ? -1 : Tabs.IndexOf(tab);
            // Reselecting the current tab, or clearing an empty selection, raises nothing and
            // counts as success.
            if(index == selectedIndex) {
                return true;
            }
            QTabItem old = SelectedTab;
            if(tab != null) {
                var e = new QEventArgs(tab, index, false, TabControlAction.Selecting, fByKey);
                // Only selecting a tab can be cancelled; clearing the selection skips Selecting
                // entirely.
                Selecting?.Invoke(this, e);
                if(e.Cancel) {
                    return false;
                }
            }
            if(old != null) {
                // Deselecting comes after Selecting has passed, cannot cancel, and still reports
                // the old index.
                Deselecting?.Invoke(this, new QEventArgs(old, selectedIndex, false, TabControlAction.Deselecting, fByKey));
            }
            selectedIndex = index;
            // Keyboard focus follows the new selection, so the next arrow key moves on from here.
            focusedIndex = index;
            // Gives the tab the next activation number, recording the order in which tabs were
            // selected.
            tab?.OnActivated();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            // While suspended this only marks the layout stale; otherwise it lays out, repaints
            // and raises TabLayoutChanged.
            OnTabLayoutChanged(TabLayoutChanges.ActivePosition);
            return true;
        }

        /// <summary>
        /// Valid indices run from 0 to Count - 1.
        /// </summary>
        public bool IsValidIndex(int index) => index > -1 && index < Tabs.Count;

        /// <summary>
        /// Linear search by ID; null when no tab matches.
        /// </summary>
        public QTabItem GetTabFromID(int id) => Tabs.FirstOrDefault(t => t.ID == id);

        /// <summary>
        /// -1 stands for the selected tab.
        /// </summary>
        public QTabItem GetTabFromIDOrDefault(int id) => id == -1 ? SelectedTab : GetTabFromID(id);

        public QTabItem GetTabMouseOn() {
            // MousePosition is in screen coordinates, so it is converted to client coordinates
            // before hit testing.
            return HitTest(PointToClient(MousePosition), out _);
        }

        /// <summary>
        /// The tab at the point; hit is 1 on its icon, 2 on its close button, 0 elsewhere on it.
        /// </summary>
        public QTabItem HitTest(Point pnt, out int hit) {
            hit = 0;
            // Stale bounds are recomputed first, so hits follow the latest texts and widths.
            EnsureLayout();
            foreach(QTabItem tab in Tabs) {
                if(tab.Bounds.Contains(pnt)) {
                    // The icon is checked before the close button; with close buttons hidden
                    // CloseButtonBounds is empty and contains no point, so hit is never 2.
                    hit = IconBounds(tab).Contains(pnt) ? 1 : CloseButtonBounds(tab).Contains(pnt) ? 2 : 0;
                    return tab;
                }
            }
            return null;
        }

        public void EnsureVisible(QTabItem tab) {
            // Tabs wrap into rows rather than scroll, so every tab is in view; the strip is only
            // repainted.
            Invalidate();
        }

        public void SetPseudoHotIndex(int index) {
            // Lets the bar highlight a tab without the mouse over it; an invalid index clears the
            // highlight.
            hotTab = IsValidIndex(index) ? Tabs[index] : null;
            Invalidate();
        }

        /// <summary>
        /// A hint for how many tabs a batch will add; rows are worked out once the batch ends.
        /// </summary>
        public void SetSequentialEstimate(int count) {
            // Only marks the layout stale so the next EnsureLayout works the rows out again.
            fLayoutPending = true;
        }

        #endregion

        #region Layout

        public void SuspendTabLayout(bool suspendPaint) {
            // Post-increment means only the call taking the count from 0 to 1 records
            // suspendPaint. Example: Suspend(true) then Suspend(false) keeps drawing stopped until
            // the second resume.
            if(suspendCount++ == 0) {
                fSuspendPaint = suspendPaint;
            }
        }

        public void ResumeTabLayout() {
            // Resumes beyond the suspends are ignored because the count never drops below 0; only
            // the last matching resume flushes the batch.
            if(suspendCount > 0 && --suspendCount == 0) {
                fSuspendPaint = false;
                if(lstChangedTabs.Count > 0) {
                    // Copied before the shared list is cleared, so handlers get a list of their
                    // own.
                    var tabs = lstChangedTabs.ToList();
                    lstChangedTabs.Clear();
                    MultipleTabCountChanged?.Invoke(this, new QEventArgs(null) { TabItems = tabs });
                }
                // The batch is laid out once here instead of once per tab.
                OnTabLayoutChanged(TabLayoutChanges.Count);
            }
        }

        public void RefreshOptions(bool makeBoldAsDefaultSetting) {
            if(makeBoldAsDefaultSetting) {
                // Resets the font to the system icon title font in regular style; either way the
                // layout is marked stale because text widths may change.
                Font = new Font(SystemFonts.IconTitleFont, FontStyle.Regular);
            }
            fLayoutPending = true;
            Invalidate();
        }

        public void OnTabLayoutChanged(TabLayoutChanges changes) {
            // The flag is set even while suspended, so the resume, or the next paint or hit test,
            // lays out.
            fLayoutPending = true;
            if(suspendCount == 0) {
                EnsureLayout();
                Invalidate();
                // Handlers see fresh bounds because layout ran first.
                TabLayoutChanged?.Invoke(this, new TabLayoutChnagedEventArgs(changes));
            }
        }

        /// <summary>
        /// The configured tab height scaled by the window scaling, less 3 pixels.
        /// </summary>
        private int RowHeight => Graphic.ScaleBy(ExplorerManager.WindowScaling, Config.TabHeight) - 3;

        private void EnsureLayout() {
            if(!fLayoutPending) {
                return;
            }
            fLayoutPending = false;
            int x = 0, row = 0, height = RowHeight;
            int plusWidth = height;
            // Tab widths are clamped between 48 and 200 pixels, both scaled like the row height.
            int minWidth = Graphic.ScaleBy(ExplorerManager.WindowScaling, 48), maxWidth = Graphic.ScaleBy(ExplorerManager.WindowScaling, 200);
            foreach(QTabItem tab in Tabs) {
                // Text width plus the icon, 16 pixels of padding and, when shown, room for the
                // close mark. Example: 60-pixel text with close buttons off gives 60 + 16 + 16 =
                // 92, inside the 48 to 200 range at unit scaling.
                int width = Math.Max(minWidth, Math.Min(maxWidth, TextRenderer.MeasureText(tab.Text, Font).Width + ICON_SIZE + 16 + (fShowCloseButton ? ICON_SIZE : 0)));
                // A row wraps when the tab would reach into the space kept for the plus button; x
                // > 0 keeps a tab wider than the strip alone on its row instead of starting empty
                // rows.
                if(x > 0 && x + width > Width - plusWidth) {
                    x = 0;
                    row++;
                }
                tab.Bounds = new Rectangle(x, row * height, width, height);
                x += width;
            }
            // The plus button sits right after the last tab, in the space the wrap test kept free.
            rctPlusButton = new Rectangle(x, row * height, plusWidth, height);
            // RowCountChanged fires only when the count really changes; an empty strip still has
            // one row.
            if(rowCount != row + 1) {
                rowCount = row + 1;
                RowCountChanged?.Invoke(this, new QEventArgs(null) { NewValue = rowCount });
            }
        }

        private Rectangle IconBounds(QTabItem tab) {
            // 4 pixels in from the tab's left edge, centred vertically.
            return new Rectangle(tab.Bounds.X + 4, tab.Bounds.Y + (tab.Bounds.Height - ICON_SIZE) / 2, ICON_SIZE, ICON_SIZE);
        }

        private Rectangle CloseButtonBounds(QTabItem tab) {
            // 2 pixels in from the right edge and centred vertically; Rectangle.Empty when hidden,
            // so nothing hits it.
            return fShowCloseButton ? new Rectangle(tab.Bounds.Right - ICON_SIZE - 2, tab.Bounds.Y + (tab.Bounds.Height - ICON_SIZE) / 2, ICON_SIZE, ICON_SIZE) : Rectangle.Empty;
        }

        protected override void OnSizeChanged(EventArgs e) {
            // A new width can change where tabs wrap, so bounds are marked stale.
            fLayoutPending = true;
            base.OnSizeChanged(e);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e) {
            // While a suspended batch asked for no painting, no tabs are drawn.
            if(fSuspendPaint) {
                return;
            }
            EnsureLayout();
            var g = e.Graphics;
            for(int i = 0; i < Tabs.Count; i++) {
                QTabItem tab = Tabs[i];
                Rectangle r = tab.Bounds;
                bool fSelected = i == selectedIndex;
                // The selected tab takes the window colour, the hot tab a lighter control colour,
                // the rest the plain control colour.
                using(var brush = new SolidBrush(fSelected ? SystemColors.Window : tab == hotTab ? SystemColors.ControlLight : SystemColors.Control)) {
                    g.FillRectangle(brush, r);
                }
                // Width and height less 1 keep the border inside the tab's bounds.
                g.DrawRectangle(fSelected ? SystemPens.Highlight : SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                // The focus rectangle shows only while the control itself has focus, inset by 2
                // pixels.
                if(i == focusedIndex && Focused) {
                    ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(r, -2, -2));
                }
                // The icon is drawn only when the shared image list holds the tab's key.
                if(!string.IsNullOrEmpty(tab.ImageKey) && Graphic.ImageList != null && Graphic.ImageList.Images.ContainsKey(tab.ImageKey)) {
                    g.DrawImage(Graphic.ImageList.Images[tab.ImageKey], IconBounds(tab));
                }
                // Text starts after the icon and is narrowed further by the close mark when shown.
                var rctText = new Rectangle(r.X + ICON_SIZE + 8, r.Y, r.Width - ICON_SIZE - 10 - (fShowCloseButton ? ICON_SIZE : 0), r.Height);
                // A leading asterisk marks a locked tab.
                string text = (tab.Locked ? "* " : string.Empty) + tab.Text;
                // The selected tab's text is bold; long text ends in an ellipsis, and NoPrefix
                // shows ampersands as they are.
                TextRenderer.DrawText(g, text, fSelected ? new Font(Font, FontStyle.Bold) : Font, rctText, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                // The close mark is drawn only on the hot tab.
                if(fShowCloseButton && tab == hotTab) {
                    TextRenderer.DrawText(g, "\u00D7", Font, CloseButtonBounds(tab), SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
            // The plus sign is drawn in the rectangle from the last layout.
            TextRenderer.DrawText(g, "+", Font, rctPlusButton, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        public void ShowCloseButton(bool fShow) {
            if(fShowCloseButton != fShow) {
                fShowCloseButton = fShow;
                // Only a real change lays out again, since tab widths include room for the close
                // mark.
                OnTabLayoutChanged(TabLayoutChanges.None);
            }
        }

        /// <summary>
        /// Told whether a sub-folder menu is open from a tab's icon, so the icon shows it.
        /// </summary>
        public void NotifySubFolderMenu(bool fShown) {
            SubFolderMenuShown = fShown;
            Invalidate();
        }

        public bool SubFolderMenuShown { get; private set; }

        public void RefreshFolderImage() {
            // Makes the selected tab look up its image key again, then repaints.
            SelectedTab?.UpdateIcon(true);
            Invalidate();
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // Any click takes keyboard focus so the arrow keys work afterwards.
            Focus();
            pntMouseDown = e.Location;
            // Remembered for drag detection and to match a release on the close button.
            tabMouseDown = HitTest(e.Location, out int hit);
            if(tabMouseDown == null) {
                return;
            }
            if(e.Button == MouseButtons.Left) {
                // A left press on the icon raises TabIconMouseDown, using the tab's left edge in
                // the index argument, and does not select.
                if(hit == 1) {
                    TabIconMouseDown?.Invoke(this, new QEventArgs(tabMouseDown, tabMouseDown.Bounds.X, false, TabControlAction.Selecting, false));
                }
                else if(hit != 2) {
                    Select(tabMouseDown, false);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            QTabItem tab = HitTest(e.Location, out int hit);
            // Closing needs the left button released on the close button of the same tab it was
            // pressed on.
            if(e.Button == MouseButtons.Left && tab != null && tab == tabMouseDown && hit == 2) {
                CloseButtonClicked?.Invoke(this, new QEventArgs(tab));
            }
            else if(tab == null && rctPlusButton.Contains(e.Location)) {
                PlusButtonClicked?.Invoke(this, e);
            }
            // Cleared on every release so a later move cannot start a drag.
            tabMouseDown = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            QTabItem tab = HitTest(e.Location, out _);
            // Events and repaint happen only when the tab under the mouse changes, not on every
            // move.
            if(tab != hotTab) {
                hotTab = tab;
                Invalidate();
                PointedTabChanged?.Invoke(this, new QEventArgs(tab));
                // Fires only when the pointer leaves a tab straight onto the plus button, because
                // it depends on the hot tab changing.
                if(tab == null && rctPlusButton.Contains(e.Location)) {
                    PlusButtonTooltipRequired?.Invoke(this, new QEventArgs(null));
                }
            }
            if(e.Button == MouseButtons.Left && tabMouseDown != null) {
                Size drag = SystemInformation.DragSize;
                // A drag starts once the pointer moves further than the system drag size on either
                // axis. Example: drag size 4 by 4, press at (10,5), move to (15,5): 5 > 4 starts
                // it.
                if(Math.Abs(e.X - pntMouseDown.X) > drag.Width || Math.Abs(e.Y - pntMouseDown.Y) > drag.Height) {
                    QTabItem dragged = tabMouseDown;
                    // Cleared before raising so one press starts only one drag.
                    tabMouseDown = null;
                    ItemDrag?.Invoke(this, new ItemDragEventArgs(MouseButtons.Left, dragged));
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            // The bar is told once that nothing is pointed at.
            if(hotTab != null) {
                hotTab = null;
                Invalidate();
                PointedTabChanged?.Invoke(this, new QEventArgs(null));
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Keyboard focus enters the strip at the selected tab (fBack: from behind, at the last).
        /// </summary>
        public void OnUIActivate(bool fBack) {
            // Entering from behind with no tabs, or forward with nothing selected, gives -1, so
            // the next forward FocusNextTab lands on tab 0.
            focusedIndex = fBack ? Tabs.Count - 1 : selectedIndex;
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Moves the keyboard focus to the next (or previous) tab; false when it would leave the
        /// strip. fSelect selects the tab as well.
        /// </summary>
        public bool FocusNextTab(bool fBack, bool fSelect) {
            // Example: focus on tab 0 moving back gives -1, which is invalid, so focus stays and
            // false tells the caller to leave the strip.
            int index = focusedIndex + (fBack ? -1 : 1);
            if(!IsValidIndex(index)) {
                return false;
            }
            focusedIndex = index;
            if(fSelect) {
                // Selecting is marked as by key and can still be cancelled; the focus has moved
                // even then.
                Select(Tabs[index], true);
            }
            Invalidate();
            return true;
        }

        /// <summary>
        /// Opens the sub-folder menu of the focused tab's folder, as a click on its icon does.
        /// </summary>
        public void PerformFocusedFolderIconClick(bool fParent, bool fByKey) {
            // Falls back to the selected tab when no tab holds keyboard focus.
            QTabItem tab = IsValidIndex(focusedIndex) ? Tabs[focusedIndex] : SelectedTab;
            if(tab != null) {
                // Raises the same TabIconMouseDown event as a press on the icon, also with the
                // tab's left edge.
                TabIconMouseDown?.Invoke(this, new QEventArgs(tab, tab.Bounds.X, fParent, TabControlAction.Selecting, fByKey));
            }
        }

        protected override bool IsInputKey(Keys keyData) {
            // Claiming Left and Right as input keys stops them moving focus between controls, so
            // OnKeyDown receives them.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) {
                // Left moves back and Right forward, selecting the tab reached.
                FocusNextTab(e.KeyCode == Keys.Left, true);
                e.Handled = true;
            }
            else if(e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter) {
                // Space or Enter selects the focused tab, marked as by key.
                if(IsValidIndex(focusedIndex)) {
                    Select(Tabs[focusedIndex], true);
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        #endregion

        /// <summary>
        /// Adds, inserts, removes and swaps tabs, telling the control so it sets the tabs' owner,
        /// keeps the selection on the same tab and raises TabAdded and TabCountChanged (or, in a
        /// batch, one MultipleTabCountChanged at its end).
        /// </summary>
        internal sealed class QTabCollection : List<QTabItem> {
            private readonly QTabControl owner;

            public QTabCollection(QTabControl owner) {
                this.owner = owner;
            }

            public new void Add(QTabItem tab) {
                // Add goes through Insert at the end, so both run the same bookkeeping. Being
                // declared new rather than overriding, these run only when called through a
                // QTabCollection reference.
                Insert(Count, tab);
            }

            public new void Insert(int index, QTabItem tab) {
                // The selected tab is captured first because inserting before it shifts its index.
                // Example: tab 2 selected, insert at 0: IndexOf then gives 3.
                QTabItem selected = owner.SelectedTab;
                base.Insert(index, tab);
                // The icon is looked up only for tabs whose ImageKey is null.
                tab.ResetOwner(owner, tab.ImageKey == null);
                owner.selectedIndex = selected == null ? -1 : IndexOf(selected);
                // TabAdded fires even in a batch; only the count change is deferred through
                // OnCountChanged.
                owner.TabAdded?.Invoke(owner, new QEventArgs(tab));
                owner.OnCountChanged(tab, index, TabControlAction.Selected);
            }

            public new bool Remove(QTabItem tab) {
                // A tab not in the list returns false and raises nothing.
                int index = IndexOf(tab);
                if(index == -1) {
                    return false;
                }
                QTabItem selected = owner.SelectedTab;
                RemoveAt(index);
                // Removing the selected tab leaves nothing selected without raising Deselecting or
                // SelectedIndexChanged; otherwise the selected tab's new index is looked up.
                owner.selectedIndex = selected == null || selected == tab ? -1 : IndexOf(selected);
                owner.OnCountChanged(tab, index, TabControlAction.Deselected);
                return true;
            }

            /// <summary>
            /// An invalid index throws from the list indexer before any tab moves; a swap raises no
            /// count events.
            /// </summary>
            public void Swap(int index1, int index2) {
                QTabItem selected = owner.SelectedTab;
                QTabItem tab = this[index1];
                this[index1] = this[index2];
                this[index2] = tab;
                owner.selectedIndex = selected == null ? -1 : IndexOf(selected);
                owner.OnTabLayoutChanged(TabLayoutChanges.ActivePosition);
            }
        }

        private void OnCountChanged(QTabItem tab, int index, TabControlAction action) {
            // In a batch the tab is remembered once and only the layout is marked stale;
            // ResumeTabLayout reports them all with MultipleTabCountChanged.
            if(suspendCount > 0) {
                if(!lstChangedTabs.Contains(tab)) {
                    lstChangedTabs.Add(tab);
                }
                fLayoutPending = true;
                return;
            }
            // Outside a batch each change raises TabCountChanged with its index, Selected for an
            // insert and Deselected for a removal, then lays out.
            TabCountChanged?.Invoke(this, new QEventArgs(tab, index, false, action, false));
            OnTabLayoutChanged(TabLayoutChanges.Count);
        }
    }
}
