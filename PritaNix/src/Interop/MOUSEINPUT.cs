/*
 * Mouse event for SendInput, carried in InputUnion; dwFlags decides how dx and dy are read.
 */
namespace PritaNix.Interop {
    using System;

    internal struct MOUSEINPUT {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
