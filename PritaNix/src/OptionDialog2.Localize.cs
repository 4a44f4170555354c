/*
 * Sets the options dialog's captions, labels, dropdown entries, tooltips, title and some static
 * plugin button strings from localized string arrays. Each text is picked by a fixed index into
 * one of several resource arrays (ResOpt through ResOpt5, ResOpt_DropDown, ResTooltip, ResButtons,
 * ResOpt_Genre, and arrays fetched from StringResources), so changing a resource array's order
 * changes what the dialog shows. Dropdown choices are built as arrays whose order is their display
 * order. The tooltip and image arrays at the end are sized from the item counts of three choice
 * controls, so they must run after those controls get their DataSource.
 */
namespace PritaNix {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	internal sealed class OptionDialog2 : Form {
		#region Localize
		/// <summary>
		/// Only assigns text and choice lists; it reads no settings and sets no control values.
		/// Nothing clears an Items collection before AddRange, so every lc* list here is appended
		/// to once per call.
		/// </summary>
		private void GiveLocalizedStrings() {
			// Only the major part of the version is shown, so for version 3.5 the label reads the
			// prefix followed by 3.
			lblVer.Text = "EvbeTec ver " + QEnvironment.CurrentVersion.Major;

			// General Tab
			optionControl.Localize(ResOpt_Genre);
			// The first three entries of the "Dialogs" array are used as the OK, Cancel and Apply
			// captions, in that order.
			string[] resCommon = StringResources.Get("Dialogs");
			btnOK.Text = resCommon[0];
			btnCancel.Text = resCommon[1];
			btnApply.Text = resCommon[2];

			// Each DataSource array mixes entries from different ResOpt arrays; the array order is
			// the order the entries are listed, independent of their source indices.
			cbcTabCloseButtons.DataSource = new String[] { ResOpt[70], ResOpt[71] };
			cbcTabIcons.DataSource = new String[] { ResOpt[68], ResOpt3[3], ResOpt2[5] };
			cbcLockedTabBehaviors.DataSource = new String[] { ResOpt4[6], ResOpt4[7], ResOpt[27] };
			cbcWindow.DataSource = new String[] { ResOpt3[0], ResOpt[75], ResOpt[19], ResOpt[20], ResOpt3[7], ResOpt[49], ResOpt2[45], ResOpt4[11] };
			cbcRestoreTabs.DataSource = new String[] { ResOpt[29], ResOpt3[20] };

			// Tab Group
			cbcGroup.DataSource = new String[] { ResOpt[2], ResOpt2[24], ResOpt2[34] };
			// Nine entries; position 5 (ResOpt2[22]) is the one that receives a tooltip near the
			// end of this method.
			cbcPreview.DataSource = new String[] { ResOpt2[14], ResOpt2[15], ResOpt2[42], ResOpt[55], ResOpt3[2], ResOpt2[22], ResOpt3[47], ResOpt4[1], ResOpt4[2] };
			// Eleven entries; position 9 (ResOpt3[39]) is the only one that receives an image near
			// the end of this method.
			cbcSubFolderMenu.DataSource = new String[] {
				ResOpt[58], ResOpt[57], ResOpt[60], ResOpt[54], ResOpt[55], ResOpt3[2], ResOpt2[18], ResOpt2[37], ResOpt2[43], ResOpt3[39], ResOpt4[28]
			};
			cbcTaskbar.DataSource = new String[] { ResOpt4[10], ResOpt4[12] };

			// Tab Tab
			string[] resTabMouseActions = new String[] { ResOpt_DropDown[6], ResOpt_DropDown[5], ResOpt_DropDown[7], ResOpt_DropDown[8],
														 ResOpt_DropDown[9], ResOpt_DropDown[10], ResOpt_DropDown[11], ResOpt_DropDown[12],
														 ResOpt_DropDown[43], ResOpt_DropDown[48], ResOpt_DropDown[49], ResOpt_DropDown[50], ResOpt_DropDown[13] };

			// Thirteen bar mouse actions, shared by the bar double-click and middle-click lists.
			string[] resBarMouseActions = new String[] { ResOpt_DropDown[5], ResOpt_DropDown[14], ResOpt_DropDown[15], ResOpt_DropDown[16],
														 ResOpt_DropDown[8], ResOpt_DropDown[17], ResOpt_DropDown[18], ResOpt_DropDown[19],
														 ResOpt_DropDown[20], ResOpt_DropDown[22], ResOpt_DropDown[9], ResOpt_DropDown[44], ResOpt_DropDown[13] };

			// Action names are fetched once here because several of them are mixed into the strip
			// action list below.
			string[] resShortcutActions = StringResources.Get("ShortcutKeys_ActionNames");
			// Eighteen entries drawn from three sources (dropdown texts, shortcut action names and
			// StringResources.Menus); both view double-click and view middle-click lists use this
			// one array.
			string[] resStripMouseActions = new String[] {
				ResOpt_DropDown[5], ResOpt_DropDown[14], ResOpt_DropDown[9], ResOpt_DropDown[10], resShortcutActions[29], resShortcutActions[30], ResOpt_DropDown[12],
				ResOpt_DropDown[19], ResOpt_DropDown[6], StringResources.Menus[49], StringResources.Menus[50], resShortcutActions[51], resShortcutActions[52],
				resShortcutActions[65], resShortcutActions[66], resShortcutActions[67], StringResources.Menus[44], ResOpt_DropDown[13] };

			cgShowTooltip.Text = ResOpt[3];
			chbDetailTooltip.Text = ResOpt4[29];
			chbDetailsInStatusbar.Text = ResOpt4[30];
			chbX1X2.Text = ResOpt[4];
			lcNavigationButton.LabelText = ResOpt[5];
			// ResOpt_DropDown entries are reused across lists, so one index such as 13 ends
			// several of them.
			lcNavigationButton.Items.AddRange(new String[] {
				ResOpt_DropDown[1], ResOpt_DropDown[0], ResOpt_DropDown[13]
			});
			cgRecentTab.Text = ResOpt[6];
			// ResOpt4[14] is reused as the label for both the recent tab and recent file number
			// controls, and ResOpt4[15] likewise for both clear-on-logoff checkboxes.
			lnRecentTab.LabelText = ResOpt4[14];
			lcRecentTabWhen.LabelText = ResOpt4[4];
			lcRecentTabWhen.Items.AddRange(new String[] {
				ResOpt_DropDown[57], ResOpt_DropDown[58], ResOpt_DropDown[59], ResOpt_DropDown[60]
			});
			chbRecentTabClearOnLogoff.Text = ResOpt4[15];
			cgRecentFile.Text = ResOpt[7];
			lnRecentFile.LabelText = ResOpt4[14];
			chbRecentFile_AppMenu.Text = ResOpt2[16];
			chbRecentFile_AppArgs.Text = ResOpt2[17];
			lnRecentFile_Exe.LabelText = ResOpt3[4];
			chbRecentFileClearOnLogoff.Text = ResOpt4[15];
			lblLang.Text = ResOpt[9];
			btnLoadDefaultSetting.Text = ResOpt2[44];
			btnClearNoDialogFlags.Text = ResOpt3[9];
			chbSwapXButtons.Text = ResOpt5[5];
			lcNewtabLoc.LabelText = ResOpt[10];
			lcNewtabLoc.Items.AddRange(new String[] {
				ResOpt_DropDown[2], ResOpt_DropDown[3], ResOpt_DropDown[1], ResOpt_DropDown[0]
			});
			lcNextActiveTabOnClose.LabelText = ResOpt[11];
			lcNextActiveTabOnClose.Items.AddRange(new String[] {
				ResOpt_DropDown[2], ResOpt_DropDown[3], ResOpt_DropDown[1], ResOpt_DropDown[0], ResOpt_DropDown[4]
			});
			lcMultiRows.LabelText = ResOpt[15];
			// The first entry is built by joining two resource strings with ": ", so it differs
			// from the second entry only by that suffix.
			lcMultiRows.Items.AddRange(new String[] {
				ResOpt_DropDown[21] + ": " + ResOpt5[8], ResOpt_DropDown[21], ResOpt_DropDown[13]
			});
			lcDragHoverAction.LabelText = ResOpt3[49];
			lcDragHoverAction.Items.AddRange(new String[] {
				ResOpt_DropDown[51], ResOpt_DropDown[52], ResOpt_DropDown[13]
			});
			lcDefaultDragEffect.LabelText = ResOpt4[0];
			lcDefaultDragEffect.Items.AddRange(new String[] {
				ResOpt_DropDown[53], ResOpt_DropDown[54], ResOpt_DropDown[55], ResOpt_DropDown[56]
			});

			// Eleven entries; the tooltip array built at the end gets text only for the first
			// three.
			cbcTabs.DataSource = new String[] { ResOpt[8], ResOpt5[9], ResOpt5[10], ResOpt[0], ResOpt[1],
			    ResOpt3[1], ResOpt3[19], ResOpt[16], ResOpt2[4], ResOpt4[41], ResOpt4[44] };
			cgTabCloseButton.Text = ResOpt[66];
			cgTabFolderIcon.Text = ResOpt[44];
			gpLockedTabBehaviour.Text = ResOpt4[5];
			lnTabDragHoverChangeDelay.LabelText = ResOpt4[33];
			lnTabAnimationFactor.LabelText = ResOpt4[45];
			cgRestoreTabInNewWnd.Text = ResOpt[28];
			cgDefaultTab.Text = ResOpt2[46];
			chbDoNotCloseDefaultTab.Text = ResOpt2[47];
			cgTabSwitcher.Text = ResOpt2[1];
			chbTabSwitcherAero.Text = ResOpt3[17];

			// Tab Action Tab
			lblTabAction.Text = ResOpt3[33];
			lcTabAction_TabClk.LabelText = ResOpt3[35];
			lcTabAction_TabClk.Items.AddRange(resTabMouseActions);
			lcTabAction_TabMdlClk.LabelText = ResOpt3[36];
			lcTabAction_TabMdlClk.Items.AddRange(resTabMouseActions);
			lcTabAction_BarDblClk.LabelText = ResOpt3[37];
			lcTabAction_BarDblClk.Items.AddRange(resBarMouseActions);
			lcTabAction_BarMdlClk.LabelText = ResOpt3[38];
			lcTabAction_BarMdlClk.Items.AddRange(resBarMouseActions);

			// One chained assignment gives both path labels the same text.
			lblBarDblClkPath.Text = lblBarMdlClkPath.Text = ResOpt[14];

			lcViewIconMiddleClicked.LabelText = ResOpt[17];
			// Here dropdown texts are mixed with StringResources.Menus entries, so this list
			// depends on two resource arrays keeping their order.
			lcViewIconMiddleClicked.Items.AddRange(new String[] {
				ResOpt_DropDown[22], ResOpt_DropDown[9], StringResources.Menus[43], StringResources.Menus[42], StringResources.Menus[10], ResOpt_DropDown[13]
			});
			lcViewDoubleClicked.LabelText = ResOpt3[15];
			lcViewDoubleClicked.Items.AddRange(resStripMouseActions);
			lcViewMiddleClicked.LabelText = ResOpt3[16];
			lcViewMiddleClicked.Items.AddRange(resStripMouseActions);
			lcTreeClicked.LabelText = ResOpt2[25];
			lcTreeClicked.Items.AddRange(new String[] {
				ResOpt_DropDown[22], ResOpt_DropDown[9], ResOpt_DropDown[37], ResOpt_DropDown[13]
			});
			lcTreeMiddleClicked.LabelText = ResOpt2[26];
			lcTreeMiddleClicked.Items.AddRange(new String[] {
				ResOpt_DropDown[22], ResOpt_DropDown[9], ResOpt_DropDown[37], ResOpt_DropDown[13]
			});
			lcWndCloseButton.LabelText = ResOpt2[27];
			// The window close button and jump list close lists get the same three entries, built
			// as separate arrays.
			lcWndCloseButton.Items.AddRange(new String[] {
				ResOpt_DropDown[34], ResOpt_DropDown[35], ResOpt_DropDown[36]
			});
			lcJumpListClose.LabelText = ResOpt2[28];
			lcJumpListClose.Items.AddRange(new String[] {
				ResOpt_DropDown[34], ResOpt_DropDown[35], ResOpt_DropDown[36]
			});

			// Skin Tab
			gbShrinkToolbar.Text = ResOpt4[35];
			lnToolbarAutoHideDelay.LabelText = ResOpt4[39];
			lnToolbarAutoExpandDelay.LabelText = ResOpt4[40];
			// The toolbar captions come from the separate "Toolbar" array; its entries are used
			// out of index order (3, 9, 4, 5, 6).
			string[] resToolbar = StringResources.Get("Toolbar");
			cbcAutoShrinkToolbars.DataSource = new String[] { resToolbar[3], resToolbar[9], resToolbar[4], resToolbar[5], resToolbar[6] };
			cbcShrinkToolbarOpts.DataSource = new String[] { ResOpt4[36], ResOpt4[37], ResOpt4[38], ResOpt4[46] };
			// A single-entry list.
			cbcToolbarOptions.DataSource = new String[] { ResOpt4[43] };

			cgCompatListView.Text = ResOpt4[48];
			cbcFolderView.DataSource = new String[] {
				ResOpt[50], ResOpt[73], ResOpt[65], ResOpt[24], ResOpt3[40], ResOpt3[41], ResOpt4[8]
			};
			cbcCompatListView.DataSource = new String[] {
				ResOpt4[49], ResOpt4[47], ResOpt5[0]
			};

			cgViewStripesOdd.Text = ResOpt5[1];
			cgViewStripesEven.Text = ResOpt5[2];
			btnViewColorOdd.Text = ResOpt5[3];
			btnViewTextColorOdd.Text = ResOpt5[4];
			btnViewColorEven.Text = ResOpt5[3];
			btnViewTextColorEven.Text = ResOpt5[4];
			btnViewColorsDefault.Text = ResOpt[42];
			lcViewColWidthForList.LabelText = ResOpt5[11];

			gpTabSize.Text = ResOpt[32];
			lcTabSizeMode.LabelText = ResOpt[33];
			lcTabSizeMode.Items.AddRange(new String[] {
				ResOpt_DropDown[23], ResOpt_DropDown[24], ResOpt_DropDown[25]
			});
			lnTabHeight.LabelText = ResOpt[34];
			// The tab width number control reuses a dropdown text as its label instead of a ResOpt
			// caption.
			lnTabWidth.LabelText = ResOpt_DropDown[24];
			lnTabWidthMax.LabelText = ResOpt[35];
			lnTabWidthMin.LabelText = ResOpt[36];

			gpTabText.Text = ResOpt2[29];
			btnChooseTabFont.Text = ResOpt[37];
			lcTabTextAlignment.LabelText = ResOpt4[16];
			lcTabTextAlignment.Items.AddRange(new String[] {
				ResOpt_DropDown[29], ResOpt_DropDown[30]
			});

			gpTabTextClr.Text = ResOpt[39];
			btnActTxtClr.Text = ResOpt[40];
			btnInactTxtClr.Text = ResOpt[41];
			cgTabShadowClr.Text = ResOpt2[2];
			btnShadowAct.Text = ResOpt[40];
			btnShadowIna.Text = ResOpt[41];
			chbBoldActv.Text = ResOpt[38];
			btnTabTextDefault.Text = ResOpt[42];

			gpTabBackGround.Text = ResOpt4[17];
			lcTabDrawMode.LabelText = ResOpt2[31];
			lcTabDrawMode.Items.AddRange(new String[] {
				ResOpt_DropDown[38], ResOpt_DropDown[39], ResOpt_DropDown[40]
			});
			lblTabSkinPath.Text = ResOpt2[32];
			lblClassicHilight.Text = ResOpt2[33];
			btnChooseClassicHiliteColor.Text = ResOpt2[30];
			lnTabTextOffsetX.LabelText = ResOpt4[42];

			gpToolbar.Text = ResOpt4[18];
			cgToolBarColor.Text = ResOpt[43];
			cgVerticalBarColor.Text = ResOpt5[6];
			cgBottomBarColor.Text = ResOpt5[7];
			// One chained assignment gives all three color buttons the same caption.
			btnChooseToolbarColor.Text = btnVertVBarBGColor.Text = btnBottomBarBGColor.Text = ResOpt2[30];
			cgToolbarImage.Text = ResOpt[64];
			lcToolbarImageMode.LabelText = ResOpt4[19];
			lcToolbarImageMode.Items.AddRange(new String[] {
				ResOpt_DropDown[27], ResOpt_DropDown[28], ResOpt_DropDown[26], ResOpt_DropDown[33]
			});

			gpMenu.Text = ResOpt4[20];
			lcMenuRenderer.LabelText = ResOpt[77];
			// ResOpt[42] is also used as the caption of the two color reset buttons, and it sits
			// third in this renderer list.
			lcMenuRenderer.Items.AddRange(new String[] {
				ResOpt_DropDown[31], ResOpt_DropDown[32], ResOpt[42], ResOpt_DropDown[61]
			});
			lcMenuOpacity.LabelText = ResOpt3[5];
			lnMenuMaxChar.LabelText = ResOpt4[9];
			chbMenuKeyDisplayString.Text = ResOpt3[29];

			// Group Tab
			btnAddPlaceToGroup.Text = ResOpt3[30];
			btnNewGroupItem.Text = ResOpt3[31];
			chbGroupKey.Text = ResOpt3[32];
			cgGroupSubItems.Text = ResOpt4[3];
			chbGroupItemSubFolderMenu.Text = ResOpt4[31];
			lcGroupStartUpIndication.LabelText = ResOpt2[35];
			lcGroupStartUpIndication.Items.AddRange(new String[] {
				ResOpt_DropDown[41], ResOpt_DropDown[42], ResOpt_DropDown[13]
			});
			lcGroupStartUpTabInsertPos.LabelText = ResOpt2[38];
			lcGroupStartUpTabInsertPos.Items.AddRange(new String[] {
				ResOpt_DropDown[1], ResOpt_DropDown[0]
			});

			// Applications Tab
			lblApps_Path.Text = ResOpt[45] + ":";
			lblApps_Args.Text = ResOpt[46] + ":";
			lblApps_Working.Text = ResOpt[47] + ":";
			chbApplicationKey.Text = ResOpt_Genre[14] + ":";

			// Plugins Tab
			btnBrowsePlugin.Text = ResOpt2[7];
			btnCollapseAll.Text = ResOpt3[18];

			// Behaviours Tab
			chbAllowOnekey.Text = ResOpt2[41];

			// KeyboadShortcuts Tab
			clmKeys_Action.Text = ResOpt4[21];
			clmKeys_Key.Text = ResOpt4[22];

			// Preview Tab
			cgPreview.Text = ResOpt[54];
			gpPreviewWnd.Text = ResOpt3[12];
			lnPreviewMaxWidth.LabelText = ResOpt[62];
			lnPreviewMovieMaxWidth.LabelText = ResOpt3[48];
			lnTextPreviewMaxWidth.LabelText = ResOpt3[13];
			lnTextPreviewSizeKB.LabelText = ResOpt3[14];
			gpPreviewFont.Text = ResOpt4[23];
			btnChoosePreviewFont.Text = ResOpt[37];
			rbPreviewPicture.Text = ResOpt3[42];
			rbPreviewMedia.Text = ResOpt3[43];
			rbPreviewText.Text = ResOpt3[44];
			gpPreviewExt.Text = ResOpt3[45];

			lblPreviewVol.Text = ResOpt3[46];

			lcPreviewOpacity.LabelText = ResOpt3[6];
			lnPreviewMaxCacheSize.LabelText = ResOpt4[32];

			// SubFolderMenu Tab
			cgSubFolderMenu.Text = ResOpt[56];
			chbSubDirTipForVersatileBarH.Text = ResOpt3[10];
			chbSubDirTipForVersatileBarV.Text = ResOpt3[11];
			lcSubDirTipMenuOpacity.LabelText = ResOpt3[5];
			lnDragHoverMenuDelay.LabelText = ResOpt4[34];

			// DesktopTool Tab
			lblDesktopTool.Text = ResOpt3[8];
			cgDesktopToolTitleImage.Text = ResOpt3[26];
			lblDesktopToolTitleImage.Text = ResOpt3[27];

			// Sound Tab
			chbPlaySound.Text = ResOpt2[6];
			lcNavigationSound.LabelText = ResOpt3[28];
			lcNavigationSound.Items.AddRange(new String[] {
				ResOpt_DropDown[45], ResOpt_DropDown[46], ResOpt_DropDown[47]
			});
			lblOperationSounds.Text = ResOpt3[21];
			cgOperationSoundCopy.Text = ResOpt3[22];
			cgOperationSoundCut.Text = ResOpt3[23];
			cgOperationSoundPaste.Text = ResOpt3[24];
			cgOperationSoundDelete.Text = ResOpt3[25];

			// Misc Tab
			cgSaveSettings.Text = ResOpt2[19];
			lnSaveSettingInterval.LabelText = ResOpt2[20];
			lblSaveSettingDir.Text = ResOpt2[21];
			btnExportSettings.Text = ResOpt[72];
			gpTaskBarButtons.Text = ResOpt4[24];
			gpDon.Text = ResOpt4[25];

			// Plugins
			PluginView.BTN_OPTION = ResOpt2[8];
			PluginView.BTN_DISABLE = ResOpt2[9];
			PluginView.BTN_ENABLE = ResOpt2[10];
			PluginView.BTN_REMOVE = ResOpt2[11];
			PluginView.MNU_PLUGINABOUT = ResOpt2[12];
			// Stored in a field of this form rather than shown on a control here.
			RES_REMOVEPLGIN = ResOpt2[13];

			// Buttons and StripButtons
			btnClearRecentTab.Text = btnClearRecentFile.Text = ResButtons[0];            // Clear
			btnUpGroup.Text = btnUpApplication.Text = ResButtons[1];                     // Up
			btnDownGroup.Text = btnDownApplication.Text = ResButtons[2];                 // Down
			btnAddGroupSeparator.Text = btnAddApplicationSeparator.Text = ResButtons[3]; // Separator
			btnStartUpGroup.Text = ResButtons[4];                                        // Start | Up
			btnPreviewFontDefault.Text = btnKeysDefault.Text = btnPreviewExtDefault.Text = ResButtons[8]; // Default
			btnPreviewAddExt.Text = ResButtons[9];                                       // Add
			btnPreviewRemoveExt.Text = btnRemoveGroup.Text = ResButtons[10];             // Remove
			btnCopyKeys.Text = ResButtons[12];                                           // Copy
			btnClearPreviewCache.Text = ResButtons[13];                                  // Clear Cache
			btnAddApplicationFolder.Text = ResOpt4[26];
			btnNewApplicationItem.Text = ResOpt4[27];
			btnRemoveApplication.Text = ResButtons[10];                                  // Remove

			// Sets the form's own caption, which appears in the window title bar.
			Text = ResOpt4[13];                                                          // Option Window Title
			
			toolTip.SetToolTip(lblVer, ResTooltip[0]);
			toolTip.SetToolTip(btnUpGroup, ResTooltip[1]);
			toolTip.SetToolTip(btnUpApplication, ResTooltip[1]);
			toolTip.SetToolTip(btnDownGroup, ResTooltip[2]);
			toolTip.SetToolTip(btnDownApplication, ResTooltip[2]);
			toolTip.SetToolTip(btnAddPlaceToGroup, ResTooltip[3]);
			toolTip.SetToolTip(btnNewApplicationItem, ResTooltip[3]);
			toolTip.SetToolTip(btnRemoveGroup, ResTooltip[4]);
			toolTip.SetToolTip(btnRemoveApplication, ResTooltip[4]);
			toolTip.SetToolTip(btnStartUpGroup, ResTooltip[5]);
			toolTip.SetToolTip(btnCreateQTGFile, ResTooltip[6]);
			toolTip.SetToolTip(btnLoadDefaultSetting, ResTooltip[7]);
			toolTip.SetToolTip(chbDoNotCloseDefaultTab, ResTooltip[10]);
			toolTip.SetToolTip(lnTextPreviewMaxWidth, ResTooltip[11]);
			// The width label and the height spinner share tooltip 11.
			toolTip.SetToolTip(nudTextPreviewMaxHeight, ResTooltip[11]);
			toolTip.SetToolTip(btnSelectLanguageFile, ResTooltip[12]);
			// Tooltip 12 is shared by the language file button and all eight other select and
			// choose buttons listed here; tooltip 13 is shared by the five browse buttons below.
			toolTip.SetToolTip(this.btnSelectApplicationFile, ResTooltip[12]);
			toolTip.SetToolTip(this.btnSelectTabImage, ResTooltip[12]);
			toolTip.SetToolTip(this.btnSelectToolbarImage, ResTooltip[12]);
			toolTip.SetToolTip(this.btnSelectDesktopToolTitleImage, ResTooltip[12]);
			toolTip.SetToolTip(this.btnChooseCopySound, ResTooltip[12]);
			toolTip.SetToolTip(this.btnChooseCutSound, ResTooltip[12]);
			toolTip.SetToolTip(this.btnChoosePasteSound, ResTooltip[12]);
			toolTip.SetToolTip(this.btnChooseDeleteSound, ResTooltip[12]);
			toolTip.SetToolTip(this.btnBrowseApplicationFolder, ResTooltip[13]);
			toolTip.SetToolTip(this.btnBrowseDefaultTab, ResTooltip[13]);
			toolTip.SetToolTip(this.btnBrowseBarAction_Dbl, ResTooltip[13]);
			toolTip.SetToolTip(this.btnBrowseBarAction_Mdl, ResTooltip[13]);
			toolTip.SetToolTip(this.btnBrowseSaveSetting, ResTooltip[13]);
			toolTip.SetToolTip(this.btnAddToken_Arg, ResTooltip[14]);
			toolTip.SetToolTip(this.btnAddToken_Wrk, ResTooltip[14]);
			toolTip.SetToolTip(lblPreviewVol, ResTooltip[15]);
			toolTip.SetToolTip(btnClearPreviewCache, ResTooltip[16]);
			toolTip.SetToolTip(cgCompatListView, ResTooltip[17]);

			// Sized from cbcTabs.Items.Count, which is filled by the DataSource assigned earlier;
			// with eleven entries the array has length 11, indexes 0 to 2 get tooltips 18 to 20
			// and the other eight stay null.
			string[] resTabsToolTips = new String[cbcTabs.Items.Count];
			resTabsToolTips[0] = ResTooltip[18];
			resTabsToolTips[1] = ResTooltip[19];
			resTabsToolTips[2] = ResTooltip[20];
			cbcTabs.SetToolTipStrings(resTabsToolTips);

			// With nine preview entries the array has length 9 and only index 5 is set, to
			// ResTooltip[9]; the rest stay null.
			string[] resPreviewToolTips = new String[cbcPreview.Items.Count];
			resPreviewToolTips[5] = ResTooltip[9];
			cbcPreview.SetToolTipStrings(resPreviewToolTips);

			// With eleven subfolder menu entries the array has length 11 and only index 9 gets a
			// bitmap; the other entries stay null.
			Bitmap[] resTreeImages = new Bitmap[cbcSubFolderMenu.Items.Count];
			resTreeImages[9] = Resources_Image.subDirTipGhost;
			cbcSubFolderMenu.SetImages(resTreeImages);
		}
		#endregion
	}
}
