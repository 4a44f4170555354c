namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("83E07D0D-0C5F-4163-BF1A-60B274051E40")]
    internal interface IDragSourceHelper2 {
        // IDragSourceHelper
        [PreserveSig]
        int InitializeFromBitmap(ref SHDRAGIMAGE pshdi, System.Runtime.InteropServices.ComTypes.IDataObject pDataObject);

        [PreserveSig]
        int InitializeFromWindow(IntPtr hwnd, ref POINT ppt, System.Runtime.InteropServices.ComTypes.IDataObject pDataObject);
        // IDragSourceHelper2

        [PreserveSig]
        int SetFlags(int dwFlags);
    }
}
