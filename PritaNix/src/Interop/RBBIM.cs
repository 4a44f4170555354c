/*
 * Bits of REBARBANDINFO.fMask; each set bit tells the rebar which band fields to read or fill.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// REBARBANDINFO.fMask bits.
    /// </summary>
    [Flags]
    internal enum RBBIM : uint {
        STYLE = 0x1,
        CHILD = 0x10,
        SIZE = 0x40,
        ID = 0x100,
    }
}
