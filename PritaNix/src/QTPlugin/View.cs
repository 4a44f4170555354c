namespace QTPlugin {
    /// <summary>
    /// A view of the window. The values are the host's own view numbers.
    /// </summary>
    public enum View {
        Unknown = -1,
        Default = 0,
        One = 0,
    }
}
