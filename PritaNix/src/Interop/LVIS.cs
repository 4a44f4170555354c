namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// List view item states.
    /// </summary>
    [Flags]
    internal enum LVIS : uint {
        FOCUSED = 0x1,
        SELECTED = 0x2,
        DROPHILITED = 0x8,
    }
}
