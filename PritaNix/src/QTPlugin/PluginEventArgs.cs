/*
 * Carries the data of the server's plugin events: either a tab index and address or an explorer
 * window action, each set by its own constructor.
 */
using System;

namespace QTPlugin {
    public delegate void PluginEventHandler(object sender, PluginEventArgs e);

    public sealed class PluginEventArgs : EventArgs {
        public PluginEventArgs(int index, Address address) {
            Index = index;
            Address = address;
        }

        public PluginEventArgs(ExplorerWindowActions windowAction) {
            WindowAction = windowAction;
        }

        public int Index { get; private set; }
        public Address Address { get; private set; }
        public ExplorerWindowActions WindowAction { get; private set; }
        /// <summary>
        /// View is the only settable property and stays 0 (View.Default) unless the raiser assigns
        /// it.
        /// </summary>
        public View View { get; set; }
    }
}
