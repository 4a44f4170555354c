/*
 * Carries the inputs and results of a hit test at a point in a folder view window. The constructor
 * fills in the window, view mode, point and the flags that choose what to retrieve. The remaining
 * fields are left for the code that performs the test to fill.
 */
using System;
using System.Drawing;
using System.Windows.Automation;
using PritaNix.Interop;
using Keys = System.Windows.Forms.Keys;

namespace PritaNix {
    sealed class UIAutomationHitTestInfo {
        public FOLDERVIEWMODE fvm;
        public IntPtr hwnd;
        public Point pnt, pntForThumbnail;

        public Rectangle UIItemBounds, LabelBounds;
        /// <summary>
        /// index starts at -1 until a hit test sets it.
        /// </summary>
        public int iconSize, index = -1;

        public string ClassName, AutomationId;

        public bool fRetrieveIndex, fRetrieveDisplayText, fSysListView32, fSuccess;
        public String DisplayText, Path;
        public Keys Keys;

        public UIAutomationHitTestInfo() { }
        public UIAutomationHitTestInfo(IntPtr hwnd, FOLDERVIEWMODE fvm, Point pnt,
                                       bool fRetrieveDisplayText, bool fRetrieveIndex, bool fSysListView32) {
            this.hwnd = hwnd;
            this.pnt = pnt;
            this.fvm = fvm;
            this.fRetrieveDisplayText = fRetrieveDisplayText;
            this.fRetrieveIndex = fRetrieveIndex;
            this.fSysListView32 = fSysListView32;
        }
    }
}
