/*
 * List view item data for LVM_GETITEM and LVM_SETITEMSTATE. mask uses LVIF bits, and only state
 * bits set in stateMask are read or changed.
 */
namespace PritaNix.Interop {
    using System;

    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LVITEM {
        public int mask;
        public int iItem;
        public int iSubItem;
        public LVIS state;
        public LVIS stateMask;
        /// <summary>
        /// Raw pointer to a UTF-16 buffer of cchTextMax characters.
        /// </summary>
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public IntPtr lParam;
        public int iIndent;
        public int iGroupId;
        public uint cColumns;
        public IntPtr puColumns;
        public IntPtr piColFmt;
        public int iGroup;
    }
}
