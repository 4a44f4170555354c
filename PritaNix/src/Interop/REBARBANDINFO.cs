/*
 * Sequential layout of the Win32 REBARBANDINFO band description, passed with GETBANDINFO and
 * related rebar messages. Fields count only where fMask has their bit.
 */
namespace PritaNix.Interop {
    using System;

    internal struct REBARBANDINFO {
        /// <summary>
        /// Must hold the struct's byte size before sending, so the rebar knows which layout it was
        /// given.
        /// </summary>
        public int cbSize;
        public RBBIM fMask;
        public RBBS fStyle;
        public int clrFore;
        public int clrBack;
        public IntPtr lpText;
        public int cch;
        public int iImage;
        public IntPtr hwndChild;
        public int cxMinChild;
        public int cyMinChild;
        public int cx;
        public IntPtr hbmBack;
        public int wID;
        public int cyChild;
        public int cyMaxChild;
        public int cyIntegral;
        public int cxIdeal;
        public IntPtr lParam;
        public int cxHeader;
        public RECT rcChevronLocation;
        public uint uChevronState;
    }
}
