namespace PritaNix.Interop {
    /// <summary>
    /// System image list sizes of SHGetImageList.
    /// </summary>
    internal enum SHIL {
        SMALL = 1,
        EXTRALARGE = 2,
    }
}
