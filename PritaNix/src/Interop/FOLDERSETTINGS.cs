/*
 * The view mode and folder flags pair that shell view creation takes.
 */
namespace PritaNix.Interop {
    internal struct FOLDERSETTINGS {
        public FOLDERVIEWMODE ViewMode;
        public FOLDERFLAGS fFlags;
    }
}
