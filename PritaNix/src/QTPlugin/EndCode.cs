namespace QTPlugin {
    /// <summary>
    /// Why IPluginClient.Close is called.
    /// </summary>
    public enum EndCode {
        Destroy,
        Hide,
        Disabled,
        PluginUnload,
        Assembly,
        TabBarDisposed,
    }
}
