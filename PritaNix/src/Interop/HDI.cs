namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// HDITEM.mask bits.
    /// </summary>
    [Flags]
    internal enum HDI : uint {
        WIDTH = 0x1,
        FORMAT = 0x4,
    }
}
