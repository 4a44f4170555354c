/*
 * Eight verb sources numbered 0 to 7; NA is 0, so an unset value reads as NA.
 */
namespace PritaNix {
    internal enum VerbSource {
        NA,
        DefaultView,
        ExtraView,
        Desktop,
        Tree,
        StartMenu,
        EditBox,
        TravelToolBar,
    }
}
