namespace QTPlugin {
    /// <summary>
    /// Events of every view, each carrying the view it came from.
    /// </summary>
    public interface IEventSource {
        event PluginEventHandler ActiveViewChanged;
        event PluginEventHandler MouseEnter;
        event PluginEventHandler MouseLeave;
        event PluginEventHandler NavigationComplete;
        event PluginEventHandler PointedTabChanged;
        event PluginEventHandler SelectionChanged;
        event PluginEventHandler TabAdded;
        event PluginEventHandler TabChanged;
        event PluginEventHandler TabRemoved;
    }
}
