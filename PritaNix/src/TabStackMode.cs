/*
 * Three modes with explicit values 0 to 2; the attribute only silences a code-analysis naming
 * warning.
 */
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Int")]
    internal enum TabStackMode {
        None = 0,
        LastAccessed = 1,
        Manual = 2,
    }
}
