namespace PritaNix.Interop {
    /// <summary>
    /// List view messages.
    /// </summary>
    internal static class LVM {
        public const int GETNEXTITEM = 0x100C;
        public const int GETITEMSTATE = 0x102C;
        public const int GETITEMW = 0x104B;
    }
}
