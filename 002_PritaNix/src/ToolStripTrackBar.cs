using System;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// The command bar's window opacity slider: a track bar of 0 to 255 hosted in the bar.
    /// </summary>
    internal sealed class ToolStripTrackBar : ToolStripControlHost, ICommandButton, IStatusbarTextItem {
        private bool fSuppressEvent;

        public event EventHandler ValueChanged;

        public ToolStripTrackBar(string text) : base(new TrackBar { Minimum = 0, Maximum = 255, Value = 255, TickStyle = TickStyle.None, AutoSize = false, Size = new Size(96, 24) }) {
            Text = text;
            ((TrackBar)Control).ValueChanged += (sender, e) => {
                if(!fSuppressEvent) {
                    ValueChanged?.Invoke(this, e);
                }
            };
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public string StatusText { get; set; }

        public int Value {
            get { return ((TrackBar)Control).Value; }
        }

        /// <summary>
        /// Moves the slider without raising ValueChanged (the value came from the window itself).
        /// </summary>
        public void SetValueWithoutEvent(int value) {
            fSuppressEvent = true;
            ((TrackBar)Control).Value = Math.Max(0, Math.Min(255, value));
            fSuppressEvent = false;
        }
    }
}
