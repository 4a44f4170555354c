namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// LVITEM.mask bits.
    /// </summary>
    [Flags]
    internal enum LVIF : uint {
        TEXT = 0x1,
        STATE = 0x8,
    }
}
