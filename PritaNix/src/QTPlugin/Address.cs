using System;
using System.Runtime.InteropServices;

namespace QTPlugin {
    /// <summary>
    /// An item as a plugin sees it: its ITEMIDLIST bytes and its path, either of which may be
    /// missing.
    /// </summary>
    [Serializable]
    public struct Address {
        public byte[] ITEMIDLIST;
        public string Path;

        public Address(byte[] idl, string path) {
            ITEMIDLIST = idl;
            Path = path;
        }

        public Address(IntPtr pidl, string path) : this(pidl) {
            Path = path;
        }

        /// <summary>
        /// Copies the ID list: each SHITEMID starts with its two-byte size, and a size of 0 ends
        /// the list.
        /// </summary>
        public Address(IntPtr pidl) {
            ITEMIDLIST = null;
            Path = null;
            if(pidl != IntPtr.Zero) {
                int size = 0;
                short cb;
                while((cb = Marshal.ReadInt16(pidl, size)) != 0) {
                    size += cb;
                }
                ITEMIDLIST = new byte[size + 2];
                Marshal.Copy(pidl, ITEMIDLIST, 0, size + 2);
            }
        }
    }
}
