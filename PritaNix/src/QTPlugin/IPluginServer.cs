/*
 * Declares the host surface a plugin calls: events it can subscribe to, tab and selection queries
 * and changes, group and application lists, menus, commands, and window and view details. Most
 * events carry PluginEventArgs or PluginKeyEventArgs, while a few use plain EventHandler.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace QTPlugin {
    /// <summary>
    /// The host side a plugin talks to: one per window, or the desktop tool's.
    /// </summary>
    public interface IPluginServer {
        event PluginEventHandler TabChanged;
        event PluginEventHandler TabAdded;
        event PluginEventHandler TabRemoved;
        event PluginEventHandler NavigationComplete;
        event PluginEventHandler SettingsChanged;
        event PluginEventHandler SelectionChanged;
        event PluginEventHandler ExplorerStateChanged;
        /// <summary>
        /// MouseEnter and MouseLeave, like MenuRendererChanged and ButtonItemAddedToBar, use plain
        /// EventHandler and carry no tab index or address.
        /// </summary>
        event EventHandler MouseEnter;
        event PluginEventHandler PointedTabChanged;
        event EventHandler MouseLeave;
        event EventHandler MenuRendererChanged;
        event PluginKeyEventHandler ShortcutKeyPressed;
        event EventHandler ButtonItemAddedToBar;

        void RegisterMenu(IPluginClient pluginClient, MenuType menuType, string menuText, bool fRegister);
        void UpdateItem(IBarButton barItem, bool fEnabled, bool fRefreshImage);
        /// <summary>
        /// Takes a QCommand with a variable argument array and returns an untyped object, so
        /// callers cast the result.
        /// </summary>
        object InvokeCommand(QCommand command, params object[] args);
        bool IsCommandDefined(int command);
        bool ExecuteCommand(Commands command, object arg);
        /// <summary>
        /// The Try methods report success in their return value and hand the data back through out
        /// parameters.
        /// </summary>
        bool TryGetLocalizedStrings(IPluginClient pluginClient, int count, out string[] arrStrings);
        bool TryGetSelection(out Address[] addresses);
        bool TrySetSelection(Address[] itemsToSelect, bool fDeselectOthers);
        bool CreateTab(Address address, int index, bool fLocked, bool fSelect);
        /// <summary>
        /// GetTabs and SelectedTab sit beside view-taking members such as GetTabs(View) and
        /// GetSelectedTab(View).
        /// </summary>
        ITab[] GetTabs();
        ITab SelectedTab { get; set; }
        ITab HitTest(Point pnt);
        bool CreateWindow(Address address);
        void OpenGroup(string[] groupNames);
        string[] Groups { get; }
        string[] GetGroupPaths(string groupName);
        bool AddGroup(string groupName, string[] paths);
        bool RemoveGroup(string groupName);
        bool AddApplication(string name, ProcessStartInfo psi);
        bool RemoveApplication(string name);
        ProcessStartInfo[] GetApplications(string name);
        ToolStripRenderer GetMenuRenderer();
        IntPtr Handle { get; }
        IntPtr ExplorerHandle { get; }
        TabBarOption TabBarOption { get; set; }
        bool OwnerIsDesktopTool { get; }
        byte[] IDL { get; }
        string Path { get; }
        View FocusedView { get; set; }
        byte[] GetIDL(View view);
        string GetPath(View view);
        /// <summary>
        /// Leaving out the view passes View.Default, which shares the value 0 with View.One.
        /// </summary>
        ITab GetSelectedTab(View view = View.Default);
        ITab SelectedTabInFocusedView { get; }
        ITab[] GetTabs(View view);
        IEventSource ViewEventSource { get; }
        Version LibraryVersion { get; }
        Rectangle GetViewBounds(View view);
        string GetCodebase(IPluginClient instance);
    }
}
