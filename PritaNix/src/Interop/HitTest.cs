namespace PritaNix.Interop {
    /// <summary>
    /// WM_NCHITTEST results.
    /// </summary>
    internal static class HitTest {
        public const int CLIENT = 1;
        /// <summary>
        /// HTLEFT and HTBOTTOM are the left and bottom sizing borders.
        /// </summary>
        public const int HTLEFT = 10;
        public const int HTBOTTOM = 15;
    }
}
