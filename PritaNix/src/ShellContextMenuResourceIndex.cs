namespace PritaNix {
    /// <summary>
    /// The places of the shell context menu extension's texts in the ShellContextMenu resource (a
    /// ';'-joined list, also cached under Volatile\ShellExt as DynamicVerbs).
    /// </summary>
    internal enum ShellContextMenuResourceIndex {
        DynamicMenuItem,
        Tools,
        Analyze,
        ComputeHash,
        SendHashToClipboard,
        EditAttributes,
        CreateSymbolicLink,
        SynchronizeFolder,
        CopyToTab,
        MoveToTab,
        LinkInTab,
        CopyToFolder,
        MoveToFolder,
        CopyFromFolder,
        MoveFromFolder,
        LinkFromFolder,
        CopySkeltonToTab,
        PasteInto,
    }
}
