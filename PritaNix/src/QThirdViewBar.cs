/*
 * A COM-visible Explorer band for the third (left) extra view that can host a vertical command bar
 * in the first panel of a split container. The CommandControl is created on the first
 * ShowVerticalCommandBar call and receives a CommandControlProxyImpl that maps its size and host
 * queries back onto this bar's splitter and window. Until then every ICommandControlOwner member
 * checks for null and does nothing or returns false. Show and hide store the visibility mode in
 * Config (2 shown, 1 hidden), and splitter moves are clamped to SplitterMaxDistance. The
 * right-click menu, its delegate provider and the COM registration keys are also handled here.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Interop;
using System.Windows.Controls;
using Microsoft.Win32;
using PritaNix.Interop;
using Interop = PritaNix.Interop;
using Timer = System.Windows.Forms.Timer;

namespace PritaNix {
    [Guid("417642BF-B6AF-4790-994C-A39A1C840DFD")]
    [ComVisible(true)]
    public sealed class QThirdViewBar : QSecondViewBar, ICommandControlOwner {
        #region 独自定義

        /// <summary>
        /// Null until ShowVerticalCommandBar first runs; once created, it is kept and reused across
        /// hide and show.
        /// </summary>
        CommandControl commandControl;

        /// <summary>
        /// Created on the first right-click that the command control does not handle, and owned by
        /// components.
        /// </summary>
        ContextMenuStripEx contextMenuCommandBar;
        CommandBarDelegateProvider commandBarDelegateProvider;

        internal override bool IsVertical => true;
        internal override bool IsBottomBar => false;
		internal override TargetView TargetView => TargetView.Third;
		/// <summary>
		/// The flag is kept in InstanceManager's third-view slot rather than in a field of this
		/// bar.
		/// </summary>
		internal override bool NowRestoringWindow {
			get {
				return InstanceManager.NowRestoringWindow3rd;
			}
			set {
				InstanceManager.NowRestoringWindow3rd = value;
			}
		}

        internal override CommandControl CommandControl => commandControl;
        protected override String WindowTitle => "Third View";

        /// <summary>
        /// Returns the third argument, so shared base code picks the third-view variant of each
        /// value.
        /// </summary>
        protected override T GetObjectForExtraViewBar<T>(T second, T third) {
            return third;
        }

        protected override void WndProc(ref Message m) {
            // Custom message 32770 passes its WParam on as the bar's opacity, but only when the
            // control exists, has a handle and is visible. Every message still reaches the base
            // handler afterwards.
            if(m.Msg == 32770 && IsCommandControlAvailable) {
                commandControl.OnOpacityChanged((int)m.WParam);
            }
            base.WndProc(ref m);
        }
        #endregion

		#region ICommandControlOwner 実装
		/// <summary>
		/// Each member below forwards to the command control. It returns false or does nothing
		/// while the control has not been created.
		/// </summary>
		CommandControl ICommandControlOwner.CommandControl => commandControl;
		bool ICommandControlOwner.FocusFilterBox() {
			return commandControl != null && commandControl.FocusFilterBox();
		}
		bool ICommandControlOwner.ClearFilterBox(bool fFocusListView) {
			return commandControl != null && commandControl.ClearFilterBox(fFocusListView);
		}
		bool ICommandControlOwner.TrySetFilterBoxText(string str, bool fFiringEvent) {
			return commandControl != null && commandControl.TrySetFilterBoxText(str, fFiringEvent);
		}
		bool ICommandControlOwner.ClearFilterBoxAutoCompleteSource() {
			return commandControl != null && commandControl.ClearFilterBoxAutoCompleteSource();
		}
		bool ICommandControlOwner.PerformClickBuiltInItem(BuiltinCommandID id) {
			return commandControl != null && commandControl.PerformClickBuiltInItem(id);
		}
		bool ICommandControlOwner.PerformClickFromID(int id) {
			return commandControl != null && commandControl.PerformClickFromID(id);
		}
		bool ICommandControlOwner.UpdatePluginButton(QTPlugin.IBarButton barButton, bool fEnabled, bool fRefreshImage) {
			return commandControl != null && commandControl.UpdatePluginButton(barButton, fEnabled, fRefreshImage);
		}
		void ICommandControlOwner.RefreshBarState(BuiltinButtonRefreshes flag, BuiltinButtonRefreshes mask, BuiltinButtonRefreshSource source) {
			if(commandControl != null) {
				commandControl.RefreshBarState(flag, mask, source);
			}
		}
		void ICommandControlOwner.RefreshBarStaticState(CommandBarSyncStaticCommand command, int value) {
			if(commandControl != null) {
				commandControl.RefreshBarStaticState(command, value);
			}
		}
		void ICommandControlOwner.RefreshInstance(CommandBarSyncGenres flags) {
			if(commandControl != null) {
				commandControl.RefreshInstance(flags);
			}
		}
		void ICommandControlOwner.RefreshVerticalBar() {
			// Invalidates the toolbar child of the rebar, the rebar's parent window and the rebar
			// itself so all three repaint. Options are refreshed only when the control is
			// available.
			PInvoke.InvalidateRect(PInvoke.FindWindowEx(hwndRebar, IntPtr.Zero, "ToolbarWindow32", null), IntPtr.Zero, true);
			PInvoke.InvalidateRect(PInvoke.GetWindowLongPtr(hwndRebar, GWL.HWNDPARENT), IntPtr.Zero, true);
			PInvoke.InvalidateRect(hwndRebar, IntPtr.Zero, true);
			if(IsCommandControlAvailable) {
				commandControl.RefreshOptions();
			}
		}

        /// <summary>
        /// Always false, so wheeling over this bar never scrolls the tab bar.
        /// </summary>
        public bool CanScrollTabBarWhenWheeledOnThis(IntPtr hwnd) {
            return false;
        }

        bool ICommandControlOwner.DropdownHasKeyFocus => commandControl != null && commandControl.DropdownsHaveKeyFocus;
		CommandBarType ICommandControlOwner.BarType => CommandBarType.Vertical;
        #endregion

        void ICommandControlOwner.NotifyShellChange(ShellNotifyInfo sni, bool fPrimaryInProcess) {
            if(commandControl != null) {
                commandControl.NotifyShellChange(sni, fPrimaryInProcess);
            }
        }
        /// <summary>
        /// True only when the control exists, its handle is created and it is visible. Refreshes
        /// and opacity changes are skipped otherwise.
        /// </summary>
        bool IsCommandControlAvailable => null != commandControl && commandControl.IsHandleCreated && commandControl.Visible;
        internal override SubFolderTipSource BarTipSource => SubFolderTipSource.ThirdViewBarMenu;
        internal override SubFolderTipSource TabTipSource => SubFolderTipSource.TabThirdBar;

        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            // Base handling runs first. When the bar becomes visible and the tab bar sits at the
            // top, the tab bar is asked to stay above the default view.
            if(Visible && explorerManager.Toolbars.IsTabBarAvailable && !explorerManager.Toolbars.TabBar.IsBottomBar) {
                explorerManager.Toolbars.TabBar.StayAboveDefaultView();
            }
        }

		protected override DockStyle ControlContainerDock {
			get {
				// Any nonzero tab bar position setting docks the container at the top; zero docks
				// it at the bottom.
				if(Config.Get(Scts.ExtraViewTabBarPos3rd) != 0) {
					return DockStyle.Top;
				}
				return DockStyle.Bottom;
			}
		}

		protected override void InitializeWidth() {
			// Width comes from the stored ratio times the Explorer width, with 0.3 passed as the
			// default: 1200 px × 0.3 gives 360. Without the Volatile key the preferred size stays
			// unchanged.
			using(RegistryKey key = RegistryUtil.OpenUserRoot("Volatile", false, false)) {
				if(key != null) {
					float ratio = Config.StringToSingle(key.GetValue("ExtraViewWidthRatio3rd") as String, 0.3f);
					BaseBarPreferredSize = QMath.Round(explorerManager.Bounds.Width * ratio);
				}
			}
		}
		protected override void OnBaseBarBorderDoubleClick(int hittest) {
			// Only a double-click on the right border acts; it asks the explorer manager to resize
			// the extra view with fixed arguments.
			if(hittest != 11) {	// HTRIGHT
				return;
			}
			explorerManager.InvokeCommand(new CommandInfo(BarCommand.SetExtraviewSize) { Ints = new int[] { 50, 0, 1 } });
		}

        internal override void ShowVerticalCommandBar() {
            try {
                // First call only: the maximum is set to 1024 before the control exists. The
                // splitter distance becomes the larger of CommandBarWidth and the bar height minus
                // the splitter width, e.g. height 200 and splitter 4 give 196. The control is
                // added to the panel before Initialize runs.
                if(commandControl == null) {
                    SplitterMaxDistance = 1024;
                    commandControl = new CommandControl(components, new CommandControlProxyImpl(this)) {
                        Dock = DockStyle.Fill
                    };
                    commandControl.RefreshColors();
                    splitContainer.SplitterDistance = Math.Max(CommandBarWidth, commandControl.BarHeight - splitContainer.SplitterWidth);
                    splitContainer.Panel1.Controls.Add(commandControl);
                    commandControl.Initialize();
                }

                // On every call, mode 2 is saved and the panel is expanded; exceptions are logged
                // and not rethrown.
                Config.Set(Scts.ExtraViewVisibleMode3rd, 2);
                Config.Save();
                splitContainer.Panel1Collapsed = false;

            } catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }
        internal override void HideVerticalCommandBar() {
            try {
                // Collapses the panel without disposing the control and saves mode 1.
                splitContainer.Panel1Collapsed = true;
                Config.Set(Scts.ExtraViewVisibleMode3rd, 1);
                Config.Save();
            } catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }
        /// <summary>
        /// Any stored mode other than 2 counts as collapsed.
        /// </summary>
        protected override bool CommandContainerCollapsed { get { return Config.Get(Scts.ExtraViewVisibleMode3rd) != 2; } }

        /// <summary>
        /// Width is always 0. The getter adds the splitter width but the setter stores Height as
        /// is: setting 300 with a 4 px splitter reads back 304.
        /// </summary>
        internal Size CommandBarMaxSize {
            get { return new Size(0, SplitterMaxDistance + splitContainer.SplitterWidth); }

            set {
                SplitterMaxDistance = value.Height;
                // Clamps the current distance to the new maximum, first lowering the panel minimum
                // when it exceeds that maximum so the new distance does not fall below it.
                if(splitContainer.SplitterDistance > SplitterMaxDistance) {
                    if(splitContainer.Panel1MinSize > SplitterMaxDistance) {
                        splitContainer.Panel1MinSize = SplitterMaxDistance;
                    }
                    splitContainer.SplitterDistance = SplitterMaxDistance;
                }
            }
        }
        /// <summary>
        /// Converts between an outer height that includes the splitter and Panel1MinSize: Height
        /// 100 with a 4 px splitter sets a minimum of 96, which reads back as 100.
        /// </summary>
        internal Size CommandBarMinSize {
            get { return new Size(0, splitContainer.Panel1MinSize + splitContainer.SplitterWidth); }

            set { splitContainer.Panel1MinSize = value.Height - splitContainer.SplitterWidth; }
        }
        /// <summary>
        /// Upper bound for the splitter distance; enforced when the control sets MaxSize and after
        /// each splitter move.
        /// </summary>
        int SplitterMaxDistance { get; set; }

        #region CommandBar右クリック

        protected override void OnCommandContainerContextMenu(Point pnt) {
            // The command control gets the first chance at the click; if it handles it, no bar
            // menu is shown.
            if(commandControl != null && commandControl.OnContextMenu(pnt)) {
                return;
            }
            if(contextMenuCommandBar == null) {
                contextMenuCommandBar = ContextMenuStripEx.Create(components, MenuUtility.CreateDummyItem(false).AsArray());
                contextMenuCommandBar.ImageList = Graphic.ImageList;
                contextMenuCommandBar.Opening += contextMenuForBar_Opening;
                contextMenuCommandBar.ItemClicked += contextMenuForBar_ItemClicked;
            }
            // The menu starts with a single dummy item. While only that item is there, the menu is
            // built through CommandBarMenuFactory with the delegate provider; once real items
            // exist it is shown directly.
            if(!contextMenuCommandBar.OnlyDummyItem) {
                contextMenuCommandBar.Show(pnt);
            } else {
                Graphic.EnsureMenuImageKeys();
                if(commandBarDelegateProvider == null) {
                    // The first handler is the default for ordinary items; the others handle group
                    // and application launcher items.
                    commandBarDelegateProvider = new CommandBarDelegateProvider(new ToolStripItemClickedEventHandler[] {
                        contextMenuForBar_ItemClicked,	// default
						barmenuHandler_GroupItem,
						barmenuHandler_AppLauncher
					}, explorerManager);
                }
                var popupMenuInfo = new PopupMenuInfo(pnt, false, ExplorerManager.AnyToolbarAutoHide, contextMenuCommandBar, commandBarDelegateProvider);

                var factory = new CommandBarMenuFactory(CommandBarType.Vertical, null);
                factory.Create().Show(popupMenuInfo);
            }
        }

        void contextMenuForBar_Opening(object sender, CancelEventArgs e) {
            TextImageRelation textImageRelation = commandControl.TextImageRelation;
            int iconSize = commandControl.IconSize;
            // The order of these flags must match what CommandBarPopupMenu.OnOpening expects:
            // toolbar lock, auto-hide, frozen, drag allowed, drop on siblings allowed, two
            // text-image layouts, then icon sizes 16 through 256.
            var checks = new bool[] {
                WindowUtil.IsToolbarLocked(hwndRebar),
                Config.Bool(Scts.AutoHideCommandBarV),
                Config.Bool(Scts.CommandBar_FrozenVrt),
                !Config.Bool(Scts.CommandBar_NoStartDrag),
                !Config.Bool(Scts.CommandBar_NoDropSiblings),
                textImageRelation == TextImageRelation.ImageAboveText,
                textImageRelation == TextImageRelation.ImageBeforeText,
                iconSize == 16, iconSize == 24, iconSize == 32, iconSize == 48, iconSize == 96, iconSize == 256
            };
            // Without detailed tooltips, four null entries are passed so the array length stays
            // the same.
            var tooltips = (Config.Bool(Scts.ShowTooltip) && Config.Bool(Scts.DetailTooltip)) ? new[] {
                StringResources.ButtonBar.Tooltip[30],
                StringResources.Global.Tooltip[4],
                StringResources.Global.Tooltip[5],
                StringResources.Global.Tooltip[6]
            } : new string[4];
            CommandBarPopupMenu.OnOpening(contextMenuCommandBar, checks, tooltips);
            contextMenuCommandBar.Alpha = Config.MenuOpacity;
            // Hooks the menu into status bar messages, showing item details there when
            // DetailsInStatusText is on.
            explorerManager.StatusbarMessageHelper.Subscribe(contextMenuCommandBar, Config.Bool(Scts.DetailsInStatusText));
        }

        void contextMenuForBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            QMenuItem item = e.ClickedItem as QMenuItem;
            if(item != null) {
                // The first group of commands falls through to a no-op in this handler; every
                // other command acts on the option dialog, the toolbar or the command control.
                switch(item.PopupMenuCommand) {
                    case PopupMenuCommand.ExportThis:
                    case PopupMenuCommand.OpenInNewTabDef:
                    case PopupMenuCommand.OpenInNewTab2nd:
                    case PopupMenuCommand.OpenInNewTab3rd:
                    case PopupMenuCommand.Toolbars:
                    case PopupMenuCommand.Help:
                    case PopupMenuCommand.AddGroupItem:
                    case PopupMenuCommand.AddAllGroups:
                    case PopupMenuCommand.AddAppLauncherItem:
                    case PopupMenuCommand.ImageSizeJumbo:
                        // NOP
                        break;

                    case PopupMenuCommand.Options:
                        explorerManager.OpenOptionDialog();
                        break;
                    case PopupMenuCommand.CommadBarOptions:
                        explorerManager.OpenOptionDialog(OptionDialogTab.CommandBar);
                        break;
                    case PopupMenuCommand.LockToolBars:
                        // Flips the lock from the rebar's current state rather than from a stored
                        // value.
                        WindowUtil.LockToolbar(!WindowUtil.IsToolbarLocked(hwndRebar), hwndExplorer, hwndRebar);
                        break;
                    case PopupMenuCommand.Autohide:
                        if(IsVertical) {
                            explorerManager.ToggleVerticalAutoHideMode();
                        } else {
                            explorerManager.ToggleAutoHideMode();
                        }
                        break;
                    case PopupMenuCommand.KeyFinder:
                        KeyboardShortcutFinder.ShowFinder();
                        break;
                    case PopupMenuCommand.FolderOptions:
                        explorerManager.InvokeMenuCommand(ExplorerMenuCommand.FolderOptions);
                        break;

                    case PopupMenuCommand.AddFolderAndFile:
                        commandControl.AddBrowsedFolderAndFile();
                        break;

                    case PopupMenuCommand.AddDrives:
                        // Add drives
                        try {
                            // Each drive's root name is parsed into a PIDL and all are added in
                            // one call. Any exception drops the whole addition without notice.
                            commandControl.AddItemsFromPIDLs(DriveInfo.GetDrives().Select(di => PInvoke.SHParseDisplayName(di.Name)).ToList(), true);
                        } catch { }
                        break;

                    case PopupMenuCommand.AddSeparator:
                        commandControl.AddSeparator();
                        break;
                    case PopupMenuCommand.AddPluginItem:
                        explorerManager.OpenOptionDialog(OptionDialogTab.CommandBar);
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
                        commandControl.UpdateIconSize(item.PopupMenuCommand);
                        break;
                    case PopupMenuCommand.FreezeBar:
                        // Toggles the frozen state from its current value.
                        commandControl.IsFrozen = !commandControl.IsFrozen;
                        break;
                    case PopupMenuCommand.AllowDragItems:
                        // The menu shows "allow", while the setting stores the opposite "no" flag,
                        // so it is inverted and then synced.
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
                    case PopupMenuCommand.AddCommandVirtualFolder:
                        commandControl.CreateVirtaulFolder();
                        break;
                }
            }
        }

        void barmenuHandler_GroupItem(object sender, ToolStripItemClickedEventArgs e) { 
            // Group items are found by their displayed text.
            commandControl.AddFromGroupItem(e.ClickedItem.Text);
        }

        void barmenuHandler_AppLauncher(object sender, ToolStripItemClickedEventArgs e) { 
            commandControl.AddFromAppLauncherItem(e.ClickedItem as QMenuItem);
            // Closes the bar menu after adding the launcher item.
            contextMenuCommandBar.Close(ToolStripDropDownCloseReason.ItemClicked);
        }
        #endregion

        #region SplitterMethods

        /// <summary>
        /// Left empty so dragging is never cancelled; the bounds are enforced once the move ends.
        /// </summary>
        protected override void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e) {
        }

        /// <summary>
        /// In right-to-left layout the coordinate is mirrored. With width 1000 and maximum 300, RTL
        /// snaps back to 300 when e.X ≤ 700, and LTR does so when e.X &gt; 300.
        /// </summary>
        protected override void splitContainer_SplitterMoved(object sender, SplitterEventArgs e) {
            if(QEnvironment.RightToLeft) {
                if(e.X <= splitContainer.Width - SplitterMaxDistance) {
                    splitContainer.SplitterDistance = SplitterMaxDistance;
                }
            } else {
                if(e.X > SplitterMaxDistance) {
                    splitContainer.SplitterDistance = SplitterMaxDistance;
                }
            }
        }
        #endregion

        #region 様々な処理

        #region 公開メソッド

        /// <summary>
        /// Gives UI focus to the command control if it has been created.
        /// </summary>
        internal void FocusCommandBar() {
            if(commandControl != null)
                commandControl.OnUIActivateIO(true);
        }

        #endregion

        #region 変更通知の受信
        /// <summary>
        /// The control refreshes only when available, but the splitter background is always updated
        /// before the base refresh.
        /// </summary>
        public override void RefreshOptions() {
            if(IsCommandControlAvailable) {
                commandControl.RefreshOptions();
            }
            splitContainer.BackColor = VerticalExplorerBarBackgroundColor;
            base.RefreshOptions();
        }

        internal override void RefreshThemeColors() {
            if(IsCommandControlAvailable) {
                commandControl.RefreshColors();
            }
            splitContainer.BackColor = VerticalExplorerBarBackgroundColor;
            base.RefreshThemeColors();
        }
        #endregion

        #endregion
        /// <summary>
        /// The getter reads the base bar's width. The setter records the preferred size and resizes
        /// the window in width only, without moving, reordering or activating it, then sends the
        /// begin and end size-move pair.
        /// </summary>
        internal override int BaseBarSize {
            get { return BaseBarBounds.Width; }
            set {
                BaseBarPreferredSize = value;
                PInvoke.SetWindowPos(BaseBarWnd, IntPtr.Zero, 0, 0, value, BaseBarBounds.Height, SWP.NOMOVE | SWP.NOZORDER | SWP.NOACTIVATE);
				PInvoke.SendMessage(BaseBarWnd, 561, 0, 0);	// WM_ENTERSIZEMOVE
				PInvoke.SendMessage(BaseBarWnd, 562, 0, 0);	// WM_EXITSIZEMOVE
            }
        }
        #region 登録・登録解除
        /// <summary>
        /// Writes the CLSID key with the display name as its default value and menu text, a help
        /// text, and an Implemented Categories subkey. The texts are Japanese when the environment
        /// is Japanese.
        /// </summary>
        [ComRegisterFunction]
        static void Register(Type t) {
            string guid = t.GUID.ToString("B");
            string text = QEnvironment.IsJapanese ? "エクストラ ビュー (左)" : "Extra View (left)";
            string info = QEnvironment.IsJapanese ? "左にさらにビューを追加します。" : "Extra View (left)";
            using(RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("CLSID\\" + guid)) {
                key.SetValue(null, text);
                key.SetValue("MenuText", text);
                key.SetValue("HelpText", info);
                key.CreateSubKey(@"Implemented Categories\" + "{00021493-0000-0000-C000-000000000046}");
            }
        }
        /// <summary>
        /// Removes the whole CLSID subtree; a missing key and any other error are both ignored.
        /// </summary>
        [ComUnregisterFunction]
        static void Unregister(Type t) {
            string guid = t.GUID.ToString("B");
            try {
                using(RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID", true)) {
                    key.DeleteSubKeyTree(guid, false);
                }
            } catch { }
        }
        #endregion

        #region ICommandControlOwner実装

        /// <summary>
        /// Adapts this bar to the proxy the command control uses. Min and max sizes map onto the
        /// splitter-based properties, and the rest reports fixed values for a vertical bar.
        /// </summary>
        sealed class CommandControlProxyImpl : CommandControlProxy {
            public CommandControlProxyImpl(QThirdViewBar extraViewBar) {
                this.ExtraViewBar = extraViewBar;
            }

            private QThirdViewBar ExtraViewBar { get; set; }

            public override ICommandControlOwner CommandControlOwner => ExtraViewBar;

            public override ExplorerManager ExplorerManager => ExtraViewBar.explorerManager;

            public override Size MinSize {
                get { return ExtraViewBar.CommandBarMinSize; }
                set { ExtraViewBar.CommandBarMinSize = value; }
            }

            public override Size MaxSize {
                get { return ExtraViewBar.CommandBarMaxSize; }
                set { ExtraViewBar.CommandBarMaxSize = value; }
            }

            public override IntPtr Explorer => ExtraViewBar.hwndExplorer;

            public override CommandBarType BarType => CommandBarType.Vertical;

            public override void OnGotFocus() {
                ExtraViewBar.OnGotFocus(EventArgs.Empty);
            }

            /// <summary>
            /// A vertical bar in the third view never reports itself as shrunken.
            /// </summary>
            public override bool Shrunken => false;

            /// <summary>
            /// Reports the bar's width as the height to restore, and ignores writes.
            /// </summary>
            public override int RestoreHeight {
                get { return ExtraViewBar.Width; }
                set { }
            }

            /// <summary>
            /// Always reports 0 and ignores writes, because the bar's extent here is governed by
            /// the splitter.
            /// </summary>
            public override int Height {
                get { return 0; }
                set { }
            }

            public override void RefreshRebar() {
                ExtraViewBar.RefreshRebar();
            }

            public override bool HostedByThirdViewBar => true;
        }

        #endregion
    }
}
