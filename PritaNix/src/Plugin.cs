using System;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// A created plugin instance and the information it was created from.
    /// </summary>
    internal sealed class Plugin {
        public Plugin(IPluginClient instance, PluginInformation pluginInformation) {
            Instance = instance;
            PluginInformation = pluginInformation;
        }

        public IPluginClient Instance { get; private set; }
        public PluginInformation PluginInformation { get; private set; }

        /// <summary>
        /// A clickable-item plugin that also implements a button can be put on the command bar.
        /// </summary>
        public bool BackgroundButtonSupported {
            get { return Instance is IBarButton; }
        }

        /// <summary>
        /// Closes the instance once; a failing plugin is reported and the instance dropped anyway.
        /// </summary>
        public void Close(EndCode code) {
            if(Instance != null) {
                try {
                    Instance.Close(code);
                }
                catch(Exception ex) {
                    PluginManager.HandlePluginException(ex, IntPtr.Zero, PluginInformation.Name, "Closing plugin. (" + code + ")");
                }
                Instance = null;
            }
        }
    }
}
