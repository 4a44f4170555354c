namespace PritaNix {
    /// <summary>
    /// Where and how often the settings are exported by themselves (the Miscs page), saved and
    /// loaded in the per-user root with Config's persistent values.
    /// </summary>
    internal static class SettingSaver {
        public static string DirectoryPath = string.Empty;

        /// <summary>
        /// Days between two exports; 7 unless set.
        /// </summary>
        public static int IntervalDay = 7;
    }
}
