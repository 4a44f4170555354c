/*
 * Combinable change flags, one bit each from 0x1 to 0x10, with None as 0; for example, Count |
 * TabText is 0xA.
 */
using System;
using System.Windows.Forms;
using BandObjectLib;

namespace PritaNix {
    [Flags]
    internal enum TabLayoutChanges {
        None = 0x0,
        ActivePosition = 0x1,
        Count = 0x2,
        ActiveHistory = 0x4,
        TabText = 0x8,
        TabLock = 0x10
    }
}
