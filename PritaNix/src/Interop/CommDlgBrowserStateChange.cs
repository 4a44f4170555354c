/*
 * Browser state change codes, numbered implicitly from 0 (SetFocus) to 4 (StateChange).
 */
namespace PritaNix.Interop {
	internal enum CommDlgBrowserStateChange {
		SetFocus,
		KillFocus,
		SelectionChange,
		Rename,
		StateChange
	}
}
