/*
 * Draws a temporary coloured outline around a control to draw attention to it, repeating a set
 * number of times and then calling back. Flash(int, int, Action) runs the timing on a background
 * task. The drawing and erasing steps are marshalled to the UI thread through Control.Invoke. The
 * outline is painted directly onto the parent's surface, and it is erased by invalidating the
 * parent so that its next paint covers the outline.
 */
using System.Drawing;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix
{
    sealed class ControlFlasher
    {
        public ControlFlasher(Control ctrl) {
            Control = ctrl;
        }
        public Control Control {
            get;
            set;
        }
        public Color Color {
            get;
            set;
        } = Color.Orange;

        /// <summary>
        /// Sleeps once before the first outline and between flashes, but not after the last erase.
        /// For example, times = 2 and interval = 100 gives four 100 ms sleeps, so finished runs
        /// about 400 ms later. With times = 0 nothing is drawn and finished is invoked at once.
        /// </summary>
        public void Flash(int interval, int times, System.Action finished) {
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                for(int i = 0; i < times; i++) {
                    if(i == 0)
                        System.Threading.Thread.Sleep(interval);
                    Control.Invoke(new System.Action(Flash));
                    System.Threading.Thread.Sleep(interval);
                    Control.Invoke(new System.Action(Erase));
                    if(i < times - 1)
                        System.Threading.Thread.Sleep(interval);
                }
                Control.Invoke(finished);
            });
        }
        /// <summary>
        /// Draws on the parent because an outline drawn outside the control's own bounds would be
        /// clipped on the control itself. The rectangle grows by 3 pixels left and up and by 5 in
        /// size, and the pen width scales with DPI, so the border sits just outside the control.
        /// </summary>
        void Flash() {
            Control parent = Control.Parent;
            if(parent != null) {
                using(Graphics graphics = parent.CreateGraphics()) {
                    Rectangle bounds = Control.Bounds;
                    bounds.X -= 3;
                    bounds.Y -= 3;
                    bounds.Width += 5;
                    bounds.Height += 5;
                    float scaling = DpiManager.GetScalingForWindow(parent.Handle);
                    using (Pen pen = new Pen(Color, 3 * scaling)) {
                        pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                        graphics.DrawRectangle(pen, bounds);
                    }
                }
            }
        }
        /// <summary>
        /// Anything drawn through CreateGraphics does not persist, so a repaint of the parent is
        /// enough to remove the outline.
        /// </summary>
        void Erase() {
			Control.Parent?.Invalidate();
        }
    }
}
