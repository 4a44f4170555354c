/*
 * SHGetFileInfo flag bits. PIDL makes the path argument an ID list pointer.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// SHGetFileInfo flags.
    /// </summary>
    [Flags]
    internal enum SHGFI : uint {
        PIDL = 0x8,
        USEFILEATTRIBUTES = 0x10,
        TYPENAME = 0x400,
        SYSICONINDEX = 0x4000,
    }
}
