/*
 * Hosts a TrackBar in the strip and forwards its ValueChanged with this item as sender.
 * SetValueWithoutEvent sets fSuppressEvent around its own assignment so that change is not
 * forwarded. Value reads straight from the track bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// The window opacity slider of the command bar: a track bar from 0 to 255 hosted in the bar,
    /// raising ValueChanged when the user moves it.
    /// </summary>
    internal sealed class ToolStripTrackBar : ToolStripControlHost, ICommandButton, IStatusbarTextItem {
        private readonly TrackBar trackBar;
        private bool fSuppressEvent;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Starts at the maximum, 255.
        /// </summary>
        public ToolStripTrackBar(string text) : base(new TrackBar { Minimum = 0, Maximum = 255, Value = 255, TickStyle = TickStyle.None, AutoSize = false, Size = new Size(96, 24) }) {
            trackBar = (TrackBar)Control;
            Text = text;
            trackBar.ValueChanged += (s, e) => {
                if(!fSuppressEvent) {
                    ValueChanged?.Invoke(this, e);
                }
            };
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public IMenuCommandItemBasic CommandItem { get; set; }
        public string StatusText { get; set; }

        public int Value {
            get { return trackBar.Value; }
        }

        public void SetValueWithoutEvent(int value) {
            fSuppressEvent = true;
            // Clamped to the track bar's range, since an out-of-range Value makes TrackBar throw:
            // 300 becomes 255 and -5 becomes 0.
            trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, value));
            fSuppressEvent = false;
        }
    }
}
