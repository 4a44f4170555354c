/*
 * PlaySound flag bits. Each value has a prefixed and an unprefixed name, so either spelling
 * combines the same way with OR.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// PlaySound flags, with and without their prefix.
    /// </summary>
    [Flags]
    internal enum SND : uint {
        SND_ASYNC = 0x1,
        SND_NODEFAULT = 0x2,
        SND_APPLICATION = 0x80,
        /// <summary>
        /// ALIAS and FILENAME tell PlaySound how to read its sound argument.
        /// </summary>
        SND_ALIAS = 0x10000,
        SND_FILENAME = 0x20000,
        SND_SYSTEM = 0x200000,
        ASYNC = SND_ASYNC,
        NODEFAULT = SND_NODEFAULT,
        APPLICATION = SND_APPLICATION,
        ALIAS = SND_ALIAS,
        FILENAME = SND_FILENAME,
        SYSTEM = SND_SYSTEM,
    }
}
