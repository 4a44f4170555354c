/*
 * File dialog answer to an overwrite prompt; DEFAULT leaves the dialog's own handling in place.
 */
namespace PritaNix.Interop {
	internal enum FDE_OVERWRITE_RESPONSE {
		FDEOR_DEFAULT = 0,
		FDEOR_ACCEPT = 1,
		FDEOR_REFUSE = 2,
	}
}
