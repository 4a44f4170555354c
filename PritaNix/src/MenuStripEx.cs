/*
 * Lets a click on the menu strip of an inactive window act on an item: a left-button activation
 * that the base handler answers with 2 is flagged, and the next button-up over an item first sends
 * itself through WndProc as a button-down.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed class MenuStripEx : MenuStrip
    {
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m) {
            if(m.Msg == W32.WM_MOUSEACTIVATE) {
                fMouseActivated = false;
                // The high word of lParam holds the mouse message that caused the activation.
                if(MCR.GET_Y_LPARAM(m.LParam) == W32.WM_LBUTTONDOWN) {
                    base.WndProc(ref m);
                    if(2 == (int)m.Result) {
                        fMouseActivated = true;
                    }
                    return;
                }
            }
            else if(m.Msg == W32.WM_LBUTTONUP) {
                // simulate mouse click on the submenu items if the main window is not active
                if(fMouseActivated && GetItemAt(MCR.GET_POINT_LPARAM(m.LParam)) != null) {
                    Message msg = m;
                    msg.Msg = W32.WM_LBUTTONDOWN;
                    WndProc(ref msg);
                }
                fMouseActivated = false;
            }
            base.WndProc(ref m);
        }
        private bool fMouseActivated;
    }
}
