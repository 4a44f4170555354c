/*
 * Translates between VersatileCommandClick values and positions in a combo box list whose order is
 * SortButton, ViewMenu, NameBox, ArrangeMenu, GroupMenu, FolderMenu, SearchBox. For these seven
 * values the two methods undo each other. Any other value maps to index 7, and index 7 maps back
 * to None.
 */
namespace PritaNix
{
    static class ConfigSectionValueConverter
    {
        /// <summary>
        /// Example: ViewMenu returns 1 and SearchBox returns 6; any value not listed falls to the
        /// default and returns 7.
        /// </summary>
        public static int VersatileBarItemClickToIndex(int versatileBarItemClick)
        {
            switch (versatileBarItemClick)
            {
                case (int)VersatileCommandClick.NameBox:
                    return 2;
                case (int)VersatileCommandClick.SortButton:
                    return 0;
                case (int)VersatileCommandClick.ArrangeMenu:
                    return 3;
                case (int)VersatileCommandClick.GroupMenu:
                    return 4;
                case (int)VersatileCommandClick.FolderMenu:
                    return 5;
                case (int)VersatileCommandClick.ViewMenu:
                    return 1;
                case (int)VersatileCommandClick.SearchBox:
                    return 6;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Example: 2 returns NameBox; a negative index such as -1, or any index from 7 up, returns
        /// None.
        /// </summary>
        public static int IndexToVersatileBarItemClick(int indexComboBox)
        {
            switch (indexComboBox)
            {
                case 0:
                    return (int)VersatileCommandClick.SortButton;
                case 1:
                    return (int)VersatileCommandClick.ViewMenu;
                case 2:
                    return (int)VersatileCommandClick.NameBox;
                case 3:
                    return (int)VersatileCommandClick.ArrangeMenu;
                case 4:
                    return (int)VersatileCommandClick.GroupMenu;
                case 5:
                    return (int)VersatileCommandClick.FolderMenu;
                case 6:
                    return (int)VersatileCommandClick.SearchBox;
                default:
                    return (int)VersatileCommandClick.None;
            }
        }
    }
}
