using System;

namespace QTPlugin {
    /// <summary>
    /// Describes a plugin class. A class without it is loaded as an Expendable plugin named after
    /// the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PluginAttribute : Attribute {
        public PluginAttribute(PluginType pluginType) {
            PluginType = pluginType;
        }

        public PluginType PluginType { get; private set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string SupportURL { get; set; }
        public PluginOptions Options { get; set; }
    }
}
