/*
 * Resource name enumeration callback; returning false stops the enumeration, and the type and name
 * may be integer IDs rather than string pointers.
 */
namespace PritaNix.Interop  {
    using System;

	internal unsafe delegate bool EnumResNameProc(IntPtr hModule, IntPtr lpszType, IntPtr lpszName, void* lParam);
}
