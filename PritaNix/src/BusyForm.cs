/*
 * Shows a small topmost notice naming a path, placed over a given window or at the mouse pointer,
 * and closes itself with Cancel when OK is pressed or when a timer started on load fires after
 * msecTimeout milliseconds.
 */
using System;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class BusyForm : DpiAwareForm {
        private int msecTimeout;

        public BusyForm(string path, IntPtr hwnd, int msecTimeout) {
            this.InitializeComponent();
            WindowsFormsUtils.DisableCompatibleTextRenderings(this);
            this.Font = Graphic.CreateDefaultFont();
            this.msecTimeout = msecTimeout;
            this.StartPosition = hwnd != IntPtr.Zero ? FormStartPosition.Manual : FormStartPosition.CenterScreen;
            Text = "EvbeTec";
            this.lblMsg.Text = string.Format(StringResources.Dialogs._Dialog[1], path);
            // With a window handle the form is centered on that window's rectangle; e.g. a window
            // at X 100 that is 800 wide and a form 400 wide give X = 100 + (800 - 400) / 2 = 300.
            if(hwnd != IntPtr.Zero) {
                System.Drawing.Rectangle rct = PInvoke.GetWindowRect(hwnd);
                this.Location = new System.Drawing.Point(rct.X + (rct.Width - this.Width) / 2, rct.Y + (rct.Height - this.Height) / 2);
            }
            else {
                this.Location = MousePosition;
            }
            ScaleBeforeHandleIsCreated(Location);
        }

        private void BusyForm_Load(object sender, EventArgs e) {
            if(!this.DesignMode) {
                this.timer.Interval = msecTimeout;
                this.timer.Enabled = true;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }

        private void timer_Tick(object sender, EventArgs e) {
            // Stopping the timer first keeps it from ticking again while the dialog closes.
            this.timer.Enabled = false;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Returning true lets the notice appear without taking focus from the window the user is
        /// working in.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get {
                return true;
            }
        }
    }
}
