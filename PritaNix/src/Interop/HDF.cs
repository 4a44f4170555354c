namespace PritaNix.Interop {
    /// <summary>
    /// HDITEM.fmt alignment.
    /// </summary>
    internal enum HDF {
        RIGHT = 0x1,
    }
}
