/*
 * Shell change notification event bits. They combine into one mask, so a registration or a
 * received event can cover several kinds at once.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Shell change notification events.
    /// </summary>
    [Flags]
    internal enum SHCNE : uint {
        RENAMEITEM = 0x1,
        CREATE = 0x2,
        DELETE = 0x4,
        MKDIR = 0x8,
        RMDIR = 0x10,
        /// <summary>Another name of RMDIR.</summary>
        DELETEFOLDER = RMDIR,
        MEDIAINSERTED = 0x20,
        MEDIAREMOVED = 0x40,
        DRIVEREMOVED = 0x80,
        DRIVEADD = 0x100,
        UPDATEDIR = 0x1000,
        UPDATEITEM = 0x2000,
        UPDATEIMAGE = 0x8000,
        /// <summary>
        /// RENAMEITEM covers renamed files and RENAMEFOLDER covers renamed folders, so a watcher
        /// that wants both sets both bits.
        /// </summary>
        RENAMEFOLDER = 0x20000,
        ASSOCCHANGED = 0x8000000,
    }
}
