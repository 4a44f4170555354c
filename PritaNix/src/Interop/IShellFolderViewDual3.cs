// Declared as the interop assembly of the Shell32 type library (shell32.dll) declares it.
namespace Shell32 {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The automation object of a folder view (IShellFolderViewDual3). The slots before
    /// FilterView keep the vtable order of IShellFolderViewDual and IShellFolderViewDual2.
    /// </summary>
    [ComImport, Guid("29EC8E6C-46D3-411F-BAAA-611A6C9CAC66"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IShellFolderViewDual3 {
        /// <summary>
        /// Being dual, the interface places these methods after the IDispatch slots, in the order
        /// listed. They are not PreserveSig, so a failing HRESULT throws a COMException and the
        /// return value is the native out value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Application();

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Parent();

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Folder();

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SelectedItems();

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_FocusedItem();

        /// <summary>
        /// pvfi is marshaled as a VARIANT passed by reference.
        /// </summary>
        void SelectItem([In, MarshalAs(UnmanagedType.Struct)] ref object pvfi, [In] int dwFlags);

        /// <summary>
        /// Optional lets callers leave out vx and vy; an omitted one is sent as a missing VARIANT.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string PopupItemMenu([In, MarshalAs(UnmanagedType.IDispatch)] object pfi, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vx, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vy);

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Script();

        int get_ViewOptions();

        uint get_CurrentViewMode();

        void put_CurrentViewMode([In] uint pViewMode);

        void SelectItemRelative([In] int iRelative);

        [return: MarshalAs(UnmanagedType.BStr)]
        string get_GroupBy();

        void put_GroupBy([In, MarshalAs(UnmanagedType.BStr)] string pbstrGroupBy);

        uint get_FolderFlags();

        void put_FolderFlags([In] uint pdwFlags);

        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SortColumns();

        void put_SortColumns([In, MarshalAs(UnmanagedType.BStr)] string pbstrSortColumns);

        /// <summary>
        /// put_IconSize comes before get_IconSize, unlike the other get and put pairs here. Slots
        /// are matched by position only, so swapping the two would call the wrong one.
        /// </summary>
        void put_IconSize([In] int piIconSize);

        int get_IconSize();

        void FilterView([In, MarshalAs(UnmanagedType.BStr)] string bstrFilterText);
    }
}
