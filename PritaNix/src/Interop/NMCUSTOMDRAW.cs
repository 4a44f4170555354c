/*
 * Common custom draw notification data; dwDrawStage tells which paint stage an NM_CUSTOMDRAW reply
 * answers.
 */
namespace PritaNix.Interop {
    using System;

    internal struct NMCUSTOMDRAW {
        public NMHDR hdr;
        public int dwDrawStage;
        public IntPtr hdc;
        public RECT rc;
        public IntPtr dwItemSpec;
        public CDIS uItemState;
        public IntPtr lItemlParam;
    }
}
