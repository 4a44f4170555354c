/*
 * Lays out part of the options dialog: adds the page items to optionControl, hooks its events,
 * then builds the desktop, general, history, tab and window pages' controls.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
#pragma warning disable 1591
        private void InitializeComponentPart2() {
            optionControl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            optionControl.Items.Add(optionPanelItemGen);
            optionControl.Items.Add(optionPanelItemHistry);
            optionControl.Items.Add(optionPanelItemTab);
            optionControl.Items.Add(optionPanelItemWnd);
            optionControl.Items.Add(optionPanelItemToolbar);
            optionControl.Items.Add(optionPanelItemMouse);
            optionControl.Items.Add(optionPanelItemDragDrop);
            optionControl.Items.Add(optionPanelItemFolderView);
            optionControl.Items.Add(optionPanelItemCustomView);
            optionControl.Items.Add(optionPanelItemExtraView);
            optionControl.Items.Add(optionPanelItemApprnce);
            optionControl.Items.Add(optionPanelItemGrp);
            optionControl.Items.Add(optionPanelItemApps);
            optionControl.Items.Add(optionPanelItemCommand);
            optionControl.Items.Add(optionPanelItemPlgin);
            optionControl.Items.Add(optionPanelItemKey);
            optionControl.Items.Add(optionPanelItemPrev);
            optionControl.Items.Add(optionPanelItemSubFolMenu);
            optionControl.Items.Add(optionPanelItemDesk);
            optionControl.Items.Add(optionPanelItemSnd);
            optionControl.Items.Add(optionPanelItemMisc);
            optionControl.Items.Add(optionPanelItemSearchResult);
            optionControl.Location = new Point(0, 0);
            optionControl.Name = "optionControl";
            optionControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            optionControl.Size = new Size(726, 606);
            optionControl.TabIndex = 0;
            optionControl.SelectedIndexChanged += new System.EventHandler(optionControl_SelectedIndexChanged);
            optionControl.RestorePageButtonClick += new System.EventHandler(optionControl_RestorePageButtonClick);
            optionControl.SearchBoxTextChanged += new System.EventHandler(optionControl_SearchBoxTextChanged);
            optionControl.HelpButtonClick += new System.EventHandler(optionControl_HelpButtonClick);

            optionPanelItemDesk.Controls.Add(lcbDesktopMenuOpacity);
            optionPanelItemDesk.Controls.Add(cgbDesktopTool);
            optionPanelItemDesk.Controls.Add(cbcDesktopTool);
            optionPanelItemDesk.Location = new System.Drawing.Point(180, 40);
            optionPanelItemDesk.Name = "optionPanelItemDesk";
            optionPanelItemDesk.Padding = new System.Windows.Forms.Padding(8);
            optionPanelItemDesk.Size = new System.Drawing.Size(546, 565);
            // 
            // lcbDesktopMenuOpacity
            // 
            this.lcbDesktopMenuOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcbDesktopMenuOpacity.Items.AddRange(new object[] {
            "10%",
            "20%",
            "30%",
            "40%",
            "50%",
            "60%",
            "70%",
            "80%",
            "90%",
            "100%"});
            this.lcbDesktopMenuOpacity.LabelText = "menu opacity";
            this.lcbDesktopMenuOpacity.Location = new System.Drawing.Point(11, 512);
            this.lcbDesktopMenuOpacity.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.lcbDesktopMenuOpacity.Name = "lcbDesktopMenuOpacity";
            this.lcbDesktopMenuOpacity.Size = new System.Drawing.Size(522, 30);
            this.lcbDesktopMenuOpacity.TabIndex = 4;
            // 
            // cgbDesktopTool
            // 
            this.cgbDesktopTool.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgbDesktopTool.Checked = false;
            this.cgbDesktopTool.Controls.Add(this.lcbDesktopMenu);
            this.cgbDesktopTool.Controls.Add(this.cbcDesktopMenu);
            this.cgbDesktopTool.Controls.Add(this.cgDesktopToolTitleImage);
            this.cgbDesktopTool.Location = new System.Drawing.Point(11, 24);
            this.cgbDesktopTool.Name = "cgbDesktopTool";
            this.cgbDesktopTool.Size = new System.Drawing.Size(524, 386);
            this.cgbDesktopTool.TabIndex = 3;
            this.cgbDesktopTool.Text = "Desktop menu";
            this.cgbDesktopTool.UseMnemonic = false;
            // 
            // lcbDesktopMenu
            // 
            this.lcbDesktopMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcbDesktopMenu.ComboBoxWidth = 200;
            this.lcbDesktopMenu.LabelText = "How to show menu";
            this.lcbDesktopMenu.Location = new System.Drawing.Point(8, 33);
            this.lcbDesktopMenu.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.lcbDesktopMenu.Name = "lcbDesktopMenu";
            this.lcbDesktopMenu.Size = new System.Drawing.Size(505, 30);
            this.lcbDesktopMenu.TabIndex = 3;
            // 
            // cbcDesktopMenu
            // 
            this.cbcDesktopMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcDesktopMenu.Images = null;
            this.cbcDesktopMenu.IntegralHeight = false;
            this.cbcDesktopMenu.ItemHeight = 26;
            this.cbcDesktopMenu.Location = new System.Drawing.Point(8, 68);
            this.cbcDesktopMenu.Name = "cbcDesktopMenu";
            this.cbcDesktopMenu.Size = new System.Drawing.Size(505, 109);
            this.cbcDesktopMenu.TabIndex = 2;
            // 
            // cgDesktopToolTitleImage
            // 
            this.cgDesktopToolTitleImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgDesktopToolTitleImage.Checked = true;
            this.cgDesktopToolTitleImage.Controls.Add(this.btnDownloadDesktopSkin);
            this.cgDesktopToolTitleImage.Controls.Add(this.lblDeskTopToolSizingMargin);
            this.cgDesktopToolTitleImage.Controls.Add(this.nudDektopSizingMarginB);
            this.cgDesktopToolTitleImage.Controls.Add(this.nudDektopSizingMarginT);
            this.cgDesktopToolTitleImage.Controls.Add(this.nudDektopSizingMarginR);
            this.cgDesktopToolTitleImage.Controls.Add(this.nudDektopSizingMarginL);
            this.cgDesktopToolTitleImage.Controls.Add(this.tbDesktopToolTitleImage);
            this.cgDesktopToolTitleImage.Controls.Add(this.btnSelectDesktopToolTitleImage);
            this.cgDesktopToolTitleImage.Controls.Add(this.lblDesktopToolTitleImage);
            this.cgDesktopToolTitleImage.Location = new System.Drawing.Point(8, 199);
            this.cgDesktopToolTitleImage.Name = "cgDesktopToolTitleImage";
            this.cgDesktopToolTitleImage.Size = new System.Drawing.Size(508, 154);
            this.cgDesktopToolTitleImage.TabIndex = 1;
            this.cgDesktopToolTitleImage.Text = "apply skin image for desktop tool menu title";
            this.cgDesktopToolTitleImage.UseMnemonic = false;
            // 
            // btnDownloadDesktopSkin
            // 
            this.btnDownloadDesktopSkin.Location = new System.Drawing.Point(54, 116);
            this.btnDownloadDesktopSkin.Name = "btnDownloadDesktopSkin";
            this.btnDownloadDesktopSkin.Size = new System.Drawing.Size(230, 27);
            this.btnDownloadDesktopSkin.TabIndex = 8;
            this.btnDownloadDesktopSkin.Text = "Download skin image file...";
            this.btnDownloadDesktopSkin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDownloadDesktopSkin.UseVisualStyleBackColor = true;
            this.btnDownloadDesktopSkin.Click += new System.EventHandler(this.btnDownloadSkinImages_Click);
            // 
            // lblDeskTopToolSizingMargin
            // 
            this.lblDeskTopToolSizingMargin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeskTopToolSizingMargin.Location = new System.Drawing.Point(25, 78);
            this.lblDeskTopToolSizingMargin.Name = "lblDeskTopToolSizingMargin";
            this.lblDeskTopToolSizingMargin.Size = new System.Drawing.Size(211, 23);
            this.lblDeskTopToolSizingMargin.TabIndex = 3;
            this.lblDeskTopToolSizingMargin.Text = "{Left, Top, Right, Bottom} =";
            this.lblDeskTopToolSizingMargin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudDektopSizingMarginB
            // 
            this.nudDektopSizingMarginB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudDektopSizingMarginB.Location = new System.Drawing.Point(389, 78);
            this.nudDektopSizingMarginB.Name = "nudDektopSizingMarginB";
            this.nudDektopSizingMarginB.Size = new System.Drawing.Size(44, 27);
            this.nudDektopSizingMarginB.TabIndex = 7;
            this.nudDektopSizingMarginB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudDektopSizingMarginT
            // 
            this.nudDektopSizingMarginT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudDektopSizingMarginT.Location = new System.Drawing.Point(289, 78);
            this.nudDektopSizingMarginT.Name = "nudDektopSizingMarginT";
            this.nudDektopSizingMarginT.Size = new System.Drawing.Size(44, 27);
            this.nudDektopSizingMarginT.TabIndex = 5;
            this.nudDektopSizingMarginT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudDektopSizingMarginR
            // 
            this.nudDektopSizingMarginR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudDektopSizingMarginR.Location = new System.Drawing.Point(339, 78);
            this.nudDektopSizingMarginR.Name = "nudDektopSizingMarginR";
            this.nudDektopSizingMarginR.Size = new System.Drawing.Size(44, 27);
            this.nudDektopSizingMarginR.TabIndex = 6;
            this.nudDektopSizingMarginR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudDektopSizingMarginL
            // 
            this.nudDektopSizingMarginL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudDektopSizingMarginL.Location = new System.Drawing.Point(239, 78);
            this.nudDektopSizingMarginL.Name = "nudDektopSizingMarginL";
            this.nudDektopSizingMarginL.Size = new System.Drawing.Size(44, 27);
            this.nudDektopSizingMarginL.TabIndex = 4;
            this.nudDektopSizingMarginL.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbDesktopToolTitleImage
            // 
            this.tbDesktopToolTitleImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDesktopToolTitleImage.Location = new System.Drawing.Point(54, 49);
            this.tbDesktopToolTitleImage.Name = "tbDesktopToolTitleImage";
            this.tbDesktopToolTitleImage.Size = new System.Drawing.Size(393, 27);
            this.tbDesktopToolTitleImage.TabIndex = 1;
            this.tbDesktopToolTitleImage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxesPath_KeyPress);
            // 
            // btnSelectDesktopToolTitleImage
            // 
            this.btnSelectDesktopToolTitleImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectDesktopToolTitleImage.Location = new System.Drawing.Point(453, 49);
            this.btnSelectDesktopToolTitleImage.Name = "btnSelectDesktopToolTitleImage";
            this.btnSelectDesktopToolTitleImage.Size = new System.Drawing.Size(35, 23);
            this.btnSelectDesktopToolTitleImage.TabIndex = 2;
            this.btnSelectDesktopToolTitleImage.Text = "...";
            this.btnSelectDesktopToolTitleImage.UseVisualStyleBackColor = true;
            this.btnSelectDesktopToolTitleImage.Click += new System.EventHandler(this.btnBrowseDesktopToolTitleImage_Click);
            // 
            // lblDesktopToolTitleImage
            // 
            this.lblDesktopToolTitleImage.AutoSize = true;
            this.lblDesktopToolTitleImage.Location = new System.Drawing.Point(22, 29);
            this.lblDesktopToolTitleImage.Name = "lblDesktopToolTitleImage";
            this.lblDesktopToolTitleImage.Size = new System.Drawing.Size(110, 20);
            this.lblDesktopToolTitleImage.TabIndex = 0;
            this.lblDesktopToolTitleImage.Text = "image file path";
            // 
            // cbcDesktopTool
            // 
            this.cbcDesktopTool.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcDesktopTool.Images = null;
            this.cbcDesktopTool.IntegralHeight = false;
            this.cbcDesktopTool.ItemHeight = 26;
            this.cbcDesktopTool.Location = new System.Drawing.Point(12, 416);
            this.cbcDesktopTool.Name = "cbcDesktopTool";
            this.cbcDesktopTool.Size = new System.Drawing.Size(523, 81);
            this.cbcDesktopTool.TabIndex = 2;


            optionPanelItemGen.Controls.Add(gbNetworkTimeout);
            optionPanelItemGen.Controls.Add(gpManageSettings);
            optionPanelItemGen.Controls.Add(gpUpdate);
            optionPanelItemGen.Controls.Add(gpLanguageFile);
            optionPanelItemGen.Controls.Add(cgShowTooltip);
            optionPanelItemGen.Location = new System.Drawing.Point(180, 40);
            optionPanelItemGen.Name = "optionPanelItemGen";
            optionPanelItemGen.Padding = new System.Windows.Forms.Padding(8);
            optionPanelItemGen.Size = new System.Drawing.Size(546, 565);
            // 
            // gbNetworkTimeout
            // 
            this.gbNetworkTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNetworkTimeout.Controls.Add(this.lnResolverLongTimeout);
            this.gbNetworkTimeout.Controls.Add(this.chbWaitNetworkTimeout);
            this.gbNetworkTimeout.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbNetworkTimeout.Location = new System.Drawing.Point(11, 77);
            this.gbNetworkTimeout.Name = "gbNetworkTimeout";
            this.gbNetworkTimeout.Size = new System.Drawing.Size(524, 86);
            this.gbNetworkTimeout.TabIndex = 2;
            this.gbNetworkTimeout.TabStop = false;
            this.gbNetworkTimeout.Text = "Network";
            // 
            // lnResolverLongTimeout
            // 
            this.lnResolverLongTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnResolverLongTimeout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnResolverLongTimeout.LabelText = "Network timeout (in sec)";
            this.lnResolverLongTimeout.Location = new System.Drawing.Point(22, 25);
            this.lnResolverLongTimeout.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnResolverLongTimeout.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnResolverLongTimeout.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnResolverLongTimeout.Name = "lnResolverLongTimeout";
            this.lnResolverLongTimeout.NumericUpDownWidth = 72;
            this.lnResolverLongTimeout.Size = new System.Drawing.Size(482, 23);
            this.lnResolverLongTimeout.TabIndex = 0;
            this.lnResolverLongTimeout.UseStripeColor = true;
            this.lnResolverLongTimeout.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // chbWaitNetworkTimeout
            // 
            this.chbWaitNetworkTimeout.AutoSize = true;
            this.chbWaitNetworkTimeout.Location = new System.Drawing.Point(22, 55);
            this.chbWaitNetworkTimeout.Name = "chbWaitNetworkTimeout";
            this.chbWaitNetworkTimeout.Size = new System.Drawing.Size(301, 24);
            this.chbWaitNetworkTimeout.TabIndex = 1;
            this.chbWaitNetworkTimeout.Text = "Retry access until timeout period elapses";
            this.chbWaitNetworkTimeout.UseVisualStyleBackColor = true;
            // 
            // gpManageSettings
            // 
            this.gpManageSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpManageSettings.Controls.Add(this.btnExportSettings);
            this.gpManageSettings.Controls.Add(this.btnLoadDefaultSetting);
            this.gpManageSettings.Controls.Add(this.btnImportSettings);
            this.gpManageSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpManageSettings.Location = new System.Drawing.Point(11, 359);
            this.gpManageSettings.Name = "gpManageSettings";
            this.gpManageSettings.Size = new System.Drawing.Size(524, 93);
            this.gpManageSettings.TabIndex = 5;
            this.gpManageSettings.TabStop = false;
            this.gpManageSettings.Text = "Managing settings";
            // 
            // btnExportSettings
            // 
            this.btnExportSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportSettings.Location = new System.Drawing.Point(98, 25);
            this.btnExportSettings.Name = "btnExportSettings";
            this.btnExportSettings.Size = new System.Drawing.Size(200, 25);
            this.btnExportSettings.TabIndex = 0;
            this.btnExportSettings.Text = "Export now...";
            this.btnExportSettings.UseVisualStyleBackColor = true;
            this.btnExportSettings.Click += new System.EventHandler(this.btnExportSettings_Click);
            // 
            // btnLoadDefaultSetting
            // 
            this.btnLoadDefaultSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadDefaultSetting.Location = new System.Drawing.Point(304, 56);
            this.btnLoadDefaultSetting.Name = "btnLoadDefaultSetting";
            this.btnLoadDefaultSetting.Size = new System.Drawing.Size(200, 25);
            this.btnLoadDefaultSetting.TabIndex = 2;
            this.btnLoadDefaultSetting.Text = "Restore default settings...";
            this.btnLoadDefaultSetting.UseVisualStyleBackColor = true;
            this.btnLoadDefaultSetting.Click += new System.EventHandler(this.btnLoadDefaultSetting_Click);
            // 
            // btnImportSettings
            // 
            this.btnImportSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportSettings.Location = new System.Drawing.Point(304, 25);
            this.btnImportSettings.Name = "btnImportSettings";
            this.btnImportSettings.Size = new System.Drawing.Size(200, 25);
            this.btnImportSettings.TabIndex = 1;
            this.btnImportSettings.Text = "Import settings...";
            this.btnImportSettings.UseVisualStyleBackColor = true;
            this.btnImportSettings.Click += new System.EventHandler(this.btnImportSettings_Click);
            // 
            // gpUpdate
            // 
            this.gpUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpUpdate.Controls.Add(this.chbUpdateCheckNoBeta);
            this.gpUpdate.Controls.Add(this.btnUpdateCheck);
            this.gpUpdate.Controls.Add(this.chbUpdateCheck);
            this.gpUpdate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpUpdate.Location = new System.Drawing.Point(11, 270);
            this.gpUpdate.Name = "gpUpdate";
            this.gpUpdate.Size = new System.Drawing.Size(524, 83);
            this.gpUpdate.TabIndex = 4;
            this.gpUpdate.TabStop = false;
            this.gpUpdate.Text = "Update check";
            // 
            // chbUpdateCheckNoBeta
            // 
            this.chbUpdateCheckNoBeta.AutoSize = true;
            this.chbUpdateCheckNoBeta.Location = new System.Drawing.Point(22, 50);
            this.chbUpdateCheckNoBeta.Name = "chbUpdateCheckNoBeta";
            this.chbUpdateCheckNoBeta.Size = new System.Drawing.Size(85, 24);
            this.chbUpdateCheckNoBeta.TabIndex = 1;
            this.chbUpdateCheckNoBeta.Text = "No beta";
            this.chbUpdateCheckNoBeta.UseVisualStyleBackColor = true;
            // 
            // btnUpdateCheck
            // 
            this.btnUpdateCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdateCheck.Location = new System.Drawing.Point(304, 46);
            this.btnUpdateCheck.Name = "btnUpdateCheck";
            this.btnUpdateCheck.Size = new System.Drawing.Size(200, 25);
            this.btnUpdateCheck.TabIndex = 2;
            this.btnUpdateCheck.Text = "Check now";
            this.btnUpdateCheck.UseVisualStyleBackColor = true;
            this.btnUpdateCheck.Click += new System.EventHandler(this.btnUpdateCheck_Click);
            // 
            // chbUpdateCheck
            // 
            this.chbUpdateCheck.AutoSize = true;
            this.chbUpdateCheck.Location = new System.Drawing.Point(22, 25);
            this.chbUpdateCheck.Name = "chbUpdateCheck";
            this.chbUpdateCheck.Size = new System.Drawing.Size(121, 24);
            this.chbUpdateCheck.TabIndex = 0;
            this.chbUpdateCheck.Text = "Check update";
            this.chbUpdateCheck.UseVisualStyleBackColor = true;
            // 
            // gpLanguageFile
            // 
            this.gpLanguageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpLanguageFile.Controls.Add(this.tbLanguageFile);
            this.gpLanguageFile.Controls.Add(this.btnEditLangFile);
            this.gpLanguageFile.Controls.Add(this.btnSelectLanguageFile);
            this.gpLanguageFile.Controls.Add(this.btnOpenLngFileDwnldr);
            this.gpLanguageFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpLanguageFile.Location = new System.Drawing.Point(11, 169);
            this.gpLanguageFile.Name = "gpLanguageFile";
            this.gpLanguageFile.Size = new System.Drawing.Size(524, 95);
            this.gpLanguageFile.TabIndex = 3;
            this.gpLanguageFile.TabStop = false;
            this.gpLanguageFile.Text = "Language File";
            // 
            // tbLanguageFile
            // 
            this.tbLanguageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLanguageFile.Location = new System.Drawing.Point(22, 25);
            this.tbLanguageFile.Name = "tbLanguageFile";
            this.tbLanguageFile.Size = new System.Drawing.Size(437, 27);
            this.tbLanguageFile.TabIndex = 0;
            this.tbLanguageFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxesPath_KeyPress);
            // 
            // btnEditLangFile
            // 
            this.btnEditLangFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditLangFile.Location = new System.Drawing.Point(98, 58);
            this.btnEditLangFile.Name = "btnEditLangFile";
            this.btnEditLangFile.Size = new System.Drawing.Size(200, 25);
            this.btnEditLangFile.TabIndex = 2;
            this.btnEditLangFile.Text = "Create language file...";
            this.btnEditLangFile.UseVisualStyleBackColor = true;
            this.btnEditLangFile.Click += new System.EventHandler(this.btnEditLangFile_Click);
            // 
            // btnSelectLanguageFile
            // 
            this.btnSelectLanguageFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectLanguageFile.Location = new System.Drawing.Point(465, 25);
            this.btnSelectLanguageFile.Name = "btnSelectLanguageFile";
            this.btnSelectLanguageFile.Size = new System.Drawing.Size(39, 23);
            this.btnSelectLanguageFile.TabIndex = 1;
            this.btnSelectLanguageFile.Text = "...";
            this.btnSelectLanguageFile.UseVisualStyleBackColor = true;
            this.btnSelectLanguageFile.Click += new System.EventHandler(this.btnBrowseLanguageFile_Click);
            // 
            // btnOpenLngFileDwnldr
            // 
            this.btnOpenLngFileDwnldr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenLngFileDwnldr.Location = new System.Drawing.Point(304, 58);
            this.btnOpenLngFileDwnldr.Name = "btnOpenLngFileDwnldr";
            this.btnOpenLngFileDwnldr.Size = new System.Drawing.Size(200, 25);
            this.btnOpenLngFileDwnldr.TabIndex = 3;
            this.btnOpenLngFileDwnldr.Text = "Download language file...";
            this.btnOpenLngFileDwnldr.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOpenLngFileDwnldr.UseVisualStyleBackColor = true;
            this.btnOpenLngFileDwnldr.Click += new System.EventHandler(this.btnOpenLngFileDwnldr_Click);
            // 
            // cgShowTooltip
            // 
            this.cgShowTooltip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgShowTooltip.Checked = true;
            this.cgShowTooltip.Controls.Add(this.chbDetailTooltip);
            this.cgShowTooltip.Location = new System.Drawing.Point(11, 11);
            this.cgShowTooltip.Name = "cgShowTooltip";
            this.cgShowTooltip.Size = new System.Drawing.Size(524, 60);
            this.cgShowTooltip.TabIndex = 0;
            this.cgShowTooltip.Text = "show tooltip";
            this.cgShowTooltip.UseMnemonic = false;
            // 
            // chbDetailTooltip
            // 
            this.chbDetailTooltip.AutoSize = true;
            this.chbDetailTooltip.Location = new System.Drawing.Point(22, 29);
            this.chbDetailTooltip.Name = "chbDetailTooltip";
            this.chbDetailTooltip.Size = new System.Drawing.Size(124, 24);
            this.chbDetailTooltip.TabIndex = 0;
            this.chbDetailTooltip.Text = "detail tooltips";
            this.chbDetailTooltip.UseVisualStyleBackColor = true;


            optionPanelItemHistry.Controls.Add(cgRecentTab);
            optionPanelItemHistry.Controls.Add(cgRecentFile);
            optionPanelItemHistry.Location = new System.Drawing.Point(180, 40);
            optionPanelItemHistry.Name = "optionPanelItemHistry";
            optionPanelItemHistry.Padding = new System.Windows.Forms.Padding(8);
            optionPanelItemHistry.Size = new System.Drawing.Size(546, 565);
            // 
            // cgRecentTab
            // 
            this.cgRecentTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgRecentTab.Checked = true;
            this.cgRecentTab.Controls.Add(this.chbRecentTabOrder);
            this.cgRecentTab.Controls.Add(this.chbRecentTabAllowDuplication);
            this.cgRecentTab.Controls.Add(this.lnRecentTab);
            this.cgRecentTab.Controls.Add(this.chbRecentTabClearOnLogoff);
            this.cgRecentTab.Controls.Add(this.btnClearRecentTab);
            this.cgRecentTab.Controls.Add(this.lcRecentTabWhen);
            this.cgRecentTab.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cgRecentTab.Location = new System.Drawing.Point(11, 11);
            this.cgRecentTab.Name = "cgRecentTab";
            this.cgRecentTab.Size = new System.Drawing.Size(524, 173);
            this.cgRecentTab.TabIndex = 0;
            this.cgRecentTab.Text = "Save tab history";
            this.cgRecentTab.UseMnemonic = false;
            // 
            // chbRecentTabOrder
            // 
            this.chbRecentTabOrder.AutoSize = true;
            this.chbRecentTabOrder.Location = new System.Drawing.Point(22, 115);
            this.chbRecentTabOrder.Name = "chbRecentTabOrder";
            this.chbRecentTabOrder.Size = new System.Drawing.Size(168, 24);
            this.chbRecentTabOrder.TabIndex = 3;
            this.chbRecentTabOrder.Text = "Arrange in abc order";
            this.chbRecentTabOrder.UseVisualStyleBackColor = true;
            // 
            // chbRecentTabAllowDuplication
            // 
            this.chbRecentTabAllowDuplication.AutoSize = true;
            this.chbRecentTabAllowDuplication.Location = new System.Drawing.Point(22, 90);
            this.chbRecentTabAllowDuplication.Name = "chbRecentTabAllowDuplication";
            this.chbRecentTabAllowDuplication.Size = new System.Drawing.Size(148, 24);
            this.chbRecentTabAllowDuplication.TabIndex = 2;
            this.chbRecentTabAllowDuplication.Text = "Allow duplication";
            this.chbRecentTabAllowDuplication.UseVisualStyleBackColor = true;
            // 
            // lnRecentTab
            // 
            this.lnRecentTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnRecentTab.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnRecentTab.LabelText = "how many items to be cached";
            this.lnRecentTab.Location = new System.Drawing.Point(22, 29);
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
            this.lnRecentTab.NumericUpDownWidth = 83;
            this.lnRecentTab.Size = new System.Drawing.Size(482, 23);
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
            this.chbRecentTabClearOnLogoff.Location = new System.Drawing.Point(22, 140);
            this.chbRecentTabClearOnLogoff.Name = "chbRecentTabClearOnLogoff";
            this.chbRecentTabClearOnLogoff.Size = new System.Drawing.Size(135, 24);
            this.chbRecentTabClearOnLogoff.TabIndex = 4;
            this.chbRecentTabClearOnLogoff.Text = "Clear on log off";
            this.chbRecentTabClearOnLogoff.UseVisualStyleBackColor = true;
            // 
            // btnClearRecentTab
            // 
            this.btnClearRecentTab.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearRecentTab.Location = new System.Drawing.Point(421, 136);
            this.btnClearRecentTab.Name = "btnClearRecentTab";
            this.btnClearRecentTab.Size = new System.Drawing.Size(83, 25);
            this.btnClearRecentTab.TabIndex = 5;
            this.btnClearRecentTab.Text = "clear";
            this.btnClearRecentTab.UseVisualStyleBackColor = true;
            this.btnClearRecentTab.Click += new System.EventHandler(this.btnClearRecentTab_Click);
            // 
            // lcRecentTabWhen
            // 
            this.lcRecentTabWhen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcRecentTabWhen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcRecentTabWhen.ComboBoxWidth = 200;
            this.lcRecentTabWhen.LabelText = "Add tab to history when:";
            this.lcRecentTabWhen.Location = new System.Drawing.Point(22, 60);
            this.lcRecentTabWhen.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcRecentTabWhen.Name = "lcRecentTabWhen";
            this.lcRecentTabWhen.Size = new System.Drawing.Size(482, 24);
            this.lcRecentTabWhen.TabIndex = 1;
            this.lcRecentTabWhen.UseStripeColor = true;
            // 
            // cgRecentFile
            // 
            this.cgRecentFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgRecentFile.Checked = true;
            this.cgRecentFile.Controls.Add(this.chbRecentFileOrder);
            this.cgRecentFile.Controls.Add(this.lnRecentFile_Exe);
            this.cgRecentFile.Controls.Add(this.lnRecentFile);
            this.cgRecentFile.Controls.Add(this.chbRecentFileClearOnLogoff);
            this.cgRecentFile.Controls.Add(this.btnClearRecentFile);
            this.cgRecentFile.Controls.Add(this.chbRecentFile_AppArgs);
            this.cgRecentFile.Controls.Add(this.chbRecentFile_AppMenu);
            this.cgRecentFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cgRecentFile.Location = new System.Drawing.Point(11, 190);
            this.cgRecentFile.Name = "cgRecentFile";
            this.cgRecentFile.Size = new System.Drawing.Size(524, 202);
            this.cgRecentFile.TabIndex = 1;
            this.cgRecentFile.Text = "Save recent file history";
            this.cgRecentFile.UseMnemonic = false;
            // 
            // chbRecentFileOrder
            // 
            this.chbRecentFileOrder.AutoSize = true;
            this.chbRecentFileOrder.Location = new System.Drawing.Point(22, 142);
            this.chbRecentFileOrder.Name = "chbRecentFileOrder";
            this.chbRecentFileOrder.Size = new System.Drawing.Size(128, 24);
            this.chbRecentFileOrder.TabIndex = 4;
            this.chbRecentFileOrder.Text = "Arrange in abc";
            this.chbRecentFileOrder.UseVisualStyleBackColor = true;
            // 
            // lnRecentFile_Exe
            // 
            this.lnRecentFile_Exe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnRecentFile_Exe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnRecentFile_Exe.CheckBox = true;
            this.lnRecentFile_Exe.LabelText = "save exe files separately";
            this.lnRecentFile_Exe.Location = new System.Drawing.Point(22, 112);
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
            this.lnRecentFile_Exe.NumericUpDownWidth = 83;
            this.lnRecentFile_Exe.Size = new System.Drawing.Size(482, 23);
            this.lnRecentFile_Exe.TabIndex = 3;
            this.lnRecentFile_Exe.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // lnRecentFile
            // 
            this.lnRecentFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnRecentFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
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
            this.lnRecentFile.NumericUpDownWidth = 83;
            this.lnRecentFile.Size = new System.Drawing.Size(482, 23);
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
            this.chbRecentFileClearOnLogoff.Location = new System.Drawing.Point(22, 167);
            this.chbRecentFileClearOnLogoff.Name = "chbRecentFileClearOnLogoff";
            this.chbRecentFileClearOnLogoff.Size = new System.Drawing.Size(135, 24);
            this.chbRecentFileClearOnLogoff.TabIndex = 5;
            this.chbRecentFileClearOnLogoff.Text = "Clear on log off";
            this.chbRecentFileClearOnLogoff.UseVisualStyleBackColor = true;
            // 
            // btnClearRecentFile
            // 
            this.btnClearRecentFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearRecentFile.Location = new System.Drawing.Point(421, 165);
            this.btnClearRecentFile.Name = "btnClearRecentFile";
            this.btnClearRecentFile.Size = new System.Drawing.Size(83, 25);
            this.btnClearRecentFile.TabIndex = 6;
            this.btnClearRecentFile.Text = "Clear";
            this.btnClearRecentFile.UseVisualStyleBackColor = true;
            this.btnClearRecentFile.Click += new System.EventHandler(this.btnClearRecentFile_Click);
            // 
            // chbRecentFile_AppArgs
            // 
            this.chbRecentFile_AppArgs.AutoSize = true;
            this.chbRecentFile_AppArgs.Location = new System.Drawing.Point(22, 86);
            this.chbRecentFile_AppArgs.Name = "chbRecentFile_AppArgs";
            this.chbRecentFile_AppArgs.Size = new System.Drawing.Size(222, 24);
            this.chbRecentFile_AppArgs.TabIndex = 2;
            this.chbRecentFile_AppArgs.Text = "save with arguments and etc.";
            this.chbRecentFile_AppArgs.UseVisualStyleBackColor = true;
            // 
            // chbRecentFile_AppMenu
            // 
            this.chbRecentFile_AppMenu.AutoSize = true;
            this.chbRecentFile_AppMenu.Location = new System.Drawing.Point(22, 61);
            this.chbRecentFile_AppMenu.Name = "chbRecentFile_AppMenu";
            this.chbRecentFile_AppMenu.Size = new System.Drawing.Size(263, 24);
            this.chbRecentFile_AppMenu.TabIndex = 1;
            this.chbRecentFile_AppMenu.Text = "save for application launcher menu";
            this.chbRecentFile_AppMenu.UseVisualStyleBackColor = true;


            optionPanelItemTab.Controls.Add(wtcTab);
            optionPanelItemTab.Location = new System.Drawing.Point(180, 40);
            optionPanelItemTab.Name = "optionPanelItemTab";
            optionPanelItemTab.Padding = new System.Windows.Forms.Padding(8);
            optionPanelItemTab.Size = new System.Drawing.Size(546, 565);
            // 
            // wtcTab
            // 
            this.wtcTab.Controls.Add(this.tabPageTab1);
            this.wtcTab.Controls.Add(this.tabPageTab2);
            this.wtcTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wtcTab.Location = new System.Drawing.Point(8, 8);
            this.wtcTab.Name = "wtcTab";
            this.wtcTab.SelectedIndex = 0;
            this.wtcTab.Size = new System.Drawing.Size(530, 549);
            this.wtcTab.TabIndex = 8;
            // 
            // tabPageTab1
            // 
            this.tabPageTab1.Controls.Add(this.lcNewtabLoc);
            this.tabPageTab1.Controls.Add(this.lnTabAnimationFactor);
            this.tabPageTab1.Controls.Add(this.lcMultiRows);
            this.tabPageTab1.Controls.Add(this.lcNextActiveTabOnClose);
            this.tabPageTab1.Controls.Add(this.cbcTabs);
            this.tabPageTab1.Location = new System.Drawing.Point(4, 29);
            this.tabPageTab1.Name = "tabPageTab1";
            this.tabPageTab1.Padding = new System.Windows.Forms.Padding(8);
            this.tabPageTab1.Size = new System.Drawing.Size(522, 516);
            this.tabPageTab1.TabIndex = 0;
            this.tabPageTab1.Text = "General";
            this.tabPageTab1.UseVisualStyleBackColor = true;
            // 
            // lcNewtabLoc
            // 
            this.lcNewtabLoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcNewtabLoc.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcNewtabLoc.ComboBoxWidth = 225;
            this.lcNewtabLoc.LabelText = "new tab location";
            this.lcNewtabLoc.Location = new System.Drawing.Point(11, 12);
            this.lcNewtabLoc.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcNewtabLoc.Name = "lcNewtabLoc";
            this.lcNewtabLoc.Size = new System.Drawing.Size(500, 24);
            this.lcNewtabLoc.TabIndex = 0;
            this.lcNewtabLoc.UseStripeColor = true;
            // 
            // lnTabAnimationFactor
            // 
            this.lnTabAnimationFactor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabAnimationFactor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabAnimationFactor.LabelText = "animation factor";
            this.lnTabAnimationFactor.Location = new System.Drawing.Point(11, 350);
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
            this.lnTabAnimationFactor.Size = new System.Drawing.Size(500, 23);
            this.lnTabAnimationFactor.TabIndex = 4;
            this.lnTabAnimationFactor.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // lcMultiRows
            // 
            this.lcMultiRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcMultiRows.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcMultiRows.ComboBoxWidth = 225;
            this.lcMultiRows.LabelText = "multiple row";
            this.lcMultiRows.Location = new System.Drawing.Point(11, 74);
            this.lcMultiRows.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcMultiRows.Name = "lcMultiRows";
            this.lcMultiRows.Size = new System.Drawing.Size(500, 24);
            this.lcMultiRows.TabIndex = 2;
            this.lcMultiRows.UseStripeColor = true;
            // 
            // lcNextActiveTabOnClose
            // 
            this.lcNextActiveTabOnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcNextActiveTabOnClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcNextActiveTabOnClose.ComboBoxWidth = 225;
            this.lcNextActiveTabOnClose.LabelText = "after tab is closed, activate:";
            this.lcNextActiveTabOnClose.Location = new System.Drawing.Point(11, 43);
            this.lcNextActiveTabOnClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcNextActiveTabOnClose.Name = "lcNextActiveTabOnClose";
            this.lcNextActiveTabOnClose.Size = new System.Drawing.Size(500, 24);
            this.lcNextActiveTabOnClose.TabIndex = 1;
            // 
            // cbcTabs
            // 
            this.cbcTabs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcTabs.BackColor = System.Drawing.Color.White;
            this.cbcTabs.Images = null;
            this.cbcTabs.IntegralHeight = false;
            this.cbcTabs.ItemHeight = 26;
            this.cbcTabs.Location = new System.Drawing.Point(11, 105);
            this.cbcTabs.Name = "cbcTabs";
            this.cbcTabs.Size = new System.Drawing.Size(500, 210);
            this.cbcTabs.TabIndex = 3;
            // 
            // tabPageTab2
            // 
            this.tabPageTab2.Controls.Add(this.cgTabSwitcher);
            this.tabPageTab2.Controls.Add(this.gpLockedTabBehaviour);
            this.tabPageTab2.Controls.Add(this.cgTabCloseButton);
            this.tabPageTab2.Controls.Add(this.cgTabFolderIcon);
            this.tabPageTab2.Location = new System.Drawing.Point(4, 29);
            this.tabPageTab2.Name = "tabPageTab2";
            this.tabPageTab2.Padding = new System.Windows.Forms.Padding(8);
            this.tabPageTab2.Size = new System.Drawing.Size(522, 516);
            this.tabPageTab2.TabIndex = 1;
            this.tabPageTab2.Text = "Close button, icon, and lock";
            this.tabPageTab2.UseVisualStyleBackColor = true;
            // 
            // cgTabSwitcher
            // 
            this.cgTabSwitcher.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgTabSwitcher.Checked = true;
            this.cgTabSwitcher.Controls.Add(this.lnTabSwitchItem);
            this.cgTabSwitcher.Controls.Add(this.chbTabSwitcherAero);
            this.cgTabSwitcher.Location = new System.Drawing.Point(11, 316);
            this.cgTabSwitcher.Name = "cgTabSwitcher";
            this.cgTabSwitcher.Size = new System.Drawing.Size(500, 90);
            this.cgTabSwitcher.TabIndex = 3;
            this.cgTabSwitcher.Text = "Show tab switcher by Ctl + Tab";
            this.cgTabSwitcher.UseMnemonic = false;
            // 
            // lnTabSwitchItem
            // 
            this.lnTabSwitchItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabSwitchItem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabSwitchItem.LabelText = "Number of items in TabSwitcher";
            this.lnTabSwitchItem.Location = new System.Drawing.Point(22, 29);
            this.lnTabSwitchItem.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabSwitchItem.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnTabSwitchItem.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnTabSwitchItem.Name = "lnTabSwitchItem";
            this.lnTabSwitchItem.NumericUpDownWidth = 72;
            this.lnTabSwitchItem.Size = new System.Drawing.Size(458, 23);
            this.lnTabSwitchItem.TabIndex = 0;
            this.lnTabSwitchItem.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // chbTabSwitcherAero
            // 
            this.chbTabSwitcherAero.AutoSize = true;
            this.chbTabSwitcherAero.Location = new System.Drawing.Point(22, 59);
            this.chbTabSwitcherAero.Name = "chbTabSwitcherAero";
            this.chbTabSwitcherAero.Size = new System.Drawing.Size(252, 24);
            this.chbTabSwitcherAero.TabIndex = 1;
            this.chbTabSwitcherAero.Text = "Draw tab switcher with Aero style";
            this.chbTabSwitcherAero.UseVisualStyleBackColor = true;
            // 
            // gpLockedTabBehaviour
            // 
            this.gpLockedTabBehaviour.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpLockedTabBehaviour.Controls.Add(this.cbcLockedTabBehaviors);
            this.gpLockedTabBehaviour.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpLockedTabBehaviour.Location = new System.Drawing.Point(11, 210);
            this.gpLockedTabBehaviour.Name = "gpLockedTabBehaviour";
            this.gpLockedTabBehaviour.Size = new System.Drawing.Size(500, 100);
            this.gpLockedTabBehaviour.TabIndex = 2;
            this.gpLockedTabBehaviour.TabStop = false;
            this.gpLockedTabBehaviour.Text = "locked tab behavior";
            // 
            // cbcLockedTabBehaviors
            // 
            this.cbcLockedTabBehaviors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcLockedTabBehaviors.BackColor = System.Drawing.Color.White;
            this.cbcLockedTabBehaviors.Images = null;
            this.cbcLockedTabBehaviors.IntegralHeight = false;
            this.cbcLockedTabBehaviors.ItemHeight = 26;
            this.cbcLockedTabBehaviors.Location = new System.Drawing.Point(22, 25);
            this.cbcLockedTabBehaviors.Name = "cbcLockedTabBehaviors";
            this.cbcLockedTabBehaviors.Size = new System.Drawing.Size(458, 42);
            this.cbcLockedTabBehaviors.TabIndex = 0;
            // 
            // cgTabCloseButton
            // 
            this.cgTabCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgTabCloseButton.Checked = true;
            this.cgTabCloseButton.Controls.Add(this.cbcTabCloseButtons);
            this.cgTabCloseButton.Location = new System.Drawing.Point(11, 11);
            this.cgTabCloseButton.Name = "cgTabCloseButton";
            this.cgTabCloseButton.Size = new System.Drawing.Size(500, 83);
            this.cgTabCloseButton.TabIndex = 0;
            this.cgTabCloseButton.Text = "tab close button";
            this.cgTabCloseButton.UseMnemonic = false;
            // 
            // cbcTabCloseButtons
            // 
            this.cbcTabCloseButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcTabCloseButtons.BackColor = System.Drawing.Color.White;
            this.cbcTabCloseButtons.Images = null;
            this.cbcTabCloseButtons.IntegralHeight = false;
            this.cbcTabCloseButtons.ItemHeight = 26;
            this.cbcTabCloseButtons.Location = new System.Drawing.Point(22, 29);
            this.cbcTabCloseButtons.Name = "cbcTabCloseButtons";
            this.cbcTabCloseButtons.Size = new System.Drawing.Size(458, 21);
            this.cbcTabCloseButtons.TabIndex = 0;
            // 
            // cgTabFolderIcon
            // 
            this.cgTabFolderIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgTabFolderIcon.Checked = true;
            this.cgTabFolderIcon.Controls.Add(this.cbcTabIcons);
            this.cgTabFolderIcon.Location = new System.Drawing.Point(11, 100);
            this.cgTabFolderIcon.Name = "cgTabFolderIcon";
            this.cgTabFolderIcon.Size = new System.Drawing.Size(500, 104);
            this.cgTabFolderIcon.TabIndex = 1;
            this.cgTabFolderIcon.Text = "Tab icon";
            this.cgTabFolderIcon.UseMnemonic = false;
            // 
            // cbcTabIcons
            // 
            this.cbcTabIcons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcTabIcons.BackColor = System.Drawing.Color.White;
            this.cbcTabIcons.Images = null;
            this.cbcTabIcons.IntegralHeight = false;
            this.cbcTabIcons.ItemHeight = 26;
            this.cbcTabIcons.Location = new System.Drawing.Point(22, 29);
            this.cbcTabIcons.Name = "cbcTabIcons";
            this.cbcTabIcons.Size = new System.Drawing.Size(458, 42);
            this.cbcTabIcons.TabIndex = 0;


            optionPanelItemWnd.Controls.Add(wtcWindow);
            optionPanelItemWnd.Location = new System.Drawing.Point(180, 40);
            optionPanelItemWnd.Name = "optionPanelItemWnd";
            optionPanelItemWnd.Padding = new System.Windows.Forms.Padding(8);
            optionPanelItemWnd.Size = new System.Drawing.Size(546, 565);
            // 
            // wtcWindow
            // 
            this.wtcWindow.Controls.Add(this.tabPageWindow1);
            this.wtcWindow.Controls.Add(this.tabPageWindow2);
            this.wtcWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wtcWindow.Location = new System.Drawing.Point(8, 8);
            this.wtcWindow.Name = "wtcWindow";
            this.wtcWindow.SelectedIndex = 0;
            this.wtcWindow.Size = new System.Drawing.Size(530, 549);
            this.wtcWindow.TabIndex = 4;
            // 
            // tabPageWindow1
            // 
            this.tabPageWindow1.Controls.Add(this.cbcWindow);
            this.tabPageWindow1.Controls.Add(this.lcFocusOnStartup);
            this.tabPageWindow1.Controls.Add(this.cgRestoreTabInNewWnd);
            this.tabPageWindow1.Controls.Add(this.cgDefaultTab);
            this.tabPageWindow1.Location = new System.Drawing.Point(4, 29);
            this.tabPageWindow1.Name = "tabPageWindow1";
            this.tabPageWindow1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWindow1.Size = new System.Drawing.Size(522, 516);
            this.tabPageWindow1.TabIndex = 0;
            this.tabPageWindow1.Text = "General";
            this.tabPageWindow1.UseVisualStyleBackColor = true;
            // 
            // cbcWindow
            // 
            this.cbcWindow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcWindow.BackColor = System.Drawing.Color.White;
            this.cbcWindow.Images = null;
            this.cbcWindow.IntegralHeight = false;
            this.cbcWindow.ItemHeight = 26;
            this.cbcWindow.Location = new System.Drawing.Point(11, 11);
            this.cbcWindow.Name = "cbcWindow";
            this.cbcWindow.Size = new System.Drawing.Size(500, 105);
            this.cbcWindow.TabIndex = 0;
            // 
            // lcFocusOnStartup
            // 
            this.lcFocusOnStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcFocusOnStartup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcFocusOnStartup.LabelText = "Focus on startup";
            this.lcFocusOnStartup.Location = new System.Drawing.Point(11, 353);
            this.lcFocusOnStartup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcFocusOnStartup.Name = "lcFocusOnStartup";
            this.lcFocusOnStartup.Size = new System.Drawing.Size(500, 24);
            this.lcFocusOnStartup.TabIndex = 3;
            this.lcFocusOnStartup.UseStripeColor = true;
            // 
            // cgRestoreTabInNewWnd
            // 
            this.cgRestoreTabInNewWnd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgRestoreTabInNewWnd.Checked = true;
            this.cgRestoreTabInNewWnd.Controls.Add(this.cbcRestoreTabs);
            this.cgRestoreTabInNewWnd.Location = new System.Drawing.Point(11, 168);
            this.cgRestoreTabInNewWnd.Name = "cgRestoreTabInNewWnd";
            this.cgRestoreTabInNewWnd.Size = new System.Drawing.Size(500, 83);
            this.cgRestoreTabInNewWnd.TabIndex = 1;
            this.cgRestoreTabInNewWnd.Text = "restore tabs in new window";
            this.cgRestoreTabInNewWnd.UseMnemonic = false;
            // 
            // cbcRestoreTabs
            // 
            this.cbcRestoreTabs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcRestoreTabs.BackColor = System.Drawing.Color.White;
            this.cbcRestoreTabs.Images = null;
            this.cbcRestoreTabs.IntegralHeight = false;
            this.cbcRestoreTabs.ItemHeight = 26;
            this.cbcRestoreTabs.Location = new System.Drawing.Point(22, 29);
            this.cbcRestoreTabs.Name = "cbcRestoreTabs";
            this.cbcRestoreTabs.Size = new System.Drawing.Size(458, 21);
            this.cbcRestoreTabs.TabIndex = 0;
            // 
            // cgDefaultTab
            // 
            this.cgDefaultTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgDefaultTab.Checked = true;
            this.cgDefaultTab.Controls.Add(this.chbDoNotCloseDefaultTab);
            this.cgDefaultTab.Controls.Add(this.btnBrowseDefaultTab);
            this.cgDefaultTab.Controls.Add(this.tbDefaultTabLoc);
            this.cgDefaultTab.Location = new System.Drawing.Point(11, 257);
            this.cgDefaultTab.Name = "cgDefaultTab";
            this.cgDefaultTab.Size = new System.Drawing.Size(500, 89);
            this.cgDefaultTab.TabIndex = 2;
            this.cgDefaultTab.Text = "Open specified folder after last tab closed";
            this.cgDefaultTab.UseMnemonic = false;
            // 
            // chbDoNotCloseDefaultTab
            // 
            this.chbDoNotCloseDefaultTab.AutoSize = true;
            this.chbDoNotCloseDefaultTab.Location = new System.Drawing.Point(22, 58);
            this.chbDoNotCloseDefaultTab.Name = "chbDoNotCloseDefaultTab";
            this.chbDoNotCloseDefaultTab.Size = new System.Drawing.Size(164, 24);
            this.chbDoNotCloseDefaultTab.TabIndex = 2;
            this.chbDoNotCloseDefaultTab.Text = "do not close the tab";
            this.chbDoNotCloseDefaultTab.UseVisualStyleBackColor = true;
            // 
            // btnBrowseDefaultTab
            // 
            this.btnBrowseDefaultTab.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDefaultTab.Location = new System.Drawing.Point(441, 29);
            this.btnBrowseDefaultTab.Name = "btnBrowseDefaultTab";
            this.btnBrowseDefaultTab.Size = new System.Drawing.Size(39, 23);
            this.btnBrowseDefaultTab.TabIndex = 1;
            this.btnBrowseDefaultTab.Text = "...";
            this.btnBrowseDefaultTab.UseVisualStyleBackColor = true;
            // 
            // tbDefaultTabLoc
            // 
            this.tbDefaultTabLoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDefaultTabLoc.BuddyButton = this.btnBrowseDefaultTab;
            this.tbDefaultTabLoc.Location = new System.Drawing.Point(22, 29);
            this.tbDefaultTabLoc.Name = "tbDefaultTabLoc";
            this.tbDefaultTabLoc.Size = new System.Drawing.Size(413, 27);
            this.tbDefaultTabLoc.TabIndex = 0;
            // 
            // tabPageWindow2
            // 
            this.tabPageWindow2.Controls.Add(this.cgbCapturing);
            this.tabPageWindow2.Location = new System.Drawing.Point(4, 29);
            this.tabPageWindow2.Name = "tabPageWindow2";
            this.tabPageWindow2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWindow2.Size = new System.Drawing.Size(522, 516);
            this.tabPageWindow2.TabIndex = 1;
            this.tabPageWindow2.Text = "Capturing";
            this.tabPageWindow2.UseVisualStyleBackColor = true;
            // 
            // cgbCapturing
            // 
            this.cgbCapturing.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cgbCapturing.Checked = true;
            this.cgbCapturing.Controls.Add(this.lcCapturingInVirtualDesktop);
            this.cgbCapturing.Controls.Add(this.cbcCapturing);
            this.cgbCapturing.Controls.Add(this.lblNoCapture);
            this.cgbCapturing.Controls.Add(this.lcCaptorView);
            this.cgbCapturing.Controls.Add(this.lvNoCapture);
            this.cgbCapturing.Controls.Add(this.btnNoCaptureBrowse);
            this.cgbCapturing.Controls.Add(this.btnNoCpatureRemove);
            this.cgbCapturing.Location = new System.Drawing.Point(11, 11);
            this.cgbCapturing.Name = "cgbCapturing";
            this.cgbCapturing.Size = new System.Drawing.Size(500, 497);
            this.cgbCapturing.TabIndex = 0;
            this.cgbCapturing.Text = "Capture window";
            this.cgbCapturing.UseMnemonic = false;
            this.cgbCapturing.CheckedChanged += new System.EventHandler(this.cgbCapturing_CheckedChanged);
            // 
            // lcCapturingInVirtualDesktop
            // 
            this.lcCapturingInVirtualDesktop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcCapturingInVirtualDesktop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcCapturingInVirtualDesktop.LabelText = "When captor window is on other virtual desktop:";
            this.lcCapturingInVirtualDesktop.Location = new System.Drawing.Point(22, 165);
            this.lcCapturingInVirtualDesktop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lcCapturingInVirtualDesktop.Name = "lcCapturingInVirtualDesktop";
            this.lcCapturingInVirtualDesktop.Size = new System.Drawing.Size(458, 24);
            this.lcCapturingInVirtualDesktop.TabIndex = 2;
            // 
            // cbcCapturing
            // 
            this.cbcCapturing.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcCapturing.BackColor = System.Drawing.Color.White;
            this.cbcCapturing.Images = null;
            this.cbcCapturing.IntegralHeight = false;
            this.cbcCapturing.ItemHeight = 26;
            this.cbcCapturing.Location = new System.Drawing.Point(22, 29);
            this.cbcCapturing.Name = "cbcCapturing";
            this.cbcCapturing.Size = new System.Drawing.Size(458, 63);
            this.cbcCapturing.TabIndex = 0;
            this.cbcCapturing.ItemCheckedChanged += new System.EventHandler<QCheckedChangeEventArgs>(this.cbcCapturing_ItemCheckedChanged);
            // 
            // lblNoCapture
            // 
            this.lblNoCapture.AutoSize = true;
            this.lblNoCapture.Location = new System.Drawing.Point(19, 205);
            this.lblNoCapture.Name = "lblNoCapture";
            this.lblNoCapture.Size = new System.Drawing.Size(328, 20);
            this.lblNoCapture.TabIndex = 3;
            this.lblNoCapture.Text = "You can drop folders to add to the exclusion list.";
            // 
            // lcCaptorView
            // 
            this.lcCaptorView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lcCaptorView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcCaptorView.LabelText = "Capture by which view:";
            this.lcCaptorView.Location = new System.Drawing.Point(22, 127);
            this.lcCaptorView.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lcCaptorView.Name = "lcCaptorView";
            this.lcCaptorView.Size = new System.Drawing.Size(458, 24);
            this.lcCaptorView.TabIndex = 1;
            this.lcCaptorView.UseStripeColor = true;
            // 
            // lvNoCapture
            // 
            this.lvNoCapture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvNoCapture.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmNoCapturePath});
            this.lvNoCapture.FullRowSelect = true;
            this.lvNoCapture.GridLines = true;
            this.lvNoCapture.HideSelection = false;
            this.lvNoCapture.LabelEdit = true;
            this.lvNoCapture.Location = new System.Drawing.Point(22, 227);
            this.lvNoCapture.Name = "lvNoCapture";
            this.lvNoCapture.ShowItemToolTips = true;
            this.lvNoCapture.Size = new System.Drawing.Size(386, 252);
            this.lvNoCapture.TabIndex = 4;
            this.lvNoCapture.UseCompatibleStateImageBehavior = false;
            this.lvNoCapture.View = System.Windows.Forms.View.Details;
            this.lvNoCapture.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvNoCapture_AfterLabelEdit);
            this.lvNoCapture.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvNoCapture_BeforeLabelEdit);
            this.lvNoCapture.ItemActivate += new System.EventHandler(this.lvNoCapture_ItemActivate);
            this.lvNoCapture.SelectedIndexChanged += new System.EventHandler(this.lvNoCapture_SelectedIndexChanged);
            this.lvNoCapture.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvNoCapture_KeyDown);
            // 
            // clmNoCapturePath
            // 
            this.clmNoCapturePath.Text = "Excluded folder paths";
            this.clmNoCapturePath.Width = 346;
            // 
            // btnNoCaptureBrowse
            // 
            this.btnNoCaptureBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNoCaptureBrowse.Location = new System.Drawing.Point(414, 227);
            this.btnNoCaptureBrowse.Name = "btnNoCaptureBrowse";
            this.btnNoCaptureBrowse.Size = new System.Drawing.Size(66, 25);
            this.btnNoCaptureBrowse.TabIndex = 5;
            this.btnNoCaptureBrowse.UseVisualStyleBackColor = true;
            this.btnNoCaptureBrowse.Click += new System.EventHandler(this.btnNoCaptureBrowse_Click);
            // 
            // btnNoCpatureRemove
            // 
            this.btnNoCpatureRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNoCpatureRemove.Enabled = false;
            this.btnNoCpatureRemove.Location = new System.Drawing.Point(414, 258);
            this.btnNoCpatureRemove.Name = "btnNoCpatureRemove";
            this.btnNoCpatureRemove.Size = new System.Drawing.Size(66, 25);
            this.btnNoCpatureRemove.TabIndex = 6;
            this.btnNoCpatureRemove.UseVisualStyleBackColor = true;
            this.btnNoCpatureRemove.Click += new System.EventHandler(this.btnNoCpatureRemove_Click);


            optionPanelItemToolbar.Controls.Add(gbTabbarPriority);
            optionPanelItemToolbar.Controls.Add(lcNavigationButton);
            optionPanelItemToolbar.Controls.Add(cbcToolbarOptions);
        }
#pragma warning restore 1591
    }
}
