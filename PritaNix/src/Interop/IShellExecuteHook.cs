namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IShellExecuteHookW.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214FB-0000-0000-C000-000000000046")]
    internal interface IShellExecuteHook {
        [PreserveSig]
        int Execute(ref SHELLEXECUTEINFO pei);
    }
}
