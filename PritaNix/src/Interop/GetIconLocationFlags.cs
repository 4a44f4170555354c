namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// GIL_ flags that IExtractIcon.GetIconLocation returns.
    /// </summary>
    [Flags]
    internal enum GetIconLocationFlags : uint {
        GIL_NOTFILENAME = 0x8,
        GIL_DONTCACHE = 0x10,
    }
}
