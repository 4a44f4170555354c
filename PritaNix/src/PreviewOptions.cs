/*
 * Bit flags for a preview request, which can be combined with bitwise OR.
 */
using System;

namespace PritaNix {
    [Flags]
    enum PreviewOptions {
        None   = 0,
        ByKey  = 1,
        /// <summary>
        /// FlagByKey is an alias of ByKey, so both equal 1 and test the same bit.
        /// </summary>
        FlagByKey = ByKey,
        ForMenu = 2,
    }
}
