/*
 * TrackPopupMenu flags, which can be combined with bitwise OR.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// TrackPopupMenu flags.
    /// </summary>
    [Flags]
    internal enum TPM : uint {
        RIGHTALIGN = 0x8,
        RETURNCMD = 0x100,
        LAYOUTRTL = 0x8000,
    }
}
