/*
 * Gathers the BitVectorArray.Section handles, one named field per setting, as public static fields
 * of a single internal static class, together with two nested four-member enums. There are no
 * methods and no initializers, so the class only declares storage: each field holds its type's
 * default until assigned. The fields are not readonly, so any code in the assembly can read or
 * replace them at any time, with no locking. Being static, one set serves the whole application
 * domain. The names fall into families by prefix and suffix, and several families repeat one
 * setting per bar, view or modifier key.
 */
using System;
using BitVectors;

namespace PritaNix {
    /// <summary>
    /// As a static class it cannot be instantiated or derived from, and as an internal one its
    /// public fields are visible only within this assembly. Access goes straight to a field, as in
    /// Scts.ShowTooltip, with no property or check in between.
    /// </summary>
    internal static class Scts {
        /// <summary>
        /// Each line declares one independent field, and access by name does not depend on where a
        /// field is declared, so the families below are grouped by name only.
        /// </summary>
        public static BitVectorArray.Section ShowTooltip;
        /// <summary>
        /// With neither a message nor the error flag, Obsolete makes each use of ShowMenuBar
        /// compile with a warning instead of failing, so it can still be read and assigned. It is
        /// the only member here with the attribute: the Deprecated_01 to Deprecated_09 fields and
        /// the two _Deprecated fields further down compile without any warning.
        /// </summary>
        [Obsolete]
        public static BitVectorArray.Section ShowMenuBar;
        public static BitVectorArray.Section ShowTabSwitcher;
        public static BitVectorArray.Section TabSwitcherAero;
        public static BitVectorArray.Section ShowNavigationButtons;
        public static BitVectorArray.Section MultiRow;
        public static BitVectorArray.Section MenuRenderer;
        public static BitVectorArray.Section MenuRendererEx;
        public static BitVectorArray.Section CheckUpdate;
        public static BitVectorArray.Section CheckUpdateNoBeta;
        public static BitVectorArray.Section SaveSettingsAuto;
        public static BitVectorArray.Section AllowShortcutsWithoutModKeys;
        /// <summary>
        /// OptionWndSeparatedTaskButton has a namesake, HashWindowSeparatedTaskButton, among the
        /// HashWindow sections; they are separate fields, and setting one leaves the other as it
        /// was.
        /// </summary>
        public static BitVectorArray.Section OptionWndSeparatedTaskButton;
        public static BitVectorArray.Section DetailTooltip;
        public static BitVectorArray.Section DetailsInStatusText;
        public static BitVectorArray.Section WaitForNetworkTimeout;
        public static BitVectorArray.Section SwapMouseXButtons;
        public static BitVectorArray.Section ReverseRTLTabBar;
        public static BitVectorArray.Section DrawVerticalExplorerBarBgColor;
        public static BitVectorArray.Section DrawHorizontalExplorerBarBgColor;
        /// <summary>
        /// Five sections start with Incremental, but only these first three and
        /// IncrementalSearchOnMenuDisabled, declared apart among the SubDir sections, start with
        /// IncrementalSearch. IncrementalNoUseIFilterPlgin omits the Search part, so a search on
        /// the longer prefix finds four of the five.
        /// </summary>
        public static BitVectorArray.Section IncrementalSearch;
        public static BitVectorArray.Section IncrementalSearchPartialMatch;
        public static BitVectorArray.Section IncrementalSearchLoop;
        public static BitVectorArray.Section IncrementalNoUseIFilterPlgin;
        public static BitVectorArray.Section LogFileOperations;
        public static BitVectorArray.Section IconEnlargeDotByDot;
        public static BitVectorArray.Section MonotoneBuiltinButtonBmp;
        public static BitVectorArray.Section AllowThirdPartyPlugin;
        public static BitVectorArray.Section ActivateNewTab;
        public static BitVectorArray.Section ActivateTabBarOnRequired;
        public static BitVectorArray.Section NoSameTab;
        public static BitVectorArray.Section AllowSameTabIfDropped;
        public static BitVectorArray.Section NewTabLocation;
        public static BitVectorArray.Section NextActiveTab;
        public static BitVectorArray.Section RestoreTabs;
        public static BitVectorArray.Section RestoreLockedTabs;
        public static BitVectorArray.Section RestoreAlways;
        public static BitVectorArray.Section LockedTabLocksWindow;
        public static BitVectorArray.Section LockedTabPreventsSelectionChange;
        public static BitVectorArray.Section LockedTabCanNotNavigate;
        /// <summary>
        /// These five drag and drop sections mix a positive name (TabIsDropTarget) with negated
        /// ones (TabIsNotDragSource, TabBarIsNotDropTatget and the rest), so the sense of each has
        /// to be read from its own name rather than assumed from its neighbours.
        /// </summary>
        public static BitVectorArray.Section TabIsNotDragSource;
        public static BitVectorArray.Section TabIsDropTarget;
        public static BitVectorArray.Section TabIsNotDragSourceToTab;
        public static BitVectorArray.Section TabIsNotDragSourceToBar;
        public static BitVectorArray.Section TabBarIsNotDropTatget;
        public static BitVectorArray.Section TabDragDropCreateWindow;
        public static BitVectorArray.Section CloseTabOnSeparated;
        public static BitVectorArray.Section TabAutoSuffix;
        /// <summary>
        /// UseDefaultTab and NoCloseDefaultTab carry no view suffix; the ExtraView run further down
        /// declares its own 2nd and 3rd versions, such as ExtraViewNoCloseDefaultTab2nd and
        /// ExtraViewDefaultTabOnClose3rd, each a distinct field.
        /// </summary>
        public static BitVectorArray.Section UseDefaultTab;
        public static BitVectorArray.Section NoCloseDefaultTab;
        public static BitVectorArray.Section NoWheelTabChange;
        public static BitVectorArray.Section TabWheelWithRightBtn;
        public static BitVectorArray.Section TabAnimation;
        public static BitVectorArray.Section CloseFailedTab;
        public static BitVectorArray.Section PlusButtonOnTabBar;
        public static BitVectorArray.Section TabDragHoverAction;
        public static BitVectorArray.Section TabDefaultDropEffect;
        public static BitVectorArray.Section TopTabBarStayAboveDefaultView;
        public static BitVectorArray.Section CaptureWindow;
        public static BitVectorArray.Section CaptureWindowByShellExeHook;
        public static BitVectorArray.Section NoCaptureWinKeyAndE;
        public static BitVectorArray.Section LockWindowSize;
        public static BitVectorArray.Section SaveWindowTransparency;
        public static BitVectorArray.Section SendWindowToTrayOnMinimize;
        public static BitVectorArray.Section ResizeWindowOnRowCountChange;
        public static BitVectorArray.Section SaveExplorerTopMost;
        public static BitVectorArray.Section ExplorerTopMost;
        public static BitVectorArray.Section DisableWindowHorizontalMaximize;
        /// <summary>
        /// This field, MoveCaptorWindow and NoCaptureDesktop each have a Desktop_-prefixed twin in
        /// the Desktop run. The twins are distinct fields, so assigning one does not change the
        /// other.
        /// </summary>
        public static BitVectorArray.Section OpenFolderInCurrentMonitor;
        public static BitVectorArray.Section MoveCaptorWindow;
        public static BitVectorArray.Section FocusOnStartUp;
        public static BitVectorArray.Section CapturingView;
        public static BitVectorArray.Section NoCaptureDesktop;
        public static BitVectorArray.Section HowToCaptureVirtualDesktop;
        public static BitVectorArray.Section ViewHorizontalScroll;
        public static BitVectorArray.Section ViewF2ChangeTextSelection;
        public static BitVectorArray.Section ViewCursorLoop;
        public static BitVectorArray.Section ViewScrollWithoutFocus;
        public static BitVectorArray.Section TreeScrollWithoutFocus;
        public static BitVectorArray.Section ViewBSKeyGoUp;
        /// <summary>
        /// Three section names refer to X buttons: SwapMouseXButtons near the top, this one, and
        /// ViewXBtnNoNavInAllViewShft at the end of the View run. They are declared apart and hold
        /// their values independently.
        /// </summary>
        public static BitVectorArray.Section MouseXButtonsNavigation;
        public static BitVectorArray.Section NoNameDisplayTipForDetailView;
        public static BitVectorArray.Section ViewVistaLayout;
        public static BitVectorArray.Section AlwaysColumnHeader;
        public static BitVectorArray.Section ViewNoFullRowSelect;
        public static BitVectorArray.Section ViewWatermarking;
        public static BitVectorArray.Section ViewFixWidthListColumn;
        public static BitVectorArray.Section FocusViewOnControlPanel;
        public static BitVectorArray.Section ViewDisableExtendedColor;
        public static BitVectorArray.Section ViewEnableColorShellExt;
        public static BitVectorArray.Section ViewExtClrOverwritesNTFSClr;
        public static BitVectorArray.Section ViewExtClrIgnoreRename;
        public static BitVectorArray.Section ViewSelClmnClrOverExtClrs;
        public static BitVectorArray.Section ViewSelClmnClrBlendExtClrs;
        public static BitVectorArray.Section ViewNoFocusedBorder;
        public static BitVectorArray.Section NoOriginalFocusRectangle;
        public static BitVectorArray.Section SelectedColumnUseAccentColor;
        public static BitVectorArray.Section RemoveOtherProcessLayer;
        public static BitVectorArray.Section ViewXBtnNoNavInAllViewShft;
        public static BitVectorArray.Section GroupCloseAllOnOpening;
        public static BitVectorArray.Section GroupMenuManagementItems;
        public static BitVectorArray.Section GroupContextMenuManagementItems;
        public static BitVectorArray.Section GroupStartUpIndicator;
        public static BitVectorArray.Section GroupStartUpTabLocation;
        public static BitVectorArray.Section GroupExpandSubItems;
        public static BitVectorArray.Section GroupFolderMenuForSubItems;
        public static BitVectorArray.Section GroupFileEnabled;
        public static BitVectorArray.Section GroupFileIconOverlay;
        /// <summary>
        /// The RecentTab and RecentFile runs have the same shape, five sections each ending in
        /// PerSession and Order, but they differ in the middle. The tab run has SaveRecentTabWhen
        /// and RecentTabAllowDuplication, and the file run has SaveRecentFileFromAppLauncher and
        /// SaveRecentFileExeFileSeparate.
        /// </summary>
        public static BitVectorArray.Section SaveRecentTab;
        public static BitVectorArray.Section SaveRecentTabWhen;
        public static BitVectorArray.Section RecentTabAllowDuplication;
        public static BitVectorArray.Section RecentTabPerSession;
        public static BitVectorArray.Section RecentTabOrder;
        public static BitVectorArray.Section SaveRecentFile;
        public static BitVectorArray.Section SaveRecentFileFromAppLauncher;
        public static BitVectorArray.Section SaveRecentFileExeFileSeparate;
        public static BitVectorArray.Section RecentFilePerSession;
        public static BitVectorArray.Section RecentFileOrder;
        /// <summary>
        /// Twenty Preview sections run unbroken from here. PreviewStop is followed by Text, Media
        /// and Picture variants, and PreviewSoftwareRendering by an H264OnSubMonitor variant, each
        /// a separate field. SubDirTipMenuShowPreview, in the next run, is not part of this family.
        /// </summary>
        public static BitVectorArray.Section Preview;
        public static BitVectorArray.Section PreviewShowImageDetails;
        public static BitVectorArray.Section PreviewForFileInNetwork;
        public static BitVectorArray.Section PreviewTryExifThumbnail;
        public static BitVectorArray.Section PreviewForCompressed;
        public static BitVectorArray.Section PreviewForInactiveWindow;
        public static BitVectorArray.Section PreviewNoSaveMediaPosition;
        public static BitVectorArray.Section PreviewOnScreenCorner;
        public static BitVectorArray.Section PreviewStop;
        public static BitVectorArray.Section PreviewStopText;
        public static BitVectorArray.Section PreviewStopMedia;
        public static BitVectorArray.Section PreviewStopPicture;
        public static BitVectorArray.Section PreviewFullSizeMode;
        public static BitVectorArray.Section PreviewWithShiftKeyDown;
        public static BitVectorArray.Section PreviewFullscreenMonitor;
        public static BitVectorArray.Section PreviewFullscreenInfo;
        public static BitVectorArray.Section PreviewAlwaysMaxSized;
        public static BitVectorArray.Section PreviewPlayNextOnEnd;
        public static BitVectorArray.Section PreviewSoftwareRendering;
        public static BitVectorArray.Section PreviewSoftwareRenderingH264OnSubMonitor;
        /// <summary>
        /// Thirteen SubDir sections follow, with SubDirTip and SubDirMenu names interleaved rather
        /// than grouped, so the two SubDirMenuForDropHilited sections sit between tip sections.
        /// Other names that mention SubDir sit with their own bars instead:
        /// TabSubDirMenuAreaExtended, the three CommandBar_EnableSubDirTip sections and the two
        /// VersatileBar_EnableSubDirTip ones.
        /// </summary>
        public static BitVectorArray.Section SubDirTip;
        public static BitVectorArray.Section SubDirTipMenuIncludeHiddens;
        public static BitVectorArray.Section SubDirTipMenuIncludeSystems;
        public static BitVectorArray.Section SubDirTipMenuIncludeFiles;
        public static BitVectorArray.Section SubDirTipMenuShowPreview;
        public static BitVectorArray.Section SubDirMenuForDropHilited;
        public static BitVectorArray.Section SubDirMenuForDropHilitedTab;
        public static BitVectorArray.Section SubDirTipAndMenuForCompressed;
        public static BitVectorArray.Section SubDirTipForInactiveWindow;
        public static BitVectorArray.Section SubDirTipNoGhost;
        public static BitVectorArray.Section SubDirMenuNoSortLibraray;
        public static BitVectorArray.Section SubDirMenuIgnoreCustomColors;
        public static BitVectorArray.Section SubDirMenuSort;
        public static BitVectorArray.Section IncrementalSearchOnMenuDisabled;
        public static BitVectorArray.Section HashWindowHashType;
        public static BitVectorArray.Section HashWindowShowResult;
        public static BitVectorArray.Section HashWindowTopmost;
        public static BitVectorArray.Section HashWindowFullPath;
        public static BitVectorArray.Section HashWindowClearOnClose;
        public static BitVectorArray.Section HashWindowSeparatedTaskButton;
        /// <summary>
        /// Eighteen Tab sections run from here through TabGroupColorNoApplyToMenu. TabCloseButton
        /// has three suffixed variants and TabFolderIcon has two, and TabLockIconDisableSkin reuses
        /// the DisableSkin ending of TabCloseButtonDisableSkin.
        /// </summary>
        public static BitVectorArray.Section TabSizeAuto;
        public static BitVectorArray.Section TabTextBoldActive;
        public static BitVectorArray.Section TabTextShadow;
        public static BitVectorArray.Section TabTextAlign;
        public static BitVectorArray.Section TabRenderingMode;
        public static BitVectorArray.Section TabFolderIcon;
        public static BitVectorArray.Section TabFolderIconDriveLetter;
        public static BitVectorArray.Section TabFolderIconShowMenu;
        public static BitVectorArray.Section TabSubDirMenuAreaExtended;
        public static BitVectorArray.Section TabCloseButton;
        public static BitVectorArray.Section TabCloseButtonWithAlt;
        public static BitVectorArray.Section TabCloseButtonOnHover;
        public static BitVectorArray.Section TabCloseButtonDisableSkin;
        public static BitVectorArray.Section TabLockIconDisableSkin;
        public static BitVectorArray.Section TabNumber;
        public static BitVectorArray.Section TabPaddingEnabled;
        public static BitVectorArray.Section TabGroupColor;
        public static BitVectorArray.Section TabGroupColorNoApplyToMenu;
        public static BitVectorArray.Section RebarBackgroundColor;
        public static BitVectorArray.Section RebarBackgroundImage;
        public static BitVectorArray.Section RebarBackgroundImageMode;
        public static BitVectorArray.Section DisableMenuShortcutKeyString;
        public static BitVectorArray.Section FolderTreeBackColorEnabled;
        public static BitVectorArray.Section FolderTreeForeColorEnabled;
        /// <summary>
        /// Twenty-eight Desktop_ sections run from here. Five are ordinal, First to Fifth item. Two
        /// further runs of five, the ...Expanded sections and the Desktop_Include... sections, name
        /// the same five items in the same order: Group, RecentTab, Application, RecentFile,
        /// Desktop. Each is its own field and holds its own value.
        /// </summary>
        public static BitVectorArray.Section Desktop_FirstItem;
        public static BitVectorArray.Section Desktop_SecondItem;
        public static BitVectorArray.Section Desktop_ThirdItem;
        public static BitVectorArray.Section Desktop_FourthItem;
        public static BitVectorArray.Section Desktop_FifthItem;
        public static BitVectorArray.Section Desktop_GroupExpanded;
        public static BitVectorArray.Section Desktop_RecentTabExpanded;
        public static BitVectorArray.Section Desktop_ApplicationExpanded;
        public static BitVectorArray.Section Desktop_RecentFileExpanded;
        public static BitVectorArray.Section Desktop_DesktopExpanded;
        public static BitVectorArray.Section Desktop_TaskBarDoubleClickEnabled;
        public static BitVectorArray.Section Desktop_DesktopDoubleClickEnabled;
        public static BitVectorArray.Section Desktop_LockMenu;
        public static BitVectorArray.Section Desktop_TitleBackground;
        public static BitVectorArray.Section Desktop_IncludeGroup;
        public static BitVectorArray.Section Desktop_IncludeRecentTab;
        public static BitVectorArray.Section Desktop_IncludeApplication;
        public static BitVectorArray.Section Desktop_IncludeRecentFile;
        public static BitVectorArray.Section Desktop_IncludeDesktop;
        public static BitVectorArray.Section Desktop_1ClickMenu;
        public static BitVectorArray.Section Desktop_EnbleApplicationShortcuts;
        public static BitVectorArray.Section Desktop_EnableTitleSkin;
        public static BitVectorArray.Section Desktop_1ClickMenuOnDesktop;
        public static BitVectorArray.Section Desktop_1MiddelClickMenuOnDesktop;
        public static BitVectorArray.Section Desktop_NoDesktopMenuAtAll;
        public static BitVectorArray.Section Desktop_OpenFolderInCurrentMonitor;
        public static BitVectorArray.Section Desktop_MoveCaptorWindow;
        public static BitVectorArray.Section Desktop_NoCaptureDesktop;
        public static BitVectorArray.Section BottomTabBarEnabled;
        public static BitVectorArray.Section ExplorerBarPriority;
        public static BitVectorArray.Section TabBarPriority;
        public static BitVectorArray.Section DisableManageBandLayout;
        /// <summary>
        /// Nineteen CommandBar_ sections. Frozen and EnableSubDirTip come in triples suffixed 1st,
        /// 2nd and Vrt, the same endings as SubFolderTipSource's CommandBar1st, CommandBar2nd and
        /// CommandBarVrt. ShowTextLabel leaves its first member unsuffixed, and TextImageRelation
        /// ends in Vert. The AutoHideCommandBar triple further down uses 1st, 2nd and V.
        /// </summary>
        public static BitVectorArray.Section CommandBar_LockMenu;
        public static BitVectorArray.Section CommandBar_NoStartDrag;
        public static BitVectorArray.Section CommandBar_NoDropSiblings;
        public static BitVectorArray.Section CommandBar_DefautLabelInvisibile;
        public static BitVectorArray.Section CommandBar_Option_NoPoolDropped;
        public static BitVectorArray.Section CommandBar_ShowTextLabel;
        public static BitVectorArray.Section CommandBar_ShowTextLabel2nd;
        public static BitVectorArray.Section CommandBar_ShowTextLabelVrt;
        public static BitVectorArray.Section CommandBar_TextImageRelation1st;
        public static BitVectorArray.Section CommandBar_TextImageRelation2nd;
        public static BitVectorArray.Section CommandBar_TextImageRelationVert;
        public static BitVectorArray.Section CommandBar_Frozen1st;
        public static BitVectorArray.Section CommandBar_Frozen2nd;
        public static BitVectorArray.Section CommandBar_FrozenVrt;
        public static BitVectorArray.Section CommandBar_EnableSubDirTip1st;
        public static BitVectorArray.Section CommandBar_EnableSubDirTip2nd;
        public static BitVectorArray.Section CommandBar_EnableSubDirTipVrt;
        public static BitVectorArray.Section CommandBar_VerticalEnabled;
        public static BitVectorArray.Section CommandBar_VerticalOnceEnabled;
        public static BitVectorArray.Section PlaySoundForError;
        public static BitVectorArray.Section PlaySoundOnNavigation;
        public static BitVectorArray.Section PlaySoundOnCopy;
        public static BitVectorArray.Section PlaySoundOnCut;
        public static BitVectorArray.Section PlaySoundOnPaste;
        public static BitVectorArray.Section PlaySoundOnDelete;
        public static BitVectorArray.Section PlaySoundsInAppVolume;
        public static BitVectorArray.Section PlaySoundOnShellOpComplete;
        /// <summary>
        /// Five AutoHide sections are here. Three more, AutoHideButtonBar, AutoHideHVBar and
        /// AutoHideVerticalVBar, are declared at the end of the class, apart from this run, and are
        /// separate fields.
        /// </summary>
        public static BitVectorArray.Section AutoHideTabBar;
        public static BitVectorArray.Section AutoHideCommandBar1st;
        public static BitVectorArray.Section AutoHideCommandBar2nd;
        public static BitVectorArray.Section AutoHideCommandBarV;
        public static BitVectorArray.Section AutoHideBottomTabBar;
        public static BitVectorArray.Section ExpandToolbarsMaximizedWnd;
        public static BitVectorArray.Section NoExpandToolbarsOnTabChange;
        public static BitVectorArray.Section NoAutoShowToolbars;
        public static BitVectorArray.Section ShrinkTabBarOnlyWhenSoleTab;
        public static BitVectorArray.Section ShrinkBtmBarOnlyWhenSoleTab;
        /// <summary>
        /// Most ExtraView names come in 2nd and 3rd pairs, fifteen pairs in all, each member its
        /// own field. ExtraViewPriority, ExtraViewNoKeepViewRatio and ExtraViewNotFilterButSearch
        /// have no suffix, and FocusNextViewByTabIfFocused sits inside the run without the prefix.
        /// </summary>
        public static BitVectorArray.Section ExtraViewPriority;
        public static BitVectorArray.Section ExtraViewNoDetailsPane2nd;
        public static BitVectorArray.Section ExtraViewNoDetailsPane3rd;
        public static BitVectorArray.Section ExtraViewCommandBar2nd;
        public static BitVectorArray.Section ExtraViewCommandBar3rd;
        public static BitVectorArray.Section ExtraViewBarEnabled2nd;
        public static BitVectorArray.Section ExtraViewBarEnabled3rd;
        public static BitVectorArray.Section ExtraViewNavButtons2nd;
        public static BitVectorArray.Section ExtraViewNavButtons3rd;
        public static BitVectorArray.Section ExtraViewVisibleMode2nd;
        public static BitVectorArray.Section ExtraViewVisibleMode3rd;
        public static BitVectorArray.Section ExtraViewAlwaysAddStartups2nd;
        public static BitVectorArray.Section ExtraViewAlwaysAddStartups3rd;
        public static BitVectorArray.Section ExtraViewUseStartupFolder2nd;
        public static BitVectorArray.Section ExtraViewUseStartupFolder3rd;
        public static BitVectorArray.Section ExtraViewNoTab2nd;
        public static BitVectorArray.Section ExtraViewNoTab3rd;
        public static BitVectorArray.Section ExtraViewAddressBar2nd;
        public static BitVectorArray.Section ExtraViewAddressBar3rd;
        public static BitVectorArray.Section FocusNextViewByTabIfFocused;
        public static BitVectorArray.Section ExtraViewHideBarOnLastTabClosed2nd;
        public static BitVectorArray.Section ExtraViewHideBarOnLastTabClosed3rd;
        public static BitVectorArray.Section ExtraViewNoDefaultLocation2nd;
        public static BitVectorArray.Section ExtraViewNoDefaultLocation3rd;
        public static BitVectorArray.Section ExtraViewNoKeepViewRatio;
        public static BitVectorArray.Section ExtraViewTabBarPos2nd;
        public static BitVectorArray.Section ExtraViewTabBarPos3rd;
        public static BitVectorArray.Section ExtraViewDefaultTabOnClose2nd;
        public static BitVectorArray.Section ExtraViewDefaultTabOnClose3rd;
        public static BitVectorArray.Section ExtraViewNoCloseDefaultTab2nd;
        public static BitVectorArray.Section ExtraViewNoCloseDefaultTab3rd;
        public static BitVectorArray.Section ExtraViewNotFilterButSearch;
        public static BitVectorArray.Section ExtraViewTreeVisible2nd;
        public static BitVectorArray.Section ExtraViewTreeVisible3rd;
        /// <summary>
        /// Twelve dialog sections. One is spelled NODialogForRemoveAppItem, so a case-sensitive
        /// search for the NoDialogFor prefix finds eleven of the twelve.
        /// </summary>
        public static BitVectorArray.Section NoDialogForUnknownGroup;
        public static BitVectorArray.Section NoDialogForInvalidGroupMember;
        public static BitVectorArray.Section NoDialogForEmptyGroup;
        public static BitVectorArray.Section NoDialogForEmptyGroupFile;
        public static BitVectorArray.Section NoDialogForPluginException;
        public static BitVectorArray.Section NoDialogForRemoveGroupItem;
        public static BitVectorArray.Section NODialogForRemoveAppItem;
        public static BitVectorArray.Section NoDialogForRemoveItemFromVBar;
        public static BitVectorArray.Section NoDialogForRemoveGroupSubItem;
        public static BitVectorArray.Section NoDialogForCommandButtonCreationTime;
        public static BitVectorArray.Section NoDialogForCommandButtonDelete;
        public static BitVectorArray.Section NoDialogForCommandButtonAddMany;
        public static BitVectorArray.Section DropHelperOnDesktop;
        public static BitVectorArray.Section DropHelperOnFolderView;
        public static BitVectorArray.Section DropHelperFolders;
        public static BitVectorArray.Section DropHelperLinks;
        /// <summary>
        /// Sixteen FileRenamer sections. The last four use a FileRenamerList prefix and repeat
        /// Regex, CaseSensitive and Selection, adding PreserveExt; they are separate from the three
        /// unprefixed ones near the top of the run.
        /// </summary>
        public static BitVectorArray.Section FileRenamerCaseSensitive;
        public static BitVectorArray.Section FileRenamerSelection;
        public static BitVectorArray.Section FileRenamerRegex;
        public static BitVectorArray.Section FileRenamerSubdirectory;
        public static BitVectorArray.Section FileRenamerCollision;
        public static BitVectorArray.Section FileRenamerTargets;
        public static BitVectorArray.Section FileRenamerConsecutive;
        public static BitVectorArray.Section FileRenamerConsecutiveNoPerFolder;
        public static BitVectorArray.Section FileRenamerListViewExpanded;
        public static BitVectorArray.Section FileRenamerFollowNavigation;
        public static BitVectorArray.Section FileRenamerFollowSelectionChange;
        public static BitVectorArray.Section FileRenamerTopMost;
        public static BitVectorArray.Section FileRenamerListRegex;
        public static BitVectorArray.Section FileRenamerListCaseSensitive;
        public static BitVectorArray.Section FileRenamerListPreserveExt;
        public static BitVectorArray.Section FileRenamerListSelection;
        public static BitVectorArray.Section CopyCreationTime;
        public static BitVectorArray.Section CheckHashOnFileOperation;
        public static BitVectorArray.Section ChooseTabDialogView;
        public static BitVectorArray.Section NoFolderVerbs;
        /// <summary>
        /// From here most sections come in quartets: an unsuffixed one, then Ctrl, Shft and Alt
        /// variants, in the same order as TabActionID's NK, Ctrl, Shft and Alt, whose values run 0
        /// to 3. The tab and tab bar sections each come as a double-click quartet followed by a
        /// middle-click quartet, the two gestures TabActionDblMdl calls DBL and MDL. In the first
        /// quartet the unsuffixed member is TabDoubleClicked, while the others read
        /// TabClickedWith...Key.
        /// </summary>
        public static BitVectorArray.Section TabDoubleClicked;
        public static BitVectorArray.Section TabClickedWithCtrlKey;
        public static BitVectorArray.Section TabClickedWithShftKey;
        public static BitVectorArray.Section TabClickedWithAltKey;
        public static BitVectorArray.Section TabMiddleClicked;
        public static BitVectorArray.Section TabMiddleClickedWithCtrlKey;
        public static BitVectorArray.Section TabMiddleClickedWithShftKey;
        public static BitVectorArray.Section TabMiddleClickedWithAltKey;
        public static BitVectorArray.Section TabBarDoubleClicked;
        public static BitVectorArray.Section TabBarDoubleClickedWithCtrlKey;
        public static BitVectorArray.Section TabBarDoubleClickedWithShftKey;
        public static BitVectorArray.Section TabBarDoubleClickedWithAltKey;
        public static BitVectorArray.Section TabBarMiddleClicked;
        public static BitVectorArray.Section TabBarMiddleClickedWithCtrlKey;
        public static BitVectorArray.Section TabBarMiddleClickedWithShftKey;
        public static BitVectorArray.Section TabBarMiddleClickedWithAltKey;
        /// <summary>
        /// Tree items have three quartets, for click, middle click and Enter key, with the short
        /// Ctrl, Shft and Alt suffixes in the same order as TabActionID.
        /// </summary>
        public static BitVectorArray.Section TreeItemClicked;
        public static BitVectorArray.Section TreeItemClickedCtrl;
        public static BitVectorArray.Section TreeItemClickedShft;
        public static BitVectorArray.Section TreeItemClickedAlt;
        public static BitVectorArray.Section TreeItemMiddleClicked;
        public static BitVectorArray.Section TreeItemMiddleClickedCtrl;
        public static BitVectorArray.Section TreeItemMiddleClickedShft;
        public static BitVectorArray.Section TreeItemMiddleClickedAlt;
        public static BitVectorArray.Section TreeItemEnterKeyDown;
        public static BitVectorArray.Section TreeItemEnterKeyDownCtrl;
        public static BitVectorArray.Section TreeItemEnterKeyDownShft;
        public static BitVectorArray.Section TreeItemEnterKeyDownAlt;
        /// <summary>
        /// Breadcrumbs and VersatileBarItem follow the same pattern, a click quartet followed by a
        /// middle-click quartet, eight fields apiece.
        /// </summary>
        public static BitVectorArray.Section BreadcrumbsLeftClick;
        public static BitVectorArray.Section BreadcrumbsLeftClickCtrl;
        public static BitVectorArray.Section BreadcrumbsLeftClickShft;
        public static BitVectorArray.Section BreadcrumbsLeftClickAlt;
        public static BitVectorArray.Section BreadcrumbsMiddleClick;
        public static BitVectorArray.Section BreadcrumbsMiddleClickCtrl;
        public static BitVectorArray.Section BreadcrumbsMiddleClickShft;
        public static BitVectorArray.Section BreadcrumbsMiddleClickAlt;
        public static BitVectorArray.Section VersatileBarItemClick;
        public static BitVectorArray.Section VersatileBarItemClickCtrl;
        public static BitVectorArray.Section VersatileBarItemClickShft;
        public static BitVectorArray.Section VersatileBarItemClickAlt;
        public static BitVectorArray.Section VersatileBarItemMiddleClick;
        public static BitVectorArray.Section VersatileBarItemMiddleClickCtrl;
        public static BitVectorArray.Section VersatileBarItemMiddleClickShft;
        public static BitVectorArray.Section VersatileBarItemMiddleClickAlt;
        /// <summary>
        /// WindowCloseButtonClicked and JumpListCloseExecuted are one quartet each, with no
        /// middle-click set.
        /// </summary>
        public static BitVectorArray.Section WindowCloseButtonClicked;
        public static BitVectorArray.Section WindowCloseButtonClickedCtrl;
        public static BitVectorArray.Section WindowCloseButtonClickedShft;
        public static BitVectorArray.Section WindowCloseButtonClickedAlt;
        public static BitVectorArray.Section JumpListCloseExecuted;
        public static BitVectorArray.Section JumpListCloseExecutedCtrl;
        public static BitVectorArray.Section JumpListCloseExecutedShft;
        public static BitVectorArray.Section JumpListCloseExecutedAlt;
        /// <summary>
        /// Each _Deprecated field is a separate section from the quartet with the same stem, not an
        /// alias of its unsuffixed member, and carries no Obsolete attribute.
        /// </summary>
        public static BitVectorArray.Section WindowCloseButtonClicked_Deprecated;
        public static BitVectorArray.Section JumpListCloseExecuted_Deprecated;
        /// <summary>
        /// ViewBackgroundDoubleClicked and ViewBackgroundMiddleClicked are single sections with no
        /// modifier variants. ViewIconMiddleClicked, after the group menu quartets, is likewise
        /// single.
        /// </summary>
        public static BitVectorArray.Section ViewBackgroundDoubleClicked;
        public static BitVectorArray.Section ViewBackgroundMiddleClicked;
        /// <summary>
        /// The group menu quartets list Sft before Ctl (unsuffixed, Sft, Ctl, Alt), the reverse of
        /// the Ctrl-then-Shft order that TabActionID and the quartets above use, so these cannot be
        /// matched to that enum by position alone.
        /// </summary>
        public static BitVectorArray.Section GroupMenuItemOnClicked;
        public static BitVectorArray.Section GroupMenuItemOnClickedSft;
        public static BitVectorArray.Section GroupMenuItemOnClickedCtl;
        public static BitVectorArray.Section GroupMenuItemOnClickedAlt;
        public static BitVectorArray.Section GroupMenuItemOnMiddledClicked;
        public static BitVectorArray.Section GroupMenuItemOnMiddledClickedSft;
        public static BitVectorArray.Section GroupMenuItemOnMiddledClickedCtl;
        public static BitVectorArray.Section GroupMenuItemOnMiddledClickedAlt;
        public static BitVectorArray.Section ViewIconMiddleClicked;
        /// <summary>
        /// Nine numbered Deprecated_ fields, declared like every other section here; the number is
        /// the only part of the name that tells them apart.
        /// </summary>
        public static BitVectorArray.Section Deprecated_01;
        public static BitVectorArray.Section Deprecated_02;
        public static BitVectorArray.Section Deprecated_03;
        public static BitVectorArray.Section Deprecated_04;
        public static BitVectorArray.Section Deprecated_05;
        public static BitVectorArray.Section Deprecated_06;
        public static BitVectorArray.Section Deprecated_07;
        public static BitVectorArray.Section Deprecated_08;
        public static BitVectorArray.Section Deprecated_09;
        /// <summary>
        /// VersatileBar_IconSize has H and V variants, matching the H and V pairs among the
        /// VersatileBar_ sections at the end of the class, while VersatileBar_HideCloseButton and
        /// ButtonBar_LargeButton have none.
        /// </summary>
        public static BitVectorArray.Section ButtonBar_LargeButton;
        public static BitVectorArray.Section VersatileBar_IconSizeH;
        public static BitVectorArray.Section VersatileBar_IconSizeV;
        public static BitVectorArray.Section VersatileBar_HideCloseButton;
            /// <summary>
        /// Sections read by the second option dialog and the versatile bar, declared last so that
        /// the sections above keep their places.
        /// </summary>
        public static BitVectorArray.Section RemoveTabOnCreateWindow;
        /// <summary>
        /// ViewRowStripesOdd and ViewRowStripesEven share the View prefix but are declared here
        /// rather than in the View run.
        /// </summary>
        public static BitVectorArray.Section ViewRowStripesOdd;
        public static BitVectorArray.Section ViewRowStripesEven;
        public static BitVectorArray.Section BottomTabBarDrawBackColor;
        /// <summary>
        /// AutoHideButtonBar, AutoHideHVBar and AutoHideVerticalVBar extend the AutoHide names of
        /// the earlier run, and NoHideToolbarsOnStart sits beside them.
        /// </summary>
        public static BitVectorArray.Section AutoHideButtonBar;
        public static BitVectorArray.Section AutoHideHVBar;
        public static BitVectorArray.Section AutoHideVerticalVBar;
        public static BitVectorArray.Section NoHideToolbarsOnStart;
        /// <summary>
        /// VersatileBar_OnceEnabled and VersatileBar_VerticalEnabled mirror
        /// CommandBar_VerticalOnceEnabled and CommandBar_VerticalEnabled, in the opposite order and
        /// with Vertical dropped from the first name.
        /// </summary>
        public static BitVectorArray.Section VersatileBar_OnceEnabled;
        public static BitVectorArray.Section VersatileBar_VerticalEnabled;
        public static BitVectorArray.Section VersatileBar_DrawBackgroundV;
        /// <summary>
        /// TextImageRelaton, LockItems and EnableSubDirTip each come as an H and a V field, while
        /// the CommandBar_ versions use 1st, 2nd and Vrt or Vert, so code that maps one family onto
        /// the other has to translate the suffixes.
        /// </summary>
        public static BitVectorArray.Section VersatileBar_TextImageRelatonH;
        public static BitVectorArray.Section VersatileBar_TextImageRelatonV;
        public static BitVectorArray.Section VersatileBar_LockItemsH;
        public static BitVectorArray.Section VersatileBar_LockItemsV;
        public static BitVectorArray.Section VersatileBar_EnableSubDirTipH;
        public static BitVectorArray.Section VersatileBar_EnableSubDirTipV;
        /// <summary>
        /// VersatileBar_NoStartDrag and VersatileBar_NoDropSiblings repeat the names of
        /// CommandBar_NoStartDrag and CommandBar_NoDropSiblings and, unlike the pairs just above,
        /// have no H or V split.
        /// </summary>
        public static BitVectorArray.Section VersatileBar_NoStartDrag;
        public static BitVectorArray.Section VersatileBar_NoDropSiblings;

        /// <summary>
        /// Row (modifier key) and column (gesture) of the option dialog's tab action table.
        /// </summary>
        public enum TabActionID { NK, Ctrl, Shft, Alt }
        /// <summary>
        /// Default numbering makes DBL 0, MDL 1, Empty_DBL 2 and Empty_MDL 3, the same 0 to 3 range
        /// as TabActionID. Inserting or reordering a member in either enum changes the integer that
        /// every later member casts to.
        /// </summary>
        public enum TabActionDblMdl { DBL, MDL, Empty_DBL, Empty_MDL }
    }
}
