using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// An event of a window's ExplorerManager: a window event (Kind), a navigation (IDL) or an event
    /// of a subfolder menu (Source, SubFolderTipEventKind).
    /// </summary>
    internal sealed class ExplorerManagerEventArgs : EventArgs {
        public ExplorerManagerEventArgs(ExplorerManagerEventKind kind) {
            Kind = kind;
        }

        public ExplorerManagerEventArgs(byte[] idl) {
            IDL = idl;
        }

        public ExplorerManagerEventArgs(SubFolderTipSource source, SubFolderTipEventKind subFolderTipEventKind) {
            Source = source;
            SubFolderTipEventKind = subFolderTipEventKind;
        }

        public ExplorerManagerEventKind Kind { get; private set; }
        public SubFolderTipSource Source { get; private set; }
        public SubFolderTipEventKind SubFolderTipEventKind { get; private set; }
        public TipControlEventArgs TipControlEventArgs { get; set; }
        public byte[] IDL { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
    }
}
