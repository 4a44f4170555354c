using System;

namespace PritaNix {
    /// <summary>
    /// A view scrolled: the direction and the new position of its scroll bar.
    /// </summary>
    internal sealed class ViewScrollEventArgs : EventArgs {
        public ViewScrollEventArgs(bool vertical, int position) {
            Vertical = vertical;
            Position = position;
        }

        public bool Vertical { get; private set; }
        public int Position { get; private set; }
    }
}
