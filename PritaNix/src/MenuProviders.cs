/*
 * Holds the ordered command lists for two popup menus: one for a tab and one for the tab bar.
 * Separator entries split each list into groups. Each static list is an expression-bodied
 * property, so every read builds a new array and a caller can change its copy without affecting
 * later reads. TabPopupMenu also carries an instance dirty flag.
 */
namespace PritaNix;

internal sealed class TabPopupMenu
{
    /// <summary>
    /// Starts true. Nothing in this class clears it; other code resets it through IsDirty.
    /// </summary>
    bool fDirty = true;
    /// <summary>
    /// The entries appear in the menu in this order. ActionsToView is a single entry here, and its
    /// own command list is ActionsToViewItems below.
    /// </summary>
    public static PopupMenuCommand[] DefaultItems => [
        PopupMenuCommand.Close,
        PopupMenuCommand.CloseRight,
        PopupMenuCommand.CloseLeft,
        PopupMenuCommand.CloseAllButThis,
        PopupMenuCommand.CloseAllTab,
        PopupMenuCommand.Separator,
        PopupMenuCommand.CloseGroup,
        PopupMenuCommand.CloseAllButThisGroup,
        PopupMenuCommand.OpenThisGroupInWindow,
        PopupMenuCommand.Separator,
        PopupMenuCommand.AddToGroup,
        PopupMenuCommand.CreateGroup,
        PopupMenuCommand.Separator,
        PopupMenuCommand.AddToLibrary,
        PopupMenuCommand.CreateLibrary,
        PopupMenuCommand.Separator,
        PopupMenuCommand.Lock,
        PopupMenuCommand.Clone,
        PopupMenuCommand.OpenThisTabInWindow,
        PopupMenuCommand.CopyPath,
        PopupMenuCommand.TabAlias,
        PopupMenuCommand.Separator,
        PopupMenuCommand.ActionsToView,
        PopupMenuCommand.EmptyRecycle,
        PopupMenuCommand.CutView,
        PopupMenuCommand.CopyView,
        PopupMenuCommand.PasteToView,
        PopupMenuCommand.PasteShortcut,
        PopupMenuCommand.DeleteView,
        PopupMenuCommand.RenameView,
        PopupMenuCommand.PropertiesOfView,
        PopupMenuCommand.Separator,
        PopupMenuCommand.TabHistoryMenu,
    ];

    /// <summary>
    /// A separate ordered list; its Separator entries divide selection, link/copy/move, tab-target
    /// and from-folder commands. ExtendedRename also appears in the tab-bar list.
    /// </summary>
    public static PopupMenuCommand[] ActionsToViewItems => [
        PopupMenuCommand.SelectAll,
        PopupMenuCommand.InvertSelection,
        PopupMenuCommand.Separator,
        PopupMenuCommand.CreateLink,
        PopupMenuCommand.CopyToFolder,
        PopupMenuCommand.MoveToFolder,
        PopupMenuCommand.Separator,
        PopupMenuCommand.CopyToTab,
        PopupMenuCommand.MoveToTab,
        PopupMenuCommand.LinkToTab,
        PopupMenuCommand.Separator,
        PopupMenuCommand.CopyFromFolder,
        PopupMenuCommand.MoveFromFolder,
        PopupMenuCommand.LinkFromFolder,
        PopupMenuCommand.ExtendedRename,
    ];

    public bool IsDirty
    {
        get => fDirty;
        set => fDirty = value;
    }
}

internal sealed class TabBarPopupMenu
{
    /// <summary>
    /// A fresh array on each access, like the lists above. The list begins with group, recent-tab
    /// and recent-file entries and ends with the option and help entries.
    /// </summary>
    public static PopupMenuCommand[] DefaultItems => [
        PopupMenuCommand.GroupMenu,
        PopupMenuCommand.RecentTabMenu,
        PopupMenuCommand.RecentFileMenu,
        PopupMenuCommand.LastActiveTab,
        PopupMenuCommand.Separator,
        PopupMenuCommand.BrowseFolder,
        PopupMenuCommand.CloseAllButActive,
        PopupMenuCommand.CloseWindow,
        PopupMenuCommand.Merge,
        PopupMenuCommand.RestoreTabs,
        PopupMenuCommand.LastClosedTab,
        PopupMenuCommand.TabArrangeMenu,
        PopupMenuCommand.Separator,
        PopupMenuCommand.Sync,
        PopupMenuCommand.Separator,
        PopupMenuCommand.Toolbars,
        PopupMenuCommand.LockToolBars,
        PopupMenuCommand.Autohide,
        PopupMenuCommand.StayAboveDefView,
        PopupMenuCommand.Separator,
        PopupMenuCommand.KeyFinder,
        PopupMenuCommand.ExtendedRename,
        PopupMenuCommand.FolderOptions,
        PopupMenuCommand.Options,
        PopupMenuCommand.Help,
    ];
}
