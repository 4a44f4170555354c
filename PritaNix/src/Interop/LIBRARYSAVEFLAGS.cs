namespace PritaNix.Interop {
    /// <summary>
    /// IShellLibrary.Save flags.
    /// </summary>
    internal enum LIBRARYSAVEFLAGS {
        LSF_FAILIFTHERE = 0,
        LSF_MAKEUNIQUENAME = 2,
    }
}
