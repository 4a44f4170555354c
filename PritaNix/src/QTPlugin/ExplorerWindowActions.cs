namespace QTPlugin {
    /// <summary>
    /// The window state changes reported by IPluginServer.ExplorerStateChanged.
    /// </summary>
    public enum ExplorerWindowActions {
        Minimized,
        Maximized,
        Restored,
        WindowActivated,
    }
}
