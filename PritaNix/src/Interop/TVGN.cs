namespace PritaNix.Interop {
    /// <summary>
    /// TVM_GETNEXTITEM and TVM_SELECTITEM relations.
    /// </summary>
    internal static class TVGN {
        public const int PARENT = 0x3;
        public const int CARET = 0x9;
    }
}
