namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's browser control, which the extra views host.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("DFD3B6B5-C10C-4BE9-85F6-A66969F402F6")]
    internal interface IExplorerBrowser {
        [PreserveSig]
        int Initialize(IntPtr hwndParent, ref RECT prc, ref FOLDERSETTINGS pfs);

        [PreserveSig]
        int Destroy();

        [PreserveSig]
        int SetRect(IntPtr phdwp, RECT rcBrowser);

        [PreserveSig]
        int SetPropertyBag([MarshalAs(UnmanagedType.LPWStr)] string pszPropertyBag);

        [PreserveSig]
        int SetEmptyText([MarshalAs(UnmanagedType.LPWStr)] string pszEmptyText);

        [PreserveSig]
        int SetFolderSettings(ref FOLDERSETTINGS pfs);

        [PreserveSig]
        int Advise(IntPtr psbe, out int pdwCookie);

        [PreserveSig]
        int Unadvise(int dwCookie);

        [PreserveSig]
        int SetOptions(EXPLORER_BROWSER_OPTIONS dwFlag);

        [PreserveSig]
        int GetOptions(out EXPLORER_BROWSER_OPTIONS pdwFlag);

        [PreserveSig]
        int BrowseToIDList(IntPtr pidl, int uFlags);
    }
}
