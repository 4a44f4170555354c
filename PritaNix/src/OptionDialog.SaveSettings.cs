/*
 * Copies the state of every options-dialog control into the shared Config store, plus a few static
 * managers (RecentTabManager, RecentFileManager, FileOperationSound, ShellSettings,
 * ShellExtHelper), when the dialog's settings are saved. Most values go straight across, but some
 * are inverted, packed into ints or bit flags, scaled, or forced to fixed values. After the simple
 * values, two change flags are worked out from the new Config state. Then the tree, plugin,
 * shortcut and color sub-savers run in a fixed order, some of them sharing one open registry key.
 * WriteRegistry runs last, after the key has been disposed.
 */
using System;
using PritaNix.Interop;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.Win32;
using RegTools = PritaNix.RegistryUtil;

namespace PritaNix
{
    internal sealed partial class OptionDialog : DpiAwareForm
    {
		/// <summary>
		/// Reads every control on the dialog and writes the result into Config and the related
		/// managers. fApply is used only to pass through to SavePlugins and SaveCommandBar. The
		/// method does not check control values; it relies on the controls to keep selections and
		/// numbers in range.
		/// </summary>
		private void SaveSettings(bool fApply)
		{
			Config.Set(Scts.ShowTooltip, this.cgShowTooltip.Checked);
			Config.Set(Scts.DetailTooltip, this.chbDetailTooltip.Checked);
			// Always stored as true, whatever the dialog shows.
			Config.Set(Scts.DetailsInStatusText, true);
			Config.Set(Scts.CheckUpdate, this.chbUpdateCheck.Checked);
			Config.Set(Scts.CheckUpdateNoBeta, this.chbUpdateCheckNoBeta.Checked);
			Config.Set(Scts.WaitForNetworkTimeout, this.chbWaitNetworkTimeout.Checked);
			// The control shows seconds and Config keeps milliseconds, so a value of 30 is stored
			// as 30000.
			Config.ResolverLongTimeout = (int)this.lnResolverLongTimeout.Value * 1000;
			Config.Set(Scts.SaveRecentTab, this.cgRecentTab.Checked);
			RecentTabManager.MaxCapacity = (int)this.lnRecentTab.Value;
			Config.Set(Scts.SaveRecentTabWhen, this.lcRecentTabWhen.SelectedIndex);
			Config.Set(Scts.RecentTabAllowDuplication, this.chbRecentTabAllowDuplication.Checked);
			Config.Set(Scts.RecentTabPerSession, this.chbRecentTabClearOnLogoff.Checked);
			// The checkbox is stored as an int, 0 or 1, rather than as a bool.
			Config.Set(Scts.SaveRecentFile, (!this.cgRecentFile.Checked) ? 0 : 1);
			RecentFileManager.MaxCapacity = (int)this.lnRecentFile.Value;
			// Two checkboxes are packed into one three-state value. If the app-menu box is
			// unchecked the result is 0, whatever the args box says. If it is checked and the args
			// box is not, the result is 1. If both are checked, the result is 2.
			Config.Set(Scts.SaveRecentFileFromAppLauncher, (!this.chbRecentFile_AppMenu.Checked) ? 0 : ((!this.chbRecentFile_AppArgs.Checked) ? 1 : 2));
			// lnRecentFile_Exe is a checkable numeric control. Its Checked state goes into this
			// 0/1 setting, and its Value is stored as the capacity on the next line even when it
			// is unchecked.
			Config.Set(Scts.SaveRecentFileExeFileSeparate, (!this.lnRecentFile_Exe.Checked) ? 0 : 1);
			RecentFileManager.ExeMaxCapacity = (int)this.lnRecentFile_Exe.Value;
			Config.Set(Scts.RecentFilePerSession, this.chbRecentFileClearOnLogoff.Checked);
			// A language file path is kept only if the file exists at the moment of saving.
			// Otherwise the path is cleared to empty. The result feeds the fChanged_LaguageFile
			// comparison near the end.
			if (File.Exists(this.tbLanguageFile.Text))
				Config.Path_LanguageFile = this.tbLanguageFile.Text;
			else
				Config.Path_LanguageFile = string.Empty;

			// Stored as 1 or 0, the reverse of the ternary layout used for SaveRecentFile above.
			Config.Set(Scts.RecentTabOrder, this.chbRecentTabOrder.Checked ? 1 : 0);
			Config.Set(Scts.RecentFileOrder, this.chbRecentFileOrder.Checked ? 1 : 0);
			Config.Set(Scts.NewTabLocation, this.lcNewtabLoc.SelectedIndex);
			Config.Set(Scts.NextActiveTab, this.lcNextActiveTabOnClose.SelectedIndex);
			Config.SetComboBoxIndex(Scts.MultiRow, this.lcMultiRows.SelectedIndex);
			// cbcTabs is read by position, and each index is tied to one setting here. Reordering
			// the checkboxes behind the array would silently move values to the wrong settings.
			Config.Set(Scts.ActivateNewTab, this.cbcTabs[0]);
			Config.Set(Scts.NoSameTab, this.cbcTabs[1]);
			Config.Set(Scts.TabNumber, this.cbcTabs[2]);
			Config.Set(Scts.TabAutoSuffix, this.cbcTabs[3]);
			Config.Set(Scts.CloseTabOnSeparated, this.cbcTabs[4]);
			// The stored setting is the negated form, so a checked box (wheel tab change wanted)
			// is saved as NoWheelTabChange = false. The other "No…" and "Disable…" settings in
			// this method follow the same inversion.
			Config.Set(Scts.NoWheelTabChange, !this.cbcTabs[5]);
			Config.Set(Scts.TabWheelWithRightBtn, this.cbcTabs[6]);
			Config.Set(Scts.TabAnimation, this.cbcTabs[7]);
			Config.Set(Scts.ReverseRTLTabBar, this.cbcTabs[8]);
			Config.Set(Scts.CloseFailedTab, this.cbcTabs[9]);
			Config.Set(Scts.PlusButtonOnTabBar, this.cbcTabs[10]);
			Config.Set(Scts.TabCloseButton, this.cgTabCloseButton.Checked);
			Config.Set(Scts.TabCloseButtonWithAlt, this.cbcTabCloseButtons[0]);
			Config.Set(Scts.TabCloseButtonOnHover, this.cbcTabCloseButtons[1]);
			Config.Set(Scts.TabFolderIcon, this.cgTabFolderIcon.Checked);
			Config.Set(Scts.TabFolderIconShowMenu, this.cbcTabIcons[0]);
			Config.Set(Scts.TabSubDirMenuAreaExtended, this.cbcTabIcons[1]);
			Config.Set(Scts.TabFolderIconDriveLetter, this.cbcTabIcons[2]);
			Config.Set(Scts.LockedTabPreventsSelectionChange, this.cbcLockedTabBehaviors[0]);
			Config.Set(Scts.LockedTabCanNotNavigate, this.cbcLockedTabBehaviors[1]);
			Config.Set(Scts.LockedTabLocksWindow, this.cbcLockedTabBehaviors[2]);
			Config.TabAnimationFactor = (int)this.lnTabAnimationFactor.Value;
			Config.Set(Scts.ShowTabSwitcher, this.cgTabSwitcher.Checked);
			// Always stored as false, whatever the dialog shows.
			Config.Set(Scts.TabSwitcherAero, false);
			Config.TabSwitchItemCount = (int)this.lnTabSwitchItem.Value;
			Config.Set(Scts.TabIsNotDragSource, !this.cgTabAsDragSource.Checked);
			Config.Set(Scts.TabDragDropCreateWindow, this.rbTabDragSourceAsTab.Checked);
			Config.Set(Scts.TabIsDropTarget, this.cgTabAsDropTarget.Checked);
			Config.Set(Scts.TabDefaultDropEffect, this.lcDefaultDragEffect.SelectedIndex);
			Config.Set(Scts.TabDragHoverAction, this.lcDragHoverAction.SelectedIndex);
			Config.HoverTabChangeDelay = (int)this.lnTabDragHoverChangeDelay.Value;
			Config.Set(Scts.TabIsNotDragSourceToTab, !this.chbTabAcceptsFromTabInTheBar.Checked);
			Config.Set(Scts.TabBarIsNotDropTatget, !this.cgBarAsDropTarget.Checked);
			Config.Set(Scts.TabIsNotDragSourceToBar, !this.chbBarAcceptsFromTabInTheBar.Checked);
			Config.Set(Scts.AllowSameTabIfDropped, this.chbAllowDuplicationOnBar.Checked);
			Config.Set(Scts.OpenFolderInCurrentMonitor, this.cbcWindow[0]);
			Config.Set(Scts.SendWindowToTrayOnMinimize, this.cbcWindow[1]);
			Config.Set(Scts.LockWindowSize, this.cbcWindow[2]);
			Config.Set(Scts.SaveWindowTransparency, this.cbcWindow[3]);
			Config.Set(Scts.SaveExplorerTopMost, this.cbcWindow[4]);
			Config.Set(Scts.ShowMenuBar, !this.cbcWindow[5]);
			Config.Set(Scts.DisableWindowHorizontalMaximize, !this.cbcWindow[6]);
			Config.Set(Scts.RestoreTabs, this.cgRestoreTabInNewWnd.Checked);
			Config.Set(Scts.RestoreLockedTabs, this.cbcRestoreTabs[0]);
			Config.Set(Scts.RestoreAlways, !this.cbcRestoreTabs[1]);
			Config.Set(Scts.UseDefaultTab, this.cgDefaultTab.Checked);
			// The ItemIDList property of the location box is cast to a byte array before it is
			// stored.
			Config.DefaultTabLocation = (byte[])this.tbDefaultTabLoc.ItemIDList;
			Config.Set(Scts.NoCloseDefaultTab, this.chbDoNotCloseDefaultTab.Checked);
			Config.Set(Scts.FocusOnStartUp, this.lcFocusOnStartup.SelectedIndex);
			Config.Set(Scts.CaptureWindow, this.cgbCapturing.Checked);
			Config.Set(Scts.CaptureWindowByShellExeHook, this.cbcCapturing[0]);
			Config.Set(Scts.NoCaptureWinKeyAndE, !this.cbcCapturing[1]);
			Config.Set(Scts.MoveCaptorWindow, this.cbcCapturing[2]);
			Config.Set(Scts.NoCaptureDesktop, this.cbcCapturing[3]);
			Config.Set(Scts.CapturingView, this.lcCaptorView.SelectedIndex);
			Config.Set(Scts.HowToCaptureVirtualDesktop, this.lcCapturingInVirtualDesktop.SelectedIndex);
			// UserEvents takes its new values from three collections kept on the dialog, not from
			// Config.Set calls.
			UserEvents.RefreshValues(this.interactiveEventValues, this.defaultEventsValues, this.viewMiddleClickIncludeSels);
			Config.SetComboBoxIndex(Scts.ShowNavigationButtons, this.lcNavigationButton.SelectedIndex);
			Config.Set(Scts.ExplorerBarPriority, this.cbcToolbarOptions[0]);
			Config.Set(Scts.TopTabBarStayAboveDefaultView, this.cbcToolbarOptions[1]);
			Config.Set(Scts.AutoHideTabBar, this.cbcAutoShrinkToolbars[0]);
			Config.Set(Scts.AutoHideBottomTabBar, this.cbcAutoShrinkToolbars[1]);
			Config.Set(Scts.AutoHideCommandBar1st, this.cbcAutoShrinkToolbars[2]);
			Config.Set(Scts.AutoHideCommandBar2nd, this.cbcAutoShrinkToolbars[3]);
			Config.Set(Scts.AutoHideCommandBarV, this.cbcAutoShrinkToolbars[4]);
			Config.Set(Scts.ShrinkTabBarOnlyWhenSoleTab, this.cbcAutoShrinkOnSoleTab[0]);
			Config.Set(Scts.ShrinkBtmBarOnlyWhenSoleTab, this.cbcAutoShrinkOnSoleTab[1]);
			Config.Set(Scts.NoExpandToolbarsOnTabChange, !this.cbcShrinkToolbarOpts[0]);
			Config.Set(Scts.ExpandToolbarsMaximizedWnd, this.cbcShrinkToolbarOpts[1]);
			Config.Set(Scts.NoAutoShowToolbars, this.cbcShrinkToolbarOpts[2]);
			Config.AutoHideToolbarDelay = (int)this.lnToolbarAutoHideDelay.Value;
			Config.AutoShowToolbarDelay = (int)this.lnToolbarAutoExpandDelay.Value;
			Config.Set(Scts.TabBarPriority, this.rbBottomTabbarPriority.Checked);
			Config.Set(Scts.ViewBSKeyGoUp, this.cbcFolderView[0]);
			Config.Set(Scts.ViewCursorLoop, this.cbcFolderView[1]);
			Config.Set(Scts.ViewF2ChangeTextSelection, this.cbcFolderView[2]);
			Config.Set(Scts.ViewHorizontalScroll, this.cbcFolderView[3]);
			Config.Set(Scts.NoNameDisplayTipForDetailView, !this.cbcFolderView[4]);
			Config.Set(Scts.MouseXButtonsNavigation, this.cbcFolderView[5]);
			Config.Set(Scts.SwapMouseXButtons, this.cbcFolderView[6]);
			Config.Set(Scts.ViewXBtnNoNavInAllViewShft, !this.cbcFolderView[7]);

			// The two shell context-menu handlers are installed or removed directly from the
			// checkbox states on every save, not stored in Config. Both run regardless of fApply.
			ShellExtHelper.InstallItemContextMenuHandler(this.cbcEvbeTecCommands[0]);
			ShellExtHelper.InstallBackgroundContextMenuHandler(this.cbcEvbeTecCommands[1], false);

			Config.Set(Scts.NoFolderVerbs, !this.cbFolderVerbs.Checked);
			// ToWin32 gives the color as 0x00BBGGRR. OR-ing with -16777216 (0xFF000000) sets the
			// high byte when the group box is unchecked. So the checkbox state travels in the same
			// int as the color: pure red becomes 0x000000FF when checked and 0xFF0000FF when
			// unchecked. The next three lines use the same packing.
			Config.ListViewFocusedBackColor = ColorTranslator.ToWin32(this.btnColorViewBGActive.Color) | (this.cgViewBaseBackColor.Checked ? 0 : -16777216);
			Config.ListViewBackColor = ColorTranslator.ToWin32(this.btnColorViewBGInactive.Color) | (this.cgViewBaseBackColor.Checked ? 0 : -16777216);
			Config.ListViewFocusedForeColor = ColorTranslator.ToWin32(this.btnColorViewTextActive.Color) | (this.cgViewBaseForeColor.Checked ? 0 : -16777216);
			Config.ListViewForeColor = ColorTranslator.ToWin32(this.btnColorViewTextInactive.Color) | (this.cgViewBaseForeColor.Checked ? 0 : -16777216);
			Config.Set(Scts.ViewNoFocusedBorder, !this.cgViewBorderColors.Checked);
			// The border colors carry no high-byte flag. Whether they are used is stored
			// separately through ViewNoFocusedBorder just above.
			Config.ListViewFocusedBorderColor = ColorTranslator.ToWin32(this.btnColorViewBorderActive.Color);
			Config.ListViewBorderColor = ColorTranslator.ToWin32(this.btnColorViewBorderInactive.Color);
			Config.Set(Scts.IncrementalSearch, this.cgViewIncrementalSearch.Checked);
			Config.Set(Scts.IncrementalSearchPartialMatch, this.cbcIncrementalSearch[0]);
			Config.Set(Scts.IncrementalNoUseIFilterPlgin, !this.cbcIncrementalSearch[1]);
			Config.IncrementalSearchTimeout = (int)this.lnIncrementaSearch.Value;
			Config.Set(Scts.ViewVistaLayout, this.cgCompatListView.Checked);
			Config.Set(Scts.ViewNoFullRowSelect, this.cbcCompatListView[0]);
			Config.Set(Scts.AlwaysColumnHeader, this.cbcCompatListView[1]);
			Config.Set(Scts.ViewWatermarking, this.cbcCompatListView[2]);
			Config.Set(Scts.NoOriginalFocusRectangle, !this.cbcCompatListView[3]);
			Config.Set(Scts.ViewFixWidthListColumn, this.lnViewColWidthForList.Checked);
			Config.ViewColumnWidthList = (int)this.lnViewColWidthForList.Value;
			// One packed value, built with the same high-byte rule as the list-view colors, is
			// assigned to both the sort-column color and the user sort-column color.
			Config.ListViewSortColumnColor = Config.ListViewSortColumnUserColor = ColorTranslator.ToWin32(this.btnColorChooseCmptblVwSelClmnBg.Color) | (this.cgCmptblVwSelClmnBg.Checked ? 0 : -16777216);
			Config.Set(Scts.ViewSelClmnClrOverExtClrs, this.cbcSelectedColumnColor[0]);
			Config.Set(Scts.ViewSelClmnClrBlendExtClrs, this.cbcSelectedColumnColor[1]);
			Config.Set(Scts.SelectedColumnUseAccentColor, this.cbcSelectedColumnColor[2]);
			Config.SelectedColumnAccentColorLuminosity = this.trackBarSelClmnLum.Value;
			Config.Set(Scts.ViewDisableExtendedColor, !this.cgCmptblVwExtColors.Checked);
			Config.Set(Scts.ViewEnableColorShellExt, this.cbcCustomColorOpt[0]);
			Config.Set(Scts.ViewExtClrOverwritesNTFSClr, this.cbcCustomColorOpt[1]);
			Config.Set(Scts.ViewExtClrIgnoreRename, !this.cbcCustomColorOpt[2]);
			Config.Path_Watermark_General = this.tbWatermark_Def.Text;
			Config.Path_Watermark_Document = this.tbWatermark_Doc.Text;
			Config.Path_Watermark_Picture = this.tbWatermark_Pct.Text;
			Config.Path_Watermark_Music = this.tbWatermark_Msc.Text;
			Config.Path_Watermark_Movie = this.tbWatermark_Mov.Text;
			Config.Set(Scts.ExtraViewPriority, this.rbPriority3rdView.Checked);
			Config.Set(Scts.ExtraViewTreeVisible2nd, this.cbcExtraViewBottom[0]);
			Config.Set(Scts.ExtraViewNoDetailsPane2nd, !this.cbcExtraViewBottom[1]);
			Config.Set(Scts.ExtraViewCommandBar2nd, this.cbcExtraViewBottom[2]);
			Config.Set(Scts.ExtraViewAlwaysAddStartups2nd, this.cbcExtraViewBottom[3]);
			Config.Set(Scts.ExtraViewHideBarOnLastTabClosed2nd, this.cbcExtraViewBottom[4]);
			Config.Set(Scts.ExtraViewNoDefaultLocation2nd, !this.cbcExtraViewBottom[5]);
			Config.Set(Scts.ExtraViewTreeVisible3rd, this.cbcExtraViewLeft[0]);
			Config.Set(Scts.ExtraViewNoDetailsPane3rd, !this.cbcExtraViewLeft[1]);
			Config.Set(Scts.ExtraViewCommandBar3rd, this.cbcExtraViewLeft[2]);
			Config.Set(Scts.ExtraViewAlwaysAddStartups3rd, this.cbcExtraViewLeft[3]);
			Config.Set(Scts.ExtraViewHideBarOnLastTabClosed3rd, this.cbcExtraViewLeft[4]);
			Config.Set(Scts.ExtraViewNoDefaultLocation3rd, !this.cbcExtraViewLeft[5]);
			Config.SetComboBoxIndex(Scts.ExtraViewAddressBar2nd, this.lcExtraViewAddressBarBottom.SelectedIndex);
			Config.SetComboBoxIndex(Scts.ExtraViewAddressBar3rd, this.lcExtraViewAddressBarLeft.SelectedIndex);
			Config.SetComboBoxIndex(Scts.ExtraViewNavButtons2nd, this.lcExtraViewNavButtonBottom.SelectedIndex);
			Config.SetComboBoxIndex(Scts.ExtraViewNavButtons3rd, this.lcExtraViewNavButtonLeft.SelectedIndex);
			Config.Set(Scts.FocusNextViewByTabIfFocused, this.cbcExtraViewGeneral[0]);
			Config.Set(Scts.ExtraViewNoKeepViewRatio, !this.cbcExtraViewGeneral[1]);
			Config.Set(Scts.ExtraViewNotFilterButSearch, this.cbcExtraViewGeneral[2]);
			// The tab-location combo feeds two settings. Index 2 means no tab bar in that view.
			// Index 0 gives TabBarPos 1, and any other index gives 0, so index 2 also stores
			// position 0. For example, selecting index 0 stores NoTab = false and Pos = 1.
			Config.Set(Scts.ExtraViewNoTab2nd, this.lcExtraViewTabLocBottom.SelectedIndex == 2);
			Config.Set(Scts.ExtraViewNoTab3rd, this.lcExtraViewTabLocLeft.SelectedIndex == 2);
			// Same combo as above: only index 0 maps to position 1.
			Config.Set(Scts.ExtraViewTabBarPos2nd, (this.lcExtraViewTabLocBottom.SelectedIndex != 0) ? 0 : 1);
			Config.Set(Scts.ExtraViewTabBarPos3rd, (this.lcExtraViewTabLocLeft.SelectedIndex != 0) ? 0 : 1);
			Config.Set(Scts.ExtraViewDefaultTabOnClose2nd, this.cbcExtraViewBottomDefault[0]);
			Config.Set(Scts.ExtraViewNoCloseDefaultTab2nd, this.cbcExtraViewBottomDefault[1]);
			Config.Set(Scts.ExtraViewDefaultTabOnClose3rd, this.cbcExtraViewLeftDefault[0]);
			Config.Set(Scts.ExtraViewNoCloseDefaultTab3rd, this.cbcExtraViewLeftDefault[1]);
			Config.Set(Scts.TabSizeAuto, this.lcTabSizeMode.SelectedIndex);
			Config.TabWidth = (int)this.lnTabWidth.Value;
			Config.TabHeight = (int)this.lnTabHeight.Value;
			Config.MaxTabWidth = (int)this.lnTabWidthMax.Value;
			Config.MinTabWidth = (int)this.lnTabWidthMin.Value;
			Config.Set(Scts.TabTextAlign, this.lcTabTextAlignment.SelectedIndex);
			Config.TabTextActiveColor = this.btnActTxtClr.Color;
			Config.TabTextInactiveColor = this.btnInactTxtClr.Color;
			Config.Set(Scts.TabTextShadow, this.cgTabShadowClr.Checked);
			Config.TabTextShadowActiveColor = this.btnShadowAct.Color;
			Config.TabTextShadowInactiveColor = this.btnShadowIna.Color;
			// The combo index is not stored directly. ConfigFromTabRenderingMode turns it into the
			// stored value, so the combo order and that mapping must stay in step.
			Config.Set(Scts.TabRenderingMode, ConfigFromTabRenderingMode(this.lcTabDrawMode.SelectedIndex));
			Config.Path_TabImage = this.tbTabImagePath.Text;
			Config.TabImageSizingMargin = new Padding((int)this.nudSizingMarginL.Value, (int)this.nudSizingMarginT.Value, (int)this.nudSizingMarginR.Value, (int)this.nudSizingMarginB.Value);
			Config.TabHiliteColor = this.btnChooseClassicHiliteColor.Color;
			Config.TabTextOffset = new Point((int)this.lnTabTextOffsetX.Value, (int)this.nudTabTextOffsetY.Value);

			// A tab font equal to the dialog's own font is stored as null name, size 0 and style
			// 0. Any other font is stored by name, size in points and style. The menu and preview
			// fonts below use the same split.
			if (!this.btnChooseTabFont.Font.Equals(this.Font))
			{
				Config.TabFontName = this.btnChooseTabFont.Font.Name;
				Config.TabFontSize = this.btnChooseTabFont.Font.SizeInPoints;
				Config.TabFontStyle = (int)this.btnChooseTabFont.Font.Style;
			}
			else
			{
				Config.TabFontName = null;
				Config.TabFontSize = 0;
				Config.TabFontStyle = 0;
			}
			// Four checkboxes become one bit set, with indices 0 to 3 giving bits 1, 2, 8 and 4.
			// Note that indices 2 and 3 are not in bit order. For example, [true, false, true,
			// false] gives 1 | 8 = 9.
			Config.TabFontStyleActive = (this.cbcActiveTabFontStyle[0] ? 1 : 0) | (this.cbcActiveTabFontStyle[1] ? 2 : 0) | (this.cbcActiveTabFontStyle[2] ? 8 : 0) | (this.cbcActiveTabFontStyle[3] ? 4 : 0);

			if (!this.btnChooseMenuFont.Font.Equals(this.Font))
			{
				Config.MenuFontName = this.btnChooseMenuFont.Font.Name;
				Config.MenuFontSize = this.btnChooseMenuFont.Font.SizeInPoints;
				Config.MenuFontStyle = (int)this.btnChooseMenuFont.Font.Style;
			}
			else
			{
				Config.MenuFontName = null;
				Config.MenuFontSize = 0;
				Config.MenuFontStyle = 0;
			}

			Config.Set(Scts.TabPaddingEnabled, this.lnTabPadding.Checked);
			// Only the left and right padding come from the dialog; top and bottom are always 0.
			Config.TabPadding = new Padding((int)this.lnTabPadding.Value, 0, (int)nudTabPaddingR.Value, 0);
			Config.Path_TabCloseButtonImage = this.tbTabCloseButtonImage.Text;
			Config.TabCloseButtonOffset = new Point((int)this.lnTabCloseButtonOffsetX.Value, (int)this.nudTabCloseButtonOffsetY.Value);
			Config.Set(Scts.TabCloseButtonDisableSkin, !this.chbTabCloseButtonSkin.Checked);

			Config.Path_TabLockImage = this.tbTabLockImage.Text;
			Config.TabLockButtonOffset = new Point((int)this.lnTabLockImageOffsetX.Value, (int)this.nudTabLockImageOffsetY.Value);
			Config.Set(Scts.TabLockIconDisableSkin, !this.chbTabLockSkin.Checked);

			Config.TabIconOffset = new Point((int)this.lnTabIconOffsetX.Value, (int)this.nudTabIconOffsetY.Value);

			Config.Set(Scts.RebarBackgroundColor, this.cgToolBarColor.Checked);
			// The color is stored even when its enabling checkbox is off, so turning the option
			// back on brings back the last chosen color. The vertical and bottom bar colors below
			// work the same way.
			Config.RebarBackgroundColor = this.btnChooseToolbarColor.Color;
			Config.Set(Scts.DrawVerticalExplorerBarBgColor, this.cgVerticalBarColor.Checked);
			Config.ExplorerBarVertBGColor = this.btnVertVBarBGColor.Color;
			Config.Set(Scts.DrawHorizontalExplorerBarBgColor, this.cgBottomBarColor.Checked);
			Config.ExplorerBarHrztBGColor = this.btnBottomBarBGColor.Color;
			Config.Set(Scts.RebarBackgroundImage, this.cgToolbarImage.Checked);
			Config.Path_RebarImage = this.tbToolbarImage.Text;
			Config.Set(Scts.RebarBackgroundImageMode, this.lcToolbarImageMode.SelectedIndex);
			Config.Set(Scts.MenuRenderer, ConfigFromMenuRenderingMode(this.lcMenuRenderer.SelectedIndex));
			// The opacity combo index i becomes 25.5 × (i + 1), truncated to a byte. Index 0 gives
			// 25, index 4 gives 127 and index 9 gives 255. The preview, subfolder-menu and
			// desktop-menu opacities below use the same formula.
			Config.MenuOpacity = (byte)(int)(25.5 * (this.lcMenuOpacity.SelectedIndex + 1));
			Config.MaxMenuChar = (int)this.lnMenuMaxChar.Value;
			Config.Set(Scts.DisableMenuShortcutKeyString, !this.chbMenuKeyDisplayString.Checked);
			Config.Set(Scts.FolderTreeBackColorEnabled, this.cgNavPaneBkClr.Checked);
			Config.Set(Scts.FolderTreeForeColorEnabled, this.cgNavPaneTxtClr.Checked);
			Config.FolderTreeBackColor = this.btnChooseNavPaneBkColor.Color;
			Config.FolderTreeForeColor = this.btnChooseNavPaneTxtColor.Color;
			Config.Set(Scts.GroupCloseAllOnOpening, this.cbcGroup[0]);
			Config.Set(Scts.GroupMenuManagementItems, this.cbcGroup[1]);
			Config.Set(Scts.GroupContextMenuManagementItems, this.cbcGroup[2]);
			Config.Set(Scts.GroupExpandSubItems, this.cgGroupSubItems.Checked);
			Config.Set(Scts.GroupFolderMenuForSubItems, this.chbGroupItemSubFolderMenu.Checked);
			Config.SetComboBoxIndex(Scts.GroupStartUpIndicator, this.lcGroupStartUpIndication.SelectedIndex);
			Config.Set(Scts.GroupStartUpTabLocation, this.lcGroupStartUpTabInsertPos.SelectedIndex);
			Config.Set(Scts.TabGroupColor, this.lcGroupColor.SelectedIndex);
			Config.Set(Scts.TabGroupColorNoApplyToMenu, !this.chbGroupColorToMenu.Checked);

			// An empty or whitespace-only path is stored as null rather than as the raw text.
			Config.Path_ButtonBarIamge = !string.IsNullOrWhiteSpace(this.tbCommandBarImage.Text) ? this.tbCommandBarImage.Text : null;
			Config.Set(Scts.AllowThirdPartyPlugin, this.chb3rdPartyPlugin.Checked);
			Config.Set(Scts.AllowShortcutsWithoutModKeys, this.chbAllowOnekey.Checked);
			Config.Set(Scts.Preview, (!this.cgPreview.Checked) ? 0 : 1);
			Config.Set(Scts.PreviewShowImageDetails, this.cbcPreview[0]);
			Config.Set(Scts.PreviewForFileInNetwork, this.cbcPreview[1]);
			Config.Set(Scts.PreviewForCompressed, this.cbcPreview[2]);
			Config.Set(Scts.PreviewWithShiftKeyDown, this.cbcPreview[3]);
			Config.Set(Scts.PreviewForInactiveWindow, this.cbcPreview[4]);
			Config.Set(Scts.PreviewTryExifThumbnail, this.cbcPreview[5]);
			Config.Set(Scts.PreviewNoSaveMediaPosition, !this.cbcPreview[6]);
			Config.Set(Scts.PreviewOnScreenCorner, this.cbcPreview[7]);
			Config.Set(Scts.PreviewFullSizeMode, this.cbcPreview[8]);
			Config.Set(Scts.PreviewAlwaysMaxSized, this.cbcPreview[9]);
			Config.Set(Scts.PreviewSoftwareRendering, !this.cbcPreview[10]);
			Config.Set(Scts.PreviewSoftwareRenderingH264OnSubMonitor, this.cbcPreview[11]);
			Config.PreviewMaxWidth = (int)this.lnPreviewMaxWidth.Value;
			Config.PreviewMaxHeight = (int)this.nudPreviewMaxHeight.Value;
			Config.PreviewMovieMaxWidth = (int)this.lnPreviewMovieMaxWidth.Value;
			Config.PreviewMovieMaxHeight = (int)this.nudPreviewMovieMaxHeight.Value;
			Config.TextPreviewMaxWidth = (int)this.lnTextPreviewMaxWidth.Value;
			Config.TextPreviewMaxHeight = (int)this.nudTextPreviewMaxHeight.Value;
			Config.TextPreviewReadFactor = (int)this.lnTextPreviewSizeKB.Value;
			Config.SetComboBoxIndex(Scts.PreviewFullscreenInfo, this.lcPreviewFullScreenInfo.SelectedIndex);
			Config.Set(Scts.PreviewFullscreenMonitor, this.lcPreviewFullScreenMonitor.SelectedIndex);
			// No monitor ID is stored when the fixed-monitor list is empty or disabled. Otherwise
			// the selected item is cast to DisplayMonitor and its DeviceID is stored.
			if (this.lcPreviewFullScreenFixedMonitor.Items.Count == 0 || !this.lcPreviewFullScreenFixedMonitor.Enabled)
			{
				Config.PreviewFullScreenMonitorID = null;
			}
			else
			{
				Config.PreviewFullScreenMonitorID = ((DisplayMonitor)this.lcPreviewFullScreenFixedMonitor.Items[this.lcPreviewFullScreenFixedMonitor.SelectedIndex]).DeviceID;
			}
			// Same rule as the tab font: a font that matches the dialog's font clears name, size
			// and style to null and zeros.
			if (this.btnChoosePreviewFont.Font != this.Font)
			{
				Config.PreviewFontName = this.btnChoosePreviewFont.Font.Name;
				Config.PreviewFontSize = this.btnChoosePreviewFont.Font.SizeInPoints;
				Config.PreviewFontStyle = (int)this.btnChoosePreviewFont.Font.Style;
			}
			else
			{
				Config.PreviewFontName = null;
				Config.PreviewFontSize = 0;
				Config.PreviewFontStyle = 0;
			}
			// The checkbox becomes the alpha channel: 0xFF when checked and 0 when unchecked, with
			// the chosen RGB kept either way.
			Config.PreviewTextForeColor = Color.FromArgb(this.cgPreviewForeColor.Checked ? 0xFF : 0, this.btnPreviewForeColor.Color);
			Config.PreviewTextBackColor = Color.FromArgb(this.cgPreviewBackColor.Checked ? 0xFF : 0, this.btnPreviewBackColor.Color);
			// The trackbar value is divided by 1000, so a position of 500 is stored as a volume of
			// 0.5.
			Config.PreviewSoundVolume = (double)this.trackBarPreviewVol.Value / 1000.0;
			Config.PreviewDelayOnView = (int)this.lnPreviewDelay.Value;
			Config.PreviewOpacity = (byte)(int)(25.5 * (this.lcPreviewOpacity.SelectedIndex + 1));
			Config.PreviewCacheSize = (int)this.lnPreviewMaxCacheSize.Value;
			Config.Set(Scts.PreviewPlayNextOnEnd, this.lnPreviewSlideShow.Checked);
			Config.PreviewSlideShowInterval = (int)this.lnPreviewSlideShow.Value;
			// Another three-state value. 0 means the subfolder menu group is off. 1 means it is on
			// with cbcSubFolderMenu[4] unchecked, and 2 means it is on with that box checked.
			// Index 4 is therefore read here, not in the plain run of settings below.
			Config.Set(Scts.SubDirTip, (!this.cgSubFolderMenu.Checked) ? 0 : ((!this.cbcSubFolderMenu[4]) ? 1 : 2));
			Config.Set(Scts.SubDirTipMenuIncludeFiles, this.cbcSubFolderMenu[0]);
			Config.Set(Scts.SubDirTipMenuIncludeHiddens, this.cbcSubFolderMenu[1]);
			Config.Set(Scts.SubDirTipMenuIncludeSystems, this.cbcSubFolderMenu[2]);
			Config.Set(Scts.SubDirTipMenuShowPreview, this.cbcSubFolderMenu[3]);
			Config.Set(Scts.SubDirTipForInactiveWindow, this.cbcSubFolderMenu[5]);
			// This value is stored as 3 when checked and 2 when unchecked, never 0 or 1.
			Config.Set(Scts.GroupFileEnabled, this.cbcSubFolderMenu[6] ? 3 : 2);
			Config.Set(Scts.SubDirMenuForDropHilited, this.cbcSubFolderMenu[7]);
			Config.Set(Scts.SubDirTipAndMenuForCompressed, this.cbcSubFolderMenu[8]);
			Config.Set(Scts.SubDirTipNoGhost, !this.cbcSubFolderMenu[9]);
			Config.Set(Scts.SubDirMenuNoSortLibraray, !this.cbcSubFolderMenu[10]);
			Config.Set(Scts.SubDirMenuIgnoreCustomColors, !this.cbcSubFolderMenu[11]);
			Config.Set(Scts.CommandBar_EnableSubDirTip2nd, this.chbSubDirTipForVersatileBarH.Checked);
			Config.Set(Scts.CommandBar_EnableSubDirTipVrt, this.chbSubDirTipForVersatileBarV.Checked);
			Config.SubFolderMenuOpacity = (byte)(int)(25.5 * (this.lcSubDirTipMenuOpacity.SelectedIndex + 1));
			Config.HoverMenuDelay = (int)this.lnDragHoverMenuDelay.Value;
			Config.PreviewDelayOnMenu = (int)this.lnPreviewDelayOnMenu.Value;
			Config.Set(Scts.SubDirMenuSort, this.lcSubDirTipSorting.SelectedIndex);
			Config.Set(Scts.Desktop_NoDesktopMenuAtAll, !this.cgbDesktopTool.Checked);
			Config.Set(Scts.Desktop_IncludeGroup, this.cbcDesktopMenu[0]);
			Config.Set(Scts.Desktop_IncludeRecentTab, this.cbcDesktopMenu[1]);
			Config.Set(Scts.Desktop_IncludeRecentFile, this.cbcDesktopMenu[2]);
			Config.Set(Scts.Desktop_IncludeApplication, this.cbcDesktopMenu[3]);
			Config.Set(Scts.Desktop_IncludeDesktop, this.cbcDesktopMenu[4]);
			Config.Set(Scts.Desktop_EnableTitleSkin, this.cgDesktopToolTitleImage.Checked);
			Config.Path_DesktopToolMenuImage = this.tbDesktopToolTitleImage.Text;
			Config.DesktopToolSizingMargin = new Padding((int)this.nudDektopSizingMarginL.Value, (int)this.nudDektopSizingMarginT.Value, (int)this.nudDektopSizingMarginR.Value, (int)this.nudDektopSizingMarginB.Value);
			Config.Set(Scts.Desktop_OpenFolderInCurrentMonitor, this.cbcDesktopTool[0]);
			Config.Set(Scts.Desktop_NoCaptureDesktop, this.cbcDesktopTool[1]);
			Config.Set(Scts.Desktop_EnbleApplicationShortcuts, this.cbcDesktopTool[2]);
			// The desktop menu combo becomes a one-hot array, and its first three slots become
			// three exclusive settings. Selecting index 3 sets only the unused fourth slot, so all
			// three settings are saved as false.
			bool[] dtActions = new[] { false, false, false, false };
			dtActions[this.lcbDesktopMenu.SelectedIndex] = true;
			Config.Set(Scts.Desktop_DesktopDoubleClickEnabled, dtActions[0]);
			Config.Set(Scts.Desktop_1ClickMenuOnDesktop, dtActions[1]);
			Config.Set(Scts.Desktop_1MiddelClickMenuOnDesktop, dtActions[2]);
			Config.DesktopMenuOpacity = (byte)(int)(25.5 * (this.lcbDesktopMenuOpacity.SelectedIndex + 1));

			Config.Set(Scts.PlaySoundForError, this.chbPlaySound.Checked);
			// Stored as 1 when checked and 2 when unchecked.
			Config.Set(Scts.PlaySoundOnNavigation, this.chbNavSound.Checked ? 1 : 2);
			Config.Set(Scts.PlaySoundOnCopy, this.cgOperationSoundCopy.Checked);
			Config.Set(Scts.PlaySoundOnCut, this.cgOperationSoundCut.Checked);
			Config.Set(Scts.PlaySoundOnPaste, this.cgOperationSoundPaste.Checked);
			Config.Set(Scts.PlaySoundOnDelete, this.cgOperationSoundDelete.Checked);
			Config.Set(Scts.PlaySoundOnShellOpComplete, this.cgOperationSoundFinish.Checked);
			Config.Set(Scts.PlaySoundsInAppVolume, !this.chbSoundSystemSession.Checked);

			// The five operation sound paths go to FileOperationSound, not to Config, and the text
			// is stored as typed.
			FileOperationSound.CopySoundPath = this.tbCopySound.Text;
			FileOperationSound.CutSoundPath = this.tbCutSound.Text;
			FileOperationSound.PasteSoundPath = this.tbPasteSound.Text;
			FileOperationSound.DeleteSoundPath = this.tbDeleteSound.Text;
			FileOperationSound.FinishSoundPath = this.tbFinishSound.Text;

			Config.Set(Scts.SaveSettingsAuto, this.cgSaveSettings.Checked);

			// A fresh 16-byte array replaces any earlier scripting options. Only byte 0, the
			// default view index, is filled in; the other 15 bytes are zero.
			Config.ScriptingOptions = new byte[16];
			Config.ScriptingOptions[0] = (byte)this.lcScriptingDefaultView.SelectedIndex;
			Config.Set(Scts.CopyCreationTime, this.chbAllCopyCreationTime.Checked);
			Config.Set(Scts.LogFileOperations, this.chbLogFileOperation.Checked);
			// The menu show delay goes to ShellSettings rather than Config.
			ShellSettings.MenuShowDelay = (int)this.lnMenuShowDelay.Value;
			// Always stored as false, whatever the dialog shows.
			Config.Set(Scts.CheckHashOnFileOperation, false);

			// This comparison uses the path as just stored above, ignoring case. So changing only
			// the letter case does not count as a change, while a missing file that clears the
			// path does.
			fChanged_LaguageFile = !string.Equals(Config.Path_LanguageFile, pathLanguageFile_Old, StringComparison.OrdinalIgnoreCase);
			// True only when the rebar background color was on before and is now off. Turning it
			// on, or leaving it unchanged, gives false.
			fChanged_ReBarBackgroundColorTurnedOff = fReBarBackgroundColor_Old && !Config.Bool(Scts.RebarBackgroundColor);

			// All shortcuts are cleared before the sub-savers below run, SaveShortcuts among them.
			KeyboardShortcutManager.ClearAll();
			// Saved before the key below is opened: the group saver opens and closes that key
			// itself, which under Mono closes every other writable handle to it as well.
			this.SaveGroupTreeView();
			// CreateSubKey opens the key, or creates it if it is absent. Only the launcher tree,
			// view extension colors and extra-view default locations are given this handle; the
			// other savers inside the block do not receive it. The key is disposed before
			// WriteRegistry runs.
			using (RegistryKey tabbarKey = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec"))
			{
				this.SaveAppLauncherTreeView(tabbarKey);
				this.SavePlugins(fApply);
				this.SaveShortcuts();
				this.SaveAutoSaver();
				this.SavePreviewExts();
				this.SaveViewExtColors(tabbarKey);
				this.SaveCommandBar(fApply);
				this.SaveNoCapture();
				this.SaveExtraViewDefaultLocs(tabbarKey);
			}
			// Runs last, once every Config value and sub-saver above has finished.
			WriteRegistry();
		}
    }
}
