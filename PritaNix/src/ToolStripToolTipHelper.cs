/*
 * Shows item tooltips for a right-to-left strip with one IconToolTip bound to the whole strip.
 * OnMouseMove changes its text only when the hovered item with tooltip text changes, and
 * deactivates it elsewhere. OnShowNotified, called on TTN_SHOW, moves the tooltip window so its
 * right edge sits at the cursor and its top sits below the cursor, kept on screen and topmost.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// fixing the tooltip in RTL mode
    /// </summary>
    internal sealed class ToolStripToolTipHelper : IDisposable {
        public ToolStripToolTipHelper(ToolStrip toolStrip) {
            this.toolStrip = toolStrip;
        }
        public void OnMouseMove(Point pnt) {
            if(toolStrip != null) {
                ToolStripItem toolStripItem = toolStrip.GetItemAt(pnt);
                if(toolStripItem != null && !String.IsNullOrEmpty(toolStripItem.ToolTipText)) {
                    if(toolStripItem != previousMouseHoverItem) {
                        // The tooltip is created on first need and deactivated before its text is
                        // replaced.
                        if(iconToolTip == null) {
                            iconToolTip = new IconToolTip(true);
                            iconToolTip.ShowAlways = true;
                        }
                        else {
                            iconToolTip.Active = false;
                        }
                        previousMouseHoverItem = toolStripItem;
                        iconToolTip.SetToolTip(toolStrip, toolStripItem.ToolTipText);
                        iconToolTip.Active = true;
                    }
                }
                else {
                    previousMouseHoverItem = null;
                    if(iconToolTip != null) {
                        iconToolTip.Active = false;
                    }
                }
            }
        }
        public void OnMouseLeave() {
            previousMouseHoverItem = null;
            if(iconToolTip != null) iconToolTip.Active = false;
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public void OnShowNotified(NMHDR nmhdr) {
            Rectangle rect = PInvoke.GetWindowRect(nmhdr.hwndFrom);
            Cursor cursor = Cursor.Current;
            if(cursor != null) {
                Point pnt = Cursor.Position;
                // Example: a strip cursor height of 32 and a current hot spot Y of 10 put the
                // tooltip 22 pixels below the cursor position.
                pnt.Y += toolStrip.Cursor.Size.Height - cursor.HotSpot.Y;
                pnt.X -= rect.Width;
                // Only the location of a 1x1 rectangle is constrained, so the tooltip's own size
                // is not kept on screen.
                pnt = WindowsFormsUtils.ConstrainToScreenBounds(new Rectangle(pnt, new Size(1, 1))).Location;
                rect.Location = pnt;
            }
            PInvoke.SetWindowPos(nmhdr.hwndFrom, W32.HWND_TOPMOST, rect.X, rect.Y, 0, 0, SWP.NOSIZE | SWP.NOACTIVATE | SWP.NOOWNERZORDER);
        }
        public void Dispose() {
            if(iconToolTip != null) {
                iconToolTip.Dispose();
                iconToolTip = null;
            }
            // With toolStrip cleared, later OnMouseMove calls do nothing.
            toolStrip = null;
            previousMouseHoverItem = null;
        }

        private IconToolTip iconToolTip;
        private ToolStrip toolStrip;
        private ToolStripItem previousMouseHoverItem;
    }
}
