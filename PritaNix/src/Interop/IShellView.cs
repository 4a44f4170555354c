/*
 * Binds the shell view interface in native slot order with raw HRESULT results. The first two
 * slots are the window methods it inherits, so the list starts with them.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E3-0000-0000-C000-000000000046")]
    internal interface IShellView {
        [PreserveSig]
        int GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);

        [PreserveSig]
        int TranslateAccelerator(ref MSG pmsg);

        [PreserveSig]
        int EnableModeless(bool fEnable);

        [PreserveSig]
        int UIActivate(int uState);

        [PreserveSig]
        int Refresh();

        /// <summary>
        /// psvPrevious may be null. phWnd receives the new view window, which DestroyViewWindow
        /// later takes down.
        /// </summary>
        [PreserveSig]
        int CreateViewWindow(IShellView psvPrevious, ref FOLDERSETTINGS pfs, IShellBrowser psb, ref RECT prcView, out IntPtr phWnd);

        [PreserveSig]
        int DestroyViewWindow();

        [PreserveSig]
        int GetCurrentInfo(ref FOLDERSETTINGS pfs);

        [PreserveSig]
        int AddPropertySheetPages(int dwReserved, IntPtr pfn, IntPtr lparam);

        [PreserveSig]
        int SaveViewState();

        [PreserveSig]
        int SelectItem(IntPtr pidlItem, SVSIF uFlags);

        /// <summary>
        /// uItem chooses which items are returned, such as the selection or all items, and riid
        /// chooses the interface they come back as.
        /// </summary>
        [PreserveSig]
        int GetItemObject(SVGIO uItem, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
    }
}
