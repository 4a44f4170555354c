/*
 * Gathers list view, header and window message ids as int constants for the SendMessage overloads
 * in PInvoke. LVM_ ids go to a list view window. HDM_ ids go to its header window, whose handle
 * LVM_GETHEADER returns, so header calls start with that lookup.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// List view and header messages, and the window messages sent with them.
    /// </summary>
    internal static class Msg {
        /// <summary>
        /// wParam zero stops repainting and nonzero resumes it; each stop needs a resume, or the
        /// window is left stale.
        /// </summary>
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int WM_CHANGEUISTATE = 0x0127;
        public const int WM_UPDATEUISTATE = 0x0128;
        public const int LVM_GETIMAGELIST = 0x1002;
        public const int LVM_GETITEMCOUNT = 0x1004;
        public const int LVM_GETNEXTITEM = 0x100C;
        public const int LVM_GETITEMRECT = 0x100E;
        public const int LVM_GETITEMPOSITION = 0x1010;
        public const int LVM_HITTEST = 0x1012;
        public const int LVM_REDRAWITEMS = 0x1015;
        public const int LVM_GETEDITCONTROL = 0x1018;
        public const int LVM_GETCOLUMNWIDTH = 0x101D;
        /// <summary>
        /// wParam is the column index and lParam the new width in pixels.
        /// </summary>
        public const int LVM_SETCOLUMNWIDTH = 0x101E;
        public const int LVM_GETHEADER = 0x101F;
        public const int LVM_GETORIGIN = 0x1029;
        public const int LVM_SETITEMSTATE = 0x102B;
        public const int LVM_GETITEMSTATE = 0x102C;
        public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        public const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
        public const int LVM_GETSUBITEMRECT = 0x1038;
        public const int LVM_SUBITEMHITTEST = 0x1039;
        public const int LVM_GETCOLUMNORDERARRAY = 0x103B;
        public const int LVM_GETHOTITEM = 0x103D;
        /// <summary>
        /// Same value as LVM.GETITEMW; this form expects a UTF-16 text buffer.
        /// </summary>
        public const int LVM_GETITEM = 0x104B;
        /// <summary>
        /// Takes an LVBKIMAGE in lParam.
        /// </summary>
        public const int LVM_SETBKIMAGE = 0x108A;
        public const int LVM_SETSELECTEDCOLUMN = 0x108C;
        public const int LVM_GETVIEW = 0x108F;
        public const int LVM_GETSELECTEDCOLUMN = 0x10AE;
        public const int LVM_QUERYINTERFACE = 0x10BD;
        public const int HDM_GETITEMCOUNT = 0x1200;
        public const int HDM_GETITEMRECT = 0x1207;
        public const int HDM_GETITEM = 0x120B;
        public const int HDM_SETITEM = 0x120C;
    }
}
