/*
 * Keeps an in-memory mirror of the user's launcher entries, which live as registry values under
 * "AppLauncher". Each entry value is a string array of path, arguments, working directory,
 * shortcut key and optionally an icon resource. A value that is not a string array but has a
 * subkey of the same name marks a folder, and it is mirrored as a null entry. Initialize rebuilds
 * the dictionary from the registry or from an edited tree and can re-register keyboard shortcuts.
 * AddFile, Delete and OnReorderFinished write the registry, reload the dictionary and notify other
 * processes. The FlagManager is set after each rebuild so consumers can check IsDirtyFor.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PritaNix {
	internal static class LauncherManager {
		/// <summary>
		/// Maps a top-level display name to its registry array, or to null for a folder; the
		/// contents of folders are never loaded into it.
		/// </summary>
		private static Dictionary<string, string[]> dicUserApps = new Dictionary<string, string[]>();
		private static FlagManager flagManager = new FlagManager();
		private const string SEPARATORNAME = "Separator";

		/// <summary>
		/// With fRefreshKeys the launcher shortcuts are cleared and registered again, including
		/// those inside folders at any depth; any exception is logged instead of thrown.
		/// </summary>
		public static void Initialize(bool fRefreshKeys) {
			try {
				dicUserApps.Clear();
				if(fRefreshKeys) {
					KeyboardShortcutManager.Clear(KeyboardShortcutType.AppLauncher);
				}
				using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher", false, false)) {
					if(rkUser != null) {
						foreach(string itemName in rkUser.GetValueNames()) {
							if(itemName.Length > 0) {
								string[] value = rkUser.GetValue(itemName) as string[];
								if(value != null) {
									// Index 3 holds the shortcut, so arrays of three or fewer
									// elements are skipped entirely and never reach the
									// dictionary.
									if(value.Length > 3) {
										dicUserApps[itemName] = value;
										if(fRefreshKeys) {
											int intKey;
											// A shortcut text that fails to parse, or parses to 0,
											// means the item has no shortcut.
											if(int.TryParse(value[3], out intKey) && intKey != 0) {
												KeyboardShortcutManager.Register(new KeyboardShortcutItem(new MenuItemArguments(value[0], value[1], value[2], intKey, MenuGenre.Application) {
													DisplayName = itemName,
													RegistryKeyPath = rkUser.Name,
												}), false);
											}
										}
									}
								}
								else {
									// A value that is not a string array counts as a folder only
									// when a subkey with that name exists.
									using(RegistryKey rkSub = rkUser.OpenSubKey(itemName)) {
										if(rkSub != null) {
											dicUserApps[itemName] = null;
											if(fRefreshKeys) {
												refreshKeyShortcuts(rkSub);
											}
										}
									}
								}
							}
						}
					}
				}
				flagManager.SetFlags();
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, "LauncherManager.Initialize");
			}
		}

		/// <summary>
		/// Rebuilds from tree nodes without touching the registry; shortcuts are cleared here but
		/// not registered again.
		/// </summary>
		public static void Initialize(TreeNodeCollection nodes) {
			dicUserApps.Clear();
			KeyboardShortcutManager.Clear(KeyboardShortcutType.AppLauncher);
			int i = 1;
			foreach(TreeNode node in nodes) {
				MenuItemArguments margs = node.Tag as MenuItemArguments;
				if(margs != null) {
					if(margs.IsEmpty) {
						// Separators get numbered names such as Separator1 and Separator2 so
						// several can coexist as dictionary keys.
						dicUserApps[SEPARATORNAME + i++] = new string[5] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
					}
					else if(node.Text.Length > 0 && !string.IsNullOrEmpty(margs.Path)) {
						// The node text is the key, so a later node with the same text replaces
						// the earlier entry.
						dicUserApps[node.Text] = new string[] { margs.Path, margs.Argument, margs.WorkingDirectory, margs.KeyShortcut.ToString(), margs.IconResource };
					}
				}
				else if(node.Nodes.Count > 0) {
					// A node without MenuItemArguments in its Tag is kept as a folder only if it
					// has children.
					dicUserApps[node.Text] = null;
				}
			}
			flagManager.SetFlags();
		}

		public static IEnumerable<KeyValuePair<string, string[]>> Items {
			get { return dicUserApps; }
		}

		public static bool ItemExists {
			get { return dicUserApps.Count > 0; }
		}

		/// <summary>
		/// A null name returns false rather than reaching the dictionary lookup.
		/// </summary>
		public static bool TryGet(string name, out string[] value) {
			value = null;
			return name != null && dicUserApps.TryGetValue(name, out value);
		}

		public static bool IsDirtyFor(object o) {
			return flagManager.GetFlag(o);
		}

		public static void SetDirty() {
			flagManager.SetFlags();
		}

		/// <summary>
		/// Recurses through folder subkeys, registering each shortcut with the full name of the key
		/// that holds its value.
		/// </summary>
		private static void refreshKeyShortcuts(RegistryKey rk) {
			if(rk != null) {
				foreach(string itemName in rk.GetValueNames()) {
					if(itemName.Length > 0) {
						var value = rk.GetValue(itemName) as string[];
						if(value != null) {
							int intKey;
							if(value.Length > 3 && int.TryParse(value[3], out intKey) && intKey != 0) {
								KeyboardShortcutManager.Register(new KeyboardShortcutItem(new MenuItemArguments(value[0], value[1], value[2], intKey, MenuGenre.Application) {
									DisplayName = itemName,
									RegistryKeyPath = rk.Name,
								}), false);
							}
						}
						else {
							using(var rkNext = rk.OpenSubKey(itemName)) {
								if(rkNext != null) {
									refreshKeyShortcuts(rkNext);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rewrites the top-level values in the order of itemsList: all values are deleted and
		/// written again, while subkeys stay in place.
		/// </summary>
		public static void OnReorderFinished(ToolStripItemCollection itemsList) {
			using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher", true, true)) {
				if(rkUser != null) {
					rkUser.DeleteAllValues();
					int i = 1;
					string[] arrEmpty = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
					foreach(ToolStripItem tsi in itemsList) {
						// An item with empty text is a separator and is stored as four empty
						// strings under a fresh numbered name.
						if(tsi.Text.Length == 0) {
							rkUser.SetValue(SEPARATORNAME + i++, arrEmpty);
						}
						else {
							string[] entries;
							// Items whose Name is not in the dictionary are dropped; folders are
							// written back as an empty binary value so their subkey still counts
							// as a folder.
							if(dicUserApps.TryGetValue(tsi.Name, out entries)) {
								if(entries == null) {
									rkUser.SetValue(tsi.Name, new byte[0]);
								}
								else if(entries.Length > 3) {
									rkUser.SetValue(tsi.Name, entries);
								}
							}
						}
					}
				}
			}
			// Reloads the dictionary from the rewritten key before telling other processes.
			Initialize(false);
			InstanceManager.SyncProcesses(0x8006, IntPtr.Zero, IntPtr.Zero, true);
		}

		/// <summary>
		/// Only the Explorer process marks itself dirty and updates command bar threads; the
		/// process-wide message is sent in every case.
		/// </summary>
		private static void NotifyChange() {
			if(ScriptingHelper.IsExplorerProcess) {
				flagManager.SetFlags();
				InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableLauncherButton, IntPtr.Zero, 0);
			}
			InstanceManager.SyncProcesses(0x8006, IntPtr.Zero, IntPtr.Zero, true);
		}

		#region public static string AddFile(string[] data, bool fOverwrite)
		/// <summary>
		/// data is name, path, arguments and working directory; backslashes in the name create
		/// nested folders. The method returns the stored name, or null when data is invalid.
		/// </summary>
		public static string AddFile(string[] data, bool fOverwrite) {
			if(data != null && data.Length == 4 && !string.IsNullOrWhiteSpace(data[1])) {
				using(RegistryUtil.OpenUserRoot("AppLauncher", false, true)) {
				}
				string itemName = data[0];
				string path = data[1];
				string args = data[2] ?? string.Empty;
				string dir = data[3] ?? string.Empty;
				if(string.IsNullOrWhiteSpace(itemName)) {
					// An empty name falls back to the file name without extension, e.g. a path
					// ending in app.exe gives "app".
					itemName = PathString.GetFileNameWithoutExtension(path);
				}
				// The limits apply to the whole name, folders included: at most 128 characters and
				// at most eight backslashes.
				if(itemName.Length > 128) {
					throw new NameTooLongException();
				}
				if(itemName.Count(ch => { return ch == '\\'; }) > 8) {
					throw new DirectoryTooDeepException();
				}
				string keyFolderPath = string.Empty;
				string[] dirs = itemName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
				// Create folders one by one
				if(dirs.Length > 1) {
					for(int i = 0; i < dirs.Length - 1; i++) {
						using(RegistryKey rk = RegistryUtil.OpenUserRoot("AppLauncher\\" + keyFolderPath, true, true)) {
							if(rk != null) {
								var valueName = dirs[i];
								var names = rk.GetValueNames();
								int n = 1;
								bool fEmptyBin = false;
								// Suppose "Tools" already exists as an application entry. The loop
								// then renames the folder Tools_1, Tools_2 and so on. It stops
								// early when the clashing value is an empty binary value, because
								// that is an existing folder marker to reuse.
								while(names.Contains(valueName, StringComparer.CurrentCultureIgnoreCase)) {
									if(rk.GetValueKind(valueName) == RegistryValueKind.Binary) {
										var binary = rk.GetValue(valueName) as byte[];
										if(binary != null && binary.Length == 0) {
											fEmptyBin = true;
											break;
										}
									}
									// avoid to overwrite the same name DisplayName value.
									valueName = dirs[i] + "_" + n++;
								}
								// A reused folder already has its marker, so the marker is written
								// only for a new name.
								if(!fEmptyBin) {
									rk.SetValue(valueName, new byte[0]);
								}
								// Later levels open under the chosen name, which may carry a
								// numeric suffix.
								keyFolderPath += valueName + "\\";
							}
						}
					}
				}
				// Create DisplayName value... Always can be created.
				using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher\\" + keyFolderPath, true, true)) {
					if(rkUser != null) {
						string valueName = dirs[dirs.Length - 1];
						// With fOverwrite, an existing value of the same name is replaced;
						// otherwise a suffix is added as for folders.
						if(!fOverwrite) {
							var names = rkUser.GetValueNames();
							int n = 1;
							while(names.Contains(valueName, StringComparer.CurrentCultureIgnoreCase)) {
								// avoid to overwrite the same name DisplayName value.
								valueName = dirs[dirs.Length - 1] + "_" + n++;
							}
						}
						// Each field is cut to 2560 characters, and a new entry never has a
						// shortcut ("0").
						rkUser.SetValue(valueName, new string[4] {
							PathString.LimitLength(path, 2560),
							PathString.LimitLength(args, 2560),
							PathString.LimitLength(dir, 2560),
							"0"
						});
						if(ScriptingHelper.IsExplorerProcess) {
							Initialize(false);
						}
						NotifyChange();
						// keyFolderPath already ends with a backslash, so "Tools\\Editor" returns
						// as Tools, two backslashes, Editor. Delete and Get split with
						// RemoveEmptyEntries, which drops the empty part.
						return keyFolderPath.Length == 0 ? valueName : keyFolderPath + "\\" + valueName;
					}
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Only a string-array value is deleted, so passing a folder name changes nothing and sends
		/// no notification.
		/// </summary>
		public static void Delete(string name) {
			string[] dirs = name.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			string keyFolderPath = string.Empty;
			if(dirs.Length > 1) {
				for(int i = 0; i < dirs.Length - 1; i++) {
					keyFolderPath += dirs[i] + "\\";
				}
			}
			bool fDeleted = false;
			using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher\\" + keyFolderPath, true, true)) {
				if(rkUser != null) {
					var valueName = dirs[dirs.Length - 1];
					var value = rkUser.GetValue(valueName);
					if(value != null && value is string[]) {
						rkUser.DeleteValue(valueName, false);
						fDeleted = true;
					}
				}
			}
			if(fDeleted) {
				// Cleans up parent folders before reloading so the dictionary never shows a folder
				// emptied by this delete.
				deleteEmptyFolderFrom(dirs);
				Initialize(false);
				NotifyChange();
			}
		}

		/// <summary>
		/// The stack pairs each folder name with its parent path, so popping runs from the deepest
		/// folder toward the top. The loop breaks at the first folder for which HasValue is true,
		/// leaving it and all its ancestors in place.
		/// </summary>
		private static void deleteEmptyFolderFrom(string[] dirs) {
			if(dirs.Length > 1) {
				string keyFolderPath = string.Empty;
				var stack = new Stack<Tuple<string, string>>();
				for(int i = 0; i < dirs.Length - 1; i++) {
					stack.Push(new Tuple<string, string>(keyFolderPath, dirs[i]));
					keyFolderPath += dirs[i] + "\\";
				}
				while(stack.Count > 0) {
					var tuple = stack.Pop();
					var folderKeyPath = tuple.Item1;
					var deleteKeyName = tuple.Item2;
					using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher\\" + folderKeyPath, true, false)) {
						if(rkUser != null) {
							if(rkUser.HasValue(deleteKeyName)) {
								break;
							}
							var names = rkUser.GetValueNames();
							if(names.Contains(deleteKeyName, StringComparer.CurrentCultureIgnoreCase) && rkUser.GetValueKind(deleteKeyName) == RegistryValueKind.Binary) {
								rkUser.DeleteValue(deleteKeyName, false);
							}
							// Removes the folder's empty binary marker together with its subkey.
							rkUser.DeleteSubKeyTree(deleteKeyName, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns only path, arguments and working directory. Null means the name is missing or
		/// not a string array, as with a folder.
		/// </summary>
		public static string[] Get(string name) {
			var dirs = name.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			string keyFolderPath = string.Empty;
			for(int i = 0; i < dirs.Length - 1; i++) {
				keyFolderPath += dirs[i] + "\\";
			}
			using(RegistryKey rkUser = RegistryUtil.OpenUserRoot("AppLauncher\\" + keyFolderPath, false, false)) {
				if(rkUser != null) {
					var value = rkUser.GetValue(dirs[dirs.Length - 1]) as string[];
					if(value != null && value.Length >= 3) {
						return new[] { value[0], value[1], value[2] };
					}
				}
			}
			return null;
		}

		/// <summary>
		/// When another item takes this shortcut, the stored key in the registry is reset to "0".
		/// The full key path and the display name recorded at registration locate the value.
		/// </summary>
		public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi) {
			var margs = ksi.MenuItemArguments;
			if(margs != null && !string.IsNullOrEmpty(margs.RegistryKeyPath) && !string.IsNullOrEmpty(margs.DisplayName)) {
				var value = Registry.GetValue(margs.RegistryKeyPath, margs.DisplayName, null) as string[];
				if(value != null && value.Length > 3) {
					value[3] = "0";
					Registry.SetValue(margs.RegistryKeyPath, margs.DisplayName, value);
				}
			}
		}
	}
}
