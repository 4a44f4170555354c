/*
 * Five list view display modes, with implicit values from Icon at 0 to Tile at 4.
 */
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    enum ListViewMode {
        Icon,
        Details,
        SmallIcon,
        List,
        Tile,
    }
}
