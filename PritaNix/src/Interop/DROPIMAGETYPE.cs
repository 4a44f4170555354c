namespace PritaNix.Interop {
    /// <summary>
    /// Drop description images.
    /// </summary>
    internal enum DROPIMAGETYPE {
        INVALID = -1,
        NONE = 0,
        COPY = 1,
        MOVE = 2,
        LINK = 4,
        LABEL = 6,
    }
}
