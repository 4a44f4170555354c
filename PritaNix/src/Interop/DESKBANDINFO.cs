/*
 * Desk band size, title and colour data; dwMask chooses which fields are filled.
 */
namespace PritaNix.Interop {
    using System.Runtime.InteropServices;
    using System.Drawing;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public
	struct DESKBANDINFO {
		public DBIM dwMask;
		public Point ptMinSize;
		public Point ptMaxSize;
		public Point ptIntegral;
		public Point ptActual;
		/// <summary>
		/// The title is marshalled inline as 256 UTF-16 chars, 512 bytes, rather than as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public char[] wszTitle;
		public DBIMF dwModeFlags;
		public int crBkgnd;
	}
}
