/*
 * Combinable tab state flags. GoneBack (0x30) and GoneForward (0x50) include the Loaded bit, so a
 * test for Loaded also matches both.
 */
using System;

namespace PritaNix {
    [Flags]
    internal enum TabStatus {
        None = 0x0,
        Created = 0x1,
        SelectionPending = 0x2,
        Cloned = 0x4,
        Loaded = 0x10,
        GoneBack = 0x20 | Loaded,
        GoneForward = 0x40 | Loaded,
        RemovePending = 0x100,
        Dropped = 0x200
    }
}
