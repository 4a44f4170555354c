using System;
using System.Windows.Forms;

namespace PritaNix {
    enum MenuGenre { Application, CommandBarBuilin, CommandBarContextMenu, DesktopContents, Group, GroupManagement, GroupSubItem, None, RecentFile, RecentlyClosedTab, SubDirTip, SubDirTip_QTG, SubDirTip_QTGRootItem, VersatileBar }
}
