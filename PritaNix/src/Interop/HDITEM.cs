namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Field order must match the native header item, and mask says which fields count.
    /// </summary>
    internal struct HDITEM {
        public int mask;
        public int cxy;
        public IntPtr pszText;
        public IntPtr hbm;
        public int cchTextMax;
        public int fmt;
        public IntPtr lParam;
        public int iImage;
        public int iOrder;
        public uint type;
        public IntPtr pvFilter;
        public uint state;
    }
}
