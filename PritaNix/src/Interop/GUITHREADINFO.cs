/*
 * Mirrors Win32 GUITHREADINFO for GetGUIThreadInfo; cbSize must be set first, and any handle may
 * be zero.
 */
namespace PritaNix.Interop {
    using System;

    internal struct GUITHREADINFO {
        public int cbSize;
        public uint flags;
        public IntPtr hwndActive;
        public IntPtr hwndFocus;
        public IntPtr hwndCapture;
        public IntPtr hwndMenuOwner;
        public IntPtr hwndMoveSize;
        public IntPtr hwndCaret;
        public RECT rcCaret;
    }
}
