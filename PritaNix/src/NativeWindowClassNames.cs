/*
 * Holds native window class names as constants, for matching windows by class.
 */
namespace PritaNix {
    internal static class NativeWindowClassNames {
        internal const string ShellTabWindowClass = "ShellTabWindowClass";
        internal const string ExplorerBrowserControl = "ExplorerBrowserControl";
        /// <summary>
        /// Desktop holds "Progman", and StartMenu holds "#32769", so neither value matches its
        /// constant's name.
        /// </summary>
        internal const string Desktop = "Progman";
        internal const string SysTreeView32 = "SysTreeView32";
        internal const string StartMenu = "#32769";
    }
}
