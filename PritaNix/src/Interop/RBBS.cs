namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// REBARBANDINFO.fStyle bits.
    /// </summary>
    [Flags]
    internal enum RBBS : uint {
        NOGRIPPER = 0x100,
    }
}
