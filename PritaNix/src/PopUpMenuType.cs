using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// DesktopContents is 0, so HasFlag(DesktopContents) is always true; compare with == instead.
    /// </summary>
    [Flags] enum PopUpMenuType { DesktopContents = 0, Group = 1, RecentTabs = 2, AppLauncher = 4, RecentFiles = 8 }
}
