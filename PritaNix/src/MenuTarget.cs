/*
 * Kinds of thing a menu item opens: a file, a folder or a virtual folder.
 */
namespace PritaNix {
    internal enum MenuTarget {
        File,
        Folder,
        VirtualFolder,
    }
}
