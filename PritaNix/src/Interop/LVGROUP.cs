/*
 * List view group data read and written with LVM_GETGROUPINFO and LVM_SETGROUPINFO. cbSize must
 * hold the struct's size, and mask names the fields that are used.
 */
namespace PritaNix.Interop {
    using System;

    internal struct LVGROUP {
        public int cbSize;
        public uint mask;
        public IntPtr pszHeader;
        public int cchHeader;
        public IntPtr pszFooter;
        public int cchFooter;
        public int iGroupId;
        /// <summary>
        /// Only bits set in stateMask are read or changed. For example, mask LVGF_STATE with
        /// stateMask and state both LVGS_COLLAPSED collapses a group.
        /// </summary>
        public uint stateMask;
        public uint state;
        public uint uAlign;
        public IntPtr pszSubtitle;
        public uint cchSubtitle;
        public IntPtr pszTask;
        public uint cchTask;
        public IntPtr pszDescriptionTop;
        public uint cchDescriptionTop;
        public IntPtr pszDescriptionBottom;
        public uint cchDescriptionBottom;
        public int iTitleImage;
        public int iExtendedImage;
        public int iFirstItem;
        public uint cItems;
        public IntPtr pszSubsetTitle;
        public uint cchSubsetTitle;
    }
}
