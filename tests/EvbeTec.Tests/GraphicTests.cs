using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EvbeTec.Tests {
    public class GraphicTests {
        /// <summary>
        /// Graphic.cs is compiled into 001 and 002 alike: the test draws through 001's copy, so it
        /// runs while 002 is out of the build and doesn't clash with 002's copy when both are in.
        /// </summary>
        private static readonly MethodInfo DrawImageWithSizingMargin = typeof(EvbeTec.Program).Assembly.GetType("PritaNix.Graphic").GetMethod("DrawImageWithSizingMargin");

        /// <summary>
        /// A 9x9 image with 3 px corners (red, lime, blue, yellow), a cyan top edge and a magenta
        /// middle, drawn into 30x30 with a 3 px margin: the corners keep their size, the top edge
        /// stretches along the top, the middle fills the rest.
        /// </summary>
        [Fact]
        public void SizingMarginKeepsCornersAndStretchesEdgesAndMiddle() {
            using(var src = new Bitmap(9, 9))
            using(var dst = new Bitmap(30, 30)) {
                using(Graphics g = Graphics.FromImage(src)) {
                    g.Clear(Color.Magenta);
                    g.FillRectangle(Brushes.Cyan, 3, 0, 3, 3);
                    g.FillRectangle(Brushes.Red, 0, 0, 3, 3);
                    g.FillRectangle(Brushes.Lime, 6, 0, 3, 3);
                    g.FillRectangle(Brushes.Blue, 0, 6, 3, 3);
                    g.FillRectangle(Brushes.Yellow, 6, 6, 3, 3);
                }
                using(Graphics g = Graphics.FromImage(dst)) {
                    DrawImageWithSizingMargin.Invoke(null, new object[] { src, g, new Padding(3), new Rectangle(0, 0, 30, 30) });
                }
                // Points off the seams: libgdiplus (Mono) blends a few pixels across each seam.
                Assert.Equal(Color.Red.ToArgb(), dst.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), dst.GetPixel(28, 1).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(1, 28).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), dst.GetPixel(28, 28).ToArgb());
                // The corners end inside the margin: beside them lie the edges.
                Assert.Equal(Color.Cyan.ToArgb(), dst.GetPixel(8, 1).ToArgb());
                Assert.Equal(Color.Magenta.ToArgb(), dst.GetPixel(1, 8).ToArgb());
                Assert.Equal(Color.Cyan.ToArgb(), dst.GetPixel(21, 1).ToArgb());
                Assert.Equal(Color.Magenta.ToArgb(), dst.GetPixel(15, 15).ToArgb());
            }
        }
    }
}
