/*
 * Only EBO_SHOWFRAMES is declared here: the browser shows its frames.
 */
namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// IExplorerBrowser.SetOptions flags.
    /// </summary>
    [Flags]
    internal enum EXPLORER_BROWSER_OPTIONS : uint {
        EBO_SHOWFRAMES = 0x2,
    }
}
