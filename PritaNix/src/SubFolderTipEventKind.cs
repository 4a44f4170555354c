/*
 * Four event kinds numbered 0 to 3; a default value is MenuClosed.
 */
namespace PritaNix {
    internal enum SubFolderTipEventKind {
        MenuClosed,
        MouseLeaving,
        MouseWheelEx,
        MenuItemClickedOpenInPlace
    }
}
