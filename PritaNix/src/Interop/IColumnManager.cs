/*
 * COM interface for reading and setting column info and the column order. Every method returns its
 * HRESULT as an int instead of throwing, so callers must check it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace PritaNix.Interop {
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("d8ec27bb-3f3b-4042-b10a-4acfd924d453")]
    [SuppressUnmanagedCodeSecurity]
    internal interface IColumnManager {
        [PreserveSig]
        unsafe int SetColumnInfo(PROPERTYKEY* propkey, ref CM_COLUMNINFO pcmci);

        [PreserveSig]
        unsafe int GetColumnInfo(PROPERTYKEY* propkey, ref CM_COLUMNINFO pcmci);

        [PreserveSig]
        int GetColumnCount(CM_ENUM_FLAGS dwFlags, out int puCount);

        /// <summary>
        /// Keys are passed as a raw pointer, so the buffer must be pinned or stack-allocated. Size
        /// it first by calling GetColumnCount with the same flags.
        /// </summary>
        [PreserveSig]
        unsafe int GetColumns(CM_ENUM_FLAGS dwFlags, PROPERTYKEY* rgkeyOrder, int cColumns);

        [PreserveSig]
        unsafe int SetColumns(PROPERTYKEY* rgkeyOrder, int cVisible);
    }
}
