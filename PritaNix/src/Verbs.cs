namespace PritaNix {
    /// <summary>
    /// The verb key names the shell hands StaticVerbInvocation (IInitializeCommand), as
    /// ShellExtHelper and ViewColorManager register them.
    /// </summary>
    internal static class Verbs {
        public const string OpenInTab = "EvbeTec.openInTab";
        public const string OpenNewTab = "EvbeTec.openNewTab";
        public const string OpenInView = "EvbeTec.openInView";
        public const string EditColor = "EvbeTec.editColor";
        /// <summary>
        /// The system's verb, which this user's Folder class points at StaticVerbInvocation.
        /// </summary>
        public const string OpenNewWindow = "opennewwindow";
        public const string OpenNewWindowCompat = "EvbeTec.openNewWindow";
    }
}
