/*
 * Creates the shell's virtual desktop manager in-process through CoCreateInstance and returns it
 * wrapped in a ComObject. It returns null when creation fails or the object lacks the interface,
 * and in that second case it releases the raw object first.
 */
namespace PritaNix.Interop {
    internal static class ComObjectProviders {
        public static ComObject<IVirtualDesktopManager> CreateVirtualDesktopManager() {
            if(MCR.SUCCEEDED(PInvoke.CoCreateInstance(COMGUIDS.CLSID_VirtualDesktopManager, System.IntPtr.Zero, CLSCTX.INPROC_SERVER, COMGUIDS.IID_IVirtualDesktopManager, out object obj))) {
                IVirtualDesktopManager i = obj as IVirtualDesktopManager;
                if(i != null) {
                    return new ComObject<IVirtualDesktopManager>(i);
                }
                QMarshal.ReleaseComObject(obj);
            }
            return null;
        }
    }
}
