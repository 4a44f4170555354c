/*
 * Handles the desktop list view's keyboard shortcuts, icon and background clicks, and the
 * subfolder tips shown over its items. PerformDefaultKey and the three click handlers each turn an
 * input into a small integer and switch on it to call shell, clipboard, folder-opening or desktop
 * commands. Click handlers first check whether that integer is a persistent ID and, if so, fire
 * the bound user event instead of a built-in action. The subDirTip, ghostTip and
 * timerDropHighlight objects are created lazily on first use and then reused. The subDirIndex and
 * itemIndexDROPHILITED fields are shared with the hide methods, which reset them to -1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using BOOL = System.Boolean;
using BOOLBYTE = System.Byte;
using BYTE = System.Byte;
using DWORD = System.UInt32;
using HANDLE = System.IntPtr;
using HIMAGELIST = System.IntPtr;
using HKL = System.IntPtr;
using HMENU = System.IntPtr;
using HWND = System.IntPtr;
using INT = System.Int32;
using INT_PTR = System.IntPtr;
using LPARAM = System.IntPtr;
using LPITEMIDLIST = System.IntPtr;
using LPVOID = System.IntPtr;
using LPWSTR = System.String;
using LRESULT = System.IntPtr;
using SRESULT = System.Int32;
using UINT = System.UInt32;
using ULONG = System.UInt32;
using WPARAM = System.IntPtr;

using QTUtility;
using PritaNix.Interop;
using PInvoke = PritaNix.Interop.PInvoke;

namespace PritaNix
{
	sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow
	{
		/// <summary>
		/// Dispatches on ksi.Index, the shortcut's slot. Most cases do nothing when fRepeat is set,
		/// so holding a key runs the action once. The arrow cases 103 to 106 and cases 175 to 180
		/// still run on repeats. It returns false only from cases 27 to 32 while the subfolder menu
		/// is open. Every other case, including an index with no case, returns true.
		/// </summary>
		private bool PerformDefaultKey(int key, KeyboardShortcutItem ksi, bool fRepeat) {
			switch(ksi.Index) {
				// Cases 27 to 32 call DoFileTools with 0 to 4 and then 6. Case 32 passes 6, not 5,
				// because 5 belongs to case 41.
				case 27:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(0);
					}
					break;

				case 28:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(1);
					}
					break;

				case 29:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(2);
					}
					break;

				case 30:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(3);
					}
					break;

				case 31:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(4);
					}
					break;

				case 32:
					if(!fRepeat) {
						if(subDirTip != null && subDirTip.MenuIsVisible)
							return false;
						DoFileTools(6);
					}
					break;

				// Unlike cases 27 to 32, this case runs only when the SubDirTip setting is nonzero
				// and does not check whether the menu is visible.
				case 41:
					if(!fRepeat && Config.Get(Scts.SubDirTip) != 0)
						DoFileTools(5);
					break;

				case 42:
					if(!fRepeat)
						this.ShowPreviewTipForSelectedItem(true);
					break;

				case 44:
					if(!fRepeat)
						this.DeleteSelection(false);
					break;

				case 45:
					if(!fRepeat)
						this.DeleteSelection(true);
					break;

				case 46:
					if(!fRepeat)
						this.InvokeDesktopCommand(ExplorerMenuCommand.InvertSelection);
					break;

				// Pasting a shortcut needs an available, writable desktop and a file drop list on
				// the clipboard. If any of these fails, it beeps instead.
				case 50:
					if(!fRepeat) {
						using(ShellItem isDesktop = ShellItem.Desktop) {
							if(isDesktop.Available && !isDesktop.IsReadOnly && ShellMethods.ClipboardContainsFileDropList(false, true)) {
								this.InvokeDesktopCommand(ExplorerMenuCommand.PasteShortcut);
							}
							else {
								SystemSounds.Beep.Play2();
							}
						}
					}
					break;

				case 51:
				case 52:
					// Creating a new item is skipped while a menu loop or menu mode is active.
					// Index 51 passes true and 52 passes false. The PIDL that is returned is freed
					// here with CoTaskMemFree.
					if(!fRepeat && !MenuUtility.InMenuLoop && !MenuUtility.InMenuMode) {
						using(ShellItem isDesktop = ShellItem.Desktop) {
							LPITEMIDLIST pidl = ShellMethods.CreateNewItem(shellBrowser, isDesktop, ksi.Index == 51, hwndListView);
							if(pidl != IntPtr.Zero) {
								PInvoke.CoTaskMemFree(pidl);
							}
						}
					}
					break;

				case 53:
					if(!fRepeat) {
						// Cases 53 to 55 need at least one selected item and beep when nothing is
						// selected.
						if(this.GetSelectionCount() > 0) {
							this.InvokeDesktopCommand(ExplorerMenuCommand.CreateShortcut);
						}
						else {
							SystemSounds.Beep.Play2();
						}
					}
					break;

				case 54:
					if(!fRepeat) {
						if(this.GetSelectionCount() > 0) {
							this.InvokeDesktopCommand(ExplorerMenuCommand.CopyToFolder);
						}
						else {
							SystemSounds.Beep.Play2();
						}
					}
					break;

				case 55:
					if(!fRepeat) {
						if(this.GetSelectionCount() > 0) {
							this.InvokeDesktopCommand(ExplorerMenuCommand.MoveToFolder);
						}
						else {
							SystemSounds.Beep.Play2();
						}
					}
					break;

				case 56:
					if(!fRepeat)
						this.CopyMoveToTab(DragDropEffects.Copy);
					break;

				case 57:
					if(!fRepeat)
						this.CopyMoveToTab(DragDropEffects.Move);
					break;

				case 58:
					if(!fRepeat)
						this.CopyMoveToTab(DragDropEffects.Link);
					break;

				case 65:
					if(!fRepeat)
						this.CopyFromFolder(DragDropEffects.Copy);
					break;

				case 66:
					if(!fRepeat)
						this.CopyFromFolder(DragDropEffects.Move);
					break;

				case 67:
					if(!fRepeat)
						this.CopyFromFolder(DragDropEffects.Link);
					break;

				case 80:
					if(!fRepeat)
						KeyboardShortcutFinder.ShowFinder();
					break;

				case 83:
					if(!fRepeat) {
						// Creates a new item with the same true flag as case 51, wraps the PIDL in
						// a ShellItem, and opens it only if that item is available.
						using(ShellItem isDesktop = ShellItem.Desktop)
						using(ShellItem shellItem = new ShellItem(ShellMethods.CreateNewItem(shellBrowser, isDesktop, true,
							this.hwndListView), true)) {
							if(shellItem.Available) {
								OpenFolders(new[] { shellItem.ItemIDList }, TargetView.None, default(BarCommandOptions));
							}
						}
					}
					break;

				case 103:
					// Arrow keys are forwarded only while the list view holds focus, so they do
					// not move keys into other windows.
					if(hwndListView == PInvoke.GetFocus()) {
						WindowUtil.SendKey(Keys.Left);
					}
					break;

				case 104:
					if(hwndListView == PInvoke.GetFocus()) {
						WindowUtil.SendKey(Keys.Up);
					}
					break;

				case 105:
					if(hwndListView == PInvoke.GetFocus()) {
						WindowUtil.SendKey(Keys.Right);
					}
					break;

				case 106:
					if(hwndListView == PInvoke.GetFocus()) {
						WindowUtil.SendKey(Keys.Down);
					}
					break;

				case 117:
					if(!fRepeat)
						RecentTabManager.Clear();
					break;

				case 118:
					if(!fRepeat)
						RecentFileManager.Clear();
					break;

				case 20:
					if(!fRepeat) {
						// The loop breaks after its first pass, so the message goes only to the
						// first window that ExplorerManagers yields.
						foreach(HWND hwnd in InstanceManager.ExplorerManagers()) {
							PInvoke.SendMessageTimeout(hwnd, 47616, (IntPtr)1, IntPtr.Zero);
							break;
						}
					}
					break;

				case 124:
					if(!fRepeat)
						ShowFileRenamer(false);
					break;

				case 133:
					// Cases 133 to 136 sort by a shell property name: name, size, type and date
					// modified. Each passes 0 as the second argument.
					if(!fRepeat)
						this.Sort("System.ItemNameDisplay", 0);
					break;

				case 134:
					if(!fRepeat)
						this.Sort("System.Size", 0);
					break;

				case 135:
					if(!fRepeat)
						this.Sort("System.ItemTypeText", 0);
					break;

				case 136:
					if(!fRepeat)
						this.Sort("System.DateModified", 0);
					break;

				case 137:
					if(!fRepeat)
						this.PasteIntoSelection(hwndListView);
					break;

				case 175:
				case 176:
					// Index 175 passes true and 176 passes false to the incremental selection
					// call.
					this.View.SelectIncrementallyPrevNext(ksi.Index == 175);
					return true;

				case 177:
					this.View.SelectIncrementallyAll();
					return true;

				case 179:
					this.InvokeDesktopCommand(new CommandInfo(BarCommand.EditAttributes));
					return true;

				case 178:
					this.InvokeDesktopCommand(new CommandInfo(BarCommand.AnalyzeFolder));
					return true;

				case 180:
					this.InvokeDesktopCommand(new CommandInfo(BarCommand.CreateSymbolicLink));
					return true;
			}
			return true;
		}

		/// <summary>
		/// Runs an app launcher entry, with tokens filled in from the current selection and the
		/// desktop item. Any exception is caught and dropped, so a failed launch does not leave the
		/// key handler.
		/// </summary>
		private void PerformAppLauncherKey(MenuItemArguments mia) {
			try {
				AppLauncher.Execute(mia, hwndListView, new TokenReplacer(this.GetSelection(), ShellItem.Desktop));
			}
			catch(Exception) {
			}
		}

		/// <summary>
		/// Responds to a drop-highlight change on a list view item during a drag. It ignores drags
		/// that are not file drags, and it ignores changes while the mouse is over the subfolder
		/// menus.
		/// </summary>
		private void HandleDROPHILITED(int iItem, bool fNewState) {
			if(QDragSourceHelper.NotFileDragDrop) {
				return;
			}
			if(subDirTip != null && subDirTip.IsMouseOnMenus) {
				return;
			}
			// The index is stored even when the drop-highlight menu is disabled.
			itemIndexDROPHILITED = iItem;

			if(SubDirTip.DropHiliteMenuEnabled) {
				// An iItem of -1 means the highlight was cleared, so the pending timer is stopped
				// and any menu or tip is hidden.
				if(iItem == -1) {
					if(timerDropHighlight != null)
						timerDropHighlight.Enabled = false;
					if(subDirTip != null) {
						subDirTip.HideMenu();
						this.HideSubDirTip();
					}
				}
				else {
					// The timer is created once and owned by components_Taskbar. Restarting it on
					// each highlight change means the hover delay counts from the most recent
					// item.
					if(timerDropHighlight == null) {
						timerDropHighlight = new System.Windows.Forms.Timer(components_Taskbar);
						timerDropHighlight.Tick += timerDropHighlight_Tick;
					}
					timerDropHighlight.Interval = Config.HoverMenuDelay;
					timerDropHighlight.Restart();
				}
			}
		}

		/// <summary>
		/// Adds the selected files to the recent-file log. It does nothing while Alt is held, and
		/// it also does nothing if any selected item is a folder. An empty selection still passes
		/// an empty list to the log.
		/// </summary>
		private void UpdateRecentFileFromSelection() {
			if(!Control.ModifierKeys.HasFlag(Keys.Alt)) {
				int index;
				var list = new List<byte[]>();
				foreach(IntPtr pIDL in this.GetSelectedItemPIDL(out index)) {
					using(var si = new ShellItem(pIDL, true)) {
						if(si.IsFolder) {
							// Returning here drops the whole update, not just the folder.
							return;
						}
						list.Add(si.IDL);
					}
				}
				RecentFileManager.UpdateRecentFileLog(list);
			}
		}

		/// <summary>
		/// Returns the PIDL of the item at index in the active shell view, or IntPtr.Zero. A null
		/// shellBrowser also gives IntPtr.Zero, because the null-conditional result never equals
		/// S_OK. The finally block releases the view whether or not the lookup succeeds.
		/// </summary>
		private IntPtr GetItemPIDL(int index) {
			IShellView isv = null;
			try {
				if(shellBrowser?.QueryActiveShellView(out isv) == PInvoke.S_OK) {
					if(isv is IFolderView ifv && ifv.Item(index, out IntPtr pIDL) == PInvoke.S_OK) {
						return pIDL;
					}
				}
				return IntPtr.Zero;
			}
			finally {
				if(isv != null) {
					Marshal.ReleaseComObject(isv);
				}
			}
		}

		/// <summary>
		/// Runs the delegate on the thread that owns syncControlDesktop through Control.Invoke,
		/// blocking until it returns and passing back its result.
		/// </summary>
		public object InvokeInDesktop(Delegate d, object[] args = null) {
			return syncControlDesktop.Invoke(d, args);
		}

		/// <summary>
		/// Returns false at once for an unavailable item or a drive that is not ready. The integer
		/// from the click mapping picks both a target view and an action. For example, 4 gives
		/// TargetView.Second with IgnoreModKeys and NoActivate, and 12 gives TargetView.Default
		/// with Window. Values 13 to 17 act on the item directly: cut or copy, paste, properties,
		/// and copying the path.
		/// </summary>
		private bool OnViewItemClick(ShellItem shellItem, EventClick click) {
			if(!shellItem.Available || !shellItem.IsReadyIfDrive)
				return false;
			int iEvent = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewIconMiddleClick,
				null, UserEvents.ViewIconDoubleClick, UserEvents.ViewEnterKey);
			bool tryCaptureSel = UserEvents.IncludeSelectionForViewItemClick(click);
			// An index that is a persistent ID fires the bound user event and counts as handled.
			if(UserEvents.IsIndexPersistentID(iEvent)) {
				UserEvents.Fire(iEvent, this, ShellUtils.AggregateIDLs(shellItem, tryCaptureSel ?
					this.GetSelectionItemIDList(true) : null), UserEvents.MakeViewIconEventSource(click), TargetView.Default);
				return true;
			}

			TargetView targetView = TargetView.Default;
			// The selection is read once here, so every branch below aggregates the same list.
			IList<ItemIDList> selectionIDLs = tryCaptureSel ? this.GetSelectionItemIDList(true) : null;
			BarCommandOptions options = BarCommandOptions.IgnoreModKeys;
			switch(iEvent) {
				// Value 0 uses the configured capturing view, 3 to 5 use the second view, 6 to 8
				// the third, and 9 whichever view GetTheOtherView picks. All other values keep
				// TargetView.Default.
				case 0:
					targetView = (TargetView)Config.Get(Scts.CapturingView);
					break;
				case 3:
				case 4:
				case 5:
					targetView = TargetView.Second;
					break;
				case 6:
				case 7:
				case 8:
					targetView = TargetView.Third;
					break;
				case 9:
					targetView = GetTheOtherView();
					break;
			}
			switch(iEvent) {
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					if(iEvent == 12) {
						options |= BarCommandOptions.Window;
					}
					else if(iEvent == 1
						|| iEvent == 4
						|| iEvent == 7
						|| iEvent == 10
					) {
						options |= BarCommandOptions.NoActivate;
					}
					if(shellItem.IsLink)
					{
						// A link is resolved first. If the target is a ready folder, it opens the
						// link itself when the link is a folder and the resolved target otherwise.
						// A resolved target that is not a folder falls through to the break, so
						// the method returns false.
						using(ShellItem isResolved = shellItem.ResolveLink(IntPtr.Zero, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
							if(isResolved.Available) {
								if(isResolved.IsFolder && isResolved.IsReadyIfDrive) {
									OpenFolders(ShellUtils.AggregateIDLs(shellItem.IsFolder ? shellItem : isResolved, selectionIDLs),
										targetView, options);
									return true;
								}
							}
							else {
								// An unresolvable link shows the dead-link dialog and reports the
								// click as not handled.
								ErrorDialog.Show(ErrorKind.DeadLink, IntPtr.Zero, '\'' + shellItem.DisplayName + '\'', "EvbeTec", shellItem.TargetPath);
								return false;
							}
						}
					}
					else {
						if(shellItem.IsFolder) {
							OpenFolders(ShellUtils.AggregateIDLs(shellItem, selectionIDLs), targetView, options);
							return true;
						}
						else if(shellItem.HasPath && string.Equals(PathString.GetExtension(shellItem.Path), ".QTTabGroup", StringComparison.OrdinalIgnoreCase)) {
							List<string> pathList = QGroupOpener.ReadGroupFiles(new[] { shellItem.Path }, false, IntPtr.Zero);
							if(pathList.Count > 0) {
								OpenGroups(pathList, targetView, options | BarCommandOptions.Async);
							}
							return true;
						}
					}
					break;

				case 13:
				case 14:
					// Value 14 copies to the clipboard and value 13 cuts.
					bool copy = iEvent == 14;
					shellItem.SetToClipboard(copy, hwndListView);
					return true;

				case 15:
					// Pasting happens only into a folder and only when the clipboard holds a file
					// drop list. It plays the paste sound before the paste starts. Either way the
					// click counts as handled.
					if(shellItem.IsFolder && ShellMethods.ClipboardContainsFileDropList(true, true)) {
						FileOperationSound.Play(OperationSound.Paste, false, false);
						shellItem.PasteInto(OperationLogger.LogSite.Unknown);
					}
					return true;

				case 16:
					ShellMethods.ShowProperties(shellItem.IDL, this.hwndListView);
					return true;

				case 17:
					if(shellItem.HasPath) {
						ShellMethods.SetStringClipboard(shellItem.Path, true);
					}
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only a middle click has a mapping for file icons, so its values start at 0. Here 0 and 1
		/// are cut and copy, 2 shows properties and 3 copies the path. These are not the same
		/// numbers as in OnViewItemClick. Unmatched values return false.
		/// </summary>
		private bool OnViewFileItemClick(ShellItem shellItem, EventClick click) {
			int iEvent = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewFileIconMiddleClick, null, null, null);
			bool tryCaptureSel = UserEvents.IncludeSelectionForViewItemClick(click);
			if(UserEvents.IsIndexPersistentID(iEvent)) {
				// Unlike OnViewItemClick, the selection here is read through this.View.
				UserEvents.Fire(iEvent, this, ShellUtils.AggregateIDLs(shellItem, tryCaptureSel ?
					this.View.GetSelectionItemIDList(true) : null), UserEvents.MakeViewFileIconEventSource(click), TargetView.Default);
				return true;
			}
			switch(iEvent) {
				case 0:
				case 1:
					bool copy = iEvent == 1;
					shellItem.SetToClipboard(copy, hwndListView);
					return true;
				case 2:
					ShellMethods.ShowProperties(shellItem.IDL, this.hwndListView);
					return true;
				case 3:
					if(shellItem.HasPath) {
						ShellMethods.SetStringClipboard(shellItem.Path, true);
					}
					return true;
			}
			return false;
		}

		/// <summary>
		/// Maps middle and double clicks on the empty desktop background to desktop-level commands.
		/// It always returns true, even when no case matches, so the click counts as handled.
		/// </summary>
		private bool OnViewBackgroundClick(EventClick click) {
			int iEvent = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewBackgroundMiddleClick,
				null, UserEvents.ViewBackgroundDoubleClick, null);
			switch(iEvent) {
				case 1:
					BrowseFolder();
					break;
				case 2:
					// Opens the shell root IDL as a folder, with no specific target view.
					OpenFolders(new[] { (ItemIDList)ShellItem.RootIDL }, TargetView.None, BarCommandOptions.IgnoreModKeys);
					break;
				case 4:
					ShellMethods.SetStringClipboard(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true);
					break;
				case 5:
					using(ShellItem shItem = ShellItem.Desktop) {
						ShellMethods.SetStringClipboard(shItem.DisplayName, true);
					}
					break;
				case 6:
					ShellMethods.ShowProperties(ShellItem.RootIDL, hwndListView);
					break;
				case 9:
					this.InvokeDesktopCommand(ExplorerMenuCommand.SelectAll);
					break;
				case 10:
					this.InvokeDesktopCommand(ExplorerMenuCommand.InvertSelection);
					break;
				case 11:
				case 12:
					using(ShellItem shItem = ShellItem.Desktop) {
						// Value 11 passes true and 12 passes false, the same split as shortcut
						// indexes 51 and 52. The PIDL that is returned is freed here.
						IntPtr pidl = ShellMethods.CreateNewItem(shellBrowser, shItem, (iEvent == 11), hwndListView);
						if(pidl != IntPtr.Zero) {
							PInvoke.CoTaskMemFree(pidl);
						}
					}
					break;
				case 13:
					this.CopyFromFolder(DragDropEffects.Copy);
					break;
				case 14:
					this.CopyFromFolder(DragDropEffects.Move);
					break;
				case 15:
					this.CopyFromFolder(DragDropEffects.Link);
					break;
				case 16:
					this.InvokeDesktopCommand(ExplorerMenuCommand.Paste);
					break;
			}
			return true;
		}

		/// <summary>
		/// When the capturing view setting is 0, it picks the third or second view according to
		/// ExtraViewPriority. Any other setting gives TargetView.Default.
		/// </summary>
		private static TargetView GetTheOtherView() {
			if(Config.Get(Scts.CapturingView) == 0)
				return Config.Bool(Scts.ExtraViewPriority) ? TargetView.Third : TargetView.Second;
			return TargetView.Default;
		}

		/// <summary>
		/// Continues only when the focus check is skipped, the setting for inactive windows is on,
		/// or the list view has focus. TryMakeSubFolderTipPath may rewrite the name and IDL bytes,
		/// and it sets g, which is passed on to the tip. Any exception ends in a false return.
		/// </summary>
		private bool ShowSubDirTip(IntPtr pIDL, int iItem, bool fSkipFocusCheck, bool fExplicit) {
			if(fSkipFocusCheck || Config.Bool(Scts.SubDirTipForInactiveWindow) || this.hwndListView == PInvoke.GetFocus()) {
				try {
					string dispname = ShellMethods.GetDisplayName(pIDL, false);
					byte[] bytes = ShellMethods.GetIDLData(pIDL);
					bool g;
					if(ExplorerManager.TryMakeSubFolderTipPath(ref dispname, ref bytes, false, fExplicit, out g)) {
						Rectangle r = this.GetSubDirTipPos(iItem);
						int size = SubDirTip.GetTipSize(r.Location);
						// The square tip sits inside the item's bottom-right corner, or
						// bottom-left for right-to-left, inset by one pixel. For example, with
						// r.Right 200, r.Bottom 100 and size 16, p is (183, 83).
						Point p = new Point(QEnvironment.RightToLeft ? r.Left + 1 : r.Right - (size + 1), r.Bottom - (size + 1));
						if(!fExplicit) {
							// When the tip is not explicit, both opposite corners of the tip must
							// lie over the list view. This keeps it from appearing over a window
							// that covers the item.
							if(PInvoke.WindowFromPoint(p) != hwndListView ||
								PInvoke.WindowFromPoint(p + new Size(size, size)) != hwndListView
							) {
								return false;
							}
						}

						CreateListViewSubDirTip();
						subDirTip.ShowSubDirTip(bytes, p, g, SubFolderTipSource.Desktop, TargetView.Default);
						return true;
					}
				}
				catch(Exception) { }
			}
			return false;
		}

		/// <summary>
		/// The list view's tip is created on first use, so its event handlers are attached only
		/// once.
		/// </summary>
		private void CreateListViewSubDirTip() {
			if(subDirTip == null) {
				this.subDirTip = new SubDirTip(hwndListView, new RegexProvider());
				subDirTip.MenuItemClicked += this.subDirTip_MenuItemClicked;
				subDirTip.MenuItemRightClicked += this.subDirTip_MenuItemRightClicked;
				subDirTip.MouseLeaving += this.subDirTip_MouseLeaving;
				subDirTip.MenuClosed += this.subDirTip_MenuClosed;
			}
		}

		private void ShowSubDirTipForDesktopItems(object obj) {
			Point pt;
			// A null obj uses the current mouse position. Otherwise obj must be a boxed Point.
			if(obj ==  null) {
				pt = MousePosition;
			}
			else {
				pt = (Point)obj;
			}
			// A new tip is created and assigned on every call. It is opened with a two-byte IDL
			// buffer and then given focus so the keyboard can drive it.
			this.subDirTipTaskBar = CreateSubDirTip();
			this.subDirTipTaskBar.ShowMenu(new byte[2], pt, false, false, false, false, SubFolderTipSource.Desktop, TargetView.Default, null);
			this.subDirTipTaskBar.FocusMenu();
		}

		/// <summary>
		/// subDirIndex is reset only when a visible tip was hidden. The drop-highlight index and
		/// the ghost tip are always reset.
		/// </summary>
		private void HideSubDirTip() {
			if(subDirTip != null && subDirTip.Visible) {
				subDirTip.HideSubDirTip(false);
				subDirIndex = -1;
			}
			itemIndexDROPHILITED = -1;
			this.HideGhostTip();
		}

		/// <summary>
		/// The ghost tip is hidden here only when the subfolder tip is visible.
		/// </summary>
		private void HideSubDirTip_DesktopInactivated() {
			if(subDirTip != null && subDirTip.Visible) {
				subDirTip.OnExplorerInactivated();
				this.HideGhostTip();
			}
		}

		/// <summary>
		/// Uses the same tip-path check and corner position as ShowSubDirTip. It skips the focus
		/// and window-from-point checks. The ghost tip is created once and keeps the item index for
		/// a later click.
		/// </summary>
		private bool ShowGhostTip(int index) {
			using(ShellItem si = new ShellItem(this.GetItemPIDL(index), true)) {
				if(si.Available) {
					string dispname = ShellMethods.GetDisplayName(si.PIDL, false);
					byte[] bytes = si.IDL;
					bool g;
					if(ExplorerManager.TryMakeSubFolderTipPath(ref dispname, ref bytes, false, false, out g)) {
						Rectangle r = this.GetSubDirTipPos(index);
						int size = SubDirTip.GetTipSize(r.Location);
						Point p = new Point(QEnvironment.RightToLeft ? r.Left + 1 : r.Right - (size + 1), r.Bottom - (size + 1));
						if(ghostTip == null) {
							ghostTip = new GhostTip();
							ghostTip.Click += ghostTip_Click;
						}
						ghostTip.Show(bytes, p, g, index);
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Turns the ghost tip into a real subfolder tip at the same place and opens its menu.
		/// subDirIndex must be set last, because HideSubDirTip resets it to -1.
		/// </summary>
		private void ghostTip_Click(object sender, EventArgs e) {
			this.HideSubDirTip();
			CreateListViewSubDirTip();
			subDirTip.ShowSubDirTip(ghostTip.IDL, ghostTip.Location, ghostTip.QTG, SubFolderTipSource.FolderView, TargetView.Default);
			subDirTip.PerformClickByKey();
			subDirIndex = ghostTip.Index;
		}

		private void HideGhostTip() {
			if(ghostTip != null) {
				ghostTip.Hide();
			}
		}

		/// <summary>
		/// Maps the clicked mouse button to a value that selects the target view. Values 3 to 5
		/// mean the second view and 6 to 8 the third. Values 9 to 11 follow ExtraViewPriority.
		/// Anything else keeps TargetView.None. A click on several items and a click on one item go
		/// to separate handlers.
		/// </summary>
		private void subDirTip_MenuItemClicked(object sender, ItemClickedEventArgs e) {
			TargetView targetView = TargetView.None;
			int config = UserEvents.GetInteractiveValueFrom(e.Button,
				UserEvents.SubFolderMenuClick, UserEvents.SubFolderMenuMiddleClick, null, null, false, false);
			switch(config) {
				case 3:
				case 4:
				case 5:
					targetView = TargetView.Second;
					break;
				case 6:
				case 7:
				case 8:
					targetView = TargetView.Third;
					break;
				case 9:
				case 10:
				case 11:
					targetView = Config.Bool(Scts.ExtraViewPriority) ? TargetView.Third : TargetView.Second;
					break;
			}
			if(e.MultipleItemClicked) {
				this.OnSubFolderMultipleItemsClick(sender, targetView, config);
			}
			else {
				OnSubFolderSingleItemClick(sender, e, targetView, config);
			}
		}

		/// <summary>
		/// Acts on a subfolder menu item by its genre: group root, group file, folder, or anything
		/// else. The owner window is the list view only for the list view's own tip, and hwndThis
		/// for other tips.
		/// </summary>
		private void OnSubFolderSingleItemClick(object sender, ItemClickedEventArgs e, TargetView targetView, int config) {
			HWND hwndLV = sender == subDirTip ? hwndListView : hwndThis;
			var c = (QMenuItem)e.ClickedItem;
			if(c.Genre == MenuGenre.SubDirTip_QTGRootItem) {
				// For a group root, 17 copies the group name as a path, 13 to 16 do nothing, and
				// every other value opens the group asynchronously.
				if(config == 17) {
					GroupManager.SendToClipboardPaths(new[] { (string)c.Name });
					return;
				}
				if(config != 13
					&& config != 14
					&& config != 15
					&& config != 16
				) {
					BarCommandOptions options = BarCommandOptions.IgnoreModKeys | BarCommandOptions.Async;
					switch(config) {
						case 1:
						case 4:
						case 7:
						case 10:
							options |= BarCommandOptions.NoActivate;
							break;
						case 12:
							options |= BarCommandOptions.Window;
							break;
					}
					OpenGroups(new[] { (string)c.Name }, targetView, options);
					return;
				}
			}	// if(c.Genre == MenuGenre.SubDirTip_QTGRootItem)
			else if(c.Genre == MenuGenre.SubDirTip_QTG) {
				var options = BarCommandOptions.IgnoreModKeys;
				switch(config) {
					case 1:
					case 4:
					case 7:
					case 10:
						options |= BarCommandOptions.NoActivate;
						break;
					// 新しいウィンドウで開く
					case 12:
						// Opening in a new window clears the target view chosen by the caller.
						targetView = TargetView.None;
						options |= BarCommandOptions.Window;
						break;
					// 切り取り
					case 13:
					case 14:
						bool copy = (config == 14);
						{
							using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
								shellItem.SetToClipboard(copy, hwndLV);
							}
							return;
						}
					// 貼り付け
					case 15:
						// 貼り付けは無し
						return;
					// プロパティ
					case 16:
						ShellMethods.ShowProperties(c.IDL, hwndLV);
						return;
					// パスのコピー
					case 17:
						using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
							ShellMethods.SetStringClipboard(shellItem.Path, true);
						}
						return;
				}
				// Values not handled above, including 0, 1, 4, 7 and 10, open the group file with
				// the options built so far.
				QGroupOpener.OpenGroupFiles(new[] { (string)c.Path }, hwndLV, targetView, options);
				return;
			}	// if(c.Genre == MenuGenre.SubDirTip_QTG)
			else if(c.Target == MenuTarget.Folder) {
				ItemIDList idl = (ItemIDList)c.IDL;
				switch(config) {
					// Values 2, 5, 8 and 11 use the same options as 0, 3, 6 and 9. Any value
					// without a case does nothing.
					case 0:
					case 3:
					case 6:
					case 9:
						OpenFolders(new[] { idl }, targetView, BarCommandOptions.IgnoreModKeys);
						return;
					case 1:
					case 4:
					case 7:
					case 10:
						OpenFolders(new[] { idl }, targetView, BarCommandOptions.NoActivate | BarCommandOptions.IgnoreModKeys);
						return;
					case 2:
					case 5:
					case 8:
					case 11:
						OpenFolders(new[] { idl }, targetView, BarCommandOptions.IgnoreModKeys);
						return;
					case 12:
						OpenFolders(new[] { idl }, targetView, BarCommandOptions.Window | BarCommandOptions.IgnoreModKeys);
						return;
					case 13:
					case 14:
						bool copy = (config == 14);
						using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
							shellItem.SetToClipboard(copy, hwndLV);
						}
						return;
					case 15:
						if(ShellMethods.ClipboardContainsFileDropList(true, true)) {
							using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
								FileOperationSound.Play(OperationSound.Paste, false, false);
								shellItem.PasteInto(OperationLogger.LogSite.Unknown);
							}
						}
						return;
					case 16:
						ShellMethods.ShowProperties(c.IDL, hwndLV);
						return;
					case 17:
						using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
							ShellMethods.SetStringClipboard(shellItem.Path, true);
						}
						return;
				}
				return;
			}	// if(c.Target == MenuTarget.Folder)
			else {
				using(ShellItem shellItem = new ShellItem(c.IDL, true)) {
					// A link that cannot be resolved skips the launch and shows the dead-link
					// dialog below.
					if(!shellItem.IsDeadLink(IntPtr.Zero, ResolveOption.UI)) {
						string workingDirectory = string.Empty;
						SHELLEXECUTEINFO sei = new SHELLEXECUTEINFO();
						// ShellExecuteEx needs cbSize set to the struct's marshaled size. The item
						// is launched by its IDL, with hwndLV as the owner.
						sei.cbSize = Marshal.SizeOf(sei);
						sei.nShow = SHOWWINDOW.SHOWNORMAL;
						sei.fMask = SEEMASK.IDLIST;
						sei.lpIDList = shellItem.PIDL;
						sei.hwnd = hwndLV;
						if(!string.IsNullOrEmpty(c.Path)) {
							workingDirectory = PathString.MakeDefaultWorkingDirectoryStr(c.Path);
							if(workingDirectory.Length > 0) {
								// The working directory string is allocated in COM task memory,
								// and the finally block below frees it even if the launch throws.
								sei.lpDirectory = Marshal.StringToCoTaskMemUni(workingDirectory);
							}
						}
						try {
							if(PInvoke.ShellExecuteEx(ref sei)) {
								// Only a successful launch is logged. The entry holds five
								// strings: path, empty, working directory, empty, and the current
								// time in ticks.
								RecentFileManager.Add(new[] { new[] { c.Path, string.Empty, workingDirectory, string.Empty, DateTime.Now.Ticks.ToString() } });
							}
						}
						finally {
							if(sei.lpDirectory != IntPtr.Zero) {
								Marshal.FreeCoTaskMem(sei.lpDirectory);
							}
						}
						return;
					}
					ErrorDialog.Show(ErrorKind.DeadLink, IntPtr.Zero, '\'' + c.Text + '\'', "EvbeTec", shellItem.TargetPath);
				}
			}
		}	// private void OnSubFolderSingleItemClick(object sender, ItemClickedEventArgs e, TargetView targetView, int config)
	}
}
