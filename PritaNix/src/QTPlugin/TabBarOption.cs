namespace QTPlugin {
    /// <summary>
    /// The tab bar settings a server may hand to plugins; the servers here hand none.
    /// </summary>
    public sealed class TabBarOption {
    }
}
