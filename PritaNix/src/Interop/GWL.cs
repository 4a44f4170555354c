namespace PritaNix.Interop {
    /// <summary>
    /// Window data offsets for GetWindowLongPtr and SetWindowLongPtr.
    /// </summary>
    internal static class GWL {
        public const int HWNDPARENT = -8;
        public const int STYLE = -16;
        public const int EXSTYLE = -20;
    }
}
