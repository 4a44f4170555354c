/*
 * Four edge insets in pixels, in left, right, top, bottom order.
 */
namespace PritaNix.Interop {
    internal struct MARGINS {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;
    }
}
