namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// FOS_ options of the common item dialogs.
    /// </summary>
    [Flags]
    internal enum FILEOPENDIALOGOPTIONS : uint {
        FOS_ALLOWMULTISELECT = 0x200,
        FOS_FILEMUSTEXIST = 0x1000,
    }
}
