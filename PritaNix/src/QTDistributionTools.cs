namespace PritaNix {
    /// <summary>
    /// The tools of the suite that AppLauncher.ExecuteDistributionTools starts.
    /// </summary>
    internal static class QTDistributionTools {
        public const int LanguageDownloader = 0;
        public const int LanguageESEditor = 1;
        public const int ImageDownloader = 2;
    }
}
