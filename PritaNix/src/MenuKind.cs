/*
 * Names the kinds of menu shown. The three TabBarWith members pair TabBar with the first, second
 * or vertical command bar.
 */
namespace PritaNix {
    enum MenuKind {
        Tab,
        TabBar,
        Group,
        RecentTab,
        RecentFile,
        Applications,
        CurrentHistory,
        TabBarWithFirstCommandBar,
        TabBarWithSecondCommandBar,
        TabBarWithVerticalCommandBar,
    }
}
