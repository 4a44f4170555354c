/*
 * Tree view item record whose mask tells which fields are valid, for example PARAM for lParam.
 */
namespace PritaNix.Interop {
    using System;

    internal struct TVITEM {
        public TVIF mask;
        public IntPtr hItem;
        public uint state;
        public uint stateMask;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public IntPtr lParam;
    }
}
