using System;
using System.Collections.Generic;

namespace PritaNix {
    /// <summary>
    /// An event of a view's sub-folder tip: what happened, where the tip was shown, the menu's
    /// own event args, and the folders chosen.
    /// </summary>
    internal sealed class TipControlEventArgs : EventArgs {
        public TipControlEventArgs(TipControlEventKind kind, SubFolderTipSource source, EventArgs innerEventArgs) {
            Kind = kind;
            Source = source;
            InnerEventArgs = innerEventArgs;
        }

        public TipControlEventKind Kind { get; private set; }
        public SubFolderTipSource Source { get; private set; }
        public EventArgs InnerEventArgs { get; private set; }
        public IList<byte[]> ExecutedIDLs { get; set; }
        public QTabItemWithView SourceTab { get; set; }
    }
}
