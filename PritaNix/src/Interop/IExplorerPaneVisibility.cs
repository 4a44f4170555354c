namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E07010EC-BC17-44C0-97B0-46C7C95B9EDC")]
    internal interface IExplorerPaneVisibility {
        [PreserveSig]
        int GetPaneState(ref Guid explorerPane, out ExplorerPaneState peps);
    }
}
