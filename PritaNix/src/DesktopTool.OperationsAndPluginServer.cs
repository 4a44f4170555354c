/*
 * Runs shell actions on the desktop's folder view and hosts plugins for the desktop tool. Most
 * desktop operations get the active IShellView from shellBrowser, use it, and release it in a
 * finally block. Menu-style commands are posted to the shell view window as WM_COMMAND instead. A
 * timer handler keeps calling GetFolderView until shellBrowser is set or 200 tries pass. The
 * nested PluginServer loads enabled plugins of type DesktopTool or Either and keeps one instance
 * per plugin ID. It presents the desktop as a single dummy tab and passes commands, selection and
 * shortcut keys between plugins and the view.
 */
#region Imports

using QTPlugin;
using QTPlugin.Interop;
using PritaNix.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LocationInfo = QTPlugin.LocationInfo;
using ITab = QTPlugin.ITab;
using IPluginServer = QTPlugin.IPluginServer;
using QPath = QTPlugin.QPath;
using View = QTPlugin.View;

#endregion
namespace PritaNix {

	internal sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow {

		#region Operations for Desktop
		/// <summary>
		/// Sets fNowModalDialog while the folder picker is open and clears it in finally, so the
		/// flag resets even if the dialog throws. An available chosen folder is opened through
		/// OpenFolders with no target view.
		/// </summary>
		private void BrowseFolder() {
			this.fNowModalDialog = true;
			try {
				using(FolderBrowserDialogEx folderBrowserDialog = new FolderBrowserDialogEx()) {
					if(DialogResult.OK == folderBrowserDialog.ShowDialog(this.hwndListView)) {
						using(ShellItem shellItem = new ShellItem(folderBrowserDialog.PIDL, true)) {
							if(shellItem.Available) {
								DesktopTool.OpenFolders(shellItem.ItemIDList.AsArray(), TargetView.None, 0);
							}
						}
					}
				}
			} finally {
				this.fNowModalDialog = false;
			}
		}
		#endregion

		#region Menu Commands For Desktop
		private void InvokeDesktopCommand(ExplorerMenuCommand command) {
			// Sends the command ID as wParam with a zero lParam to the shell view window, so no
			// result comes back to the caller.
			PInvoke.SendMessage(this.hwndShellView, (uint)WindowMessages.WM_COMMAND, (nint)command, IntPtr.Zero);
		}
		#endregion

		#region File menu methods

		/// <summary>
		/// The rename dialog is created once and reused, so later calls only show it again. It
		/// works on the desktop directory path. It reads the selection and runs undo through the
		/// two proxy callbacks below.
		/// </summary>
		private void ShowFileRenamer(bool fSelection = false) {
			if(this.fileRenameDialog == null) {
				this.fileRenameDialog = new FileRenameDialog(new FileOperationProxy(fileOp_GetSelection, fileOp_Undo, TargetView.Default), IntPtr.Zero);
			}
			this.fileRenameDialog.Show(null, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), fSelection, TargetView.Invalid);
		}
		/// <summary>
		/// Builds the list on the desktop side through InvokeInDesktop and casts the returned
		/// object back to List&lt;string&gt;. Only selected items that are in the file system and
		/// have a path are kept.
		/// </summary>
		private IEnumerable<string> fileOp_GetSelection(TargetView targetView) {
			return (List<string>)this.InvokeInDesktop(new Func<IEnumerable<string>>(() => {
				int count;
				List<string> list = new List<string>();
				foreach(nint pidl in this.GetSelectedItemPIDL(out count)) {
					// Each PIDL is wrapped in a ShellItem, and the using block disposes it on
					// every pass of the loop.
					using(ShellItem item = new ShellItem(pidl, true)) {
						if(item.IsFileSystem && item.HasPath) {
							list.Add(item.Path);
						}
					}
				}
				return list;
			}), null);
		}
		/// <summary>
		/// Undo takes the same WM_COMMAND path as the desktop menu commands.
		/// </summary>
		private void fileOp_Undo() {
			this.InvokeDesktopCommand(ExplorerMenuCommand.Undo);
		}

		#endregion

		#region Sort Menu Methods
		/// <summary>
		/// The direction is passed to the view unchanged, and 0 is used when none is given. The
		/// view is released in finally, so it is released even when Sort throws.
		/// </summary>
		private void Sort(string strColumn, int direction = 0) {
			IShellView shellView = null;
			try {
				if(this.shellBrowser.QueryActiveShellView(out shellView).SUCCEEDED()) {
					shellView.Sort(strColumn, direction);
				}
			} finally {
				if(shellView != null) {
					Marshal.ReleaseComObject(shellView);
				}
			}
		}
		private string GetSortString(int nameType) {
			// Only name types 0, 1 and 2 are accepted; anything else returns null without querying
			// the view.
			if(nameType < 0 || 2 < nameType) {
				return null;
			}
			IShellView shellView = null;
			try {
				if(this.shellBrowser.QueryActiveShellView(out shellView).SUCCEEDED()) {
					return shellView.GetSortString(nameType);
				}
			} finally {
				if(shellView != null) {
					Marshal.ReleaseComObject(shellView);
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the direction of the first sort column as an int. It returns 0 when the view
		/// can't be obtained, does not implement IFolderView2, or reports no sort columns.
		/// </summary>
		private int GetSortDirection() {
			IShellView shellView = null;
			try {
				if(this.shellBrowser.QueryActiveShellView(out shellView).SUCCEEDED()) {
					IFolderView2 folderView2 = shellView as IFolderView2;
					if(folderView2 != null && folderView2.GetSortColumns(out var sc).SUCCEEDED() && sc.Length > 0) {
						return (int)sc[0].direction;
					}
				}
			} finally {
				if(shellView != null) {
					Marshal.ReleaseComObject(shellView);
				}
			}
			return 0;
		}
		#endregion

		#region Edit Menu Methods
		/// <summary>
		/// Does nothing unless the clipboard holds a file drop list and the view has at least one
		/// selected item. It then plays the paste sound and pastes into every available selected
		/// item, with hwnd as the owner window.
		/// </summary>
		public void PasteIntoSelection(nint hwnd) {
			if(ShellMethods.ClipboardContainsFileDropList(true, true)) {
				IShellView shellView = null;
				try {
					if(this.shellBrowser.QueryActiveShellView(out shellView).SUCCEEDED()) {
						List<ShellItem> selection = shellView.GetSelection();
						if(selection.Count > 0) {
							FileOperationSound.Play(OperationSound.Paste, false, false);
							// The Where/Select query is lazy and reads each item's PIDL, so the
							// ForEach that disposes the items must stay after PasteInto.
							ShellUtils.PasteInto(selection.Where(si => si.Available).Select(si => si.PIDL), hwnd);
							selection.ForEach(si => si.Dispose());
						}
					}
				} finally {
					if(shellView != null) {
						Marshal.ReleaseComObject(shellView);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Because of the Conditional attribute, calls to this empty method are left out unless
		/// DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void OnDebug() {
		}


		#region Object Event Listeners

		/// <summary>
		/// Timer tick handler. It stops the timer first and retries GetFolderView while
		/// shellBrowser is still null. Once shellBrowser is set or the retry limit is hit, it
		/// disposes the timer and clears the field.
		/// </summary>
		private void lr(object s, EventArgs e) {
			timerHooks2.Stop();
			// The prefix increment counts this tick before the comparison. GetFolderView therefore
			// runs for counts 1 through 199; on the 200th tick the count reaches 200 and the timer
			// is disposed.
			if(++this.retriesGetFolder < 200 && this.shellBrowser == null) {
				this.GetFolderView();
			} else if(this.shellBrowser != null) {
				timerHooks2.Dispose();
				timerHooks2 = null;
			} else {
				timerHooks2.Dispose();
				timerHooks2 = null;
			}
		}
		#endregion

		#region TitleMenuItem

		/// <summary>
		/// Title of Desktop Menu
		/// </summary>
		internal sealed class TitleMenuItem : ToolStripMenuItem {

			private static Bitmap bmpTitle;
			private static Bitmap bmpArrow_Cls;
			private static Bitmap bmpArrow_Opn;
			/// <summary>
			/// Shared by all title items and rebuilt by RefreshOptions. Entries 0 and 1 are the
			/// closed and opened arrows. When the array has exactly four entries, 2 and 3 are the
			/// normal and selected backgrounds.
			/// </summary>
			private static Bitmap[] bmpsSkin;

			private MenuGenre genre;
			private bool fOpened;

			public TitleMenuItem(MenuGenre genre, bool fOpened) {
				this.genre = genre;
				this.fOpened = fOpened;
			}

			/// <summary>
			/// Loads the two fallback arrow images, then builds the skin bitmaps through Initialize
			/// and RefreshOptions.
			/// </summary>
			static TitleMenuItem() {
				bmpArrow_Opn = Resources_Image.DekstopArrowDown;
				bmpArrow_Cls = Resources_Image.DesktopArrowUp;
				Initialize();
			}

			private static void Initialize() {
				RefreshOptions();
			}

			/// <summary>
			/// When DrawBackground is set, paints its own background, submenu triangle and text;
			/// otherwise it uses the default painting. The arrow icon is drawn in both cases.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e) {
				if(TitleMenuItem.DrawBackground) {
					Rectangle rcBack = new Rectangle(1, 0, this.Width - 1, this.Height);
					bool fDrawn = false;
					// The skin is used only when exactly four bitmaps exist. Any exception while
					// drawing leaves fDrawn false, so the plain MenuSelection fill is used
					// instead.
					if(bmpsSkin != null && bmpsSkin.Length == 4) {
						try {
							Bitmap bmp = (this.Selected) ? bmpsSkin[3] : bmpsSkin[2];
							if(bmp != null) {
								Graphic.DrawImageWithSizingMargin(bmp, e.Graphics, Config.DesktopToolSizingMargin, rcBack);
								fDrawn = true;
							}
						} catch { }
					}
					if(!fDrawn) {
						using(SolidBrush br = new SolidBrush(ShellColors.MenuSelection)) {
							e.Graphics.FillRectangle(br, rcBack);
						}
						if(this.Selected) {
							using(SolidBrush br2 = new SolidBrush(Color.FromArgb(0x60, SystemColors.Highlight))) {
								e.Graphics.FillRectangle(br2, rcBack);
							}
						}
					}
					if(this.HasDropDownItems) {
						// Centers a 16-pixel area, then shifts it down 5. Example: height 22 gives
						// (22-16)/2 = 3, then 8. A height of 10 gives -3, which is replaced by 5.
						int ofs = (rcBack.Height - 16) / 2;
						if(ofs < 0) {
							ofs = 5;
						} else {
							ofs += 5;
						}
						// The triangle is opaque when selected and half transparent otherwise. It
						// points left near the left edge in right-to-left layouts and right near
						// the right edge otherwise.
						using(SolidBrush br = new SolidBrush(Color.FromArgb(this.Selected ? 0xFF : 0x80, ShellColors.Text))) {
							if(QEnvironment.RightToLeft) {
								Point p = new Point(rcBack.X + 14, ofs);
								Point[] p2 = new Point[] { p, new Point(p.X, p.Y + 8), new Point(p.X - 4, p.Y+4) };
								e.Graphics.FillPolygon(br, p2);
							} else {
								Point p = new Point(rcBack.Width - 15, ofs);
								Point[] p2 = new Point[] { p, new Point(p.X, p.Y + 8), new Point(p.X + 4, p.Y + 4) };
								e.Graphics.FillPolygon(br, p2);
							}
						}
					}
					// Text starts 34 pixels in to leave room for the icon. In right-to-left
					// layouts the rectangle starts at 0 and the text is right-aligned.
					Rectangle rcText = new Rectangle(34, 2, rcBack.Width - 34, rcBack.Height - 2);
					TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
					if(QEnvironment.RightToLeft) {
						rcText = new Rectangle(0, 2, rcBack.Width - 34, rcBack.Height - 2);
						flags = flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
					}
					TextRenderer.DrawText(e.Graphics, this.Text, this.Font, rcText, ShellColors.Text, flags);
				} else {
					base.OnPaint(e);
				}

				// Draw Arrow
				Size size = Graphic.GetSmallIconSize((this.Owner as DropDownMenuBase)?.Scaling ?? DpiManager.SystemScaling);
				// Right-to-left places the icon 5 pixels from the right edge, centered vertically;
				// otherwise it sits at (5, 4).
				Rectangle rc = QEnvironment.RightToLeft ? new Rectangle(this.Width - 5 - size.Width, (this.Height - size.Height) / 2, size.Width, size.Height) : new Rectangle(5, 4, size.Width, size.Height);
				if(bmpsSkin != null) {
					e.Graphics.DrawImage(this.fOpened ? bmpsSkin[1] : bmpsSkin[0], rc);
				} else {
					e.Graphics.DrawImage(this.fOpened ? bmpArrow_Cls : bmpArrow_Opn, rc);
				}
			}
			/// <summary>
			/// If the default drop-down point falls outside the screen that holds the owner strip's
			/// top-left corner, X is moved so the drop-down ends at the owner's left edge. Y is
			/// kept.
			/// </summary>
			protected override Point DropDownLocation {
				get {
					Point pnt = base.DropDownLocation;
					if(pnt != Point.Empty && this.HasDropDownItems) {
						ToolStrip ts = this.Owner;
						if(ts != null) {
							Rectangle rc = Screen.FromPoint(ts.Bounds.Location).Bounds;
							if(!rc.Contains(pnt)) {
								rc = ts.Bounds;
								pnt.X = rc.X - this.DropDown.Width;
							}
						}
					}
					return pnt;
				}}

			public MenuGenre Genre {
				get { return this.genre; }
			}

			/// <summary>
			/// Static, so one setting applies to every title item.
			/// </summary>
			public static bool DrawBackground {
				get;
				set;
			}

			public bool IsOpened {
				get { return this.fOpened; }
			}

			/// <summary>
			/// Disposes every existing skin bitmap before replacing the array. If CreateBitmaps
			/// gives null, OnPaint falls back to the arrow resources.
			/// </summary>
			public static void RefreshOptions() {
				if(bmpsSkin != null) {
					for(int i = 0; i < bmpsSkin.Length; i++) {
						if(bmpsSkin[i] != null) {
							bmpsSkin[i].Dispose();
						}
					}
					bmpsSkin = null;
				}
				bmpsSkin = CreateBitmaps();
			}

			public bool DropDownOnceOpened { get; set; }

			public DateTime ModifiiedDate { get; set; }
		}

		#endregion

		#region PluginServer
		private sealed partial class PluginServer : IPluginServer, IEventSource {
			private DesktopTool deskTopTool;
			private DummyTab dummyTab;
			/// <summary>
			/// Keyed by plugin ID and holding one instance per ID. Load reuses an entry instead of
			/// loading and opening the plugin again.
			/// </summary>
			private Dictionary<string, PritaNix.Plugin> dicPluginInstances = new Dictionary<string, PritaNix.Plugin>();

			/// <summary>
			/// The dummy tab is created before LoadPlugins, because each plugin is opened with this
			/// server and may ask it for tabs.
			/// </summary>
			public PluginServer(DesktopTool deskTopTool) {
				this.deskTopTool = deskTopTool;
				this.dummyTab = new DummyTab(this, deskTopTool);

				// Load plugins
				LoadPlugins();
			}

			// プラグイン用コマンド
			public object InvokeCommand(QCommand command, params object[] args) {
				// Converts QCommand to ScriptingCommand through its integer value and runs only
				// valid commands. Arguments and return value are translated for plugins. Invalid
				// commands and exceptions both give null. Exceptions are reported under the plugin
				// name "?".
				try {
					if(ScriptingHelper.IsValidCommad((ScriptingCommand)(int)command)) {
						object result = new DesktopCommandTranslator(new DesktopPluginScriptingObject(this.deskTopTool), CommandSite.Explorer).InvokeCommand((ScriptingCommand)(int)command, IntPtr.Zero, DefaultCommandTranslator.TranslatePluginArgs(args));
						return DefaultCommandTranslator.TranslateScriptingReturn(result);
					}
				} catch(Exception ex) {
					PluginManager.HandlePluginException(ex, this.ExplorerHandle, "?", "InvokeCommand with " + command);
				}
				return null;
			}
			public bool ExecuteCommand(Commands command, object arg) {
				// Returns true when the command was handled. Unlisted commands, and cases that
				// can't complete, fall through to false.
				switch(command) {
					case Commands.BrowseFolder:
						this.deskTopTool.fNowModalDialog = true;
						try {
							using(FolderBrowserDialogEx folderBrowserDialog = new FolderBrowserDialogEx()) {
								// Unlike BrowseFolder above, this picker starts at the desktop.
								using(ShellItem desktop = ShellItem.Desktop) {
									folderBrowserDialog.InitialFolder = desktop.PIDL;
									if(DialogResult.OK == folderBrowserDialog.ShowDialog(this.deskTopTool.hwndListView)) {
										using(ShellItem shellItem = new ShellItem(folderBrowserDialog.PIDL, true)) {
											if(shellItem.Available) {
												DesktopTool.OpenFolders(shellItem.ItemIDList.AsArray(), TargetView.None, 0);
											}
										}
										// Returning inside the usings and the try still disposes
										// the items and clears fNowModalDialog.
										return true;
									}
								}
							}
						} finally {
							this.deskTopTool.fNowModalDialog = false;
						}
						break;
					case Commands.FocusViewControl:
						PInvoke.SetFocus(this.deskTopTool.hwndListView);
						PInvoke.SetForegroundWindow(this.deskTopTool.hwndListView);
						return true;
					case Commands.Hash:
						// A non-empty array of file names opens the hash form for those files;
						// anything else falls back to DoFileTools(4).
						if(arg is string[] hashfiles && hashfiles.Length != 0) {
							FileHashComputer.ShowForm(hashfiles);
						} else {
							this.deskTopTool.DoFileTools(4);
						}
						return true;
					case Commands.RefreshView:
						IShellView view = null;
						// Refreshes only when the query returns exactly S_OK and a view.
						if(this.deskTopTool.shellBrowser.QueryActiveShellView(out view) == HRESULT.S_OK && view != null) {
							view.Refresh();
							return true;
						}
						break;
					case Commands.ModalDialogMode:
						// Only a bool argument changes the flag; other argument types return
						// false.
						if(arg is bool) {
							this.deskTopTool.fNowModalDialog = (bool)arg;
							return true;
						}
						break;
					case Commands.ShowPropertyDialog:
						if(arg is Address address) {
							using(ShellItem si = new ShellItem(PluginUtils.AddressToPIDL(address), true)) {
								if(si.Available) {
									ShellMethods.ShowProperties(si.IDL, this.deskTopTool.hwndListView);
								}
							}
						}
						break;
				}
				return false;
			}
			/// <summary>
			/// Copies each selected PIDL into an Address, then frees every non-zero PIDL in
			/// finally. An empty selection gives an empty array and true.
			/// </summary>
			public bool TryGetSelection(out Address[] selectedItems) {
				selectedItems = null;
				int selectionCount;
				List<nint> pidlList = this.deskTopTool.GetSelectedItemPIDL(out selectionCount);
				try {
					List<Address> selectedItem = new List<Address>();
					foreach(nint pidl in pidlList) {
						selectedItem.Add(new Address(pidl));
					}
					selectedItems = selectedItem.ToArray();
					return true;
				} finally {
					foreach(nint pidl in pidlList) {
						if(pidl != IntPtr.Zero) {
							PInvoke.CoTaskMemFree(pidl);
						}
					}
				}
			}
			/// <summary>
			/// Only the first item with a non-zero PIDL gets focus and, when fDeselectOthers is
			/// set, clears the other selections. Example: three items with fDeselectOthers gives
			/// SELECT|DESELECTOTHERS|FOCUSED, then SELECT, SELECT. Returns true once the view is
			/// obtained, even if nothing was selected.
			/// </summary>
			public bool TrySetSelection(Address[] itemsToSelect, bool fDeselectOthers) {
				IShellView view = null;
				try {
					if(this.deskTopTool.shellBrowser.QueryActiveShellView(out view) == HRESULT.S_OK && view != null) {
						bool fFocusSet = true;
						foreach(Address address in itemsToSelect) {
							nint pidl = PluginUtils.AddressToPIDL(address);
							if(pidl != IntPtr.Zero) {
								view.SelectItem(pidl, (fFocusSet && fDeselectOthers ? (SVSIF.SVSI_SELECT | SVSIF.SVSI_DESELECTOTHERS | SVSIF.SVSI_FOCUSED)
									: (fFocusSet ? (SVSIF.SVSI_SELECT | SVSIF.SVSI_FOCUSED)
									: SVSIF.SVSI_SELECT)));
								fFocusSet = false;
								Marshal.FreeCoTaskMem(pidl);
							}
						}
						return true;
					}
				} finally {
					if(view != null) {
						Marshal.ReleaseComObject(view);
					}
				}
				return false;
			}
			/// <summary>
			/// The desktop has no tab bar, so the address opens through OpenFolders with modifier
			/// keys ignored. A null or empty IDL returns false.
			/// </summary>
			public bool CreateTab(Address address, int index, bool fLocked, bool fSelect) {
				byte[] idl = PluginUtils.AddressToIDL(address);
				if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
					DesktopTool.OpenFolders(((ItemIDList)idl).AsArray(), TargetView.None, BarCommandOptions.IgnoreModKeys);
					return true;
				}
				return false;
			}
			/// <summary>
			/// Same as CreateTab, but adds the Window option.
			/// </summary>
			public bool CreateWindow(Address address) {
				byte[] idl = PluginUtils.AddressToIDL(address);
				if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
					DesktopTool.OpenFolders(((ItemIDList)idl).AsArray(), TargetView.None, BarCommandOptions.Window | BarCommandOptions.IgnoreModKeys);
					return true;
				}
				return false;
			}
			public void OpenGroup(string[] groupNames) {
				DesktopTool.OpenGroups(groupNames, TargetView.None, 0);
			}
			public string[] Groups {
				// Lists only groups that have at least one item.
				get { return GroupManager.Items.Where(gi => gi.Items.Count > 0).Select(gi => gi.Name).ToArray(); }
			}
			/// <summary>
			/// Returns null for an unknown group and skips entries whose EnsurePath gives an empty
			/// string.
			/// </summary>
			public string[] GetGroupPaths(string groupName) {
				if(GroupManager.TryGet(groupName, out GroupItemInfo gi)) {
					List<string> list = new List<string>();
					for(int j = 0; j < gi.Items.Count; j++) {
						string path = gi.EnsurePath(j);
						if(path.Length > 0) { list.Add(path); }
					}
					return list.ToArray();
				}
				return null;
			}
			public bool AddGroup(string groupName, string[] paths) {
				return GroupManager.Add(groupName, paths);
			}
			public bool RemoveGroup(string groupName) {
				return GroupManager.Remove(groupName);
			}
			/// <summary>
			/// Application registration does nothing here: add and remove return false, and the
			/// lookup returns null.
			/// </summary>
			public bool AddApplication(string name, ProcessStartInfo startInfo) {
				return false;
			}
			public bool RemoveApplication(string name) {
				return false;
			}
			public ProcessStartInfo[] GetApplications(string name) {
				return null;
			}
			public nint Handle {
				get { return deskTopTool.hwndListView; }
			}
			public bool OwnerIsDesktopTool {
				get { return true; }
			}
			public ToolStripRenderer GetMenuRenderer() {
				return RendererProvider.Renderer;
			}
			/// <summary>
			/// Every view resolves to the desktop. The IDL and path getters below ignore their view
			/// argument, and tab queries return the dummy tab.
			/// </summary>
			public byte[] IDL {
				get { return ShellItem.RootIDL; }
			}
			public string Path {
				get { return Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
			}
			public View FocusedView {
				get { return QTPlugin.View.Unknown; }
				set { }
			}
			public byte[] GetIDL(View view) {
				return IDL;
			}
			public string GetPath(View view) {
				return Path;
			}
			public ITab GetSelectedTab(View view = QTPlugin.View.One) {
				return SelectedTab;
			}
			public ITab[] GetTabs(View view) {
				return GetTabs();
			}
			public ITab SelectedTabInFocusedView {
				get { return this.SelectedTab; }
			}


			public event PluginEventHandler ActiveViewChanged;
			public IEventSource ViewEventSource {
				get { return this; }
			}


			private static Version libVer;
			public Version LibraryVersion {
				get {
					// Read once from the file version attribute of the assembly that defines
					// IPluginServer, then cached in a static field.
					return libVer ?? (libVer = new Version(((System.Reflection.AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetAssembly(typeof(IPluginServer)), typeof(System.Reflection.AssemblyFileVersionAttribute))).Version));
				}
			}
			/// <summary>
			/// Always the list view's window rectangle, whatever view is asked for.
			/// </summary>
			public Rectangle GetViewBounds(View view) {
				return PInvoke.GetWindowRect(deskTopTool.hwndListView);
			}

			/// <summary>
			/// Menu registration and item updates are no-ops. Localized strings are never supplied.
			/// </summary>
			public void RegisterMenu(IPluginClient pluginClient, MenuType menuType, string menuText, bool fRegister) {
			}
			public void UpdateItem(IBarButton barItem, bool fEnabled, bool fRefreshImage) {
			}
			public bool TryGetLocalizedStrings(IPluginClient pluginClient, int count, out string[] arrStrings) {
				arrStrings = null;
				return false;
			}
			public nint ExplorerHandle {
				// Zero here, and InvokeCommand passes this value when it reports plugin
				// exceptions.
				get { return IntPtr.Zero; }
			}
			public ITab[] GetTabs() {
				return new ITab[] { this.dummyTab };
			}
			public ITab HitTest(Point pnt) {
				return null;
			}
			public ITab SelectedTab {
				get { return this.dummyTab; }
				set { }
			}
			/// <summary>
			/// Getter gives null and setter ignores the value.
			/// </summary>
			public TabBarOption TabBarOption {
				get { return null; }
				set { }
			}

			/// <summary>
			/// Skips disabled plugins and any plugin whose type is not DesktopTool or Either.
			/// Passing a null assembly makes Load find it by path.
			/// </summary>
			private void LoadPlugins() {
				foreach(PluginInformation item in PluginManager.PluginInformations) {
					if(!item.Enabled) {
						continue;
					}
					if(item.PluginType != PluginType.DesktopTool && item.PluginType != PluginType.Either) {
						continue;
					}
					Load(item, null);
				}
			}

			/// <summary>
			/// Finds the plugin's assembly by path, ignoring case, and returns null if none
			/// matches. A cached instance is reused without calling Open again. A new instance is
			/// opened with this server and the shell browser. Shortcut keys are queried again both
			/// times and stored only when non-empty. Exceptions are reported, and null is returned.
			/// </summary>
			private PritaNix.Plugin Load(PluginInformation pi, PluginAssembly pa) {
				try {
					if(pa == null) {
						foreach(PluginAssembly item in PluginManager.PluginAssemblies) {
							if(string.Equals(item.Path, pi.Path, StringComparison.OrdinalIgnoreCase)) {
								pa = item;
								break;
							}
						}
						if(pa == null) {
							return null;
						}
					}
					bool fFound = false;
					PritaNix.Plugin plugin;
					if(this.dicPluginInstances.ContainsKey(pi.PluginID)) {
						plugin = this.dicPluginInstances[pi.PluginID];
						fFound = true;
					} else {
						plugin = pa.Load(pi.PluginID);
					}
					if(plugin != null) {
						this.dicPluginInstances[pi.PluginID] = plugin;
						if(!fFound) {
							plugin.Instance.Open(this, (QTPlugin.Interop.IShellBrowser)this.deskTopTool.shellBrowser);
						}
						string[] str;
						if(plugin.Instance.QueryShortcutKeys(out str) && str != null && str.Length != 0) {
							plugin.PluginInformation.ShortcutKeyActions = str;
						}
					}
					return plugin;
				} catch(Exception ex) {
					PluginManager.HandlePluginException(ex, IntPtr.Zero, pi.Name, "Loading plugin by dekstop tool.");
				}
				return null;
			}

			/// <summary>
			/// Closes loaded plugins that are now disabled with EndCode.Disabled. Loaded plugins
			/// missing from the list get EndCode.TabBarDisposed. Their event handlers are detached
			/// and their entries removed, then LoadPlugins opens newly enabled plugins. Example:
			/// loaded A, B, C with A enabled, B disabled and C gone gives B Disabled, C
			/// TabBarDisposed, A kept.
			/// </summary>
			public void Refresh() {
				List<string> currentPlugins = new List<string>();
				List<string> idNeedsDispose = new List<string>();
				List<string> idRemoved = new List<string>();
				List<string> idNeedsDispose2 = new List<string>();
				foreach(PluginInformation pluginInformation in PluginManager.PluginInformations) {
					if(pluginInformation.Enabled) {
						currentPlugins.Add(pluginInformation.PluginID);
					} else {
						idNeedsDispose.Add(pluginInformation.PluginID);
					}
				}
				// IDs are collected first and removed in separate loops. Removing from the
				// dictionary while enumerating Keys would throw.
				foreach(string pid in this.dicPluginInstances.Keys) {
					if(idNeedsDispose.Contains(pid)) {
						idNeedsDispose2.Add(pid);
					} else if(!currentPlugins.Contains(pid)) {
						idRemoved.Add(pid);
					}
				}
				foreach(string pid in idRemoved) {
					PritaNix.Plugin plugin = this.dicPluginInstances[pid];
					plugin.Close(EndCode.TabBarDisposed);
					RemoveEvents(plugin.Instance);
					this.dicPluginInstances.Remove(pid);
				}
				foreach(string pid in idNeedsDispose2) {
					PritaNix.Plugin plugin = this.dicPluginInstances[pid];
					plugin.Close(EndCode.Disabled);
					RemoveEvents(plugin.Instance);
					this.dicPluginInstances.Remove(pid);
				}
				// Load plugins
				this.LoadPlugins();
			}

			private sealed partial class DummyTab : ITab {
				private PluginServer pluginServer;
				private DesktopTool deskTopTool;

				public DummyTab(PluginServer pluginServer, DesktopTool deskTopTool) {
					this.pluginServer = pluginServer;
					this.deskTopTool = deskTopTool;
				}

				public Address Address {
					get { return new Address(new byte[] { 0, 0 }, Environment.GetFolderPath(Environment.SpecialFolder.Desktop)); }
				}
				public byte[] IDL {
					get { return new byte[] { 0, 0 }; }
				}
				public string Path {
					get { return Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
				}
				
				/// <summary>
				/// The desktop tab can't navigate or close. These members return false or empty
				/// arrays, and Clone does nothing.
				/// </summary>
				public bool Browse(Address address) {
					return false;
				}
				public bool Browse(bool fBack) {
					return false;
				}
				public void Clone(int index, bool fSelect) {
				}
				public bool Close() {
					return false;
				}
				public Address[] GetBraches() {
					return new Address[0];
				}
				public Address[] GetHistory(bool fBack) {
					return new Address[0];
				}
			}
			/// <summary>
			/// For these four events only, removes each delegate whose Target is the plugin
			/// instance. Looping over GetInvocationList works on a copy, so removing inside the
			/// loop is allowed.
			/// </summary>
			private void RemoveEvents(IPluginClient pluginClient) {
				if(this.SelectionChanged != null) {
					foreach(PluginEventHandler hand in this.SelectionChanged.GetInvocationList()) {
						if(hand.Target == pluginClient) {
							this.SelectionChanged -= hand;
						}
					}
				}
				if(this.SettingsChanged != null) {
					foreach(PluginEventHandler hand in this.SettingsChanged.GetInvocationList()) {
						if(hand.Target == pluginClient) {
							this.SettingsChanged -= hand;
						}
					}
				}
				if(this.MenuRendererChanged != null) {
					foreach(EventHandler hand2 in this.MenuRendererChanged.GetInvocationList()) {
						if(hand2.Target == pluginClient) {
							this.MenuRendererChanged -= hand2;
						}
					}
				}
				if(this.ShortcutKeyPressed != null) {
					foreach(PluginKeyEventHandler hand3 in this.ShortcutKeyPressed.GetInvocationList()) {
						if(hand3.Target == pluginClient) {
							this.ShortcutKeyPressed -= hand3;
						}
					}
				}
			}

			#region IEventSource メンバ
			/// <summary>
			/// The explicit IEventSource accessors drop every subscription. The public MouseEnter
			/// and MouseLeave below are separate EventHandler events.
			/// </summary>
			event PluginEventHandler IEventSource.MouseEnter {
				add { }
				remove { }
			}
			event PluginEventHandler IEventSource.MouseLeave {
				add { }
				remove { }
			}
			public event EventHandler MenuRendererChanged;
			public event PluginEventHandler SelectionChanged;
			public event PluginKeyEventHandler ShortcutKeyPressed;
			public event PluginEventHandler SettingsChanged;
			public event PluginEventHandler ExplorerStateChanged;
			public event EventHandler MouseEnter;
			public event EventHandler MouseLeave;
			public event PluginEventHandler NavigationComplete;
			public event PluginEventHandler PointedTabChanged;
			public event PluginEventHandler TabAdded;
			public event PluginEventHandler TabChanged;
			public event PluginEventHandler TabRemoved;
			public event EventHandler ButtonItemAddedToBar;

			#endregion
			public void OnMenuRendererChanged() {
				if(this.MenuRendererChanged != null)
					this.MenuRendererChanged(this, EventArgs.Empty);
			}
			public void OnSelectionChanged() {
				// Always reports index -1 with the desktop address.
				if(this.SelectionChanged != null)
					this.SelectionChanged(this, new PluginEventArgs(-1, new Address(new byte[] {0, 0}, Environment.GetFolderPath(Environment.SpecialFolder.Desktop))));
			}
			/// <summary>
			/// Calls only the first handler whose Target is the given plugin instance, not every
			/// subscriber.
			/// </summary>
			public void OnShortcutKeyPressed(Keys keyData, int index, bool fRepeat, QTPlugin.IPluginClient instance) {
				if(this.ShortcutKeyPressed != null) {
					foreach(PluginKeyEventHandler handler in this.ShortcutKeyPressed.GetInvocationList()) {
						if(handler.Target == instance) {
							handler(this, new PluginKeyEventArgs(keyData, index, fRepeat));
							break;
						}
					}
				}
			}
			public void OnSettingsChanged() {
				if(this.SettingsChanged != null)
					this.SettingsChanged(this, new PluginEventArgs(0, default(Address)));
			}

			/// <summary>
			/// Ignores unknown plugin IDs and any index that is not below the count of
			/// ShortcutKeyActions. The plugin's own callback runs first, then its event handler.
			/// Example: with three actions, index 2 runs and index 3 is skipped.
			/// </summary>
			public void PerformShortcutKey(string pluginID, int index, int key, bool fRepeat) {
				PritaNix.Plugin plugin;
				if(this.dicPluginInstances.TryGetValue(pluginID, out plugin)) {
					try {
						// index check
						if(plugin.PluginInformation.ShortcutKeyActions != null && plugin.PluginInformation.ShortcutKeyActions.Length > index) {
							plugin.Instance.OnShortcutKeyPressed(index);
							this.OnShortcutKeyPressed((Keys)key, index, fRepeat, plugin.Instance);
						}
					} catch(Exception ex) {
						PluginManager.HandlePluginException(ex, this.deskTopTool.hwndListView, plugin.PluginInformation.Name, "On shortcut key pressed. Index is " + index);
					}
				}
			}
			public bool IsCommandDefined(int command) {
				return ScriptingHelper.IsValidCommad((PritaNix.ScriptingCommand)command);
			}
			public string GetCodebase(QTPlugin.IPluginClient plugin) {
				// Returns the path of the loaded plugin whose instance is the given client, or
				// null when none matches.
				return this.dicPluginInstances.Values.FirstOrDefault(p => p.Instance == plugin)?.PluginInformation.Path;
			}
		}
		#endregion
	}
}
