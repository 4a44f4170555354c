namespace PritaNix.Interop {
    /// <summary>
    /// How IShellItemArray.GetAttributes combines the items' attributes.
    /// </summary>
    internal enum SIATTRIBFLAGS {
        AND = 0x1,
    }
}
