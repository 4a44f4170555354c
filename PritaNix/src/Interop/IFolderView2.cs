namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1AF3A467-214F-4298-908E-06B03E0B39F9")]
    internal unsafe interface IFolderView2 {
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

        [PreserveSig]
        int SetGroupBy(ref PROPERTYKEY key, bool fAscending);

        [PreserveSig]
        int GetGroupBy(out PROPERTYKEY pkey, out bool pfAscending);

        [PreserveSig]
        int SetViewProperty(IntPtr pidl, ref PROPERTYKEY propkey, ref PROPVARIANT propvar);

        [PreserveSig]
        int GetViewProperty(IntPtr pidl, ref PROPERTYKEY propkey, out PROPVARIANT ppropvar);

        [PreserveSig]
        int SetTileViewProperties(IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszPropList);

        [PreserveSig]
        int SetExtendedTileViewProperties(IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszPropList);

        [PreserveSig]
        int SetText(int iType, [MarshalAs(UnmanagedType.LPWStr)] string pwszText);

        [PreserveSig]
        int SetCurrentFolderFlags(FOLDERFLAGS dwMask, FOLDERFLAGS dwFlags);

        [PreserveSig]
        int GetCurrentFolderFlags(out FOLDERFLAGS pdwFlags);

        [PreserveSig]
        int GetSortColumnCount(out int pcColumns);

        [PreserveSig]
        int SetSortColumns(SORTCOLUMN* rgSortColumns, int cColumns);

        [PreserveSig]
        int GetSortColumns(SORTCOLUMN* rgSortColumns, int cColumns);

        [PreserveSig]
        int GetItem(int iItem, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetVisibleItem(int iStart, bool fPrevious, out int piItem);

        [PreserveSig]
        int GetSelectedItem(int iStart, out int piItem);

        [PreserveSig]
        int GetSelection(bool fNoneImpliesFolder, out IShellItemArray ppsia);

        [PreserveSig]
        int GetSelectionState(IntPtr pidl, out SVSIF pdwFlags);

        [PreserveSig]
        int InvokeVerbOnSelection([MarshalAs(UnmanagedType.LPStr)] string pszVerb);

        [PreserveSig]
        int SetViewModeAndIconSize(FOLDERVIEWMODE uViewMode, int iImageSize);

        [PreserveSig]
        int GetViewModeAndIconSize(out FOLDERVIEWMODE puViewMode, out int piImageSize);
    }
}
