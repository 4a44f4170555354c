/*
 * Native thumbnail identifier.
 */
namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct WTS_THUMBNAILID {
        /// <summary>
        /// rgbKey is marshalled inline as exactly 16 bytes, matching the struct's declared size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] rgbKey;
    }
}
