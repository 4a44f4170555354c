namespace PritaNix.Interop {
    /// <summary>
    /// Scroll bar kinds.
    /// </summary>
    internal enum SB {
        HORZ = 0,
        VERT = 1,
    }
}
