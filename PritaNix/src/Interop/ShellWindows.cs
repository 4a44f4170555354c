// Declared as the interop assembly of the SHDocVw type library (shdocvw.dll) declares it.
namespace SHDocVw {
    using System.Runtime.InteropServices;

    /// <summary>
    /// IShellWindows, the collection of the open shell windows (CLSID_ShellWindows creates it).
    /// </summary>
    [ComImport, Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface ShellWindows {
        /// <summary>
        /// The members must stay in this order, because a ComImport interface maps each member to
        /// the COM vtable slot at its position; Count is the number of windows in the collection.
        /// </summary>
        int Count { get; }

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In, Optional, MarshalAs(UnmanagedType.Struct)] object index);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object _NewEnum();

        /// <summary>
        /// The cookie returned through plCookie is the value that Revoke, OnNavigate and
        /// OnActivated later take as lCookie.
        /// </summary>
        void Register([In, MarshalAs(UnmanagedType.IDispatch)] object pid, [In] int hwnd, [In] int swClass, out int plCookie);

        void RegisterPending([In] int lThreadId, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarloc, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarlocRoot, [In] int swClass, out int plCookie);

        void Revoke([In] int lCookie);

        void OnNavigate([In] int lCookie, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarloc);

        void OnActivated([In] int lCookie, [In] bool fActive);

        /// <summary>
        /// swClass and swfwOptions carry ShellWindowTypeConstants and ShellWindowFindWindowOptions
        /// values, passed as plain ints.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object FindWindowSW([In, MarshalAs(UnmanagedType.Struct)] ref object pvarloc, [In, MarshalAs(UnmanagedType.Struct)] ref object pvarlocRoot, [In] int swClass, out int pHWND, [In] int swfwOptions);
    }
}
