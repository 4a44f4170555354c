/*
 * RedrawWindow flag bits, combined with OR: INVALIDATE marks the area, UPDATENOW paints it at
 * once, and FRAME adds the nonclient frame.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// RedrawWindow flags.
    /// </summary>
    [Flags]
    internal enum RDW : uint {
        INVALIDATE = 0x1,
        UPDATENOW = 0x100,
        FRAME = 0x400,
    }
}
