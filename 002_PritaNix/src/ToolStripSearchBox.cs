using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// The filter box of the command bar: a FilterBox hosted in the bar. A search that no
    /// SearchStart handler cancels is followed by SearchComplete. On a horizontal bar the box
    /// is widened or narrowed by dragging its right edge, and ResizeComplete follows the drag.
    /// </summary>
    internal sealed class ToolStripSearchBox : ToolStripControlHost, ICommandButton, IStatusbarTextItem {
        private const int GripWidth = 4;
        private const int MinimumWidth = 32;
        private readonly FilterBox filterBox;
        private readonly bool fVertical;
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
            Size = new Size(Math.Max(MinimumWidth, width), filterBox.PreferredHeight);
            // The box stands centred in a row as high as the icons.
            Margin = new Padding(0, Math.Max(0, (iconSize - filterBox.PreferredHeight) / 2), 0, 0);
            if(fNightMode) {
                filterBox.RefreshThemeColors();
            }
            filterBox.SearchStart += (s, e) => {
                var args = new CancelEventArgs();
                SearchStart?.Invoke(this, args);
                if(!args.Cancel) {
                    SearchComplete?.Invoke(this, EventArgs.Empty);
                }
            };
            filterBox.Escaped += (s, e) => Escaped?.Invoke(this, e);
            filterBox.AutoCompleteSourceUpdated += (s, e) => AutoCompleteSourceUpdated?.Invoke(this, e);
            filterBox.MouseDown += filterBox_MouseDown;
            filterBox.MouseMove += filterBox_MouseMove;
            filterBox.MouseUp += filterBox_MouseUp;
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Sets the text (or clears it) without starting a search.
        /// </summary>
        public void RefreshText(string str = null) {
            filterBox.RefreshText(str);
        }

        public void SetTextWithoutEvent(string str) {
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
            return !fVertical && pnt.X >= filterBox.ClientSize.Width - GripWidth;
        }

        private void filterBox_MouseDown(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left && OnGrip(e.Location)) {
                xResizeStart = Control.MousePosition.X;
                widthResizeStart = Width;
                filterBox.Capture = true;
            }
        }

        private void filterBox_MouseMove(object sender, MouseEventArgs e) {
            if(xResizeStart != -1) {
                Width = Math.Max(MinimumWidth, widthResizeStart + Control.MousePosition.X - xResizeStart);
            }
            filterBox.Cursor = xResizeStart != -1 || OnGrip(e.Location) ? Cursors.SizeWE : Cursors.IBeam;
        }

        private void filterBox_MouseUp(object sender, MouseEventArgs e) {
            if(xResizeStart != -1) {
                xResizeStart = -1;
                filterBox.Capture = false;
                ResizeComplete?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
