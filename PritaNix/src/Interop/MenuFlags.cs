namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// MF_ flags of the menu functions.
    /// </summary>
    [Flags]
    internal enum MenuFlags : uint {
        BYCOMMAND = 0x0000,
        GRAYED = 0x0001,
        CHECKED = 0x0008,
        POPUP = 0x0010,
        BYPOSITION = 0x0400,
        SEPARATOR = 0x0800,
    }
}
