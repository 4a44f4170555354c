namespace PritaNix {
    /// <summary>
    /// Which menu an item belongs to, which decides what clicking, renaming or removing it does.
    /// </summary>
    internal enum MenuGenre {
        None,
        Group,
        GroupSubItem,
        GroupManagement,
        RecentlyClosedTab,
        Application,
        RecentFile,
        DesktopContents,
        SubDirTip,
        SubDirTip_QTG,
        SubDirTip_QTGRootItem,
        VersatileBar,
        CommandBarBuilin,
        CommandBarContextMenu,
    }
}
