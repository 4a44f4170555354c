/*
 * Native callback for the folder browse dialog; the delegate must stay referenced for as long as
 * native code may call it.
 */
namespace PritaNix.Interop {
    using System;

    internal delegate int BrowseCallbackProc(IntPtr hwnd, int uMsg, IntPtr lParam, IntPtr lpData);
}
