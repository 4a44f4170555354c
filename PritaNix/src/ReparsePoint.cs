using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace PritaNix {
    /// <summary>
    /// The target of a junction or symbolic link, read from its reparse data.
    /// </summary>
    internal sealed class ReparsePoint {
        private const uint FSCTL_GET_REPARSE_POINT = 0x000900A8;
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;
        private const uint IO_REPARSE_TAG_SYMLINK = 0xA000000C;

        public ReparsePoint(string path) {
            TargetPath = ReadTarget(path);
        }

        public string TargetPath { get; private set; }

        /// <summary>
        /// Links can only be made on NTFS volumes with a drive letter.
        /// </summary>
        public static bool PathIsAllowed(string path) {
            try {
                string root = Path.GetPathRoot(path);
                return !string.IsNullOrEmpty(root) && !root.StartsWith(@"\\") && new DriveInfo(root).DriveFormat == "NTFS";
            }
            catch(Exception) {
                return false;
            }
        }

        private static string ReadTarget(string path) {
            // 0x80000000 GENERIC_READ, share all, OPEN_EXISTING, BACKUP_SEMANTICS | OPEN_REPARSE_POINT
            using(SafeFileHandle handle = CreateFile(path, 0x80000000, 7, IntPtr.Zero, 3, 0x02000000 | 0x00200000, IntPtr.Zero)) {
                if(handle.IsInvalid) {
                    return null;
                }
                var buffer = new byte[16 * 1024];
                if(!DeviceIoControl(handle, FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0, buffer, buffer.Length, out _, IntPtr.Zero)) {
                    return null;
                }
                uint tag = BitConverter.ToUInt32(buffer, 0);
                // The path buffer follows the header (8 bytes) and the name offsets (8 bytes),
                // plus a flags field for symbolic links.
                int pathBuffer = tag == IO_REPARSE_TAG_SYMLINK ? 20 : tag == IO_REPARSE_TAG_MOUNT_POINT ? 16 : -1;
                if(pathBuffer == -1) {
                    return null;
                }
                // The print name is the plain path; without one, the substitute name is used
                // less its "\??\" prefix.
                string target = Encoding.Unicode.GetString(buffer, pathBuffer + BitConverter.ToUInt16(buffer, 12), BitConverter.ToUInt16(buffer, 14));
                if(target.Length == 0) {
                    target = Encoding.Unicode.GetString(buffer, pathBuffer + BitConverter.ToUInt16(buffer, 8), BitConverter.ToUInt16(buffer, 10));
                    if(target.StartsWith(@"\??\")) {
                        target = target.Substring(4);
                    }
                }
                return target.Length == 0 ? null : target;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
            uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize,
            byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);
    }
}
