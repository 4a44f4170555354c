using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A text box that knows its DPI; a DPI change reaches it through NotifyDpiChanged (the
    /// dialogs pass it on to each IDpiAwareObject) and goes to OnDpiChanged.
    /// </summary>
    internal class DpiAwareTextBox : TextBox, IDpiAwareObject {
        private int dpi = DpiManager.SystemDpi;

        public float Scaling {
            get { return dpi / (float)DpiManager.DefaultDpi; }
        }

        protected virtual void OnDpiChanged(int oldDpi, int newDpi) {
        }

        protected override void OnHandleCreated(EventArgs e) {
            dpi = DpiManager.GetDpiForWindow(Handle);
            base.OnHandleCreated(e);
        }

        public void NotifyDpiChanged(int oldDpi, int newDpi) {
            dpi = newDpi;
            OnDpiChanged(oldDpi, newDpi);
        }
    }
}
