/*
 * Window move record; its flags say which of position, size and z-order apply.
 */
namespace PritaNix.Interop {
    using System;

    internal struct WINDOWPOS {
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public SWP flags;
    }
}
