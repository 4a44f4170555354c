using System;
using QTPlugin;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Turns a plugin's Address into the host's ID lists: its ITEMIDLIST when it has one,
    /// otherwise its path.
    /// </summary>
    internal static class PluginUtils {
        public static ShellItem AddressToIDLW(Address address) {
            return ShellMethods.IsIDLNullOrEmpty(address.ITEMIDLIST) ? new ShellItem(address.Path ?? String.Empty) : new ShellItem(address.ITEMIDLIST, true);
        }

        public static byte[] AddressToIDL(Address address) {
            using(var si = AddressToIDLW(address)) {
                return si.Available ? si.IDL : null;
            }
        }

        /// <summary>
        /// The caller frees the returned PIDL; zero when the address resolves to nothing.
        /// </summary>
        public static IntPtr AddressToPIDL(Address address) {
            byte[] idl = AddressToIDL(address);
            return ShellMethods.IsIDLNullOrEmpty(idl) ? IntPtr.Zero : ShellMethods.CreateIDL(idl);
        }
    }
}
