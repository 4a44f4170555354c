namespace PritaNix.Interop {
    /// <summary>
    /// HRESULT values, and the success test as an extension of an HRESULT.
    /// </summary>
    internal static class HRESULT {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int E_FAIL = unchecked((int)0x80004005);

        public static bool SUCCEEDED(this int hr) {
            return hr >= 0;
        }

        public static bool Succeeded(this int hr) {
            return hr >= 0;
        }
    }
}
