namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// IContextMenu.QueryContextMenu flags, with and without their prefix.
    /// </summary>
    [Flags]
    public enum CMF : uint {
        CMF_NORMAL = 0x0,
        CMF_DEFAULTONLY = 0x1,
        CMF_VERBSONLY = 0x2,
        CMF_EXTENDEDVERBS = 0x100,
        DEFAULTONLY = CMF_DEFAULTONLY,
        VERBSONLY = CMF_VERBSONLY,
    }
}
