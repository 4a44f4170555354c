namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IExtractIconW.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214FA-0000-0000-C000-000000000046")]
    internal interface IExtractIcon {
        [PreserveSig]
        int GetIconLocation(int uFlags, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszIconFile, int cchMax, out int piIndex, out int pwFlags);

        [PreserveSig]
        int Extract([MarshalAs(UnmanagedType.LPWStr)] string pszFile, int nIconIndex, out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIconSize);
    }
}
