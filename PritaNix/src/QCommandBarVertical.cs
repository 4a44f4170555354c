/*
 * Registers a vertical command bar as a COM class under its CLSID, with a localized display name
 * and an implemented-category subkey. Unlike the second horizontal bar, it adds no Internet
 * Explorer toolbar entry. It reports itself as an Explorer bar and picks the vertical one of the
 * per-bar objects.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PritaNix {
	[ComVisible(true),
	Guid("D2BF470E-ED1C-487F-A888-2BD8835EB6CE")]
	public sealed class QCommandBarVertical : QCommandBar {
		[ComRegisterFunction]
		static void Register(Type t) {
			var clsid = t.GUID.ToString("B");
			var c = QEnvironment.IsJapanese ? "QT コマンド バー(縦)" : "QT Command Bar (vertical)";
			using(var k = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid)) {
				k.SetValue(null, c);
				k.SetValue("MenuText", c);
				k.SetValue("HelpText", c);
				k.CreateSubKey("Implemented Categories\\{00021493-0000-0000-C000-000000000046}");
			}
		}
		[ComUnregisterFunction]
		static void Unregister(Type t) {
			var clsid = t.GUID.ToString("B");
			try {
				using(var k = Registry.ClassesRoot.CreateSubKey("CLSID")) {
					k.DeleteSubKeyTree(clsid, false);
				}
			}
			catch { }
		}
		internal override CommandBarType BarType {
			get {
				return CommandBarType.Vertical;
			}
		}
		protected override T GetObjectForCommandBar<T>(T first, T second, T vertical) {
			return vertical;
		}
		protected override bool IsExplorerBar {
			get {
				return true;
			}
		}
	}
}
