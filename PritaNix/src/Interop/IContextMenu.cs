namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E4-0000-0000-C000-000000000046")]
    internal unsafe interface IContextMenu {
        [PreserveSig]
        int QueryContextMenu(IntPtr hmenu, int indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        /// <summary>
        /// pici is a raw pointer, so the caller lays out the command info and keeps it alive during
        /// the call.
        /// </summary>
        [PreserveSig]
        int InvokeCommand(void* pici);

        [PreserveSig]
        int GetCommandString(IntPtr idCmd, uint uType, ref int pReserved, IntPtr pszName, uint cchMax);
    }
}
