namespace QTPlugin {
    /// <summary>
    /// The host menus a plugin can add an item to with IPluginServer.RegisterMenu.
    /// </summary>
    public enum MenuType {
    }
}
