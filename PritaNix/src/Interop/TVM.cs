namespace PritaNix.Interop {
    /// <summary>
    /// Tree view colour messages.
    /// </summary>
    internal static class TVM {
        public const int TVM_SETBKCOLOR = 0x111D;
        public const int TVM_SETTEXTCOLOR = 0x111E;
    }
}
