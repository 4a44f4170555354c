namespace PritaNix {
    /// <summary>
    /// Where the ID lists sent to a window's ExplorerManager to open as tabs come from (the first
    /// option of the create-tab message); ExplorerCaptor's drop sends the same 1.
    /// </summary>
    internal enum IDLS_SOURCE : short {
        SourceIsFixed = 1,
    }
}
