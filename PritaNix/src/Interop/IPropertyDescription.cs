namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6F79D558-3E96-4549-A1D1-7D75D2288814")]
    internal interface IPropertyDescription {
        [PreserveSig]
        int GetPropertyKey(out PROPERTYKEY pkey);

        [PreserveSig]
        int GetCanonicalName(out IntPtr ppszName);

        [PreserveSig]
        int GetPropertyType(out ushort pvartype);

        [PreserveSig]
        int GetDisplayName(out IntPtr ppszName);
    }
}
