/*
 * COM import of the service-provider interface, used to ask an object for a service and receive
 * the result as an object reference.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IServiceProvider, asked for a service of an object.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    internal interface _IServiceProvider {
        /// <summary>
        /// PreserveSig returns the HRESULT instead of throwing, so callers must check it before
        /// using ppvObject.
        /// </summary>
        [PreserveSig]
        int QueryService([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidService, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvObject);
    }
}
