/*
 * Association string kinds numbered from 1; MAX sits after the last kind as an end marker rather
 * than a string to query.
 */
namespace PritaNix.Interop {
	internal enum ASSOCSTR {
		COMMAND = 1,
		EXECUTABLE,
		FRIENDLYDOCNAME,
		FRIENDLYAPPNAME,
		NOOPEN,
		SHELLNEWVALUE,
		DDECOMMAND,
		DDEIFEXEC,
		DDEAPPLICATION,
		DDETOPIC,
		INFOTIP,
		QUICKTIP,
		TILEINFO,
		CONTENTTYPE,
		DEFAULTICON,
		SHELLEXTENSION,
		DROPTARGET,
		DELEGATEEXECUTE,
		SUPPORTED_URI_PROTOCOLS,
		MAX,
	}
}
