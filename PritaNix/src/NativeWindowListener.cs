using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Listens to the messages of another owner's window; a handler that returns true keeps the
    /// message from the window.
    /// </summary>
    internal sealed class NativeWindowListener : NativeWindow {
        public delegate bool MessageEventHandler(ref Message msg);

        public event MessageEventHandler MessageCaptured;

        public NativeWindowListener(IntPtr hwnd) {
            AssignHandle(hwnd);
        }

        protected override void WndProc(ref Message m) {
            MessageEventHandler handler = MessageCaptured;
            if(handler != null && handler(ref m)) {
                return;
            }
            base.WndProc(ref m);
        }
    }
}
