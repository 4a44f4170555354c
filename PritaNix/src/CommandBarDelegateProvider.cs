/*
 * Exposes a fixed array of toolbar click handlers and two explorer-manager callbacks under named
 * properties. Handlers are picked by position, so the array passed in needs at least three
 * entries, in the order default, add-group, add-app-launcher.
 */
using System;
using System.Windows.Forms;
namespace PritaNix;

internal sealed class CommandBarDelegateProvider : DelegateProvider
{
    ExplorerManager explorerManager;
    ToolStripItemClickedEventHandler[] handlers;

    public CommandBarDelegateProvider(ToolStripItemClickedEventHandler[] handlers, ExplorerManager explorerManager)
    {
        this.handlers = handlers;
        this.explorerManager = explorerManager;
    }

    public override ToolStripItemClickedEventHandler DefaultEvent => handlers[0];

    public Action<ToolStripItem> OnToolbarMenuItemClicked => explorerManager.OnToolbarMenuItemClicked;

    public Action<ToolStripItemCollection> OnToolbarMenuOpening => explorerManager.OnToolbarMenuOpening;

    public ToolStripItemClickedEventHandler AddGroupItemClicked => handlers[1];

    public ToolStripItemClickedEventHandler AddAppLauncherItemClicked => handlers[2];
}
