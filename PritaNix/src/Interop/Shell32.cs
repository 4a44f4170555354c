/*
 * Binds shell COM interfaces for running file operations, receiving their progress callbacks,
 * initializing commands and handlers with items, and exchanging find data. It also covers
 * persisting to streams and ID lists, routing focus between embedded objects and their hosts, and
 * attaching an object to a site. IFileOperation drives the work: its item calls queue copies,
 * moves, renames, deletes and new items, and PerformOperations carries them out. An
 * IFileOperationProgressSink passed to Advise, or to a single item call, receives the Pre and Post
 * notifications. Every method keeps PreserveSig, so failures arrive as returned HRESULTs, never as
 * exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace PritaNix.Interop {
    /// <summary>
    /// As in every declaration here, members must stay in native vtable order because calls bind by
    /// slot rather than by name. The IUnknown slots are implied by InterfaceIsIUnknown and are not
    /// listed.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("947aab5f-0a5c-4c13-b4d6-4bf7836fc9f8"),
    SuppressUnmanagedCodeSecurity]
    internal interface IFileOperation
    {
        /// <summary>
        /// Unadvise takes back the cookie written here to detach that sink.
        /// </summary>
        [PreserveSig]
        int Advise(IFileOperationProgressSink pfops, out int pdwCookie);
        [PreserveSig]
        int Unadvise(int dwCookie);
        [PreserveSig]
        int SetOperationFlags(int dwOperationFlags);
        /// <summary>
        /// Takes a raw pointer rather than a string, so the caller allocates the wide text and
        /// keeps it alive for the call.
        /// </summary>
        [PreserveSig]
        int SetProgressMessage(IntPtr pszMessage);
        [PreserveSig]
        int SetProgressDialog(IntPtr popd);
        [PreserveSig]
        int SetProperties(IntPtr pproparray);
        [PreserveSig]
        int SetOwnerWindow(IntPtr hwndOwner);
        [PreserveSig]
        int ApplyPropertiesToItem(IShellItem psiItem);
        /// <summary>
        /// Item collections go across as bare IUnknown, so the managed side does no type check on
        /// them.
        /// </summary>
        [PreserveSig]
        int ApplyPropertiesToItems([MarshalAs(UnmanagedType.IUnknown)] object punkItems);
        [PreserveSig]
        int RenameItem(IShellItem psiItem, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName, IFileOperationProgressSink pfopsItem);
        [PreserveSig]
        int RenameItems([MarshalAs(UnmanagedType.IUnknown)] object pUnkItems, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName);
        [PreserveSig]
        int MoveItem(IShellItem psiItem, IShellItem psiDestinationFolder, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName,
            IFileOperationProgressSink pfopsItem);
        [PreserveSig]
        int MoveItems([MarshalAs(UnmanagedType.IUnknown)] object punkItems, IShellItem psiDestinationFolder);
        [PreserveSig]
        int CopyItem(IShellItem psiItem, IShellItem psiDestinationFolder, [MarshalAs(UnmanagedType.LPWStr)] string pszCopyName,
            IFileOperationProgressSink pfopsItem);
        [PreserveSig]
        int CopyItems([MarshalAs(UnmanagedType.IUnknown)] object punkItems, IShellItem psiDestinationFolder);
        [PreserveSig]
        int DeleteItem(IShellItem psiItem, IFileOperationProgressSink pfopsItem);
        [PreserveSig]
        int DeleteItems([MarshalAs(UnmanagedType.IUnknown)] object punkItems);
        [PreserveSig]
        int NewItem(IShellItem psiDestinationFolder, int dwFileAttributes, [MarshalAs(UnmanagedType.LPWStr)] string pszName,
            [MarshalAs(UnmanagedType.LPWStr)] string pszTemplateName, IFileOperationProgressSink pfopsItem);
        /// <summary>
        /// Runs the work queued by the item and items calls above; afterwards
        /// GetAnyOperationsAborted can report whether any part was cancelled.
        /// </summary>
        [PreserveSig]
        int PerformOperations();
        /// <summary>
        /// UnmanagedType.Bool marshals the result as a four-byte Win32 BOOL rather than a one-byte
        /// value.
        /// </summary>
        [PreserveSig]
        int GetAnyOperationsAborted([MarshalAs(UnmanagedType.Bool)] out bool pfAnyOperationsAborted);
    }


    /// <summary>
    /// Implemented on the caller's side to be notified of progress. Each Pre call precedes its
    /// action, and the matching Post call carries that action's HRESULT along with the resulting
    /// item where one exists.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("04b0f1a7-9490-44bc-96e1-4296a31252e2"),
    SuppressUnmanagedCodeSecurity]
    internal interface IFileOperationProgressSink
    {
        [PreserveSig]
        int StartOperations();
        [PreserveSig]
        int FinishOperations(int hrResult);
        [PreserveSig]
        int PreRenameItem(int dwFlags, IShellItem psiItem, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName);
        [PreserveSig]
        int PostRenameItem(int dwFlags, IShellItem psiItem, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName,
            int hrRename, IShellItem psiNewlyCreated);
        [PreserveSig]
        int PreMoveItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder,
            [MarshalAs(UnmanagedType.LPWStr)] string pszNewName);
        [PreserveSig]
        int PostMoveItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder,
            [MarshalAs(UnmanagedType.LPWStr)] string pszNewName, int hrMove, IShellItem psiNewlyCreated);
        [PreserveSig]
        int PreCopyItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder,
            [MarshalAs(UnmanagedType.LPWStr)] string pszNewName);
        [PreserveSig]
        int PostCopyItem(int dwFlags, IShellItem psiItem, IShellItem psiDestinationFolder,
            [MarshalAs(UnmanagedType.LPWStr)] string pszNewName, int hrCopy, IShellItem psiNewlyCreated);
        [PreserveSig]
        int PreDeleteItem(int dwFlags, IShellItem psiItem);
        [PreserveSig]
        int PostDeleteItem(int dwFlags, IShellItem psiItem, int hrDelete, IShellItem psiNewlyCreated);
        [PreserveSig]
        int PreNewItem(int dwFlags, IShellItem psiDestinationFolder, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName);
        [PreserveSig]
        int PostNewItem(int dwFlags, IShellItem psiDestinationFolder, [MarshalAs(UnmanagedType.LPWStr)] string pszNewName,
            [MarshalAs(UnmanagedType.LPWStr)] string pszTemplateName, int dwFileAttributes, int hrNew, IShellItem psiNewItem);
        [PreserveSig]
        int UpdateProgress(int iWorkTotal, int iWorkSoFar);
        [PreserveSig]
        int ResetTimer();
        [PreserveSig]
        int PauseTimer();
        [PreserveSig]
        int ResumeTimer();
    }


    /// <summary>
    /// The second argument stays a raw IntPtr, so the marshaler neither converts it nor
    /// reference-counts it.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("85075acf-231f-40ea-9610-d26b7b58f638"),
    SuppressUnmanagedCodeSecurity]
    internal interface IInitializeCommand
    {
        [PreserveSig]
        int Initialize([MarshalAs(UnmanagedType.LPWStr)] string pszCommandName, IntPtr ppb);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7f73be3f-fb79-493c-a6c7-7ee14e245841"),
    SuppressUnmanagedCodeSecurity]
    internal interface IInitializeWithItem
    {
        /// <summary>
        /// The item arrives as bare IUnknown rather than IShellItem, so no managed interface cast
        /// happens; grfMode is passed through as raw flags.
        /// </summary>
        [PreserveSig]
        int Initialize([MarshalAs(UnmanagedType.IUnknown)] object psi, int grfMode);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("01E18D10-4D8B-11d2-855D-006008059367"),
    SuppressUnmanagedCodeSecurity]
    internal interface IFileSystemBindData
    {
        /// <summary>
        /// [In] ref passes a pointer to the caller's struct without copying changes back, while
        /// GetFindData fills a fresh struct through out.
        /// </summary>
        [PreserveSig]
        int SetFindData([In] ref WIN32_FIND_DATA pfd);
        [PreserveSig]
        int GetFindData(out WIN32_FIND_DATA pfd);
    }


    /// <summary>
    /// GetClassID comes first because the native interface extends IPersist, and imported COM
    /// interfaces do not inherit base slots, so base methods are repeated at the top. LoadPS and
    /// SavePS are free names: only their slot positions tie them to the native load and save.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000109-0000-0000-C000-000000000046"),
    SuppressUnmanagedCodeSecurity]
    internal interface IPersistStream
    {
        [PreserveSig]
        int GetClassID(out Guid pClassID);
        [PreserveSig]
        int IsDirty();
        [PreserveSig]
        int LoadPS(System.Runtime.InteropServices.ComTypes.IStream pStm);
        [PreserveSig]
        int SavePS(System.Runtime.InteropServices.ComTypes.IStream pStm,
            [MarshalAs(UnmanagedType.Bool)] bool fClearDirty);
        /// <summary>
        /// The size comes back as an unsigned 64-bit value.
        /// </summary>
        [PreserveSig]
        int GetSizeMax(out ulong pcbSize);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("68284faa-6a48-11d0-8c78-00c04fd918b4"),
    SuppressUnmanagedCodeSecurity]
    internal interface IInputObject
    {
        /// <summary>
        /// Takes a MSG pointer instead of ref so that null can be passed when there is no message;
        /// the ref in TranslateAcceleratorIO cannot express null.
        /// </summary>
        [PreserveSig]
        unsafe int UIActivateIO([MarshalAs(UnmanagedType.Bool)] bool fActivate, [In] MSG* msg);
        [PreserveSig]
        int HasFocusIO();
        [PreserveSig]
        int TranslateAcceleratorIO([In] ref MSG msg);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("f1db8392-7331-11d0-8c99-00a0c92dbfe8"),
    SuppressUnmanagedCodeSecurity]
    public interface IInputObjectSite
    {
        [PreserveSig]
        int OnFocusChangeIS([MarshalAs(UnmanagedType.IUnknown)] object punkObj, [MarshalAs(UnmanagedType.Bool)] bool fSetFocus);
    }


    /// <summary>
    /// Leads with GetClassID for the same base-interface reason as IPersistStream. GetIDList hands
    /// back a raw ID-list pointer that the caller then owns and must free.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1079acfc-29bd-11d3-8e0d-00c04f6837d5"),
    SuppressUnmanagedCodeSecurity]
    internal interface IPersistIDList
    {
        [PreserveSig]
        int GetClassID(out Guid pClassID);
        [PreserveSig]
        int SetIDList(IntPtr pidl);
        [PreserveSig]
        int GetIDList(out IntPtr ppidl);
    }


    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"),
    SuppressUnmanagedCodeSecurity]
    internal interface IObjectWithSite
    {
        [PreserveSig]
        int SetSite([MarshalAs(UnmanagedType.IUnknown)] object pUnkSite);
        /// <summary>
        /// LPStruct with [In] sends the Guid by pointer, matching a native interface-ID reference.
        /// The returned raw interface pointer is not wrapped, so the caller must release it, for
        /// example with Marshal.Release.
        /// </summary>
        [PreserveSig]
        int GetSite([MarshalAs(UnmanagedType.LPStruct), In] Guid riid, out IntPtr ppvSite);
    }
}
