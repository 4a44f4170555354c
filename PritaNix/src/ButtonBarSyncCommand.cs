/*
 * Lists button bar sync commands; with no explicit values they run from EnableGroupButton at zero
 * to SearchBoxACUpdated at nine.
 */
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
	internal enum ButtonBarSyncCommand {
		EnableGroupButton,
		EnableRecentTabButton,
		EnableLauncherButton,
		EnableRecentFileButton,
		RecreateItems,
		BarSettingChanged,
		BarSettingChangedProcess,
		RefreshMediaButton,
		SearchBoxWidthChanged,
		SearchBoxACUpdated
	}
}
