/*
 * Binds the thumbnail provider interface. The returned HBITMAP belongs to the caller, who frees it
 * with PInvoke.DeleteObject.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E357FCCD-A995-4576-B01F-234630154E96")]
    internal interface IThumbnailProvider {
        [PreserveSig]
        int GetThumbnail(int cx, out IntPtr phbmp, out int pdwAlpha);
    }
}
