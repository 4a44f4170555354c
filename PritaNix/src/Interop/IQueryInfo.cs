namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00021500-0000-0000-C000-000000000046")]
    internal interface IQueryInfo {
        [PreserveSig]
        int GetInfoTip(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] out string ppwszTip);

        [PreserveSig]
        int GetInfoFlags(out int pdwFlags);
    }
}
