/*
 * Chooses whether column queries cover every column (ALL) or only the visible ones.
 */
namespace PritaNix.Interop {
	internal enum CM_ENUM_FLAGS {
		ALL = 0x1,
		VISIBLE = 0x2
	}
}
