/*
 * Holds the fields of a Windows Forms options dialog, which is a partial Form, and its Dispose
 * override. Static fields, such as the resource string arrays, the shared image list and the tab
 * index, belong to the type rather than to one dialog, so they keep their values between dialog
 * instances. Instance fields hold the controls, tree roots, change flags and callback for one
 * dialog and start fresh each time the form is constructed. Dispose first empties the component
 * container, then runs DisposeCore, then lets Form tear down its window and child controls. The
 * Timer and Keys aliases make those names mean System.Threading.Timer and the WinForms Keys enum,
 * so Timer callbacks run on thread-pool threads rather than the UI thread.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Media;
using System.Windows.Forms;
using QTPlugin;
using QTPlugin.Com;
using PritaNix.Automation;
using PritaNix.Interop;
using Timer = System.Threading.Timer;
using Keys = System.Windows.Forms.Keys;

namespace PritaNix {
    internal sealed partial class OptionDialog2 : Form {
        private PluginManager pluginManager;
        /// <summary>
        /// Instance flags start false for every new dialog. Unlike the static fields further down,
        /// they reset each time the form is constructed.
        /// </summary>
        private bool fNowTreeNodeEditing;
        private bool fSuppressTextChangeEvent_UserApps;
        private bool fSuppressTextChangeEvent_Group;
        /// <summary>
        /// Delegate taking an OptionDialogCallbackInfo. It is null until something assigns it, and
        /// invoking a null delegate throws NullReferenceException.
        /// </summary>
        private Action<OptionDialogCallbackInfo> callBack;
        /// <summary>
        /// Static, so it starts false once per application domain and keeps whatever value it is
        /// given across every later dialog instance. A second dialog sees the value the first one
        /// left behind.
        /// </summary>
        private static bool fInitialized;
        /// <summary>
        /// Static like the arrays below, so every dialog instance reads the same MenuItemArguments
        /// value.
        /// </summary>
        private static MenuItemArguments MIA_GROUPSEP;
        /// <summary>
        /// These static arrays are null until assigned and are shared by all instances. Indexing
        /// one before it is filled throws NullReferenceException, and indexing past its length
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static string[] ResOpt;
        private static string[] ResOpt2;
        private static string[] ResOpt3;
        private static string[] ResOpt4;
        private static string[] ResOpt5;
        private static string[] ResButtons;
        private static string[] ResTooltip;
        private static string[] ResOpt_DropDown;
        private static string[] ResOpt_Genre;

        /// <summary>
        /// Constants are inlined at compile time into each place that uses them, so changing one
        /// takes effect only where that code is rebuilt. This block holds fixed display text and
        /// string keys.
        /// </summary>
        private const string TEXT_SEPDISPLAY = "----------- Separator -----------";
        private const string TEXT_NEWITEM = "New Item";
        private const string IMGKEY_GROUP = "tab_group";
        private const string IMGKEY_APPLCTN = "tab_appLauncher";
        private const string IMGKEY_QTG = "qtg16";
        private const string IMGKEY_PLAY = "play";
        /// <summary>
        /// Group keys for list views. A group is fetched by the same string it was created with, so
        /// the value used when creating a group and the value used when looking it up must stay
        /// identical.
        /// </summary>
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV = "general_TABNAV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR = "general_WINBAR";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU = "general_MENU";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT = "general_EDIT";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV = "general_PREV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS = "general_MISCS";
        private const string LISTVIEWGROUPKEY_PREVIEW_PCT = "prvpct";
        private const string LISTVIEWGROUPKEY_PREVIEW_MDA = "prvmda";
        private const string LISTVIEWGROUPKEY_PREVIEW_TXT = "prvtxt";
        private const string KEYDISPLAYSTR_NA = "";
        private const string OPTIONDIALOG_APPID = "EvbeTec_OptionDialog";

        /// <summary>
        /// Static, so a single ImageList serves every dialog instance. Disposing it from one
        /// instance would also take its images away from any other instance still using it.
        /// </summary>
        private static ImageList imageList;
        /// <summary>
        /// Font wraps a GDI+ object and implements IDisposable, so whoever creates it is
        /// responsible for releasing it.
        /// </summary>
        private System.Drawing.Font fntStartUpGroup;
        /// <summary>
        /// System.Media.SoundPlayer plays WAV data. Play returns at once and plays on another
        /// thread, while PlaySync blocks the caller until playback ends.
        /// </summary>
        private SoundPlayer soundPlayer;

        /// <summary>
        /// A TreeNode can belong to only one TreeView at a time. Adding a node that already sits in
        /// a tree throws ArgumentException, so these roots must be removed or cloned before they go
        /// into another tree.
        /// </summary>
        private TreeNode tnGroupsRoot;
        private TreeNode tnRoot_UserApps;
        private bool fTaskButtonSeparated;
        /// <summary>
        /// Public and static, so any code can read or set it. It starts at 0 and keeps its value
        /// between dialog openings, unlike the instance fields.
        /// </summary>
        public static int indexOptionsDialogTab;

        private int previousTabActionTabIndex;
        /// <summary>
        /// Null until assigned. Once the array is created, each slot holds null until a
        /// LabeledComboBox is stored in it.
        /// </summary>
        private LabeledComboBox[] comboBoxesTabAction;

        private bool fChanged_LaguageFile;
        private bool fChanged_ReBarBackgroundColorTurnedOff;
        /// <summary>
        /// Starts null for each instance. Comparing it with a new path by == or string.Equals
        /// treats null and any non-null string as different.
        /// </summary>
        private string pathLanguageFile_Old;
        private bool fReBarBackgroundColor_Old;

        private bool fNowLoadingDefVal;
        /// <summary>
        /// Static and null until assigned, shared by all instances like the resource arrays.
        /// </summary>
        private static string RES_REMOVEPLGIN;
        /// <summary>
        /// Same ImageList type as the static imageList above, but held per instance rather than
        /// shared between dialogs.
        /// </summary>
        private System.Windows.Forms.ImageList imageListLVGroup;
        private static Comparison<ListViewItemEx> bf;

        /// <summary>
        /// Container that Dispose empties. Controls placed on the form are released through the
        /// form's control tree instead, because Control.Dispose disposes every child control in its
        /// Controls collection.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Plain Buttons. Enter and Esc click them only if the form's AcceptButton and CancelButton
        /// are set to them.
        /// </summary>
        private Button btnOK;
        private Button btnCancel;
        private Button btnApply;
        private LinkLabel lblVer;
        private Button btnLoadDefaultSetting;
        private Button btnClearNoDialogFlags;
        private Button btnSelectLanguageFile;
        private TextBox tbLanguageFile;
        private Label lblLang;
        private LabeledComboBox lcNavigationButton;
        private CheckBox chbX1X2;
        private LabeledComboBox lcDefaultDragEffect;
        private LabeledComboBox lcDragHoverAction;
        private LabeledComboBox lcMultiRows;
        private LabeledComboBox lcNextActiveTabOnClose;
        private LabeledComboBox lcNewtabLoc;
        private CheckableGroupBox cgTabCloseButton;
        private CheckableGroupBox cgTabFolderIcon;
        private CheckBoxCollection cbcTabs;
        private CheckBoxCollection cbcTabCloseButtons;
        private CheckBoxCollection cbcTabIcons;
        private CheckBoxCollection cbcLockedTabBehaviors;
        private CheckableGroupBox cgRestoreTabInNewWnd;
        private CheckBoxCollection cbcWindow;
        private CheckableGroupBox cgDefaultTab;
        private Button btnBrowseDefaultTab;
        private TextBox tbDefaultTabLoc;
        private CheckBoxCollection cbcRestoreTabs;
        private CheckableGroupBox cgTabSwitcher;
        private CheckBox chbTabSwitcherAero;
        private CheckBox chbDoNotCloseDefaultTab;
        private Label lblTabAction;
        private GroupBox gpbTabAction;
        private TabControl tabControlTabAction;
        /// <summary>
        /// Four TabPages. A TabControl's SelectedIndex counts pages in the order they appear in its
        /// TabPages collection, not in the order they are declared here.
        /// </summary>
        private TabPage tabPageTabActions_NoKey;
        private TabPage tabPageTabActions_Ctrl;
        private TabPage tabPageTabActions_Shft;
        private TabPage tabPageTabActions_Alt;
        private TableLayoutPanel tlpTabActions;
        private LabeledComboBox lcTabAction_BarMdlClk;
        private LabeledComboBox lcTabAction_TabClk;
        private LabeledComboBox lcTabAction_TabMdlClk;
        private LabeledComboBox lcTabAction_BarDblClk;
        private Panel pnlTabAction_BarDblClk;
        private Button btnBrowseBarAction_Dbl;
        private TextBox tbBarAction_DblClk;
        private Label lblBarDblClkPath;
        private LabeledComboBox lcJumpListClose;
        private LabeledComboBox lcWndCloseButton;
        private LabeledComboBox lcTreeMiddleClicked;
        private LabeledComboBox lcTreeClicked;
        private LabeledComboBox lcViewMiddleClicked;
        private LabeledComboBox lcViewDoubleClicked;
        private LabeledComboBox lcViewIconMiddleClicked;
        private Panel pnlTabAction_BarMdlClk;
        private Button btnBrowseBarAction_Mdl;
        private TextBox tbBarAction_MdlClk;
        private Label lblBarMdlClkPath;
        private CheckBoxCollection cbcFolderView;
        private GroupBox gpTabSize;
        private LabeledNumericUpDown lnTabWidthMin;
        private LabeledNumericUpDown lnTabWidthMax;
        private LabeledNumericUpDown lnTabWidth;
        private LabeledNumericUpDown lnTabHeight;
        private LabeledComboBox lcTabSizeMode;
        private GroupBox gpTabText;
        private GroupBox gpTabBackGround;
        private Button btnTabTextDefault;
        private CheckBox chbBoldActv;
        private CheckableGroupBox cgTabShadowClr;
        private Button btnShadowIna;
        private Button btnShadowAct;
        private GroupBox gpTabTextClr;
        private Button btnInactTxtClr;
        private Button btnActTxtClr;
        private LabeledComboBox lcTabTextAlignment;
        private Button btnChooseTabFont;
        private Panel pnlTabClassic;
        private Button btnChooseClassicHiliteColor;
        private Label lblClassicHilight;
        private Panel pnlTabSkin;
        private Label lblSizingMarginExpl;
        /// <summary>
        /// Raw NumericUpDown controls take decimal values. Setting Value outside Minimum to Maximum
        /// throws ArgumentOutOfRangeException, so any value loaded from stored settings has to be
        /// clamped to that range first.
        /// </summary>
        private NumericUpDown nudSizingMarginB;
        private NumericUpDown nudSizingMarginT;
        private NumericUpDown nudSizingMarginR;
        private NumericUpDown nudSizingMarginL;
        private Button btnSelectTabImage;
        private TextBox tbTabImagePath;
        private Label lblTabSkinPath;
        private LabeledComboBox lcTabDrawMode;
        private TableLayoutPanel tableLayoutPanelAppearace2;
        private GroupBox gpMenu;
        private CheckBox chbMenuKeyDisplayString;
        private LabeledNumericUpDown lnMenuMaxChar;
        private LabeledComboBox lcMenuOpacity;
        private LabeledComboBox lcMenuRenderer;
        private GroupBox gpToolbar;
        private LabeledComboBox lcToolbarImageMode;
        private TextBox tbToolbarImage;
        private Button btnSelectToolbarImage;
        private Button btnChooseToolbarColor;
        private Button btnStartUpGroup;
        private Button btnAddGroupSeparator;
        private Button btnRemoveGroup;
        private Button btnNewGroupItem;
        private Button btnAddPlaceToGroup;
        private TextBox tbGroupKey;
        private CheckBox chbGroupKey;
        /// <summary>
        /// Both trees hold TreeNode objects. TreeNode.BeginEdit throws InvalidOperationException
        /// unless the owning TreeView has LabelEdit set to true.
        /// </summary>
        private TreeView treeViewGroup;
        private Button btnCreateQTGFile;
        private Button btnDownGroup;
        private Button btnUpGroup;
        private TreeView treeViewAppLauncher;
        private Button btnAddToken_Wrk;
        private Button btnAddToken_Arg;
        private Button btnBrowseApplicationFolder;
        private Button btnSelectApplicationFile;
        private TextBox tbApplicationKey;
        private TextBox tbWorking;
        private TextBox tbArgs;
        private TextBox tbPath;
        private CheckBox chbApplicationKey;
        private Label lblApps_Working;
        private Label lblApps_Args;
        private Label lblApps_Path;
        private Button btnRemoveApplication;
        private Button btnNewApplicationItem;
        private Button btnAddApplicationFolder;
        private Button btnAddApplicationSeparator;
        private Button btnDownApplication;
        private Button btnUpApplication;
        private Button btnBrowsePlugin;
        private PluginView pluginView;
        private Button btnKeysDefault;
        private Button btnCollapseAll;
        private Button btnCopyKeys;
        private CheckBox chbAllowOnekey;
        private CollapsibleListView listViewKeyboard;
        private ColumnHeader clmKeys_Action;
        private ColumnHeader clmKeys_Key;
        private CheckableGroupBox cgPreview;
        private CheckBoxCollection cbcPreview;
        private GroupBox gpPreviewWnd;
        private NumericUpDown nudTextPreviewMaxHeight;
        private NumericUpDown nudPreviewMovieMaxHeight;
        private LabeledNumericUpDown lnTextPreviewSizeKB;
        private LabeledNumericUpDown lnTextPreviewMaxWidth;
        private LabeledNumericUpDown lnPreviewMovieMaxWidth;
        private NumericUpDown nudPreviewMaxHeight;
        private LabeledNumericUpDown lnPreviewMaxWidth;
        /// <summary>
        /// TrackBar.Value is an int that must lie between Minimum and Maximum. Assigning a value
        /// outside that range throws ArgumentOutOfRangeException.
        /// </summary>
        private TrackBar trackBarPreviewVol;
        private Label lblPreviewVol;
        /// <summary>
        /// WinForms unchecks the other radio buttons automatically only when they share one parent
        /// container. Buttons placed in different containers act as separate groups.
        /// </summary>
        private RadioButton rbPreviewText;
        private RadioButton rbPreviewMedia;
        private RadioButton rbPreviewPicture;
        private Button btnPreviewExtDefault;
        private Button btnPreviewRemoveExt;
        private Button btnPreviewAddExt;
        private TextBox tbPreviewExt;
        private CollapsibleListView lvPreviewExt;
        private ColumnHeader clmPreviewExt;
        private GroupBox gpPreviewFont;
        private Button btnPreviewFontDefault;
        private Button btnChoosePreviewFont;
        private LabeledComboBox lcSubDirTipMenuOpacity;
        private CheckBox chbSubDirTipForVersatileBarV;
        private CheckBox chbSubDirTipForVersatileBarH;
        private CheckableGroupBox cgSubFolderMenu;
        private CheckBoxCollection cbcSubFolderMenu;
        private CheckableGroupBox cgDesktopToolTitleImage;
        private Label lblDeskTopToolSizingMargin;
        private NumericUpDown nudDektopSizingMarginB;
        private NumericUpDown nudDektopSizingMarginT;
        private NumericUpDown nudDektopSizingMarginR;
        private NumericUpDown nudDektopSizingMarginL;
        private TextBox tbDesktopToolTitleImage;
        private Button btnSelectDesktopToolTitleImage;
        private Label lblDesktopToolTitleImage;
        private Label lblDesktopTool;
        private Button btnChooseDeleteSound;
        private Button btnPlayDelete;
        private TextBox tbDeleteSound;
        private Button btnChoosePasteSound;
        private Button btnPlayPaste;
        private TextBox tbPasteSound;
        private Button btnChooseCutSound;
        private Button btnPlayCut;
        private TextBox tbCutSound;
        private Button btnChooseCopySound;
        private Button btnPlayCopy;
        private TextBox tbCopySound;
        private LabeledComboBox lcNavigationSound;
        private CheckBox chbPlaySound;
        private GroupBox gpDon;
        private Button btnPayPal;
        private GroupBox gpTaskBarButtons;
        private CheckBoxCollection cbcTaskbar;
        private CheckableGroupBox cgSaveSettings;
        private Button btnExportSettings;
        private Button btnBrowseSaveSetting;
        private TextBox tbSaveSetting;
        private Label lblSaveSettingDir;
        private LabeledNumericUpDown lnSaveSettingInterval;
        /// <summary>
        /// One ToolTip serves many controls: it stores text separately for each control through
        /// SetToolTip.
        /// </summary>
        private ToolTip toolTip;
        private CheckableGroupBox cgToolBarColor;
        private CheckableGroupBox cgToolbarImage;
        private ContextMenuStrip cmsAddToken;
        private GroupBox gpLockedTabBehaviour;
        private CheckableGroupBox cgOperationSoundPaste;
        private CheckableGroupBox cgOperationSoundDelete;
        private CheckableGroupBox cgOperationSoundCut;
        private CheckableGroupBox cgOperationSoundCopy;
        private Label lblOperationSounds;
        private TableLayoutPanel tlpTabBackground;
        private Panel pnlTabBackgroundMode;
        private OptionControl optionControl;
        /// <summary>
        /// OptionPanelItem fields are numbered 1 through 21. Items 19, 20 and 21 are declared
        /// further down among other controls, so declaration order does not follow the numbering.
        /// </summary>
        private OptionControl.OptionPanelItem optionPanelItem1;
        private OptionControl.OptionPanelItem optionPanelItem2;
        private OptionControl.OptionPanelItem optionPanelItem3;
        private OptionControl.OptionPanelItem optionPanelItem4;
        private OptionControl.OptionPanelItem optionPanelItem5;
        private OptionControl.OptionPanelItem optionPanelItem6;
        private OptionControl.OptionPanelItem optionPanelItem7;
        private OptionControl.OptionPanelItem optionPanelItem8;
        private OptionControl.OptionPanelItem optionPanelItem9;
        private OptionControl.OptionPanelItem optionPanelItem10;
        private OptionControl.OptionPanelItem optionPanelItem11;
        private OptionControl.OptionPanelItem optionPanelItem12;
        private OptionControl.OptionPanelItem optionPanelItem13;
        private OptionControl.OptionPanelItem optionPanelItem14;
        private OptionControl.OptionPanelItem optionPanelItem15;
        private OptionControl.OptionPanelItem optionPanelItem16;
        private OptionControl.OptionPanelItem optionPanelItem17;
        private OptionControl.OptionPanelItem optionPanelItem18;
        private GroupBox gpAddPrevExt;
        private LabeledComboBox lcPreviewOpacity;
        private TableLayoutPanel tlpTabTextColor;
        private Button btnTestPlayNavigationSound;
        private OptionControl.OptionPanelItem optionPanelItem19;
        private LabeledComboBox lcGroupStartUpTabInsertPos;
        private LabeledComboBox lcGroupStartUpIndication;
        private CheckBoxCollection cbcGroup;
        private Button btnClearPreviewCache;
        private GroupBox gpPreviewExt;
        private OptionControl.OptionPanelItem optionPanelItem20;
        private CheckableGroupBox cgRecentTab;
        private LabeledNumericUpDown lnRecentTab;
        private CheckBox chbRecentTabClearOnLogoff;
        private Button btnClearRecentTab;
        private LabeledComboBox lcRecentTabWhen;
        private CheckableGroupBox cgRecentFile;
        private LabeledNumericUpDown lnRecentFile_Exe;
        private LabeledNumericUpDown lnRecentFile;
        private CheckBox chbRecentFileClearOnLogoff;
        private Button btnClearRecentFile;
        private CheckBox chbRecentFile_AppArgs;
        private CheckBox chbRecentFile_AppMenu;
        private CheckBox chbDetailsInStatusbar;
        private CheckableGroupBox cgShowTooltip;
        private CheckBox chbDetailTooltip;
        private CheckableGroupBox cgGroupSubItems;
        private CheckBox chbGroupItemSubFolderMenu;
        private LabeledNumericUpDown lnPreviewMaxCacheSize;
        private LabeledNumericUpDown lnTabDragHoverChangeDelay;
        private LabeledNumericUpDown lnDragHoverMenuDelay;
        private OptionControl.OptionPanelItem optionPanelItem21;
        private LabeledNumericUpDown lnToolbarAutoExpandDelay;
        private LabeledNumericUpDown lnToolbarAutoHideDelay;
        private CheckBoxCollection cbcShrinkToolbarOpts;
        private GroupBox gbShrinkToolbar;
        private CheckBoxCollection cbcAutoShrinkToolbars;
        private NumericUpDown nudTabTextOffsetY;
        private LabeledNumericUpDown lnTabTextOffsetX;
        private CheckBoxCollection cbcToolbarOptions;
        private GroupBox gbHidingToolbars;
        private LabeledNumericUpDown lnTabAnimationFactor;
        private CheckableGroupBox cgCompatListView;
        private CheckBoxCollection cbcCompatListView;
        private CheckableGroupBox cgViewStripesOdd;
        private Button btnViewTextColorOdd;
        private Button btnViewColorOdd;
        private SampleListViewPanel sampleListViewPanel1;
        private Button btnViewColorsDefault;
        private CheckBox chbSwapXButtons;
        private CheckableGroupBox cgBottomBarColor;
        private Button btnBottomBarBGColor;
        private CheckableGroupBox cgVerticalBarColor;
        private Button btnVertVBarBGColor;
        private CheckableGroupBox cgViewStripesEven;
        private Button btnViewTextColorEven;
        private Button btnViewColorEven;
        private LabeledNumericUpDown lcViewColWidthForList;

        #region Dispose
        /// <summary>
        /// Standard disposal override. disposing is true when called through Dispose() and false
        /// when called from the finalizer, so managed objects should be touched only when it is
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components can be null when no component needed a container, hence the null check.
            // It is emptied only when disposing is true, because during finalization the objects
            // it holds may already have been finalized.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Runs whether disposing is true or false, and before base.Dispose, so it runs while
            // Form has not yet torn down the window or its child controls.
            DisposeCore();
            // Called last, so Form disposes its child controls and destroys the window only after
            // this class's own cleanup has finished.
            base.Dispose(disposing);
        }
        #endregion
    }
}
