namespace PritaNix {
    /// <summary>
    /// The texts of the hash check after a copy or move, read from the hash window's string
    /// table after its own texts.
    /// </summary>
    internal static class FileHashCalculatingDialog {
        public enum StringType {
            INFO_FILE_SOURCE = 4,
            INFO_FILE_SOURCE_VERIFY,
            INFO_FILE_COPIED,
            INFO_FILE_MOVED,
            INFO_FILE_ERROR,
        }
    }
}
