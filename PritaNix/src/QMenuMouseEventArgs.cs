using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A mouse event in a menu: the button, the point in the menu's client coordinates, and the
    /// menu item under it (null when it is none or not a QMenuItem).
    /// </summary>
    internal sealed class QMenuMouseEventArgs : EventArgs {
        public QMenuMouseEventArgs(MouseButtons button, Point location, QMenuItem item) {
            Button = button;
            Location = location;
            Item = item;
        }

        public MouseButtons Button { get; private set; }
        public Point Location { get; private set; }
        public QMenuItem Item { get; private set; }
    }
}
