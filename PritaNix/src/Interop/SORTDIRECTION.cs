/*
 * Sort order. The values are -1 and 1, so a default zero is neither.
 */
namespace PritaNix.Interop {
    internal enum SORTDIRECTION {
        DESCENDING = -1,
        ASCENDING = 1,
    }
}
