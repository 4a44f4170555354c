namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's ExplorerBrowser object (CLSID_ExplorerBrowser); ask it for IExplorerBrowser.
    /// </summary>
    [ComImport, Guid("71F96385-DDD6-48D3-A0C1-AE06E8B055FB"), ClassInterface(ClassInterfaceType.None)]
    internal class ExplorerBrowserClass {
    }
}
