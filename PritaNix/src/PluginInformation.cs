using System;
using System.Drawing;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// What is known of one plugin class of an assembly, without creating it.
    /// </summary>
    internal sealed class PluginInformation {
        public PluginInformation(string pluginID, string path, Type type, bool fCertificated) {
            PluginID = pluginID;
            Path = path;
            Certificated = fCertificated;
            var attr = (PluginAttribute)Attribute.GetCustomAttribute(type, typeof(PluginAttribute));
            PluginType = attr != null ? attr.PluginType : PluginType.Expendable;
            Name = attr != null && !String.IsNullOrEmpty(attr.Name) ? attr.Name : type.Name;
            Author = attr != null ? attr.Author : null;
            Version = attr != null && attr.Version != null ? attr.Version : type.Assembly.GetName().Version.ToString();
            Description = attr != null ? attr.Description : null;
            SupportURL = attr != null ? attr.SupportURL : null;
            Options = attr != null ? attr.Options : PluginOptions.None;
            LastUpdate = DateTime.MinValue;
        }

        public string PluginID { get; private set; }
        public string Path { get; private set; }
        public string Name { get; private set; }
        public string Author { get; private set; }
        public string Version { get; private set; }
        public string Description { get; private set; }
        public string SupportURL { get; private set; }
        public PluginType PluginType { get; private set; }
        public PluginOptions Options { get; private set; }
        public DateTime LastUpdate { get; private set; }
        public bool Certificated { get; private set; }
        public bool Enabled { get; set; }
        public string[] ShortcutKeyActions { get; set; }
        public Image ImageSmall { get; set; }
        public Image ImageLarge { get; set; }

        /// <summary>
        /// The button image for size px: the large one above 16 px when the plugin has one, else
        /// the small one (null when it has neither).
        /// </summary>
        public Image GetImage(int size) {
            return size > 16 && ImageLarge != null ? ImageLarge : ImageSmall;
        }

        /// <summary>
        /// The item index of a multiple-item plugin this copy stands for; -1 for any.
        /// </summary>
        public int Index { get; private set; }

        public PluginInformation Clone(int index) {
            var pi = (PluginInformation)MemberwiseClone();
            pi.Index = index;
            return pi;
        }
    }
}
