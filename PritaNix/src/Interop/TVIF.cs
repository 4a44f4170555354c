namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// TVITEM.mask bits.
    /// </summary>
    [Flags]
    internal enum TVIF : uint {
        PARAM = 0x4,
    }
}
