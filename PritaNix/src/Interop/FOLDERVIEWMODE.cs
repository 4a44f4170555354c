/*
 * Values match the shell's FVM_ codes; the numbers between them are not declared here.
 */
namespace PritaNix.Interop {
    /// <summary>
    /// Folder view modes.
    /// </summary>
    internal enum FOLDERVIEWMODE {
        FVM_AUTO = -1,
        FVM_ICON = 1,
        FVM_SMALLICON = 2,
        FVM_LIST = 3,
        FVM_DETAILS = 4,
        FVM_TILE = 6,
        FVM_CONTENT = 8,
    }
}
