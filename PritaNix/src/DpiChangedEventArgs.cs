using System;
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// A window's DPI change: the DPI before and after, and the bounds the window takes for the
    /// new DPI.
    /// </summary>
    internal sealed class DpiChangedEventArgs : EventArgs {
        public int OldDpi { get; set; }
        public int NewDpi { get; set; }
        public Rectangle NewBounds { get; set; }
    }
}
