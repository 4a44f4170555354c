/*
 * Exposes a mouse-move event for the status bar, plus a method that takes mouse-move arguments
 * coming from a child control.
 */
using System.Windows.Forms;

namespace PritaNix {
    interface IStatusbarTextParent {
        event MouseEventHandler MouseMoveForStatusbar;
        void OnMouseMoveInChildControl(MouseEventArgs mea);
    }
}
