namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("3CC974D2-B302-4D36-AD3E-06D93F695D3F")]
    internal interface IFolderViewOptions {
        [PreserveSig]
        int SetFolderViewOptions(FOLDERVIEWOPTIONS fvoMask, FOLDERVIEWOPTIONS fvoFlags);

        [PreserveSig]
        int GetFolderViewOptions(out FOLDERVIEWOPTIONS pfvoFlags);
    }
}
