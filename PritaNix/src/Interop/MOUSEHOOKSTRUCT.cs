/*
 * Mouse hook event data: the cursor point, the target window and the hit-test code.
 */
namespace PritaNix.Interop {
    using System;

    internal struct MOUSEHOOKSTRUCT {
        public POINT pt;
        public IntPtr hwnd;
        public uint wHitTestCode;
        public IntPtr dwExtraInfo;
    }
}
