/*
 * Native message record filled by PeekMessage. ToMessage turns it into a Windows Forms Message for
 * managed handlers.
 */
namespace PritaNix.Interop {
    using System;
    using System.Windows.Forms;

    public struct MSG {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public POINT pt;

        public Message ToMessage() {
            return Message.Create(hwnd, (int)message, wParam, lParam);
        }
    }
}
