/*
 * Keeps named groups of shell item ID lists in a case-insensitive dictionary and mirrors it to the
 * Groups registry key under the user root. In that key, each value name is a group or separator in
 * menu order, the value's data is the group's keyboard shortcut, and a subkey with the same name
 * holds the items. Initialize reads this layout, and Save wipes and rewrites it together with the
 * StartUpGroupNames list. Add, Remove, Rename and the list-based Initialize all end in Save, which
 * sets the dirty flags read through IsDirtyFor and can notify other processes. Menu clicks are
 * turned into CommandInfo objects, and group contents can be copied as path text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix
{
    static class GroupManager
    {
        /// <summary>
        /// Keyed by group name using current-culture, case-insensitive comparison, so "Work" and
        /// "work" are the same group; separators are entries whose GroupItemInfo has no items.
        /// </summary>
        static Dictionary<string, GroupItemInfo> dicGroups = new Dictionary<string, GroupItemInfo>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Holds per-object dirty flags; Initialize, Save and SetDirty set them and IsDirtyFor
        /// reads them.
        /// </summary>
        static FlagManager flagManager = new FlagManager();

        /// <summary>
        /// Separators are named with this prefix plus a number counted from 1 in list order, e.g.
        /// Separator1, Separator2.
        /// </summary>
        const string SEPARATORNAME = "Separator";

        /// <summary>
        /// Rebuilds the dictionary from the registry. With fRefreshKeys false, group shortcut
        /// registrations are neither cleared nor added; with fCreateDefaultIfNone false, an empty
        /// result stays empty. An exception is logged and leaves whatever was loaded up to that
        /// point.
        /// </summary>
        public static void Initialize(bool fRefreshKeys = true, bool fCreateDefaultIfNone = true)
        {
            try {
                dicGroups.Clear();
                if(fRefreshKeys) {
                    KeyboardShortcutManager.Clear(KeyboardShortcutType.Group);
                }
                
                using(RegistryKey rootKey = RegistryUtil.OpenUserRoot(false)) {
                    if(rootKey != null) {
                        List<string> lstStartUps = new List<string>();

                        // ユーザー定義の起動グループを取得する
                        var startUpGroupNames = rootKey.GetValue("StartUpGroupNames") as string[];
                        if(startUpGroupNames != null && startUpGroupNames.Length > 0) {
                            lstStartUps.AddRange(startUpGroupNames);
                        }

                        using(RegistryKey groupsKey = rootKey.OpenSubKey("Groups")) {
                            if(groupsKey != null) {
                                // The value names give the group order; a name with a matching
                                // subkey is a group, and a name without one becomes a separator.
                                foreach(string name in groupsKey.GetValueNames()) {
                                    if(name.Length > 0) {
                                        using(RegistryKey groupKey = groupsKey.OpenSubKey(name, false)) {
                                            if(groupKey != null) {
                                                // 要素が0のものはそもそも追加しない
                                                GroupItemInfo gi = GroupItemInfo.FromRegistryKey(groupKey, name);
                                                // A group whose subkey yields no items is dropped
                                                // entirely rather than turned into a separator.
                                                if(gi.Items.Count > 0) {
                                                    dicGroups[name] = gi;
                                                    // The shortcut is the data of the group's value in
                                                    // the Groups key, or 0 when that data can't be read.
                                                    gi.KeyboardShortcut = RegistryUtil.GetValueSafe<int>(groupsKey, name, 0);
                                                    if(fRefreshKeys && gi.KeyboardShortcut != 0) {
                                                        // ショートカット登録
                                                        KeyboardShortcutManager.Register(new KeyboardShortcutItem(gi), false);
                                                    }

                                                    // 起動グループかどうか
                                                    gi.IsStartUp = lstStartUps.Contains(gi.Name);
                                                }
                                            }
                                            else {
                                                // 空の要素を追加(=区切り線)
                                                dicGroups[name] = new GroupItemInfo(name);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Defaults are added only when nothing was loaded, not even a separator;
                // CreateDefaultGroups checks the count itself.
                if(fCreateDefaultIfNone) {
                    CreateDefaultGroups();
                }
                flagManager.SetFlags();
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "GroupManager.Initialize");
            }
        }

        /// <summary>
        /// Replaces every group with the given sequence and saves it. All group shortcut
        /// registrations are cleared first, then registered again only for non-empty items with a
        /// non-zero shortcut.
        /// </summary>
        public static void Initialize(IEnumerable<GroupItemInfo> groupItems, bool fSync)
        {
            dicGroups.Clear();
            KeyboardShortcutManager.Clear(KeyboardShortcutType.Group);

            int separatorNumber = 1;
            foreach(GroupItemInfo item in groupItems) {
                // Empty items are separators and are renamed in order, so two empty items become
                // Separator1 and Separator2 whatever names they had, and their keys never collide.
                if(item.Items.Count == 0) {
                    item.Name = SEPARATORNAME + (separatorNumber++).ToString();
                }
                else if(item.KeyboardShortcut != 0) {
                    // ショートカット登録
                    KeyboardShortcutManager.Register(new KeyboardShortcutItem(item), false);
                }
                // A later item whose name matches an earlier one, ignoring case, replaces it.
                dicGroups[item.Name] = item;
            }

            // 書き戻す
            Save(fSync);
        }

        /// <summary>
        /// Loads once for scripting outside the Explorer process, without touching shortcuts or
        /// creating defaults; later calls do nothing while any entry is loaded.
        /// </summary>
        public static void InitializeForScripting()
        {
            if(dicGroups.Count == 0 && !ScriptingHelper.IsExplorerProcess) {
                Initialize(false, false);
            }
        }

        public static bool TryGet(string groupName, out GroupItemInfo gi)
        {
            gi = null;
            // The null check is needed because Dictionary.TryGetValue throws on a null key; gi
            // stays null on a miss.
            return groupName != null && dicGroups.TryGetValue(groupName, out gi);
        }

        #region Properties

        /// <summary>
        /// Live dictionary values, including separators.
        /// </summary>
        public static IEnumerable<GroupItemInfo> Items
        {
            get { return dicGroups.Values; }
        }

        public static int ItemCount
        {
            get { return dicGroups.Count; }
        }
        /// <summary>
        /// Only non-empty groups qualify, so separators never appear here even if flagged as
        /// start-up.
        /// </summary>
        public static IEnumerable<GroupItemInfo> StartUpGroups
        {
            get { 
                return dicGroups.Values.Where(gi => gi.Items.Count > 0 && gi.IsStartUp); 
            }
        }

        public static bool StartUpExists
        {
            get { 
                return dicGroups.Values.Any(gi => gi.Items.Count > 0 && gi.IsStartUp); 
            }
        }

        //-

        public static string[] GetStartUps()
        {
            // Reads the start-up names directly from the registry, not from the dictionary.
            // Returns an empty array when the key or value is missing or reading fails.
            try {
                using(RegistryKey rootKey = RegistryUtil.OpenUserRoot(false)) {
                    if(rootKey != null) {
                        var value = rootKey.GetValue("StartUpGroupNames") as string[];
                        if(value != null) {
                            return value;
                        }
                    }
                }
            }
            catch(Exception) {
            }
            return new string[0];
        }

        #endregion


        /// <summary>
        /// Stores a non-empty group under a unique name from MakeOriginalName and saves with sync;
        /// an empty group is ignored and nothing is saved.
        /// </summary>
        public static void Add(GroupItemInfo gi)
        {
            if(gi.Items.Count > 0) {
                gi.Name = MakeOriginalName(gi.Name);
                dicGroups[gi.Name] = gi;
                Save(true);
            }
        }

        /// <summary>
        /// Appends the paths' items to the named group, creating the group if needed, and saves.
        /// Names over 128 characters are cut to 128 before the lookup, and paths whose shell item
        /// is not available are skipped. Returns true whenever the group ends up non-empty, which
        /// for an existing group holds even when no new path was added.
        /// </summary>
        public static bool Add(string groupName, string[] paths)
        {
            if(!string.IsNullOrEmpty(groupName) && paths != null && paths.Length != 0) {
                if(groupName.Length > 128) {
                    groupName = groupName.Substring(0, 128);
                }
                GroupItemInfo gi;
                if(!dicGroups.TryGetValue(groupName, out gi)) {
                    gi = new GroupItemInfo(groupName);
                }
                foreach(string path in paths) {
                    using(ShellItem item = new ShellItem(path)) {
                        if(item.Available) {
                            gi.Add(item.IDL, false);
                        }
                    }
                }
                if(gi.Items.Count > 0) {
                    dicGroups[groupName] = gi;
                    Save(true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes by case-insensitive name and saves only when an entry was actually removed.
        /// </summary>
        public static bool Remove(string groupName)
        {
            if(!string.IsNullOrEmpty(groupName) && dicGroups.Remove(groupName)) {
                Save(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends " (2)", " (3)" and so on until the name is free: if "Docs" exists, "Docs (2)" is
        /// tried next. The length check runs on the suffixed name, so a 127-character name that
        /// needs a suffix gives null. Otherwise returns the name actually used.
        /// </summary>
        public static string Rename(GroupItemInfo groupItemInfo, string newName)
        {
            int suffix = 2;
            string freeName = newName;
            while (dicGroups.ContainsKey(freeName))
            {
                freeName = newName + " (" + (suffix++).ToString() + ")";
            }
            newName = freeName;
            if (!string.IsNullOrEmpty(newName) && newName.Length <= 128)
            {
                // The dictionary is copied and refilled in its original key sequence, so the
                // renamed group takes the place of its old key.
                Dictionary<string, GroupItemInfo> dictionary = new Dictionary<string, GroupItemInfo>(dicGroups);
                dicGroups.Clear();
                foreach (string key in dictionary.Keys)
                {
                    if (key == groupItemInfo.Name)
                    {
                        dicGroups[newName] = groupItemInfo;
                        groupItemInfo.Name = newName;
                    }
                    else
                    {
                        dicGroups[key] = dictionary[key];
                    }
                }
                Save(true);
                return newName;
            }
            return null;
        }

        //-

        public static bool IsDirtyFor(object o)
        {
            // Returns the flag the flag manager holds for o.
            return flagManager.GetFlag(o);
        }

        public static void SetDirty()
        {
            flagManager.SetFlags();
        }

        //-

        static string MakeOriginalName(string suggestedName)
        {
            // Truncates to 128 characters, then appends _2, _3 and so on until the name is unused;
            // with "Work" and "Work_2" taken, "Work" becomes "Work_3".
            if(suggestedName.Length > 128) {
                suggestedName = suggestedName.Substring(0, 128);
            }
            string newName = suggestedName;
            int suffix = 2;
            while(dicGroups.ContainsKey(newName)) {
                newName = suggestedName + "_" + (suffix++).ToString();
            }
            return newName;
        }

        /// <summary>
        /// GroupItemInfoのItemsはsaveされないので、Keyboardshortcutは復活しない。
        /// </summary>
        public static void OnReorderFinished(ToolStripItemCollection itemsList)
        {
            // Rewrites only the value list of the Groups key to match the menu's new order; the
            // group subkeys are left as they are.
            using(RegistryKey groupsKey = RegistryUtil.OpenUserRoot("Groups", true, true)) {
                if(groupsKey != null) {
                    groupsKey.DeleteAllValues();

                    //-

                    int separatorNumber = 1;
                    foreach(ToolStripItem mi in itemsList) {
                        // Items with empty text and no Tag become numbered separators with data 0;
                        // other items with empty text are dropped.
                        if(mi.Text.Length == 0) {
                            if(mi.Tag == null) {
                                groupsKey.SetValue(SEPARATORNAME + (separatorNumber++).ToString(), 0);
                            }
                        }
                        else {
                            // Only QMenuItems that carry a GroupItemInfo are written. A group
                            // missing from the menu loses its value, so the reload that follows
                            // skips it, although its subkey remains.
                            QMenuItem qmi = mi as QMenuItem;
                            if(qmi != null && qmi.GroupItemInfo != null) {
                                groupsKey.SetValue(qmi.GroupItemInfo.Name, qmi.GroupItemInfo.KeyboardShortcut);
                            }
                        }
                    }
                }
            }

            // 予め読み込んでおく。
            Initialize(false);
            // After the reload, which keeps the current shortcut registrations, other processes
            // are told to resync.
            InstanceManager.SyncProcesses(32772, IntPtr.Zero, IntPtr.Zero, true);
        }

        /// <summary>
        /// Persists the whole dictionary by deleting every value and subkey under Groups, then
        /// writing each entry in enumeration order. An exception ends the save at that point,
        /// without setting flags or syncing.
        /// </summary>
        public static void Save(bool fSync)
        {
            List<string> lstStartUps = new List<string>();

            try {
                using(RegistryKey groupsKey = RegistryUtil.OpenUserRoot("Groups", true, true)) {
                    if(groupsKey != null) {

                        groupsKey.DeleteAllValues();
                        groupsKey.DeleteAllSubKeyTrees();

                        int separatorNumber = 1;
                        // 順番を保持しながらバックアップ
                        foreach(GroupItemInfo gi in Items) {
                            // A non-empty group gets a value and a subkey. An empty one is a
                            // separator, written as SeparatorN with an empty string and no subkey,
                            // which is how Initialize recognises it.
                            if(gi.Items.Count > 0) {
                                // The value records the shortcut and the group's position; the
                                // subkey with the same name holds its items.
                                groupsKey.SetValue(gi.Name, gi.KeyboardShortcut);

                                using(RegistryKey groupKey = groupsKey.CreateSubKey(gi.Name)) {
                                    if (groupKey != null) {
                                        for (int i = 0; i < gi.Items.Count; i++) {
                                            if (!ShellMethods.IsIDLNullOrEmpty(gi.Items[i])) {
                                                // Item values are named by index, with L appended
                                                // for locked items, e.g. 0, 1L, 2. Empty ID lists
                                                // are skipped, which leaves a gap in the numbering.
                                                string valuename = i.ToString();
                                                if (gi.ItemIsLocked(i)) valuename += "L";
                                                groupKey.SetValue(valuename, gi.Items[i]);
                                            }
                                        }
                                        // IconResource is written only when it has non-whitespace
                                        // text, and Color only when it is not -1.
                                        if (!string.IsNullOrWhiteSpace(gi.IconResource))
                                            groupKey.SetValue("IconResource", gi.IconResource);
                                        if(gi.Color != -1)
                                            groupKey.SetValue("Color", gi.Color);
                                    }
                                }

                                if(gi.IsStartUp) {
                                    lstStartUps.Add(gi.Name);
                                }
                            }
                            else {
                                // 区切り線
                                groupsKey.SetValue(SEPARATORNAME + (separatorNumber++).ToString(), string.Empty);
                            }
                        }
                    }
                }

                // 起動グループの記録
                using(RegistryKey rootKey = RegistryUtil.OpenUserRoot(true)) {
                    if(rootKey != null) {
                        // The list is written even when empty, which clears any earlier start-up
                        // names.
                        rootKey.SetValue("StartUpGroupNames", lstStartUps.ToArray(), RegistryValueKind.MultiString);
                    }
                }

                flagManager.SetFlags();

                if(fSync) {
                    InstanceManager.SyncProcesses(32772, IntPtr.Zero, IntPtr.Zero, true);
                }
            }
            catch(Exception) {
            }
        }

        /// <summary>
        /// Clears a group's shortcut once another item has taken its key combination, both in
        /// memory and in the group's registry value; the subkey's items are untouched. Items
        /// without a GroupItemInfo are ignored.
        /// </summary>
        public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi)
        {
            // 新たに設定されたショートカットに重複するものがあれば0を保存
            var gi = ksi.GroupItemInfo;
            if (gi != null) {
                gi.KeyboardShortcut = 0;
                using(RegistryKey groupsKey = RegistryUtil.OpenUserRoot("Groups", true, true)) {
                    groupsKey.SetValue(gi.Name, 0);
                }
            }
        }

        //-

        public static CommandInfo OnMenuItemClicked(string groupName, MouseButtons mb, TargetView targetViewCommand = TargetView.Default, TargetView targetViewEnv = TargetView.Default)
        {
            // Turns the mouse button, through the group-menu user events, into an action code. For
            // example, code 4 gives the Group command in the second view with NoActivate, 0 keeps
            // the defaults, and any unlisted code yields DoNothing.
            int uev = UserEvents.GetInteractiveValueFrom(mb, UserEvents.GroupMenuClick, UserEvents.GroupMenuMiddleClick,
                                                         null, null, false, false);

            BarCommand command = BarCommand.Group;
            // IgnoreModKeys is always the starting flag; the cases only add to it, except the
            // default case, which replaces it.
            BarCommandOptions options = BarCommandOptions.IgnoreModKeys;
            // The starting target view combines the command's and the environment's requested
            // views; codes 3 to 11 override it.
            TargetView targetView = CommandInvoker.MakeTargetViewFromCommandAndEnvironment(targetViewCommand, targetViewEnv);

            switch(uev) {
                case 1: // Open Group(B)
                    options |= BarCommandOptions.NoActivate;
                    break;
                case 2: // Replace tabs with Group(B)
                    command = BarCommand.ReplaceByGroup;
                    break;
                case 3:
                    targetView = TargetView.Second;
                    break;
                case 4:
                    targetView = TargetView.Second;
                    options |= BarCommandOptions.NoActivate;
                    break;
                case 5:
                    targetView = TargetView.Second;
                    command = BarCommand.ReplaceByGroup;
                    break;
                case 6:
                    targetView = TargetView.Third;
                    break;
                case 7:
                    targetView = TargetView.Third;
                    options |= BarCommandOptions.NoActivate;
                    break;
                case 8:
                    targetView = TargetView.Third;
                    command = BarCommand.ReplaceByGroup;
                    break;
                case 9:
                    targetView = TargetView.Other;
                    break;
                case 10:
                    targetView = TargetView.Other;
                    options |= BarCommandOptions.NoActivate;
                    break;
                case 11:
                    targetView = TargetView.Other;
                    command = BarCommand.ReplaceByGroup;
                    break;
                case 12: // Open Group in Window
                    options |= BarCommandOptions.Window;
                    break;
                case 0:
                    break;
                default:
                    options = BarCommandOptions.DoNothing;
                    break;
            }
            return new CommandInfo(command, groupName, 0) { Options = options, TargetView = targetView };
        }

        //-

        public static void SendToClipboardPaths(IEnumerable<string> groupNames)
        {
            // ファイルリストとして送る
            ShellMethods.SetStringClipboard(StringFromGroups(groupNames), false);
        }

        /// <summary>
        /// Builds one line per path from the named groups' items in order, each line ending in
        /// CRLF. Null or unknown names, unavailable items and items without a file system path are
        /// skipped, and no match gives an empty string.
        /// </summary>
        public static string StringFromGroups(IEnumerable<string> groupNames)
        {
            string result = String.Empty;
            foreach(string groupName in groupNames) {
                GroupItemInfo grInfo;
                if(groupName != null && dicGroups.TryGetValue(groupName, out grInfo)) {
                    foreach(byte[] idList in grInfo.Items) {
                        using(ShellItem shItem = new ShellItem(idList, IntPtr.Zero, ResolveOption.Silent, 200, false)) {
                            if(shItem.Available && shItem.HasPath) {
                                result += shItem.Path + "\r\n";
                            }
                        }
                    }
                }
            }
            return result;
        }

        //-

        /// <summary>
        /// グループIDLリストをregから読み取って返す
        /// </summary>
        /// <param name="groupName">グループ名</param>
        /// <returns>指定のグループIDLを返す。空リストの場合もありえる</returns>
        public static List<ItemIDList> GetIdlsFromGroup(string groupName)
        {
            // Reads the group's subkey directly instead of the dictionary, so it reflects the last
            // save. Every value is tried: non-binary ones such as IconResource and Color give null
            // from the as-cast, and the null and IsValid checks filter them out. A missing key
            // gives an empty list, and an exception gives null.
            try {
                List<ItemIDList> lstIdls = new List<ItemIDList>();
                using (RegistryKey grKey = RegistryUtil.OpenUserRoot(@"Groups\" + groupName, false, false)) {
                    if(grKey != null) {
                        foreach (string valName in grKey.GetValueNames()) {
                            ItemIDList list = (ItemIDList)(grKey.GetValue(valName, null) as byte[]);
                            if (list != null && list.IsValid) {
                                lstIdls.Add(list);
                            }
                        }
                    }
                }
                return lstIdls;
            }
            catch (Exception) { }

            return null;
        }

        //-

        static void CreateDefaultGroups()
        {
            // Runs only on an empty dictionary and adds up to three groups named from the
            // UserInitialization resources, in the order locations, user group, drives.
            if(dicGroups.Count == 0) {
                // 見逃してくれ…！
                GroupItemInfo userInitGrp = new GroupItemInfo(StringResources.Global.UserInitialization[0]);
                using(ShellItem sh = new ShellItem("::{26EE0668-A00A-44D7-9371-BEB064C98683}")) {
                    userInitGrp.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem("::{26EE0668-A00A-44D7-9371-BEB064C98683}\\5\\::{36EEF7DB-88AD-4E81-AD49-0E313F0C35F8}")) {
                    userInitGrp.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem("::{645FF040-5081-101B-9F08-00AA002F954E}")) {
                    userInitGrp.Add(sh.IDL, false);
                }
                // This item is added only when its shell item is available; the other fixed
                // entries are added without a check.
                using (ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\EvbeTec\\Tools\\God mode.{ED7BA470-8E54-465E-825C-99712043E01C}")) {
                    if (sh.Available) {
                        userInitGrp.Add(sh.IDL, false);
                    }
                }
                GroupItemInfo grLocations = new GroupItemInfo(StringResources.Global.UserInitialization[1]);
                using(ShellItem sh = new ShellItem("::{031E4825-7B94-4DC3-B131-E946B44C8DD5}")) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.Personal))) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures))) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic))) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos))) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(Environment.GetFolderPath(Environment.SpecialFolder.Desktop))) {
                    grLocations.Add(sh.IDL, false);
                }
                using(ShellItem sh = new ShellItem(COMGUIDS.FOLDERID_Downloads)) {
                    grLocations.Add(sh.IDL, false);
                }
                GroupItemInfo grDrives = new GroupItemInfo(StringResources.Global.UserInitialization[2]);
                try {
                    // A failure while listing drives keeps the drives added so far, and the drives
                    // group is added only if it has at least one item.
                    foreach(DriveInfo item in DriveInfo.GetDrives()) {
                        using(ShellItem sh = new ShellItem(item.Name)) {
                            grDrives.Add(sh.IDL, false);
                        }
                    }
                }
                catch {
                    // ドライブ情報が不正な場合
                }

                // 3種
                dicGroups.Add(grLocations.Name, grLocations);
                dicGroups.Add(userInitGrp.Name, userInitGrp);
                if(grDrives.Items.Count > 0) {
                    dicGroups.Add(grDrives.Name, grDrives);
                }
            }
        }
    }
}
