namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// SHGDN_ flags of IShellFolder.GetDisplayNameOf.
    /// </summary>
    [Flags]
    internal enum SHGDNF : uint {
        NORMAL = 0x0,
        FORPARSING = 0x8000,
    }
}
