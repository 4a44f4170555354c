/*
 * Compiles a minimal IPluginClient implementation into a temp DLL and registers its path under the
 * plugin Paths key. It then checks that PluginManager leaves the DLL out while
 * AllowThirdPartyPlugin is off, and loads it as uncertified when the option is on. The option, the
 * registry value and the plugin list are restored in finally.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Microsoft.Win32;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    [Collection("PritaNix registry")]
    public class PluginTests {
        private const string PLUGINS = @"Software\Zenrabex\EvbeTec\Plugins";
        private const string VALUE = "EvbeTecTestPlugin1.0";

        /// <summary>
        /// Builds a plugin file with one class implementing IPluginClient, as a third party would.
        /// </summary>
        private static string BuildPlugin() {
            // The class implements each member of IPluginClient with an empty body, so compiling
            // it needs nothing but the interface.
            string source = @"
public class TestPlugin : QTPlugin.IPluginClient {
    public void Open(QTPlugin.IPluginServer server, QTPlugin.Interop.IShellBrowser browser) { }
    public bool QueryShortcutKeys(out string[] actions) { actions = null; return false; }
    public void OnShortcutKeyPressed(int index) { }
    public void OnOption() { }
    public bool HasOption { get { return false; } }
    public void Close(QTPlugin.EndCode code) { }
}";
            // A GUID in the file name gives every run its own DLL.
            string path = Path.Combine(Path.GetTempPath(), "EvbeTecTestPlugin" + Guid.NewGuid().ToString("N") + ".dll");
            // The references are System.dll and the assembly that defines IPluginClient, so the
            // QTPlugin names in the source resolve.
            var options = new CompilerParameters(new[] { "System.dll", typeof(QTPlugin.IPluginClient).Assembly.Location }, path);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            // On failure the assert message lists the compiler errors.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
            return path;
        }

        [Fact]
        public void NonCertifiedPluginIsRefusedUnlessThirdPartyPluginsAreAllowed() {
            Config.Initialize(false);
            string path = BuildPlugin();
            // The current value is kept so finally can put it back.
            bool fAllowed = Config.Bool(Scts.AllowThirdPartyPlugin);
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(PLUGINS + @"\Paths")) {
                key.SetValue(VALUE, path);
            }
            try {
                Config.Set(Scts.AllowThirdPartyPlugin, false);
                PluginManager.Initialize();
                Assert.DoesNotContain(PluginManager.PluginAssemblies, pa => pa.Path == path);

                Config.Set(Scts.AllowThirdPartyPlugin, true);
                PluginManager.Initialize();
                // Single throws unless exactly one loaded assembly has this path, and unless it
                // has exactly one plugin.
                PluginAssembly assembly = PluginManager.PluginAssemblies.Single(pa => pa.Path == path);
                PluginInformation pi = assembly.PluginInformations.Single();
                Assert.False(pi.Certificated);
                // Loading by PluginID must create an instance of the compiled class.
                Assert.Equal("TestPlugin", assembly.Load(pi.PluginID).Instance.GetType().Name);
            }
            finally {
                Config.Set(Scts.AllowThirdPartyPlugin, fAllowed);
                using(RegistryKey key = Registry.CurrentUser.OpenSubKey(PLUGINS + @"\Paths", true)) {
                    key.DeleteValue(VALUE, false);
                }
                // Initializing after the path value is removed rebuilds the plugin list without
                // the test DLL.
                PluginManager.Initialize();
            }
        }
    }
}
