namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Window messages, with the product's own QTUSER_ messages (WM_APP based) and the key
    /// message helpers.
    /// </summary>
    internal static class WM {
        public const int SETFOCUS = 0x0007;
        public const int KILLFOCUS = 0x0008;
        public const int PAINT = 0x000F;
        public const int ERASEBKGND = 0x0014;
        public const int SETCURSOR = 0x0020;
        public const int DRAWITEM = 0x002B;
        public const int MEASUREITEM = 0x002C;
        public const int WINDOWPOSCHANGING = 0x0046;
        public const int COPYDATA = 0x004A;
        public const int NOTIFY = 0x004E;
        public const int CONTEXTMENU = 0x007B;
        public const int NCPAINT = 0x0085;
        public const int NCLBUTTONDBLCLK = 0x00A3;
        public const int KEYFIRST = 0x0100;
        public const int KEYDOWN = 0x0100;
        public const int KEYUP = 0x0101;
        public const int CHAR = 0x0102;
        public const int KEYLAST = 0x0109;
        public const int COMMAND = 0x0111;
        public const int INITMENUPOPUP = 0x0117;
        public const int CHANGEUISTATE = 0x0127;
        public const int UPDATEUISTATE = 0x0128;
        public const int QUERYUISTATE = 0x0129;
        public const int MOUSEMOVE = 0x0200;
        public const int LBUTTONDOWN = 0x0201;
        public const int LBUTTONUP = 0x0202;
        public const int LBUTTONDBLCLK = 0x0203;
        public const int MBUTTONDOWN = 0x0207;
        public const int MBUTTONUP = 0x0208;
        public const int MOUSEWHEEL = 0x020A;
        public const int ENTERMENULOOP = 0x0211;
        public const int EXITMENULOOP = 0x0212;
        public const int ENTERSIZEMOVE = 0x0231;
        public const int EXITSIZEMOVE = 0x0232;
        public const int SYSCOMMAND = 0x0112;
        public const int MOUSELEAVE = 0x02A3;
        public const int APP = 0x8000;

        // The message listener window's own messages.
        public const int QTUSER_KBF_SHOW = APP + 40;
        public const int QTUSER_REFRESHKBFSOURCE = APP + 41;

        /// <summary>
        /// Bit 30 of a key message's lParam: the key was already down.
        /// </summary>
        public static bool KeyMessageIsRepeat(IntPtr lParam) {
            return ((long)lParam & 0x40000000) != 0;
        }

        /// <summary>
        /// Bit 31 of a key message's lParam is clear when the key goes down.
        /// </summary>
        public static bool KeyMessageKeyPressed(IntPtr lParam) {
            return ((long)lParam & 0x80000000) == 0;
        }
    }
}
