namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The methods follow vtable order, base interfaces first; reordering them sends COM calls to
    /// the wrong slot.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C8AD25A1-3294-41EE-8165-71174BD01C57")]
    internal interface ICommDlgBrowser3 {
        // ICommDlgBrowser
        [PreserveSig]
        int OnDefaultCommand(IntPtr ppshv);

        /// <summary>
        /// PreserveSig hands back each HRESULT as it is, so failures do not throw.
        /// </summary>
        [PreserveSig]
        int OnStateChange(IntPtr ppshv, CommDlgBrowserStateChange uChange);

        [PreserveSig]
        int IncludeObject(IntPtr ppshv, IntPtr pidl);
        // ICommDlgBrowser2

        [PreserveSig]
        int Notify(IntPtr pshv, int notifyType);

        [PreserveSig]
        int GetDefaultMenuText(IShellView shellView, IntPtr text, int cchMax);

        [PreserveSig]
        int GetViewFlags(out CommDlgBrowser2ViewFlags pdwFlags);
        // ICommDlgBrowser3

        [PreserveSig]
        int OnColumnClicked(IShellView ppshv, int iColumn);

        [PreserveSig]
        int GetCurrentFilter(IntPtr pszFileSpec, int cchFileSpec);

        [PreserveSig]
        int OnPreViewCreated(IShellView ppshv);
    }
}
