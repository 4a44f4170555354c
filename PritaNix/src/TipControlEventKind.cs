/*
 * Five tip control event kinds numbered 0 to 4, with MenuItemClicked as 0.
 */
namespace PritaNix {
    internal enum TipControlEventKind {
        MenuItemClicked,
        MenuItemRightClicked,
        MenuClosed,
        MouseLeaving,
        MouseWheelOnTip
    }
}
