/*
 * Starts at the system DPI, takes the window's own DPI when its handle is made, and reads it again
 * after each WM_DPICHANGED_AFTERPARENT. OnDpiChanged runs only when the value really changed.
 */
using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A control that knows the DPI of its window and hands each change, reported by
    /// WM_DPICHANGED_AFTERPARENT, to OnDpiChanged.
    /// </summary>
    internal class DpiAwareControl : Control {
        private const int WM_DPICHANGED_AFTERPARENT = 0x02E3;

        public DpiAwareControl() {
            Dpi = DpiManager.SystemDpi;
        }

        public int Dpi { get; private set; }

        /// <summary>
        /// At 120 DPI this gives 1.25.
        /// </summary>
        public float Scaling {
            get { return Dpi / (float)DpiManager.DefaultDpi; }
        }

        protected virtual void OnDpiChanged(int oldDpi, int newDpi) {
        }

        protected override void OnHandleCreated(EventArgs e) {
            // Setting the first window DPI here calls no OnDpiChanged.
            Dpi = DpiManager.GetDpiForWindow(Handle);
            base.OnHandleCreated(e);
        }

        protected override void WndProc(ref Message m) {
            // The base handles the message first, and the DPI is read after that.
            base.WndProc(ref m);
            if(m.Msg == WM_DPICHANGED_AFTERPARENT) {
                int oldDpi = Dpi;
                Dpi = DpiManager.GetDpiForWindow(Handle);
                if(oldDpi != Dpi) {
                    OnDpiChanged(oldDpi, Dpi);
                }
            }
        }
    }
}
