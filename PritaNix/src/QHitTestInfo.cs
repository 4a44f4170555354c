using System;
using System.Drawing;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The item under a point of a view, filled in by QUIAutomation: its index (-1 for none), its
    /// bounds and where a sub-folder tip and a thumbnail go for it.
    /// </summary>
    internal sealed class QHitTestInfo {
        public IntPtr hwnd;
        public FOLDERVIEWMODE fvm;
        public Point pnt;
        public Point pntForThumbnail;
        public int index = -1;
        public int iconSize;
        public bool fSuccess;
        public bool fSysListView32;
        public bool fRetrieveIndex;
        public bool fRetrieveDisplayText;

        public QHitTestInfo() {
        }

        public QHitTestInfo(IntPtr hwnd, FOLDERVIEWMODE fvm, Point pnt) : this(hwnd, fvm, pnt, false, true, false) {
        }

        /// <summary>
        /// A list view of the SysListView32 class is always hit-tested through its messages.
        /// </summary>
        public QHitTestInfo(IntPtr hwnd, FOLDERVIEWMODE fvm, Point pnt, bool fSysListView32, bool fRetrieveIndex, bool fRetrieveDisplayText) {
            this.hwnd = hwnd;
            this.fvm = fvm;
            this.pnt = pnt;
            this.fSysListView32 = fSysListView32 || (hwnd != IntPtr.Zero && PInvoke.GetClassName(hwnd) == "SysListView32");
            this.fRetrieveIndex = fRetrieveIndex;
            this.fRetrieveDisplayText = fRetrieveDisplayText;
        }

        public string AutomationId { get; set; }
        public string ClassName { get; set; }
        public string DisplayText { get; set; }
        public string Path { get; set; }
        public Rectangle UIItemBounds { get; set; }
        public Rectangle LabelBounds { get; set; }
    }
}
