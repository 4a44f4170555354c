using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        #region have designer embedded controls.............

        #region Options panel from OptionControl class

        OptionControl optionControl;

        OptionControl.OptionPanelItem optionPanelItemGen;
        OptionControl.OptionPanelItem optionPanelItemTab;
        OptionControl.OptionPanelItem optionPanelItemCommand;
        OptionControl.OptionPanelItem optionPanelItemWnd;
        OptionControl.OptionPanelItem optionPanelItemMouse;
        OptionControl.OptionPanelItem optionPanelItemFolderView;
        OptionControl.OptionPanelItem optionPanelItemApprnce;
        OptionControl.OptionPanelItem optionPanelItemGrp;
        OptionControl.OptionPanelItem optionPanelItemApps;
        OptionControl.OptionPanelItem optionPanelItemPlgin;
        OptionControl.OptionPanelItem optionPanelItemKey;
        OptionControl.OptionPanelItem optionPanelItemPrev;
        OptionControl.OptionPanelItem optionPanelItemSubFolMenu;
        OptionControl.OptionPanelItem optionPanelItemDesk;
        OptionControl.OptionPanelItem optionPanelItemSnd;
        OptionControl.OptionPanelItem optionPanelItemMisc;
        OptionControl.OptionPanelItem optionPanelItemHistry;
        OptionControl.OptionPanelItem optionPanelItemToolbar;
        OptionControl.OptionPanelItem optionPanelItemDragDrop;
        OptionControl.OptionPanelItem optionPanelItemCustomView;
        OptionControl.OptionPanelItem optionPanelItemExtraView;
        OptionControl.OptionPanelItem optionPanelItemSearchResult;

        #endregion Options panel from OptionControl class

        #region General Panel
        CheckBoxCollection cbcPreview;

        CheckableGroupBox cgPreview;
        GroupBox gpPreviewExt;
        GroupBox gpPreviewWnd;
        GroupBox gpPreviewFont;
        GroupBox gpPreviewFullScreenMonitor;

        #region Preview tab in WheelableTabControl

        WheelableTabControl wtcPreview;
        OptionDialog.CollapsibleListView lvPreviewExt;
        ColumnHeader clmPreviewExt;
        Button btnPreviewRemoveExt;
        TextBox tbPreviewExt;
        Button btnPreviewAddExt;
        NumericUpDownEx nudTextPreviewMaxHeight;
        NumericUpDownEx nudPreviewMovieMaxHeight;
        NumericUpDownEx nudPreviewMaxHeight;
        LabeledNumericUpDown lnTextPreviewSizeKB;
        LabeledNumericUpDown lnTextPreviewMaxWidth;
        LabeledNumericUpDown lnPreviewMovieMaxWidth;
        LabeledNumericUpDown lnPreviewMaxWidth;

        TabPage tabPagePreview1;
        TabPage tabPagePreview2;
        TabPage tabPagePreview3;
        LabeledComboBox lcPreviewFullScreenInfo;
        LabeledComboBox lcPreviewFullScreenFixedMonitor;
        LabeledComboBox lcPreviewFullScreenMonitor;
        Label lblPreviewFullscreen;

        CheckableGroupBox cgPreviewBackColor;
        ColorChooseButton btnPreviewBackColor;
        CheckableGroupBox cgPreviewForeColor;
        ColorChooseButton btnPreviewForeColor;
        Button btnPreviewFontDefault;
        Button btnChoosePreviewFont;

        Label lblPreviewVol;
        Label lblPreviewVolTitle;
        TrackBar trackBarPreviewVol;

        #endregion Preview tab in WheelableTabControl

        LabeledComboBox lcSubDirTipMenuOpacity;
        LabeledComboBox lcPreviewOpacity;
        LabeledNumericUpDown lnPreviewDelayOnMenu;
        LabeledNumericUpDown lnPreviewSlideShow;
        LabeledNumericUpDown lnPreviewDelay;
        LabeledNumericUpDown lnPreviewMaxCacheSize;
        Button btnClearPreviewCache;

        CheckableGroupBox cgCompatListView;
        LabeledNumericUpDown lnViewColWidthForList;
        CheckBoxCollection cbcCompatListView;

        CheckableGroupBox cgCmptblVwExtColors;
        Label lblViewExtColorConditions;
        OptionDialog.CollapsibleListView lvViewExtColors;
        Button btnViewColorsDefaultStripes;
        Button btnViewColorAddItem;
        Button btnViewColorRemoveItem;
        Label lblViewExAddPathOrExt;
        Button btnBrowseViewExtColorTarget;
        Label lblTabDDSourceExplanation;
        TextBox tbViewColorPath;
        Button btnViewColorDown;
        Button btnViewColorUp;

        CheckableGroupBox gpViewColorViews;
        CheckableGroupBox gpViewColorTypes;
        CheckableGroupBox gpViewColorLines;
        CheckBoxCollection cbcViewColorViews;
        CheckBoxCollection cbcViewColorTypes;
        CheckBoxCollection cbcViewColorSubject;
        CheckableGroupBox cgViewBackColor;
        CheckableGroupBox cgViewForeColor;

        CheckableGroupBox cgViewBaseForeColor;
        ColorChooseButton btnColorViewTextActive;
        /// <summary>
        /// Fields without an access modifier are already private, so the explicit private on some
        /// fields here changes nothing.
        /// </summary>
        private Label lblViewTextActive;
        ColorChooseButton btnColorViewTextInactive;
        private Label lblViewTextInactive;

        CheckableGroupBox cgViewBaseBackColor;
        ColorChooseButton btnColorViewBGActive;
        private Label lblViewBGActive;
        ColorChooseButton btnColorViewBGInactive;
        private Label lblViewBGInactive;

        #endregion General Panel

        #region Tabs Panel
        CheckBoxCollection cbcTabs;

        TabPage tabPageTab1;
        TabPage tabPageTab2;

        LabeledComboBox lcTabBarMiddleClick;
        LabeledComboBox lcTabClick;
        LabeledComboBox lcTabMiddleClick;
        LabeledComboBox lcTabBarDoubleClick;
        CheckBoxCollection cbcWindow;
        CheckBoxCollection cbcRestoreTabs;
        CheckableGroupBox cgDefaultTab;
        LabeledComboBox lcJumpListClose;
        CheckableGroupBox cgRestoreTabInNewWnd;
        LabeledComboBox lcWndCloseButton;
        Button btnBrowseDefaultTab;
        FolderLocationTextBox tbDefaultTabLoc;
        CheckBox chbDoNotCloseDefaultTab;
        GroupBox gpTabSize;
        LabeledNumericUpDown lnTabWidthMin;
        LabeledNumericUpDown lnTabWidthMax;
        LabeledNumericUpDown lnTabWidth;
        LabeledNumericUpDown lnTabHeight;
        LabeledComboBox lcTabSizeMode;
        NumericUpDownEx nudTabPaddingR;
        LabeledNumericUpDown lnTabPadding;

        GroupBox gpTabText;
        GroupBox gpTabTextClr;
        LabeledComboBox lcTabTextAlignment;
        Button btnChooseTabFont;
        NumericUpDownEx nudTabTextOffsetY;
        LabeledNumericUpDown lnTabTextOffsetX;
        Button btnTabTextDefault;
        CheckableGroupBox cgTabShadowClr;
        ColorChooseButton btnShadowIna;
        ColorChooseButton btnShadowAct;
        ColorChooseButton btnInactTxtClr;
        ColorChooseButton btnActTxtClr;

        GroupBox gpTabBackGround;

        Panel pnlTabClassic;
        ColorChooseButton btnChooseClassicHiliteColor;
        Label lblClassicHilight;

        Panel pnlTabSkin;
        //    Sizing Margin
        Label lblSizingMarginExpl;
        private NumericUpDownEx nudSizingMarginB;
        private NumericUpDownEx nudSizingMarginT;
        private NumericUpDownEx nudSizingMarginR;
        private NumericUpDownEx nudSizingMarginL;
        Button btnSelectTabImage;
        TextBox tbTabImagePath;
        Label lblTabSkinPath;
        LabeledComboBox lcTabDrawMode;
        //    close button etc.
        private CheckableGroupBox cgTabCloseButton;
        private CheckBoxCollection cbcTabCloseButtons;
        GroupBox gbTabCloseButton;
        Button btnBrowseTabCloseButtonImage;
        TextBox tbTabCloseButtonImage;
        NumericUpDownEx nudTabCloseButtonOffsetY;
        LabeledNumericUpDown lnTabCloseButtonOffsetX;
        CheckBox chbTabCloseButtonSkin;
        //    folder icon etc.
        CheckableGroupBox cgTabFolderIcon;
        CheckBoxCollection cbcTabIcons;
        GroupBox gbTabIcon;
        LabeledNumericUpDown lnTabIconOffsetX;
        NumericUpDownEx nudTabIconOffsetY;

        GroupBox gbTabLockImage;
        NumericUpDownEx nudTabLockImageOffsetY;
        LabeledNumericUpDown lnTabLockImageOffsetX;
        Button btnBrowseTabLockImage;
        TextBox tbTabLockImage;
        CheckBox chbTabLockSkin;

        #region Tab Advanced

        GroupBox gbNetworkTimeout;
        LabeledNumericUpDown lnResolverLongTimeout;
        CheckBox chbWaitNetworkTimeout;

        CheckableGroupBox cgRecentTab;
        LabeledNumericUpDown lnRecentTab;
        CheckBox chbRecentTabClearOnLogoff;
        LabeledComboBox lcRecentTabWhen;
        Button btnClearRecentTab;
        CheckBox chbRecentTabAllowDuplication;
        CheckBox chbRecentTabOrder;
        CheckableGroupBox cgRecentFile;
        LabeledNumericUpDown lnRecentFile_Exe;
        LabeledNumericUpDown lnRecentFile;
        CheckBox chbRecentFileClearOnLogoff;
        CheckBox chbRecentFile_AppArgs;
        CheckBox chbRecentFile_AppMenu;
        Button btnClearRecentFile;
        CheckBox chbRecentFileOrder;

        #endregion
        #endregion Tabs Panel

        #region Windows Panel
        WheelableTabControl wtcWindow;
        TabPage tabPageWindow1;
        TabPage tabPageWindow2;
        CheckBox chbAllowOnekey;

        CheckableGroupBox cgBarAsDropTarget;
        CheckBox chbAllowDuplicationOnBar;
        CheckBox chbBarAcceptsFromTabInTheBar;

        CheckableGroupBox cgTabAsDropTarget;
        CheckBox chbTabAcceptsFromTabInTheBar;

        CheckableGroupBox cgTabAsDragSource;
        RadioButton rbTabDragSourceAsTab;
        RadioButton rbTabDragSourceAsFolder;

        Label lblNoCapture;        
        DoubleBufferedListView lvNoCapture;
        ColumnHeader clmNoCapturePath;
        Button btnNoCpatureRemove;
        Button btnNoCaptureBrowse;
        CheckableGroupBox cgbCapturing;
        CheckBox chbSoundSystemSession;
        CheckBoxCollection cbcCapturing;
        LabeledComboBox lcCaptorView;
        LabeledComboBox lcCapturingInVirtualDesktop;

        LabeledNumericUpDown lnTabSwitchItem;
        CheckableGroupBox cgTabSwitcher;
        CheckBox chbTabSwitcherAero;
        CheckBoxCollection cbcActiveTabFontStyle;
        GroupBox gbActiveTabFontStyle;

        GroupBox gbTabbarPriority;
        RadioButton rbTopTabbarPriority;
        RadioButton rbBottomTabbarPriority;

        #endregion Windows Panel

        #region Mouse Panel
        LabeledComboBox lcVersatileBarClick;
        LabeledComboBox lcVersatileBarMiddleClicked;
        LabeledComboBox lcBreadcrumbClicked;
        LabeledComboBox lcBreadcrumbMiddleClicked;
        LabeledComboBox lcNavigationButton;
        LabeledComboBox lcFocusOnStartup;
        LabeledComboBox lcNextActiveTabOnClose;
        LabeledComboBox lcTreeMiddleClicked;
        LabeledComboBox lcTreeClicked;
        LabeledComboBox lcTreeEnterKeyDown;
        TextBox tbLanguageFile;
        Button btnSelectLanguageFile;
        LabeledComboBox lcMultiRows;
        LabeledComboBox lcScriptingDefaultView;

        LabeledNumericUpDown lnTabAnimationFactor;
        CheckBox chbAllCopyCreationTime;
        #endregion Mouse Panel

        #region FolderView Panel
        TabPage tabPageFolderView1;
        CheckBoxCollection cbcFolderView;
        GroupBox gbFolderVerbs;
        Label lblFolderVerbs;
        GroupBox gbEvbeTecCommands;
        CheckBoxCollection cbcEvbeTecCommands;
        CheckBox cbFolderVerbs;
        LabeledComboBox lcViewMiddleClicked;
        LabeledComboBox lcViewDoubleClicked;
        LabeledComboBox lcViewIconMiddleClicked;
        LabeledComboBox lcViewFileIconMiddleClicked;
        LabeledComboBox lcViewIconDoubleClick;
        LabeledComboBox lcViewEnterKey;
        Button btnAddUserEventFolderView00;
        Button btnAddUserEventFolderView01;
        Button btnAddUserEventFolderView02;
        Button btnAddUserEventFolderView03;
        Button btnAddUserEventFolderViewEnter;
        Button btnAddEventToFileIconMiddleClicked;
        CheckBox chbEventIncludeSelViewMdlClick;

        TabPage tabPageShellExt;
        GroupBox gbExtraViewPriority;
        RadioButton rbPriority2ndView;
        RadioButton rbPriority3rdView;
        TableLayoutPanel tableLayoutPanel1;
        GroupBox gbExtraViewBottom;
        GroupBox gbExtraViewLeft;
        CheckBoxCollection cbcExtraViewLeft;
        CheckBoxCollection cbcExtraViewBottom;
        LabeledComboBox lcExtraViewAddressBarBottom;
        LabeledComboBox lcExtraViewAddressBarLeft;
        LabeledComboBox lcExtraViewNavButtonBottom;
        LabeledComboBox lcExtraViewNavButtonLeft;
        private FolderLocationTextBox tbDefaultLocExtraViewBottom;
        private FolderLocationTextBox tbDefaultLocExtraViewLeft;
        private LabeledComboBox lcExtraViewTabLocBottom;
        private LabeledComboBox lcExtraViewTabLocLeft;
        Button btnDefaultLocExtraViewBottom;
        Button btnDefaultLocExtraViewLeft;
        CheckBoxCollection cbcExtraViewBottomDefault;
        CheckBoxCollection cbcExtraViewLeftDefault;
        CheckBoxCollection cbcExtraViewGeneral;

        CheckableGroupBox cgViewIncrementalSearch;
        CheckBoxCollection cbcIncrementalSearch;
        Label lblIncrementalSearch;
        LabeledNumericUpDown lnIncrementaSearch;

        #endregion FolderView Panel

        #region Appearance Panel
        WheelableTabControl wtcAppearance;
        TabPage tabPageAppearanceTab;

        TabPage tabPageAppearanceFolderView;
        TabPage tabPageAppearanceToolbar;
        TableLayoutPanel tlpAprncToolbar;
        CheckableGroupBox cgBottomBarColor;
        ColorChooseButton btnBottomBarBGColor;
        CheckableGroupBox cgVerticalBarColor;
        ColorChooseButton btnVertVBarBGColor;
        CheckableGroupBox cgToolbarImage;
        TextBox tbToolbarImage;
        Button btnSelectToolbarImage;
        LabeledComboBox lcToolbarImageMode;
        LabeledComboBox lcDefaultDragEffect;
        LabeledComboBox lcDragHoverAction;
        LabeledNumericUpDown lnDragHoverMenuDelay;
        LabeledNumericUpDown lnTabDragHoverChangeDelay;
        CheckableGroupBox cgToolBarColor;
        ColorChooseButton btnChooseToolbarColor;

        CheckableGroupBox cgShowTooltip;
        CheckBox chbDetailTooltip;
        LabeledNumericUpDown lnToolbarAutoExpandDelay;
        LabeledNumericUpDown lnToolbarAutoHideDelay;
        CheckBoxCollection cbcShrinkToolbarOpts;
        GroupBox gbShrinkToolbar;
        CheckBoxCollection cbcAutoShrinkToolbars;
        CheckBoxCollection cbcAutoShrinkOnSoleTab;
        CheckBoxCollection cbcToolbarOptions;
        GroupBox gbHidingToolbars;

        TabPage tabPageAppearanceTabButtons;
        Label lblWatermark_Def;
        TextBox tbWatermark_Def;
        Button btnWatermark_Def;
        Label lblWatermark_Msc;
        TextBox tbWatermark_Msc;
        Label lblWatermarkFolderType;
        Button btnWatermark_Msc;
        Label lblWatermark_Mov;
        TextBox tbWatermark_Mov;
        Label lblWatermark_Pct;
        TextBox tbWatermark_Pct;
        Button btnWatermark_Mov;
        Button btnWatermark_Pct;
        Label lblWatermark_Doc;
        TextBox tbWatermark_Doc;
        Button btnWatermark_Doc;
        TableLayoutPanel tableLayoutPanel2;

        WheelableTabControl wtcGroup;
        TabPage tabPageGroup1;
        TabPage tabPageGroup2;
        Panel pnlGroup1;
        CheckBox chbGroupColorToMenu;
        LabeledComboBox lcGroupColor;
        ColorChooseButton btnChooseColorGroup;
        CheckBox chbGroupColor;
        CheckableGroupBox cgGroupSubItems;
        CheckBox chbGroupItemSubFolderMenu;
        LabeledComboBox lcGroupStartUpTabInsertPos;
        LabeledComboBox lcGroupStartUpIndication;
        CheckBoxCollection cbcGroup;
        LabeledComboBox lcGroupMenuItem;
        LabeledComboBox lcGroupMenuItemMiddle;

        CheckableGroupBox cgSubFolderMenu;
        CheckBoxCollection cbcSubFolderMenu;
        LabeledComboBox lcSubDirTipSorting;
        CheckBox chbSubDirTipForVersatileBarV;
        CheckBox chbSubDirTipForVersatileBarH;

        Panel pnlTabBackgroundMode;
        TableLayoutPanel tlpTabBackground;

        Button btnOpenLngFileDwnldr;
        #endregion Appearance Panel

        #region Apps Panel

        Button btnStartUpGroup;
        Button btnAddGroupSeparator;
        Button btnRemoveGroup;
        Button btnNewGroupItem;
        Button btnAddPlaceToGroup;
        Button btnGroupSetIcon;
        Button btnGroupClearIcon;
        TextBox tbGroupKey;
        CheckBox chbGroupKey;
        TreeViewEx treeViewGroup;
        Button btnCreateQTGFile;
        Button btnDownGroup;
        Button btnUpGroup;
        Button btnLockGroupSubItem;

        TreeViewEx treeViewAppLauncher;
        Button btnAddToken_Wrk;
        Button btnAddToken_Arg;
        Button btnBrowseApplicationFolder;
        Button btnSelectApplicationFile;
        Button btnAppSetIcon;
        Button btnAppClearIcon;
        TextBox tbApplicationKey;
        TextBox tbWorking;
        TextBox tbArgs;
        TextBox tbPath;
        CheckBox chbApplicationKey;
        Label lblApps_Working;
        Label lblApps_Args;
        Label lblApps_Path;
        Button btnRemoveApplication;
        Button btnNewApplicationItem;
        Button btnAddApplicationFolder;
        Button btnAddApplicationSeparator;
        Button btnDownApplication;



        Button btnUpApplication;

        #endregion Apps Panel

        #region Plugin Panel

        Button btnBrowsePlugin;
        PluginView pluginView;

        #endregion Plugin Panel

        #region  Key Panel

        Button btnCollapseAll;
        Button btnCopyKeys;
        CollapsibleListView listViewKeyboard;
        ColumnHeader clmKeys_Action;
        ColumnHeader clmKeys_Key;
        private Label lblKeyshortcutsPassThru;

        #endregion  Key Panel

        #region Sound Panel

        CheckBox chbPlaySound;
        CheckableGroupBox cgOperationSoundPaste;
        CheckableGroupBox cgOperationSoundDelete;
        CheckableGroupBox cgOperationSoundCut;
        CheckableGroupBox cgOperationSoundCopy;
        CheckableGroupBox cgOperationSoundFinish;
        Label lblOperationSounds;
        Button btnChooseDeleteSound;
        Button btnPlayDelete;
        TextBox tbDeleteSound;
        Button btnChoosePasteSound;
        Button btnPlayPaste;
        TextBox tbPasteSound;
        Button btnChooseCutSound;
        Button btnPlayCut;
        TextBox tbCutSound;
        Button btnChooseCopySound;
        Button btnPlayCopy;
        TextBox tbCopySound;
        Button btnChooseFinishSound;
        Button btnPlayFinished;
        TextBox tbFinishSound;
        Button btnTestPlayNavigationSound;
        CheckBox chbNavSound;
        Button btnOpenControlPanel_Sound;
        Panel pnlSound;

        #endregion  Sound Panel

        #region  Misc panel
        
        Button btnAddUserEventPlusBtn;
        #endregion  Misc panel

        #region Interactive Events

        TableLayoutPanel tlpEventModKeys;
        CheckBox chbEventModkeyAlt;
        CheckBox chbEventModkeyCtrl;
        CheckBox chbEventModkeyShft;
        Label lblInteractiveEventExpl;
        DoubleBufferedTableLayoutPanel tlpInteractiveEvent;

        LabeledComboBox lcTabPlusButtonClick;
        LabeledComboBox lcTabRightClick;
        LabeledComboBox lcTabBarRightClick;
        LabeledComboBox lcTabDoubleClick;

        #endregion

        #region UserEvents

        Button btnAddUserEvent00;
        Button btnAddUserEvent01;
        Button btnAddUserEvent02;
        Button btnAddUserEvent03;
        Button btnAddUserEvent04;
        Button btnAddUserEvent05;
        Button btnAddUserEvent06;
        Button btnAddUserEvent07;
        Button btnAddUserEvent08;
        Button btnAddUserEvent09;
        Button btnAddUserEvent10;
        Button btnAddUserEvent11;
        Button btnAddUserEvent12;
        Button btnAddUserEvent13;
        Button btnAddUserEvent14;
        Button btnAddUserEvent15;
        Button btnAddUserEvent16;
        Button btnAddUserEvent17;
        Button btnAddUserEventSubFolder00;
        Button btnAddUserEventSubFolder01;

        GroupBoxWithLargerFont gbEventTab;
        TableLayoutPanel tlpEventTab;

        GroupBoxWithLargerFont gbEventView;
        TableLayoutPanel tlpEventView;

        GroupBoxWithLargerFont gbEventTree;
        TableLayoutPanel tlpEvetnTree;

        GroupBoxWithLargerFont gbEventAddressbar;
        TableLayoutPanel tlpEventAddressbar;

        GroupBoxWithLargerFont gbEventCommand;
        TableLayoutPanel tlpEventCommand;

        GroupBoxWithLargerFont gbEventWindow;
        TableLayoutPanel tlpEventWindow;

        GroupBoxWithLargerFont gbEventGroupMenu;
        TableLayoutPanel tlpEventGroupMenu;

        GroupBoxWithLargerFont gbEventSubFolderMenu;
        TableLayoutPanel tlpEventSubFolderMenu;
        LabeledComboBox lcEventSubFolderMenu;
        LabeledComboBox lcEventSubFolderMenuMiddle;

        WheelableTabControl wtcEvents;
        TabPage tpInteractiveEvents;
        TabPage tpEvents;
        Label lblEventNavComp;
        StripeTableLayoutPanel stripeTableLayoutPanel1;
        Label lblEventWndClosing;
        Label lblEventWndOpened;
        Label lblEventNavFail;
        Label lblEventTabChanged;
        Label lblUserEventNavCom;
        Label lblUserEventNavFail;
        Label lblUserEventWndOpened;
        Label lblUserEventClosing;
        Label lblUserEventTabChanged;
        Label lblEventExpl;

        Button btnAddEvent01;
        Button btnAddEvent02;
        Button btnAddEvent03;
        Button btnAddEvent04;
        Button btnRemoveEvent01;
        Button btnRemoveEvent02;
        Button btnRemoveEvent03;
        Button btnRemoveEvent04;

        Button btnAddEvent05;
        Button btnRemoveEvent05;

        #endregion

        #region ContextMenu TabButtons

        ContextMenuStripEx contextMenuTokens;
        ContextMenuStrip contextMenuEventButton;
        ContextMenuStrip cmsCstmClrPreset;
        #endregion  ContextMenu TabButtons

        #region Misc

        Button btnEditLangFile;
        Button btnOpenLogWindow;
        CheckBox chbLogFileOperation;

        #endregion Misc

        #endregion have designer embedded controls.............

        /// <summary>
        /// Null until an array is assigned. Once allocated, its length is fixed, so a different
        /// count needs a new array.
        /// </summary>
        bool[] viewMiddleClickIncludeSels;

        private Font fntStartUpGroup;
        private TreeNode tnGroupsRoot;
        TreeNode tnRoot_UserApps;
        private bool fNowLabelEditing;
        private bool fSuppressTextChangeEvent_UserApps;
        private bool fSuppressTextChangeEvent_Group;
        private bool fGroupPageDisplayed;
        private bool fChanged_LaguageFile;
        private bool fChanged_ReBarBackgroundColorTurnedOff;
        private string pathLanguageFile_Old;
        private bool fReBarBackgroundColor_Old;
        /// <summary>
        /// Static and not readonly, so one value is shared across instances and any member can
        /// reassign it.
        /// </summary>
        private static MenuItemArguments MIA_GROUPSEP;
        /// <summary>
        /// Private const strings are compiled in at every use inside this class, so changing the
        /// text changes every place that uses it.
        /// </summary>
        private const string TEXT_SEPDISPLAY = "----------- Separator -----------";
        private const string TEXT_NEWITEM = "New Item";
        private const string IMGKEY_GROUP = "tab_group";
        private const string IMGKEY_APPLCTN = "tab_appLauncher";
        private const string IMGKEY_QTG = "qtg16";
        private const string IMGKEY_PLAY = "play";
        private const string IMGKEY_LOCKED = "locked";

        #region All Shortcut Keys
        /// <summary>
        /// The nine shortcut-key group keys share the "general_" prefix and must stay distinct from
        /// one another. If groups are looked up by key, ListViewGroupCollection returns the first
        /// group whose name matches.
        /// </summary>
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV = "general_TABNAV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR = "general_WINBAR";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_FOCUS = "general_FOCUS";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU = "general_MENU";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_VIEW = "general_VIEW";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_EXTRVW = "general_EXTRVW";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT = "general_EDIT";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV = "general_PREV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS = "general_MISCS";
        #endregion

        #region Preview Settings
        /// <summary>
        /// Three distinct keys for the preview groups. Keeping them unique keeps a lookup by key
        /// unambiguous.
        /// </summary>
        private const string LISTVIEWGROUPKEY_PREVIEW_PCT = "prvpct";
        private const string LISTVIEWGROUPKEY_PREVIEW_MDA = "prvmda";
        private const string LISTVIEWGROUPKEY_PREVIEW_TXT = "prvtxt";
        #endregion
        private const string KEYDISPLAYSTR_NA = "";

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private string[] keyShortcutGroupNames;

        /// <summary>
        /// Static, so one value is shared by every OptionDialog instance in the AppDomain. It stays
        /// set after a dialog closes and is not reset by constructing a new one.
        /// </summary>
        static bool fInitialized;
        PluginManager pluginManager;
        Action<OptionDialogCallbackInfo> callBack;

        /// <summary>
        /// Static like fInitialized, so a single image list serves all instances and outlives any
        /// one dialog.
        /// </summary>
        static ImageList imageList;

        private const string OPTIONDIALOG_APPID = "EvbeTec_OptionDialog";

        /// <summary>
        /// Public on an internal class, so these are visible throughout this assembly but not to
        /// other assemblies unless InternalsVisibleTo grants access. Being static, they keep their
        /// value across dialog instances.
        /// </summary>
        public static bool NoInnerTabIndex;
        public static bool fPluginButtonsInViewRequired;

        #region in ctor

        QDropTarget dropTargetCommandBar;
        QDropTarget dropTargetNoCapture;
        bool fThisWindowIsLocked;

        /// <summary>
        /// A delegate handed to native code as a hook callback must stay referenced for as long as
        /// the hook is installed. Holding it in a field keeps the garbage collector from reclaiming
        /// it while native code can still call it.
        /// </summary>
        HookProc hookProc_Mouse;
        /// <summary>
        /// Holds IntPtr.Zero until a hook handle is stored.
        /// </summary>
        IntPtr hHook_Mouse;

        private ushort cfNocapture;

        #endregion in ctor

        #region temporal fields

        /// <summary>
        /// Null until assigned. Nothing in these declarations ties this array's length to
        /// interactiveEventButtons.
        /// </summary>
        LabeledComboBox[] interactiveEventComboBoxes;
        Button[] interactiveEventButtons;
        
        /// <summary>
        /// Jagged array: each inner array is allocated separately and may differ in length. An
        /// inner entry stays null until it is assigned, even after the outer array exists.
        /// </summary>
        int[][] interactiveEventValues;
        /// <summary>
        /// Null until assigned, like the other event arrays in this block.
        /// </summary>
        int[] defaultEventsValues;

        int previousEventModKeyState;
        bool fNowLoadingDefaultValue_Event;

        Button[] defaultEventButtons;
        Button[] defaultEventRemoveButtons;
        Label[] defaultEventLabels;
        /// <summary>
        /// The only flag in this block that starts true. Every other bool field here starts false
        /// by language default.
        /// </summary>
        bool fChoosingEventMenuInteractive = true;

        bool fNowUpdatingEventModKeys;

        private const string strCreateNewCommandForEvent = "createnewiteminpool";
        private const string strEditCurrentCommand = "editcurrentcmd";


        #endregion temporal fields

        #region Color Selection

        ImageList imageListCommand;
        ListViewGroup lvgBuiltin;
        ListViewGroup lvgPlugin;
        ListViewGroup lvgPool;

        bool fNowViewColorItemUpdating;
        /// <summary>
        /// Allocated when the instance is constructed, with one slot per dynamic color item, so
        /// valid indexes run from 0 to DYNAMICCOLORITEMS_COUNT minus one. The slots start at their
        /// default value (null if FolderViewDynamicColor is a class), not as copies of any saved
        /// setting.
        /// </summary>
        FolderViewDynamicColor[] tempDynamicColors = new FolderViewDynamicColor[FolderViewDynamicColor.DYNAMICCOLORITEMS_COUNT];

        /// <summary>
        /// Fixed at exactly two entries, so only indexes 0 and 1 are valid, and both start at 0.
        /// </summary>
        int[] tempLuminosities = new int[2];

        #endregion Color Selection

        ListViewItem lviCommandDragStart;
        /// <summary>
        /// Point is a value type, so this field never holds null and defaults to (0,0). It cannot
        /// by itself show that no drag start has been recorded; lviCommandDragStart can be null.
        /// </summary>
        Point pntCommandDragStart;
        ImageList imageListLVGroup;

        #region search
        bool fSearchGridViewInitialized;
        /// <summary>
        /// Both lists are null until assigned and are separate fields. Filling one does not fill
        /// the other.
        /// </summary>
        List<OptionSearchResultItem> lstSearchResultSource;
        List<OptionSearchResultItem> lstSearchResultCurrentSource;
        DataGridView dgvSearchResult;
        DataGridViewLinkColumn clmnGenre;
        DataGridViewLinkColumn clmnHit;
        #endregion

        #region IComponent Member
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region designer embedded controls

        Button btnOK;
        Button btnCancel;
        Button btnApply;
        
        QLinkLabel lblVer;
        Button btnClearNoDialogFlags;
        LabeledComboBox lcNewtabLoc;
        ToolTip toolTip;

        #region OptionPanel from OptionControl class

        #region General

        GroupBox gpManageSettings;
        Button btnExportSettings;
        Button btnLoadDefaultSetting;
        Button btnImportSettings;
        CheckableGroupBox cgSaveSettings;
        Button btnBrowseSaveSetting;
        TextBox tbSaveSetting;
        Label lblSaveSettingDir;
        GroupBox gpUpdate;
        Button btnUpdateCheck;
        CheckBox chbUpdateCheck;
        CheckBox chbUpdateCheckNoBeta;
        LabeledNumericUpDown lnSaveSettingInterval;
        CheckBox chb3rdPartyPlugin;

        CheckBox chbHashOnFileOperation;

        CheckableGroupBox cgDesktopToolTitleImage;
        Label lblDeskTopToolSizingMargin;
        NumericUpDownEx nudDektopSizingMarginB;
        NumericUpDownEx nudDektopSizingMarginT;
        NumericUpDownEx nudDektopSizingMarginR;
        NumericUpDownEx nudDektopSizingMarginL;
        TextBox tbDesktopToolTitleImage;
        Button btnSelectDesktopToolTitleImage;
        Label lblDesktopToolTitleImage;
        #endregion General

        #region Appearance

        TabPage tabPageAppearanceMenu;

        LabeledComboBox lcMenuRenderer;
        LabeledComboBox lcMenuOpacity;
        LabeledNumericUpDown lnMenuMaxChar;
        LabeledNumericUpDown lnMenuShowDelay;
        CheckBox chbMenuKeyDisplayString;
        Button btnChooseMenuFont;
        Button btnMenuFontDefault;
        ColorChooseButton btnChooseViewExtColorBack;
        ColorChooseButton btnChooseViewExtColorFore;
        ColumnHeader clmnViewColorLV;
        ColumnHeader clmnViewColorCnd;
        GroupBox gpViewColorPath;
        CheckableGroupBox gpViewColorLocation;
        CheckBoxCollection cbcViewColorLocation;
        RadioButton rbColorLineCondOdd;
        RadioButton rbColorLineCondEven;

        CheckableGroupBox cgCmptblVwSelClmnBg;
        ColorChooseButton btnColorChooseCmptblVwSelClmnBg;

        CheckBoxCollection cbcSelectedColumnColor;
        CheckBoxCollection cbcCustomColorOpt;
        Button btnDynamicColorBack;
        Button btnDynamicColorFore;
        TrackBar trackBarSelClmnLum;
        Label lblSelClmnLuminosity;

        CheckableGroupBox cgViewBorderColors;
        ColorChooseButton btnColorViewBorderActive;
        private Label lblViewBorderActive;
        ColorChooseButton btnColorViewBorderInactive;
        private Label lblViewBorderInactive;

        #endregion Appearance

        #region Tab

        WheelableTabControl wtcTab;

        #endregion Tab

        #region FolderView

        WheelableTabControl wtcFolderView;

        #endregion FolderView

        #region Command
        TableLayoutPanel tbpButtons;
        Button btnCreateCommand;

        Button btnBrowseCommandBarImage;
        TextBox tbCommandBarImage;
        Label lblCommandBarImage;
        ListView lvCommands;
        Label lblCommandBar;
        Button btnRemoveCommand;
        Button btnEditCommand;

        Button btnDownloadCommandBarImage;
        #endregion Command

        #region Misc
        #region Misc-tabPage2
        WheelableTabControl wtcMiscs;
        TabPage tabPage1Miscs;
        TabPage tabPage2Miscs;
        TabPage tabPage3Miscs;
        Panel pnlComptView2;
        Label lblComptiView;
        GroupBox gbDeleteMRUs;
        Button btnDeleteMRU_RecentDocs;
        Button btnDeleteMRU_WordWheelQuery;
        Button btnDeleteMRU_RunMRU;

        Button btnDeleteMRU_TypedPaths;
        Button btnLoadDesktopIconPos;
        Button btnSaveDesktopIconPos;
        Button btnDeleteMRU_StartMenu;
        Button btnDelACSource;

        #endregion Misc-tabPage2

        #region Misc-tabPage4

        TabPage tabPage4Miscs;

        #endregion Misc-tabPage4

        #region Misc-tabPage5

        CheckableGroupBox cgbDesktopTool;
        CheckBoxCollection cbcDesktopTool;
        CheckBoxCollection cbcDesktopMenu;
        LabeledComboBox lcbDesktopMenu;
        LabeledComboBox lcbDesktopMenuOpacity;

        TabPage tabPage5Licencies;
        TextBox tbLicense;

        #endregion Misc-tabPage5

        #region Misc-tabPage7

        GroupBox gpBugReport;
        System.Windows.Forms.Label lblBugReport;
        QLinkLabel linkBugReport;

        GroupBox gpDon;
        Button btnPayPal;

        GroupBox gpLanguageFile;

        Button btnDownloadTabSkin;
        Button btnDownloadDesktopSkin;
        Panel pnlTabImageDistributor;
        #endregion Misc-tabPage7

        #region Misc-tabPage3,5,6
        GroupBox gpLockedTabBehaviour;
        CheckBoxCollection cbcLockedTabBehaviors;

        Button btnClearFolderSettings;
        #endregion Misc-tabPage3,5,6

        #region Misc-tabPage3

        Button btnRebuildShellIconCache;

        #endregion Misc-tabPage3

        #endregion Misc

        #region TabPanel

        #region AppearanceTree

        TabPage tabPageAppearanceTree;
        TableLayoutPanel tlpAprncNavPane;
        CheckableGroupBox cgNavPaneBkClr;
        ColorChooseButton btnChooseNavPaneBkColor;
        CheckableGroupBox cgNavPaneTxtClr;
        ColorChooseButton btnChooseNavPaneTxtColor;

        #endregion AppearanceTree

        #endregion TabPanel

        #endregion OptionPanel from OptionControl class

        #region over all

        WheelableTabControl wtcCompatibleView;
        TabPage tabPageCmptblVw1;

        TabPage tabPageCmptblVw2;

        TabPage tabPageCmptblVw3;

        RadioButton rbPreviewPicture;
        RadioButton rbPreviewText;
        private RadioButton rbPreviewMedia;

        #endregion over all
        #endregion designer embedded controls

        #region controls for footer
        Panel pnlBottom;
        #endregion

        #endregion IComponent Member
    }
}
