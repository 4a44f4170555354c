/*
 * Bit flags choosing which settings sections an export covers; All (255) covers every defined
 * flag.
 */
#region Directives

using System;
using System.Windows.Forms;

#endregion

namespace PritaNix {
    [Flags]
    enum ConfigExportOptions {
        None = 0,
        Config = 1,
        Group = 2,
        AppLauncher = 4,
        Plugins = 8,
        ButtonBar = 16,
        VersatileBar = 32,
        CommandBar = 64,
        All = 255
    };
}
