/*
 * Pairs two raw pointers, pidl1 and pidl2, with an int event code, copied by value as a struct.
 */
using System;

namespace PritaNix {
    internal struct ShellNotifyInfo {
        public IntPtr pidl1;
        public IntPtr pidl2;
        public int lEvent;
    }
}
