/*
 * Win32 SCROLLINFO for Get/SetScrollInfo. cbSize must hold its size, and the SIF bits in fMask
 * pick which fields count.
 */
namespace PritaNix.Interop {
    internal struct SCROLLINFO {
        public int cbSize;
        public SIF fMask;
        public int nMin;
        public int nMax;
        public uint nPage;
        public int nPos;
        public int nTrackPos;
    }
}
