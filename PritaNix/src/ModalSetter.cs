/*
 * Wraps a pair of SetModal messages to the given window: construction sends wParam 1 and Dispose
 * sends wParam 0, so a using block brackets the modal span. A zero handle sends nothing, and
 * Dispose zeroes the handle so a repeated call sends nothing more.
 */
using PritaNix.Interop;
using System;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed class ModalSetter : IDisposable {
        private IntPtr hwndExplorer;

        private ModalSetter(IntPtr hwndExplorer) {
            this.hwndExplorer = hwndExplorer;
            if(this.hwndExplorer != IntPtr.Zero) {
                PInvoke.SendMessage(this.hwndExplorer, RegisteredMessage.SetModal, (IntPtr)1, IntPtr.Zero);
            }
        }
        public static ModalSetter Activate(IntPtr hwndExplorer) {
            return new ModalSetter(hwndExplorer);
        }
        public void Dispose() {
            if(hwndExplorer != IntPtr.Zero) {
                PInvoke.SendMessage(hwndExplorer, RegisteredMessage.SetModal, IntPtr.Zero, IntPtr.Zero);
                hwndExplorer = IntPtr.Zero;
            }
        }
    }
}
