/*
 * Lists a single ShowWindow command, which restores a minimized or maximized window.
 */
namespace EvbeTec {
    /// <summary>ShowWindow's nCmdShow.</summary>
    internal enum SHOWWINDOW {
        RESTORE = 9,
    }
}
