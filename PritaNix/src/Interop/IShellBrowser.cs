namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The frame of a shell view: the Explorer window or a browser control.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E2-0000-0000-C000-000000000046")]
    internal interface IShellBrowser {
        [PreserveSig]
        int GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);

        [PreserveSig]
        int InsertMenusSB(IntPtr hmenuShared, IntPtr lpMenuWidths);

        [PreserveSig]
        int SetMenuSB(IntPtr hmenuShared, IntPtr holemenuRes, IntPtr hwndActiveObject);

        [PreserveSig]
        int RemoveMenusSB(IntPtr hmenuShared);

        [PreserveSig]
        int SetStatusTextSB([MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);

        [PreserveSig]
        int EnableModelessSB(bool fEnable);

        [PreserveSig]
        int TranslateAcceleratorSB(ref MSG pmsg, ushort wID);

        [PreserveSig]
        int BrowseObject(IntPtr pidl, SBSP wFlags);

        [PreserveSig]
        int GetViewStateStream(int grfMode, out IntPtr ppStrm);

        [PreserveSig]
        int GetControlWindow(FCW id, out IntPtr phwnd);

        [PreserveSig]
        int SendControlMsg(FCW id, int uMsg, IntPtr wParam, IntPtr lParam, out IntPtr pret);

        [PreserveSig]
        int QueryActiveShellView(out IShellView ppshv);

        [PreserveSig]
        int OnViewWindowActive(IShellView pshv);

        [PreserveSig]
        int SetToolbarItems(IntPtr lpButtons, int nButtons, int uFlags);
    }
}

namespace QTPlugin.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IShellBrowser as the plugins receive it, in types a plugin assembly can see.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E2-0000-0000-C000-000000000046")]
    public interface IShellBrowser {
        [PreserveSig]
        int GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);

        [PreserveSig]
        int InsertMenusSB(IntPtr hmenuShared, IntPtr lpMenuWidths);

        [PreserveSig]
        int SetMenuSB(IntPtr hmenuShared, IntPtr holemenuRes, IntPtr hwndActiveObject);

        [PreserveSig]
        int RemoveMenusSB(IntPtr hmenuShared);

        [PreserveSig]
        int SetStatusTextSB([MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);

        [PreserveSig]
        int EnableModelessSB(bool fEnable);

        [PreserveSig]
        int TranslateAcceleratorSB(IntPtr pmsg, ushort wID);

        [PreserveSig]
        int BrowseObject(IntPtr pidl, uint wFlags);

        [PreserveSig]
        int GetViewStateStream(int grfMode, out IntPtr ppStrm);

        [PreserveSig]
        int GetControlWindow(uint id, out IntPtr phwnd);

        [PreserveSig]
        int SendControlMsg(uint id, int uMsg, IntPtr wParam, IntPtr lParam, out IntPtr pret);

        [PreserveSig]
        int QueryActiveShellView([MarshalAs(UnmanagedType.IUnknown)] out object ppshv);

        [PreserveSig]
        int OnViewWindowActive([MarshalAs(UnmanagedType.IUnknown)] object pshv);

        [PreserveSig]
        int SetToolbarItems(IntPtr lpButtons, int nButtons, int uFlags);
    }
}
