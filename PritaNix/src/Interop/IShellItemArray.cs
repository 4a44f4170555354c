/*
 * Binds the shell item array interface in native slot order with raw HRESULT results. Items are
 * read by count and index through GetCount and GetItemAt.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B63EA76D-1F85-456F-A19C-48159EFA858B")]
    internal interface IShellItemArray {
        [PreserveSig]
        int BindToHandler(IntPtr pbc, [In, MarshalAs(UnmanagedType.LPStruct)] Guid bhid, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvOut);

        [PreserveSig]
        int GetPropertyStore(int flags, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetPropertyDescriptionList(ref PROPERTYKEY keyType, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetAttributes(SIATTRIBFLAGS dwAttribFlags, SFGAO sfgaoMask, out SFGAO psfgaoAttribs);

        [PreserveSig]
        int GetCount(out int pdwNumItems);

        /// <summary>
        /// dwIndex runs from 0 up to the GetCount result minus one.
        /// </summary>
        [PreserveSig]
        int GetItemAt(int dwIndex, out IShellItem ppsi);

        /// <summary>
        /// The enumerator comes back as a raw interface pointer, not a runtime wrapper, so the
        /// caller releases it with Marshal.Release.
        /// </summary>
        [PreserveSig]
        int EnumItems(out IntPtr ppenumShellItems);
    }
}
