/*
 * Extended form of the invoke structure: its first nine fields match CMINVOKECOMMANDINFO, and it
 * adds Unicode verb, parameter, directory and title pointers plus an invoke point, so cbSize tells
 * the callee which form it got.
 */
namespace PritaNix.Interop {
    using System;

    internal struct CMINVOKECOMMANDINFOEX {
        public int cbSize;
        public int fMask;
        public IntPtr hwnd;
        public IntPtr lpVerb;
        public IntPtr lpParameters;
        public IntPtr lpDirectory;
        public int nShow;
        public int dwHotKey;
        public IntPtr hIcon;
        public IntPtr lpTitle;
        public IntPtr lpVerbW;
        public IntPtr lpParametersW;
        public IntPtr lpDirectoryW;
        public IntPtr lpTitleW;
        public POINT ptInvoke;
    }
}
