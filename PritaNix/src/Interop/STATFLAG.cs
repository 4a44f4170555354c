namespace System.Runtime.InteropServices.ComTypes {
    /// <summary>
    /// IStream.Stat flags, in the namespace of the other structured storage types.
    /// </summary>
    internal enum STATFLAG {
        STATFLAG_DEFAULT = 0,
        STATFLAG_NONAME = 1,
    }
}
