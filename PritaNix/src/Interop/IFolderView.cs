namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CDE725B0-CCC9-4519-917E-325D72FAB4CE")]
    internal interface IFolderView {
        [PreserveSig]
        int GetCurrentViewMode(out FOLDERVIEWMODE pViewMode);

        [PreserveSig]
        int SetCurrentViewMode(FOLDERVIEWMODE ViewMode);

        [PreserveSig]
        int GetFolder([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int Item(int iItemIndex, out IntPtr ppidl);

        [PreserveSig]
        int ItemCount(SVGIO uFlags, out int pcItems);

        [PreserveSig]
        int Items(SVGIO uFlags, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetSelectionMarkedItem(out int piItem);

        [PreserveSig]
        int GetFocusedItem(out int piItem);

        [PreserveSig]
        int GetItemPosition(IntPtr pidl, out POINT ppt);

        [PreserveSig]
        int GetSpacing(ref POINT ppt);

        [PreserveSig]
        int GetDefaultSpacing(out POINT ppt);

        [PreserveSig]
        int GetAutoArrange();

        [PreserveSig]
        int SelectItem(int iItem, SVSIF dwFlags);

        [PreserveSig]
        int SelectAndPositionItems(int cidl, IntPtr[] apidl, POINT[] apt, int dwFlags);
    }
}
