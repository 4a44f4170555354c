/*
 * Adds a "dynamic verbs" submenu to the Explorer context menu as an in-process COM shell
 * extension, and runs whichever verb the user picks. The shell calls Initialize with the folder
 * and selection, SetSite with the hosting window, QueryContextMenu to build the menu, and then
 * InvokeCommand with the chosen offset. Command IDs are assigned in the order of ItemMenuCommands
 * or ViewBackgroundMenuCommands, and InvokeCommand turns an offset back into a verb through the
 * matching *Table array, so each pair must list the same commands in the same order. Some verbs
 * are done here directly; the others are posted to the site window as a registered message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PritaNix.Interop;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

namespace PritaNix {
	/// <summary>
	/// The numeric value of each member is posted as wParam of the registered message, so
	/// reordering or inserting members changes what the receiving window sees.
	/// </summary>
	public enum ShellContextMenuVerb {
		Tools, Separator,
		StartRename,
		ComputeHash, SendHashToClipboard, AnlyzeDirectory, EditAttributes,
		CreateSymbolicLink,
		CopyToTab, MoveToTab, LinkInTab,
		CopyToFolder, MoveToFolder, CopyFromFolder, MoveFromFolder, LinkFromFolder,
		SynchronizeFolder,
		CopySkeltonToTab,
		PasteInto,
	}

	/// <summary>
	/// The class is exposed to COM under this fixed CLSID.
	/// </summary>
	[ComVisible(true), Guid("E3953B73-E529-48F2-A934-3593DB7FFB55")]
	public class DynamicVerbInvocation : IObjectWithSite, IShellExtInit, IContextMenu {
		/// <summary>
		/// Holds the site object from SetSite, which is released when SetSite is called with null.
		/// </summary>
		private object site = null;
		/// <summary>
		/// Filled from IOleWindow.GetWindow in SetSite, and used as the target for posted messages
		/// and as the owner of dialogs.
		/// </summary>
		private IntPtr hwndSite = IntPtr.Zero;
		/// <summary>
		/// Holds the selected items' PIDLs extracted in Initialize; CleanUp frees them, and an
		/// empty list means the background menu is shown.
		/// </summary>
		IList<IntPtr> lstSelectedPidls = new List<IntPtr>();
		/// <summary>
		/// Holds a clone of the folder PIDL from Initialize, which CleanUp frees with
		/// CoTaskMemFree.
		/// </summary>
		IntPtr pidlFolder = IntPtr.Zero;

		/// <summary>
		/// hMenuPopup is the submenu inserted into the shell menu and hMenuPopupSub is its nested
		/// Tools popup; both are destroyed in CleanUp.
		/// </summary>
		IntPtr hMenuPopup = IntPtr.Zero, hMenuPopupSub = IntPtr.Zero;

		/// <summary>
		/// Combined flags for the selection, where Directory|File means a mix and 0 means an empty
		/// selection.
		/// </summary>
		[Flags]
		private enum VerbTargetState { Directory = 1, File = 2 }

		#region OnVerbInvoked
		/// <summary>
		/// Dispatches a chosen verb; pntInvoked is only non-empty when the shell passed the
		/// extended invoke structure.
		/// </summary>
		private void OnVerbInvoked(ShellContextMenuVerb verb, Point pntInvoked) {
			switch(verb) {
				case ShellContextMenuVerb.CopyToTab:
				case ShellContextMenuVerb.MoveToTab:
				case ShellContextMenuVerb.LinkInTab:
				case ShellContextMenuVerb.CopyToFolder:
				case ShellContextMenuVerb.MoveToFolder:
					PInvoke.PostMessage(hwndSite, RegisteredMessage.ShellContextmenuHandler, (int)verb, 0);
					break;
				case ShellContextMenuVerb.CopySkeltonToTab:
					// In these two views the work is handed to the site window; from other sources
					// the skeleton copy runs here with a folder dialog.
					if(Source == VerbSource.DefaultView || Source == VerbSource.ExtraView) {
						PInvoke.PostMessage(hwndSite, RegisteredMessage.ShellContextmenuHandler, (int)verb, 0);
						return;
					}
					CopySkeltonTo();
					break;
				case ShellContextMenuVerb.StartRename:
					// The high word of lParam carries 1 for an item menu and 0 for a background
					// menu, so the receiver can tell which selection to act on.
					PInvoke.PostMessage(hwndSite, RegisteredMessage.ShellContextmenuHandler, (int)verb, (int)MCR.MAKELPARAM(0, ItemMenu ? 1 : 0));
					break;
				case ShellContextMenuVerb.PasteInto:
					ShellUtils.PasteInto(lstSelectedPidls, hwndSite);
					break;
				case ShellContextMenuVerb.CopyFromFolder:
				case ShellContextMenuVerb.MoveFromFolder:
				case ShellContextMenuVerb.LinkFromFolder:
					// Background-menu verbs act on the folder that was clicked, not on the
					// selection, and do nothing if that folder is not available.
					using(ShellItem shi = new ShellItem(pidlFolder, false)) {
						if(shi.Available) {
							ShellFileOperation.CopyFrom(shi, hwndSite, EffectFromVerb(verb), null, DialogStringResources);
						}
					}
					break;
				case ShellContextMenuVerb.ComputeHash:
				case ShellContextMenuVerb.SendHashToClipboard:
				case ShellContextMenuVerb.AnlyzeDirectory:
				case ShellContextMenuVerb.EditAttributes:
					PInvoke.PostMessage(hwndSite, RegisteredMessage.ShellContextmenuHandler, (int)verb, (int)MCR.MAKELPARAM(0, ItemMenu ? 1 : 0));
					break;
				// The owner window and point depend on where the menu came from; only the Desktop
				// passes the click point, and unknown sources pass no owner.
				case ShellContextMenuVerb.CreateSymbolicLink: {
						Point pnt = Point.Empty;
						IWin32Window dummyHwnd;
						switch(Source) {
							case VerbSource.EditBox:
							case VerbSource.TravelToolBar:
								dummyHwnd = new Win32Window(ExplorerManager.ThreadExplorerHandle);
								break;
							case VerbSource.Desktop:
								pnt = pntInvoked;
								dummyHwnd = new Win32Window(hwndSite);
								break;
							default:
								dummyHwnd = null;
								break;
						}
						// Only the first selected item's path is used; with no selection the link
						// is created with a null path.
						if(lstSelectedPidls.Count > 0) {
							using(ShellItem shi = new ShellItem(lstSelectedPidls[0], false)) {
								Link.CreateFromPath(shi.Path, dummyHwnd, pnt);
							}
						}
						else {
							Link.CreateFromPath(null, dummyHwnd, pnt);
						}
						break;
					}
			}
		}
		#endregion

		/// <summary>
		/// Asks for a target folder, pre-selecting the browser's current folder when it has a
		/// file-system path, and then copies the folder skeleton of every selected item that has a
		/// path; items without a path are skipped, and cancelling the dialog does nothing.
		/// </summary>
		private void CopySkeltonTo() {
			using(ShellItem shi = currentShellItem())
			using(FolderBrowserDialog dlg = new FolderBrowserDialog()) {
				if(shi.HasPath) {
					dlg.SelectedPath = shi.Path;
				}
				if(dlg.ShowDialog(new Win32Window(hwndSite)) != DialogResult.OK) {
					return;
				}
				foreach(IntPtr pidl in lstSelectedPidls) {
					using(ShellItem si = new ShellItem(pidl, false)) {
						if(si.HasPath) {
							FileOperationHelper.CopyFolderSkelton(si.Path, dlg.SelectedPath, new Win32Window(hwndSite), true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks from the site through IShellBrowser and the active IShellView to the current
		/// folder, and falls back to a ShellItem over IntPtr.Zero if any step fails.
		/// </summary>
		private ShellItem currentShellItem() {
			object psb = null;
			try {
				if(site is _IServiceProvider sp && MCR.SUCCEEDED(sp.QueryService(
					COMGUIDS.SID_SShellBrowser, COMGUIDS.IID_IShellBrowser, out psb))) {
					if(psb is IShellBrowser isb) {
						IShellView psv = null;
						try {
							if(MCR.SUCCEEDED(isb.QueryActiveShellView(out psv))) {
								return new ShellItem(psv.GetCurFolder(), true);
							}
						}
						finally {
							if(psv != null) {
								// The view and the browser are released in finally blocks, so the
								// early return still releases both.
								Marshal.ReleaseComObject(psv);
							}
						}
					}
				}
				return new ShellItem(IntPtr.Zero, true);
			}
			finally {
				if(psb != null) {
					Marshal.ReleaseComObject(psb);
				}
			}
		}

		/// <summary>
		/// Returns the object to its initial state so the next Initialize or menu build starts
		/// empty; it is called at the start of Initialize and when the site is cleared.
		/// </summary>
		private void CleanUp() {
			if(pidlFolder != IntPtr.Zero) {
				PInvoke.CoTaskMemFree(pidlFolder);
				pidlFolder = IntPtr.Zero;
			}
			if(lstSelectedPidls.Count > 0) {
				lstSelectedPidls.FreePidls();
				lstSelectedPidls.Clear();
			}
			if(hMenuPopupSub != IntPtr.Zero) {
				PInvoke.DestroyMenu(hMenuPopupSub);
				hMenuPopupSub = IntPtr.Zero;
			}
			if(hMenuPopup != IntPtr.Zero) {
				PInvoke.DestroyMenu(hMenuPopup);
				hMenuPopup = IntPtr.Zero;
			}
			// offset is reset so that a stale idCmdFirst from an earlier menu is not reused.
			offset = 0;
		}

		/// <summary>
		/// Classifies the selection: folders that are not file-system files count as Directory and
		/// everything else as File, and the loop stops early once both flags are set.
		/// </summary>
		private VerbTargetState GetTargetState() {
			VerbTargetState tstate = (VerbTargetState)0;

			foreach(IntPtr pidl in lstSelectedPidls) {
				using(ShellItem si = new ShellItem(pidl, false)) {
					if(si.IsFolder && !si.IsFileSystemFile) {
						tstate |= VerbTargetState.Directory;
					}
					else {
						tstate |= VerbTargetState.File;
					}
				}
				if(tstate == (VerbTargetState.Directory | VerbTargetState.File)) {
					break;
				}
			}
			return tstate;
		}

		private bool ItemMenu { get; set; }

		/// <summary>
		/// Maps a copy/move/link verb to its file operation; any other verb falls back to Copy.
		/// </summary>
		private static FileOperationVerb EffectFromVerb(ShellContextMenuVerb verb) {
			switch(verb) {
				case ShellContextMenuVerb.CopyToTab:
				case ShellContextMenuVerb.CopyToFolder:
				case ShellContextMenuVerb.CopyFromFolder:
					return FileOperationVerb.Copy;
				case ShellContextMenuVerb.MoveToTab:
				case ShellContextMenuVerb.MoveToFolder:
				case ShellContextMenuVerb.MoveFromFolder:
					return FileOperationVerb.Move;
				case ShellContextMenuVerb.LinkInTab:
				case ShellContextMenuVerb.LinkFromFolder:
					return FileOperationVerb.Link;
				default:
					return FileOperationVerb.Copy;
			}
		}

		#region string resources
		/// <summary>
		/// Loaded on first access and then shared by every instance of the class.
		/// </summary>
		private static string[] menuStringResouces;
		private static string[] MenuStringResources {
			get {
				if(menuStringResouces == null) {
					menuStringResouces = ShellExtHelper.LoadStringResources(true);
				}
				return menuStringResouces;
			}
		}

		private static string[] dialogStringResources;
		private static string[] DialogStringResources {
			get {
				if(dialogStringResources == null) {
					dialogStringResources = ShellExtHelper.LoadStringResources(false);
				}
				return dialogStringResources;
			}
		}
		#endregion

		#region CreatePopupMenu
		/// <summary>
		/// Set to idCmdFirst by QueryContextMenu, and it is the first command ID CreatePopupMenu
		/// hands out.
		/// </summary>
		uint offset;
		/// <summary>
		/// Builds the popup and assigns consecutive IDs from offset; separators and the Tools popup
		/// itself take none. For an item menu, Tools takes offsets 0–5, CopyToTab through PasteInto
		/// take 6–12, and lastID ends at offset+13.
		/// </summary>
		private IntPtr CreatePopupMenu(uint idCmdLast, out uint lastID) {
			IntPtr hMenu = PInvoke.CreatePopupMenu();

			VerbTargetState tstate = GetTargetState();
			// multiItem is true only for more than one selected item, and it greys out
			// SynchronizeFolder.
			bool multiItem = lstSelectedPidls?.Count > 1;

			lastID = offset;
			uint baseID = offset;
			foreach(ShellContextMenuVerb verb in (ItemMenu ? ItemMenuCommands : ViewBackgroundMenuCommands)) {
				switch(verb) {
					case ShellContextMenuVerb.Tools:
						hMenuPopupSub = PInvoke.CreatePopupMenu();
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.Analyze]);
						// The hash verbs are greyed only when every selected item is a directory.
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION | (tstate == VerbTargetState.Directory ? MenuFlags.GRAYED : 0), baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.ComputeHash]);
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION | (tstate == VerbTargetState.Directory ? MenuFlags.GRAYED : 0), baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.SendHashToClipboard]);
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.EditAttributes]);
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.CreateSymbolicLink]);
						PInvoke.InsertMenu(hMenuPopupSub, -1, MenuFlags.BYPOSITION | (multiItem ? MenuFlags.GRAYED : 0), baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.SynchronizeFolder]);
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION | MenuFlags.POPUP, hMenuPopupSub, MenuStringResources[(int)ShellContextMenuResourceIndex.Tools]);
						break;
					case ShellContextMenuVerb.CopyToTab:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.CopyToTab]);
						break;
					case ShellContextMenuVerb.MoveToTab:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.MoveToTab]);
						break;
					case ShellContextMenuVerb.LinkInTab:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.LinkInTab]);
						break;
					case ShellContextMenuVerb.CopyToFolder:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.CopyToFolder]);
						break;
					case ShellContextMenuVerb.MoveToFolder:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.MoveToFolder]);
						break;
					case ShellContextMenuVerb.CopyFromFolder:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.CopyFromFolder]);
						break;
					case ShellContextMenuVerb.MoveFromFolder:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.MoveFromFolder]);
						break;
					case ShellContextMenuVerb.LinkFromFolder:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.LinkFromFolder]);
						break;
					case ShellContextMenuVerb.CopySkeltonToTab:
						// CopySkeltonToTab is enabled only when every selected item is a
						// directory.
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION | (tstate == VerbTargetState.Directory ? 0 : MenuFlags.GRAYED), baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.CopySkeltonToTab]);
						break;
					case ShellContextMenuVerb.PasteInto:
						// PasteInto needs at least one directory and a file drop list on the
						// clipboard. Its shortcut text is added after a tab only when configured,
						// and the length check covers a ShortcutKeys array too short to hold the
						// entry.
						MenuFlags flags = (tstate.HasFlag(VerbTargetState.Directory) && ShellMethods.ClipboardContainsFileDropList(true, true) ? 0 : MenuFlags.GRAYED);
						int hotkey = Config.ShortcutKeys?.Length > (int)KeyShortcutItem.PasteInto ? Config.ShortcutKeys[(int)KeyShortcutItem.PasteInto] : 0;
						var text = KeyShortcuts.Enabled(hotkey) ? "\t" + KeyShortcuts.ToMenuString(hotkey) : string.Empty;
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION | flags, baseID++, MenuStringResources[(int)ShellContextMenuResourceIndex.PasteInto] + text);
						break;
					case ShellContextMenuVerb.Separator:
						PInvoke.InsertMenu(hMenu, -1, MenuFlags.BYPOSITION | MenuFlags.SEPARATOR, IntPtr.Zero, null);
						break;
				}
				lastID = baseID;
				// Building stops once the assigned IDs reach the limit the shell gave.
				if(lastID >= idCmdLast) {
					break;
				}
			}
			return hMenu;
		}

		/// <summary>
		/// Detects whether this extension's submenu caption is already in the menu, so a second
		/// QueryContextMenu on the same menu does not add it twice.
		/// </summary>
		private static bool AlreadyInserted(IntPtr hMenu) {
			int count = PInvoke.GetMenuItemCount(hMenu);
			for(int i = 0; i < count; i++) {
				// The first call with a null buffer returns the length in characters. The buffer
				// is then sized for UTF-16 plus a terminator, for example 10 characters need 22
				// bytes, and the second call passes ret+1 as capacity.
				int ret = PInvoke.GetMenuString(hMenu, i, IntPtr.Zero, 0, (int)MenuFlags.BYPOSITION);
				if(ret > 0) {
					IntPtr buf = Marshal.AllocCoTaskMem((ret * 2) + 2);
					try {
						ret = PInvoke.GetMenuString(hMenu, i, buf, ret + 1, (int)MenuFlags.BYPOSITION);
						if(ret > 0 && Marshal.PtrToStringUni(buf) == MenuStringResources[(int)ShellContextMenuResourceIndex.DynamicMenuItem]) {
							return true;
						}
					}
					finally {
						if(buf != IntPtr.Zero) {
							Marshal.FreeCoTaskMem(buf);
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The order here fixes the command IDs, and ItemMenuCommandsTable must mirror it with the
		/// Tools entries expanded.
		/// </summary>
		private static ShellContextMenuVerb[] ItemMenuCommands => new ShellContextMenuVerb[] {
				ShellContextMenuVerb.Tools, ShellContextMenuVerb.Separator,
				ShellContextMenuVerb.CopyToTab, ShellContextMenuVerb.MoveToTab, ShellContextMenuVerb.LinkInTab,
				ShellContextMenuVerb.Separator,
				ShellContextMenuVerb.CopyToFolder, ShellContextMenuVerb.MoveToFolder,
				ShellContextMenuVerb.Separator,
				ShellContextMenuVerb.CopySkeltonToTab,
				ShellContextMenuVerb.Separator,
				ShellContextMenuVerb.PasteInto
			};

		private static ShellContextMenuVerb[] ViewBackgroundMenuCommands => new ShellContextMenuVerb[] {
				ShellContextMenuVerb.Tools, ShellContextMenuVerb.Separator,
				ShellContextMenuVerb.CopyFromFolder, ShellContextMenuVerb.MoveFromFolder, ShellContextMenuVerb.LinkFromFolder
			};

		/// <summary>
		/// Index = command offset. The first six entries follow the order in which the Tools popup
		/// inserts its items, and the rest follow ItemMenuCommands without separators.
		/// </summary>
		private static ShellContextMenuVerb[] ItemMenuCommandsTable => new ShellContextMenuVerb[] {
				ShellContextMenuVerb.AnlyzeDirectory,
				ShellContextMenuVerb.ComputeHash, ShellContextMenuVerb.SendHashToClipboard, ShellContextMenuVerb.EditAttributes, ShellContextMenuVerb.CreateSymbolicLink, ShellContextMenuVerb.SynchronizeFolder,
				ShellContextMenuVerb.CopyToTab, ShellContextMenuVerb.MoveToTab, ShellContextMenuVerb.LinkInTab,
				ShellContextMenuVerb.CopyToFolder, ShellContextMenuVerb.MoveToFolder,
				ShellContextMenuVerb.CopySkeltonToTab,
				ShellContextMenuVerb.PasteInto
			};

		/// <summary>
		/// Index = command offset, matching ViewBackgroundMenuCommands, where Tools takes 0–5 and
		/// the three folder verbs take 6–8.
		/// </summary>
		private static ShellContextMenuVerb[] ViewBackgroundMenuCommandsTable => new ShellContextMenuVerb[] {
				ShellContextMenuVerb.AnlyzeDirectory,
				ShellContextMenuVerb.ComputeHash, ShellContextMenuVerb.SendHashToClipboard, ShellContextMenuVerb.EditAttributes, ShellContextMenuVerb.CreateSymbolicLink, ShellContextMenuVerb.SynchronizeFolder,
				ShellContextMenuVerb.CopyFromFolder, ShellContextMenuVerb.MoveFromFolder, ShellContextMenuVerb.LinkFromFolder
			};
		#endregion

		#region IShellExtInit and IObjectWithSite members

		/// <summary>
		/// Set in SetSite, and NA makes QueryContextMenu refuse to add anything.
		/// </summary>
		private VerbSource Source { get; set; }

		/// <summary>
		/// Returns E_OUTOFMEMORY if cloning the folder fails, and E_FAIL if the data object yields
		/// no PIDLs. A null data object leaves the selection empty, which selects the background
		/// menu.
		/// </summary>
		public int Initialize(IntPtr pidlFolder, System.Runtime.InteropServices.ComTypes.IDataObject pdtobj, IntPtr hkeyProgID) {
			try {
				CleanUp();
				// Folder
				int ret = 0;
				if(pidlFolder != IntPtr.Zero) {
					this.pidlFolder = PInvoke.ILClone(pidlFolder);
					ret = this.pidlFolder != IntPtr.Zero ? 0 : ShellExtHelper.E_OUTOFMEMORY;
				}
				// Targets
				if(pdtobj != null) {
					var list = pdtobj.ExtractToPidl();
					if(list != null && list.Count > 0) {
						lstSelectedPidls = list;
					}
					else {
						ret = ShellExtHelper.E_FAIL;
					}
				}
				return ret;
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex);
			}
			return ShellExtHelper.E_FAIL;
		}

		/// <summary>
		/// Source is reset to NA on every call and is only raised again when the site window's
		/// class is recognised, the process's main module is Explorer, and, for the Desktop, the
		/// desktop tool window exists. Errors are swallowed and S_OK is always returned.
		/// </summary>
		public int SetSite(object pUnkSite) {
			try {
				// Check whether we are running in Explorer process.
				Source = VerbSource.NA;
				if(site != null && pUnkSite == null) {
					QMarshal.ReleaseComObject(site);
					site = null;
					CleanUp();
				}
				else {
					site = pUnkSite;
					if(site is IOleWindow iow) {
						iow.GetWindow(out hwndSite);
						if(hwndSite != IntPtr.Zero) {
							Source = ShellExtHelper.MakeSourceFromClassName(hwndSite);
							if(Source != VerbSource.NA) {
								using(var process = System.Diagnostics.Process.GetCurrentProcess()) {
									if(!string.Equals(process.MainModule.FileName, QEnvironment.ExplorerPath, StringComparison.OrdinalIgnoreCase)) {
										Source = VerbSource.NA;
									}
									else if(Source == VerbSource.Desktop && !PInvoke.IsWindow(WindowUtil.GetDesktopToolWindow())) {
										Source = VerbSource.NA;
									}
								}
							}
						}
					}
				}
			}
			catch {
			}
			return ShellExtHelper.S_OK;
		}

		/// <summary>
		/// Returns the IUnknown of the stored site, or E_FAIL with a null pointer when there is
		/// none.
		/// </summary>
		public int GetSite(Guid riid, out IntPtr ppvSite) {
			try {
				if(site != null) {
					ppvSite = Marshal.GetIUnknownForObject(site);
					return 0;
				}
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex);
			}
			ppvSite = IntPtr.Zero;
			return ShellExtHelper.E_FAIL;
		}

		#endregion

		#region IContextMenu members

		/// <summary>
		/// Declines when the source is unknown or the submenu is already present. Menus built for
		/// default-only or verbs-only queries get nothing, which is reported as zero items.
		/// </summary>
		public int QueryContextMenu(IntPtr hMenu, int indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags) {
			try {
				if(Source == VerbSource.NA) {
					return ShellExtHelper.E_FAIL;
				}
				if(AlreadyInserted(hMenu)) {
					return ShellExtHelper.E_FAIL;
				}
				if(!uFlags.HasFlag(CMF.DEFAULTONLY) && !uFlags.HasFlag(CMF.VERBSONLY)) {
					if(hMenuPopup != IntPtr.Zero) {
						PInvoke.DestroyMenu(hMenuPopup);
						hMenuPopup = IntPtr.Zero;
					}
					// ItemMenu is set here and read again in InvokeCommand to choose the lookup
					// table, so both must see the same selection.
					ItemMenu = lstSelectedPidls.Count > 0;
					offset = idCmdFirst;
					hMenuPopup = CreatePopupMenu(idCmdLast, out uint lastId);
					if(hMenuPopup != IntPtr.Zero) {
						PInvoke.InsertMenu(hMenu, indexMenu, MenuFlags.BYPOSITION | MenuFlags.POPUP, hMenuPopup, MenuStringResources[(int)ShellContextMenuResourceIndex.DynamicMenuItem]);
						return MCR.MAKE_HRESULT(0, 0, (int)(lastId - idCmdFirst) + 1);
					}
				}
				// 0 inserted menus are identified.
				return MCR.MAKE_HRESULT(0, 0, 0);
			}
			catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex);
			}
			return ShellExtHelper.E_FAIL;
		}

		/// <summary>
		/// Only numeric verbs (offsets from idCmdFirst) are handled, and string verbs return
		/// E_FAIL. The invoke point is read only when cbSize shows the extended structure.
		/// </summary>
		public unsafe int InvokeCommand(void* info) {
			CMINVOKECOMMANDINFO* pci = (CMINVOKECOMMANDINFO*)info;
			if(MCR.IS_INTRESOURCE(pci->lpVerb)) {
				int verb = (int)pci->lpVerb;
				var cmds = ItemMenu ? ItemMenuCommandsTable : ViewBackgroundMenuCommandsTable;
				if(cmds.Length != 0 && verb > -1 && verb < cmds.Length) {
					var pntInvoked = Point.Empty;
					if(pci->cbSize == Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX))) {
						CMINVOKECOMMANDINFOEX* pCIEx = (CMINVOKECOMMANDINFOEX*)info;
						pntInvoked = pCIEx->ptInvoke.ToPoint();
					}
					OnVerbInvoked(cmds[verb], pntInvoked);
					return ShellExtHelper.S_OK;
				}
			}
			return ShellExtHelper.E_FAIL;
		}

		/// <summary>
		/// No help text or canonical verb names are supplied.
		/// </summary>
		public int GetCommandString(IntPtr idCmd, uint uFlags, ref int pwReserved, IntPtr commandstring, uint cch) {
			return ShellExtHelper.E_NOTIMPL;
		}
		#endregion
	}
}
