namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    internal interface IDropTargetHelper {
        [PreserveSig]
        int DragEnter(IntPtr hwndTarget, System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, ref POINT ppt, int dwEffect);

        [PreserveSig]
        int DragLeave();

        [PreserveSig]
        int DragOver(ref POINT ppt, int dwEffect);

        [PreserveSig]
        int Drop(System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, ref POINT ppt, int dwEffect);

        [PreserveSig]
        int Show(bool fShow);
    }
}
