/*
 * Hosts a toolbar band inside an Explorer window that shows pinned folders, files, drives, tab
 * groups, application launchers and separators as buttons, horizontally, or vertically when an
 * override of IsVertical returns true. Item lists for each orientation live in static fields
 * shared by every band in the process: ReadSettings fills them from the current-user registry once
 * per process, InitializeItems turns the active list into ToolStripButtonEx buttons, and each edit
 * changes the list, rebuilds the buttons and calls SaveSettings. SaveSettings rewrites the
 * registry and posts sync messages so other bands of the same orientation, in this and other
 * processes, rebuild or reread. Mouse, keyboard, shell drag-and-drop and shell change
 * notifications all lead into these same edit, rebuild and save steps, while sub-folder tips and
 * context menus are built on demand.
 */
using QTPlugin;
using PritaNix.Interop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The class GUID is the CLSID under which Register and Unregister write their registry
    /// entries, and ShowDW uses it to clear this band's saved layout.
    /// </summary>
    [Guid("D2BF470E-ED1C-487F-A777-2BD8835EB6CE")]
    [ComVisible(true)]
    public class QTVersatileBar : BandObject {
        /// <summary>
        /// Marker string put into the drag data when a separator is dragged; the drop handler
        /// compares a dropped string with it to recreate a separator.
        /// </summary>
        private const string CLIPBOARDSTRING_SEPARATOR = "QTVersatileBarSeparator";
        /// <summary>
        /// Required length of a launcher item's string array: registry key name, value name and the
        /// resolved-path slot. ReadSettings skips multi-string values of any other length.
        /// </summary>
        internal const int APPLAUNCHERDATA_LEN = 3;
        /// <summary>
        /// Y coordinate that WndProc forces onto the vertical band whenever its window is moved.
        /// </summary>
        private const int YPOS_VERTICAL = 15;
        /// <summary>
        /// Per-window coordinator returned by InstanceManager.Register in OnExplorerAttached; it
        /// stays null until then, and a few handlers check for that.
        /// </summary>
        private ExplorerManager explorerManager;
        /// <summary>
        /// The single child control holding every button; after InitializeItems its Items
        /// collection matches VersatileBarItems index by index, and the wheel rotation keeps both
        /// in step.
        /// </summary>
        private ToolStripEx toolStrip;
        /// <summary>
        /// Menu for empty bar space; its real entries are created by InitializeMenuItems on the
        /// first opening.
        /// </summary>
        private ContextMenuStripEx contextMenuForBar;
        /// <summary>
        /// Shared menu for group buttons and separators; its first six entries are fixed, and
        /// anything after index 5 is per-group content rebuilt on each show.
        /// </summary>
        private ContextMenuStripEx contextMenuForItems;
        private QMenuItem tsmiAddGroup;
        private QMenuItem tsmiAddAppLaucher;
        private QMenuItem tsmiAddItems;
        private QMenuItem tsmiItemText;
        private QMenuItem tsmiImageSize;
        private ToolStripMenuItem tsmiAddAllGroup;
        private ToolStripMenuItem tsmiAddFoldersAndFiles;
        private ToolStripMenuItem tsmiAddDrives;
        private ToolStripMenuItem tsmiAddSeparator;
        private ToolStripMenuItem tsmi16;
        private ToolStripMenuItem tsmi24;
        private ToolStripMenuItem tsmi32;
        private ToolStripMenuItem tsmi48;
        private ToolStripMenuItem tsmiTextImageRelation_ImageAbove;
        private ToolStripMenuItem tsmiTextImageRelation_ImageBefore;
        private ToolStripMenuItem tsmiToggleTexts;
        private ToolStripMenuItem tsmiLockItems;
        private ToolStripMenuItem tsmiAllowDrag;
        private ToolStripMenuItem tsmiAllowDropToSibling;
        private ToolStripMenuItem tsmiLockToolBar;
        private ToolStripMenuItem tsmiAutoHideToolbars;
        private ToolStripMenuItem tsmiOpenInPlace;
        private ToolStripMenuItem tsmiShowText;
        private ToolStripMenuItem tsmiRename;
        private ToolStripMenuItem tsmiRemoveThis;
        private ToolStripMenuItem tsmiSetIcon;
        private ToolStripMenuItem tsmiResetIcon;
        /// <summary>
        /// Created on the first wheel rotation; it delays the save after reordering so a burst of
        /// wheel notches is written once.
        /// </summary>
        private Timer timerWheel;
        private IContainer components;
        /// <summary>
        /// Receives shell drag-and-drop events for the band; its four handlers track the insertion
        /// point and perform the drop.
        /// </summary>
        private QDropTarget dropTargetWrapper;
        /// <summary>
        /// Subclass the vertical band's rebar and its parent window to paint their backgrounds;
        /// both stay null for the horizontal band.
        /// </summary>
        private NativeWindowListener rebarListener, baseBarListener;
        /// <summary>
        /// tsbContextMenued is the button whose item menu is open, tsbDragStart the button under a
        /// left press that may become a drag, tsbSubDirTipped the button that owns the sub-folder
        /// tip, and tsbDropHilited the button hovered during a drag while its tip timer runs.
        /// </summary>
        private ToolStripButtonEx tsbContextMenued, tsbDragStart, tsbSubDirTipped, tsbDropHilited;
        /// <summary>
        /// Separator counterparts: the one whose menu is open and the one under a left press that
        /// may become a drag.
        /// </summary>
        private ToolStripSeparator separatorContextMenued, separatorDragStart;
        /// <summary>
        /// Client point of the left press, compared on later moves against the system drag
        /// threshold.
        /// </summary>
        private Point pntDragStart;
        /// <summary>
        /// IDL of the button that a drag is hovering in its middle zone; non-null means the drop
        /// goes into that item rather than onto the bar.
        /// </summary>
        private byte[] idlDropTargetIntoItem;
        private SubDirTip subDirTip;
        /// <summary>
        /// Fires after the hover delay while a drag stays over one button, to open that button's
        /// sub-folder tip.
        /// </summary>
        private Timer timerOnItem;
        /// <summary>
        /// Static item lists, one per orientation, shared by every band instance in the process; an
        /// edit in one band is already visible to its siblings, which only need to rebuild on
        /// WM_SYNCVBAR.
        /// </summary>
        private static List<VersatileBarItem> lstVersatileBarItemsHorizontal = new List<VersatileBarItem>();
        private static List<VersatileBarItem> lstVersatileBarItemsVertical = new List<VersatileBarItem>();
        /// <summary>
        /// Maps a removable volume's serial number to the label the user gave it, so a renamed
        /// removable drive keeps that label for that medium; persisted under VolumeCache.
        /// </summary>
        private static Dictionary<int, string> dicVolumeDisplayNames = new Dictionary<int, string>();
        // use lstVersatileBarItems's string as key
        private static Dictionary<string, string> dicIconResourcesH = new Dictionary<string, string>();
        /// <summary>
        /// Custom icon paths keyed by item display name, one dictionary per orientation; renames
        /// and removals move or delete the key to keep it matched with its item.
        /// </summary>
        private static Dictionary<string, string> dicIconResourcesV = new Dictionary<string, string>();
        /// <summary>
        /// Set by the first constructor so that ReadSettings(true) runs once per process rather
        /// than once per band.
        /// </summary>
        private static bool fTypeInitialized = false;

        /// <summary>
        /// Kinds of bar entries. In the registry the value type encodes the kind: binary for IDL,
        /// string for Group, multi-string for AppLauncher and DWORD for Separator.
        /// </summary>
        private enum ItemType {
            IDL,
            Group,
            AppLauncher,
            Separator,
        }

        static QTVersatileBar() {
            Initializer.DoIt();
        }

        /// <summary>
        /// Called during COM registration. It writes the display, menu and help text under the
        /// class's CLSID and lists the CLSID as a toolbar under the local machine's Toolbar key.
        /// </summary>
        [ComRegisterFunction]
        private static void Register(Type t) {
            string classGuid = t.GUID.ToString("B");
            string menuText = QEnvironment.IsJapanese ? "QT バーサタイル バー" : "QT Versatile Bar";
            using(RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + classGuid)) {
                key.SetValue(null, menuText);
                key.SetValue("MenuText", menuText);
                key.SetValue("HelpText", menuText);
            }
            using(RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar")) {
                key.SetValue(classGuid, "QTVersatileBar");
            }
        }

        /// <summary>
        /// Reverses Register. Each removal sits in its own try, so a missing key or denied access
        /// in one step does not stop the other; DeleteValue with false ignores an absent value.
        /// </summary>
        [ComUnregisterFunction]
        private static void Unregister(Type t) {
            string classGuid = t.GUID.ToString("B");
            try {
                using(RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar")) {
                    key.DeleteValue(classGuid, false);
                }
            } catch { }
            try {
                using(RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID")) {
                    key.DeleteSubKeyTree(classGuid);
                }
            } catch(System.Exception) { }
        }

        /// <summary>
        /// Only the first band in the process reads settings; later bands reuse the static lists,
        /// which are kept current by WM_SYNCVBAR and WM_RELOADVBAR.
        /// </summary>
        public QTVersatileBar() {
            if(!fTypeInitialized) {
                ReadSettings(true);
            }
            fTypeInitialized = true;
            InitializeComponent();
        }

        /// <summary>
        /// Builds the toolbar and both context menus. The item menu's six fixed entries are added
        /// here first, and ShowContextMenuForGroup and ShowContextMenuForSep depend on that when
        /// they trim everything after index 5.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            toolStrip = new ToolStripEx();
            contextMenuForBar = new ContextMenuStripEx(components, true, false);
            contextMenuForItems = new ContextMenuStripEx(components, false, true);
            tsmiOpenInPlace = new ToolStripMenuItem(StringResources.VersatileBar.Menu[17]);
            tsmiShowText = new ToolStripMenuItem(StringResources.VersatileBar.Menu[18]);
            tsmiRename = new ToolStripMenuItem(StringResources.VersatileBar.Menu[19]);
            tsmiRemoveThis = new ToolStripMenuItem(StringResources.VersatileBar.Menu[20]);
            tsmiSetIcon = new ToolStripMenuItem(StringResources.Global.Menu[28]);
            tsmiResetIcon = new ToolStripMenuItem(StringResources.Global.Menu[29]);
            toolStrip.SuspendLayout();
            contextMenuForBar.SuspendLayout();
            contextMenuForItems.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = this.BackgroundColor;
            toolStrip.Dock = DockStyle.Fill;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.ImeMode = ImeMode.Disable;
            toolStrip.LayoutStyle = this.IsVertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
            toolStrip.NotifyMouseWheel = true;
            toolStrip.Padding = this.IsVertical ? CommandBarConstants.BarPaddingV : CommandBarConstants.BarPadding;
            toolStrip.Renderer = new ToolbarRenderer();
            toolStrip.ItemClicked += new ToolStripItemClickedEventHandler(toolStrip_ItemClicked);
            toolStrip.GotFocus += new EventHandler(toolStrip_GotFocus);
            toolStrip.MouseWheel += new MouseEventHandler(toolStrip_MouseWheel);
            toolStrip.AfterMouseDown += new MouseEventHandler(toolStrip_MouseDownEx);
            toolStrip.MouseMoveForStatusbar += new MouseEventHandler(toolStrip_MouseMoveEx);
            toolStrip.MouseUpEx += new MouseEventHandler(toolStrip_MouseUpEx);
            toolStrip.MouseLeave += new EventHandler(toolStrip_MouseLeave);
            // 
            // contextMenuForBar
            // 
            // keep a dummy item so that the menu can open; real items are created on first opening
            this.contextMenuForBar.Items.Add(MenuUtility.CreateDummyItem());
            this.contextMenuForBar.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuForBar_ItemClicked);
            this.contextMenuForBar.Opening += new CancelEventHandler(contextMenuForBar_Opening);
            this.contextMenuForBar.Closed += new ToolStripDropDownClosedEventHandler(contextMenuForBar_Closed);
            // 
            // contextMenuForItems
            // 
            this.contextMenuForItems.ImageList = Graphic.ImageList;
            this.contextMenuForItems.Items.AddRange(new ToolStripItem[] {
                this.tsmiOpenInPlace,
                this.tsmiShowText,
                this.tsmiRename,
                this.tsmiRemoveThis,
                this.tsmiSetIcon,
                this.tsmiResetIcon,});
            this.contextMenuForItems.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuForItems_ItemClicked);
            this.contextMenuForItems.Opening += new CancelEventHandler(contextMenuForItems_Opening);
            this.contextMenuForItems.Closed += new ToolStripDropDownClosedEventHandler(contextMenuForItems_Closed);
            // 
            // tsmiOpenInPlace
            //
            this.tsmiOpenInPlace.Enabled = false;	// feature is not prepared
            // 
            // VersatileBar
            // 
            Controls.Add(toolStrip);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            contextMenuForBar.ResumeLayout(false);
            contextMenuForItems.ResumeLayout(false);
            ResumeLayout();
        }

        /// <summary>
        /// Builds the bar menu's entries on its first opening and returns at once on later calls
        /// because tsmiAddGroup is then non-null; contextMenuForBar_Opening calls it every time the
        /// menu opens.
        /// </summary>
        private void InitializeMenuItems() {
            if(tsmiAddGroup != null) {
                return;
            }
            // QMenuItem has an overriden Enabled property which doesn't call SetItemState in WM_MENUSELECT.
            // As a result, setting Enabled to false when the dropdown is open causes glitches.
            tsmiAddItems = new QMenuItem(StringResources.VersatileBar.Menu[0], MenuGenre.None);
            tsmiAddGroup = new QMenuItem(StringResources.VersatileBar.Menu[1], MenuGenre.None);
            tsmiAddAllGroup = new ToolStripMenuItem(StringResources.VersatileBar.Menu[2]);	// no need to be disabled
            tsmiAddAppLaucher = new QMenuItem(StringResources.VersatileBar.Menu[3], MenuGenre.None);
            tsmiAddFoldersAndFiles = new ToolStripMenuItem(StringResources.VersatileBar.Menu[4]);
            tsmiAddDrives = new ToolStripMenuItem(StringResources.VersatileBar.Menu[5]);
            tsmiAddSeparator = new ToolStripMenuItem(StringResources.VersatileBar.Menu[6]);
            tsmiItemText = new QMenuItem(StringResources.VersatileBar.Menu[7], MenuGenre.None);
            tsmiToggleTexts = new ToolStripMenuItem(StringResources.VersatileBar.Menu[8]);
            tsmiTextImageRelation_ImageAbove = new ToolStripMenuItem(StringResources.VersatileBar.Menu[9]);
            tsmiTextImageRelation_ImageBefore = new ToolStripMenuItem(StringResources.VersatileBar.Menu[10]);
            tsmiImageSize = new QMenuItem(StringResources.VersatileBar.Menu[11], MenuGenre.None);
            tsmi16 = new ToolStripMenuItem(StringResources.VersatileBar.Menu[12]);
            tsmi24 = new ToolStripMenuItem(StringResources.VersatileBar.Menu[13]);
            tsmi32 = new ToolStripMenuItem(StringResources.VersatileBar.Menu[14]);
            tsmi48 = new ToolStripMenuItem(StringResources.VersatileBar.Menu[15]);
            tsmiLockItems = new ToolStripMenuItem(StringResources.VersatileBar.Menu[16]);
            tsmiAllowDrag = new ToolStripMenuItem(StringResources.VersatileBar.Menu[24]);
            tsmiAllowDropToSibling = new ToolStripMenuItem(StringResources.VersatileBar.Menu[25]);
            tsmiLockToolBar = new ToolStripMenuItem(StringResources.Global.Menu[1]);
            // The auto-hide text index differs by orientation.
            tsmiAutoHideToolbars = new ToolStripMenuItem(StringResources.Global.Menu[this.IsVertical ? 3 : 2]);
            // 
            // tsmiAddItems.DropDown
            // 
            this.tsmiAddItems.DropDown = new ContextMenuStripEx(this.components, false, false);
            // The Add submenu offers group, launcher, file and folder, drive and separator
            // entries; its clicks go to tsmiAddItems_DropDown_ItemClicked, except the group and
            // launcher entries, whose own drop-downs have handlers.
            this.tsmiAddItems.DropDown.Items.AddRange(new ToolStripItem[] {
                this.tsmiAddGroup,
                this.tsmiAddAppLaucher,
                this.tsmiAddFoldersAndFiles,
                this.tsmiAddDrives,
                this.tsmiAddSeparator});
            this.tsmiAddItems.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(tsmiAddItems_DropDown_ItemClicked);
            // 
            // tsmiAddGroup.DropDown
            // 
            this.tsmiAddGroup.DropDown = new DropDownMenuReorderable(this.components, false, false, false);
            // The group drop-down only gets its opacity here; contextMenuForBar_Opening fills it.
            this.tsmiAddGroup.DropDown.Opening += new CancelEventHandler(dropDownsWithOpacity_Opening);
            this.tsmiAddGroup.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsmiAddGroup_DropDownItemClicked);
            this.tsmiAddGroup.DropDown.ImageList = Graphic.ImageList;
            // 
            // tsmiAddAppLaucher.DropDown
            // 
            this.tsmiAddAppLaucher.DropDown = new DropDownMenuReorderable(this.components, false, false, false);
            // The drop-down's Name carries the launcher registry path;
            // tsmiAddAppLaucher_DropDownItemClicked reads the sender's Name back and strips the
            // key prefix to get the key name.
            this.tsmiAddAppLaucher.DropDown.Name = @"Software\Zenrabex\EvbeTec\AppLauncher\";
            // Dummy entry so the submenu can open; tsmiAddAppLaucher_DropDownOpening replaces it
            // with the real launcher entries.
            this.tsmiAddAppLaucher.DropDown.Items.Add(MenuUtility.CreateDummyItem());
            this.tsmiAddAppLaucher.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(tsmiAddAppLaucher_DropDownItemClicked);
            ((DropDownMenuReorderable)this.tsmiAddAppLaucher.DropDown).DirectoryItemClicked += new ToolStripItemClickedEventHandler(this.tsmiAddAppLaucher_DropDownItemClicked);
            this.tsmiAddAppLaucher.DropDownOpening += new EventHandler(tsmiAddAppLaucher_DropDownOpening);
            this.tsmiAddAppLaucher.DropDown.ImageList = Graphic.ImageList;
            // 
            // tsmiItemText.DropDown
            // 
            this.tsmiItemText.DropDown = new ContextMenuStripEx(this.components, true, false);	// to preserve value
            this.tsmiItemText.DropDown.Items.AddRange(new ToolStripItem[] {
                this.tsmiToggleTexts,
                new ToolStripSeparatorEx(),    // can click successively
                this.tsmiTextImageRelation_ImageAbove,
                this.tsmiTextImageRelation_ImageBefore,});
            this.tsmiItemText.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(tsmiItemText_DropDown_ItemClicked);
            // 
            // tsmiImageSize.DropDown
            // 
            this.tsmiImageSize.DropDown = new ContextMenuStripEx(this.components, true, false);	// to preserve value
            this.tsmiImageSize.DropDown.Items.AddRange(new ToolStripItem[] {
                this.tsmi16,
                this.tsmi24,
                this.tsmi32,
                this.tsmi48,});
            this.tsmiImageSize.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(tsmiImageSize_DropDown_ItemClicked);
            // 
            // contextMenuForBar
            // 
            // dispose the dummy item before any operations
            this.contextMenuForBar.Items[0].Dispose();
            // The order here fixes the menu positions; the lock-toolbar entry is added only for
            // the horizontal band, and auto-hide comes last for both.
            this.contextMenuForBar.Items.AddRange(new ToolStripItem[] {
                this.tsmiAddItems,
                new ToolStripSeparatorEx(), // can click successively
                this.tsmiItemText,
                this.tsmiImageSize,
                new ToolStripSeparatorEx(),
                this.tsmiLockItems,
                this.tsmiAllowDrag,
                this.tsmiAllowDropToSibling,});
            if(!this.IsVertical) {
                this.contextMenuForBar.Items.Add(this.tsmiLockToolBar);  // add only
            }
            this.contextMenuForBar.Items.Add(this.tsmiAutoHideToolbars);
        }

        internal static void RefreshStringResources() {
        }

        /// <summary>
        /// Acts only when the visibility actually changes. On show, the horizontal band hands its
        /// handle to the manager; a window that has already finished loading triggers installation
        /// work, while before the first navigation the auto-hide setting shrinks the horizontal
        /// toolbar at once. On hide, the horizontal band withdraws its handle and clears its saved
        /// band layout.
        /// </summary>
        public override int ShowDW(bool fShow) {
            if(fShow != fShownDW) {
                if(fShow) {
                    if(!IsVertical) {
                        explorerManager.HorizontalVersatileBarHandle = Handle;
                    }
                    if(explorerManager.ExplorerIsComplete) {
                        explorerManager.InitializeInstallation(false);
                    } else if(!explorerManager.FirstNavigationComplete && (!IsVertical && Config.Bool(Scts.AutoHideHVBar))) {
                        // Hides the horizontal band straight away when auto-hide is on and the
                        // window has not navigated yet.
                        explorerManager.ShrinkToolbar(Toolbar.HorizontalVersatileBar);
                    }
                } else if(!IsVertical) {
                    explorerManager.HorizontalVersatileBarHandle = IntPtr.Zero;
                    explorerManager.ClearBandLayout(typeof(QTVersatileBar).GUID);
                }
                // The vertical band's enabled setting follows the user's show and hide, but a hide
                // caused by auto-hide shrinking leaves the setting alone; the next show then only
                // clears the shrunken flag and leaves the manager's handle as it is.
                if(IsVertical) {
                    // Do not remember the state when manually hidden
                    if(!explorerManager.VerticalBarShrunken) {
                        // Writes and syncs the config only when the value actually changes.
                        if(Config.Bool(Scts.VersatileBar_VerticalEnabled) != fShow) {
                            Config.Set(Scts.VersatileBar_VerticalEnabled, fShow);
                            Config.Sync();
                        }
                        explorerManager.VerticalVersatileBarHandle = fShow ? Handle : IntPtr.Zero;
                    } else if(fShow) {
                        explorerManager.VerticalBarShrunken = false;
                    }
                }
            }
            return base.ShowDW(fShow);
        }

        /// <summary>
        /// Detaches this band from the manager's slot for its orientation before the base closes
        /// the band.
        /// </summary>
        public override int CloseDW(uint dwReserved) {
            if(IsVertical) {
                explorerManager.VerticalVersatileBar = null;
            } else {
                explorerManager.HorizontalVersatileBar = null;
            }
            return base.CloseDW(dwReserved);
        }

        /// <summary>
        /// Keyboard handling while the band has focus: returning 0 tells the host the key was
        /// consumed, returning 1 lets the host handle it, and any key not handled below goes to the
        /// base class.
        /// </summary>
        public override int TranslateAcceleratorIO(ref MSG msg) {
            if(msg.message == (uint)WM.KEYDOWN) {
                Keys key = (Keys)(int)msg.wParam;
                // Bit 30 of lParam is set on auto-repeat, so the tip opens only on the first press
                // of a held key.
                bool fPreviousKey = ((int)msg.lParam & 0x40000000) != 0;
                // The key and current modifiers are OR-ed with 0x100000 before the comparison, so
                // they can match slot 41 of Config.ShortcutKeys only if the stored value carries
                // that bit.
                if(SubDirTipEnabled && ((int)key | (int)Control.ModifierKeys | 0x100000) == Config.ShortcutKeys[41]) {
                    for(int i = 0; i < toolStrip.Items.Count; i++) {
                        if(toolStrip.Items[i].Selected) {
                            ToolStripButtonEx tsbSelected = toolStrip.Items[i] as ToolStripButtonEx;
                            // Only a visible, enabled button opens a tip; groups get the group tip
                            // and everything else the folder tip.
                            if(tsbSelected != null && tsbSelected.Visible && tsbSelected.Enabled && !fPreviousKey) {
                                if(tsbSelected.VersatileBarItem.ItemType == ItemType.Group) {
                                    ShowSubDirTipForGroup(tsbSelected, true);
                                } else {
                                    ShowSubDirTip(tsbSelected, true);
                                }
                            }
                            // The shortcut is consumed whenever some item is selected, even a
                            // separator or a disabled button; with nothing selected it goes back
                            // to the host.
                            return 0;
                        }
                    }
                    return 1;
                }
                switch(key) {
                    // Backspace and the menu key are consumed while the bar has focus, so the host
                    // does not act on them.
                    case Keys.Back:
                    case Keys.Apps:
                        return 0;

                    case Keys.Tab:
                    case Keys.F6:
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down: {
                        // Shift+Tab doesn't call this method if focus is on a ToolStripControl
                        if(subDirTip != null && subDirTip.Visible && subDirTip.IsShownByKey) {
                            // subdirtip steals the key event
                            return 0;
                        }
                        // Backward means Shift+Tab or Shift+F6, Left, Up on the vertical band, or
                        // Down on the horizontal band; every other key in this case moves forward.
                        bool fBackward = (Control.ModifierKeys == Keys.Shift && (key == Keys.Tab || key == Keys.F6)) || key == Keys.Left || (IsVertical && key == Keys.Up) || (!IsVertical && key == Keys.Down);
                        // From the overflow button, a backward move jumps to the last visible item
                        // instead of leaving the band.
                        if(fBackward && toolStrip.OverflowButton.Selected) {
                            // Select the last visible item on Shift+Tab/Left/Up
                            for(int i = toolStrip.Items.Count - 1; i > -1; i--) {
                                ToolStripItem tsi = toolStrip.Items[i];
                                if(tsi.Visible) {
                                    tsi.Select();
                                    return 0;
                                }
                            }
                        }
                        // Do nothing if no items are selected; Focus() has been called before this method is executed.
                        for(int i = 0; i < toolStrip.Items.Count; i++) {
                            if(toolStrip.Items[i].Selected) {
                                // ToolStrip.GetNextItem wraps around the ends, and the index
                                // checks below detect a wrap. With three items and the first
                                // selected, moving backward returns index 2, which is greater than
                                // 0, so the method returns 1 and the host moves focus out of the
                                // band.
                                ToolStripItem tsi = toolStrip.GetNextItem(toolStrip.Items[i], fBackward ? ArrowDirection.Left : ArrowDirection.Right);
                                if(tsi == null) {
                                    return 1;
                                }
                                int index = toolStrip.Items.IndexOf(tsi);
                                if(fBackward) {
                                    if(index > i || tsi is ToolStripOverflowButton) {
                                        return 1;
                                    }
                                } else if(index < i) {
                                    // A forward wrap lands on the overflow button when it is
                                    // shown, so hidden overflow items can still be reached;
                                    // otherwise focus leaves the band.
                                    if(toolStrip.OverflowButton.Visible) {
                                        toolStrip.OverflowButton.Select();
                                        return 0;
                                    }
                                    return 1;
                                }
                                tsi.Select();
                                return 0;
                            }
                        }
                        // With nothing selected the key falls through to the base class.
                        break;
                    }

                    // Delete removes the selected button, after a confirmation unless
                    // NoDialogForRemoveItemFromVBar is set. Separators are not removed this way,
                    // and the key is consumed even when the bar is locked or nothing is selected.
                    case Keys.Delete: {
                        if(!IsLocked) {
                            for(int i = 0; i < toolStrip.Items.Count; i++) {
                                if(toolStrip.Items[i] is ToolStripButtonEx tsbSelected && tsbSelected.Selected) {
                                    if(!Config.Bool(Scts.NoDialogForRemoveItemFromVBar)) {
                                        DialogResult res = MessageForm.Show(hwndExplorer, string.Format(StringResources.Dialogs.VersatileBar[0], tsbSelected.VersatileBarItem.DisplayName), StringResources.Dialogs.VersatileBar[1],
                                            MessageBoxIcon.Question, -1, Scts.NoDialogForRemoveItemFromVBar);
                                        if(res != DialogResult.Yes) {
                                            break;
                                        }
                                    }
                                    RemoveItem(tsbSelected, true);
                                    break;
                                }
                            }
                        }
                        return 0;
                    }

                    case Keys.Return:
                    case Keys.Space: {
                        // Return or Space on the overflow button opens its drop-down.
                        if(toolStrip.OverflowButton.Selected) {
                            toolStrip.OverflowButton.ShowDropDown();
                            return 0;
                        }
                        // While one of the bar's menus is open, Space clicks its selected entry
                        // and Return goes back to the host.
                        if(contextMenuForBar.Visible || contextMenuForItems.Visible) {
                            if(key == Keys.Space) {
                                ContextMenuStrip cms = contextMenuForBar.Visible ? contextMenuForBar : contextMenuForItems;
                                foreach(ToolStripItem tsi in cms.Items) {
                                    if(tsi.Selected) {
                                        tsi.PerformClick();
                                        break;
                                    }
                                }
                            } else {
                                return 1;
                            }
                            return 0;
                        }
                        // Otherwise Return or Space clicks the selected item, running the same
                        // path as a left click.
                        for(int i = 0; i < toolStrip.Items.Count; i++) {
                            if(toolStrip.Items[i].Selected) {
                                toolStrip.Items[i].PerformClick();
                                return 0;
                            }
                        }
                        break;
                    }

                    // Home and End select the first or last visible item, separators included.
                    case Keys.Home:
                    case Keys.End: {
                        if(toolStrip.Items.Count <= 0) {
                            break;
                        }
                        if(key == Keys.Home) {
                            for(int i = 0; i < toolStrip.Items.Count; i++) {
                                ToolStripItem tsi = toolStrip.Items[i];
                                if(tsi.Visible) {
                                    tsi.Select();
                                    return 0;
                                }
                            }
                        } else {  // End
                            for(int i = toolStrip.Items.Count - 1; i > -1; i--) {
                                ToolStripItem tsi = toolStrip.Items[i];
                                if(tsi.Visible) {
                                    tsi.Select();
                                    return 0;
                                }
                            }
                        }
                        break;
                    }

                    // Escape hands focus back to the file list through the manager.
                    case Keys.Escape: {
                        if(explorerManager != null) {
                            explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                            return 0;
                        }
                        break;
                    }
                }
            }
            return base.TranslateAcceleratorIO(ref msg);
        }

        /// <summary>
        /// Called when the host moves keyboard focus into the band. It focuses the toolbar and
        /// selects the first visible non-separator item, or, with Shift held, the overflow button
        /// or the last such item, so Shift+Tab enters at the far end. Activation by any other
        /// message only returns S_OK.
        /// </summary>
        public override int UIActivateIO(bool fActivate, ref MSG Msg) {
            if(fActivate && Msg.message == (uint)WM.KEYDOWN) {
                toolStrip.Focus();
                if(toolStrip.Items.Count == 0) {
                    // cannot move to the browser
                    return 0;
                }
                if(Control.ModifierKeys != Keys.Shift) {
                    for(int i = 0; i < toolStrip.Items.Count; i++) {
                        ToolStripItem tsi = toolStrip.Items[i];
                        if(tsi.Visible && tsi is not ToolStripSeparator) {
                            // Hosted controls take focus through their own Control; plain items
                            // take it through Select.
                            if(tsi is ToolStripControlHost tsch) {
                                tsch.Control.Select();
                            } else {
                                tsi.Select();
                            }
                            break;
                        }
                    }
                } else {
                    if(toolStrip.OverflowButton.Visible) {
                        toolStrip.OverflowButton.Select();
                    } else {
                        for(int i = toolStrip.Items.Count - 1; i > -1; i--) {
                            ToolStripItem tsi = toolStrip.Items[i];
                            if(tsi.Visible && tsi is not ToolStripSeparator) {
                                if(tsi is ToolStripControlHost tsch) {
                                    tsch.Control.Select();
                                } else {
                                    tsi.Select();
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Lets the base fill the structure, then overrides the fields the host asked for: a resize
        /// step of 1 pixel each way, an actual size of 16 by 16 and, only for view mode 1, variable
        /// height with no margins.
        /// </summary>
        public override int GetBandInfo(int dwBandID, uint dwViewMode, ref DESKBANDINFO dbi) {
            base.GetBandInfo(dwBandID, dwViewMode, ref dbi);
            if((dbi.dwMask & DBIM.INTEGRAL) != 0) {
                dbi.ptIntegral.X = 1;
                dbi.ptIntegral.Y = 1;
            }
            if((dbi.dwMask & DBIM.ACTUAL) != 0) {
                dbi.ptActual.X = 16;
                dbi.ptActual.Y = 16;
            }
            if((dbi.dwMask & DBIM.MODEFLAGS) != 0) {
                dbi.dwModeFlags = dwViewMode == 1 ? DBIMF.VARIABLEHEIGHT | DBIMF.NOMARGINS : 0;
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Registers with the per-window manager first, because InitializeItems reads the manager's
        /// status-bar helper. The vertical band subclasses the rebar's parent and the rebar to
        /// paint their backgrounds, records itself as enabled and hides the base bar's close
        /// button; the horizontal band lets the manager initialize the rebar and runs the base
        /// attach instead. The drop target is attached last, after the buttons exist.
        /// </summary>
        protected override void OnExplorerAttached() {
            explorerManager = InstanceManager.Register(this, bandObjectSite);
            if(IsVertical) {
                // The parent of hwndRebar is the vertical base bar window;
                // baseBarListener_MessageCaptured paints it and opens the bar menu for it.
                baseBarListener = new NativeWindowListener(PInvoke.GetWindowLongPtr(hwndRebar, GWL.HWNDPARENT));
                baseBarListener.MessageCaptured += new NativeWindowListener.MessageEventHandler(baseBarListener_MessageCaptured);
                rebarListener = new NativeWindowListener(hwndRebar);
                rebarListener.MessageCaptured += new NativeWindowListener.MessageEventHandler(rebarListener_MessageCaptured);
                if(!Config.Bool(Scts.VersatileBar_VerticalEnabled)) {
                    Config.Set(Scts.VersatileBar_VerticalEnabled, true);
                    Config.Sync();
                }
                WindowUtil.HideBasebarCloseButton(hwndRebar);
            } else {
                explorerManager.Initialize(hwndRebar);
                base.OnExplorerAttached();
            }
            InitializeItems();
            dropTargetWrapper = new QDropTarget(this);
            dropTargetWrapper.DragEnter += new EventHandler<QDragEventArgs>(dropTargetWrapper_DragFileEnter);
            dropTargetWrapper.DragOver += new EventHandler<QDragEventArgs>(dropTargetWrapper_DragFileOver);
            dropTargetWrapper.DragLeave += new EventHandler(dropTargetWrapper_DragFileLeave);
            dropTargetWrapper.Drop += new EventHandler<QDragEventArgs>(dropTargetWrapper_DragFileDrop);
        }

        /// <summary>
        /// Private messages 0x8000 to 0x8002 reload from the registry, rebuild from the shared
        /// lists, or focus the vertical bar; SyncThreads is the sender of WM_SYNCVBAR.
        /// </summary>
        protected override void WndProc(ref Message m) {
            const int WM_RELOADVBAR = 0x8000;
            const int WM_SYNCVBAR = 0x8001;
            const int WM_FOCUSVBAR = 0x8002;
            switch(m.Msg) {
                // While ShowShellContextMenu's TrackPopupMenu runs with this window as owner, the
                // shell context menu draws and fills its own submenus, so these messages go to its
                // IContextMenu2 and not to the default procedure.
                case (int)WM.INITMENUPOPUP:
                case (int)WM.DRAWITEM:
                case (int)WM.MEASUREITEM:
                    if(explorerManager.ContextMenu2 != null) {
                        explorerManager.ContextMenu2.HandleMenuMsg(m.Msg, m.WParam, m.LParam);
                        return;
                    }
                    break;

                case (int)WM.WINDOWPOSCHANGING: {
                    if(!IsVertical) {
                        break;
                    }
                    // For the vertical band, any move has its proposed y rewritten to
                    // YPOS_VERTICAL in the caller's WINDOWPOS, pinning the band's top; size-only
                    // changes flagged NOMOVE pass through unchanged.
                    WINDOWPOS wp = PInvoke.PtrToStructure<WINDOWPOS>(m.LParam);
                    if(wp.flags.HasFlag(SWP.NOMOVE)) {
                        break;
                    }
                    wp.y = YPOS_VERTICAL;
                    Marshal.StructureToPtr(wp, m.LParam, false);
                    break;
                }

                case (int)WM.CONTEXTMENU: {
                    Point pt = MCR.GET_POINT_LPARAM(m.LParam);
                    // An lParam of (-1, -1) means a keyboard request, so the menu is placed 4
                    // pixels inside the selected item's lower right corner, or lower left for
                    // right-to-left. Nothing appears if the selected item is hidden or nothing is
                    // selected.
                    if(pt.X == -1 && pt.Y == -1) {
                        for(int i = 0; i < toolStrip.Items.Count; i++) {
                            ToolStripItem tsiSelected = toolStrip.Items[i];
                            if(tsiSelected.Selected) {
                                if(tsiSelected.Visible) {
                                    Rectangle rect = toolStrip.RectangleToScreen(tsiSelected.Bounds);
                                    ShowShellContextMenu(tsiSelected as ToolStripButtonEx, new Point(QEnvironment.RightToLeft ? rect.Left + 4 : rect.Right - 4, rect.Bottom - 4), true);
                                }
                                return;
                            }
                        }
                    } else {
                        // For a mouse request, buttons get the shell or group menu, separators the
                        // separator menu, and empty space the bar menu.
                        ToolStripItem tsi = toolStrip.GetItemAt(toolStrip.PointToClient(pt));
                        if(tsi is ToolStripButtonEx tsb) {
                            ShowShellContextMenu(tsb, pt, false);
                        } else if(tsi is ToolStripSeparator tss) {
                            ShowContextMenuForSep(tss, pt);
                        } else {
                            contextMenuForBar.Show(pt);
                        }
                    }
                    return;
                }

                // Rereads this orientation's lists from the registry, or with a non-zero lParam
                // only reapplies the text placement, then posts WM_SYNCVBAR to this process's
                // other bands of the same orientation. A Result of 1 tells the sender a band took
                // the message; a message for the other orientation is returned with Result
                // untouched.
                case WM_RELOADVBAR: {
                    bool fVertical = m.WParam != IntPtr.Zero;
                    bool fConfig = m.LParam != IntPtr.Zero;
                    if(fVertical == IsVertical) {
                        if(fConfig) {
                            RefreshItemTextImageRelation();
                        } else {
                            ReadSettings(false);
                            InitializeItems();
                        }
                        // Handle is passed as the excluded window, since this band has just
                        // refreshed itself.
                        SyncThreads(Handle, IsVertical, fConfig);
                        m.Result = (IntPtr)1;
                    }
                    return;
                }

                // The static lists are already current in this process, so a full sync only
                // rebuilds the buttons, and a config sync only reapplies the text and image
                // placement.
                case WM_SYNCVBAR: {
                    bool fVertical = m.WParam != IntPtr.Zero;
                    bool fConfig = m.LParam != IntPtr.Zero;
                    if(fVertical != IsVertical) {
                        break; // do nothing
                    }
                    if(fConfig) {  // minor change
                        RefreshItemTextImageRelation();
                    } else {
                        InitializeItems();  // Completely refresh
                    }
                    break;
                }

                // Takes focus for the vertical band and selects its first item, only when Focus
                // succeeds and the bar has items.
                case WM_FOCUSVBAR:
                    if(IsVertical && !toolStrip.Focused && toolStrip.Focus() && toolStrip.Items.Count > 0) {
                        toolStrip.Items[0].Select();
                    }
                    break;

                default:
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Unregisters from InstanceManager and unhooks both window listeners whatever disposing
        /// is; components, which own the menus and timers, are disposed only when disposing is
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            InstanceManager.Unregister(this, hwndExplorer);
            if(rebarListener != null) {
                rebarListener.ReleaseHandle();
                rebarListener = null;
            }
            if(baseBarListener != null) {
                baseBarListener.ReleaseHandle();
                baseBarListener = null;
            }
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The vertical band paints through PaintBackground unless both the rebar-color and the
        /// vertical-background options are on; in that case, and for the horizontal band, the base
        /// painting runs.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            if(IsVertical && (!Config.Bool(Scts.RebarBackgroundColor) || !Config.Bool(Scts.VersatileBar_DrawBackgroundV))) {
                PaintBackground(e);
            } else {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// Redraws the toolbar and reruns its resize handling before the band itself refreshes.
        /// </summary>
        public override void Refresh() {
            toolStrip.Refresh();
            toolStrip.RaiseOnResize();
            base.Refresh();
        }

        /// <summary>
        /// Hook for the vertical base bar window; returning true means the message is fully handled
        /// and the window's own procedure is skipped.
        /// </summary>
        private bool baseBarListener_MessageCaptured(ref Message msg) {
            switch(msg.Msg) {
                case (int)WM.ERASEBKGND: {
                    // Fills the whole window with the band's background color and draws a
                    // two-pixel edge on its right side, ControlDark outermost for left-to-right;
                    // the right-to-left branch uses helpers that mirror the drawing and passes the
                    // two colors the other way round.
                    Rectangle rect = new Rectangle(Point.Empty, PInvoke.GetWindowRect(msg.HWnd).Size);
                    if(QEnvironment.RightToLeft) {
                        Graphic.FillRectangleRTL(msg.WParam, BackgroundColor, rect);
                        Graphic.DrawLineRTL(msg.WParam, SystemColors.Control, new Point(rect.Width - 1, 0), new Point(rect.Width - 1, rect.Height));
                        Graphic.DrawLineRTL(msg.WParam, SystemColors.ControlDark, new Point(rect.Width - 2, 0), new Point(rect.Width - 2, rect.Height));
                    } else {
                        using(Graphics g = Graphics.FromHdc(msg.WParam)) {
                            using(SolidBrush bsh = new SolidBrush(BackgroundColor)) {
                                g.FillRectangle(bsh, rect);
                            }
                            g.DrawLine(SystemPens.ControlDark, new Point(rect.Width - 1, 0), new Point(rect.Width - 1, rect.Height));
                            g.DrawLine(SystemPens.Control, new Point(rect.Width - 2, 0), new Point(rect.Width - 2, rect.Height));
                        }
                    }
                    // A Result of 1 reports the background as erased, so default erasing does not
                    // paint over it.
                    msg.Result = (IntPtr)1;
                    return true;
                }
                // I couldn't find a way to register the context menu to items in basebar
                case (int)WM.CONTEXTMENU: {
                    Point pnt = MCR.GET_POINT_LPARAM(msg.LParam);
                    // A keyboard request places the menu 4 pixels inside the window's lower right
                    // corner, or lower left for right-to-left.
                    if(pnt.X == -1 && pnt.Y == -1) {
                        Rectangle rect = PInvoke.GetWindowRect(msg.HWnd);
                        pnt = new Point(QEnvironment.RightToLeft ? rect.Left + 4 : rect.Right - 4, rect.Bottom - 4);
                    }
                    contextMenuForBar.Show(pnt);
                    return true;
                }
                case (int)WM.EXITSIZEMOVE:
                    if(IsVertical) {
                        // Lets the default procedure finish the size or move loop first, then
                        // refreshes the rebar at its new size.
                        baseBarListener.DefWndProc(ref msg);
                        RefreshRebar();
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Hook for the vertical band's rebar: WM_PAINT goes straight to DefWindowProc, bypassing
        /// the rebar's own painting, and erasing fills the client area with the band color.
        /// </summary>
        private bool rebarListener_MessageCaptured(ref Message msg) {
            switch(msg.Msg) {
                case (int)WM.PAINT:
                    msg.Result = PInvoke.DefWindowProc(msg.HWnd, msg.Msg, msg.WParam, msg.LParam);
                    return true;

                case (int)WM.ERASEBKGND: {
                    Rectangle rect = new Rectangle(Point.Empty, PInvoke.GetWindowRect(msg.HWnd).Size);
                    if(QEnvironment.RightToLeft) {
                        Graphic.FillRectangleRTL(msg.WParam, BackgroundColor, rect);
                    } else {
                        using(Graphics g = Graphics.FromHdc(msg.WParam)) {
                            using(SolidBrush bsh = new SolidBrush(BackgroundColor)) {
                                g.FillRectangle(bsh, rect);
                            }
                        }
                    }
                    msg.Result = (IntPtr)1;
                    return true;
                }

                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Reacts to shell change events for IDL items only; a match triggers a full rebuild, which
        /// reruns every button's availability checks. Renamed folders are saved only when
        /// fPrimaryInProcess is true, while a refreshed item IDL is saved in any band that sees it.
        /// </summary>
        internal void NotifyShellChange(ShellNotifyInfo sni, bool fPrimaryInProcess) {
            bool fChanged = false;
            switch((SHCNE)sni.lEvent) {
                case SHCNE.RMDIR:
                case SHCNE.MEDIAINSERTED:
                case SHCNE.MEDIAREMOVED:
                case SHCNE.DRIVEREMOVED:
                case SHCNE.DRIVEADD: {
                    // An item matches when its path equals the event path, ignoring case, or when
                    // the event IDL is any ancestor of it (ILIsParent with fImmediate false); one
                    // match is enough to rebuild.
                    string parent = ShellMethods.GetPath(sni.pidl1);
                    foreach(ToolStripItem tsi in toolStrip.Items) {
                        if(tsi is ToolStripButtonEx tsb && tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                            using(IDLWrapper idlw = new IDLWrapper(tsb.VersatileBarItem.IDL, false)) {
                                if((idlw.HasPath && string.Equals(parent, idlw.Path, StringComparison.OrdinalIgnoreCase)) ||
                                    PInvoke.ILIsParent(sni.pidl1, idlw.PIDL, false)) {
                                    fChanged = true;
                                    break;
                                }
                            }
                        }
                    }
                    if(fChanged) {
                        InitializeItems();
                    }
                    break;
                }

                // Only items that lie below the updated folder are checked.
                case SHCNE.UPDATEDIR: {
                    foreach(ToolStripItem tsi in toolStrip.Items) {
                        if(tsi is ToolStripButtonEx tsb && tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                            using(IDLWrapper idlw = new IDLWrapper(tsb.VersatileBarItem.IDL, false)) {
                                if(PInvoke.ILIsParent(sni.pidl1, idlw.PIDL, false)) {
                                    // Do not refresh items in network
                                    if((!idlw.HasPath || !PathString.IsNetwork(idlw.Path))) {
                                        // Throw away FnF or changed items
                                        if(!idlw.Validate()) {
                                            fChanged = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if(fChanged) {
                        InitializeItems();
                    }
                    break;
                }

                // pidl2 is the new location; every item equal to the old IDL by desktop-folder
                // comparison is retargeted to it, then the bar is rebuilt once.
                case SHCNE.RENAMEFOLDER: {
                    IShellFolder isfDesktop = null;
                    try {
                        if(sni.pidl2 != IntPtr.Zero && PInvoke.SHGetDesktopFolder(out isfDesktop) == HR.S_OK) {
                            foreach(ToolStripItem tsi in toolStrip.Items) {
                                if(tsi is ToolStripButtonEx tsb && tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                                    using(IDLWrapper idlw = new IDLWrapper(tsb.VersatileBarItem.IDL, false)) {
                                        if(idlw.Available && ShellMethods.CompareIDs(sni.pidl1, idlw.PIDL, isfDesktop)) {
                                            tsb.VersatileBarItem.IDL = ShellMethods.GetIDLData(sni.pidl2);
                                            fChanged = true;
                                        }
                                    }
                                }
                            }
                        }
                    } finally {
                        if(isfDesktop != null) {
                            Marshal.ReleaseComObject(isfDesktop);
                        }
                    }
                    if(fChanged) {
                        InitializeItems();
                        if(fPrimaryInProcess) {
                            SaveSettings();
                        }
                    }
                    break;
                }

                // The first matching button has its image released, its IDL re-resolved from its
                // path and saved when that succeeds, and a fresh icon loaded; the loop stops at
                // that first match.
                case SHCNE.UPDATEITEM: {
                    IShellFolder isfDesktop = null;
                    try {
                        foreach(ToolStripItem tsi in toolStrip.Items) {
                            if(tsi is ToolStripButtonEx tsb && tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                                using(IDLWrapper idlw = new IDLWrapper(tsb.VersatileBarItem.IDL, false)) {
                                    if(idlw.Available && ShellMethods.CompareIDs(sni.pidl1, idlw.PIDL, isfDesktop)) {
                                        // The image is detached from the button before disposal,
                                        // so the button never holds a disposed bitmap.
                                        if(tsb.Image != null) {
                                            Image img = tsb.Image;
                                            tsb.Image = null;
                                            img.Dispose();
                                        }
                                        if(idlw.HasPath) {
                                            using(IDLWrapper newIDLW = new IDLWrapper(idlw.Path)) {
                                                if(newIDLW.Available) {
                                                    tsb.VersatileBarItem.IDL = newIDLW.IDL;
                                                    SaveSettings();
                                                }
                                            }
                                        }
                                        tsb.Image = LoadImage(tsb.VersatileBarItem.IDL, IsVertical, false, false);
                                        break;
                                    }
                                }
                            }
                        }
                    } finally {
                        if(isfDesktop != null) {
                            Marshal.ReleaseComObject(isfDesktop);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces both static lists and the volume cache from the current-user registry. Each
        /// value under Horizontal and Vertical becomes one item whose kind follows the value type;
        /// empty or malformed values are skipped and the default (unnamed) value is ignored, so
        /// item order is the order GetValueNames returns. Icon entries are merged into the existing
        /// dictionaries, keeping only names that match an item.
        /// </summary>
        internal static void ReadSettings(bool fInit) {
            lstVersatileBarItemsHorizontal.Clear();
            lstVersatileBarItemsVertical.Clear();
            dicVolumeDisplayNames.Clear();
            List<bool> lstItemState_H = new List<bool>();
            List<bool> lstItemState_V = new List<bool>();
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec\VersatileBar")) {
                // ItemStateH holds one bit per item, least significant bit first: byte 0x05
                // expands to true, false, true and then five false values for items 0 to 7.
                byte[] bytes = key.GetValue("ItemStateH") as byte[];
                if(bytes != null) {
                    for(int i = 0; i < bytes.Length; i++) {
                        for(int j = 0; j < 8; j++) {
                            lstItemState_H.Add(GetBool(bytes[i], j));
                        }
                    }
                }
                bytes = key.GetValue("ItemStateV") as byte[];
                if(bytes != null) {
                    for(int i = 0; i < bytes.Length; i++) {
                        for(int j = 0; j < 8; j++) {
                            lstItemState_V.Add(GetBool(bytes[i], j));
                        }
                    }
                }

                // CreateSubKey also creates the subkey when it is missing, so a first run reads an
                // empty list instead of failing.
                using(RegistryKey keyH = key.CreateSubKey("Horizontal")) {
                    foreach(string name in keyH.GetValueNames()) {
                        if(name.Length > 0) {
                            switch(keyH.GetValueKind(name)) {
                                case RegistryValueKind.Binary: {
                                    byte[] idl = keyH.GetValue(name) as byte[];
                                    // Empty or missing IDLs are dropped instead of becoming dead
                                    // buttons.
                                    if(ShellMethods.IsIDLNullOrEmpty(idl)) {
                                        break;
                                    }
                                    lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.IDL, name, true, idl));
                                    break;
                                }

                                case RegistryValueKind.String: {
                                    string groupName = keyH.GetValue(name) as string;
                                    if(string.IsNullOrEmpty(groupName)) {
                                        break;
                                    }
                                    lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.Group, name, true, groupName));
                                    break;
                                }

                                case RegistryValueKind.MultiString: {
                                    string[] appdata = keyH.GetValue(name) as string[];
                                    if(appdata == null || appdata.Length != APPLAUNCHERDATA_LEN) {
                                        break;
                                    }
                                    lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.AppLauncher, name, true, appdata));
                                    break;
                                }

                                // Any DWORD value is a separator; its name and data are not read,
                                // so the SeparatorN names that SaveSettings writes only keep the
                                // values distinct.
                                case RegistryValueKind.DWord:
                                    lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.Separator));
                                    break;
                            }
                        }
                    }
                    using(RegistryKey keyHi = keyH.OpenSubKey("IconResource")) {
                        if(keyHi != null) {
                            // Deferred projection over the list built above, evaluated again on
                            // each Contains call.
                            var items = lstVersatileBarItemsHorizontal.Select(v => v.DisplayName);
                            foreach(string name in keyHi.GetValueNames()) {
                                if(keyHi.GetValue(name) is string resource && !string.IsNullOrEmpty(resource)
                                    && items.Contains(name)) {
                                    dicIconResourcesH[name] = resource;
                                }
                            }
                        }
                    }
                }
                // Items beyond the stored bits keep the text-shown state true from their
                // constructor.
                for(int i = 0; i < lstVersatileBarItemsHorizontal.Count; i++) {
                    if(lstItemState_H.Count > i) {
                        lstVersatileBarItemsHorizontal[i].ShowItemText = lstItemState_H[i];
                    }
                }

                using(RegistryKey keyV = key.CreateSubKey("Vertical")) {
                    foreach(string name in keyV.GetValueNames()) {
                        if(name.Length > 0) {
                            switch(keyV.GetValueKind(name)) {
                                case RegistryValueKind.Binary: {
                                    byte[] idl = keyV.GetValue(name) as byte[];
                                    if(ShellMethods.IsIDLNullOrEmpty(idl)) {
                                        break;
                                    }
                                    lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.IDL, name, true, idl));
                                    break;
                                }

                                case RegistryValueKind.String: {
                                    string groupName = keyV.GetValue(name) as string;
                                    if(string.IsNullOrEmpty(groupName)) {
                                        break;
                                    }
                                    lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.Group, name, true, groupName));
                                    break;
                                }

                                case RegistryValueKind.MultiString: {
                                    string[] appdata = keyV.GetValue(name) as string[];
                                    if(appdata == null || appdata.Length != APPLAUNCHERDATA_LEN) {
                                        break;
                                    }
                                    lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.AppLauncher, name, true, appdata));
                                    break;
                                }

                                case RegistryValueKind.DWord:
                                    lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.Separator));
                                    break;
                            }
                        }
                    }
                    using(RegistryKey keyVi = keyV.OpenSubKey("IconResource")) {
                        if(keyVi != null) {
                            var items = lstVersatileBarItemsVertical.Select(v => v.DisplayName);
                            foreach(string name in keyVi.GetValueNames()) {
                                if(keyVi.GetValue(name) is string resource && !string.IsNullOrEmpty(resource)
                                    && items.Contains(name)) {
                                    dicIconResourcesV[name] = resource;
                                }
                            }
                        }
                    }
                }
                for(int i = 0; i < lstVersatileBarItemsVertical.Count; i++) {
                    if(lstItemState_V.Count > i) {
                        lstVersatileBarItemsVertical[i].ShowItemText = lstItemState_V[i];
                    }
                }

                // VolumeCache values are named by the label and hold the volume serial number; a
                // -1 from GetValueSafe is skipped.
                using(RegistryKey volumeNameKey = key.CreateSubKey("VolumeCache")) {
                    foreach(string name in volumeNameKey.GetValueNames()) {
                        if(name.Length > 0) {
                            // When two values hold the same serial, the later one in enumeration
                            // order wins.
                            int val = RegistryUtil.GetValueSafe(volumeNameKey, name, -1);
                            if(val != -1) {
                                dicVolumeDisplayNames[val] = name;
                            }
                        }
                    }
                }
            }
            // First run only: the flag is set so this never repeats, and when both lists are empty
            // the Libraries and Computer known folders are added to both orientations.
            if(fInit && !Config.Bool(Scts.VersatileBar_OnceEnabled)) {
                // Add items which is enabled by default
                Config.Set(Scts.VersatileBar_OnceEnabled, true);
                if(lstVersatileBarItemsVertical.Count == 0 && lstVersatileBarItemsHorizontal.Count == 0) {
                    if(PInvoke.SHGetKnownFolderIDList(COMGUIDS.FOLDERID_UsersLibraries, 0, IntPtr.Zero, out IntPtr ptr) == HR.S_OK) {
                        using(IDLWrapper idlw = new IDLWrapper(ptr)) {
                            string displayName = idlw.DisplayName;
                            lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.IDL, displayName, true, idlw.IDL));
                            lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.IDL, displayName, true, idlw.IDL));
                        }
                    }
                    if(PInvoke.SHGetKnownFolderIDList(COMGUIDS.FOLDERID_ComputerFolder, 0, IntPtr.Zero, out ptr) == HR.S_OK) {
                        using(IDLWrapper idlw = new IDLWrapper(ptr)) {
                            string displayName = idlw.DisplayName;
                            lstVersatileBarItemsVertical.Add(new VersatileBarItem(ItemType.IDL, displayName, true, idlw.IDL));
                            lstVersatileBarItemsHorizontal.Add(new VersatileBarItem(ItemType.IDL, displayName, true, idlw.IDL));
                        }
                    }
                    // Saves both orientations with fSync false, so no messages are posted, then
                    // persists the config.
                    SaveSettings(true, false, IntPtr.Zero);
                    SaveSettings(false, false, IntPtr.Zero);
                    Config.Save();
                }
            }
        }

        /// <summary>
        /// Saves this band's orientation and syncs the other bands, excluding this window because
        /// it is already current.
        /// </summary>
        private void SaveSettings() {
            SaveSettings(IsVertical, true, Handle);
        }

        /// <summary>
        /// Rewrites one orientation's subtree from scratch, so removed items disappear: the subtree
        /// is deleted, each item with a name, or a separator, becomes a value, and the text-shown
        /// bits are packed into ItemStateV or ItemStateH. Separators are named Separator1,
        /// Separator2 and so on in order, the volume cache is always rewritten, and with fSync the
        /// other bands are told to rebuild after the registry write.
        /// </summary>
        private static void SaveSettings(bool fVertical, bool fSync, IntPtr hwndExclude) {
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec\VersatileBar")) {
                string key_Separator = "Separator";
                int count = 1;
                List<bool> lstItemState = new List<bool>();
                if(fVertical) {
                    // Passing false makes the delete a no-op when the subtree is absent.
                    key.DeleteSubKeyTree("Vertical", false);  // To remove items which has been removed
                    using(RegistryKey keyV = key.CreateSubKey("Vertical")) {
                        foreach(VersatileBarItem item in lstVersatileBarItemsVertical) {
                            // The state bit is appended before the type switch, so bit positions
                            // follow the order in which items are visited.
                            if(!string.IsNullOrEmpty(item.DisplayName) || item.ItemType == ItemType.Separator) {
                                lstItemState.Add(item.ShowItemText);
                                switch(item.ItemType) {
                                    case ItemType.IDL: {
                                        if(ShellMethods.IsIDLNullOrEmpty(item.IDL)) {
                                            break;
                                        }
                                        keyV.SetValue(item.DisplayName, item.IDL);
                                        break;
                                    }
                                    case ItemType.Group: {
                                        keyV.SetValue(item.DisplayName, item.GroupName);
                                        break;
                                    }
                                    case ItemType.AppLauncher: {
                                        keyV.SetValue(item.DisplayName, item.ApplicationData);
                                        break;
                                    }
                                    case ItemType.Separator: {
                                        // The counter is shared by both branches but only one
                                        // branch runs, so numbering starts at 1 for each save.
                                        keyV.SetValue(key_Separator + (count++), 0);
                                        break;
                                    }
                                }
                            }
                        }
                        // The IconResource subkey was removed with its parent above, so only the
                        // current dictionary entries are written back.
                        using(RegistryKey keyVi = keyV.CreateSubKey("IconResource")) {
                            foreach(string name in dicIconResourcesV.Keys) {
                                keyVi.SetValue(name, dicIconResourcesV[name]);
                            }
                        }
                    }
                    // An empty list gives no bytes, and then the earlier ItemState value on the
                    // parent key is left in place.
                    byte[] bytes = BoolToByte(lstItemState);
                    if(bytes.Length > 0) {
                        key.SetValue("ItemStateV", bytes);
                    }
                } else {
                    key.DeleteSubKeyTree("Horizontal", false);
                    using(RegistryKey keyH = key.CreateSubKey("Horizontal")) {
                        foreach(VersatileBarItem item in lstVersatileBarItemsHorizontal) {
                            if(!string.IsNullOrEmpty(item.DisplayName) || item.ItemType == ItemType.Separator) {
                                lstItemState.Add(item.ShowItemText);
                                switch(item.ItemType) {
                                    case ItemType.IDL: {
                                        if(ShellMethods.IsIDLNullOrEmpty(item.IDL)) {
                                            break;
                                        }
                                        keyH.SetValue(item.DisplayName, item.IDL);
                                        break;
                                    }
                                    case ItemType.Group: {
                                        keyH.SetValue(item.DisplayName, item.GroupName);
                                        break;
                                    }
                                    case ItemType.AppLauncher: {
                                        keyH.SetValue(item.DisplayName, item.ApplicationData);
                                        break;
                                    }
                                    case ItemType.Separator: {
                                        keyH.SetValue(key_Separator + (count++), 0);
                                        break;
                                    }
                                }
                            }
                        }
                        using(RegistryKey keyHi = keyH.CreateSubKey("IconResource")) {
                            foreach(string name in dicIconResourcesH.Keys) {
                                keyHi.SetValue(name, dicIconResourcesH[name]);
                            }
                        }
                    }
                    byte[] bytes = BoolToByte(lstItemState);
                    if(bytes.Length > 0) {
                        key.SetValue("ItemStateH", bytes);
                    }
                }
                // Every value is deleted and rewritten from dicVolumeDisplayNames, with the label
                // as the value name and the serial as its data.
                using(RegistryKey volumeNameKey = key.CreateSubKey("VolumeCache")) {
                    foreach(string name in volumeNameKey.GetValueNames()) {
                        volumeNameKey.DeleteValue(name, false);
                    }
                    foreach(int val in dicVolumeDisplayNames.Keys) {
                        volumeNameKey.SetValue(dicVolumeDisplayNames[val], val);
                    }
                }
            }
            // Sync runs after the key is closed, so receivers that reread the registry see the
            // completed write.
            if(fSync) {
                SyncAll(hwndExclude, fVertical, false);
            }
        }

        /// <summary>
        /// Notifies the bands of one orientation: in this process through WM_SYNCVBAR posts, and in
        /// other processes through InstanceManager with the orientation-specific message, passing
        /// fConfig as 1 or 0. The excluded handle is the band that made the change.
        /// </summary>
        internal static void SyncAll(IntPtr hwndVBarExlcude, bool fVertical, bool fConfig) {
            const int WM_SYNCPROCESS_HVBAR = 0x8008;
            const int WM_SYNCPROCESS_VVBAR = 0x8009;
            SyncThreads(hwndVBarExlcude, fVertical, fConfig);
            InstanceManager.SyncProcesses(fVertical ? WM_SYNCPROCESS_VVBAR : WM_SYNCPROCESS_HVBAR, fConfig ? (IntPtr)1 : IntPtr.Zero,
                IntPtr.Zero, hwndVBarExlcude);
        }

        /// <summary>
        /// Posts rather than sends, so each target rebuilds from its own message loop after this
        /// call returns; wParam 1 marks vertical and lParam 1 a config-only change.
        /// </summary>
        private static void SyncThreads(IntPtr hwndVBarExlcude, bool fVertical, bool fConfig) {
            const int WM_SYNCVBAR = 0x8001;
            foreach(IntPtr hwnd in InstanceManager.GetHandles(fVertical ? Toolbar.VerticalVersatileBar : Toolbar.HorizontalVersatileBar)) {
                if(hwnd != hwndVBarExlcude) {
                    PInvoke.PostMessage(hwnd, WM_SYNCVBAR, fVertical ? (IntPtr)1 : IntPtr.Zero, fConfig ? (IntPtr)1 : IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Reapplies the tooltip setting; for the vertical band it also invalidates the rebar's
        /// toolbar child, the base bar and the rebar, then updates the background color and
        /// repaints.
        /// </summary>
        internal void RefreshVersatileBar() {
            toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
            if(IsVertical) {
                PInvoke.InvalidateRect(PInvoke.FindWindowEx(hwndRebar, IntPtr.Zero, "ToolbarWindow32", null), IntPtr.Zero, true);
                PInvoke.InvalidateRect(PInvoke.GetWindowLongPtr(hwndRebar, GWL.HWNDPARENT), IntPtr.Zero, true);
                // vertical mode immediately checks Bounds to decide if it need to redraw the background
                PInvoke.InvalidateRect(hwndRebar, IntPtr.Zero, true);
                toolStrip.BackColor = BackgroundColor;
                this.Refresh();
            }
        }

        /// <summary>
        /// Discards every button and builds one per list entry, in list order, so toolStrip.Items
        /// and VersatileBarItems stay index-aligned. Icon choice: a custom icon keyed by display
        /// name wins; otherwise a group uses its own resource or its first member's icon, a
        /// launcher its resource or its target's icon, and an IDL item its shell icon. Network
        /// items, and groups that are missing, empty or on the network, get a placeholder without
        /// the path being read.
        /// </summary>
        private void InitializeItems() {
            toolStrip.SuspendLayout();
            DisposeItems();
            toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
            // Status-bar text follows the details setting each time the bar is rebuilt.
            explorerManager.StatusbarMessageHelper.Subscribe(toolStrip, Config.Bool(Scts.DetailsInStatusText));
            ResetMinSize();
            TextImageRelation textImageRelation = TextImageRelation;
            foreach(VersatileBarItem item in VersatileBarItems) {
                if(item.ItemType == ItemType.Separator) {
                    ToolStripSeparatorEx separatorEx = new ToolStripSeparatorEx();
                    separatorEx.Tag = item;
                    toolStrip.Items.Add(separatorEx);
                    continue;
                }
                ToolStripButtonEx tsb = new ToolStripButtonEx(item);
                tsb.TextImageRelation = textImageRelation;
                // Custom icons are looked up by display name, which is why RenameItem moves the
                // key along with the name.
                if(IconResouceDictionary.TryGetValue(item.DisplayName, out string iconResource)) {
                    tsb.Image = LoadImageFromIconResource(iconResource, IsVertical, item.ItemType == ItemType.Group);
                    tsb.UsingIconResource = true;
                } else if(item.ItemType == ItemType.Group) {
                    // A group whose first member is on the network, or that is missing or empty,
                    // gets the placeholder icon with the group overlay.
                    if(!tsb.IsSlow && GroupManager.TryGet(item.GroupName, out GroupItemInfo giItem) && giItem.Items.Count > 0) {
                        if(string.IsNullOrEmpty(giItem.IconResource)) {
                            tsb.Image = LoadImage(giItem.Items[0], IsVertical, true, false);
                        } else {
                            tsb.Image = LoadImageFromIconResource(giItem.IconResource, IsVertical, true);
                        }
                    } else {
                        tsb.Image = LoadImage(null, IsVertical, true, false);
                    }
                } else if(item.ItemType == ItemType.AppLauncher) {
                    // Reading MenuItemArguments also stores the launcher's resolved path in
                    // ApplicationData[2], which ShowShellContextMenu later uses.
                    MenuItemArguments mia = item.MenuItemArguments;
                    if(mia != null) {
                        if(string.IsNullOrEmpty(mia.IconResource)) {
                            using(IDLWrapper idlw = new IDLWrapper(mia.Path)) {
                                tsb.Image = LoadImage(idlw.IDL, IsVertical, false, true);
                            }
                        } else {
                            tsb.Image = LoadImageFromIconResource(mia.IconResource, IsVertical, false);
                        }
                    }
                } else {
                    // Network items skip the shell icon lookup and get a generic file or
                    // placeholder icon based on IsFile.
                    if(tsb.IsSlow) {
                        tsb.Image = LoadImage(null, IsVertical, false, tsb.IsFile);
                    } else {
                        tsb.Image = LoadImage(item.IDL, IsVertical, false, false);
                    }
                }
                toolStrip.Items.Add(tsb);
            }
            toolStrip.ResumeLayout();
            // MaxSize needs the text widths measured during the resumed layout, and it compares
            // against the MinSize.Height set by the earlier ResetMinSize call.
            ResetMaxSize();
            ResetMinSize();
            RefreshRebar();
        }

        /// <summary>
        /// Adds one IDL item at the end without rebuilding the other buttons, then saves and syncs;
        /// returns null when the IDL is unavailable or its display name is empty.
        /// </summary>
        private ToolStripButtonEx AppendNewItem(IDLWrapper idlw) {
            if(idlw.Available) {
                toolStrip.SuspendLayout();
                string name = MakeUniqueName(idlw.DisplayName, null);
                if(!string.IsNullOrEmpty(name)) {
                    VersatileBarItem vbiNew = new VersatileBarItem(ItemType.IDL, name, true, idlw.IDL);
                    VersatileBarItems.Add(vbiNew);
                    ToolStripButtonEx tsb = new ToolStripButtonEx(vbiNew);
                    tsb.TextImageRelation = TextImageRelation;
                    tsb.Image = LoadImage(idlw.IDL, IsVertical, false, false);
                    toolStrip.Items.Add(tsb);
                    toolStrip.ResumeLayout();
                    Refresh();
                    SaveSettings();
                    return tsb;
                }
            }
            return null;
        }

        /// <summary>
        /// Inserts dropped IDLs at the insertion mark, or at the end when there is none. A drag
        /// that began on this bar without Ctrl is a move: the new entry copies the dragged item's
        /// name and text state and the original is removed afterwards, by reference. Example with
        /// A, B, C and A dropped at position 3: the insert gives A, B, C, A', and the removal gives
        /// B, C, A'. Otherwise names are made unique, and text shows if any item already shows it.
        /// </summary>
        private void AddDroppedItems(List<IntPtr> lstPIDLs) {
            int position = toolStrip.InsertionPoint == -1 ? VersatileBarItems.Count : toolStrip.InsertionPoint;
            // Ctrl turns a drag from this bar into a copy instead of a move.
            bool fWantsReorder = this.tsbDragStart != null && !(Control.ModifierKeys == Keys.Control);
            bool anyItemShowText = AnyItemShowText();
            foreach(IntPtr pidl in lstPIDLs) {
                using(IDLWrapper idlw = new IDLWrapper(pidl)) {
                    if(idlw.Available) {
                        string name = fWantsReorder ? tsbDragStart.VersatileBarItem.DisplayName : MakeUniqueName(idlw.DisplayName, null);
                        bool fShowText = fWantsReorder ? tsbDragStart.VersatileBarItem.ShowItemText : anyItemShowText;
                        if(!string.IsNullOrEmpty(name)) {
                            VersatileBarItems.Insert(position++, new VersatileBarItem(ItemType.IDL, name, fShowText, idlw.IDL));
                        }
                    }
                }
            }
            if(fWantsReorder) {
                VersatileBarItems.Remove(tsbDragStart.VersatileBarItem);
            }
            SaveSettings();
            InitializeItems();
        }

        /// <summary>
        /// Same insert-then-remove move as AddDroppedItems; a move skips the GroupManager check, so
        /// the moved button keeps its group name even if that group is gone, while a new item needs
        /// the group to exist.
        /// </summary>
        private void CreateGroupItem(string groupName) {
            bool fWantsReorder = this.tsbDragStart != null && !(Control.ModifierKeys == Keys.Control);
            // don't need to be created if fWantsReorder == true
            if(fWantsReorder || GroupManager.TryGet(groupName, out GroupItemInfo grpItem)) {
                int position = toolStrip.InsertionPoint == -1 ? VersatileBarItems.Count : toolStrip.InsertionPoint;
                string name = fWantsReorder ? tsbDragStart.VersatileBarItem.DisplayName : MakeUniqueName(groupName, null);
                bool fShowText = fWantsReorder ? tsbDragStart.VersatileBarItem.ShowItemText : AnyItemShowText();
                VersatileBarItems.Insert(position, new VersatileBarItem(ItemType.Group, name, fShowText, groupName));
                if(fWantsReorder) {
                    VersatileBarItems.Remove(tsbDragStart.VersatileBarItem);
                }
                SaveSettings();
                InitializeItems();
            }
        }

        /// <summary>
        /// Appends one item per non-empty group at the end, with text shown, each name made unique
        /// against the list as it grows.
        /// </summary>
        private void CreateAllGroups() {
            if(GroupManager.ItemCount > 0) {
                foreach(GroupItemInfo gii in GroupManager.Items) {
                    if(gii.Items.Count > 0) {
                        string uniqueName = MakeUniqueName(gii.Name, null);
                        VersatileBarItems.Add(new VersatileBarItem(ItemType.Group, uniqueName, true, gii.Name));
                    }
                }
                SaveSettings();
                InitializeItems();
            }
        }

        /// <summary>
        /// Adds every drive that DriveInfo.GetDrives reports, with text shown. An exception ends
        /// the loop quietly and skips the save and rebuild, while entries already added stay in the
        /// list.
        /// </summary>
        private void CreateDriveItems() {
            try {
                foreach(DriveInfo dInfo in DriveInfo.GetDrives()) {
                    using(IDLWrapper idlw = new IDLWrapper(dInfo.Name)) {
                        VersatileBarItems.Add(new VersatileBarItem(ItemType.IDL, MakeUniqueName(idlw.DisplayName, null), true, idlw.IDL));
                    }
                }
                SaveSettings();
                InitializeItems();
            } catch { }
        }

        private void CreateAppLaucherItem(string keyName, string valName) {
            bool fWantsReorder = this.tsbDragStart != null && !(Control.ModifierKeys == Keys.Control);
            int position = toolStrip.InsertionPoint == -1 ? VersatileBarItems.Count : toolStrip.InsertionPoint;
            string name = fWantsReorder ? tsbDragStart.VersatileBarItem.DisplayName : MakeUniqueName(valName, null);
            bool fShowText = fWantsReorder ? tsbDragStart.VersatileBarItem.ShowItemText : AnyItemShowText();
            // The third slot starts empty; VersatileBarItem.MenuItemArguments later fills it with
            // the resolved path.
            string[] appdata = new string[] { keyName, valName, String.Empty };
            VersatileBarItems.Insert(position, new VersatileBarItem(ItemType.AppLauncher, name, fShowText, appdata));
            if(fWantsReorder) {
                VersatileBarItems.Remove(tsbDragStart.VersatileBarItem);
            }
            SaveSettings();
            InitializeItems();
        }

        /// <summary>
        /// A separator dragged from this bar without Ctrl is moved: the new one is inserted, then
        /// the old one is removed through the list entry stored in its Tag.
        /// </summary>
        private void CreateSeparator() {
            bool fWantsReorder = this.separatorDragStart != null && !(Control.ModifierKeys == Keys.Control);
            int position = toolStrip.InsertionPoint == -1 ? VersatileBarItems.Count : toolStrip.InsertionPoint;
            VersatileBarItems.Insert(position, new VersatileBarItem(ItemType.Separator));
            if(fWantsReorder) {
                VersatileBarItems.Remove((VersatileBarItem)separatorDragStart.Tag);
            }
            SaveSettings();
            InitializeItems();
        }

        /// <summary>
        /// Returns a bitmap of the system icon for an IDL, for a generic file when fIsFile ("*."
        /// with USEFILEATTRIBUTES), or for an empty path otherwise. SHGetFileInfo with SYSICONINDEX
        /// returns the system image list handle, zero on failure. The icon is then taken from the
        /// image list for the configured size, where the tile setting uses the list asked for the
        /// medium setting, and LoadImageCore finishes it. Returns null on any failure.
        /// </summary>
        static private Bitmap LoadImage(byte[] idl, bool fVertical, bool fGroup, bool fIsFile) {
            SHFILEINFO shfi = new SHFILEINFO();
            IntPtr hImg;
            if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                using(IDLWrapper idlw = new IDLWrapper(idl, false)) {
                    hImg = PInvoke.SHGetFileInfo(idlw.PIDL, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX | SHGFI.PIDL);
                }
            } else if(fIsFile) {
                // USEFILEATTRIBUTES makes the lookup work from the name pattern alone, without a
                // real file.
                hImg = PInvoke.SHGetFileInfo("*.", 0, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX | SHGFI.USEFILEATTRIBUTES);
            } else {
                hImg = PInvoke.SHGetFileInfo(String.Empty, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX);
            }
            if(hImg != IntPtr.Zero) {
                int imgListSize = fVertical ? Config.Get(Scts.VersatileBar_IconSizeV) : Config.Get(Scts.VersatileBar_IconSizeH);
                IntPtr hImgList;
                if(MCR.SUCCEEDED(PInvoke.SHGetImageList((SHIL)(imgListSize == Graphic.ILSIZE_TILE ? Graphic.ILSIZE_MEDIUM : imgListSize), COMGUIDS.IID_IImageList, out hImgList))
                    && hImgList != IntPtr.Zero) {
                    try {
                        return LoadImageCore(fGroup, imgListSize, PInvoke.ImageList_GetIcon(hImgList, shfi.iIcon, 0));
                    } finally {
                        // SHGetImageList returns a counted interface pointer, released here even
                        // if LoadImageCore throws.
                        Marshal.Release(hImgList);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Pixel size from the setting: large 32, small 16, anything else 48, including medium,
        /// which LoadImageCore then shrinks to 24.
        /// </summary>
        private Bitmap LoadImageFromIconResource(string iconResource, bool fVertical, bool fGroup) {
            int imgListSize = fVertical ? Config.Get(Scts.VersatileBar_IconSizeV) : Config.Get(Scts.VersatileBar_IconSizeH);
            int size = imgListSize switch {
                Graphic.ILSIZE_LARGE => 32,
                Graphic.ILSIZE_SMALL => 16,
                _ => 48,
            };
            return LoadImageCore(fGroup, imgListSize, Graphic.LoadIconFromPath(iconResource, size));
        }

        /// <summary>
        /// Converts an icon handle to a bitmap and destroys the handle; a null handle returns null.
        /// Group icons get the overlay drawn into the icon at the target size, except at the medium
        /// setting, where the 48-pixel source is first scaled down to 24 and a 10-pixel mark is
        /// drawn at the lower left.
        /// </summary>
        static private Bitmap LoadImageCore(bool fGroup, int nImageList, IntPtr hicon) {
            if(hicon == IntPtr.Zero) {
                return null;
            }
            if(fGroup && nImageList != Graphic.ILSIZE_MEDIUM) {
                int size = nImageList switch {
                    Graphic.ILSIZE_LARGE => 32,
                    Graphic.ILSIZE_SMALL => 16,
                    _ => 48,
                };
                QGroupOpener.DrawIconOverlay(ref hicon, Graphic.ScaleX(size));
            }
            Bitmap bitmap = Icon.FromHandle(hicon).ToBitmap();
            PInvoke.DestroyIcon(hicon);
            // Shrink the extra large icon to the medium size
            if(bitmap != null && nImageList == Graphic.ILSIZE_MEDIUM) {
                // For medium, a 48 by 48 source area (both DPI-scaled) is redrawn into 24 by 24
                // with bicubic filtering.
                Bitmap newbitmap = new Bitmap(Graphic.ScaleX(24), Graphic.ScaleY(24));
                using(var graphics = System.Drawing.Graphics.FromImage(newbitmap)) {
                    Rectangle sourceRect = new Rectangle(0, 0, Graphic.ScaleX(48), Graphic.ScaleY(48));
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(bitmap, new Rectangle(0, 0, Graphic.ScaleX(24), Graphic.ScaleY(24)), sourceRect, GraphicsUnit.Pixel);
                    if(fGroup) {
                        using(Bitmap bitmapMark = Resources_Image.overlayQTG_10) {
                            // The mark's top is ScaleX(24) minus 10, placing it in the bottom-left
                            // corner of the shrunken image.
                            graphics.DrawImage(bitmapMark, 0, Graphic.ScaleX(24) - 10, 10, 10);
                        }
                    }
                }
                bitmap.Dispose();
                return newbitmap;
            } else {
                return bitmap;
            }
        }

        /// <summary>
        /// Returns null or empty input unchanged, cuts it to 64 characters, then appends " (n)"
        /// from 2 upward until no other item matches ignoring case; vbiToRename is skipped, so
        /// renaming an item to its own name keeps it. Example with Docs and Docs (2) present: the
        /// first pass hits Docs and tries Docs (2), the scan restarts and hits that, tries Docs
        /// (3), and a clean pass returns it. The suffix is added after the cut, so results can
        /// exceed 64 characters.
        /// </summary>
        private string MakeUniqueName(string name, VersatileBarItem vbiToRename) {
            // Title Bar sometimes becomes an empty string
            if(string.IsNullOrEmpty(name)) {
                return name;
            }
            if(name.Length > 64) {
                name = name.Substring(0, 64);
            }
            int count = 1;
            string retName = name;
            bool fSame;
            do {
                fSame = false;
                foreach(VersatileBarItem item in VersatileBarItems) {
                    if(item != vbiToRename && string.Equals(item.DisplayName, retName, StringComparison.OrdinalIgnoreCase)) {
                        fSame = true;
                        retName = name + " (" + (++count) + ")";
                        break;
                    }
                }
            } while(fSame);
            return retName;
        }

        /// <summary>
        /// Disposing a ToolStripItem removes it from its owner's Items, so index 0 is always the
        /// next one; each button's Dispose also frees its bitmap.
        /// </summary>
        private void DisposeItems() {
            while(toolStrip.Items.Count > 0) {
                toolStrip.Items[0].Dispose();
            }
        }

        /// <summary>
        /// Applies the current text placement to the existing buttons without recreating them, then
        /// redoes the size limits.
        /// </summary>
        private void RefreshItemTextImageRelation() {
            TextImageRelation textImageRelation = TextImageRelation;
            toolStrip.SuspendLayout();
            foreach(ToolStripItem tsi in toolStrip.Items) {
                tsi.TextImageRelation = textImageRelation;
            }
            toolStrip.ResumeLayout();
            ResetMaxSize();
            ResetMinSize();
            RefreshRebar();
        }

        /// <summary>
        /// Sets the toolbar image size from the icon-size setting and derives the MinSize height as
        /// image height plus padding: 12 for the vertical band in both layouts, ScaleY(24) for
        /// horizontal image-above, and 9 for horizontal image-before. Example: a 16-pixel image,
        /// horizontal image-above, with ScaleY(24) equal to 24, gives 40.
        /// </summary>
        private void ResetMinSize() {
            if(TextImageRelation == TextImageRelation.ImageAboveText) {
                switch(IconSize) {
                    case Graphic.ILSIZE_LARGE:
                        toolStrip.ImageScalingSize = Graphic.LargeImageSize;
                        break;
                    case Graphic.ILSIZE_SMALL:
                        toolStrip.ImageScalingSize = Graphic.SmallImageSize;
                        break;
                    case Graphic.ILSIZE_MEDIUM:
                        toolStrip.ImageScalingSize = Graphic.MiddleImageSize;
                        break;
                    case Graphic.ILSIZE_TILE:
                        toolStrip.ImageScalingSize = Graphic.ExtraLargeImageSize;
                        break;
                }
                MinSize = new Size(Graphic.ScaleX(16), toolStrip.ImageScalingSize.Height + (this.IsVertical ? 12 : Graphic.ScaleY(24)));
            } else if(TextImageRelation == TextImageRelation.ImageBeforeText) {
                switch(IconSize) {
                    case Graphic.ILSIZE_LARGE:
                        toolStrip.ImageScalingSize = Graphic.LargeImageSize;
                        break;
                    case Graphic.ILSIZE_SMALL:
                        toolStrip.ImageScalingSize = Graphic.SmallImageSize;
                        break;
                    case Graphic.ILSIZE_MEDIUM:
                        toolStrip.ImageScalingSize = Graphic.MiddleImageSize;
                        break;
                    case Graphic.ILSIZE_TILE:
                        toolStrip.ImageScalingSize = Graphic.ExtraLargeImageSize;
                        break;
                }
                MinSize = new Size(Graphic.ScaleX(16), toolStrip.ImageScalingSize.Height + (this.IsVertical ? 12 : 9));
            }
        }

        /// <summary>
        /// Horizontal band: both components are -1. Vertical band: the second component is the
        /// widest full text width, plus 8 and the image height for image-before, never below
        /// MinSize.Height. Example, vertical image-before with a 16-pixel image and widest text
        /// 100: 100 + 8 + 16 = 124.
        /// </summary>
        private void ResetMaxSize() {
            if(TextImageRelation == TextImageRelation.ImageAboveText) {
                MaxSize = new Size(-1, IsVertical ? Math.Max(MaxFullTextWidth, MinSize.Height) : -1);
            } else if(TextImageRelation == TextImageRelation.ImageBeforeText) {
                int extraHeight = 8;
                switch(IconSize) {
                    case Graphic.ILSIZE_LARGE:
                        extraHeight += Graphic.LargeImageSize.Height;
                        break;
                    case Graphic.ILSIZE_SMALL:
                        extraHeight += Graphic.SmallImageSize.Height;
                        break;
                    case Graphic.ILSIZE_MEDIUM:
                        extraHeight += Graphic.MiddleImageSize.Height;
                        break;
                    case Graphic.ILSIZE_TILE:
                        extraHeight += Graphic.ExtraLargeImageSize.Height;
                        break;
                }
                MaxSize = new Size(-1, IsVertical ? Math.Max(MaxFullTextWidth + extraHeight, MinSize.Height) : -1);
            }
        }

        /// <summary>
        /// -2 marks that no button was seen, so an empty bar reports 256. Buttons that hide text
        /// report -1, so a bar where every button hides its text returns -1; otherwise the result
        /// is the largest fullTextWidth measured in the last layout.
        /// </summary>
        private int MaxFullTextWidth {
            get {
                int width = -2;
                foreach(ToolStripItem tsi in toolStrip.Items) {
                    if(tsi is ToolStripButtonEx tsb && width < tsb.FullTextWidth) {
                        width = tsb.FullTextWidth;
                    }
                }
                return Math.Max(-1, width == -2 ? 256 : width);
            }
        }

        /// <summary>
        /// Group buttons get the managed group menu. IDL and launcher buttons get the shell context
        /// menu of their target with the bar's own commands inserted at positions 0 to 6 above it;
        /// if the target cannot be bound, only Remove is offered. Every exception is swallowed, and
        /// the finally block releases the COM objects, clears ContextMenu2, resets the button flag
        /// and repaints.
        /// </summary>
        private void ShowShellContextMenu(ToolStripButtonEx tsb, Point pnt, bool fByKey) {
            const uint MF_BYPOSITION = 0x0400;
            const uint MF_GRAYED = 0x0001;
            const uint MF_CHECKED = 0x0008;
            const uint MF_SEPARATOR = 0x0800;
            // Bar commands use IDs at the top of the range and are matched before any shell
            // command in the switch after TrackPopupMenu.
            const int OPENINPLACE = 0xFFF9;
            const int RENAME = 0xFFFA;
            const int SHOWTEXT = 0xFFFB;
            const int REMOVEITEM = 0xFFFF;
            const int SETICON = 0xFFF5;
            const int RESETICON = 0xFFF4;
            if(tsb == null) {
                return;
            }
            if(tsb.VersatileBarItem.ItemType == ItemType.Group) {
                ShowContextMenuForGroup(tsb, pnt, fByKey);
                return;
            }

            // TPM_RETURNCMD, plus TPM_RIGHTALIGN | TPM_LAYOUTRTL for right-to-left layouts
            uint dwMenuOption = QEnvironment.RightToLeft ? 0x8108u : 0x0100u;
            IShellFolder isfParent = null;
            // Makes the button draw its focus rectangle on its next paint; finally resets the flag
            // whatever path is taken.
            tsb.ContextMenued = true;
            try {
                IDLWrapper idlw;
                bool fAppLaucher = false;
                if(tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                    idlw = new IDLWrapper(tsb.VersatileBarItem.IDL, false);
                } else if(tsb.VersatileBarItem.ItemType == ItemType.AppLauncher) {
                    // Slot 2 holds the launcher's resolved path, written when MenuItemArguments
                    // was read during InitializeItems.
                    idlw = new IDLWrapper(tsb.VersatileBarItem.ApplicationData[2]);
                    fAppLaucher = true;
                } else {
                    // Returning inside the try still runs finally, so ContextMenued is cleared.
                    return;
                }
                using(idlw) {
                    IntPtr pidlRelative;
                    if(idlw.Available && PInvoke.SHBindToParent(idlw.PIDL, COMGUIDS.IID_IShellFolder, out isfParent, out pidlRelative) == HR.S_OK) {
                        IntPtr[] pidls = new IntPtr[] { pidlRelative };
                        object pcm;
                        uint nothing = 0;
                        // ContextMenu2 is kept on the manager so WndProc can forward menu messages
                        // to it while TrackPopupMenu runs.
                        if(isfParent.GetUIObjectOf(Handle, pidls.Length, pidls, COMGUIDS.IID_IContextMenu, ref nothing, out pcm) == HR.S_OK) {
                            explorerManager.ContextMenu2 = pcm as IContextMenu2;
                            if(explorerManager.ContextMenu2 != null) {
                                using(ContextMenu cm = new ContextMenu()) {
                                    // Shell commands are added at position 0 with IDs from 1 to
                                    // 0xFFFF, so a returned ID n maps to command offset n - 1.
                                    uint count = 0;
                                    if(Control.ModifierKeys.HasFlag(Keys.Shift)) {
                                        count |= 256; // CMF_EXTENDEDVERBS
                                    }
                                    // Do not set CMF_CANRENAME to keep the launcher name
                                    explorerManager.ContextMenu2.QueryContextMenu(cm.Handle, 0, 1, 0xFFFF, count);
                                    // Open-in-place is grayed for disabled buttons, files and
                                    // launchers; Remove is grayed while the bar is locked, and
                                    // Reset Icon unless a custom icon is in use.
                                    uint uFlags1 = tsb.Enabled && idlw.IsFolder && !fAppLaucher ? MF_BYPOSITION : MF_BYPOSITION | MF_GRAYED;
                                    uint uFlags2 = tsb.VersatileBarItem.ShowItemText ? MF_BYPOSITION | MF_CHECKED : MF_BYPOSITION;
                                    PInvoke.InsertMenu(cm.Handle, 0, uFlags1, (IntPtr)OPENINPLACE, StringResources.VersatileBar.Menu[17]);
                                    PInvoke.InsertMenu(cm.Handle, 1, uFlags2, (IntPtr)SHOWTEXT, StringResources.VersatileBar.Menu[18]);
                                    PInvoke.InsertMenu(cm.Handle, 2, MF_BYPOSITION, (IntPtr)RENAME, StringResources.VersatileBar.Menu[19]);
                                    PInvoke.InsertMenu(cm.Handle, 3, IsLocked ? MF_BYPOSITION | MF_GRAYED : MF_BYPOSITION, (IntPtr)REMOVEITEM, StringResources.VersatileBar.Menu[20]);
                                    PInvoke.InsertMenu(cm.Handle, 4, MF_BYPOSITION, (IntPtr)SETICON, StringResources.Global.Menu[28]);
                                    // The separator inserted at position 6 sits between the bar's
                                    // commands and the shell's entries.
                                    PInvoke.InsertMenu(cm.Handle, 5, tsb.UsingIconResource ? MF_BYPOSITION : MF_BYPOSITION | MF_GRAYED, (IntPtr)RESETICON, StringResources.Global.Menu[29]);
                                    PInvoke.InsertMenu(cm.Handle, 6, MF_BYPOSITION | MF_SEPARATOR, IntPtr.Zero, null);
                                    // dwMenuOption includes TPM_RETURNCMD, so the chosen ID comes
                                    // back as the result, and 0 when the menu is dismissed.
                                    uint uRetVal = PInvoke.TrackPopupMenu(cm.Handle, dwMenuOption, pnt.X, pnt.Y, 0, Handle, IntPtr.Zero);
                                    switch(uRetVal) {
                                        case OPENINPLACE:
                                            InvokeButton(tsb, true, MouseButtons.None);
                                            break;

                                        case SHOWTEXT:
                                            ToggleItemText(tsb, fByKey);
                                            break;

                                        case RENAME:
                                            RenameItem(tsb, fByKey);
                                            break;

                                        case REMOVEITEM:
                                            RemoveItem(tsb, fByKey);
                                            break;

                                        case SETICON:
                                            SetIcon(tsb);
                                            break;

                                        case RESETICON:
                                            ResetIcon(tsb);
                                            break;

                                        default:
                                            if(uRetVal != 0) {
                                                CMINVOKECOMMANDINFO cmi = new CMINVOKECOMMANDINFO();
                                                cmi.cbSize = Marshal.SizeOf(cmi);
                                                cmi.fMask = 0;
                                                cmi.hwnd = hwndExplorer;
                                                // IDs were assigned from 1, so the ID minus 1 is the
                                                // command offset, passed as an integer verb in the
                                                // low 16 bits.
                                                cmi.lpVerb = (IntPtr)(uRetVal - 1 & 0xFFFF);
                                                cmi.lpParameters = IntPtr.Zero;
                                                cmi.lpDirectory = IntPtr.Zero;
                                                cmi.nShow = 1; // SW_SHOWNORMAL
                                                cmi.dwHotKey = 0;
                                                cmi.hIcon = IntPtr.Zero;
                                                explorerManager.ContextMenu2.InvokeCommand(ref cmi);
                                            }
                                            break;
                                    }
                                }
                                return;
                            }
                        }
                    }
                }
                // Fallback when the target cannot be bound or yields no context menu: a one-entry
                // menu offering Remove.
                using(ContextMenu cm = new ContextMenu()) {
                    PInvoke.InsertMenu(cm.Handle, 0, MF_BYPOSITION, (IntPtr)REMOVEITEM, StringResources.VersatileBar.Menu[20]);
                    uint uRetVal = PInvoke.TrackPopupMenu(cm.Handle, dwMenuOption, pnt.X, pnt.Y, 0, Handle, IntPtr.Zero);
                    if(uRetVal == REMOVEITEM) {
                        RemoveItem(tsb, fByKey);
                    }
                }
            } catch { } finally {
                if(isfParent != null) {
                    Marshal.ReleaseComObject(isfParent);
                }
                // The interface stored on the manager is released and cleared here, so WndProc
                // stops forwarding menu messages.
                if(explorerManager.ContextMenu2 != null) {
                    Marshal.ReleaseComObject(explorerManager.ContextMenu2);
                    explorerManager.ContextMenu2 = null;
                }
                tsb.ContextMenued = false;
                toolStrip.Refresh();
            }
        }

        /// <summary>
        /// Trims the shared item menu back to its six fixed entries, appends a separator and the
        /// group's members, enables the per-item commands and shows it; those commands act on
        /// tsbContextMenued, cleared again in contextMenuForItems_Closed.
        /// </summary>
        private void ShowContextMenuForGroup(ToolStripButtonEx tsb, Point pnt, bool fByKey) {
            contextMenuForItems.SuspendLayout();
            while(contextMenuForItems.Items.Count > 6) {
                contextMenuForItems.Items[6].Dispose();
            }
            contextMenuForItems.Items.Add(new ToolStripSeparatorEx());
            // Member entries are added only for an existing, non-empty group; otherwise the menu
            // ends with the separator.
            if(GroupManager.TryGet(tsb.VersatileBarItem.GroupName, out GroupItemInfo giItem) && giItem.Items.Count > 0) {
                List<ToolStripItem> lst = MenuUtility.MakeGroupSubItems(giItem, false, null);
                foreach(QMenuItem item in lst) {
                    item.ImageKey = Graphic.GetImageKey(item.Path, item.IDL, null, null, Graphic.ImageList, false);
                }
                contextMenuForItems.Items.AddRange(lst.ToArray());
            }
            tsbContextMenued = tsb;
            tsmiShowText.Checked = tsb.VersatileBarItem.ShowItemText;
            contextMenuForItems.ByKey = fByKey;
            tsmiShowText.Enabled = tsmiRename.Enabled = tsmiSetIcon.Enabled = true;
            tsmiResetIcon.Enabled = tsb.UsingIconResource;
            contextMenuForItems.ResumeLayout();
            tsb.ContextMenued = true;
            contextMenuForItems.Show(pnt);
        }

        /// <summary>
        /// Reuses the same menu for a separator: only Remove stays usable, and the click handler
        /// sees separatorContextMenued and removes the separator. The entries disabled here are
        /// enabled again by the next group menu.
        /// </summary>
        private void ShowContextMenuForSep(ToolStripSeparator tss, Point pnt) {
            contextMenuForItems.SuspendLayout();
            while(contextMenuForItems.Items.Count > 6) {
                contextMenuForItems.Items[6].Dispose();
            }
            separatorContextMenued = tss;
            ((ToolStripSeparatorEx)tss).ContextMenued = true;
            tsmiShowText.Enabled = tsmiRename.Enabled = tsmiSetIcon.Enabled = tsmiResetIcon.Enabled = false;
            contextMenuForItems.ResumeLayout();
            contextMenuForItems.Show(pnt);
        }

        /// <summary>
        /// Runs a button's action. Folders follow the click setting for the mouse button and
        /// modifier; any value outside 0 to 4, such as -1 for an unmatched modifier combination,
        /// does nothing. Files run through AppLauncher, groups open or, on middle click, open in
        /// new tabs, and launchers run their stored arguments. fInPlace forces in-place navigation
        /// for folders.
        /// </summary>
        private void InvokeButton(ToolStripButtonEx tsb, bool fInPlace, MouseButtons mouseButton) {
            if(explorerManager != null) {
                if(tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                    using(IDLWrapper idlw = new IDLWrapper(tsb.VersatileBarItem.IDL)) {
                        if(idlw.Available) {
                            if(idlw.IsFolder) {
                                if(fInPlace) {
                                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, tsb.VersatileBarItem.IDL));
                                    return;
                                }
                                int configValue = MakeItemClickConfigVal(mouseButton == MouseButtons.Left);
                                switch(configValue) {
                                    case 0: // open in place
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.OpenInPlace, tsb.VersatileBarItem.IDL));
                                        break;
                                    case 1: // new tab
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, tsb.VersatileBarItem.IDL, BarCommandOptions.IgnoreModKeys));
                                        break;
                                    case 2: // new window
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewWindow, tsb.VersatileBarItem.IDL));
                                        break;
                                    case 3: // properties
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.ShowProperties, tsb.VersatileBarItem.IDL));
                                        break;
                                    case 4: // clipboard path
                                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.ClipboardPath, tsb.VersatileBarItem.IDL));
                                        break;
                                }
                            } else {
                                if(idlw.HasPath) {
                                    AppLauncher.Execute(new MenuItemArguments(idlw.Path, String.Empty, String.Empty, 0, MenuGenre.VersatileBar), hwndExplorer);
                                }
                            }
                        }
                    }
                } else if(tsb.VersatileBarItem.ItemType == ItemType.Group) {
                    explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                    explorerManager.InvokeCommand(new CommandInfo(mouseButton == MouseButtons.Middle ? BarCommand.GroupNewTab : BarCommand.GroupOpen, tsb.VersatileBarItem.GroupName));
                } else if(tsb.VersatileBarItem.ItemType == ItemType.AppLauncher) {
                    MenuItemArguments mia = tsb.VersatileBarItem.MenuItemArguments;
                    if(mia != null) {
                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.LaunchApplicationByMia, mia));
                    }
                }
            }
        }

        /// <summary>
        /// The rebuild recreates every button, so the keyboard selection is restored by index
        /// afterwards.
        /// </summary>
        private void ToggleItemText(ToolStripButtonEx tsb, bool fByKey) {
            int index = toolStrip.Items.IndexOf(tsb);
            tsb.VersatileBarItem.ShowItemText = !tsb.VersatileBarItem.ShowItemText;
            InitializeItems();
            SaveSettings();
            if(fByKey && index > -1 && index < toolStrip.Items.Count) {
                toolStrip.Items[index].Select();
            }
        }

        /// <summary>
        /// Icon resources are keyed by display name, so after a confirmed rename the entry moves
        /// from the old name to the name RenameItemCore settled on, and the bar is rebuilt and
        /// saved; keyboard selection is restored by index.
        /// </summary>
        private void RenameItem(ToolStripButtonEx tsb, bool fByKey) {
            using(RenameDialog dlg = new RenameDialog()) {
                int index = toolStrip.Items.IndexOf(tsb);
                if(dlg.ShowDialog(hwndExplorer, tsb.Text, StringResources.Dialogs.VersatileBar[2]) == DialogResult.OK) {
                    string oldName = tsb.VersatileBarItem.DisplayName;
                    RenameItemCore(tsb.VersatileBarItem, dlg.NewName);
                    // rename an icon resource on vbar
                    if(IconResouceDictionary.TryGetValue(oldName, out string iconResource)) {
                        IconResouceDictionary.Remove(oldName);
                        IconResouceDictionary[tsb.VersatileBarItem.DisplayName] = iconResource;
                    }

                    InitializeItems();
                    SaveSettings();
                }
                if(fByKey && index > -1 && index < toolStrip.Items.Count) {
                    toolStrip.Items[index].Select();
                }
            }
        }

        /// <summary>
        /// Applies a unique version of the new name. For a ready removable drive with a readable
        /// serial, the name goes into the volume cache and DisplayName stays unchanged, so the
        /// label follows that medium; an empty name drops the cache entry. Other removable-drive
        /// cases set the name or fall back to the shell name, and an exception there falls through
        /// to the plain assignment below. An empty name leaves IDL items unchanged and resets
        /// groups to the group name and launchers to the launcher value name.
        /// </summary>
        private void RenameItemCore(VersatileBarItem vbi, string strNewName) {
            strNewName = MakeUniqueName(strNewName, vbi);   // args are modified
            switch(vbi.ItemType) {
                case ItemType.IDL: {
                    using(IDLWrapper item = new IDLWrapper(vbi.IDL, false)) {
                        if(item.HasPath && PathString.IsDrive(item.Path) && item.IsRemovable) {
                            try {
                                if(new DriveInfo(item.Path).IsReady) {
                                    if(item.Validate()) {
                                        int volume = PathString.GetVolumeSerialNumber(item.Path);
                                        if(volume != -1) {
                                            // keep in cache
                                            if(!string.IsNullOrEmpty(strNewName)) {
                                                dicVolumeDisplayNames[volume] = strNewName;
                                            } else {
                                                dicVolumeDisplayNames.Remove(volume);
                                            }
                                            break;
                                        }
                                    }
                                }
                                if(!string.IsNullOrEmpty(strNewName)) {
                                    vbi.DisplayName = strNewName;
                                } else {
                                    vbi.DisplayName = MakeUniqueName(item.DisplayName, vbi);
                                }
                                break;
                            } catch { }
                        }
                    }
                    if(!string.IsNullOrEmpty(strNewName)) {
                        vbi.DisplayName = strNewName;
                    }
                    break;
                }

                case ItemType.Group: {
                    if(!string.IsNullOrEmpty(strNewName)) {
                        vbi.DisplayName = strNewName;
                    } else {
                        vbi.DisplayName = MakeUniqueName(vbi.GroupName, vbi);
                    }
                    break;
                }

                case ItemType.AppLauncher: {
                    if(!string.IsNullOrEmpty(strNewName)) {
                        vbi.DisplayName = strNewName;
                    } else {
                        // AppLaucher items fall back to the launcher's value name.
                        vbi.DisplayName = MakeUniqueName(vbi.ApplicationData[1], vbi);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the entry and its icon resource, rebuilds and saves; with keyboard use it
        /// selects the item now at the same index, or the last one when the removed item was last.
        /// </summary>
        private void RemoveItem(ToolStripButtonEx tsb, bool fByKey) {
            int index = toolStrip.Items.IndexOf(tsb);
            if(index > -1) {
                VersatileBarItems.Remove(tsb.VersatileBarItem);
                IconResouceDictionary.Remove(tsb.VersatileBarItem.DisplayName);
                InitializeItems();
                SaveSettings();
                if(fByKey) {
                    if(toolStrip.Items.Count > index) {
                        toolStrip.Items[index].Select();
                    } else if(toolStrip.Items.Count > 0) {
                        toolStrip.Items[toolStrip.Items.Count - 1].Select();
                    }
                }
            }
        }

        /// <summary>
        /// The separator's Tag links it to its list entry; an untagged separator is ignored.
        /// Selection after keyboard removal works as in RemoveItem.
        /// </summary>
        private void RemoveSeparator(ToolStripSeparator tss, bool fByKey) {
            int index = toolStrip.Items.IndexOf(tss);
            if(index > -1) {
                if(tss.Tag is VersatileBarItem vbi) {
                    VersatileBarItems.Remove(vbi);
                    InitializeItems();
                    SaveSettings();
                    if(fByKey) {
                        if(toolStrip.Items.Count > index) {
                            toolStrip.Items[index].Select();
                        } else if(toolStrip.Items.Count > 0) {
                            toolStrip.Items[toolStrip.Items.Count - 1].Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default for new items: text shows when at least one existing item shows it; an empty
        /// list gives false.
        /// </summary>
        private bool AnyItemShowText() {
            foreach(VersatileBarItem vbi in VersatileBarItems) {
                if(vbi.ShowItemText) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The dialog starts from the current resource, if any; on OK the resource is stored under
        /// the display name and the bar is rebuilt and saved.
        /// </summary>
        private void SetIcon(ToolStripButtonEx tsb) {
            IconPickDialog dlg = new IconPickDialog();
            if(IconResouceDictionary.TryGetValue(tsb.VersatileBarItem.DisplayName, out string iconResource)) {
                dlg.IconResource = iconResource;
            }
            if(dlg.ShowDialog(this) == DialogResult.OK) {
                IconResouceDictionary[tsb.VersatileBarItem.DisplayName] = dlg.IconResource;
                InitializeItems();
                SaveSettings();
            }
        }

        /// <summary>
        /// Rebuilds and saves only when a custom icon was actually removed.
        /// </summary>
        private void ResetIcon(ToolStripButtonEx tsb) {
            if(IconResouceDictionary.Remove(tsb.VersatileBarItem.DisplayName)) {
                InitializeItems();
                SaveSettings();
            }
        }

        /// <summary>
        /// Bit n of b, 0 being the least significant.
        /// </summary>
        static private bool GetBool(byte b, int n) {
            return (b & (1 << n)) != 0;
        }

        static private void SetBool(ref byte b, int n, bool f) {
            if(f) {
                b = (byte)(b | (1 << n));
            } else {
                b = (byte)(b & ~(1 << n));
            }
        }

        /// <summary>makes a lst into byte[]</summary>
        static private byte[] BoolToByte(List<bool> lst) {
            // Packs eight flags per byte, first flag in bit 0, stopping as soon as the queue is
            // empty: true, false, true gives one byte 0x05, and nine flags give two bytes with
            // only bit 0 of the second in use. An empty list gives an empty array.
            Queue<bool> queue = new Queue<bool>(lst);
            List<byte> list = new List<byte>();
            while(queue.Count > 0) {
                byte newByte = 0;
                for(int i = 0; i < 8; i++) {
                    if(queue.Dequeue()) {
                        SetBool(ref newByte, i, true);
                    }
                    if(queue.Count == 0) {
                        break;
                    }
                }
                list.Add(newByte);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Looks up the configured action for a left or middle click; only no modifier or exactly
        /// one of Ctrl, Shift or Alt matches, so combinations such as Ctrl+Shift return -1.
        /// </summary>
        static private int MakeItemClickConfigVal(bool fLeft) {
            if(fLeft) {
                switch(Control.ModifierKeys) {
                    case Keys.None:
                        return Config.Get(Scts.VersatileBarItemClick);
                    case Keys.Control:
                        return Config.Get(Scts.VersatileBarItemClickCtrl);
                    case Keys.Shift:
                        return Config.Get(Scts.VersatileBarItemClickShft);
                    case Keys.Alt:
                        return Config.Get(Scts.VersatileBarItemClickAlt);
                }
            } else {  // middle
                switch(Control.ModifierKeys) {
                    case Keys.None:
                        return Config.Get(Scts.VersatileBarItemMiddleClick);
                    case Keys.Control:
                        return Config.Get(Scts.VersatileBarItemMiddleClickCtrl);
                    case Keys.Shift:
                        return Config.Get(Scts.VersatileBarItemMiddleClickShft);
                    case Keys.Alt:
                        return Config.Get(Scts.VersatileBarItemMiddleClickAlt);
                }
            }
            return -1;
        }

        #region prop
        // Need to refer if it's sensitive to vertical or not
        internal virtual bool IsVertical {
            // Always false in this class; the item list, icon dictionary, config keys, layout and
            // painting all read it, so an override returning true switches the whole band.
            get {
                return false;
            }
        }

        /// <summary>
        /// Vertical: the configured color when background drawing is on, otherwise the default
        /// color. Horizontal: transparent.
        /// </summary>
        private Color BackgroundColor {
            get {
                if(IsVertical) {
                    return Config.Bool(Scts.VersatileBar_DrawBackgroundV) ? Config.ExplorerBarVertBGColor : Config.Default.ExplorerBarVertBGColor;
                } else {
                    return Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Stored as 1 for image-before and 0 for image-above; any other stored value reads as
        /// image-above. The setter syncs the config.
        /// </summary>
        private TextImageRelation TextImageRelation {
            get {
                if(IsVertical) {
                    int index = Config.Get(Scts.VersatileBar_TextImageRelatonV);
                    return index == 1 ? TextImageRelation.ImageBeforeText : TextImageRelation.ImageAboveText;
                } else {
                    int index = Config.Get(Scts.VersatileBar_TextImageRelatonH);
                    return index == 1 ? TextImageRelation.ImageBeforeText : TextImageRelation.ImageAboveText;
                }
            }
            set {
                if(IsVertical) {
                    if(value == TextImageRelation.ImageBeforeText) {
                        Config.Set(Scts.VersatileBar_TextImageRelatonV, 1);
                    } else { // images above text
                        Config.Set(Scts.VersatileBar_TextImageRelatonV, 0);
                    }
                } else {
                    if(value == TextImageRelation.ImageBeforeText) {
                        Config.Set(Scts.VersatileBar_TextImageRelatonH, 1);
                    } else { // images above text
                        Config.Set(Scts.VersatileBar_TextImageRelatonH, 0);
                    }
                }
                Config.Sync();
            }
        }

        private int IconSize {
            get {
                return IsVertical ?
                    Config.Get(Scts.VersatileBar_IconSizeV) : Config.Get(Scts.VersatileBar_IconSizeH);
            }
            set {
                if(IsVertical) {
                    Config.Set(Scts.VersatileBar_IconSizeV, value);
                } else {
                    Config.Set(Scts.VersatileBar_IconSizeH, value);
                }
                Config.Sync();
            }
        }

        private bool IsLocked {
            get {
                return IsVertical ?
                    Config.Bool(Scts.VersatileBar_LockItemsV) : Config.Bool(Scts.VersatileBar_LockItemsH);
            }
            set {
                if(IsVertical) {
                    Config.Set(Scts.VersatileBar_LockItemsV, value);
                } else {
                    Config.Set(Scts.VersatileBar_LockItemsH, value);
                }
                Config.Sync();
            }
        }

        /// <summary>
        /// The static list for this band's orientation; edits through it are shared with every band
        /// of that orientation in the process.
        /// </summary>
        private IList<VersatileBarItem> VersatileBarItems {
            get {
                return IsVertical ? lstVersatileBarItemsVertical : lstVersatileBarItemsHorizontal;
            }
        }

        /// <summary>
        /// Same per-orientation choice for the icon resource dictionary.
        /// </summary>
        private Dictionary<string, string> IconResouceDictionary {
            get {
                return IsVertical ? dicIconResourcesV : dicIconResourcesH;
            }
        }

        private bool SubDirTipEnabled {
            get {
                return IsVertical ? Config.Bool(Scts.VersatileBar_EnableSubDirTipV) : Config.Bool(Scts.VersatileBar_EnableSubDirTipH);
            }
        }
        #endregion

        #region event
        /// <summary>
        /// Left-click path for every button kind; afterwards the toolbar's tooltip state is
        /// updated.
        /// </summary>
        private void toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem is ToolStripButtonEx tsbEx) {
                InvokeButton(tsbEx, false, MouseButtons.Left);
                ReflectionUtil.UpdateToolTip(toolStrip, null);
            }
        }

        /// <summary>
        /// Raises the band's own focus handling, only once its handle exists.
        /// </summary>
        private void toolStrip_GotFocus(object sender, EventArgs e) {
            if(IsHandleCreated) {
                // this.Focus() doesn't trigger this event
                base.OnGotFocus(e);
            }
        }

        private void toolStrip_MouseWheel(object sender, MouseEventArgs e) {
            HandleMouseWheel(e);
        }

        /// <summary>
        /// Rotates the bar when it has at least two items and is unlocked: wheel up moves the last
        /// item to the front, wheel down the first to the end, in toolStrip.Items and the list
        /// together so indices stay aligned. Example with A, B, C and one notch up: C, A, B.
        /// Tooltips are off during the move and an open overflow drop-down is closed. Each notch
        /// restarts timerWheel's 2.5-second countdown, so a burst is saved once.
        /// </summary>
        private void HandleMouseWheel(MouseEventArgs e) {
            if(toolStrip.Items.Count > 1 && !IsLocked) {
                toolStrip.SuspendLayout();
                toolStrip.RaiseOnMouseLeave();
                toolStrip.ShowItemToolTipsEx = false;
                try {
                    IList<VersatileBarItem> lstItems = VersatileBarItems;
                    if(e.Delta > 0) {
                        ToolStripItem tsi = toolStrip.Items[toolStrip.Items.Count - 1];
                        toolStrip.Items.RemoveAt(toolStrip.Items.Count - 1);
                        toolStrip.Items.Insert(0, tsi);

                        VersatileBarItem vbi = lstItems[lstItems.Count - 1];
                        lstItems.RemoveAt(lstItems.Count - 1);
                        lstItems.Insert(0, vbi);
                    } else {
                        ToolStripItem tsi = toolStrip.Items[0];
                        toolStrip.Items.RemoveAt(0);
                        toolStrip.Items.Add(tsi);

                        VersatileBarItem vbi = lstItems[0];
                        lstItems.RemoveAt(0);
                        lstItems.Add(vbi);
                    }
                    if(toolStrip.OverflowButton != null && toolStrip.OverflowButton.Visible &&
                        toolStrip.OverflowButton.HasDropDownItems && toolStrip.OverflowButton.DropDown.Visible) {
                        toolStrip.OverflowButton.DropDown.Close();
                    }
                } finally {
                    toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
                    toolStrip.ResumeLayout();
                }
                if(timerWheel == null) {
                    timerWheel = new Timer(components);
                    timerWheel.Interval = 2500;
                    timerWheel.Tick += new EventHandler(timerWheel_Tick);
                } else {
                    timerWheel.Enabled = false;
                }
                timerWheel.Enabled = true;
            }
        }

        /// <summary>
        /// Fires once: it disables itself, then saves and syncs the rotated order.
        /// </summary>
        private void timerWheel_Tick(object sender, EventArgs e) {
            timerWheel.Enabled = false;
            SaveSettings();
        }

        /// <summary>
        /// Records a possible drag start on a button or separator unless dragging is disabled; the
        /// drag itself begins in toolStrip_MouseMoveEx.
        /// </summary>
        private void toolStrip_MouseDownEx(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left && !Config.Bool(Scts.VersatileBar_NoStartDrag)) {
                ToolStripItem tsi = toolStrip.GetItemAt(e.Location);
                if(tsi is ToolStripButtonEx tsb) {
                    tsbDragStart = tsb;
                    pntDragStart = e.Location;
                } else if(tsi is ToolStripSeparator tss) {
                    separatorDragStart = tss;
                    pntDragStart = e.Location;
                }
            }
        }

        /// <summary>
        /// Once the pointer leaves the system drag rectangle, starts a drag whose data the drop
        /// handler reads back: the IDL for shell items, a prefixed group string, the launcher
        /// array, or the separator marker. Control.DoDragDrop returns only when the drag ends, and
        /// the drop handlers read the start fields to detect a move, so those are cleared only
        /// afterwards. Without a pending drag, hovering opens the sub-folder tip for groups,
        /// folders and .QTTabGroup files and hides it elsewhere.
        /// </summary>
        private void toolStrip_MouseMoveEx(object sender, MouseEventArgs e) {
            if(tsbDragStart != null || separatorDragStart != null) {
                if(DragDropUtils.OutOfSystemDragSize(pntDragStart, e.Location)) {
                    if(tsbDragStart != null) {
                        switch(tsbDragStart.VersatileBarItem.ItemType) {
                            case ItemType.IDL:
                                ShellMethods.DoDragDrop(tsbDragStart.VersatileBarItem.IDL, Handle, DragDropEffects.Copy | DragDropEffects.Link, false);
                                break;
                            case ItemType.Group:
                                toolStrip.DoDragDrop("EvbeTecGroup:" + tsbDragStart.VersatileBarItem.GroupName, DragDropEffects.Copy | DragDropEffects.Link);
                                break;
                            case ItemType.AppLauncher:
                                toolStrip.DoDragDrop(new DataObject(DataFormats.StringFormat, tsbDragStart.VersatileBarItem.ApplicationData), DragDropEffects.Copy | DragDropEffects.Link);
                                break;
                        }
                    } else if(separatorDragStart != null) {
                        toolStrip.DoDragDrop(CLIPBOARDSTRING_SEPARATOR, DragDropEffects.Copy | DragDropEffects.Link);
                    }
                    ClearDragStartItems();
                }
            } else {
                // Tips appear only when enabled and, unless configured for inactive windows, only
                // while this window is in the foreground.
                if(SubDirTipEnabled && (Config.Bool(Scts.SubDirTipForInactiveWindow) || hwndExplorer == PInvoke.GetForegroundWindow())) {
                    ToolStripButtonEx tsb = toolStrip.GetItemAt(e.Location) as ToolStripButtonEx;
                    if(tsb != null) {
                        // Still over the button that owns the tip, so it stays open.
                        if(tsb == tsbSubDirTipped) {
                            return;
                        }
                        if(tsb.VersatileBarItem.ItemType == ItemType.Group) {
                            if(ShowSubDirTipForGroup(tsb, false)) {
                                return;
                            }
                        } else if(tsb.VersatileBarItem.ItemType == ItemType.IDL && (!tsb.IsFile || tsb.IsQTG)) {
                            if(ShowSubDirTip(tsb, false)) {
                                return;
                            }
                        }
                    }
                }
                HideSubDirTip();
            }
        }

        private void ClearDragStartItems() {
            tsbDragStart = null;
            separatorDragStart = null;
            pntDragStart = Point.Empty;
        }

        /// <summary>
        /// A release always ends a pending drag. A middle click opens groups and IDL items through
        /// InvokeButton; other buttons fall back to PerformClick, which runs the left-click path.
        /// </summary>
        private void toolStrip_MouseUpEx(object sender, MouseEventArgs e) {
            ClearDragStartItems();
            if(e.Button == MouseButtons.Middle) {
                if(toolStrip.GetItemAt(e.Location) is ToolStripButtonEx tsb && tsb.Enabled) {
                    if(tsb.VersatileBarItem.ItemType == ItemType.Group || tsb.VersatileBarItem.ItemType == ItemType.IDL) {
                        InvokeButton(tsb, false, MouseButtons.Middle);
                        ReflectionUtil.UpdateToolTip(toolStrip, null);
                    } else {
                        tsb.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the tip open when the pointer moved from the bar onto the tip itself.
        /// </summary>
        private void toolStrip_MouseLeave(object sender, EventArgs e) {
            if(!MouseIsOnSubDirTip()) {
                HideSubDirTip();
            }
        }

        /// <summary>
        /// Creates the entries on first use, refreshes the group list only when GroupManager
        /// reports it changed for tsmiAddGroup, and sets every check mark from the current
        /// settings; the group submenu is disabled when no groups exist.
        /// </summary>
        private void contextMenuForBar_Opening(object sender, CancelEventArgs e) {
            contextMenuForBar.SuspendLayout();
            try {
                InitializeMenuItems();
                contextMenuForBar.Alpha = Config.MenuOpacity;

                // The group list is rebuilt from scratch: Add All, a separator, then one entry per
                // non-empty group.
                if(GroupManager.IsDirtyFor(tsmiAddGroup)) {
                    if(GroupManager.ItemCount > 0) {
                        tsmiAddGroup.DropDown.SuspendLayout();
                        tsmiAddGroup.Enabled = true;
                        while(tsmiAddGroup.DropDownItems.Count > 0) {
                            tsmiAddGroup.DropDownItems[0].Dispose();
                        }
                        tsmiAddGroup.DropDownItems.AddRange(new ToolStripItem[] {
                            tsmiAddAllGroup, new ToolStripSeparatorEx(),
                        });
                        foreach(GroupItemInfo item in GroupManager.Items) {
                            if(item.Items.Count == 0) {
                                continue;
                            }
                            ToolStripMenuItem tsmi = new ToolStripMenuItem(item.Name);
                            if(string.IsNullOrEmpty(item.IconResource)) {
                                tsmi.ImageKey = Graphic.GetImageKey(item.EnsurePath(0), item.Items[0], null, null, Graphic.ImageList, false);
                            } else {
                                tsmi.ImageKey = Graphic.EnsureImageKeyFromIconResource(item.IconResource, Graphic.ImageList);
                            }
                            tsmiAddGroup.DropDownItems.Add(tsmi);
                        }
                        tsmiAddGroup.DropDown.ResumeLayout();
                    } else {
                        tsmiAddGroup.Enabled = false;
                    }
                }
                // Puts back a dummy so the launcher submenu can open when launchers exist but the
                // submenu is empty.
                if(LauncherManager.ItemExists && tsmiAddAppLaucher.DropDown.Items.Count == 0) {
                    tsmiAddAppLaucher.DropDown.Items.Add(MenuUtility.CreateDummyItem());
                }
                switch(TextImageRelation) {
                    case TextImageRelation.ImageAboveText:
                        tsmiTextImageRelation_ImageAbove.Checked = true;
                        tsmiTextImageRelation_ImageBefore.Checked = false;
                        break;
                    case TextImageRelation.ImageBeforeText:
                        tsmiTextImageRelation_ImageAbove.Checked = false;
                        tsmiTextImageRelation_ImageBefore.Checked = true;
                        break;
                }
                // Exactly one size entry is checked, matching the stored icon-size setting.
                switch(IconSize) {
                    case Graphic.ILSIZE_LARGE:
                        tsmi16.Checked = false;
                        tsmi24.Checked = false;
                        tsmi32.Checked = true;
                        tsmi48.Checked = false;
                        break;
                    case Graphic.ILSIZE_SMALL:
                        tsmi16.Checked = true;
                        tsmi24.Checked = false;
                        tsmi32.Checked = false;
                        tsmi48.Checked = false;
                        break;
                    case Graphic.ILSIZE_MEDIUM:
                        tsmi16.Checked = false;
                        tsmi24.Checked = true;
                        tsmi32.Checked = false;
                        tsmi48.Checked = false;
                        break;
                    case Graphic.ILSIZE_TILE:
                        tsmi16.Checked = false;
                        tsmi24.Checked = false;
                        tsmi32.Checked = false;
                        tsmi48.Checked = true;
                        break;
                }
                // Adding items is disabled while the bar is locked.
                tsmiLockItems.Checked = IsLocked;
                tsmiAddItems.Enabled = !IsLocked;
                tsmiAllowDrag.Checked = !Config.Bool(Scts.VersatileBar_NoStartDrag);
                tsmiAllowDropToSibling.Checked = !Config.Bool(Scts.VersatileBar_NoDropSiblings);
                // The sibling-drop entry is enabled only while dragging is allowed.
                tsmiAllowDropToSibling.Enabled = tsmiAllowDrag.Checked;
                if(IsVertical) {
                    tsmiAutoHideToolbars.Checked = Config.Bool(Scts.AutoHideVerticalVBar);
                } else {
                    tsmiLockToolBar.Checked = WindowUtil.IsToolbarLocked(hwndRebar);
                    tsmiAutoHideToolbars.Checked = ExplorerManager.AnyToolbarAutoHide;
                }
            } finally {
                contextMenuForBar.ResumeLayout();
            }
        }

        private void contextMenuForBar_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            // Bold font doesn't update properly when its font is changed in _Click event handler,
            // so force update when the menu is closed
            toolStrip.Refresh();
        }

        /// <summary>
        /// These entries do not check on click, so Checked still holds the old state and each
        /// toggle writes its inverse. Example: with dragging allowed (checked), a click sets
        /// NoStartDrag to true. Lock changes reach other bands as a config-only sync.
        /// </summary>
        private void contextMenuForBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmiLockItems) {
                IsLocked = !tsmiLockItems.Checked;
                SyncAll(Handle, IsVertical, true);
            } else if(e.ClickedItem == tsmiLockToolBar) {
                WindowUtil.LockToolbar(!tsmiLockToolBar.Checked, hwndExplorer, hwndRebar);
            } else if(e.ClickedItem == tsmiAutoHideToolbars) {
                if(IsVertical) {
                    explorerManager.ToggleVerticalAutoHideMode();
                } else {
                    explorerManager.ToggleAutoHideMode();
                }
            } else if(e.ClickedItem == tsmiAllowDrag) {
                Config.Set(Scts.VersatileBar_NoStartDrag, tsmiAllowDrag.Checked);
                Config.Sync();
                ClearDragStartItems();
            } else if(e.ClickedItem == tsmiAllowDropToSibling) {
                Config.Set(Scts.VersatileBar_NoDropSiblings, tsmiAllowDropToSibling.Checked);
                Config.Sync();
                ClearDragStartItems();
            }
        }

        private void contextMenuForItems_Opening(object sender, CancelEventArgs e) {
            // Menu opacity is read from the config on every opening.
            contextMenuForItems.Alpha = Config.MenuOpacity;
        }

        /// <summary>
        /// Clears the focus-rectangle flags and the menu's target fields, whether the menu showed a
        /// group or a separator.
        /// </summary>
        private void contextMenuForItems_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            if(tsbContextMenued != null) {
                tsbContextMenued.ContextMenued = false;
                toolStrip.Refresh();
            }
            tsbContextMenued = null;
            if(separatorContextMenued != null) {
                ((ToolStripSeparatorEx)separatorContextMenued).ContextMenued = false;
                toolStrip.Refresh();
            }
            separatorContextMenued = null;
            contextMenuForItems.ByKey = false;
        }

        /// <summary>
        /// Dispatches on the shared menu's target: Remove acts on the separator when one is set,
        /// otherwise on the button. Group members added by ShowContextMenuForGroup open in a new
        /// tab.
        /// </summary>
        private void contextMenuForItems_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmiShowText) {
                ToggleItemText(tsbContextMenued, contextMenuForItems.ByKey);
            } else if(e.ClickedItem == tsmiRename) {
                RenameItem(tsbContextMenued, contextMenuForItems.ByKey);
            } else if(e.ClickedItem == tsmiRemoveThis) {
                if(separatorContextMenued != null) {
                    RemoveSeparator(separatorContextMenued, false);
                } else if(tsbContextMenued != null) {
                    RemoveItem(tsbContextMenued, contextMenuForItems.ByKey);
                }
            } else if(e.ClickedItem == tsmiSetIcon) {
                SetIcon(tsbContextMenued);
            } else if(e.ClickedItem == tsmiResetIcon) {
                ResetIcon(tsbContextMenued);
            } else if(e.ClickedItem is QMenuItem qitem && qitem.Genre == MenuGenre.GroupSubItem && !ShellMethods.IsIDLNullOrEmpty(qitem.IDL) && explorerManager != null) {
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.FocusListView));
                explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, qitem.IDL));
            }
        }

        /// <summary>
        /// Any entry other than Add All is a group entry whose text is the group name.
        /// </summary>
        private void tsmiAddGroup_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmiAddAllGroup) {
                CreateAllGroups();
            } else {
                CreateGroupItem(e.ClickedItem.Text);
            }
        }

        /// <summary>
        /// Files and folders chosen in the dialog are appended one by one, each append saving and
        /// syncing; the dialog's item array is released in finally.
        /// </summary>
        private void tsmiAddItems_DropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmiAddFoldersAndFiles) {
                using(ModalSetter modal = ModalSetter.Activate(hwndExplorer)) {
                    using(FileOpenDialogEx dlg = new FileOpenDialogEx()) {
                        if(dlg.ShowDialog(hwndExplorer) == DialogResult.OK) {
                            IShellItemArray psia = dlg.ShellItemArray;
                            try {
                                if(ShellMethods.ExtractShellItemArray(psia, out List<IntPtr> lstPIDLs)) {
                                    foreach(IntPtr pidl in lstPIDLs) {
                                        using(IDLWrapper idlw = new IDLWrapper(pidl)) {
                                            AppendNewItem(idlw);
                                        }
                                    }
                                }
                            } finally {
                                if(psia != null) {
                                    Marshal.ReleaseComObject(psia);
                                }
                            }
                        }
                    }
                }
            } else if(e.ClickedItem == tsmiAddDrives) {
                CreateDriveItems();
            } else if(e.ClickedItem == tsmiAddSeparator) {
                CreateSeparator();
            }
        }

        /// <summary>
        /// Rebuilds the launcher entries only when LauncherManager reports changes for this
        /// submenu, replacing the dummy added at creation.
        /// </summary>
        private void tsmiAddAppLaucher_DropDownOpening(object sender, EventArgs e) {
            DropDownMenuReorderable ddmr = (DropDownMenuReorderable)tsmiAddAppLaucher.DropDown;
            if(LauncherManager.IsDirtyFor(tsmiAddAppLaucher)) {
                while(ddmr.Items.Count > 0) {
                    ddmr.Items[0].Dispose();
                }
                ddmr.Items.AddRange(
                    MenuUtility.CreateAppLauncherItems(new EventPack(new ToolStripItemClickedEventHandler(tsmiAddAppLaucher_DropDownItemClicked)), false).ToArray());
            }
            ddmr.Alpha = Config.MenuOpacity;
        }

        /// <summary>
        /// Handles launcher and directory entries from the launcher submenu tree; the clicked
        /// drop-down's Name is its registry path and must start with the launcher key. A directory
        /// entry reads the value's first string as a path and appends it as an IDL item, and a
        /// launcher file entry becomes a launcher item. Example: a Name of KEY_LAUNCHER plus a
        /// backslash and Tools gives the key name Tools, while the top-level Name, which ends in a
        /// backslash, gives an empty key name.
        /// </summary>
        private void tsmiAddAppLaucher_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            const string KEY_LAUNCHER = @"Software\Zenrabex\EvbeTec\AppLauncher";
            QMenuItem qmi = e.ClickedItem as QMenuItem;
            bool isDirectory = e.ClickedItem is DirectoryMenuItem;
            if(isDirectory || (qmi != null && qmi.Target == MenuTarget.File)) {
                string mainKeyName = ((DropDownMenuReorderable)sender).Name;
                string clickedName = e.ClickedItem.Name;
                if(mainKeyName.StartsWith(KEY_LAUNCHER)) {
                    if(isDirectory) {
                        using(RegistryKey key = Registry.CurrentUser.OpenSubKey(mainKeyName)) {
                            if(key != null) {
                                string[] values = key.GetValue(clickedName) as string[];
                                if(values != null && values.Length > 0) {
                                    using(IDLWrapper idlw = new IDLWrapper(values[0])) {
                                        AppendNewItem(idlw);
                                    }
                                }
                            }
                        }
                        // A directory entry closes the bar menu explicitly after adding.
                        contextMenuForBar.Close(ToolStripDropDownCloseReason.ItemClicked);
                    } else {
                        CreateAppLaucherItem(mainKeyName.Substring(KEY_LAUNCHER.Length + 1), clickedName);
                    }
                }
            }
        }

        /// <summary>
        /// allFalse ends true when at least one item shows text, and every item then gets false;
        /// when no item shows text, every item gets true.
        /// </summary>
        private void tsmiItemText_DropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmiToggleTexts) {
                bool allFalse = false;
                foreach(VersatileBarItem vbi in VersatileBarItems) {
                    if(vbi.ShowItemText) {
                        allFalse = true;
                        break;
                    }
                }
                foreach(VersatileBarItem vbi in VersatileBarItems) {
                    vbi.ShowItemText = !allFalse;
                }
                InitializeItems();
                SaveSettings();
            } else if(e.ClickedItem == tsmiTextImageRelation_ImageAbove) {
                // A text-placement change only re-lays-out the existing buttons, so other bands
                // get a config-only sync.
                if(!tsmiTextImageRelation_ImageAbove.Checked) {
                    tsmiTextImageRelation_ImageAbove.Checked = true;
                    tsmiTextImageRelation_ImageBefore.Checked = false;
                    TextImageRelation = TextImageRelation.ImageAboveText;
                    RefreshItemTextImageRelation();
                    SyncAll(Handle, IsVertical, true);
                }
            } else if(e.ClickedItem == tsmiTextImageRelation_ImageBefore) {
                if(!tsmiTextImageRelation_ImageBefore.Checked) {
                    tsmiTextImageRelation_ImageAbove.Checked = false;
                    tsmiTextImageRelation_ImageBefore.Checked = true;
                    TextImageRelation = TextImageRelation.ImageBeforeText;
                    RefreshItemTextImageRelation();
                    SyncAll(Handle, IsVertical, true);
                }
            }
        }

        /// <summary>
        /// A size change needs new bitmaps, so this band rebuilds and other bands get a full sync.
        /// </summary>
        private void tsmiImageSize_DropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem == tsmi16) {
                if(!tsmi16.Checked) {
                    IconSize = Graphic.ILSIZE_SMALL;
                    InitializeItems();
                    SyncAll(Handle, IsVertical, false);
                }
            } else if(e.ClickedItem == tsmi24) {
                if(!tsmi24.Checked) {
                    IconSize = Graphic.ILSIZE_MEDIUM;
                    InitializeItems();
                    SyncAll(Handle, IsVertical, false);
                }
            } else if(e.ClickedItem == tsmi32) {
                if(!tsmi32.Checked) {
                    IconSize = Graphic.ILSIZE_LARGE;
                    InitializeItems();
                    SyncAll(Handle, IsVertical, false);
                }
            } else if(e.ClickedItem == tsmi48) {
                if(!tsmi48.Checked) {
                    IconSize = Graphic.ILSIZE_TILE;
                    InitializeItems();
                    SyncAll(Handle, IsVertical, false);
                }
            }
        }

        private void dropDownsWithOpacity_Opening(object sender, CancelEventArgs e) {
            ((DropDownMenuBase)sender).Alpha = Config.MenuOpacity;
        }

        /// <summary>
        /// Filters the manager's sub-folder events to this band's orientation: a closed menu hides
        /// the tip, leaving it for somewhere other than the toolbar hides it, and a wheel over it
        /// hides it and rotates the bar.
        /// </summary>
        private void explorerManager_SubFolderMenuEvents(object sender, ExplorerManagerEventArgs e) {
            if((IsVertical && e.Source == SubFolderTipSource.VerticalVersatileBar) || (!IsVertical && e.Source == SubFolderTipSource.HorizontalVersatileBar)) {
                switch(e.SubFolderTipEventKind) {
                    case SubFolderTipEventKind.MenuClosed:
                        HideSubDirTip();
                        break;

                    case SubFolderTipEventKind.MouseLeaving:
                        if(toolStrip.Handle != PInvoke.WindowFromPoint(Control.MousePosition)) {
                            HideSubDirTip();
                        }
                        break;

                    case SubFolderTipEventKind.MouseWheelEx:
                        HideSubDirTip();
                        HandleMouseWheel(e.MouseEventArgs);
                        break;
                }
            }
        }

        /// <summary>
        /// Accepts every drag as a link at first; DragFileOver refines the effect.
        /// </summary>
        private void dropTargetWrapper_DragFileEnter(object sender, QDragEventArgs e) {
            e.Effect = DragDropEffects.Link;
            e.Continue = true;
        }

        /// <summary>
        /// On each drag move, works out either an insertion index for toolStrip.InsertionPoint or a
        /// button to drop into. The probe point is moved to the bar's centre line across the bar,
        /// so only the position along the bar matters. Over a button, the button's own drop effect
        /// is asked first; when it accepts, the middle three fifths mean drop into it and the outer
        /// fifths mean insert before or after, and when it refuses, the button's halves decide
        /// before or after.
        /// </summary>
        private void dropTargetWrapper_DragFileOver(object sender, QDragEventArgs e) {
            int position = -1;
            toolStrip.DrawInsertionMark = !IsLocked;
            e.Effect = IsLocked ? DragDropEffects.None : DragDropEffects.Link;
            Point pnt = toolStrip.PointToClient(new Point(e.X, e.Y));
            if(IsVertical) {
                pnt.X = toolStrip.Width / 2;
            } else {
                pnt.Y = toolStrip.Height / 2;
            }
            ToolStripItem tsi = toolStrip.GetItemAt(pnt);
            if(tsi != null) {
                // Over the overflow button, the insertion goes after the last visible item.
                if(tsi is ToolStripOverflowButton) {
                    for(int i = toolStrip.Items.Count - 1; i > -1; i--) {
                        if(toolStrip.Items[i].Visible) {
                            position = i + 1;
                            break;
                        }
                    }
                } else {
                    DragDropEffects de = DragDropEffects.None;
                    Rectangle tsiRect = tsi.Bounds;
                    ToolStripButtonEx tsbx = tsi as ToolStripButtonEx;
                    if(tsbx != null && tsbx.Enabled) {
                        // Hovering the dragged button itself: no drop and no tip.
                        if(tsbDragStart == tsbx) {
                            e.Effect = DragDropEffects.None;
                            HideSubDirTip();
                        } else if(tsbDragStart != null && Config.Bool(Scts.VersatileBar_NoDropSiblings)) {
                            // An own drag with sibling drops disabled only reorders and never
                            // drops into another button.
                            e.Effect = IsLocked ? DragDropEffects.None : DragDropEffects.Link;
                        } else {
                            IDLWrapper idlw = null;
                            // A launcher's IDL is resolved once from its path, silently with a 200
                            // limit, and stored in the item for later moves.
                            if(tsbx.VersatileBarItem.ItemType == ItemType.AppLauncher) {
                                if(ShellMethods.IsIDLNullOrEmpty(tsbx.VersatileBarItem.IDL)) {
                                    if(tsbx.VersatileBarItem.MenuItemArguments != null) {
                                        idlw = new IDLWrapper(tsbx.VersatileBarItem.MenuItemArguments.Path, IntPtr.Zero, ResolveOption.Silent, 200);
                                        // Caching the IDL in the item means later drag moves take
                                        // the branch for a stored IDL.
                                        if(idlw.Available) {
                                            tsbx.VersatileBarItem.IDL = idlw.IDL;
                                        }
                                    } else {
                                        idlw = null;
                                    }
                                } else {
                                    idlw = new IDLWrapper(tsbx.VersatileBarItem.IDL, IntPtr.Zero, ResolveOption.Silent, 200);
                                }
                            } else if(tsbx.VersatileBarItem.ItemType == ItemType.Group || tsbx.IsQTG) {
                                // Groups and .QTTabGroup files take Copy so they reach the
                                // drop-into zone; their visible effect is set to None below.
                                de = DragDropEffects.Copy;
                            } else {
                                idlw = new IDLWrapper(tsbx.VersatileBarItem.IDL, IntPtr.Zero, ResolveOption.Silent, 200);
                            }
                            if(idlw != null) {
                                using(idlw) {
                                    if(idlw.Available) {
                                        // Asks the target folder which effect it would give this
                                        // data under the current keys and allowed effects.
                                        ShellMethods.dropDataObject(e.Data, idlw.PIDL, e.KeyState, e.AllowedEffect, out de, true);
                                    }
                                }
                            }
                        }
                    }
                    // Insert mode. Example, a horizontal button at X 100 with width 40: a point at
                    // 115 is left of the centre at 120, so the mark goes before the button; at 125
                    // it goes after.
                    if(de == DragDropEffects.None) {  // insert
                        bool fLeftOrTop;
                        if(IsVertical) {
                            fLeftOrTop = tsiRect.Y + (tsiRect.Height / 2) > pnt.Y;
                        } else {
                            fLeftOrTop = tsiRect.X + (tsiRect.Width / 2) > pnt.X;
                        }
                        position = toolStrip.Items.IndexOf(tsi) + (fLeftOrTop ? 0 : 1);
                    } else {   // append or no drop
                        // Drop-into mode with edge zones one fifth of the button's length.
                        if(IsVertical) {
                            if(tsiRect.Y + (tsiRect.Height / 5) > pnt.Y) {
                                position = toolStrip.Items.IndexOf(tsi);
                            } else if(tsiRect.Bottom - (tsiRect.Height / 5) < pnt.Y) {
                                position = toolStrip.Items.IndexOf(tsi) + 1;
                            } else {
                                if(tsi != tsbSubDirTipped && tsbSubDirTipped != null) {
                                    HideSubDirTip();
                                }
                                toolStrip.DrawInsertionMark = false;
                                if(toolStrip.InsertionPoint != -1) {
                                    toolStrip.InsertionPoint = -1;
                                    toolStrip.Refresh();
                                }
                                // Drop-into: the mark is hidden, the target IDL kept for
                                // DragFileDrop, the button selected and its tip timer started.
                                idlDropTargetIntoItem = tsbx.VersatileBarItem.IDL;
                                tsi.Select();
                                StartTimerForDropHilitedItem(tsbx);
                                if(tsbx.VersatileBarItem.ItemType == ItemType.Group || tsbx.IsQTG) {
                                    e.Effect = DragDropEffects.None;
                                } else {
                                    e.Effect = de;
                                }
                                return;
                            }
                        } else if(tsiRect.X + (tsiRect.Width / 5) > pnt.X) {
                            position = toolStrip.Items.IndexOf(tsi);
                        } else if(tsiRect.Right - (tsiRect.Width / 5) < pnt.X) {
                            position = toolStrip.Items.IndexOf(tsi) + 1;
                        } else {
                            if(tsi != tsbSubDirTipped && tsbSubDirTipped != null) {
                                HideSubDirTip();
                            }
                            toolStrip.DrawInsertionMark = false;
                            if(toolStrip.InsertionPoint != -1) {
                                toolStrip.InsertionPoint = -1;
                                toolStrip.Refresh();
                            }
                            idlDropTargetIntoItem = tsbx.VersatileBarItem.IDL;
                            tsi.Select();
                            StartTimerForDropHilitedItem(tsbx);
                            if(tsbx.VersatileBarItem.ItemType == ItemType.Group || tsbx.IsQTG) {
                                e.Effect = DragDropEffects.None;
                            } else {
                                e.Effect = de;
                            }
                            return;
                        }
                    }
                }
                // A position right before or right after the dragged item would not change the
                // order, so the mark is hidden unless Ctrl makes the drag a copy.
                if(tsbDragStart != null || separatorDragStart != null) {
                    ToolStripItem tsiStart = tsbDragStart == null ? (ToolStripItem)separatorDragStart : (ToolStripItem)tsbDragStart;
                    int myIndex = toolStrip.Items.IndexOf(tsiStart);
                    if((position == myIndex || position == myIndex + 1) && !Control.ModifierKeys.HasFlag(Keys.Control)) {
                        toolStrip.DrawInsertionMark = false;
                    }
                }
            } else if(toolStrip.OverflowButton != null && toolStrip.OverflowButton.Visible) {
                // Past the last visible button with the overflow shown: insert after it.
                for(int i = toolStrip.Items.Count - 1; i > -1; i--) {
                    if(toolStrip.Items[i].Visible) {
                        position = i + 1;
                        break;
                    }
                }
            }
            // Leaving the drop-into zone clears the remembered target and the selection.
            if(this.idlDropTargetIntoItem != null) {
                this.idlDropTargetIntoItem = null;
                ReflectionUtil.ClearAllSelectionsExcept(toolStrip, null);
            }
            if(!IsLocked) {
                // With items present and no computed position, the insertion goes at the end; the
                // mark is set and repainted only when the index changes.
                if(position == -1 && toolStrip.Items.Count > 0) {
                    position = toolStrip.Items.Count;
                }
                if(position != toolStrip.InsertionPoint) {
                    toolStrip.InsertionPoint = position;
                    toolStrip.Refresh();
                }
            }
        }

        /// <summary>
        /// Clears the insertion mark and any drop-into target when the drag leaves the band.
        /// </summary>
        private void dropTargetWrapper_DragFileLeave(object sender, EventArgs e) {
            if(toolStrip.InsertionPoint != -1) {
                toolStrip.InsertionPoint = -1;
                toolStrip.Refresh();
            }
            if(idlDropTargetIntoItem != null) {
                idlDropTargetIntoItem = null;
                ReflectionUtil.ClearAllSelectionsExcept(toolStrip, null);
            }
        }

        /// <summary>
        /// Performs the drop. A remembered drop-into target passes the drop on to that item through
        /// e.TargetIDL and e.Continue, except onto a .QTTabGroup file. Otherwise QueryDataFormats
        /// picks one of shell IDs, file drop, the private string format or the tab format: IDLs and
        /// tabs become items, and the private format carries launcher arrays, group names or the
        /// separator marker. The finally block resets the mark, selection and tip in every case.
        /// </summary>
        private void dropTargetWrapper_DragFileDrop(object sender, QDragEventArgs e) {
            const ushort CF_HDROP = 15;
            try {
                if(!ShellMethods.IsIDLNullOrEmpty(idlDropTargetIntoItem)) {
                    // A .QTTabGroup target ends the drop here, and the finally block still resets
                    // the bar.
                    if(tsbDropHilited != null && tsbDropHilited.IsQTG) {
                        return; // Group can't contain a group
                    }
                    e.TargetIDL = idlDropTargetIntoItem;
                    e.Continue = true;
                    return;
                }
                ushort format;
                // Shell ID lists and file drops both become IDL items through ExtractToPidl.
                if(e.Data.QueryDataFormats(new ushort[] { ClipboardFormats.ShellIDList, CF_HDROP, ClipboardFormats.SystemString, ClipboardFormats.Tab }, out format)) {
                    if(format == ClipboardFormats.ShellIDList || format == CF_HDROP) {
                        List<IntPtr> lst = e.Data.ExtractToPidl();
                        if(lst != null && lst.Count > 0) {
                            AddDroppedItems(lst);
                        }
                    } else if(format == ClipboardFormats.SystemString) {
                        // The private string format is copied out of global memory before parsing.
                        using(var gmo = e.Data.Extract(format)) {
                            if(gmo != null && gmo.Pointer != IntPtr.Zero) {
                                int size = gmo.Size;
                                byte[] ary = new byte[size];
                                Marshal.Copy(gmo.Pointer, ary, 0, size);
                                // The payload must start with this tag's 16 bytes and be longer
                                // than that; the rest is a serialized object.
                                byte[] idTag = new Guid("FD9EA796-3B13-4370-A679-56106BB288FB").ToByteArray();
                                int pos = 0;
                                bool match = false;
                                if(size > idTag.Length) {
                                    match = true;
                                    for(int i = 0; i < idTag.Length; i++) {
                                        if(idTag[i] != ary[i]) {
                                            match = false;
                                            break;
                                        }
                                    }
                                    if(match) {
                                        pos = idTag.Length;
                                    }
                                }
                                if(match) {
                                    using(MemoryStream ms = new MemoryStream(ary, pos, ary.Length - pos)) {
                                        // StringOnlyBinder lets only string and string[] through;
                                        // any other type throws, and the catch below reports it
                                        // through Debug.Fail.
                                        BinaryFormatter bf = new BinaryFormatter();
                                        bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                                        bf.Binder = new StringOnlyBinder();
                                        object obj = bf.Deserialize(ms);
                                        if(obj is string[] appdata) {
                                            // Launcher arrays carry the key name and value name in
                                            // their first two slots.
                                            if(appdata.Length > 2) {
                                                CreateAppLaucherItem(appdata[0], appdata[1]);
                                            }
                                        } else if(obj is string str && !string.IsNullOrEmpty(str)) {
                                            if(str.StartsWith("EvbeTecGroup:")) {
                                                CreateGroupItem(str.Substring("EvbeTecGroup:".Length));
                                            } else if(str == CLIPBOARDSTRING_SEPARATOR) {
                                                CreateSeparator();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else if(format == ClipboardFormats.Tab) {
                        // A dragged tab becomes an IDL item for the tab's current location.
                        using(var gmo = e.Data.Extract(format)) {
                            if(gmo != null && gmo.Pointer != IntPtr.Zero) {
                                QTabItem tbi = QTabItem.Deserialize(gmo.Pointer);
                                if(tbi != null) {
                                    AddDroppedItems(new List<IntPtr>() { ShellMethods.CreateIDL(tbi.CurrentIDL) });
                                }
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                // Debug.Fail shows only in debug builds; otherwise the exception is ignored.
                Debug.Fail(ex.ToString());
            } finally {
                // Resets the mark without a Refresh call.
                toolStrip.InsertionPoint = -1;
                if(this.idlDropTargetIntoItem != null) {
                    this.idlDropTargetIntoItem = null;
                    ReflectionUtil.ClearAllSelectionsExcept(toolStrip, null);
                }
                HideSubDirTip();
            }
        }
        #endregion

        #region subdirtip
        /// <summary>
        /// Restarts the hover timer only when the hovered button changes, so staying over one
        /// button lets it fire after Config.HoverMenuDelay.
        /// </summary>
        private void StartTimerForDropHilitedItem(ToolStripButtonEx tsbx) {
            if(tsbDropHilited == null || tsbDropHilited != tsbx) {
                tsbDropHilited = tsbx;
                if(timerOnItem == null) {
                    timerOnItem = new Timer(components);
                    timerOnItem.Tick += new EventHandler(timerOnItem_Tick);
                }
                timerOnItem.Interval = Config.HoverMenuDelay;
                timerOnItem.Enabled = false;
                timerOnItem.Enabled = true;
            }
        }

        /// <summary>
        /// Fires once. It does nothing while the pointer is on the tip's menus; otherwise, if the
        /// pointer is still over the same button, it reopens the tip as a group or folder tip and
        /// brings the window forward so the menu can show during the drag. A different button
        /// clears tsbDropHilited.
        /// </summary>
        private void timerOnItem_Tick(object sender, EventArgs e) {
            timerOnItem.Enabled = false;
            if(subDirTip != null && subDirTip.IsMouseOnMenus) {
                return;
            }
            ToolStripButtonEx tsbx = toolStrip.GetItemAt(toolStrip.PointToClient(Control.MousePosition)) as ToolStripButtonEx;
            if(tsbx != null && tsbx == tsbDropHilited) {
                if(subDirTip != null) {
                    subDirTip.HideMenu();
                }
                if(ShowSubDirTipForGroup(tsbx, false) || ShowSubDirTip(tsbx, false)) {
                    WindowUtil.BringExplorerToFront(hwndExplorer);
                    subDirTip.ShowMenuForDropHilited(IconSizeToPixel(IconSize));
                }
            } else {
                tsbDropHilited = null;
            }
        }

        /// <summary>
        /// Pixel size for each icon-size setting; unknown values give 32.
        /// </summary>
        private static int IconSizeToPixel(int iconsize) {
            switch(iconsize) {
                case Graphic.ILSIZE_LARGE:
                    return 32;
                case Graphic.ILSIZE_SMALL:
                    return 16;
                case Graphic.ILSIZE_MEDIUM:
                    return 24;
                case Graphic.ILSIZE_TILE:
                    return 48;
                default:
                    return 32;
            }
        }

        /// <summary>
        /// Anchors the tip inside the button's lower right corner, or lower left for right-to-left,
        /// pulled in by the tip width, or two thirds of it for small icons, with a 2-pixel nudge
        /// unless IconSize is 3.
        /// </summary>
        private Point MakeSubDirTipPoint(ToolStripButtonEx tsbx) {
            if(QEnvironment.RightToLeft) {
                Point pnt = toolStrip.PointToScreen(tsbx.Bounds.Location);
                pnt.Y = pnt.Y + tsbx.Bounds.Size.Height;
                if(this.IconSize == Graphic.ILSIZE_SMALL) {
                    pnt.X -= SubDirTip.WIDTH_TIP / 3;
                    pnt.Y -= SubDirTip.WIDTH_TIP * 2 / 3;
                } else {
                    pnt.Y -= SubDirTip.WIDTH_TIP;
                    if(this.IconSize != 3) {
                        if(IsVertical) {
                            pnt.X -= 2;
                        } else {
                            pnt.Y += 2;
                        }
                    }
                }
                return pnt;
            } else {
                Point pnt = toolStrip.PointToScreen(tsbx.Bounds.Location + tsbx.Bounds.Size);
                if(this.IconSize == Graphic.ILSIZE_SMALL) {
                    pnt.X -= SubDirTip.WIDTH_TIP * 2 / 3;
                    pnt.Y -= SubDirTip.WIDTH_TIP * 2 / 3;
                } else {
                    pnt.X -= SubDirTip.WIDTH_TIP;
                    pnt.Y -= SubDirTip.WIDTH_TIP;
                    if(this.IconSize != 3) {
                        if(IsVertical) {
                            pnt.X += 2;
                        } else {
                            pnt.Y += 2;
                        }
                    }
                }
                return pnt;
            }
        }

        /// <summary>
        /// Records the button first, then opens a folder tip if the item resolves and the manager
        /// produces a tip path; the tip window is created and subscribed to on first use only.
        /// fByKey opens its menu at once.
        /// </summary>
        private bool ShowSubDirTip(ToolStripButtonEx tsbx, bool fByKey) {
            tsbSubDirTipped = tsbx;
            using(IDLWrapper idlw = new IDLWrapper(tsbx.VersatileBarItem.IDL)) {
                if(idlw.Available) {         // some items are disabled
                    string strPath = idlw.Path;
                    byte[] idl = idlw.IDL;
                    // The manager may change both path and IDL before the tip is shown, and
                    // reports through fCut how the tip should be displayed.
                    if(ExplorerManager.TryMakeSubFolderTipPath(ref strPath, ref idl, false, fByKey, out bool fCut, hwndExplorer)) {
                        if(subDirTip == null) {
                            subDirTip = explorerManager.CreateSubFolderTip();
                            explorerManager.SubFolderMenuEvents += new EventHandler<ExplorerManagerEventArgs>(explorerManager_SubFolderMenuEvents);
                        }
                        // The tip is placed at MakeSubDirTipPoint and tagged with this band's
                        // orientation, which explorerManager_SubFolderMenuEvents uses to filter
                        // events.
                        subDirTip.ShowSubDirTip(idl, MakeSubDirTipPoint(tsbx), fCut, IsVertical ? SubFolderTipSource.VerticalVersatileBar : SubFolderTipSource.HorizontalVersatileBar);
                        if(fByKey) {
                            subDirTip.PerformClickByKey();
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Group version: it needs an existing, non-empty group and records the button even when it
        /// fails.
        /// </summary>
        private bool ShowSubDirTipForGroup(ToolStripButtonEx tsbx, bool fByKey) {
            tsbSubDirTipped = tsbx;
            if(GroupManager.TryGet(tsbx.VersatileBarItem.GroupName, out GroupItemInfo gii) && gii.Items.Count > 0) {
                if(subDirTip == null) {
                    subDirTip = explorerManager.CreateSubFolderTip();
                    explorerManager.SubFolderMenuEvents += new EventHandler<ExplorerManagerEventArgs>(explorerManager_SubFolderMenuEvents);
                }
                subDirTip.ShowSubDirTip(gii, MakeSubDirTipPoint(tsbx), IsVertical ? SubFolderTipSource.VerticalVersatileBar : SubFolderTipSource.HorizontalVersatileBar);
                if(fByKey) {
                    subDirTip.PerformClickByKey();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always clears both tip-related buttons, but hides the tip and stops the hover timer only
        /// when the tip is visible.
        /// </summary>
        private void HideSubDirTip() {
            tsbDropHilited = null;
            tsbSubDirTipped = null;
            if(subDirTip != null && subDirTip.Visible) {
                subDirTip.HideSubDirTip(true);
                if(timerOnItem != null) {
                    timerOnItem.Enabled = false;
                }
            }
        }

        private bool MouseIsOnSubDirTip() {
            return subDirTip != null && subDirTip.Visible && subDirTip.MouseIsOnThis();
        }
        #endregion

        /// <summary>
        /// Type filter for BinaryFormatter on dropped data: only string and string[] resolve, and
        /// any other type name throws SerializationException.
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                if(typeName == typeof(string).FullName) {
                    return typeof(string);
                }
                if(typeName == typeof(string[]).FullName) {
                    return typeof(string[]);
                }
                throw new SerializationException("Unexpected type in dropped data.");
            }
        }

        /// <summary>
        /// Button for one bar entry. The constructor derives state from the item: network, file,
        /// .QTTabGroup and drive flags, enabled state, tooltip and status-bar text.
        /// GetPreferredSize records the fullTextWidth that MaxFullTextWidth reads, OnPaint places
        /// image and text itself, and the button owns its Image and disposes it.
        /// </summary>
        private sealed class ToolStripButtonEx : ToolStripButton, IStatusbarTextItem {
            private const int MARGIN = 4;
            private const int MARGIN_SMALL = 2;
            /// <summary>
            /// Upper limit on a vertical image-above button's height after word wrap.
            /// </summary>
            private const int MAX_HEIGHT = 168;
            /// <summary>
            /// Upper limit on a horizontal button's square side.
            /// </summary>
            private const int MAX_WIDTH = 360;
            private const int DRIVE_REMOVABLE = 2;
            private const int DRIVE_CDROM = 5;
            private VersatileBarItem versatileBarItem;
            private bool fContextMenued = false;
            bool fIsDrive = false;
            bool fIsSlow = false;
            bool fIsFile = false;
            bool fIsQTG = false;
            string driveInitial = null;
            /// <summary>
            /// Measured in GetPreferredSize; -1 until the first layout.
            /// </summary>
            int fullTextWidth = -1;

            public ToolStripButtonEx(VersatileBarItem versatileBarItem)
                : base(versatileBarItem.DisplayName) {
                Margin = Padding.Empty;
                this.versatileBarItem = versatileBarItem;
                // The display style follows the item's text flag.
                DisplayStyle = versatileBarItem.ShowItemText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                if(this.versatileBarItem.ItemType == ItemType.IDL) {
                    using(IDLWrapper idlw = new IDLWrapper(this.versatileBarItem.IDL, false)) {
                        if(idlw.Available) {
                            string path = idlw.Path;
                            if(path != null) {	// Detect drives and network shares
                                // Network paths are flagged slow: InitializeItems then skips their
                                // icons, and this constructor skips validation and the info tip.
                                fIsSlow = PathString.IsNetwork(path);
                                fIsFile = !idlw.IsFolder;
                                fIsQTG = fIsFile && string.Equals(PathString.GetExtension(path), ".QTTabGroup", StringComparison.OrdinalIgnoreCase);
                                // IsExecutable is set only for files whose extension PathString
                                // treats as executable.
                                this.IsExecutable = fIsFile && PathString.IsExecutable(PathString.GetExtension(path));
                                bool fVolume = false;
                                // Namespace items show their display name in the tooltip instead
                                // of a parsing path; other paths record whether they are drives,
                                // and their first letter for the drive overlay.
                                if(PathString.IsNamespace(path)) {
                                    path = idlw.DisplayName;
                                } else {
                                    fIsDrive = PathString.IsDrive(path);
                                    driveInitial = path.ToUpper()[0].ToString();
                                }
                                // Removable drives are enabled only when ready; their text then
                                // comes from the volume cache by serial number, or else from the
                                // shell name, and any error disables the button.
                                if(fIsDrive && idlw.IsRemovable) {
                                    try {
                                        Enabled = new DriveInfo(path).IsReady;
                                        if(Enabled) {
                                            if(QTVersatileBar.dicVolumeDisplayNames.TryGetValue(PathString.GetVolumeSerialNumber(path), out string volumeLabel)) {
                                                fVolume = true;
                                                Text = volumeLabel;
                                            } else {
                                                Text = idlw.DisplayName;
                                            }
                                        }
                                    } catch {
                                        Enabled = false;
                                    }
                                } else {   // Do not disable for WebDAV
                                    if(!fIsSlow &&
                                        !idlw.Validate()) {	// WebDAV will be disabled
                                        Enabled = false;
                                    }
                                }
                                // The name line is left out when the text already shows on the
                                // button or equals the path. Example: item Work, text hidden, path
                                // C:\Work gives Work, then C:\Work, then the shell info tip, one
                                // per line; the status text joins them with commas.
                                string strName = this.versatileBarItem.ShowItemText || this.versatileBarItem.DisplayName == path ?
                                    string.Empty : fVolume ? Text + "\r\n" : this.versatileBarItem.DisplayName + "\r\n";
                                // The info tip is skipped for slow or disabled items.
                                ToolTipText = strName + path + (fIsSlow || !Enabled ? string.Empty : "\r\n" + ShellMethods.GetShellInfoTipText(idlw.PIDL, false));
                                StatusText = ToolTipText.Replace("\r\n", ", ");
                            }
                        }
                    }
                } else if(this.versatileBarItem.ItemType == ItemType.Group) {
                    // Missing or empty groups are disabled; a group counts as slow when its first
                    // member is a network path.
                    if(!GroupManager.TryGet(this.versatileBarItem.GroupName, out GroupItemInfo giItem) || giItem.Items.Count == 0) {
                        Enabled = false;
                        StatusText = StringResources.VersatileBar.Menu[21] + this.versatileBarItem.GroupName;
                    } else {
                        using(IDLWrapper idlw = new IDLWrapper(giItem.Items[0], false)) {
                            fIsSlow = idlw.HasPath && PathString.IsNetwork(idlw.Path);
                        }
                        string strFurther = StringResources.PluralizeWithFormat(StringResources.Global._Global[0], giItem.Items.Count);
                        ToolTipText = StringResources.VersatileBar.Menu[21] + giItem.Name + "\r\n" + strFurther;
                        StatusText = StringResources.VersatileBar.Menu[21] + giItem.Name + ", " + strFurther;
                    }
                } else if(this.versatileBarItem.ItemType == ItemType.AppLauncher) {
                    // Tooltip lines: the name unless it equals the file name, the file name, then
                    // the argument and the shortened working directory when set. Without resolved
                    // arguments the button is disabled.
                    MenuItemArguments mia = this.versatileBarItem.MenuItemArguments;
                    if(mia != null) {
                        string strArg = string.Empty;
                        string strWorkingDir = string.Empty;
                        if(!string.IsNullOrEmpty(mia.Argument)) {
                            strArg = "\r\n" + StringResources.VersatileBar.Menu[22] + mia.Argument;
                        }
                        if(!string.IsNullOrEmpty(mia.WorkingDirectory)) {
                            strWorkingDir = "\r\n" + StringResources.VersatileBar.Menu[23] + PathString.MakePathEllipsis(mia.WorkingDirectory, 80);
                        }
                        string strFileName = PathString.GetFileName(mia.Path);
                        string strName = strFileName == this.versatileBarItem.DisplayName ? string.Empty : this.versatileBarItem.DisplayName + "\r\n";
                        ToolTipText = strName + strFileName + strArg + strWorkingDir;
                        StatusText = ToolTipText.Replace("\r\n", ", ");
                    } else {
                        Enabled = false;
                    }
                }
            }

            public VersatileBarItem VersatileBarItem {
                get {
                    return versatileBarItem;
                }
            }

            public bool ContextMenued {
                get {
                    return fContextMenued;
                }
                set {
                    fContextMenued = value;
                }
            }

            public bool IsSlow {
                get {
                    return fIsSlow;
                }
            }

            public bool IsFile {
                get {
                    return fIsFile;
                }
            }

            public bool IsQTG {
                get {
                    return fIsQTG;
                }
            }

            public int FullTextWidth {
                get {
                    return versatileBarItem.ShowItemText ? fullTextWidth : -1;
                }
            }

            public string StatusText { get; set; }

            public bool IsExecutable { get; private set; }

            public bool UsingIconResource { get; set; }

            public override Size GetPreferredSize(Size constrainingSize) {
                // the result affects to GetItemSize() in ToolStrip
                Size size = base.GetPreferredSize(constrainingSize);
                if(Owner != null) {
                    bool fTextVisible = (DisplayStyle & ToolStripItemDisplayStyle.Text) == ToolStripItemDisplayStyle.Text;
                    if(Owner.Orientation == Orientation.Vertical) {
                        switch(TextImageRelation) {
                            case TextImageRelation.ImageAboveText: {
                                using(Graphics g = Owner.CreateGraphics()) {
                                    Size textSize = TextRenderer.MeasureText(g, Text, Font);
                                    Size ownerSize = Owner.Size - Owner.Padding.Size;
                                    // The full single-line width plus 16 is kept even when the
                                    // text is hidden.
                                    fullTextWidth = textSize.Width + 16;
                                    if(fTextVisible && textSize.Width > ownerSize.Width) {
                                        TextFormatFlags flags = GetTextFlags(TextImageRelation.ImageAboveText);
                                        Size textSizeWordWraped = TextRenderer.MeasureText(g, Text, Font, new Size(ownerSize.Width, 0), flags);
                                        // The wrap is measured within the bar's inner width, and
                                        // the extra height is at least MARGIN.
                                        size.Height = Math.Min(MAX_HEIGHT, size.Height + Math.Max(textSizeWordWraped.Height - textSize.Height, MARGIN) + MARGIN + MARGIN_SMALL);
                                    } else {
                                        size.Height += MARGIN + MARGIN_SMALL;
                                    }
                                }
                                break;
                            }

                            case TextImageRelation.ImageBeforeText:
                                fullTextWidth = fTextVisible ? (size.Width - MARGIN) : 0;
                                size.Height += MARGIN;
                                if(!fTextVisible && (Config.Get(Scts.VersatileBar_IconSizeV) == Graphic.ILSIZE_SMALL)) {
                                    size.Height += 2;
                                }
                                break;
                        }
                    } else {
                        // Side of the square: the largest of the bar's inner height and the
                        // preferred width and height, capped at 360. Example: inner height 30 and
                        // preferred 80 by 40 give 80 by 80.
                        int max = Math.Min(MAX_WIDTH, Math.Max((Owner.Size - Owner.Padding.Size).Height, Math.Max(size.Width, size.Height)));
                        size = new Size(max, max);
                    }
                }
                return size;
            }

            /// <summary>
            /// Draws the background through the owner's renderer, then the image and the text at
            /// fixed margins chosen by layout and orientation, mirrored for right-to-left. Drives
            /// with hidden text get their letter drawn at the image's lower right corner, any error
            /// there being ignored; disabled buttons use gray text.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e) {
                if(Owner == null) {
                    base.OnPaint(e);
                    return;
                }
                bool fTextVisible = (DisplayStyle & ToolStripItemDisplayStyle.Text) == ToolStripItemDisplayStyle.Text;
                bool fHorizontal = Owner.Orientation == Orientation.Horizontal;
                ToolStripRenderer renderer = Owner.Renderer;
                renderer.DrawButtonBackground(new ToolStripItemRenderEventArgs(e.Graphics, this));
                Rectangle rectImage = Rectangle.Empty;
                if((DisplayStyle & ToolStripItemDisplayStyle.Image) == ToolStripItemDisplayStyle.Image && Image != null) {
                    Size sizeImage = Owner.ImageScalingSize;
                    switch(TextImageRelation) {
                        case TextImageRelation.ImageAboveText:
                            if(fHorizontal) {
                                // The image is centred across the button and placed below a small
                                // top margin, larger on the vertical bar.
                                rectImage = new Rectangle(
                                    (Width - sizeImage.Width) / 2,
                                    MARGIN_SMALL,
                                    sizeImage.Width, sizeImage.Height);
                            } else {
                                rectImage = new Rectangle((Width - sizeImage.Width) / 2,
                                    MARGIN,
                                    sizeImage.Width, sizeImage.Height);
                            }
                            break;

                        case TextImageRelation.ImageBeforeText:
                            if(fHorizontal) {
                                rectImage = new Rectangle(
                                    MARGIN_SMALL,
                                    MARGIN - 1,
                                    sizeImage.Width, sizeImage.Height);
                            } else {
                                rectImage = new Rectangle(
                                    MARGIN,
                                    MARGIN,
                                    sizeImage.Width, sizeImage.Height);
                            }
                            if(QEnvironment.RightToLeft) {
                                rectImage = Graphic.TranslateClientRectangleRTL(rectImage, Width);
                            }
                            break;
                    }
                    ToolStripItemImageRenderEventArgs eImg = new ToolStripItemImageRenderEventArgs(e.Graphics, this, rectImage);
                    renderer.DrawItemImage(eImg);
                    // Draw a drive letter when text is hidden
                    if(fIsDrive && !fTextVisible) {
                        try {
                            using(Font driveFont = new Font(Font.FontFamily, Graphic.GetDriveLetterSize(Font.SizeInPoints))) {
                                // The 16-pixel (scaled) letter box starts at the image origin plus
                                // 7 and 6, then moves to the image's lower right edge.
                                Rectangle rectDrive = new Rectangle(rectImage.X + 7, rectImage.Y + 6, Graphic.ScaleX(16), Graphic.ScaleY(16));
                                rectDrive.X += rectImage.Width - Graphic.ScaleX(16);
                                rectDrive.Y += rectImage.Height - Graphic.ScaleY(16);
                                Graphic.DrawDriveLetter(e.Graphics, driveInitial, driveFont, rectDrive, Enabled);
                            }
                        } catch { }
                    }
                }
                if(fTextVisible) {
                    Rectangle rectText = Rectangle.Empty;
                    TextFormatFlags flags = TextFormatFlags.Default;
                    switch(TextImageRelation) {
                        case TextImageRelation.ImageAboveText: {
                            flags = GetTextFlags(TextImageRelation.ImageAboveText);
                            Size sizeText = TextRenderer.MeasureText(e.Graphics, Text, Font, new Size(Width, 0), flags);
                            if(fHorizontal) {
                                rectText = new Rectangle(0, rectImage.Bottom,
                                    Width,
                                    Math.Min(Height - rectImage.Bottom - 4, sizeText.Height));
                            } else {
                                rectText = new Rectangle(0, rectImage.Bottom + 4,
                                    Width,
                                    Math.Min(Height - rectImage.Bottom - 4, sizeText.Height));
                            }
                            flags |= TextFormatFlags.EndEllipsis;
                            break;
                        }

                        case TextImageRelation.ImageBeforeText: {
                            flags = GetTextFlags(TextImageRelation.ImageBeforeText);
                            Size sizeText = TextRenderer.MeasureText(e.Graphics, Text, Font, new Size(0, Height), flags);
                            // The single text line is centred vertically, never above the top
                            // edge.
                            int y = Math.Max((Height - sizeText.Height) / 2, 0);
                            if(fHorizontal) {
                                rectText = new Rectangle(
                                    new Point(rectImage.Width + MARGIN_SMALL, y), new Size(Width - rectImage.Width - MARGIN_SMALL,
                                    Height - y * 2));
                            } else {
                                rectText = new Rectangle(new Point(rectImage.Width + MARGIN * 2, y + MARGIN_SMALL),
                                    new Size(Width - rectImage.Width - MARGIN * 2, Height - y * 2));
                            }
                            if(QEnvironment.RightToLeft) {
                                rectText = Graphic.TranslateClientRectangleRTL(rectText, Width);
                            }
                            break;
                        }
                    }

                    TextRenderer.DrawText(e.Graphics, Text, Font, rectText, Enabled ? SystemColors.ControlText : SystemColors.GrayText, flags);
                }
                // When hot == false and ContextMenued == true you don't need to draw a focus rectangle
                if(this.fContextMenued) {
                    // The flag is cleared while painting, so the focus rectangle shows on one
                    // repaint only.
                    fContextMenued = false;
                    ControlPaint.DrawFocusRectangle(e.Graphics, e.ClipRectangle);
                }
            }

            /// <summary>
            /// The button owns its bitmap; disposing the button, including through DisposeItems,
            /// frees it.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if(Image != null) {
                    Image.Dispose();
                    Image = null;
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Image-above wraps centred text; image-before keeps one vertically centred line with
            /// an ellipsis. Both turn off ampersand prefix handling.
            /// </summary>
            static TextFormatFlags GetTextFlags(TextImageRelation textImageRelation) {
                TextFormatFlags flags = TextFormatFlags.Default;
                switch(textImageRelation) {
                    case TextImageRelation.ImageAboveText:
                        flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
                        break;
                    case TextImageRelation.ImageBeforeText:
                        flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                        break;
                }
                return flags;
            }
        }

        /// <summary>
        /// Data for one bar entry; which payload field is set depends on the constructor used for
        /// the item type, and the text flag defaults to true.
        /// </summary>
        private sealed class VersatileBarItem {
            private ItemType itemType;
            private string strDisplayName;
            private byte[] idl;
            // grouping
            private string strGroupName;
            // appLaucher
            private string[] strsAppLaucherData;
            /// <summary>
            /// Launch arguments resolved lazily from the registry by MenuItemArguments and then
            /// cached.
            /// </summary>
            private MenuItemArguments mia;

            // view
            private bool fShowText = true;

            public VersatileBarItem(ItemType itemType, string displayName, bool fShowTextLabel, byte[] idl) {
                this.itemType = itemType;
                this.strDisplayName = displayName;
                this.fShowText = fShowTextLabel;
                this.idl = idl;
            }

            public VersatileBarItem(ItemType itemType, string displayName, bool fShowTextLabel, string groupName) {
                this.itemType = itemType;
                this.strDisplayName = displayName;
                this.fShowText = fShowTextLabel;
                this.strGroupName = groupName;
            }

            public VersatileBarItem(ItemType itemType, string displayName, bool fShowTextLabel, string[] strsAppLaucherData) {
                this.itemType = itemType;
                this.strDisplayName = displayName;
                this.fShowText = fShowTextLabel;
                this.strsAppLaucherData = strsAppLaucherData;
            }

            /// <summary>
            /// Separator constructor: no name, no payload, text flag true.
            /// </summary>
            public VersatileBarItem(ItemType itemType) {
                this.itemType = itemType;
            }

            public ItemType ItemType {
                get {
                    return itemType;
                }
            }

            public string DisplayName {
                get {
                    return strDisplayName;
                }
                set {
                    strDisplayName = value;
                }
            }

            public byte[] IDL {
                get {
                    return idl;
                }
                set {
                    idl = value;
                }
            }

            public string GroupName {
                get {
                    return strGroupName;
                }
            }

            public bool ShowItemText {
                get {
                    return fShowText;
                }
                set {
                    fShowText = value;
                }
            }

            public string[] ApplicationData {
                get {
                    return strsAppLaucherData;
                }
            }

            /// <summary>
            /// Only launcher items resolve, and the array must have exactly three slots. The
            /// registry value's first entry is the path with environment variables expanded,
            /// followed by the argument, the working directory and, in the fifth entry, the icon
            /// resource. The expanded path is written into slot 2 of the item's array, which
            /// SaveSettings then persists; a failure leaves mia null and is retried on the next
            /// read.
            /// </summary>
            public MenuItemArguments MenuItemArguments {
                get {
                    if(itemType != ItemType.AppLauncher) {
                        return null;
                    }
                    if(mia == null && strsAppLaucherData != null && strsAppLaucherData.Length == 3) {	// KeyName, ValueName, Name
                        string mainKeyName = strsAppLaucherData[0];
                        using(RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Zenrabex\EvbeTec\AppLauncher\" + mainKeyName)) {
                            if(key != null) {
                                string[] values = key.GetValue(strsAppLaucherData[1], null) as string[];   // FullPath, Argument, WorkingFolder, ...
                                if(values != null && values.Length > 0) {	// no need to check another values
                                    // Only the path is required; an empty expanded path leaves mia
                                    // null.
                                    string path = PathString.ExpandEnvironmentVariables(values[0]);
                                    if(!string.IsNullOrEmpty(path)) {
                                        // The item's own array is modified, so the resolved path
                                        // is also what ShowShellContextMenu and SaveSettings see.
                                        strsAppLaucherData[2] = path;
                                        string argument = values.Length > 1 ? values[1] : string.Empty;
                                        string workingDirectory = values.Length > 2 ? values[2] : string.Empty;
                                        mia = new MenuItemArguments(path, argument, workingDirectory, 0, MenuGenre.VersatileBar);
                                        if(values.Length > 4 && !string.IsNullOrEmpty(values[4])) {
                                            mia.IconResource = values[4];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return mia;
                }
            }
        }
    }
}
