/*
 * Edits a Rectangle or RectangleF passed by ref in place: trimming one side, moving it along the
 * reading direction, or supplying a maximal size. Near and Far mean left and right in
 * left-to-right layouts and swap when rtl is true, so one layout path serves both directions.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace PritaNix {
    #region static class DrawingUtil
    internal static class DrawingUtil
    {
        /// <summary>
        /// Moves the left edge inward and keeps the right edge fixed: (10,0,100,20) shrunk by 5
        /// becomes (15,0,95,20), and the right edge stays at 110. A negative x grows the rectangle
        /// to the left.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkLeft(ref Rectangle rct, int x) {
            rct.X += x;
            rct.Width -= x;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkLeft(ref RectangleF rct, float x) {
            rct.X += x;
            rct.Width -= x;
        }

        /// <summary>
        /// Keeps X and only reduces Width, so the left edge stays put.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkRight(ref Rectangle rct, int x) {
            rct.Width -= x;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkRight(ref RectangleF rct, float x) {
            rct.Width -= x;
        }

        /// <summary>
        /// In RTL layouts the near side is the right edge, so the two shrink directions swap.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkNear(ref Rectangle rct, int x, bool rtl) {
            if (rtl) ShrinkRight(ref rct, x); else ShrinkLeft(ref rct, x);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkFar(ref Rectangle rct, int x, bool rtl) {
            if (rtl) ShrinkLeft(ref rct, x); else ShrinkRight(ref rct, x);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkFar(ref RectangleF rct, float x, bool rtl) {
            if (rtl) ShrinkLeft(ref rct, x); else ShrinkRight(ref rct, x);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShrinkTop(ref Rectangle rct, int y) {
            rct.Y += y;
            rct.Height -= y;
        }

        /// <summary>
        /// Moves the rectangle without resizing it: to the right for left-to-right layouts, to the
        /// left when rtl is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void OffsetFar(ref Rectangle rct, int x, bool rtl) {
            if (rtl) rct.X -= x; else rct.X += x;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void OffsetFar(ref RectangleF rct, float x, bool rtl) {
            if (rtl) rct.X -= x; else rct.X += x;
        }

        /// <summary>
        /// Returns a new Size with int.MaxValue in both dimensions on every read.
        /// </summary>
        public static Size MaxSize { get { return new Size(int.MaxValue, int.MaxValue); } }
    }
    #endregion // static class DrawingUtil

}
