namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Which items IShellFolder.EnumObjects lists.
    /// </summary>
    [Flags]
    internal enum SHCONTF : uint {
        FOLDERS = 0x20,
        NONFOLDERS = 0x40,
        INCLUDEHIDDEN = 0x80,
    }
}
