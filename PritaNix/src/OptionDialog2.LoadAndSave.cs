/*
 * Moves option values between the stored configuration and the dialog's controls. InitializeValues
 * reads Config and several managers into check boxes, combo boxes, numeric fields, text boxes and
 * button colors and fonts, and fills per-modifier tables of tab and bar actions. LoadDefault loads
 * the default value array into Config for a moment, reuses InitializeValues to display it, puts
 * the previous array back, and then sets by hand the controls whose values come from elsewhere.
 * Save writes the settings through SaveSettings, reports to an optional callback, and closes the
 * dialog unless it is only applying.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PritaNix {
    internal sealed partial class OptionDialog2 : Form {
        /// <summary>
        /// Copies the current configuration into every control on the option pages. All work sits
        /// inside one try, so the first exception stops the copying: later controls keep whatever
        /// they held and the fields assigned at the end are not assigned on that pass. LoadDefault
        /// also calls this while Config holds the default array, so anything read here from Config
        /// shows defaults in that case.
        /// </summary>
        void InitializeValues()
        {
            try
            {
                cgShowTooltip.Checked = Config.Bool(Scts.ShowTooltip);
                chbDetailTooltip.Checked = Config.Bool(Scts.DetailTooltip);
                chbDetailsInStatusbar.Enabled = QEnvironment.IsWindows7;
                // The box can only show as checked when it is enabled, so when
                // QEnvironment.IsWindows7 is false it stays unchecked whatever is stored.
                chbDetailsInStatusbar.Checked = chbDetailsInStatusbar.Enabled && Config.Bool(Scts.DetailsInStatusText);
                chbX1X2.Checked = Config.Bool(Scts.MouseXButtonsNavigation);
                lcNavigationButton.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ShowNavigationButtons));
                // The loaded path is kept in pathLanguageFile_Old as well as shown in the text
                // box.
                tbLanguageFile.Text = pathLanguageFile_Old = Config.Path_LanguageFile;
                chbSwapXButtons.Checked = Config.Bool(Scts.SwapMouseXButtons);
                /* Tabbar Behavior - 1 */
                cgRecentTab.Checked = Config.Bool(Scts.SaveRecentTab);
                // Recent tab and recent file capacities come from RecentTabManager and
                // RecentFileManager rather than the Config array. That is why LoadDefault sets
                // lnRecentTab, lnRecentFile and lnRecentFile_Exe again afterwards.
                lnRecentTab.Value = RecentTabManager.MaxCapacity;
                lcRecentTabWhen.SetSelectedIndexSafe(Config.Get(Scts.SaveRecentTabWhen));
                chbRecentTabClearOnLogoff.Checked = Config.Bool(Scts.RecentTabPerSession);
                // Read with Get and a comparison rather than Bool, so any positive stored value
                // checks the group.
                cgRecentFile.Checked = Config.Get(Scts.SaveRecentFile) > 0;
                lnRecentFile.Value = RecentFileManager.MaxCapacity;
                // One stored value drives two boxes: 0 leaves both unchecked, 1 checks only the
                // menu box, and 2 checks both, because the next line tests for exactly 2.
                chbRecentFile_AppMenu.Checked = Config.Get(Scts.SaveRecentFileFromAppLauncher) > 0;
                chbRecentFile_AppArgs.Checked = Config.Get(Scts.SaveRecentFileFromAppLauncher) == 2;
                lnRecentFile_Exe.Checked = Config.Get(Scts.SaveRecentFileExeFileSeparate) > 0;
                lnRecentFile_Exe.Value = RecentFileManager.ExeMaxCapacity;
                chbRecentFileClearOnLogoff.Checked = Config.Bool(Scts.RecentFilePerSession);
                lcNewtabLoc.SetSelectedIndexSafe(Config.Get(Scts.NewTabLocation));
                lcNextActiveTabOnClose.SetSelectedIndexSafe(Config.Get(Scts.NextActiveTab));
                lcMultiRows.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.MultiRow));
                lcDragHoverAction.SetSelectedIndexSafe(Config.Get(Scts.TabDragHoverAction));
                lcDefaultDragEffect.SetSelectedIndexSafe(Config.Get(Scts.TabDefaultDropEffect));
                // Each InitializeValues array is matched to the control's check boxes by position,
                // so the order of entries must follow the control's item order. Entries with a
                // leading ! invert the setting: here a false NoWheelTabChange shows as a checked
                // item.
                cbcTabs.InitializeValues(new[] {
                    Config.Bool(Scts.TabIsDropTarget),
                    Config.Bool(Scts.TabIsNotDragSourceToTab),
                    Config.Bool(Scts.TabIsNotDragSourceToBar),
                    Config.Bool(Scts.ActivateNewTab),
                    Config.Bool(Scts.NoSameTab),
                    Config.Bool(Scts.AllowSameTabIfDropped),
                    Config.Bool(Scts.TabNumber),
                    Config.Bool(Scts.TabAutoSuffix),
                    Config.Bool(Scts.RemoveTabOnCreateWindow),
                    !Config.Bool(Scts.NoWheelTabChange),
                    Config.Bool(Scts.TabAnimation)});
                // LoadDefault resets this delay to 700 afterwards.
                lnTabDragHoverChangeDelay.Value = Config.HoverTabChangeDelay;
                lnTabAnimationFactor.Value = Config.TabAnimationFactor;
                /* Close Button */
                cgTabCloseButton.Checked = Config.Bool(Scts.TabCloseButton);
                cbcTabCloseButtons.InitializeValues(new[] {
                    Config.Bool(Scts.TabCloseButtonWithAlt),
                    Config.Bool(Scts.TabCloseButtonOnHover)});
                cgTabFolderIcon.Checked = Config.Bool(Scts.TabFolderIcon);
                cbcTabIcons.InitializeValues(new[] {
                    Config.Bool(Scts.TabFolderIconShowMenu),
                    Config.Bool(Scts.TabSubDirMenuAreaExtended),
                    Config.Bool(Scts.TabFolderIconDriveLetter)});
                cbcLockedTabBehaviors.InitializeValues(new bool[] {
                    Config.Bool(Scts.LockedTabPreventsSelectionChange),
                    Config.Bool(Scts.LockedTabCanNotNavigate),
                    Config.Bool(Scts.LockedTabLocksWindow)});
                cgTabSwitcher.Checked = Config.Bool(Scts.ShowTabSwitcher);
                chbTabSwitcherAero.Checked = Config.Bool(Scts.TabSwitcherAero);

                /* Window Behavior */
                cbcWindow.InitializeValues(new[] {
                    Config.Bool(Scts.CaptureWindow),
                    Config.Bool(Scts.SendWindowToTrayOnMinimize),
                    Config.Bool(Scts.LockWindowSize),
                    Config.Bool(Scts.SaveWindowTransparency),
                    Config.Bool(Scts.SaveExplorerTopMost),
                    !Config.Bool(Scts.ShowMenuBar),
                    Config.Bool(Scts.ResizeWindowOnRowCountChange),
                    !Config.Bool(Scts.DisableWindowHorizontalMaximize)});
                cgRestoreTabInNewWnd.Checked = Config.Bool(Scts.RestoreTabs);
                // RestoreAlways is inverted, so its item is checked when the setting is off.
                cbcRestoreTabs.InitializeValues(new[] {
                    Config.Bool(Scts.RestoreLockedTabs),
                    !Config.Bool(Scts.RestoreAlways)});
                cgDefaultTab.Checked = Config.Bool(Scts.UseDefaultTab);
                // The wrapper is disposed by the using block. The path and the raw IDL in Tag are
                // only written when the wrapper reports Available. Otherwise the text box keeps
                // its earlier contents, and LoadDefault clears both afterwards.
                using(var idl = new IDLWrapper(Config.DefaultTabLocation, false)) {
                    if(idl.Available) {
                        tbDefaultTabLoc.Text = idl.Path;
                        tbDefaultTabLoc.Tag = idl.IDL;
                    }
                }
                chbDoNotCloseDefaultTab.Checked = Config.Bool(Scts.NoCloseDefaultTab);

                /* Behavior - 2 */
                // mouse events
                lcTabAction_TabClk.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.TabDoubleClicked));
                lcTabAction_TabMdlClk.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.TabMiddleClicked));
                lcTabAction_BarDblClk.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.TabBarDoubleClicked));
                lcTabAction_BarMdlClk.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.TabBarMiddleClicked));
                // The bar action text boxes also show only the unmodified actions. All four
                // modifier rows are held in barActionStrs.
                tbBarAction_DblClk.Text = Config.BarDblClickAction;
                tbBarAction_MdlClk.Text = Config.BarMdlClickAction;
                lcTreeClicked.SetSelectedIndexSafe(Config.Get(Scts.TreeItemClicked));
                lcTreeMiddleClicked.SetSelectedIndexSafe(Config.Get(Scts.TreeItemMiddleClicked));
                lcWndCloseButton.SetSelectedIndexSafe(Config.Get(Scts.WindowCloseButtonClicked));
                lcJumpListClose.SetSelectedIndexSafe(Config.Get(Scts.JumpListCloseExecuted));

                /* Miscellaneous */
                cbcAutoShrinkToolbars.InitializeValues(new[]{
                    Config.Bool(Scts.AutoHideTabBar),
                    Config.Bool(Scts.AutoHideBottomTabBar),
                    Config.Bool(Scts.AutoHideButtonBar),
                    Config.Bool(Scts.AutoHideHVBar),
                    Config.Bool(Scts.AutoHideVerticalVBar)
                });
                cbcShrinkToolbarOpts.InitializeValues(new[]{
                    !Config.Bool(Scts.NoExpandToolbarsOnTabChange),
                    Config.Bool(Scts.ExpandToolbarsMaximizedWnd),
                    Config.Bool(Scts.NoAutoShowToolbars),
                    !Config.Bool(Scts.NoHideToolbarsOnStart)
                });
                lnToolbarAutoHideDelay.Value = Config.AutoHideToolbarDelay;
                lnToolbarAutoExpandDelay.Value = Config.AutoShowToolbarDelay;
                cbcToolbarOptions.InitializeValues(new[]{
                    Config.Bool(Scts.ExplorerBarPriority)
                });
                cbcFolderView.InitializeValues(new[] {
                    Config.Bool(Scts.ViewBSKeyGoUp),
                    Config.Bool(Scts.ViewCursorLoop),
                    Config.Bool(Scts.ViewF2ChangeTextSelection),
                    Config.Bool(Scts.ViewHorizontalScroll),
                    Config.Bool(Scts.ViewScrollWithoutFocus),
                    Config.Bool(Scts.TreeScrollWithoutFocus),
                    !Config.Bool(Scts.NoNameDisplayTipForDetailView)
                    });
                cgCompatListView.Checked = Config.Bool(Scts.ViewVistaLayout);
                cbcCompatListView.InitializeValues(new[]{
                    Config.Bool(Scts.ViewNoFullRowSelect),
                    Config.Bool(Scts.AlwaysColumnHeader),
                    Config.Bool(Scts.ViewWatermarking)
                    });
                lcViewIconMiddleClicked.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ViewIconMiddleClicked));
                lcViewDoubleClicked.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ViewBackgroundDoubleClicked));
                lcViewMiddleClicked.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ViewBackgroundMiddleClicked));
                cgViewStripesOdd.Checked = Config.Bool(Scts.ViewRowStripesOdd);
                cgViewStripesEven.Checked = Config.Bool(Scts.ViewRowStripesEven);
                sampleListViewPanel1.RefreshColors(Config.ViewRowColorOdd, Config.ViewRowTextColorOdd, Config.ViewRowColorEven, Config.ViewRowTextColorEven);
                lcViewColWidthForList.Checked = Config.Bool(Scts.ViewFixWidthListColumn);
                lcViewColWidthForList.Value = Config.ViewColumnWidthList;

                /* Tab Appearance */
                lcTabSizeMode.SetSelectedIndexSafe(Config.Get(Scts.TabSizeAuto));
                lnTabWidth.Value = Config.TabWidth;
                lnTabWidthMax.Value = Config.MaxTabWidth;
                lnTabWidthMin.Value = Config.MinTabWidth;
                lnTabHeight.Value = Config.TabHeight;
                // A font is built only when a name is set and the size is positive. If the Font
                // constructor throws, the exception is swallowed and the button keeps its current
                // font.
                if(!string.IsNullOrEmpty(Config.TabFontName) && Config.TabFontSize > 0) {
                    try {
                        btnChooseTabFont.Font = new Font(Config.TabFontName, Config.TabFontSize);
                    }
                    catch { }
                }
                lcTabTextAlignment.SetSelectedIndexSafe(Config.Get(Scts.TabTextAlign));
                btnActTxtClr.ForeColor = Config.TabTextActiveColor;
                btnInactTxtClr.ForeColor = Config.TabTextInactiveColor;
                cgTabShadowClr.Checked = Config.Bool(Scts.TabTextShadow);
                btnShadowAct.ForeColor = Config.TabTextShadowActiveColor;
                btnShadowIna.ForeColor = Config.TabTextShadowInactiveColor;
                chbBoldActv.Checked = Config.Bool(Scts.TabTextBoldActive);
                lcTabDrawMode.SetSelectedIndexSafe(Config.Get(Scts.TabRenderingMode));
                tbTabImagePath.Text = Config.Path_TabImage;
                // The four margin sides are copied one by one into the separate numeric fields.
                nudSizingMarginL.Value = Config.TabImageSizingMargin.Left;
                nudSizingMarginT.Value = Config.TabImageSizingMargin.Top;
                nudSizingMarginR.Value = Config.TabImageSizingMargin.Right;
                nudSizingMarginB.Value = Config.TabImageSizingMargin.Bottom;
                btnChooseClassicHiliteColor.ForeColor = Config.TabHiliteColor;
                lnTabTextOffsetX.Value = Config.TabTextOffset.X;
                nudTabTextOffsetY.Value = Config.TabTextOffset.Y;

                /* Bar Appearance */
                cgToolBarColor.Checked = Config.Bool(Scts.RebarBackgroundColor);
                btnChooseToolbarColor.BackColor = Config.RebarBackgroundColor;
                cgVerticalBarColor.Checked = Config.Bool(Scts.VersatileBar_DrawBackgroundV);
                btnVertVBarBGColor.BackColor = Config.ExplorerBarVertBGColor;
                cgBottomBarColor.Checked = Config.Bool(Scts.BottomTabBarDrawBackColor);
                btnBottomBarBGColor.BackColor = Config.ExplorerBarHrztBGColor;
                cgToolbarImage.Checked = Config.Bool(Scts.RebarBackgroundImage);
                // Enabled is set after Checked, so the box can hold a stored checked state while
                // disabled where visual styles are unsupported.
                cgToolbarImage.Enabled = System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported;
                tbToolbarImage.Text = Config.Path_RebarImage;
                lcToolbarImageMode.SetSelectedIndexSafe(Config.Get(Scts.RebarBackgroundImageMode));
                lcMenuRenderer.SetSelectedIndexSafe(Config.Get(Scts.MenuRenderer));
                // The stored opacity maps to a list index by integer division. For example, 250
                // gives 250 / 25 - 1 = 9, the index LoadDefault uses, and 100 gives 3. This uses
                // SelectedIndex directly rather than SetSelectedIndexSafe.
                lcMenuOpacity.SelectedIndex = Config.MenuOpacity / 25 - 1;
                lnMenuMaxChar.Value = Config.MaxMenuChar;
                chbMenuKeyDisplayString.Checked = !Config.Bool(Scts.DisableMenuShortcutKeyString);
                // The toolbar color check state as loaded is kept in fReBarBackgroundColor_Old.
                fReBarBackgroundColor_Old = cgToolBarColor.Checked;
                

                /* Group bar */
                cbcGroup.InitializeValues(new[]{
                    Config.Bool(Scts.GroupCloseAllOnOpening),
                    Config.Bool(Scts.GroupMenuManagementItems),
                    Config.Bool(Scts.GroupContextMenuManagementItems)
                });
                cgGroupSubItems.Checked = Config.Bool(Scts.GroupExpandSubItems);
                chbGroupItemSubFolderMenu.Checked = Config.Bool(Scts.GroupFolderMenuForSubItems);
                lcGroupStartUpIndication.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.GroupStartUpIndicator));
                lcGroupStartUpTabInsertPos.SetSelectedIndexSafe(Config.Get(Scts.GroupStartUpTabLocation));

                /* Misc */
                chbAllowOnekey.Checked = Config.Bool(Scts.AllowShortcutsWithoutModKeys);
                // As with recent files, any positive Preview value checks the group.
                cgPreview.Checked = Config.Get(Scts.Preview) > 0;
                cbcPreview.InitializeValues(new[] {
                    Config.Bool(Scts.PreviewShowImageDetails),
                    Config.Bool(Scts.PreviewForFileInNetwork),
                    Config.Bool(Scts.PreviewForCompressed),
                    Config.Bool(Scts.PreviewWithShiftKeyDown),
                    Config.Bool(Scts.PreviewForInactiveWindow),
                    Config.Bool(Scts.PreviewTryExifThumbnail),
                    !Config.Bool(Scts.PreviewNoSaveMediaPosition),
                    Config.Bool(Scts.PreviewOnScreenCorner),
                    Config.Bool(Scts.PreviewFullSizeMode)});
                lnPreviewMaxWidth.Value = Config.PreviewMaxWidth;
                nudPreviewMaxHeight.Value = Config.PreviewMaxHeight;
                lnPreviewMovieMaxWidth.Value = Config.PreviewMovieMaxWidth;
                nudPreviewMovieMaxHeight.Value = Config.PreviewMovieMaxHeight;
                lnTextPreviewMaxWidth.Value = Config.TextPreviewMaxWidth;
                nudTextPreviewMaxHeight.Value = Config.TextPreviewMaxHeight;
                lnTextPreviewSizeKB.Value = Config.TextPreviewReadFactor;
                // Only a null name skips this step, and the size is not tested. A failed Font
                // construction is swallowed, so the button keeps its font.
                if(Config.PreviewFontName != null) {
                    try {
                        btnChoosePreviewFont.Font = new Font(Config.PreviewFontName, Config.PreviewFontSize);
                    }
                    catch { }
                }
                // The volume is stored as a fraction and scaled by 1000 for the track bar. For
                // example, 0.25 becomes 250, the value LoadDefault sets. The Scroll handler is
                // called by hand because setting Value in code does not raise Scroll, and the
                // handler is what updates the related display.
                trackBarPreviewVol.Value = (int)(Config.PreviewSoundVolume * 1000);
                trackBarPreviewVol_Scroll(trackBarPreviewVol, EventArgs.Empty);
                // Same opacity-to-index mapping as the menu opacity above.
                lcPreviewOpacity.SelectedIndex = Config.PreviewOpacity / 25 - 1;
                lnPreviewMaxCacheSize.Value = Config.PreviewCacheSize;

                /* SubDirTips */
                cgSubFolderMenu.Checked = Config.Get(Scts.SubDirTip) > 0;
                cbcSubFolderMenu.InitializeValues(new[] {
                    Config.Bool(Scts.SubDirTipMenuIncludeFiles),
                    Config.Bool(Scts.SubDirTipMenuIncludeHiddens),
                    Config.Bool(Scts.SubDirTipMenuIncludeSystems),
                    Config.Bool(Scts.SubDirTipMenuShowPreview),
                    Config.Get(Scts.SubDirTip) == 2,
                    Config.Bool(Scts.SubDirTipForInactiveWindow),
                    Config.Get(Scts.GroupFileEnabled) == 3,
                    Config.Bool(Scts.SubDirMenuForDropHilited),
                    Config.Bool(Scts.SubDirTipAndMenuForCompressed),
                    !Config.Bool(Scts.SubDirTipNoGhost),
                    !Config.Bool(Scts.SubDirMenuNoSortLibraray) });
                chbSubDirTipForVersatileBarH.Checked = Config.Bool(Scts.VersatileBar_EnableSubDirTipH);
                chbSubDirTipForVersatileBarV.Checked = Config.Bool(Scts.VersatileBar_EnableSubDirTipV);
                // Same opacity-to-index mapping as the menu and preview opacity.
                lcSubDirTipMenuOpacity.SelectedIndex = Config.SubFolderMenuOpacity / 25 - 1;
                lnDragHoverMenuDelay.Value= Config.HoverMenuDelay;

                /* DesktopTool */
                cgDesktopToolTitleImage.Checked = Config.Bool(Scts.Desktop_EnableTitleSkin);
                tbDesktopToolTitleImage.Text = Config.Path_DesktopToolMenuImage;
                nudDektopSizingMarginL.Value = Config.DesktopToolSizingMargin.Left;
                nudDektopSizingMarginT.Value = Config.DesktopToolSizingMargin.Top;
                nudDektopSizingMarginR.Value = Config.DesktopToolSizingMargin.Right;
                nudDektopSizingMarginB.Value = Config.DesktopToolSizingMargin.Bottom;

                /* Sound */
                chbPlaySound.Checked = Config.Bool(Scts.PlaySoundForError);
                lcNavigationSound.SetSelectedIndexSafe(Config.Get(Scts.PlaySoundOnNavigation));
                cgOperationSoundCopy.Checked = Config.Bool(Scts.PlaySoundOnCopy);
                // The sound paths come from OperationSoundPlayer rather than Config, so
                // LoadDefault clears these text boxes itself.
                tbCopySound.Text = OperationSoundPlayer.CopySoundPath;
                cgOperationSoundCut.Checked = Config.Bool(Scts.PlaySoundOnCut);
                tbCutSound.Text = OperationSoundPlayer.CutSoundPath;
                cgOperationSoundPaste.Checked = Config.Bool(Scts.PlaySoundOnPaste);
                tbPasteSound.Text = OperationSoundPlayer.PasteSoundPath;
                cgOperationSoundDelete.Checked = Config.Bool(Scts.PlaySoundOnDelete);
                tbDeleteSound.Text = OperationSoundPlayer.DeleteSoundPath;

                /* Backup */
                cgSaveSettings.Checked = Config.Bool(Scts.SaveSettingsAuto);
                // The backup interval and directory come from SettingSaver, and LoadDefault resets
                // them to 7 and an empty path.
                lnSaveSettingInterval.Value = SettingSaver.IntervalDay;
                tbSaveSetting.Text = SettingSaver.DirectoryPath;

                /* Taskbar */
                cbcTaskbar.InitializeValues(new[] {
                    Config.Bool(Scts.OptionWndSeparatedTaskButton),
                    Config.Bool(Scts.HashWindowSeparatedTaskButton)});

                // The clear button is enabled only while at least one dialog is suppressed.
                // LoadDefault checks this before clicking it.
                btnClearNoDialogFlags.Enabled = Config.AnyDialogSuppressed;

                // The column order of tabActionValues follows this array: tab click, tab middle
                // click, bar double click, bar middle click.
                comboBoxesTabAction = new LabeledComboBox[] { lcTabAction_TabClk, lcTabAction_TabMdlClk, lcTabAction_BarDblClk, lcTabAction_BarMdlClk };
                // Rows hold no modifier, Ctrl, Shift and Alt in that order, four combo indexes per
                // row. Row 0 repeats the values already placed in the visible combo boxes.
                tabActionValues = new int[4, 4] {
                    { Config.GetComboBoxIndex(Scts.TabDoubleClicked), Config.GetComboBoxIndex(Scts.TabMiddleClicked), Config.GetComboBoxIndex(Scts.TabBarDoubleClicked), Config.GetComboBoxIndex(Scts.TabBarMiddleClicked) },
                    { Config.GetComboBoxIndex(Scts.TabClickedWithCtrlKey), Config.GetComboBoxIndex(Scts.TabMiddleClickedWithCtrlKey), Config.GetComboBoxIndex(Scts.TabBarDoubleClickedWithCtrlKey), Config.GetComboBoxIndex(Scts.TabBarMiddleClickedWithCtrlKey) },
                    { Config.GetComboBoxIndex(Scts.TabClickedWithShftKey), Config.GetComboBoxIndex(Scts.TabMiddleClickedWithShftKey), Config.GetComboBoxIndex(Scts.TabBarDoubleClickedWithShftKey), Config.GetComboBoxIndex(Scts.TabBarMiddleClickedWithShftKey) },
                    { Config.GetComboBoxIndex(Scts.TabClickedWithAltKey), Config.GetComboBoxIndex(Scts.TabMiddleClickedWithAltKey), Config.GetComboBoxIndex(Scts.TabBarDoubleClickedWithAltKey), Config.GetComboBoxIndex(Scts.TabBarMiddleClickedWithAltKey) }
                };
                // Rows use the same modifier order as tabActionValues. Column 0 is the
                // double-click action and column 1 is the middle-click action.
                barActionStrs = new string[4, 2] {
                    { Config.BarDblClickAction, Config.BarMdlClickAction }, { Config.BarDblClickAction_Ctrl, Config.BarMdlClickAction_Ctrl }, { Config.BarDblClickAction_Shft, Config.BarMdlClickAction_Shft }, { Config.BarDblClickAction_Alt, Config.BarMdlClickAction_Alt }
                };
            }
            catch(Exception ex) {
                // The exception is logged and not rethrown, so the dialog opens with the controls
                // filled up to the failing statement.
                DebugUtil.AppendToCriticalExceptionLog(ex, null);
            }
        }
        /// <summary>
        /// Fills the list and tree based pages: groups, application launcher, plugins, shortcut
        /// items and preview extensions. LoadDefault does not call this, and of these it resets
        /// only the preview extensions, through btnPreviewExtDefault.
        /// </summary>
        void InitializeValues2()
        {
            InitializeTreeView_Group();
            InitializeTreeView_AppLauncher();
            InitializePluginView();
            CreateShortcutItems();
            InitializePreviewExts();
        }

        /// <summary>
        /// Shows the default settings in the controls without changing the stored configuration.
        /// fNowLoadingDefVal stays true for every assignment below, including any handlers those
        /// assignments raise, and is cleared only at the end.
        /// </summary>
        void LoadDefault()
        {
            fNowLoadingDefVal = true;
            // The default bytes are converted to ints and loaded into Config. The array that
            // LoadValue returns is kept so it can be put back afterwards.
            int[] currentValues = Config.LoadValue(RegistryUtil.ByteToInt32(Config.Default.Value));
            try {
                // InitializeValues now reads the defaults, because Config holds the default array
                // at this point.
                InitializeValues();
            }
            finally {
                // The finally restores the previous array even if InitializeValues throws. This
                // leaves Config unchanged and only the controls showing defaults.
                Config.LoadValue(currentValues);
            }
            // From here on, values that InitializeValues takes from managers, paths, colors, fonts
            // or the opacity mapping rather than from the int array are set to fixed defaults.
            tbLanguageFile.Clear();
            lnRecentTab.Value = 24;
            lnRecentFile.Value = 24;
            lnRecentFile_Exe.Value = 16;
            lnTabDragHoverChangeDelay.Value = 700;
            lnTabAnimationFactor.Value = 0;
            tbDefaultTabLoc.Clear();
            tbDefaultTabLoc.Tag = null;
            tbBarAction_DblClk.Clear();
            tbBarAction_MdlClk.Clear();
            // All four modifier rows are cleared, not only the two visible text boxes.
            barActionStrs = new string[4, 2] { { string.Empty, string.Empty }, { string.Empty, string.Empty }, { string.Empty, string.Empty }, { string.Empty, string.Empty } };
            // Returns the action page to its first tab.
            tabControlTabAction.SelectedIndex = 0;
            lnToolbarAutoHideDelay.Value = 2000;
            lnToolbarAutoExpandDelay.Value = 500;
            sampleListViewPanel1.RefreshColors(Config.Default.ViewRowColorOdd, Config.Default.ViewRowTextColorOdd, Config.Default.ViewRowColorEven, Config.Default.ViewRowTextColorEven);
            lnTabWidth.Value = 80;
            lnTabWidthMax.Value = 150;
            lnTabWidthMin.Value = 70;
            lnTabHeight.Value = 28;
            // A null Font makes the button fall back to its parent's font, and the same happens
            // for the preview font below.
            btnChooseTabFont.Font = null;
            btnActTxtClr.ForeColor = Color.Black;
            btnInactTxtClr.ForeColor = Color.Gray;
            btnShadowAct.ForeColor = Color.Silver;
            btnShadowIna.ForeColor = Color.White;
            tbTabImagePath.Clear();
            // The chained assignment sets all four margins to 0.
            nudSizingMarginL.Value = nudSizingMarginT.Value = nudSizingMarginR.Value = nudSizingMarginB.Value = 0;
            btnChooseClassicHiliteColor.ForeColor = System.Drawing.SystemColors.Highlight;
            lnTabTextOffsetX.Value = 0;
            nudTabTextOffsetY.Value = 0;
            btnChooseToolbarColor.BackColor = SystemColors.Control;
            btnVertVBarBGColor.BackColor = Config.Default.ExplorerBarVertBGColor;
            btnBottomBarBGColor.BackColor = Config.Default.ExplorerBarHrztBGColor;
            tbToolbarImage.Clear();
            // Index 9 matches a stored opacity of 250 under the mapping in InitializeValues.
            lcMenuOpacity.SelectedIndex = 9;
            lnMenuMaxChar.Value = 40;
            lnPreviewMaxWidth.Value = 512;
            nudPreviewMaxHeight.Value = 256;
            lnPreviewMovieMaxWidth.Value = 512;
            nudPreviewMovieMaxHeight.Value = 256;
            lnTextPreviewMaxWidth.Value = 256;
            nudTextPreviewMaxHeight.Value = 256;
            lnTextPreviewSizeKB.Value = 1;
            btnChoosePreviewFont.Font = null;
            // Runs the button's click handler, which does the extension reset.
            btnPreviewExtDefault.PerformClick();
            lcPreviewOpacity.SelectedIndex = 9;
            lnPreviewMaxCacheSize.Value = 256;
            // 250 corresponds to a stored volume of 0.25. As in InitializeValues, the Scroll
            // handler is called directly because setting Value does not raise it.
            trackBarPreviewVol.Value = 250;
            trackBarPreviewVol_Scroll(trackBarPreviewVol, EventArgs.Empty);
            lcSubDirTipMenuOpacity.SelectedIndex = 9;
            lnDragHoverMenuDelay.Value = 1200;
            tbDesktopToolTitleImage.Clear();
            nudDektopSizingMarginL.Value = nudDektopSizingMarginT.Value = nudDektopSizingMarginR.Value = nudDektopSizingMarginB.Value = 0;
            tbCopySound.Clear();
            tbCutSound.Clear();
            tbPasteSound.Clear();
            tbDeleteSound.Clear();
            lnSaveSettingInterval.Value = 7;
            tbSaveSetting.Clear();
            // The button is clicked only while it is enabled, which InitializeValues sets from
            // whether any dialog is suppressed.
            if(btnClearNoDialogFlags.Enabled) {
                btnClearNoDialogFlags.PerformClick();
            }

            fNowLoadingDefVal = false;
        }

        /// <summary>
        /// Saves the current control values, reports to the callback if one is set, and closes the
        /// dialog unless fApply is true. SaveSettings runs before the callback, so the callback
        /// sees the settings already written.
        /// </summary>
        void Save(bool fApply)
        {
            SaveSettings(fApply);
            if(callBack != null) {
                // Apply is reported as DialogResult.Yes and a final save as OK.
                var ret = new OptionDialogCallbackInfo(fApply ? System.Windows.Forms.DialogResult.Yes : System.Windows.Forms.DialogResult.OK);
                ret.LanguageFileChanged = fChanged_LaguageFile;
                // ReBarBackgroundColorChanged takes the value of
                // fChanged_ReBarBackgroundColorTurnedOff.
                ret.ReBarBackgroundColorChanged = fChanged_ReBarBackgroundColorTurnedOff;
                callBack(ret);
            }
            if(!fApply) {
                // callBack is cleared before Close, so no later Save on this form reports through
                // it again.
                callBack = null;
                Close();
            }
        }
    }
}
