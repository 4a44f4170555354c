/*
 * Builds the option dialog's control tree. InitializeComponent first constructs every control and
 * stores it in the fields declared below. It then suspends layout on each container and calls
 * BeginInit on controls that implement ISupportInitialize, so later property changes do not
 * trigger repeated layout or value checks. It configures the bottom button strip, the MRU delete
 * buttons, the sound shortcut button and the color preset menu, and adds 22 OptionPanelItem pages
 * to optionControl. Last, it calls InitializeComponentPart2 through InitializeComponentPart8 in
 * that order. Because every constructor runs here first, each field is non-null by the time those
 * calls begin.
 */
namespace PritaNix{
    using BandObjectLib;
    using QTPlugin;
    using PritaNix.Interop;
    using QTUtility;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.Remoting;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using static QTUtility.PInvoke;
    using Mouse = System.Windows.Input.Mouse;

    sealed partial class OptionDialog:DpiAwareForm{
        #region UI Definition
        /// <summary>
        /// The order of steps matters. Every control must exist before a parent adds it to its
        /// Controls collection, so all constructors run first, then SuspendLayout and BeginInit,
        /// then property setup, and the Part methods last; nothing shown here resumes layout before
        /// those calls. toolTip and cmsCstmClrPreset are created with this.components as their
        /// container, so they are disposed with it. pnlBottom docks at the bottom at y 606 with
        /// height 48, which spans down to y 654, and optionControl is docked Fill with its panel
        /// items added in a fixed order.
        /// </summary>
        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();

            // Containers
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnApply = new Button();
            this.lblVer = new QLinkLabel();
            this.toolTip = new ToolTip(this.components);
            this.btnDeleteMRU_StartMenu = new Button();
            this.btnDeleteMRU_RecentDocs = new Button();
            this.btnDeleteMRU_WordWheelQuery = new Button();
            this.btnDeleteMRU_RunMRU = new Button();
            this.btnDeleteMRU_TypedPaths = new Button();
            this.btnOpenControlPanel_Sound = new Button();
            this.cmsCstmClrPreset = new ContextMenuStrip(this.components);
            this.pnlBottom = new Panel();
            this.tbpButtons = new TableLayoutPanel();
            this.optionControl = new OptionControl();
            this.optionPanelItemDesk = new OptionControl.OptionPanelItem();

            this.lcbDesktopMenuOpacity = new LabeledComboBox();
            this.cgbDesktopTool = new CheckableGroupBox();
            this.lcbDesktopMenu = new LabeledComboBox();
            this.cbcDesktopMenu = new CheckBoxCollection();
            this.cgDesktopToolTitleImage = new CheckableGroupBox();
            this.btnDownloadDesktopSkin = new Button();
            this.lblDeskTopToolSizingMargin = new Label();
            this.nudDektopSizingMarginB = new NumericUpDownEx();
            this.nudDektopSizingMarginT = new NumericUpDownEx();
            this.nudDektopSizingMarginR = new NumericUpDownEx();
            this.nudDektopSizingMarginL = new NumericUpDownEx();
            this.tbDesktopToolTitleImage = new TextBox();
            this.btnSelectDesktopToolTitleImage = new Button();
            this.lblDesktopToolTitleImage = new Label();
            this.cbcDesktopTool = new CheckBoxCollection();
            this.optionPanelItemGen = new OptionControl.OptionPanelItem();
            this.gbNetworkTimeout = new GroupBox();
            this.lnResolverLongTimeout = new LabeledNumericUpDown();
            this.chbWaitNetworkTimeout = new CheckBox();
            this.gpManageSettings = new GroupBox();
            this.btnExportSettings = new Button();
            this.btnLoadDefaultSetting = new Button();
            this.btnImportSettings = new Button();
            this.gpUpdate = new GroupBox();
            this.chbUpdateCheckNoBeta = new CheckBox();
            this.btnUpdateCheck = new Button();
            this.chbUpdateCheck = new CheckBox();
            this.gpLanguageFile = new GroupBox();
            this.tbLanguageFile = new TextBox();
            this.btnEditLangFile = new Button();
            this.btnSelectLanguageFile = new Button();
            this.btnOpenLngFileDwnldr = new Button();
            this.cgShowTooltip = new CheckableGroupBox();
            this.chbDetailTooltip = new CheckBox();
            this.optionPanelItemHistry = new OptionControl.OptionPanelItem();
            this.cgRecentTab = new CheckableGroupBox();
            this.chbRecentTabOrder = new CheckBox();
            this.chbRecentTabAllowDuplication = new CheckBox();
            this.lnRecentTab = new LabeledNumericUpDown();
            this.chbRecentTabClearOnLogoff = new CheckBox();
            this.btnClearRecentTab = new Button();
            this.lcRecentTabWhen = new LabeledComboBox();
            this.cgRecentFile = new CheckableGroupBox();
            this.chbRecentFileOrder = new CheckBox();
            this.lnRecentFile_Exe = new LabeledNumericUpDown();
            this.lnRecentFile = new LabeledNumericUpDown();
            this.chbRecentFileClearOnLogoff = new CheckBox();
            this.btnClearRecentFile = new Button();
            this.chbRecentFile_AppArgs = new CheckBox();
            this.chbRecentFile_AppMenu = new CheckBox();
            this.optionPanelItemTab = new OptionControl.OptionPanelItem();
            this.wtcTab = new WheelableTabControl();
            this.tabPageTab1 = new TabPage();
            this.lcNewtabLoc = new LabeledComboBox();
            this.lnTabAnimationFactor = new LabeledNumericUpDown();
            this.lcMultiRows = new LabeledComboBox();
            this.lcNextActiveTabOnClose = new LabeledComboBox();
            this.cbcTabs = new CheckBoxCollection();
            this.tabPageTab2 = new TabPage();
            this.cgTabSwitcher = new CheckableGroupBox();
            this.lnTabSwitchItem = new LabeledNumericUpDown();
            this.chbTabSwitcherAero = new CheckBox();
            this.gpLockedTabBehaviour = new GroupBox();
            this.cbcLockedTabBehaviors = new CheckBoxCollection();
            this.cgTabCloseButton = new CheckableGroupBox();
            this.cbcTabCloseButtons = new CheckBoxCollection();
            this.cgTabFolderIcon = new CheckableGroupBox();
            this.cbcTabIcons = new CheckBoxCollection();
            this.optionPanelItemWnd = new OptionControl.OptionPanelItem();
            this.wtcWindow = new WheelableTabControl();
            this.tabPageWindow1 = new TabPage();
            this.cbcWindow = new CheckBoxCollection();
            this.lcFocusOnStartup = new LabeledComboBox();
            this.cgRestoreTabInNewWnd = new CheckableGroupBox();
            this.cbcRestoreTabs = new CheckBoxCollection();
            this.cgDefaultTab = new CheckableGroupBox();
            this.chbDoNotCloseDefaultTab = new CheckBox();
            this.btnBrowseDefaultTab = new Button();
            this.tbDefaultTabLoc = new FolderLocationTextBox();
            this.tabPageWindow2 = new TabPage();
            this.cgbCapturing = new CheckableGroupBox();
            this.lcCapturingInVirtualDesktop = new LabeledComboBox();
            this.cbcCapturing = new CheckBoxCollection();
            this.lblNoCapture = new Label();
            this.lcCaptorView = new LabeledComboBox();
            this.lvNoCapture = new DoubleBufferedListView();
            this.clmNoCapturePath = new ColumnHeader();
            this.btnNoCaptureBrowse = new Button();
            this.btnNoCpatureRemove = new Button();
            this.optionPanelItemToolbar = new OptionControl.OptionPanelItem();
            this.gbTabbarPriority = new GroupBox();
            this.rbBottomTabbarPriority = new RadioButton();
            this.rbTopTabbarPriority = new RadioButton();
            this.lcNavigationButton = new LabeledComboBox();
            this.cbcToolbarOptions = new CheckBoxCollection();
            this.gbShrinkToolbar = new GroupBox();
            this.lnToolbarAutoExpandDelay = new LabeledNumericUpDown();
            this.gbHidingToolbars = new GroupBox();
            this.cbcAutoShrinkOnSoleTab = new CheckBoxCollection();
            this.cbcAutoShrinkToolbars = new CheckBoxCollection();
            this.lnToolbarAutoHideDelay = new LabeledNumericUpDown();
            this.cbcShrinkToolbarOpts = new CheckBoxCollection();
            this.optionPanelItemMouse = new OptionControl.OptionPanelItem();
            this.wtcEvents = new WheelableTabControl();
            this.tpInteractiveEvents = new TabPage();
            this.lblInteractiveEventExpl = new Label();
            this.tlpEventModKeys = new TableLayoutPanel();
            this.chbEventModkeyCtrl = new CheckBox();
            this.chbEventModkeyAlt = new CheckBox();
            this.chbEventModkeyShft = new CheckBox();
            this.tlpInteractiveEvent = new DoubleBufferedTableLayoutPanel();
            this.gbEventTab = new GroupBoxWithLargerFont();
            this.tlpEventTab = new TableLayoutPanel();
            this.lcTabPlusButtonClick = new LabeledComboBox();
            this.lcTabBarRightClick = new LabeledComboBox();
            this.lcTabBarMiddleClick = new LabeledComboBox();
            this.lcTabBarDoubleClick = new LabeledComboBox();
            this.lcTabRightClick = new LabeledComboBox();
            this.lcTabMiddleClick = new LabeledComboBox();
            this.lcTabDoubleClick = new LabeledComboBox();
            this.lcTabClick = new LabeledComboBox();
            this.btnAddUserEvent00 = new System.Windows.Forms.Button();
            this.btnAddUserEvent01 = new System.Windows.Forms.Button();
            this.btnAddUserEvent03 = new System.Windows.Forms.Button();
            this.btnAddUserEvent04 = new System.Windows.Forms.Button();
            this.btnAddUserEvent05 = new System.Windows.Forms.Button();
            this.btnAddUserEvent06 = new System.Windows.Forms.Button();
            this.btnAddUserEvent02 = new System.Windows.Forms.Button();
            this.btnAddUserEventPlusBtn = new System.Windows.Forms.Button();
            this.gbEventView = new GroupBoxWithLargerFont();
            this.tlpEventView = new TableLayoutPanel();
            this.lcViewIconDoubleClick = new LabeledComboBox();
            this.btnAddUserEventFolderView00 = new System.Windows.Forms.Button();
            this.lcViewIconMiddleClicked = new LabeledComboBox();
            this.btnAddUserEventFolderView01 = new System.Windows.Forms.Button();
            this.chbEventIncludeSelViewMdlClick = new System.Windows.Forms.CheckBox();
            this.lcViewFileIconMiddleClicked = new LabeledComboBox();
            this.btnAddEventToFileIconMiddleClicked = new System.Windows.Forms.Button();
            this.lcViewEnterKey = new LabeledComboBox();
            this.btnAddUserEventFolderView03 = new System.Windows.Forms.Button();
            this.lcViewDoubleClicked = new LabeledComboBox();
            this.btnAddUserEventFolderViewEnter = new System.Windows.Forms.Button();
            this.lcViewMiddleClicked = new LabeledComboBox();
            this.btnAddUserEventFolderView02 = new System.Windows.Forms.Button();
            this.gbEventTree = new GroupBoxWithLargerFont();
            this.tlpEvetnTree = new TableLayoutPanel();
            this.lcTreeEnterKeyDown = new LabeledComboBox();
            this.lcTreeMiddleClicked = new LabeledComboBox();
            this.lcTreeClicked = new LabeledComboBox();
            this.btnAddUserEvent07 = new System.Windows.Forms.Button();
            this.btnAddUserEvent08 = new System.Windows.Forms.Button();
            this.btnAddUserEvent09 = new System.Windows.Forms.Button();
            this.gbEventAddressbar = new GroupBoxWithLargerFont();
            this.tlpEventAddressbar = new TableLayoutPanel();
            this.lcBreadcrumbClicked = new LabeledComboBox();
            this.lcBreadcrumbMiddleClicked = new LabeledComboBox();
            this.btnAddUserEvent10 = new System.Windows.Forms.Button();
            this.btnAddUserEvent11 = new System.Windows.Forms.Button();
            this.gbEventCommand = new GroupBoxWithLargerFont();
            this.tlpEventCommand = new TableLayoutPanel();
            this.lcVersatileBarClick = new LabeledComboBox();
            this.lcVersatileBarMiddleClicked = new LabeledComboBox();
            this.btnAddUserEvent12 = new System.Windows.Forms.Button();
            this.btnAddUserEvent13 = new System.Windows.Forms.Button();
            this.gbEventWindow = new GroupBoxWithLargerFont();
            this.tlpEventWindow = new TableLayoutPanel();
            this.lcWndCloseButton = new LabeledComboBox();
            this.lcJumpListClose = new LabeledComboBox();
            this.btnAddUserEvent14 = new System.Windows.Forms.Button();
            this.btnAddUserEvent15 = new System.Windows.Forms.Button();
            this.gbEventGroupMenu = new GroupBoxWithLargerFont();
            this.tlpEventGroupMenu = new TableLayoutPanel();
            this.lcGroupMenuItem = new LabeledComboBox();
            this.lcGroupMenuItemMiddle = new LabeledComboBox();
            this.btnAddUserEvent16 = new System.Windows.Forms.Button();
            this.btnAddUserEvent17 = new System.Windows.Forms.Button();
            this.gbEventSubFolderMenu = new GroupBoxWithLargerFont();
            this.tlpEventSubFolderMenu = new TableLayoutPanel();
            this.lcEventSubFolderMenu = new LabeledComboBox();
            this.lcEventSubFolderMenuMiddle = new LabeledComboBox();
            this.btnAddUserEventSubFolder00 = new System.Windows.Forms.Button();
            this.btnAddUserEventSubFolder01 = new System.Windows.Forms.Button();
            this.tpEvents = new TabPage();
            this.lblEventExpl = new Label();
            this.stripeTableLayoutPanel1 = new OptionDialog.StripeTableLayoutPanel();
            this.lblEventNavComp = new System.Windows.Forms.Label();
            this.btnAddEvent01 = new System.Windows.Forms.Button();
            this.btnRemoveEvent01 = new System.Windows.Forms.Button();
            this.lblUserEventNavCom = new System.Windows.Forms.Label();
            this.lblEventNavFail = new System.Windows.Forms.Label();
            this.btnAddEvent02 = new System.Windows.Forms.Button();
            this.btnRemoveEvent02 = new System.Windows.Forms.Button();
            this.lblUserEventNavFail = new System.Windows.Forms.Label();
            this.lblEventWndOpened = new System.Windows.Forms.Label();
            this.btnAddEvent03 = new System.Windows.Forms.Button();
            this.btnRemoveEvent03 = new System.Windows.Forms.Button();
            this.lblUserEventWndOpened = new System.Windows.Forms.Label();
            this.lblEventWndClosing = new System.Windows.Forms.Label();
            this.btnAddEvent04 = new System.Windows.Forms.Button();
            this.btnRemoveEvent04 = new System.Windows.Forms.Button();
            this.lblUserEventClosing = new System.Windows.Forms.Label();
            this.lblEventTabChanged = new System.Windows.Forms.Label();
            this.btnAddEvent05 = new System.Windows.Forms.Button();
            this.btnRemoveEvent05 = new System.Windows.Forms.Button();
            this.lblUserEventTabChanged = new System.Windows.Forms.Label();
            this.optionPanelItemDragDrop = new OptionControl.OptionPanelItem();
            this.cgBarAsDropTarget = new CheckableGroupBox();
            this.chbAllowDuplicationOnBar = new CheckBox();
            this.chbBarAcceptsFromTabInTheBar = new CheckBox();
            this.cgTabAsDragSource = new CheckableGroupBox();
            this.lblTabDDSourceExplanation = new Label();
            this.rbTabDragSourceAsTab = new RadioButton();
            this.rbTabDragSourceAsFolder = new RadioButton();
            this.cgTabAsDropTarget = new CheckableGroupBox();
            this.chbTabAcceptsFromTabInTheBar = new CheckBox();
            this.lnTabDragHoverChangeDelay = new LabeledNumericUpDown();
            this.lcDragHoverAction = new LabeledComboBox();
            this.lcDefaultDragEffect = new LabeledComboBox();
            this.optionPanelItemFolderView = new OptionControl.OptionPanelItem();
            this.wtcFolderView = new WheelableTabControl();
            this.tabPageFolderView1 = new TabPage();
            this.cgViewIncrementalSearch = new CheckableGroupBox();
            this.lnIncrementaSearch = new LabeledNumericUpDown();
            this.lblIncrementalSearch = new Label();
            this.cbcIncrementalSearch = new CheckBoxCollection();
            this.cbcFolderView = new CheckBoxCollection();
            this.tabPageShellExt = new TabPage();
            this.gbFolderVerbs = new GroupBox();
            this.cbFolderVerbs = new CheckBox();
            this.lblFolderVerbs = new Label();
            this.gbEvbeTecCommands = new GroupBox();
            this.cbcEvbeTecCommands = new CheckBoxCollection();
            this.optionPanelItemCustomView = new OptionControl.OptionPanelItem();
            this.wtcCompatibleView = new WheelableTabControl();
            this.tabPageCmptblVw1 = new TabPage();
            this.lblComptiView = new Label();
            this.cgCompatListView = new CheckableGroupBox();
            this.cgCmptblVwExtColors = new CheckableGroupBox();
            this.cbcCustomColorOpt = new CheckBoxCollection();
            this.lnViewColWidthForList = new LabeledNumericUpDown();
            this.cgCmptblVwSelClmnBg = new CheckableGroupBox();
            this.trackBarSelClmnLum = new TrackBar();
            this.lblSelClmnLuminosity = new Label();
            this.cbcSelectedColumnColor = new CheckBoxCollection();
            this.btnColorChooseCmptblVwSelClmnBg = new ColorChooseButton();
            this.cbcCompatListView = new CheckBoxCollection();
            this.tabPageCmptblVw2 = new TabPage();
            this.pnlComptView2 = new Panel();
            this.lvViewExtColors = new CollapsibleListView();
            this.clmnViewColorLV = new ColumnHeader();
            this.clmnViewColorCnd = new ColumnHeader();
            this.gpViewColorLocation = new CheckableGroupBox();
            this.cbcViewColorLocation = new CheckBoxCollection();
            this.lblViewExAddPathOrExt = new Label();
            this.gpViewColorLines = new CheckableGroupBox();
            this.rbColorLineCondEven = new RadioButton();
            this.rbColorLineCondOdd = new RadioButton();
            this.btnViewColorAddItem = new Button();
            this.gpViewColorPath = new GroupBox();
            this.cbcViewColorSubject = new CheckBoxCollection();
            this.btnViewColorRemoveItem = new Button();
            this.gpViewColorViews = new CheckableGroupBox();
            this.cbcViewColorViews = new CheckBoxCollection();
            this.btnViewColorUp = new Button();
            this.gpViewColorTypes = new CheckableGroupBox();
            this.cbcViewColorTypes = new CheckBoxCollection();
            this.btnBrowseViewExtColorTarget = new Button();
            this.cgViewBackColor = new CheckableGroupBox();
            this.btnDynamicColorBack = new Button();
            this.btnChooseViewExtColorBack = new ColorChooseButton();
            this.btnViewColorDown = new Button();
            this.cgViewForeColor = new CheckableGroupBox();
            this.btnDynamicColorFore = new Button();
            this.btnChooseViewExtColorFore = new ColorChooseButton();
            this.btnViewColorsDefaultStripes = new Button();
            this.tbViewColorPath = new TextBox();
            this.lblViewExtColorConditions = new Label();
            this.tabPageCmptblVw3 = new TabPage();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.lblWatermarkFolderType = new Label();
            this.lblWatermark_Def = new Label();
            this.tbWatermark_Def = new TextBox();
            this.btnWatermark_Def = new Button();
            this.lblWatermark_Doc = new Label();
            this.tbWatermark_Doc = new TextBox();
            this.btnWatermark_Doc = new Button();
            this.lblWatermark_Pct = new Label();
            this.tbWatermark_Pct = new TextBox();
            this.btnWatermark_Pct = new Button();
            this.lblWatermark_Msc = new Label();
            this.tbWatermark_Msc = new TextBox();
            this.btnWatermark_Msc = new Button();
            this.lblWatermark_Mov = new Label();
            this.tbWatermark_Mov = new TextBox();
            this.btnWatermark_Mov = new Button();
            this.optionPanelItemExtraView = new OptionControl.OptionPanelItem();
            this.cbcExtraViewGeneral = new CheckBoxCollection();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.gbExtraViewBottom = new GroupBox();
            this.cbcExtraViewBottomDefault = new CheckBoxCollection();
            this.tbDefaultLocExtraViewBottom = new FolderLocationTextBox();
            this.btnDefaultLocExtraViewBottom = new Button();
            this.lcExtraViewNavButtonBottom = new LabeledComboBox();
            this.lcExtraViewTabLocBottom = new LabeledComboBox();
            this.lcExtraViewAddressBarBottom = new LabeledComboBox();
            this.cbcExtraViewBottom = new CheckBoxCollection();
            this.gbExtraViewLeft = new GroupBox();
            this.cbcExtraViewLeftDefault = new CheckBoxCollection();
            this.tbDefaultLocExtraViewLeft = new FolderLocationTextBox();
            this.btnDefaultLocExtraViewLeft = new Button();
            this.lcExtraViewNavButtonLeft = new LabeledComboBox();
            this.lcExtraViewTabLocLeft = new LabeledComboBox();
            this.lcExtraViewAddressBarLeft = new LabeledComboBox();
            this.cbcExtraViewLeft = new CheckBoxCollection();
            this.gbExtraViewPriority = new GroupBox();
            this.rbPriority3rdView = new RadioButton();
            this.rbPriority2ndView = new RadioButton();
            this.optionPanelItemApprnce = new OptionControl.OptionPanelItem();
            this.wtcAppearance = new WheelableTabControl();
            this.tabPageAppearanceTab = new TabPage();
            this.gbTabIcon = new GroupBox();
            this.lnTabIconOffsetX = new LabeledNumericUpDown();
            this.nudTabIconOffsetY = new NumericUpDownEx();
            this.gpTabSize = new GroupBox();
            this.nudTabPaddingR = new NumericUpDownEx();
            this.lnTabPadding = new LabeledNumericUpDown();
            this.lnTabWidthMin = new LabeledNumericUpDown();
            this.lnTabWidthMax = new LabeledNumericUpDown();
            this.lnTabWidth = new LabeledNumericUpDown();
            this.lnTabHeight = new LabeledNumericUpDown();
            this.lcTabSizeMode = new LabeledComboBox();
            this.gpTabText = new GroupBox();
            this.gbActiveTabFontStyle = new GroupBox();
            this.cbcActiveTabFontStyle = new CheckBoxCollection();
            this.gpTabTextClr = new GroupBox();
            this.cgTabShadowClr = new CheckableGroupBox();
            this.btnShadowIna = new ColorChooseButton();
            this.btnShadowAct = new ColorChooseButton();
            this.btnInactTxtClr = new ColorChooseButton();
            this.btnActTxtClr = new ColorChooseButton();
            this.nudTabTextOffsetY = new NumericUpDownEx();
            this.lnTabTextOffsetX = new LabeledNumericUpDown();
            this.btnTabTextDefault = new Button();
            this.lcTabTextAlignment = new LabeledComboBox();
            this.btnChooseTabFont = new Button();
            this.tabPageAppearanceTabButtons = new TabPage();
            this.gbTabLockImage = new GroupBox();
            this.chbTabLockSkin = new CheckBox();
            this.nudTabLockImageOffsetY = new NumericUpDownEx();
            this.lnTabLockImageOffsetX = new LabeledNumericUpDown();
            this.btnBrowseTabLockImage = new Button();
            this.tbTabLockImage = new TextBox();
            this.gbTabCloseButton = new GroupBox();
            this.chbTabCloseButtonSkin = new CheckBox();
            this.nudTabCloseButtonOffsetY = new NumericUpDownEx();
            this.lnTabCloseButtonOffsetX = new LabeledNumericUpDown();
            this.btnBrowseTabCloseButtonImage = new Button();
            this.tbTabCloseButtonImage = new TextBox();
            this.gpTabBackGround = new GroupBox();
            this.tlpTabBackground = new TableLayoutPanel();
            this.pnlTabBackgroundMode = new Panel();
            this.lcTabDrawMode = new LabeledComboBox();
            this.pnlTabClassic = new Panel();
            this.btnChooseClassicHiliteColor = new ColorChooseButton();
            this.lblClassicHilight = new Label();
            this.pnlTabSkin = new Panel();
            this.lblSizingMarginExpl = new Label();
            this.nudSizingMarginB = new NumericUpDownEx();
            this.nudSizingMarginT = new NumericUpDownEx();
            this.nudSizingMarginR = new NumericUpDownEx();
            this.nudSizingMarginL = new NumericUpDownEx();
            this.btnSelectTabImage = new Button();
            this.tbTabImagePath = new TextBox();
            this.lblTabSkinPath = new Label();
            this.pnlTabImageDistributor = new Panel();
            this.btnDownloadTabSkin = new Button();
            this.tabPageAppearanceToolbar = new TabPage();
            this.tlpAprncToolbar = new TableLayoutPanel();
            this.cgToolBarColor = new CheckableGroupBox();
            this.btnChooseToolbarColor = new ColorChooseButton();
            this.cgVerticalBarColor = new CheckableGroupBox();
            this.btnVertVBarBGColor = new ColorChooseButton();
            this.cgBottomBarColor = new CheckableGroupBox();
            this.btnBottomBarBGColor = new ColorChooseButton();
            this.cgToolbarImage = new CheckableGroupBox();
            this.tbToolbarImage = new TextBox();
            this.btnSelectToolbarImage = new Button();
            this.lcToolbarImageMode = new LabeledComboBox();
            this.tabPageAppearanceMenu = new TabPage();
            this.btnMenuFontDefault = new Button();
            this.btnChooseMenuFont = new Button();
            this.chbMenuKeyDisplayString = new CheckBox();
            this.lnMenuMaxChar = new LabeledNumericUpDown();
            this.lcMenuRenderer = new LabeledComboBox();
            this.lcMenuOpacity = new LabeledComboBox();
            this.tabPageAppearanceFolderView = new TabPage();
            this.cgViewBaseBackColor = new CheckableGroupBox();
            this.btnColorViewBGActive = new ColorChooseButton();
            this.lblViewBGActive = new Label();
            this.btnColorViewBGInactive = new ColorChooseButton();
            this.lblViewBGInactive = new Label();
            this.cgViewBaseForeColor = new CheckableGroupBox();
            this.btnColorViewTextActive = new ColorChooseButton();
            this.lblViewTextActive = new Label();
            this.btnColorViewTextInactive = new ColorChooseButton();
            this.lblViewTextInactive = new Label();
            this.cgViewBorderColors = new CheckableGroupBox();
            this.btnColorViewBorderActive = new ColorChooseButton();
            this.lblViewBorderActive = new Label();
            this.btnColorViewBorderInactive = new ColorChooseButton();
            this.lblViewBorderInactive = new Label();
            this.tabPageAppearanceTree = new TabPage();
            this.tlpAprncNavPane = new TableLayoutPanel();
            this.cgNavPaneBkClr = new CheckableGroupBox();
            this.btnChooseNavPaneBkColor = new ColorChooseButton();
            this.cgNavPaneTxtClr = new CheckableGroupBox();
            this.btnChooseNavPaneTxtColor = new ColorChooseButton();
            this.optionPanelItemGrp = new OptionControl.OptionPanelItem();
            this.wtcGroup = new WheelableTabControl();
            this.tabPageGroup1 = new TabPage();
            this.pnlGroup1 = new Panel();
            this.treeViewGroup = new TreeViewEx();
            this.btnChooseColorGroup = new ColorChooseButton();
            this.btnAddGroupSeparator = new Button();
            this.chbGroupKey = new CheckBox();
            this.chbGroupColor = new CheckBox();
            this.btnUpGroup = new Button();
            this.btnAddPlaceToGroup = new Button();
            this.btnStartUpGroup = new Button();
            this.btnGroupClearIcon = new Button();
            this.btnRemoveGroup = new Button();
            this.btnCreateQTGFile = new Button();
            this.tbGroupKey = new TextBox();
            this.btnGroupSetIcon = new Button();
            this.btnDownGroup = new Button();
            this.btnNewGroupItem = new Button();
            this.btnLockGroupSubItem = new Button();
            this.tabPageGroup2 = new TabPage();
            this.chbGroupColorToMenu = new CheckBox();
            this.lcGroupColor = new LabeledComboBox();
            this.cgGroupSubItems = new CheckableGroupBox();
            this.chbGroupItemSubFolderMenu = new CheckBox();
            this.lcGroupStartUpTabInsertPos = new LabeledComboBox();
            this.lcGroupStartUpIndication = new LabeledComboBox();
            this.cbcGroup = new CheckBoxCollection();
            this.optionPanelItemApps = new OptionControl.OptionPanelItem();
            this.btnAppClearIcon = new Button();
            this.btnAppSetIcon = new Button();
            this.treeViewAppLauncher = new TreeViewEx();
            this.btnUpApplication = new Button();
            this.btnDownApplication = new Button();
            this.btnAddApplicationFolder = new Button();
            this.btnNewApplicationItem = new Button();
            this.btnRemoveApplication = new Button();
            this.btnAddApplicationSeparator = new Button();
            this.lblApps_Path = new Label();
            this.tbPath = new TextBox();
            this.btnSelectApplicationFile = new Button();
            this.btnBrowseApplicationFolder = new Button();
            this.lblApps_Args = new Label();
            this.tbArgs = new TextBox();
            this.btnAddToken_Arg = new Button();
            this.lblApps_Working = new Label();
            this.tbWorking = new TextBox();
            this.btnAddToken_Wrk = new Button();
            this.chbApplicationKey = new CheckBox();
            this.tbApplicationKey = new TextBox();
            this.optionPanelItemCommand = new OptionControl.OptionPanelItem();
            this.btnEditCommand = new Button();
            this.btnRemoveCommand = new Button();
            this.lblCommandBar = new Label();
            this.lvCommands = new ListView();
            this.btnDownloadCommandBarImage = new Button();
            this.btnBrowseCommandBarImage = new Button();
            this.tbCommandBarImage = new TextBox();
            this.lblCommandBarImage = new Label();
            this.btnCreateCommand = new Button();
            this.optionPanelItemPlgin = new OptionControl.OptionPanelItem();
            this.chb3rdPartyPlugin = new CheckBox();
            this.pluginView = new PluginView();
            this.btnBrowsePlugin = new Button();
            this.optionPanelItemKey = new OptionControl.OptionPanelItem();
            this.lblKeyshortcutsPassThru = new Label();
            this.chbAllowOnekey = new CheckBox();
            this.listViewKeyboard = new CollapsibleListView();
            this.clmKeys_Action = new ColumnHeader();
            this.clmKeys_Key = new ColumnHeader();
            this.btnCopyKeys = new Button();
            this.btnCollapseAll = new Button();
            this.optionPanelItemPrev = new OptionControl.OptionPanelItem();
            this.wtcPreview = new WheelableTabControl();
            this.tabPagePreview1 = new TabPage();
            this.cgPreview = new CheckableGroupBox();
            this.lnPreviewDelay = new LabeledNumericUpDown();
            this.lnPreviewMaxCacheSize = new LabeledNumericUpDown();
            this.btnClearPreviewCache = new Button();
            this.lcPreviewOpacity = new LabeledComboBox();
            this.cbcPreview = new CheckBoxCollection();
            this.lnPreviewSlideShow = new LabeledNumericUpDown();
            this.tabPagePreview2 = new TabPage();
            this.cgPreviewBackColor = new CheckableGroupBox();
            this.btnPreviewBackColor = new ColorChooseButton();
            this.gpPreviewFont = new GroupBox();
            this.btnPreviewFontDefault = new Button();
            this.btnChoosePreviewFont = new Button();
            this.cgPreviewForeColor = new CheckableGroupBox();
            this.btnPreviewForeColor = new ColorChooseButton();
            this.gpPreviewExt = new GroupBox();
            this.tbPreviewExt = new TextBox();
            this.lvPreviewExt = new CollapsibleListView();
            this.clmPreviewExt = new ColumnHeader();
            this.btnPreviewAddExt = new Button();
            this.btnPreviewRemoveExt = new Button();
            this.rbPreviewPicture = new RadioButton();
            this.rbPreviewText = new RadioButton();
            this.rbPreviewMedia = new RadioButton();
            this.tabPagePreview3 = new TabPage();
            this.lblPreviewVol = new Label();
            this.lblPreviewVolTitle = new Label();
            this.trackBarPreviewVol = new TrackBar();
            this.gpPreviewFullScreenMonitor = new GroupBox();
            this.lblPreviewFullscreen = new Label();
            this.lcPreviewFullScreenInfo = new LabeledComboBox();
            this.lcPreviewFullScreenFixedMonitor = new LabeledComboBox();
            this.lcPreviewFullScreenMonitor = new LabeledComboBox();
            this.gpPreviewWnd = new GroupBox();
            this.nudTextPreviewMaxHeight = new NumericUpDownEx();
            this.nudPreviewMovieMaxHeight = new NumericUpDownEx();
            this.lnTextPreviewSizeKB = new LabeledNumericUpDown();
            this.lnTextPreviewMaxWidth = new LabeledNumericUpDown();
            this.lnPreviewMovieMaxWidth = new LabeledNumericUpDown();
            this.nudPreviewMaxHeight = new NumericUpDownEx();
            this.lnPreviewMaxWidth = new LabeledNumericUpDown();
            this.optionPanelItemSubFolMenu = new OptionControl.OptionPanelItem();
            this.lcSubDirTipSorting = new LabeledComboBox();
            this.lnPreviewDelayOnMenu = new LabeledNumericUpDown();
            this.lnDragHoverMenuDelay = new LabeledNumericUpDown();
            this.lcSubDirTipMenuOpacity = new LabeledComboBox();
            this.cgSubFolderMenu = new CheckableGroupBox();
            this.cbcSubFolderMenu = new CheckBoxCollection();
            this.chbSubDirTipForVersatileBarV = new CheckBox();
            this.chbSubDirTipForVersatileBarH = new CheckBox();
            this.optionPanelItemSnd = new OptionControl.OptionPanelItem();
            this.pnlSound = new Panel();
            this.cgOperationSoundFinish = new CheckableGroupBox();
            this.btnChooseFinishSound = new Button();
            this.tbFinishSound = new TextBox();
            this.btnPlayFinished = new Button();
            this.cgOperationSoundCopy = new CheckableGroupBox();
            this.tbCopySound = new TextBox();
            this.btnPlayCopy = new Button();
            this.btnChooseCopySound = new Button();
            this.cgOperationSoundCut = new CheckableGroupBox();
            this.tbCutSound = new TextBox();
            this.btnPlayCut = new Button();
            this.btnChooseCutSound = new Button();
            this.cgOperationSoundDelete = new CheckableGroupBox();
            this.btnChooseDeleteSound = new Button();
            this.tbDeleteSound = new TextBox();
            this.btnPlayDelete = new Button();
            this.cgOperationSoundPaste = new CheckableGroupBox();
            this.tbPasteSound = new TextBox();
            this.btnPlayPaste = new Button();
            this.btnChoosePasteSound = new Button();
            this.chbNavSound = new CheckBox();
            this.chbSoundSystemSession = new CheckBox();
            this.btnTestPlayNavigationSound = new Button();
            this.chbPlaySound = new CheckBox();
            this.lblOperationSounds = new Label();
            this.optionPanelItemMisc = new OptionControl.OptionPanelItem();
            this.wtcMiscs = new WheelableTabControl();
            this.tabPage1Miscs = new TabPage();
            this.cgSaveSettings = new CheckableGroupBox();
            this.btnBrowseSaveSetting = new Button();
            this.tbSaveSetting = new TextBox();
            this.lblSaveSettingDir = new Label();
            this.lnSaveSettingInterval = new LabeledNumericUpDown();
            this.btnDelACSource = new Button();
            this.btnClearNoDialogFlags = new Button();
            this.gpDon = new GroupBox();
            this.btnPayPal = new Button();
            this.gpBugReport = new GroupBox();
            this.lblBugReport = new Label();
            this.linkBugReport = new QLinkLabel();
            this.tabPage2Miscs = new TabPage();
            this.btnOpenLogWindow = new Button();
            this.chbLogFileOperation = new CheckBox();
            this.chbAllCopyCreationTime = new CheckBox();
            this.gbDeleteMRUs = new GroupBox();
            this.btnLoadDesktopIconPos = new Button();
            this.btnSaveDesktopIconPos = new Button();
            this.btnRebuildShellIconCache = new Button();
            this.btnClearFolderSettings = new Button();
            this.tabPage3Miscs = new TabPage();
            this.lcScriptingDefaultView = new LabeledComboBox();
            this.tabPage4Miscs = new TabPage();
            this.chbHashOnFileOperation = new CheckBox();
            this.lnMenuShowDelay = new LabeledNumericUpDown();
            this.tabPage5Licencies = new TabPage();
            this.tbLicense = new TextBox();
            this.optionPanelItemSearchResult = new OptionControl.OptionPanelItem();
            this.dgvSearchResult = new DataGridView();
            this.clmnGenre = new DataGridViewLinkColumn();
            this.clmnHit = new DataGridViewLinkColumn();
            this.pnlBottom.SuspendLayout();
            this.tbpButtons.SuspendLayout();
            this.optionControl.SuspendLayout();
            this.optionPanelItemDesk.SuspendLayout();
            this.cgbDesktopTool.SuspendLayout();
            this.cgDesktopToolTitleImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginL)).BeginInit();
            this.optionPanelItemGen.SuspendLayout();
            this.gbNetworkTimeout.SuspendLayout();
            this.gpManageSettings.SuspendLayout();
            this.gpUpdate.SuspendLayout();
            this.gpLanguageFile.SuspendLayout();
            this.cgShowTooltip.SuspendLayout();
            this.optionPanelItemHistry.SuspendLayout();
            this.cgRecentTab.SuspendLayout();
            this.cgRecentFile.SuspendLayout();
            this.optionPanelItemTab.SuspendLayout();
            this.wtcTab.SuspendLayout();
            this.tabPageTab1.SuspendLayout();
            this.tabPageTab2.SuspendLayout();
            this.cgTabSwitcher.SuspendLayout();
            this.gpLockedTabBehaviour.SuspendLayout();
            this.cgTabCloseButton.SuspendLayout();
            this.cgTabFolderIcon.SuspendLayout();
            this.optionPanelItemWnd.SuspendLayout();
            this.wtcWindow.SuspendLayout();
            this.tabPageWindow1.SuspendLayout();
            this.cgRestoreTabInNewWnd.SuspendLayout();
            this.cgDefaultTab.SuspendLayout();
            this.tabPageWindow2.SuspendLayout();
            this.cgbCapturing.SuspendLayout();
            this.optionPanelItemToolbar.SuspendLayout();
            this.gbTabbarPriority.SuspendLayout();
            this.gbShrinkToolbar.SuspendLayout();
            this.gbHidingToolbars.SuspendLayout();
            this.optionPanelItemMouse.SuspendLayout();
            this.wtcEvents.SuspendLayout();
            this.tpInteractiveEvents.SuspendLayout();
            this.tlpEventModKeys.SuspendLayout();
            this.tlpInteractiveEvent.SuspendLayout();
            this.gbEventTab.SuspendLayout();
            this.tlpEventTab.SuspendLayout();
            this.gbEventView.SuspendLayout();
            this.tlpEventView.SuspendLayout();
            this.gbEventTree.SuspendLayout();
            this.tlpEvetnTree.SuspendLayout();
            this.gbEventAddressbar.SuspendLayout();
            this.tlpEventAddressbar.SuspendLayout();
            this.gbEventCommand.SuspendLayout();
            this.tlpEventCommand.SuspendLayout();
            this.gbEventWindow.SuspendLayout();
            this.tlpEventWindow.SuspendLayout();
            this.gbEventGroupMenu.SuspendLayout();
            this.tlpEventGroupMenu.SuspendLayout();
            this.gbEventSubFolderMenu.SuspendLayout();
            this.tlpEventSubFolderMenu.SuspendLayout();
            this.tpEvents.SuspendLayout();
            this.stripeTableLayoutPanel1.SuspendLayout();
            this.optionPanelItemDragDrop.SuspendLayout();
            this.cgBarAsDropTarget.SuspendLayout();
            this.cgTabAsDragSource.SuspendLayout();
            this.cgTabAsDropTarget.SuspendLayout();
            this.optionPanelItemFolderView.SuspendLayout();
            this.wtcFolderView.SuspendLayout();
            this.tabPageFolderView1.SuspendLayout();
            this.cgViewIncrementalSearch.SuspendLayout();
            this.tabPageShellExt.SuspendLayout();
            this.gbFolderVerbs.SuspendLayout();
            this.gbEvbeTecCommands.SuspendLayout();
            this.optionPanelItemCustomView.SuspendLayout();
            this.wtcCompatibleView.SuspendLayout();
            this.tabPageCmptblVw1.SuspendLayout();
            this.cgCompatListView.SuspendLayout();
            this.cgCmptblVwExtColors.SuspendLayout();
            this.cgCmptblVwSelClmnBg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSelClmnLum)).BeginInit();
            this.tabPageCmptblVw2.SuspendLayout();
            this.pnlComptView2.SuspendLayout();
            this.gpViewColorLocation.SuspendLayout();
            this.gpViewColorLines.SuspendLayout();
            this.gpViewColorPath.SuspendLayout();
            this.gpViewColorViews.SuspendLayout();
            this.gpViewColorTypes.SuspendLayout();
            this.cgViewBackColor.SuspendLayout();
            this.cgViewForeColor.SuspendLayout();
            this.tabPageCmptblVw3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.optionPanelItemExtraView.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.gbExtraViewBottom.SuspendLayout();
            this.gbExtraViewLeft.SuspendLayout();
            this.gbExtraViewPriority.SuspendLayout();
            this.optionPanelItemApprnce.SuspendLayout();
            this.wtcAppearance.SuspendLayout();
            this.tabPageAppearanceTab.SuspendLayout();
            this.gbTabIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabIconOffsetY)).BeginInit();
            this.gpTabSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabPaddingR)).BeginInit();
            this.gpTabText.SuspendLayout();
            this.gbActiveTabFontStyle.SuspendLayout();
            this.gpTabTextClr.SuspendLayout();
            this.cgTabShadowClr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabTextOffsetY)).BeginInit();
            this.tabPageAppearanceTabButtons.SuspendLayout();
            this.gbTabLockImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabLockImageOffsetY)).BeginInit();
            this.gbTabCloseButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabCloseButtonOffsetY)).BeginInit();
            this.gpTabBackGround.SuspendLayout();
            this.tlpTabBackground.SuspendLayout();
            this.pnlTabBackgroundMode.SuspendLayout();
            this.pnlTabClassic.SuspendLayout();
            this.pnlTabSkin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginL)).BeginInit();
            this.pnlTabImageDistributor.SuspendLayout();
            this.tabPageAppearanceToolbar.SuspendLayout();
            this.tlpAprncToolbar.SuspendLayout();
            this.cgToolBarColor.SuspendLayout();
            this.cgVerticalBarColor.SuspendLayout();
            this.cgBottomBarColor.SuspendLayout();
            this.cgToolbarImage.SuspendLayout();
            this.tabPageAppearanceMenu.SuspendLayout();
            this.tabPageAppearanceFolderView.SuspendLayout();
            this.cgViewBaseBackColor.SuspendLayout();
            this.cgViewBaseForeColor.SuspendLayout();
            this.cgViewBorderColors.SuspendLayout();
            this.tabPageAppearanceTree.SuspendLayout();
            this.tlpAprncNavPane.SuspendLayout();
            this.cgNavPaneBkClr.SuspendLayout();
            this.cgNavPaneTxtClr.SuspendLayout();
            this.optionPanelItemGrp.SuspendLayout();
            this.wtcGroup.SuspendLayout();
            this.tabPageGroup1.SuspendLayout();
            this.pnlGroup1.SuspendLayout();
            this.tabPageGroup2.SuspendLayout();
            this.cgGroupSubItems.SuspendLayout();
            this.optionPanelItemApps.SuspendLayout();
            this.optionPanelItemCommand.SuspendLayout();
            this.optionPanelItemPlgin.SuspendLayout();
            this.optionPanelItemKey.SuspendLayout();
            this.optionPanelItemPrev.SuspendLayout();
            this.wtcPreview.SuspendLayout();
            this.tabPagePreview1.SuspendLayout();
            this.cgPreview.SuspendLayout();
            this.tabPagePreview2.SuspendLayout();
            this.cgPreviewBackColor.SuspendLayout();
            this.gpPreviewFont.SuspendLayout();
            this.cgPreviewForeColor.SuspendLayout();
            this.gpPreviewExt.SuspendLayout();
            this.tabPagePreview3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPreviewVol)).BeginInit();
            this.gpPreviewFullScreenMonitor.SuspendLayout();
            this.gpPreviewWnd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTextPreviewMaxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMovieMaxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMaxHeight)).BeginInit();
            this.optionPanelItemSubFolMenu.SuspendLayout();
            this.cgSubFolderMenu.SuspendLayout();
            this.optionPanelItemSnd.SuspendLayout();
            this.pnlSound.SuspendLayout();
            this.cgOperationSoundFinish.SuspendLayout();
            this.cgOperationSoundCopy.SuspendLayout();
            this.cgOperationSoundCut.SuspendLayout();
            this.cgOperationSoundDelete.SuspendLayout();
            this.cgOperationSoundPaste.SuspendLayout();
            this.optionPanelItemMisc.SuspendLayout();
            this.wtcMiscs.SuspendLayout();
            this.tabPage1Miscs.SuspendLayout();
            this.cgSaveSettings.SuspendLayout();
            this.gpDon.SuspendLayout();
            this.gpBugReport.SuspendLayout();
            this.tabPage2Miscs.SuspendLayout();
            this.gbDeleteMRUs.SuspendLayout();
            this.tabPage3Miscs.SuspendLayout();
            this.tabPage4Miscs.SuspendLayout();
            this.tabPage5Licencies.SuspendLayout();
            this.optionPanelItemSearchResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchResult)).BeginInit();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.AutoSize = true;
            this.btnOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnOK.Location = new Point(16, 0);
            this.btnOK.Margin = new Padding(16 * 1, 0, 0, 0);
            this.btnOK.MinimumSize = new Size(100, 25);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(100, 29);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            this.btnCancel.AutoSize = true;
            this.btnCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnCancel.Location = new Point(128, 0);
            this.btnCancel.Margin = new Padding(12 * 1, 0, 0, 0);
            this.btnCancel.MinimumSize = new Size(100, 25);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(100, 29);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += btnCancel_Click;
            //
            // btnApply
            //
            this.btnApply.AutoSize = true;
            this.btnApply.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnApply.Location = new Point(240, 0);
            this.btnApply.Margin = new Padding(12 * 1, 0, 0, 0);
            this.btnApply.MinimumSize = new Size(100, 25);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(100, 29);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += btnApply_Click;
            //
            // lblVer
            //
            this.lblVer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblVer.AutoSize = true;
            this.lblVer.Location = new Point(12, 17);
            this.lblVer.Name = "lblVer";
            this.lblVer.Size = new Size(118, 20);
            this.lblVer.TabIndex = 1;
            this.lblVer.TabStop = true;
            this.lblVer.Text = "EvbeTec ver XX";
            this.lblVer.LinkClicked += lblVer_LinkClicked;
            //
            // btnDeleteMRU_StartMenu
            //
            this.btnDeleteMRU_StartMenu.AutoSize = true;
            this.btnDeleteMRU_StartMenu.Location = new Point(13, 166);
            this.btnDeleteMRU_StartMenu.Name = "btnDeleteMRU_StartMenu";
            this.btnDeleteMRU_StartMenu.Size = new Size(200, 30);
            this.btnDeleteMRU_StartMenu.TabIndex = 14;
            this.btnDeleteMRU_StartMenu.Text = "Start menu";
            this.toolTip.SetToolTip(this.btnDeleteMRU_StartMenu, "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs");
            this.btnDeleteMRU_StartMenu.UseVisualStyleBackColor = true;
            this.btnDeleteMRU_StartMenu.Click += btnDeleteMRUs_Click;
            //
            // btnDeleteMRU_RecentDocs
            //
            this.btnDeleteMRU_RecentDocs.AutoSize = true;
            this.btnDeleteMRU_RecentDocs.Location = new Point(13, 133);
            this.btnDeleteMRU_RecentDocs.Name = "btnDeleteMRU_RecentDocs";
            this.btnDeleteMRU_RecentDocs.Size = new Size(200, 30);
            this.btnDeleteMRU_RecentDocs.TabIndex = 13;
            this.btnDeleteMRU_RecentDocs.Text = "RecentDocs";
            this.toolTip.SetToolTip(this.btnDeleteMRU_RecentDocs, "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs");
            this.btnDeleteMRU_RecentDocs.UseVisualStyleBackColor = true;
            this.btnDeleteMRU_RecentDocs.Click += btnDeleteMRUs_Click;
            //
            // btnDeleteMRU_WordWheelQuery
            //
            this.btnDeleteMRU_WordWheelQuery.AutoSize = true;
            this.btnDeleteMRU_WordWheelQuery.Location = new Point(13, 100);
            this.btnDeleteMRU_WordWheelQuery.Name = "btnDeleteMRU_WordWheelQuery";
            this.btnDeleteMRU_WordWheelQuery.Size = new Size(200, 30);
            this.btnDeleteMRU_WordWheelQuery.TabIndex = 12;
            this.btnDeleteMRU_WordWheelQuery.Text = "WordWheelQuery";
            this.toolTip.SetToolTip(this.btnDeleteMRU_WordWheelQuery, "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\WordWheelQuery");
            this.btnDeleteMRU_WordWheelQuery.UseVisualStyleBackColor = true;
            this.btnDeleteMRU_WordWheelQuery.Click += btnDeleteMRUs_Click;
            //
            // btnDeleteMRU_RunMRU
            //
            this.btnDeleteMRU_RunMRU.AutoSize = true;
            this.btnDeleteMRU_RunMRU.Location = new Point(13, 34);
            this.btnDeleteMRU_RunMRU.Name = "btnDeleteMRU_RunMRU";
            this.btnDeleteMRU_RunMRU.Size = new Size(200, 30);
            this.btnDeleteMRU_RunMRU.TabIndex = 10;
            this.btnDeleteMRU_RunMRU.Text = "RunMRU";
            this.toolTip.SetToolTip(this.btnDeleteMRU_RunMRU, "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU");
            this.btnDeleteMRU_RunMRU.UseVisualStyleBackColor = true;
            this.btnDeleteMRU_RunMRU.Click += btnDeleteMRUs_Click;
            //
            // btnDeleteMRU_TypedPaths
            //
            this.btnDeleteMRU_TypedPaths.AutoSize = true;
            this.btnDeleteMRU_TypedPaths.Location = new Point(13, 67);
            this.btnDeleteMRU_TypedPaths.Name = "btnDeleteMRU_TypedPaths";
            this.btnDeleteMRU_TypedPaths.Size = new Size(200, 30);
            this.btnDeleteMRU_TypedPaths.TabIndex = 11;
            this.btnDeleteMRU_TypedPaths.Text = "TypedPaths";
            this.toolTip.SetToolTip(this.btnDeleteMRU_TypedPaths, "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\TypedPaths");
            this.btnDeleteMRU_TypedPaths.UseVisualStyleBackColor = true;
            this.btnDeleteMRU_TypedPaths.Click += btnDeleteMRUs_Click;
            //
            // btnOpenControlPanel_Sound
            //
            this.btnOpenControlPanel_Sound.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOpenControlPanel_Sound.Location = new Point(481, 37);
            this.btnOpenControlPanel_Sound.Name = "btnOpenControlPanel_Sound";
            this.btnOpenControlPanel_Sound.Size = new Size(35, 23);
            this.btnOpenControlPanel_Sound.TabIndex = 10;
            this.btnOpenControlPanel_Sound.Text = "...";
            this.toolTip.SetToolTip(this.btnOpenControlPanel_Sound, "Choose navigation sound in Control Panel");
            this.btnOpenControlPanel_Sound.UseVisualStyleBackColor = true;
            this.btnOpenControlPanel_Sound.Click += btnOpenControlPanel_Sound_Click;
            //
            // cmsCstmClrPreset
            //
            this.cmsCstmClrPreset.ImageScalingSize = new Size(20, 20);
            this.cmsCstmClrPreset.Name = "cmsCstmClrPreset";
            this.cmsCstmClrPreset.ShowImageMargin = false;
            this.cmsCstmClrPreset.Size = new Size(36, 4);
            this.cmsCstmClrPreset.ItemClicked += cmsCstmClrPreset_ItemClicked;
            //
            // pnlBottom
            //
            this.pnlBottom.Controls.Add(this.tbpButtons);
            this.pnlBottom.Controls.Add(this.lblVer);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 606);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(726, 48);
            this.pnlBottom.TabIndex = 6;
            //
            // tbpButtons
            //
            this.tbpButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.tbpButtons.ColumnCount = 3;
            this.tbpButtons.ColumnStyles.Add(new ColumnStyle());
            this.tbpButtons.ColumnStyles.Add(new ColumnStyle());
            this.tbpButtons.ColumnStyles.Add(new ColumnStyle());
            this.tbpButtons.Controls.Add(this.btnOK, 0, 0);
            this.tbpButtons.Controls.Add(this.btnCancel, 1, 0);
            this.tbpButtons.Controls.Add(this.btnApply, 2, 0);
            this.tbpButtons.Location = new Point(367, 9);
            this.tbpButtons.Name = "tbpButtons";
            this.tbpButtons.RowCount = 1;
            this.tbpButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.tbpButtons.Size = new Size(356, 29);
            this.tbpButtons.TabIndex = 5;
            //
            // optionControl
            //
            this.optionControl.BackColor = SystemColors.Window;
            this.optionControl.Controls.Add(this.optionPanelItemDesk);
            this.optionControl.Controls.Add(this.optionPanelItemGen);
            this.optionControl.Controls.Add(this.optionPanelItemHistry);
            this.optionControl.Controls.Add(this.optionPanelItemTab);
            this.optionControl.Controls.Add(this.optionPanelItemWnd);
            this.optionControl.Controls.Add(this.optionPanelItemToolbar);
            this.optionControl.Controls.Add(this.optionPanelItemMouse);
            this.optionControl.Controls.Add(this.optionPanelItemDragDrop);
            this.optionControl.Controls.Add(this.optionPanelItemFolderView);
            this.optionControl.Controls.Add(this.optionPanelItemCustomView);
            this.optionControl.Controls.Add(this.optionPanelItemExtraView);
            this.optionControl.Controls.Add(this.optionPanelItemApprnce);
            this.optionControl.Controls.Add(this.optionPanelItemGrp);
            this.optionControl.Controls.Add(this.optionPanelItemApps);
            this.optionControl.Controls.Add(this.optionPanelItemCommand);
            this.optionControl.Controls.Add(this.optionPanelItemPlgin);
            this.optionControl.Controls.Add(this.optionPanelItemKey);
            this.optionControl.Controls.Add(this.optionPanelItemPrev);
            this.optionControl.Controls.Add(this.optionPanelItemSubFolMenu);
            this.optionControl.Controls.Add(this.optionPanelItemSnd);
            this.optionControl.Controls.Add(this.optionPanelItemMisc);
            this.optionControl.Controls.Add(this.optionPanelItemSearchResult);
            this.optionControl.Dock = DockStyle.Fill;

            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
            InitializeComponentPart7();
            InitializeComponentPart8();
        }
        #endregion

        #region UI Elements
        /// <summary>
        /// Sits in column 0 of tbpButtons. AutoSize with GrowAndShrink fits the button to its text,
        /// but MinimumSize keeps it at least 100 by 25. Its 16-pixel left margin puts it at x 16,
        /// and Click goes to btnOK_Click.
        /// </summary>
        private Button btnOK;
        /// <summary>
        /// Sits in column 1 of tbpButtons. Its x of 128 is OK's 16 margin plus OK's 100 width plus
        /// this button's own 12-pixel left margin (16 + 100 + 12). Click goes to btnCancel_Click.
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// Sits in column 2 of tbpButtons at x 240 (128 + 100 + 12), so its right edge at 340 stays
        /// inside the 356-wide table. The three ColumnStyles are default, which means AutoSize, so
        /// the column widths follow the buttons. TabIndex 2, 3 and 4 give OK, Cancel, Apply
        /// keyboard order, and Click goes to btnApply_Click.
        /// </summary>
        private Button btnApply;
        /// <summary>
        /// Link label in pnlBottom, anchored bottom-left, while tbpButtons is anchored
        /// bottom-right. When the dialog widens, the two move apart instead of overlapping. Its
        /// TabIndex 1 comes before tbpButtons (5) within pnlBottom, and LinkClicked goes to
        /// lblVer_LinkClicked.
        /// </summary>
        private QLinkLabel lblVer;
        /// <summary>
        /// Internal rather than private, so other types in the assembly can reach it. It is
        /// registered with this.components and so is disposed with that container. Here it supplies
        /// the registry key text for the MRU delete buttons and the hint for
        /// btnOpenControlPanel_Sound.
        /// </summary>
        internal ToolTip toolTip;

        #region Desktop

        /// <summary>
        /// The Desktop fields are constructed in InitializeComponent but none of their properties
        /// are set there. cgbDesktopTool and cgDesktopToolTitleImage are the containers whose
        /// layout it suspends.
        /// </summary>
        private LabeledComboBox lcbDesktopMenuOpacity;
        private CheckableGroupBox cgbDesktopTool;
        private LabeledComboBox lcbDesktopMenu;
        private CheckBoxCollection cbcDesktopMenu;
        private CheckableGroupBox cgDesktopToolTitleImage;
        private Button btnDownloadDesktopSkin;
        private Label lblDeskTopToolSizingMargin;
        /// <summary>
        /// The four margin spinners, ordered B, T, R, L, are NumericUpDownEx instances.
        /// InitializeComponent casts each to ISupportInitialize and calls BeginInit, which defers
        /// value and range checks until initialization ends. It does the same for every other
        /// NumericUpDownEx field, both TrackBars and dgvSearchResult.
        /// </summary>
        private NumericUpDownEx nudDektopSizingMarginB;
        private NumericUpDownEx nudDektopSizingMarginT;
        private NumericUpDownEx nudDektopSizingMarginR;
        private NumericUpDownEx nudDektopSizingMarginL;
        private TextBox tbDesktopToolTitleImage;
        private Button btnSelectDesktopToolTitleImage;
        private Label lblDesktopToolTitleImage;
        private CheckBoxCollection cbcDesktopTool;
        #endregion

        #region General
        /// <summary>
        /// gbNetworkTimeout, gpManageSettings, gpUpdate, gpLanguageFile and cgShowTooltip are the
        /// General containers whose layout is suspended before their children are set up. The rest
        /// are leaf controls.
        /// </summary>
        private GroupBox gbNetworkTimeout;
        private LabeledNumericUpDown lnResolverLongTimeout;
        private CheckBox chbWaitNetworkTimeout;
        private GroupBox gpManageSettings;
        private Button btnExportSettings;
        private Button btnLoadDefaultSetting;
        private Button btnImportSettings;
        private GroupBox gpUpdate;
        private CheckBox chbUpdateCheckNoBeta;
        private Button btnUpdateCheck;
        private CheckBox chbUpdateCheck;
        private GroupBox gpLanguageFile;
        private TextBox tbLanguageFile;
        private Button btnEditLangFile;
        private Button btnSelectLanguageFile;
        private Button btnOpenLngFileDwnldr;
        private CheckableGroupBox cgShowTooltip;
        private CheckBox chbDetailTooltip;
        #endregion

        #region Histories
        /// <summary>
        /// cgRecentTab and cgRecentFile are this region's containers whose layout
        /// InitializeComponent suspends. The other fields are leaf controls with no suspension
        /// call.
        /// </summary>
        private CheckableGroupBox cgRecentTab;
        private CheckBox chbRecentTabOrder;
        private CheckBox chbRecentTabAllowDuplication;
        private LabeledNumericUpDown lnRecentTab;
        private CheckBox chbRecentTabClearOnLogoff;
        private Button btnClearRecentTab;
        private LabeledComboBox lcRecentTabWhen;
        private CheckableGroupBox cgRecentFile;
        private CheckBox chbRecentFileOrder;
        private LabeledNumericUpDown lnRecentFile_Exe;
        private LabeledNumericUpDown lnRecentFile;
        private CheckBox chbRecentFileClearOnLogoff;
        private Button btnClearRecentFile;
        private CheckBox chbRecentFile_AppArgs;
        private CheckBox chbRecentFile_AppMenu;
        #endregion

        #region Tabs
        private LabeledComboBox lcNewtabLoc;
        private LabeledNumericUpDown lnTabAnimationFactor;
        private LabeledComboBox lcMultiRows;
        private LabeledComboBox lcNextActiveTabOnClose;
        private CheckBoxCollection cbcTabs;
        /// <summary>
        /// cgTabSwitcher, gpLockedTabBehaviour, cgTabCloseButton and cgTabFolderIcon are the
        /// containers of this region whose layout InitializeComponent suspends. The
        /// CheckBoxCollection fields receive no SuspendLayout call there.
        /// </summary>
        private CheckableGroupBox cgTabSwitcher;
        private LabeledNumericUpDown lnTabSwitchItem;
        private CheckBox chbTabSwitcherAero;
        private GroupBox gpLockedTabBehaviour;
        private CheckBoxCollection cbcLockedTabBehaviors;
        private CheckableGroupBox cgTabCloseButton;
        private CheckBoxCollection cbcTabCloseButtons;
        private CheckableGroupBox cgTabFolderIcon;
        private CheckBoxCollection cbcTabIcons;
        #endregion

        #region Window
        private CheckBoxCollection cbcWindow;
        private LabeledComboBox lcFocusOnStartup;
        private CheckableGroupBox cgRestoreTabInNewWnd;
        private CheckBoxCollection cbcRestoreTabs;
        private CheckableGroupBox cgDefaultTab;
        private CheckBox chbDoNotCloseDefaultTab;
        private Button btnBrowseDefaultTab;
        private FolderLocationTextBox tbDefaultTabLoc;
        /// <summary>
        /// cgbCapturing is suspended as a container in InitializeComponent, along with
        /// cgRestoreTabInNewWnd and cgDefaultTab declared above it.
        /// </summary>
        private CheckableGroupBox cgbCapturing;
        private LabeledComboBox lcCapturingInVirtualDesktop;
        private CheckBoxCollection cbcCapturing;
        private Label lblNoCapture;
        private LabeledComboBox lcCaptorView;
        /// <summary>
        /// This is a DoubleBufferedListView rather than a plain ListView. Its one column header,
        /// clmNoCapturePath, is a separate field so the column can be set up on its own.
        /// </summary>
        private DoubleBufferedListView lvNoCapture;
        private ColumnHeader clmNoCapturePath;
        private Button btnNoCaptureBrowse;
        private Button btnNoCpatureRemove;

        #endregion

        #region Toolbar
        /// <summary>
        /// gbTabbarPriority, gbShrinkToolbar and gbHidingToolbars are the Toolbar containers
        /// suspended in InitializeComponent. WinForms groups radio buttons by parent container, so
        /// rbBottomTabbarPriority and rbTopTabbarPriority exclude each other only while they share
        /// one parent.
        /// </summary>
        private GroupBox gbTabbarPriority;
        private RadioButton rbBottomTabbarPriority;
        private RadioButton rbTopTabbarPriority;
        private LabeledComboBox lcNavigationButton;
        private CheckBoxCollection cbcToolbarOptions;
        private GroupBox gbShrinkToolbar;
        private LabeledNumericUpDown lnToolbarAutoExpandDelay;
        private GroupBox gbHidingToolbars;
        private CheckBoxCollection cbcAutoShrinkOnSoleTab;
        private CheckBoxCollection cbcAutoShrinkToolbars;
        private LabeledNumericUpDown lnToolbarAutoHideDelay;
        private CheckBoxCollection cbcShrinkToolbarOpts;
        #endregion

        #region Command
        /// <summary>
        /// This tab control, tpInteractiveEvents and tpEvents all get SuspendLayout in
        /// InitializeComponent.
        /// </summary>
        private WheelableTabControl wtcEvents;

        private System.Windows.Forms.TabPage tpInteractiveEvents;
        private System.Windows.Forms.Label lblInteractiveEventExpl;
        private System.Windows.Forms.TableLayoutPanel tlpEventModKeys;
        private System.Windows.Forms.CheckBox chbEventModkeyCtrl;
        private System.Windows.Forms.CheckBox chbEventModkeyAlt;
        private System.Windows.Forms.CheckBox chbEventModkeyShft;
        /// <summary>
        /// Declared as TableLayoutPanel but constructed as DoubleBufferedTableLayoutPanel. Code
        /// using this field sees only the base type's members unless it casts.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlpInteractiveEvent;

        /// <summary>
        /// Each of the eight event groups below pairs a GroupBoxWithLargerFont with a
        /// TableLayoutPanel: Tab, View, Tree, Addressbar, Command, Window, GroupMenu and
        /// SubFolderMenu. InitializeComponent suspends layout on every group and then on its table.
        /// </summary>
        private GroupBoxWithLargerFont gbEventTab;
        private System.Windows.Forms.TableLayoutPanel tlpEventTab;
        private LabeledComboBox lcTabPlusButtonClick;
        private LabeledComboBox lcTabBarRightClick;
        private LabeledComboBox lcTabBarMiddleClick;
        private LabeledComboBox lcTabBarDoubleClick;
        private LabeledComboBox lcTabRightClick;
        private LabeledComboBox lcTabMiddleClick;
        private LabeledComboBox lcTabDoubleClick;
        private LabeledComboBox lcTabClick;
        /// <summary>
        /// The fields are declared in the order 00, 01, 03 to 06, then 02, which matches the order
        /// they are constructed. Instance fields without initializers have no order-dependent
        /// behavior, so this order has no runtime effect.
        /// </summary>
        private Button btnAddUserEvent00;
        private Button btnAddUserEvent01;
        private Button btnAddUserEvent03;
        private Button btnAddUserEvent04;
        private Button btnAddUserEvent05;
        private Button btnAddUserEvent06;
        private Button btnAddUserEvent02;
        private Button btnAddUserEventPlusBtn;

        private GroupBoxWithLargerFont gbEventView;
        private System.Windows.Forms.TableLayoutPanel tlpEventView;
        private LabeledComboBox lcViewIconDoubleClick;
        private Button btnAddUserEventFolderView00;
        private LabeledComboBox lcViewIconMiddleClicked;
        private Button btnAddUserEventFolderView01;
        private System.Windows.Forms.CheckBox chbEventIncludeSelViewMdlClick;
        private LabeledComboBox lcViewFileIconMiddleClicked;
        private Button btnAddEventToFileIconMiddleClicked;
        private LabeledComboBox lcViewEnterKey;
        private Button btnAddUserEventFolderView03;
        private LabeledComboBox lcViewDoubleClicked;
        private Button btnAddUserEventFolderViewEnter;
        private LabeledComboBox lcViewMiddleClicked;
        private Button btnAddUserEventFolderView02;

        private GroupBoxWithLargerFont gbEventTree;
        private System.Windows.Forms.TableLayoutPanel tlpEvetnTree;
        private LabeledComboBox lcTreeEnterKeyDown;
        private LabeledComboBox lcTreeMiddleClicked;
        private LabeledComboBox lcTreeClicked;
        private Button btnAddUserEvent07;
        private Button btnAddUserEvent08;
        private Button btnAddUserEvent09;

        private GroupBoxWithLargerFont gbEventAddressbar;
        private System.Windows.Forms.TableLayoutPanel tlpEventAddressbar;
        private LabeledComboBox lcBreadcrumbClicked;
        private LabeledComboBox lcBreadcrumbMiddleClicked;
        private Button btnAddUserEvent10;
        private Button btnAddUserEvent11;

        private GroupBoxWithLargerFont gbEventCommand;
        private System.Windows.Forms.TableLayoutPanel tlpEventCommand;
        private LabeledComboBox lcVersatileBarClick;
        private LabeledComboBox lcVersatileBarMiddleClicked;
        private Button btnAddUserEvent12;
        private Button btnAddUserEvent13;

        private GroupBoxWithLargerFont gbEventWindow;
        private System.Windows.Forms.TableLayoutPanel tlpEventWindow;
        private LabeledComboBox lcWndCloseButton;
        private LabeledComboBox lcJumpListClose;
        private Button btnAddUserEvent14;
        private Button btnAddUserEvent15;

        private GroupBoxWithLargerFont gbEventGroupMenu;
        private System.Windows.Forms.TableLayoutPanel tlpEventGroupMenu;
        private LabeledComboBox lcGroupMenuItem;
        private LabeledComboBox lcGroupMenuItemMiddle;
        private Button btnAddUserEvent16;
        private Button btnAddUserEvent17;

        private GroupBoxWithLargerFont gbEventSubFolderMenu;
        private System.Windows.Forms.TableLayoutPanel tlpEventSubFolderMenu;
        private LabeledComboBox lcEventSubFolderMenu;
        private LabeledComboBox lcEventSubFolderMenuMiddle;
        private Button btnAddUserEventSubFolder00;
        private Button btnAddUserEventSubFolder01;

        /// <summary>
        /// tpEvents and stripeTableLayoutPanel1 are both suspended in InitializeComponent. Below
        /// them come five event rows, each declared as a label, an add button, a remove button and
        /// a user-event label.
        /// </summary>
        private System.Windows.Forms.TabPage tpEvents;
        private System.Windows.Forms.Label lblEventExpl;
        /// <summary>
        /// StripeTableLayoutPanel is a nested type of OptionDialog. It is referenced with the
        /// OptionDialog prefix even though this partial class is OptionDialog itself.
        /// </summary>
        private OptionDialog.StripeTableLayoutPanel stripeTableLayoutPanel1;
        private System.Windows.Forms.Label lblEventNavComp;
        private System.Windows.Forms.Button btnAddEvent01;
        private System.Windows.Forms.Button btnRemoveEvent01;
        private System.Windows.Forms.Label lblUserEventNavCom;
        private System.Windows.Forms.Label lblEventNavFail;
        private System.Windows.Forms.Button btnAddEvent02;
        private System.Windows.Forms.Button btnRemoveEvent02;
        private System.Windows.Forms.Label lblUserEventNavFail;
        private System.Windows.Forms.Label lblEventWndOpened;
        private System.Windows.Forms.Button btnAddEvent03;
        private System.Windows.Forms.Button btnRemoveEvent03;
        private System.Windows.Forms.Label lblUserEventWndOpened;
        private System.Windows.Forms.Label lblEventWndClosing;
        private System.Windows.Forms.Button btnAddEvent04;
        private System.Windows.Forms.Button btnRemoveEvent04;
        private System.Windows.Forms.Label lblUserEventClosing;
        private System.Windows.Forms.Label lblEventTabChanged;
        private System.Windows.Forms.Button btnAddEvent05;
        private System.Windows.Forms.Button btnRemoveEvent05;
        private System.Windows.Forms.Label lblUserEventTabChanged;
        #endregion

        #region Mouse
        /// <summary>
        /// cgBarAsDropTarget, cgTabAsDragSource and cgTabAsDropTarget are this region's containers
        /// suspended in InitializeComponent. Each is constructed right before its child controls.
        /// </summary>
        private CheckableGroupBox cgBarAsDropTarget;
        private CheckBox chbAllowDuplicationOnBar;
        private CheckBox chbBarAcceptsFromTabInTheBar;

        private CheckableGroupBox cgTabAsDragSource;
        private Label lblTabDDSourceExplanation;
        private RadioButton rbTabDragSourceAsTab;
        private RadioButton rbTabDragSourceAsFolder;

        private CheckableGroupBox cgTabAsDropTarget;
        private CheckBox chbTabAcceptsFromTabInTheBar;
        private LabeledNumericUpDown lnTabDragHoverChangeDelay;
        private LabeledComboBox lcDragHoverAction;
        private LabeledComboBox lcDefaultDragEffect;
        #endregion

        #region Folder View
        /// <summary>
        /// wtcFolderView, tabPageFolderView1, cgViewIncrementalSearch, tabPageShellExt,
        /// gbFolderVerbs and gbEvbeTecCommands all get SuspendLayout, along with
        /// optionPanelItemFolderView.
        /// </summary>
        private WheelableTabControl wtcFolderView;
        private System.Windows.Forms.TabPage tabPageFolderView1;
        private CheckableGroupBox cgViewIncrementalSearch;
        private LabeledNumericUpDown lnIncrementaSearch;
        private Label lblIncrementalSearch;
        private CheckBoxCollection cbcIncrementalSearch;
        private CheckBoxCollection cbcFolderView;

        private System.Windows.Forms.TabPage tabPageShellExt;
        private GroupBox gbFolderVerbs;
        private CheckBox cbFolderVerbs;
        private Label lblFolderVerbs;
        private GroupBox gbEvbeTecCommands;
        private CheckBoxCollection cbcEvbeTecCommands;
        #endregion

        #region Compatible View
        private Label lblComptiView;
        private CheckableGroupBox cgCompatListView;
        private CheckableGroupBox cgCmptblVwExtColors;
        private CheckBoxCollection cbcCustomColorOpt;
        private LabeledNumericUpDown lnViewColWidthForList;
        private CheckableGroupBox cgCmptblVwSelClmnBg;
        /// <summary>
        /// A TrackBar, so InitializeComponent calls BeginInit on it before its range or value are
        /// set. This keeps Value from being clamped against a default Minimum or Maximum partway
        /// through setup.
        /// </summary>
        private TrackBar trackBarSelClmnLum;
        private Label lblSelClmnLuminosity;
        private CheckBoxCollection cbcSelectedColumnColor;
        private ColorChooseButton btnColorChooseCmptblVwSelClmnBg;
        private CheckBoxCollection cbcCompatListView;

        private Panel pnlComptView2;
        /// <summary>
        /// A CollapsibleListView whose two column headers are held as fields. The same type is used
        /// for listViewKeyboard and lvPreviewExt.
        /// </summary>
        private CollapsibleListView lvViewExtColors;
        private ColumnHeader clmnViewColorLV;
        private ColumnHeader clmnViewColorCnd;
        private CheckableGroupBox gpViewColorLocation;
        private CheckBoxCollection cbcViewColorLocation;
        private Label lblViewExAddPathOrExt;
        private CheckableGroupBox gpViewColorLines;
        private RadioButton rbColorLineCondEven;
        private RadioButton rbColorLineCondOdd;
        private Button btnViewColorAddItem;
        private GroupBox gpViewColorPath;
        private CheckBoxCollection cbcViewColorSubject;
        private Button btnViewColorRemoveItem;
        private CheckableGroupBox gpViewColorViews;
        private CheckBoxCollection cbcViewColorViews;
        private Button btnViewColorUp;
        private CheckableGroupBox gpViewColorTypes;
        private CheckBoxCollection cbcViewColorTypes;
        private Button btnBrowseViewExtColorTarget;
        private CheckableGroupBox cgViewBackColor;
        private Button btnDynamicColorBack;
        private ColorChooseButton btnChooseViewExtColorBack;
        private Button btnViewColorDown;
        private CheckableGroupBox cgViewForeColor;
        private Button btnDynamicColorFore;
        private ColorChooseButton btnChooseViewExtColorFore;
        private Button btnViewColorsDefaultStripes;
        private TextBox tbViewColorPath;
        private System.Windows.Forms.Label lblViewExtColorConditions;

        /// <summary>
        /// Declares the page's table and five rows, each a label, text box and button, with
        /// suffixes Def, Doc, Pct, Msc and Mov. tabPageCmptblVw3 and tableLayoutPanel2 are
        /// suspended in InitializeComponent; the row controls are not.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageCmptblVw3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Label lblWatermarkFolderType;
        private Label lblWatermark_Def;
        private TextBox tbWatermark_Def;
        private Button btnWatermark_Def;
        private Label lblWatermark_Doc;
        private TextBox tbWatermark_Doc;
        private Button btnWatermark_Doc;
        private Label lblWatermark_Pct;
        private TextBox tbWatermark_Pct;
        private Button btnWatermark_Pct;
        private Label lblWatermark_Msc;
        private TextBox tbWatermark_Msc;
        private Button btnWatermark_Msc;
        private Label lblWatermark_Mov;
        private TextBox tbWatermark_Mov;
        private Button btnWatermark_Mov;
        #endregion

        #region Extra View
        /// <summary>
        /// tableLayoutPanel1 and the group boxes gbExtraViewBottom, gbExtraViewLeft and
        /// gbExtraViewPriority are suspended. The Bottom and Left groups declare mirrored sets: a
        /// default CheckBoxCollection, a FolderLocationTextBox with its browse button, three
        /// LabeledComboBoxes and another CheckBoxCollection.
        /// </summary>
        private CheckBoxCollection cbcExtraViewGeneral;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox gbExtraViewBottom;
        private CheckBoxCollection cbcExtraViewBottomDefault;
        private FolderLocationTextBox tbDefaultLocExtraViewBottom;
        private Button btnDefaultLocExtraViewBottom;
        private LabeledComboBox lcExtraViewNavButtonBottom;
        private LabeledComboBox lcExtraViewTabLocBottom;
        private LabeledComboBox lcExtraViewAddressBarBottom;
        private CheckBoxCollection cbcExtraViewBottom;
        private GroupBox gbExtraViewLeft;
        private CheckBoxCollection cbcExtraViewLeftDefault;
        private FolderLocationTextBox tbDefaultLocExtraViewLeft;
        private Button btnDefaultLocExtraViewLeft;
        private LabeledComboBox lcExtraViewNavButtonLeft;
        private LabeledComboBox lcExtraViewTabLocLeft;
        private LabeledComboBox lcExtraViewAddressBarLeft;
        private CheckBoxCollection cbcExtraViewLeft;
        private GroupBox gbExtraViewPriority;
        private RadioButton rbPriority3rdView;
        private RadioButton rbPriority2ndView;
        #endregion

        #region Appearance
        #region Tab
        /// <summary>
        /// Besides this page, gbTabIcon, gpTabSize, gpTabText, gbActiveTabFontStyle, gpTabTextClr
        /// and cgTabShadowClr get SuspendLayout. nudTabIconOffsetY, nudTabPaddingR and
        /// nudTabTextOffsetY get BeginInit.
        /// </summary>
        private TabPage tabPageAppearanceTab;
        private GroupBox gbTabIcon;
        private LabeledNumericUpDown lnTabIconOffsetX;
        private NumericUpDownEx nudTabIconOffsetY;
        private GroupBox gpTabSize;
        private NumericUpDownEx nudTabPaddingR;
        private LabeledNumericUpDown lnTabPadding;
        private LabeledNumericUpDown lnTabWidthMin;
        private LabeledNumericUpDown lnTabWidthMax;
        private LabeledNumericUpDown lnTabWidth;
        private LabeledNumericUpDown lnTabHeight;
        private LabeledComboBox lcTabSizeMode;
        private GroupBox gpTabText;
        private GroupBox gbActiveTabFontStyle;
        private CheckBoxCollection cbcActiveTabFontStyle;
        private GroupBox gpTabTextClr;
        private CheckableGroupBox cgTabShadowClr;
        private ColorChooseButton btnShadowIna;
        private ColorChooseButton btnShadowAct;
        private ColorChooseButton btnInactTxtClr;
        private ColorChooseButton btnActTxtClr;
        private NumericUpDownEx nudTabTextOffsetY;
        private LabeledNumericUpDown lnTabTextOffsetX;
        private Button btnTabTextDefault;
        private LabeledComboBox lcTabTextAlignment;

        private Button btnChooseTabFont;
        #endregion

        #region TabButtons
        private TabPage tabPageAppearanceTabButtons;
        private GroupBox gbTabLockImage;
        private CheckBox chbTabLockSkin;
        private NumericUpDownEx nudTabLockImageOffsetY;
        private LabeledNumericUpDown lnTabLockImageOffsetX;
        private Button btnBrowseTabLockImage;
        private TextBox tbTabLockImage;
        private GroupBox gbTabCloseButton;
        private CheckBox chbTabCloseButtonSkin;
        private NumericUpDownEx nudTabCloseButtonOffsetY;
        private LabeledNumericUpDown lnTabCloseButtonOffsetX;
        private Button btnBrowseTabCloseButtonImage;
        private TextBox tbTabCloseButtonImage;
        #endregion

        #region TBackgound
        /// <summary>
        /// gpTabBackGround, tlpTabBackground and the panels pnlTabBackgroundMode, pnlTabClassic,
        /// pnlTabSkin and pnlTabImageDistributor are all suspended in InitializeComponent. The
        /// calls run from the outer group to the inner panels.
        /// </summary>
        private GroupBox gpTabBackGround;
        private TableLayoutPanel tlpTabBackground;

        #region Classic
        private Panel pnlTabBackgroundMode;
        private LabeledComboBox lcTabDrawMode;
        private Panel pnlTabClassic;
        private ColorChooseButton btnChooseClassicHiliteColor;
        private Label lblClassicHilight;
        #endregion

        #region Skin
        private Panel pnlTabSkin;
        private Label lblSizingMarginExpl;
        /// <summary>
        /// These use the same B, T, R, L order as the desktop sizing margins, and each gets
        /// BeginInit in InitializeComponent.
        /// </summary>
        private NumericUpDownEx nudSizingMarginB;
        private NumericUpDownEx nudSizingMarginT;
        private NumericUpDownEx nudSizingMarginR;
        private NumericUpDownEx nudSizingMarginL;
        private Button btnSelectTabImage;
        private TextBox tbTabImagePath;
        private Label lblTabSkinPath;

        private Panel pnlTabImageDistributor;
        private Button btnDownloadTabSkin;
        #endregion
        #endregion

        #region Toolbar
        /// <summary>
        /// tlpAprncToolbar and its four CheckableGroupBoxes are suspended in InitializeComponent,
        /// together with tabPageAppearanceToolbar.
        /// </summary>
        private TableLayoutPanel tlpAprncToolbar;
        private CheckableGroupBox cgToolBarColor;
        private ColorChooseButton btnChooseToolbarColor;
        private CheckableGroupBox cgVerticalBarColor;
        private ColorChooseButton btnVertVBarBGColor;
        private CheckableGroupBox cgBottomBarColor;
        private ColorChooseButton btnBottomBarBGColor;
        private CheckableGroupBox cgToolbarImage;
        private TextBox tbToolbarImage;
        private Button btnSelectToolbarImage;
        private LabeledComboBox lcToolbarImageMode;
        #endregion

        #region Menu
        /// <summary>
        /// The Menu appearance controls are leaf controls. For this page, only
        /// tabPageAppearanceMenu receives SuspendLayout.
        /// </summary>
        private Button btnMenuFontDefault;
        private Button btnChooseMenuFont;
        private CheckBox chbMenuKeyDisplayString;
        private LabeledNumericUpDown lnMenuMaxChar;
        private LabeledComboBox lcMenuRenderer;
        private LabeledComboBox lcMenuOpacity;
        #endregion

        #region FolderView
        /// <summary>
        /// Three CheckableGroupBoxes, one each for background, text and border. Each declares an
        /// active and an inactive ColorChooseButton, each with its Label, and all three groups are
        /// suspended.
        /// </summary>
        private CheckableGroupBox cgViewBaseBackColor;
        private ColorChooseButton btnColorViewBGActive;
        private Label lblViewBGActive;
        private ColorChooseButton btnColorViewBGInactive;
        private Label lblViewBGInactive;

        private CheckableGroupBox cgViewBaseForeColor;
        private ColorChooseButton btnColorViewTextActive;
        private Label lblViewTextActive;
        private ColorChooseButton btnColorViewTextInactive;
        private Label lblViewTextInactive;

        private CheckableGroupBox cgViewBorderColors;
        private ColorChooseButton btnColorViewBorderActive;
        private Label lblViewBorderActive;
        private ColorChooseButton btnColorViewBorderInactive;
        private Label lblViewBorderInactive;
        #endregion

        #region TreeView
        /// <summary>
        /// tlpAprncNavPane, cgNavPaneBkClr and cgNavPaneTxtClr get SuspendLayout along with
        /// tabPageAppearanceTree.
        /// </summary>
        private TableLayoutPanel tlpAprncNavPane;
        private CheckableGroupBox cgNavPaneBkClr;
        private ColorChooseButton btnChooseNavPaneBkColor;
        private CheckableGroupBox cgNavPaneTxtClr;
        private ColorChooseButton btnChooseNavPaneTxtColor;
        #endregion
        #endregion

        #region Group
        /// <summary>
        /// pnlGroup1 and cgGroupSubItems are this region's suspended containers, along with
        /// wtcGroup and both group tab pages. treeViewGroup shares the TreeViewEx type with
        /// treeViewAppLauncher.
        /// </summary>
        private Panel pnlGroup1;
        private TreeViewEx treeViewGroup;
        private ColorChooseButton btnChooseColorGroup;
        private Button btnAddGroupSeparator;
        private CheckBox chbGroupKey;
        private CheckBox chbGroupColor;
        private Button btnUpGroup;
        private Button btnAddPlaceToGroup;
        private Button btnStartUpGroup;
        private Button btnGroupClearIcon;
        private Button btnRemoveGroup;
        private Button btnCreateQTGFile;
        private TextBox tbGroupKey;
        private Button btnGroupSetIcon;
        private Button btnDownGroup;
        private Button btnNewGroupItem;
        private Button btnLockGroupSubItem;
        private CheckBox chbGroupColorToMenu;
        private LabeledComboBox lcGroupColor;
        private CheckableGroupBox cgGroupSubItems;
        private CheckBox chbGroupItemSubFolderMenu;
        private LabeledComboBox lcGroupStartUpTabInsertPos;
        private LabeledComboBox lcGroupStartUpIndication;
        private CheckBoxCollection cbcGroup;
        #endregion

        #region Applications
        /// <summary>
        /// For the Applications page, only optionPanelItemApps is suspended in InitializeComponent.
        /// Every field declared in this region is a leaf control.
        /// </summary>
        private Button btnAppClearIcon;
        private Button btnAppSetIcon;
        private TreeViewEx treeViewAppLauncher;
        private Button btnUpApplication;
        private Button btnDownApplication;
        private Button btnAddApplicationFolder;
        private Button btnNewApplicationItem;
        private Button btnRemoveApplication;
        private Button btnAddApplicationSeparator;
        private Label lblApps_Path;
        private TextBox tbPath;
        private Button btnSelectApplicationFile;
        private Button btnBrowseApplicationFolder;
        private Label lblApps_Args;
        private TextBox tbArgs;
        private Button btnAddToken_Arg;
        private Label lblApps_Working;
        private TextBox tbWorking;
        private Button btnAddToken_Wrk;
        private CheckBox chbApplicationKey;
        private TextBox tbApplicationKey;
        #endregion

        #region Commands
        /// <summary>
        /// lvCommands is a plain ListView, unlike the CollapsibleListView and
        /// DoubleBufferedListView used on other pages.
        /// </summary>
        private Button btnEditCommand;
        private Button btnRemoveCommand;
        private Label lblCommandBar;
        private ListView lvCommands;
        private Button btnDownloadCommandBarImage;
        private Button btnBrowseCommandBarImage;
        private TextBox tbCommandBarImage;
        private Label lblCommandBarImage;
        private Button btnCreateCommand;
        #endregion

        #region Plugins
        /// <summary>
        /// pluginView is a PluginView, and optionPanelItemPlgin is the only container suspended for
        /// this page.
        /// </summary>
        private CheckBox chb3rdPartyPlugin;
        private PluginView pluginView;
        private Button btnBrowsePlugin;
        #endregion

        #region Keyboards
        /// <summary>
        /// listViewKeyboard is a CollapsibleListView whose two columns are held as clmKeys_Action
        /// and clmKeys_Key. For this page, only optionPanelItemKey gets SuspendLayout.
        /// </summary>
        private Label lblKeyshortcutsPassThru;
        private CheckBox chbAllowOnekey;
        private CollapsibleListView listViewKeyboard;
        private ColumnHeader clmKeys_Action;
        private ColumnHeader clmKeys_Key;
        private Button btnCopyKeys;
        private Button btnCollapseAll;
        #endregion

        #region Preview
        /// <summary>
        /// The Preview region spans three pages. tabPagePreview1 to 3 and the groups cgPreview,
        /// cgPreviewBackColor, gpPreviewFont, cgPreviewForeColor, gpPreviewExt,
        /// gpPreviewFullScreenMonitor and gpPreviewWnd are all suspended.
        /// </summary>
        private WheelableTabControl wtcPreview;
        private System.Windows.Forms.TabPage tabPagePreview1;
        private CheckableGroupBox cgPreview;
        private LabeledNumericUpDown lnPreviewDelay;
        private LabeledNumericUpDown lnPreviewMaxCacheSize;
        private Button btnClearPreviewCache;
        private LabeledComboBox lcPreviewOpacity;
        private CheckBoxCollection cbcPreview;
        private LabeledNumericUpDown lnPreviewSlideShow;

        private System.Windows.Forms.TabPage tabPagePreview2;
        private CheckableGroupBox cgPreviewBackColor;
        private ColorChooseButton btnPreviewBackColor;
        private GroupBox gpPreviewFont;
        private Button btnPreviewFontDefault;
        private Button btnChoosePreviewFont;
        private CheckableGroupBox cgPreviewForeColor;
        private ColorChooseButton btnPreviewForeColor;
        private GroupBox gpPreviewExt;
        private TextBox tbPreviewExt;
        private CollapsibleListView lvPreviewExt;
        private ColumnHeader clmPreviewExt;
        private Button btnPreviewAddExt;
        private Button btnPreviewRemoveExt;
        /// <summary>
        /// These three are RadioButtons. WinForms makes radio buttons exclusive per parent
        /// container, so they act as one choice only while they share a parent.
        /// </summary>
        private RadioButton rbPreviewPicture;
        private RadioButton rbPreviewText;
        private RadioButton rbPreviewMedia;

        private System.Windows.Forms.TabPage tabPagePreview3;
        private Label lblPreviewVol;
        private Label lblPreviewVolTitle;
        /// <summary>
        /// Gets BeginInit in InitializeComponent, like the other TrackBar, trackBarSelClmnLum.
        /// </summary>
        private TrackBar trackBarPreviewVol;

        private GroupBox gpPreviewFullScreenMonitor;
        private Label lblPreviewFullscreen;
        private LabeledComboBox lcPreviewFullScreenInfo;
        private LabeledComboBox lcPreviewFullScreenFixedMonitor;
        private LabeledComboBox lcPreviewFullScreenMonitor;
        private GroupBox gpPreviewWnd;
        /// <summary>
        /// InitializeComponent calls BeginInit on nudTextPreviewMaxHeight, nudPreviewMovieMaxHeight
        /// and nudPreviewMaxHeight. It makes no such call on the LabeledNumericUpDown fields.
        /// </summary>
        private NumericUpDownEx nudTextPreviewMaxHeight;
        private NumericUpDownEx nudPreviewMovieMaxHeight;
        private LabeledNumericUpDown lnTextPreviewSizeKB;
        private LabeledNumericUpDown lnTextPreviewMaxWidth;
        private LabeledNumericUpDown lnPreviewMovieMaxWidth;
        private NumericUpDownEx nudPreviewMaxHeight;
        private LabeledNumericUpDown lnPreviewMaxWidth;
        #endregion

        #region SubFolderMenu
        /// <summary>
        /// cgSubFolderMenu is the only container of this region whose layout is suspended, besides
        /// optionPanelItemSubFolMenu.
        /// </summary>
        private LabeledComboBox lcSubDirTipSorting;
        private LabeledNumericUpDown lnPreviewDelayOnMenu;
        private LabeledNumericUpDown lnDragHoverMenuDelay;
        private LabeledComboBox lcSubDirTipMenuOpacity;
        private CheckableGroupBox cgSubFolderMenu;
        private CheckBoxCollection cbcSubFolderMenu;
        private CheckBox chbSubDirTipForVersatileBarV;
        private CheckBox chbSubDirTipForVersatileBarH;
        #endregion

        #region Sound
        /// <summary>
        /// pnlSound and the five operation sound groups (Finish, Copy, Cut, Delete, Paste) are
        /// suspended. Each group declares a path text box, a play button and a choose button.
        /// </summary>
        private Panel pnlSound;
        private CheckableGroupBox cgOperationSoundFinish;
        private Button btnChooseFinishSound;
        private TextBox tbFinishSound;
        private Button btnPlayFinished;
        private CheckableGroupBox cgOperationSoundCopy;
        private TextBox tbCopySound;
        private Button btnPlayCopy;
        private Button btnChooseCopySound;
        private CheckableGroupBox cgOperationSoundCut;
        private TextBox tbCutSound;
        private Button btnPlayCut;
        private Button btnChooseCutSound;
        private CheckableGroupBox cgOperationSoundDelete;
        private Button btnChooseDeleteSound;
        private TextBox tbDeleteSound;
        private Button btnPlayDelete;
        private CheckableGroupBox cgOperationSoundPaste;
        private TextBox tbPasteSound;
        private Button btnPlayPaste;
        private Button btnChoosePasteSound;
        private CheckBox chbNavSound;
        private CheckBox chbSoundSystemSession;
        private Button btnTestPlayNavigationSound;
        /// <summary>
        /// Declared in the Sound region but configured in InitializeComponent itself. It sits at x
        /// 481, anchored top and right so it follows its parent's right edge. It gets its hint from
        /// the shared toolTip, and Click goes to btnOpenControlPanel_Sound_Click.
        /// </summary>
        private Button btnOpenControlPanel_Sound;
        private CheckBox chbPlaySound;
        private Label lblOperationSounds;
        #endregion

        #region Miscs
        /// <summary>
        /// Fields in this region have no access modifier, which in C# makes them private, the same
        /// access as the explicitly private fields elsewhere.
        /// </summary>
        WheelableTabControl wtcMiscs;
        TabPage tabPage1Miscs;
        CheckableGroupBox cgSaveSettings;
        Button btnBrowseSaveSetting;
        TextBox tbSaveSetting;
        Label lblSaveSettingDir;
        LabeledNumericUpDown lnSaveSettingInterval;
        Button btnDelACSource;
        GroupBox gpDon;
        Button btnPayPal;
        GroupBox gpBugReport;
        Label lblBugReport;
        QLinkLabel linkBugReport;
        TabPage tabPage2Miscs;
        Button btnOpenLogWindow;
        CheckBox chbLogFileOperation;
        CheckBox chbAllCopyCreationTime;
        GroupBox gbDeleteMRUs;
        /// <summary>
        /// These MRU buttons are set up in InitializeComponent. Each is 200 by 30 at x 13, stacked
        /// 33 pixels apart (30 height plus 3 gap) from y 34 to y 166, and TabIndex 10 to 14 follows
        /// that vertical order. All five share btnDeleteMRUs_Click, which receives the clicked
        /// button as sender, and each shows a registry key path as its tooltip.
        /// </summary>
        Button btnDeleteMRU_RunMRU;
        Button btnDeleteMRU_TypedPaths;
        Button btnDeleteMRU_WordWheelQuery;
        Button btnDeleteMRU_RecentDocs;
        Button btnDeleteMRU_StartMenu;
        Button btnLoadDesktopIconPos;
        Button btnSaveDesktopIconPos;
        Button btnRebuildShellIconCache;
        Button btnClearFolderSettings;
        Button btnClearNoDialogFlags;
        TabPage tabPage3Miscs;
        LabeledComboBox lcScriptingDefaultView;
        TabPage tabPage4Miscs;
        CheckBox chbHashOnFileOperation;
        LabeledNumericUpDown lnMenuShowDelay;
        TabPage tabPage5Licencies;
        TextBox tbLicense;
        /// <summary>
        /// A context menu owned by this.components. InitializeComponent hides its image margin,
        /// adds no items to it, and routes item clicks to cmsCstmClrPreset_ItemClicked.
        /// </summary>
        ContextMenuStrip cmsCstmClrPreset;
        #endregion

        #region Search Result
        /// <summary>
        /// Gets BeginInit in InitializeComponent. Its two columns, clmnGenre and clmnHit, are
        /// DataGridViewLinkColumns, so their cells render as links and clicks on them come through
        /// the grid's cell events.
        /// </summary>
        private DataGridView dgvSearchResult;
        private DataGridViewLinkColumn clmnGenre;
        private DataGridViewLinkColumn clmnHit;
        #endregion

        #endregion
    }
}
