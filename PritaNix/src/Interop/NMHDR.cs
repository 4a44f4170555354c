/*
 * Header shared by every WM_NOTIFY notification: the sender window, its id and the notification
 * code.
 */
namespace PritaNix.Interop {
    using System;

    internal struct NMHDR {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public int code;
    }
}
