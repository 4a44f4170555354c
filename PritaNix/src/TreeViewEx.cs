using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A tree view painted through a buffer, so owner-drawn nodes don't flicker.
    /// </summary>
    internal class TreeViewEx : TreeView {
        public TreeViewEx() {
            DoubleBuffered = true;
        }
    }
}
