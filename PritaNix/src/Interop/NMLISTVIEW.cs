/*
 * List view notification data. uChanged says which fields changed, and uNewState against uOldState
 * shows which state bits moved.
 */
namespace PritaNix.Interop {
    using System;

    internal struct NMLISTVIEW {
        public NMHDR hdr;
        public int iItem;
        public int iSubItem;
        public LVIS uNewState;
        public LVIS uOldState;
        public uint uChanged;
        public POINT ptAction;
        public IntPtr lParam;
    }
}
