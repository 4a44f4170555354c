/*
 * View option bits reported by a common dialog browser host; each member is a distinct bit.
 */
namespace PritaNix.Interop {
	internal enum CommDlgBrowser2ViewFlags {
		ShowAllFiles = 1,
		IsFileSave = 2,
		AllowPreviewPane = 4,
		NoSelectVerb = 8,
		NoIncludeItem = 0x10,
		IsFolderPicker = 0x20,
		AddShield = 0x40,
	}
}
