/*
 * Picks a part of a list view item: its whole bounds, icon, label or selection bounds.
 */
namespace PritaNix {
    enum ListViewItemPortion {
        Bounds,
        Icon,
        Label,
        SelectBounds,
    }
}
