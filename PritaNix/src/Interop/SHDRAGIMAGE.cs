/*
 * Drag image for the shell drag image helper: its size, the cursor offset, the bitmap and the
 * color key.
 */
namespace PritaNix.Interop {
    using System;

    using System.Drawing;

    internal struct SHDRAGIMAGE {
        public Size sizeDragImage;
        public Point ptOffset;
        public IntPtr hbmpDragImage;
        public int crColorKey;
    }
}
