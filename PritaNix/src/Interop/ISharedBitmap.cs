namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("091162A4-BC96-411F-AAE8-C5122CD03363")]
    internal interface ISharedBitmap {
        [PreserveSig]
        int GetSharedBitmap(out IntPtr phbm);

        [PreserveSig]
        int GetSize(out System.Drawing.Size pSize);

        [PreserveSig]
        int GetFormat(out int pat);

        [PreserveSig]
        int InitializeBitmap(IntPtr hbm, int wtsAT);

        [PreserveSig]
        int Detach(out IntPtr phbm);
    }
}
