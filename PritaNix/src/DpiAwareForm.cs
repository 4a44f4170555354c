using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A form laid out at 96 DPI that follows the DPI of the monitor it is on: it learns its DPI
    /// when its window is made (or, before that, from where it will show) and from WM_DPICHANGED,
    /// and hands each change to OnDpiChanged.
    /// </summary>
    internal class DpiAwareForm : Form {
        protected const int DpiUnawareDefaultDpi = 96;
        private const int WM_DPICHANGED = 0x02E0;

        public DpiAwareForm() {
            Dpi = DpiUnawareDefaultDpi;
        }

        public int Dpi { get; private set; }

        public float Scaling {
            get { return Dpi / (float)DpiManager.DefaultDpi; }
        }

        /// <summary>
        /// The font size in points that the form has at 96 DPI.
        /// </summary>
        protected virtual float AbsoluteFontSize {
            get { return 9f; }
        }

        protected virtual void OnDpiChanged(DpiChangedEventArgs e) {
        }

        /// <summary>
        /// Takes the DPI of the monitor at location before the window exists, so the form is
        /// scaled before it is first shown.
        /// </summary>
        protected void ScaleBeforeHandleIsCreated(Point location) {
            ChangeDpi(DpiManager.GetDpiFromPoint(location), new Rectangle(location, Size), true);
        }

        private void ChangeDpi(int dpi, Rectangle bounds, bool fScaleSize) {
            int oldDpi = Dpi;
            if(dpi == oldDpi || dpi <= 0) {
                return;
            }
            Dpi = dpi;
            if(fScaleSize) {
                bounds.Size = Graphic.ScaleBy(dpi / (float)oldDpi, bounds.Size);
            }
            OnDpiChanged(new DpiChangedEventArgs { OldDpi = oldDpi, NewDpi = dpi, NewBounds = bounds });
        }

        protected override void OnHandleCreated(EventArgs e) {
            Dpi = DpiManager.GetDpiForWindow(Handle);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// WM_DPICHANGED carries the new DPI in the low word of wParam and the suggested window
        /// rectangle at lParam.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(m.Msg == WM_DPICHANGED) {
                int[] rect = new int[4];
                Marshal.Copy(m.LParam, rect, 0, 4);
                ChangeDpi(m.WParam.ToInt32() & 0xFFFF, Rectangle.FromLTRB(rect[0], rect[1], rect[2], rect[3]), false);
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
