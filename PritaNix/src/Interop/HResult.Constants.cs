namespace PritaNix.Interop {
    /// <summary>
    /// HRESULT values, also under the project's own names Ok and Fail.
    /// </summary>
    internal static class HResult {
        public const int S_OK = 0;
        public const int Ok = S_OK;
        public const int Fail = unchecked((int)0x80004005);
    }
}
