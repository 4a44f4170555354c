/*
 * Drop description shown with a drag image.
 */
namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Size 1044 = 4 bytes for type + 2 strings × 260 UTF-16 chars × 2 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=1044, CharSet=CharSet.Unicode)]
	internal struct DROPDESCRIPTION {
		public DROPIMAGETYPE type;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
		public string szMessage;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
		public string szInsert;
	}
}
