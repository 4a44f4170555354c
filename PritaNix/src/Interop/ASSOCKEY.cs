/*
 * Association registry key kinds, numbered from 1 rather than 0.
 */
namespace PritaNix.Interop {
	internal enum ASSOCKEY {
		SHELLEXECCLASS = 1,
		APP,
		CLASS,
		BASECLASS,
	}
}
