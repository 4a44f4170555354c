namespace PritaNix.Interop {
    /// <summary>
    /// HRESULT values.
    /// </summary>
    internal static class HR {
        public const int S_OK = 0;
    }
}
