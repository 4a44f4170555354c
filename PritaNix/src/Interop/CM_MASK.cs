/*
 * Bits naming which column info fields a get or set call uses.
 */
namespace PritaNix.Interop {
    using System;

	[Flags]
	internal enum CM_MASK {
		CM_MASK_WIDTH = 0x1,
		CM_MASK_DEFAULTWIDTH = 0x2 ,
		CM_MASK_IDEALWIDTH = 0x4,
		CM_MASK_NAME = 0x8,
		CM_MASK_STATE = 0x10
	}
}
