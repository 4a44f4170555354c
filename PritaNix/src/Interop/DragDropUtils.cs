/*
 * Tells whether the cursor has left the system drag rectangle, scaled for the DPI at the start
 * point and centered on it, so that a drag may begin.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix.Interop
{
    internal static class DragDropUtils
    {
        // Check distance
        private static Size SystemDragSize = SystemInformation.DragSize;

        /// <param name="scaling">Pass 0 to get the default value.</param>
        public static bool OutOfSystemDragSize(Point pntStart, Point pntCurrent, float scaling = 0f)
        {
            if (scaling == 0f)
            {
                scaling = DpiManager.GetScalingFromPoint(pntStart);
            }
            int width = Graphic.ScaleBy(scaling, SystemDragSize.Width);
            int height = Graphic.ScaleBy(scaling, SystemDragSize.Height);
            // Contains excludes the right and bottom edges, so a 6-pixel box around start 100
            // spans 97 to 102.
            pntStart.Offset(-width / 2, -height / 2);
            return !new Rectangle(pntStart, new Size(width, height)).Contains(pntCurrent);
        }
    }
}
