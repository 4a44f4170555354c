/*
 * Hosts a FilterBox in a tool strip and relays its events with this item as sender. A grip drag is
 * tracked by xResizeStart, which is -1 when no drag is under way. Mouse down on the grip records
 * the start, mouse move resizes from the width recorded then, and mouse up clears the start and
 * reports the end. Width never falls below MinimumWidth, and on a vertical bar there is no grip,
 * so no drag can begin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// The filter box of the command bar: a FilterBox hosted in the bar. A search that no
    /// SearchStart handler cancels is followed by SearchComplete. On a horizontal bar a grip at
    /// its left widens the box when dragged left, and ResizeComplete follows the drag.
    /// </summary>
    internal sealed class ToolStripSearchBox : ToolStripControlHost, ICommandButton, IStatusbarTextItem {
        private const int GripWidth = 6;
        private const int MinimumWidth = 32;
        private readonly FilterBox filterBox;
        private readonly bool fVertical;
        /// <summary>
        /// -1 means no drag; otherwise the screen X of the cursor when the drag began.
        /// </summary>
        private int xResizeStart = -1;
        private int widthResizeStart;

        public event CancelEventHandler SearchStart;
        public event EventHandler SearchComplete;
        public event EventHandler ResizeComplete;
        public event EventHandler Escaped;
        public event EventHandler AutoCompleteSourceUpdated;

        public ToolStripSearchBox(int iconSize, bool fVertical, int width, IContainer container, bool fNightMode) : base(new FilterBox(container)) {
            filterBox = (FilterBox)Control;
            this.fVertical = fVertical;
            AutoSize = false;
            // The height follows the filter box, and the width is at least MinimumWidth: a width
            // of 20 becomes 32.
            Size = new Size(Math.Max(MinimumWidth, width), filterBox.PreferredHeight);
            // The box stands centred in a row as high as the icons, right of its grip.
            Margin = new Padding(0, Math.Max(0, (iconSize - filterBox.PreferredHeight) / 2), 0, 0);
            if(!fVertical) {
                // Keeps the hosted box clear of the 6 pixels the grip is painted in.
                Padding = new Padding(GripWidth, 0, 0, 0);
            }
            if(fNightMode) {
                filterBox.RefreshThemeColors();
            }
            filterBox.SearchStart += (s, e) => {
                // Fresh args for each search, so a cancel never carries over; any SearchStart
                // handler that sets Cancel suppresses SearchComplete.
                var args = new CancelEventArgs();
                SearchStart?.Invoke(this, args);
                if(!args.Cancel) {
                    SearchComplete?.Invoke(this, EventArgs.Empty);
                }
            };
            filterBox.Escaped += (s, e) => Escaped?.Invoke(this, e);
            filterBox.AutoCompleteSourceUpdated += (s, e) => AutoCompleteSourceUpdated?.Invoke(this, e);
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public IMenuCommandItemBasic CommandItem { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Sets the text (or clears it) without starting a search.
        /// </summary>
        public void RefreshText(string str = null) {
            filterBox.RefreshText(str);
        }

        public void SetTextWithoutEvent(string str) {
            // Null is turned into an empty string here, whereas RefreshText passes null on
            // unchanged.
            filterBox.RefreshText(str ?? string.Empty);
        }

        public void SelectAll() {
            filterBox.SelectAll();
        }

        public void RefreshAutoCompleteSource() {
            filterBox.RefreshAutoCompleteSource();
        }

        public void ClearAutoCompleteSource() {
            filterBox.ClearAutoCompleteSource();
        }

        private bool OnGrip(Point pnt) {
            return !fVertical && pnt.X < GripWidth;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if(!fVertical) {
                ToolStripRendererHelper.DrawGrip(e, this, GripWidth);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if(e.Button == MouseButtons.Left && OnGrip(e.Location)) {
                // Screen coordinates are used because the item's own coordinates shift as it
                // resizes during the drag.
                xResizeStart = Control.MousePosition.X;
                widthResizeStart = Width;
            }
        }

        protected override void OnMouseMove(MouseEventArgs mea) {
            base.OnMouseMove(mea);
            if(xResizeStart != -1) {
                // Moving left widens the box: with a start width of 100 and the cursor 30 pixels
                // left, the width becomes 100 - (-30) = 130. Moving right shrinks it, down to 32.
                Width = Math.Max(MinimumWidth, widthResizeStart - (Control.MousePosition.X - xResizeStart));
            }
            if(Owner != null) {
                // During a drag the sizing cursor stays even after the pointer leaves the grip.
                Owner.Cursor = xResizeStart != -1 || OnGrip(mea.Location) ? Cursors.SizeWE : Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if(xResizeStart != -1) {
                xResizeStart = -1;
                // Raised once per drag, and only if a drag actually began on the grip.
                ResizeComplete?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            // During a drag the cursor is left as it is, so the sizing arrow stays.
            if(Owner != null && xResizeStart == -1) {
                Owner.Cursor = Cursors.Default;
            }
        }
    }
}
