/*
 * List view custom draw data that begins with NMCUSTOMDRAW, so one pointer reads as either.
 * Setting clrText or clrTextBk recolors the item.
 */
namespace PritaNix.Interop {
    using System;

    internal struct NMLVCUSTOMDRAW {
        public NMCUSTOMDRAW nmcd;
        public int clrText;
        public int clrTextBk;
        public int iSubItem;
        public uint dwItemType;
        public int clrFace;
        public int iIconEffect;
        public int iIconPhase;
        public int iPartId;
        public int iStateId;
        public RECT rcText;
        public uint uAlign;
    }
}
