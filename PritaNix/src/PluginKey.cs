using System;

namespace PritaNix {
    /// <summary>
    /// The shortcut keys of one plugin's actions, by action index; saved in the Plugins key.
    /// </summary>
    [Serializable]
    internal sealed class PluginKey {
        public PluginKey(string pluginID, int[] keys) {
            PluginID = pluginID;
            Keys = keys;
        }

        public string PluginID { get; private set; }
        public int[] Keys { get; private set; }
    }
}
