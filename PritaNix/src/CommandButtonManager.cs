/*
 * Keeps the command buttons of three bars (first horizontal, second horizontal, vertical) and a
 * pool of unplaced buttons, along with user-given display names keyed by volume serial number.
 * Initialize clears everything, reloads each list from per-bar registry subkeys, registers every
 * keyboard shortcut in each button tree, reloads the volume-name cache, and then fills empty bars
 * with default buttons. Save writes the same layout back: each bar is serialized under its own
 * read lock, and the pool and volume cache follow. Lookups by ID and persistent ID walk the button
 * trees depth-first. Shortcut refresh and persistent-ID generation also live here.
 */
using Microsoft.Win32;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace PritaNix
{
    /// <summary>
    /// Static, so these lists and locks are process-wide shared state; callers reach the live lists
    /// through the Items properties and guard each bar with the matching Enter/Release lock pair.
    /// </summary>
    internal static class CommandButtonManager
    {
        /// <summary>
        /// Buttons of the first horizontal bar in display order. Order is kept on save because
        /// subkeys are written with indexes starting at 1.
        /// </summary>
        private static List<CommandButtonInfo> lstHorz1 = new List<CommandButtonInfo>();
        private static List<CommandButtonInfo> lstHorz2 = new List<CommandButtonInfo>();
        private static List<CommandButtonInfo> lstVert = new List<CommandButtonInfo>();
        /// <summary>
        /// Buttons not placed on any bar. They are loaded, saved and searched by persistent ID, but
        /// FindByID and PluginItems never look here.
        /// </summary>
        private static List<CommandButtonInfo> lstPool = new List<CommandButtonInfo>();
        /// <summary>
        /// One lock per bar. The pool and the volume dictionary have no lock of their own. Each
        /// lock uses the default no-recursion policy, so a thread must not enter the same bar's
        /// lock twice.
        /// </summary>
        private static ReaderWriterLockSlim rwLock1st = new ReaderWriterLockSlim();
        private static ReaderWriterLockSlim rwLock2nd = new ReaderWriterLockSlim();
        private static ReaderWriterLockSlim rwLockVrt = new ReaderWriterLockSlim();
        /// <summary>
        /// Maps a volume serial number to the user's display name for it. In the registry the
        /// relation is stored inverted: the value name is the display name and the DWORD data is
        /// the serial number.
        /// </summary>
        public static Dictionary<int, string> dicVolumeDisplayNames = new Dictionary<int, string>();

        private const int BUTTONINDEX_PLUGIN = 0x00010000;
        private const int APPLAUNCHERDATA_LEN = 3;

        public static void Initialize()
        {
            // Every failure in loading is logged as critical and swallowed. A partial load leaves
            // whatever lists were already filled, and CreateDefaultButtons is skipped.
            try
            {
                lstHorz1.Clear();
                lstHorz2.Clear();
                lstVert.Clear();
                lstPool.Clear();
                dicVolumeDisplayNames.Clear();
                // Old command-button shortcuts are dropped before reloading so that each button
                // loaded below registers its own shortcuts exactly once.
                KeyboardShortcutManager.Clear(KeyboardShortcutType.CommandButton);

                using (var rk = RegistryUtil.OpenUserRoot(writable: false))
                {
                    if (rk != null)
                    {
                        // Read with a default of 100 when the value is absent, then passed through
                        // Config.EnsureRange with 1024 and 32 as its bounds.
                        Config.SearchBoxWidth = Config.EnsureRange(RegistryUtil.GetValueSafe(rk, "SearchBoxWidth", 100), 1024, 32);
                    }
                }

                // create: true makes the Commands key exist even on first run. Any of the four bar
                // subkeys may still be missing, and each missing one is simply skipped.
                using (var rkButtons = RegistryUtil.OpenUserRoot("Commands", writable: false, create: true))
                {
                    if (rkButtons != null)
                    {
                        using (var rk = rkButtons.OpenSubKey("Horizontal1st", false))
                        {
                            if (rk != null)
                            {
                                foreach (var cbiName in rk.GetSubKeyNames())
                                {
                                    using (var rkCBI = rk.OpenSubKey(cbiName))
                                    {
                                        // Each subkey holds one serialized button. The null second
                                        // argument is passed because these are top-level entries.
                                        var cbi = new CommandButtonInfo(rkCBI, null);
                                        lstHorz1.Add(cbi);
                                        // Shortcuts of nested sub-items are registered too, not
                                        // only the top-level button's.
                                        RegisterShortcutKeyTree(cbi);
                                    }
                                }
                            }
                        }
                        using (var rk = rkButtons.OpenSubKey("Horizontal2nd", false))
                        {
                            if (rk != null)
                            {
                                foreach (var cbiName in rk.GetSubKeyNames())
                                {
                                    using (var rkCBI = rk.OpenSubKey(cbiName))
                                    {
                                        var cbi = new CommandButtonInfo(rkCBI, null);
                                        lstHorz2.Add(cbi);
                                        RegisterShortcutKeyTree(cbi);
                                    }
                                }
                            }
                        }
                        using (var rk = rkButtons.OpenSubKey("Vertical", false))
                        {
                            if (rk != null)
                            {
                                foreach (var cbiName in rk.GetSubKeyNames())
                                {
                                    using (var rkCBI = rk.OpenSubKey(cbiName))
                                    {
                                        var cbi = new CommandButtonInfo(rkCBI, null);
                                        lstVert.Add(cbi);
                                        RegisterShortcutKeyTree(cbi);
                                    }
                                }
                            }
                        }
                        using (var rk = rkButtons.OpenSubKey("Pool", false))
                        {
                            if (rk != null)
                            {
                                foreach (string cbiName in rk.GetSubKeyNames())
                                {
                                    using (var rkCBI = rk.OpenSubKey(cbiName))
                                    {
                                        var cbi = new CommandButtonInfo(rkCBI, null);
                                        lstPool.Add(cbi);
                                        RegisterShortcutKeyTree(cbi);
                                    }
                                }
                            }
                        }
                    }
                }
                // CreateUserRoot creates the key when absent, so enumerating it needs no null
                // check here.
                using (var rkVolumeCache = RegistryUtil.CreateUserRoot(@"Volatile\VolumeCache"))
                {
                    foreach (var strName in rkVolumeCache.GetValueNames())
                    {
                        // The unnamed default value is skipped because an empty name cannot serve
                        // as a display name.
                        if (strName.Length > 0)
                        {
                            // -1 is both the fallback and the skip marker. A value that cannot be
                            // read as a number is ignored, and a serial stored as -1 can never be
                            // restored. When two names carry the same serial, the one enumerated
                            // later wins.
                            int value = RegistryUtil.GetValueSafe(rkVolumeCache, strName, -1);
                            if (value != -1)
                            {
                                dicVolumeDisplayNames[value] = strName;
                            }
                        }
                    }
                }
                // Runs after loading so that defaults are added only to bars that came back empty.
                CreateDefaultButtons();
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex, "CommandButtonManager.Initialize");
            }
        }

        /// <summary>
        /// Fills empty bars with a starting layout. All exceptions are swallowed, so a failure
        /// part-way leaves whatever buttons were added before it.
        /// </summary>
        private static void CreateDefaultButtons()
        {
            try
            {
                // The first bar gets its defaults independently of the other bars. Nothing in this
                // branch writes to the registry.
                if (lstHorz1.Count == 0)
                {
                    lstHorz1.AddRange(new[]
                    {
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Group),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.RecentTab),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.RecentFile),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.AppLauncher),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.NewWindow),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Clone),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.CloseCurrent),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.CloseWindow),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.CloseLeft),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.CloseRight),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.FilterBox),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.MiscTool),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.WindowTopMost),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.GoUpOne),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Option),
                        CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator),
                    });
                    // Scripting-command buttons are identified by numeric CommandID. They carry a
                    // localized caption from UserInitialization and an icon given as a "path,
                    // index" resource string.
                    var cbiOpenSidePanel = new CommandButtonInfo()
                    {
                        Type = CommandType.ScriptingCommand,
                        CommandID = 121,
                        DisplayText = StringResources.Global.UserInitialization[5],
                        IconResource = "\"%SystemRoot%\\system32\\SHELL32.dll\", 133",
                        TargetView = TargetView.None
                    };
                    // Toggles one named bar. Its single sub-item, built next, is a different
                    // scripting command applied to the same bar name.
                    var cbiToggleSecondBar = new CommandButtonInfo()
                    {
                        Type = CommandType.ScriptingCommand,
                        CommandID = 38,
                        TextLabelEnabled = false,
                        DisplayText = StringResources.Global.UserInitialization[3],
                        IconResource = "\"%SystemRoot%\\system32\\SHELL32.dll\", 256",
                        Arguments = new[] { "SecondViewBar", "!%#1%" }
                    };
                    var cbiSecondBarOption = new CommandButtonInfo()
                    {
                        Type = CommandType.ScriptingCommand,
                        CommandID = 41,
                        Arguments = new[] { "SecondViewBar" },
                    };
                    cbiToggleSecondBar.SubItems = new List<CommandButtonInfo>() { cbiSecondBarOption };
                    var cbiToggleThirdBar = new CommandButtonInfo()
                    {
                        Type = CommandType.ScriptingCommand,
                        CommandID = 38,
                        TextLabelEnabled = false,
                        DisplayText = StringResources.Global.UserInitialization[4],
                        IconResource = "\"%SystemRoot%\\system32\\SHELL32.dll\", 252",
                        Arguments = new[] { "ThirdViewBar", "!%#1%" }
                    };
                    var cbiThirdBarOption = new CommandButtonInfo()
                    {
                        Type = CommandType.ScriptingCommand,
                        CommandID = 41,
                        Arguments = new[] { "ThirdViewBar" },
                    };
                    cbiToggleThirdBar.SubItems = new List<CommandButtonInfo>() { cbiThirdBarOption };

                    lstHorz1.Add(cbiOpenSidePanel);
                    lstHorz1.Add(cbiToggleSecondBar);
                    lstHorz1.Add(cbiToggleThirdBar);
                }
                // The second bar and the vertical bar get defaults only when both are empty, so a
                // user who has customized either one keeps their layout.
                if (lstHorz2.Count == 0 && lstVert.Count == 0)
                {
                    // The known-folder items are added only when the shell reports them available.
                    // The item opened by parsing-name string further down is added without that
                    // check.
                    using (var ls = new ShellItem(COMGUIDS.FOLDERID_UsersLibraries))
                    {
                        if (ls.Available)
                        {
                            lstHorz2.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                            lstVert.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                        }
                    }
                    using (var ls = new ShellItem(COMGUIDS.FOLDERID_ComputerFolder))
                    {
                        if (ls.Available)
                        {
                            lstHorz2.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                            lstVert.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                        }
                    }
                    using (var ls = new ShellItem(@"::{26EE0668-A00A-44D7-9371-BEB064C98683}"))
                    {
                        lstHorz2.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                        lstVert.Add(CommandButtonInfo.FromIDL(ls, null, false, false));
                    }

                    // App-launcher data is three strings: the path with environment variables
                    // still unexpanded, an empty argument string, and a working-directory string.
                    lstHorz2.Add(CommandButtonInfo.FromAppLauncherRaw(new[] { @"%windir%\system32\cmd.exe", "", "%cd%" }));
                    lstVert.Add(CommandButtonInfo.FromAppLauncherRaw(new[] { @"%windir%\system32\cmd.exe", "", "%cd%" }));
                    if (GroupManager.ItemCount > 0)
                    {
                        // The last group registered in GroupManager becomes a button. The same
                        // CommandButtonInfo instance is placed in both lists, so changing it
                        // through one bar also changes it on the other.
                        var gi = GroupManager.Items.LastOrDefault();
                        if (gi != null)
                        {
                            var cbiLast = CommandButtonInfo.FromGroupName(gi.Name);
                            lstHorz2.Add(cbiLast);
                            lstVert.Add(cbiLast);
                        }
                    }
                    // Persisting happens only when this second branch runs. Here the defaults for
                    // all bars and the pool are written, and then the configuration is saved.
                    Save(CommandBarType.All);
                    Config.Save();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Recursive, depth-first: the button's own shortcut is registered first, then those of
        /// each sub-item. A shortcut of 0 means none and is skipped.
        /// </summary>
        private static void RegisterShortcutKeyTree(CommandButtonInfo cbi)
        {
            if (cbi.KeyboardShortcut != 0)
            {
                KeyboardShortcutManager.Register(new KeyboardShortcutItem(cbi.KeyboardShortcut, cbi), false);
            }
            if (cbi.SubItems != null)
            {
                foreach (var cbiSub in cbi.SubItems)
                {
                    RegisterShortcutKeyTree(cbiSub);
                }
            }
        }

        /// <summary>
        /// types is a flag set selecting which bars to rewrite. The pool and the volume cache are
        /// rewritten on every call, whatever flags are passed.
        /// </summary>
        public static void Save(CommandBarType types)
        {
            try
            {
                using (var rkButtons = RegistryUtil.CreateUserRoot("Commands"))
                {
                    // Each bar is rewritten under its own read lock, so edits made under that
                    // bar's write lock cannot interleave with enumeration. A failure in one bar is
                    // swallowed and the remaining bars are still written.
                    if (types.HasFlag(CommandBarType.Horizontal1st))
                    {
                        try
                        {
                            EnterReadLock(CommandBarType.Horizontal1st);
                            using (var rkHorz1 = rkButtons.CreateSubKey("Horizontal1st"))
                            {
                                // Old entries are removed first so that a list that shrank leaves
                                // no stale numbered subkeys behind. The 1-based index supplies the
                                // key each button is written under.
                                rkHorz1.DeleteAllSubKeyTrees();
                                int index = 1;
                                foreach (var cbi in lstHorz1)
                                {
                                    cbi.SerializeToRegistry(rkHorz1, index++);
                                }
                            }
                        }
                        catch (Exception) { }
                        finally
                        {
                            ReleaseReadLock(CommandBarType.Horizontal1st);
                        }
                    }
                    if (types.HasFlag(CommandBarType.Horizontal2nd))
                    {
                        try
                        {
                            EnterReadLock(CommandBarType.Horizontal2nd);
                            using (var rkHorz2 = rkButtons.CreateSubKey("Horizontal2nd"))
                            {
                                rkHorz2.DeleteAllSubKeyTrees();
                                int index = 1;
                                foreach (var cbi in lstHorz2)
                                {
                                    cbi.SerializeToRegistry(rkHorz2, index++);
                                }
                            }
                        }
                        catch (Exception) { }
                        finally
                        {
                            ReleaseReadLock(CommandBarType.Horizontal2nd);
                        }
                    }
                    if (types.HasFlag(CommandBarType.Vertical))
                    {
                        try
                        {
                            EnterReadLock(CommandBarType.Vertical);
                            using (var rkVrt = rkButtons.CreateSubKey("Vertical"))
                            {
                                rkVrt.DeleteAllSubKeyTrees();
                                int index = 1;
                                foreach (var cbi in lstVert)
                                {
                                    cbi.SerializeToRegistry(rkVrt, index++);
                                }
                            }
                        }
                        catch (Exception) { }
                        finally
                        {
                            ReleaseReadLock(CommandBarType.Vertical);
                        }
                    }
                    // The pool is written without taking any lock.
                    try
                    {
                        using (var rkPool = rkButtons.CreateSubKey("Pool"))
                        {
                            rkPool.DeleteAllSubKeyTrees();
                            int index = 1;
                            foreach (var cbi in lstPool)
                            {
                                cbi.SerializeToRegistry(rkPool, index++);
                            }
                        }
                    }
                    catch (Exception) { }
                }
                using (var rkVolumeCache = RegistryUtil.CreateUserRoot(@"Volatile\VolumeCache"))
                {
                    // All values are cleared before rewriting, so serials removed from the
                    // dictionary through UpdateVolumeSerialNumber disappear from the registry as
                    // well.
                    rkVolumeCache.DeleteAllValues();
                    foreach (int num in dicVolumeDisplayNames.Keys)
                    {
                        // Inverse of the load in Initialize: the display name becomes the value
                        // name and the serial number is stored as its DWORD data.
                        rkVolumeCache.SetValue(dicVolumeDisplayNames[num], num, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the live list itself rather than a copy. Callers that change it should hold the
        /// write lock for Horizontal1st and call Save afterwards.
        /// </summary>
        public static IList<CommandButtonInfo> Items1st { get { return lstHorz1; } }

        public static IList<CommandButtonInfo> Items2nd { get { return lstHorz2; } }

        public static IList<CommandButtonInfo> VerticalItems { get { return lstVert; } }

        public static IList<CommandButtonInfo> PooledItems { get { return lstPool; } }

        /// <summary>
        /// Only top-level plugin buttons of the three bars are yielded. Sub-items and pooled
        /// buttons are not included. The query is lazy, so it enumerates the lists when iterated,
        /// not when the property is read.
        /// </summary>
        public static IEnumerable<CommandButtonInfo> PluginItems
        {
            get
            {
                return lstHorz1.Where(cbi => cbi.Type == CommandType.PlugIn)
                    .Concat(lstHorz2.Where(cbi => cbi.Type == CommandType.PlugIn))
                    .Concat(lstVert.Where(cbi => cbi.Type == CommandType.PlugIn));
            }
        }

        public static IEnumerable<CommandButtonInfo> AllItems
        {
            // Top-level buttons of all three bars followed by the pool, enumerated lazily in that
            // order.
            get { return ((IEnumerable<CommandButtonInfo>)lstHorz1).Concat(lstHorz2).Concat(lstVert).Concat(lstPool); }
        }

        /// <summary>
        /// Returns the stored seed and writes seed + 1 back, so successive calls produce 1, 2, 3
        /// and so on; a stored 5, for example, returns 5 and leaves 6. A stored 0 is treated as 1.
        /// If the key cannot be opened or anything throws, 1 is returned and nothing is written.
        /// </summary>
        private static int IncrementPersistentIDSeed()
        {
            try
            {
                using (RegistryKey rk = RegistryUtil.OpenUserRoot("Commands", true, true))
                {
                    if (rk != null)
                    {
                        int seed = RegistryUtil.GetValueSafe(rk, "PersistentIDSeed", 1);
                        if (seed == 0)
                        {
                            seed = 1;
                        }
                        rk.SetValue("PersistentIDSeed", seed + 1);
                        return seed;
                    }
                }
            }
            catch (Exception) { }
            return 1;
        }

        /// <summary>
        /// The seed fills the bits from 16 upward and the low 16 bits come from a Random seeded
        /// with that same seed, so one seed always yields the same ID. For example, seed 3 gives
        /// 0x0003xxxx, where xxxx is the first Next() value masked to 16 bits.
        /// </summary>
        public static int CreatePersistentID()
        {
            int seedValue = IncrementPersistentIDSeed();
            var rnd = new Random(seedValue);
            int id = (seedValue << 16) | (rnd.Next() & 0xFFFF);
            // -1 and -2 are never returned; either one is replaced by -10.
            if (id == -1 || id == -2)
            {
                id = -10;
            }
            return id;
        }

        /// <summary>
        /// Tests bit n of b, counting from the least significant bit. For b = 0x05, n = 0 and n = 2
        /// give true, and n = 1 gives false.
        /// </summary>
        public static bool GetBool(byte b, int n)
        {
            return ((b & (1 << n)) != 0);
        }

        /// <summary>
        /// Builds buttons from an older bar layout in which each named value is one item, and the
        /// value's registry kind selects how it is read. lstShowText supplies text-label flags by
        /// position among the items actually produced.
        /// </summary>
        private static IEnumerable<CommandButtonInfo> createItemsFromOldVersatileBar(RegistryKey rkItems, List<bool> lstShowText)
        {
            var lst = new List<CommandButtonInfo>();
            var dicIconResource = new Dictionary<string, string>();
            using (var rkIconResource = rkItems.OpenSubKey("IconResource", false))
            {
                if (rkIconResource != null)
                {
                    // Icon resources sit under a separate subkey, matched to items by value name.
                    // Empty or non-string entries are dropped.
                    foreach (var valueName in rkIconResource.GetValueNames())
                    {
                        var value = rkIconResource.GetValue(valueName) as string;
                        if (!String.IsNullOrEmpty(value))
                        {
                            dicIconResource[valueName] = value;
                        }
                    }
                }
            }
            foreach (var strValueName in rkItems.GetValueNames())
            {
                if (strValueName.Length > 0)
                {
                    string path;
                    int index;
                    // Only the path part of the parsed icon resource is kept. The icon index is
                    // parsed but discarded.
                    Graphic.TryParseIconResourceToPathIndex(dicIconResource.GetValueOrDefault(strValueName), out path, out index);
                    var cbi = new CommandButtonInfo();
                    cbi.DisplayText = strValueName;
                    // Indexed by lst.Count, not by value order, so skipped values do not use up a
                    // flag. Items beyond the end of lstShowText get false. For example, with flags
                    // {true, false} the third produced item gets false.
                    cbi.TextLabelEnabled = lstShowText.Count > lst.Count ? lstShowText[lst.Count] : false;
                    cbi.IconResource = path;
                    // Binary holds an item ID list, String a group name, MultiString app-launcher
                    // data and DWord a separator. Values of any other kind are ignored.
                    switch (rkItems.GetValueKind(strValueName))
                    {
                        case RegistryValueKind.Binary:
                            var idl = rkItems.GetValue(strValueName) as byte[];
                            if (ShellMethods.IsIDLNullOrEmpty(idl))
                            {
                                // continue here moves on to the next value name of the foreach, so
                                // an empty ID list produces no button.
                                continue;
                            }
                            cbi.Type = CommandType.File;
                            cbi.IDL = idl;
                            lst.Add(cbi);
                            break;
                        case RegistryValueKind.String:
                            var strGroupName = rkItems.GetValue(strValueName) as string;
                            if (String.IsNullOrEmpty(strGroupName))
                            {
                                continue;
                            }
                            cbi.Type = CommandType.Group;
                            cbi.GroupNames = strGroupName.AsArray();
                            lst.Add(cbi);
                            break;
                        case RegistryValueKind.MultiString:
                            var oldAppLauncherItemValue = parseOldVersatileBarAppLauncherItemValue(rkItems.GetValue(strValueName) as string[]);
                            if (oldAppLauncherItemValue == null)
                            {
                                continue;
                            }
                            cbi.Type = CommandType.File;
                            cbi.Path = oldAppLauncherItemValue[0];
                            // The launcher's second and third strings become the button's two
                            // arguments.
                            cbi.Arguments = new[] { oldAppLauncherItemValue[1], oldAppLauncherItemValue[2] };
                            lst.Add(cbi);
                            break;
                        case RegistryValueKind.DWord:
                            // A new separator replaces cbi, so the value's display text and icon
                            // are not carried over.
                            lst.Add(CommandButtonInfo.FromBuiltinID(BuiltinCommandID.Separator));
                            break;
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Accepts exactly APPLAUNCHERDATA_LEN (3) strings. The first names a launcher subkey under
        /// the current user and the second names a multi-string value inside it. The third is not
        /// read here.
        /// </summary>
        public static string[] parseOldVersatileBarAppLauncherItemValue(string[] strsAppLaucherData)
        {
            if ((strsAppLaucherData != null) && (strsAppLaucherData.Length == APPLAUNCHERDATA_LEN))
            {
                var strAppLauncher = strsAppLaucherData[0];
                using (var rkAppLauncher = Registry.CurrentUser.OpenSubKey($@"Software\Zenrabex\EvbeTec\AppLauncher\{strAppLauncher}"))
                {
                    if (rkAppLauncher != null)
                    {
                        var arrAppData = rkAppLauncher.GetValue(strsAppLaucherData[1], null) as string[];
                        if ((arrAppData != null) && (arrAppData.Length > 0) && !String.IsNullOrEmpty(arrAppData[0]))
                        {
                            // Always returns three strings, with missing or null trailing entries
                            // replaced by empty strings. For example, a stored {"a.exe"} becomes
                            // {"a.exe", "", ""}. A null or empty first entry yields null, as does
                            // any missing key or value.
                            return new List<String>() { arrAppData[0], (arrAppData.Length > 1) ? (arrAppData[1] ?? String.Empty) : String.Empty, (arrAppData.Length > 2) ? (arrAppData[2] ?? String.Empty) : String.Empty }.ToArray();
                        }
                    }
                }
            }
            return null;
        }

        private static bool DefaultTextLabelEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Searches the first bar, then the second, then the vertical bar, and returns the first
        /// match or null. The pool is not searched. With fRemove the match is removed from
        /// whichever list directly holds it, which may be a sub-item list.
        /// </summary>
        public static CommandButtonInfo FindByID(int id, bool fRemove = false)
        {
            var cbi = findCore(lstHorz1, id, fRemove);
            if (cbi == null)
            {
                cbi = findCore(lstHorz2, id, fRemove);
                if (cbi == null)
                {
                    cbi = findCore(lstVert, id, fRemove);
                }
            }
            return cbi;
        }

        /// <summary>
        /// Same search as above, also reporting the top-level bar where the button was found, even
        /// when the match is a nested sub-item. barType stays 0 when nothing matches.
        /// </summary>
        public static CommandButtonInfo FindByID(int id, bool fRemove, out CommandBarType barType)
        {
            barType = 0;
            var cbi = findCore(lstHorz1, id, fRemove);
            if (cbi != null)
            {
                barType = CommandBarType.Horizontal1st;
            }
            else
            {
                cbi = findCore(lstHorz2, id, fRemove);
                if (cbi != null)
                {
                    barType = CommandBarType.Horizontal2nd;
                }
                else
                {
                    cbi = findCore(lstVert, id, fRemove);
                    if (cbi != null)
                    {
                        barType = CommandBarType.Vertical;
                    }
                }
            }
            return cbi;
        }

        /// <summary>
        /// Depth-first in list order: the sub-items of each earlier entry are searched before later
        /// siblings are compared. A nested match can therefore be returned even when a later
        /// top-level entry has the same ID.
        /// </summary>
        private static CommandButtonInfo findCore(IList<CommandButtonInfo> lst, int id, bool fRemove)
        {
            int index = -1;
            for (int i = 0; i < lst.Count; i++)
            {
                var cbi = lst[i];
                if (cbi.ID == id)
                {
                    index = i;
                    break;
                }
                if ((cbi.SubItems != null) && (cbi.SubItems.Count > 0))
                {
                    var find = findCore(cbi.SubItems, id, fRemove);
                    if (find != null)
                    {
                        return find;
                    }
                }
            }
            // Removal happens only at the level where the ID matched, because nested matches
            // return out of the recursive call, which has already removed them.
            if (index != -1)
            {
                var cbi = lst[index];
                if (fRemove)
                {
                    lst.RemoveAt(index);
                }
                return cbi;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Never removes, and only searches the pool and its sub-items.
        /// </summary>
        public static CommandButtonInfo FindInPool(int id)
        {
            return findCore(lstPool, id, false);
        }

        /// <summary>
        /// Searches the three bars and then the pool, depth-first within each. The first button
        /// whose PersistentID matches wins.
        /// </summary>
        public static CommandButtonInfo FindByPersistentID(int persistentID)
        {
            var cbi = findByPIDCore(lstHorz1, persistentID);
            if (cbi == null)
            {
                cbi = findByPIDCore(lstHorz2, persistentID);
                if (cbi == null)
                {
                    cbi = findByPIDCore(lstVert, persistentID);
                    if (cbi == null)
                    {
                        cbi = findByPIDCore(lstPool, persistentID);
                    }
                }
            }
            return cbi;
        }

        /// <summary>
        /// Any button with sub-items is descended into as soon as its own PersistentID fails to
        /// match, before its later siblings are checked.
        /// </summary>
        private static CommandButtonInfo findByPIDCore(IList<CommandButtonInfo> lst, int pID)
        {
            foreach (var cbi in lst)
            {
                if (cbi.PersistentID == pID)
                {
                    return cbi;
                }
                if (cbi.SubItems != null)
                {
                    var find = findByPIDCore(cbi.SubItems, pID);
                    if (find != null)
                    {
                        return find;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each single bar reads its own frozen setting. Any other value, including the pool or a
        /// combined flag set, returns false.
        /// </summary>
        public static bool IsOwnerFrozen(CommandBarType barType)
        {
            if (barType == CommandBarType.Horizontal1st)
            {
                return Config.Bool(Scts.CommandBar_Frozen1st);
            }
            if (barType == CommandBarType.Horizontal2nd)
            {
                return Config.Bool(Scts.CommandBar_Frozen2nd);
            }
            return (barType == CommandBarType.Vertical) && Config.Bool(Scts.CommandBar_FrozenVrt);
        }

        /// <summary>
        /// Called when another shortcut takes over this key combination. The button loses its
        /// shortcut, and every bar is saved so the loss persists.
        /// </summary>
        public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi)
        {
            ksi.CommandButtonInfo.KeyboardShortcut = 0;
            Save(CommandBarType.All);
        }

        /// <summary>
        /// Commits a pending shortcut edit when KeyChanged is set and always clears the temporary
        /// value. It then registers the resulting shortcut and recurses into sub-items. count is
        /// increased once for each button in the tree that ends up with a shortcut.
        /// </summary>
        public static void RefreshCommandButtonInfoKey(CommandButtonInfo cbi, ref int count)
        {
            if (cbi.KeyChanged)
            {
                cbi.KeyboardShortcut = cbi.TemporaryKeyboardShortcut;
                cbi.KeyChanged = false;
            }
            cbi.TemporaryKeyboardShortcut = 0;
            if (cbi.KeyboardShortcut != 0)
            {
                count++;
                KeyboardShortcutManager.Register(new KeyboardShortcutItem(cbi.KeyboardShortcut, cbi), true);
            }
            if (cbi.SubItems != null)
            {
                foreach (var cbiSub in cbi.SubItems)
                {
                    RefreshCommandButtonInfoKey(cbiSub, ref count);
                }
            }
        }

        /// <summary>
        /// A null or empty name removes the entry. Changes stay in memory until the next Save
        /// rewrites the volume cache.
        /// </summary>
        public static void UpdateVolumeSerialNumber(int volumeSN, string strNewName)
        {
            if (!string.IsNullOrEmpty(strNewName))
                dicVolumeDisplayNames[volumeSN] = strNewName;
            else
                dicVolumeDisplayNames.Remove(volumeSN);
        }

        /// <summary>
        /// Returns null when no display name is stored for the serial number.
        /// </summary>
        public static string GetUserVolumeLableFromSerialNumber(int volumeSN)
        {
            if (dicVolumeDisplayNames.TryGetValue(volumeSN, out string strName))
            {
                return strName;
            }
            return null;
        }

        /// <summary>
        /// Only the three single-bar values take a lock. Any other value, such as a combined flag
        /// set, does nothing. Every Enter must be paired with the matching Release for the same bar
        /// value.
        /// </summary>
        public static void EnterReadLock(CommandBarType barType)
        {
            switch (barType)
            {
                case CommandBarType.Horizontal1st:
                    rwLock1st.EnterReadLock();
                    return;
                case CommandBarType.Horizontal2nd:
                    rwLock2nd.EnterReadLock();
                    return;
                case CommandBarType.Vertical:
                    rwLockVrt.EnterReadLock();
                    return;
            }
        }

        public static void ReleaseReadLock(CommandBarType barType)
        {
            switch (barType)
            {
                case CommandBarType.Horizontal1st:
                    rwLock1st.ExitReadLock();
                    return;
                case CommandBarType.Horizontal2nd:
                    rwLock2nd.ExitReadLock();
                    return;
                case CommandBarType.Vertical:
                    rwLockVrt.ExitReadLock();
                    return;
            }
        }

        /// <summary>
        /// A writer on one bar does not block readers or writers of the other bars, since each bar
        /// has its own lock.
        /// </summary>
        public static void EnterWriteLock(CommandBarType barType)
        {
            switch (barType)
            {
                case CommandBarType.Horizontal1st:
                    rwLock1st.EnterWriteLock();
                    return;
                case CommandBarType.Horizontal2nd:
                    rwLock2nd.EnterWriteLock();
                    return;
                case CommandBarType.Vertical:
                    rwLockVrt.EnterWriteLock();
                    return;
            }
        }

        public static void ReleaseWriteLock(CommandBarType barType)
        {
            switch (barType)
            {
                case CommandBarType.Horizontal1st:
                    rwLock1st.ExitWriteLock();
                    return;
                case CommandBarType.Horizontal2nd:
                    rwLock2nd.ExitWriteLock();
                    return;
                case CommandBarType.Vertical:
                    rwLockVrt.ExitWriteLock();
                    return;
            }
        }
    }
}
