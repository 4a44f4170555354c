/*
 * Win32 RECT with exclusive right and bottom edges, converted to and from
 * System.Drawing.Rectangle.
 */
namespace PritaNix.Interop {
    using System.Drawing;

    internal struct RECT {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public RECT(Rectangle rc) {
            left = rc.Left;
            top = rc.Top;
            right = rc.Right;
            bottom = rc.Bottom;
        }

        /// <summary>
        /// Left 10 and right 30 give a width of 20.
        /// </summary>
        public int Width => right - left;

        public int Height => bottom - top;

        public Rectangle ToRectangle() {
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }
}
