using System.ComponentModel;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A Windows Forms timer that remembers which item started it.
    /// </summary>
    internal sealed class IndexedTimer : Timer {
        public IndexedTimer(IContainer container) : base(container) {
        }

        public int Index { get; set; }

        /// <summary>
        /// Starts the wait anew, dropping any time already counted.
        /// </summary>
        public void Restart() {
            Stop();
            Start();
        }
    }
}
