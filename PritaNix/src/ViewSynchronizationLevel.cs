/*
 * Combinable levels; All is ~0, every bit set, so it contains Scroll, Navigation and any later
 * bit.
 */
using System;

namespace PritaNix {
    [Flags]
    internal enum ViewSynchronizationLevel {
        None = 0x0,
        Scroll = 0x1,
        Navigation = 0x2,
        All = ~0
    }
}
