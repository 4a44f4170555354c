namespace PritaNix.Interop {
    /// <summary>
    /// Extended window style bits, as GetWindowLongPtr returns them.
    /// </summary>
    internal static class WinConst {
        public const uint WS_EX_TOPMOST = 0x8;
    }
}
