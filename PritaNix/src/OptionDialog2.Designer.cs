using System;
using System.Windows.Forms;
using System.Windows.Media;
using System.Drawing;
using Microsoft.Win32;
using QTPlugin.Interop;
using QTUtility2;
using QTUtility2.Interaction;
using QTUtility;

namespace PritaNix
{
    sealed partial class OptionDialog2 : Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblVer = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmsAddToken = new System.Windows.Forms.ContextMenuStrip(this.components);

            this.optionControl = new PritaNix.OptionControl();
            this.optionPanelItem6 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgCompatListView = new PritaNix.CheckableGroupBox();
            this.lcViewColWidthForList = new PritaNix.LabeledNumericUpDown();
            this.cgViewStripesEven = new PritaNix.CheckableGroupBox();
            this.btnViewTextColorEven = new System.Windows.Forms.Button();
            this.btnViewColorEven = new System.Windows.Forms.Button();
            this.cgViewStripesOdd = new PritaNix.CheckableGroupBox();
            this.btnViewTextColorOdd = new System.Windows.Forms.Button();
            this.btnViewColorOdd = new System.Windows.Forms.Button();
            this.btnViewColorsDefault = new System.Windows.Forms.Button();
            this.cbcCompatListView = new PritaNix.CheckBoxCollection();
            this.sampleListViewPanel1 = new SampleListViewPanel();
            this.lcViewIconMiddleClicked = new PritaNix.LabeledComboBox();
            this.lcViewDoubleClicked = new PritaNix.LabeledComboBox();
            this.cbcFolderView = new PritaNix.CheckBoxCollection();
            this.lcViewMiddleClicked = new PritaNix.LabeledComboBox();

            this.optionPanelItem1 = new PritaNix.OptionControl.OptionPanelItem();
            this.chbSwapXButtons = new System.Windows.Forms.CheckBox();
            this.chbDetailsInStatusbar = new System.Windows.Forms.CheckBox();
            this.cgShowTooltip = new PritaNix.CheckableGroupBox();
            this.chbDetailTooltip = new System.Windows.Forms.CheckBox();
            this.chbX1X2 = new System.Windows.Forms.CheckBox();
            this.btnSelectLanguageFile = new System.Windows.Forms.Button();
            this.lcNavigationButton = new PritaNix.LabeledComboBox();
            this.tbLanguageFile = new System.Windows.Forms.TextBox();
            this.lblLang = new System.Windows.Forms.Label();

            this.optionPanelItem20 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgRecentTab = new PritaNix.CheckableGroupBox();
            this.lnRecentTab = new PritaNix.LabeledNumericUpDown();
            this.chbRecentTabClearOnLogoff = new System.Windows.Forms.CheckBox();
            this.btnClearRecentTab = new System.Windows.Forms.Button();
            this.lcRecentTabWhen = new PritaNix.LabeledComboBox();
            this.cgRecentFile = new PritaNix.CheckableGroupBox();
            this.lnRecentFile_Exe = new PritaNix.LabeledNumericUpDown();
            this.lnRecentFile = new PritaNix.LabeledNumericUpDown();
            this.chbRecentFileClearOnLogoff = new System.Windows.Forms.CheckBox();
            this.btnClearRecentFile = new System.Windows.Forms.Button();
            this.chbRecentFile_AppArgs = new System.Windows.Forms.CheckBox();
            this.chbRecentFile_AppMenu = new System.Windows.Forms.CheckBox();

            this.optionPanelItem2 = new PritaNix.OptionControl.OptionPanelItem();
            this.lnTabAnimationFactor = new PritaNix.LabeledNumericUpDown();
            this.lnTabDragHoverChangeDelay = new PritaNix.LabeledNumericUpDown();
            this.lcNewtabLoc = new PritaNix.LabeledComboBox();
            this.cbcTabs = new PritaNix.CheckBoxCollection();
            this.lcNextActiveTabOnClose = new PritaNix.LabeledComboBox();
            this.lcMultiRows = new PritaNix.LabeledComboBox();
            this.lcDragHoverAction = new PritaNix.LabeledComboBox();
            this.lcDefaultDragEffect = new PritaNix.LabeledComboBox();
            this.optionPanelItem3 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgTabSwitcher = new PritaNix.CheckableGroupBox();
            this.chbTabSwitcherAero = new System.Windows.Forms.CheckBox();
            this.gpLockedTabBehaviour = new System.Windows.Forms.GroupBox();
            this.cbcLockedTabBehaviors = new PritaNix.CheckBoxCollection();
            this.cgTabCloseButton = new PritaNix.CheckableGroupBox();
            this.cbcTabCloseButtons = new PritaNix.CheckBoxCollection();
            this.cgTabFolderIcon = new PritaNix.CheckableGroupBox();
            this.cbcTabIcons = new PritaNix.CheckBoxCollection();
            this.optionPanelItem4 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgDefaultTab = new PritaNix.CheckableGroupBox();
            this.chbDoNotCloseDefaultTab = new System.Windows.Forms.CheckBox();
            this.btnBrowseDefaultTab = new System.Windows.Forms.Button();
            this.tbDefaultTabLoc = new System.Windows.Forms.TextBox();
            this.cbcWindow = new PritaNix.CheckBoxCollection();
            this.cgRestoreTabInNewWnd = new PritaNix.CheckableGroupBox();
            this.cbcRestoreTabs = new PritaNix.CheckBoxCollection();
            this.optionPanelItem5 = new PritaNix.OptionControl.OptionPanelItem();
            this.gpbTabAction = new System.Windows.Forms.GroupBox();
            this.tlpTabActions = new System.Windows.Forms.TableLayoutPanel();
            this.lcTabAction_TabClk = new PritaNix.LabeledComboBox();
            this.lcTabAction_TabMdlClk = new PritaNix.LabeledComboBox();
            this.lcTabAction_BarDblClk = new PritaNix.LabeledComboBox();
            this.pnlTabAction_BarDblClk = new System.Windows.Forms.Panel();
            this.btnBrowseBarAction_Dbl = new System.Windows.Forms.Button();
            this.tbBarAction_DblClk = new System.Windows.Forms.TextBox();
            this.lblBarDblClkPath = new System.Windows.Forms.Label();
            this.lcTabAction_BarMdlClk = new PritaNix.LabeledComboBox();
            this.pnlTabAction_BarMdlClk = new System.Windows.Forms.Panel();
            this.btnBrowseBarAction_Mdl = new System.Windows.Forms.Button();
            this.tbBarAction_MdlClk = new System.Windows.Forms.TextBox();
            this.lblBarMdlClkPath = new System.Windows.Forms.Label();
            this.tabControlTabAction = new System.Windows.Forms.TabControl();
            this.tabPageTabActions_NoKey = new System.Windows.Forms.TabPage();
            this.tabPageTabActions_Ctrl = new System.Windows.Forms.TabPage();
            this.tabPageTabActions_Shft = new System.Windows.Forms.TabPage();
            this.tabPageTabActions_Alt = new System.Windows.Forms.TabPage();
            this.lcJumpListClose = new PritaNix.LabeledComboBox();
            this.lblTabAction = new System.Windows.Forms.Label();
            this.lcTreeClicked = new LabeledComboBox();
            this.lcWndCloseButton = new LabeledComboBox();
            this.lcTreeMiddleClicked = new LabeledComboBox();

            this.optionPanelItem21 = new PritaNix.OptionControl.OptionPanelItem();
            this.cbcToolbarOptions = new PritaNix.CheckBoxCollection();
            this.gbShrinkToolbar = new System.Windows.Forms.GroupBox();
            this.lnToolbarAutoExpandDelay = new PritaNix.LabeledNumericUpDown();
            this.gbHidingToolbars = new System.Windows.Forms.GroupBox();
            this.cbcAutoShrinkToolbars = new PritaNix.CheckBoxCollection();
            this.lnToolbarAutoHideDelay = new PritaNix.LabeledNumericUpDown();
            this.cbcShrinkToolbarOpts = new PritaNix.CheckBoxCollection();

            this.optionPanelItem7 = new PritaNix.OptionControl.OptionPanelItem();
            this.gpTabBackGround = new System.Windows.Forms.GroupBox();
            this.tlpTabBackground = new System.Windows.Forms.TableLayoutPanel();
            this.pnlTabBackgroundMode = new System.Windows.Forms.Panel();
            this.lcTabDrawMode = new PritaNix.LabeledComboBox();
            this.pnlTabClassic = new System.Windows.Forms.Panel();
            this.btnChooseClassicHiliteColor = new System.Windows.Forms.Button();
            this.lblClassicHilight = new System.Windows.Forms.Label();
            this.pnlTabSkin = new System.Windows.Forms.Panel();
            this.lblSizingMarginExpl = new System.Windows.Forms.Label();
            this.nudSizingMarginB = new System.Windows.Forms.NumericUpDown();
            this.nudSizingMarginT = new System.Windows.Forms.NumericUpDown();
            this.nudSizingMarginR = new System.Windows.Forms.NumericUpDown();
            this.nudSizingMarginL = new System.Windows.Forms.NumericUpDown();
            this.btnSelectTabImage = new System.Windows.Forms.Button();
            this.tbTabImagePath = new System.Windows.Forms.TextBox();
            this.lblTabSkinPath = new System.Windows.Forms.Label();
            this.gpTabText = new System.Windows.Forms.GroupBox();
            this.nudTabTextOffsetY = new System.Windows.Forms.NumericUpDown();
            this.lnTabTextOffsetX = new PritaNix.LabeledNumericUpDown();
            this.tlpTabTextColor = new System.Windows.Forms.TableLayoutPanel();
            this.gpTabTextClr = new System.Windows.Forms.GroupBox();
            this.btnInactTxtClr = new System.Windows.Forms.Button();
            this.btnActTxtClr = new System.Windows.Forms.Button();
            this.cgTabShadowClr = new PritaNix.CheckableGroupBox();
            this.btnShadowIna = new System.Windows.Forms.Button();
            this.btnShadowAct = new System.Windows.Forms.Button();
            this.btnTabTextDefault = new System.Windows.Forms.Button();
            this.chbBoldActv = new System.Windows.Forms.CheckBox();
            this.lcTabTextAlignment = new PritaNix.LabeledComboBox();
            this.btnChooseTabFont = new System.Windows.Forms.Button();
            this.gpTabSize = new System.Windows.Forms.GroupBox();
            this.lnTabWidthMin = new PritaNix.LabeledNumericUpDown();
            this.lnTabWidthMax = new PritaNix.LabeledNumericUpDown();
            this.lnTabWidth = new PritaNix.LabeledNumericUpDown();
            this.lnTabHeight = new PritaNix.LabeledNumericUpDown();
            this.lcTabSizeMode = new PritaNix.LabeledComboBox();

            this.optionPanelItem8 = new PritaNix.OptionControl.OptionPanelItem();
            this.tableLayoutPanelAppearace2 = new System.Windows.Forms.TableLayoutPanel();
            this.gpMenu = new System.Windows.Forms.GroupBox();
            this.chbMenuKeyDisplayString = new System.Windows.Forms.CheckBox();
            this.lnMenuMaxChar = new LabeledNumericUpDown();
            this.lcMenuOpacity = new PritaNix.LabeledComboBox();
            this.lcMenuRenderer = new PritaNix.LabeledComboBox();
            this.gpToolbar = new System.Windows.Forms.GroupBox();
            this.cgBottomBarColor = new PritaNix.CheckableGroupBox();
            this.btnBottomBarBGColor = new System.Windows.Forms.Button();
            this.cgVerticalBarColor = new PritaNix.CheckableGroupBox();
            this.btnVertVBarBGColor = new System.Windows.Forms.Button();
            this.cgToolbarImage = new PritaNix.CheckableGroupBox();
            this.tbToolbarImage = new System.Windows.Forms.TextBox();
            this.btnSelectToolbarImage = new System.Windows.Forms.Button();
            this.lcToolbarImageMode = new PritaNix.LabeledComboBox();
            this.cgToolBarColor = new PritaNix.CheckableGroupBox();
            this.btnChooseToolbarColor = new System.Windows.Forms.Button();

            this.optionPanelItem9 = new PritaNix.OptionControl.OptionPanelItem();
            this.tbGroupKey = new System.Windows.Forms.TextBox();
            this.btnStartUpGroup = new System.Windows.Forms.Button();
            this.chbGroupKey = new System.Windows.Forms.CheckBox();
            this.treeViewGroup = new System.Windows.Forms.TreeView();
            this.btnAddGroupSeparator = new System.Windows.Forms.Button();
            this.btnUpGroup = new System.Windows.Forms.Button();
            this.btnRemoveGroup = new System.Windows.Forms.Button();
            this.btnDownGroup = new System.Windows.Forms.Button();
            this.btnNewGroupItem = new System.Windows.Forms.Button();
            this.btnCreateQTGFile = new System.Windows.Forms.Button();
            this.btnAddPlaceToGroup = new System.Windows.Forms.Button();
            this.optionPanelItem19 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgGroupSubItems = new PritaNix.CheckableGroupBox();
            this.chbGroupItemSubFolderMenu = new System.Windows.Forms.CheckBox();
            this.lcGroupStartUpTabInsertPos = new PritaNix.LabeledComboBox();
            this.lcGroupStartUpIndication = new PritaNix.LabeledComboBox();
            this.cbcGroup = new PritaNix.CheckBoxCollection();

            this.optionPanelItem10 = new PritaNix.OptionControl.OptionPanelItem();
            this.treeViewAppLauncher = new System.Windows.Forms.TreeView();
            this.btnUpApplication = new System.Windows.Forms.Button();
            this.btnDownApplication = new System.Windows.Forms.Button();
            this.btnAddApplicationFolder = new System.Windows.Forms.Button();
            this.btnNewApplicationItem = new System.Windows.Forms.Button();
            this.btnRemoveApplication = new System.Windows.Forms.Button();
            this.btnAddApplicationSeparator = new System.Windows.Forms.Button();
            this.lblApps_Path = new System.Windows.Forms.Label();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.btnSelectApplicationFile = new System.Windows.Forms.Button();
            this.btnBrowseApplicationFolder = new System.Windows.Forms.Button();
            this.lblApps_Args = new System.Windows.Forms.Label();
            this.tbArgs = new System.Windows.Forms.TextBox();
            this.btnAddToken_Arg = new System.Windows.Forms.Button();
            this.lblApps_Working = new System.Windows.Forms.Label();
            this.tbWorking = new System.Windows.Forms.TextBox();
            this.btnAddToken_Wrk = new System.Windows.Forms.Button();
            this.chbApplicationKey = new System.Windows.Forms.CheckBox();
            this.tbApplicationKey = new System.Windows.Forms.TextBox();

            this.optionPanelItem11 = new PritaNix.OptionControl.OptionPanelItem();
            this.pluginView = new PluginView();
            this.btnBrowsePlugin = new System.Windows.Forms.Button();

            this.optionPanelItem12 = new PritaNix.OptionControl.OptionPanelItem();
            this.chbAllowOnekey = new System.Windows.Forms.CheckBox();
            this.listViewKeyboard = new PritaNix.CollapsibleListView();
            this.clmKeys_Action = new System.Windows.Forms.ColumnHeader();
            this.clmKeys_Key = new System.Windows.Forms.ColumnHeader();
            this.btnKeysDefault = new System.Windows.Forms.Button();
            this.btnCopyKeys = new System.Windows.Forms.Button();
            this.btnCollapseAll = new System.Windows.Forms.Button();

            this.optionPanelItem13 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgPreview = new PritaNix.CheckableGroupBox();
            this.cbcPreview = new PritaNix.CheckBoxCollection();
            this.gpPreviewFont = new System.Windows.Forms.GroupBox();
            this.btnPreviewFontDefault = new System.Windows.Forms.Button();
            this.btnChoosePreviewFont = new System.Windows.Forms.Button();
            this.gpPreviewWnd = new System.Windows.Forms.GroupBox();
            this.nudTextPreviewMaxHeight = new System.Windows.Forms.NumericUpDown();
            this.nudPreviewMovieMaxHeight = new System.Windows.Forms.NumericUpDown();
            this.lnTextPreviewSizeKB = new PritaNix.LabeledNumericUpDown();
            this.lnTextPreviewMaxWidth = new PritaNix.LabeledNumericUpDown();
            this.lnPreviewMovieMaxWidth = new PritaNix.LabeledNumericUpDown();
            this.nudPreviewMaxHeight = new System.Windows.Forms.NumericUpDown();
            this.lnPreviewMaxWidth = new PritaNix.LabeledNumericUpDown();
            this.optionPanelItem14 = new PritaNix.OptionControl.OptionPanelItem();
            this.lnPreviewMaxCacheSize = new PritaNix.LabeledNumericUpDown();
            this.gpPreviewExt = new System.Windows.Forms.GroupBox();
            this.lvPreviewExt = new PritaNix.CollapsibleListView();
            this.clmPreviewExt = new System.Windows.Forms.ColumnHeader();
            this.btnPreviewRemoveExt = new System.Windows.Forms.Button();
            this.btnPreviewExtDefault = new System.Windows.Forms.Button();
            this.gpAddPrevExt = new System.Windows.Forms.GroupBox();
            this.tbPreviewExt = new System.Windows.Forms.TextBox();
            this.btnPreviewAddExt = new System.Windows.Forms.Button();
            this.rbPreviewPicture = new System.Windows.Forms.RadioButton();
            this.rbPreviewText = new System.Windows.Forms.RadioButton();
            this.rbPreviewMedia = new System.Windows.Forms.RadioButton();
            this.btnClearPreviewCache = new System.Windows.Forms.Button();
            this.lcPreviewOpacity = new PritaNix.LabeledComboBox();
            this.lblPreviewVol = new System.Windows.Forms.Label();
            this.trackBarPreviewVol = new System.Windows.Forms.TrackBar();

            this.optionPanelItem15 = new PritaNix.OptionControl.OptionPanelItem();
            this.lnDragHoverMenuDelay = new PritaNix.LabeledNumericUpDown();
            this.lcSubDirTipMenuOpacity = new PritaNix.LabeledComboBox();
            this.cgSubFolderMenu = new PritaNix.CheckableGroupBox();
            this.cbcSubFolderMenu = new PritaNix.CheckBoxCollection();
            this.chbSubDirTipForVersatileBarV = new System.Windows.Forms.CheckBox();
            this.chbSubDirTipForVersatileBarH = new System.Windows.Forms.CheckBox();

            this.optionPanelItem16 = new PritaNix.OptionControl.OptionPanelItem();
            this.cgDesktopToolTitleImage = new PritaNix.CheckableGroupBox();
            this.lblDeskTopToolSizingMargin = new System.Windows.Forms.Label();
            this.nudDektopSizingMarginB = new System.Windows.Forms.NumericUpDown();
            this.nudDektopSizingMarginT = new System.Windows.Forms.NumericUpDown();
            this.nudDektopSizingMarginR = new System.Windows.Forms.NumericUpDown();
            this.nudDektopSizingMarginL = new System.Windows.Forms.NumericUpDown();
            this.tbDesktopToolTitleImage = new System.Windows.Forms.TextBox();
            this.btnSelectDesktopToolTitleImage = new System.Windows.Forms.Button();
            this.lblDesktopToolTitleImage = new System.Windows.Forms.Label();
            this.lblDesktopTool = new System.Windows.Forms.Label();

            this.optionPanelItem17 = new PritaNix.OptionControl.OptionPanelItem();
            this.chbPlaySound = new System.Windows.Forms.CheckBox();
            this.lcNavigationSound = new PritaNix.LabeledComboBox();
            this.btnTestPlayNavigationSound = new System.Windows.Forms.Button();
            this.lblOperationSounds = new System.Windows.Forms.Label();
            this.cgOperationSoundCopy = new PritaNix.CheckableGroupBox();
            this.tbCopySound = new System.Windows.Forms.TextBox();
            this.btnPlayCopy = new System.Windows.Forms.Button();
            this.btnChooseCopySound = new System.Windows.Forms.Button();
            this.cgOperationSoundCut = new PritaNix.CheckableGroupBox();
            this.tbCutSound = new System.Windows.Forms.TextBox();
            this.btnPlayCut = new System.Windows.Forms.Button();
            this.btnChooseCutSound = new System.Windows.Forms.Button();
            this.cgOperationSoundPaste = new PritaNix.CheckableGroupBox();
            this.tbPasteSound = new System.Windows.Forms.TextBox();
            this.btnPlayPaste = new System.Windows.Forms.Button();
            this.btnChoosePasteSound = new System.Windows.Forms.Button();
            this.cgOperationSoundDelete = new PritaNix.CheckableGroupBox();
            this.btnChooseDeleteSound = new System.Windows.Forms.Button();
            this.tbDeleteSound = new System.Windows.Forms.TextBox();
            this.btnPlayDelete = new System.Windows.Forms.Button();

            this.optionPanelItem18 = new PritaNix.OptionControl.OptionPanelItem();
            this.btnLoadDefaultSetting = new System.Windows.Forms.Button();
            this.btnClearNoDialogFlags = new System.Windows.Forms.Button();
            this.gpDon = new System.Windows.Forms.GroupBox();
            this.btnPayPal = new System.Windows.Forms.Button();
            this.btnExportSettings = new System.Windows.Forms.Button();
            this.gpTaskBarButtons = new System.Windows.Forms.GroupBox();
            this.cbcTaskbar = new PritaNix.CheckBoxCollection();
            this.cgSaveSettings = new PritaNix.CheckableGroupBox();
            this.btnBrowseSaveSetting = new System.Windows.Forms.Button();
            this.tbSaveSetting = new System.Windows.Forms.TextBox();
            this.lblSaveSettingDir = new System.Windows.Forms.Label();
            this.lnSaveSettingInterval = new PritaNix.LabeledNumericUpDown();

            this.optionControl.SuspendLayout();
            this.optionPanelItem6.SuspendLayout();
            this.cgCompatListView.SuspendLayout();
            this.cgViewStripesEven.SuspendLayout();
            this.cgViewStripesOdd.SuspendLayout();
            this.optionPanelItem1.SuspendLayout();
            this.cgShowTooltip.SuspendLayout();
            this.optionPanelItem20.SuspendLayout();
            this.cgRecentTab.SuspendLayout();
            this.cgRecentFile.SuspendLayout();
            this.optionPanelItem2.SuspendLayout();
            this.optionPanelItem3.SuspendLayout();
            this.cgTabSwitcher.SuspendLayout();
            this.gpLockedTabBehaviour.SuspendLayout();
            this.cgTabCloseButton.SuspendLayout();
            this.cgTabFolderIcon.SuspendLayout();
            this.optionPanelItem4.SuspendLayout();
            this.cgDefaultTab.SuspendLayout();
            this.cgRestoreTabInNewWnd.SuspendLayout();
            this.optionPanelItem5.SuspendLayout();
            this.gpbTabAction.SuspendLayout();
            this.tlpTabActions.SuspendLayout();
            this.pnlTabAction_BarDblClk.SuspendLayout();
            this.pnlTabAction_BarMdlClk.SuspendLayout();
            this.tabControlTabAction.SuspendLayout();
            this.optionPanelItem21.SuspendLayout();
            this.gbShrinkToolbar.SuspendLayout();
            this.gbHidingToolbars.SuspendLayout();
            this.optionPanelItem7.SuspendLayout();
            this.gpTabBackGround.SuspendLayout();
            this.tlpTabBackground.SuspendLayout();
            this.pnlTabBackgroundMode.SuspendLayout();
            this.pnlTabClassic.SuspendLayout();
            this.pnlTabSkin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginL)).BeginInit();
            this.gpTabText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabTextOffsetY)).BeginInit();
            this.tlpTabTextColor.SuspendLayout();
            this.gpTabTextClr.SuspendLayout();
            this.cgTabShadowClr.SuspendLayout();
            this.gpTabSize.SuspendLayout();
            this.optionPanelItem8.SuspendLayout();
            this.tableLayoutPanelAppearace2.SuspendLayout();
            this.gpMenu.SuspendLayout();
            this.gpToolbar.SuspendLayout();
            this.cgBottomBarColor.SuspendLayout();
            this.cgVerticalBarColor.SuspendLayout();
            this.cgToolbarImage.SuspendLayout();
            this.cgToolBarColor.SuspendLayout();
            this.optionPanelItem9.SuspendLayout();
            this.optionPanelItem19.SuspendLayout();
            this.cgGroupSubItems.SuspendLayout();
            this.optionPanelItem10.SuspendLayout();
            this.optionPanelItem11.SuspendLayout();
            this.optionPanelItem12.SuspendLayout();
            this.optionPanelItem13.SuspendLayout();
            this.cgPreview.SuspendLayout();
            this.gpPreviewFont.SuspendLayout();
            this.gpPreviewWnd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTextPreviewMaxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMovieMaxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMaxHeight)).BeginInit();
            this.optionPanelItem14.SuspendLayout();
            this.gpPreviewExt.SuspendLayout();
            this.gpAddPrevExt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPreviewVol)).BeginInit();
            this.optionPanelItem15.SuspendLayout();
            this.cgSubFolderMenu.SuspendLayout();
            this.optionPanelItem16.SuspendLayout();
            this.cgDesktopToolTitleImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginL)).BeginInit();
            this.optionPanelItem17.SuspendLayout();
            this.cgOperationSoundPaste.SuspendLayout();
            this.cgOperationSoundDelete.SuspendLayout();
            this.cgOperationSoundCut.SuspendLayout();
            this.cgOperationSoundCopy.SuspendLayout();
            this.optionPanelItem18.SuspendLayout();
            this.gpDon.SuspendLayout();
            this.gpTaskBarButtons.SuspendLayout();
            this.cgSaveSettings.SuspendLayout();
            this.SuspendLayout();

            //
            // btnOK
            //
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.AutoSize = true;
            this.btnOK.Location = new System.Drawing.Point(403, 609);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new System.Drawing.Point(509, 609);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // btnApply
            //
            this.btnApply.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnApply.AutoSize = true;
            this.btnApply.Location = new System.Drawing.Point(615, 609);
            this.btnApply.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(100, 25);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            //
            // lblVer
            //
            this.lblVer.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblVer.AutoSize = true;
            this.lblVer.Location = new System.Drawing.Point(12, 615);
            this.lblVer.Name = "lblVer";
            this.lblVer.Size = new System.Drawing.Size(94, 15);
            this.lblVer.TabIndex = 1;
            this.lblVer.TabStop = true;
            this.lblVer.Text = "EvbeTec ver 16";
            this.lblVer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblVer_LinkClicked);
            //
            // cmsAddToken
            //
            this.cmsAddToken.Name = "cmsAddToken";
            this.cmsAddToken.ShowImageMargin = false;
            this.cmsAddToken.Size = new System.Drawing.Size(36, 4);
            this.cmsAddToken.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsAddToken_ItemClicked);
            //
            // optionControl
            //
            this.optionControl.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.optionControl.BackColor = System.Drawing.SystemColors.Window;
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem6);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem1);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem20);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem2);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem3);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem4);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem5);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem21);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem7);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem8);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem9);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem19);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem10);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem11);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem12);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem13);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem14);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem15);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem16);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem17);
            this.optionControl.Controls.Add((System.Windows.Forms.Control)this.optionPanelItem18);
            this.optionControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optionControl.Items.Add(this.optionPanelItem1);
            this.optionControl.Items.Add(this.optionPanelItem20);
            this.optionControl.Items.Add(this.optionPanelItem2);
            this.optionControl.Items.Add(this.optionPanelItem3);
            this.optionControl.Items.Add(this.optionPanelItem4);
            this.optionControl.Items.Add(this.optionPanelItem5);
            this.optionControl.Items.Add(this.optionPanelItem21);
            this.optionControl.Items.Add(this.optionPanelItem6);
            this.optionControl.Items.Add(this.optionPanelItem7);
            this.optionControl.Items.Add(this.optionPanelItem8);
            this.optionControl.Items.Add(this.optionPanelItem9);
            this.optionControl.Items.Add(this.optionPanelItem19);
            this.optionControl.Items.Add(this.optionPanelItem10);
            this.optionControl.Items.Add(this.optionPanelItem11);
            this.optionControl.Items.Add(this.optionPanelItem12);
            this.optionControl.Items.Add(this.optionPanelItem13);
            this.optionControl.Items.Add(this.optionPanelItem14);
            this.optionControl.Items.Add(this.optionPanelItem15);
            this.optionControl.Items.Add(this.optionPanelItem16);
            this.optionControl.Items.Add(this.optionPanelItem17);
            this.optionControl.Items.Add(this.optionPanelItem18);
            this.optionControl.Location = new System.Drawing.Point(12, 12);
            this.optionControl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.optionControl.Name = "optionControl";
            this.optionControl.Padding = new System.Windows.Forms.Padding(1);
            this.optionControl.Size = new System.Drawing.Size(706, 586);
            this.optionControl.TabIndex = 0;
            //
            // optionPanelItem6
            //
            this.optionPanelItem6.Controls.Add((Control)this.cgCompatListView);
            this.optionPanelItem6.Controls.Add((Control)this.lcViewIconMiddleClicked);
            this.optionPanelItem6.Controls.Add((Control)this.lcViewDoubleClicked);
            this.optionPanelItem6.Controls.Add((Control)this.cbcFolderView);
            this.optionPanelItem6.Controls.Add((Control)this.lcViewMiddleClicked);
            this.optionPanelItem6.Location = new System.Drawing.Point(181, 41);
            this.optionPanelItem6.Name = "optionPanelItem6";
            this.optionPanelItem6.Size = new System.Drawing.Size(524, 544);
            //
            // cgCompatListView
            //
            this.cgCompatListView.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cgCompatListView.Checked = true;
            this.cgCompatListView.Controls.Add((Control)this.lcViewColWidthForList);
            this.cgCompatListView.Controls.Add((Control)this.cgViewStripesEven);
            this.cgCompatListView.Controls.Add((Control)this.cgViewStripesOdd);
            this.cgCompatListView.Controls.Add((Control)this.btnViewColorsDefault);
            this.cgCompatListView.Controls.Add((Control)this.cbcCompatListView);
            this.cgCompatListView.Controls.Add((Control)this.sampleListViewPanel1);
            this.cgCompatListView.Location = new System.Drawing.Point(22, 264);
            this.cgCompatListView.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.cgCompatListView.Name = "cgCompatListView";
            this.cgCompatListView.Size = new System.Drawing.Size(480, 273);
            this.cgCompatListView.TabIndex = 1;
            this.cgCompatListView.Text = "Compatible list view style";
            //
            // lcViewColWidthForList
            //
            this.lcViewColWidthForList.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcViewColWidthForList.CheckBox = true;
            this.lcViewColWidthForList.Checked = true;
            this.lcViewColWidthForList.LabelText = "set column width for list view";
            this.lcViewColWidthForList.Location = new System.Drawing.Point(12, 94);
            this.lcViewColWidthForList.Margin = new System.Windows.Forms.Padding(0);
            this.lcViewColWidthForList.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lcViewColWidthForList.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lcViewColWidthForList.Name = "lcViewColWidthForList";
            this.lcViewColWidthForList.NumericUpDownWidth = 72;
            this.lcViewColWidthForList.Size = new System.Drawing.Size(448, 23);
            this.lcViewColWidthForList.TabIndex = 1;
            this.lcViewColWidthForList.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            //
            // cgViewStripesEven
            //
            this.cgViewStripesEven.Checked = true;
            this.cgViewStripesEven.Controls.Add((Control)this.btnViewTextColorEven);
            this.cgViewStripesEven.Controls.Add((Control)this.btnViewColorEven);
            this.cgViewStripesEven.Location = new System.Drawing.Point(244, 128);
            this.cgViewStripesEven.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.cgViewStripesEven.Name = "cgViewStripesEven";
            this.cgViewStripesEven.Size = new System.Drawing.Size(216, 94);
            this.cgViewStripesEven.TabIndex = 3;
            this.cgViewStripesEven.Text = "view stripes Even";
            this.cgViewStripesEven.CheckedChanged += new System.EventHandler(this.cgViewStripes_CheckedChanged);
            //
            // btnViewTextColorEven
            //
            this.btnViewTextColorEven.Location = new System.Drawing.Point(22, 60);
            this.btnViewTextColorEven.Name = "btnViewTextColorEven";
            this.btnViewTextColorEven.Size = new System.Drawing.Size(165, 23);
            this.btnViewTextColorEven.TabIndex = 4;
            this.btnViewTextColorEven.Text = "Choose Text Color...";
            this.btnViewTextColorEven.UseVisualStyleBackColor = true;
            this.btnViewTextColorEven.Click += new System.EventHandler(this.btnViewTextColor_Click);
            //
            // btnViewColorEven
            //
            this.btnViewColorEven.Location = new System.Drawing.Point(22, 31);
            this.btnViewColorEven.Name = "btnViewColorEven";
            this.btnViewColorEven.Size = new System.Drawing.Size(165, 23);
            this.btnViewColorEven.TabIndex = 3;
            this.btnViewColorEven.Text = "Choose Background Color...";
            this.btnViewColorEven.UseVisualStyleBackColor = true;
            this.btnViewColorEven.Click += new System.EventHandler(this.btnViewColor_Click);
            //
            // cgViewStripesOdd
            //
            this.cgViewStripesOdd.Checked = true;
            this.cgViewStripesOdd.Controls.Add((Control)this.btnViewTextColorOdd);
            this.cgViewStripesOdd.Controls.Add((Control)this.btnViewColorOdd);
            this.cgViewStripesOdd.Location = new System.Drawing.Point(22, 128);
            this.cgViewStripesOdd.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.cgViewStripesOdd.Name = "cgViewStripesOdd";
            this.cgViewStripesOdd.Size = new System.Drawing.Size(216, 94);
            this.cgViewStripesOdd.TabIndex = 2;
            this.cgViewStripesOdd.Text = "view stripes Odd";
            this.cgViewStripesOdd.CheckedChanged += new System.EventHandler(this.cgViewStripes_CheckedChanged);
            //
            // btnViewTextColorOdd
            //
            this.btnViewTextColorOdd.Location = new System.Drawing.Point(22, 60);
            this.btnViewTextColorOdd.Name = "btnViewTextColorOdd";
            this.btnViewTextColorOdd.Size = new System.Drawing.Size(165, 23);
            this.btnViewTextColorOdd.TabIndex = 2;
            this.btnViewTextColorOdd.Text = "Choose Text Color...";
            this.btnViewTextColorOdd.UseVisualStyleBackColor = true;
            this.btnViewTextColorOdd.Click += new System.EventHandler(this.btnViewTextColor_Click);
            //
            // btnViewColorOdd
            //
            this.btnViewColorOdd.Location = new System.Drawing.Point(22, 31);
            this.btnViewColorOdd.Name = "btnViewColorOdd";
            this.btnViewColorOdd.Size = new System.Drawing.Size(165, 23);
            this.btnViewColorOdd.TabIndex = 1;
            this.btnViewColorOdd.Text = "Choose Background Color...";
            this.btnViewColorOdd.UseVisualStyleBackColor = true;
            this.btnViewColorOdd.Click += new System.EventHandler(this.btnViewColor_Click);
            //
            // btnViewColorsDefault
            //
            this.btnViewColorsDefault.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            this.btnViewColorsDefault.Location = new System.Drawing.Point(385, 230);
            this.btnViewColorsDefault.Name = "btnViewColorsDefault";
            this.btnViewColorsDefault.Size = new System.Drawing.Size(75, 23);
            this.btnViewColorsDefault.TabIndex = 4;
            this.btnViewColorsDefault.Text = "Default";
            this.btnViewColorsDefault.UseVisualStyleBackColor = true;
            this.btnViewColorsDefault.Click += new System.EventHandler(this.btnViewColorsDefault_Click);
            //
            // cbcCompatListView
            //
            this.cbcCompatListView.AlternateColor = System.Drawing.Color.FromArgb(246, 250, 255);
            this.cbcCompatListView.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cbcCompatListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cbcCompatListView.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbcCompatListView.FormattingEnabled = true;
            this.cbcCompatListView.ItemHeight = 21;
            this.cbcCompatListView.Location = new System.Drawing.Point(22, 31);
            this.cbcCompatListView.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.cbcCompatListView.Name = "cbcCompatListView";
            this.cbcCompatListView.Size = new System.Drawing.Size(438, 63);
            this.cbcCompatListView.TabIndex = 0;
            //
            // sampleListViewPanel1
            //
            this.sampleListViewPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sampleListViewPanel1.EvenEnabled = true;
            this.sampleListViewPanel1.Font = new System.Drawing.Font("メイリオ", 9F);
            this.sampleListViewPanel1.Location = new System.Drawing.Point(22, 228);
            this.sampleListViewPanel1.Name = "sampleListViewPanel1";
            this.sampleListViewPanel1.OddEnabled = true;
            this.sampleListViewPanel1.Size = new System.Drawing.Size(342, 62);
            this.sampleListViewPanel1.TabIndex = 4;
            this.sampleListViewPanel1.Visible = false;
            //
            // lcViewIconMiddleClicked
            //
            this.lcViewIconMiddleClicked.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lcViewIconMiddleClicked.ComboBoxWidth = 220;
            this.lcViewIconMiddleClicked.LabelText = "View folder icon middle clicked:";
            this.lcViewIconMiddleClicked.Location = new System.Drawing.Point(22, 175);
            this.lcViewIconMiddleClicked.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcViewIconMiddleClicked.Name = "lcViewIconMiddleClicked";
            this.lcViewIconMiddleClicked.Size = new System.Drawing.Size(480, 23);
            this.lcViewIconMiddleClicked.TabIndex = 2;
            //
            // lcViewDoubleClicked
            //
            this.lcViewDoubleClicked.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lcViewDoubleClicked.ComboBoxWidth = 220;
            this.lcViewDoubleClicked.LabelText = "view double clicked";
            this.lcViewDoubleClicked.Location = new System.Drawing.Point(22, 206);
            this.lcViewDoubleClicked.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcViewDoubleClicked.Name = "lcViewDoubleClicked";
            this.lcViewDoubleClicked.Size = new System.Drawing.Size(480, 23);
            this.lcViewDoubleClicked.TabIndex = 3;
            //
            // cbcFolderView
            //
            this.cbcFolderView.AlternateColor = System.Drawing.Color.FromArgb(246, 250, 255);
            this.cbcFolderView.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.cbcFolderView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cbcFolderView.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbcFolderView.FormattingEnabled = true;
            this.cbcFolderView.ItemHeight = 21;
            this.cbcFolderView.Location = new System.Drawing.Point(22, 21);
            this.cbcFolderView.Name = "cbcFolderView";
            this.cbcFolderView.Size = new System.Drawing.Size(480, 147);
            this.cbcFolderView.TabIndex = 0;
            //
            // lcViewMiddleClicked
            //
            this.lcViewMiddleClicked.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lcViewMiddleClicked.ComboBoxWidth = 220;
            this.lcViewMiddleClicked.LabelText = "view middle clicked";
            this.lcViewMiddleClicked.Location = new System.Drawing.Point(22, 237);
            this.lcViewMiddleClicked.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcViewMiddleClicked.Name = "lcViewMiddleClicked";
            this.lcViewMiddleClicked.Size = new System.Drawing.Size(480, 23);
            this.lcViewMiddleClicked.TabIndex = 4;
            //
            // optionPanelItem1
            //
            this.optionPanelItem1.Controls.Add((Control)this.chbSwapXButtons);
            this.optionPanelItem1.Controls.Add((Control)this.chbDetailsInStatusbar);
            this.optionPanelItem1.Controls.Add((Control)this.cgShowTooltip);
            this.optionPanelItem1.Controls.Add((Control)this.chbX1X2);
            this.optionPanelItem1.Controls.Add((Control)this.btnSelectLanguageFile);
            this.optionPanelItem1.Controls.Add((Control)this.lcNavigationButton);
            this.optionPanelItem1.Controls.Add((Control)this.tbLanguageFile);
            this.optionPanelItem1.Controls.Add((Control)this.lblLang);
            this.optionPanelItem1.Location = new System.Drawing.Point(181, 41);
            this.optionPanelItem1.Name = "optionPanelItem1";
            this.optionPanelItem1.Size = new System.Drawing.Size(524, 544);
            //
            // chbSwapXButtons
            //
            this.chbSwapXButtons.AutoSize = true;
            this.chbSwapXButtons.Location = new System.Drawing.Point(22, 137);
            this.chbSwapXButtons.Name = "chbSwapXButtons";
            this.chbSwapXButtons.Size = new System.Drawing.Size(108, 19);
            this.chbSwapXButtons.TabIndex = 7;
            this.chbSwapXButtons.Text = "Swap X buttons";
            this.chbSwapXButtons.UseVisualStyleBackColor = true;
            //
            // chbDetailsInStatusbar
            //
            this.chbDetailsInStatusbar.AutoSize = true;
            this.chbDetailsInStatusbar.Location = new System.Drawing.Point(22, 87);
            this.chbDetailsInStatusbar.Name = "chbDetailsInStatusbar";
            this.chbDetailsInStatusbar.Size = new System.Drawing.Size(168, 19);
            this.chbDetailsInStatusbar.TabIndex = 1;
            this.chbDetailsInStatusbar.Text = "Display details in status bar";
            this.chbDetailsInStatusbar.UseVisualStyleBackColor = true;
            //
            // cgShowTooltip
            //
            this.cgShowTooltip.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cgShowTooltip.Checked = true;
            this.cgShowTooltip.Controls.Add((Control)this.chbDetailTooltip);
            this.cgShowTooltip.Location = new System.Drawing.Point(22, 21);
            this.cgShowTooltip.Name = "cgShowTooltip";
            this.cgShowTooltip.Size = new System.Drawing.Size(480, 60);
            this.cgShowTooltip.TabIndex = 0;
            this.cgShowTooltip.Text = "show tooltip";
            //
            // chbDetailTooltip
            //
            this.chbDetailTooltip.AutoSize = true;
            this.chbDetailTooltip.Location = new System.Drawing.Point(22, 31);
            this.chbDetailTooltip.Name = "chbDetailTooltip";
            this.chbDetailTooltip.Size = new System.Drawing.Size(98, 19);
            this.chbDetailTooltip.TabIndex = 0;
            this.chbDetailTooltip.Text = "detail tooltips";
            this.chbDetailTooltip.UseVisualStyleBackColor = true;
            //
            // chbX1X2
            //
            this.chbX1X2.AutoSize = true;
            this.chbX1X2.Location = new System.Drawing.Point(22, 112);
            this.chbX1X2.Name = "chbX1X2";
            this.chbX1X2.Size = new System.Drawing.Size(191, 19);
            this.chbX1X2.TabIndex = 2;
            this.chbX1X2.Text = "navigation by mouse X buttons";
            this.chbX1X2.UseVisualStyleBackColor = true;
            //
            // btnSelectLanguageFile
            //
            this.btnSelectLanguageFile.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnSelectLanguageFile.Location = new System.Drawing.Point(443, 415);
            this.btnSelectLanguageFile.Name = "btnSelectLanguageFile";
            this.btnSelectLanguageFile.Size = new System.Drawing.Size(39, 23);
            this.btnSelectLanguageFile.TabIndex = 5;
            this.btnSelectLanguageFile.Text = "...";
            this.btnSelectLanguageFile.UseVisualStyleBackColor = true;
            this.btnSelectLanguageFile.Click += new System.EventHandler(this.btnBrowseLanguageFile_Click);
            //
            // lcNavigationButton
            //
            this.lcNavigationButton.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcNavigationButton.LabelText = "display navigation buttons in tab bar";
            this.lcNavigationButton.Location = new System.Drawing.Point(22, 163);
            this.lcNavigationButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcNavigationButton.Name = "lcNavigationButton";
            this.lcNavigationButton.Size = new System.Drawing.Size(460, 23);
            this.lcNavigationButton.TabIndex = 3;
            //
            // tbLanguageFile
            //
            this.tbLanguageFile.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.tbLanguageFile.Location = new System.Drawing.Point(44, 415);
            this.tbLanguageFile.Name = "tbLanguageFile";
            this.tbLanguageFile.Size = new System.Drawing.Size(393, 23);
            this.tbLanguageFile.TabIndex = 4;
            this.tbLanguageFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxesPath_KeyPress);
            //
            // lblLang
            //
            this.lblLang.AutoSize = true;
            this.lblLang.Location = new System.Drawing.Point(19, 395);
            this.lblLang.Name = "lblLang";
            this.lblLang.Size = new System.Drawing.Size(81, 15);
            this.lblLang.TabIndex = 6;
            this.lblLang.Text = "Language file:";
            //
            // optionPanelItem20
            //
            this.optionPanelItem20.Controls.Add((Control)this.cgRecentTab);
            this.optionPanelItem20.Controls.Add((Control)this.cgRecentFile);
            this.optionPanelItem20.Location = new System.Drawing.Point(181, 41);
            this.optionPanelItem20.Name = "optionPanelItem20";
            this.optionPanelItem20.Size = new System.Drawing.Size(524, 544);
            //
            // cgRecentTab
            //
            this.cgRecentTab.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cgRecentTab.Checked = true;
            this.cgRecentTab.Controls.Add((Control)this.lnRecentTab);
            this.cgRecentTab.Controls.Add((Control)this.chbRecentTabClearOnLogoff);
            this.cgRecentTab.Controls.Add((Control)this.btnClearRecentTab);
            this.cgRecentTab.Controls.Add((Control)this.lcRecentTabWhen);
            this.cgRecentTab.Location = new System.Drawing.Point(22, 21);
            this.cgRecentTab.Name = "cgRecentTab";
            this.cgRecentTab.Size = new System.Drawing.Size(480, 125);
            this.cgRecentTab.TabIndex = 6;
            this.cgRecentTab.Text = "Save tab history";
            //
            // lnRecentTab
            //
            this.lnRecentTab.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lnRecentTab.LabelText = "how many items to be cached";
            this.lnRecentTab.Location = new System.Drawing.Point(22, 31);
            this.lnRecentTab.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnRecentTab.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnRecentTab.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnRecentTab.Name = "lnRecentTab";
            this.lnRecentTab.NumericUpDownWidth = 72;
            this.lnRecentTab.Size = new System.Drawing.Size(438, 23);
            this.lnRecentTab.TabIndex = 0;
            this.lnRecentTab.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            //
            // chbRecentTabClearOnLogoff
            //
            this.chbRecentTabClearOnLogoff.AutoSize = true;
            this.chbRecentTabClearOnLogoff.Location = new System.Drawing.Point(22, 92);
            this.chbRecentTabClearOnLogoff.Name = "chbRecentTabClearOnLogoff";
            this.chbRecentTabClearOnLogoff.Size = new System.Drawing.Size(108, 19);
            this.chbRecentTabClearOnLogoff.TabIndex = 2;
            this.chbRecentTabClearOnLogoff.Text = "Clear on log off";
            this.chbRecentTabClearOnLogoff.UseVisualStyleBackColor = true;
            //
            // btnClearRecentTab
            //
            this.btnClearRecentTab.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnClearRecentTab.Location = new System.Drawing.Point(377, 92);
            this.btnClearRecentTab.Name = "btnClearRecentTab";
            this.btnClearRecentTab.Size = new System.Drawing.Size(83, 23);
            this.btnClearRecentTab.TabIndex = 3;
            this.btnClearRecentTab.Text = "clear";
            this.btnClearRecentTab.UseVisualStyleBackColor = true;
            this.btnClearRecentTab.Click += new System.EventHandler(this.btnClearRecentTab_Click);
            //
            // lcRecentTabWhen
            //
            this.lcRecentTabWhen.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcRecentTabWhen.LabelText = "Add tab to history when:";
            this.lcRecentTabWhen.Location = new System.Drawing.Point(22, 62);
            this.lcRecentTabWhen.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcRecentTabWhen.Name = "lcRecentTabWhen";
            this.lcRecentTabWhen.Size = new System.Drawing.Size(438, 23);
            this.lcRecentTabWhen.TabIndex = 1;
            //
            // cgRecentFile
            //
            this.cgRecentFile.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cgRecentFile.Checked = true;
            this.cgRecentFile.Controls.Add((Control)this.lnRecentFile_Exe);
            this.cgRecentFile.Controls.Add((Control)this.lnRecentFile);
            this.cgRecentFile.Controls.Add((Control)this.chbRecentFileClearOnLogoff);
            this.cgRecentFile.Controls.Add((Control)this.btnClearRecentFile);
            this.cgRecentFile.Controls.Add((Control)this.chbRecentFile_AppArgs);
            this.cgRecentFile.Controls.Add((Control)this.chbRecentFile_AppMenu);
            this.cgRecentFile.Location = new System.Drawing.Point(22, 152);
            this.cgRecentFile.Name = "cgRecentFile";
            this.cgRecentFile.Size = new System.Drawing.Size(480, 170);
            this.cgRecentFile.TabIndex = 7;
            this.cgRecentFile.Text = "Save recent file history";
            //
            // lnRecentFile_Exe
            //
            this.lnRecentFile_Exe.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lnRecentFile_Exe.CheckBox = true;
            this.lnRecentFile_Exe.LabelText = "save exe files separately";
            this.lnRecentFile_Exe.Location = new System.Drawing.Point(12, 107);
            this.lnRecentFile_Exe.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnRecentFile_Exe.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnRecentFile_Exe.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnRecentFile_Exe.Name = "lnRecentFile_Exe";
            this.lnRecentFile_Exe.NumericUpDownWidth = 72;
            this.lnRecentFile_Exe.Size = new System.Drawing.Size(448, 23);
            this.lnRecentFile_Exe.TabIndex = 3;
            this.lnRecentFile_Exe.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            //
            // lnRecentFile
            //
            this.lnRecentFile.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lnRecentFile.LabelText = "how many items to be cached";
            this.lnRecentFile.Location = new System.Drawing.Point(22, 31);
            this.lnRecentFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnRecentFile.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnRecentFile.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnRecentFile.Name = "lnRecentFile";
            this.lnRecentFile.NumericUpDownWidth = 72;
            this.lnRecentFile.Size = new System.Drawing.Size(438, 23);
            this.lnRecentFile.TabIndex = 0;
            this.lnRecentFile.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            //
            // chbRecentFileClearOnLogoff
            //
            this.chbRecentFileClearOnLogoff.AutoSize = true;
            this.chbRecentFileClearOnLogoff.Location = new System.Drawing.Point(22, 136);
            this.chbRecentFileClearOnLogoff.Name = "chbRecentFileClearOnLogoff";
            this.chbRecentFileClearOnLogoff.Size = new System.Drawing.Size(108, 19);
            this.chbRecentFileClearOnLogoff.TabIndex = 4;
            this.chbRecentFileClearOnLogoff.Text = "Clear on log off";
            this.chbRecentFileClearOnLogoff.UseVisualStyleBackColor = true;
            //
            // btnClearRecentFile
            //
            this.btnClearRecentFile.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnClearRecentFile.Location = new System.Drawing.Point(377, 137);
            this.btnClearRecentFile.Name = "btnClearRecentFile";
            this.btnClearRecentFile.Size = new System.Drawing.Size(83, 23);
            this.btnClearRecentFile.TabIndex = 5;
            this.btnClearRecentFile.Text = "Clear";
            this.btnClearRecentFile.UseVisualStyleBackColor = true;
            this.btnClearRecentFile.Click += new System.EventHandler(this.btnClearRecentFile_Click);
            //
            // chbRecentFile_AppArgs
            //
            this.chbRecentFile_AppArgs.AutoSize = true;
            this.chbRecentFile_AppArgs.Location = new System.Drawing.Point(22, 86);
            this.chbRecentFile_AppArgs.Name = "chbRecentFile_AppArgs";
            this.chbRecentFile_AppArgs.Size = new System.Drawing.Size(180, 19);
            this.chbRecentFile_AppArgs.TabIndex = 2;
            this.chbRecentFile_AppArgs.Text = "save with arguments and etc.";
            this.chbRecentFile_AppArgs.UseVisualStyleBackColor = true;
            //
            // chbRecentFile_AppMenu
            //
            this.chbRecentFile_AppMenu.AutoSize = true;
            this.chbRecentFile_AppMenu.Location = new System.Drawing.Point(22, 61);
            this.chbRecentFile_AppMenu.Name = "chbRecentFile_AppMenu";
            this.chbRecentFile_AppMenu.Size = new System.Drawing.Size(212, 19);
            this.chbRecentFile_AppMenu.TabIndex = 1;
            this.chbRecentFile_AppMenu.Text = "save for application launcher menu";
            this.chbRecentFile_AppMenu.UseVisualStyleBackColor = true;
            //
            // optionPanelItem2
            //
            this.optionPanelItem2.Controls.Add((Control)this.lnTabAnimationFactor);
            this.optionPanelItem2.Controls.Add((Control)this.lnTabDragHoverChangeDelay);
            this.optionPanelItem2.Controls.Add((Control)this.lcNewtabLoc);
            this.optionPanelItem2.Controls.Add((Control)this.cbcTabs);
            this.optionPanelItem2.Controls.Add((Control)this.lcNextActiveTabOnClose);
            this.optionPanelItem2.Controls.Add((Control)this.lcMultiRows);
            this.optionPanelItem2.Controls.Add((Control)this.lcDragHoverAction);
            this.optionPanelItem2.Controls.Add((Control)this.lcDefaultDragEffect);
            this.optionPanelItem2.Location = new System.Drawing.Point(181, 41);
            this.optionPanelItem2.Name = "optionPanelItem2";
            this.optionPanelItem2.Size = new System.Drawing.Size(524, 544);
            //
            // lnTabAnimationFactor
            //
            this.lnTabAnimationFactor.LabelText = "animation factor";
            this.lnTabAnimationFactor.Location = new System.Drawing.Point(22, 444);
            this.lnTabAnimationFactor.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabAnimationFactor.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnTabAnimationFactor.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnTabAnimationFactor.Name = "lnTabAnimationFactor";
            this.lnTabAnimationFactor.NumericUpDownWidth = 72;
            this.lnTabAnimationFactor.Size = new System.Drawing.Size(460, 23);
            this.lnTabAnimationFactor.TabIndex = 7;
            this.lnTabAnimationFactor.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            //
            // lnTabDragHoverChangeDelay
            //
            this.lnTabDragHoverChangeDelay.LabelText = "activation delay";
            this.lnTabDragHoverChangeDelay.Location = new System.Drawing.Point(22, 413);
            this.lnTabDragHoverChangeDelay.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabDragHoverChangeDelay.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.lnTabDragHoverChangeDelay.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.lnTabDragHoverChangeDelay.Name = "lnTabDragHoverChangeDelay";
            this.lnTabDragHoverChangeDelay.NumericUpDownWidth = 72;
            this.lnTabDragHoverChangeDelay.Size = new System.Drawing.Size(460, 23);
            this.lnTabDragHoverChangeDelay.TabIndex = 6;
            this.lnTabDragHoverChangeDelay.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            //
            // lcNewtabLoc
            //
            this.lcNewtabLoc.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcNewtabLoc.ComboBoxWidth = 200;
            this.lcNewtabLoc.LabelText = "new tab location";
            this.lcNewtabLoc.Location = new System.Drawing.Point(22, 21);
            this.lcNewtabLoc.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcNewtabLoc.Name = "lcNewtabLoc";
            this.lcNewtabLoc.Size = new System.Drawing.Size(460, 23);
            this.lcNewtabLoc.TabIndex = 0;
            //
            // cbcTabs
            //
            this.cbcTabs.AlternateColor = System.Drawing.Color.FromArgb(246, 250, 255);
            this.cbcTabs.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.cbcTabs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cbcTabs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbcTabs.ItemHeight = 21;
            this.cbcTabs.Location = new System.Drawing.Point(22, 175);
            this.cbcTabs.Name = "cbcTabs";
            this.cbcTabs.Size = new System.Drawing.Size(458, 231);
            this.cbcTabs.TabIndex = 5;
            //
            // lcNextActiveTabOnClose
            //
            this.lcNextActiveTabOnClose.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcNextActiveTabOnClose.ComboBoxWidth = 200;
            this.lcNextActiveTabOnClose.LabelText = "after tab is closed, activate:";
            this.lcNextActiveTabOnClose.Location = new System.Drawing.Point(22, 52);
            this.lcNextActiveTabOnClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcNextActiveTabOnClose.Name = "lcNextActiveTabOnClose";
            this.lcNextActiveTabOnClose.Size = new System.Drawing.Size(460, 23);
            this.lcNextActiveTabOnClose.TabIndex = 1;
            //
            // lcMultiRows
            //
            this.lcMultiRows.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcMultiRows.ComboBoxWidth = 200;
            this.lcMultiRows.LabelText = "multiple row";
            this.lcMultiRows.Location = new System.Drawing.Point(22, 83);
            this.lcMultiRows.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcMultiRows.Name = "lcMultiRows";
            this.lcMultiRows.Size = new System.Drawing.Size(460, 23);
            this.lcMultiRows.TabIndex = 2;
            //
            // lcDragHoverAction
            //
            this.lcDragHoverAction.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcDragHoverAction.ComboBoxWidth = 200;
            this.lcDragHoverAction.LabelText = "action file hover wait";
            this.lcDragHoverAction.Location = new System.Drawing.Point(22, 114);
            this.lcDragHoverAction.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcDragHoverAction.Name = "lcDragHoverAction";
            this.lcDragHoverAction.Size = new System.Drawing.Size(460, 23);
            this.lcDragHoverAction.TabIndex = 3;
            //
            // lcDefaultDragEffect
            //
            this.lcDefaultDragEffect.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lcDefaultDragEffect.ComboBoxWidth = 200;
            this.lcDefaultDragEffect.LabelText = "default action for drop onto tabs";
            this.lcDefaultDragEffect.Location = new System.Drawing.Point(22, 145);
            this.lcDefaultDragEffect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcDefaultDragEffect.Name = "lcDefaultDragEffect";
            this.lcDefaultDragEffect.Size = new System.Drawing.Size(460, 23);
            this.lcDefaultDragEffect.TabIndex = 4;
            //
            // optionPanelItem3
            //
            this.optionPanelItem3.Controls.Add((Control)this.cgTabSwitcher);
            this.optionPanelItem3.Controls.Add((Control)this.gpLockedTabBehaviour);
            this.optionPanelItem3.Controls.Add((Control)this.cgTabCloseButton);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
        }
    }
}
