/*
 * Flag bits for a list view background image, set in LVBKIMAGE.ulFlags.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// LVBKIMAGE.ulFlags bits.
    /// </summary>
    [Flags]
    internal enum LVBKIF : uint {
        TYPE_WATERMARK = 0x10000000,
        FLAG_ALPHABLEND = 0x20000000,
    }
}
