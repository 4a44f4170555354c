/*
 * Values GetDriveType returns; NOROOT means the root path was invalid.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// GetDriveType results.
    /// </summary>
    internal enum DRIVETYPE {
        UNKNOWN = 0,
        NOROOT = 1,
        REMOVABLE = 2,
        FIXED = 3,
        REMOTE = 4,
        CDROM = 5,
        RAMDISK = 6,
    }
}
