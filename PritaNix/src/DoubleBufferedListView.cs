using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A list view painted through a buffer, so updates don't flicker.
    /// </summary>
    internal class DoubleBufferedListView : ListView {
        public DoubleBufferedListView() {
            DoubleBuffered = true;
        }
    }
}
