/*
 * Keeps the recent tab history in memory behind a reader-writer lock and mirrors it under the
 * RecentlyClosed registry key, with timestamps under the same index names in its Optional subkey.
 * The AddOn entry points filter by the SaveRecentTabWhen setting. Add then stamps the logs,
 * appends them and calls Save under the write lock, and Remove and Clear follow the same pattern.
 * Save writes only when the list is dirty and saving is enabled, and can then notify other command
 * bars and processes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix
{
    static class RecentTabManager
    {
        /// <summary>
        /// Duplicate handling, capacity and the dirty flag live on this list; Save relies on
        /// IsDirty to skip writing when nothing changed.
        /// </summary>
        static UniqueList<LogData> lstRecentTabs = new UniqueList<LogData>();
        static ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Reloads the list from the registry. With fLock set, the write lock is held for the whole
        /// reload.
        /// </summary>
        public static void Initialize(bool fClear, bool fLock = false, bool fUpdateMaxCapacity = false)
        {
            if (fLock)
                rwLock.EnterWriteLock();
            try
            {
                lstRecentTabs.Clear();
                lstRecentTabs.NoUnique = Config.Bool(Scts.RecentTabAllowDuplication);
                if (fUpdateMaxCapacity)
                {
                    using (RegistryKey rootKey = RegistryUtil.OpenUserRoot(false))
                    {
                        if (rootKey != null)
                        {
                            // RecentTabMax defaults to 32 and is passed through Config.EnsureRange
                            // with 128 and 1 as bounds.
                            lstRecentTabs.MaxCapacity = Config.EnsureRange(RegistryUtil.GetValueSafe<int>(rootKey, "RecentTabMax", 32), 128, 1);
                        }
                    }
                }

                // fClear deletes the saved values without reading them; the values in the Optional
                // subkey are left.
                if (fClear)
                {
                    using (RegistryKey key = RegistryUtil.OpenUserRoot("RecentlyClosed", true, false))
                    {
                        if (key != null)
                        {
                            key.DeleteAllValues();
                        }
                    }
                }
                else if (Config.Bool(Scts.SaveRecentTab))
                {
                    try
                    {
                        using (RegistryKey key = RegistryUtil.OpenUserRoot("RecentlyClosed", false, false))
                        {
                            if (key != null)
                            {
                                using (RegistryKey expansionKey = key.OpenSubKey("Optional"))
                                {
                                    foreach (var valueName in key.GetValueNames())
                                    {
                                        // Values are read in registry value-name order, and
                                        // non-binary or empty ID lists are skipped.
                                        if (key.GetValue(valueName) is byte[] idl && !ShellMethods.IsIDLNullOrEmpty(idl))
                                        {
                                            var log = new LogData(idl);
                                            if (expansionKey != null)
                                            {
                                                var ticks = RegistryUtil.GetValueSafe<long>(expansionKey, valueName, 0L);
                                                // Ticks outside the DateTime range would make the
                                                // constructor throw, so such timestamps are ignored
                                                // and the log keeps the DateTime it was created
                                                // with.
                                                if (DateTime.MinValue.Ticks <= ticks && ticks <= DateTime.MaxValue.Ticks)
                                                {
                                                    log.DateTime = new DateTime(ticks);
                                                }
                                            }
                                            lstRecentTabs.Add(log);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Loading is not a change, so the dirty flag is reset even if reading
                        // failed.
                        lstRecentTabs.IsDirty = false;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                if (fLock)
                    rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns a new Locker over the shared lock on each call; Items hands out the live list
        /// without locking.
        /// </summary>
        public static Locker ReadLocker
        {
            get { return new Locker(rwLock, false); }
        }

        public static IEnumerable<LogData> Items
        {
            get { return lstRecentTabs; }
        }

        public static int ItemCount
        {
            get { return lstRecentTabs.Count; }
        }

        public static int MaxCapacity
        {
            get { return lstRecentTabs.MaxCapacity; }
            set { lstRecentTabs.MaxCapacity = value; }
        }

        public static void AddOnClose(IEnumerable<LogData> logs, bool fSync, IntPtr hwndExcluded, TargetView viewSource = TargetView.Default)
        {
            // SaveRecentTabWhen is read as bits: 0 records only on close, the 1 bit on open and
            // the 2 bit on navigation, so a value of 3 records on open and navigation but not on
            // close.
            if(Config.Get(Scts.SaveRecentTabWhen) == 0) {
                Add(logs, fSync, hwndExcluded, viewSource);
            }
        }

        public static void AddOnOpen(IEnumerable<LogData> logs, TargetView viewSource = TargetView.Default)
        {
            if((Config.Get(Scts.SaveRecentTabWhen) & 1) != 0) {
                Add(logs, true, IntPtr.Zero, viewSource);
            }
        }

        public static void AddOnNavigation(LogData log, TargetView viewSource = TargetView.Default)
        {
            // Navigation is skipped while F20 is held, since GetAsyncKeyState returns a negative
            // value when the key is down.
            if((Config.Get(Scts.SaveRecentTabWhen) & 2) != 0 && PInvoke.GetAsyncKeyState(System.Windows.Forms.Keys.F20) >= 0) {
                Add(new[] { log }, true, IntPtr.Zero, viewSource);
            }
        }

        static void Add(IEnumerable<LogData> logs, bool fSync, IntPtr hwndExcluded, TargetView viewSource)
        {
            // Logs from the default view are ignored while the current Explorer is rooted.
            if(viewSource == TargetView.Default && ExplorerManager.CurrentExplorerIsRooted) {
                return;
            }
            if(Config.Bool(Scts.SaveRecentTab)) {
                rwLock.EnterWriteLock();
                try {
                    // Every log in one call gets the same timestamp; null and empty logs are
                    // skipped.
                    var now = DateTime.Now;
                    foreach(var log in logs) {
                        if(log != null && !log.IsEmpty) {
                            log.DateTime = now;
                            lstRecentTabs.Add(log);
                        }
                    }
                    // Save runs while the write lock is still held, as it does in Remove and
                    // Clear.
                    Save(fSync, hwndExcluded);
                }
                finally {
                    rwLock.ExitWriteLock();
                }
            }
        }

        public static void Remove(IEnumerable<LogData> logs)
        {
            rwLock.EnterWriteLock();
            try {
                foreach(LogData log in logs) {
                    lstRecentTabs.Remove(log);
                }
                Save(true, IntPtr.Zero);
            }
            finally {
                rwLock.ExitWriteLock();
            }
        }

        public static void Clear()
        {
            rwLock.EnterWriteLock();
            try {
                lstRecentTabs.Clear();
                Save(true, IntPtr.Zero);
            }
            finally {
                rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Every caller here holds the write lock. IsDirty is cleared before writing, so a failed
        /// write is not retried until the list changes again. Entries are stored under index names
        /// 0, 1 and so on, with empty ID lists skipped, and the same index in Optional holds the
        /// DateTime ticks as a QWORD.
        /// </summary>
        static void Save(bool fSync, IntPtr hwndExcluded)
        {
            if(lstRecentTabs.IsDirty && Config.Bool(Scts.SaveRecentTab)) {
                lstRecentTabs.IsDirty = false;
                try {
                    using(RegistryKey key = RegistryUtil.OpenUserRoot("RecentlyClosed", true, true)) {
                        if (key != null) {
                            key.DeleteAllValues();

                            using (RegistryKey expansionKey = key.CreateSubKey("Optional")) {
                                expansionKey?.DeleteAllValues();

                                for (int i = 0; i < lstRecentTabs.Count; i++) {
                                    LogData log = lstRecentTabs[i];
                                    if (!ShellMethods.IsIDLNullOrEmpty(log.IDL)) {
                                        key.SetValue(i.ToString(), log.IDL);
                                        expansionKey?.SetValue(i.ToString(), log.DateTime.Ticks, RegistryValueKind.QWord);
                                    }
                                }
                            }
                        }
                    }
                    if(fSync) {
                        // 別インスタンスに投げる。
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentTabButton, hwndExcluded, 0);
                        InstanceManager.SyncProcesses(32773, IntPtr.Zero, IntPtr.Zero, true);
                    }
                }
                catch(Exception) {
                }
            }
        }

        /// <summary>
        /// Changes the duplicate policy without taking the lock or reloading the list.
        /// </summary>
        public static void RefreshAllowDuplication()
        {
            lstRecentTabs.NoUnique = Config.Bool(Scts.RecentTabAllowDuplication);
        }
    }
}
