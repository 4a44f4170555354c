/*
 * Passes paint notifications for a drop-down menu, together with the current modifier keys.
 */
using System.Windows.Forms;

namespace PritaNix {
    interface IOverlayImageRenderer {
        void NotifyOnPaint(Keys modifierKeys, DropDownMenuBase dropDownMenu);
    }
}
