/*
 * Carries a shortcut key press to plugins: the key, an index and whether the press repeats, all
 * fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace QTPlugin {
    public delegate void PluginKeyEventHandler(object sender, PluginKeyEventArgs e);

    public sealed class PluginKeyEventArgs : EventArgs {
        public PluginKeyEventArgs(Keys key, int index, bool fRepeat) {
            Key = key;
            Index = index;
            Repeat = fRepeat;
        }

        public Keys Key { get; private set; }
        public int Index { get; private set; }
        public bool Repeat { get; private set; }
    }
}
