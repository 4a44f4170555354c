/*
 * Hosts a second tabbed folder view inside an Explorer band. A split container holds a command
 * panel (collapsed here), a tab strip with optional navigation buttons, a breadcrumb and
 * filter-box address bar, and a view container that shows the active tab's browser control. The
 * docking-window callbacks drive its lifetime: OnExplorerAttached registers the bar, subclasses
 * the rebar and its parent window, and opens startup tabs; ShowDW saves the enabled state, swaps
 * the active view in and wires explorer-manager hooks; CloseDW saves the tabs and unhooks. Tab
 * selection flows through tabControl_SelectedIndexChanged into UpdateView, SyncTravelState and the
 * address bar, while each tab's view events arrive through one shared ExtraViewEventProxy. Virtual
 * members such as GetObjectForExtraViewBar let an override pick the third-view settings, and the
 * nested TabManagerSecond opens, inserts, clones and closes tabs, including a no-tab mode that
 * navigates the active tab instead of adding one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix
{
    /// <summary>
    /// Exposed to COM under a fixed class id; Register and Unregister below write and remove that
    /// id under the CLSID registry key.
    /// </summary>
    [ComVisible(true)]
    [Guid("07E520A6-15F9-4D0F-A577-74945ABDC1DE")]
    public class QSecondViewBar : TabBarBase
    {
        /// <summary>
        /// Holds the active tab's browser control. UpdateView keeps at most one child here, so
        /// switching tabs replaces the previous view.
        /// </summary>
        private Panel viewContainer;
        /// <summary>
        /// Holds the tab control and, when navigation buttons are enabled, the button tool strip.
        /// Its Visible flag is what IsTabBarVisible reports, and no-tab mode turns it off.
        /// </summary>
        private Panel controlContainer;
        /// <summary>
        /// Panel1 holds the breadcrumbs and Panel2 the filter box. The splitter position is stored
        /// as a ratio of the width per view (see addressBarContainer_SplitterMoved and
        /// FilterBoxSpliterDistance).
        /// </summary>
        private SplitContainer addressBarContainer;
        /// <summary>
        /// Panel1 is the command area, collapsed unless CommandContainerCollapsed is overridden.
        /// Panel2 stacks the view, address bar and tab containers.
        /// </summary>
        protected SplitContainer splitContainer;
        private BreadcrumbsAddressBar breadCrumbs;
        private FilterBox filterBox;
        /// <summary>
        /// Created in InstallHooks, released in UninstallHooks, and disabled by ShowDW while the
        /// bar is hidden.
        /// </summary>
        private WindowSubclass rebarWindowSubclass;
        private WindowSubclass baseBarWindowSubclass;

        /// <summary>
        /// Used as the bar's minimum height in InitializeComponent.
        /// </summary>
        private const int VIEW_MIN_HEIGHT = 64;
        /// <summary>
        /// Compared with the hit-test code that WM_NCLBUTTONDBLCLK carries in wParam, so only a
        /// double-click on the top border resizes the view.
        /// </summary>
        private const int HTTOP = 12;
        /// <summary>
        /// Set by ResetSize together with prefSize; the next GetBandInfo call that asks for a
        /// minimum size reports prefSize once and then clears this flag.
        /// </summary>
        private bool fNowResizing;
        private int prefSize = 0;
        /// <summary>
        /// False until the first navigation completes in the active tab. That first completion may
        /// focus the view per FocusOnStartUp; later ones notify the file renamer, and NewTabAt
        /// brings Explorer to the front only once this is true.
        /// </summary>
        private bool fFirstNavigationComplete = false;
        /// <summary>
        /// True between WM_ENTERSIZEMOVE and WM_EXITSIZEMOVE on the base bar, so WINDOWPOSCHANGING
        /// does not force the stored preferred size while the user drags the border.
        /// </summary>
        private bool UserResizing;
        /// <summary>
        /// One proxy is shared by all tabs: tabControl_TabAdded assigns it to each new tab, and its
        /// events carry the raising tab as sender.
        /// </summary>
        private ExtraViewEventProxy eventProxy;

        #region CreatingControl

        /// <summary>
        /// Exceptions are written to the critical log and not rethrown, so a failure here leaves a
        /// bar whose later fields may still be null.
        /// </summary>
        public QSecondViewBar()
        {
            try
            {
                Initializer.DoIt();
                this.InitializeComponent();
                // Must follow InitializeComponent, because TabManagerSecond passes this bar's
                // tabControl to its base constructor and that control is created there.
                tabManager = new TabManagerSecond(this);

                // Subscribed once for the bar's lifetime; every tab forwards its navigation,
                // rename, view, tip, verb and scroll events through this proxy.
                eventProxy = new ExtraViewEventProxy();
                eventProxy.NavigationComplete += new EventHandler<QEventArgs>(this.EventProxy_NavigationComplete);
                eventProxy.ContentEnumerationComplete += new EventHandler<QEventArgs>(this.EventProxy_ContentEnumerationComplete);
                eventProxy.NavigationFailed += new EventHandler<NavigationFailedEventArgs>(this.EventProxy_NavigationFailed);
                eventProxy.Renamed += new EventHandler<QEventArgs>(this.EventProxy_Renamed);
                eventProxy.CustomViewEvent += new EventHandler<CustomViewEventArgs>(this.EventProxy_CustomViewEvent);
                eventProxy.TipControlEvent += new EventHandler<TipControlEventArgs>(this.EventProxy_TipControlEvent);
                eventProxy.DynamicVerbInvoked += new EventHandler<ExplorerBrowserEventArgs>(this.EventProxy_DynamicVerbInvoked);
                eventProxy.Scrolled += new EventHandler<ViewScrollEventArgs>(this.EventProxy_Scrolled);
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Builds the control tree with every container's layout suspended, then resumes the
        /// layouts in reverse. Sizes derive from DPI scaling and config: the tab container height
        /// comes from CalcBandHeight(1), the address bar height from AddressBarSize, and the
        /// breadcrumbs and filter box are centred vertically in it. The tab control is created
        /// before the context menus so they can refer to it. Visibility of the tab and address
        /// containers comes from the no-tab setting and from AddressBarContainerDock, where
        /// DockStyle.None hides the bar.
        /// </summary>
        private void InitializeComponent()
        {
            if (QEnvironment.RightToLeft)
            {
                RightToLeft = RightToLeft.Yes;
            }
            viewContainer = new Panel();
            controlContainer = new Panel();
            addressBarContainer = new SplitContainer();
            splitContainer = new SplitContainer();
            components = new System.ComponentModel.Container();
            // Construct this.tabControl here to ensure that it's available to context menus.
            tabControl = new QTabControl(this, true);

            breadCrumbs = new BreadcrumbsAddressBar(QEnvironment.IsWindows7);
            filterBox = new FilterBox(components);
            buttonNavHistoryMenu = new ToolStripDropDownButtonSB();

            this.InitializeContextMenus();

            viewContainer.SuspendLayout();
            controlContainer.SuspendLayout();
            ((ISupportInitialize)addressBarContainer).BeginInit();
            addressBarContainer.Panel1.SuspendLayout();
            addressBarContainer.Panel2.SuspendLayout();
            addressBarContainer.SuspendLayout();
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            tabControl.SuspendTabLayout(suspendPaint: false);
            breadCrumbs.SuspendLayout();
            SuspendLayout();
            // 
            // viewContainer
            // 
            viewContainer.BackColor = Color.Transparent;
            viewContainer.Dock = DockStyle.Fill;
            viewContainer.Location = new Point(0, 0);
            viewContainer.Size = new Size(256, 256);
            viewContainer.Padding = new Padding(0, 0, 6, 2).Translate();
            viewContainer.Margin = Padding.Empty;
            viewContainer.TabIndex = 0;
            viewContainer.Text = "ViewContainer";
            viewContainer.MouseDoubleClick += new MouseEventHandler(this.viewContainer_MouseDoubleClick);
            viewContainer.MouseClick += new MouseEventHandler(this.viewContainer_MouseClick);
            // 
            // controlContainer
            // 
            controlContainer.BackColor = Color.Transparent;
            controlContainer.Controls.Add(tabControl);
            controlContainer.Dock = ControlContainerDock;
            controlContainer.Location = new Point(0, 256);
            controlContainer.Size = new Size(256, this.CalcBandHeight(1));
            controlContainer.Margin = Padding.Empty;
            controlContainer.Padding = this.ControlContainerPadding;
            controlContainer.TabIndex = 1;
            controlContainer.Text = "ControlContainer";
            controlContainer.Visible = !this.GetObjectForExtraViewBar(second: Config.Bool(Scts.ExtraViewNoTab2nd), third: Config.Bool(Scts.ExtraViewNoTab3rd));
            // 
            // addressBarContainer
            // 
            addressBarContainer.ForeColor = Color.Transparent;
            addressBarContainer.Dock = AddressBarContainerDock;
            addressBarContainer.Location = new Point(0, 256);
            addressBarContainer.Size = AddressBarSize;
            addressBarContainer.Margin = Padding.Empty;
            addressBarContainer.TabIndex = 2;
            addressBarContainer.Text = "AddressBarContainer";
            addressBarContainer.Visible = addressBarContainer.Dock != DockStyle.None;
            addressBarContainer.SplitterMoved += new SplitterEventHandler(this.addressBarContainer_SplitterMoved);
            addressBarContainer.Panel1.Controls.Add(breadCrumbs);
            addressBarContainer.Panel2.Controls.Add(filterBox);
            addressBarContainer.SplitterDistance = this.FilterBoxSpliterDistance;
            // 
            // splitContainer
            // 
            splitContainer.BackColor = IsVertical ? VerticalExplorerBarBackgroundColor : Color.Transparent;
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Margin = Padding.Empty;
            splitContainer.Panel1.Padding = new Padding(0, Graphic.SelectValueByScaling(ExplorerManager.WindowScaling, 16, 11, 6), 0, 0);
            splitContainer.Panel1Collapsed = CommandContainerCollapsed;
            splitContainer.Panel2.Controls.Add(viewContainer);
            splitContainer.Panel2.Controls.Add(addressBarContainer);
            splitContainer.Panel2.Controls.Add(controlContainer);
            splitContainer.Panel2.Padding = IsVertical
                ? new Padding(2, 0, 0, 0).Translate()
                : Padding.Empty;
            splitContainer.Size = new Size(256, 256);
            splitContainer.Margin = Padding.Empty;
            splitContainer.SplitterDistance = 48;
            splitContainer.SplitterWidth = Graphic.ScaleBy(ExplorerManager.WindowScaling, 6);
            splitContainer.TabIndex = 0;
            splitContainer.SplitterMoving += new SplitterCancelEventHandler(this.splitContainer_SplitterMoving);
            splitContainer.SplitterMoved += new SplitterEventHandler(this.splitContainer_SplitterMoved);
            // 
            // buttonNavHistoryMenu
            //
            this.buttonNavHistoryMenu.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonNavHistoryMenu.AutoSize = false;
            this.buttonNavHistoryMenu.DisplayStyle = ToolStripItemDisplayStyle.None;
            this.buttonNavHistoryMenu.Enabled = false;
            this.buttonNavHistoryMenu.Size = new Size(13, 21);
            this.buttonNavHistoryMenu.ToolTipText = StringResources.ButtonBar.Tooltip[2];
            this.buttonNavHistoryMenu.DropDown = new DropDownMenuBase(components, true, true, true);
            this.buttonNavHistoryMenu.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(this.travelLogDropDown_ItemClicked);
            this.buttonNavHistoryMenu.DropDownOpening += new EventHandler(travelLogDropDownItem_DropDownOpening);
            this.buttonNavHistoryMenu.DropDown.ImageList = Graphic.ImageList;
            // 
            // tabControl
            // 
            tabControl.RefreshOptions(makeBoldAsDefaultSetting: true);
            tabControl.BackColor = Color.Transparent;
            tabControl.ContextMenuStrip = contextMenuTab;
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0, 0);
            tabControl.TabIndex = 0;
            tabControl.Text = "EvbeTec TabControl";
            tabControl.GotFocus += new EventHandler(this.controls_GotFocus);
            tabControl.Deselecting += new EventHandler<QEventArgs>(this.tabControl_Deselecting);
            tabControl.Selecting += new EventHandler<QEventArgs>(this.tabControl_Selecting);
            tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            tabControl.TabLayoutChanged += new EventHandler<TabLayoutChnagedEventArgs>(this.tabControl_TabLayoutChanged);
            tabControl.MouseUp += new MouseEventHandler(this.tabControl_MouseUp);
            tabControl.MouseDoubleClick += new MouseEventHandler(this.tabControl_MouseDoubleClick);
            tabControl.MouseEnter += new EventHandler(this.tabControl_MouseEnter);
            tabControl.MouseLeave += new EventHandler(this.tabControl_MouseLeave);
            tabControl.PointedTabChanged += new EventHandler<QEventArgs>(this.tabControl_PointedTabChanged);
            tabControl.RowCountChanged += new EventHandler<QEventArgs>(this.tabControl_RowCountChanged);
            tabControl.TabCountChanged += new EventHandler<QEventArgs>(this.tabControl_TabCountChanged);
            tabControl.MultipleTabCountChanged += new EventHandler<QEventArgs>(this.tabControl_MultipleTabCountChanged);
            tabControl.TabAdded += new EventHandler<QEventArgs>(this.tabControl_TabAdded);
            tabControl.CloseButtonClicked += new EventHandler<QEventArgs>(this.tabControl_CloseButtonClicked);
            tabControl.TabIconMouseDown += new EventHandler<QEventArgs>(this.tabControl_TabIconMouseDown);
            tabControl.ItemDrag += new ItemDragEventHandler(this.tabControl_ItemDrag);
            tabControl.QueryContinueDrag += new QueryContinueDragEventHandler(this.tabControl_QueryContinueDrag);
            tabControl.GiveFeedback += new GiveFeedbackEventHandler(this.tabControl_GiveFeedback);
            tabControl.PlusButtonClicked += new MouseEventHandler(this.tabControl_PlusButtonClicked);
            tabControl.PlusButtonTooltipRequired += new EventHandler<QEventArgs>(this.tabControl_PlusButtonTooltipRequired);
            // 
            // breadCrumbs
            // 
            breadCrumbs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            breadCrumbs.ImageList = Graphic.ImageList;
            breadCrumbs.Size = new Size(addressBarContainer.SplitterDistance - 2, Graphic.ScaleBy(ExplorerManager.WindowScaling, QEnvironment.IsWindows7 ? 24 : 22));
            breadCrumbs.Location = new Point(1, ((addressBarContainer.Height - breadCrumbs.Height) / 2) + 1);
            breadCrumbs.TabIndex = 0;
            breadCrumbs.Navigating += new EventHandler<BreadcrumbsEventArgs>(this.breadCrumbs_Navigating);
            breadCrumbs.NodeClick += new EventHandler<BreadcrumbsEventArgs>(this.breadCrumbs_NodeClick);
            breadCrumbs.MenuOpening += new EventHandler<BreadcrumbsEventArgs>(this.breadCrumbs_MenuOpening);
            breadCrumbs.MenuClosing += new EventHandler(this.breadCrumbs_MenuClosing);
            breadCrumbs.IconDragStart += new EventHandler<BreadcrumbsEventArgs>(this.breadCrumbs_IconDragStart);
            //  
            // filterBox
            // 
            filterBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            filterBox.AutoSize = false;
            using (var iconTitleFont = SystemFonts.IconTitleFont)
            {
                filterBox.Font = new Font(iconTitleFont.FontFamily, Graphic.GetFontPixelSize(9, ExplorerManager.WindowScaling), FontStyle.Regular, GraphicsUnit.Pixel);
            }
            if (QEnvironment.InNightMode)
            {
                filterBox.BorderStyle = BorderStyle.FixedSingle;
            }
            filterBox.ForeColor = QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText;
            filterBox.BackColor = QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Window;
            filterBox.Size = new Size(addressBarContainer.Width - addressBarContainer.SplitterDistance - addressBarContainer.SplitterWidth - Graphic.ScaleBy(ExplorerManager.WindowScaling, 6)
                - (QEnvironment.RightToLeft ? filterBox.Location.X + 4 : 0), Graphic.ScaleBy(ExplorerManager.WindowScaling, QEnvironment.IsWindows7 ? 24 : 22));
            filterBox.Location = new Point(
                QEnvironment.RightToLeft ? addressBarContainer.SplitterWidth + 
                    splitContainer.Panel2.Padding.Right + 1 + (TargetView == TargetView.Second ? 2 : 0
                ) : 0, ((addressBarContainer.Height - filterBox.Height) / 2) + 1);
            filterBox.TabIndex = 1;
            filterBox.SearchStart += new EventHandler(this.filterBox_SearchStart);
            filterBox.Escaped += new EventHandler(this.filterBox_Escaped);
            filterBox.AutoCompleteSourceUpdated += new EventHandler(filterBox_AutoCompleteSourceUpdated);

            // 
            // this
            // 
            Controls.Add(splitContainer);
            this.MinSize = new Size(16, VIEW_MIN_HEIGHT);
            this.MaxSize = new Size(MaxSize.Width, -1);
            this.Padding = this.Margin = Padding.Empty;
            Font = Graphic.CreateDefaultFont();
            Text = WindowTitle;
            MouseDoubleClick += new MouseEventHandler(this.QSecondViewBar_MouseDoubleClick);
            addressBarContainer.Panel1.ResumeLayout(false);
            addressBarContainer.Panel2.ResumeLayout(false);
            addressBarContainer.Panel2.PerformLayout();
            ((ISupportInitialize)addressBarContainer).EndInit();
            addressBarContainer.ResumeLayout(false);
            controlContainer.ResumeLayout(false);
            viewContainer.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            breadCrumbs.ResumeLayout();
            tabControl.ResumeTabLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs once per bar: later calls return at the flag check. It subclasses the base bar (the
        /// rebar's parent window) and the rebar, hides the base bar's close button and sets up drop
        /// handling.
        /// </summary>
        private void InstallHooks()
        {
            try
            {
                if (fHookInstalled) return;
                // The flag is set before any work, so if a step below throws, a later call will
                // not retry the remaining steps.
                fHookInstalled = true;

                // The base bar window is found as the rebar's parent through GWL_HWNDPARENT;
                // BaseBarWnd resolves it the same way.
                baseBarWindowSubclass = new WindowSubclass(
                    PInvoke.GetWindowLongPtr(hwndRebar, GWL.HWNDPARENT),
                    baseBarSubclassProc);
                rebarWindowSubclass = new WindowSubclass(
                    hwndRebar, rebarSubclassProc);
                WindowUtil.HideBasebarCloseButton(hwndRebar);

                InitializeDropTarget();
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Releases both subclasses and clears the fields, so a second call finds nulls and does
        /// nothing.
        /// </summary>
        private void UninstallHooks()
        {
            if (rebarWindowSubclass != null)
            {
                rebarWindowSubclass.ReleaseHandle();
                rebarWindowSubclass = null;
            }
            if (baseBarWindowSubclass != null)
            {
                baseBarWindowSubclass.ReleaseHandle();
                baseBarWindowSubclass = null;
            }
        }

        /// <summary>
        /// Adds or removes the explorer-manager handlers as a set. fEventsActivated guards both
        /// directions so handlers are never attached twice or removed when not attached; ShowDW
        /// calls this with its show flag.
        /// </summary>
        private void ActivateEvents(bool fActive)
        {
            if (fActive)
            {
                if (!fEventsActivated)
                {
                    explorerManager.MouseHookProc += this.explorerManager_MouseHookProc;
                    explorerManager.KeyDown += this.explorerManager_KeyDown;
                    explorerManager.KeyUp += this.explorerManager_KeyUp;
                    explorerManager.ExplorerManagerEvent += this.explorerManager_ExplorerManagerEvent;
                    explorerManager.SubFolderMenuEvents += this.explorerManager_SubFolderMenuEvents;
                    fEventsActivated = true;
                }
            }
            else if (fEventsActivated)
            {
                explorerManager.MouseHookProc -= this.explorerManager_MouseHookProc;
                explorerManager.KeyDown -= this.explorerManager_KeyDown;
                explorerManager.KeyUp -= this.explorerManager_KeyUp;
                explorerManager.ExplorerManagerEvent -= this.explorerManager_ExplorerManagerEvent;
                explorerManager.SubFolderMenuEvents -= this.explorerManager_SubFolderMenuEvents;
                fEventsActivated = false;
            }
        }

        /// <summary>
        /// Consumes folders and groups handed over for a newly opened Explorer. Folders the view
        /// cannot show are queued for or sent to the default view, and the rest open as tabs here;
        /// group items open as grouped tabs, reusing existing tabs when NoSameTab is set.
        /// </summary>
        private void ProcessStartups()
        {
            var selectionView = ExplorerOpener.ReadTargetView();
            var captureViewConfig = Config.Get(Scts.CapturingView);
            // Proceeds when the recorded target view is this bar's, or when none was recorded and
            // the CapturingView setting equals this bar's TargetView. Example: recorded None,
            // setting equal to Second, bar is Second: processing continues.
            if (selectionView != TargetView && (selectionView != TargetView.None || (int)TargetView != (int)captureViewConfig))
            {
                return;
            }
            var idata = ExplorerOpener.Read();
            if (idata == null)
            {
                return;
            }
            if (idata.IDLs != null)
            {
                for (var i = 0; i < idata.IDLs.Count; i++)
                {
                    // Folders that IsUnnavigatablePath rejects are sent to the default view:
                    // directly as a NewTab command with NoActivate once the manager has processed
                    // its pending list, otherwise appended to that list, which is created on first
                    // use.
                    if (IsUnnavigatablePath(idata.IDLs[i]))
                    {
                        if (explorerManager.PendingFoldersDefaultProcessed)
                        {
                            explorerManager.InvokeCommand(new CommandInfo(
                                BarCommand.NewTab,
                                idata.IDLs[i],
                                BarCommandOptions.NoActivate));
                        }
                        else
                        {
                            if (explorerManager.PendingFoldersDefault != null)
                            {
                                explorerManager.PendingFoldersDefault.Add(idata.IDLs[i]);
                            }
                            else
                            {
                                explorerManager.PendingFoldersDefault = new List<ItemIDList> {
                                    idata.IDLs[i]
                                };
                            }
                        }
                    }
                    else
                    {
                        using (var shellItem = new ShellItem(idata.IDLs[i], false))
                        {
                            // The second argument is the no-activate flag as NewTabAt computes it,
                            // so only the item at ActiveIndex is opened without it.
                            tabManager.OpenNewTab(shellItem, idata.ActiveIndex != i);
                        }
                    }
                }
            }
            if (idata.Groups != null)
            {
                // Read once before the loops; when set, an item already shown in a tab reuses that
                // tab instead of opening another.
                var noSameTab = Config.Bool(Scts.NoSameTab);
                for (var j = 0; j < idata.Groups.Count; j++)
                {
                    for (var k = 0; k < idata.Groups[j].Items.Count; k++)
                    {
                        using (var shellItem2 = new ShellItem(idata.Groups[j].Items[k], false))
                        {
                            if (shellItem2.Available)
                            {
                                QTabItem qtabItem;
                                if (noSameTab && tabManager.TabExists(shellItem2.IDL, null, out qtabItem))
                                {
                                    // A reused tab takes the group and, when the group marks the
                                    // item locked, the lock.
                                    if (qtabItem != null)
                                    {
                                        if (idata.Groups[j].ItemIsLocked(k))
                                        {
                                            qtabItem.Locked = true;
                                        }
                                        qtabItem.Group = idata.Groups[j];
                                    }
                                    // ActiveGroupIndex and ActiveIndex name a group item only when
                                    // no loose folders were given; otherwise ActiveIndex refers to
                                    // the folder list above.
                                    if (idata.IDLs == null && idata.ActiveGroupIndex == j && idata.ActiveIndex == k)
                                    {
                                        qtabItem.Activate();
                                    }
                                }
                                else
                                {
                                    var qtabItem2 = tabManager.Open(shellItem2);
                                    qtabItem2.Group = idata.Groups[j];
                                    if (idata.Groups[j].ItemIsLocked(k))
                                    {
                                        qtabItem2.Locked = true;
                                    }
                                    if (idata.IDLs == null && idata.ActiveGroupIndex == j && idata.ActiveIndex == k)
                                    {
                                        qtabItem2.Activate();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies pending work in priority order, stopping after the first two cases: a tab handed
        /// over by another bar is reparented here; a pending modification is applied to the active
        /// tab; otherwise saved tabs are restored when restoring a window or when
        /// always-add-startups is set. Finally, if no tab exists and a default location is allowed,
        /// the default location opens as tab 0.
        /// </summary>
        private void ProcessStartups1()
        {
            try
            {
                if (explorerManager.PendingTabExtraView != null)
                {
                    ReparentTab(explorerManager.PendingTabExtraView);
                    // Cleared after use so the handover is applied only once; the restoring flag
                    // is reset as well.
                    explorerManager.PendingTabExtraView = null;
                    NowRestoringWindow = false;
                    return;
                }
                // Picks the pending modification for this bar's view from the two the manager
                // keeps.
                var pendingModificationExtraView2nd = GetObjectForExtraViewBar(explorerManager.PendingModifyTabExtraView2nd, explorerManager.PendingModifyTabExtraView3rd);
                if (pendingModificationExtraView2nd != null)
                {
                    ModifyActiveTab(pendingModificationExtraView2nd);
                    return;
                }
                if (NowRestoringWindow || GetObjectForExtraViewBar(Config.Bool(Scts.ExtraViewAlwaysAddStartups2nd), Config.Bool(Scts.ExtraViewAlwaysAddStartups3rd)))
                {
                    tabManager.RestoreTabsOnStartUp();
                    NowRestoringWindow = false;
                }
                if (tabControl.TabCount == 0 && !Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewNoDefaultLocation2nd, Scts.ExtraViewNoDefaultLocation3rd)))
                {
                    // CreateDefaultLocation returns a new ShellItem, disposed here after the tab
                    // has been created from it.
                    using (var shellItem = CreateDefaultLocation())
                    {
                        if (shellItem.Available)
                        {
                            tabManager.Add(new QTabItemWithView(this, shellItem));
                            tabControl.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// Reads the stored default location for this view as ID-list bytes from the user registry
        /// root. A missing key, a null or empty value, or any exception falls back to the Desktop
        /// folder. The caller owns and disposes the result.
        /// </summary>
        private ShellItem CreateDefaultLocation()
        {
            try
            {
                using (var registryKey = RegistryUtil.OpenUserRoot(false))
                {
                    if (registryKey != null)
                    {
                        var array = registryKey.GetValue(
                            GetObjectForExtraViewBar("DefaultTabLocationExtra2nd", "DefaultTabLocationExtra3rd")) as byte[];
                        if (!ShellMethods.IsIDLNullOrEmpty(array))
                        {
                            return new ShellItem(array, true);
                        }
                    }
                }
            }
            catch
            {
            }
            return new ShellItem(COMGUIDS.FOLDERID_Desktop);
        }

        #endregion

        #region Updating Control

        /// <summary>
        /// A navigation-buttons setting of 3 removes the tool strip. Any other value creates it on
        /// first use, docks it right for 0 and left otherwise, and adjusts the container padding.
        /// Example: setting 0 without right-to-left gives (true ^ false), so the horizontal padding
        /// is trimmed by RemovePaddingHorizontal.
        /// </summary>
        private void UpdateNavigationControl(bool fSyncTravelState)
        {
            var config = Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewNavButtons2nd, Scts.ExtraViewNavButtons3rd));
            if (config != 3)
            {
                if (toolStrip == null)
                {
                    this.InitializeNavButtons(false, config, true);
                }
                toolStrip.Dock = (config == 0) ? DockStyle.Right : DockStyle.Left;
                toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
                controlContainer.Controls.Add(toolStrip);
                controlContainer.Padding = (config == 0) ^ QEnvironment.RightToLeft 
                    ? RemovePaddingHorizontal(ControlContainerPadding) 
                    : ControlContainerPadding;
                // ShowDW passes false because no tab may be active yet; RefreshOptions and
                // ModifyActiveTab pass true to refresh the button states too.
                if (fSyncTravelState) SyncTravelState();
                return;
            }
            if (toolStrip != null)
            {
                controlContainer.Controls.Remove(toolStrip);
            }
            controlContainer.Padding = ControlContainerPadding;
        }

        /// <summary>
        /// Top is 2 when vertical with the third view's tab bar position set to 1, otherwise 1.
        /// Left-to-right uses a left of 1 after Windows 7 (else 0) and a right of 5; right-to-left
        /// puts the 5 on the left.
        /// </summary>
        private Padding ControlContainerPadding
        {
            get
            {
                int n = QEnvironment.LaterThan7 ? 1 : 0;
                if (IsVertical && Config.Get(Scts.ExtraViewTabBarPos3rd) == 1)
                {
                    return QEnvironment.RightToLeft ? 
                        new Padding(5, 2, 0, 0) : new Padding(n, 2, 5, 0);
                }
                return QEnvironment.RightToLeft ? 
                    new Padding(5, 1, 0, 0) : new Padding(n, 1, 5, 0);
            }
        }
        /// <summary>
        /// Keeps top and bottom and drops the right inset; the left keeps 1 only for left-to-right
        /// after Windows 7.
        /// </summary>
        private static Padding RemovePaddingHorizontal(Padding padding)
        {
            return new Padding(
                QEnvironment.RightToLeft ? 0 : QEnvironment.LaterThan7 ? 1 : 0, 
                padding.Top, 0, padding.Bottom);
        }
        /// <summary>
        /// Becomes the control's Text in InitializeComponent.
        /// </summary>
        protected virtual string WindowTitle
        {
            get
            {
                return "Second View";
            }
        }

        /// <summary>
        /// Any non-zero tab bar position setting docks the tab container at the top; 0 docks it at
        /// the bottom, which OnTabControlRowCountChanged also checks.
        /// </summary>
        protected virtual DockStyle ControlContainerDock
        {
            get
            {
                return (Config.Get(Scts.ExtraViewTabBarPos2nd) != 0) ? DockStyle.Top : DockStyle.Bottom;
            }
        }
        public void RefreshControlContainerDock()
        {
            controlContainer.Dock = ControlContainerDock;
        }

        /// <summary>
        /// Setting 0 docks the address bar at the top, 1 at the bottom, and any other value gives
        /// None, which hides the address bar.
        /// </summary>
        private DockStyle AddressBarContainerDock
        {
            get
            {
                switch (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)))
                {
                    case 0:
                        return DockStyle.Top;
                    case 1:
                        return DockStyle.Bottom;
                }
                return DockStyle.None;
            }
        }

        /// <summary>
        /// True here keeps splitContainer.Panel1 collapsed, which also makes IsCommandBarVisible
        /// false and HitTest return false.
        /// </summary>
        protected virtual bool CommandContainerCollapsed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Used by ShowTabSubFolderMenu to decide whether a tab's folder menu opens above or below
        /// the tab.
        /// </summary>
        protected virtual bool IsTabBarBottom
        {
            get
            {
                return true;
            }
        }

        private bool IsTabBarVisible
        {
            get
            {
                return controlContainer.Visible;
            }
        }

        /// <summary>
        /// Requires a vertical bar, an expanded command panel and a command control; CommandControl
        /// is null here.
        /// </summary>
        private bool IsCommandBarVisible
        {
            get
            {
                return IsVertical && !CommandContainerCollapsed && CommandControl != null;
            }
        }

        /// <summary>
        /// Base bar window procedure hook. It returns true after setting the result itself or
        /// running the default procedure explicitly, and false to let the message continue
        /// normally.
        /// </summary>
        private unsafe bool baseBarSubclassProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                // Paints the whole base bar in the bar's background colour and reports the
                // background as erased by setting the result to 1. A vertical bar on Windows 7
                // also draws a two-pixel edge along its right side.
                case (int)WM.ERASEBKGND:
                    {
                        var bounds = new Rectangle(Point.Empty, PInvoke.GetWindowRect(msg.HWnd).Size);
                        if (IsVertical)
                        {
                            if (QEnvironment.RightToLeft)
                            {
                                Graphic.FillRectangleRTL(msg.WParam, VerticalExplorerBarBackgroundColor, bounds);
                                if (QEnvironment.IsWindows7)
                                {
                                    Graphic.DrawLineRTL(msg.WParam, SystemColors.Control, new Point(bounds.Width - 1, 0), new Point(bounds.Width - 1, bounds.Height));
                                    Graphic.DrawLineRTL(msg.WParam, SystemColors.ControlDark, new Point(bounds.Width - 2, 0), new Point(bounds.Width - 2, bounds.Height)); // 2px
                                }
                            }
                            else
                            {
                                using (var graphics = Graphics.FromHdc(msg.WParam))
                                {
                                    using (var brush = new SolidBrush(VerticalExplorerBarBackgroundColor))
                                    {
                                        graphics.FillRectangle(brush, bounds);
                                    }
                                    if (QEnvironment.IsWindows7)
                                    {
                                        graphics.DrawLine(SystemPens.ControlDark, new Point(bounds.Width - 1, 0), new Point(bounds.Width - 1, bounds.Height));
                                        graphics.DrawLine(SystemPens.Control, new Point(bounds.Width - 2, 0), new Point(bounds.Width - 2, bounds.Height)); // 2px
                                    }
                                }
                            }
                            msg.Result = (IntPtr)1;
                        }
                        else
                        {
                            if (QEnvironment.RightToLeft)
                            {
                                Graphic.FillRectangleRTL(msg.WParam, HorizontalExplorerBarBackgroundColor, bounds);
                            }
                            else
                            {
                                using (var graphics = Graphics.FromHdc(msg.WParam))
                                {
                                    using (var brush = new SolidBrush(HorizontalExplorerBarBackgroundColor))
                                    {
                                        graphics.FillRectangle(brush, 0, 0, bounds.Width, bounds.Height);
                                    }
                                }
                            }
                            msg.Result = (IntPtr)1;
                        }
                        return true;
                    }
                // Marks a user drag so WINDOWPOSCHANGING stops imposing the stored size.
                case (int)WM.ENTERSIZEMOVE:
                    {
                        UserResizing = true;
                        break;
                    }
                // Records the size the user dragged to as the preferred size: the width when
                // vertical, the height otherwise. The vertical path runs the default procedure
                // first, refreshes the rebar and keeps the top tab bar above the default view. The
                // finally clause clears UserResizing on both paths, including the early return.
                case (int)WM.EXITSIZEMOVE:
                    {
                        try
                        {
                            if (IsVertical)
                            {
                                BaseBarPreferredSize = PInvoke.GetWindowRect(Handle).Width;
                                baseBarWindowSubclass.DefaultWindowProcedure(ref msg);
                                this.RefreshRebar();

                                if (explorerManager.Toolbars.IsTopTabBarVisible)
                                {
                                    explorerManager.Toolbars.TabBar.StayAboveDefaultView();
                                }
                                return true;
                            }
                            else
                            {
                                BaseBarPreferredSize = PInvoke.GetWindowRect(Handle).Height;
                            }
                        }
                        finally
                        {
                            UserResizing = false;
                        }
                        break;
                    }
                // Outside a user drag, with a preferred size known and a size change requested,
                // forces the stored size capped at 75% of Explorer's width or height. Example:
                // height 800, preferred 700 gives min(700, 600) = 600, which is stored and
                // applied. The cap is skipped when the Explorer bounds lie at or beyond the
                // far-negative X threshold tested here.
                case (int)WM.WINDOWPOSCHANGING:
                    {
                        var posPtr = ((WINDOWPOS*)(nint)msg.LParam);
                        if (!UserResizing && BaseBarPreferredSize != 0 && !posPtr->flags.HasFlag(SWP.NOSIZE))
                        {
                            var bounds = explorerManager.Bounds;

                            if (IsVertical)
                            {
                                if (bounds.X > -30000)
                                {
                                    // Lowers the stored preferred size itself, so the cap persists
                                    // after the Explorer window grows again.
                                    BaseBarPreferredSize = Math.Min(BaseBarPreferredSize, (int)(bounds.Width * 0.75f));
                                }
                                posPtr->cx = BaseBarPreferredSize;

                                if (explorerManager.Toolbars.IsTopTabBarVisible)
                                {
                                    // With the top tab bar shown, the default procedure runs first
                                    // so the tab bar can be restacked afterwards; returning true
                                    // keeps it from running twice.
                                    baseBarWindowSubclass.DefaultWindowProcedure(ref msg);
                                    explorerManager.Toolbars.TabBar.StayAboveDefaultView();
                                    return true;
                                }
                            }
                            else
                            {
                                if (bounds.X > -30000)
                                {
                                    BaseBarPreferredSize = Math.Min(BaseBarPreferredSize, (int)(bounds.Height * 0.75f));
                                }
                                posPtr->cy = BaseBarPreferredSize;
                            }
                        }
                        else if (!posPtr->flags.HasFlag(SWP.NOSIZE))
                        {
                            var bounds = explorerManager.Bounds;
                            if (bounds.X > -32000 && bounds.Y > -32000)
                            {
                                if (IsVertical)
                                {
                                    posPtr->cx = Math.Min(posPtr->cx, (int)(bounds.Width * 0.75f));
                                }
                                else
                                {
                                    posPtr->cy = Math.Min(posPtr->cy, (int)(bounds.Height * 0.75f));
                                }
                            }
                        }
                        break;
                    }
                // Swallowed at the base bar; WndProc shows this bar's own context menus.
                case (int)WM.CONTEXTMENU:
                    {
                        return true;
                    }
                case (int)WM.NCLBUTTONDBLCLK:
                    {
                        // wParam carries the non-client hit-test code, which
                        // OnBaseBarBorderDoubleClick compares with HTTOP.
                        this.OnBaseBarBorderDoubleClick((int)(long)msg.WParam);
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Rebar window procedure hook. WM_PAINT is answered by DefWindowProc directly instead of
        /// the rebar's own procedure, and the background is filled with the bar colour honouring
        /// right-to-left layout.
        /// </summary>
        private bool rebarSubclassProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                case (int)WM.PAINT:
                    {
                        msg.Result = PInvoke.DefWindowProc(msg.HWnd, msg.Msg, msg.WParam, msg.LParam);
                        return true;
                    }
                case (int)WM.ERASEBKGND:
                    {
                        RECT rct;
                        PInvoke.GetWindowRect(msg.HWnd, out rct);
                        var bounds = new Rectangle(0, 0, rct.Width, rct.Height);
                        Graphic.FillRectangleRTL(
                            msg.WParam,
                            IsVertical ? VerticalExplorerBarBackgroundColor : HorizontalExplorerBarBackgroundColor,
                            bounds,
                            QEnvironment.RightToLeft,
                            false);
                        msg.Result = (IntPtr)1;
                        return true;
                    }
                default:
                    return false;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only mouse-wheel messages are examined; returning 1 marks the wheel as consumed by the
        /// tab bar, zero lets it pass.
        /// </summary>
        private IntPtr explorerManager_MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if ((int)(nint)wParam == (int)WM.MOUSEWHEEL && HandleMOUSEWHEEL(lParam))
            {
                return new IntPtr(1);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// The high word of mouseData is the signed wheel delta, so a negative value means the
        /// wheel turned toward the user. Over the tab control or this bar, and unless wheel tab
        /// changes are off, the wheel switches tabs. Over the active list view, the folder and
        /// preview tips are hidden and the wheel still passes through.
        /// </summary>
        private unsafe bool HandleMOUSEWHEEL(IntPtr lParam)
        {
            var mouseHookStructEx = (MOUSEHOOKSTRUCTEX*)(nint)lParam;
            var num = MCR.HIWORD(mouseHookStructEx->mouseData);
            IntPtr intPtr = PInvoke.WindowFromPoint(new Point(mouseHookStructEx->mhs.pt.x, mouseHookStructEx->mhs.pt.y));
            Control control = Control.FromHandle(intPtr);
            if (control != null && !Config.Bool(Scts.NoWheelTabChange) && (control == tabControl || intPtr == Handle))
            {
                return OnTabWheel(num < 0);
            }
            if ((IsActiveTabAvailable) && ActiveTab.View.ListViewHandle == (nint)intPtr)
            {
                ActiveTab.View.HideSubDirTip(true, true, bPreview: false);
                ActiveTab.View.HidePreviewTip(true);
            }
            return false;
        }
        /// <summary>
        /// Adjusts this control's own position before the base procedure sees it, and handles
        /// context menus itself.
        /// </summary>
        protected override unsafe void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case (int)WM.WINDOWPOSCHANGING:
                {
                    var pos = (WINDOWPOS*)(nint)m.LParam;
                    // When vertical and moving, the control grows upward by 28 pixels on Windows 7
                    // or 25 otherwise, with the height growing by the same amount and the width by
                    // 4.
                    if (IsVertical)
                    {
                        if (!pos->flags.HasFlag(SWP.NOMOVE))
                        {
                            var delta = QEnvironment.IsWindows7 ? 28 : 25;
                            pos->y -= delta;
                            pos->cy += delta;
                            pos->cx += 4;
                        }
                    }
                    else
                    {
                        // Horizontal: x is pinned to 2 and the width grows by the old offset, so
                        // the right edge stays put. Example: x 10, cx 500 gives x 2, cx 508.
                        var idelta = pos->x - 2;
                        pos->x = 2;
                        pos->cx += idelta;
                    }
                    break;
                }
                // Inside a menu loop the message is dropped. Otherwise a point in the command
                // panel opens that panel's menu; other points open the bar menu. The message never
                // reaches the base procedure.
                case (int)WM.CONTEXTMENU:
                    if (!MenuUtility.InMenuLoop)
                    {
                        var cursorPos = MCR.GET_POINT_LPARAM(m.LParam);
                        if (HitTest(cursorPos))
                        {
                            OnCommandContainerContextMenu(cursorPos);
                            return;
                        }
                        // (-1, -1) marks a keyboard-invoked context menu, so the menu is placed 4
                        // pixels inside the window's bottom-right corner.
                        if (cursorPos.X == -1 && cursorPos.Y == -1)
                        {
                            var bounds = PInvoke.GetWindowRect(m.HWnd);
                            cursorPos = new Point(bounds.Right - 4, bounds.Bottom - 4);
                        }
                        contextMenuBar.Show(cursorPos);
                    }
                    return;
            }
            base.WndProc(ref m);
        }

        #endregion

        #region IDockingWindow メンバ
        /// <summary>
        /// Order matters: registration supplies explorerManager, which every later step uses; the
        /// view container handle exists before tabs add views to it; hooks are installed before the
        /// startup tabs open. Clearing fProcessingStartups afterwards lets later tab-count changes
        /// hide the bar.
        /// </summary>
        protected override void OnExplorerAttached()
        {
            try
            {
                explorerManager = InstanceManager.Register(this, bandObjectSite);
                this.InitializeWidth();
                viewContainer.CreateControl();

                InstallHooks();
                ProcessStartups();
                ProcessStartups1();
                fProcessingStartups = false;

                base.OnExplorerAttached();
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }
        /// <summary>
        /// Sets the preferred size to the saved ratio (default 0.3) times Explorer's height.
        /// Example: height 900 gives 270. Nothing is set when the volatile key is missing.
        /// </summary>
        protected virtual void InitializeWidth()
        {
            using (var volatileKey = RegistryUtil.OpenUserRoot("Volatile", false, false))
            {
                if (volatileKey != null)
                {
                    float value = Config.StringToSingle(volatileKey.GetValue("ExtraViewWidthRatio2nd") as string, 0.3f);
                    BaseBarPreferredSize = QMath.Round(explorerManager.Bounds.Height * value);
                }
            }
        }

        /// <summary>
        /// Acts only when the requested state differs from the current one; otherwise, or after an
        /// exception, it defers to the base call alone.
        /// </summary>
        public override int ShowDW(bool fShow)
        {
            try {
                if (fShow ^ fShownDW) {
                    // The vertical bar stores the third-view enabled flag and, when shown, shows
                    // the command bar only for visible mode 2.
                    if (IsVertical) {
                        if (Config.Bool(Scts.ExtraViewBarEnabled3rd) ^ fShow) {
                            Config.Set(Scts.ExtraViewBarEnabled3rd, fShow);
                            Config.Sync();
                            explorerManager.OnTabBarEnabledChanged();
                        }
                        if (fShow) {
                            if (Config.Get(Scts.ExtraViewVisibleMode3rd) == 2)
                                ShowVerticalCommandBar();
                            else
                                HideVerticalCommandBar();
                        }
                    }
                    else {
                        // Collects the writes so Config.Sync runs once. Showing this bar also
                        // switches the bottom tab bar setting off.
                        bool fSync = false;
                        if (Config.Bool(Scts.ExtraViewBarEnabled2nd) ^ fShow) {
                            Config.Set(Scts.ExtraViewBarEnabled2nd, fShow);
                            fSync = true;
                            explorerManager.OnTabBarEnabledChanged();
                        }
                        if (fShow) {
                            Config.Set(Scts.BottomTabBarEnabled, false);
                            fSync = true;
                        }
                        if (fSync) Config.Sync();
                    }

                    // The view is swapped in before the base call shows the band, and the
                    // explorer-manager hooks follow the visibility.
                    this.UpdateView(fShow);
                    this.ActivateEvents(fShow);

                    int hr = base.ShowDW(fShow);

                    if (fShow) {
                        // Pending tabs and commands queued while the bar was hidden are opened
                        // after the band is visible.
                        OpenPendingTabs();
                        if (!IsVertical) this.SetRebarVariableHeight();
                        this.UpdateNavigationControl(false);
                    }

                    // Subclasses stay installed while hidden but are disabled so they stop
                    // painting and resizing.
                    if (rebarWindowSubclass != null) rebarWindowSubclass.Disabled = !fShow;
                    if (baseBarWindowSubclass != null) baseBarWindowSubclass.Disabled = !fShow;

                    return hr;
                }
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return base.ShowDW(fShow);
        }

        /// <summary>
        /// Skipped when the band is hosted by something other than Explorer. Tabs are saved before
        /// they are closed; the vertical bar also stores the command panel width; the view
        /// container is emptied before each tab's OnClose; and the manager's reference to this bar
        /// is cleared before the hooks are removed.
        /// </summary>
        public override int CloseDW(uint dwReserved)
        {
            if (BandObject.HostedNotByExplorer)
            {
                return base.CloseDW(dwReserved);
            }
            try
            {
                SaveTabs();
                if (IsVertical)
                {
                    CommandBarWidth = splitContainer.SplitterDistance;
                }
                InstanceManager.Unregister(this, hwndExplorer);
                viewContainer.Controls.Clear();
                foreach (QTabItem item in tabControl.Tabs)
                {
                    item.OnClose();
                }
                if (IsVertical)
                {
                    explorerManager.Toolbars.ThirdViewBar = null;
                }
                else
                {
                    explorerManager.Toolbars.SecondViewBar = null;
                }
                UninstallHooks();
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex, "extra view closing");
            }
            return base.CloseDW(dwReserved);
        }

        /// <summary>
        /// Integral steps of 1×1 let the band take any pixel size. The minimum size is overridden
        /// once after ResetSize. Mode flags request variable height without margins. Returns 0 even
        /// when an error was logged.
        /// </summary>
        public override int GetBandInfo(int dwBandID, uint dwViewMode, ref DESKBANDINFO dbi)
        {
            base.GetBandInfo(dwBandID, dwViewMode, ref dbi);
            try {
                if ((dbi.dwMask & DBIM.INTEGRAL) != 0) {
                    dbi.ptIntegral.X = 1;
                    dbi.ptIntegral.Y = 1;
                }

                if (fNowResizing && (dbi.dwMask & DBIM.MINSIZE) != 0) {
                    dbi.ptMinSize.X = dbi.ptMinSize.Y = prefSize;
                    fNowResizing = false;
                }

                if ((dbi.dwMask & DBIM.MODEFLAGS) != 0)
                    dbi.dwModeFlags = DBIMF.VARIABLEHEIGHT | DBIMF.NOMARGINS;
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return 0;
        }

        /// <summary>
        /// Arrow keys go to the breadcrumbs when they have focus. Tab and F6 move focus around a
        /// ring of command panel, tab bar, navigation buttons, address bar and view, with Shift
        /// reversing. S_FALSE hands focus back to Explorer at either end of the ring. Other keys go
        /// to the command control when it has focus, else to the base class.
        /// </summary>
        public override int TranslateAcceleratorIO(ref MSG msg)
        {
            try {
                bool fCommandBar = IsCommandBarVisible;
                if (msg.message == (uint)WM.KEYDOWN) {
                    bool fShift = Control.ModifierKeys == Keys.Shift;
                    Keys key = MCR.KEYSFROMWPARAM(msg.wParam);
                    MCR.KEYMESSAGEFLAGS_REPEAT(msg.lParam);

                    switch (key) {
                        case Keys.Up:
                        case Keys.Down:
                        case Keys.Right:
                        case Keys.Left:
                            if (breadCrumbs != null && breadCrumbs.Focused) {
                                breadCrumbs.NotifyArrowKey(key);
                                return 0;
                            }
                            break;

                        case Keys.Tab:
                        case Keys.F6:
                            // While a tab folder menu is open, Tab and F6 return S_FALSE without
                            // moving focus.
                            if (!IsTabSubFolderMenuVisible) {
                                // self 2 commandbar
                                if (fCommandBar && CommandControl.ContainsFocus) {
                                    if (CommandControl.OnTranslateAcceleratorIO(ref msg) == 0) {
                                        return (int)HRCodes.S_OK;
                                    }
                                    if (fShift) {
                                        return (int)HRCodes.S_FALSE;
                                    }
                                    if (IsTabBarVisible) {
                                        tabControl.OnUIActivate(false);
                                        return (int)HRCodes.S_OK;
                                    }
                                    return this.FocusRingFromViewAndAddressBar(fBack: false);
                                }
                                // self 2 tabbar
                                else if (tabControl.ContainsFocus) {
                                    if (tabControl.FocusNextTab(fShift, false))
                                        return (int)HRCodes.S_OK;

                                    if (fShift) {
                                        if (fCommandBar) {
                                            CommandControl.OnUIActivateIO(true);
                                            return 0;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                    return FocusRingFromNavigationControl(false);
                                }
                                // self 2 nav buttons
                                else if (toolStrip != null && toolStrip.Focused) {
                                    if (fShift) {
                                        if (!toolStrip.SelectNextItem(true)) {
                                            tabControl.OnUIActivate(true);
                                        }
                                        return 0;
                                    }
                                    if (toolStrip.SelectNextItem(false))
                                        return 0;

                                    return FocusRingFromViewAndAddressBar(fBack: false);
                                }
                                // self 2 address bar
                                else if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 1 && breadCrumbs != null) {
                                    if (breadCrumbs.ContainsFocus) {
                                        if (fShift) {
                                            return FocusRingFromNavigationControl(fBack: true);
                                        }
                                        if (IsActiveTabAvailable && filterBox != null) {
                                            filterBox.Focus();
                                            return 0;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                    else if (filterBox != null && filterBox.Focused) {
                                        if (fShift) {
                                            breadCrumbs.OnUIActivateIO();
                                            return 0;
                                        }
                                        if (IsActiveTabAvailable) {
                                            ActiveTab.View.Focus();
                                            return 0;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                }
                                // self 2 view
                                else {
                                    if (IsActiveTabAvailable && ActiveTab.View.Focused) {
                                        if (fShift) {
                                            return FocusRingFromViewAndAddressBar(fBack: true);
                                        }
                                        if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 0 && breadCrumbs != null) {
                                            breadCrumbs.OnUIActivateIO();
                                            return 0;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                    else if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 0 && breadCrumbs != null && breadCrumbs.ContainsFocus) {
                                        if (fShift) {
                                            if (IsActiveTabAvailable) {
                                                ActiveTab.View.Focus();
                                                return 0;
                                            }
                                            return (int)HRCodes.S_FALSE;
                                        }
                                        if (filterBox != null) {
                                            filterBox.Focus();
                                            return 0;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                    else if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 0 && filterBox != null) {
                                        if (fShift) {
                                            if (breadCrumbs != null) {
                                                breadCrumbs.OnUIActivateIO();
                                                return 0;
                                            }
                                            if (IsActiveTabAvailable) {
                                                ActiveTab.View.Focus();
                                                return 0;
                                            }
                                            return (int)HRCodes.S_FALSE;
                                        }
                                        return (int)HRCodes.S_FALSE;
                                    }
                                }
                            }
                            return (int)HRCodes.S_FALSE;
                    }
                }

                if (fCommandBar && CommandControl.ContainsFocus) {
                    return CommandControl.OnTranslateAcceleratorIO(ref msg);
                }
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return base.TranslateAcceleratorIO(ref msg);
        }

        /// <summary>
        /// Entering the bar by keyboard. With Shift, focus lands on the last element: the filter
        /// box (or breadcrumbs) when the address bar is at the top, else the view. Without Shift it
        /// takes the first of command panel, tab bar, bottom address bar or view that is available.
        /// Returns 0 whatever happens.
        /// </summary>
        public override unsafe int UIActivateIO(bool fActivate, MSG* msg)
        {
            try {
                if (fActivate && msg != null && msg->message == (uint)WM.KEYDOWN) {
                    if (Control.ModifierKeys == Keys.Shift) {
                        if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 0 && breadCrumbs != null) {
                            if (filterBox != null) {
                                filterBox.Focus();
                            }
                            else {
                                breadCrumbs.OnUIActivateIO();
                            }
                        }
                        else if (IsActiveTabAvailable) {
                            ActiveTab.View.Focus();
                        }
                    }
                    else if (IsVertical && !CommandContainerCollapsed && CommandControl != null) {
                        CommandControl.OnUIActivateIO(fActivate);
                    }
                    else if (IsTabBarVisible) {
                        tabControl.OnUIActivate(fBack: false);
                    }
                    else if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 1 && breadCrumbs != null) {
                        breadCrumbs.OnUIActivateIO();
                    }
                    else if (IsActiveTabAvailable) {
                        ActiveTab.View.Focus();
                    }
                }
            }
            catch (Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when this bar or the active view has focus and 1 otherwise; an exception
        /// counts as not focused.
        /// </summary>
        public override int HasFocusIO()
        {
            try
            {
                return IsHandleCreated && (ContainsFocus || IsActiveTabAvailable && ActiveTab.View.Focused) ? 0 : 1;
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
            return 1;
        }
        #endregion

        internal override bool IsBottomBar
        {
            get
            {
                return true;
            }
        }

        protected override bool IsExplorerBar
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Band height for a number of tab rows: each row adds the scaled tab height minus 3, plus
        /// 3 once and the container's vertical padding. Example: scaled height 24, 2 rows, padding
        /// 1 gives 2 × 21 + 3 + 1 = 46.
        /// </summary>
        protected override int CalcBandHeight(int count)
        {
            return (count * (Graphic.ScaleBy(ExplorerManager.WindowScaling, Config.TabHeight) - 3)) + 3 + ControlContainerPadding.Vertical;
        }

        /// <summary>
        /// Called when a context menu is requested over the command panel; empty here.
        /// </summary>
        protected virtual void OnCommandContainerContextMenu(Point pnt)
        {
        }

        #region implement TabBarBase
        /// <summary>
        /// Opens named groups as tabs. A new-window request, locked tabs facing a close-all, or a
        /// forbidden tab activation passes the groups to ExplorerOpener instead. Otherwise each
        /// group's available items open (or reuse tabs under NoSameTab), the first opened or reused
        /// tab is remembered for selection, old tabs may be closed, and missing, empty or partly
        /// broken groups are reported after layout resumes.
        /// </summary>
        protected override void OpenGroups(
            IList<string> groupNames, 
            bool fNewWindow = false, 
            bool fNoActivate = false, 
            bool fNoCloseOthers = false, 
            int insertPos = -1, 
            bool fForceRemoveAll = false)
        {
            if (fNewWindow)
            {
                ExplorerOpener.Perform(groupNames, TargetView);
                return;
            }
            // An insert position of -1 appends; otherwise each opened tab is inserted at the next
            // position.
            insertPos = MakeMultipleTabsInsertionPoint(insertPos);
            bool fContainsMissingItem = false;
            bool fInsert = insertPos != -1;
            var lstNotFoundGroups = new List<string>();
            var lstEmptyGroups = new List<string>();
            var lstBrokenGroups = new List<string>();
            var lstOpenGroups = new List<string>(groupNames);
            bool fNeedRearrange = false;
            QTabItem tabToSelect = null;
            // Replacing the tab set is suppressed during startup; it happens when forced or when
            // the close-all-on-opening option is on and the caller did not ask to keep others.
            bool fCloseOldTabSet = !fUnderStartUpProcess && (fForceRemoveAll || (Config.Bool(Scts.GroupCloseAllOnOpening) && !fNoCloseOthers));
            bool fNoSameTab = Config.Bool(Scts.NoSameTab);
            bool fActivateNewTab = Config.Bool(Scts.ActivateNewTab);
            if ((tabControl.Tabs.Exists(t => t.Locked) && fCloseOldTabSet)
                || (!fNoActivate && fActivateNewTab && CanNotActivateAnotherTab))
            {
                ExplorerOpener.Perform(groupNames, TargetView);
                return;
            }

            // Painting and layout stay suspended for all inserts and removals; the finally clause
            // resumes them even if a group throws.
            tabControl.SuspendTabLayout(suspendPaint: true);
            try
            {
                // Snapshot taken before anything opens, so only the tabs that existed before are
                // closed later.
                var oldTabs = tabControl.Tabs.ToArray();
                for (int i = 0; i < lstOpenGroups.Count; i++)
                {
                    var currentGrp = lstOpenGroups[i];
                    GroupItemInfo gpi;
                    if (GroupManager.TryGet(currentGrp, out gpi))
                    {
                        bool atLeastOneItemOpened = false;
                        // Reset per group so each group is classified on its own items.
                        fContainsMissingItem = false;
                        for (int j = 0; j < gpi.Items.Count; j++)
                        {
                            using (var shellItem = new ShellItem(gpi.Items[j], IntPtr.Zero,
                                fNoActivate ? ResolveOption.Silent
                                : ResolveOption.Normal, Config.ResolverLongTimeout, true))
                            {
                                if (shellItem.Available && shellItem.IsReadyIfDrive)
                                {
                                    atLeastOneItemOpened = true;
                                    QTabItem tab;
                                    // Opens a new tab when the set is being replaced, when
                                    // duplicates are allowed, or when no tab shows the item;
                                    // otherwise an existing tab is reused below.
                                    if (fCloseOldTabSet || !fNoSameTab || !tabManager.TabExists(gpi.Items[j], null, out tab))
                                    {
                                        // Post-increment keeps the group's order. Example:
                                        // insertPos 3 puts the first item at 3 and the next at 4.
                                        int insertIdx = fInsert ? insertPos++ : -1;
                                        var newTab = tabManager.Open(shellItem, insertIdx);
                                        newTab.Group = gpi;
                                        if (gpi.ItemIsLocked(j))
                                        {
                                            newTab.Locked = true;
                                        }
                                        if (tabToSelect == null)
                                        {
                                            tabToSelect = newTab;
                                        }
                                        fNeedRearrange = true;
                                    }
                                    else if (tab != null)
                                    {
                                        if (tabToSelect == null)
                                        {
                                            tabToSelect = tab;
                                            if (gpi.ItemIsLocked(j))
                                            {
                                                tab.Locked = true;
                                            }
                                        }
                                        tab.Group = gpi;
                                    }
                                    fNoSameTab = Config.Bool(Scts.NoSameTab);
                                }
                                else
                                {
                                    fContainsMissingItem = true;
                                }
                            }
                        }
                        // No item opened gives an empty group; some items opened with some missing
                        // gives a broken group.
                        if (!atLeastOneItemOpened)
                        {
                            lstEmptyGroups.Add(currentGrp);
                        }
                        else if (fContainsMissingItem)
                        {
                            lstBrokenGroups.Add(currentGrp);
                        }
                    }
                    else
                    {
                        lstNotFoundGroups.Add(currentGrp);
                    }
                }
                // Old tabs close only when a new tab actually opened, so groups that failed
                // entirely never empty the bar. Their non-empty logs go to the recently closed
                // list as one batch.
                if (fCloseOldTabSet && fNeedRearrange)
                {
                    var lstLogData = new List<LogData>();
                    for (int oldTabCount = 0; oldTabCount < oldTabs.Length; oldTabCount++)
                    {
                        var t = oldTabs[oldTabCount];
                        if (!ShellMethods.IsIDLNullOrEmpty(t.CurrentLogData.IDL))
                        {
                            lstLogData.Add(t.CurrentLogData);
                        }
                        tabControl.Tabs.Remove(oldTabs[oldTabCount]);
                        oldTabs[oldTabCount].OnClose();
                    }
                    RecentTabManager.AddOnClose(lstLogData, true, IntPtr.Zero, TargetView);
                }
                // Selection moves to the first tab when the set was replaced, or when activation
                // is wanted or nothing is selected.
                if (fCloseOldTabSet || (!fNoActivate && (fActivateNewTab || tabControl.SelectedIndex == -1)))
                {
                    if (tabToSelect != null)
                    {
                        tabControl.SelectTab(tabToSelect);
                    }
                }
            }
            finally
            {
                tabControl.ResumeTabLayout();
            }
            // Each problem kind gets one dialog listing the group names, one per line with a
            // leading tab.
            if (lstNotFoundGroups.Count > 0)
            {
                var txt = string.Empty;
                foreach (var i in lstNotFoundGroups)
                {
                    txt += "\t" + i + "\n";
                }
                ErrorDialog.Show(ErrorKind.UnknownGroupName, hwndExplorer, txt);
            }
            if (lstEmptyGroups.Count > 0)
            {
                var txt = string.Empty;
                foreach (var i in lstEmptyGroups)
                {
                    txt += "\t" + i + "\n";
                }
                ErrorDialog.Show(ErrorKind.EmptyGroup, hwndExplorer, txt);
            }
            if (lstBrokenGroups.Count > 0)
            {
                var txt = string.Empty;
                foreach (var i in lstBrokenGroups)
                {
                    txt += "\t" + i + "\n";
                }
                ErrorDialog.Show(ErrorKind.InvalidGroupMember, hwndExplorer, txt);
            }
        }

        /// <summary>
        /// Restores and raises the Explorer window, pumping messages once if it was minimized, then
        /// opens the groups here. They open without activation when NoActivate is set, or when
        /// Shift is held and IgnoreModKeys is not.
        /// </summary>
        internal void OpenCapturedGroups(IList<string> groups, BarCommandOptions opt)
        {
            var fMinimized = PInvoke.IsIconic(hwndExplorer);
            explorerManager.RestoreFromTray();
            WindowUtil.BringExplorerToFront(hwndExplorer);
            if (fMinimized)
            {
                Application.DoEvents();
            }
            var fNoActivate = ((int)(opt & BarCommandOptions.NoActivate) == (int)BarCommandOptions.NoActivate ||
                ((int)(opt & BarCommandOptions.IgnoreModKeys) != (int)BarCommandOptions.IgnoreModKeys
                && (Control.ModifierKeys & Keys.Shift) == Keys.Shift));
            OpenGroups(groups, false, fNoActivate, false, -1);
        }

        /// <summary>
        /// True when any tab's folder tip currently shows a menu raised from this bar's tabs.
        /// </summary>
        protected override bool IsTabSubFolderMenuVisible
        {
            get
            {
                return tabManager.Items.OfType<QTabItemWithView>().Any(t =>
                {
                    var sdt = t.View.SubDirTip;
                    return (sdt != null && sdt.GetMenuIsVisible(TabTipSource));
                });
            }
        }

        protected override void HideTabSubFolderMenu()
        {
            if (IsTabSubFolderMenuVisible)
            {
                tabManager.Items.OfType<QTabItemWithView>().ForEach(t =>
                {
                    var sdt = t.View.SubDirTip;
                    if (sdt != null)
                    {
                        sdt.HideMenu();
                    }
                });
            }
        }

        internal override TargetView TargetView
        {
            get
            {
                return TargetView.Second;
            }
        }

        /// <summary>
        /// Returns null for a tab that carries no view.
        /// </summary>
        internal override CustomViewBase GetViewFromTab(QTabItem tab)
        {

            QTabItemWithView tabItemWithView = tab as QTabItemWithView;
            if (tabItemWithView != null)
            {
                return tabItemWithView.View;
            }
            return null;
        }

        internal override SubFolderTipSource BarTipSource
        {
            get { return SubFolderTipSource.SecondViewBarMenu; }
        }

        internal override SubFolderTipSource TabTipSource
        {
            get { return SubFolderTipSource.TabSecondBar; }
        }
        #endregion

        private void SetRebarVariableHeight()
        {
        }

        /// <summary>
        /// Returns the second-view choice here; an override may return the third-view one. Every
        /// per-view setting read in this class passes through it.
        /// </summary>
        protected virtual T GetObjectForExtraViewBar<T>(T second, T third)
        {
            return second;
        }

        internal override QTabItem ActiveTabBase
        {
            get { return IsActiveTabAvailable ? ActiveTab : null; }
        }
        #region Dpi Scaling
        /// <summary>
        /// Recomputes the address bar, the filter box height and font for the new scaling,
        /// refreshes the active view, and resizes the tab container through the row-count path.
        /// </summary>
        protected override void OnDpiChanged(int oldDpi, int newDpi)
        {
            addressBarContainer.Size = AddressBarSize;
            filterBox.Height = Graphic.ScaleBy(ExplorerManager.WindowScaling, QEnvironment.IsWindows7 ? 24 : 22);
            filterBox.Font = new Font(filterBox.Font.FontFamily, Graphic.GetFontPixelSize(9, ExplorerManager.WindowScaling), GraphicsUnit.Pixel);
            if (IsActiveTabAvailable) ActiveTab.View.Refresh();
            this.OnTabControlRowCountChanged(tabControl.RowCount);
        }
        public Size AddressBarSize => new Size(256, Graphic.ScaleBy(ExplorerManager.WindowScaling, QEnvironment.IsWindows7 ? 33 : 28));
        #endregion
        /// <summary>
        /// A configured colour overrides the base colour only when drawing is enabled for this
        /// orientation; setting always stores into the base.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                if (IsVertical)
                {
                    if (Config.Bool(Scts.DrawVerticalExplorerBarBgColor))
                    {
                        return Config.ExplorerBarVertBGColor;
                    }
                }
                else if (Config.Bool(Scts.DrawHorizontalExplorerBarBgColor))
                {
                    return Config.ExplorerBarHrztBGColor;
                }
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Adds the active view last and then removes children from the front until one remains, so
        /// only the newest survives. Example: [A] plus B gives [A, B], then [B]. When hiding,
        /// nothing is added and the last child stays. The tab control's ParentLayoutInit is set
        /// even after an error.
        /// </summary>
        private void UpdateView(bool fShow)
        {
            try
            {
                viewContainer.SuspendLayout();
                if (fShow && IsActiveTabAvailable)
                {
                    ActiveTab.View.OnViewUpdating(this);
                    viewContainer.Controls.Add(ActiveTab.View.BrowserControl);
                }
                while (viewContainer.Controls.Count > 1)
                {
                    viewContainer.Controls.RemoveAt(0);
                }
                viewContainer.ResumeLayout();
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex, string.Format("{0}.UpdateView", this));
            }
            finally
            {
                tabControl.ParentLayoutInit = true;
            }
        }

        /// <summary>
        /// Consumes the groups, folders and command the manager queued for the extra view, clearing
        /// each after use so a later show does not repeat them. Invalid folder entries are skipped.
        /// </summary>
        private void OpenPendingTabs()
        {
            try
            {
                if (explorerManager.PendingGroupsExtraView != null)
                {
                    InvokeCommand(new CommandInfo(BarCommand.Group, explorerManager.PendingGroupsExtraView.ToArray<string>(), 0));
                    explorerManager.PendingGroupsExtraView = null;
                }
                if (explorerManager.PendingFoldersExtraView != null)
                {
                    tabManager.OpenMultipleTabs(
                        explorerManager.PendingFoldersExtraView.Where(idl => idl.IsValid).Select(idl => ShellMethods.CreateIDL((byte[])idl)).ToList());
                    explorerManager.PendingFoldersExtraView = null;
                }
                if (explorerManager.PendingCommandExtraView != null)
                {
                    explorerManager.InvokeCommand(explorerManager.PendingCommandExtraView);
                    explorerManager.PendingCommandExtraView = null;
                }
            }
            catch (Exception ex)
            {
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }

        /// <summary>
        /// A tab with a view is duplicated; any other tab is rebuilt from a clone of its navigation
        /// log with its lock state. The new tab is then owned by this tab control, added and
        /// selected.
        /// </summary>
        internal override void ReparentTab(QTabItem tab)
        {
            var tabItemWithView = tab as QTabItemWithView;
            if (tabItemWithView != null)
            {
                tabItemWithView = (QTabItemWithView)tab.Duplicate(false);
            }
            else
            {
                tabItemWithView = QTabItemWithView.CreateFromLog(tab.NavigationLog.Clone(), tab.Locked, TargetView);
            }
            tabItemWithView.ResetOwner(tabControl, false);
            tabItemWithView.RefreshRectangle();
            tabManager.Add(tabItemWithView);
            tabControl.SelectedIndex = tabControl.Tabs.IndexOf(tabItemWithView);
        }

        /// <summary>
        /// Casts the manager's selected tab; every tab here is created as a QTabItemWithView.
        /// </summary>
        internal QTabItemWithView ActiveTab
        {
            get
            {
                return (QTabItemWithView)tabManager.ActiveTab;
            }
            set
            {
                tabManager.ActiveTab = value;
            }
        }

        internal bool IsActiveTabAvailable
        {
            get
            {
                return ActiveTab != null && !ActiveTab.IsClosed;
            }
        }

        internal bool NoTab
        {
            get
            {
                return GetObjectForExtraViewBar(Config.Bool(Scts.ExtraViewNoTab2nd), Config.Bool(Scts.ExtraViewNoTab3rd));
            }
        }

        /// <summary>
        /// Navigation is refused only when tabs are shown, an active tab exists, it is locked, and
        /// locked tabs may not navigate.
        /// </summary>
        internal bool IsActiveTabNavigatable
        {
            get
            {
                return NoTab || !IsActiveTabAvailable || !ActiveTab.Locked || !Config.Bool(Scts.LockedTabCanNotNavigate);
            }
        }

        /// <summary>
        /// When only locked tabs are to be restored, unlocked ones are skipped; tabs with an empty
        /// ID list are skipped too. The three lists stay index-aligned, and the active tab's log
        /// entry is flagged Active.
        /// </summary>
        private void SaveTabs()
        {
            var fRestoreOnlyLockedTabs = Config.Bool(Scts.RestoreTabs) && Config.Bool(Scts.RestoreLockedTabs) && !Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewNoTab2nd, Scts.ExtraViewNoTab3rd));
            var lstRestorationData = new List<LogData>();
            var lstLocked = new List<bool>();
            var lstGroups = new List<GroupItemInfo>();
            foreach (QTabItem item in tabControl.Tabs)
            {
                if (!fRestoreOnlyLockedTabs || item.Locked)
                {
                    if (!ShellMethods.IsIDLNullOrEmpty(item.CurrentIDL))
                    {
                        item.CurrentLogData.Active = item == ActiveTab;
                        lstRestorationData.Add(item.CurrentLogData);
                        lstLocked.Add(item.Locked);
                        lstGroups.Add(item.Group);
                    }
                }
            }
            RestorationData.Save(lstRestorationData, lstLocked, lstGroups, TargetView);
        }

        internal QTabControl TabControl
        {
            get { return tabControl; }
        }

        /// <summary>
        /// Bit 1 means back is possible and bit 2 forward. Example: back only gives 1, so Back is
        /// enabled, Forward disabled and the history menu enabled. MakeSyncFlagsFromMask reads the
        /// same bits.
        /// </summary>
        private void SyncTravelState()
        {
            navBtnsFlag = IsActiveTabAvailable ?
                (ActiveTab.NavigationLog.CanNavigateBackward ? 1 : 0)
                | (ActiveTab.NavigationLog.CanNavigateForward ? 2 : 0) : 0;
            if (GetObjectForExtraViewBar(Config.Positive(Scts.ExtraViewNavButtons2nd), Config.Positive(Scts.ExtraViewNavButtons3rd)) && toolStrip != null)
            {
                buttonBack.Enabled = (navBtnsFlag & 1) != 0;
                buttonForward.Enabled = (navBtnsFlag & 2) != 0;
                buttonNavHistoryMenu.Enabled = navBtnsFlag != 0;
                buttonBack.ToolTipText = this.MakeTravelBtnTooltipText(true);
                buttonForward.ToolTipText = this.MakeTravelBtnTooltipText(false);
            }
            explorerManager.SyncTabBarAndCommandBars(
                BuiltinButtonRefreshes.DisableGoUpOneLevel,
                GetObjectForExtraViewBar(BuiltinButtonRefreshSource.Second, BuiltinButtonRefreshSource.Third));
            tabControl.OnTabLayoutChanged(TabLayoutChanges.ActivePosition | TabLayoutChanges.ActiveHistory | TabLayoutChanges.TabText);
        }

        /// <summary>
        /// The back tooltip uses the second back entry, matching GoBackToFirst, which travels
        /// Length − 1 steps; the forward tooltip uses the first forward entry. Without such an
        /// entry the base helper receives null.
        /// </summary>
        private string MakeTravelBtnTooltipText(bool fBack)
        {
            if (!IsActiveTabAvailable)
            {
                return string.Empty;
            }
            LogData logData = null;
            if (fBack)
            {
                var logBack = ActiveTab.NavigationLog.GetLogBack();
                if (logBack.Length > 1)
                {
                    logData = logBack[1];
                }
            }
            else
            {
                var logForward = ActiveTab.NavigationLog.GetLogForward();
                if (logForward.Length > 0)
                {
                    logData = logForward[0];
                }
            }
            return TabBarBase.MakeTravelBtnTooltipText(fBack, logData);
        }

        /// <summary>
        /// True for items below the first namespace path shown here, except that path itself and
        /// its "\0" child, and for an exact match of the second path. Callers route such items to
        /// the default view or refuse them.
        /// </summary>
        internal static bool IsUnnavigatablePath(ItemIDList idl)
        {
            using (var shellItem = new ShellItem(idl, false))
            {
                var path = shellItem.Path;
                using (var shellItem2 = new ShellItem("::{26EE0668-A00A-44D7-9371-BEB064C98683}"))
                {
                    if (!string.Equals("::{26EE0668-A00A-44D7-9371-BEB064C98683}\\0", path) &&
                        !string.Equals(shellItem2.Path, path, StringComparison.OrdinalIgnoreCase) &&
                        PInvoke.ILIsParent(shellItem2, shellItem, false))
                    {
                        return true;
                    }
                }
                return string.Equals(path, "::{9343812E-1C37-4A49-A12E-4B2D810D956B}", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Writes the text only when the filter box is visible with a handle; the box's own events
        /// then apply it.
        /// </summary>
        internal override void Filter(string str)
        {
            if (IsActiveTabAvailable && filterBox != null && filterBox.IsHandleCreated && filterBox.Visible)
            {
                filterBox.Text = str;
            }
        }

        internal override CustomViewBase ActiveView
        {
            get
            {
                if (!IsActiveTabAvailable)
                {
                    return null;
                }
                return ActiveTab.View;
            }
        }

        #region FilterBox control
        /// <summary>
        /// In search mode the text runs a shell search through the view's IShellFolderViewDual3
        /// FilterView and the tab remembers the text and location; otherwise the view is filtered
        /// locally. An empty search text with a stored location browses back there and ends the
        /// search. A failing search beeps and clears the search state.
        /// </summary>
        private void filterBox_SearchStart(object sender, EventArgs e)
        {
            if (IsActiveTabAvailable)
            {
                if (Config.Bool(Scts.ExtraViewNotFilterButSearch))
                {
                    if (IsActiveTabAvailable && !ActiveTab.Searching)
                    {
                        ShellItem shellItem2;
                        if (ActiveTab.CurrentLogData.SearchLocation == null)
                        {
                            shellItem2 = ActiveTab.View.ShellItem.Clone();
                        }
                        else
                        {
                            shellItem2 = new ShellItem(ActiveTab.CurrentLogData.SearchLocation, false);
                            if (string.IsNullOrEmpty(filterBox.Text))
                            {
                                // Disposes the location after browsing to it.
                                using (var shellItem3 = shellItem2)
                                {
                                    ActiveTab.Searching = false;
                                    ActiveTab.View.BrowseTo(shellItem2, SBSP.DEFBROWSER);
                                }
                                return;
                            }
                        }
                        using (var shellItem4 = shellItem2)
                        {
                            object pContainer;
                            // The view's background dispatch object is released in the finally
                            // clause whether or not it supports the search interface.
                            ActiveTab.View.ShellView.GetItemObject(SVGIO.BACKGROUND, COMGUIDS.IID_IDispatch, out pContainer);
                            try
                            {
                                var shellFolderViewDual = pContainer as Shell32.IShellFolderViewDual3;
                                if (shellFolderViewDual != null)
                                {
                                    ActiveTab.Searching = true;
                                    ActiveTab.SearchString = filterBox.Text;
                                    ActiveTab.SearchLocation = shellItem2.ItemIDList;
                                    breadCrumbs.Searching = true;
                                    try
                                    {
                                        shellFolderViewDual.FilterView(filterBox.Text);
                                        return;
                                    }
                                    catch (Exception)
                                    {
                                        SystemSounds.Asterisk.Play();
                                        ActiveTab.Searching = false;
                                        ActiveTab.SearchString = null;
                                        ActiveTab.SearchLocation = null;
                                        breadCrumbs.Searching = false;
                                        return;
                                    }
                                }
                            }
                            finally
                            {
                                if (pContainer != null)
                                {
                                    Marshal.ReleaseComObject(pContainer);
                                }
                            }
                        }
                    }
                }
                else
                {
                    ViewFilter.Filter(explorerManager, this.ActiveTab.View, filterBox.Text);
                }
            }
        }

        /// <summary>
        /// In search mode Escape clears the text; otherwise it returns focus to the view.
        /// </summary>
        private void filterBox_Escaped(object sender, EventArgs e)
        {
            if (IsActiveTabAvailable)
            {
                if (Config.Bool(Scts.ExtraViewNotFilterButSearch))
                {
                    filterBox.Clear();
                    return;
                }
                ActiveTab.View.Focus();
            }
        }

        /// <summary>
        /// Tells command bars on other threads and other processes to refresh their search box
        /// suggestions.
        /// </summary>
        private void filterBox_AutoCompleteSourceUpdated(object sender, EventArgs e)
        {
            InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxACUpdated, Handle, 0);
            InstanceManager.SyncProcesses(
                (int)CB_MSG.NOTIFY,
                (IntPtr)(int)CB_NOTIFY.SYNC_STATIC_CMD,
                IntPtr.Zero,
                true);
        }
        /// <summary>
        /// Stores the breadcrumb share of the width for this view's orientation. Example: splitter
        /// 300 in width 1000 gives 0.3; a zero width uses the default. Both ratios are written to
        /// the registry as invariant strings, only when the value changed and only while the band
        /// is shown.
        /// </summary>
        private void addressBarContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (fShownDW)
            {
                float newRatio = (addressBarContainer.Width == 0 ?
                    Config.Default.FilterBoxWidth : (float) addressBarContainer.SplitterDistance
                        / addressBarContainer.Width);
                float oldRatio;
                if (IsVertical)
                {
                    oldRatio = Config.FilterBoxWidth3rd;
                    Config.FilterBoxWidth3rd = newRatio;
                }
                else
                {
                    oldRatio = Config.FilterBoxWidth2nd;
                    Config.FilterBoxWidth2nd = newRatio;
                }

                try
                {
                    if (newRatio != oldRatio)
                    {
                        using (var volatileKey = RegistryUtil.OpenUserRoot(true))
                        {
                            if (volatileKey != null)
                            {
                                volatileKey.SetValue("FilterBoxWidth2nd", Config.FilterBoxWidth2nd.ToString(CultureInfo.InvariantCulture));
                                volatileKey.SetValue("FilterBoxWidth3rd", Config.FilterBoxWidth3rd.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// At least 32 pixels. Example: width 256 with ratio 0.3 gives 76.
        /// </summary>
        private int FilterBoxSpliterDistance
        {
            get { return Math.Max(32, (int)(addressBarContainer.Width *
                GetObjectForExtraViewBar(Config.FilterBoxWidth2nd, Config.FilterBoxWidth3rd))); }
        }

        internal void FocusFilterBox()
        {
            if (filterBox != null && filterBox.IsHandleCreated && filterBox.Enabled)
            {
                filterBox.Focus();
            }
        }

        internal bool FilterBoxFocused
        {
            get
            {
                return filterBox != null && filterBox.IsHandleCreated && filterBox.Focused;
            }
        }
        #endregion

        /// <summary>
        /// Tries the navigation buttons first. Past them, a backward move goes to the tab bar, then
        /// the command panel, and forward goes to the address bar or view. Returns 1 when nothing
        /// takes focus, which callers pass on to Explorer.
        /// </summary>
        private int FocusRingFromNavigationControl(bool fBack)
        {
            if (toolStrip != null && toolStrip.Dock != DockStyle.None && toolStrip.Items.Count > 0 && toolStrip.OnUIActivate(fBack))
            {
                return 0;
            }
            if (fBack)
            {
                if (IsTabBarVisible)
                {
                    tabControl.OnUIActivate(true);
                    return 0;
                }
                if (IsCommandBarVisible)
                {
                    CommandControl.OnUIActivateIO(true);
                    return 0;
                }
                return 1;
            }
            return FocusRingFromViewAndAddressBar(false);
        }

        /// <summary>
        /// With the address bar at the bottom, a backward move lands on the filter box (the ring's
        /// last element) and a forward one on the breadcrumbs. Otherwise backward goes to the
        /// navigation controls and forward to the active view. Returns 1 when there is nowhere to
        /// go.
        /// </summary>
        private int FocusRingFromViewAndAddressBar(bool fBack)
        {
            if (Config.Get(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) == 1 && breadCrumbs != null && breadCrumbs.Enabled)
            {
                if (fBack && filterBox != null)
                {
                    filterBox.Focus();
                }
                else
                {
                    breadCrumbs.OnUIActivateIO();
                }
                return 0;
            }
            if (fBack)
            {
                return FocusRingFromNavigationControl(true);
            }
            if (IsActiveTabAvailable)
            {
                ActiveTab.View.Focus();
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Acts only when this view's address-bar setting passes Config.Positive.
        /// </summary>
        public bool SetFocusToBreadcrums()
        {
            if (Config.Positive(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) && breadCrumbs != null)
            {
                breadCrumbs.FocusTextBox();
                return true;
            }
            return false;
        }

        public bool BreadcrumsHasFocus
        {
            get
            {
                return Config.Positive(GetObjectForExtraViewBar(Scts.ExtraViewAddressBar2nd, Scts.ExtraViewAddressBar3rd)) && breadCrumbs != null && breadCrumbs.TextboxFocused;
            }
        }

        #region Event handlers

        /// <summary>
        /// Holding Alt shows the tab close buttons when both close-button options are on; repeats
        /// are ignored. KeyUp and window deactivation hide them.
        /// </summary>
        private void explorerManager_KeyDown(object sender, KeyHookEventArgs e)
        {
            if (e.KeyCode == Keys.Menu && !e.Repeat && Config.Bool(Scts.TabCloseButton) && Config.Bool(Scts.TabCloseButtonWithAlt))
            {
                tabControl.ShowCloseButton(true);
            }
        }

        private void explorerManager_KeyUp(object sender, KeyHookEventArgs e)
        {
            if (e.KeyCode == Keys.Menu && Config.Bool(Scts.TabCloseButton) && Config.Bool(Scts.TabCloseButtonWithAlt))
            {
                tabControl.ShowCloseButton(false);
            }
        }

        private void explorerManager_ExplorerManagerEvent(object sender, ExplorerManagerEventArgs e)
        {
            if (e.Kind == ExplorerManagerEventKind.WindowDeactivated && Config.Bool(Scts.TabCloseButton) && Config.Bool(Scts.TabCloseButtonWithAlt))
            {
                tabControl.ShowCloseButton(false);
            }
        }

        /// <summary>
        /// Only open-in-place clicks from this bar's tab folder menus are handled here.
        /// </summary>
        private void explorerManager_SubFolderMenuEvents(object sender, ExplorerManagerEventArgs e)
        {
            if (e.Source == TabTipSource) 
            {
                if (e.SubFolderTipEventKind == SubFolderTipEventKind.MenuItemClickedOpenInPlace)
                {
                    OnTabSubFolderMenuItemClicked(e.TipControlEventArgs.SourceTab, e.IDL);
                }
                return;
            }
        }

        private void QSecondViewBar_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            HandleBarClickEvent(e.Button, true);
        }

        /// <summary>
        /// An empty view area behaves like the bar itself only while there are no tabs.
        /// </summary>
        private void viewContainer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tabManager.Count == 0)
            {
                HandleBarClickEvent(e.Button, true);
            }
        }

        /// <summary>
        /// Only non-left single clicks count, matching the bar's middle and right click actions.
        /// </summary>
        private void viewContainer_MouseClick(object sender, MouseEventArgs e)
        {
            if (tabManager.Count == 0 && e.Button != MouseButtons.Left)
            {
                HandleBarClickEvent(e.Button, false);
            }
        }

        private void controls_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        private void tabControl_Deselecting(object sender, QEventArgs e)
        {
            CustomViewBase customViewBase = e.Tab.AssociatedView;
            if (customViewBase != null)
            {
                customViewBase.HideSubDirTip(true, false, false);
            }
        }

        /// <summary>
        /// When another tab may not become active, the tab goes to DelegateOpen and the selection
        /// is cancelled.
        /// </summary>
        private void tabControl_Selecting(object sender, QEventArgs e)
        {
            if (CanNotActivateAnotherTab)
            {
                DelegateOpen(e.Tab, true);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Order: the view is swapped, button states synced and menus hidden before focus moves.
        /// The address bar then shows the stored search text in search mode, else the filter
        /// string. View sync, user events and plugins are notified last.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateView(true);
            SyncTravelState();
            HideMenuOnTabEvent();
            if (ActiveTab != null)
            {
                if (PathString.IsUnderControlPanel(ActiveTab.CurrentPath))
                {
                    // Views under the control panel path get ForceFocus instead of a plain Focus
                    // call.
                    FocusControlPanel(ActiveTab);
                }
                else
                {
                    ActiveTab.View.Focus();
                }
                // View.ShellItem hands over an item the caller disposes.
                using (var shellItem = ActiveTab.View.ShellItem)
                {
                    if (addressBarContainer.Visible)
                    {
                        breadCrumbs.Initialize(shellItem.ItemIDList, ActiveTab.ImageKey);
                        if (!string.IsNullOrEmpty(ActiveTab.CurrentLogData.SearchString) && Config.Bool(Scts.ExtraViewNotFilterButSearch))
                        {
                            filterBox.RefreshText(ActiveTab.CurrentLogData.SearchString);
                        }
                        else
                        {
                            filterBox.SetSearchLocation(ActiveTab.Text);
                            filterBox.RefreshText(ActiveTab.View.FilterString);
                        }
                    }
                    explorerManager.ViewSyncManager.OnTabChanged();
                    if (UserEvents.TabChanged != 0)
                    {
                        UserEvents.Fire(UserEvents.TabChanged, explorerManager, ActiveTab, EventSource.TabChanged, TargetView);
                    }
                    explorerManager.PluginManager.FireEvent(new PluginEventInfo(
                        PluginEvents.TabChanged,
                        ActiveTab.Index,
                        shellItem.IDL,
                        shellItem.Path) { TargetView = TargetView });
                }
            }
        }

        private void tabControl_TabLayoutChanged(object sender, TabLayoutChnagedEventArgs e)
        {
            OnTabLayoutChanged(e.Changes);
        }

        /// <summary>
        /// Ignored while Explorer is closing. Left and middle clicks on a tab go to
        /// HandleTabClickEvent; a middle click on empty space goes to the bar action.
        /// </summary>
        private void tabControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (explorerManager != null && !explorerManager.IsClosing)
            {
                var mouseOn = tabControl.GetTabMouseOn();
                if (mouseOn != null)
                {
                    var button = e.Button;
                    if (button == MouseButtons.Left || button == MouseButtons.Middle)
                    {
                        HandleTabClickEvent(mouseOn, e.Button);
                        return;
                    }
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    HandleBarClickEvent(MouseButtons.Middle);
                }
            }
        }

        /// <summary>
        /// A double-click acts only on the active tab; on other tabs it is ignored. On empty space
        /// it raises this bar's MouseDoubleClick, which QSecondViewBar_MouseDoubleClick turns into
        /// a bar action.
        /// </summary>
        private void tabControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var mouseOn = tabControl.GetTabMouseOn();
                if (mouseOn != null)
                {
                    if (mouseOn == ActiveTab)
                    {
                        HandleTabClickEvent(mouseOn, MouseButtons.Left, true);
                    }
                    return;
                }
                OnMouseDoubleClick(e);
            }
        }

        private void tabControl_RowCountChanged(object sender, QEventArgs e)
        {
            OnTabControlRowCountChanged(e.NewValue);
        }

        /// <summary>
        /// When docked at the bottom, Top is moved up by the growth so the container expands
        /// upward. Example: 27 to 51 pixels moves Top up by 24. The tool strip follows the new
        /// height.
        /// </summary>
        private void OnTabControlRowCountChanged(int count)
        {
            var heightBefore = controlContainer.Height;
            controlContainer.Height = CalcBandHeight(count);
            if (ControlContainerDock == DockStyle.Bottom)
            {
                controlContainer.Top -= (controlContainer.Height - heightBefore);
            }
            if (toolStrip != null)
            {
                toolStrip.Height = controlContainer.Height;
            }
        }

        /// <summary>
        /// When the last tab goes, the buttons are synced, the breadcrumbs cleared and, unless
        /// startup is running or a default tab reopens on close, the bar may hide itself. The
        /// filter box is enabled only while tabs exist. Single adds and removes are reported to
        /// plugins.
        /// </summary>
        private void tabControl_TabCountChanged(object sender, QEventArgs e)
        {
            if (tabManager.Count == 0)
            {
                SyncTravelState();
                breadCrumbs.Clear();
                if (!fProcessingStartups && Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewHideBarOnLastTabClosed2nd, Scts.ExtraViewHideBarOnLastTabClosed3rd)) && !Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewDefaultTabOnClose2nd, Scts.ExtraViewDefaultTabOnClose3rd)))
                {
                    explorerManager.Toolbars.ShowExtraView(TargetView, false);
                }
            }
            if (tabManager.Count != 0)
            {
                filterBox.Enabled = true;
            }
            else
            {
                filterBox.Enabled = false;
            }
            if (e.Action == TabControlAction.Selected)
            {
                explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.TabAdded, e.Index, e.Tab.CurrentIDL, e.Tab.CurrentPath) { TargetView = TargetView });
                return;
            }
            if (e.Action == TabControlAction.Deselected)
            {
                explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.TabRemoved, e.Index, e.Tab.CurrentIDL, e.Tab.CurrentPath) { TargetView = TargetView });
            }
        }

        /// <summary>
        /// Batch version: the bar hides on the last tab without checking the default-tab option,
        /// and each tab is reported added when still present, else removed with index -1.
        /// </summary>
        private void tabControl_MultipleTabCountChanged(object sender, QEventArgs e)
        {
            if (tabManager.Count == 0)
            {
                SyncTravelState();
                breadCrumbs.Clear();
                if (!fProcessingStartups && Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewHideBarOnLastTabClosed2nd, Scts.ExtraViewHideBarOnLastTabClosed3rd)))
                {
                    explorerManager.Toolbars.ShowExtraView(TargetView, false);
                }
            }
            if (tabManager.Count != 0)
            {
                filterBox.Enabled = true;
            }
            else
            {
                filterBox.Enabled = false;
            }
            foreach (QTabItem tabItem in e.TabItems)
            {
                var index = tabControl.Tabs.IndexOf(tabItem);
                if (index != -1)
                {
                    explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.TabAdded, index, tabItem.CurrentIDL, tabItem.CurrentPath) { TargetView = TargetView });
                }
                else
                {
                    explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.TabRemoved, -1, tabItem.CurrentIDL, tabItem.CurrentPath) { TargetView = TargetView });
                }
            }
        }

        /// <summary>
        /// Every tab gets the shared proxy and its view is initialised with this bar before it is
        /// shown.
        /// </summary>
        private void tabControl_TabAdded(object sender, QEventArgs e)
        {
            var item = (QTabItemWithView)e.Tab;
            item.EventProxy = eventProxy;
            item.View.Initialize(this);
        }

        private void tabControl_TabIconMouseDown(object sender, QEventArgs e)
        {
            ShowTabSubFolderMenu((QTabItemWithView)e.Tab, e.Action == TabControlAction.Selecting, e.Index, e.ByKey, e.Cancel, false);
        }

        private void tabControl_CloseButtonClicked(object sender, QEventArgs e)
        {
            tabManager.Close(e.Tab);
        }

        #endregion

        #region Event proxy methods

        /// <summary>
        /// Navigation events are relayed to view sync only from the active tab and only at
        /// Navigation level. Pending back and forward requests from the active tab become commands.
        /// A browser refresh clears the filter and resets the filter box text unless a stored
        /// search is shown in search mode.
        /// </summary>
        internal void OnCustomViewEvent(QTabItemWithView tab, CustomViewEventArgs e)
        {
            switch (e.Kind)
            {
                case CustomViewEventKind.EnterKeyDown:
                    {
                        e.Handled = OnViewEnterKeyDown();
                        return;
                    }
                case CustomViewEventKind.ViewDoubleClicked:
                    {
                        e.Handled = this.OnViewDoubleClick(e);
                        return;
                    }
                case CustomViewEventKind.ViewMiddleClicked:
                    {
                        e.Handled = this.OnViewMiddleClick(e);
                        return;
                    }
                case CustomViewEventKind.SelectionChanged:
                    {
                        this.OnSelectionChanged(tab);
                        return;
                    }
                case CustomViewEventKind.BrowsingBack:
                case CustomViewEventKind.BrowsingForward:
                    if (tab == ActiveTab && explorerManager.ViewSyncManager.SynchronizationLevel.HasFlag(ViewSynchronizationLevel.Navigation))
                    {
                        explorerManager.ViewSyncManager.OnBrowsingBack(ActiveTab.View, e.Kind == CustomViewEventKind.BrowsingBack);
                        return;
                    }
                    return;
                case CustomViewEventKind.BrowsingBackPending:
                    if (tab != ActiveTab)
                    {
                        return;
                    }
                    InvokeCommand(BarCommand.GoBack);
                    return;
                case CustomViewEventKind.BrowsingForwardPending:
                    if (tab != ActiveTab)
                    {
                        return;
                    }
                    InvokeCommand(BarCommand.GoForward);
                    return;
                case CustomViewEventKind.BrowserRefresh:
                    {
                        if (!IsActiveTabAvailable)
                        {
                            return;
                        }
                        ActiveTab.View.ClearFilter();

                        if (addressBarContainer.Visible && (ActiveTab.CurrentLogData.SearchString == null
                            || !Config.Bool(Scts.ExtraViewNotFilterButSearch)))
                            filterBox.RefreshText(null);

                        return;
                    }
                default:
                    return;
            }
        }

        private void OnSelectionChanged(QTabItemWithView tab)
        {
            explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.SelectionChanged, tab.Index, tab.CurrentIDL, tab.CurrentPath) { TargetView = TargetView });
            explorerManager.NotifySelectionChangeToFileRenamer(TargetView);
        }

        /// <summary>
        /// With a modifier held, the first selected folder is treated as an Enter click; otherwise
        /// the selection is recorded as a recent file. Returns true only when OnViewItemClick
        /// handled it.
        /// </summary>
        internal bool OnViewEnterKeyDown()
        {
            if (IsActiveTabAvailable)
            {
                if (Control.ModifierKeys != Keys.None)
                {
                    var selectionItemIDList = ActiveTab.View.GetSelectionItemIDList(true, si => si.IsFolder);
                    if (selectionItemIDList != null && selectionItemIDList.Count > 0)
                    {
                        using (var shellItem = new ShellItem(selectionItemIDList[0], false))
                        {
                            return OnViewItemClick(shellItem, EventClick.Enter);
                        }
                    }
                }
                ActiveTab.View.UpdateRecentFileFromSelection();
            }
            return false;
        }

        /// <summary>
        /// Control panel views and background hits use the background action. With a modifier, a
        /// folder uses the item action; a plain double-click outside single-click mode records a
        /// recent file and returns false so normal opening goes ahead.
        /// </summary>
        private bool OnViewDoubleClick(CustomViewEventArgs e)
        {
            if (e.IsControlPanel)
            {
                return OnViewBackgroundClick(EventClick.LeftDouble);
            }
            bool fBackground;
            using (var shellItem = new ShellItem(ActiveTab.View.GetPIDLFromMouseEvent(e.Message, out fBackground), true))
            {
                if (fBackground)
                {
                    return OnViewBackgroundClick(EventClick.LeftDouble);
                }
                if (Control.ModifierKeys != Keys.None)
                {
                    if (shellItem.IsFolder)
                    {
                        return OnViewItemClick(shellItem, EventClick.LeftDouble);
                    }
                }
                else if (!QEnvironment.SingleClickMode && IsActiveTabAvailable)
                {
                    ActiveTab.View.UpdateRecentFileFromSelection();
                }
            }
            return false;
        }

        /// <summary>
        /// A background hit or an unavailable item uses the background action, as does a configured
        /// value of 4 for files or 18 for other items. Files then go to OnViewFileItemClick and
        /// other items to OnViewItemClick.
        /// </summary>
        private bool OnViewMiddleClick(CustomViewEventArgs e)
        {
            if (!IsActiveTabAvailable)
            {
                return false;
            }
            if (e.IsControlPanel)
            {
                return OnViewBackgroundClick(EventClick.Middle);
            }
            bool fBackground;
            using (var shellItem = new ShellItem(ActiveTab.View.GetPIDLFromMouseEvent(e.Message, out fBackground), true))
            {
                if (fBackground || !shellItem.Available)
                {
                    return OnViewBackgroundClick(EventClick.Middle);
                }
                if (shellItem.Available)
                {
                    bool isFileSystemFile = shellItem.IsFileSystemFile;
                    if ((isFileSystemFile && UserEvents.GetInteractiveValue(UserEvents.ViewFileIconMiddleClick) == 4)
                        || (!isFileSystemFile && UserEvents.GetInteractiveValue(UserEvents.ViewIconMiddleClick) == 18))
                    {
                        return OnViewBackgroundClick(EventClick.Middle);
                    }
                    return isFileSystemFile ? OnViewFileItemClick(shellItem, EventClick.Middle) : OnViewItemClick(shellItem, EventClick.Middle);
                }
            }
            return false;
        }

        /// <summary>
        /// A persistent id fires a user event with the item plus, when configured, the selection.
        /// Values 0–11 open in a view: 0–2 this one, 3–5 the second, 6–8 the third, 9–11 the other
        /// view (Default only if GetTheOtherView returns it). 12 opens a window, 13/14 copy or cut,
        /// 15 pastes into a folder, 16 shows properties, 17 copies paths. Example: 7 opens in the
        /// third view if it exists, otherwise queues the items there, then shows that view.
        /// </summary>
        private bool OnViewItemClick(ShellItem shellItem, EventClick click)
        {
            var interactiveValueFromClick = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewIconMiddleClick, null, UserEvents.ViewIconDoubleClick, UserEvents.ViewEnterKey);
            var fIncludeSelection = UserEvents.IncludeSelectionForViewItemClick(click);
            if (UserEvents.IsIndexPersistentID(interactiveValueFromClick))
            {
                UserEvents.Fire(interactiveValueFromClick, explorerManager,
                    ShellUtils.AggregateIDLs(shellItem, fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null),
                    UserEvents.MakeViewIconEventSource(click), TargetView);
                return true;
            }
            var targetView = TargetView.Default;
            switch (interactiveValueFromClick)
            {
                case 0:
                case 1:
                case 2:
                    targetView = TargetView;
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
                case 10:
                case 11:
                    targetView = explorerManager.Toolbars.GetTheOtherView(TargetView);
                    break;
            }
            switch (interactiveValueFromClick)
            {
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
                    {
                        if (targetView == TargetView.Default)
                        {
                            if (explorerManager.Toolbars.IsTabBarVisible)
                            {
                                explorerManager.Toolbars.TabBar.OnViewItemUserEvent(shellItem,
                                    fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null, UserEvents.OptionFromConfig(interactiveValueFromClick));
                            }
                            else if (shellItem.IsFolder)
                            {
                                explorerManager.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, shellItem.IDL, BarCommandOptions.None));
                            }
                        }
                        else
                        {
                            QSecondViewBar theOtherExtraView;
                            if (explorerManager.Toolbars.TryGetAvailableExtraViewBar(targetView, out theOtherExtraView))
                            {
                                theOtherExtraView.OnViewItemUserEvent(shellItem,
                                    fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null, UserEvents.OptionFromConfig(interactiveValueFromClick));
                            }
                            else
                            {
                                // With no available target bar, the items are queued;
                                // OpenPendingTabs consumes them once that bar is shown.
                                explorerManager.PendingFoldersExtraView =
                                    ShellUtils.AggregateIDLs(shellItem, fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null);
                            }
                            explorerManager.Toolbars.ShowExtraView(targetView, true);
                        }
                        return true;
                    }
                case 12:
                    {
                        ExplorerOpener.Perform(ShellUtils.AggregateIDLs(shellItem,
                            fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null), TargetView);
                        return true;
                    }
                case 13:
                case 14:
                    {
                        var fCut = interactiveValueFromClick == 14;
                        if (ShellMethods.SetClipboardFileDropPaths(ShellUtils.AggregateIDLs(shellItem,
                            fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null), fCut, hwndExplorer))
                        {
                            FileOperationSound.Play(fCut ? OperationSound.Cut : OperationSound.Copy, false, false);
                        }
                        break;
                    }
                case 15:
                    if (shellItem.IsFolder && ShellMethods.ClipboardContainsFileDropList(true, true))
                    {
                        FileOperationSound.Play(OperationSound.Paste,
                            false, false);
                        shellItem.PasteInto(OperationLogger.LogSite.Unknown);
                    }
                    break;
                case 16:
                    {
                        ShellMethods.ShowProperties(ShellUtils.AggregateIDLs(shellItem,
                            fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null), hwndExplorer);
                        break;
                    }
                case 17:
                    {
                        ShellMethods.SetStringClipboard(
                            ShellUtils.AggregateIDLs(shellItem, fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null)
                                .Select(idl => { using (var si = new ShellItem(idl, false)) { return si.Path; } })
                                .Where(s => !string.IsNullOrEmpty(s)), true);
                        break;
                    }
            }
            // Clipboard, paste and property actions report handled except for middle clicks, as
            // does a value outside every case.
            return click != EventClick.Middle;
        }

        /// <summary>
        /// Always includes the selection. Values 0/1 copy or cut, 2 shows properties, 3 copies
        /// paths; the return follows OnViewItemClick's rule.
        /// </summary>
        private bool OnViewFileItemClick(ShellItem shellItem, EventClick click)
        {
            var interactiveValueFromClick = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewFileIconMiddleClick, null, null, null);
            bool fIncludeSelection = true;
            if (UserEvents.IsIndexPersistentID(interactiveValueFromClick))
            {
                UserEvents.Fire(interactiveValueFromClick, explorerManager,
                    ShellUtils.AggregateIDLs(shellItem, fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null),
                    UserEvents.MakeViewFileIconEventSource(click), TargetView);
                return true;
            }
            switch (interactiveValueFromClick)
            {
                case 0:
                case 1:
                    {
                        var fCut = interactiveValueFromClick == 1;
                        if (ShellMethods.SetClipboardFileDropPaths(ShellUtils.AggregateIDLs(shellItem,
                            fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null), fCut, hwndExplorer))
                        {
                            FileOperationSound.Play(fCut ? OperationSound.Cut : OperationSound.Copy, false, false);
                        }
                        break;
                    }
                case 2:
                    {
                        ShellMethods.ShowProperties(ShellUtils.AggregateIDLs(shellItem,
                            fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null), hwndExplorer);
                        break;
                    }
                case 3:
                    {
                        ShellMethods.SetStringClipboard(
                            ShellUtils.AggregateIDLs(shellItem, fIncludeSelection ? ActiveTab.View.GetSelectionItemIDList(true) : null)
                                .Select(idl => { using (var si = new ShellItem(idl, false)) { return si.Path; } })
                                .Where(s => !string.IsNullOrEmpty(s)), true);
                        break;
                    }
            }
            return click != EventClick.Middle;
        }

        /// <summary>
        /// Maps the configured background action to a command, such as going up, browsing, opening
        /// a window, copying the path or name, properties, closing, selection commands and creating
        /// or pasting items. Value 3 clones the tab and returns false, as does any value outside
        /// 0–16.
        /// </summary>
        private bool OnViewBackgroundClick(EventClick click)
        {
            var interactiveValueFromClick = UserEvents.GetInteractiveValueFromClick(click, null, UserEvents.ViewBackgroundMiddleClick, null, UserEvents.ViewBackgroundDoubleClick, null);
            if (UserEvents.IsIndexPersistentID(interactiveValueFromClick))
            {
                UserEvents.Fire(interactiveValueFromClick, explorerManager, ActiveTab.CurrentIDL,
                    click == EventClick.Middle ? EventSource.BarMouseMiddleClick : EventSource.BarMouseDoubleClick, TargetView);
                return true;
            }
            switch (interactiveValueFromClick)
            {
                case 0:
                {
                    InvokeCommand(BarCommand.GoUpOneLevel);
                    return true;
                }
                case 1:
                {
                    BrowseFolder(null);
                    return true;
                }
                case 2:
                {
                    using (var shellItem = ActiveTab.View.ShellItem)
                    {
                        tabManager.OpenWindow(shellItem);
                    }
                    return true;
                }
                case 3:
                    InvokeCommand(new CommandInfo(BarCommand.CloneTab, BarCommandArg.Current, BarCommandOptions.IgnoreModKeys));
                    break;
                case 4:
                {
                    using (var shellItem2 = ActiveTab.View.ShellItem)
                    {
                        if (shellItem2.HasPath)
                        {
                            ShellMethods.SetStringClipboard(shellItem2.Path, true);
                        }
                    }
                    return true;
                }
                case 5:
                {
                    using (var shellItem3 = ActiveTab.View.ShellItem)
                    {
                        ShellMethods.SetStringClipboard(shellItem3.DisplayName, true);
                    }
                    return true;
                }
                case 6:
                {
                    using (var shellItem4 = ActiveTab.View.ShellItem)
                    {
                        ShellMethods.ShowProperties(shellItem4.IDL, hwndExplorer);
                    }
                    return true;
                }
                case 7:
                {
                    WindowUtil.CloseExplorer(hwndExplorer, WMCLOSEARG.Normal);
                    return true;
                }
                case 8:
                {
                    InvokeCommand(new CommandInfo(BarCommand.CloseTab, BarCommandArg.Current));
                    return true;
                }
                case 9:
                {
                    InvokeMenuCommand(ExplorerMenuCommand.SelectAll);
                    return true;
                }
                case 10:
                {
                    InvokeMenuCommand(ExplorerMenuCommand.InvertSelection);
                    return true;
                }
                case 11:
                {
                    InvokeCommand(BarCommand.CreateNewFolder);
                    return true;
                }
                case 12:
                {
                    InvokeCommand(BarCommand.CreateNewTxtFile);
                    return true;
                }
                case 13:
                {
                    InvokeCommand(BarCommand.CopyFromFolder);
                    return true;
                }
                case 14:
                {
                    InvokeCommand(BarCommand.MoveFromFolder);
                    return true;
                }
                case 15:
                {
                    InvokeCommand(BarCommand.LinkFromFolder);
                    return true;
                }
                case 16:
                {
                    InvokeMenuCommand(ExplorerMenuCommand.Paste);
                    return true;
                }
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// A persistent id fires a user event. Otherwise values select close, go up, toggle lock,
        /// menu, separate into a window, clone, copy path, properties, folder icon click,
        /// copy/move/link the view selection into the tab, move to another view, clipboard, paste
        /// or delete. Returns true even when nothing matched.
        /// </summary>
        internal override bool HandleTabClickEvent(QTabItem tab, MouseButtons mb, bool fDoubleClick = false)
        {
            var interactiveValueFrom = UserEvents.GetInteractiveValueFrom(mb, UserEvents.TabClick, UserEvents.TabMiddleClick, UserEvents.TabRightClick, UserEvents.TabDoubleClick, fDoubleClick, false);
            if (UserEvents.IsIndexPersistentID(interactiveValueFrom))
            {
                UserEvents.Fire(interactiveValueFrom, explorerManager, tab, UserEvents.MakeTabClickEventSource(mb, fDoubleClick), TargetView);
                return true;
            }
            // Double-click settings lack the 9–11 entries, so their values above 8 shift by 3.
            // Example: a stored 9 becomes 12, move to the second view.
            if (fDoubleClick && interactiveValueFrom > 8)
            {
                interactiveValueFrom += 3;
            }
            switch (interactiveValueFrom)
            {
                case 0:
                    this.tabManager.Close(tab);
                    break;
                case 1:
                    GoUpOneLevel(tab);
                    break;
                case 2:
                    tab.Locked = !tab.Locked;
                    if (tab.Locked && IsActiveTabAvailable && !ActiveTab.Locked && Config.Bool(Scts.LockedTabPreventsSelectionChange))
                    {
                        tabControl.SelectTab(tab);
                    }
                    break;
                case 3:
                    tabContextMenued = tab;
                    contextMenuTab.Show(Control.MousePosition);
                    break;
                case 4:
                    using (var shellItem = new ShellItem(tab.CurrentIDL, true))
                    {
                        tabManager.OpenWindow(shellItem);
                    }
                    // The tab closes after separating when CloseTabOnSeparated differs from the
                    // Shift state, so Shift inverts the setting.
                    if (Config.Bool(Scts.CloseTabOnSeparated) != ((Control.ModifierKeys & Keys.Shift) != Keys.None))
                    {
                        this.tabManager.Close(tab);
                    }
                    break;
                case 5:
                    this.tabManager.Clone(tab, null, Config.Bool(Scts.ActivateNewTab), -1);
                    break;
                case 6:
                    ShellMethods.SetStringClipboard(tab.CurrentPath, true);
                    break;
                case 7:
                    ShellMethods.ShowProperties(tab.CurrentIDL, this.hwndExplorer);
                    break;
                case 8:
                    tabControl.PerformFocusedFolderIconClick(false, false);
                    break;
                case 9:
                case 10:
                case 11:
                    {
                        if (IsActiveTabAvailable)
                        {
                            using (var shellItem2 = new ShellItem(tab.CurrentIDL, true))
                            {
                                var fileList = ActiveTab.View.GetSelectionString(true);
                                var fileName = fileList.Count == 1 ? fileList[0] : StringResources.PluralizeWithFormat(StringResources.Global._Global[0], fileList.Count);
                                // Picks the copy, move or link variant for values 9, 10 and 11
                                // respectively.
                                var sel = new ValueSelector(interactiveValueFrom, 9, 10, 11);
                                if (ShellFileOperation.CopySelection(ActiveTab.View.ShellBrowser,
                                    shellItem2, sel.Select(FileOperationVerb.Copy, FileOperationVerb.Move, FileOperationVerb.Link)))
                                {
                                    ShowTabInformation(tab,
                                        fileName, sel.Select(StringResources.Copy, StringResources.Move, StringResources.Link), 5000,
                                        iconCache[sel.Select(IconCacheKey.Copy, IconCacheKey.Move, IconCacheKey.Link), Scaling]);
                                }
                                else
                                {
                                    SystemSounds.Asterisk.Play2();
                                }
                            }
                        }
                        break;
                    }
                // Moves the tab to the second view unless this bar is that view. If that bar is
                // not available, the tab is parked for its ProcessStartups1; the bar is shown and
                // the tab closed here.
                case 12:
                {
                    if (TargetView != TargetView.Second)
                    {
                        if (explorerManager.Toolbars.IsSecondViewBarAvailable)
                        {
                            explorerManager.Toolbars.SecondViewBar.ReparentTab(tab);
                        }
                        else
                        {
                            explorerManager.PendingTabExtraView = tab;
                        }
                        explorerManager.Toolbars.ShowSecondView(true);
                        this.tabManager.Close(tab);
                        return true;
                    }
                    break;
                }
                case 13:
                {
                    if (TargetView != TargetView.Third)
                    {
                        if (explorerManager.Toolbars.IsThirdViewBarAvailable)
                        {
                            explorerManager.Toolbars.ThirdViewBar.ReparentTab(tab);
                        }
                        else
                        {
                            explorerManager.PendingTabExtraView = tab;
                        }
                        explorerManager.Toolbars.ShowThirdView(true);
                        this.tabManager.Close(tab);
                        return true;
                    }
                    break;
                }
                case 14:
                {
                    if (explorerManager.Toolbars.IsTabBarAvailable)
                    {
                        explorerManager.Toolbars.TabBar.ReparentTab(tab);
                        this.tabManager.Close(tab);
                        return true;
                    }
                    break;
                }
                case 15:
                case 16:
                    ClipboardTab(tab, interactiveValueFrom == 16);
                    break;
                case 17:
                    PasteToTab(tab);
                    break;
                case 18:
                case 19:
                    DeleteTab(tab, interactiveValueFrom == 19);
                    break;
                default:
                    return true;
            }
            return true;
        }

        /// <summary>
        /// Maps the bar's configured click action to commands such as go up, browse, close others,
        /// lock, bar menu, reopen, options, close window, clone active or activate last. Returns
        /// true even when nothing matched.
        /// </summary>
        internal override bool HandleBarClickEvent(MouseButtons mb, bool fDoubleClick = false)
        {
            var interactiveValueFrom = UserEvents.GetInteractiveValueFrom(mb, null, UserEvents.TabBarMiddleClick, UserEvents.TabBarRightClick, UserEvents.TabBarDoubleClick, fDoubleClick, false);
            if (UserEvents.IsIndexPersistentID(interactiveValueFrom))
            {
                UserEvents.Fire(interactiveValueFrom, explorerManager, TargetView, UserEvents.MakeTabBarClickEventSource(mb), TargetView);
                return true;
            }
            switch (interactiveValueFrom)
            {
                case 0:
                    GoUpOneLevel();
                    break;
                case 1:
                    BrowseFolder(null);
                    break;
                case 2:
                    CloseAllButCurrentTab();
                    break;
                case 3:
                    ToggleTabLock();
                    break;
                case 4:
                    contextMenuBar.Show(Control.MousePosition);
                    break;
                case 5:
                    ReopenLastClosedTabSet();
                    break;
                case 6:
                    explorerManager.OpenOptionDialog(OptionDialogTab.NotSpecified);
                    break;
                case 7:
                    WindowUtil.CloseExplorer(hwndExplorer, WMCLOSEARG.Normal);
                    break;
                case 8:
                    if (IsActiveTabAvailable)
                    {
                        this.tabManager.Clone(ActiveTab, null, Config.Bool(Scts.ActivateNewTab), -1);
                    }
                    break;
                case 9:
                    ActivateLast();
                    break;
                default:
                    return true;
            }
            return true;
        }

        /// <summary>
        /// Refresh reloads the view; Stop with a stored search location browses back to it.
        /// Navigation uses the given pidl or resolves the typed path with modal UI, beeping for
        /// unavailable or unnavigable paths, and then focuses the view.
        /// </summary>
        private void breadCrumbs_Navigating(object sender, BreadcrumbsEventArgs e)
        {
            if (IsActiveTabAvailable)
            {
                var eventType = e.EventType;
                if (eventType != BreadcrumbsEvent.Refresh)
                {
                    if (eventType != BreadcrumbsEvent.Navigation)
                    {
                        if (eventType == BreadcrumbsEvent.Stop && IsActiveTabAvailable)
                        {
                            if (ActiveTab.CurrentLogData.SearchLocation != null)
                            {
                                using (var shellItem = new ShellItem(ActiveTab.CurrentLogData.SearchLocation, false))
                                {
                                    ActiveTab.View.BrowseTo(shellItem, SBSP.DEFBROWSER);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (e.Pidl != IntPtr.Zero)
                        {
                            ActiveTab.View.BrowseTo(e.Pidl, false, true, false);
                        }
                        else if (!string.IsNullOrEmpty(e.Path))
                        {
                            using (var shellItem2 = new ShellItem(e.Path, hwndExplorer, ResolveOption.ModalUI, Config.ResolverLongTimeout))
                            {
                                if (shellItem2.Available && !IsUnnavigatablePath(shellItem2))
                                {
                                    ActiveTab.View.BrowseTo((nint)shellItem2, false, true, false);
                                }
                                else
                                {
                                    SystemSounds.Asterisk.Play2();
                                }
                            }
                        }
                        ActiveTab.View.Focus();
                    }
                }
                else
                {
                    ActiveTab.View.Refresh();
                }
            }
        }

        /// <summary>
        /// The configured value chooses the target view, then 3–11 fold into 0 (new tab), 1 (new
        /// tab, activated) or 2 (open in place). Example: 7 targets the third view and becomes 1.
        /// Opening the last node in place in this same view only refreshes it. 12–14 open a window,
        /// show properties or copy the path.
        /// </summary>
        private void breadCrumbs_NodeClick(object sender, BreadcrumbsEventArgs e)
        {
            var eventSource = e.Button == MouseButtons.Middle ? EventSource.BarAddressMiddleClick : EventSource.BarAddressClick;
            var interactiveValueFrom = UserEvents.GetInteractiveValueFrom(e.Button == MouseButtons.Middle ? MouseButtons.Middle : MouseButtons.Left,
                    UserEvents.BreadcrumbsClick, UserEvents.BreadcrumbsMiddleClick, null, null, false, false);
            var targetView = makeTargetViewFromConfig(interactiveValueFrom);
            switch (interactiveValueFrom)
            {
                case 3:
                case 6:
                case 9:
                    interactiveValueFrom = 0;
                    break;
                case 4:
                case 7:
                case 10:
                    interactiveValueFrom = 1;
                    break;
                case 5:
                case 8:
                case 11:
                    interactiveValueFrom = 2;
                    break;
            }
            using (var shellItem = new ShellItem(e.Pidl, false))
            {
                if (shellItem.Available)
                {
                    if (UserEvents.IsIndexPersistentID(interactiveValueFrom))
                    {
                        UserEvents.Fire(interactiveValueFrom, explorerManager, shellItem.Path, eventSource, TargetView);
                        return;
                    }
                    switch (interactiveValueFrom)
                    {
                        case 0:
                        case 1:
                            var cmdOptions = (BarCommandOptions)((interactiveValueFrom == 1 ? BarCommandOptions.Activate : 0) | BarCommandOptions.NoFocusView);
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, shellItem.IDL, cmdOptions)
                                {
                                    TargetView = targetView
                                });
                            return;
                        case 2:
                            if (e.IsLastNode && targetView == TargetView)
                            {
                                ActiveTab.View.Refresh();
                                return;
                            }
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, shellItem.IDL, BarCommandOptions.IgnoreModKeys)
                                {
                                    TargetView = targetView
                                });
                            return;
                        case 12:
                            InvokeCommand(new CommandInfo(BarCommand.NewWindow, shellItem.IDL));
                            return;
                        case 13:
                            InvokeCommand(new CommandInfo(BarCommand.ShowProperties, shellItem.IDL));
                            return;
                        case 14:
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.ClipboardPath, shellItem.IDL));
                            return;
                        default:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the menu upward when there is more room above than below. Example: working area
        /// 0–1080, point y 900, bar 24: below 180 &lt; above 876, so y moves up by the bar height
        /// and the menu opens upward.
        /// </summary>
        private void breadCrumbs_MenuOpening(object sender, BreadcrumbsEventArgs e)
        {
            if (IsActiveTabAvailable)
            {
                var screen = e.Location;
                var workingArea = Screen.FromPoint(screen).WorkingArea;
                var flag = workingArea.Bottom - screen.Y < screen.Y - breadCrumbs.Height - workingArea.Top;
                if (flag)
                {
                    screen.Y -= breadCrumbs.Height;
                }
                var subDirTip = ActiveTab.View.CreateSubFolderTip();
                subDirTip.CurrentTargetView = TargetView;
                if (e.EventType == BreadcrumbsEvent.RootMenu)
                {
                    subDirTip.ShowMenuForBreadcrumbsRoot(screen, flag, SubFolderTipSource.Breadcrumbs, e.Pidl);
                    return;
                }
                subDirTip.ShowMenu(ShellMethods.GetIDLData(e.Pidl), screen, false, flag, false, true, SubFolderTipSource.Breadcrumbs, TargetView, ShellMethods.GetIDLData(e.ChildPidl));
            }
        }

        private void breadCrumbs_MenuClosing(object sender, EventArgs e)
        {
            if (IsActiveTabAvailable && ActiveTab.View.SubDirTip != null)
            {
                ActiveTab.View.SubDirTip.HideMenu();
            }
        }

        /// <summary>
        /// Starts a shell drag of the node's item with copy, move and link allowed.
        /// </summary>
        private void breadCrumbs_IconDragStart(object sender, BreadcrumbsEventArgs e)
        {
            using (var shellItem = new ShellItem(e.Pidl, false))
            {
                ShellMethods.DoDragDrop(shellItem, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
        }

        protected virtual void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
        }

        protected virtual void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
        }
        #endregion

        #region Interface events

        /// <summary>
        /// Folds click values into a view: 3–5 the second, 6–8 the third, 9–11 the default view,
        /// anything else this bar's view.
        /// </summary>
        private TargetView makeTargetViewFromConfig(int config)
        {
            var targetView = TargetView;
            switch (config)
            {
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
                    targetView = TargetView.Default;
                    break;
            }
            return targetView;
        }

        /// <summary>
        /// Uses the item's display name when it resolves to a path, otherwise the raw path, in the
        /// error text.
        /// </summary>
        private void ShowControlPanelNavigationFailedMessage(string path)
        {
            var text = path;
            using (var shellItem = new ShellItem(path))
            {
                if (shellItem.HasPath)
                {
                    text = shellItem.DisplayName;
                }
            }
            MessageForm.Show(hwndExplorer, string.Format(StringResources.Dialogs.Error[18], text), string.Empty,
                     MessageBoxIcon.Asterisk, 10000, false, false, text);
        }
        #endregion

        #region Other event methods

        /// <summary>
        /// Closes the tab and bar context menus and any open tab folder menu when the selected tab
        /// changes.
        /// </summary>
        private void HideMenuOnTabEvent()
        {
            if (contextMenuTab != null && contextMenuTab.Visible)
            {
                contextMenuTab.Hide();
            }
            if (contextMenuBar != null && contextMenuBar.Visible)
            {
                contextMenuBar.Hide();
            }
            if (IsTabSubFolderMenuVisible)
            {
                tabManager.Items.OfType<QTabItemWithView>().ForEach(t =>
                {
                    var sdt = t.View.SubDirTip;
                    if (sdt != null)
                    {
                        sdt.HideMenu();
                    }
                });
            }
        }
        #endregion

        private void EventProxy_NavigationComplete(object sender, QEventArgs e)
        {
            OnNavigationComplete(e);
        }

        /// <summary>
        /// Ends the breadcrumbs searching state once the view has enumerated, skipped before the
        /// breadcrumbs have a handle.
        /// </summary>
        private void EventProxy_ContentEnumerationComplete(object sender, QEventArgs e)
        {
            if (breadCrumbs.IsHandleCreated)
            {
                breadCrumbs.Searching = false;
            }
        }

        /// <summary>
        /// A navigation failure in the active tab is reported to view sync before any dialog. The
        /// view's own failures come with the shell item, an extra view's check with the path only.
        /// </summary>
        private void EventProxy_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // The proxy raises this event with the failing tab as sender.
            var tab = (QTabItemWithView)sender;
            if (tab == ActiveTab && explorerManager.ViewSyncManager.SynchronizationLevel.HasFlag(ViewSynchronizationLevel.Navigation))
            {
                explorerManager.ViewSyncManager.OnNavigationFailed(ActiveTab.View);
            }
            OnNavigationFailed(e.ShellItem?.Path ?? e.Path, tab);
        }

        /// <summary>
        /// Only the active tab's rename refreshes the visible address bar.
        /// </summary>
        private void EventProxy_Renamed(object sender, QEventArgs e)
        {
            if (addressBarContainer.Visible && e.Tab == ActiveTab)
            {
                breadCrumbs.Initialize(e.ShellItem.ItemIDList, IsActiveTabAvailable ? ActiveTab.ImageKey : null);
                filterBox.SetSearchLocation(IsActiveTabAvailable ? ActiveTab.Text : null);
                filterBox.RefreshText(IsActiveTabAvailable ? ActiveTab.View.FilterString : null);
            }
        }

        private void EventProxy_CustomViewEvent(object sender, CustomViewEventArgs e)
        {
            OnCustomViewEvent((QTabItemWithView)sender, e);
        }
        private void EventProxy_TipControlEvent(object sender, TipControlEventArgs e)
        {
            switch (e.Kind)
            {
                case TipControlEventKind.MenuItemClicked:
                    explorerManager.OnSubFolderMenuItemClicked(e);
                    return;
                case TipControlEventKind.MenuItemRightClicked:
                    OnSubFolderMenuItemRightClicked(e);
                    return;
                case TipControlEventKind.MenuClosed:
                    OnSubFolderMenuClosed(e.Source, (ToolStripDropDownClosedEventArgs)e.InnerEventArgs);
                    return;
                case TipControlEventKind.MouseLeaving:
                    OnSubFolderMenuMouseLeaving(e.Source);
                    return;
                default:
                    return;
            }
        }

        private void EventProxy_DynamicVerbInvoked(object sender, ExplorerBrowserEventArgs e)
        {
            explorerManager.OnDynamicVerbInvoked(e.Message, TargetView);
        }

        /// <summary>
        /// Forwarded to view sync only when scroll synchronisation is on.
        /// </summary>
        private void EventProxy_Scrolled(object sender, ViewScrollEventArgs e)
        {
            if (explorerManager.ViewSyncManager.SynchronizationLevel.HasFlag(ViewSynchronizationLevel.Scroll))
            {
                explorerManager.ViewSyncManager.OnScroll(((QTabItemWithView)sender).View, e);
            }
        }
        #region SubFolderTip
        /// <summary>
        /// Hides every tab's folder tip first. The menu is placed at the tab's leading edge plus
        /// offsetX, at the top or at the bottom minus 3 pixels, and nudged 2 pixels inward for an
        /// inactive tab. If no folder menu path can be made, the tab control is told the menu
        /// closed.
        /// </summary>
        internal override void ShowTabSubFolderMenu(QTabItem tab, bool fShow, int offsetX, bool fKey, bool fParent, bool fDropHilitedOpen)
        {
            if (!fShow)
            {
                CloseAllSubFolderMenus();
                return;
            }
            foreach (QTabItem tabItem in tabManager.Items)
            {
                ((QTabItemWithView)tabItem).View.HideSubDirTip(false, false, false);
            }
            var folder = tab.CurrentPath;
            var idl = tab.CurrentIDL;
            if (fParent || ExplorerManager.TryMakeSubFolderTipPath(ref folder, ref idl, true, true, out _, hwndExplorer))
            {
                var subFolderTip = ((QTabItemWithView)tab).View.CreateSubFolderTip();
                subFolderTip.SourceTab = (QTabItemWithView)tab;
                tabContextMenued = tab;
                // A two-byte ID list is the desktop root; when its path equals the desktop folder,
                // no parent menu is shown.
                if (tab.CurrentIDL != null && tab.CurrentIDL.Length == 2 && folder == Environment.GetFolderPath(Environment.SpecialFolder.Desktop))
                {
                    fParent = false;
                }
                // Opens downward from a bottom tab bar, except that a parent menu does so only
                // when Explorer is neither maximised nor at the screen's bottom.
                var bTabBarAtBottom = IsTabBarBottom && (!fParent || !PInvoke.IsZoomed(hwndExplorer) && !WindowUtil.IsAtBottomOfScreen(hwndExplorer));
                var p = new Point((QEnvironment.RightToLeft ? tab.Bounds.Right : tab.Bounds.X) + offsetX, fParent ^ bTabBarAtBottom ? tab.Bounds.Top : (tab.Bounds.Bottom - 3) );
                p = tabControl.PointToScreen(p);
                if (tab != ActiveTab)
                    p.X += QEnvironment.RightToLeft ? -2 : 2;
                if (fDropHilitedOpen)
                {
                    subFolderTip.StartDropHilitedOpen();
                }
                tabControl.NotifySubFolderMenu(subFolderTip.ShowMenu(idl, p, fParent, bTabBarAtBottom, fKey, true, TabTipSource, TargetView, null));
                return;
            }
            tabControl.NotifySubFolderMenu(false);
            CloseAllSubFolderMenus();
        }

        private void CloseAllSubFolderMenus()
        {
            tabManager.Items.OfType<QTabItemWithView>().ForEach(t =>
            {
                if (t.View.SubDirTip != null)
                    t.View.SubDirTip.HideMenu();
            });
        }

        /// <summary>
        /// A locked active tab is cloned to the target. An inactive locked tab gets a clone right
        /// after it. An inactive unlocked tab navigates and becomes active; the active unlocked tab
        /// just navigates.
        /// </summary>
        private void OnTabSubFolderMenuItemClicked(QTabItemWithView tab, byte[] idl)
        {
            if (ActiveTab.Locked && tab == ActiveTab)
            {
                this.tabManager.Clone(ActiveTab, idl);
                return;
            }
            if (tab != ActiveTab)
            {
                if (tab.Locked)
                {
                    this.tabManager.Clone(tab, idl, true, tabControl.Tabs.IndexOf(tab) + 1);
                    return;
                }
                using (var shellItem = new ShellItem(idl, false))
                {
                    tab.View.BrowseTo(shellItem, SBSP.DEFBROWSER);
                    tabManager.ActiveTab = tab;
                    return;
                }
            }
            using (var shellItem2 = new ShellItem(idl, false))
            {
                tab.View.BrowseTo(shellItem2, SBSP.DEFBROWSER);
            }
        }

        /// <summary>
        /// For one item, shows its shell context menu with extra open commands and acts on the
        /// chosen command, asking the menu to close all levels after opening. For several items the
        /// plain shell menu is shown.
        /// </summary>
        internal void OnSubFolderMenuItemRightClicked(TipControlEventArgs tce)
        {
            var itemRightClickedEventArgs = (ItemRightClickedEventArgs)tce.InnerEventArgs;
            if (!itemRightClickedEventArgs.MultipleItemClicked)
            {
                if (itemRightClickedEventArgs.ClickedItem is QMenuItem qMenuItem)
                {
                    using (var si = new ShellItem(qMenuItem.IDL, false))
                    {
                        if (si.Available)
                        {
                            switch (ShellMethods.PopUpContextMenu(
                                si, MenuUtility.MakeRightClickedLocation(itemRightClickedEventArgs),
                                ref itemRightClickedEventArgs.MessageHandlerObject.ContextMenu2,
                                itemRightClickedEventArgs.MessageHandlerObject.Hwnd,
                                SubDirTip.GetContextMenuCommands(TargetView), null))
                            {
                                case PopupMenuCommand.RenameItem:
                                    if (qMenuItem.Owner is DropDownMenuEx ddme)
                                        ddme.RenameItem(qMenuItem);
                                    break;

                                case PopupMenuCommand.OpenParent:
                                    using (var pItem = si.Parent)
                                        InvokeCommand(new CommandInfo(BarCommand.NewTab, pItem.IDL));
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;

                                case PopupMenuCommand.OpenInPlace:
                                    this.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, si.IDL));
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;

                                case PopupMenuCommand.OpenInNewTabDef:
                                    this.explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, si.IDL)
                                        {
                                            TargetView = TargetView.Default
                                        });
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;

                                case PopupMenuCommand.OpenInNewTab2nd:
                                    this.explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, si.IDL)
                                    {
                                        TargetView = TargetView.Second
                                    });
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;

                                case PopupMenuCommand.OpenInNewTab3rd:
                                    this.explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, si.IDL)
                                    {
                                        TargetView = TargetView.Third
                                    });
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;

                                case PopupMenuCommand.ShellContextMenuInvoked:
                                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                                    break;
                            }
                        }
                    }
                    return;
                }
            }
            else
            {
                if (PopupMenuCommand.ShellContextMenuInvoked == ShellMethods.PopUpContextMenu(
                    tce.ExecutedIDLs,
                    MenuUtility.MakeRightClickedLocation(itemRightClickedEventArgs),
                    ref itemRightClickedEventArgs.MessageHandlerObject.ContextMenu2,
                    itemRightClickedEventArgs.MessageHandlerObject.Hwnd))
                {
                    itemRightClickedEventArgs.PostProcess = RightClickedPostProcess.CloseAll;
                }
            }
        }

        /// <summary>
        /// A tab folder menu closing resets the tab control's menu state and folder image; a
        /// breadcrumbs menu closed by keyboard passes Escape back to the breadcrumbs.
        /// </summary>
        internal void OnSubFolderMenuClosed(SubFolderTipSource source, ToolStripDropDownClosedEventArgs e)
        {
            if (source == TabTipSource)
            {
                tabControl.NotifySubFolderMenu(false);
                tabControl.RefreshFolderImage();
                return;
            }
            if (source == SubFolderTipSource.Breadcrumbs && e.CloseReason == ToolStripDropDownCloseReason.Keyboard)
            {
                breadCrumbs.NotifyEscPress();
            }
        }

        internal void OnSubFolderMenuMouseLeaving(SubFolderTipSource source)
        {
            if (source == TabTipSource)
            {
                tabControl.NotifySubFolderMenu(false);
                tabControl.RefreshFolderImage();
            }
        }
        #endregion
        #region Tab drag and drop

        private void tabControl_ItemDrag(object sender, ItemDragEventArgs e)
        {
            OnItemDrag(e);
        }

        protected override void OnItemDragSavingSelection()
        {
        }

        /// <summary>
        /// Closes the dragged tab after it has been separated; the window flag is not used here.
        /// </summary>
        protected override void OnItemDragSeparatingTab(bool fDoNotCloseWindow = false)
        {
            this.tabManager.Close(tabDragSource);
        }

        private void tabControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            OnDragSourceGiveFeedback(e);
        }

        private void tabControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            OnDragSourceQueryContinueDrag(e);
        }

        /// <summary>
        /// Accepts a tab serialised by another bar. When activation is not allowed, or Ctrl+Shift
        /// is held, it goes to DelegateOpen; otherwise it is inserted at the drop position,
        /// selected and Explorer is raised. Returns false when the data holds no such tab.
        /// </summary>
        protected override bool HandleTabDropFromOtherTabBar(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, int insertPos)
        {
            using (GlobalMemoryObject globalMemoryObject = dataObject.Extract(ClipboardFormats.Tab))
            {
                if (globalMemoryObject != null)
                {
                    var item = QTabItem.Deserialize(globalMemoryObject.Pointer, true, TargetView) as QTabItemWithView;
                    if (item != null)
                    {
                        if (this.CanNotActivateAnotherTab || Control.ModifierKeys == (Keys.Shift | Keys.Control))
                        {
                            DelegateOpen(item, true);
                        }
                        else
                        {
                            item.ResetOwner(tabControl, false);
                            item.UpdateIcon(false);
                            tabManager.Insert(insertPos, item);
                            tabControl.SelectTab(item);
                            WindowUtil.BringExplorerToFront(hwndExplorer);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region implement TabBarBase
        /// <summary>
        /// Refuses while the browser is busy. A locked tab that may not navigate travels in a
        /// clone, and when activation is forbidden a duplicate travels and is delegated elsewhere.
        /// If Go fails, a dialog is shown and the log is moved back n steps the other way. Returns
        /// true only on success or delegation.
        /// </summary>
        internal override bool OnTabTraveling(QTabItem tab, bool fBack, int n = 1, bool fNoFocusView = false)
        {
            if (tab.NavigationLog.CanTravel(fBack))
            {
                if (((ExtraView)tab.AssociatedView).BrowserControl.Busy)
                {
                    return false;
                }
                if (tab == tabManager.ActiveTab)
                {
                    if (tab.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                    {
                        if (CanNotActivateAnotherTab)
                        {
                            var newTab = tab.Duplicate(false);
                            newTab.Go(fBack, n);
                            BanishTab(newTab);
                            return true;
                        }
                        tab = tabManager.Clone(tab, null);
                    }
                }
                else if (tabManager.ActiveTab.Locked)
                {
                    if (CanNotActivateAnotherTab)
                    {
                        var newTab = tab.Duplicate(false);
                        newTab.Go(fBack, n);
                        BanishTab(newTab);
                        return true;
                    }
                    if (tab.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                    {
                        tab = tabManager.Clone(tab, null);
                    }
                }
                else if (tab.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                {
                    tab = tabManager.Clone(tab, null);
                }
                if (tab.Go(fBack, n) != null)
                {
                    tab.Activate();
                    return true;
                }
                ErrorDialog.ShowOnNavigationCanceled("(unknown path)", forBackKey: false, hwndExplorer);
                if (fBack)
                {
                    tab.NavigationLog.GoForward(n);
                }
                else
                {
                    tab.NavigationLog.GoBackward(n);
                }
            }
            return false;
        }

        internal override void OnTabClosing(QTabItem tab, bool fDoNotCloseWindow)
        {
            this.tabManager.Close(tab);
        }

        /// <summary>
        /// Passes the tab to DelegateOpen with its second argument true.
        /// </summary>
        private void BanishTab(QTabItem tab)
        {
            DelegateOpen(tab, true);
        }

        internal void Open(ShellItem shellItem)
        {
            InvokeCommand(new CommandInfo(BarCommand.NewTab, shellItem.IDL));
        }

        /// <summary>
        /// Protects a default tab only while Shift is not held.
        /// </summary>
        private bool NoCloseDefaultTab()
        {
            return Config.Bool(GetObjectForExtraViewBar(Scts.ExtraViewNoCloseDefaultTab2nd, Scts.ExtraViewNoCloseDefaultTab3rd)) && Control.ModifierKeys != Keys.Shift;
        }

        /// <summary>
        /// Marks the manager modal and turns off topmost for the dialog, restoring both in finally.
        /// The dialog starts at idlInitial, else the active tab's folder. Returns the new tab
        /// result from NewTab, or -1 when cancelled.
        /// </summary>
        public override int BrowseFolder(byte[] idlInitial)
        {
            explorerManager.InModal = true;
            var isTopMost = explorerManager.IsTopMost;
            if (isTopMost)
            {
                explorerManager.ToggleTopMost();
            }
            try
            {
                using (var folderBrowserDialog = new FolderBrowserDialogEx())
                {
                    using (var shellItem = new ShellItem(idlInitial ?? 
                        (IsActiveTabAvailable ? ActiveTab.CurrentIDL : null), false))
                    {
                        folderBrowserDialog.InitialFolder = shellItem.PIDL;
                        if (DialogResult.OK == folderBrowserDialog.ShowDialog(hwndExplorer))
                        {
                            using (var shellItem2 = new ShellItem(folderBrowserDialog.PIDL, true))
                            {
                                var commandInfo = new CommandInfo(BarCommand.NewTab, shellItem2.IDL);
                                InvokeCommand(commandInfo);
                                return commandInfo.ReturnInt32;
                            }
                        }
                    }
                }
            }
            finally
            {
                explorerManager.InModal = false;
                if (isTopMost)
                {
                    explorerManager.ToggleTopMost();
                }
            }
            return -1;
        }

        /// <summary>
        /// Does nothing at the root (an ID list of two bytes or fewer). A locked active tab goes
        /// through OnNavigateToWithPreprocess, which may clone or open a window; otherwise the tab
        /// goes up in place.
        /// </summary>
        public override void GoUpOneLevel() {
            if (!IsActiveTabAvailable || ActiveTab.CurrentIDL.Length <= 2)
                return;

            if (ActiveTab.Locked) {
                using (var shellItem = new ShellItem(ActiveTab.CurrentIDL, false)) {
                    using (var shellItem2 = shellItem.Parent) {
                        OnNavigateToWithPreprocess(ActiveTab, shellItem2);
                    }
                }
                return;
            }
            explorerManager.OnGoingUp();
            ActiveTab.GoUp();
        }

        /// <summary>
        /// For an inactive tab: locked tabs that may not navigate open the parent in a new tab or
        /// window. A tab whose first navigation has not finished stores the parent's ID list bytes
        /// and navigates there from NavigationCompleteAction after it activates.
        /// </summary>
        private void GoUpOneLevel(QTabItem tab)
        {
            if (tab == this.tabManager.ActiveTab)
            {
                GoUpOneLevel();
                return;
            }
            using (var shellItem = new ShellItem(tab.CurrentIDL, false))
            {
                if (shellItem.Available)
                {
                    using (var shellItem2 = shellItem.Parent)
                    {
                        if (shellItem2.Available)
                        {
                            var tabItemWithView = (QTabItemWithView)tab;
                            if (tabItemWithView.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                            {
                                if (CanNotActivateAnotherTab)
                                {
                                    this.tabManager.OpenWindow(shellItem2);
                                    return;
                                }
                                this.tabManager.OpenNewTab(shellItem2, false);
                                return;
                            }
                            else if (CanNotActivateAnotherTab)
                            {
                                this.tabManager.OpenWindow(shellItem2);
                                return;
                            }
                            else if (tabItemWithView.FirstNavigationComplete)
                            {
                                tab.Activate();
                                tab.NavigateTo(shellItem2);
                                return;
                            }
                            else
                            {
                                var newIDL = shellItem2.IDL;
                                tabItemWithView.NavigationCompleteAction = delegate()
                                {
                                    using (var shellItem3 = new ShellItem(newIDL, false))
                                    {
                                        tabItemWithView.NavigateTo(shellItem3);
                                    }
                                };
                                tab.Activate();
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A locked active tab that may not navigate opens the item in a clone, or in a window when
        /// activation is forbidden. For an inactive tab, a forbidden activation opens a window and
        /// a locked one a clone. Otherwise the tab becomes active and browses to the item. Returns
        /// true on every path.
        /// </summary>
        internal override bool OnNavigateToWithPreprocess(QTabItem tab, ShellItem shellItem, IList<ItemIDList> lst = null)
        {
            if (tab == ActiveTab)
            {
                if (tab.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                {
                    if (CanNotActivateAnotherTab)
                    {
                        this.tabManager.OpenWindow(shellItem);
                        return true;
                    }
                    this.tabManager.Clone(tab, shellItem.IDL);
                    return true;
                }
            }
            else
            {
                if (CanNotActivateAnotherTab)
                {
                    this.tabManager.OpenWindow(shellItem);
                    return true;
                }
                if (tab.Locked && Config.Bool(Scts.LockedTabCanNotNavigate))
                {
                    this.tabManager.Clone(tab, shellItem.IDL);
                    return true;
                }
            }
            var tabItemWithView = (QTabItemWithView)tab;
            if (tab != ActiveTab)
            {
                ActiveTab = tabItemWithView;
            }
            tabItemWithView.View.BrowseTo(shellItem, SBSP.DEFBROWSER);
            return true;
        }

        /// <summary>
        /// Copies the other tab's state into the active tab and resyncs the buttons; nothing
        /// happens without an active tab.
        /// </summary>
        internal override void ModifyActiveTab(QTabItem tab, bool fNavComp = false)
        {
            if (IsActiveTabAvailable)
            {
                ActiveTab.InitializeWith(tab);
                this.UpdateNavigationControl(true);
            }
        }

        /// <summary>
        /// Every completion is recorded in the recent list and reported to user events and plugins.
        /// For the active tab it also syncs buttons and view sync, stores or refreshes the search
        /// text, reinitialises the breadcrumbs, and applies a pending startup selection. A pending
        /// clone target is then opened in the tab.
        /// </summary>
        private void OnNavigationComplete(QEventArgs e)
        {
            RecentTabManager.AddOnNavigation(e.Tab.CurrentLogData.Clone(), TargetView);
            if (e.Tab == ActiveTab)
            {
                SyncTravelState();
                tabControl.EnsureVisible(e.Tab);
                if (explorerManager.ViewSyncManager.SynchronizationLevel.HasFlag(ViewSynchronizationLevel.Navigation))
                {
                    using (var shellItem = ActiveTab.View.ShellItem)
                        explorerManager.ViewSyncManager.OnNavigationComplete(ActiveTab.View, shellItem);
                }
                // A search started from the filter box finishes here: its text and location move
                // into the tab's current log entry.
                if (ActiveTab.Searching)
                {
                    ActiveTab.Searching = false;
                    ActiveTab.CurrentLogData.SearchString = ActiveTab.SearchString;
                    ActiveTab.CurrentLogData.SearchLocation = ActiveTab.SearchLocation;
                }
                else if (addressBarContainer.Visible)
                {
                    if (!string.IsNullOrEmpty(ActiveTab.CurrentLogData.SearchString) && Config.Bool(Scts.ExtraViewNotFilterButSearch))
                    {
                        filterBox.RefreshText(ActiveTab.CurrentLogData.SearchString);
                    }
                    else
                    {
                        filterBox.SetSearchLocation(ActiveTab.Text);
                        filterBox.RefreshText(null);
                    }
                }
                if (addressBarContainer.Visible)
                {
                    breadCrumbs.Initialize(ActiveTab.View.ItemIDList, ActiveTab.ImageKey);
                }
                if (ExplorerProcessCaptor.ReadSelectionView() == TargetView)
                {
                    this.fStartUpSelectionPending = true;
                }
                if (this.fStartUpSelectionPending || explorerManager.StartUpSelectionPendingExtraView)
                {
                    this.fStartUpSelectionPending = false;
                    explorerManager.StartUpSelectionPendingExtraView = false;
                    var startUpSelection = ExplorerProcessCaptor.ReadSelection(false);
                    if (!string.IsNullOrEmpty(startUpSelection))
                    {
                        ActiveTab.SetSelectedItems(ShellUtils.ParseSelectionData(startUpSelection.AsList(), null, ActiveTab.View.ShellBrowser), null);
                    }
                }
                if (PathString.IsUnderControlPanel(e.Tab.CurrentPath))
                {
                    // Waits 300 ms on a pool thread, then focuses the control panel view on the UI
                    // thread.
                    Task.Factory.StartNew(() => Thread.Sleep(300))
                        .ContinueWith(tsk => FocusControlPanel(e.Tab), TaskScheduler.FromCurrentSynchronizationContext());
                }
                if (fFirstNavigationComplete)
                {
                    this.explorerManager.NotifyNavigationToFileRenamer(e.Tab.CurrentIDL, TargetView);
                }
                else
                {
                    // On the first completion the view takes focus when FocusOnStartUp equals this
                    // view's value, 5 here.
                    if (Config.Get(Scts.FocusOnStartUp) == GetObjectForExtraViewBar<int>(5, 6))
                    {
                        e.Tab.AssociatedView.Focus();
                    }
                    fFirstNavigationComplete = true;
                }
            }
            try
            {
                if (UserEvents.NavigationComplete != 0)
                {
                    UserEvents.Fire(UserEvents.NavigationComplete, explorerManager, e.Tab.CurrentPath, EventSource.NavigationComplete, TargetView);
                }
                explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.NavigationComplete, 0, e.Tab.CurrentIDL, e.Tab.CurrentPath) { TargetView = TargetView });
            }
            catch { }
            // A clone first loads its duplicated location; its real target is cleared before the
            // NavigateTabTo command so the command runs only once.
            var qtabItemWithView = e.Tab as QTabItemWithView;
            if (qtabItemWithView != null && qtabItemWithView.PendingIDListOnClone != null)
            {
                var idToNavigate = qtabItemWithView.PendingIDListOnClone;
                qtabItemWithView.PendingIDListOnClone = null;
                qtabItemWithView.fFirstNavigationOnCloned = false;
                InvokeCommand(new CommandInfo(BarCommand.NavigateTabTo, qtabItemWithView.ID, BarCommandOptions.None) { IDL = (byte[])idToNavigate });
            }
        }

        private static void FocusControlPanel(QTabItem tab)
        {
            ((ExtraView)tab.AssociatedView).ForceFocus();
        }

        /// <summary>
        /// A user script returning true suppresses the dialog. Paths under the namespace prefix
        /// tested here get their own message; others get the navigation-canceled dialog. If the
        /// view's current item is unavailable afterward, the tab closes even when locked.
        /// </summary>
        private void OnNavigationFailed(string path, QTabItemWithView tab)
        {
            bool flag = false;
            try
            {
                if (UserEvents.NavigationFailed != 0)
                {
                    flag = ScriptingHelper.EnsureArg<bool>(UserEvents.Fire(UserEvents.NavigationFailed, explorerManager, tab, EventSource.NavigationFailed, TargetView));
                }
            }
            catch { }
            if (!flag)
            {
                if (path != null && path.StartsWith("::{26EE0668-A00A-44D7-9371-BEB064C98683}\\", StringComparison.OrdinalIgnoreCase))
                {
                    ShowControlPanelNavigationFailedMessage(path);
                }
                else
                {
                    ErrorDialog.ShowOnNavigationCanceled(path, forBackKey: true, hwndExplorer);
                }
            }
            using (var shellItem = tab.View.ShellItem)
            {
                if (!shellItem.Available)
                {
                    this.tabManager.Close(tab, true, true, true, false);
                }
            }
        }
        #endregion

        /// <summary>
        /// InvokeCommandBase handles shared commands first. The commands here return false; the two
        /// create commands pass on the manager's result with this view as target.
        /// </summary>
        internal override bool InvokeCommand(CommandInfo info)
        {
            bool retval;
            if (InvokeCommandBase(info, out retval))
                return retval;
            switch (info.Command)
            {
                case BarCommand.GoBack:
                {
                    if (IsActiveTabAvailable)
                    {
                        // Int counts extra steps, so 0 travels one step.
                        ActiveTab.Travel(true, info.Int + 1, info.Options.HasFlag(BarCommandOptions.NoFocusView));
                    }
                    return false;
                }
                case BarCommand.GoForward:
                {
                    if (IsActiveTabAvailable)
                    {
                        ActiveTab.Travel(false, info.Int + 1, info.Options.HasFlag(BarCommandOptions.NoFocusView));
                    }
                    return false;
                }
                case BarCommand.GoBackToFirst:
                {
                    if (IsActiveTabAvailable)
                    {
                        var logBack = ActiveTab.NavigationLog.GetLogBack();
                        if (logBack != null && logBack.Length > 1)
                        {
                            ActiveTab.GoBackward(logBack.Length - 1);
                        }
                    }
                    return false;
                }
                case BarCommand.GoForwardToLast:
                {
                    if (IsActiveTabAvailable)
                    {
                        var logForward = ActiveTab.NavigationLog.GetLogForward();
                        if (logForward != null && logForward.Length > 0)
                        {
                            ActiveTab.GoForward(logForward.Length);
                        }
                    }
                    return false;
                }
                case BarCommand.Branch:
                {
                    if (IsActiveTabAvailable)
                    {
                        var num7 = info.Mia == null ? info.Int : info.Mia.Index;
                        this.NavigateBranches(ActiveTab, num7);
                    }
                    return false;
                }
                case BarCommand.Group:
                {
                    var fNoActivate = info.Options.HasFlag(BarCommandOptions.NoActivate);
                    var fNewWindow = info.Options.HasFlag(BarCommandOptions.Window);
                    if (!string.IsNullOrEmpty(info.Str))
                    {
                        OpenGroups(new[]
                        {
                            info.Str
                        }, fNewWindow, fNoActivate);
                    }
                    else
                    {
                        OpenGroups(info.Strs, fNewWindow, fNoActivate);
                    }
                    if (!info.Options.HasFlag(BarCommandOptions.NoFocusView) && tabManager.IsActiveTabAvailable)
                    {
                        this.ActiveTab.View.Focus();
                    }
                    return false;
                }
                case BarCommand.ReplaceByGroup:
                {
                    if (!string.IsNullOrEmpty(info.Str))
                    {
                        OpenGroups(new[]
                        {
                            info.Str
                        }, false, false, false, -1, true);
                    }
                    else
                    {
                        OpenGroups(info.Strs, false, false, false, -1, true);
                    }
                    return false;
                }
                case BarCommand.NewTab:
                {
                    // NewTab is NewTabAt at position -1; the result is copied back to the caller's
                    // CommandInfo.
                    var commandInfo = new CommandInfo(BarCommand.NewTabAt, info.IDL, info.Options, -1);
                    InvokeCommand(commandInfo);
                    info.ReturnInt32 = commandInfo.ReturnInt32;
                    return false;
                }
                case BarCommand.NewTabAt:
                {
                    if (IsActiveTabAvailable || !ShellMethods.IsIDLNullOrEmpty(info.IDL))
                    {
                        using (var shellItem = ShellItem.Strict(info.ItemIDList, hwndExplorer))
                        {
                            if (shellItem.Available)
                            {
                                if (!shellItem.IsReadyIfDrive)
                                {
                                    ErrorDialog.ShowOnDriveError(shellItem.Path, hwndExplorer);
                                    return false;
                                }
                                bool fFocusView = !info.Options.HasFlag(BarCommandOptions.NoFocusView);
                                var ignoreModKeys = info.Options.HasFlag(BarCommandOptions.IgnoreModKeys);
                                // Holding Ctrl opens a new window instead unless IgnoreModKeys is
                                // set. Shift makes the tab open inactive unless Activate or
                                // IgnoreModKeys is set.
                                if (ignoreModKeys || (Control.ModifierKeys & Keys.Control) == Keys.None)
                                {
                                    var activate = info.Options.HasFlag(BarCommandOptions.Activate);
                                    var forceNew = info.Options.HasFlag(BarCommandOptions.New);
                                    var fNoActivate = info.Options.HasFlag(BarCommandOptions.NoActivate);
                                    if (fFocusView && fFirstNavigationComplete)
                                    {
                                        WindowUtil.BringExplorerToFront(hwndExplorer);
                                    }
                                    info.ReturnInt32 = tabManager.OpenNewTab(shellItem,
                                        fNoActivate || (!ignoreModKeys
                                            && !activate && (Control.ModifierKeys & Keys.Shift) == Keys.Shift), 
                                        forceNew, info.Int, null);
                                    return false;
                                }
                                InvokeCommand(new CommandInfo(BarCommand.NewWindow, shellItem.IDL)
                                    {
                                        Options = BarCommandOptions.None
                                    });
                                info.ReturnInt32 = -1;
                                return false;
                            }
                            else
                            using (var tmpShellItem = new ShellItem(info.IDL, false))
                            {
                                ErrorDialog.ShowOnNavigationCanceled(tmpShellItem.DisplayName, forBackKey: false, hwndExplorer);
                            }
                        }
                    }
                    return false;
                }
                case BarCommand.NewWindow:
                {
                    // With no ID list, the new window shows the active tab's folder, or the root
                    // when no tab is active.
                    var itemIDList = ShellMethods.IsIDLNullOrEmpty(info.IDL) ? IsActiveTabAvailable ? ActiveTab.View.ItemIDList : ItemIDList.Root : info.ItemIDList;
                    if (itemIDList != null)
                    {
                        ExplorerOpener.Perform(itemIDList.AsArray(), TargetView);
                        return false;
                    }
                    return false;
                }
                case BarCommand.OpenInPlace:
                {
                    using (var shellItem = ShellItem.Strict(info.ItemIDList, hwndExplorer))
                    {
                        if (shellItem.Available)
                        {
                            if (!shellItem.IsReadyIfDrive)
                            {
                                ErrorDialog.ShowOnDriveError(shellItem.Path, hwndExplorer);
                                return false;
                            }
                            if (IsActiveTabAvailable)
                            {
                                OnNavigateToWithPreprocess(ActiveTab, shellItem);
                            }
                            else
                            {
                                this.tabManager.Open(shellItem);
                            }
                            break;
                        }
                        using (var shellItem2 = new ShellItem(info.IDL, false))
                        {
                            ErrorDialog.ShowOnNavigationCanceled(shellItem2.DisplayName, forBackKey: false, this.hwndExplorer);
                        }
                    }
                    return false;
                }
                case BarCommand.NavigateTabTo:
                {
                    // An unknown id leaves ReturnBoolean unset; exceptions while navigating are
                    // ignored.
                    var tabFromIDOrDefault = tabControl.GetTabFromIDOrDefault(info.Int);
                    if (tabFromIDOrDefault != null)
                    {
                        try
                        {
                            using (var shellItem2 = new ShellItem(info.IDL, false))
                            {
                                if (shellItem2.Available)
                                {
                                    if (tabFromIDOrDefault == this.tabManager.ActiveTab)
                                    {
                                        InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, shellItem2.IDL));
                                    }
                                    else
                                    {
                                        tabFromIDOrDefault.NavigateTo(shellItem2);
                                        if (info.Bool)
                                        {
                                            tabFromIDOrDefault.Activate();
                                        }
                                    }
                                    info.ReturnBoolean = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return false;
                }
                case BarCommand.CloseTabByID:
                {
                    var tabFromIDOrDefault2 = tabControl.GetTabFromIDOrDefault(info.Int);
                    if (tabFromIDOrDefault2 != null)
                    {
                        this.tabManager.Close(tabFromIDOrDefault2);
                    }
                    info.ReturnInt32 = tabControl.TabCount;
                    return false;
                }
                case BarCommand.CloseTab:
                {
                    // Int is a tab index or one of the codes tested: 65540 closes the active tab,
                    // 65542 calls CloseAllButCurrentTab, 65543 and 65544 call CloseLeftRight for
                    // either side.
                    var @int = info.Int;
                    if (@int != 65540)
                    {
                        if (@int != 65542)
                        {
                            if (@int == 65543)
                                this.CloseLeftRight(true, -1);
                            else if (@int == 65544)
                                this.CloseLeftRight(false, -1);
                            else if (tabControl.IsValidIndex(info.Int))
                            {
                                var qtabItem2 = tabControl.Tabs[info.Int];
                                tabManager.Close(qtabItem2);
                            }
                        }
                        else
                        {
                            this.CloseAllButCurrentTab();
                        }
                    }
                    else if (IsActiveTabAvailable)
                    {
                        this.tabManager.Close(ActiveTab);
                    }
                    return false;
                }
                case BarCommand.CloseAllButOne:
                case BarCommand.CloseAllButOneByID:
                {
                    // By id, -1 means the active tab; an unknown id returns at once.
                    if (info.Command == BarCommand.CloseAllButOneByID)
                    {
                        info.Tab = ((info.Int == -1) ? tabManager.ActiveTab : tabControl.GetTabFromID(info.Int));
                        if (info.Tab == null)
                        {
                            return false;
                        }
                    }
                    if (info.Tab != null && tabControl.Tabs.Contains(info.Tab))
                    {
                        // If the active tab is not the one kept, it is closed after all the
                        // others.
                        QTabItem qtabItem = null;
                        foreach (QTabItem qtabItem2 in tabControl.Tabs.ToArray())
                        {
                            if (qtabItem2 != info.Tab)
                            {
                                if (qtabItem2 == tabManager.ActiveTab)
                                {
                                    qtabItem = tabManager.ActiveTab;
                                }
                                else
                                {
                                    tabManager.Close(qtabItem2);
                                }
                            }
                        }
                        if (qtabItem != null)
                        {
                            tabManager.Close(qtabItem);
                        }
                        info.ReturnBoolean = true;
                    }
                    return false;
                }
                case BarCommand.FocusListView:
                {
                    if (IsActiveTabAvailable)
                    {
                        ActiveTab.View.Focus();
                    }
                    return false;
                }
                case BarCommand.CreateNewFolder:
                case BarCommand.CreateNewTxtFile:
                    info.TargetView = TargetView;
                    return explorerManager.InvokeCommand(info);
            }
            return false;
        }

        private void InvokeMenuCommand(ExplorerMenuCommand explorerMenuCommand)
        {
            if (!tabManager.IsActiveTabAvailable)
            {
                return;
            }
            ActiveTab.View.InvokeMenuCommand(explorerMenuCommand);
        }

        /// <summary>
        /// Example: selected 0 of 3 tabs gives CloseRight and CloseAllButActive but not CloseLeft.
        /// CloseWindow is set only when masked and not blocked by locked-tab rules, and
        /// DisableGoUpOneLevel only at the root.
        /// </summary>
        internal override BuiltinButtonRefreshes MakeSyncFlagsFromMask(BuiltinButtonRefreshes mask)
        {
            BuiltinButtonRefreshes builtinButtonRefreshes = 0;
            var selectedIndex = tabControl.SelectedIndex;
            var tabCount = tabControl.TabCount;
            if ((navBtnsFlag & 1) != 0)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.TravelBack;
            }
            if ((navBtnsFlag & 2) != 0)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.TravelForward;
            }
            if (selectedIndex > 0)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.CloseLeft;
            }
            if (tabCount - selectedIndex > 1)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.CloseRight;
            }
            if (tabCount > 1)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.CloseAllButActive;
            }
            if (!IsActiveTabAvailable || !ActiveTab.Locked)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.CloseActive;
            }
            if (mask.HasFlag(BuiltinButtonRefreshes.CloseWindow) && 
                (!Config.Bool(Scts.LockedTabLocksWindow) || tabControl.Tabs.Exists((QTabItem t) => !t.Locked)))
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.CloseWindow;
            }
            if (explorerManager.IsTopMost)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.Topmost;
            }
            if (mask.HasFlag(BuiltinButtonRefreshes.DisableGoUpOneLevel) && IsActiveTabAvailable 
                && ActiveTab.CurrentIDL != null && ActiveTab.CurrentIDL.Length == 2)
            {
                builtinButtonRefreshes |= BuiltinButtonRefreshes.DisableGoUpOneLevel;
            }
            return builtinButtonRefreshes;
        }

        /// <summary>
        /// Reapplies options with layout suspended: tab control options, each view, address bar
        /// docking (initialising the breadcrumbs when they first appear), navigation buttons and
        /// tab container. Groups are looked up again by name so a removed group becomes null. The
        /// active tab is scrolled into view after layout resumes.
        /// </summary>
        public virtual void RefreshOptions()
        {
            this.SuspendLayout();
            tabControl.SuspendTabLayout(suspendPaint: false);
            try
            {
                tabControl.RefreshOptions(makeBoldAsDefaultSetting: false);
                foreach (QTabItem item in tabManager.Items)
                {
                    ((QTabItemWithView)item).View.OnSettingChanged();
                }
                addressBarContainer.Dock = this.AddressBarContainerDock;
                addressBarContainer.Visible = addressBarContainer.Dock != DockStyle.None;
                if (addressBarContainer.Dock != DockStyle.None && !breadCrumbs.Initialized && IsActiveTabAvailable)
                {
                    breadCrumbs.Initialize(ActiveTab.View.ItemIDList, ActiveTab.ImageKey);
                    ActiveTab.View.ClearFilter();
                    filterBox.SetSearchLocation(ActiveTab.Text);
                    filterBox.RefreshText(null);
                }
				UpdateNavigationControl(true);
                controlContainer.Dock = this.ControlContainerDock;
                controlContainer.Visible = !GetObjectForExtraViewBar(Config.Bool(Scts.ExtraViewNoTab2nd), Config.Bool(Scts.ExtraViewNoTab3rd));
                foreach (QTabItem item in tabControl.Tabs)
                {
                    if (item.Group != null)
                    {
                        GroupItemInfo group = null;
                        GroupManager.TryGet(item.Group.Name, out group);
                        item.Group = group;
                    }
                }
                this.Refresh();
            }
            finally
            {
                tabControl.ResumeTabLayout();
                this.ResumeLayout(performLayout: true);
                if (IsActiveTabAvailable) tabControl.EnsureVisible(ActiveTab);
            }
        }
        internal override void RefreshThemeColors()
        {
            this.breadCrumbs?.RefreshThemeColors();
            this.filterBox?.RefreshThemeColors();
            base.RefreshThemeColors();
            ActiveView?.RefreshBorders();
        }
        /// <summary>
        /// The rebar is refreshed twice with a message pump between so GetBandInfo runs and reports
        /// size as the minimum once.
        /// </summary>
        public void ResetSize(int size)
        {
            prefSize = size;
            fNowResizing = true;
            RefreshRebar();
            System.Windows.Forms.Application.DoEvents();
            RefreshRebar();
        }

        public int RestoreWidth { get; set; }

        internal virtual CommandControl CommandControl
        {
            get
            {
                return null;
            }
        }

        internal virtual void ShowVerticalCommandBar()
        {
        }

        internal virtual void HideVerticalCommandBar()
        {
        }

        /// <summary>
        /// False while the command panel is collapsed.
        /// </summary>
        public bool HitTest(Point pnt)
        {
            return !splitContainer.Panel1Collapsed && splitContainer.RectangleToScreen(splitContainer.Panel1.Bounds).Contains(pnt);
        }

        /// <summary>
        /// Stored in the user registry; read errors or a missing key give 0, and write errors are
        /// ignored.
        /// </summary>
        protected int CommandBarWidth
        {
            get
            {
                try
                {
                    using (var volatileKey = RegistryUtil.OpenUserRoot(false))
                    {
                        if (volatileKey != null)
                        {
                            return RegistryUtil.GetValueSafe(volatileKey, "CommandBarWidthVertInExtraViewBar", 0);
                        }
                    }
                }
                catch { }
                return 0;
            }
            set
            {
                try
                {
                    using (var volatileKey = RegistryUtil.OpenUserRoot(true))
                    {
                        if (volatileKey != null)
                        {
                            volatileKey.SetValue("CommandBarWidthVertInExtraViewBar", value);
                        }
                    }
                }
                catch { }
            }
        }

        public bool HasFocus
        {
            get { return ContainsFocus || IsActiveTabAvailable && ActiveTab.View.Focused; }
        }

        public bool MouseCursorIsOnFolderBand()
        {
            return IsActiveTabAvailable
                && WindowUtil.mouseCursorIsInFolderBandCore(
                    ActiveTab.View.ShellTabWindowHandle, ActiveTab.View.ListViewHandle);
        }

        /// <summary>
        /// Shares the second view's restoring flag held by InstanceManager.
        /// </summary>
        internal virtual bool NowRestoringWindow
        {
            get
            {
                return InstanceManager.NowRestoringWindow2nd;
            }
            set
            {
                InstanceManager.NowRestoringWindow2nd = value;
            }
        }

        internal Rectangle ViewBarBounds
        {
            get
            {
                return RectangleToScreen(splitContainer.Panel2.Bounds);
            }
        }

        protected IntPtr BaseBarWnd
        {
            get
            {
                return PInvoke.GetWindowLongPtr(hwndRebar, GWL.HWNDPARENT);
            }
        }

        protected Rectangle BaseBarBounds
        {
            get
            {
                return PInvoke.GetWindowRect(BaseBarWnd);
            }
        }

        /// <summary>
        /// The setter resizes the base bar, then sends ENTERSIZEMOVE and EXITSIZEMOVE so
        /// baseBarSubclassProc records the result as the preferred size.
        /// </summary>
        internal virtual int BaseBarSize
        {
            get
            {
                return BaseBarBounds.Height;
            }
            set
            {
                BaseBarPreferredSize = value;
                PInvoke.SetWindowPos(BaseBarWnd, 
                    IntPtr.Zero, 0, 0, 
                    BaseBarBounds.Width, value, 
                    SWP.NOMOVE | SWP.NOZORDER | SWP.NOACTIVATE);
                PInvoke.SendMessage(BaseBarWnd, (int)WM.ENTERSIZEMOVE, 0, 0);
                PInvoke.SendMessage(BaseBarWnd, (int)WM.EXITSIZEMOVE, 0, 0);
            }
        }

        internal int BaseBarPreferredSize { get; set; }

        public IntPtr ViewContainerHWnd
        {
            get { return viewContainer.Handle; }
        }

        /// <summary>
        /// A double-click on the top border invokes SetExtraviewSize with the values shown; other
        /// borders do nothing.
        /// </summary>
        protected virtual void OnBaseBarBorderDoubleClick(int hittest)
        {
            if (hittest == HTTOP)
            {
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.SetExtraviewSize) { Ints = new[] { 50, 1, 1 } });
            }
        }

        /// <summary>
        /// Calls are removed from builds without DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void DebugButtonPressed()
        { }

        #region COM Registration
        /// <summary>
        /// Writes the display name (localised when QEnvironment.IsJapanese), menu text and help
        /// text under the class id, plus the implemented-category key.
        /// </summary>
        [ComRegisterFunction]
        private static void Register(Type t)
        {
            var szId = t.GUID.ToString("B");
            var szName = QEnvironment.IsJapanese ? "エクストラ ビュー (下)" : "Extra View (bottom)";
            var szDescription = QEnvironment.IsJapanese ? "下にさらにビューを追加します。" : "Extra View (bottom)";

            using (var regKey = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + szId))
            {
                regKey.SetValue("", szName);
                regKey.SetValue("MenuText", szName);
                regKey.SetValue("HelpText", szDescription);

                regKey.CreateSubKey(@"Implemented Categories\{00021494-0000-0000-C000-000000000046}");
            }
        }

        /// <summary>
        /// Deletes the class id key tree; a missing key or any error is ignored.
        /// </summary>
        [ComUnregisterFunction]
        private static void Unregister(Type t)
        {
            var szId = t.GUID.ToString("B");
            try
            {
                using (var clsidKey = Registry.ClassesRoot.OpenSubKey("CLSID", true))
                {
                    clsidKey.DeleteSubKeyTree(szId, false);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Tab manager for this bar, routing opens through no-tab mode and the bar's default
        /// location and closing rules.
        /// </summary>
        sealed class TabManagerSecond : TabManagerBase
        {
            private QSecondViewBar secondBar;

            public TabManagerSecond(QSecondViewBar secondBar)
                : base(secondBar.tabControl)
            {
                this.secondBar = secondBar;
            }

            /// <summary>
            /// In no-tab mode with an active tab, the active tab navigates instead and is returned.
            /// Otherwise a new tab is appended, or inserted at insertPos clamped to the tab count,
            /// and recorded as opened.
            /// </summary>
            public override QTabItem Open(ShellItem shellItem, int insertPos = -1)
            {
                if (NoTab)
                {
                    if (IsActiveTabAvailable)
                    {
                        ActiveTab.NavigateTo(shellItem);
                        return ActiveTab;
                    }
                }
                var newTab = new QTabItemWithView(secondBar, shellItem);
                if (insertPos < 0)
                {
                    Add(newTab);
                }
                else
                {
                    if (insertPos > tabControl.TabCount)
                    {
                        insertPos = tabControl.TabCount;
                    }
                    tabControl.Tabs.Insert(insertPos, newTab);
                }
                RecentTabManager.AddOnOpen(new[] { new LogData(shellItem.IDL, shellItem.Path) }, TargetView);
                return newTab;
            }

            public override void OpenWindow(ShellItem shellItem)
            {
                secondBar.InvokeCommand(new CommandInfo(BarCommand.NewWindow, shellItem.IDL));
            }

            /// <summary>
            /// In no-tab mode with an active tab, the tab's location is navigated into the active
            /// tab and the tab itself is not added.
            /// </summary>
            public override void Add(QTabItem tab)
            {
                if (NoTab && IsActiveTabAvailable)
                {
                    if (tab.AssociatedView != null)
                    {
                        using (var shellItem = tab.AssociatedView.ShellItem)
                        {
                            ActiveTab.NavigateTo(shellItem);
                        }
                    }
                }
                else
                {
                    AddCore(tab);
                }
            }

            /// <summary>
            /// An index outside 0..TabCount appends the tab.
            /// </summary>
            public override void Insert(int index, QTabItem tab)
            {
                if (NoTab && IsActiveTabAvailable && tab.AssociatedView != null)
                {
                    Add(tab);
                    return;
                }
                if (index < 0 || tabControl.TabCount < index)
                {
                    AddCore(tab);
                    return;
                }
                tabControl.Tabs.Insert(index, tab);
            }

            /// <summary>
            /// Refuses in no-tab mode, for a locked tab unless fIgnoreLock, for the last tab when
            /// fNoCloseLast, and for a lone default tab NoCloseDefaultTab protects. A closed tab is
            /// pushed on the reopen stack (0 if it was active, else -1). The next tab is selected
            /// and gets focus back if the closed one had it; when none remains, a default tab may
            /// open. Returns true only when a tab was removed.
            /// </summary>
            public override bool Close(QTabItem tabClosing, bool fIgnoreLock = false, bool fNoSaveSync = false, bool fNoAddToStack = false, bool fNoCloseLast = false)
            {
                if (!NoTab && tabClosing != null && (fIgnoreLock || !tabClosing.Locked)
                    && !(fNoCloseLast && tabControl.TabCount == 1)
                    && !(tabClosing.IsDefault && tabControl.TabCount == 1 && secondBar.NoCloseDefaultTab()))
                {
                    var tabClosingIndex = tabControl.Tabs.IndexOf(tabClosing);
                    if (tabClosingIndex != -1)
                    {
                        var flag = tabClosing == ActiveTab;
                        var hasFocus = flag && tabClosing.AssociatedView.Focused;
                        var isDefault = tabClosing.IsDefault;
                        tabControl.Tabs.Remove(tabClosing);
                        tabClosing.OnClose();
                        if (!fNoAddToStack)
                        {
                            stckClosedTabs.Push(Tuple.Create(new[]
                            {
                                tabClosing
                            }, flag ? 0 : -1));
                        }
                        if (flag)
                        {
                            // Setting null passes IndexOf's -1 as the selected index before a
                            // neighbour is chosen.
                            ActiveTab = null;
                            if (tabControl.TabCount > 0)
                            {
                                tabControl.SelectTab(GetNextTab(tabClosingIndex));
                                if (hasFocus && IsActiveTabAvailable)
                                {
                                    ActiveTab.AssociatedView.Focus();
                                }
                            }
                            else if (Config.Bool(secondBar.GetObjectForExtraViewBar(Scts.ExtraViewDefaultTabOnClose2nd, Scts.ExtraViewDefaultTabOnClose3rd)) && !isDefault)
                            {
                                using (var shellItem = secondBar.CreateDefaultLocation())
                                {
                                    if (shellItem.Available)
                                    {
                                        // ActivateNewTab is forced on for this one tab and then
                                        // restored, so the default tab becomes active.
                                        var activateNewTab = Config.Bool(Scts.ActivateNewTab);
                                        Config.Set(Scts.ActivateNewTab, true);
                                        OpenNewTab(shellItem, false, true, -1);
                                        Config.Set(Scts.ActivateNewTab, activateNewTab);
                                        if (secondBar.IsActiveTabAvailable)
                                        {
                                            secondBar.ActiveTab.IsDefault = true;
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Returns null for a dead link, or after opening a window when selection is requested
            /// but activation is forbidden. Insert positions 0..TabCount insert there, -2 inserts
            /// at the selected index, others append. For a folder target, the target is parked on
            /// the clone and its browser control is created, so OnNavigationComplete later moves it
            /// there.
            /// </summary>
            public override QTabItem Clone(QTabItem tab, byte[] idl = null, bool fSelect = true, int insertPos = -1)
            {
                using (var shellItem = new ShellItem(idl, true))
                {
                    if (shellItem.Available && shellItem.IsDeadLink(IntPtr.Zero, ResolveOption.Silent))
                    {
                        return null;
                    }
                    var tabItemWithView = (QTabItemWithView)((QTabItemWithView)tab).Duplicate(false);
                    if(fSelect && secondBar.CanNotActivateAnotherTab)
                    {
                        if (shellItem.Available)
                        {
                            OpenWindow(shellItem);
                        }
                        else using (var shellItem2 = new ShellItem(tabItemWithView.CurrentIDL, false))
                        {
                            OpenWindow(shellItem2);
                        }
                        return null;
                    }
                    // Example: with 3 tabs, positions 0 to 3 insert.
                    if (-1 < insertPos && insertPos < (tabControl.TabCount +1))
                    {
                        Insert(insertPos, tabItemWithView);
                    }
                    else if (insertPos == -2)
                    {
                        if (tabControl.SelectedIndex != -1)
                        {
                            Insert(tabControl.SelectedIndex, tabItemWithView);
                        }
                        else
                        {
                            Add(tabItemWithView);
                        }
                    }
                    else Add(tabItemWithView);
                    if (shellItem.Available && shellItem.IsFolder)
                    {
                        tabItemWithView.PendingIDListOnClone = (ItemIDList)shellItem;
                        RecentTabManager.AddOnOpen(new[] { new LogData(shellItem.IDL) }, TargetView);
                        tabItemWithView.View.BrowserControl.CreateControl();
                    }
                    if (fSelect)
                    {
                        this.tabControl.SelectTab(tabItemWithView);
                    }
                    else
                    {
                        this.tabControl.Refresh();
                    }
                    return tabItemWithView;
                }
            }

            public override QTabItem ActiveTab
            {
                get
                {
                    return tabControl.SelectedTab;
                }
                // A tab not in the list gives -1 as the selected index.
                set
                {
                    tabControl.SelectedIndex = tabControl.Tabs.IndexOf(value);
                }
            }

            protected override TargetView TargetView
            {
                get
                {
                    return secondBar.TargetView;
                }
            }

            protected override IntPtr DialogParentWindow
            {
                get
                {
                    return secondBar.hwndExplorer;
                }
            }

            public override ShellItem CreateDefaultLocation()
            {
                return secondBar.CreateDefaultLocation();
            }
            bool NoTab
            {
                get
                {
                    return secondBar.GetObjectForExtraViewBar(Config.Bool(Scts.ExtraViewNoTab2nd), Config.Bool(Scts.ExtraViewNoTab3rd));
                }
            }
        }
    }
}
