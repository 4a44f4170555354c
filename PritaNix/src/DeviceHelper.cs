/*
 * Opens the volume device of a path's drive, "\\.\" plus the letter and colon, without read or
 * write access, and asks it for its storage device number. Both a path without a drive letter and
 * a failed open or request give the struct with every field -1.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The disk and partition a path's volume lies on (IOCTL_STORAGE_GET_DEVICE_NUMBER).
    /// </summary>
    internal static class DeviceHelper {
        private const int IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x2D1080;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, int dwDesiredAccess, FileShare dwShareMode, IntPtr lpSecurityAttributes, FileMode dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, int dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, out STORAGE_DEVICE_NUMBER lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// All -1 when the path has no drive or its device can't be asked.
        /// </summary>
        public static STORAGE_DEVICE_NUMBER GetDeviceNumbers(string path) {
            var sdn = new STORAGE_DEVICE_NUMBER { DeviceType = -1, DeviceNumber = -1, PartitionNumber = -1 };
            // "C:\dir" gives "C:"; a UNC path such as "\\server\share" has '\' at index 1 and gets
            // no root.
            string root = string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' ? null : path.Substring(0, 2);
            if(root != null) {
                // Desired access 0 opens the device for queries only.
                using(SafeFileHandle handle = CreateFile(@"\\.\" + root, 0, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0, IntPtr.Zero)) {
                    // A failed request may have written part of sdn through the out parameter, so
                    // it is reset to all -1. An invalid handle keeps the initial -1 values.
                    if(!handle.IsInvalid && !DeviceIoControl(handle, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, out sdn, Marshal.SizeOf(typeof(STORAGE_DEVICE_NUMBER)), out _, IntPtr.Zero)) {
                        sdn = new STORAGE_DEVICE_NUMBER { DeviceType = -1, DeviceNumber = -1, PartitionNumber = -1 };
                    }
                }
            }
            return sdn;
        }
    }
}
