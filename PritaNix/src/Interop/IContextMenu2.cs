namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F4-0000-0000-C000-000000000046")]
    internal interface IContextMenu2 {
        [PreserveSig]
        int QueryContextMenu(IntPtr hmenu, int indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

        [PreserveSig]
        int InvokeCommand(ref CMINVOKECOMMANDINFO pici);

        [PreserveSig]
        int GetCommandString(IntPtr idCmd, uint uType, ref int pReserved, IntPtr pszName, uint cchMax);

        /// <summary>
        /// The three IContextMenu methods come first, so HandleMenuMsg takes the next vtable slot
        /// after them.
        /// </summary>
        [PreserveSig]
        int HandleMenuMsg(int uMsg, IntPtr wParam, IntPtr lParam);
    }
}
