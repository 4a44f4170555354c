/*
 * Sets layout, captions and shared event handlers for the operation-sound and settings-export
 * option panels, then applies form-level properties and resumes layout on the dialog's panels.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FORMAT=System.Windows.Forms.TextFormatFlags;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Button = System.Windows.Controls.Button;
using color=System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Visibility = System.Windows.Visibility;
using Padding = System.Windows.Thickness;



namespace PritaNix
{
    internal sealed partial class OptionDialog2: Form
    {
        /// <summary>
        /// Assigns properties only, so every control field used here must already be constructed
        /// before this runs.
        /// </summary>
        void InitializeComponentPart5()
        {


            this.optionPanelItem17.Controls.Add(this.cgOperationSoundCopy);
            this.optionPanelItem17.Location=new System.Drawing.Point(181,41);
            this.optionPanelItem17.Name="optionPanelItem17";
            this.optionPanelItem17.Size=new System.Drawing.Size(524,544);



            this.cgOperationSoundPaste.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cgOperationSoundPaste.Checked=true;
            this.cgOperationSoundPaste.Controls.Add(this.tbPasteSound);
            this.cgOperationSoundPaste.Controls.Add(this.btnPlayPaste);
            this.cgOperationSoundPaste.Controls.Add(this.btnChoosePasteSound);
            this.cgOperationSoundPaste.Location=new System.Drawing.Point(22,260);
            this.cgOperationSoundPaste.Name="cgOperationSoundPaste";
            this.cgOperationSoundPaste.Size=new System.Drawing.Size(480,66);
            this.cgOperationSoundPaste.TabIndex=6;
            this.cgOperationSoundPaste.Text="Plays on paste";
            // 
            // tbPasteSound
            // 
            this.tbPasteSound.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.tbPasteSound.Location=new System.Drawing.Point(21,31);
            this.tbPasteSound.Name="tbPasteSound";
            this.tbPasteSound.Size=new System.Drawing.Size(358,23);
            this.tbPasteSound.TabIndex=0;
            this.tbPasteSound.KeyPress
                += new System.Windows.Forms.KeyPressEventHandler(this.
                    textBoxesPath_KeyPress);
            // 
            // btnPlayPaste
            // 
            this.btnPlayPaste.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnPlayPaste.Location=new System.Drawing.Point(385,31);
            this.btnPlayPaste.Name="btnPlayPaste";
            this.btnPlayPaste.Size=new System.Drawing.Size(35,23);
            this.btnPlayPaste.TabIndex=1;
            this.btnPlayPaste.UseVisualStyleBackColor=true;
            this.btnPlayPaste.Click
                += new System.EventHandler(
                    this.btnsPlaySounds_Click);
            // 
            // btnChoosePasteSound
            // 
            this.btnChoosePasteSound.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnChoosePasteSound.Location=new System.Drawing.Point(426,31);
            this.btnChoosePasteSound.Name="btnChoosePasteSound";
            this.btnChoosePasteSound.Size=new System.Drawing.Size(35,23);
            this.btnChoosePasteSound.TabIndex=2;
            this.btnChoosePasteSound.Text="...";
            this.btnChoosePasteSound.UseVisualStyleBackColor=true;
            this.btnChoosePasteSound.Click
                += new System.EventHandler(
                    this.btnChooseSounds_Click);
            // 
            // btnTestPlayNavigationSound
            // 
            this.btnTestPlayNavigationSound.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnTestPlayNavigationSound.Location=new System.Drawing.Point(448,54);
            this.btnTestPlayNavigationSound.Name="btnTestPlayNavigationSound";
            this.btnTestPlayNavigationSound.Size=new System.Drawing.Size(35,23);
            this.btnTestPlayNavigationSound.TabIndex=2;
            this.btnTestPlayNavigationSound.UseVisualStyleBackColor=true;
            this.btnTestPlayNavigationSound.Click
                += new System.EventHandler(
                    this.btnsPlaySounds_Click);
            // 
            // chbPlaySound
            // 
            this.chbPlaySound.AutoSize=true;
            this.chbPlaySound.Location=new System.Drawing.Point(22,21);
            this.chbPlaySound.Name="chbPlaySound";
            this.chbPlaySound.Size=new System.Drawing.Size(215,19);
            this.chbPlaySound.TabIndex=0;
            this.chbPlaySound.Text="play alert sounds on dialog or errors";
            this.chbPlaySound.UseVisualStyleBackColor=true;
            // 
            // cgOperationSoundDelete
            // 
            this.cgOperationSoundDelete.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cgOperationSoundDelete.Checked=true;
            this.cgOperationSoundDelete.Controls.Add(this.
                btnChooseDeleteSound);
            this.cgOperationSoundDelete.Controls.Add(this.tbDeleteSound);
            this.cgOperationSoundDelete.Controls.Add(this.btnPlayDelete);
            this.cgOperationSoundDelete.Location=new System.Drawing.Point(22,332);
            this.cgOperationSoundDelete.Name="cgOperationSoundDelete";
            this.cgOperationSoundDelete.Size=new System.Drawing.Size(480,66);
            this.cgOperationSoundDelete.TabIndex=7;
            this.cgOperationSoundDelete.Text="Plays on delete";
            // 
            // btnChooseDeleteSound
            // 
            this.btnChooseDeleteSound.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnChooseDeleteSound.Location=new System.Drawing.Point(426,31);
            this.btnChooseDeleteSound.Name="btnChooseDeleteSound";
            this.btnChooseDeleteSound.Size=new System.Drawing.Size(35,23);
            this.btnChooseDeleteSound.TabIndex=2;
            this.btnChooseDeleteSound.Text="...";
            this.btnChooseDeleteSound.UseVisualStyleBackColor=true;
            this.btnChooseDeleteSound.Click
                += new System.EventHandler(
                    this.btnChooseSounds_Click);
            // 
            // tbDeleteSound
            // 
            this.tbDeleteSound.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.tbDeleteSound.Location=new System.Drawing.Point(22,31);
            this.tbDeleteSound.Name="tbDeleteSound";
            this.tbDeleteSound.Size=new System.Drawing.Size(357,23);
            this.tbDeleteSound.TabIndex=0;
            this.tbDeleteSound.KeyPress
                += new System.Windows.Forms.KeyPressEventHandler(this.
                    textBoxesPath_KeyPress);
            // 
            // btnPlayDelete
            // 
            this.btnPlayDelete.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnPlayDelete.Location=new System.Drawing.Point(385,31);
            this.btnPlayDelete.Name="btnPlayDelete";
            this.btnPlayDelete.Size=new System.Drawing.Size(35,23);
            this.btnPlayDelete.TabIndex=1;
            this.btnPlayDelete.UseVisualStyleBackColor=true;
            this.btnPlayDelete.Click
                += new System.EventHandler(
                    this.btnsPlaySounds_Click);
            // 
            // lcNavigationSound
            // 
            this.lcNavigationSound.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.lcNavigationSound.ComboBoxWidth=200;
            this.lcNavigationSound.LabelText="sound of Navigation start";
            this.lcNavigationSound.Location=new System.Drawing.Point(22,54);
            this.lcNavigationSound.Margin=new System.Windows.Forms.Padding(3,4,3,4);
            this.lcNavigationSound.Name="lcNavigationSound";
            this.lcNavigationSound.Size=new System.Drawing.Size(420,23);
            this.lcNavigationSound.TabIndex=1;
            // 
            // cgOperationSoundCut
            // 
            this.cgOperationSoundCut.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cgOperationSoundCut.Checked=true;
            this.cgOperationSoundCut.Controls.Add(this.tbCutSound);
            this.cgOperationSoundCut.Controls.Add(this.btnPlayCut);
            this.cgOperationSoundCut.Controls.Add(this.btnChooseCutSound);
            this.cgOperationSoundCut.Location=new System.Drawing.Point(22,188);
            this.cgOperationSoundCut.Name="cgOperationSoundCut";
            this.cgOperationSoundCut.Size=new System.Drawing.Size(480,66);
            this.cgOperationSoundCut.TabIndex=5;
            this.cgOperationSoundCut.Text="Plays on cut to clipboard";
            // 
            // btnChooseCutSound
            // 
            this.btnChooseCutSound.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnChooseCutSound.Location=new System.Drawing.Point(426,31);
            this.btnChooseCutSound.Name="btnChooseCutSound";
            this.btnChooseCutSound.Size=new System.Drawing.Size(35,23);
            this.btnChooseCutSound.TabIndex=2;
            this.btnChooseCutSound.Text="...";
            this.btnChooseCutSound.UseVisualStyleBackColor=true;
            this.btnChooseCutSound.Click
                += new System.EventHandler(
                    this.btnChooseSounds_Click);
            // 
            // tbCutSound
            // 
            this.tbCutSound.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.tbCutSound.Location=new System.Drawing.Point(22,31);
            this.tbCutSound.Name="tbCutSound";
            this.tbCutSound.Size=new System.Drawing.Size(357,23);
            this.tbCutSound.TabIndex=0;
            this.tbCutSound.KeyPress
                += new System.Windows.Forms.KeyPressEventHandler(this.
                    textBoxesPath_KeyPress);
            // 
            // btnPlayCut
            // 
            this.btnPlayCut.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnPlayCut.Location=new System.Drawing.Point(385,31);
            this.btnPlayCut.Name="btnPlayCut";
            this.btnPlayCut.Size=new System.Drawing.Size(35,23);
            this.btnPlayCut.TabIndex=1;
            this.btnPlayCut.UseVisualStyleBackColor=true;
            this.btnPlayCut.Click
                += new System.EventHandler(
                    this.btnsPlaySounds_Click);
            // 
            // lblOperationSounds
            // 
            this.lblOperationSounds.AutoSize=true;
            this.lblOperationSounds.Location=new System.Drawing.Point(19,98);
            this.lblOperationSounds.Name="lblOperationSounds";
            this.lblOperationSounds.Size=new System.Drawing.Size(298,15);
            this.lblOperationSounds.TabIndex=3;
            this.lblOperationSounds.Text=
                "if you specify wav files, plays on file operations by keys.";
            // 
            // cgOperationSoundCopy
            // 
            this.cgOperationSoundCopy.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cgOperationSoundCopy.Checked=true;
            this.cgOperationSoundCopy.Controls.Add(this.tbCopySound);
            this.cgOperationSoundCopy.Controls.Add(this.btnPlayCopy);
            this.cgOperationSoundCopy.Controls.Add(this.btnChooseCopySound);
            this.cgOperationSoundCopy.Location=new System.Drawing.Point(22,116);
            this.cgOperationSoundCopy.Name="cgOperationSoundCopy";
            this.cgOperationSoundCopy.Size=new System.Drawing.Size(480,66);
            this.cgOperationSoundCopy.TabIndex=4;
            this.cgOperationSoundCopy.Text="Plays on copy to clipboard";
            // 
            // btnChooseCopySound
            // 
            this.btnChooseCopySound.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnChooseCopySound.Location=new System.Drawing.Point(426,31);
            this.btnChooseCopySound.Name="btnChooseCopySound";
            this.btnChooseCopySound.Size=new System.Drawing.Size(35,23);
            this.btnChooseCopySound.TabIndex=2;
            this.btnChooseCopySound.Text="...";
            this.btnChooseCopySound.UseVisualStyleBackColor=true;
            this.btnChooseCopySound.Click
                += new System.EventHandler(
                    this.btnChooseSounds_Click);
            // 
            // tbCopySound
            // 
            this.tbCopySound.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.tbCopySound.Location=new System.Drawing.Point(22,31);
            this.tbCopySound.Name="tbCopySound";
            this.tbCopySound.Size=new System.Drawing.Size(357,23);
            this.tbCopySound.TabIndex=0;
            this.tbCopySound.KeyPress
                += new System.Windows.Forms.KeyPressEventHandler(this.
                    textBoxesPath_KeyPress);
            // 
            // btnPlayCopy
            // 
            this.btnPlayCopy.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnPlayCopy.Location=new System.Drawing.Point(385,31);
            this.btnPlayCopy.Name="btnPlayCopy";
            this.btnPlayCopy.Size=new System.Drawing.Size(35,23);
            this.btnPlayCopy.TabIndex=1;
            this.btnPlayCopy.UseVisualStyleBackColor=true;
            this.btnPlayCopy.Click
                += new System.EventHandler(
                    this.btnsPlaySounds_Click);
            // 
            // optionPanelItem18
            // 
            this.optionPanelItem18.Controls.Add(this.btnLoadDefaultSetting);
            this.optionPanelItem18.Controls.Add(this.btnClearNoDialogFlags);
            this.optionPanelItem18.Controls.Add(this.gpDon);
            this.optionPanelItem18.Controls.Add(this.btnExportSettings);
            this.optionPanelItem18.Controls.Add(this.gpTaskBarButtons);
            this.optionPanelItem18.Controls.Add(this.cgSaveSettings);
            this.optionPanelItem18.Location=new System.Drawing.Point(181,41);
            this.optionPanelItem18.Name="optionPanelItem18";
            this.optionPanelItem18.Size=new System.Drawing.Size(524,544);



            // 
            // btnLoadDefaultSetting
            // 
            this.btnLoadDefaultSetting.AutoSize=true;
            this.btnLoadDefaultSetting.Location=new System.Drawing.Point(22,165);
            this.btnLoadDefaultSetting.Name="btnLoadDefaultSetting";
            this.btnLoadDefaultSetting.Size=new System.Drawing.Size(168,25);
            this.btnLoadDefaultSetting.TabIndex=2;
            this.btnLoadDefaultSetting.Text="Restore default settings...";
            this.btnLoadDefaultSetting.UseVisualStyleBackColor=true;
            this.btnLoadDefaultSetting.Click
                += new System.EventHandler(this.
                    btnLoadDefaultSetting_Click);
            // 
            // btnClearNoDialogFlags
            // 
            this.btnClearNoDialogFlags.AutoSize=true;
            this.btnClearNoDialogFlags.Location=new System.Drawing.Point(22,431);
            this.btnClearNoDialogFlags.Name="btnClearNoDialogFlags";
            this.btnClearNoDialogFlags.Size=new System.Drawing.Size(168,25);
            this.btnClearNoDialogFlags.TabIndex=5;
            this.btnClearNoDialogFlags.Text="show disabled dialogs";
            this.btnClearNoDialogFlags.UseVisualStyleBackColor=true;
            this.btnClearNoDialogFlags.Click
                += new System.EventHandler(this.btnClearNoDialogFlags_Click);
            // 
            // gpDon
            // 
            this.gpDon.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.gpDon.AutoSize=true;
            this.gpDon.Controls.Add(this.btnPayPal);
            this.gpDon.Location=new System.Drawing.Point(22,302);
            this.gpDon.Name="gpDon";
            this.gpDon.Size=new System.Drawing.Size(480,123);
            this.gpDon.TabIndex=4;
            this.gpDon.TabStop=false;
            this.gpDon.Text="Donation";
            this.gpDon.Layout
                += new System.Windows.Forms.LayoutEventHandler(this.
                    gpDon_Layout);
            // 
            // btnPayPal
            // 
            this.btnPayPal.AutoSize=true;
            this.btnPayPal.BackgroundImageLayout=ImageLayout.Center;
            this.btnPayPal.Cursor=System.Windows.Forms.Cursors.Hand;
            this.btnPayPal.Image= global::PritaNix.Resources_String.paypalBtn;
            this.btnPayPal.Location=new System.Drawing.Point(242,23);
            this.btnPayPal.Name="btnPayPal";
            this.btnPayPal.Size=new System.Drawing.Size(77,77);
            this.btnPayPal.TabIndex=0;
            this.btnPayPal.UseVisualStyleBackColor=true;
            this.btnPayPal.Click
                += new System.EventHandler(this.btnPayPal_Click);
            // 
            // btnExportSettings
            // 
            this.btnExportSettings.AutoSize=true;
            this.btnExportSettings.Location=new System.Drawing.Point(22,136);
            this.btnExportSettings.Name="btnExportSettings";
            this.btnExportSettings.Size=new System.Drawing.Size(168,25);
            this.btnExportSettings.TabIndex=1;
            this.btnExportSettings.Text="Export now...";
            this.btnExportSettings.UseVisualStyleBackColor=true;
            this.btnExportSettings.Click
                += new System.EventHandler(this.btnExportSettings_Click);
            // 
            // gpTaskBarButtons
            // 
            this.gpTaskBarButtons.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.gpTaskBarButtons.Controls.Add(this.cbcTaskbar);
            this.gpTaskBarButtons.Location=new System.Drawing.Point(22,206);
            this.gpTaskBarButtons.Name="gpTaskBarButtons";
            this.gpTaskBarButtons.Size=new System.Drawing.Size(480,90);
            this.gpTaskBarButtons.TabIndex=3;
            this.gpTaskBarButtons.TabStop=false;
            this.gpTaskBarButtons.Text="Taskbar ";
            // 
            // cbcTaskbar
            // 
            this.cbcTaskbar.AlternateColor=System.Drawing.SystemColors.Window;
            this.cbcTaskbar.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cbcTaskbar.BorderStyle=System.Windows.Forms.BorderStyle.None;
            this.cbcTaskbar.DrawMode=System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbcTaskbar.FormattingEnabled=true;
            this.cbcTaskbar.ItemHeight=21;
            this.cbcTaskbar.Location=new System.Drawing.Point(21,31);
            this.cbcTaskbar.Name="cbcTaskbar";
            this.cbcTaskbar.Size=new System.Drawing.Size(439,42);
            this.cbcTaskbar.TabIndex=0;
            // 
            // cgSaveSettings
            // 
            this.cgSaveSettings.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.cgSaveSettings.Checked=true;
            this.cgSaveSettings.Controls.Add(this.btnBrowseSaveSetting);
            this.cgSaveSettings.Controls.Add(this.tbSaveSetting);
            this.cgSaveSettings.Controls.Add(this.lblSaveSettingDir);
            this.cgSaveSettings.Controls.Add(this.lnSaveSettingInterval);
            this.cgSaveSettings.Location=new System.Drawing.Point(22,21);
            this.cgSaveSettings.Name="cgSaveSettings";
            this.cgSaveSettings.Size=new System.Drawing.Size(480,109);
            this.cgSaveSettings.TabIndex=0;
            this.cgSaveSettings.Text="Exports settings periodically";
            // 
            // btnBrowseSaveSetting
            // 
            this.btnBrowseSaveSetting.Anchor=((AnchorStyles.Top|AnchorStyles.Right));
            this.btnBrowseSaveSetting.Location=new System.Drawing.Point(426,76);
            this.btnBrowseSaveSetting.Name="btnBrowseSaveSetting";
            this.btnBrowseSaveSetting.Size=new System.Drawing.Size(35,23);
            this.btnBrowseSaveSetting.TabIndex=3;
            this.btnBrowseSaveSetting.Text="...";
            this.btnBrowseSaveSetting.UseVisualStyleBackColor=true;
            this.btnBrowseSaveSetting.Click
                += new System.EventHandler(this.btnBrowseSaveSetting_Click);
            // 
            // tbSaveSetting
            // 
            this.tbSaveSetting.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.tbSaveSetting.Location=new System.Drawing.Point(57,76);
            this.tbSaveSetting.Name="tbSaveSetting";
            this.tbSaveSetting.Size=new System.Drawing.Size(363,23);
            this.tbSaveSetting.TabIndex=2;
            this.tbSaveSetting.KeyPress
                += new System.Windows.Forms.KeyPressEventHandler(this.
                    textBoxesPath_KeyPress);
            // 
            // lblSaveSettingDir
            // 
            this.lblSaveSettingDir.AutoSize=true;
            this.lblSaveSettingDir.Location=new System.Drawing.Point(31,58);
            this.lblSaveSettingDir.Name="lblSaveSettingDir";
            this.lblSaveSettingDir.Size=new System.Drawing.Size(101,15);
            this.lblSaveSettingDir.TabIndex=1;
            this.lblSaveSettingDir.Text="Destination folder";
            // 
            // lnSaveSettingInterval
            // 
            this.lnSaveSettingInterval.Anchor=((AnchorStyles.Top|AnchorStyles.Left)
                            |AnchorStyles.Right);
            this.lnSaveSettingInterval.LabelText="Intervale (days)";
            this.lnSaveSettingInterval.Location=new System.Drawing.Point(22,31);
            this.lnSaveSettingInterval.Margin=new System.Windows.Forms.Padding(3,4,3,4);
            this.lnSaveSettingInterval.Maximum=new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnSaveSettingInterval.Minimum=new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnSaveSettingInterval.Name="lnSaveSettingInterval";
            this.lnSaveSettingInterval.NumericUpDownWidth=72;
            this.lnSaveSettingInterval.Size=new System.Drawing.Size(439,23);
            this.lnSaveSettingInterval.TabIndex=0;
            this.lnSaveSettingInterval.Value=new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // OptionDialog2
            // 
            this.AutoScaleDimensions=new System.Drawing.SizeF(7F,15F);
            this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize=new System.Drawing.Size(731,646);
            this.Controls.Add(this.optionControl);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblVer);
            this.Controls.Add(this.btnCancel);
            this.DoubleBuffered=true;
            this.Font=new System.Drawing.Font("Segoe UI",9F,System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.Margin=new System.Windows.Forms.Padding(3,4,3,4);
            this.MinimumSize=new System.Drawing.Size(747,684);
            this.Name="OptionDialog2";
            this.StartPosition=FormStartPosition.CenterParent;
            this.Text="OptionDialog2";
            this.optionControl.ResumeLayout(false);
            this.optionPanelItem6.ResumeLayout(false);
            this.cgCompatListView.ResumeLayout(false);
            this.cgViewStripesEven.ResumeLayout(false);
            this.cgViewStripesOdd.ResumeLayout(false);
            this.optionPanelItem1.ResumeLayout(false);
            this.optionPanelItem1.PerformLayout();
            this.cgShowTooltip.ResumeLayout(false);
            this.cgShowTooltip.PerformLayout();
            this.optionPanelItem20.ResumeLayout(false);
            this.cgRecentTab.ResumeLayout(false);
            this.cgRecentTab.PerformLayout();
            this.cgRecentFile.ResumeLayout(false);
            this.cgRecentFile.PerformLayout();
            this.optionPanelItem2.ResumeLayout(false);
            this.optionPanelItem3.ResumeLayout(false);
            this.cgTabSwitcher.ResumeLayout(false);
            this.cgTabSwitcher.PerformLayout();
            this.gpLockedTabBehaviour.ResumeLayout(false);
            this.cgTabCloseButton.ResumeLayout(false);
            this.cgTabFolderIcon.ResumeLayout(false);
            this.optionPanelItem4.ResumeLayout(false);
            this.cgDefaultTab.ResumeLayout(false);
            this.cgDefaultTab.PerformLayout();
            this.cgRestoreTabInNewWnd.ResumeLayout(false);
            this.optionPanelItem5.ResumeLayout(false);
            this.optionPanelItem5.PerformLayout();
            this.gpbTabAction.ResumeLayout(false);
            this.tlpTabActions.ResumeLayout(false);
            this.pnlTabAction_BarDblClk.ResumeLayout(false);
            this.pnlTabAction_BarDblClk.PerformLayout();
            this.pnlTabAction_BarMdlClk.ResumeLayout(false);
            this.pnlTabAction_BarMdlClk.PerformLayout();
            this.tabControlTabAction.ResumeLayout(false);
            this.optionPanelItem21.ResumeLayout(false);
            this.gbShrinkToolbar.ResumeLayout(false);
            this.gbHidingToolbars.ResumeLayout(false);
            this.optionPanelItem7.ResumeLayout(false);
            this.gpTabBackGround.ResumeLayout(false);
            this.tlpTabBackground.ResumeLayout(false);
            this.pnlTabBackgroundMode.ResumeLayout(false);
            this.pnlTabClassic.ResumeLayout(false);
            this.pnlTabClassic.PerformLayout();
            this.pnlTabSkin.ResumeLayout(false);
            this.pnlTabSkin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSizingMarginL)).EndInit();
            this.gpTabText.ResumeLayout(false);
            this.gpTabText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTabTextOffsetY)).EndInit();
            this.tlpTabTextColor.ResumeLayout(false);
            this.gpTabTextClr.ResumeLayout(false);
            this.cgTabShadowClr.ResumeLayout(false);
            this.gpTabSize.ResumeLayout(false);
            this.optionPanelItem8.ResumeLayout(false);
            this.tableLayoutPanelAppearace2.ResumeLayout(false);
            this.gpMenu.ResumeLayout(false);
            this.gpMenu.PerformLayout();
            this.gpToolbar.ResumeLayout(false);
            this.cgBottomBarColor.ResumeLayout(false);
            this.cgVerticalBarColor.ResumeLayout(false);
            this.cgToolbarImage.ResumeLayout(false);
            this.cgToolbarImage.PerformLayout();
            this.cgToolBarColor.ResumeLayout(false);
            this.optionPanelItem9.ResumeLayout(false);
            this.optionPanelItem9.PerformLayout();
            this.optionPanelItem19.ResumeLayout(false);
            this.cgGroupSubItems.ResumeLayout(false);
            this.cgGroupSubItems.PerformLayout();
            this.optionPanelItem10.ResumeLayout(false);
            this.optionPanelItem10.PerformLayout();
            this.optionPanelItem11.ResumeLayout(false);
            this.optionPanelItem12.ResumeLayout(false);
            this.optionPanelItem12.PerformLayout();
            this.optionPanelItem13.ResumeLayout(false);
            this.cgPreview.ResumeLayout(false);
            this.gpPreviewFont.ResumeLayout(false);
            this.gpPreviewWnd.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudTextPreviewMaxHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMovieMaxHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPreviewMaxHeight)).EndInit();
            this.optionPanelItem14.ResumeLayout(false);
            this.optionPanelItem14.PerformLayout();
            this.gpPreviewExt.ResumeLayout(false);
            this.gpAddPrevExt.ResumeLayout(false);
            this.gpAddPrevExt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPreviewVol)).EndInit();
            this.optionPanelItem15.ResumeLayout(false);
            this.optionPanelItem15.PerformLayout();
            this.cgSubFolderMenu.ResumeLayout(false);
            this.optionPanelItem16.ResumeLayout(false);
            this.optionPanelItem16.PerformLayout();
            this.cgDesktopToolTitleImage.ResumeLayout(false);
            this.cgDesktopToolTitleImage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDektopSizingMarginL)).EndInit();
            this.optionPanelItem17.ResumeLayout(false);
            this.optionPanelItem17.PerformLayout();
            this.cgOperationSoundPaste.ResumeLayout(false);
            this.cgOperationSoundPaste.PerformLayout();
            this.cgOperationSoundDelete.ResumeLayout(false);
            this.cgOperationSoundDelete.PerformLayout();
            this.cgOperationSoundCut.ResumeLayout(false);
            this.cgOperationSoundCut.PerformLayout();
            this.cgOperationSoundCopy.ResumeLayout(false);
            this.cgOperationSoundCopy.PerformLayout();
            this.optionPanelItem18.ResumeLayout(false);
            this.optionPanelItem18.PerformLayout();
            this.gpDon.ResumeLayout(false);
            this.gpDon.PerformLayout();
            this.gpTaskBarButtons.ResumeLayout(false);
            this.cgSaveSettings.ResumeLayout(false);
            this.cgSaveSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
