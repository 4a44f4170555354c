using System;

namespace PritaNix {
    /// <summary>
    /// A Windows hook procedure (SetWindowsHookEx); also the shape of ExplorerManager's mouse hook
    /// event.
    /// </summary>
    internal delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
}
