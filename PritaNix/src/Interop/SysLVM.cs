namespace PritaNix.Interop {
    /// <summary>
    /// List view messages.
    /// </summary>
    internal static class SysLVM {
        public const int GETEDITCONTROL = 0x1018;
    }
}
