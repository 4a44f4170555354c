namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// The EnumWindows callback; returning false stops the enumeration.
    /// </summary>
    internal delegate bool EnumWndProc(IntPtr hwnd, IntPtr lParam);
}
