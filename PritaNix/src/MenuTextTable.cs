/*
 * Turns popup menu commands into the strings shown for them. Get supplies an item's label and
 * TooltipText supplies its tooltip. Both are switch expressions over the command that read an
 * indexed entry from one of the string groups in StringResources (Global, ButtonBar, VersatileBar,
 * TabBar) or return a fixed literal. Neither keeps state or caches a result, so each call reflects
 * whatever the resource collections hold at that moment. The two tables return null for the same
 * twelve commands, but their fallback differs: an unlisted command gets "Unknown command." as a
 * label and an empty string as a tooltip.
 */
namespace PritaNix {
    static class MenuTextTable {
        /// <summary>
        /// Only the matching arm is evaluated, so an index that is out of range for its collection
        /// fails only when that particular command is looked up. Some commands share one string:
        /// OpenNewWindow and RemoveGroupItem both read Global.Menu[12], and RenameView and
        /// RenameViewDisabled both read Global.Menu[26]. The indices are not contiguous within a
        /// group; for example, no arm reads Global.Menu[3]. The twelve commands in the last named
        /// arm return null, so a caller cannot assume a label is always non-null. Example:
        /// Get(PopupMenuCommand.CloseLeft) returns StringResources.TabBar.Menu[2].
        /// </summary>
        public static string Get(PopupMenuCommand command) => command switch {
            PopupMenuCommand.Toolbars               => StringResources.Global.Menu[0],
            PopupMenuCommand.LockToolBars           => StringResources.Global.Menu[1],
            PopupMenuCommand.Autohide               => StringResources.Global.Menu[2],
            PopupMenuCommand.KeyFinder              => StringResources.Global.Menu[4],
            PopupMenuCommand.FolderOptions          => StringResources.Global.Menu[5],
            PopupMenuCommand.Options                => StringResources.Global.Menu[6],

            PopupMenuCommand.CommadBarOptions       => StringResources.ButtonBar.Menu[0],

            PopupMenuCommand.CreateGroupFile        => StringResources.Global.Menu[11],
            PopupMenuCommand.OpenNewWindow or
            PopupMenuCommand.RemoveGroupItem        => StringResources.Global.Menu[12],
            PopupMenuCommand.OpenParent             => StringResources.Global.Menu[15],
            PopupMenuCommand.ReplaceWithGroup       => StringResources.Global.Menu[30],
            PopupMenuCommand.RenameItem             => StringResources.VersatileBar.Menu[19],
            PopupMenuCommand.SetIcon                => StringResources.Global.Menu[28],
            PopupMenuCommand.RemoveIcon             => StringResources.Global.Menu[29],
            PopupMenuCommand.EditThis               => StringResources.VersatileBar.Menu[30],
            PopupMenuCommand.ExportThis             => StringResources.VersatileBar.Menu[35],
            PopupMenuCommand.Execute                => StringResources.VersatileBar.Menu[29],
            PopupMenuCommand.OpenNewTab             => StringResources.VersatileBar.Menu[27],
            PopupMenuCommand.OpenBackground         => StringResources.VersatileBar.Menu[28],
            PopupMenuCommand.OpenInPlace            => StringResources.VersatileBar.Menu[17],
            PopupMenuCommand.RemoveThis             => StringResources.VersatileBar.Menu[20],
            PopupMenuCommand.ToggleTextLabel        => StringResources.VersatileBar.Menu[18],
            PopupMenuCommand.ShellContextMenuItemsInSubItem => StringResources.VersatileBar.Menu[34],
            PopupMenuCommand.AddGroupItem           => StringResources.VersatileBar.Menu[1],
            PopupMenuCommand.AddAllGroups           => StringResources.VersatileBar.Menu[2],
            PopupMenuCommand.AddAppLauncherItem     => StringResources.VersatileBar.Menu[3],
            PopupMenuCommand.AddFolderAndFile       => StringResources.VersatileBar.Menu[4],
            PopupMenuCommand.AddDrives              => StringResources.VersatileBar.Menu[5],
            PopupMenuCommand.AddSeparator           => StringResources.VersatileBar.Menu[6],
            PopupMenuCommand.ToggleAllTextLabels    => StringResources.VersatileBar.Menu[8],
            PopupMenuCommand.ImageAboveText         => StringResources.VersatileBar.Menu[9],
            PopupMenuCommand.ImageBeforeText        => StringResources.VersatileBar.Menu[10],
            PopupMenuCommand.ImageSizeSmall         => StringResources.VersatileBar.Menu[12],
            PopupMenuCommand.ImageSizeSmall24       => StringResources.VersatileBar.Menu[31],
            PopupMenuCommand.ImageSizeSmall32       => StringResources.VersatileBar.Menu[32],
            PopupMenuCommand.ImageSizeMedium        => StringResources.VersatileBar.Menu[13],
            PopupMenuCommand.ImageSizeLarge         => StringResources.VersatileBar.Menu[14],
            PopupMenuCommand.ImageSizeExtraLarge    => StringResources.VersatileBar.Menu[15],
            PopupMenuCommand.FreezeBar              => StringResources.VersatileBar.Menu[16],
            PopupMenuCommand.AllowDragItems         => StringResources.VersatileBar.Menu[24],
            PopupMenuCommand.AllowDropToSibling     => StringResources.VersatileBar.Menu[25],
            PopupMenuCommand.CreateNewItem          => StringResources.VersatileBar.Menu[33],
            PopupMenuCommand.AddPluginItem          => StringResources.VersatileBar.Menu[36],
            PopupMenuCommand.AddCommandVirtualFolder => StringResources.VersatileBar.Menu[37],
            PopupMenuCommand.Debug                  => "DEBUG",
            PopupMenuCommand.Close                  => StringResources.TabBar.Menu[0],
            PopupMenuCommand.CloseRight             => StringResources.TabBar.Menu[1],
            PopupMenuCommand.CloseLeft              => StringResources.TabBar.Menu[2],
            PopupMenuCommand.CloseAllButThis        => StringResources.TabBar.Menu[3],
            PopupMenuCommand.CloseGroup             => StringResources.TabBar.Menu[27],
            PopupMenuCommand.CloseAllButThisGroup   => StringResources.TabBar.Menu[28],
            PopupMenuCommand.OpenThisGroupInWindow  => StringResources.TabBar.Menu[29],
            PopupMenuCommand.AddToGroup             => StringResources.TabBar.Menu[4],
            PopupMenuCommand.CreateGroup            => StringResources.TabBar.Menu[5],
            PopupMenuCommand.AddToLibrary           => StringResources.TabBar.Menu[6],
            PopupMenuCommand.CreateLibrary          => StringResources.TabBar.Menu[7],
            PopupMenuCommand.Lock                   => StringResources.TabBar.Menu[8],
            PopupMenuCommand.Clone                  => StringResources.TabBar.Menu[11],
            PopupMenuCommand.OpenThisTabInWindow    => StringResources.TabBar.Menu[12],
            PopupMenuCommand.CopyPath               => StringResources.TabBar.Menu[13],
            PopupMenuCommand.ActionsToView          => StringResources.TabBar.Menu[14],
            PopupMenuCommand.SelectAll              => StringResources.TabBar.MenuViewActions[0],
            PopupMenuCommand.InvertSelection        => StringResources.TabBar.MenuViewActions[1],
            PopupMenuCommand.CreateLink             => StringResources.TabBar.MenuViewActions[2],
            PopupMenuCommand.CopyToFolder           => StringResources.TabBar.MenuViewActions[3],
            PopupMenuCommand.MoveToFolder           => StringResources.TabBar.MenuViewActions[4],
            PopupMenuCommand.LinkToFolder           => "link to folder",
            PopupMenuCommand.CopyToTab              => StringResources.TabBar.MenuViewActions[5],
            PopupMenuCommand.MoveToTab              => StringResources.TabBar.MenuViewActions[6],
            PopupMenuCommand.LinkToTab              => StringResources.TabBar.MenuViewActions[7],
            PopupMenuCommand.CopyFromFolder         => StringResources.TabBar.MenuViewActions[8],
            PopupMenuCommand.MoveFromFolder         => StringResources.TabBar.MenuViewActions[9],
            PopupMenuCommand.LinkFromFolder         => StringResources.TabBar.MenuViewActions[10],
            PopupMenuCommand.ExtendedRename         => StringResources.TabBar.MenuViewActions[11],
            PopupMenuCommand.CopyView               => StringResources.Global.Menu[22],
            PopupMenuCommand.CutView                => StringResources.Global.Menu[21],
            PopupMenuCommand.PasteToView            => StringResources.Global.Menu[23],
            PopupMenuCommand.PasteShortcut          => StringResources.Global.Menu[24],
            PopupMenuCommand.DeleteView             => StringResources.Global.Menu[25],
            PopupMenuCommand.RenameView
            or PopupMenuCommand.RenameViewDisabled  => StringResources.Global.Menu[26],
            PopupMenuCommand.PropertiesOfView       => StringResources.Global.Menu[27],
            PopupMenuCommand.TabHistoryMenu         => StringResources.TabBar.Menu[15],
            PopupMenuCommand.TabAlias               => StringResources.TabBar.Menu[10],

            PopupMenuCommand.GroupMenu or
            PopupMenuCommand.RecentTabMenu or
            PopupMenuCommand.RecentFileMenu or
            PopupMenuCommand.AppLauncherMenu or
            PopupMenuCommand.LastActiveTab or
            PopupMenuCommand.BrowseFolder or
            PopupMenuCommand.CloseAllButActive or
            PopupMenuCommand.CloseWindow or
            PopupMenuCommand.Merge or
            PopupMenuCommand.RestoreTabs or
            PopupMenuCommand.LastClosedTab or
            PopupMenuCommand.TabArrangeMenu         => null,
            _                                       => "Unknown command.",
        };
        /// <summary>
        /// Covers fewer commands than Get. Commands that only have a label here, such as
        /// RenameItem, SetIcon, TabAlias or Toolbars, fall to the default arm and get an empty
        /// string. The twelve commands that Get maps to null also return null here. Tooltip indices
        /// do not line up with label indices: Clone reads TabBar.Menu[11] for its label but
        /// TabBar.Tooltip[10] for its tooltip, and CopyView takes its label from Global.Menu[22]
        /// but its tooltip from TabBar.Tooltip[15]. Example: TooltipText(CloseGroup) returns
        /// TabBar.Tooltip[34], while Get(CloseGroup) returns TabBar.Menu[27].
        /// </summary>
        public static string TooltipText(PopupMenuCommand command) => command switch {
            PopupMenuCommand.Close                  => StringResources.TabBar.Tooltip[0],
            PopupMenuCommand.CloseRight             => StringResources.TabBar.Tooltip[1],
            PopupMenuCommand.CloseLeft              => StringResources.TabBar.Tooltip[2],
            PopupMenuCommand.CloseAllButThis        => StringResources.TabBar.Tooltip[3],
            PopupMenuCommand.CloseGroup             => StringResources.TabBar.Tooltip[34],
            PopupMenuCommand.CloseAllButThisGroup   => StringResources.TabBar.Tooltip[35],
            PopupMenuCommand.OpenThisGroupInWindow  => StringResources.TabBar.Tooltip[36],
            PopupMenuCommand.AddToGroup             => StringResources.TabBar.Tooltip[4],
            PopupMenuCommand.CreateGroup            => StringResources.TabBar.Tooltip[5],
            PopupMenuCommand.AddToLibrary           => StringResources.TabBar.Tooltip[6],
            PopupMenuCommand.CreateLibrary          => StringResources.TabBar.Tooltip[7],
            PopupMenuCommand.Lock                   => StringResources.TabBar.Tooltip[8],
            PopupMenuCommand.Clone                  => StringResources.TabBar.Tooltip[10],
            PopupMenuCommand.OpenThisTabInWindow    => StringResources.TabBar.Tooltip[11],
            PopupMenuCommand.CopyPath               => StringResources.TabBar.Tooltip[12],
            PopupMenuCommand.ActionsToView          => StringResources.TabBar.Tooltip[13],
            PopupMenuCommand.SelectAll              => StringResources.TabBar.TooltipViewActions[0],
            PopupMenuCommand.InvertSelection        => StringResources.TabBar.TooltipViewActions[1],
            PopupMenuCommand.CreateLink             => StringResources.TabBar.TooltipViewActions[2],
            PopupMenuCommand.CopyToFolder           => StringResources.TabBar.TooltipViewActions[3],
            PopupMenuCommand.MoveToFolder           => StringResources.TabBar.TooltipViewActions[4],
            PopupMenuCommand.LinkToFolder           => "link to folderrrrr",
            PopupMenuCommand.CopyToTab              => StringResources.TabBar.TooltipViewActions[5],
            PopupMenuCommand.MoveToTab              => StringResources.TabBar.TooltipViewActions[6],
            PopupMenuCommand.LinkToTab              => StringResources.TabBar.TooltipViewActions[7],
            PopupMenuCommand.CopyFromFolder         => StringResources.TabBar.TooltipViewActions[8],
            PopupMenuCommand.MoveFromFolder         => StringResources.TabBar.TooltipViewActions[9],
            PopupMenuCommand.LinkFromFolder         => StringResources.TabBar.TooltipViewActions[10],
            PopupMenuCommand.ExtendedRename         => StringResources.TabBar.TooltipViewActions[11],
            PopupMenuCommand.CopyView               => StringResources.TabBar.Tooltip[15],
            PopupMenuCommand.CutView                => StringResources.TabBar.Tooltip[14],
            PopupMenuCommand.PasteToView            => StringResources.TabBar.Tooltip[16],
            PopupMenuCommand.PasteShortcut          => StringResources.TabBar.Tooltip[17],
            PopupMenuCommand.DeleteView             => StringResources.TabBar.Tooltip[18],
            PopupMenuCommand.RenameView
            or PopupMenuCommand.RenameViewDisabled  => StringResources.TabBar.Tooltip[19],
            PopupMenuCommand.PropertiesOfView       => StringResources.TabBar.Tooltip[20],
            PopupMenuCommand.TabHistoryMenu         => StringResources.TabBar.Tooltip[21],

            PopupMenuCommand.GroupMenu or
            PopupMenuCommand.RecentTabMenu or
            PopupMenuCommand.RecentFileMenu or
            PopupMenuCommand.AppLauncherMenu or
            PopupMenuCommand.LastActiveTab or
            PopupMenuCommand.BrowseFolder or
            PopupMenuCommand.CloseAllButActive or
            PopupMenuCommand.CloseWindow or
            PopupMenuCommand.Merge or
            PopupMenuCommand.RestoreTabs or
            PopupMenuCommand.LastClosedTab or
            PopupMenuCommand.TabArrangeMenu         => null,
            _                                       => string.Empty,
        };
    }
}
