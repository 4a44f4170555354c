namespace PritaNix {
    /// <summary>
    /// Texts of the command bar's rebuilt drop-downs, which the language files don't carry.
    /// </summary>
    internal static class Localization {
        internal static class Strings {
            public const string ExecFolderItems = "Execute folder items";
        }
    }
}
