/*
 * Names the events passed to plugins, such as tab changes, navigation, selection, mouse and
 * menu-renderer changes, with implicit values from TabChanged at 0 to ActiveViewChanged at 13.
 */
namespace PritaNix {
    enum PluginEvents {
        TabChanged,
        TabAdded,
        TabRemoved,
        NavigationComplete,
        SettingsChanged,
        SelectionChanged,
        ExplorerStateChanged,
        MouseEnter,
        PointedTabChanged,
        MouseLeave,
        MenuRendererChanged,
        ShortcutKeyPressed,
        ButtonItemAddedToBar,
        ActiveViewChanged,
    }
}
