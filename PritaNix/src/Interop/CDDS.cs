/*
 * Custom draw stages; each item stage is the item bit 0x10000 combined with PREPAINT or POSTPAINT.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Custom draw stages.
    /// </summary>
    [Flags]
    internal enum CDDS : uint {
        PREPAINT = 0x1,
        POSTPAINT = 0x2,
        ITEMPREPAINT = 0x10001,
        ITEMPOSTPAINT = 0x10002,
        SUBITEM = 0x20000,
    }
}
