namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("973510DB-7D7F-452B-8975-74A85828D354")]
    internal interface IFileDialogEvents {
        [PreserveSig]
        int OnFileOk(IFileOpenDialog pfd);

        [PreserveSig]
        int OnFolderChanging(IFileOpenDialog pfd, IShellItem psiFolder);

        [PreserveSig]
        int OnFolderChange(IFileOpenDialog pfd);

        [PreserveSig]
        int OnSelectionChange(IFileOpenDialog pfd);

        [PreserveSig]
        int OnShareViolation(IFileOpenDialog pfd, IShellItem psi, out FDE_SHAREVIOLATION_RESPONSE pResponse);

        [PreserveSig]
        int OnTypeChange(IFileOpenDialog pfd);

        [PreserveSig]
        int OnOverwrite(IFileOpenDialog pfd, IShellItem psi, out FDE_OVERWRITE_RESPONSE pResponse);
    }
}
