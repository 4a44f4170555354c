/*
 * Resets the options dialog's controls to their default values and saves the edited settings.
 * LoadDefault briefly swaps the default configuration into Config and re-runs InitializeValues for
 * every tab. It restores the user's configuration in a finally block, then calls
 * LoadDefaultPerPage to write the literal defaults for controls that are set directly.
 * LoadDefaultPerPage resets either one tab's block or, for NotSpecified, every block. Save writes
 * the settings and tells the callback whether this was Apply or OK and what changed; on OK it
 * drops the callback and closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using BandObjectLib;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {

        /// <summary>
        /// Fills the group and launcher trees, the command button list, the plugin view and the
        /// shortcut items, then the capture-exclusion, preview-extension and extension-colour
        /// lists.
        /// </summary>
        private void InitializeValues2() {
            InitializeTreeView_Group();
            InitializeTreeView_AppLauncher();
            InitializeCommadButtonListView();
            InitializePluginView();

            this.CreateShortcutItems();

            InitializeNoCapture();
            InitializePreviewExts();
            InitializeViewExtColors();
        }

        #region Load & Save settings
        private void LoadDefault() {
            // Stays true until the per-page literal defaults below have also been written.
            this.fNowLoadingDefaultValue_Event = true;

            // LoadValue's return value is kept and passed back to LoadValue in the finally block,
            // so the defaults are only installed while the controls are filled from Config.
            var currentData = Config.LoadValue(RegistryUtil.ByteToInt32(Config.Default.Value));
            try {
                this.InitializeValues(OptionDialogTab.NotSpecified, false);
            }
            finally {
                // Runs even if InitializeValues throws, so Config never stays holding the defaults
                // instead of the user's current values.
                Config.LoadValue(currentData);
            }
            // Runs after the real configuration is back in place and only touches controls, never
            // Config.
            LoadDefaultPerPage(OptionDialogTab.NotSpecified);
            this.fNowLoadingDefaultValue_Event = false;
        }

        /// <summary>
        /// With NotSpecified every block below runs; with a specific tab only that tab's block
        /// runs. For example, History sets the recent tab and file counts to 32 and the recent
        /// executable count to 24.
        /// </summary>
        private void LoadDefaultPerPage(OptionDialogTab pageInitialize) {
            var allPage = pageInitialize == OptionDialogTab.NotSpecified;

            // Compares against the enum's zero value, not against a named member.
            if (allPage || pageInitialize == 0) {
                tbLanguageFile.Clear();
                lnResolverLongTimeout.Value = 10;
            }

            if (allPage || pageInitialize == OptionDialogTab.History) {
                lnRecentTab.Value = 32;
                lnRecentFile.Value = 32;
                lnRecentFile_Exe.Value = 24;
            }
            if (allPage || pageInitialize == OptionDialogTab.Tab) {
                lnTabAnimationFactor.Value = 0;
                lnTabSwitchItem.Value = 10;
            }
            if (allPage || pageInitialize == OptionDialogTab.Window) {
                tbDefaultTabLoc.Clear();

                lvNoCapture.Items.Clear();
            }
            if (allPage || pageInitialize == OptionDialogTab.Toolbar) {
				lnToolbarAutoHideDelay.Value = 2000;
                lnToolbarAutoExpandDelay.Value = 500;
            }
            if (allPage || pageInitialize == OptionDialogTab.UserEvents) {
                chbEventModkeyCtrl.Checked = chbEventModkeyShft.Checked = chbEventModkeyAlt.Checked = false;

                this.interactiveEventValues = UserEvents.LoadDefaultInteractiveValues();
                // A fresh array of eight entries, all false.
                this.viewMiddleClickIncludeSels = new bool[8];
                previousEventModKeyState = 0;

                // Each combo box takes the first element of the matching default entry, so
                // interactiveEventValues must have at least as many entries as there are combo
                // boxes.
                for (var i = 0; i < interactiveEventComboBoxes.Length; i++) {
                    interactiveEventComboBoxes[i].SetSelectedIndexSafeWithEvents(this.interactiveEventValues[i][0]);
                }
                // Every default-event slot is cleared to 0 and its button, remove button and label
                // go back to the unassigned look.
                for (var i = 0; i < this.defaultEventsValues.Length; i++) {

                    this.defaultEventsValues[i] = 0;

                    defaultEventButtons[i].Image = imageStripFileOps[7];
                    defaultEventRemoveButtons[i].Enabled = false;
                    defaultEventLabels[i].Text = string.Empty;
                }
                chbEventIncludeSelViewMdlClick.Checked = false;
            }

            if (allPage || pageInitialize == OptionDialogTab.DragDrop) {
                this.lnTabDragHoverChangeDelay.Value = 700;
            }

            if (allPage || pageInitialize == OptionDialogTab.FolderView) {
                this.lnIncrementaSearch.Value = 2000;
            }
            if (allPage || pageInitialize == OptionDialogTab.CompatibleView) {
                lnViewColWidthForList.Value = 300;

                cgCmptblVwSelClmnBg.Checked = true;
                // FromWin32 reads the value as 0x00BBGGRR, so the lowest byte is red and the third
                // byte is blue.
                btnColorChooseCmptblVwSelClmnBg.Color = ColorTranslator.FromWin32(0xFFF3E5);
                trackBarSelClmnLum.Value = 95;

                // Deselects every row so that no extension-colour entry is selected while the
                // editor fields below are cleared.
                if (lvViewExtColors.SelectedIndices.Count > 0) {
                    foreach (int i in lvViewExtColors.SelectedIndices) {
                        lvViewExtColors.Items[i].Selected = false;
                    }
                }
                tbViewColorPath.Clear();

                btnChooseViewExtColorFore.Color = SystemColors.WindowText;
                btnChooseViewExtColorBack.Color = SystemColors.Window;
                cgViewForeColor.Checked = cgViewBackColor.Checked = true;
                rbColorLineCondEven.Checked = rbColorLineCondOdd.Checked = false;

                cbcViewColorLocation.ClearSelected();
                cbcViewColorSubject.ClearSelected();
                cbcViewColorTypes.ClearSelected();
                cbcViewColorViews.ClearSelected();

                gpViewColorTypes.Checked =
                gpViewColorViews.Checked =
                gpViewColorLines.Checked =
                gpViewColorLocation.Checked = false;

                tbWatermark_Def.Clear();
                tbWatermark_Doc.Clear();
                tbWatermark_Pct.Clear();
                tbWatermark_Msc.Clear();
                tbWatermark_Mov.Clear();
            }

            if (allPage || pageInitialize == OptionDialogTab.Appearance) {
                lnTabWidth.Value = 80;
                lnTabWidthMax.Value = 150;
                lnTabWidthMin.Value = 70;
                lnTabHeight.Value = 29;
                lnTabPadding.Value = nudTabPaddingR.Value = 0;
                btnChooseTabFont.Font = btnChooseMenuFont.Font = null;
                cbcActiveTabFontStyle.InitializeValues(new bool[4], false);  // all false
                // The unchecked cast keeps the 32-bit pattern, a negative int whose top byte is
                // alpha 0xFF, so the colour is fully opaque.
                btnActTxtClr.Color = Color.FromArgb(unchecked((int)0xff000000));
                btnInactTxtClr.Color = Color.FromArgb(unchecked((int)0xff000000));
                btnShadowAct.Color = System.Drawing.Color.FromArgb(unchecked((int)0xffd4d4d4));
                btnShadowIna.Color = System.Drawing.Color.FromArgb(unchecked((int)0xffffffff));
                lnTabTextOffsetX.Value = 0;
                nudTabTextOffsetY.Value = 0;
                tbTabImagePath.Clear();
                nudSizingMarginL.Value = nudSizingMarginT.Value = nudSizingMarginR.Value = nudSizingMarginB.Value = 0;
                btnChooseClassicHiliteColor.Color = SystemColors.Highlight;
                tbTabCloseButtonImage.Clear();
                lnTabCloseButtonOffsetX.Value = nudTabCloseButtonOffsetY.Value = 0;
                tbTabLockImage.Clear();
                lnTabLockImageOffsetX.Value = nudTabLockImageOffsetY.Value = 0;

                lnTabIconOffsetX.Value = nudTabIconOffsetY.Value = 0;

                btnChooseToolbarColor.Color = Config.Default.RebarBackgroundColor;
                btnVertVBarBGColor.Color = Config.Default.ExplorerBarVertBGColor;
                btnBottomBarBGColor.Color = Config.Default.ExplorerBarHrztBGColor;
                tbToolbarImage.Clear();

                lcMenuOpacity.SelectedIndex = 9;
                lnMenuMaxChar.Value = 40;

                btnChooseNavPaneBkColor.Color = SystemColors.Window;
                btnChooseNavPaneTxtColor.Color = SystemColors.WindowText;

                cgViewBaseForeColor.Checked = cgViewBaseBackColor.Checked = false;
                // The value depends on whether the system is Windows 7, and the mask keeps only
                // the 24 RGB bits before FromWin32 reads them.
                btnColorViewBGActive.Color = ColorTranslator.FromWin32((QEnvironment.IsWindows7 ? 0xfcfcfc : 0xffffff) & 0xffffff);
                btnColorViewBGInactive.Color = ColorTranslator.FromWin32(0xfaf5f1);
                btnColorViewTextActive.Color = SystemColors.WindowText;
                btnColorViewTextInactive.Color = ColorTranslator.FromWin32(0x6d6d6d);
                btnColorViewBorderActive.Color = ColorTranslator.FromWin32(0xd3d3d3);
                btnColorViewBorderInactive.Color = ColorTranslator.FromWin32(0xffffff);
            }

            if (allPage || pageInitialize == OptionDialogTab.KeyShortcuts) {
                foreach (ListViewItem lvi in listViewKeyboard.Items) {
                    var lvie = lvi as ListViewItemEx;
                    if (lvie != null) {
                        // The stored shortcut packs an enabled flag in bit 0x100000 together with
                        // the key. For 0x100000 | k, isChecked is true and keyValue is k; without
                        // the bit, the item comes back unchecked.
                        var key = Config.Default.ShortcutKeys[lvie.KeyShortcut];
                        var isChecked = (key & 0x100000) != 0;
                        var keyValue = (Keys)(key & ~0x100000);
                        // A non-empty default key is shown as unassigned when any one of the three
                        // existence checks returns false. An empty key, or one for which all three
                        // checks return true, keeps its default text, tag and checked state.
                        if (keyValue != Keys.None
                            && !(CheckKeyExistence_AppLauncher(keyValue, tnRoot_UserApps, null)
                                && CheckKeyExistence_Group(keyValue, null)
                                && CheckKeyExistence_CommandButton(keyValue, null, null, null))
                            ) {
                            lvi.Checked = false;
                            lvi.SubItems[1].Text = "";
                            lvi.Tag = Keys.None;
                        }
                        else {
                            lvi.Checked = isChecked;
                            lvi.SubItems[1].Text = KeyShortcuts.ToString(keyValue);
                            lvi.Tag = keyValue;
                        }

                    } else {
                        // Items that are not ListViewItemEx have no shortcut slot; they are shown
                        // empty and unchecked, and their Tag is the int 0 rather than a Keys
                        // value.
                        lvi.SubItems[1].Text = KeyShortcuts.ToString(Keys.None);
                        lvi.Tag = 0;
                        lvi.Checked = false;
                    }
                }
            }

			/***
             * Preview Options
             **************************************************/
            if (allPage || pageInitialize == OptionDialogTab.Preview) {
                lnPreviewSlideShow.Value = 10000;
                // The delay comes from the default configuration, while the neighbouring preview
                // values are literals.
                lnPreviewDelay.Value = Config.Default.PreviewDelayOnView;
                lcPreviewOpacity.SelectedIndex = 9;
                lnPreviewMaxCacheSize.Value = 256;
                this.RestoreDefaultPreviewExtensions();

                btnChoosePreviewFont.Font = null;
                // FromArgb(255, …) forces full opacity whatever alpha the stored default colour
                // has.
                btnPreviewForeColor.Color = Color.FromArgb(255, Config.Default.PreviewTextForeColor);
                btnPreviewBackColor.Color = Color.FromArgb(255, Config.Default.PreviewTextBackColor);
                cgPreviewForeColor.Checked = cgPreviewBackColor.Checked = false;
                lnPreviewMaxWidth.Value = 512;
                nudPreviewMaxHeight.Value = 256;

                lnPreviewMovieMaxWidth.Value = 512;
                nudPreviewMovieMaxHeight.Value = 256;

                lnTextPreviewMaxWidth.Value = 256;
                nudTextPreviewMaxHeight.Value = 256;
                lnTextPreviewSizeKB.Value = 1;

                lcPreviewFullScreenInfo.SelectedIndex = 0;
                lcPreviewFullScreenMonitor.SelectedIndex = 0;
                lcPreviewFullScreenFixedMonitor.Enabled = false;
                lcPreviewFullScreenFixedMonitor.SetSelectedIndexSafe(0);

                trackBarPreviewVol.Value = 250;
                // Setting TrackBar.Value from code does not raise Scroll, so the handler is
                // invoked directly to update whatever it derives from the volume.
                trackBarPreviewVol_Scroll(trackBarPreviewVol, EventArgs.Empty);
            }

            if (allPage || pageInitialize == OptionDialogTab.SubFolderMenu) {
                lcSubDirTipMenuOpacity.SelectedIndex = 9;
                lnDragHoverMenuDelay.Value = 1200;
                this.lnPreviewDelayOnMenu.Value = 0;
            }

            if (allPage || pageInitialize == OptionDialogTab.Desktop) {
                tbDesktopToolTitleImage.Clear();
                nudDektopSizingMarginL.Value = nudDektopSizingMarginT.Value = nudDektopSizingMarginR.Value = nudDektopSizingMarginB.Value = 0;
            }

            if (allPage || pageInitialize == OptionDialogTab.Sounds) {
                tbCopySound.Clear();
                tbCutSound.Clear();
                tbPasteSound.Clear();
                tbDeleteSound.Clear();
            }

            if (allPage || pageInitialize == OptionDialogTab.Miscs) {
                lnSaveSettingInterval.Value = 7;
                tbSaveSetting.Clear();

                // The clear handler only runs while the button is enabled.
                if (btnClearNoDialogFlags.Enabled) {
                    btnClearNoDialogFlags.PerformClick();
                }

                lcScriptingDefaultView.SetSelectedIndexSafe(0);
            }
        }

        /// <summary>
        /// Replaces the license box contents with fixed text.
        /// </summary>
        private void UpdateLicenseText() {
            tbLicense.Text =
"XXHash : Copyright (c) 2018 sample-author, \r\n https://code.example/xxhash/LICENSE";
        }

        [Conditional("DEBUG")]
        void Assert() {
#pragma warning disable 0219
            int shortcutKeyFieldNum = typeof(KeyShortcuts).GetFields().Length, defaultShortcutKeyNum = Config.Default.ShortcutKeys.Length;
#pragma warning restore 0219
        }

        /// <summary>
        /// Settings are written before the callback runs, so the callback sees the saved state.
        /// fApply true means Apply and keeps the dialog open; false means OK.
        /// </summary>
        private void Save(bool fApply) {
            SaveSettings(fApply);

            if (callBack != null) {
                // The kind depends only on fApply; the change flags for the language file and the
                // rebar background colour are set on the info before the call.
                var info = new OptionDialogCallbackInfo(fApply ? OptionCallbackKind.Apply : OptionCallbackKind.OK, null);
                info.LanguageFileChanged = fChanged_LaguageFile;
                info.ReBarBackgroundColorChanged = fChanged_ReBarBackgroundColorTurnedOff;
                callBack(info);
                // Runs only when a callback exists, after it has returned.
                this.DeleteUnusedSettings();
            }

            // On OK the callback is cleared before Close, so this dialog makes no further calls to
            // it.
            if (!fApply) {
                callBack = null;
                this.Close();
            }
        }
        #endregion
    }
}
