namespace PritaNix.Interop {
    using System;

	// Flags used in the DESKBANDINFO dwMask member
	[Flags]
	public enum DBIM {
		/// <summary>
		/// Each bit says which DESKBANDINFO field the caller asks for or fills in.
		/// </summary>
		MINSIZE =    0x0001,
		MAXSIZE =    0x0002,
		INTEGRAL =   0x0004,
		ACTUAL =     0x0008,
		TITLE =      0x0010,
		MODEFLAGS =  0x0020,
		BKCOLOR =    0x0040
	}
}
