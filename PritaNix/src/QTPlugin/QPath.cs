namespace QTPlugin {
    /// <summary>
    /// Named by the desktop tool's plugin server (a using alias); nothing reads it yet.
    /// </summary>
    public static class QPath {
    }
}
