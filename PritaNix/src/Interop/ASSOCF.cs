/*
 * Flag bits for shell file-association queries. INIT_BYEXENAME and OPEN_BYEXENAME share 0x2, so
 * either name selects the same bit.
 */
namespace PritaNix.Interop {
	internal enum ASSOCF {
		NONE = 0,
		INIT_NOREMAPCLSID = 0x1,
		INIT_BYEXENAME = 0x2,
		OPEN_BYEXENAME = 0x2,
		INIT_DEFAULTTOSTAR = 0x4,
		INIT_DEFAULTTOFOLDER = 0x8,
		NOUSERSETTINGS = 0x10,
		NOTRUNCATE = 0x20,
		VERIFY = 0x40,
		REMAPRUNDLL = 0x80,
		NOFIXUPS = 0x100,
		IGNOREBASECLASS = 0x200,
		INIT_IGNOREUNKNOWN = 0x400,
		INIT_FIXED_PROGID = 0x800,
		IS_PROTOCOL = 0x1000,
	}
}
