/*
 * Hosts a CommandControl as a COM band object inside an Explorer rebar, as the first horizontal
 * bar unless BarType is overridden. The static constructor runs one-time setup, and the instance
 * constructor builds the control and a placeholder context menu. OnExplorerAttached registers the
 * bar with InstanceManager to obtain the ExplorerManager. For the vertical bar it also subclasses
 * the rebar and its parent window. ShowDW and CloseDW publish and clear this bar's handle and
 * instance in explorerManager.Toolbars. Most band and owner calls are forwarded to commandControl,
 * and the static members persist settings to the registry and broadcast sync messages to other
 * threads and processes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using BOOL = System.Boolean;
using DWORD = System.UInt32;

namespace PritaNix {
	/// <summary>
	/// The Guid is read back through t.GUID by Register and Unregister to write and remove the
	/// CLSID and Internet Explorer toolbar entries.
	/// </summary>
	[ComVisible(true), Guid("d2bf470e-ed1c-487f-a666-2bd8835eb6ce")]
	public class QCommandBar : BandObject, ICommandControlOwner {
		/// <summary>
		/// A static constructor runs once, before the first instance is created or any static
		/// member is used, so Initializer.DoIt precedes all other code here.
		/// </summary>
		static QCommandBar() {
			Initializer.DoIt();
		}

		public QCommandBar() {
			InitializeComponent();
		}

		/// <summary>
		/// The menu starts with a single dummy item; ShowBarContextMenu checks OnlyDummyItem to
		/// decide whether to build a full popup instead. The proxy passed to CommandControl reads
		/// this bar's fields on each access, so explorerManager can still be null at this point.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();

			contextMenuForBar = ContextMenuStripEx.Create(components, new[] { MenuUtility.CreateDummyItem(false) });

			commandControl = new CommandControl(components, new CommandControlProxyImpl(this));

			contextMenuForBar.SuspendLayout();
			this.SuspendLayout();

			commandControl.Dock = DockStyle.Fill;
			commandControl.GotFocus += new EventHandler(controls_GotFocus);

			contextMenuForBar.ImageList = Graphic.ImageList;
			contextMenuForBar.Opening += new System.ComponentModel.CancelEventHandler(contextMenuForBar_Opening);
			contextMenuForBar.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuForBar_ItemClicked);

			this.Controls.Add(commandControl);
			this.Padding = Padding.Empty;
			this.ContextMenuStrip = contextMenuForBar;

			contextMenuForBar.ResumeLayout(false);
			this.Text = "QCommandBar";
			this.ResumeLayout();
		}

		#region IOleWindow methods

		/// <summary>
		/// The XOR makes the body run only when the requested state differs from fShownDW. For
		/// example, fShownDW false and fShow true runs the body, while a repeated true skips it.
		/// base.ShowDW is reached in every case.
		/// </summary>
		public override int ShowDW(bool fShow) {
			try {
				if (fShow ^ this.fShownDW) {
					if (fShow) {
						// The Horizontal1st and Horizontal2nd bars keep their window handle in
						// explorerManager.Toolbars while shown; hiding resets it to IntPtr.Zero.
						if(BarType == CommandBarType.Horizontal1st) {
							explorerManager.Toolbars.CommandBar1stHandle = Handle;
						} else if(BarType == CommandBarType.Horizontal2nd) {
							explorerManager.Toolbars.CommandBar2ndHandle = Handle;
						}
						// Buttons are created at most once, guarded by ItemCreated, and only after
						// Explorer is complete. Before the first navigation completes, a bar whose
						// auto-hide setting is on is shrunk instead.
						if(explorerManager.ExplorerIsComplete) {
							if(!commandControl.ItemCreated) {
								commandControl.CreateButtons();
								explorerManager.InitializeNavigationStatus(false);	// Don't trigger! It's needed for weird plugins.
							}
						} else if(!explorerManager.FirstNavigationComplete) {
							if(BarType == CommandBarType.Horizontal1st) {
								if(Config.Bool(Scts.AutoHideCommandBar1st))
									explorerManager.ShrinkToolbar(Toolbar.CommandBar1);
							} else if(BarType == CommandBarType.Horizontal2nd) {
								if(Config.Bool(Scts.AutoHideCommandBar2nd))
									explorerManager.ShrinkToolbar(Toolbar.CommandBar2);
							}
						}
					} else if(BarType == CommandBarType.Horizontal1st) {
						explorerManager.Toolbars.CommandBar1stHandle = IntPtr.Zero;
					} else if(BarType == CommandBarType.Horizontal2nd) {
						explorerManager.Toolbars.CommandBar2ndHandle = IntPtr.Zero;
					}

					// The vertical bar keeps its enabled setting and handle in step with
					// visibility only while it is not shrunken. Showing a shrunken bar just clears
					// the shrunken flag.
					if(BarType == CommandBarType.Vertical) {
						// BandObject and ExplorerManager are needed for natty button control during shrunken.
						if(!explorerManager.VerticalBarShrunken) {
							// The setting is written and synced only when it differs from fShow,
							// which avoids a redundant Config.Sync on every show.
							if(Config.Bool(Scts.CommandBar_VerticalEnabled) ^ fShow) {
								Config.Set(Scts.CommandBar_VerticalEnabled, fShow);
								Config.Sync();
							}
							explorerManager.Toolbars.CommandBarVrtHandle = fShow ? Handle : IntPtr.Zero;
						} else if(fShow) {
							explorerManager.VerticalBarShrunken = false;
						}
					}

					// The subclasses are disabled while the bar is hidden, so their painting and
					// context-menu handling stop with it.
					if(rebarWindowSubclass != null)
						rebarWindowSubclass.Disabled = !fShow;
					if(baseBarWindowSubclass != null)
						baseBarWindowSubclass.Disabled = !fShow;
				}
			} catch(Exception ex) {
				// Exceptions are logged, not rethrown, so the host still gets the base result.
				DebugUtil.AppendToCriticalExceptionLog(ex, null);
			}
			return base.ShowDW(fShow);
		}

		/// <summary>
		/// Only bars hosted by Explorer unregister and clear their slot in Toolbars. Failures are
		/// ignored, so base.CloseDW always runs.
		/// </summary>
		public override int CloseDW(uint dwReserved) {
			// Don't manage with a static counter or unregister in static event because it would be done unexpectedly double
			if(!HostedNotByExplorer) {
				try {
					InstanceManager.Unregister(this, hwndExplorer);
					switch(BarType) {
						case CommandBarType.Horizontal1st:
							explorerManager.Toolbars.CommandBar1st = null;
							break;
						case CommandBarType.Horizontal2nd:
							explorerManager.Toolbars.CommandBar2nd = null;
							break;
						case CommandBarType.Vertical:
							explorerManager.Toolbars.CommandBarVrt = null;
							break;
					}
				} catch(Exception) {
				}
			}
			return base.CloseDW(dwReserved);
		}

		#endregion

		/// <summary>
		/// The command control handles accelerators first; the base handler is used only if that
		/// call throws.
		/// </summary>
		public override int TranslateAcceleratorIO(ref Interop.MSG msg) {
			try {
				return commandControl.OnTranslateAcceleratorIO(ref msg);
			} catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, null);
			}
			return base.TranslateAcceleratorIO(ref msg);
		}

		/// <summary>
		/// A call with a null msg is not forwarded, and that path returns 0.
		/// </summary>
		public override unsafe int UIActivateIO(BOOL fActivate, Interop.MSG* msg) {
			try {
				if(msg != null)
					return commandControl.OnUIActivateIO(fActivate);
			} catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, null);
			}
			return 0;
		}

		/// <summary>
		/// The base fills dbi first, and then only the fields whose DBIM bits the caller requested
		/// are overwritten.
		/// </summary>
		public override int GetBandInfo(int dwBandID, DWORD dwViewMode, ref Interop.DESKBANDINFO dbi) {
			base.GetBandInfo(dwBandID, dwViewMode, ref dbi);

			try {
				if((dbi.dwMask & Interop.DBIM.INTEGRAL) != 0) {
					// A 1×1 integral step lets the rebar resize the band by single pixels.
					dbi.ptIntegral.X = 1;
					dbi.ptIntegral.Y = 1;
				}

				if((dbi.dwMask & Interop.DBIM.ACTUAL) != 0) {
					dbi.ptActual.X = MinSize.Width;
					dbi.ptActual.Y = MinSize.Height;
				}

				// A view mode of 1 adds VARIABLEHEIGHT to NOMARGINS; every other mode gets
				// NOMARGINS alone.
				if((dbi.dwMask & Interop.DBIM.MODEFLAGS) != 0)
					dbi.dwModeFlags = (dwViewMode == 1) ? Interop.DBIMF.VARIABLEHEIGHT | Interop.DBIMF.NOMARGINS : Interop.DBIMF.NOMARGINS;
			} catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, null);
			}
			// S_OK is returned even when the adjustments above threw.
			return (int)Interop.HRESULT.S_OK;
		}

		protected override unsafe void WndProc(ref Message m) {
			switch(m.Msg) {
				#region WM_CONTEXTMENU
				case Interop.WM.CONTEXTMENU: {
					if(MenuUtility.InMenuMode || MenuUtility.InMenuLoop)	// Is the mode changed or is the modless menu showing?
						return;

					// The command control gets the first chance at the menu; a true result means
					// it handled the point.
					var pnt = Interop.MCR.GET_POINT_LPARAM(m.LParam);
					if(commandControl.OnContextMenu(pnt))
						return;
					// WM_CONTEXTMENU sends (-1,-1) when the menu is opened from the keyboard. The
					// menu is then placed at the bar's bottom-left corner, or its bottom-right
					// under right-to-left layout.
					if(pnt.X == -1 && pnt.Y == -1)
						pnt = PointToScreen(new Point(QEnvironment.RightToLeft ? Width : 0, Height));
					ShowBarContextMenu(pnt);
					return;
				}

				#endregion
				#region WM_WINDOWPOSCHANGING
				// For the vertical bar, any move sets y to 15, and the message still continues to
				// base.WndProc.
				case Interop.WM.WINDOWPOSCHANGING:
					if(IsVertical) {
						var pos = (Interop.WINDOWPOS*)m.LParam;
						// Adjust the position with a toolbar padding
						if(!pos->flags.HasFlag(Interop.SWP.NOMOVE))
							pos->y = 15;
					}
					break;
				#endregion
				#region WM_USER_DBLCLK
				// Only double-clicks whose hit test is the client area reach the control. The
				// message never goes to the base procedure.
				case WM_USER_DBLCLK:
					if(m.WParam == (IntPtr)Interop.HitTest.CLIENT) {
						var pnt = Interop.MCR.GET_POINT_LPARAM(m.LParam);
						commandControl.RaiseMouseDoubleClick(pnt);
					}
					return;
				#endregion
				#region WM_USER_OPACITY
				case WM_USER_OPACITY:
					// wParam carries the new opacity value as an integer.
					commandControl.OnOpacityChanged((int)m.WParam);
					return;
				#endregion
				#region WM_USER_FOCUS
				// Unlike the other private messages, this one also continues to base.WndProc after
				// the control is focused.
				case WM_USER_FOCUS:
					commandControl.OnFocus();
					break;
				#endregion
				#region WM_USER_INITIALIZE
				case WM_USER_INITIALIZE:
					// This lets button creation be requested by message rather than through
					// ShowDW.
					commandControl.CreateButtons();
					return;
				#endregion
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Registration must come first, because ShowDW, CloseDW and the menu handlers all read
		/// explorerManager. commandControl.Initialize runs for both orientations.
		/// </summary>
		protected override void OnExplorerAttached() {
			try {
				explorerManager = InstanceManager.Register(this, bandObjectSite);
				if(IsVertical) {
					// The null checks keep a repeated attach from subclassing the same windows
					// twice.
					if(baseBarWindowSubclass == null) {
						// The base-bar window is taken as the rebar's GWL_HWNDPARENT value.
						baseBarWindowSubclass = new WindowSubclass(Interop.PInvoke.GetWindowLongPtr(hwndRebar, Interop.GWL.HWNDPARENT), baseBarSubclassProc);
					}
					if(rebarWindowSubclass == null)
						rebarWindowSubclass = new WindowSubclass(hwndRebar, rebarSubclassProc);
					// Attaching the vertical bar forces its enabled setting on, syncing only if it
					// was off.
					if(!Config.Bool(Scts.CommandBar_VerticalEnabled)) {
						Config.Set(Scts.CommandBar_VerticalEnabled, true);
						Config.Sync();
					}
					WindowUtil.HideBasebarCloseButton(hwndRebar);
				} else {
					explorerManager.Initialize(hwndRebar);
					base.OnExplorerAttached();
				}
				commandControl.Initialize();
			} catch(Exception ex) {
				DebugUtil.AppendToCriticalExceptionLog(ex, null);
			}
		}

		#region Dispose

		/// <summary>
		/// The subclasses are released outside the disposing check, so both windows get their
		/// procedures back on either dispose path.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing)
				if(components != null)
					components.Dispose();
			if(rebarWindowSubclass != null) {
				rebarWindowSubclass.ReleaseHandle();
				rebarWindowSubclass = null;
			}
			if(baseBarWindowSubclass != null) {
				baseBarWindowSubclass.ReleaseHandle();
				baseBarWindowSubclass = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region OnPaint

		/// <summary>
		/// In the vertical bar, night mode has its own painter. Otherwise the background is painted
		/// here only when either colour option is off; with both on, nothing is drawn by this
		/// method.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			if(IsVertical) {
				if(QEnvironment.InNightMode) {
					Graphic.PaintInNightMode(e.Graphics, e.ClipRectangle);
				} else if(!Config.Bool(Scts.RebarBackgroundColor) || !Config.Bool(Scts.DrawVerticalExplorerBarBgColor)) {
					PaintBackground(e);
				}
			} else {
				base.OnPaintBackground(e);
			}
		}

		protected override void OnBackColorChanged(EventArgs e) {
			base.OnBackColorChanged(e);
		}

		/// <summary>
		/// The configured rebar or vertical explorer-bar colour overrides the stored colour only
		/// while its option is on. The setter always stores into base, which the getter falls back
		/// to.
		/// </summary>
		public override Color BackColor {
			get {
				if(IsVertical) {
					if(Config.Bool(Scts.DrawVerticalExplorerBarBgColor))
						return Config.ExplorerBarVertBGColor;
				} else {
					if(Config.Bool(Scts.RebarBackgroundColor))
						return Config.RebarBackgroundColor;
				}
				return base.BackColor;
			}
			set {
				base.BackColor = value;
			}
		}

		/// <summary>
		/// The command control refreshes before the band itself repaints.
		/// </summary>
		public override void Refresh() {
            this.commandControl.Refresh();
            base.Refresh();
		}

		#endregion

		internal override void RefreshThemeColors() {
			this.commandControl.RefreshInstance(CommandBarSyncGenres.Items);
			this.Refresh();
		}

		#region BarType

		/// <summary>
		/// Subclasses override this to become the second or vertical bar. ShowDW, CloseDW and the
		/// context menu choose their slots and settings by it.
		/// </summary>
		internal virtual CommandBarType BarType {
			get { return CommandBarType.Horizontal1st; }
		}

		CommandBarType ICommandControlOwner.BarType {
			get { return BarType; }
		}

		/// <summary>
		/// Picks the per-bar value for the context menu's settings. This default returns the
		/// first-bar value for every bar type.
		/// </summary>
		protected virtual T GetObjectForCommandBar<T>(T first, T second, T vertical) {
			// First and second are same by default.
			return first;
		}

		#endregion

		#region Properties

		bool IsVertical { get {return BarType == CommandBarType.Vertical; } }
		Color VerticalExplorerBarBackgroundColor { get {
			// Falls back to ShellColors.Default in night mode, and otherwise to the default
			// configuration's vertical colour.
			return Config.Bool(Scts.DrawVerticalExplorerBarBgColor) ? Config.ExplorerBarVertBGColor : QEnvironment.InNightMode ? ShellColors.Default : Config.Default.ExplorerBarVertBGColor ;
		} }
		
		#endregion

		#region Subclassing

		/// <summary>
		/// Returns true after setting msg.Result for messages it handles, and false for everything
		/// else.
		/// </summary>
		bool baseBarSubclassProc(ref Message msg) {
			switch(msg.Msg) {
				case Interop.WM.ERASEBKGND: {
					// The rectangle starts at the origin with the window's full size, so the whole
					// window is filled.
					var rc = new Rectangle(Point.Empty, Interop.PInvoke.GetWindowRect(msg.HWnd).Size);
					if(QEnvironment.RightToLeft) {
						Graphic.FillRectangleRTL(msg.WParam, VerticalExplorerBarBackgroundColor, rc);
						// On Windows 7, two one-pixel lines are added along the right edge, using
						// the RTL helpers on the raw HDC or GDI+ otherwise.
						if(QEnvironment.IsWindows7) {
							Graphic.DrawLineRTL(msg.WParam, SystemColors.Control, new Point(rc.Width - 1, 0), new Point(rc.Width - 1, rc.Height));
							Graphic.DrawLineRTL(msg.WParam, SystemColors.ControlDark, new Point(rc.Width - 2, 0), new Point(rc.Width - 2, rc.Height));
						}
					} else {
						using(var g = Graphics.FromHdc(msg.WParam)) {
							using(var brush = new SolidBrush(VerticalExplorerBarBackgroundColor)) {
								g.FillRectangle(brush, rc);
							}
							if(QEnvironment.IsWindows7) {
								g.DrawLine(SystemPens.ControlDark, new Point(rc.Width - 1, 0), new Point(rc.Width - 1, rc.Height));
								g.DrawLine(SystemPens.Control, new Point(rc.Width - 2, 0), new Point(rc.Width - 2, rc.Height));
							}
						}
					}
					// A nonzero result tells Windows the background has been erased.
					msg.Result = new IntPtr(1);
					return true;
				}

				#region WM_CONTEXTMENU
				case Interop.WM.CONTEXTMENU: {
					var pnt = Interop.MCR.GET_POINT_LPARAM(msg.LParam);

					// RT primary monitor correction
					if(pnt.X == -1 && pnt.Y == -1) {
						var rcParent = Interop.PInvoke.GetWindowRect(msg.HWnd);
						pnt = new Point(QEnvironment.RightToLeft ? rcParent.Left + 4 : rcParent.Right - 4, rcParent.Bottom - 4);
					}
					ShowBarContextMenu(pnt);
					return true;
				}
				#endregion
				#region WM_EXITSIZEMOVE
				case Interop.WM.EXITSIZEMOVE:
					if(IsVertical) {
						// The default procedure runs first so the size or move finishes before
						// RefreshRebar realigns the base bar.
						baseBarWindowSubclass.DefaultWindowProcedure(ref msg);
						// Adjust the position of base bar to fit into the toolbar
						RefreshRebar();
						return true;
					}
					break;
				#endregion
			}
			return false;
		}

		bool rebarSubclassProc(ref Message msg) {
			switch(msg.Msg) {
				case Interop.WM.PAINT: {
					// WM_PAINT goes straight to DefWindowProc instead of the rebar's own
					// procedure, so the rebar area shows what the ERASEBKGND case fills.
					msg.Result = Interop.PInvoke.DefWindowProc(msg.HWnd, msg.Msg, msg.WParam, msg.LParam);
					return true;
				}

				case Interop.WM.ERASEBKGND: {
					var rc = new Rectangle(Point.Empty, Interop.PInvoke.GetWindowRect(msg.HWnd).Size);
					if(QEnvironment.RightToLeft) {
						Graphic.FillRectangleRTL(msg.WParam, VerticalExplorerBarBackgroundColor, rc);
					} else {
						using(var g = Graphics.FromHdc(msg.WParam)) {
							using(var brush = new SolidBrush(VerticalExplorerBarBackgroundColor)) {
								g.FillRectangle(brush, rc);
							}
						}
					}
					msg.Result = new IntPtr(1);
					return true;
				}
			}
			return false;
		}

		#endregion



		#region Event Handler

		/// <summary>
		/// Focus entering the child control is reported as focus on the band.
		/// </summary>
		private void controls_GotFocus(object sender, EventArgs e) {
			OnGotFocus(e);
		}

		#endregion

		#region static methods

		/// <summary>
		/// Reloads the button definitions, then syncs every genre and bar type across this
		/// process's threads and other processes. No window is excluded.
		/// </summary>
		internal static void RefreshAll() {
			CommandButtonManager.Initialize();
			InstanceManager.SyncCommandBarThreads(CommandBarSyncGenres.All, CommandBarType.All, IntPtr.Zero);
			InstanceManager.SyncProcesses(WM_USER_SYNC_CB, Interop.MCR.MAKELPARAM((int)CommandBarSyncGenres.All, (int)CommandBarType.All), IntPtr.Zero, true);
		}

		/// <summary>
		/// With the Config genre, the image path is written as an empty string when null, and only
		/// the requested bar types get their icon size written before Config.Save uses the same
		/// key. With the Items genre, buttons are saved per type.
		/// </summary>
		internal static void SaveSettings(CommandBarSyncGenres flags, CommandBarType types) {
			if(flags.HasFlag(CommandBarSyncGenres.Config)) {
				using(var regroot = RegistryUtil.CreateUserRoot(null)) {
					regroot.SetValue("CommandBarImagePath", Config.Path_ButtonBarIamge ?? string.Empty);
					if(types.HasFlag(CommandBarType.Horizontal1st))
						regroot.SetValue("CommandBarIconSize1st", Config.CommandBarIconSize1st);
					if(types.HasFlag(CommandBarType.Horizontal2nd))
						regroot.SetValue("CommandBarIconSize2nd", Config.CommandBarIconSize2nd);
					if(types.HasFlag(CommandBarType.Vertical))
						regroot.SetValue("CommandBarIconSizeVrt", Config.CommandBarIconSizeVrt);
					Config.Save(regroot);
				}
			}
			if(flags.HasFlag(CommandBarSyncGenres.Items)) {
				CommandButtonManager.Save(types);
			}
		}

		/// <summary>
		/// hwndExclude applies only to the in-process sync. MAKELPARAM packs flags into the low
		/// word and types into the high word, so flags 1 with types 2 become 0x00020001.
		/// </summary>
		internal static void Sync(CommandBarSyncGenres flags, CommandBarType types, nint hwndExclude) {
			InstanceManager.SyncCommandBarThreads(flags, types, hwndExclude);
			// Send others
			InstanceManager.SyncProcesses(WM_USER_SYNC_CB, Interop.MCR.MAKELPARAM((int)flags, (int)types), IntPtr.Zero, true);
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// These lazily built button descriptions are reused by every close-button image request.
		/// </summary>
		private static CommandButtonInfo cachedInfoCloseCurrent;
		private static CommandButtonInfo cachedInfoCloseLeft;
		private static CommandButtonInfo cachedInfoCloseRight;
		
		internal static CommandBarImageCache ImageCache { get { return CommandControl.ImageCache; } }

		#endregion


		#region ICommandControlOwner Members

		/// <summary>
		/// The owner members below forward to commandControl, apart from RefreshVerticalBar.
		/// </summary>
		CommandControl ICommandControlOwner.CommandControl {
			get { return this.commandControl; }
		}

		bool ICommandControlOwner.FocusFilterBox() {
			return commandControl.FocusFilterBox();
		}

		bool ICommandControlOwner.ClearFilterBox(bool fFocusListView) {
			return commandControl.ClearFilterBox(fFocusListView);
		}

		bool ICommandControlOwner.TrySetFilterBoxText(string str, bool fFiringEvent) {
			return commandControl.TrySetFilterBoxText(str, fFiringEvent);
		}

		bool ICommandControlOwner.ClearFilterBoxAutoCompleteSource() {
			return commandControl.ClearFilterBoxAutoCompleteSource();
		}

		bool ICommandControlOwner.PerformClickBuiltInItem(BuiltinCommandID id) {
			return commandControl.PerformClickBuiltInItem(id);
		}

		bool ICommandControlOwner.PerformClickFromID(int id) {
			return commandControl.PerformClickFromID(id);
		}

		bool ICommandControlOwner.UpdatePluginButton(QTPlugin.IBarButton barButton, bool fEnabled, bool fRefreshImage) {
			return commandControl.UpdatePluginButton(barButton, fEnabled, fRefreshImage);
		}

		void ICommandControlOwner.RefreshBarState(BuiltinButtonRefreshes flag, BuiltinButtonRefreshes mask, BuiltinButtonRefreshSource source) {
			commandControl.RefreshBarState(flag, mask, source);
		}

		void ICommandControlOwner.RefreshBarStaticState(CommandBarSyncStaticCommand command, int value) {
			commandControl.RefreshBarStaticState(command, value);
		}

		void ICommandControlOwner.RefreshInstance(CommandBarSyncGenres flags) {
			commandControl.RefreshInstance(flags);
		}

		/// <summary>
		/// Invalidating with erase set sends WM_ERASEBKGND to the rebar and its parent, so the
		/// subclass handlers repaint their backgrounds before the options refresh.
		/// </summary>
		void ICommandControlOwner.RefreshVerticalBar() {
			if(IsVertical) {
				Interop.PInvoke.InvalidateRect(Interop.PInvoke.FindWindowEx(hwndRebar, IntPtr.Zero, "ToolbarWindow32", null), IntPtr.Zero, true);
				Interop.PInvoke.InvalidateRect(Interop.PInvoke.GetWindowLongPtr(hwndRebar, Interop.GWL.HWNDPARENT), IntPtr.Zero, true);
				Interop.PInvoke.InvalidateRect(hwndRebar, IntPtr.Zero, true);
				commandControl.RefreshOptions();
				Refresh();
			}
		}

		public bool CanScrollTabBarWhenWheeledOnThis(IntPtr hwnd) {
			return commandControl.CanScrollTabBarWhenWheeledOnThis(hwnd);
		}

		bool ICommandControlOwner.DropdownHasKeyFocus {
			get { return commandControl.DropdownsHaveKeyFocus; }
		}

		void ICommandControlOwner.NotifyShellChange(ShellNotifyInfo sni, bool fPrimaryInProcess) {
			commandControl.NotifyShellChange(sni, fPrimaryInProcess);
		}

		#endregion

		#region ICommandControlProxy

		/// <summary>
		/// Each property reads the bar at call time, so ExplorerManager reflects the assignment
		/// made later in OnExplorerAttached.
		/// </summary>
		sealed class CommandControlProxyImpl : CommandControlProxy {
			public CommandControlProxyImpl(QCommandBar commandBar) { CommandBar = commandBar; }
			QCommandBar CommandBar { get; set; }
			public override ICommandControlOwner CommandControlOwner { get { return CommandBar; } }
			public override ExplorerManager ExplorerManager { get { return CommandBar.explorerManager; } }
			public override Size MinSize {
					get { return CommandBar.MinSize; }
					set { CommandBar.MinSize = value; }
			}
			public override Size MaxSize {
					get { return CommandBar.MaxSize; }
					set { CommandBar.MaxSize = value; }
			}
			public override nint Explorer { get { return CommandBar.hwndExplorer ; } }
			public override CommandBarType BarType { get { return CommandBar.BarType; } }
			public override void OnGotFocus() {
				CommandBar.OnGotFocus(EventArgs.Empty);
			}

			public override bool Shrunken { get { return CommandBar.Shrunken; } }

			public override int RestoreHeight {
				get {return CommandBar.RestoreHeight ; }
				set {CommandBar.RestoreHeight = value; } 
			}

			public override int Height
			{
				get { return CommandBar.Height; }
				set {CommandBar.Height = value; }
			}

			public override void RefreshRebar() {
				CommandBar.RefreshRebar();
			}

			public override bool HostedByThirdViewBar { get { return false; } }
		}

		#endregion

		#region Interop

		internal static Bitmap GetCloseButtons(BuiltinCommandID id) {
			// The image width is the small-icon width at the current window scaling.
			return CommandControl.ImageCache.CreateImageForInfo(MakeCachedInfoForCloseButtons(id), Graphic.GetSmallIconSize(ExplorerManager.WindowScaling).Width, null, false);
		}

		/// <summary>
		/// CloseLeft and CloseRight each get their own slot. Every other id shares the default
		/// slot, which keeps the CommandID of the call that created it.
		/// </summary>
		private static CommandButtonInfo MakeCachedInfoForCloseButtons(BuiltinCommandID id) {
			const CommandType Type = CommandType.BuiltIn;
			switch(id) {
				case BuiltinCommandID.CloseLeft:
					if(cachedInfoCloseLeft == null) {
						cachedInfoCloseLeft = new CommandButtonInfo {
							Type = Type,
							CommandID = (int)id,
						};
					}
					return cachedInfoCloseLeft;
				case BuiltinCommandID.CloseRight:
					if(cachedInfoCloseRight == null) {
						cachedInfoCloseRight = new CommandButtonInfo {
							Type = Type,
							CommandID = (int)id,
						};
					}
					return cachedInfoCloseRight;
				default :
					if(cachedInfoCloseCurrent == null) {
						cachedInfoCloseCurrent = new CommandButtonInfo {
							Type = Type,
							CommandID = (int)id,
						};
					}
					return cachedInfoCloseCurrent;
			}
		}

		#endregion

		#region ContextMenu
		
		/// <summary>
		/// While the strip holds only its dummy item, a fresh popup is built by
		/// CommandBarMenuFactory on each call. The delegate provider with its three click handlers
		/// is created once and reused.
		/// </summary>
		private void ShowBarContextMenu(Point pnt) {
			if(contextMenuForBar.OnlyDummyItem) {
				Graphic.EnsureFileOperationImageKeys();
				Graphic.EnsureMenuImageKeys();
				if(commandBarDelegateProvider == null) {
					commandBarDelegateProvider = new CommandBarDelegateProvider(new ToolStripItemClickedEventHandler[] { contextMenuForBar_ItemClicked, barmenuHandler_GroupItem, barmenuHandler_AppLauncher }, explorerManager);
				}
				var arg = new PopupMenuInfo(pnt, WindowUtil.IsToolbarLocked(hwndRebar), ExplorerManager.AnyToolbarAutoHide, contextMenuForBar, commandBarDelegateProvider);
				new CommandBarMenuFactory(BarType, null).Create().Show(arg);
			} else {
				contextMenuForBar.Show(pnt);
			}
		}

		private void contextMenuForBar_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
			var relation = commandControl.TextImageRelation;
			var iconSize = commandControl.IconSize;
			// The order of this array is positional and must match what
			// CommandBarPopupMenu.OnOpening expects; it holds 13 entries, the last six being
			// exclusive icon-size checks.
			var checkArray = new[]{
				WindowUtil.IsToolbarLocked(hwndRebar),
				Config.Bool(GetObjectForCommandBar(Scts.AutoHideCommandBar1st, Scts.AutoHideCommandBar2nd, Scts.AutoHideCommandBarV)),
				Config.Bool(GetObjectForCommandBar(Scts.CommandBar_Frozen1st, Scts.CommandBar_Frozen2nd, Scts.CommandBar_FrozenVrt)),
				!Config.Bool(Scts.CommandBar_NoStartDrag),
				!Config.Bool(Scts.CommandBar_NoDropSiblings),
				relation == TextImageRelation.ImageAboveText,
				relation == TextImageRelation.ImageBeforeText,
				iconSize == 16,
				iconSize == 24,
				iconSize == 32,
				iconSize == 48,
				iconSize == 96,
				iconSize == 256,
			};

			var detailsConditionTrue = Config.Bool(Scts.ShowTooltip) && Config.Bool(Scts.DetailTooltip);
			// When detailed tooltips are off, a four-element array of nulls is passed in place of
			// the tooltip texts.
			CommandBarPopupMenu.OnOpening(contextMenuForBar, checkArray,
				detailsConditionTrue ? new[] { StringResources.ButtonBar.Tooltip[30], StringResources.Global.Tooltip[4], StringResources.Global.Tooltip[5], StringResources.Global.Tooltip[6] }
					: new string[4]
			);
			contextMenuForBar.Alpha = Config.MenuOpacity;
			explorerManager.StatusbarMessageHelper.Subscribe(contextMenuForBar, Config.Bool(Scts.DetailsInStatusText));
		}

		/// <summary>
		/// Items that are not QMenuItem are ignored, and several commands deliberately fall through
		/// as no-ops.
		/// </summary>
		private void contextMenuForBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
			var menu = e.ClickedItem as QMenuItem;
			if(menu == null)
				return;

			switch(menu.PopupMenuCommand) {
				case PopupMenuCommand.ExportThis:
					break;
				case PopupMenuCommand.Options:
					explorerManager.OpenOptionDialog(OptionDialogTab.NotSpecified);
					break;
				case PopupMenuCommand.CommadBarOptions:
					explorerManager.OpenOptionDialog(OptionDialogTab.CommandBar);
					break;
				case PopupMenuCommand.LockToolBars:
					// The lock state is toggled from the rebar's current state.
					WindowUtil.LockToolbar(!WindowUtil.IsToolbarLocked(hwndRebar), hwndExplorer, hwndRebar);
					break;
				case PopupMenuCommand.Autohide:
					if(IsVertical)
						explorerManager.ToggleVerticalAutoHideMode();
					else
						explorerManager.ToggleAutoHideMode();
					break;
				case PopupMenuCommand.KeyFinder:
					KeyboardShortcutFinder.ShowFinder();
					break;
				case PopupMenuCommand.FolderOptions:
					explorerManager.InvokeMenuCommand(ExplorerMenuCommand.FolderOptions);
					break;
				case PopupMenuCommand.OpenInNewTabDef:
				case PopupMenuCommand.OpenInNewTab2nd:
				case PopupMenuCommand.OpenInNewTab3rd:
					break;
				case PopupMenuCommand.AddFolderAndFile:
					commandControl.AddBrowsedFolderAndFile();
					break;
				case PopupMenuCommand.AddDrives: {
					try {
						// The PIDL list is completed before anything is added, so a failure while
						// parsing adds no drives. Every exception is swallowed.
						commandControl.AddItemsFromPIDLs(DriveInfo.GetDrives().Select(di => Interop.PInvoke.SHParseDisplayName(di.Name)).ToList(), true);
					} catch { }
					break;
				}
				case PopupMenuCommand.AddSeparator:
					commandControl.AddSeparator();
					break;
				case PopupMenuCommand.ToggleAllTextLabels:
					commandControl.ToggleAllTextLabels();
					break;
				case PopupMenuCommand.ImageAboveText:
					commandControl.SetTextImageRelation(true);
					break;
				case PopupMenuCommand.ImageBeforeText:
					commandControl.SetTextImageRelation(false);
					break;
				case PopupMenuCommand.ImageSizeSmall:
				case PopupMenuCommand.ImageSizeSmall24:
				case PopupMenuCommand.ImageSizeSmall32:
				case PopupMenuCommand.ImageSizeMedium:
				case PopupMenuCommand.ImageSizeLarge:
				case PopupMenuCommand.ImageSizeExtraLarge:
					commandControl.UpdateIconSize(menu.PopupMenuCommand);
					break;
				case PopupMenuCommand.ImageSizeJumbo:
					break;
				case PopupMenuCommand.FreezeBar:
					commandControl.IsFrozen = !commandControl.IsFrozen;
					break;
				case PopupMenuCommand.AllowDragItems:
					// The setting is stored inverted (NoStartDrag), so toggling it flips the
					// menu's "allow" state, and Sync broadcasts it.
					Config.Set(Scts.CommandBar_NoStartDrag, !Config.Bool(Scts.CommandBar_NoStartDrag));
					Config.Sync();
					break;
				case PopupMenuCommand.AllowDropToSibling:
					Config.Set(Scts.CommandBar_NoDropSiblings, !Config.Bool(Scts.CommandBar_NoDropSiblings));
					Config.Sync();
					break;
				case PopupMenuCommand.CreateNewItem:
					commandControl.CreateNewItem();
					break;
				case PopupMenuCommand.AddGroupItem:
				case PopupMenuCommand.AddAllGroups:
					break;
				case PopupMenuCommand.AddPluginItem:
					// The static flag is set before the dialog opens so the dialog can read it.
					OptionDialog.fPluginButtonsInViewRequired = true;
					explorerManager.OpenOptionDialog(OptionDialogTab.CommandBar);
					break;
				case PopupMenuCommand.AddCommandVirtualFolder:
					commandControl.CreateVirtaulFolder();
					break;
				case PopupMenuCommand.AddAppLauncherItem:
				case PopupMenuCommand.Toolbars:
				case PopupMenuCommand.Help:
					break;
			}
		}

		private void barmenuHandler_GroupItem(object sender, ToolStripItemClickedEventArgs e) {
			// The group is identified by the clicked item's text.
			commandControl.AddFromGroupItem(e.ClickedItem.Text);
		}

		private void barmenuHandler_AppLauncher(object sender, ToolStripItemClickedEventArgs e) {
			commandControl.AddFromAppLauncherItem(e.ClickedItem as QMenuItem);
		}
		
		#endregion



		/// <summary>
		/// Writes the localized description as the CLSID's default, MenuText and HelpText values.
		/// It then lists the brace-formatted GUID under the Internet Explorer Toolbar key.
		/// </summary>
		[ComRegisterFunction]
		static void Register(Type t) {
			var guid = t.GUID.ToString("B");
			var description = QEnvironment.IsJapanese ? "QT コマンド バー" : "QT Command Bar";
			using(var rkCLSIDS = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + guid)) {
				rkCLSIDS.SetValue(null, description);
				rkCLSIDS.SetValue("MenuText", description);
				rkCLSIDS.SetValue("HelpText", description);
			}
			using(var rkComRoot = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar")) {
				rkComRoot.SetValue(guid, "QCommandBar");
			}
		}

		/// <summary>
		/// Each removal has its own try, so a failure in one does not stop the other; the false
		/// arguments make missing entries no error.
		/// </summary>
		[ComUnregisterFunction]
		static void Unregister(Type t) {
			var clsid = t.GUID.ToString("B");
			try {
				using(var rkComRoot = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar")) {
					rkComRoot.DeleteValue(clsid, false);
				}
			} catch {}
			try {
				using(var rkCLSIDS = Registry.ClassesRoot.CreateSubKey("CLSID")) {
					rkCLSIDS.DeleteSubKeyTree(clsid, false);
				}
			} catch { }
		}

		// Private window messages
		private const int WM_USER_DBLCLK = 0x8001;
		private const int WM_USER_OPACITY = 0x8002;
		private const int WM_USER_FOCUS = 0x8003;
		private const int WM_USER_SYNC_CB = 0x801C;
		private const int WM_USER_INITIALIZE = 0xBE09;

		/// <summary>
		/// Disposed only on the disposing path of Dispose; it owns the context menu and command
		/// control.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private CommandControl commandControl;
		/// <summary>
		/// Null until OnExplorerAttached registers this bar.
		/// </summary>
		private ExplorerManager explorerManager;
		private ContextMenuStripEx contextMenuForBar;

		// MenuItemProvider
		private CommandBarDelegateProvider commandBarDelegateProvider;


		// Subclassing
		private WindowSubclass rebarWindowSubclass, baseBarWindowSubclass;
	}
}
