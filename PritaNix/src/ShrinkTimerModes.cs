/*
 * Combinable direction flags; All is 7, the union of Horizontal, Vertical and Bottom (1 | 2 | 4).
 */
using System;

namespace PritaNix {
    [Flags]
    internal enum ShrinkTimerModes {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Bottom = 4,
        All = 7
    }
}
