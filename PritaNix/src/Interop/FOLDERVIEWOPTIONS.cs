namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// IFolderViewOptions flags.
    /// </summary>
    [Flags]
    internal enum FOLDERVIEWOPTIONS : uint {
        FVO_VISTALAYOUT = 0x1,
    }
}
