/*
 * Unicode SHELLEXECUTEINFO for ShellExecuteEx. The text members are IntPtr, so callers allocate
 * and free those native strings themselves.
 */
namespace PritaNix.Interop {
    using System;

    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHELLEXECUTEINFO {
        public int cbSize;
        public SEEMASK fMask;
        public IntPtr hwnd;
        public IntPtr lpVerb;
        public IntPtr lpFile;
        public IntPtr lpParameters;
        public IntPtr lpDirectory;
        public SHOWWINDOW nShow;
        public IntPtr hInstApp;
        /// <summary>
        /// Read only when fMask has IDLIST.
        /// </summary>
        public IntPtr lpIDList;
        public IntPtr lpClass;
        public IntPtr hkeyClass;
        public uint dwHotKey;
        public IntPtr hIcon;
        public IntPtr hProcess;
    }
}
