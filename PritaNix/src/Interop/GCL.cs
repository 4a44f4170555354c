namespace PritaNix.Interop {
    /// <summary>
    /// Window class data offsets for GetClassLongPtr and SetClassLongPtr.
    /// </summary>
    internal static class GCL {
        public const int STYLE = -26;
    }
}
