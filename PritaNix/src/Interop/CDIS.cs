/*
 * Custom-draw item state bits; one item may carry several, for example SELECTED | FOCUS = 0x11.
 */
namespace PritaNix.Interop {
    using System;

	[Flags]
	internal enum CDIS {
		SELECTED = 1,
		GRAYED = 2,
		DISABLED = 4,
		CHECKED = 8,
		FOCUS = 0x10,
		DEFAULT = 0x20,
		HOT = 0x40,
		MARKED = 0x80,
		INDETERMINATE = 0x100,
		SHOWKEYBOARDCUES = 0x200,
		NEARHOT = 0x400,
		OTHERSIDEHOT = 0x800,
		DROPHILITED = 0x1000
	}
}
