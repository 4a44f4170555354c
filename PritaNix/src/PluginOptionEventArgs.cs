using System;

namespace PritaNix {
    /// <summary>
    /// A request of the option dialog's plugin view about one of its items.
    /// </summary>
    internal sealed class PluginOptionEventArgs : EventArgs {
        public PluginOptionEventArgs(PluginViewItem pluginViewItem) {
            PluginViewItem = pluginViewItem;
        }

        public PluginViewItem PluginViewItem { get; private set; }
        public bool HasOption { get; set; }
        public bool Cancel { get; set; }
    }
}
