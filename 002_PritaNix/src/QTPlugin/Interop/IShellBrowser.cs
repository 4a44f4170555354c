using System.Runtime.InteropServices;

namespace QTPlugin.Interop {
    /// <summary>
    /// The window's shell browser as handed to plugins (IShellBrowser's interface ID).
    /// </summary>
    [ComImport, Guid("000214E2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellBrowser {
    }
}
