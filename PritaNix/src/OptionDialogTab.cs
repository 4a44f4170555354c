/*
 * Numbers the option dialog's pages with explicit values from General at 0 to Miscs at 20, plus
 * NotSpecified for when no page is named.
 */
namespace PritaNix {
    enum OptionDialogTab {
        /// <summary>
        /// At -1, NotSpecified lies outside the page range that starts at 0, so it cannot collide
        /// with General.
        /// </summary>
        NotSpecified   = -1,
        General        =  0,
        History        =  1,
        Tab            =  2,
        Window         =  3,
        Toolbar        =  4,
        UserEvents     =  5,
        DragDrop       =  6,
        FolderView     =  7,
        CompatibleView =  8,
        ExtraView      =  9,
        Appearance     = 10,
        Group          = 11,
        Application    = 12,
        CommandBar     = 13,
        Plugin         = 14,
        KeyShortcuts   = 15,
        Preview        = 16,
        SubFolderMenu  = 17,
        Desktop        = 18,
        Sounds         = 19,
        Miscs          = 20,
    }
}
