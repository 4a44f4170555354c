/*
 * Window enumeration callback with a raw context pointer; returning false stops the enumeration.
 */
namespace PritaNix.Interop {
    using System;

    internal unsafe delegate bool EnumWndProcUnsafe(IntPtr hwnd, void* lParam);
}
