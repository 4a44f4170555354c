/*
 * Shell item attribute bits. TryGetAttributes passes them by reference: the caller sets the bits
 * it asks about and gets back those that hold.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Shell item attributes.
    /// </summary>
    [Flags]
    internal enum SFGAO : uint {
        CANCOPY = 0x1,
        CANMOVE = 0x2,
        CANLINK = 0x4,
        STORAGE = 0x8,
        CANRENAME = 0x10,
        CANDELETE = 0x20,
        HASPROPSHEET = 0x40,
        DROPTARGET = 0x100,
        LINK = 0x10000,
        READONLY = 0x40000,
        STREAM = 0x400000,
        VALIDATE = 0x1000000,
        REMOVABLE = 0x2000000,
        BROWSABLE = 0x8000000,
        FILESYSANCESTOR = 0x10000000,
        /// <summary>
        /// FOLDER and FILESYSTEM are separate bits, and a file system folder has both.
        /// </summary>
        FOLDER = 0x20000000,
        FILESYSTEM = 0x40000000,
    }
}
