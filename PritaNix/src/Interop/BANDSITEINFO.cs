/*
 * Band site settings; dwMask selects which of dwState and dwStyle are read or written.
 */
namespace PritaNix.Interop {
    internal struct BANDSITEINFO {
		public int dwMask;
		public int dwState;
		public int dwStyle;
	}
}
