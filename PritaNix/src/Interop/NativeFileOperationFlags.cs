/*
 * FOF_ bits that are combined with OR; for example, FOF_ALLOWUNDO with FOF_SILENT gives 0x44.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// FOF_ flags of IFileOperation.SetOperationFlags.
    /// </summary>
    internal static class NativeFileOperationFlags {
        public const int FOF_SILENT = 0x4;
        public const int FOF_RENAMEONCOLLISION = 0x8;
        public const int FOF_ALLOWUNDO = 0x40;
        public const int FOF_NOCONFIRMMKDIR = 0x200;
        public const int FOF_WANTNUKEWARNING = 0x4000;
    }
}
