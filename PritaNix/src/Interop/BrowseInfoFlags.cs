/*
 * Option bits for the shell folder browse dialog, each a distinct power of two so they combine
 * with |.
 */
namespace PritaNix.Interop {
    using System;

	[Flags]
	internal enum BrowseInfoFlags : int {
		BIF_RETURNONLYFSDIRS = 0x00000001,
		BIF_DONTGOBELOWDOMAIN = 0x00000002,
		BIF_STATUSTEXT = 0x00000004,
		BIF_RETURNFSANCESTORS = 0x00000008,
		BIF_EDITBOX = 0x00000010,
		BIF_VALIDATE = 0x00000020,
		/// <summary>
		/// BIF_NEWDIALOGSTYLE together with BIF_EDITBOX gives 0x40 | 0x10 = 0x50, the resizable
		/// dialog with an edit field.
		/// </summary>
		BIF_NEWDIALOGSTYLE = 0x00000040,
		BIF_BROWSEINCLUDEURLS = 0x00000080,
		BIF_UAHINT = 0x00000100,
		BIF_NONEWFOLDERBUTTON = 0x00000200,
		BIF_NOTRANSLATETARGETS = 0x00000400,
		BIF_BROWSEFORCOMPUTER = 0x00001000,
		BIF_BROWSEFORPRINTER = 0x00002000,
		BIF_BROWSEINCLUDEFILES = 0x00004000,
		BIF_SHAREABLE = 0x00008000,
		BIF_BROWSEFILEJUNCTIONS = 0x00010000,
	}
}
