/*
 * SetWindowPos flag bits, also read from WINDOWPOS.flags. NOSIZE and NOMOVE keep the size or the
 * place, and FRAMECHANGED makes Windows recompute the frame.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Flags of SetWindowPos and WINDOWPOS.flags.
    /// </summary>
    [Flags]
    internal enum SWP : uint {
        NOSIZE = 0x0001,
        NOMOVE = 0x0002,
        NOZORDER = 0x0004,
        NOREDRAW = 0x0008,
        NOACTIVATE = 0x0010,
        FRAMECHANGED = 0x0020,
        SHOWWINDOW = 0x0040,
        HIDEWINDOW = 0x0080,
        NOOWNERZORDER = 0x0200,
        NOSENDCHANGING = 0x0400,
        ASYNCWINDOWPOS = 0x4000,
    }
}
