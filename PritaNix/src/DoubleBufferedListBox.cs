using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A list box painted through a buffer, so owner-drawn items don't flicker.
    /// </summary>
    internal class DoubleBufferedListBox : ListBox {
        public DoubleBufferedListBox() {
            DoubleBuffered = true;
        }
    }
}
