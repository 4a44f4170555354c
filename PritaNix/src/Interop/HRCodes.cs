namespace PritaNix.Interop {
    /// <summary>
    /// HRESULT values.
    /// </summary>
    internal static class HRCodes {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
    }
}
