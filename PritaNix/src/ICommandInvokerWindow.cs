using System;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A window that runs bar commands: a file manager window's ExplorerManager or the desktop
    /// tool.
    /// </summary>
    internal interface ICommandInvokerWindow {
        bool InvokeCommand(CommandInfo info);
        CustomViewBase GetView(TargetView targetView);
        IntPtr CommandWindowHandle { get; }
    }
}
