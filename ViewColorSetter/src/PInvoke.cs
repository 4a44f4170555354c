/*
 * Declares Win32 functions from user32, shell32 and comctl32 with their flag enums and structure,
 * and wraps three of them. GetWindowText returns null for an empty or failed title.
 * SendMessageTimeout sends with fixed flags and a 3 second timeout. GetImage gets a file's shell
 * icon at the requested size and returns it as a Bitmap.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ViewColorSetter {
	delegate bool EnumWndProc(IntPtr hwnd, IntPtr lParam);
	[Flags]
	enum FolderViewColorConditions {
		Folder = 0x1,
		File = 0x2,
		Drive = 0x4,
		TypeMask = 0xff,
		Icon = 0x100,
		SmallIcon = 0x200,
		List = 0x400,
		Details = 0x800,
		Tile = 0x1000,
		Content = 0x2000,
		ViewMask = 0xff00,
		Odd = 0x10000,
		Even = 0x20000,
		IndexMask = 0xf0000
	}
	[Flags]
	enum FolderViewColorEnabledConditions {
		All = 0x7fffffff,
		ZeroMeansAll= 0x7FFFFFFE,
		Type = 0x01,
		View = 0x02,
		Index = 0x04,
		Location = 0x08,
		Disabled = 0x00,
	}

	enum SHIL {
		LARGE=0x00000000,
		SMALL=0x00000001,
		EXTRALARGE=0x00000002,
		SYSSMALL=0x00000003,
		JUMBO=0x00000004,
	}

	[Flags]
	internal enum SMTO {
		NORMAL = 0x0000,
		BLOCK = 0x0001,
		ABORTIFHUNG = 0x0002,
		NOTIMEOUTIFNOTHUNG = 0x0008,
		ERRORONEXIT = 0x0020
	}

	[Flags]
	enum SHGFI {
		ICON = 0x000000100,     // get icon
		DISPLAYNAME = 0x000000200,     // get display name
		TYPENAME = 0x000000400,     // get type name
		ATTRIBUTES = 0x000000800,     // get attributes
		ICONLOCATION = 0x000001000,     // get icon location
		EXETYPE = 0x000002000,     // return exe type
		SYSICONINDEX = 0x000004000,     // get system icon index
		LINKOVERLAY = 0x000008000,     // put a link overlay on icon
		SELECTED = 0x000010000,     // show icon in selected state
		ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
		/// <summary>
		/// LARGEICON is zero, so large is the result whenever SMALLICON is absent.
		/// </summary>
		LARGEICON = 0x000000000,     // get large icon
		SMALLICON = 0x000000001,     // get small icon
		OPENICON = 0x000000002,     // get open icon
		SHELLICONSIZE = 0x000000004,     // get shell size icon
		PIDL = 0x000000008,     // pszPath is a pidl
		USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
		ADDOVERLAYS = 0x000000020,     // apply the appropriate overlays
		OVERLAYINDEX = 0x000000040      // Get the index of the overlay
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	struct SHFILEINFO {
		public IntPtr hIcon;
		public Int32 iIcon;
#pragma warning disable 0649
		public UInt32 dwAttributes;
#pragma warning restore 0649
		/// <summary>
		/// Fixed character counts match the native structure, so the size passed to SHGetFileInfo
		/// comes out right.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	static class PInvoke {
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern int GetWindowText(IntPtr hWnd, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, Int32 nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SendMessageTimeout(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam, SMTO fuFlags, Int32 uTimeout, out IntPtr lpdwResult);
		
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool EnumWindows(EnumWndProc lpEnumFunc, IntPtr lParam);

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SHGetFileInfo(string pszPath, UInt32 dwFileAttributes, ref SHFILEINFO psfi, Int32 cbSizeFileInfo, SHGFI uFlags);

		[DllImport("comctl32.dll")]
		public static extern IntPtr ImageList_GetIcon(IntPtr himl, Int32 i, Int32 flags);

		static readonly Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");
		[DllImport("shell32.dll")]
		public static extern Int32 SHGetImageList(SHIL iImageList, [In, MarshalAs(UnmanagedType.LPStruct)]Guid riid, out IntPtr ppv);

		[DllImport("user32.dll")]
		public static extern Int32 DestroyIcon(IntPtr hIcon);

		public static string GetWindowText(IntPtr hWnd) {
			StringBuilder lpString = new StringBuilder(260);
			// The buffer holds 260 characters, and its capacity is passed as the limit; a return
			// of 0 means an empty title or a failure.
			return (PInvoke.GetWindowText(hWnd, lpString, lpString.Capacity) == 0) ? (null) : (lpString.ToString());
		}

		public static IntPtr SendMessageTimeout(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam) {
			IntPtr junk;
			// Blocks the caller, gives up on hung windows and waits at most 3000 ms; the message
			// result is discarded.
			return PInvoke.SendMessageTimeout(hWnd, Msg, wParam, lParam, SMTO.BLOCK | SMTO.ABORTIFHUNG | SMTO.ERRORONEXIT, 3000, out junk);
		}

		public static Bitmap GetImage(String path, SHIL imageSize) {
			IntPtr hIcon = getHIcon(path, imageSize);
			if(hIcon != IntPtr.Zero) {
				// The icon is copied into a Bitmap first, so the native icon handle can then be
				// destroyed.
				Bitmap bmp = Icon.FromHandle(hIcon).ToBitmap();
				PInvoke.DestroyIcon(hIcon);
				return bmp;
			}
			return null;
		}

		private static IntPtr getHIcon(String path, SHIL imageSize) {
			SHFILEINFO shinfo = new SHFILEINFO();
			Int32 cbSizeFileInfo = Marshal.SizeOf(typeof(SHFILEINFO));
			SHGFI flags = SHGFI.LARGEICON;
			// Only SMALL selects small icons; every other size starts from the large-icon list.
			if(imageSize == SHIL.SMALL) {
				flags = SHGFI.SMALLICON;
			}
			// With SYSICONINDEX the return value is the system image list handle and shinfo.iIcon
			// receives the icon's index in it.
			IntPtr retVal = PInvoke.SHGetFileInfo(path, 0, ref shinfo, cbSizeFileInfo, SHGFI.SYSICONINDEX | flags);
			if(retVal != IntPtr.Zero) {
				// LARGE and SMALL come straight from the list that SHGetFileInfo returned; other
				// sizes take the same index from the list given by SHGetImageList.
				if(imageSize == SHIL.LARGE || imageSize == SHIL.SMALL) {
					return PInvoke.ImageList_GetIcon(retVal, shinfo.iIcon, 0);
				} else {
					IntPtr himl;
					if(PInvoke.SUCCEEDED(PInvoke.SHGetImageList(imageSize, PInvoke.IID_IImageList, out himl))) {
						if(himl != IntPtr.Zero) {
							try {
								return PInvoke.ImageList_GetIcon(himl, shinfo.iIcon, 0);
							}finally {
								// Releases the COM reference from SHGetImageList after the icon
								// has been extracted.
								Marshal.Release(himl);
							}
						}
					}
				}
			}
			return IntPtr.Zero;
		}

	
		/// <summary>
		/// Non-negative HRESULT values count as success.
		/// </summary>
		public static bool SUCCEEDED(int hresult) {
			return hresult >= 0;
		}
	}
}
