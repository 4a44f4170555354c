using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// A plugin file: its assembly and the plugin classes in it (public, creatable classes that
    /// implement IPluginClient).
    /// </summary>
    internal sealed class PluginAssembly : IDisposable {
        private Assembly assembly;
        private Dictionary<string, Type> dicTypes = new Dictionary<string, Type>();

        public PluginAssembly(string path) {
            Path = path;
            PluginInformations = new List<PluginInformation>();
            try {
                assembly = Assembly.LoadFrom(path);
                AssemblyName name = assembly.GetName();
                Title = name.Name;
                Version = name.Version.ToString();
                Certificated = IsCertificated(name);
                foreach(Type type in assembly.GetExportedTypes()) {
                    if(type.IsClass && !type.IsAbstract && typeof(IPluginClient).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) {
                        string pluginID = name.Name + "+" + type.FullName;
                        dicTypes[pluginID] = type;
                        PluginInformations.Add(new PluginInformation(pluginID, path, type, Certificated));
                    }
                }
            }
            catch(Exception ex) {
                // A file that is no loadable assembly simply holds no plugin.
                DebugUtil.AppendToCriticalExceptionLog(ex, "PluginAssembly: " + path);
            }
        }

        /// <summary>
        /// Refuses a non-certified file unless third-party plugins are allowed. Returns null when
        /// the file holds no plugin.
        /// </summary>
        public static PluginAssembly CreateFromPath(string path, bool fEnabled) {
            var pa = new PluginAssembly(path);
            if(!pa.PluginInfosExist) {
                return null;
            }
            if(!pa.Certificated && !Config.Bool(Scts.AllowThirdPartyPlugin)) {
                pa.Dispose();
                throw new ThirdPartyPluginNotAllowedException(path);
            }
            foreach(PluginInformation pi in pa.PluginInformations) {
                pi.Enabled = fEnabled;
            }
            pa.Enabled = fEnabled;
            return pa;
        }

        /// <summary>
        /// Certified are the assemblies signed with the strong-name key this library is signed
        /// with; an unsigned build certifies none.
        /// </summary>
        private static bool IsCertificated(AssemblyName name) {
            byte[] token = name.GetPublicKeyToken();
            byte[] own = typeof(PluginAssembly).Assembly.GetName().GetPublicKeyToken();
            return own != null && own.Length > 0 && token != null && token.SequenceEqual(own);
        }

        public string Path { get; private set; }
        public string Title { get; private set; }
        public string Version { get; private set; }
        public bool Certificated { get; private set; }
        public bool Enabled { get; set; }
        public List<PluginInformation> PluginInformations { get; private set; }

        public bool PluginInfosExist {
            get { return PluginInformations.Count > 0; }
        }

        /// <summary>
        /// Creates a new instance of the plugin class; null when the ID is not of this file.
        /// </summary>
        public Plugin Load(string pluginID) {
            Type type;
            if(dicTypes.TryGetValue(pluginID, out type)) {
                return new Plugin((IPluginClient)Activator.CreateInstance(type), PluginInformations.First(pi => pi.PluginID == pluginID));
            }
            return null;
        }

        /// <summary>
        /// A loaded assembly stays in the process; only the references to it are dropped.
        /// </summary>
        public void Dispose() {
            dicTypes.Clear();
            assembly = null;
        }
    }
}
