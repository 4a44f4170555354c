/*
 * Sorts a keyboard shortcut by what it targets, with Default at 0.
 */
namespace PritaNix {
    enum KeyboardShortcutType {
        Default,
        Plugin,
        Group,
        AppLauncher,
        CommandButton,
    }
}
