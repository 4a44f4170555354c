/*
 * Bit flags combined with OR for a thumbnail-cache request; WTS_NONE sets no bits.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// IThumbnailCache.GetThumbnail flags.
    /// </summary>
    [Flags]
    internal enum WTS_FLAGS : uint {
        WTS_NONE = 0x0,
        WTS_EXTRACTDONOTCACHE = 0x20,
    }
}
