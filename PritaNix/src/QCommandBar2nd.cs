/*
 * Registers and unregisters a second horizontal command bar as a COM class. It writes a Japanese
 * or English display name under its CLSID and lists the bar among the Internet Explorer toolbars
 * in the machine registry. All behaviour comes from QCommandBar, and this bar picks the second of
 * the three per-bar objects.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PritaNix {
	[ComVisible(true),
	Guid("D2BF470E-ED1C-487F-A777-2BD8835EB6CE")]
	public sealed class QCommandBar2nd : QCommandBar {
		[ComRegisterFunction]
		static void Register(Type t) {
			var clsid = t.GUID.ToString("B");
			var c = QEnvironment.IsJapanese ? "QT コマンド バー 2" : "QT Command Bar 2";
			using(var k = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid)) {
				k.SetValue(null, c);
				k.SetValue("MenuText", c);
				k.SetValue("HelpText", c);
			}
			using(var k = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar")) {
				k.SetValue(clsid, "QCommandBar2nd");
			}
		}
		[ComUnregisterFunction]
		static void Unregister(Type t) {
			var clsid = t.GUID.ToString("B");
			// Each removal step ignores its own errors, so a failure in the first still lets the
			// second run.
			try {
				using(var k = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar")) {
					k.DeleteValue(clsid, false);
				}
			}
			catch { }
			try {
				using(var k = Registry.ClassesRoot.CreateSubKey("CLSID")) {
					k.DeleteSubKeyTree(clsid, false);
				}
			}
			catch { }
		}
		internal override CommandBarType BarType {
			get {
				return CommandBarType.Horizontal2nd;
			}
		}
		protected override T GetObjectForCommandBar<T>(T first, T second, T vertical) {
			return second;
		}
	}
}
