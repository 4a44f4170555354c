namespace PritaNix {
    /// <summary>
    /// A folder of the launcher menus: its submenu lists the folder's items, and a double click
    /// opens the folder itself (IDL).
    /// </summary>
    internal sealed class DirectoryMenuItem : QMenuItem {
        public DirectoryMenuItem(string text) : base(text, MenuGenre.Application) {
            Target = MenuTarget.Folder;
        }
    }
}
