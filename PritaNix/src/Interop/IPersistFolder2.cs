namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1AC3D9F0-175C-11D1-95BE-00609797EA4F")]
    internal interface IPersistFolder2 {
        // IPersist
        [PreserveSig]
        int GetClassID(out Guid pClassID);
        // IPersistFolder

        [PreserveSig]
        int Initialize(IntPtr pidl);
        // IPersistFolder2

        [PreserveSig]
        int GetCurFolder(out IntPtr ppidl);
    }
}
