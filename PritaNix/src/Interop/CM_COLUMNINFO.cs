/*
 * Column description for the shell's column manager; with Unicode marshalling, wszName is an
 * inline buffer of 80 UTF-16 characters rather than a pointer.
 */
namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CM_COLUMNINFO {
        public int cbSize;
        public CM_MASK dwMask;
        public int dwState;
        public int uWidth;
        public uint uDefaultWidth;
        public uint uIdealWidth;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string wszName;
    }
}
