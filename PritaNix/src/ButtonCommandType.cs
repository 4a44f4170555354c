/*
 * Kinds of button command, numbered from zero with BuiltIn first.
 */
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
	internal enum ButtonCommandType {
		BuiltIn,
		ScriptingCommand,
		PlugIn,
		Script,
		User
	}
}
