using System;
using System.Collections.Generic;

namespace PritaNix {
    /// <summary>
    /// An event of a subfolder menu (tip) passed on to the bar that owns it: its kind, the tip
    /// it came from, the menu's own event arguments and the items it acted on.
    /// </summary>
    internal sealed class TipControlEventArgs : EventArgs {
        public TipControlEventArgs(TipControlEventKind kind, SubFolderTipSource source, EventArgs innerEventArgs, List<byte[]> executedIDLs) {
            Kind = kind;
            Source = source;
            InnerEventArgs = innerEventArgs;
            ExecutedIDLs = executedIDLs;
        }

        public TipControlEventKind Kind { get; private set; }
        public SubFolderTipSource Source { get; private set; }
        public EventArgs InnerEventArgs { get; private set; }
        public List<byte[]> ExecutedIDLs { get; private set; }

        /// <summary>
        /// The tab whose menu it is, when the tip was opened from a tab.
        /// </summary>
        public QTabItemWithView SourceTab { get; set; }
    }
}
