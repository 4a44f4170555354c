/*
 * Message ids and flags for list view groups, group header images and a tree view edit control,
 * all sent through PInvoke.SendMessage.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// List view group and tree view messages and flags.
    /// </summary>
    internal static class NativeConstants {
        public const int WM_SETTEXT = 0x000C;
        public const int LVM_SETIMAGELIST = 0x1003;
        public const int LVM_GETHEADER = 0x101F;
        public const int LVM_SETGROUPINFO = 0x1093;
        public const int LVM_GETGROUPINFO = 0x1095;
        public const int TVM_GETEDITCONTROL = 0x110F;
        public const int LVSIL_GROUPHEADER = 3;
        public const uint LVGF_STATE = 0x4;
        public const uint LVGF_TITLEIMAGE = 0x1000;
        /// <summary>
        /// State bits go in LVGROUP.state with LVGF_STATE in mask. For example, state 0x9 is
        /// LVGS_COLLAPSIBLE plus LVGS_COLLAPSED.
        /// </summary>
        public const uint LVGS_COLLAPSED = 0x1;
        public const uint LVGS_COLLAPSIBLE = 0x8;
    }
}
