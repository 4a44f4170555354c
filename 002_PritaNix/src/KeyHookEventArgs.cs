using System;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A key seen by Explorer's keyboard hook: the key, and whether it is an auto-repeat of a key
    /// held down.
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
