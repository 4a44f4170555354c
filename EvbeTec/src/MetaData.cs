namespace EvbeTec {
    /// <summary>
    /// Element names of a language file's metadata, kept beside the resource groups.
    /// </summary>
    internal static class MetaData {
        public const string Author = "Author";
        public const string Locale = "Locale";
        public const string Revision = "Revision";
        public const string Contact = "Contact";
    }
}
