namespace PritaNix.Interop {
    /// <summary>
    /// Success code of the Windows functions that return an error or HRESULT.
    /// </summary>
    internal static class W32Error {
        public const int OK = 0;
    }
}
