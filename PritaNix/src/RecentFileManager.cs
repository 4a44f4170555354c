/*
 * Keeps two bounded recent-file lists and mirrors them in the "RecentFiles" registry key. One list
 * holds general items; the other holds .exe files when the separate-exe option is on. Entries are
 * string arrays whose first element is the path. UpdateRecentFileLog turns shell item ID lists
 * into such entries and passes them to Add, which sorts them into the lists and saves under the
 * write lock. Save writes only when a list is dirty, then notifies command bars and other
 * processes and sets the FlagManager. Readers hold ReadLocker while enumerating Items or ExeItems.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

namespace PritaNix {
	internal static class RecentFileManager {
		/// <summary>
		/// Duplicates are judged by a case-insensitive comparer; the default caps are 32 general
		/// entries and 24 exe entries.
		/// </summary>
		private static UniqueList<string[]> lstRecentFiles = new UniqueList<string[]>(RecentFileListComparer.CaseInsensitiveComparer, 32);
		private static UniqueList<string[]> lstRecentFiles_EXE = new UniqueList<string[]>(RecentFileListComparer.CaseInsensitiveComparer, 24);
		private static FlagManager flagManager = new FlagManager();
		private static ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim();
		
		/// <summary>
		/// fLock takes the write lock, so callers already holding it pass false. fUpdateMaxCapacity
		/// reloads both caps from the registry through Config.EnsureRange with bounds 128 and 1.
		/// fClear empties the registry key instead of loading it.
		/// </summary>
		public static void Initialize(bool fClear, bool fLock = false, bool fUpdateMaxCapacity = false) {
			if(fLock) {
				rwLock.EnterWriteLock();
			}
			try {
				lstRecentFiles.Clear();
				lstRecentFiles_EXE.Clear();
				if(fUpdateMaxCapacity) {
					using(RegistryKey rkUser = RegistryUtil.OpenUserRoot(false)) {
						if(rkUser != null) {
							lstRecentFiles.MaxCapacity = Config.EnsureRange(RegistryUtil.GetValueSafe(rkUser, "RecentFileMax", 32), 128, 1);
							lstRecentFiles_EXE.MaxCapacity = Config.EnsureRange(RegistryUtil.GetValueSafe(rkUser, "RecentFileMax_Exe", 24), 128, 1);
						}
					}
				}
				if(fClear) {
					using(RegistryKey key = RegistryUtil.OpenUserRoot("RecentFiles", true, false)) {
						if(key != null) {
							key.DeleteAllValues();
						}
					}
				}
				else if(Config.Get(Scts.SaveRecentFile) == 1) {
					try {
						bool fSeparate = Config.Get(Scts.SaveRecentFileExeFileSeparate) > 0;
						using(RegistryKey key = RegistryUtil.OpenUserRoot("RecentFiles", false, false)) {
							if(key != null) {
								foreach(string itemName in key.GetValueNames()) {
									string[] data = key.GetValue(itemName) as string[];
									if(data != null && data.Length > 0 && !string.IsNullOrEmpty(data[0])) {
										if(fSeparate && data[0].EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) {
											lstRecentFiles_EXE.Add(data);
										}
										else {
											lstRecentFiles.Add(data);
										}
									}
								}
							}
						}
					}
					finally {
						// Loading is not a change, so the dirty flags are reset even if reading
						// throws.
						lstRecentFiles.IsDirty = false;
						lstRecentFiles_EXE.IsDirty = false;
					}
				}
				flagManager.SetFlags();
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, "RecentFileManager.Initialize");
			}
			finally {
				if(fLock) {
					rwLock.ExitWriteLock();
				}
			}
		}

		public static Locker ReadLocker {
			get { return new Locker(rwLock, false); }
		}

		/// <summary>
		/// Yields from the last index to the first without taking the lock itself; callers hold
		/// ReadLocker.
		/// </summary>
		public static IEnumerable<string[]> Items {
			get { 
				for(int i = lstRecentFiles.Count - 1; i >= 0; i--) {
					yield return lstRecentFiles[i];
				}
			}
		}

		public static IEnumerable<string[]> ExeItems {
			get {
				for(int i = lstRecentFiles_EXE.Count - 1; i >= 0; i--) {
					yield return lstRecentFiles_EXE[i];
				}
			}
		}

		public static int ItemCount(bool fExe) {
			return fExe ? lstRecentFiles_EXE.Count : lstRecentFiles.Count;
		}

		public static int MaxCapacity {
			get { return lstRecentFiles.MaxCapacity; }
			set { lstRecentFiles.MaxCapacity = value; }
		}

		public static int ExeMaxCapacity {
			get { return lstRecentFiles_EXE.MaxCapacity; }
			set { lstRecentFiles_EXE.MaxCapacity = value; }
		}

		public static bool IsDirtyFor(object o) {
			return flagManager.GetFlag(o);
		}

		/// <summary>
		/// Does nothing when SaveRecentFile is 0 or below; excluded paths, including null or empty
		/// ones, are skipped.
		/// </summary>
		public static void Add(IEnumerable<string[]> arrPathAndArgs) {
			if(Config.Get(Scts.SaveRecentFile) > 0) {
				rwLock.EnterWriteLock();
				try {
					bool fSeparate = Config.Get(Scts.SaveRecentFileExeFileSeparate) > 0;
					foreach(string[] entries in arrPathAndArgs) {
						if(!IsExcludedPath(entries[0])) {
							if(fSeparate && entries[0].EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) {
								lstRecentFiles_EXE.Add(entries);
							}
							else {
								lstRecentFiles.Add(entries);
							}
						}
					}
					Save();
				}
				finally {
					rwLock.ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Each entry is removed from both lists because it may sit in either one.
		/// </summary>
		public static void Remove(IEnumerable<string[]> arrPathAndArgs) {
			rwLock.EnterWriteLock();
			try {
				foreach(var v in arrPathAndArgs) {
					lstRecentFiles.Remove(v);
				}
				foreach(var v in arrPathAndArgs) {
					lstRecentFiles_EXE.Remove(v);
				}
				Save();
			}
			finally {
				rwLock.ExitWriteLock();
			}
		}

		public static void Clear() {
			rwLock.EnterWriteLock();
			try {
				lstRecentFiles.Clear();
				lstRecentFiles_EXE.Clear();
				Save();
			}
			finally {
				rwLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The flags are reset before writing, so a write that throws is silently dropped and not
		/// retried by the next Save.
		/// </summary>
		private static void Save() {
			if(lstRecentFiles.IsDirty || lstRecentFiles_EXE.IsDirty) {
				lstRecentFiles.IsDirty = false;
				lstRecentFiles_EXE.IsDirty = false;
				try {
					if(Config.Get(Scts.SaveRecentFile) == 1) {
						using(RegistryKey key = RegistryUtil.OpenUserRoot("RecentFiles", true, true)) {
							if(key != null) {
								key.DeleteAllValues();
								int index = 0;
								for(int n = 0; n < lstRecentFiles.Count; n++) {
									// General entries take names 0 to n-1 and exe entries follow.
									// On the next load they are split again by extension.
									key.SetValue(index.ToString(), lstRecentFiles[n], RegistryValueKind.MultiString);
									index++;
								}
								for(int n = 0; n < lstRecentFiles_EXE.Count; n++) {
									key.SetValue(index.ToString(), lstRecentFiles_EXE[n], RegistryValueKind.MultiString);
									index++;
								}
							}
						}
					}
					InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentFileButton, IntPtr.Zero, 0);
					InstanceManager.SyncProcesses(0x8007, IntPtr.Zero, IntPtr.Zero, true);
					flagManager.SetFlags();
				}
				catch(Exception) {
				}
			}
		}

		#region public static void UpdateRecentFileLog(IList<byte[]> idls) {...}
		/// <summary>
		/// Each ID list is wrapped in a ShellItem. Links are resolved silently with a 200 limit;
		/// when the target is usable, the link's own path is recorded rather than the target's.
		/// </summary>
		public static void UpdateRecentFileLog(IList<byte[]> idls) {
			var listSpecifiedPath = new List<string>();
			foreach(var p in idls) {
				using(var si = new ShellItem(p, false)) {
					if(si.Available) {
						if(si.IsLink) {
							using(var siTarget = si.ResolveLink(IntPtr.Zero, ResolveOption.Silent, 200)) {
								// Same test as for plain items: the item must not be a folder,
								// unless it is a stream that is not a file-system ancestor.
								if(siTarget.Available && (!siTarget.IsFolder || siTarget.IsStream && !siTarget.IsFileSystemAncestor)) {
									if(si.HasPath) {
										listSpecifiedPath.Add(si.Path);
										// A link with a usable target records the link's own path
										// and then moves on to the next item in idls.
										continue;
									}
								}
							}
						}
						if(!si.IsFolder || (si.IsStream && !si.IsFileSystemAncestor)) {
							if(si.HasPath) {
								listSpecifiedPath.Add(si.Path);
							}
						}
					}
				}
			}
			if(listSpecifiedPath.Count != 0) {
				// All entries from one call share the same tick count as their fifth element; the
				// middle three fields stay empty.
				string time = DateTime.Now.Ticks.ToString();
				var arrPathAndArgs = new string[listSpecifiedPath.Count][];
				for(int i = 0; i < listSpecifiedPath.Count; i++) {
					arrPathAndArgs[i] = new[] {
								listSpecifiedPath[i], 
								string.Empty,
								string.Empty,
								string.Empty,
								time
							};
				}
				Add(arrPathAndArgs);
			}
		}
		#endregion

		/// <summary>
		/// Paths starting with this fixed shell prefix are never recorded.
		/// </summary>
		public static bool IsExcludedPath(string path) {
			return string.IsNullOrEmpty(path) || path.StartsWith("::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}\\Provider\\", StringComparison.OrdinalIgnoreCase);
		}

	}
}
