/*
 * Result flags: Selection is File | Folder (0x6), None is 0, and Exact uses bit 0x10000, far from
 * the rest.
 */
using System;

namespace PritaNix {
    [Flags]
    internal enum TokenReplacementResults {
        CurrentFolder = 0x1,
        File = 0x2,
        Folder = 0x4,
        Name = 0x8,
        Selection = File | Folder,
        None = 0x0,
        Single = 0x10,
        Multiple = 0x20,
        WorkingDirectory = 0x100,
        Arguments = 0x200,
        Exact = 0x10000
    }
}
