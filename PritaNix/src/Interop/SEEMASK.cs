/*
 * SEE_MASK bits for SHELLEXECUTEINFO.fMask.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// SEE_MASK_ flags of SHELLEXECUTEINFO.fMask.
    /// </summary>
    [Flags]
    public enum SEEMASK : uint {
        IDLIST = 0x4,
        /// <summary>
        /// 0xC is 0x8 plus the IDLIST bit 0x4, so it sets both.
        /// </summary>
        INVOKEIDLIST = 0xC,
        NOCLOSEPROCESS = 0x40,
        NOASYNC = 0x100,
        FLAG_NO_UI = 0x400,
        ASYNCOK = 0x100000,
        WAITFORINPUTIDLE = 0x2000000,
    }
}
