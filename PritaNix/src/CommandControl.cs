/*
 * Hosts a tool strip as one command bar in an Explorer window and picks each per-bar setting (icon
 * size, label layout, frozen state, sub-folder tip source) from configuration according to the bar
 * type held by Proxy. The constructor sets Proxy before InitializeComponent, because building the
 * strip already reads per-bar settings through it. Initialize must then be called to hook the
 * Explorer events, create the buttons and register the drop target. Keyboard input reaches the bar
 * through OnTranslateAcceleratorIO and OnUIActivateIO, which return S_OK when the bar consumed the
 * key and S_FALSE to hand it back to the host. Context menus come through OnContextMenu and
 * WndProc, which share the handler built in OnHandleCreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Xml.Linq;
using PritaNix.Interop;

namespace PritaNix {
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
    internal sealed partial class CommandControl : DpiAwareControl {
        #region Constants

        private const int SAVEDELAY_AFTERWHEELED = 1250;

        public const int IconSizeSmall16 = 16;
        public const int IconSizeSmall24 = 24;
        public const int IconSizeSmall32 = 32;
        public const int IconSizeMedium = 48;
        public const int IconSizeLarge = 96;
        public const int IconSizeExtraLarge = 256;
        
        #endregion

        #region Variables

        /// <summary>
        /// The single strip that holds every button; each navigation, sizing and refresh step in
        /// this file works on its Items collection.
        /// </summary>
        private ToolStripEx toolStrip;

        // for Drop-down menus
        private DropDownMenuBase ddmbNavigation;
        private DropDownMenuEx ddmrGroupButton, ddmrRecentFiles;
        private FolderDropDownMenu ddmrRecentlyClosed, ddmrAppLauncherButton;
        /// <summary>
        /// Images collected here are disposed together in Dispose, after which the list is set to
        /// null.
        /// </summary>
        private List<Image> ImageTrash = new List<Image>();
        /// <summary>
        /// components is the container passed to the constructor and may be null; the lazily built
        /// IncrementalSelector receives it as its container.
        /// </summary>
        private IContainer components, dropDownTrashBin;

        // Special items with event-handlers
        private ToolStripButtonSB tsbTopMost;
        private ToolStripSplitDropDownButtonSB tssbPreviewStopMedia;

        /// <summary>
        /// Hosted search box; OnDpiChanged and RefreshColors restyle it, and
        /// OnTranslateAcceleratorIO routes Ctrl+A/X/C/V/Z to it while it is selected.
        /// </summary>
        private ToolStripSearchBox filterBox;

        private Dictionary<ToolStripItem, int> dicPluginCustomItem = new Dictionary<ToolStripItem, int>();
        private List<QMenuItem> lstTokenedItems = new List<QMenuItem>();

        /// <summary>
        /// Created in OnHandleCreated; WndProc and OnContextMenu both pass context-menu messages
        /// through it.
        /// </summary>
        private ContextMenuMessageHandler contextMenuMessageHandler;

        private IncrementalSelector incrementalSelector;

        private bool fIconSizeUpdating;

        #endregion

        /// <summary>
        /// Created in Initialize and released in Dispose; its four drag events drive drag-and-drop
        /// onto the bar.
        /// </summary>
        private PritaNix.Interop.QDropTarget qdropTarget;
        private PritaNix.Interop.DragOverPart previousDragPart = PritaNix.Interop.DragOverPart.None;
        private PritaNix.Interop.DragOverPart previousDragPartNoCenter = PritaNix.Interop.DragOverPart.None;
        private Timer timerWheel;

        private ToolStripItem tsiMiddleClicked;
        private ToolStripItem tsiSubDirTipped;
        private CommandButtonInfo cbiSubDirTipped;
        /// <summary>
        /// When this tip is visible and was opened by keyboard, the navigation keys in
        /// OnTranslateAcceleratorIO are swallowed so they stay with the tip.
        /// </summary>
        private SubDirTip subDirTip;
        private CommandButtonInfo cbiDragStart, cbiDragSource;
        private ToolStripItem tsiDragStart, tsiDragStartSubitem;
        private ToolStripSeparator separatorDragStart;
        private Point pntDragStart;
        private bool fAllowedDropFormat;
        private bool fNotAllowedDuplicaton;
        private bool fOnlyMoveAllowedDuplication;
        private bool fDragSourceButtonIsFixed;
        private bool fToggleSourceFixationOnDrop;
        private bool fDataSourceContainsFile;
        private bool fDropTargetMenuTogglingTimerPending;
        private bool fDropToAppLauncherBtn;
        private byte[] idlDropTarget;
        private ToolStripItem tsiDropTarget, tsiHovered;
        private int previousKeyState;
        private DragDropEffects previousDropEffects;
        private IndexedTimer timerDragOverDropDown, timerDragOver;
        private PritaNix.Interop.ViewFilter viewFilter;

        /// <summary>
        /// Adding the control to the container ties its disposal to the container's.
        /// </summary>
        public CommandControl(IContainer container, CommandControlProxy proxy) {
            if(container != null) {
                container.Add(this);
                this.components = container;
            }
            // Required before InitializeComponent assigns Color.Transparent as BackColor, since
            // WinForms rejects a transparent back color on a control without this style.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Must precede InitializeComponent, whose IsFrozen and IsVertical reads go through
            // Proxy.BarType.
            this.Proxy = proxy;

            this.InitializeComponent();
        }

        /// <summary>
        /// Owner-draw and popup-init messages for context menus arrive at this window. When the
        /// handler reports that it processed one, base handling is skipped so the message is not
        /// answered twice.
        /// </summary>
        protected override void WndProc(ref Message m) {
            const int WM_INITMENUPOPUP = 0x117;
            switch(m.Msg) {
                case Constants.WM_DRAWITEM:
                case Constants.WM_MEASUREITEM:
                case WM_INITMENUPOPUP:
                    if(contextMenuMessageHandler.Handle(ref m)) {
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// The handler is built here, before base handling, so that any message WndProc forwards
        /// after creation already finds it.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            this.contextMenuMessageHandler = new ContextMenuMessageHandler(this);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Rebuilds the search box font from the icon-title font, sized in pixels by the Explorer
        /// window scaling. SystemFonts hands out a fresh Font, which the using block disposes once
        /// its family and size have been copied.
        /// </summary>
        protected override void OnDpiChanged(int oldDpi, int newDpi) {
            if(this.filterBox != null && !this.filterBox.IsDisposed) {
                using(var orgFont = SystemFonts.IconTitleFont) {
                    this.filterBox.Font = new Font(
                        orgFont.FontFamily, Graphic.GetFontPixelSize(orgFont.SizeInPoints, ExplorerManager.WindowScaling),
                        GraphicsUnit.Pixel);
                }
            }
        }

        private CommandControlProxy Proxy {
            get;
            set;
        }

        private ExplorerManager explorerManager {
            get {
                return Proxy.ExplorerManager;
            }
        }

        private IntPtr hwndExplorer {
            get {
                return this.Proxy.Explorer;
            }
        }

        /// <summary>
        /// Central selector for per-bar settings: the first, second or vertical value is returned
        /// according to Proxy.BarType. Any other bar type throws, so every setting read through
        /// here depends on BarType being one of those three.
        /// </summary>
        private T GetObjectForCommandBar<T>(T first, T second, T vertical) {
            switch(this.Proxy.BarType) {
                case CommandBarType.Horizontal1st:
                    return first;
                case CommandBarType.Horizontal2nd:
                    return second;
                case CommandBarType.Vertical:
                    return vertical;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Layout is suspended while the strip is configured and resumed at the end, so docking,
        /// padding and layout style apply in one pass. IsFrozen and IsVertical are read here, which
        /// is why Proxy must already be set.
        /// </summary>
        private void InitializeComponent() {
            this.toolStrip = new PritaNix.ToolStripEx();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            this.toolStrip.BackColor = Color.Transparent;
            this.toolStrip.Dock = DockStyle.Fill;
            this.toolStrip.Frozen = this.IsFrozen;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImeMode = ImeMode.Disable;
            this.toolStrip.LayoutStyle = this.IsVertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : 
                ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.NotifyMouseWheel = true;
            this.toolStrip.Padding = this.IsVertical ? CommandBarConstants.BarPaddingV : CommandBarConstants.BarPadding;
            this.toolStrip.Renderer = new ToolbarRenderer();
            this.toolStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.toolStrip_ItemClicked);
            this.toolStrip.SplitButtonClick += new ToolStripItemClickedEventHandler(this.toolStrip_SplitButtonClick);
            this.toolStrip.GotFocus += this.toolStrip_GotFocus;
            this.toolStrip.MouseWheel += new MouseEventHandler(this.toolStrip_MouseWheel);
            this.toolStrip.BeforeMouseDown += new MouseEventHandler(this.toolStrip_BeforeMouseDown);
            this.toolStrip.MouseDoubleClick += new MouseEventHandler(this.toolStrip_MouseDoubleClick);
            this.toolStrip.MouseMoveForStatusbar += new MouseEventHandler(this.toolStrip_MouseMoveEx);
            this.toolStrip.MouseUpEx += new MouseEventHandler(this.toolStrip_MouseUpEx);
            this.toolStrip.MouseLeave += new EventHandler(this.toolStrip_MouseLeave);
            this.toolStrip.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.toolStrip_PreviewKeyDown);
            this.toolStrip.AfterPaint += new PaintEventHandler(this.toolStrip_AfterPaint);
            this.toolStrip.ItemAdding += new ToolStripItemEventHandler(this.toolStrip_ItemAdding);
            this.toolStrip.ControlHostAdded += new ToolStripItemEventHandler(this.toolStrip_ControlHostAdded);
            this.toolStrip.ControlHostRemoved += new ToolStripItemEventHandler(this.toolStrip_ControlHostRemoved);

            this.BackColor = Color.Transparent;
            this.Controls.Add(this.toolStrip);
            this.Padding = Padding.Empty;
            this.Margin = Padding.Empty;
            this.Text = "CommandControl";

            this.toolStrip.ResumeLayout(false);
            this.ResumeLayout();
        }

        /// <summary>
        /// Must run after construction: it subscribes to Explorer navigation and key events,
        /// creates the view filter and buttons, and only then registers the drop target with its
        /// drag handlers.
        /// </summary>
        public void Initialize() {
            this.explorerManager.NavigateComplete += this.explorerManager_NavigateComplete;
            this.explorerManager.KeyUp += this.explorerManager_KeyUp;

            this.viewFilter = new PritaNix.Interop.ViewFilter(this.explorerManager);

            this.CreateButtons();

            this.qdropTarget = new PritaNix.Interop.QDropTarget(this, true);
            this.qdropTarget.DragEnter += qdropTarget_DragEnter;
            this.qdropTarget.DragOver += qdropTarget_DragOver;
            this.qdropTarget.DragLeave += qdropTarget_DragLeave;
            this.qdropTarget.Drop += qdropTarget_Drop;
        }

        public void RefreshOptions() {
            this.Refresh();
        }

        /// <summary>
        /// In night mode the box takes the shell colors; otherwise it uses the system window
        /// colors. This does nothing while no search box exists.
        /// </summary>
        public void RefreshColors() {
            if(this.filterBox != null) {
                this.filterBox.ForeColor = QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText;
                this.filterBox.BackColor = QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Window;
            }
        }

        /// <summary>
        /// Before base disposal, this releases the drop target, every image in ImageTrash and the
        /// drop-down trash container, then clears each reference so a repeated call skips them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(this.qdropTarget != null) {
                this.qdropTarget.Dispose();
                this.qdropTarget = null;
            }
            if(this.ImageTrash != null) {
                this.ImageTrash.ForEach(delegate(Image b) {
                    b.Dispose();
                });
                this.ImageTrash.Clear();
                this.ImageTrash = null;
            }
            if(this.dropDownTrashBin != null) {
                this.dropDownTrashBin.Dispose();
                this.dropDownTrashBin = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Host keyboard hook. S_OK means the bar consumed the message and S_FALSE lets the host
        /// process it. The order of checks matters: the sub-folder-tip shortcut first, then the
        /// orientation-specific navigation keys, then the shared editing keys.
        /// </summary>
        public int OnTranslateAcceleratorIO(ref PritaNix.Interop.MSG msg) {
            const int WM_KEYDOWN = 0x0100;
            const int WM_CHAR = 0x0102;
            const int FLAG_KEYENABLED = 0x100000;
            const int IndexOfFocusSubdir = 41;
            if(msg.message == WM_KEYDOWN) {
                var key = (Keys)(long)msg.wParam;
                // Auto-repeat flag taken from lParam; a held key must not reopen the tip over and
                // over.
                var repeat = MCR.KEYMESSAGEFLAGS_REPEAT(msg.lParam);

                // The pressed key, the current modifiers and FLAG_KEYENABLED are OR'd together and
                // compared with the stored shortcut at index 41. For example, Ctrl+D gives 0x44 |
                // 0x20000 | 0x100000 = 0x120044.
                if(this.SubDirTipEnabled && unchecked((int)key | (int)Control.ModifierKeys | FLAG_KEYENABLED) == Config.ShortcutKeys[IndexOfFocusSubdir]) {
                    for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                        var item = this.toolStrip.Items[i];
                        if(item.Selected) {
                            var command = item as ICommandButton;
                            if(!repeat && command != null) {
                                if(item.Visible && item.Enabled) {
                                    if(command.ButtonInfo.Type == CommandType.Group) {
                                        this.ShowSubDirTipForGroup(item, command.ButtonInfo, true);
                                    } else {
                                        this.ShowSubDirTip(item, command.ButtonInfo, true);
                                    }
                                }
                            }
                            // Whenever a selected item exists the shortcut is consumed, even if no
                            // tip opened because the key was repeating, the item is no command
                            // button, or it is hidden or disabled.
                            return Constants.S_OK;
                        }
                    }
                    return Constants.S_FALSE;
                }

                // Vertical bars move with Up/Down and open items with Left/Right. Horizontal bars,
                // below, do the reverse.
                if(this.IsVertical) {
                    switch(key) {
                        case Keys.Tab:
                        case Keys.F6:
                        case Keys.Up:
                        case Keys.Down:
                            // Navigation keys go to a tip that was opened by keyboard.
                            if(this.subDirTip != null && this.subDirTip.Visible && this.subDirTip.IsShownByKey) {
                                return Constants.S_OK;
                            }

                            // Only an exact Shift modifier reverses Tab/F6, so Ctrl+Shift+Tab
                            // moves forward.
                            bool fBack = ((Control.ModifierKeys == Keys.Shift && (key == Keys.Tab || key == Keys.F6))
                                || key == Keys.Up);
                            return this.SelectNextItem(fBack);

                        case Keys.Return:
                        case Keys.Space:
                        case Keys.Left:
                        case Keys.Right:
                            if(key == Keys.Left || key == Keys.Right) {
                                foreach(ToolStripItem item in this.toolStrip.Items) {
                                    if(item.Visible && item.Enabled && item.Selected) {
                                        // A hosted control such as the search box keeps the arrow
                                        // keys for moving its caret.
                                        if(item is ToolStripControlHost) {
                                            return Constants.S_FALSE;
                                        }
                                    }
                                }

                                // RToL
                                if(QEnvironment.RightToLeft ? key == Keys.Right : key == Keys.Left) {
                                    return Constants.S_FALSE;
                                }
                            }

                            // While a menu is in menu mode, keys are left to that menu.
                            if(MenuUtility.InMenuMode) {
                                return Constants.S_FALSE;
                            }

                            if(this.toolStrip.OverflowButton.Selected) {
                                this.toolStrip.OverflowButton.ShowDropDown();
                                return Constants.S_OK;
                            }
                            for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                                if(this.toolStrip.Items[i].Selected) {
                                    ToolStripItem item = this.toolStrip.Items[i];
                                    var ddItem = item as ToolStripDropDownItem;
                                    if(ddItem != null) {
                                        var splitButton = item as ToolStripSplitDropDownButtonSB;
                                        // Return on a split button runs its button part; Space or
                                        // the opening arrow shows its drop-down instead.
                                        if(splitButton != null && key == Keys.Return) {
                                            splitButton.PerformButtonClick();
                                        } else {
                                            ddItem.ShowDropDown();
                                        }
                                    } else {
                                        // Returning S_FALSE lets the search box process Return and
                                        // Space itself.
                                        if(item is ToolStripSearchBox) {
                                            return Constants.S_FALSE;
                                        }
                                        // An arrow key on a plain button is consumed without
                                        // clicking it, so only Return and Space activate it.
                                        switch(key) {
                                            case Keys.Left:
                                            case Keys.Right:
                                                break;
                                            default:
                                                item.PerformClick();
                                                break;
                                        }
                                    }
                                    return Constants.S_OK;
                                }
                            }
                            // No item selected: fall through to the shared key handling below.
                            break;
                    }
                } else {
                    switch(key) {
                        case Keys.Tab:
                        case Keys.F6:
                        case Keys.Left:
                        case Keys.Right:
                            if(this.subDirTip != null && this.subDirTip.Visible && this.subDirTip.IsShownByKey) {
                                return Constants.S_OK;
                            }

                            // A selected hosted control keeps Left/Right for its caret, so the
                            // host handles them.
                            if(key == Keys.Right || key == Keys.Left) {
                                foreach(ToolStripItem item in this.toolStrip.Items) {
                                    if(item.Visible && item.Enabled && item.Selected) {
                                        if(item is ToolStripControlHost) {
                                            return Constants.S_FALSE;
                                        }
                                    }
                                }
                            }

                            bool fBack = ((Control.ModifierKeys == Keys.Shift && (key == Keys.Tab || key == Keys.F6))
                                || key == Keys.Left);
                            return this.SelectNextItem(fBack);

                        case Keys.Return:
                        case Keys.Space:
                        // Down opens a drop-down item but does not click a plain button; Return
                        // and Space do both.
                        case Keys.Down:
                            if(MenuUtility.InMenuMode) {
                                return Constants.S_FALSE;
                            }

                            if(this.toolStrip.OverflowButton.Selected) {
                                this.toolStrip.OverflowButton.ShowDropDown();
                                return Constants.S_OK;
                            }
                            for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                                if(this.toolStrip.Items[i].Selected) {
                                    ToolStripItem item = this.toolStrip.Items[i];
                                    var ddItem = item as ToolStripDropDownItem;
                                    if(ddItem != null) {
                                        var splitButton = item as ToolStripSplitDropDownButtonSB;
                                        if(splitButton != null && key == Keys.Return) {
                                            splitButton.PerformButtonClick();
                                        } else {
                                            ddItem.ShowDropDown();
                                        }
                                    } else {
                                        if(item is ToolStripSearchBox) {
                                            return Constants.S_FALSE;
                                        }
                                        if(key != Keys.Down) {
                                            item.PerformClick();
                                        }
                                    }

                                    return Constants.S_OK;
                                }
                            }
                            break;
                    }
                }

                // Keys handled the same way for both orientations.
                switch(key) {
                    case Keys.Back:
                        foreach(ToolStripItem item in this.toolStrip.Items) {
                            if(item.Selected && item is ToolStripControlHost) {
                                // Backspace reaches the hosted text box as a WM_CHAR, which is
                                // what deletes a character there.
                                PInvoke.SendMessage(msg.hwnd, WM_CHAR, msg.wParam, msg.lParam);
                                return Constants.S_OK;
                            }
                        }
                        break;
                    // Delete forwards to a selected hosted control, otherwise it removes the
                    // selected item from the bar. The key is consumed even when nothing is
                    // selected.
                    case Keys.Delete:
                        foreach(ToolStripItem item in this.toolStrip.Items) {
                            if(item.Selected) {
                                if(item is ToolStripControlHost) {
                                    PInvoke.SendMessage(msg.hwnd, WM_KEYDOWN, msg.wParam, msg.lParam);
                                } else {
                                    RemoveItem(item, true);
                                }
                                break;
                            }
                        }
                        return Constants.S_OK;
                    case Keys.End:
                    case Keys.Home:
                        // In a hosted control, Home and End move its caret instead of the bar
                        // selection.
                        if(this.toolStrip.SelectedItem is ToolStripControlHost) {
                            PInvoke.SendMessage(msg.hwnd, WM_KEYDOWN, msg.wParam, msg.lParam);
                            return Constants.S_OK;
                        }
                        if(this.toolStrip.Items.Count > 0) {
                            if(key == Keys.Home) {
                                // Home and End select the first or last visible item. Unlike
                                // OnUIActivateIO, separators are not skipped here.
                                for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                                    var item = this.toolStrip.Items[i];
                                    if(item.Visible) {
                                        item.Select();
                                        return Constants.S_OK;
                                    }
                                }
                            } else {
                                for(int i = this.toolStrip.Items.Count - 1; i > -1; i--) {
                                    var item = this.toolStrip.Items[i];
                                    if(item.Visible) {
                                        item.Select();
                                        return Constants.S_OK;
                                    }
                                }
                            }
                        }
                        break;
                    // Escape hands focus back to the file list.
                    case Keys.Escape:
                        this.explorerManager.InvokeCommand(BarCommand.FocusListView, TargetView.Default);
                        return Constants.S_OK;
                    case Keys.A:
                    case Keys.X:
                    case Keys.C:
                    case Keys.V:
                    case Keys.Z:
                        // The clipboard and undo shortcuts are translated into character messages
                        // so the selected search box can process them; Ctrl+A also selects all of
                        // its text.
                        if(Control.ModifierKeys == Keys.Control && this.filterBox != null && this.filterBox.Selected) {
                            PInvoke.TranslateMessage(ref msg);
                            if(key == Keys.A) {
                                this.filterBox.SelectAll();
                            }
                            return Constants.S_OK;
                        }
                        break;
                    // The Apps key is consumed so the host does not act on it.
                    case Keys.Apps:
                        return Constants.S_OK;
                }
            }
            return Constants.S_FALSE;
        }

        /// <summary>
        /// Moves the selection one step and returns S_OK. It returns S_FALSE when the step would
        /// wrap around the strip's ends or when nothing is selected, so the host can move focus
        /// elsewhere.
        /// </summary>
        private int SelectNextItem(bool fBack) {
            // Going back from the overflow button selects the last visible item, which is the last
            // one before the overflow area.
            if(fBack && this.toolStrip.OverflowButton.Selected) {
                for(int i = this.toolStrip.Items.Count - 1; i > -1; i--) {
                    var item = this.toolStrip.Items[i];
                    if(item.Visible) {
                        item.Select();
                        return Constants.S_OK;
                    }
                }
            }
            for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                if(this.toolStrip.Items[i].Selected) {
                    ToolStripItem nextItem = this.toolStrip.Items[i];
                    // Focus is taken back from a hosted control to the strip before the next item
                    // is selected.
                    if(nextItem is ToolStripControlHost) {
                        this.toolStrip.Select();
                    }
                    // GetNextItem wraps around, so a wrap is found by comparing indexes. Going
                    // back, a higher index (or the overflow button) means the start was passed;
                    // going forward, a lower index means the end was passed, and the overflow
                    // button takes the selection if it is shown. The loop body always returns or
                    // breaks on its first pass.
                    while((nextItem = this.toolStrip.GetNextItem(nextItem, fBack ? ArrowDirection.Left : ArrowDirection.Right)) != null) {
                        int index = this.toolStrip.Items.IndexOf(nextItem);
                        if(fBack) {
                            if(index > i || nextItem is ToolStripOverflowButton) {
                                break;
                            }
                        } else if(index < i) {
                            if(this.toolStrip.OverflowButton.Visible) {
                                this.toolStrip.OverflowButton.Select();
                                return Constants.S_OK;
                            }
                            break;
                        }
                        var item = nextItem as ToolStripControlHost;
                        if(item != null) {
                            // A hosted item gets focus through its inner control so that it can
                            // take typing.
                            item.Control.Select();
                            return Constants.S_OK;
                        }
                        nextItem.Select();
                        return Constants.S_OK;
                    }
                    return Constants.S_FALSE;
                }
            }
            return Constants.S_FALSE;
        }

        /// <summary>
        /// Called when the host gives the bar focus. The toolstrip takes focus, then the first
        /// visible non-separator item is selected, or with Shift held the overflow button if shown,
        /// else the last such item. It returns S_OK in all cases, including an empty strip.
        /// </summary>
        public int OnUIActivateIO(bool fActivate) {
            if(fActivate) {
                this.toolStrip.Focus();

                if(this.toolStrip.Items.Count == 0) {
                    return Constants.S_OK;
                }
                if(Control.ModifierKeys != Keys.Shift) {
                    for(int i = 0; i < this.toolStrip.Items.Count; i++) {
                        ToolStripItem item = this.toolStrip.Items[i];
                        if(item.Visible && !(item is ToolStripSeparator)) {
                            if(item is ToolStripControlHost) {
                                ((item as ToolStripControlHost).Control).Select();
                            } else {
                                item.Select();
                            }
                            break;
                        }
                    }
                } else if(this.toolStrip.OverflowButton.Visible) {
                    this.toolStrip.OverflowButton.Select();
                } else {
                    for(int i = this.toolStrip.Items.Count - 1; i > -1; i--) {
                        ToolStripItem item = this.toolStrip.Items[i];
                        if(item.Visible && !(item is ToolStripSeparator)) {
                            if(item is ToolStripControlHost) {
                                ((item as ToolStripControlHost).Control).Select();
                            } else {
                                item.Select();
                            }
                            break;
                        }
                    }
                }
            }
            return Constants.S_OK;
        }

        public int IconSize {
            get {
                return this.GetObjectForCommandBar(Config.CommandBarIconSize1st, Config.CommandBarIconSize2nd, Config.CommandBarIconSizeVrt);
            }
        }

        /// <summary>
        /// A stored value of 1 means image before text; any other value means image above text. The
        /// setter writes 1 or 0 and syncs the configuration at once.
        /// </summary>
        public TextImageRelation TextImageRelation {
            get {
                if(Config.Get(this.GetObjectForCommandBar(Scts.CommandBar_TextImageRelation1st, Scts.CommandBar_TextImageRelation2nd, Scts.CommandBar_TextImageRelationVert)) == 1) {
                    return TextImageRelation.ImageBeforeText;
                }
                return TextImageRelation.ImageAboveText;
            }
            set {
                var whichIsTextImageRelation = this.GetObjectForCommandBar(Scts.CommandBar_TextImageRelation1st, Scts.CommandBar_TextImageRelation2nd, Scts.CommandBar_TextImageRelationVert);
                if(value == TextImageRelation.ImageBeforeText) {
                    Config.Set(whichIsTextImageRelation, 1);
                } else {
                    Config.Set(whichIsTextImageRelation, 0);
                }
                Config.Sync();
            }
        }

        private bool ShowTextLabel {
            get {
                // Here a stored 0 means the labels are shown.
                return Config.Get(this.GetObjectForCommandBar(Scts.CommandBar_ShowTextLabel, Scts.CommandBar_ShowTextLabel2nd, Scts.CommandBar_ShowTextLabelVrt)) == 0;
            }
        }

        private CommandBarType BarType {
            get {
                return this.Proxy.BarType;
            }
        }

        /// <summary>
        /// A horizontal bar with labels below the icons gets an extra 20 units, scaled by the
        /// current DPI scaling. Otherwise the height is the icon size plus the strip's propping.
        /// </summary>
        public int BarHeight {
            get {
                if(this.TextImageRelation == TextImageRelation.ImageAboveText && !this.IsVertical) {
                    return this.IconSize + this.toolStrip.GetPropping() + Graphic.ScaleBy(this.Scaling, 20);
                }
                return this.IconSize + this.toolStrip.GetPropping();
            }
        }

        private bool IsVertical {
            get {
                return this.BarType == CommandBarType.Vertical;
            }
        }

        private SubFolderTipSource TipSource {
            get {
                return this.GetObjectForCommandBar(SubFolderTipSource.CommandBar1st, SubFolderTipSource.CommandBar2nd, SubFolderTipSource.CommandBarVrt);
            }
        }

        /// <summary>
        /// Horizontal bars use the shell default color on builds matching LaterThan10Beta17666 and
        /// are transparent otherwise. Vertical bars use the configured custom color when enabled,
        /// the shell default in night mode, and else the default configured vertical color.
        /// </summary>
        private Color MakeBackgroundColor() {
            if(!this.IsVertical) {
                if(QEnvironment.LaterThan10Beta17666) {
                    return ShellColors.Default;
                }
                return Color.Transparent;
            }
            if(Config.Bool(Scts.DrawVerticalExplorerBarBgColor)) {
                return Config.ExplorerBarVertBGColor;
            }
            if(QEnvironment.InNightMode) {
                return ShellColors.Default;
            }
            return Config.Default.ExplorerBarVertBGColor;
        }

        private bool DefaultLabelVisible {
            get {
                return !Config.Bool(Scts.CommandBar_DefautLabelInvisibile) && this.AnyItemShowText;
            }
        }

        /// <summary>
        /// This is false when there are no command button items.
        /// </summary>
        private bool AnyItemShowText {
            get {
                foreach(var item in this.CommandButtonItems) {
                    if(item.TextLabelEnabled) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsFrozen {
            get {
                return Config.Bool(this.GetObjectForCommandBar(Scts.CommandBar_Frozen1st, Scts.CommandBar_Frozen2nd, Scts.CommandBar_FrozenVrt));
            }
            // The value is written to the configuration, synced, then applied to the live strip so
            // the change takes effect without a rebuild.
            set {
                Config.Set(this.GetObjectForCommandBar(Scts.CommandBar_Frozen1st, Scts.CommandBar_Frozen2nd, Scts.CommandBar_FrozenVrt), value);
                Config.Sync();
                this.toolStrip.Frozen = value;
            }
        }

        public bool CanScrollTabBarWhenWheeledOnThis(IntPtr hwnd) {
            // Handle is read only after IsHandleCreated is checked, since reading it would
            // otherwise force the strip's window to be created.
            return this.IsFrozen && (hwnd == this.Handle || (this.toolStrip.IsHandleCreated && hwnd == this.toolStrip.Handle));
        }

        public static CommandBarImageCache ImageCache {
            get {
                return commandBarImageCache;
            }
        }

        /// <summary>
        /// Only the recently-closed folder menu is checked; other drop-downs do not count.
        /// </summary>
        public bool DropdownsHaveKeyFocus {
            get {
                return this.ddmrRecentlyClosed != null && this.ddmrRecentlyClosed.IsHandleCreated && this.ddmrRecentlyClosed.Visible;
            }
        }

        public bool ItemCreated {
            get;
            private set;
        }

        /// <summary>
        /// Created on first use with the plugin manager's regex provider, then reused.
        /// </summary>
        private IncrementalSelector IncrementalSelector {
            get {
                if(this.incrementalSelector == null) {
                    this.incrementalSelector = new IncrementalSelector(this.components, new RegexProvider(this.explorerManager.PluginManager));
                }
                return this.incrementalSelector;
            }
        }

        // WM_CONTEXTMENU is triggered independently by mouse/key.
        // "pnt" = new Point(-1, -1) when triggered by key
        public bool OnContextMenu(Point pnt) {
            // A keyboard-triggered menu with no selected item leaves clickedItem null, so false is
            // returned and the caller keeps its default handling.
            ToolStripItem clickedItem = null;
            bool wasKeyActivated = false;
            if(pnt.X == -1 && pnt.Y == -1) {
                // by key
                clickedItem = this.toolStrip.SelectedItem;
                // selected item exists => show its context menu
                if(clickedItem != null) {
                    Rectangle t_rect = toolStrip.RectangleToScreen(clickedItem.Bounds);
                    // The menu is anchored 4 pixels inside the item's bottom corner: the right
                    // corner in left-to-right layout and the left corner in right-to-left layout.
                    // For example, bounds from x=100 to 140 and bottom 60 give (136, 56) in
                    // left-to-right layout.
                    pnt = new Point((QEnvironment.RightToLeft ? (t_rect.Left + 4) : (t_rect.Right - 4)), (t_rect.Bottom - 4));
                    wasKeyActivated = true;
                }
            } else {
                // by mouse
                clickedItem = this.toolStrip.GetItemAt(this.toolStrip.PointToClient(pnt));
            }
            // The overflow button and hidden items get no item menu.
            if(clickedItem != null && clickedItem.Visible && !(clickedItem is ToolStripOverflowButton)) {
                this.ShowItemContextMenu(clickedItem, pnt, wasKeyActivated, this.contextMenuMessageHandler);
                return true;
            }
            return false;
        }

        #region Miscellaneous

        /// <summary>
        /// Replays a left double-click at the given point through the strip's own handler.
        /// </summary>
        public void RaiseMouseDoubleClick(Point pnt) {
            this.toolStrip_MouseDoubleClick(this.toolStrip, new MouseEventArgs(MouseButtons.Left, 2, pnt.X, pnt.Y, 0));
        }

        /// <summary>
        /// Updates the first item whose command matches the built-in window-opacity command,
        /// through the track bar's SetValueWithoutEvent; items without button info are skipped.
        /// </summary>
        public void OnOpacityChanged(int opacity) {
            foreach(var item in this.toolStrip.Items) {
                var command = item as ICommandButton;
                if(command == null) {
                    continue;
                }
                if(command.ButtonInfo == null) {
                    continue;
                }
                if(command.ButtonInfo.MatchWithBuiltinID(BuiltinCommandID.WindowOpacity)) {
                    var tsInfo = item as ToolStripTrackBar;
                    tsInfo.SetValueWithoutEvent(opacity);
                    break;
                }
            }
        }

        /// <summary>
        /// Only vertical bars react. The first item is selected only when the strip did not already
        /// have focus and Focus succeeded.
        /// </summary>
        public void OnFocus() {
            if(IsVertical) {
                if(!this.toolStrip.Focused && this.toolStrip.Focus()) {
                    if(this.toolStrip.Items.Count > 0) {
                        this.toolStrip.Items[0].Select();
                    }
                }
            }
        }

        /// <summary>
        /// The strip is repainted and its resize logic is raised so item layout is recomputed
        /// before the control itself refreshes.
        /// </summary>
        public override void Refresh() {
            this.toolStrip.Refresh();
            this.toolStrip.RaiseOnResize();
            base.Refresh();
        }

        #endregion
    }
}
