/*
 * Holds an integer x and y pair as two fields and converts it to and from System.Drawing.Point.
 */
namespace PritaNix.Interop {
    using System.Drawing;

    public struct POINT {
        public int x;
        public int y;

        public POINT(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public POINT(Point pt) : this(pt.X, pt.Y) {
        }

        public Point ToPoint() {
            return new Point(x, y);
        }
    }
}
