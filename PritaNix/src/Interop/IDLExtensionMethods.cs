using System;

namespace PritaNix.Interop {
    /// <summary>
    /// The extension forms of ShellMethods' ID list helpers; ShellMethods keeps the plain forms,
    /// which files importing it with "using static" call by bare name.
    /// </summary>
    internal static class IDLExtensionMethods {
        public static IntPtr CreateIDL(this byte[] idl) {
            return ShellMethods.CreateIDL(idl);
        }

        public static byte[] GetIDLData(this IntPtr pidl) {
            return ShellMethods.GetIDLData(pidl);
        }

        public static bool IsIDLNullOrEmpty(this byte[] idl) {
            return ShellMethods.IsIDLNullOrEmpty(idl);
        }
    }
}
