namespace QTPlugin {
    /// <summary>
    /// The tab bar settings a plugin may read or set through its server; neither server here
    /// offers any, so they hand back null.
    /// </summary>
    public sealed class TabBarOption {
    }
}
