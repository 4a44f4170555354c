namespace PritaNix.Interop {
    /// <summary>
    /// Rebar messages by their full name.
    /// </summary>
    internal static class RBC {
        public const int GETBANDINFOW = 0x041C;
    }
}
