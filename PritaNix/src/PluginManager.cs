/*
 * Manages plugins at two levels. Process-wide static state holds the loaded plugin files, the
 * shared static-type instances and the cached shortcut keys, all rebuilt by Initialize from the
 * Plugins registry key. Each window's PluginManager holds its own instances, menu entries and item
 * counters, and forwards host events to its PluginServer. Load creates an instance through
 * PluginAssembly.Load, opens it through the server and records its actions and images on the
 * shared PluginInformation; UnloadPluginInstance and Close undo this. RefreshProcess runs
 * Initialize before each window's Refresh, so windows see the reloaded enabled flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using PritaNix.Interop;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// The process keeps the plugin files listed in the per-user root's Plugins\Paths (static
    /// members); each window keeps the instances it created (instance members).
    /// </summary>
    internal sealed class PluginManager {
        /// <summary>
        /// Replaced as a whole by Initialize rather than changed in place, so a caller still
        /// iterating the old list is not disturbed.
        /// </summary>
        private static List<PluginAssembly> lstPluginAssemblies = new List<PluginAssembly>();
        /// <summary>
        /// Static-type plugins shared by every window of the process, guarded by a lock on the
        /// dictionary itself.
        /// </summary>
        private static Dictionary<string, Plugin> dicStaticPlugins = new Dictionary<string, Plugin>();

        private ExplorerManager explorerManager;
        private PluginServer pluginServer;
        /// <summary>
        /// Keyed by PluginID: at most one instance per plugin for this window, shared static ones
        /// included.
        /// </summary>
        private Dictionary<string, Plugin> dicPluginInstances = new Dictionary<string, Plugin>();
        /// <summary>
        /// Next item index per multiple-item plugin, counted while the bar is built and reset by
        /// ClearBackgroundMultiples.
        /// </summary>
        private Dictionary<string, int> dicBackgroundMultiples = new Dictionary<string, int>();
        private Dictionary<string, List<int>> dicMultipleOrders = new Dictionary<string, List<int>>();
        /// <summary>
        /// Menu entries registered by plugins; RegisterMenu removes before adding, so there are no
        /// duplicates.
        /// </summary>
        private List<Tuple<IPluginClient, MenuType, string>> lstMenus = new List<Tuple<IPluginClient, MenuType, string>>();

        #region Process
        public static List<PluginAssembly> PluginAssemblies {
            get { return lstPluginAssemblies; }
        }

        public static List<PluginInformation> PluginInformations {
            // Builds a new flattened list on every read, but the PluginInformation objects in it
            // are shared, so setting Enabled, actions or images on one changes the process-wide
            // data.
            get { return lstPluginAssemblies.SelectMany(pa => pa.PluginInformations).ToList(); }
        }

        /// <summary>
        /// Every plugin shortcut key, without the plugin it belongs to.
        /// </summary>
        public static int[] ShortcutKeysCache { get; set; }

        /// <summary>
        /// Set by the last loaded instance, in any window, that implements IEncodingDetector.
        /// </summary>
        public static IEncodingDetector IEncodingDetector { get; private set; }

        /// <summary>
        /// Loads the files of Plugins\Paths; a file refused by PluginAssembly (not certified while
        /// third-party plugins are not allowed) or holding no plugin is left out. Plugins listed in
        /// Enabled are enabled, and their saved shortcut keys are registered.
        /// </summary>
        public static void Initialize() {
            var lst = new List<PluginAssembly>();
            string[] enabled = null;
            PluginKey[] keys = null;
            // A missing Plugins key leaves lst empty, so every plugin is dropped and
            // ShortcutKeysCache becomes empty.
            using(RegistryKey rkPlugins = RegistryUtil.OpenUserRoot("Plugins", false)) {
                if(rkPlugins != null) {
                    enabled = Deserialize<string>(rkPlugins, "Enabled");
                    keys = Deserialize<PluginKey>(rkPlugins, "KeyboardShortcuts");
                    using(RegistryKey rkPaths = rkPlugins.OpenSubKey("Paths")) {
                        if(rkPaths != null) {
                            foreach(string valueName in rkPaths.GetValueNames()) {
                                string path = rkPaths.GetValue(valueName) as string;
                                // Empty values and paths already loaded are skipped, with paths
                                // compared case-insensitively, so a file listed under two value
                                // names is loaded once.
                                if(String.IsNullOrEmpty(path) || lst.Any(pa => String.Equals(pa.Path, path, StringComparison.OrdinalIgnoreCase))) {
                                    continue;
                                }
                                try {
                                    // Every file is loaded disabled and enabled below from the
                                    // Enabled list. Only a refusal is caught here; other load
                                    // failures are logged inside PluginAssembly and give null.
                                    PluginAssembly pa = PluginAssembly.CreateFromPath(path, false);
                                    if(pa != null) {
                                        lst.Add(pa);
                                    }
                                }
                                catch(ThirdPartyPluginNotAllowedException ex) {
                                    DebugUtil.AppendToCriticalExceptionLog(ex, "PluginManager.Initialize");
                                }
                            }
                        }
                    }
                }
            }
            foreach(PluginAssembly pa in lst) {
                foreach(PluginInformation pi in pa.PluginInformations) {
                    // An assembly counts as enabled when at least one of its plugins is. For
                    // example, Enabled = {"A+X"} enables plugin X and its assembly but leaves A+Y
                    // disabled.
                    if(enabled != null && enabled.Contains(pi.PluginID)) {
                        pi.Enabled = pa.Enabled = true;
                    }
                }
            }
            // The new list replaces the old one only once it is fully built and its enabled flags
            // are set.
            lstPluginAssemblies = lst;
            var lstKeys = new List<int>();
            if(keys != null) {
                foreach(PluginKey pk in keys) {
                    // The position i in Keys is the action index, so each registered item carries
                    // key, plugin and action index back to the plugin.
                    for(int i = 0; i < pk.Keys.Length; i++) {
                        lstKeys.Add(pk.Keys[i]);
                        KeyboardShortcutManager.Register(new KeyboardShortcutItem(pk.Keys[i], pk.PluginID, i));
                    }
                }
            }
            ShortcutKeysCache = lstKeys.ToArray();
        }

        /// <summary>
        /// Reads a value that RegistryUtil.Serialize wrote: an array, as it is or in binary form.
        /// </summary>
        private static T[] Deserialize<T>(RegistryKey key, string valueName) {
            object value = key.GetValue(valueName);
            // Binary data is deserialized as a whole array. An empty byte array falls through to
            // the cast below and gives null. A value already of array type T, such as a string
            // array when T is string, is returned by that cast; anything else gives null.
            if(value is byte[] buf && buf.Length > 0) {
                try {
                    using(var ms = new MemoryStream(buf)) {
                        return new BinaryFormatter().Deserialize(ms) as T[];
                    }
                }
                catch(Exception ex) {
                    // A value that fails to deserialize is logged and treated as absent, so
                    // startup goes on with no enabled plugins or no keys.
                    DebugUtil.AppendToCriticalExceptionLog(ex, "PluginManager: " + valueName);
                    return null;
                }
            }
            return value as T[];
        }

        /// <summary>
        /// Reloads the plugin files and brings every window of this process up to date; with
        /// fBroadcast the other processes are told to do the same.
        /// </summary>
        public static void RefreshProcess(bool fBroadcast) {
            // Runs first so each window's Refresh works on the reloaded plugin list.
            Initialize();
            foreach(ExplorerManager em in InstanceManager.ExplorerManagerInstances) {
                if(em.PluginManager != null) {
                    // Refresh runs through the window's Invoke, so each window updates its
                    // instances on its own thread.
                    em.Invoke(new Action(em.PluginManager.Refresh));
                }
            }
            if(fBroadcast) {
                // MAKELPARAM packs the Plugins genre in the low word and CommandBarType.All in the
                // high word.
                InstanceManager.SyncProcesses(MessageListenerWindow.MLW_SYNC_COMMANDBAR, MCR.MAKELPARAM((int)CommandBarSyncGenres.Plugins, (int)CommandBarType.All), IntPtr.Zero, true);
            }
        }

        public static bool TryGetPluginInformation(string pluginID, out PluginInformation pluginInformation) {
            pluginInformation = PluginInformations.FirstOrDefault(pi => pi.PluginID == pluginID);
            return pluginInformation != null;
        }

        public static bool TryGetStaticPlugin(string pluginID, out Plugin plugin) {
            lock(dicStaticPlugins) {
                return dicStaticPlugins.TryGetValue(pluginID, out plugin);
            }
        }

        /// <summary>
        /// A failing plugin never takes the host down: its exception is logged with the plugin and
        /// what the host was doing.
        /// </summary>
        public static void HandlePluginException(Exception ex, IntPtr hwnd, string pluginName, string message) {
            DebugUtil.AppendToCriticalExceptionLog(ex, "Plugin \"" + pluginName + "\": " + message);
        }

        /// <summary>
        /// The key was given to another command, so the plugin action loses it and the saved keys
        /// are rewritten.
        /// </summary>
        public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi) {
            using(RegistryKey rkPlugins = RegistryUtil.OpenUserRoot("Plugins", true, true)) {
                PluginKey[] keys = Deserialize<PluginKey>(rkPlugins, "KeyboardShortcuts");
                PluginKey pk = keys == null ? null : keys.FirstOrDefault(k => k.PluginID == ksi.PluginID);
                // The bounds check makes an item whose action index is past the saved array change
                // nothing; writing 0 clears that one key and keeps the other actions at their
                // indices.
                if(pk != null && ksi.Index < pk.Keys.Length) {
                    pk.Keys[ksi.Index] = 0;
                    RegistryUtil.Serialize<PluginKey>(keys, "KeyboardShortcuts", rkPlugins);
                    // The cache is rebuilt from the rewritten arrays, the same way Initialize
                    // builds it.
                    ShortcutKeysCache = keys.SelectMany(k => k.Keys).ToArray();
                }
            }
        }
        #endregion

        #region Window
        /// <summary>
        /// Creates the window's background plugins.
        /// </summary>
        public PluginManager(ExplorerManager explorerManager) {
            this.explorerManager = explorerManager;
            // The server must exist before LoadBackgroundPlugins, because Load opens each plugin
            // through it.
            pluginServer = new PluginServer(explorerManager, this);
            LoadBackgroundPlugins();
        }

        private void LoadBackgroundPlugins() {
            foreach(PluginInformation pi in PluginInformations) {
                // Only the background kinds are created with the window; other enabled plugins
                // wait for a later Load call. Passing null makes Load find the assembly by path.
                if(pi.Enabled && (pi.PluginType == PluginType.Background || pi.PluginType == PluginType.BackgroundMultiple || pi.PluginType == PluginType.Static || pi.PluginType == PluginType.Either)) {
                    Load(pi, null);
                }
            }
        }

        public List<Plugin> Plugins {
            get { return dicPluginInstances.Values.ToList(); }
        }

        public bool TryGetPlugin(string pluginID, out Plugin plugin) {
            return dicPluginInstances.TryGetValue(pluginID, out plugin);
        }

        public bool PluginInstantialized(string pluginID) {
            return dicPluginInstances.ContainsKey(pluginID);
        }

        /// <summary>
        /// Returns the window's instance of the plugin, creating and opening it first if needed. A
        /// static plugin has one instance for the process. Null when it can't be created.
        /// </summary>
        public Plugin Load(PluginInformation pi, PluginAssembly pa) {
            Plugin plugin;
            // An existing instance is returned as it is, so repeated calls never open a plugin
            // twice in one window.
            if(dicPluginInstances.TryGetValue(pi.PluginID, out plugin)) {
                return plugin;
            }
            try {
                // A static plugin already created by another window is only recorded here, not
                // opened again, so its actions and images stay as they were first set.
                if(pi.PluginType == PluginType.Static && TryGetStaticPlugin(pi.PluginID, out plugin)) {
                    dicPluginInstances[pi.PluginID] = plugin;
                    return plugin;
                }
                // The path match is case-insensitive, as in Initialize; a plugin whose file is no
                // longer loaded gives null without an error.
                pa = pa ?? lstPluginAssemblies.FirstOrDefault(a => String.Equals(a.Path, pi.Path, StringComparison.OrdinalIgnoreCase));
                plugin = pa == null ? null : pa.Load(pi.PluginID);
                if(plugin != null) {
                    // Recorded before OpenPlugin so that a failure while opening is undone by the
                    // catch below.
                    dicPluginInstances[pi.PluginID] = plugin;
                    if(pi.PluginType == PluginType.Static) {
                        lock(dicStaticPlugins) {
                            dicStaticPlugins[pi.PluginID] = plugin;
                        }
                    }
                    string[] actions;
                    // Actions are kept only when the plugin gives a non-empty list; otherwise the
                    // shared PluginInformation keeps any earlier list.
                    if(pluginServer.OpenPlugin(plugin.Instance, out actions) && actions != null && actions.Length > 0) {
                        pi.ShortcutKeyActions = actions;
                    }
                    if(plugin.Instance is IBarButton button) {
                        pi.ImageSmall = button.GetImage(false);
                        pi.ImageLarge = button.GetImage(true);
                    }
                    if(plugin.Instance is IEncodingDetector detector) {
                        IEncodingDetector = detector;
                    }
                }
                return plugin;
            }
            catch(Exception ex) {
                // Drops the half-opened instance, so a later Load for this ID creates a new one
                // instead of returning it.
                dicPluginInstances.Remove(pi.PluginID);
                HandlePluginException(ex, explorerManager != null ? explorerManager.ExplorerHandle : IntPtr.Zero, pi.Name, "Loading plugin.");
            }
            return null;
        }

        public void UnloadPluginInstance(string pluginID, EndCode code) {
            Plugin plugin;
            if(dicPluginInstances.TryGetValue(pluginID, out plugin)) {
                // The instance is removed and its events and menu entries are detached before it
                // is closed.
                dicPluginInstances.Remove(pluginID);
                pluginServer.RemoveEvents(plugin.Instance);
                lstMenus.RemoveAll(t => t.Item1 == plugin.Instance);
                // Static instances are not closed here because other windows share them.
                if(plugin.PluginInformation.PluginType != PluginType.Static) {
                    plugin.Close(code);
                }
            }
        }

        /// <summary>
        /// Closes the instances that are no longer enabled and creates the background ones that
        /// now are.
        /// </summary>
        public void Refresh() {
            // Taken once, so the loop does not rebuild the list on every lookup.
            var infos = PluginInformations;
            // Plugins is a copy, so unloading inside the loop does not change the collection being
            // enumerated.
            foreach(Plugin plugin in Plugins) {
                if(!infos.Any(pi => pi.PluginID == plugin.PluginInformation.PluginID && pi.Enabled)) {
                    UnloadPluginInstance(plugin.PluginInformation.PluginID, EndCode.Disabled);
                }
            }
            LoadBackgroundPlugins();
            // Remaining plugins are told that settings changed, with index 0.
            pluginServer.OnSettingsChanged(0);
        }

        /// <summary>
        /// Closes every instance of the window; static ones stay for the other windows.
        /// </summary>
        public void Close() {
            // The keys are copied first because UnloadPluginInstance removes from the dictionary.
            foreach(string pluginID in dicPluginInstances.Keys.ToList()) {
                UnloadPluginInstance(pluginID, EndCode.TabBarDisposed);
            }
            pluginServer.ClearEvents();
            pluginServer.Close();
        }

        public void FireEvent(PluginEventInfo info) {
            try {
                // Event kinds without a case are ignored.
                switch(info.PluginEvents) {
                    case PluginEvents.TabChanged: pluginServer.OnTabChanged(info); break;
                    case PluginEvents.TabAdded: pluginServer.OnTabAdded(info); break;
                    case PluginEvents.TabRemoved: pluginServer.OnTabRemoved(info); break;
                    case PluginEvents.NavigationComplete: pluginServer.OnNavigationComplete(info); break;
                    case PluginEvents.SettingsChanged: pluginServer.OnSettingsChanged(info.Index); break;
                    case PluginEvents.SelectionChanged: pluginServer.OnSelectionChanged(info); break;
                    case PluginEvents.ExplorerStateChanged: pluginServer.OnExplorerStateChanged(info.ExplorerWindowActions); break;
                    case PluginEvents.MouseEnter: pluginServer.OnMouseEnter(info); break;
                    case PluginEvents.PointedTabChanged: pluginServer.OnPointedTabChanged(info); break;
                    case PluginEvents.MouseLeave: pluginServer.OnMouseLeave(info); break;
                    case PluginEvents.MenuRendererChanged: pluginServer.OnMenuRendererChanged(); break;
                    case PluginEvents.ShortcutKeyPressed: pluginServer.OnShortcutKeyPressed(info); break;
                    case PluginEvents.ButtonItemAddedToBar: pluginServer.OnButtonItemAddedToBar(info); break;
                    case PluginEvents.ActiveViewChanged: pluginServer.OnActiveViewChanged(info); break;
                }
            }
            catch(Exception ex) {
                // The plugin that threw is not known here, so "?" stands as its name.
                HandlePluginException(ex, explorerManager.ExplorerHandle, "?", "Event " + info.PluginEvents);
            }
        }

        public void RegisterMenu(IPluginClient pluginClient, MenuType menuType, string menuText, bool fRegister) {
            // Removing first means registering twice keeps one entry, and fRegister false only
            // removes.
            lstMenus.RemoveAll(t => t.Item1 == pluginClient && t.Item2 == menuType && t.Item3 == menuText);
            if(fRegister) {
                lstMenus.Add(Tuple.Create(pluginClient, menuType, menuText));
            }
        }

        public string GetCodebaseFromInstance(IPluginClient instance) {
            Plugin plugin = Plugins.FirstOrDefault(p => p.Instance == instance);
            return plugin == null ? null : plugin.PluginInformation.Path;
        }

        /// <summary>
        /// The item index the next item of a multiple-item plugin gets while the bar is built.
        /// </summary>
        public int IncrementBackgroundMultiple(PluginInformation pi) {
            int index;
            // A missing ID leaves index 0, so the first item gets 0, the next 1, and so on until
            // ClearBackgroundMultiples.
            dicBackgroundMultiples.TryGetValue(pi.PluginID, out index);
            dicBackgroundMultiples[pi.PluginID] = index + 1;
            return index;
        }

        public void ClearBackgroundMultiples() {
            dicBackgroundMultiples.Clear();
        }

        public bool TryGetMultipleOrder(string pluginID, out List<int> order) {
            return dicMultipleOrders.TryGetValue(pluginID, out order);
        }

        public void ClearBackgroundMultipleOrders() {
            dicMultipleOrders.Clear();
        }

        /// <summary>
        /// The first filter plugin that gives an expression for the filter text.
        /// </summary>
        public bool IFilterQueryRegex(string query, out Regex regex) {
            regex = null;
            // Filters are asked in the order of the instance dictionary; one that throws is logged
            // and the next is tried.
            foreach(IFilter filter in Plugins.Select(p => p.Instance).OfType<IFilter>()) {
                try {
                    if(filter.QueryRegex(query, out regex)) {
                        return true;
                    }
                }
                catch(Exception ex) {
                    HandlePluginException(ex, explorerManager.ExplorerHandle, "IFilter", "Querying regex.");
                }
            }
            return false;
        }

        public bool IFilterCoreAvailable {
            get { return Plugins.Any(p => p.Instance is IFilterCore); }
        }

        public bool IFilterCoreIsMatch(IShellFolder shellFolder, IntPtr pidl, Regex regex) {
            // Only the first IFilterCore instance is used; with none, or when it throws, the item
            // does not match.
            IFilterCore core = Plugins.Select(p => p.Instance).OfType<IFilterCore>().FirstOrDefault();
            try {
                return core != null && core.IsMatch(shellFolder, pidl, regex);
            }
            catch(Exception ex) {
                HandlePluginException(ex, explorerManager.ExplorerHandle, "IFilterCore", "Matching item.");
            }
            return false;
        }
        #endregion
    }
}
