namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// Extended list view styles.
    /// </summary>
    [Flags]
    internal enum LVS_EX : uint {
        FULLROWSELECT = 0x20,
    }
}
