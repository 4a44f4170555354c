using System;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Passes the menu messages of a shell context menu shown by a window (Hwnd) to the menu's
    /// IContextMenu2, which owner-draws submenus such as Send To. The window calls Handle from its
    /// WndProc while ContextMenu2 is set.
    /// </summary>
    internal sealed class ContextMenuMessageHandler {
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_DRAWITEM = 0x002B;
        private const int WM_MEASUREITEM = 0x002C;
        private readonly Control owner;

        /// <summary>
        /// Set while the shell menu is shown; passed by reference to the code that shows it.
        /// </summary>
        public IContextMenu2 ContextMenu2;

        public ContextMenuMessageHandler(Control owner) {
            this.owner = owner;
        }

        public IntPtr Hwnd {
            get { return owner.Handle; }
        }

        /// <summary>
        /// True when the message went to the shell menu and needs no other handling.
        /// </summary>
        public bool Handle(ref Message m) {
            if(ContextMenu2 != null && (m.Msg == WM_INITMENUPOPUP || m.Msg == WM_DRAWITEM || m.Msg == WM_MEASUREITEM)) {
                ContextMenu2.HandleMenuMsg(m.Msg, m.WParam, m.LParam);
                m.Result = m.Msg == WM_INITMENUPOPUP ? IntPtr.Zero : (IntPtr)1;
                return true;
            }
            return false;
        }
    }
}
