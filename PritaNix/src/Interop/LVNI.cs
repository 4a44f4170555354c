/*
 * Flags for LVM_GETNEXTITEM: the state an item must have and the direction of the search from the
 * start item.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// LVM_GETNEXTITEM flags.
    /// </summary>
    [Flags]
    internal enum LVNI : uint {
        FOCUSED = 0x1,
        SELECTED = 0x2,
        PREVIOUS = 0x20,
        ABOVE = 0x100,
        BELOW = 0x200,
        TOLEFT = 0x400,
        TORIGHT = 0x800,
    }
}
