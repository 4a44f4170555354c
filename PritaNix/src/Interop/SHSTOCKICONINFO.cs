/*
 * SHSTOCKICONINFO as filled by SHGetStockIconInfo; cbSize must be set before the call.
 */
namespace PritaNix.Interop {
    using System;

    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct SHSTOCKICONINFO {
        public int cbSize;
        public IntPtr hIcon;
        public int iSysImageIndex;
        public int iIcon;
        /// <summary>
        /// Inline path buffer of 260 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szPath;
    }
}
