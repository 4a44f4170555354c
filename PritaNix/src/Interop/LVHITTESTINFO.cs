/*
 * Data for LVM_HITTEST and LVM_SUBITEMHITTEST: pt goes in, and the hit item and subitem come out.
 */
namespace PritaNix.Interop {
    using System;

    internal struct LVHITTESTINFO {
        public POINT pt;
        public uint flags;
        public int iItem;
        public int iSubItem;
        public int iGroup;
    }
}
