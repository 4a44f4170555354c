/*
 * Desk band mode bits. NORMAL is 0, so it means that no bits are set, and a test such as (flags &
 * NORMAL) never detects it.
 */
namespace PritaNix.Interop {
    using System;

	[Flags]
	public enum DBIMF {
		NORMAL =          0x0000,
		FIXED =           0x0001,
		FIXEDBMP =        0x0004,
		VARIABLEHEIGHT =  0x0008,
		UNDELETEABLE =    0x0010,
		DEBOSSED =        0x0020,
		BKCOLOR =         0x0040,
		USECHEVRON =	  0x0080,
		BREAK = 		  0x0100,
		ADDTOFRONT = 	  0x0200,
		TOPALIGN =		  0x0400,
		NOGRIPPER =		  0x0800,
		ALWAYSGRIPPER =	  0x1000,
		NOMARGINS =       0x2000,
	}
}
