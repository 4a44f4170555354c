/*
 * Binds the shell item COM interface in native slot order. Each method returns its raw HRESULT as
 * the int result.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
    internal interface IShellItem {
        [PreserveSig]
        int BindToHandler(IntPtr pbc, [In, MarshalAs(UnmanagedType.LPStruct)] Guid bhid, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetParent(out IShellItem ppsi);

        /// <summary>
        /// The marshaler copies the returned string and frees the native one with CoTaskMemFree.
        /// </summary>
        [PreserveSig]
        int GetDisplayName(ShellItemGetDisplayFlags sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);

        [PreserveSig]
        int GetAttributes(SFGAO sfgaoMask, out SFGAO psfgaoAttribs);

        [PreserveSig]
        int Compare(IShellItem psi, int hint, out int piOrder);
    }
}
