/*
 * Background image data sent with LVM_SETBKIMAGE. The offsets are percentages of the control's
 * size.
 */
namespace PritaNix.Interop {
    using System;

    internal struct LVBKIMAGE {
        public int ulFlags;
        public IntPtr hbm;
        public IntPtr pszImage;
        public uint cchImageMax;
        public int xOffsetPercent;
        public int yOffsetPercent;
    }
}
