/*
 * Binds the IShellFolderView COM interface of a shell folder view so that its item, selection,
 * redraw and callback operations can be called on a view object obtained elsewhere. Every method
 * keeps its native HRESULT as the int result instead of throwing, so callers test it with
 * MCR.SUCCEEDED or MCR.FAILED. Calls dispatch by vtable slot, so the methods must stay in this
 * order. Inserting, removing or reordering one would send every later call to the wrong native
 * method.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("37A378C0-F82D-11CE-AE65-08002B2E1262")]
    internal interface IShellFolderView {
        [PreserveSig]
        int Rearrange(IntPtr lParamSort);

        [PreserveSig]
        int GetArrangeParam(out IntPtr plParamSort);

        [PreserveSig]
        int ArrangeGrid();

        [PreserveSig]
        int AutoArrange();

        [PreserveSig]
        int GetAutoArrange();

        [PreserveSig]
        int AddObject(IntPtr pidl, out int puItem);

        [PreserveSig]
        int GetObject(out IntPtr ppidl, int uItem);

        [PreserveSig]
        int RemoveObject(IntPtr pidl, out int puItem);

        [PreserveSig]
        int GetObjectCount(out int puCount);

        [PreserveSig]
        int SetObjectCount(int uCount, int dwFlags);

        [PreserveSig]
        int UpdateObject(IntPtr pidlOld, IntPtr pidlNew, out int puItem);

        [PreserveSig]
        int RefreshObject(IntPtr pidl, out int puItem);

        /// <summary>
        /// A false call stops the view repainting until a matching true call turns it back on.
        /// </summary>
        [PreserveSig]
        int SetRedraw(bool bRedraw);

        [PreserveSig]
        int GetSelectedCount(out int puSelected);

        /// <summary>
        /// pppidl receives a native array holding puItems ID list pointers.
        /// </summary>
        [PreserveSig]
        int GetSelectedObjects(out IntPtr pppidl, out int puItems);

        [PreserveSig]
        int IsDropOnSource(IntPtr pDropTarget);

        [PreserveSig]
        int GetDragPoint(out POINT ppt);

        [PreserveSig]
        int GetDropPoint(out POINT ppt);

        [PreserveSig]
        int MoveIcons(IntPtr pDataObject);

        [PreserveSig]
        int SetItemPos(IntPtr pidl, ref POINT ppt);

        [PreserveSig]
        int IsBkDropTarget(IntPtr pDropTarget);

        [PreserveSig]
        int SetClipboard(bool bMove);

        [PreserveSig]
        int SetPoints(IntPtr pDataObject);

        [PreserveSig]
        int GetItemSpacing(IntPtr pSpacing);

        /// <summary>
        /// ppOldCB receives the callback being replaced. Both are raw interface pointers, not
        /// runtime wrappers, so counting their references is left to the caller.
        /// </summary>
        [PreserveSig]
        int SetCallback(IntPtr pNewCB, out IntPtr ppOldCB);

        [PreserveSig]
        int Select(int dwFlags);
    }
}
