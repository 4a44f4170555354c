/*
 * Builds a command bar's right-click menu as a WinForms ContextMenuStrip from a tree of
 * PopupMenuNode entries. CommandBarMenuFactory makes one CommandBarPopupMenu. Its node list is
 * either passed in or built by MakeDefaultItems for the bar type. Each Show empties the strip held
 * by PopupMenuInfo, turns every node into a ToolStripItem through makeMenuItem (recursing for
 * sub-menus), and shows the strip without waiting for a choice. The toolbar, group and
 * app-launcher drop-downs are set up or refreshed in their Opening handlers. The static OnOpening
 * later sets check marks and tooltips from arrays that line up with pmcsChecked and pmcsTooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
namespace PritaNix {
    /// <summary>
    /// The menu is built once in the constructor, and Create returns that same instance on every
    /// call. The node list and bar type therefore stay fixed for the factory's lifetime.
    /// </summary>
    class CommandBarMenuFactory : PopupMenuFactory {
        private CommandBarPopupMenu popupMenu;

        public CommandBarMenuFactory(CommandBarType barType, IList<PopupMenuNode> nodes = null) {
            popupMenu = new CommandBarPopupMenu(barType, nodes);
        }

        public override PopupMenu Create() {
            return popupMenu;
        }
    }

    class CommandBarPopupMenu : PopupMenu {
        private CommandBarType BarType { get; set; }
        private IList<PopupMenuNode> Items;

        public CommandBarPopupMenu(CommandBarType barType, IList<PopupMenuNode> nodes) {
            BarType = barType;
            // A null node list falls back to the default layout, which depends on barType:
            // vertical bars get no LockToolBars entry.
            Items = nodes ?? MakeDefaultItems(barType);
        }

        public override PopupMenuCommand Show(PopupMenuInfo info) {
            info.ContextMenuStrip.SuspendLayout();
            // Disposing a ToolStripItem removes it from its owner's Items, so index 0 always holds
            // the next remaining item and the loop ends when the strip is empty. The old items are
            // released, not just detached.
            while(info.ContextMenuStrip.Items.Count > 0) {
                info.ContextMenuStrip.Items[0].Dispose();
            }
            // The items are rebuilt on every Show, so the handlers attached in makeMenuItem
            // capture the delegate provider of the current info.
            foreach(var node in this.Items) {
                info.ContextMenuStrip.Items.Add(makeMenuItem(node, info));
            }
            info.ContextMenuStrip.ResumeLayout();
            // ContextMenuStrip.Show returns at once, so EnteredMenuMode only says the menu is
            // open, not which entry will be chosen.
            info.ContextMenuStrip.Show(info.Location);
            return PopupMenuCommand.EnteredMenuMode;
        }

        private ToolStripItem makeMenuItem(PopupMenuNode node, PopupMenuInfo info) {
            // The cast runs for every node, separators included. info.DelegateProvider must
            // therefore be a CommandBarDelegateProvider for any node list, or InvalidCastException
            // is thrown.
            var commandBarDelegateProvider = (CommandBarDelegateProvider)info.DelegateProvider;
            var pmc = node.PopupMenuCommand;

            // Text comes from the shared table keyed by command. The SubMenu case ignores it and
            // uses the node's own DisplayText and StatusText.
            string text = MenuTextTable.Get(pmc);
            var mGenre = MenuGenre.CommandBarContextMenu;

            switch(pmc) {
                case PopupMenuCommand.Toolbars:
                    var toolbarItem = new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[0]);
                    // The toolbar list is built once per Show. On each opening the provider
                    // receives the existing items to update, instead of the list being rebuilt.
                    toolbarItem.DropDown = ContextMenuStripEx.Create(null, MenuUtility.CreateToolbarMenuItems(false, false));
                    toolbarItem.DropDown.SuspendLayout();
                    toolbarItem.DropDown.ImageList = Graphic.ImageList;
                    // Opacity is read from Config on every opening, so a changed setting applies
                    // without rebuilding the menu.
                    toolbarItem.DropDown.Opening += (s, e) => {
                        ((ContextMenuStripEx)s).Alpha = Config.MenuOpacity;
                        commandBarDelegateProvider.OnToolbarMenuOpening(toolbarItem.DropDown.Items);
                    };
                    toolbarItem.DropDown.ItemClicked += (s, e) => commandBarDelegateProvider.OnToolbarMenuItemClicked(e.ClickedItem);
                    toolbarItem.DropDown.ResumeLayout();
                    return toolbarItem;
                case PopupMenuCommand.AddGroupItem:
                    var addGroupItem = new QMenuItem(pmc, mGenre, text, null);
                    addGroupItem.DropDown = new DropDownMenuEx(null, false, false, false);
                    addGroupItem.DropDown.SuspendLayout();
                    // Gives the drop-down one entry before its first opening. The real group
                    // entries replace it only when IsDirtyFor reports this item as stale.
                    addGroupItem.DropDown.Items.Add(MenuUtility.CreateDummyItem(false));
                    addGroupItem.DropDown.Opening += (s, e) => {
                        ((DropDownMenuEx)s).Alpha = Config.MenuOpacity;
                        // When GroupManager does not report the list as stale for this item, the
                        // entries from the last opening are kept as they are.
                        if(GroupManager.IsDirtyFor(addGroupItem)) {
                            addGroupItem.ClearAllDropDownItems();
                            // With no groups at all, the item is disabled and left empty. A later
                            // rebuild enables it again once a group exists.
                            if(GroupManager.ItemCount > 0) {
                                addGroupItem.DropDown.SuspendLayout();
                                addGroupItem.Enabled = true;
                                foreach(var group in GroupManager.Items) {
                                    // Groups without items get no entry. If every group is empty,
                                    // the item stays enabled but its drop-down is empty.
                                    if(group.Items.Count != 0) {
                                        var item = new ToolStripMenuItem(group.Name);
                                        // Without an icon resource, a group shows the icon of its
                                        // first item, found through EnsurePath(0) and Items[0].
                                        // This is safe only because empty groups were skipped
                                        // above.
                                        if(string.IsNullOrEmpty(group.IconResource)) {
                                            item.ImageKey = Graphic.GetImageKey(group.EnsurePath(0), group.Items[0], null, null, Graphic.ImageList, false);
                                        } else {
                                            item.ImageKey = Graphic.EnsureImageKeyFromIconResource(group.IconResource, Graphic.ImageList);
                                        }
                                        addGroupItem.DropDownItems.Add(item);
                                    }
                                }
                                addGroupItem.DropDown.ResumeLayout();
                            } else {
                                addGroupItem.Enabled = false;
                            }
                        }
                    };
                    // Clicks on any group entry, however many there are, go to one provider
                    // handler, which gets the clicked item from the event arguments.
                    addGroupItem.DropDownItemClicked += commandBarDelegateProvider.AddGroupItemClicked;
                    addGroupItem.DropDown.ImageList = Graphic.ImageList;
                    addGroupItem.DropDown.ResumeLayout();
                    return addGroupItem;
                case PopupMenuCommand.AddAppLauncherItem:
                    var addAppLauncherItem = new QMenuItem(pmc, mGenre, text, null);
                    addAppLauncherItem.DropDown = new DropDownMenuEx(null, false, false, false);
                    addAppLauncherItem.DropDown.ResumeLayout();
                    addAppLauncherItem.DropDown.Name = "Software\\Zenrabex\\EvbeTec\\AppLauncher";
                    addAppLauncherItem.DropDown.Items.Add(MenuUtility.CreateDummyItem(false));
                    addAppLauncherItem.DropDown.ItemClicked += commandBarDelegateProvider.AddAppLauncherItemClicked;
                    addAppLauncherItem.DropDown.Opening += (s, e) => {
                        // Unlike the group menu, the opacity here is applied after a possible
                        // rebuild. The new entries come from MenuUtility, with the provider's
                        // click handler wrapped in an EventPack.
                        if(LauncherManager.IsDirtyFor(addAppLauncherItem)) {
                            addAppLauncherItem.DropDown.SuspendLayout();
                            addAppLauncherItem.ClearAllDropDownItems();
                            addAppLauncherItem.DropDown.Items.AddRange(MenuUtility.CreateAppLauncherItems(new EventPack(commandBarDelegateProvider.AddAppLauncherItemClicked), false).ToArray());
                            addAppLauncherItem.DropDown.ResumeLayout();
                        }
                        ((DropDownMenuEx)s).Alpha = Config.MenuOpacity;
                    };
                    addAppLauncherItem.DropDown.ImageList = Graphic.ImageList;
                    addAppLauncherItem.DropDown.ResumeLayout();
                    return addAppLauncherItem;
                case PopupMenuCommand.CreateNewItem:
                case PopupMenuCommand.FreezeBar:
                case PopupMenuCommand.AddAllGroups:
                case PopupMenuCommand.AddFolderAndFile:
                case PopupMenuCommand.AddDrives:
                case PopupMenuCommand.AddSeparator:
                case PopupMenuCommand.AddPluginItem:
                case PopupMenuCommand.AddCommandVirtualFolder:
                case PopupMenuCommand.ToggleAllTextLabels:
                case PopupMenuCommand.ImageAboveText:
                case PopupMenuCommand.ImageBeforeText:
                case PopupMenuCommand.ImageSizeSmall:
                case PopupMenuCommand.ImageSizeSmall24:
                case PopupMenuCommand.ImageSizeSmall32:
                case PopupMenuCommand.ImageSizeMedium:
                case PopupMenuCommand.ImageSizeLarge:
                case PopupMenuCommand.ImageSizeExtraLarge:
                case PopupMenuCommand.AllowDragItems:
                case PopupMenuCommand.AllowDropToSibling:
                    // Plain entries carry only their command. For the ones listed in pmcsChecked,
                    // such as FreezeBar and the image options, check state is set later by
                    // OnOpening.
                    return new QMenuItem(pmc, mGenre, text, null);
                case PopupMenuCommand.LockToolBars:
                    // The tooltip index picks a fixed entry from the resource table. KeyFinder and
                    // the option entries below also pass an image key as the last argument.
                    return new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[1]);
                case PopupMenuCommand.Autohide:
                    return new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[2]);
                case PopupMenuCommand.KeyFinder:
                    return new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[4], "keyboard");
                case PopupMenuCommand.FolderOptions:
                    return new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[5], "folderopt");
                case PopupMenuCommand.Options:
                    return new QMenuItem(pmc, mGenre, text, StringResources.Global.Tooltip[6], "option");
                case PopupMenuCommand.CommadBarOptions:
                    // Its tooltip comes from the ButtonBar table, not the Global one. OnOpening
                    // can still replace it, because CommadBarOptions is listed in pmcsTooltip.
                    return new QMenuItem(pmc, mGenre, text, StringResources.ButtonBar.Tooltip[30], "option");
                case PopupMenuCommand.Separator:
                    return new ToolStripSeparatorEx();
                case PopupMenuCommand.SubMenu:
                    // Sub-menu nodes get their own text and status text. A node with a null or
                    // empty SubItems list still yields an item, just with no drop-down.
                    var subMenuItem = new QMenuItem(pmc, mGenre, node.DisplayText, node.StatusText);
                    if(node.SubItems != null && node.SubItems.Count > 0) {
                        // Each child node goes back through makeMenuItem, so nested SubMenu nodes
                        // build their own drop-downs to any depth.
                        subMenuItem.DropDown = ContextMenuStripEx.Create(null, node.SubItems.Select(n => this.makeMenuItem(n, info)));
                        subMenuItem.DropDown.SuspendLayout();
                        subMenuItem.DropDown.ImageList = Graphic.ImageList;
                        subMenuItem.DropDown.Opening += (s, e) => ((ContextMenuStripEx)s).Alpha = Config.MenuOpacity;
                        // Clicks inside the sub-menu go to the provider's DefaultEvent. Each
                        // nested level attaches this handler to its own drop-down.
                        subMenuItem.DropDown.ItemClicked += info.DelegateProvider.DefaultEvent;
                        subMenuItem.DropDown.ResumeLayout();
                    }
                    return subMenuItem;
            }
            // Any command not handled above still appears, with its table text, but disabled.
            return new QMenuItem(pmc, mGenre, text, null) { Enabled = false };
        }

        /// <summary>
        /// Walks the menu recursively. For each QMenuItem whose command appears in pmcs, it applies
        /// the flag at the same index of fCheckeds, so both arrays must line up.
        /// </summary>
        static void SetChecked(ToolStripDropDown contextMenu, PopupMenuCommand[] pmcs, bool[] fCheckeds) {
            foreach(var item in contextMenu.Items) {
                var qmi = item as QMenuItem;
                if(qmi != null) {
                    int idx = Array.FindIndex(pmcs, (p) => p == qmi.PopupMenuCommand);
                    if(idx != -1) {
                        // Only a checked layout or size entry becomes Indeterminate. An unchecked
                        // one is cleared by the next line.
                        if(fCheckeds[idx] && CheckIsIndeterminate(qmi.PopupMenuCommand))
                            qmi.CheckState = CheckState.Indeterminate;
                        // For a true value this keeps Indeterminate, because Checked already reads
                        // true in that state and the setter changes nothing. A false value resets
                        // the state to Unchecked.
                        qmi.Checked = fCheckeds[idx];
                    }
                    // The recursion descends only through QMenuItem owners, so drop-downs hanging
                    // off other item types are not visited.
                    if(qmi.HasDropDownItems) SetChecked(qmi.DropDown, pmcs, fCheckeds);
                }
            }
        }

        /// <summary>
        /// Works like SetChecked but assigns tooltips. The tooltipTexts entry at a command's index
        /// in pmcs replaces any tooltip given in makeMenuItem.
        /// </summary>
        static void SetTooltipText(ToolStripDropDown contextMenu, PopupMenuCommand[] pmcs, string[] tooltipTexts) {
            foreach(var item in contextMenu.Items) {
                var qmi = item as QMenuItem;
                if(qmi != null) {
                    int idx = Array.FindIndex(pmcs, (p) => p == qmi.PopupMenuCommand);
                    if(idx != -1) {
                        qmi.ToolTipText = tooltipTexts[idx];
                    }
                    if(qmi.HasDropDownItems) SetTooltipText(qmi.DropDown, pmcs, tooltipTexts);
                }
            }
        }

        /// <summary>
        /// fCheckeds must follow the order of pmcsChecked and toolTipText the order of pmcsTooltip.
        /// For example, fCheckeds[1] controls Autohide and toolTipText[0] is the CommadBarOptions
        /// tooltip.
        /// </summary>
        public static void OnOpening(ToolStripDropDown contextMenu, bool[] fCheckeds, string[] toolTipText) {
            SetChecked(contextMenu, pmcsChecked, fCheckeds);
            SetTooltipText(contextMenu, pmcsTooltip, toolTipText);
        }

        /// <summary>
        /// Lists the text-layout and icon-size commands. When these are checked, SetChecked shows
        /// them as Indeterminate rather than as a plain check.
        /// </summary>
        static bool CheckIsIndeterminate(PopupMenuCommand pmc) {
            return pmc == PopupMenuCommand.ImageAboveText || pmc == PopupMenuCommand.ImageBeforeText ||
                   pmc == PopupMenuCommand.ImageSizeExtraLarge || pmc == PopupMenuCommand.ImageSizeLarge || pmc == PopupMenuCommand.ImageSizeMedium || pmc == PopupMenuCommand.ImageSizeSmall32 || pmc == PopupMenuCommand.ImageSizeSmall24 || pmc == PopupMenuCommand.ImageSizeSmall;
        }

        /// <summary>
        /// The positions here are the contract for fCheckeds: LockToolBars is at 0, and
        /// ImageSizeExtraLarge is last at 12, so callers pass 13 flags.
        /// </summary>
        static PopupMenuCommand[] pmcsChecked = new PopupMenuCommand[] {
            PopupMenuCommand.LockToolBars, PopupMenuCommand.Autohide, PopupMenuCommand.FreezeBar,
            PopupMenuCommand.AllowDragItems, PopupMenuCommand.AllowDropToSibling,
            PopupMenuCommand.ImageAboveText, PopupMenuCommand.ImageBeforeText,
            PopupMenuCommand.ImageSizeSmall, PopupMenuCommand.ImageSizeSmall24, PopupMenuCommand.ImageSizeSmall32,
            PopupMenuCommand.ImageSizeMedium, PopupMenuCommand.ImageSizeLarge, PopupMenuCommand.ImageSizeExtraLarge };

        /// <summary>
        /// The positions here are the contract for toolTipText: index 0 is CommadBarOptions, then
        /// KeyFinder, FolderOptions and Options.
        /// </summary>
        static PopupMenuCommand[] pmcsTooltip = new PopupMenuCommand[] { PopupMenuCommand.CommadBarOptions, PopupMenuCommand.KeyFinder, PopupMenuCommand.FolderOptions, PopupMenuCommand.Options };

        /// <summary>
        /// Builds the default tree: a creation sub-menu, text-label and icon-size sub-menus, then
        /// the bar settings. Only the subtitle texts come from resources; every other entry is
        /// named by command.
        /// </summary>
        private static IList<PopupMenuNode> MakeDefaultItems(CommandBarType barType) {
            var nodes = new List<PopupMenuNode>();

            var createItem = new PopupMenuNode(StringResources.VersatileBar.Menu[0], null);
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.CreateNewItem));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.Separator));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddGroupItem));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddAppLauncherItem));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddFolderAndFile));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddDrives));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddSeparator));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddPluginItem));
            createItem.SubItems.Add(new PopupMenuNode(PopupMenuCommand.AddCommandVirtualFolder));
            nodes.Add(createItem);
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Separator));

            var textLabel = new PopupMenuNode(StringResources.VersatileBar.Menu[7], null);
            textLabel.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ToggleAllTextLabels));
            textLabel.SubItems.Add(new PopupMenuNode(PopupMenuCommand.Separator));
            textLabel.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageAboveText));
            textLabel.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageBeforeText));
            nodes.Add(textLabel);
            var iconSize = new PopupMenuNode(StringResources.VersatileBar.Menu[11], null);
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeSmall));
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeSmall24));
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeSmall32));
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeMedium));
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeLarge));
            iconSize.SubItems.Add(new PopupMenuNode(PopupMenuCommand.ImageSizeExtraLarge));
            nodes.Add(iconSize);

            nodes.Add(new PopupMenuNode(PopupMenuCommand.Separator));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Toolbars));
            // Only LockToolBars depends on the bar type. A vertical bar gets all the other default
            // entries too.
            if(barType != CommandBarType.Vertical) {
                nodes.Add(new PopupMenuNode(PopupMenuCommand.LockToolBars));
            }
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Autohide));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.FreezeBar));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Separator));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.AllowDragItems));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.AllowDropToSibling));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Separator));
            nodes.Add(new PopupMenuNode(PopupMenuCommand.Options));

            return nodes;
        }
    }
}
