using System.ComponentModel;

namespace PritaNix {
    internal sealed class PluginOptionEventArgs : CancelEventArgs {
        public PluginOptionEventArgs(PluginViewItem item) {
            PluginViewItem = item;
        }

        public PluginViewItem PluginViewItem { get; private set; }
        public bool HasOption { get; set; }
    }
}
