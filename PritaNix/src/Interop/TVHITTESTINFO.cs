/*
 * Tree view hit test record: pt goes in, and flags and hItem come out.
 */
namespace PritaNix.Interop {
    using System;

    internal struct TVHITTESTINFO {
        public POINT pt;
        public uint flags;
        public IntPtr hItem;
    }
}
