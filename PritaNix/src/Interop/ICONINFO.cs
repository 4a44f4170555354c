namespace PritaNix.Interop {
    using System;

    internal struct ICONINFO {
        /// <summary>
        /// fIcon false means a cursor, whose hot spot is xHotspot and yHotspot.
        /// </summary>
        public bool fIcon;
        public int xHotspot;
        public int yHotspot;
        public IntPtr hbmMask;
        public IntPtr hbmColor;
    }
}
