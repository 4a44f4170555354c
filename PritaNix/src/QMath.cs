/*
 * Rounds half away from zero by adding or subtracting 0.5 and truncating: 2.5 gives 3 and -2.5
 * gives -3. RectangleRound rounds X, Y, Width and Height separately, so X 0.5 with Width 0.5 gives
 * a right edge of 2.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace PritaNix {
    internal static class QMath {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Round(float f) {
            return (int)(f + (f > 0 ? 0.5f : -0.5f));
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Round(double d) {
            return (int)(d + (d > 0 ? 0.5f : -0.5f));
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Rectangle RectangleRound(RectangleF r) {
            return new Rectangle(QMath.Round((double)r.X), QMath.Round((double)r.Y), QMath.Round((double)r.Width), QMath.Round((double)r.Height));
        }
    }
}
