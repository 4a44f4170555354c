using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A key the window's keyboard hook saw going down or up.
    /// </summary>
    internal sealed class KeyHookEventArgs : EventArgs {
        public KeyHookEventArgs(Keys keyCode, bool fRepeat) {
            KeyCode = keyCode;
            Repeat = fRepeat;
        }

        public Keys KeyCode { get; private set; }
        public bool Repeat { get; private set; }
    }
}
