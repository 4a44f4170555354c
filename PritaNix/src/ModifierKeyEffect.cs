/*
 * Lists four choices; None comes first, so it is the default zero value.
 */
using System.Windows.Forms;
using System.Security.Principal;
using QTPlugin;

namespace PritaNix {
	enum ModifierKeyEffect {
		None,
		Window,
		Tab,
		TabBackground
	}
}
