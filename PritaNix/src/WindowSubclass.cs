using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Subclasses a window of another owner (a rebar, a list view): the procedure sees each
    /// message first and returns true when it handled it; otherwise the window's own procedure
    /// runs. While Disabled, messages go straight to the window.
    /// </summary>
    internal sealed class WindowSubclass : NativeWindow {
        public delegate bool SubclassingProcedure(ref Message message);

        private SubclassingProcedure subclassingProcedure;

        public WindowSubclass(IntPtr hwnd, SubclassingProcedure subclassingProcedure) {
            this.subclassingProcedure = subclassingProcedure;
            AssignHandle(hwnd);
        }

        public bool Disabled { get; set; }

        /// <summary>
        /// Lets the window's own procedure handle the message now, from inside the subclassing
        /// procedure.
        /// </summary>
        public void DefaultWindowProcedure(ref Message message) {
            base.WndProc(ref message);
        }

        protected override void WndProc(ref Message m) {
            try {
                if(!Disabled && subclassingProcedure(ref m)) {
                    return;
                }
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "WindowSubclass, msg: " + m.Msg.ToHexString());
            }
            base.WndProc(ref m);
        }
    }
}
