/*
 * File dialog answer to a sharing violation on the chosen file; 0 keeps the default handling.
 */
namespace PritaNix.Interop {
	internal enum FDE_SHAREVIOLATION_RESPONSE {
		FDESVR_DEFAULT = 0,
		FDESVR_ACCEPT = 1,
		FDESVR_REFUSE = 2,
	}
}
