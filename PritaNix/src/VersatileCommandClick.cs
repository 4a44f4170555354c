namespace PritaNix {
    /// <summary>
    /// What a click on a versatile command does, as stored in the settings; the option dialog's
    /// combo box lists them in another order (ConfigSectionValueConverter).
    /// </summary>
    internal enum VersatileCommandClick {
        NameBox,
        SortButton,
        ArrangeMenu,
        GroupMenu,
        FolderMenu,
        ViewMenu,
        SearchBox,
        None,
    }
}
