/*
 * Six MRU list kinds; None is 0, so a default value reads as None.
 */
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal enum ShellMRU {
        None,
        Run,
        TypedPath,
        SearchBar,
        StartMenuRecentItems,
        StartMenuRecentPrograms
    }
}
