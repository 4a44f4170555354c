/*
 * Carries the arguments of a preview request. It holds either a path, two points, a rectangle,
 * options and two window handles, or just a single bool or int.
 */
using System.Drawing;

namespace PritaNix
{
    internal sealed class PreviewBucket
    {
        public PreviewBucket(string path, Point pnt, Point pntAnchor, Rectangle rct, PreviewOptions options, nint hwnd, nint hwndOwner)
        {
            Path = path;
            Point = pnt;
            AnchorPoint = pntAnchor;
            Rectangle = rct;
            PreviewOptions = options;
            Hwnd = hwnd;
            HwndOwner = hwndOwner;
        }

        /// <summary>
        /// Only Bool is set here; every other property keeps its default value.
        /// </summary>
        public PreviewBucket(bool bl)
        {
            Bool = bl;
        }

        /// <summary>
        /// Only Int is set here; every other property keeps its default value.
        /// </summary>
        public PreviewBucket(int i)
        {
            Int = i;
        }

        public string Path { get; set; }
        public Point Point { get; set; }
        public Point AnchorPoint { get; set; }
        public Rectangle Rectangle { get; set; }
        public nint Hwnd { get; set; }
        public nint HwndOwner { get; set; }
        public PreviewOptions PreviewOptions { get; set; }
        public bool Bool { get; set; }
        public int Int { get; set; }

    }

}
