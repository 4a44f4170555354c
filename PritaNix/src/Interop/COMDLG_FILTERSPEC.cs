/*
 * File dialog filter entry holding raw pointers to a display name and a pattern; the caller
 * allocates those strings and must keep them alive while the dialog uses them.
 */
namespace PritaNix.Interop {
    using System;

    internal struct COMDLG_FILTERSPEC {
		public IntPtr pszName;
		public IntPtr pszSpec;
	}
}
