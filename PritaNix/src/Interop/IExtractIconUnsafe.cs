namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IExtractIconW with the buffers as pointers, for an implementation that writes them itself.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214FA-0000-0000-C000-000000000046")]
    internal unsafe interface IExtractIconUnsafe {
        [PreserveSig]
        int GetIconLocation(int uFlags, char* pszIconFile, int cchMax, out int piIndex, out int pwFlags);

        [PreserveSig]
        int Extract([MarshalAs(UnmanagedType.LPWStr)] string pszFile, int nIconIndex, IntPtr* phiconLarge, IntPtr* phiconSmall, uint nIconSize);
    }
}
