namespace PritaNix {
    /// <summary>
    /// The bars of a window that can be shown, shrunk or looked up by kind.
    /// </summary>
    internal enum Toolbar {
        CommandBar1,
        CommandBar2,
        HorizontalVersatileBar,
        VerticalVersatileBar,
    }
}
