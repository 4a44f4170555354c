/*
 * Copies stored settings into the option dialog's controls, either for one tab page or for every
 * page at once. The single method reads Config flags and numbers, plus a few manager and helper
 * properties, and writes them into checkboxes, checkbox-list controls, combo boxes, numeric
 * inputs, color buttons and text boxes. Each page block runs when the requested tab matches it or
 * when no tab is specified. Many values are inverted, combined or remapped on the way, and several
 * controls take their enabled state from other settings. The user-events page also builds working
 * copies of event tables and attaches control event handlers, and any exception is logged and ends
 * the pass.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        //待初期化対象のページを計算し,InitializeValues を実行する
        private void InitializeValues(OptionDialogTab pageInitialize, bool fStartUP = false) {
            // One try covers every page, so an exception in any block ends the pass there. Pages
            // filled earlier keep their new values, later pages keep whatever they showed before,
            // and the error only reaches the critical log at the end.
            try {
            // ==================================================================
            // == Tabs の Options 項目の状態を初期化する
            // ==================================================================
                // ------------------------------------------------------------------
                // General Settings Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.General) {
                    cgShowTooltip.Checked = Config.Bool(Scts.ShowTooltip);
                    chbDetailTooltip.Checked = Config.Bool(Scts.DetailTooltip);

                    // The chained assignment puts the same path in the text box and in
                    // pathLanguageFile_Old, so the field holds the value as it stood when the page
                    // was loaded.
                    tbLanguageFile.Text = pathLanguageFile_Old = Config.Path_LanguageFile;

                    //Check Update
                    chbUpdateCheck.Checked = Config.Bool(Scts.CheckUpdate);
                    chbUpdateCheckNoBeta.Checked = Config.Bool(Scts.CheckUpdateNoBeta);

                    // Integer division by 1000 drops any remainder: a stored 15000 shows as 15,
                    // and 1500 shows as 1.
                    lnResolverLongTimeout.Value = Config.ResolverLongTimeout / 1000;
                    chbWaitNetworkTimeout.Checked = Config.Bool(Scts.WaitForNetworkTimeout);
                }

                // ------------------------------------------------------------------
                // History Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.History) {
                    cgRecentTab.Checked = Config.Bool(Scts.SaveRecentTab);
                    // The maximum count comes from RecentTabManager rather than from a Config key;
                    // RecentFileManager supplies the file limits below in the same way.
                    lnRecentTab.Value = RecentTabManager.MaxCapacity;
                    lcRecentTabWhen.SetSelectedIndexSafe(Config.Get(Scts.SaveRecentTabWhen));
                    chbRecentTabAllowDuplication.Checked = Config.Bool(Scts.RecentTabAllowDuplication);
                    chbRecentTabClearOnLogoff.Checked = Config.Bool(Scts.RecentTabPerSession);

                    // This setting is read as a number rather than through Config.Bool, and any
                    // value above zero counts as on.
                    cgRecentFile.Checked = Config.Get(Scts.SaveRecentFile) > 0;
                    lnRecentFile.Value = RecentFileManager.MaxCapacity;

                    // One stored number drives two checkboxes: 0 leaves both clear, 1 checks only
                    // the menu box, and 2 checks both the menu box and the arguments box.
                    chbRecentFile_AppMenu.Checked = Config.Get(Scts.SaveRecentFileFromAppLauncher) > 0;
                    chbRecentFile_AppArgs.Checked = Config.Get(Scts.SaveRecentFileFromAppLauncher) == 2;
                    // This control carries both a checked state and a number. The check comes from
                    // whether separate exe storage is above zero, and the number from
                    // RecentFileManager.ExeMaxCapacity.
                    lnRecentFile_Exe.Checked = Config.Get(Scts.SaveRecentFileExeFileSeparate) > 0;
                    lnRecentFile_Exe.Value = RecentFileManager.ExeMaxCapacity;

                    chbRecentFileClearOnLogoff.Checked = Config.Bool(Scts.RecentFilePerSession);

                    // Any nonzero stored order value checks the box, so 1 and 2 would both show as
                    // checked.
                    chbRecentTabOrder.Checked = Config.Get(Scts.RecentTabOrder) != 0;
                    chbRecentFileOrder.Checked = Config.Get(Scts.RecentFileOrder) != 0;
                }

                // ------------------------------------------------------------------
                // Tab Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Tab) {

                    // New-tab location and next-active-tab use the raw stored number as the combo
                    // index, while multi-row goes through Config.GetComboBoxIndex.
                    lcNewtabLoc.SetSelectedIndexSafe(Config.Get(Scts.NewTabLocation));
                    lcNextActiveTabOnClose.SetSelectedIndexSafe(Config.Get(Scts.NextActiveTab));
                    lcMultiRows.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.MultiRow));

                    // Each flag's array position must match the item order of the checkbox-list
                    // control, as the index comments show. Item 5 holds the negation of its key,
                    // so NoWheelTabChange false shows as checked.
                    cbcTabs.InitializeValues(new bool[] {
                        Config.Bool(Scts.ActivateNewTab),           //0
                        Config.Bool(Scts.NoSameTab),                //1
                        Config.Bool(Scts.TabNumber),                //2
                        Config.Bool(Scts.TabAutoSuffix),            //3
                        Config.Bool(Scts.CloseTabOnSeparated),      //4
                        !Config.Bool(Scts.NoWheelTabChange),        //5
                        Config.Bool(Scts.TabWheelWithRightBtn),      //6
                        Config.Bool(Scts.TabAnimation),             //7
                        Config.Bool(Scts.ReverseRTLTabBar),         //8
                        Config.Bool(Scts.CloseFailedTab),           //9
                        Config.Bool(Scts.PlusButtonOnTabBar)        //10
                        });
                    lnTabAnimationFactor.Value = Config.TabAnimationFactor;

                    // The group checkbox and its child list come from separate keys, and the child
                    // values are loaded even when the group is unchecked.
                    cgTabCloseButton.Checked = Config.Bool(Scts.TabCloseButton);        //close Tab Button
                    cbcTabCloseButtons.InitializeValues(new bool[] {
                        Config.Bool(Scts.TabCloseButtonWithAlt),                        //0
                        Config.Bool(Scts.TabCloseButtonOnHover)                         //1
                        });

                    cgTabFolderIcon.Checked = Config.Bool(Scts.TabFolderIcon);          //tab folder icons
                    cbcTabIcons.InitializeValues(new bool[] {
                        Config.Bool(Scts.TabFolderIconShowMenu),                        //0
                        Config.Bool(Scts.TabSubDirMenuAreaExtended),                    //1
                        Config.Bool(Scts.TabFolderIconDriveLetter)                      //2
                        });

                    cbcLockedTabBehaviors.InitializeValues(new bool[] {
                        Config.Bool(Scts.LockedTabPreventsSelectionChange),             //0
                        Config.Bool(Scts.LockedTabCanNotNavigate),                      //1
                        Config.Bool(Scts.LockedTabLocksWindow)                          //2
                        });

                    cgTabSwitcher.Checked = Config.Bool(Scts.ShowTabSwitcher);          //tab switcher
                    lnTabSwitchItem.Value = Config.TabSwitchItemCount;
                    // The Aero option is loaded from Config and then hidden, so the control keeps
                    // the stored value without showing it.
                    chbTabSwitcherAero.Checked = Config.Bool(Scts.TabSwitcherAero);
                    chbTabSwitcherAero.Visible = false; //No support in Win8 and later
                }

                // ------------------------------------------------------------------
                // Window Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Window) {
                    // Items 5 and 6 hold negated keys: ShowMenuBar true appears unchecked, and
                    // DisableWindowHorizontalMaximize false appears checked.
                    cbcWindow.InitializeValues(new bool[] {
                        Config.Bool(Scts.OpenFolderInCurrentMonitor),               //0
                        Config.Bool(Scts.SendWindowToTrayOnMinimize),               //1
                        Config.Bool(Scts.LockWindowSize),                           //2
                        Config.Bool(Scts.SaveWindowTransparency),                   //3
                        Config.Bool(Scts.SaveExplorerTopMost),                      //4
                        !Config.Bool(Scts.ShowMenuBar),                             //5
                        !Config.Bool(Scts.DisableWindowHorizontalMaximize)          //6
                        });

                    cgRestoreTabInNewWnd.Checked = Config.Bool(Scts.RestoreTabs);
                    // Item 1 shows the opposite of RestoreAlways.
                    cbcRestoreTabs.InitializeValues(new bool[] {
                        Config.Bool(Scts.RestoreLockedTabs),                        //0
                        !Config.Bool(Scts.RestoreAlways)                            //1
                        });

                    cgDefaultTab.Checked = Config.Bool(Scts.UseDefaultTab);
                    // The stored default location is cast to ItemIDList before it is handed to the
                    // location text box.
                    tbDefaultTabLoc.InitializeLocation((ItemIDList)Config.DefaultTabLocation);
                    chbDoNotCloseDefaultTab.Checked = Config.Bool(Scts.NoCloseDefaultTab);

                    lcFocusOnStartup.SetSelectedIndexSafe(Config.Get(Scts.FocusOnStartUp));
                    lcCaptorView.SetSelectedIndexSafe(Config.Get(Scts.CapturingView));

                    cgbCapturing.Checked = Config.Bool(Scts.CaptureWindow);
                    // The disabled mask is sized to the list's item count. Only slots 0 and 1 are
                    // written, so items 2, 3 and any further items stay enabled (false).
                    var capturingDisabled = new bool[cbcCapturing.Items.Count];
                    // Item 0 is disabled when process capturing is not enabled on the local
                    // machine. Item 1 is disabled when the shell-exe hook setting is off or when
                    // item 0 is disabled.
                    capturingDisabled[0] = !ExplorerProcessCaptor.EnabledInLocalMachine;
                    capturingDisabled[1] = !Config.Bool(Scts.CaptureWindowByShellExeHook) || capturingDisabled[0];
                    cbcCapturing.Disabled = capturingDisabled;
                    // Items 0 and 1 are forced unchecked whenever item 0 is disabled. With
                    // EnabledInLocalMachine false, both show clear whatever
                    // CaptureWindowByShellExeHook or NoCaptureWinKeyAndE hold. Item 1 is also
                    // negated, so NoCaptureWinKeyAndE false shows as checked.
                    cbcCapturing.InitializeValues(new bool[] {
                        Config.Bool(Scts.CaptureWindowByShellExeHook) && !capturingDisabled[0],   //0
                        !Config.Bool(Scts.NoCaptureWinKeyAndE) && !capturingDisabled[0],          //1
                        Config.Bool(Scts.MoveCaptorWindow),                                       //2
                        Config.Bool(Scts.NoCaptureDesktop)                                        //3
                        });
                    lcCapturingInVirtualDesktop.SetSelectedIndexSafe(Config.Get(Scts.HowToCaptureVirtualDesktop));
                }

                // ------------------------------------------------------------------
                // Button Bar Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Toolbar) {
                    lcNavigationButton.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ShowNavigationButtons));
                    cbcToolbarOptions.InitializeValues(new bool[] {
                        Config.Bool(Scts.ExplorerBarPriority),                      //0
                        Config.Bool(Scts.TopTabBarStayAboveDefaultView)             //1
                        });
                    // The image array must be built after InitializeValues, because the image for
                    // item 0 depends on that item's checked state read back from the control. Only
                    // item 0 gets an image; the other slots stay null.
                    var toolbarOptionImages = new Bitmap[cbcToolbarOptions.Items.Count];
                    toolbarOptionImages[0] = imageStrip[cbcToolbarOptions[0] ? 16 : 15];
                    cbcToolbarOptions.Images = toolbarOptionImages;
                    cbcAutoShrinkToolbars.InitializeValues(new bool[] {
                        Config.Bool(Scts.AutoHideTabBar),                           //0
                        Config.Bool(Scts.AutoHideBottomTabBar),                     //1
                        Config.Bool(Scts.AutoHideCommandBar1st),                    //2
                        Config.Bool(Scts.AutoHideCommandBar2nd),                    //3
                        Config.Bool(Scts.AutoHideCommandBarV)                       //4
                        });
                    cbcAutoShrinkOnSoleTab.InitializeValues(new bool[] {
                        Config.Bool(Scts.ShrinkTabBarOnlyWhenSoleTab),              //0
                        Config.Bool(Scts.ShrinkBtmBarOnlyWhenSoleTab)               //1
                        });
                    // The sole-tab values are loaded into the list above even when these masks
                    // grey their items out, so a disabled item can still show a stored check.
                    var soleTabDisabled = new bool[cbcAutoShrinkOnSoleTab.Items.Count];
                    soleTabDisabled[0] = !Config.Bool(Scts.AutoHideTabBar);         //0: depends Config.AutoHideTabBar
                    soleTabDisabled[1] = !Config.Bool(Scts.AutoHideBottomTabBar);   //1: depends Config.AutoHideBottomTabBar
                    cbcAutoShrinkOnSoleTab.Disabled = soleTabDisabled;
                    // Item 0 is the negation of NoExpandToolbarsOnTabChange.
                    cbcShrinkToolbarOpts.InitializeValues(new bool[] {
                        !Config.Bool(Scts.NoExpandToolbarsOnTabChange),             //0
                        Config.Bool(Scts.ExpandToolbarsMaximizedWnd),               //1
                        Config.Bool(Scts.NoAutoShowToolbars)                        //2
                        });
                    lnToolbarAutoHideDelay.Value = Config.AutoHideToolbarDelay;
                    lnToolbarAutoExpandDelay.Value = Config.AutoShowToolbarDelay;

                    // The two radio buttons take opposite values from one flag, so exactly one
                    // starts checked: TabBarPriority false selects the top bar.
                    rbTopTabbarPriority.Checked = !Config.Bool(Scts.TabBarPriority);
                    rbBottomTabbarPriority.Checked = Config.Bool(Scts.TabBarPriority);
                }

                // ------------------------------------------------------------------
                // UserEvents Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.UserEvents) {
                    // When fNowLoadingDefaultValue_Event is set, the whole user-events block is
                    // skipped. The working arrays, combo selections and handler subscriptions then
                    // stay as they were.
                    if(!fNowLoadingDefaultValue_Event) {
                        //header lines don't have related action. So they are set as -1 to prevent modification
                        interactiveEventValues = UserEvents.LoadClonedInteractiveValues();
                        // These writes go into the working copy loaded just above and happen
                        // before the loop below. The combos for rows 0, 18 and 24 are therefore
                        // selected with -1.
                        interactiveEventValues[0][0] = -1;
                        interactiveEventValues[18][0] = -1;
                        interactiveEventValues[24][0] = -1;
                          
                        // The loop bound comes from UserEvents.InteractiveEventValues, while the
                        // values come from the cloned interactiveEventValues. Both, along with the
                        // combo and button arrays, need at least that many entries, or indexing
                        // throws into the outer catch.
                        for(int ei = 0; ei < UserEvents.InteractiveEventValues.Length; ei++) {
                            var combo = interactiveEventComboBoxes[ei];
                            
                            // Each combo records its row index, and its handler is attached before
                            // its selection is set. If SetSelectedIndexSafeWithEvents raises
                            // SelectedIndexChanged, the handler is already listening.
                            combo.Index = ei;
                            combo.SelectedIndexChanged += comboBoxesInteractiveEvents_SelectedIndexChanged;
                            combo.SetSelectedIndexSafeWithEvents(interactiveEventValues[ei][0]);
                            interactiveEventButtons[ei].Click += btnAddUserEvents_Click;
                        }

                        //Not implemented yet
                        lcTabClick.Enabled = false;
                        lcViewIconDoubleClick.Enabled = false;
                        lcViewEnterKey.Enabled = false;

                        // Array Clone gives a separate bool array, so writes to
                        // viewMiddleClickIncludeSels do not reach
                        // UserEvents.IncludeSelectionMiddleClick. CheckedChanged is attached after
                        // Checked is assigned, so loading element 0 does not run the handler.
                        viewMiddleClickIncludeSels = (bool[])UserEvents.IncludeSelectionMiddleClick.Clone();
                        chbEventIncludeSelViewMdlClick.Checked = viewMiddleClickIncludeSels[0];
                        chbEventIncludeSelViewMdlClick.CheckedChanged += chbEventIncludeSelViewMdlClick_CheckedChanged;

                        // defaultEventsValues is likewise a separate int array copy. The loop then
                        // walks each event slot through parallel arrays of icon buttons, remove
                        // buttons and labels, all indexed by di.
                        defaultEventsValues = (int[])UserEvents.EventValues.Clone();
                        for(int di = 0; di < UserEvents.EventValues.Length; di++) {
                            var btnEventIcon = defaultEventButtons[di];
                            var eventRemoveButton = defaultEventRemoveButtons[di];
                            var eventLabel = defaultEventLabels[di];
                            btnEventIcon.Click += btnSelectDefEvent_Click;
                            // The remove button starts enabled only when the slot holds a nonzero
                            // value, so a stored 0 gives a disabled button. It reads
                            // UserEvents.EventValues, which at this point holds the same numbers
                            // as the copy.
                            eventRemoveButton.Enabled = UserEvents.EventValues[di] != 0;
                            eventRemoveButton.Click += removeDefaultEventButton_Click;
                            toolTip.SetToolTip(btnEventIcon, StringResources.Option.OptionTooltip[22]);

                            // The persistent ID is looked up in CommandButtonManager. A match
                            // supplies the icon through makeEventButtonImage and the label text.
                            // No match falls back to a fixed image from imageStripFileOps and an
                            // empty label.
                            CommandButtonInfo ei = CommandButtonManager.FindByPersistentID(UserEvents.EventValues[di]);
                            if(ei != null) {
                                btnEventIcon.Image = makeEventButtonImage(ei);
                                eventLabel.Text = ei.DisplayText;
                            } else {
                                btnEventIcon.Image = imageStripFileOps[7];
                                eventLabel.Text = string.Empty;
                            }
                        }
                    }
                }

                // ------------------------------------------------------------------
                // DragDrop Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.DragDrop) {
                    // The group checkbox is the negation of TabIsNotDragSource. The two radio
                    // buttons below form a complementary pair set from TabDragDropCreateWindow, so
                    // exactly one is checked.
                    cgTabAsDragSource.Checked = !Config.Bool(Scts.TabIsNotDragSource);
                    rbTabDragSourceAsTab.Checked = Config.Bool(Scts.TabDragDropCreateWindow);
                    rbTabDragSourceAsFolder.Checked = !rbTabDragSourceAsTab.Checked;

                    cgTabAsDropTarget.Checked = Config.Bool(Scts.TabIsDropTarget);
                    lcDefaultDragEffect.SetSelectedIndexSafe(Config.Get(Scts.TabDefaultDropEffect));

                    lcDragHoverAction.SetSelectedIndexSafe(Config.Get(Scts.TabDragHoverAction));
                    lnTabDragHoverChangeDelay.Value = Config.HoverTabChangeDelay;
                    // Several drag-drop options are stored as negative flags and shown inverted
                    // here and below: TabIsNotDragSourceToTab false, for example, shows the box
                    // checked.
                    chbTabAcceptsFromTabInTheBar.Checked = !Config.Bool(Scts.TabIsNotDragSourceToTab);

                    cgBarAsDropTarget.Checked = !Config.Bool(Scts.TabBarIsNotDropTatget);
                    chbBarAcceptsFromTabInTheBar.Checked = !Config.Bool(Scts.TabIsNotDragSourceToBar);
                    chbAllowDuplicationOnBar.Checked = Config.Bool(Scts.AllowSameTabIfDropped);
                }

                // ------------------------------------------------------------------
                // FolderView Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.FolderView) {
                    // Items 4 and 7 hold negated keys, so NoNameDisplayTipForDetailView false
                    // shows item 4 checked.
                    cbcFolderView.InitializeValues(new bool[] {
                        Config.Bool(Scts.ViewBSKeyGoUp),                    //0
                        Config.Bool(Scts.ViewCursorLoop),                   //1
                        Config.Bool(Scts.ViewF2ChangeTextSelection),        //2
                        Config.Bool(Scts.ViewHorizontalScroll),             //3
                        !Config.Bool(Scts.NoNameDisplayTipForDetailView),   //4
                        Config.Bool(Scts.MouseXButtonsNavigation),          //5
                        Config.Bool(Scts.SwapMouseXButtons),                //6
                        !Config.Bool(Scts.ViewXBtnNoNavInAllViewShft)       //7
                        });

                    // Only a startup call reads the shell-extension state from ShellExtHelper. Any
                    // later call loads both items as unchecked.
                    if(fStartUP) {
                        cbcEvbeTecCommands.InitializeValues(new bool[] {
                            ShellExtHelper.IsItemContextMenuHandlerEnabled,     //0
                            ShellExtHelper.IsBackgroundContextMenuHandlerEnabled//1
                        });
                    } else {
                        var values = new bool[2];
                        cbcEvbeTecCommands.InitializeValues(values);
                    }
                    cbFolderVerbs.Checked = !Config.Bool(Scts.NoFolderVerbs);
                    // The folder-verbs checkbox is greyed out while CaptureWindow is on, but its
                    // checked state is still loaded from NoFolderVerbs.
                    cbFolderVerbs.Enabled = !Config.Bool(Scts.CaptureWindow);

                    cgViewIncrementalSearch.Checked = Config.Bool(Scts.IncrementalSearch);
                    cbcIncrementalSearch.InitializeValues(new bool[] {
                        Config.Bool(Scts.IncrementalSearchPartialMatch),    //0
                        !Config.Bool(Scts.IncrementalNoUseIFilterPlgin)     //1
                    });
                    lnIncrementaSearch.Value = Config.IncrementalSearchTimeout;
                }

                // ------------------------------------------------------------------
                // CompatibleView Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.CompatibleView) {
                    cgCompatListView.Checked = Config.Bool(Scts.ViewVistaLayout);
                    cbcCompatListView.InitializeValues(new bool[] {
                        Config.Bool(Scts.ViewNoFullRowSelect),              //0
                        Config.Bool(Scts.AlwaysColumnHeader),               //1
                        Config.Bool(Scts.ViewWatermarking),                 //2
                        !Config.Bool(Scts.NoOriginalFocusRectangle)         //3
                        });
                    // As with the exe-file limit, one control holds both the fixed-width flag as
                    // its check and the column width as its value.
                    lnViewColWidthForList.Checked = Config.Bool(Scts.ViewFixWidthListColumn);
                    lnViewColWidthForList.Value = Config.ViewColumnWidthList;

                    // The group checkbox reflects whether ViewColorManager reports a sort-column
                    // color, not a Config flag.
                    cgCmptblVwSelClmnBg.Checked = ViewColorManager.IsSortColumnColorSet;
                    // Item 1 can only be checked when item 0 is not. With both
                    // ViewSelClmnClrOverExtClrs and ViewSelClmnClrBlendExtClrs true, item 0 shows
                    // checked and item 1 clear.
                    cbcSelectedColumnColor.InitializeValues(new bool[] {
                        Config.Bool(Scts.ViewSelClmnClrOverExtClrs),        //0
                        Config.Bool(Scts.ViewSelClmnClrBlendExtClrs) && !Config.Bool(Scts.ViewSelClmnClrOverExtClrs),//1: depends !ViewSelClmnClrOverExtClrs
                        Config.Bool(Scts.SelectedColumnUseAccentColor)      //2
                        });
                    trackBarSelClmnLum.Value = Config.SelectedColumnAccentColorLuminosity;
                    // The handler is attached after Value is assigned, so loading the stored
                    // luminosity does not run it. The enabled state of the label and trackbar is
                    // set directly from SelectedColumnUseAccentColor instead.
                    trackBarSelClmnLum.ValueChanged += TrackBarSelClmnLum_ValueChanged;
                    lblSelClmnLuminosity.Enabled
                        = trackBarSelClmnLum.Enabled
                        = Config.Bool(Scts.SelectedColumnUseAccentColor);
                    
                    // The mask keeps the low 24 bits, the COLORREF red, green and blue bytes, and
                    // drops the high byte before FromWin32. For example, 0xFF0000FF becomes
                    // 0x000000FF, which FromWin32 reads as pure red.
                    btnColorChooseCmptblVwSelClmnBg.Color = ColorTranslator.FromWin32(Config.ListViewSortColumnUserColor & 0xFFFFFF);

                    // The extended-colors group is checked when ViewDisableExtendedColor is false,
                    // and item 2 of the list below is also negated.
                    cgCmptblVwExtColors.Checked = !Config.Bool(Scts.ViewDisableExtendedColor);
                    cbcCustomColorOpt.InitializeValues(new bool[] {
                        Config.Bool(Scts.ViewEnableColorShellExt),          //0
                        Config.Bool(Scts.ViewExtClrOverwritesNTFSClr),      //1
                        !Config.Bool(Scts.ViewExtClrIgnoreRename)           //2
                        });

                    tbWatermark_Def.Text = Config.Path_Watermark_General;
                    tbWatermark_Doc.Text = Config.Path_Watermark_Document;
                    tbWatermark_Pct.Text = Config.Path_Watermark_Picture;
                    tbWatermark_Msc.Text = Config.Path_Watermark_Music;
                    tbWatermark_Mov.Text = Config.Path_Watermark_Movie;
                }

                // ------------------------------------------------------------------
                // MultipleFolders Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.ExtraView) {
                    // This uses the same complementary radio pattern: ExtraViewPriority false
                    // selects the 2nd view and true selects the 3rd.
                    rbPriority2ndView.Checked = !Config.Bool(Scts.ExtraViewPriority);
                    rbPriority3rdView.Checked = Config.Bool(Scts.ExtraViewPriority);
                    // The left list reads the 3rd-view keys and the bottom list reads the 2nd-view
                    // keys. Items 1 and 5 are negated in both lists.
                    cbcExtraViewLeft.InitializeValues(new bool[] {
                        Config.Bool(Scts.ExtraViewTreeVisible3rd),          //0
                        !Config.Bool(Scts.ExtraViewNoDetailsPane3rd),       //1
                        Config.Bool(Scts.ExtraViewCommandBar3rd),           //2
                        Config.Bool(Scts.ExtraViewAlwaysAddStartups3rd),    //3
                        Config.Bool(Scts.ExtraViewHideBarOnLastTabClosed3rd),//4
                        !Config.Bool(Scts.ExtraViewNoDefaultLocation3rd)    //5
                        });
                    cbcExtraViewBottom.InitializeValues(new bool[] {
                        Config.Bool(Scts.ExtraViewTreeVisible2nd),          //0
                        !Config.Bool(Scts.ExtraViewNoDetailsPane2nd),       //1
                        Config.Bool(Scts.ExtraViewCommandBar2nd),           //2
                        Config.Bool(Scts.ExtraViewAlwaysAddStartups2nd),    //3
                        Config.Bool(Scts.ExtraViewHideBarOnLastTabClosed2nd),//4
                        !Config.Bool(Scts.ExtraViewNoDefaultLocation2nd)    //5
                        });
                    lcExtraViewAddressBarBottom.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ExtraViewAddressBar2nd));
                    lcExtraViewAddressBarLeft.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ExtraViewAddressBar3rd));
                    lcExtraViewNavButtonBottom.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ExtraViewNavButtons2nd));
                    lcExtraViewNavButtonLeft.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.ExtraViewNavButtons3rd));
                    cbcExtraViewGeneral.InitializeValues(new bool[] {
                        Config.Bool(Scts.FocusNextViewByTabIfFocused),      //0
                        !Config.Bool(Scts.ExtraViewNoKeepViewRatio),        //1
                        Config.Bool(Scts.ExtraViewNotFilterButSearch)       //2
                        });

                    // The tab-location index is 2 when the view has no tab. Otherwise, a nonzero
                    // tab-bar position index gives 0 and a zero index gives 1. For example, with
                    // NoTab false, position index 1 selects 0 and position 0 selects 1.
                    lcExtraViewTabLocBottom.SetSelectedIndexSafe(Config.Bool(Scts.ExtraViewNoTab2nd) ? 2 : Config.GetComboBoxIndex(Scts.ExtraViewTabBarPos2nd) != 0 ? 0 : 1);
                    lcExtraViewTabLocLeft.SetSelectedIndexSafe(Config.Bool(Scts.ExtraViewNoTab3rd) ? 2 : Config.GetComboBoxIndex(Scts.ExtraViewTabBarPos3rd) != 0 ? 0 : 1);

                    // The enabled states set next read item 5 of the left and bottom lists loaded
                    // above, which is true when the matching NoDefaultLocation key is false. Both
                    // lists must therefore be initialized before those lines.
                    InitializeDefaultLocExtra();

                    //depend on UseAdditional****
                    tbDefaultLocExtraViewLeft.Enabled
                        = btnDefaultLocExtraViewLeft.Enabled
                        = cbcExtraViewLeft[5];
                    tbDefaultLocExtraViewBottom.Enabled
                        = btnDefaultLocExtraViewBottom.Enabled
                        = cbcExtraViewBottom[5];

                    cbcExtraViewLeftDefault.InitializeValues(new bool[] {
                        Config.Bool(Scts.ExtraViewDefaultTabOnClose3rd),    //0
                        Config.Bool(Scts.ExtraViewNoCloseDefaultTab3rd)     //1
                        });
                    cbcExtraViewBottomDefault.InitializeValues(new bool[] {
                        Config.Bool(Scts.ExtraViewDefaultTabOnClose2nd),    //0
                        Config.Bool(Scts.ExtraViewNoCloseDefaultTab2nd)     //1
                        });
                }

                // ------------------------------------------------------------------
                // View Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Appearance) {
                    lcTabSizeMode.SetSelectedIndexSafe(Config.Get(Scts.TabSizeAuto));
                    lnTabWidth.Value = Config.TabWidth;
                    lnTabWidthMax.Value = Config.MaxTabWidth;
                    lnTabWidthMin.Value = Config.MinTabWidth;
                    lnTabHeight.Value = Config.TabHeight;
                    // One flag sets both the padding checkbox and whether the right-padding input
                    // is enabled. The left padding value sits in lnTabPadding itself.
                    nudTabPaddingR.Enabled = lnTabPadding.Checked = Config.Bool(Scts.TabPaddingEnabled);
                    lnTabPadding.Value = Config.TabPadding.Left;
                    nudTabPaddingR.Value = Config.TabPadding.Right;
                    // The tab font is built only when a name is stored and the size is above zero.
                    // If TryParse fails, fStyle is reset to its default, Regular. Any exception
                    // from building the Font is swallowed, leaving the button's current font.
                    if(!string.IsNullOrEmpty(Config.TabFontName) && Config.TabFontSize > 0) {
                        try {
                            FontStyle fStyle = FontStyle.Regular;
                            Enum.TryParse(Config.TabFontStyle.ToString(), out fStyle);
                            btnChooseTabFont.Font = new Font(Config.TabFontName, Config.TabFontSize, fStyle);
                        } catch {
                        }
                    }
                    // The stored number is cast straight to FontStyle flags and split into four
                    // items in the order Bold, Italic, Strikeout, Underline. For example, 3 (Bold
                    // | Italic) gives true, true, false, false.
                    var fsa = (FontStyle)Config.TabFontStyleActive;
                    cbcActiveTabFontStyle.InitializeValues(new bool[] {
                        fsa.HasFlag(FontStyle.Bold),                            //0
                        fsa.HasFlag(FontStyle.Italic),                          //1
                        fsa.HasFlag(FontStyle.Strikeout),                       //2
                        fsa.HasFlag(FontStyle.Underline)                        //3
                        });
                    lcTabTextAlignment.SetSelectedIndexSafe(Config.Get(Scts.TabTextAlign));
                    btnActTxtClr.Color = Config.TabTextActiveColor;
                    btnInactTxtClr.Color = Config.TabTextInactiveColor;
                    cgTabShadowClr.Checked = Config.Bool(Scts.TabTextShadow);
                    btnShadowAct.Color = Config.TabTextShadowActiveColor;
                    btnShadowIna.Color = Config.TabTextShadowInactiveColor;
                    lnTabTextOffsetX.Value = Config.TabTextOffset.X;
                    nudTabTextOffsetY.Value = Config.TabTextOffset.Y;
                    lnTabIconOffsetX.Value = Config.TabIconOffset.X;
                    nudTabIconOffsetY.Value = Config.TabIconOffset.Y;

                    tbTabCloseButtonImage.Text = Config.Path_TabCloseButtonImage;
                    lnTabCloseButtonOffsetX.Value = Config.TabCloseButtonOffset.X;
                    nudTabCloseButtonOffsetY.Value = Config.TabCloseButtonOffset.Y;
                    chbTabCloseButtonSkin.Checked = !Config.Bool(Scts.TabCloseButtonDisableSkin);

                    tbTabLockImage.Text = Config.Path_TabLockImage;
                    lnTabLockImageOffsetX.Value = Config.TabLockButtonOffset.X;
                    nudTabLockImageOffsetY.Value = Config.TabLockButtonOffset.Y;
                    chbTabLockSkin.Checked = !Config.Bool(Scts.TabLockIconDisableSkin);

                    // The combo index comes from TabRenderingModeFromConfig applied to the stored
                    // mode, not from the stored number directly.
                    lcTabDrawMode.SetSelectedIndexSafe(TabRenderingModeFromConfig(Config.Get(Scts.TabRenderingMode)));
                    tbTabImagePath.Text = Config.Path_TabImage;
                    nudSizingMarginL.Value = Config.TabImageSizingMargin.Left;
                    nudSizingMarginT.Value = Config.TabImageSizingMargin.Top;
                    nudSizingMarginR.Value = Config.TabImageSizingMargin.Right;
                    nudSizingMarginB.Value = Config.TabImageSizingMargin.Bottom;
                    btnChooseClassicHiliteColor.Color = Config.TabHiliteColor;

                    // Each bar color follows one pattern: the group checkbox comes from its flag
                    // and the color button from its stored Color. The color is loaded even when
                    // the group is off.
                    cgToolBarColor.Checked = Config.Bool(Scts.RebarBackgroundColor);
                    btnChooseToolbarColor.Color = Config.RebarBackgroundColor;

                    cgVerticalBarColor.Checked = Config.Bool(Scts.DrawVerticalExplorerBarBgColor);
                    btnVertVBarBGColor.Color = Config.ExplorerBarVertBGColor;

                    cgBottomBarColor.Checked = Config.Bool(Scts.DrawHorizontalExplorerBarBgColor);
                    btnBottomBarBGColor.Color = Config.ExplorerBarHrztBGColor;

                    cgToolbarImage.Checked = Config.Bool(Scts.RebarBackgroundImage);
                    // The image option is greyed out when visual styles are off, though its
                    // checked state is still loaded.
                    cgToolbarImage.Enabled = Graphic.IsVisualStyleEnabled;
                    tbToolbarImage.Text = Config.Path_RebarImage;
                    lcToolbarImageMode.SetSelectedIndexSafe(Config.Get(Scts.RebarBackgroundImageMode));

                    // This snapshots the toolbar color checkbox as just loaded from Config,
                    // keeping it in fReBarBackgroundColor_Old.
                    fReBarBackgroundColor_Old = cgToolBarColor.Checked;

                    //Font menu
                    if(!string.IsNullOrEmpty(Config.MenuFontName) && Config.MenuFontSize > 0) {
                        // The menu font follows the tab-font pattern. It is built only with a
                        // stored name and a positive size, a failed parse leaves Regular, and a
                        // construction exception is swallowed.
                        try {
                            FontStyle parsed = FontStyle.Regular;
                            Enum.TryParse(Config.MenuFontStyle.ToHexString(), out parsed);
                            btnChooseMenuFont.Font = new Font(Config.MenuFontName, Config.MenuFontSize, parsed);
                        } catch {
                        }
                    }
                    lcMenuRenderer.SetSelectedIndexSafe(MenuRenderingModeFromConfig());

                    // The stored opacity is divided by 25 with integer division, then reduced by
                    // one to give the item index: 100 selects index 3 and 50 selects index 1. An
                    // index beyond the item list throws and ends the pass in the outer catch.
                    // Preview, sub-folder menu and desktop menu opacity use the same mapping.
                    lcMenuOpacity.SelectedIndex = Config.MenuOpacity / 25 - 1;
                    lnMenuMaxChar.Value = Config.MaxMenuChar;

                    chbMenuKeyDisplayString.Checked = !Config.Bool(Scts.DisableMenuShortcutKeyString);

                    //Navigation Pane font color
                    cgNavPaneBkClr.Checked = Config.Bool(Scts.FolderTreeBackColorEnabled);
                    cgNavPaneTxtClr.Checked = Config.Bool(Scts.FolderTreeForeColorEnabled);
                    btnChooseNavPaneBkColor.Color = Config.FolderTreeBackColor;
                    btnChooseNavPaneTxtColor.Color = Config.FolderTreeForeColor;

                    // The group checkboxes come from ViewColorManager. Each view color is masked
                    // to its low 24 bits before FromWin32, as with the sort-column color.
                    cgViewBaseBackColor.Checked = ViewColorManager.IsBackColorSet;
                    btnColorViewBGActive.Color = ColorTranslator.FromWin32(Config.ListViewFocusedBackColor & 0xFFFFFF);
                    btnColorViewBGInactive.Color = ColorTranslator.FromWin32(Config.ListViewBackColor & 0xFFFFFF);

                    cgViewBaseForeColor.Checked = ViewColorManager.IsForeColorSet;
                    btnColorViewTextActive.Color = ColorTranslator.FromWin32(Config.ListViewFocusedForeColor & 0xFFFFFF);
                    btnColorViewTextInactive.Color = ColorTranslator.FromWin32(Config.ListViewForeColor & 0xFFFFFF);

                    //Vista is not support Border color
                    cgViewBorderColors.Enabled = QEnvironment.LaterThan7;
                    // The border group is checked when ViewNoFocusedBorder is false. Its enabled
                    // state is set just above, separately, from QEnvironment.LaterThan7.
                    cgViewBorderColors.Checked = !Config.Bool(Scts.ViewNoFocusedBorder);
                    btnColorViewBorderActive.Color = ColorTranslator.FromWin32(Config.ListViewFocusedBorderColor);
                    btnColorViewBorderInactive.Color = ColorTranslator.FromWin32(Config.ListViewBorderColor);
                }

                // ------------------------------------------------------------------
                // Group Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Group) {
                    cbcGroup.InitializeValues(new bool[] {
                        Config.Bool(Scts.GroupCloseAllOnOpening),           //0
                        Config.Bool(Scts.GroupMenuManagementItems),         //1
                        Config.Bool(Scts.GroupContextMenuManagementItems)   //2
                        });
                    cgGroupSubItems.Checked = Config.Bool(Scts.GroupExpandSubItems);
                    chbGroupItemSubFolderMenu.Checked = Config.Bool(Scts.GroupFolderMenuForSubItems);

                    lcGroupStartUpIndication.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.GroupStartUpIndicator));
                    lcGroupStartUpTabInsertPos.SetSelectedIndexSafe(Config.Get(Scts.GroupStartUpTabLocation));
                    lcGroupColor.SetSelectedIndexSafe(Config.Get(Scts.TabGroupColor));
                    chbGroupColorToMenu.Checked = !Config.Bool(Scts.TabGroupColorNoApplyToMenu);
                }

                // ------------------------------------------------------------------
                // KeyShortcuts Form 関連
                // ------------------------------------------------------------------
                chb3rdPartyPlugin.Checked = Config.Bool(Scts.AllowThirdPartyPlugin);
                // Only the one-key shortcut option is gated by the KeyShortcuts page. The plugin
                // checkbox on the line above is refreshed on every call, whatever page is
                // requested.
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.KeyShortcuts) {
                    chbAllowOnekey.Checked = Config.Bool(Scts.AllowShortcutsWithoutModKeys);
                }

                // ------------------------------------------------------------------
                // Preview Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Preview) {
                    // The preview group follows PreviewTip.IsEnabled rather than a Config key.
                    cgPreview.Checked = PreviewTip.IsEnabled;

                    // Items 6 and 10 hold negated keys, so PreviewSoftwareRendering false shows
                    // item 10 checked.
                    cbcPreview.InitializeValues(new bool[] {
                        Config.Bool(Scts.PreviewShowImageDetails),                  //0
                        Config.Bool(Scts.PreviewForFileInNetwork),                  //1
                        Config.Bool(Scts.PreviewForCompressed),                     //2
                        Config.Bool(Scts.PreviewWithShiftKeyDown),                  //3
                        Config.Bool(Scts.PreviewForInactiveWindow),                 //4
                        Config.Bool(Scts.PreviewTryExifThumbnail),                  //5
                        !Config.Bool(Scts.PreviewNoSaveMediaPosition),              //6
                        Config.Bool(Scts.PreviewOnScreenCorner),                    //7
                        Config.Bool(Scts.PreviewFullSizeMode),                      //8
                        Config.Bool(Scts.PreviewAlwaysMaxSized),                    //9
                        !Config.Bool(Scts.PreviewSoftwareRendering),                //10
                        Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor)  //11
                        });
                    // The slide show uses the check-plus-value control pattern:
                    // PreviewPlayNextOnEnd is the check and the interval is the value.
                    lnPreviewSlideShow.Checked = Config.Bool(Scts.PreviewPlayNextOnEnd);
                    lnPreviewSlideShow.Value = Config.PreviewSlideShowInterval;
                    // The stored delay is clamped into the control's Minimum..Maximum before
                    // assignment. For a range of 0..2000, a stored 5000 shows as 2000 and -10
                    // shows as 0.
                    lnPreviewDelay.Value = Math.Min(Math.Max(Config.PreviewDelayOnView, lnPreviewDelay.Minimum), lnPreviewDelay.Maximum);
                    lcPreviewOpacity.SelectedIndex = Config.PreviewOpacity / 25 - 1;
                    lnPreviewMaxCacheSize.Value = Config.PreviewCacheSize;

                    // Only the font name is checked before building the preview font. If the Font
                    // constructor throws, for example on a size of zero or less, the button keeps
                    // its current font.
                    if(!string.IsNullOrEmpty(Config.PreviewFontName)) {
                        try {
                            FontStyle fStyle = FontStyle.Regular;
                            Enum.TryParse(Config.PreviewFontStyle.ToString(), out fStyle);
                            btnChoosePreviewFont.Font = new Font(Config.PreviewFontName, Config.PreviewFontSize, fStyle);
                        } catch {
                        }
                    }
                    // A color that Graphic.IsTransParentColor reports as transparent leaves its
                    // group unchecked. The buttons still show the color, with alpha forced to 0xFF
                    // so they display it opaque.
                    cgPreviewForeColor.Checked = !Graphic.IsTransParentColor(Config.PreviewTextForeColor);
                    cgPreviewBackColor.Checked = !Graphic.IsTransParentColor(Config.PreviewTextBackColor);
                    btnPreviewForeColor.Color = Color.FromArgb(0xFF, Config.PreviewTextForeColor);
                    btnPreviewBackColor.Color = Color.FromArgb(0xFF, Config.PreviewTextBackColor);

                    lnPreviewMaxWidth.Value = Config.PreviewMaxWidth;
                    nudPreviewMaxHeight.Value = Config.PreviewMaxHeight;
                    lnPreviewMovieMaxWidth.Value = Config.PreviewMovieMaxWidth;
                    nudPreviewMovieMaxHeight.Value = Config.PreviewMovieMaxHeight;

                    lnTextPreviewMaxWidth.Value = Config.TextPreviewMaxWidth;
                    nudTextPreviewMaxHeight.Value = Config.TextPreviewMaxHeight;
                    lnTextPreviewSizeKB.Value = Config.TextPreviewReadFactor;

                    lcPreviewFullScreenInfo.SetSelectedIndexSafe(Config.GetComboBoxIndex(Scts.PreviewFullscreenInfo));
                    lcPreviewFullScreenMonitor.SetSelectedIndexSafe(Config.Get(Scts.PreviewFullscreenMonitor));
                    // The fixed-monitor combo is enabled only when the selection just set is index
                    // 3, so this line must follow that call. InitializePreviewMonitors runs
                    // afterwards.
                    lcPreviewFullScreenFixedMonitor.Enabled = (lcPreviewFullScreenMonitor.SelectedIndex == 3); //Fixed
                    InitializePreviewMonitors();

                    // The volume is scaled by 1000 and truncated to an int: 0.5 becomes 500, and
                    // 0.0005 becomes 0.
                    trackBarPreviewVol.Value = (int)(Config.PreviewSoundVolume * 1000);
                    // Assigning TrackBar.Value does not raise Scroll, so the Scroll handler is
                    // invoked directly with the loaded value.
                    trackBarPreviewVol_Scroll(trackBarPreviewVol, EventArgs.Empty);
                }

                // ------------------------------------------------------------------
                // SubFolderMenu Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.SubFolderMenu) {
                    // SubDirTip is a number: any value above zero turns the menu group on, and
                    // exactly 2 also checks item 4. GroupFileEnabled counts for item 6 only when
                    // it equals 3. Items 9 to 11 hold negated keys.
                    cgSubFolderMenu.Checked = Config.Get(Scts.SubDirTip) > 0;
                    cbcSubFolderMenu.InitializeValues(new bool[] {
                        Config.Bool(Scts.SubDirTipMenuIncludeFiles),                //0
                        Config.Bool(Scts.SubDirTipMenuIncludeHiddens),              //1
                        Config.Bool(Scts.SubDirTipMenuIncludeSystems),              //2
                        Config.Bool(Scts.SubDirTipMenuShowPreview),                 //3
                        Config.Get(Scts.SubDirTip) == 2,                            //4
                        Config.Bool(Scts.SubDirTipForInactiveWindow),               //5
                        Config.Get(Scts.GroupFileEnabled) == 3,                     //6
                        Config.Bool(Scts.SubDirMenuForDropHilited),                 //7
                        Config.Bool(Scts.SubDirTipAndMenuForCompressed),            //8
                        !Config.Bool(Scts.SubDirTipNoGhost),                        //9
                        !Config.Bool(Scts.SubDirMenuNoSortLibraray),                //10
                        !Config.Bool(Scts.SubDirMenuIgnoreCustomColors)             //11
                        });
                    // The command-bar sub-folder tips are separate checkboxes, not items of the
                    // list above.
                    chbSubDirTipForVersatileBarH.Checked = Config.Bool(Scts.CommandBar_EnableSubDirTip2nd);
                    chbSubDirTipForVersatileBarV.Checked = Config.Bool(Scts.CommandBar_EnableSubDirTipVrt);
                    lcSubDirTipSorting.SetSelectedIndexSafe(Config.Get(Scts.SubDirMenuSort));
                    lcSubDirTipMenuOpacity.SelectedIndex = Config.SubFolderMenuOpacity / 25 - 1;
                    lnDragHoverMenuDelay.Value = Config.HoverMenuDelay;
                    // Like the view preview delay, the menu preview delay is clamped into the
                    // control's range before assignment.
                    lnPreviewDelayOnMenu.Value = Math.Min(Math.Max(Config.PreviewDelayOnMenu, lnPreviewDelayOnMenu.Minimum), lnPreviewDelayOnMenu.Maximum);
                }

                // ------------------------------------------------------------------
                // DesktopTool Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Desktop) {
                    // The desktop group is the negation of Desktop_NoDesktopMenuAtAll.
                    cgbDesktopTool.Checked = !Config.Bool(Scts.Desktop_NoDesktopMenuAtAll);
                    cbcDesktopMenu.InitializeValues(new bool[] {
                        Config.Bool(Scts.Desktop_IncludeGroup),                     //0
                        Config.Bool(Scts.Desktop_IncludeRecentTab),                 //1
                        Config.Bool(Scts.Desktop_IncludeRecentFile),                //2
                        Config.Bool(Scts.Desktop_IncludeApplication),               //3
                        Config.Bool(Scts.Desktop_IncludeDesktop)                    //4
                        });
                    // The first true flag wins. Double-click enabled gives 0; otherwise one-click
                    // menu gives 1, middle-click menu gives 2, and none gives 3. With both
                    // double-click and one-click true, 0 is selected.
                    lcbDesktopMenu.SetSelectedIndexSafe(
                        Config.Bool(Scts.Desktop_DesktopDoubleClickEnabled) ? 0 :
                        (Config.Bool(Scts.Desktop_1ClickMenuOnDesktop) ? 1 :
                         (Config.Bool(Scts.Desktop_1MiddelClickMenuOnDesktop) ? 2 : 3)
                        ));

                    // The title image needs a checkbox, a path and four sizing margins, copied
                    // from the stored margin's Left, Top, Right and Bottom.
                    cgDesktopToolTitleImage.Checked = Config.Bool(Scts.Desktop_EnableTitleSkin);
                    tbDesktopToolTitleImage.Text = Config.Path_DesktopToolMenuImage;
                    nudDektopSizingMarginL.Value = Config.DesktopToolSizingMargin.Left;
                    nudDektopSizingMarginT.Value = Config.DesktopToolSizingMargin.Top;
                    nudDektopSizingMarginR.Value = Config.DesktopToolSizingMargin.Right;
                    nudDektopSizingMarginB.Value = Config.DesktopToolSizingMargin.Bottom;
                    cbcDesktopTool.InitializeValues(new bool[] {
                        Config.Bool(Scts.Desktop_OpenFolderInCurrentMonitor),       //0
                        Config.Bool(Scts.Desktop_NoCaptureDesktop),                 //1
                        Config.Bool(Scts.Desktop_EnbleApplicationShortcuts)         //2
                        });
                    lcbDesktopMenuOpacity.SelectedIndex = Config.DesktopMenuOpacity / 25 - 1;
                }

                // ------------------------------------------------------------------
                // Sounds Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Sounds) {
                    chbPlaySound.Checked = Config.Bool(Scts.PlaySoundForError);
                    // PlaySoundOnNavigation is a number: 0 and 1 check the box, while 2 or more
                    // clear it.
                    chbNavSound.Checked = Config.Get(Scts.PlaySoundOnNavigation) < 2;

                    cgOperationSoundCopy.Checked = Config.Bool(Scts.PlaySoundOnCopy);
                    // The sound paths come from FileOperationSound, while the on/off states come
                    // from Config.
                    tbCopySound.Text = FileOperationSound.CopySoundPath;
                    cgOperationSoundCut.Checked = Config.Bool(Scts.PlaySoundOnCut);
                    tbCutSound.Text = FileOperationSound.CutSoundPath;
                    cgOperationSoundPaste.Checked = Config.Bool(Scts.PlaySoundOnPaste);
                    tbPasteSound.Text = FileOperationSound.PasteSoundPath;
                    cgOperationSoundDelete.Checked = Config.Bool(Scts.PlaySoundOnDelete);
                    tbDeleteSound.Text = FileOperationSound.DeleteSoundPath;
                    cgOperationSoundFinish.Checked = Config.Bool(Scts.PlaySoundOnShellOpComplete);
                    tbFinishSound.Text = FileOperationSound.FinishSoundPath;

                    // This checkbox is the negation of PlaySoundsInAppVolume.
                    chbSoundSystemSession.Checked = !Config.Bool(Scts.PlaySoundsInAppVolume);
                }

                // ------------------------------------------------------------------
                // Miscs Form 関連
                // ------------------------------------------------------------------
                if(pageInitialize == OptionDialogTab.NotSpecified || pageInitialize == OptionDialogTab.Miscs) {
                    cgSaveSettings.Checked = Config.Bool(Scts.SaveSettingsAuto);
                    // The interval and folder come from SettingSaver rather than from Config keys.
                    lnSaveSettingInterval.Value = SettingSaver.IntervalDay;
                    tbSaveSetting.Text = SettingSaver.DirectoryPath;

                    // The clear button is enabled only when Config.AnyDialogSuppressed is true.
                    btnClearNoDialogFlags.Enabled = Config.AnyDialogSuppressed;
                    // Only the first scripting option is used, cast to int for the combo index.
                    lcScriptingDefaultView.SetSelectedIndexSafe((int)Config.ScriptingOptions[0]);
                    chbAllCopyCreationTime.Checked = Config.Bool(Scts.CopyCreationTime);
                    chbLogFileOperation.Checked = Config.Bool(Scts.LogFileOperations);
                    lnMenuShowDelay.Value = ShellSettings.MenuShowDelay; //no config because it is windows registry setting
                    chbHashOnFileOperation.Checked = Config.Bool(Scts.CheckHashOnFileOperation);
                }
            } catch(Exception ex) {
                // The exception is only logged and the method returns normally, so the caller
                // cannot tell that later pages were left unfilled.
                DebugUtil.AppendToCriticalExceptionLog(ex);
            }
        }
    }
}
