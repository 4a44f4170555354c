/*
 * Copies every option shown in the settings dialog into the shared Config store and a few static
 * managers, then persists them under a key in the current user's registry hive. SaveSettings reads
 * the controls section by section and turns check boxes, combo indexes and numeric boxes into
 * Config values, sometimes inverting a box or folding several boxes into one number. It then
 * records whether the language file and the toolbar color setting changed, passes a registry key
 * to the tree, plugin, shortcut, auto-save and preview-extension savers, and finally calls
 * WriteRegistry. WriteRegistry is static and writes Config plus the values that need their own
 * encoding, such as packed offsets, byte margins and optional fonts. CreateUniqueName gives a tree
 * node a label that no sibling already uses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Hashtable = System.Collections.Hashtable;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog2 : Form {
        #region ApplyChange

        /// <summary>
        /// Save all settings.
        /// </summary>
        private void SaveSettings(bool fApply) {
            //General
            Config.Set(Scts.ShowTooltip, cgShowTooltip.Checked);
            // Each Config.Set call here only stores the current control state under its Scts key;
            // nothing reaches the registry until the helper calls and WriteRegistry at the end of
            // this method.
            Config.Set(Scts.DetailTooltip, chbDetailTooltip.Checked);
            Config.Set(Scts.DetailsInStatusText, chbDetailsInStatusbar.Checked);
            Config.Set(Scts.MouseXButtonsNavigation, chbX1X2.Checked);
            Config.Set(Scts.SwapMouseXButtons, chbSwapXButtons.Checked);
            Config.SetComboBoxIndex(Scts.ShowNavigationButtons, lcNavigationButton.SelectedIndex);

            // Save Recent Tab(s)
            Config.Set(Scts.SaveRecentTab, cgRecentTab.Checked);
            // The recent-tab limit goes straight into the static RecentTabManager rather than into
            // Config, and WriteRegistry later reads it back from there as RecentTabMax; the cast
            // from the numeric box's decimal value drops any fraction.
            RecentTabManager.MaxCapacity = (int)lnRecentTab.Value;
            Config.Set(Scts.SaveRecentTabWhen, lcRecentTabWhen.SelectedIndex);
            Config.Set(Scts.RecentTabPerSession, chbRecentTabClearOnLogoff.Checked);

            // Save Recent File(s)
            Config.Set(Scts.SaveRecentFile, cgRecentFile.Checked ? 1 : 0);
            RecentFileManager.MaxCapacity = (int)lnRecentFile.Value;
            // Two check boxes fold into one three-state value: 0 when the app-menu box is clear
            // (the args box is then ignored), 1 when only the app-menu box is checked, and 2 when
            // both are checked.
            Config.Set(Scts.SaveRecentFileFromAppLauncher,
                !chbRecentFile_AppMenu.Checked ? 0 :
                !chbRecentFile_AppArgs.Checked ? 1 : 2);
            Config.Set(Scts.SaveRecentFileExeFileSeparate, lnRecentFile_Exe.Checked ? 1 : 0);
            // The limit is read from the same lnRecentFile_Exe control whose Checked state is
            // stored just above, so the number is saved even when that option is turned off.
            RecentFileManager.ExeMaxCapacity = (int)lnRecentFile_Exe.Value;

            // Language
            if (File.Exists(tbLanguageFile.Text)) {
                Config.Path_LanguageFile = tbLanguageFile.Text;
            }
            else {
                Config.Path_LanguageFile = string.Empty;
            }

            //Tab
            Config.Set(Scts.NewTabLocation, lcNewtabLoc.SelectedIndex);
            Config.Set(Scts.NextActiveTab, lcNextActiveTabOnClose.SelectedIndex);
            Config.SetComboBoxIndex(Scts.MultiRow, lcMultiRows.SelectedIndex);
            Config.Set(Scts.TabDragHoverAction, lcDragHoverAction.SelectedIndex);
            Config.Set(Scts.TabDefaultDropEffect, lcDefaultDragEffect.SelectedIndex);
            // cbcTabs is read by position, so each index used here must match the order of items
            // in that check list.
            Config.Set(Scts.TabIsDropTarget, cbcTabs[0]);
            Config.Set(Scts.TabIsNotDragSourceToTab, cbcTabs[1]);
            Config.Set(Scts.TabIsNotDragSourceToBar, cbcTabs[2]);
            Config.Set(Scts.ActivateNewTab, cbcTabs[3]);
            Config.Set(Scts.NoSameTab, cbcTabs[4]);
            Config.Set(Scts.AllowSameTabIfDropped, cbcTabs[5]);
            Config.Set(Scts.TabNumber, cbcTabs[6]);
            Config.Set(Scts.TabAutoSuffix, cbcTabs[7]);
            Config.Set(Scts.RemoveTabOnCreateWindow, cbcTabs[8]);
            // The box states the positive option (wheel switching allowed), while the key is
            // phrased as NoWheelTabChange, hence the negation; the same pattern recurs with
            // ShowMenuBar, RestoreAlways and the other negated keys below.
            Config.Set(Scts.NoWheelTabChange, !cbcTabs[9]);
            Config.Set(Scts.TabAnimation, cbcTabs[10]);
            Config.Set(Scts.TabCloseButton, cgTabCloseButton.Checked);
            Config.Set(Scts.TabCloseButtonWithAlt, cbcTabCloseButtons[0]);
            Config.Set(Scts.TabCloseButtonOnHover, cbcTabCloseButtons[1]);
            Config.Set(Scts.TabFolderIcon, cgTabFolderIcon.Checked);
            Config.Set(Scts.TabFolderIconShowMenu, cbcTabIcons[0]);
            Config.Set(Scts.TabSubDirMenuAreaExtended, cbcTabIcons[1]);
            Config.Set(Scts.TabFolderIconDriveLetter, cbcTabIcons[2]);
            Config.Set(Scts.LockedTabPreventsSelectionChange, cbcLockedTabBehaviors[0]);
            Config.Set(Scts.LockedTabCanNotNavigate, cbcLockedTabBehaviors[1]);
            Config.Set(Scts.LockedTabLocksWindow, cbcLockedTabBehaviors[2]);
            Config.HoverTabChangeDelay = (int)lnTabDragHoverChangeDelay.Value;
            Config.TabAnimationFactor = (int)lnTabAnimationFactor.Value;


            //Window
            Config.Set(Scts.CaptureWindow, cbcWindow[0]);
            Config.Set(Scts.SendWindowToTrayOnMinimize, cbcWindow[1]);
            Config.Set(Scts.LockWindowSize, cbcWindow[2]);
            Config.Set(Scts.SaveWindowTransparency, cbcWindow[3]);
            Config.Set(Scts.SaveExplorerTopMost, cbcWindow[4]);
            Config.Set(Scts.ShowMenuBar, !cbcWindow[5]);
            Config.Set(Scts.ResizeWindowOnRowCountChange, cbcWindow[6]);
            Config.Set(Scts.DisableWindowHorizontalMaximize, !cbcWindow[7]);

            // Restore tabs in new window.
            Config.Set(Scts.RestoreTabs, cgRestoreTabInNewWnd.Checked);
            Config.Set(Scts.RestoreLockedTabs, cbcRestoreTabs[0]);
            Config.Set(Scts.RestoreAlways, !cbcRestoreTabs[1]);

            // Default tab
            Config.Set(Scts.UseDefaultTab, cgDefaultTab.Checked);
            // The tag is used only when the text box is non-empty and the tag is a byte array that
            // ShellMethods.IsIDLNullOrEmpty does not report as null or empty; the as cast yields
            // null for any other tag type, so clearing the text discards whatever tag remains.
            if ((tbDefaultTabLoc.Text.Length > 0) && !ShellMethods.IsIDLNullOrEmpty(tbDefaultTabLoc.Tag as Byte[])) {
                Config.DefaultTabLocation = tbDefaultTabLoc.Tag as Byte[];
            }
            else {
                // The fallback is a two-byte zero buffer rather than null, so DefaultTabLocation
                // always holds a byte array for WriteRegistry to pass to RegistryKey.SetValue,
                // which rejects null.
                var buf = new Byte[2] { 0, 0 };
                Config.DefaultTabLocation = buf;
            }
            Config.Set(Scts.NoCloseDefaultTab, this.chbDoNotCloseDefaultTab.Checked);

            // Alt + Tab
            Config.Set(Scts.ShowTabSwitcher, cgTabSwitcher.Checked);
            Config.Set(Scts.TabSwitcherAero, chbTabSwitcherAero.Checked);

            //Function
            int i;
            // The combo boxes show only the modifier row selected in tabControlTabAction, so their
            // current indexes are copied into that row of tabActionValues first, and the matrix
            // holds the visible page's latest choices before the reads below.
            for (i = 0; i < comboBoxesTabAction.Length; i++) {
                tabActionValues[tabControlTabAction.SelectedIndex, i] = comboBoxesTabAction[i].SelectedIndex;
            }

            // tabActionValues is indexed [row, column], with rows NK, Ctrl, Shft and Alt and
            // columns DBL, MDL, Empty_DBL and Empty_MDL; for example, row Ctrl with column MDL
            // feeds TabMiddleClickedWithCtrlKey.
            Config.SetComboBoxIndex(Scts.TabDoubleClicked,
                tabActionValues[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.DBL]);
            Config.SetComboBoxIndex(Scts.TabMiddleClicked,
                tabActionValues[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.MDL]);
            Config.SetComboBoxIndex(Scts.TabBarDoubleClicked,
                tabActionValues[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.Empty_DBL]);
            Config.SetComboBoxIndex(Scts.TabBarMiddleClicked,
                tabActionValues[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.Empty_MDL]);

            // For the modifier rows, the DBL column feeds keys named TabClickedWith..., so the
            // first column maps to a plain-click key there, not to a double-click key as in the NK
            // row above.
            Config.SetComboBoxIndex(Scts.TabClickedWithCtrlKey,
                tabActionValues[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.DBL]);
            Config.SetComboBoxIndex(Scts.TabMiddleClickedWithCtrlKey,
                tabActionValues[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.MDL]);
            Config.SetComboBoxIndex(Scts.TabBarDoubleClickedWithCtrlKey,
                tabActionValues[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.Empty_DBL]);
            Config.SetComboBoxIndex(Scts.TabBarMiddleClickedWithCtrlKey,
                tabActionValues[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.Empty_MDL]);


            Config.SetComboBoxIndex(Scts.TabClickedWithShftKey,
                tabActionValues[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.DBL]);
            Config.SetComboBoxIndex(Scts.TabMiddleClickedWithShftKey,
                tabActionValues[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.MDL]);
            Config.SetComboBoxIndex(Scts.TabBarDoubleClickedWithShftKey,
                tabActionValues[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.Empty_DBL]);
            Config.SetComboBoxIndex(Scts.TabBarMiddleClickedWithShftKey,
                tabActionValues[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.Empty_MDL]);


            Config.SetComboBoxIndex(Scts.TabClickedWithAltKey,
                tabActionValues[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.DBL]);
            Config.SetComboBoxIndex(Scts.TabMiddleClickedWithAltKey,
                tabActionValues[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.MDL]);
            Config.SetComboBoxIndex(Scts.TabBarDoubleClickedWithAltKey,
                tabActionValues[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.Empty_DBL]);
            Config.SetComboBoxIndex(Scts.TabBarMiddleClickedWithAltKey,
                tabActionValues[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.Empty_MDL]);

            // barActionStrs uses the same [row, column] indexing, but only its DBL and MDL columns
            // are read; these strings are held in Config properties and written by WriteRegistry
            // under the TabBar...Clicked value names with C, S and A suffixes.
            Config.BarDblClickAction = barActionStrs[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.DBL];
            Config.BarMdlClickAction = barActionStrs[(int)Scts.TabActionID.NK, (int)Scts.TabActionDblMdl.MDL];
            Config.BarDblClickAction_Ctrl = barActionStrs[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.DBL];
            Config.BarMdlClickAction_Ctrl = barActionStrs[(int)Scts.TabActionID.Ctrl, (int)Scts.TabActionDblMdl.MDL];
            Config.BarDblClickAction_Shft = barActionStrs[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.DBL];
            Config.BarMdlClickAction_Shft = barActionStrs[(int)Scts.TabActionID.Shft, (int)Scts.TabActionDblMdl.MDL];
            Config.BarDblClickAction_Alt = barActionStrs[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.DBL];
            Config.BarMdlClickAction_Alt = barActionStrs[(int)Scts.TabActionID.Alt, (int)Scts.TabActionDblMdl.MDL];

            Config.SetComboBoxIndex(Scts.ViewIconMiddleClicked, lcViewIconMiddleClicked.SelectedIndex);
            Config.SetComboBoxIndex(Scts.ViewBackgroundDoubleClicked, lcViewDoubleClicked.SelectedIndex);
            Config.SetComboBoxIndex(Scts.ViewBackgroundMiddleClicked, lcViewMiddleClicked.SelectedIndex);
            Config.Set(Scts.TreeItemClicked, lcTreeClicked.SelectedIndex);
            Config.Set(Scts.TreeItemMiddleClicked, lcTreeMiddleClicked.SelectedIndex);
            Config.Set(Scts.WindowCloseButtonClicked, lcWndCloseButton.SelectedIndex);
            Config.Set(Scts.JumpListCloseExecuted, lcJumpListClose.SelectedIndex);

            //tool bar
            Config.Set(Scts.AutoHideTabBar, cbcAutoShrinkToolbars[0]);
            Config.Set(Scts.AutoHideBottomTabBar, cbcAutoShrinkToolbars[1]);
            Config.Set(Scts.AutoHideButtonBar, cbcAutoShrinkToolbars[2]);
            Config.Set(Scts.AutoHideHVBar, cbcAutoShrinkToolbars[3]);
            Config.Set(Scts.AutoHideVerticalVBar, cbcAutoShrinkToolbars[4]);
            // Boxes 0 and 3 of cbcShrinkToolbarOpts state the positive option while their keys are
            // phrased with No..., so they are negated; boxes 1 and 2 are stored as they stand.
            Config.Set(Scts.NoExpandToolbarsOnTabChange, !cbcShrinkToolbarOpts[0]);
            Config.Set(Scts.ExpandToolbarsMaximizedWnd, cbcShrinkToolbarOpts[1]);
            Config.Set(Scts.NoAutoShowToolbars, cbcShrinkToolbarOpts[2]);
            Config.Set(Scts.NoHideToolbarsOnStart, !cbcShrinkToolbarOpts[3]);
            Config.AutoHideToolbarDelay = (int)lnToolbarAutoHideDelay.Value;
            Config.AutoShowToolbarDelay = (int)lnToolbarAutoExpandDelay.Value;

            Config.Set(Scts.ExplorerBarPriority, cbcToolbarOptions[0]);

            // Folder View
            Config.Set(Scts.ViewBSKeyGoUp, cbcFolderView[0]);
            Config.Set(Scts.ViewCursorLoop, cbcFolderView[1]);
            Config.Set(Scts.ViewF2ChangeTextSelection, cbcFolderView[2]);
            Config.Set(Scts.ViewHorizontalScroll, cbcFolderView[3]);
            Config.Set(Scts.ViewScrollWithoutFocus, cbcFolderView[4]);
            Config.Set(Scts.TreeScrollWithoutFocus, cbcFolderView[5]);
            Config.Set(Scts.NoNameDisplayTipForDetailView, !cbcFolderView[6]);
            Config.Set(Scts.ViewVistaLayout, this.cgCompatListView.Checked);

            // Folder View - compatible ListView
            Config.Set(Scts.ViewNoFullRowSelect, cbcCompatListView[0]);
            Config.Set(Scts.AlwaysColumnHeader, cbcCompatListView[1]);
            Config.Set(Scts.ViewWatermarking, cbcCompatListView[2]);

            Config.Set(Scts.ViewRowStripesOdd, cgViewStripesOdd.Checked);
            Config.Set(Scts.ViewRowStripesEven, cgViewStripesEven.Checked);
            // Row colors come from the sample panel's properties rather than from separate
            // buttons, so the saved colors are whatever that panel currently holds.
            Config.ViewRowColorOdd = sampleListViewPanel1.OddColor;
            Config.ViewRowTextColorOdd = sampleListViewPanel1.OddTextColor;
            Config.ViewRowColorEven = sampleListViewPanel1.EvenColor;
            Config.ViewRowTextColorEven = sampleListViewPanel1.EvenTextColor;
            // lcViewColWidthForList supplies both a Checked flag and a Value, so this one control
            // sets both the on/off key and the column width.
            Config.Set(Scts.ViewFixWidthListColumn, lcViewColWidthForList.Checked);
            Config.ViewColumnWidthList = (int)lcViewColWidthForList.Value;


            // Tab Appearance
            Config.Set(Scts.TabSizeAuto, lcTabSizeMode.SelectedIndex);
            Config.TabWidth = (int)lnTabWidth.Value;
            Config.TabHeight = (int)lnTabHeight.Value;
            Config.MaxTabWidth = (int)lnTabWidthMax.Value;
            Config.MinTabWidth = (int)lnTabWidthMin.Value;
            Config.Set(Scts.TabTextAlign, lcTabTextAlignment.SelectedIndex);
            // Text and shadow colors are read from the buttons' ForeColor, whereas the toolbar and
            // bar colors further down are read from BackColor.
            Config.TabTextActiveColor = btnActTxtClr.ForeColor;
            Config.TabTextInactiveColor = btnInactTxtClr.ForeColor;
            Config.Set(Scts.TabTextShadow, cgTabShadowClr.Checked);
            Config.TabTextShadowActiveColor = btnShadowAct.ForeColor;
            Config.TabTextShadowInactiveColor = btnShadowIna.ForeColor;
            Config.Set(Scts.TabTextBoldActive, chbBoldActv.Checked);
            Config.Set(Scts.TabRenderingMode, lcTabDrawMode.SelectedIndex);
            Config.Path_TabImage = tbTabImagePath.Text;
            // The Padding arguments are in left, top, right, bottom order; WriteRegistry later
            // stores each side as a single byte.
            Config.TabImageSizingMargin = new Padding((int)nudSizingMarginL.Value, (int)nudSizingMarginT.Value,
                                                      (int)nudSizingMarginR.Value, (int)nudSizingMarginB.Value);
            Config.TabHiliteColor = btnChooseClassicHiliteColor.ForeColor;
            Config.TabTextOffset = new Point((int)lnTabTextOffsetX.Value, (int)nudTabTextOffsetY.Value);
            // A tab font equal to Control.DefaultFont is saved as a null name and a zero size;
            // WriteRegistry treats either of these as meaning no custom font and deletes the
            // TabFont values.
            if (!btnChooseTabFont.Font.Equals(Control.DefaultFont)) {
                Config.TabFontName = btnChooseTabFont.Font.Name;
                Config.TabFontSize = btnChooseTabFont.Font.SizeInPoints;
            }
            else {
                Config.TabFontName = null;
                Config.TabFontSize = 0.0f;
            }

            // Toolbar
            Config.Set(Scts.RebarBackgroundColor, cgToolBarColor.Checked);
            // Each bar color is stored regardless of whether its enabling check box is on, so the
            // color and its on/off key are saved independently.
            Config.RebarBackgroundColor = btnChooseToolbarColor.BackColor;
            Config.Set(Scts.VersatileBar_DrawBackgroundV, cgVerticalBarColor.Checked);
            Config.ExplorerBarVertBGColor = btnVertVBarBGColor.BackColor;
            Config.Set(Scts.BottomTabBarDrawBackColor, cgBottomBarColor.Checked);
            Config.ExplorerBarHrztBGColor = btnBottomBarBGColor.BackColor;
            Config.Set(Scts.RebarBackgroundImage, cgToolbarImage.Checked);
            Config.Path_RebarImage = tbToolbarImage.Text;
            Config.Set(Scts.RebarBackgroundImageMode, lcToolbarImageMode.SelectedIndex);

            // Menu
            Config.Set(Scts.MenuRenderer, lcMenuRenderer.SelectedIndex);
            // List index i maps to (byte)(25.5 * (i + 1)), truncated toward zero: index 0 gives
            // 25, index 3 gives 102 and index 9 gives 255, while no selection (-1) gives 0. The
            // same formula is used for the preview and sub-folder menu opacities.
            Config.MenuOpacity = (byte)(25.5 * (lcMenuOpacity.SelectedIndex + 1));
            Config.MaxMenuChar = (int)lnMenuMaxChar.Value;
            Config.Set(Scts.DisableMenuShortcutKeyString, !chbMenuKeyDisplayString.Checked);
            
            // Group
            Config.Set(Scts.GroupCloseAllOnOpening, cbcGroup[0]);
            Config.Set(Scts.GroupMenuManagementItems, cbcGroup[1]);
            Config.Set(Scts.GroupContextMenuManagementItems, cbcGroup[2]);
            Config.Set(Scts.GroupExpandSubItems, cgGroupSubItems.Checked);
            Config.Set(Scts.GroupFolderMenuForSubItems, chbGroupItemSubFolderMenu.Checked);
            Config.SetComboBoxIndex(Scts.GroupStartUpIndicator, lcGroupStartUpIndication.SelectedIndex);
            Config.Set(Scts.GroupStartUpTabLocation, lcGroupStartUpTabInsertPos.SelectedIndex);
            


            //shortcuts
            Config.Set(Scts.AllowShortcutsWithoutModKeys, this.chbAllowOnekey.Checked);

            //preview
            Config.Set(Scts.Preview, cgPreview.Checked ? 1 : 0);
            Config.Set(Scts.PreviewShowImageDetails, cbcPreview[0]);
            Config.Set(Scts.PreviewForFileInNetwork, cbcPreview[1]);
            Config.Set(Scts.PreviewForCompressed, cbcPreview[2]);
            Config.Set(Scts.PreviewWithShiftKeyDown, cbcPreview[3]);
            Config.Set(Scts.PreviewForInactiveWindow, cbcPreview[4]);
            Config.Set(Scts.PreviewTryExifThumbnail, cbcPreview[5]);
            Config.Set(Scts.PreviewNoSaveMediaPosition, !cbcPreview[6]);
            Config.Set(Scts.PreviewOnScreenCorner, cbcPreview[7]);
            Config.Set(Scts.PreviewFullSizeMode, cbcPreview[8]);
            Config.PreviewMaxWidth = (int)lnPreviewMaxWidth.Value;
            Config.PreviewMaxHeight = (int)nudPreviewMaxHeight.Value;
            Config.PreviewMovieMaxWidth = (int)lnPreviewMovieMaxWidth.Value;
            Config.PreviewMovieMaxHeight = (int)nudPreviewMovieMaxHeight.Value;
            Config.TextPreviewMaxWidth = (int)lnTextPreviewMaxWidth.Value;
            Config.TextPreviewMaxHeight = (int)nudTextPreviewMaxHeight.Value;
            Config.TextPreviewReadFactor = (int)lnTextPreviewSizeKB.Value;
            // The preview font is compared with the dialog's own Font rather than with
            // Control.DefaultFont as the tab font is; when they match, the name is null and the
            // size is 0, and WriteRegistry then deletes the PreviewFont values.
            if (btnChoosePreviewFont.Font != this.Font) {
                Config.PreviewFontName = btnChoosePreviewFont.Font.Name;
                Config.PreviewFontSize = btnChoosePreviewFont.Font.SizeInPoints;
            }
            else {
                Config.PreviewFontName = null;
                Config.PreviewFontSize = 0.0f;
            }
            // The track bar value is divided by 1000, so a position of 500 is stored as 0.5 and a
            // position of 1000 as 1.0.
            Config.PreviewSoundVolume = trackBarPreviewVol.Value / 1000.0;
            Config.PreviewOpacity = (byte)(25.5 * (lcPreviewOpacity.SelectedIndex + 1));
            Config.PreviewCacheSize = (int)lnPreviewMaxCacheSize.Value;

            //directory tip
            Config.Set(Scts.SubDirTip, cgSubFolderMenu.Checked ? (cbcSubFolderMenu[4] ? 2 : 1) : 0);
            Config.Set(Scts.SubDirTipMenuIncludeFiles, cbcSubFolderMenu[0]);
            Config.Set(Scts.SubDirTipMenuIncludeHiddens, cbcSubFolderMenu[1]);
            Config.Set(Scts.SubDirTipMenuIncludeSystems, cbcSubFolderMenu[2]);
            Config.Set(Scts.SubDirTipMenuShowPreview, cbcSubFolderMenu[3]);
            Config.Set(Scts.SubDirTipForInactiveWindow, cbcSubFolderMenu[5]);
            // Item 6 selects between 3 and 2 for GroupFileEnabled, so this method never writes 0
            // or 1 to that key.
            Config.Set(Scts.GroupFileEnabled, cbcSubFolderMenu[6] ? 3 : 2);
            Config.Set(Scts.SubDirMenuForDropHilited, cbcSubFolderMenu[7]);
            Config.Set(Scts.SubDirTipAndMenuForCompressed, cbcSubFolderMenu[8]);
            Config.Set(Scts.SubDirTipNoGhost, !cbcSubFolderMenu[9]);
            Config.Set(Scts.SubDirMenuNoSortLibraray, !cbcSubFolderMenu[10]);
            Config.Set(Scts.VersatileBar_EnableSubDirTipH, chbSubDirTipForVersatileBarH.Checked);
            Config.Set(Scts.VersatileBar_EnableSubDirTipV, chbSubDirTipForVersatileBarV.Checked);

            Config.SubFolderMenuOpacity = (byte)(25.5 * (lcSubDirTipMenuOpacity.SelectedIndex + 1));
            Config.HoverMenuDelay = (int)lnDragHoverMenuDelay.Value;

            // Desktop Tool
            Config.Set(Scts.Desktop_EnableTitleSkin, cgDesktopToolTitleImage.Checked);
            Config.Path_DesktopToolMenuImage = tbDesktopToolTitleImage.Text;
            Config.DesktopToolSizingMargin = new Padding(
                        (int)nudDektopSizingMarginL.Value,
                        (int)nudDektopSizingMarginT.Value,
                        (int)nudDektopSizingMarginR.Value,
                        (int)nudDektopSizingMarginB.Value);

            // Sound
            Config.Set(Scts.PlaySoundForError, chbPlaySound.Checked);
            Config.Set(Scts.PlaySoundOnNavigation, lcNavigationSound.SelectedIndex);

            Config.Set(Scts.PlaySoundOnCopy, cgOperationSoundCopy.Checked);
            Config.Set(Scts.PlaySoundOnCut, cgOperationSoundCut.Checked);
            Config.Set(Scts.PlaySoundOnPaste, cgOperationSoundPaste.Checked);
            Config.Set(Scts.PlaySoundOnDelete, cgOperationSoundDelete.Checked);
            // The sound paths are stored in static OperationSoundPlayer properties exactly as
            // typed, with no existence check like the one applied to the language file;
            // WriteRegistry saves them as the WavePath_ values.
            OperationSoundPlayer.CopySoundPath = tbCopySound.Text;
            OperationSoundPlayer.CutSoundPath = tbCutSound.Text;
            OperationSoundPlayer.PasteSoundPath = tbPasteSound.Text;
            OperationSoundPlayer.DeleteSoundPath = tbDeleteSound.Text;

            // Others
            Config.Set(Scts.SaveSettingsAuto, cgSaveSettings.Checked);
            Config.Set(Scts.OptionWndSeparatedTaskButton, cbcTaskbar[0]);
            Config.Set(Scts.HashWindowSeparatedTaskButton, cbcTaskbar[1]);

            // Both flags are computed after every Config value is set, so they compare the new
            // state. The language check ignores case, and the toolbar flag is true only when
            // fReBarBackgroundColor_Old was true and RebarBackgroundColor is now off.
            fChanged_LaguageFile = !string.Equals(Config.Path_LanguageFile, pathLanguageFile_Old, StringComparison.OrdinalIgnoreCase);
            fChanged_ReBarBackgroundColorTurnedOff = fReBarBackgroundColor_Old && !Config.Bool(Scts.RebarBackgroundColor);
            
            //then save into the registry.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Zenrabex\\EvbeTec");
            // The finally block releases the key even if a helper throws; the exception still
            // propagates, in which case WriteRegistry is not reached.
            try {
                // Tree
                SaveGroupTreeView(regKey);
                SaveAppLauncherTreeView(regKey);
                // Plugins
                SavePlugins(fApply);
                // Shortcuts
                SaveShortcuts();
                // AutoSave
                SaveAutoSaver(regKey);
                // Preview Exts.
                SavePreviewExts(regKey);
            }
            finally {
                // CreateSubKey can return null, hence the check before Dispose; the helpers above
                // receive whatever it returned.
                if (regKey != null) {
                    regKey.Dispose();
                }
            }

            // Runs after the key above has been released and writes Config as it stands once every
            // helper call has finished.
            WriteRegistry();
        }

        #endregion

        //go back to Tabbar, reset callBack
        public void OwnerWindowClosing() {
            // callBack is cleared before Close, so it is already null for any code that runs while
            // the form closes.
            callBack = null;
            Close();
        }

        // Write the settings to registory.
        private static void WriteRegistry() {
            // As a static method, this reads only Config and the static managers, never the
            // dialog's controls; InitializeStaticFields is called before anything is written.
            InitializeStaticFields();

            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Zenrabex\\EvbeTec")) {
                // If the key can be neither opened nor created, the method returns without writing
                // anything.
                if (regKey == null) {
                    return;
                }
                // Save Config items
                Config.Save(regKey);

                // Save other settings
                regKey.SetValue("TabWidth", Config.TabWidth);
                regKey.SetValue("TabHeight", Config.TabHeight);
                regKey.SetValue("TabWidthMax", Config.MaxTabWidth);
                regKey.SetValue("TabWidthMin", Config.MinTabWidth);
                // Colors are stored as signed ToArgb integers, so opaque white (0xFFFFFFFF) is
                // saved as -1.
                regKey.SetValue("ColorActive", Config.TabTextActiveColor.ToArgb());
                regKey.SetValue("ColorInactive", Config.TabTextInactiveColor.ToArgb());
                regKey.SetValue("ColorHighlightClassic", Config.TabHiliteColor.ToArgb());
                regKey.SetValue("ColorShadowActive", Config.TabTextShadowActiveColor.ToArgb());
                regKey.SetValue("ColorShadowInacitve", Config.TabTextShadowInactiveColor.ToArgb());
                regKey.SetValue("ColorToolbarBackground", Config.RebarBackgroundColor.ToArgb());
                regKey.SetValue("ColorVerticalBarBackground", Config.ExplorerBarVertBGColor.ToArgb());
                regKey.SetValue("ColorHorizontalBarBackground", Config.ExplorerBarHrztBGColor.ToArgb());
                regKey.SetValue("RecentTabMax", RecentTabManager.MaxCapacity);
                regKey.SetValue("RecentFileMax", RecentFileManager.MaxCapacity);
                regKey.SetValue("RecentFileMax_Exe", RecentFileManager.ExeMaxCapacity);
                regKey.SetValue("PreviewMaxWidth", Config.PreviewMaxWidth);
                regKey.SetValue("PreviewMaxHeight", Config.PreviewMaxHeight);
                regKey.SetValue("PreviewTextMaxWidth", Config.TextPreviewMaxWidth);
                regKey.SetValue("PreviewTextMaxHeight", Config.TextPreviewMaxHeight);
                regKey.SetValue("PreviewTextReadSizeKB", Config.TextPreviewReadFactor);
                regKey.SetValue("PreviewMaxCacheSize", Config.PreviewCacheSize);
                regKey.SetValue("TabBarDoubleClicked", Config.BarDblClickAction);
                regKey.SetValue("TabBarMiddleClicked", Config.BarMdlClickAction);
                regKey.SetValue("TabBarDoubleClickedC", Config.BarDblClickAction_Ctrl);
                regKey.SetValue("TabBarMiddleClickedC", Config.BarMdlClickAction_Ctrl);
                regKey.SetValue("TabBarDoubleClickedS", Config.BarDblClickAction_Shft);
                regKey.SetValue("TabBarMiddleClickedS", Config.BarMdlClickAction_Shft);
                regKey.SetValue("TabBarDoubleClickedA", Config.BarDblClickAction_Alt);
                regKey.SetValue("TabBarMiddleClickedA", Config.BarMdlClickAction_Alt);

                // A missing name or a zero size both count as no custom font, and both values are
                // removed; DeleteValue with false does not throw if a value is already absent.
                if (string.IsNullOrEmpty(Config.TabFontName) || (Config.TabFontSize == 0.0f)) {
                    regKey.DeleteValue("TabFont", false);
                    regKey.DeleteValue("TabFontSize", false);
                }
                else {
                    regKey.SetValue("TabFont", Config.TabFontName);
                    // The float size is saved as text through ToString, so its format follows the
                    // current culture's number settings.
                    regKey.SetValue("TabFontSize", Config.TabFontSize.ToString());
                }

                regKey.SetValue("TabImage", Config.Path_TabImage);
                // Each margin side is cast to a byte, keeping only its low 8 bits, and the four
                // bytes are stored as binary data in left, top, right, bottom order, so each side
                // is expected to stay within 0 to 255.
                regKey.SetValue(
                    "TabImageSizingMargin",
                    new Byte[] {
                        (Byte)Config.TabImageSizingMargin.Left,
                        (Byte)Config.TabImageSizingMargin.Top,
                        (Byte)Config.TabImageSizingMargin.Right,
                        (Byte)Config.TabImageSizingMargin.Bottom
                    });
                // X goes into the low 16 bits and Y into the high 16 bits. For X = 3 and Y = -2,
                // (-2 & 0xFFFF) is 0xFFFE, shifting gives 0xFFFE0000, and ORing in 3 gives
                // 0xFFFE0003, which is a negative Int32; a reader must sign-extend each half to
                // get -2 and 3 back.
                regKey.SetValue("TabTextOffsets",
                    ((Config.TabTextOffset.X & 0xFFFF) | ((Config.TabTextOffset.Y & 0xFFFF) << 16)));

                // Only a null name removes the preview font values, unlike the tab font check
                // above, which also treats an empty name or a zero size as absent.
                if (Config.PreviewFontName != null) {
                    regKey.SetValue("PreviewFont", Config.PreviewFontName);
                    regKey.SetValue("PreviewFontSize", Config.PreviewFontSize.ToString());
                }
                else {
                    regKey.DeleteValue("PreviewFont", false);
                    regKey.DeleteValue("PreviewFontSize", false);
                }

                // The volume is a double saved as a string through ToString, so 0.5 is written in
                // the current culture's decimal format.
                regKey.SetValue("PreviewSoundVolume", Config.PreviewSoundVolume.ToString());

                regKey.SetValue("LanguageFile", Config.Path_LanguageFile);

                regKey.SetValue("ToolbarBGImage", Config.Path_RebarImage);

                // KeyboardShortcuts is written only when RegistryUtil.Int32ToByte returns an
                // array; otherwise any existing value under that name is left unchanged.
                Byte[] keyShortcuts = RegistryUtil.Int32ToByte(Config.ShortcutKeys);
                if (keyShortcuts != null) {
                    regKey.SetValue("KeyboardShortcuts", keyShortcuts);
                }
                // When called from SaveSettings, this is at least the two-byte fallback buffer, so
                // SetValue receives a byte array and stores it as binary data.
                regKey.SetValue("DefaultTabLocation", Config.DefaultTabLocation);

                // The byte opacities are widened to int so that they are stored as DWORD values
                // like the other numbers.
                regKey.SetValue("MenuOpacity", (int)Config.MenuOpacity);
                regKey.SetValue("SubFolderMenuOpacity", (int)Config.SubFolderMenuOpacity);
                regKey.SetValue("PreviewOpacity", (int)Config.PreviewOpacity);

                regKey.SetValue("WavePath_Copy", OperationSoundPlayer.CopySoundPath);
                regKey.SetValue("WavePath_Cut", OperationSoundPlayer.CutSoundPath);
                regKey.SetValue("WavePath_Paste", OperationSoundPlayer.PasteSoundPath);
                regKey.SetValue("WavePath_Delete", OperationSoundPlayer.DeleteSoundPath);

                regKey.SetValue("DesktopToolImage", Config.Path_DesktopToolMenuImage);
                // Uses the same four-byte encoding as TabImageSizingMargin: left, top, right,
                // bottom, each cast to a byte.
                regKey.SetValue("DesktopToolImageSizingMargin", new Byte[] {
                    (Byte)Config.DesktopToolSizingMargin.Left,
                    (Byte)Config.DesktopToolSizingMargin.Top,
                    (Byte)Config.DesktopToolSizingMargin.Right,
                    (Byte)Config.DesktopToolSizingMargin.Bottom
                });
                regKey.SetValue("HoverTabChangeDelay", Config.HoverTabChangeDelay);
                regKey.SetValue("HoverMenuDelay", Config.HoverMenuDelay);
                regKey.SetValue("AutoHideToolbarDelay", Config.AutoHideToolbarDelay);
                regKey.SetValue("AutoShowToolbarDelay", Config.AutoShowToolbarDelay);
                regKey.SetValue("TabAnimationFactor", Config.TabAnimationFactor);

                regKey.SetValue("ColorViewRowOdd", Config.ViewRowColorOdd.ToArgb());
                regKey.SetValue("ColorViewRowTextOdd", Config.ViewRowTextColorOdd.ToArgb());
                regKey.SetValue("ColorViewRowEven", Config.ViewRowColorEven.ToArgb());
                regKey.SetValue("ColorViewRowTextEven", Config.ViewRowTextColorEven.ToArgb());
                regKey.SetValue("ColumnWidthForList", Config.ViewColumnWidthList);
            }
        }

        /// <summary>
        /// Returns strInitialName unchanged if no child of tnParent other than tnSelf has that
        /// text, compared ignoring case; otherwise it appends _2, _3 and so on. tnParent must not
        /// be null, and a null tnSelf means no node is skipped.
        /// </summary>
        private static string CreateUniqueName(string strInitialName, TreeNode tnSelf, TreeNode tnParent) {
            int suffix = 1;
            string initialName = strInitialName;
            bool isDuplicate;
            // The loop ends because each pass either finds no match or moves to a higher suffix,
            // and there are only finitely many siblings.
            do {
                isDuplicate = false;
                // Each collision restarts the scan from the first sibling, because the new
                // candidate may clash with a node already passed. For siblings "A" and "a_2", "A"
                // becomes "A_2", which matches "a_2" ignoring case, so the result is "A_3".
                foreach (TreeNode node in tnParent.Nodes) {
                    // Skipping tnSelf means a node's own text is never counted as a duplicate of
                    // itself.
                    if (tnSelf != null) {
                        if (tnSelf == node) {
                            continue;
                        }
                    }
                    if (string.Equals(node.Text, initialName, StringComparison.OrdinalIgnoreCase)) {
                        // The prefix increment makes the first alternative _2 rather than _1, and
                        // the suffix is always appended to the original name, never to a previous
                        // candidate.
                        initialName = strInitialName + "_" + ++suffix;
                        isDuplicate = true;
                        break;
                    }
                }
            } while (isDuplicate);
            return initialName;
        }
    }
}
