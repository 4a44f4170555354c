/*
 * GDI DIB section description; the three bitfield ints hold the colour masks and dshSection holds
 * the section handle.
 */
namespace PritaNix.Interop {
    using System;

    internal struct DIBSECTION {
		public BITMAP dsBm;
		public BITMAPINFOHEADER dsBmih;
		public int dsBitfields1;
		public int dsBitfields2;
		public int dsBitfields3;
		public IntPtr dshSection;
		public int dsOffset;
	}
}
