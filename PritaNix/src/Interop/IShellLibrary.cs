/*
 * Binds the shell library interface in native slot order with raw HRESULT results; it loads, edits
 * and saves a library's folder list. A library object from PInvoke.SHCreateLibrary is loaded with
 * one of the Load methods or filled with AddFolder. Changes are then written back with Commit, or
 * to a new file with Save.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("11A66EFA-382E-451A-9234-1E0E12EF3085")]
    internal interface IShellLibrary {
        [PreserveSig]
        int LoadLibraryFromItem(IShellItem psiLibrary, int grfMode);

        [PreserveSig]
        int LoadLibraryFromKnownFolder(ref Guid kfidLibrary, int grfMode);

        [PreserveSig]
        int AddFolder(IShellItem psiLocation);

        [PreserveSig]
        int RemoveFolder(IShellItem psiLocation);

        /// <summary>
        /// lff chooses which folders are listed. The collection comes back as the interface named
        /// by riid.
        /// </summary>
        [PreserveSig]
        int GetFolders(int lff, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int ResolveFolder(IShellItem psiFolderToResolve, int dwTimeout, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int GetDefaultSaveFolder(int dsft, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [PreserveSig]
        int SetDefaultSaveFolder(int dsft, IShellItem psi);

        [PreserveSig]
        int GetOptions(out int plofOptions);

        [PreserveSig]
        int SetOptions(int lofMask, int lofOptions);

        [PreserveSig]
        int GetFolderType(out Guid pftid);

        [PreserveSig]
        int SetFolderType(ref Guid ftid);

        [PreserveSig]
        int GetIcon([MarshalAs(UnmanagedType.LPWStr)] out string ppszIcon);

        [PreserveSig]
        int SetIcon([MarshalAs(UnmanagedType.LPWStr)] string pszIcon);

        [PreserveSig]
        int Commit();

        /// <summary>
        /// With LSF_MAKEUNIQUENAME the saved name can differ from pszLibraryName, so ppsiSavedTo is
        /// how the caller learns which item was written.
        /// </summary>
        [PreserveSig]
        int Save(IShellItem psiFolderToSaveIn, [MarshalAs(UnmanagedType.LPWStr)] string pszLibraryName, LIBRARYSAVEFLAGS lsf, out IShellItem ppsiSavedTo);
    }
}
