/*
 * SCROLLINFO.fMask bits: RANGE covers nMin and nMax, PAGE covers nPage, and POS covers nPos.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// SCROLLINFO.fMask bits.
    /// </summary>
    [Flags]
    internal enum SIF : uint {
        RANGE = 0x1,
        PAGE = 0x2,
        POS = 0x4,
    }
}
