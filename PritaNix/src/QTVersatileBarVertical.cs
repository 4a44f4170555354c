/*
 * Registers and unregisters a vertical variant of the versatile bar as a COM class, reporting true
 * for IsVertical and otherwise relying on its base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Interop;
using Microsoft.Win32;
using Interop = PritaNix.Interop;

namespace PritaNix {
	[ ComVisible( true ), Guid( "D2BF470E-ED1C-487F-A888-2BD8835EB6CE" ) ]
	public sealed class QTVersatileBarVertical : QTVersatileBar {

		internal override bool IsVertical {
			get { return true; }
		}

		[ComRegisterFunction]
		static void Register( Type t ) {
			// Format "B" wraps the GUID in braces, which matches the names of CLSID subkeys.
			string id = t.GUID.ToString( "B" );
			// The caption follows the environment's language and serves as the default value, the
			// menu text and the help text.
			string caption = QEnvironment.IsJapanese ? "QT バーサタイル バー(縦)" : "QT Versatile Bar (vertical)";

			using ( RegistryKey regkey = Registry.ClassesRoot.CreateSubKey( @"CLSID\" + id ) ) {
				regkey.SetValue( null, caption );
				regkey.SetValue( "MenuText", caption );
				regkey.SetValue( "HelpText", caption );

				regkey.CreateSubKey( @"Implemented Categories\{00021493-0000-0000-C000-000000000046}" );
			}
		}

		[ComUnregisterFunction]
		static void Unregister( Type t ) {
			string id = t.GUID.ToString( "B" );

			try {
				using ( RegistryKey regkey = Registry.ClassesRoot.CreateSubKey( "CLSID" ) ) {
					// Any error here, such as the key not existing, is swallowed so unregistration
					// carries on.
					regkey.DeleteSubKeyTree( id );
				}
			}
			catch { }
		}
	}
}
