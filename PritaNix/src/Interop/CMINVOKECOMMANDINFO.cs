/*
 * Mirrors the Win32 structure IContextMenu.InvokeCommand takes; cbSize holds the struct size and
 * the pointer fields stay native pointers.
 */
namespace PritaNix.Interop {
    using System;

    internal struct CMINVOKECOMMANDINFO {
        public int cbSize;
        public int fMask;
        public IntPtr hwnd;
        public IntPtr lpVerb;
        public IntPtr lpParameters;
        public IntPtr lpDirectory;
        public int nShow;
        public int dwHotKey;
        public IntPtr hIcon;
    }
}
