namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IServiceProvider as an object implements it, handing out interface pointers.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    internal interface __IServiceProvider {
        [PreserveSig]
        int QueryService([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidService, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppvObject);
    }
}
