/*
 * Sets layout, ranges and handlers for options dialog controls on the tab, toolbar, menu, folder
 * view, nav pane and group pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Linq;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// A decimal array whose last element sets the sign bit means -16, so both close button
        /// offsets range from -16 to 16.
        /// </summary>
        private void InitializeComponentPart6() {
            btnBrowseTabLockImage.Location = new System.Drawing.Point(441, 26);
            btnBrowseTabLockImage.Name = "btnBrowseTabLockImage";
            btnBrowseTabLockImage.Size = new System.Drawing.Size(39, 23);
            btnBrowseTabLockImage.TabIndex = 2;
            btnBrowseTabLockImage.Text = "...";
            btnBrowseTabLockImage.UseVisualStyleBackColor = true;
            btnBrowseTabLockImage.Click += new System.EventHandler(this.btnBrowseTabLockImage_Click);
            // 
            // tbTabLockImage
            // 
            this.tbTabLockImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            tbTabLockImage.Location = new System.Drawing.Point(164, 26);
            tbTabLockImage.Name = "tbTabLockImage";
            tbTabLockImage.Size = new System.Drawing.Size(271, 27);
            tbTabLockImage.TabIndex = 1;
            // 
            // gbTabCloseButton
            // 
            this.gbTabCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTabCloseButton.Controls.Add(this.chbTabCloseButtonSkin);
            this.gbTabCloseButton.Controls.Add(this.nudTabCloseButtonOffsetY);
            this.gbTabCloseButton.Controls.Add(this.lnTabCloseButtonOffsetX);
            this.gbTabCloseButton.Controls.Add(this.btnBrowseTabCloseButtonImage);
            this.gbTabCloseButton.Controls.Add(this.tbTabCloseButtonImage);
            this.gbTabCloseButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbTabCloseButton.Location = new System.Drawing.Point(11, 11);
            this.gbTabCloseButton.Name = "gbTabCloseButton";
            this.gbTabCloseButton.Size = new System.Drawing.Size(500, 114);
            this.gbTabCloseButton.TabIndex = 0;
            this.gbTabCloseButton.TabStop = false;
            this.gbTabCloseButton.Text = "Close Button";
            // 
            // chbTabCloseButtonSkin
            // 
            this.chbTabCloseButtonSkin.AutoSize = true;
            this.chbTabCloseButtonSkin.Checked = true;
            this.chbTabCloseButtonSkin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbTabCloseButtonSkin.Location = new System.Drawing.Point(22, 29);
            this.chbTabCloseButtonSkin.Name = "chbTabCloseButtonSkin";
            this.chbTabCloseButtonSkin.Size = new System.Drawing.Size(110, 24);
            this.chbTabCloseButtonSkin.TabIndex = 0;
            this.chbTabCloseButtonSkin.Text = "Image path:";
            this.chbTabCloseButtonSkin.UseVisualStyleBackColor = true;
            this.chbTabCloseButtonSkin.CheckedChanged += new System.EventHandler(this.chbTabCloseButton_CheckedChanged);
            // 
            // nudTabCloseButtonOffsetY
            // 
            this.nudTabCloseButtonOffsetY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTabCloseButtonOffsetY.Location = new System.Drawing.Point(416, 66);
            this.nudTabCloseButtonOffsetY.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.nudTabCloseButtonOffsetY.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.nudTabCloseButtonOffsetY.Name = "nudTabCloseButtonOffsetY";
            this.nudTabCloseButtonOffsetY.Size = new System.Drawing.Size(64, 27);
            this.nudTabCloseButtonOffsetY.TabIndex = 4;
            this.nudTabCloseButtonOffsetY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lnTabCloseButtonOffsetX
            // 
            this.lnTabCloseButtonOffsetX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabCloseButtonOffsetX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabCloseButtonOffsetX.LabelText = "Tab clos button offset (X,Y)";
            this.lnTabCloseButtonOffsetX.Location = new System.Drawing.Point(11, 66);
            this.lnTabCloseButtonOffsetX.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lnTabCloseButtonOffsetX.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.lnTabCloseButtonOffsetX.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.lnTabCloseButtonOffsetX.Name = "lnTabCloseButtonOffsetX";
            this.lnTabCloseButtonOffsetX.NumericUpDownWidth = 64;
            this.lnTabCloseButtonOffsetX.Size = new System.Drawing.Size(399, 23);
            this.lnTabCloseButtonOffsetX.TabIndex = 3;
            this.lnTabCloseButtonOffsetX.Value = new decimal(new int[] {0, 0, 0, 0});
            // 
            // btnBrowseTabCloseButtonImage
            // 
            this.btnBrowseTabCloseButtonImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseTabCloseButtonImage.Location = new System.Drawing.Point(441, 26);
            this.btnBrowseTabCloseButtonImage.Name = "btnBrowseTabCloseButtonImage";
            this.btnBrowseTabCloseButtonImage.Size = new System.Drawing.Size(39, 23);
            this.btnBrowseTabCloseButtonImage.TabIndex = 2;
            this.btnBrowseTabCloseButtonImage.Text = "...";
            this.btnBrowseTabCloseButtonImage.UseVisualStyleBackColor = true;
            this.btnBrowseTabCloseButtonImage.Click += new System.EventHandler(this.btnBrowseTabCloseButtonImage_Click);
            // 
            // tbTabCloseButtonImage
            // 
            this.tbTabCloseButtonImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTabCloseButtonImage.Location = new System.Drawing.Point(164, 26);
            this.tbTabCloseButtonImage.Name = "tbTabCloseButtonImage";
            this.tbTabCloseButtonImage.Size = new System.Drawing.Size(271, 27);
            this.tbTabCloseButtonImage.TabIndex = 1;
            // 
            // gpTabBackGround
            // 
            this.gpTabBackGround.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTabBackGround.Controls.Add(this.tlpTabBackground);
            this.gpTabBackGround.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpTabBackGround.Location = new System.Drawing.Point(11, 251);
            this.gpTabBackGround.Name = "gpTabBackGround";
            this.gpTabBackGround.Size = new System.Drawing.Size(500, 185);
            this.gpTabBackGround.TabIndex = 2;
            this.gpTabBackGround.TabStop = false;
            this.gpTabBackGround.Text = "Tab Background";
            // 
            // tlpTabBackground
            // 
            this.tlpTabBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpTabBackground.ColumnCount = 1;
            this.tlpTabBackground.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpTabBackground.Controls.Add(this.pnlTabBackgroundMode, 0, 0);
            this.tlpTabBackground.Controls.Add(this.pnlTabClassic, 0, 2);
            this.tlpTabBackground.Controls.Add(this.pnlTabSkin, 0, 1);
            this.tlpTabBackground.Controls.Add(this.pnlTabImageDistributor, 0, 3);
            this.tlpTabBackground.Location = new System.Drawing.Point(10, 29);
            this.tlpTabBackground.Name = "tlpTabBackground";
            this.tlpTabBackground.RowCount = 4;
            this.tlpTabBackground.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTabBackground.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTabBackground.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTabBackground.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTabBackground.Size = new System.Drawing.Size(480, 173);
            this.tlpTabBackground.TabIndex = 0;
            // 
            // pnlTabBackgroundMode
            // 
            this.pnlTabBackgroundMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTabBackgroundMode.Controls.Add(this.lcTabDrawMode);
            this.pnlTabBackgroundMode.Location = new System.Drawing.Point(3, 3);
            this.pnlTabBackgroundMode.Name = "pnlTabBackgroundMode";
            this.pnlTabBackgroundMode.Size = new System.Drawing.Size(474, 26);
            this.pnlTabBackgroundMode.TabIndex = 0;
            // 
            // lcTabDrawMode
            // 
            this.lcTabDrawMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcTabDrawMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcTabDrawMode.ComboBoxWidth = 200;
            this.lcTabDrawMode.LabelText = "Draw mode";
            this.lcTabDrawMode.Location = new System.Drawing.Point(0, 0);
            this.lcTabDrawMode.Margin = new System.Windows.Forms.Padding(0, 4, 3, 4);
            this.lcTabDrawMode.Name = "lcTabDrawMode";
            this.lcTabDrawMode.Size = new System.Drawing.Size(465, 24);
            this.lcTabDrawMode.TabIndex = 0;
            this.lcTabDrawMode.UseStripeColor = true;
            this.lcTabDrawMode.SelectedIndexChanged += new System.EventHandler(this.lcTabDrawMode_SelectedIndexChanged);
            // 
            // pnlTabClassic
            // 
            this.pnlTabClassic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTabClassic.Controls.Add(this.btnChooseClassicHiliteColor);
            this.pnlTabClassic.Controls.Add(this.lblClassicHilight);
            this.pnlTabClassic.Location = new System.Drawing.Point(3, 103);
            this.pnlTabClassic.Name = "pnlTabClassic";
            this.pnlTabClassic.Size = new System.Drawing.Size(474, 33);
            this.pnlTabClassic.TabIndex = 2;
            // 
            // btnChooseClassicHiliteColor
            // 
            this.btnChooseClassicHiliteColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseClassicHiliteColor.Dpi = 0;
            this.btnChooseClassicHiliteColor.Location = new System.Drawing.Point(333, -1);
            this.btnChooseClassicHiliteColor.Name = "btnChooseClassicHiliteColor";
            this.btnChooseClassicHiliteColor.Size = new System.Drawing.Size(130, 25);
            this.btnChooseClassicHiliteColor.TabIndex = 1;
            this.btnChooseClassicHiliteColor.Text = "Choose color...";
            this.btnChooseClassicHiliteColor.UseVisualStyleBackColor = true;
            // 
            // lblClassicHilight
            // 
            this.lblClassicHilight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblClassicHilight.AutoSize = true;
            this.lblClassicHilight.Location = new System.Drawing.Point(111, 4);
            this.lblClassicHilight.Name = "lblClassicHilight";
            this.lblClassicHilight.Size = new System.Drawing.Size(204, 20);
            this.lblClassicHilight.TabIndex = 0;
            this.lblClassicHilight.Text = "Hilight color for classic mode";
            this.lblClassicHilight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pnlTabSkin
            // 
            this.pnlTabSkin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTabSkin.Controls.Add(this.lblSizingMarginExpl);
            this.pnlTabSkin.Controls.Add(this.nudSizingMarginB);
            this.pnlTabSkin.Controls.Add(this.nudSizingMarginT);
            this.pnlTabSkin.Controls.Add(this.nudSizingMarginR);
            this.pnlTabSkin.Controls.Add(this.nudSizingMarginL);
            this.pnlTabSkin.Controls.Add(this.btnSelectTabImage);
            this.pnlTabSkin.Controls.Add(this.tbTabImagePath);
            this.pnlTabSkin.Controls.Add(this.lblTabSkinPath);
            this.pnlTabSkin.Location = new System.Drawing.Point(3, 35);
            this.pnlTabSkin.Name = "pnlTabSkin";
            this.pnlTabSkin.Size = new System.Drawing.Size(474, 62);
            this.pnlTabSkin.TabIndex = 1;
            // 
            // lblSizingMarginExpl
            // 
            this.lblSizingMarginExpl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSizingMarginExpl.Location = new System.Drawing.Point(29, 28);
            this.lblSizingMarginExpl.Name = "lblSizingMarginExpl";
            this.lblSizingMarginExpl.Size = new System.Drawing.Size(234, 23);
            this.lblSizingMarginExpl.TabIndex = 3;
            this.lblSizingMarginExpl.Text = "{Left, Top, Right, Bottom} =";
            this.lblSizingMarginExpl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudSizingMarginB
            // 
            this.nudSizingMarginB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSizingMarginB.Location = new System.Drawing.Point(419, 28);
            this.nudSizingMarginB.Name = "nudSizingMarginB";
            this.nudSizingMarginB.Size = new System.Drawing.Size(44, 27);
            this.nudSizingMarginB.TabIndex = 7;
            this.nudSizingMarginB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudSizingMarginT
            // 
            this.nudSizingMarginT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSizingMarginT.Location = new System.Drawing.Point(319, 28);
            this.nudSizingMarginT.Name = "nudSizingMarginT";
            this.nudSizingMarginT.Size = new System.Drawing.Size(44, 27);
            this.nudSizingMarginT.TabIndex = 5;
            this.nudSizingMarginT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudSizingMarginR
            // 
            this.nudSizingMarginR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSizingMarginR.Location = new System.Drawing.Point(369, 28);
            this.nudSizingMarginR.Name = "nudSizingMarginR";
            this.nudSizingMarginR.Size = new System.Drawing.Size(44, 27);
            this.nudSizingMarginR.TabIndex = 6;
            this.nudSizingMarginR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nudSizingMarginL
            // 
            this.nudSizingMarginL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSizingMarginL.Location = new System.Drawing.Point(269, 28);
            this.nudSizingMarginL.Name = "nudSizingMarginL";
            this.nudSizingMarginL.Size = new System.Drawing.Size(44, 27);
            this.nudSizingMarginL.TabIndex = 4;
            this.nudSizingMarginL.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnSelectTabImage
            // 
            this.btnSelectTabImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectTabImage.Location = new System.Drawing.Point(426, 0);
            this.btnSelectTabImage.Name = "btnSelectTabImage";
            this.btnSelectTabImage.Size = new System.Drawing.Size(39, 23);
            this.btnSelectTabImage.TabIndex = 2;
            this.btnSelectTabImage.Text = "...";
            this.btnSelectTabImage.UseVisualStyleBackColor = true;
            this.btnSelectTabImage.Click += new System.EventHandler(this.btnBrowseTabImage_Click);
            // 
            // tbTabImagePath
            // 
            this.tbTabImagePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTabImagePath.Location = new System.Drawing.Point(179, 0);
            this.tbTabImagePath.Name = "tbTabImagePath";
            this.tbTabImagePath.Size = new System.Drawing.Size(241, 27);
            this.tbTabImagePath.TabIndex = 1;
            this.tbTabImagePath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxesPath_KeyPress);
            // 
            // lblTabSkinPath
            // 
            this.lblTabSkinPath.Location = new System.Drawing.Point(9, 0);
            this.lblTabSkinPath.Name = "lblTabSkinPath";
            this.lblTabSkinPath.Size = new System.Drawing.Size(137, 23);
            this.lblTabSkinPath.TabIndex = 0;
            this.lblTabSkinPath.Text = "skin image path:";
            this.lblTabSkinPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlTabImageDistributor
            // 
            this.pnlTabImageDistributor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTabImageDistributor.Controls.Add(this.btnDownloadTabSkin);
            this.pnlTabImageDistributor.Location = new System.Drawing.Point(3, 142);
            this.pnlTabImageDistributor.Name = "pnlTabImageDistributor";
            this.pnlTabImageDistributor.Size = new System.Drawing.Size(474, 33);
            this.pnlTabImageDistributor.TabIndex = 3;
            // 
            // btnDownloadTabSkin
            // 
            this.btnDownloadTabSkin.Location = new System.Drawing.Point(12, 0);
            this.btnDownloadTabSkin.Name = "btnDownloadTabSkin";
            this.btnDownloadTabSkin.Size = new System.Drawing.Size(220, 25);
            this.btnDownloadTabSkin.TabIndex = 8;
            this.btnDownloadTabSkin.Text = "Download skin image file...";
            this.btnDownloadTabSkin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDownloadTabSkin.UseVisualStyleBackColor = true;
            this.btnDownloadTabSkin.Click += new System.EventHandler(this.btnDownloadSkinImages_Click);
            // 
            // tabPageAppearanceToolbar
            // 
            this.tabPageAppearanceToolbar.Controls.Add(this.tlpAprncToolbar);
            this.tabPageAppearanceToolbar.Controls.Add(this.cgToolbarImage);
            this.tabPageAppearanceToolbar.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceToolbar.Name = "tabPageAppearanceToolbar";
            this.tabPageAppearanceToolbar.Padding = new System.Windows.Forms.Padding(8);
            this.tabPageAppearanceToolbar.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceToolbar.TabIndex = 1;
            this.tabPageAppearanceToolbar.Text = "Toolbar";
            this.tabPageAppearanceToolbar.UseVisualStyleBackColor = true;
            // 
            // tlpAprncToolbar
            // 
            this.tlpAprncToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpAprncToolbar.ColumnCount = 2;
            this.tlpAprncToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncToolbar.Controls.Add(this.cgToolBarColor, 0, 0);
            this.tlpAprncToolbar.Controls.Add(this.cgVerticalBarColor, 0, 1);
            this.tlpAprncToolbar.Controls.Add(this.cgBottomBarColor, 1, 0);
            this.tlpAprncToolbar.Location = new System.Drawing.Point(11, 11);
            this.tlpAprncToolbar.Name = "tlpAprncToolbar";
            this.tlpAprncToolbar.RowCount = 2;
            this.tlpAprncToolbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncToolbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncToolbar.Size = new System.Drawing.Size(500, 138);
            this.tlpAprncToolbar.TabIndex = 0;
            // 
            // cgToolBarColor
            // 
            this.cgToolBarColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgToolBarColor.Checked = true;
            this.cgToolBarColor.Controls.Add(this.btnChooseToolbarColor);
            this.cgToolBarColor.Location = new System.Drawing.Point(1, 0);
            this.cgToolBarColor.Margin = new System.Windows.Forms.Padding(1, 0, 3, 3);
            this.cgToolBarColor.Name = "cgToolBarColor";
            this.cgToolBarColor.Size = new System.Drawing.Size(246, 66);
            this.cgToolBarColor.TabIndex = 0;
            this.cgToolBarColor.Text = "Background color";
            this.cgToolBarColor.UseMnemonic = false;
            // 
            // btnChooseToolbarColor
            // 
            this.btnChooseToolbarColor.Dpi = 0;
            this.btnChooseToolbarColor.Location = new System.Drawing.Point(19, 29);
            this.btnChooseToolbarColor.Name = "btnChooseToolbarColor";
            this.btnChooseToolbarColor.Size = new System.Drawing.Size(130, 25);
            this.btnChooseToolbarColor.TabIndex = 0;
            this.btnChooseToolbarColor.Text = "Choose color...";
            this.btnChooseToolbarColor.UseVisualStyleBackColor = true;
            // 
            // cgVerticalBarColor
            // 
            this.cgVerticalBarColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgVerticalBarColor.Checked = true;
            this.cgVerticalBarColor.Controls.Add(this.btnVertVBarBGColor);
            this.cgVerticalBarColor.Location = new System.Drawing.Point(1, 69);
            this.cgVerticalBarColor.Margin = new System.Windows.Forms.Padding(1, 0, 3, 3);
            this.cgVerticalBarColor.Name = "cgVerticalBarColor";
            this.cgVerticalBarColor.Size = new System.Drawing.Size(246, 66);
            this.cgVerticalBarColor.TabIndex = 2;
            this.cgVerticalBarColor.Text = "Vertical VersatileBar background color";
            this.cgVerticalBarColor.UseMnemonic = false;
            // 
            // btnVertVBarBGColor
            // 
            this.btnVertVBarBGColor.Dpi = 0;
            this.btnVertVBarBGColor.Location = new System.Drawing.Point(19, 29);
            this.btnVertVBarBGColor.Name = "btnVertVBarBGColor";
            this.btnVertVBarBGColor.Size = new System.Drawing.Size(130, 25);
            this.btnVertVBarBGColor.TabIndex = 0;
            this.btnVertVBarBGColor.Text = "Choose color...";
            this.btnVertVBarBGColor.UseVisualStyleBackColor = true;
            // 
            // cgBottomBarColor
            // 
            this.cgBottomBarColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgBottomBarColor.Checked = true;
            this.cgBottomBarColor.Controls.Add(this.btnBottomBarBGColor);
            this.cgBottomBarColor.Location = new System.Drawing.Point(253, 0);
            this.cgBottomBarColor.Margin = new System.Windows.Forms.Padding(3, 0, 1, 3);
            this.cgBottomBarColor.Name = "cgBottomBarColor";
            this.cgBottomBarColor.Size = new System.Drawing.Size(246, 66);
            this.cgBottomBarColor.TabIndex = 1;
            this.cgBottomBarColor.Text = "Bottom TabBar background color";
            this.cgBottomBarColor.UseMnemonic = false;
            // 
            // btnBottomBarBGColor
            // 
            this.btnBottomBarBGColor.Dpi = 0;
            this.btnBottomBarBGColor.Location = new System.Drawing.Point(19, 29);
            this.btnBottomBarBGColor.Name = "btnBottomBarBGColor";
            this.btnBottomBarBGColor.Size = new System.Drawing.Size(130, 25);
            this.btnBottomBarBGColor.TabIndex = 0;
            this.btnBottomBarBGColor.Text = "Choose color...";
            this.btnBottomBarBGColor.UseVisualStyleBackColor = true;
            // 
            // cgToolbarImage
            // 
            this.cgToolbarImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgToolbarImage.Checked = true;
            this.cgToolbarImage.Controls.Add(this.tbToolbarImage);
            this.cgToolbarImage.Controls.Add(this.btnSelectToolbarImage);
            this.cgToolbarImage.Controls.Add(this.lcToolbarImageMode);
            this.cgToolbarImage.Location = new System.Drawing.Point(11, 152);
            this.cgToolbarImage.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.cgToolbarImage.Name = "cgToolbarImage";
            this.cgToolbarImage.Size = new System.Drawing.Size(500, 94);
            this.cgToolbarImage.TabIndex = 1;
            this.cgToolbarImage.Text = "Background image";
            this.cgToolbarImage.UseMnemonic = false;
            // 
            // tbToolbarImage
            // 
            this.tbToolbarImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbToolbarImage.Location = new System.Drawing.Point(22, 29);
            this.tbToolbarImage.Name = "tbToolbarImage";
            this.tbToolbarImage.Size = new System.Drawing.Size(411, 27);
            this.tbToolbarImage.TabIndex = 0;
            this.tbToolbarImage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxesPath_KeyPress);
            // 
            // btnSelectToolbarImage
            // 
            this.btnSelectToolbarImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectToolbarImage.Location = new System.Drawing.Point(439, 29);
            this.btnSelectToolbarImage.Name = "btnSelectToolbarImage";
            this.btnSelectToolbarImage.Size = new System.Drawing.Size(39, 23);
            this.btnSelectToolbarImage.TabIndex = 1;
            this.btnSelectToolbarImage.Text = "...";
            this.btnSelectToolbarImage.UseVisualStyleBackColor = true;
            this.btnSelectToolbarImage.Click += new System.EventHandler(this.btnBrowseToolbarImage_Click);
            // 
            // lcToolbarImageMode
            // 
            this.lcToolbarImageMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcToolbarImageMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcToolbarImageMode.ComboBoxWidth = 175;
            this.lcToolbarImageMode.LabelText = "Draw mode";
            this.lcToolbarImageMode.Location = new System.Drawing.Point(22, 59);
            this.lcToolbarImageMode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcToolbarImageMode.Name = "lcToolbarImageMode";
            this.lcToolbarImageMode.Size = new System.Drawing.Size(456, 24);
            this.lcToolbarImageMode.TabIndex = 2;
            this.lcToolbarImageMode.UseStripeColor = true;
            // 
            // tabPageAppearanceMenu
            // 
            this.tabPageAppearanceMenu.Controls.Add(this.btnMenuFontDefault);
            this.tabPageAppearanceMenu.Controls.Add(this.btnChooseMenuFont);
            this.tabPageAppearanceMenu.Controls.Add(this.chbMenuKeyDisplayString);
            this.tabPageAppearanceMenu.Controls.Add(this.lnMenuMaxChar);
            this.tabPageAppearanceMenu.Controls.Add(this.lcMenuRenderer);
            this.tabPageAppearanceMenu.Controls.Add(this.lcMenuOpacity);
            this.tabPageAppearanceMenu.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceMenu.Name = "tabPageAppearanceMenu";
            this.tabPageAppearanceMenu.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearanceMenu.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceMenu.TabIndex = 4;
            this.tabPageAppearanceMenu.Text = "Menu";
            this.tabPageAppearanceMenu.UseVisualStyleBackColor = true;
            // 
            // btnMenuFontDefault
            // 
            this.btnMenuFontDefault.Location = new System.Drawing.Point(11, 181);
            this.btnMenuFontDefault.Name = "btnMenuFontDefault";
            this.btnMenuFontDefault.Size = new System.Drawing.Size(130, 25);
            this.btnMenuFontDefault.TabIndex = 5;
            this.btnMenuFontDefault.Text = "Default";
            this.btnMenuFontDefault.UseVisualStyleBackColor = true;
            this.btnMenuFontDefault.Click += new System.EventHandler(this.btnMenuFontDefault_Click);
            // 
            // btnChooseMenuFont
            // 
            this.btnChooseMenuFont.Location = new System.Drawing.Point(11, 150);
            this.btnChooseMenuFont.Name = "btnChooseMenuFont";
            this.btnChooseMenuFont.Size = new System.Drawing.Size(130, 25);
            this.btnChooseMenuFont.TabIndex = 4;
            this.btnChooseMenuFont.Text = "Choose font...";
            this.btnChooseMenuFont.UseVisualStyleBackColor = true;
            this.btnChooseMenuFont.Click += new System.EventHandler(this.btnChooseMenuFont_Click);
            // 
            // chbMenuKeyDisplayString
            // 
            this.chbMenuKeyDisplayString.AutoSize = true;
            this.chbMenuKeyDisplayString.Location = new System.Drawing.Point(11, 112);
            this.chbMenuKeyDisplayString.Name = "chbMenuKeyDisplayString";
            this.chbMenuKeyDisplayString.Size = new System.Drawing.Size(204, 24);
            this.chbMenuKeyDisplayString.TabIndex = 3;
            this.chbMenuKeyDisplayString.Text = "Display key shortcut string";
            this.chbMenuKeyDisplayString.UseVisualStyleBackColor = true;
            // 
            // lnMenuMaxChar
            // 
            this.lnMenuMaxChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnMenuMaxChar.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnMenuMaxChar.LabelText = "Max character";
            this.lnMenuMaxChar.Location = new System.Drawing.Point(11, 78);
            this.lnMenuMaxChar.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lnMenuMaxChar.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnMenuMaxChar.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnMenuMaxChar.Name = "lnMenuMaxChar";
            this.lnMenuMaxChar.NumericUpDownWidth = 72;
            this.lnMenuMaxChar.Size = new System.Drawing.Size(488, 23);
            this.lnMenuMaxChar.TabIndex = 2;
            this.lnMenuMaxChar.UseStripeColor = true;
            this.lnMenuMaxChar.Value = new decimal(new int[] {0, 0, 0, 0});
            // 
            // lcMenuRenderer
            // 
            this.lcMenuRenderer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcMenuRenderer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcMenuRenderer.ComboBoxWidth = 200;
            this.lcMenuRenderer.LabelText = "Style";
            this.lcMenuRenderer.Location = new System.Drawing.Point(11, 12);
            this.lcMenuRenderer.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lcMenuRenderer.Name = "lcMenuRenderer";
            this.lcMenuRenderer.Size = new System.Drawing.Size(488, 24);
            this.lcMenuRenderer.TabIndex = 0;
            this.lcMenuRenderer.UseStripeColor = true;
            // 
            // lcMenuOpacity
            // 
            this.lcMenuOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcMenuOpacity.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcMenuOpacity.ComboBoxWidth = 200;
            this.lcMenuOpacity.Items.AddRange(new object[] {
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
            this.lcMenuOpacity.LabelText = "Opacity";
            this.lcMenuOpacity.Location = new System.Drawing.Point(11, 45);
            this.lcMenuOpacity.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lcMenuOpacity.Name = "lcMenuOpacity";
            this.lcMenuOpacity.Size = new System.Drawing.Size(488, 24);
            this.lcMenuOpacity.TabIndex = 1;
            // 
            // tabPageAppearanceFolderView
            // 
            this.tabPageAppearanceFolderView.Controls.Add(this.cgViewBaseBackColor);
            this.tabPageAppearanceFolderView.Controls.Add(this.cgViewBaseForeColor);
            this.tabPageAppearanceFolderView.Controls.Add(this.cgViewBorderColors);
            this.tabPageAppearanceFolderView.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceFolderView.Name = "tabPageAppearanceFolderView";
            this.tabPageAppearanceFolderView.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearanceFolderView.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceFolderView.TabIndex = 5;
            this.tabPageAppearanceFolderView.Text = "Folder View";
            this.tabPageAppearanceFolderView.UseVisualStyleBackColor = true;
            // 
            // cgViewBaseBackColor
            // 
            this.cgViewBaseBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgViewBaseBackColor.Checked = true;
            this.cgViewBaseBackColor.Controls.Add(this.btnColorViewBGActive);
            this.cgViewBaseBackColor.Controls.Add(this.lblViewBGActive);
            this.cgViewBaseBackColor.Controls.Add(this.btnColorViewBGInactive);
            this.cgViewBaseBackColor.Controls.Add(this.lblViewBGInactive);
            this.cgViewBaseBackColor.Location = new System.Drawing.Point(11, 11);
            this.cgViewBaseBackColor.Name = "cgViewBaseBackColor";
            this.cgViewBaseBackColor.Size = new System.Drawing.Size(500, 85);
            this.cgViewBaseBackColor.TabIndex = 1;
            this.cgViewBaseBackColor.Text = "Base background color";
            this.cgViewBaseBackColor.UseMnemonic = false;
            // 
            // btnColorViewBGActive
            // 
            this.btnColorViewBGActive.Dpi = 0;
            this.btnColorViewBGActive.Location = new System.Drawing.Point(21, 49);
            this.btnColorViewBGActive.Name = "btnColorViewBGActive";
            this.btnColorViewBGActive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewBGActive.TabIndex = 1;
            this.btnColorViewBGActive.Text = "Choose color...";
            this.btnColorViewBGActive.UseVisualStyleBackColor = true;
            // 
            // lblViewBGActive
            // 
            this.lblViewBGActive.AutoSize = true;
            this.lblViewBGActive.Location = new System.Drawing.Point(26, 29);
            this.lblViewBGActive.Name = "lblViewBGActive";
            this.lblViewBGActive.Size = new System.Drawing.Size(50, 20);
            this.lblViewBGActive.TabIndex = 0;
            this.lblViewBGActive.Text = "Active";
            // 
            // btnColorViewBGInactive
            // 
            this.btnColorViewBGInactive.Dpi = 0;
            this.btnColorViewBGInactive.Location = new System.Drawing.Point(176, 49);
            this.btnColorViewBGInactive.Name = "btnColorViewBGInactive";
            this.btnColorViewBGInactive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewBGInactive.TabIndex = 3;
            this.btnColorViewBGInactive.Text = "Choose color...";
            this.btnColorViewBGInactive.UseVisualStyleBackColor = true;
            // 
            // lblViewBGInactive
            // 
            this.lblViewBGInactive.AutoSize = true;
            this.lblViewBGInactive.Location = new System.Drawing.Point(180, 29);
            this.lblViewBGInactive.Name = "lblViewBGInactive";
            this.lblViewBGInactive.Size = new System.Drawing.Size(60, 20);
            this.lblViewBGInactive.TabIndex = 2;
            this.lblViewBGInactive.Text = "Inactive";
            // 
            // cgViewBaseForeColor
            // 
            this.cgViewBaseForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgViewBaseForeColor.Checked = true;
            this.cgViewBaseForeColor.Controls.Add(this.btnColorViewTextActive);
            this.cgViewBaseForeColor.Controls.Add(this.lblViewTextActive);
            this.cgViewBaseForeColor.Controls.Add(this.btnColorViewTextInactive);
            this.cgViewBaseForeColor.Controls.Add(this.lblViewTextInactive);
            this.cgViewBaseForeColor.Location = new System.Drawing.Point(11, 102);
            this.cgViewBaseForeColor.Name = "cgViewBaseForeColor";
            this.cgViewBaseForeColor.Size = new System.Drawing.Size(500, 85);
            this.cgViewBaseForeColor.TabIndex = 2;
            this.cgViewBaseForeColor.Text = "Base text color";
            this.cgViewBaseForeColor.UseMnemonic = false;
            // 
            // btnColorViewTextActive
            // 
            this.btnColorViewTextActive.Dpi = 0;
            this.btnColorViewTextActive.Location = new System.Drawing.Point(21, 49);
            this.btnColorViewTextActive.Name = "btnColorViewTextActive";
            this.btnColorViewTextActive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewTextActive.TabIndex = 1;
            this.btnColorViewTextActive.Text = "Choose color...";
            this.btnColorViewTextActive.UseVisualStyleBackColor = true;
            // 
            // lblViewTextActive
            // 
            this.lblViewTextActive.AutoSize = true;
            this.lblViewTextActive.Location = new System.Drawing.Point(26, 29);
            this.lblViewTextActive.Name = "lblViewTextActive";
            this.lblViewTextActive.Size = new System.Drawing.Size(50, 20);
            this.lblViewTextActive.TabIndex = 0;
            this.lblViewTextActive.Text = "Active";
            // 
            // btnColorViewTextInactive
            // 
            this.btnColorViewTextInactive.Dpi = 0;
            this.btnColorViewTextInactive.Location = new System.Drawing.Point(176, 49);
            this.btnColorViewTextInactive.Name = "btnColorViewTextInactive";
            this.btnColorViewTextInactive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewTextInactive.TabIndex = 3;
            this.btnColorViewTextInactive.Text = "Choose color...";
            this.btnColorViewTextInactive.UseVisualStyleBackColor = true;
            // 
            // lblViewTextInactive
            // 
            this.lblViewTextInactive.AutoSize = true;
            this.lblViewTextInactive.Location = new System.Drawing.Point(180, 29);
            this.lblViewTextInactive.Name = "lblViewTextInactive";
            this.lblViewTextInactive.Size = new System.Drawing.Size(60, 20);
            this.lblViewTextInactive.TabIndex = 2;
            this.lblViewTextInactive.Text = "Inactive";
            // 
            // cgViewBorderColors
            // 
            this.cgViewBorderColors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgViewBorderColors.Checked = true;
            this.cgViewBorderColors.Controls.Add(this.btnColorViewBorderActive);
            this.cgViewBorderColors.Controls.Add(this.lblViewBorderActive);
            this.cgViewBorderColors.Controls.Add(this.btnColorViewBorderInactive);
            this.cgViewBorderColors.Controls.Add(this.lblViewBorderInactive);
            this.cgViewBorderColors.Location = new System.Drawing.Point(11, 193);
            this.cgViewBorderColors.Name = "cgViewBorderColors";
            this.cgViewBorderColors.Size = new System.Drawing.Size(500, 85);
            this.cgViewBorderColors.TabIndex = 3;
            this.cgViewBorderColors.Text = "Border color";
            this.cgViewBorderColors.UseMnemonic = false;
            // 
            // btnColorViewBorderActive
            // 
            this.btnColorViewBorderActive.Dpi = 0;
            this.btnColorViewBorderActive.Location = new System.Drawing.Point(21, 49);
            this.btnColorViewBorderActive.Name = "btnColorViewBorderActive";
            this.btnColorViewBorderActive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewBorderActive.TabIndex = 1;
            this.btnColorViewBorderActive.Text = "Choose color...";
            this.btnColorViewBorderActive.UseVisualStyleBackColor = true;
            // 
            // lblViewBorderActive
            // 
            this.lblViewBorderActive.AutoSize = true;
            this.lblViewBorderActive.Location = new System.Drawing.Point(26, 29);
            this.lblViewBorderActive.Name = "lblViewBorderActive";
            this.lblViewBorderActive.Size = new System.Drawing.Size(50, 20);
            this.lblViewBorderActive.TabIndex = 0;
            this.lblViewBorderActive.Text = "Active";
            // 
            // btnColorViewBorderInactive
            // 
            this.btnColorViewBorderInactive.Dpi = 0;
            this.btnColorViewBorderInactive.Location = new System.Drawing.Point(176, 49);
            this.btnColorViewBorderInactive.Name = "btnColorViewBorderInactive";
            this.btnColorViewBorderInactive.Size = new System.Drawing.Size(124, 25);
            this.btnColorViewBorderInactive.TabIndex = 3;
            this.btnColorViewBorderInactive.Text = "Choose color...";
            this.btnColorViewBorderInactive.UseVisualStyleBackColor = true;
            // 
            // lblViewBorderInactive
            // 
            this.lblViewBorderInactive.AutoSize = true;
            this.lblViewBorderInactive.Location = new System.Drawing.Point(180, 29);
            this.lblViewBorderInactive.Name = "lblViewBorderInactive";
            this.lblViewBorderInactive.Size = new System.Drawing.Size(60, 20);
            this.lblViewBorderInactive.TabIndex = 2;
            this.lblViewBorderInactive.Text = "Inactive";
            // 
            // tabPageAppearanceTree
            // 
            this.tabPageAppearanceTree.Controls.Add(this.tlpAprncNavPane);
            this.tabPageAppearanceTree.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceTree.Name = "tabPageAppearanceTree";
            this.tabPageAppearanceTree.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearanceTree.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceTree.TabIndex = 3;
            this.tabPageAppearanceTree.Text = "Nav pane";
            this.tabPageAppearanceTree.UseVisualStyleBackColor = true;
            // 
            // tlpAprncNavPane
            // 
            this.tlpAprncNavPane.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpAprncNavPane.ColumnCount = 2;
            this.tlpAprncNavPane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncNavPane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncNavPane.Controls.Add(this.cgNavPaneBkClr, 0, 0);
            this.tlpAprncNavPane.Controls.Add(this.cgNavPaneTxtClr, 1, 0);
            this.tlpAprncNavPane.Location = new System.Drawing.Point(11, 11);
            this.tlpAprncNavPane.Name = "tlpAprncNavPane";
            this.tlpAprncNavPane.RowCount = 1;
            this.tlpAprncNavPane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAprncNavPane.Size = new System.Drawing.Size(500, 78);
            this.tlpAprncNavPane.TabIndex = 0;
            // 
            // cgNavPaneBkClr
            // 
            this.cgNavPaneBkClr.Checked = true;
            this.cgNavPaneBkClr.Controls.Add(this.btnChooseNavPaneBkColor);
            this.cgNavPaneBkClr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cgNavPaneBkClr.Location = new System.Drawing.Point(1, 3);
            this.cgNavPaneBkClr.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.cgNavPaneBkClr.Name = "cgNavPaneBkClr";
            this.cgNavPaneBkClr.Size = new System.Drawing.Size(246, 72);
            this.cgNavPaneBkClr.TabIndex = 0;
            this.cgNavPaneBkClr.Text = "back color";
            this.cgNavPaneBkClr.UseMnemonic = false;
            // 
            // btnChooseNavPaneBkColor
            // 
            this.btnChooseNavPaneBkColor.Dpi = 0;
            this.btnChooseNavPaneBkColor.Location = new System.Drawing.Point(19, 29);
            this.btnChooseNavPaneBkColor.Name = "btnChooseNavPaneBkColor";
            this.btnChooseNavPaneBkColor.Size = new System.Drawing.Size(130, 25);
            this.btnChooseNavPaneBkColor.TabIndex = 0;
            this.btnChooseNavPaneBkColor.Text = "Choose color...";
            this.btnChooseNavPaneBkColor.UseVisualStyleBackColor = true;
            // 
            // cgNavPaneTxtClr
            // 
            this.cgNavPaneTxtClr.Checked = true;
            this.cgNavPaneTxtClr.Controls.Add(this.btnChooseNavPaneTxtColor);
            this.cgNavPaneTxtClr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cgNavPaneTxtClr.Location = new System.Drawing.Point(253, 3);
            this.cgNavPaneTxtClr.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.cgNavPaneTxtClr.Name = "cgNavPaneTxtClr";
            this.cgNavPaneTxtClr.Size = new System.Drawing.Size(246, 72);
            this.cgNavPaneTxtClr.TabIndex = 1;
            this.cgNavPaneTxtClr.Text = "txt color";
            this.cgNavPaneTxtClr.UseMnemonic = false;
            // 
            // btnChooseNavPaneTxtColor
            // 
            this.btnChooseNavPaneTxtColor.Dpi = 0;
            this.btnChooseNavPaneTxtColor.Location = new System.Drawing.Point(19, 29);
            this.btnChooseNavPaneTxtColor.Name = "btnChooseNavPaneTxtColor";
            this.btnChooseNavPaneTxtColor.Size = new System.Drawing.Size(130, 25);
            this.btnChooseNavPaneTxtColor.TabIndex = 0;
            this.btnChooseNavPaneTxtColor.Text = "Choose color...";
            this.btnChooseNavPaneTxtColor.UseVisualStyleBackColor = true;
            // 
            // optionPanelItemGrp
            // 
            this.optionPanelItemGrp.Controls.Add(this.wtcGroup);
            this.optionPanelItemGrp.Location = new System.Drawing.Point(180, 40);
            this.optionPanelItemGrp.Name = "optionPanelItemGrp";
            this.optionPanelItemGrp.Padding = new System.Windows.Forms.Padding(8);
            this.optionPanelItemGrp.Size = new System.Drawing.Size(546, 565);
            // 
            // wtcGroup
            // 
            this.wtcGroup.Controls.Add(this.tabPageGroup1);
            this.wtcGroup.Controls.Add(this.tabPageGroup2);
            this.wtcGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wtcGroup.Location = new System.Drawing.Point(8, 8);
            this.wtcGroup.Name = "wtcGroup";
            this.wtcGroup.SelectedIndex = 0;
            this.wtcGroup.Size = new System.Drawing.Size(530, 549);
            this.wtcGroup.TabIndex = 16;
            // 
            // tabPageGroup1
            // 
            this.tabPageGroup1.Controls.Add(this.pnlGroup1);
            this.tabPageGroup1.Location = new System.Drawing.Point(4, 29);
            this.tabPageGroup1.Name = "tabPageGroup1";
            this.tabPageGroup1.Size = new System.Drawing.Size(522, 516);
            this.tabPageGroup1.TabIndex = 0;
            this.tabPageGroup1.Text = "General";
            this.tabPageGroup1.UseVisualStyleBackColor = true;
            // 
            // pnlGroup1
            // 
            this.pnlGroup1.Controls.Add(this.treeViewGroup);
            this.pnlGroup1.Controls.Add(this.btnChooseColorGroup);
            this.pnlGroup1.Controls.Add(this.btnAddGroupSeparator);
            this.pnlGroup1.Controls.Add(this.chbGroupKey);
            this.pnlGroup1.Controls.Add(this.chbGroupColor);
            this.pnlGroup1.Controls.Add(this.btnUpGroup);
            this.pnlGroup1.Controls.Add(this.btnAddPlaceToGroup);
            this.pnlGroup1.Controls.Add(this.btnStartUpGroup);
            this.pnlGroup1.Controls.Add(this.btnGroupClearIcon);
            this.pnlGroup1.Controls.Add(this.btnRemoveGroup);
            this.pnlGroup1.Controls.Add(this.btnCreateQTGFile);
            this.pnlGroup1.Controls.Add(this.tbGroupKey);
            this.pnlGroup1.Controls.Add(this.btnGroupSetIcon);
            this.pnlGroup1.Controls.Add(this.btnDownGroup);
            this.pnlGroup1.Controls.Add(this.btnNewGroupItem);
            this.pnlGroup1.Controls.Add(this.btnLockGroupSubItem);
            this.pnlGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroup1.Location = new System.Drawing.Point(0, 0);
            this.pnlGroup1.Name = "pnlGroup1";
            this.pnlGroup1.Padding = new System.Windows.Forms.Padding(8);
            this.pnlGroup1.Size = new System.Drawing.Size(522, 516);
            this.pnlGroup1.TabIndex = 16;
            // 
            // treeViewGroup
            // 
            this.treeViewGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewGroup.BackColor = System.Drawing.SystemColors.Window;
            this.treeViewGroup.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewGroup.HideSelection = false;
            this.treeViewGroup.LabelEdit = true;
            this.treeViewGroup.Location = new System.Drawing.Point(11, 11);
            this.treeViewGroup.Name = "treeViewGroup";
            this.treeViewGroup.ShowNodeToolTips = true;
            this.treeViewGroup.Size = new System.Drawing.Size(394, 418);
            this.treeViewGroup.TabIndex = 0;
            this.treeViewGroup.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewGroup_BeforeLabelEdit);
            this.treeViewGroup.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewGroup_AfterLabelEdit);
            this.treeViewGroup.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeViews_DrawNode);
            this.treeViewGroup.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewGroup_AfterSelect);
            this.treeViewGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewGroup_KeyDown);
            // 
            // btnChooseColorGroup
            // 
            this.btnChooseColorGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnChooseColorGroup.Dpi = 0;
            this.btnChooseColorGroup.Location = new System.Drawing.Point(255, 464);
            this.btnChooseColorGroup.Name = "btnChooseColorGroup";
            this.btnChooseColorGroup.Size = new System.Drawing.Size(124, 25);
            this.btnChooseColorGroup.TabIndex = 15;
            this.btnChooseColorGroup.Text = "Choose color...";
            this.btnChooseColorGroup.UseVisualStyleBackColor = true;
            this.btnChooseColorGroup.ColorChanged += new System.EventHandler(this.btnChooseColorGroup_ColorChanged);
            // 
            // btnAddGroupSeparator
            // 
            this.btnAddGroupSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddGroupSeparator.Location = new System.Drawing.Point(411, 204);
            this.btnAddGroupSeparator.Name = "btnAddGroupSeparator";
            this.btnAddGroupSeparator.Size = new System.Drawing.Size(100, 25);
            this.btnAddGroupSeparator.TabIndex = 5;
            this.btnAddGroupSeparator.Text = "Add separator";
            this.btnAddGroupSeparator.UseVisualStyleBackColor = true;
            this.btnAddGroupSeparator.Click += new System.EventHandler(this.btnAddGroupSeparator_Click);
            // 
            // chbGroupKey
            // 
            this.chbGroupKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbGroupKey.Location = new System.Drawing.Point(11, 435);
            this.chbGroupKey.Name = "chbGroupKey";
            this.chbGroupKey.Size = new System.Drawing.Size(238, 23);
            this.chbGroupKey.TabIndex = 12;
            this.chbGroupKey.Text = "Key shortcut for selected group";
            this.chbGroupKey.UseVisualStyleBackColor = true;
            this.chbGroupKey.CheckedChanged += new System.EventHandler(this.chbGroupKey_CheckedChanged);
            // 
            // chbGroupColor
            // 
            this.chbGroupColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbGroupColor.AutoSize = true;
            this.chbGroupColor.Location = new System.Drawing.Point(11, 463);
            this.chbGroupColor.Name = "chbGroupColor";
            this.chbGroupColor.Size = new System.Drawing.Size(193, 24);
            this.chbGroupColor.TabIndex = 14;
            this.chbGroupColor.Text = "Color for selected group";
            this.chbGroupColor.UseVisualStyleBackColor = true;
            this.chbGroupColor.CheckedChanged += new System.EventHandler(this.chbGroupColor_CheckedChanged);
            // 
            // btnUpGroup
            // 
            this.btnUpGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpGroup.Location = new System.Drawing.Point(411, 11);
            this.btnUpGroup.Name = "btnUpGroup";
            this.btnUpGroup.Size = new System.Drawing.Size(100, 25);
            this.btnUpGroup.TabIndex = 1;
            this.btnUpGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnUpGroup.UseVisualStyleBackColor = true;
            this.btnUpGroup.Click += new System.EventHandler(this.btnUpDownGroup_Click);
            // 
            // btnAddPlaceToGroup
            // 
            this.btnAddPlaceToGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddPlaceToGroup.Location = new System.Drawing.Point(411, 249);
            this.btnAddPlaceToGroup.Name = "btnAddPlaceToGroup";
            this.btnAddPlaceToGroup.Size = new System.Drawing.Size(100, 25);
            this.btnAddPlaceToGroup.TabIndex = 6;
            this.btnAddPlaceToGroup.Text = "Add place...";
            this.btnAddPlaceToGroup.UseVisualStyleBackColor = true;
            this.btnAddPlaceToGroup.Click += new System.EventHandler(this.btnAddPlaceToGroup_Click);
            // 
            // btnStartUpGroup
            // 
            this.btnStartUpGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartUpGroup.Location = new System.Drawing.Point(411, 373);
            this.btnStartUpGroup.Name = "btnStartUpGroup";
            this.btnStartUpGroup.Size = new System.Drawing.Size(100, 25);
            this.btnStartUpGroup.TabIndex = 10;
            this.btnStartUpGroup.Text = "Start up";
            this.btnStartUpGroup.UseVisualStyleBackColor = true;
            this.btnStartUpGroup.Click += new System.EventHandler(this.btnStartUpGroup_Click);
            // 
            // btnGroupClearIcon
            // 
            this.btnGroupClearIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGroupClearIcon.Location = new System.Drawing.Point(411, 311);
            this.btnGroupClearIcon.Name = "btnGroupClearIcon";
            this.btnGroupClearIcon.Size = new System.Drawing.Size(100, 25);
            this.btnGroupClearIcon.TabIndex = 8;
            this.btnGroupClearIcon.Text = "Remove icon";
            this.btnGroupClearIcon.UseVisualStyleBackColor = true;
            this.btnGroupClearIcon.Click += new System.EventHandler(this.btnGroupClearIcon_Click);
            // 
            // btnRemoveGroup
            // 
            this.btnRemoveGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveGroup.Location = new System.Drawing.Point(411, 342);
            this.btnRemoveGroup.Name = "btnRemoveGroup";
            this.btnRemoveGroup.Size = new System.Drawing.Size(100, 25);
            this.btnRemoveGroup.TabIndex = 9;
            this.btnRemoveGroup.Text = "Remove";
            this.btnRemoveGroup.UseVisualStyleBackColor = true;
            this.btnRemoveGroup.Click += new System.EventHandler(this.btnRemoveGroup_Click);
            // 
            // btnCreateQTGFile
            // 
            this.btnCreateQTGFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateQTGFile.Location = new System.Drawing.Point(411, 73);
            this.btnCreateQTGFile.Name = "btnCreateQTGFile";
            this.btnCreateQTGFile.Size = new System.Drawing.Size(100, 25);
            this.btnCreateQTGFile.TabIndex = 3;
            this.btnCreateQTGFile.UseVisualStyleBackColor = true;
            this.btnCreateQTGFile.Click += new System.EventHandler(this.btnCreateQTGFile_Click);
            // 
            // tbGroupKey
            // 
            this.tbGroupKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbGroupKey.Location = new System.Drawing.Point(255, 435);
            this.tbGroupKey.Name = "tbGroupKey";
            this.tbGroupKey.Size = new System.Drawing.Size(150, 27);
            this.tbGroupKey.TabIndex = 13;
            this.tbGroupKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbGroupKey_KeyPress);
            this.tbGroupKey.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbGroupKey_PreviewKeyDown);
            // 
            // btnGroupSetIcon
            // 
            this.btnGroupSetIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGroupSetIcon.Location = new System.Drawing.Point(411, 280);
            this.btnGroupSetIcon.Name = "btnGroupSetIcon";
            this.btnGroupSetIcon.Size = new System.Drawing.Size(100, 25);
            this.btnGroupSetIcon.TabIndex = 7;
            this.btnGroupSetIcon.Text = "Set icon...";
            this.btnGroupSetIcon.UseVisualStyleBackColor = true;
            this.btnGroupSetIcon.Click += new System.EventHandler(this.btnGroupSetIcon_Click);
            // 
            // btnDownGroup
            // 
            this.btnDownGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDownGroup.Location = new System.Drawing.Point(411, 42);
            this.btnDownGroup.Name = "btnDownGroup";
            this.btnDownGroup.Size = new System.Drawing.Size(100, 25);
            this.btnDownGroup.TabIndex = 2;
            this.btnDownGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDownGroup.UseVisualStyleBackColor = true;
            this.btnDownGroup.Click += new System.EventHandler(this.btnUpDownGroup_Click);
            // 
            // btnNewGroupItem
            // 
            this.btnNewGroupItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewGroupItem.Location = new System.Drawing.Point(411, 173);
            this.btnNewGroupItem.Name = "btnNewGroupItem";
            this.btnNewGroupItem.Size = new System.Drawing.Size(100, 25);
            this.btnNewGroupItem.TabIndex = 4;
            this.btnNewGroupItem.Text = "New Group";
            this.btnNewGroupItem.UseVisualStyleBackColor = true;
            this.btnNewGroupItem.Click += new System.EventHandler(this.btnNewGroupItem_Click);
            // 
            // btnLockGroupSubItem
            // 
            this.btnLockGroupSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLockGroupSubItem.Location = new System.Drawing.Point(411, 404);
            this.btnLockGroupSubItem.Name = "btnLockGroupSubItem";
            this.btnLockGroupSubItem.Size = new System.Drawing.Size(100, 25);
            this.btnLockGroupSubItem.TabIndex = 11;
            this.btnLockGroupSubItem.Text = "Toggle Lock";
            this.btnLockGroupSubItem.UseVisualStyleBackColor = true;
            this.btnLockGroupSubItem.Click += new System.EventHandler(this.btnLockGroupSubItem_Click);
            // 
            // tabPageGroup2
            // 
            this.tabPageGroup2.Controls.Add(this.chbGroupColorToMenu);
            this.tabPageGroup2.Controls.Add(this.lcGroupColor);
            this.tabPageGroup2.Controls.Add(this.cgGroupSubItems);
            this.tabPageGroup2.Controls.Add(this.lcGroupStartUpTabInsertPos);
            this.tabPageGroup2.Controls.Add(this.lcGroupStartUpIndication);
            this.tabPageGroup2.Controls.Add(this.cbcGroup);
            this.tabPageGroup2.Location = new System.Drawing.Point(4, 29);
            this.tabPageGroup2.Name = "tabPageGroup2";
            this.tabPageGroup2.Padding = new System.Windows.Forms.Padding(8);
            this.tabPageGroup2.Size = new System.Drawing.Size(522, 516);
            this.tabPageGroup2.TabIndex = 1;
            this.tabPageGroup2.Text = "Options";
            this.tabPageGroup2.UseVisualStyleBackColor = true;
            // 
            // chbGroupColorToMenu
            // 
            this.chbGroupColorToMenu.AutoSize = true;
            this.chbGroupColorToMenu.Location = new System.Drawing.Point(11, 255);
            this.chbGroupColorToMenu.Name = "chbGroupColorToMenu";
            this.chbGroupColorToMenu.Size = new System.Drawing.Size(223, 24);
            this.chbGroupColorToMenu.TabIndex = 5;
            this.chbGroupColorToMenu.Text = "Apply group colors to menus";
            this.chbGroupColorToMenu.UseVisualStyleBackColor = true;
            // 
            // lcGroupColor
            // 
            this.lcGroupColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcGroupColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcGroupColor.ComboBoxWidth = 225;
            this.lcGroupColor.LabelText = "How to indicate Group Color:";
            this.lcGroupColor.Location = new System.Drawing.Point(11, 221);
            this.lcGroupColor.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.lcGroupColor.Name = "lcGroupColor";
            this.lcGroupColor.Size = new System.Drawing.Size(488, 24);
            this.lcGroupColor.TabIndex = 4;
            this.lcGroupColor.UseStripeColor = true;
            // 
            // cgGroupSubItems
            // 
            this.cgGroupSubItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cgGroupSubItems.Checked = true;
            this.cgGroupSubItems.Controls.Add(this.chbGroupItemSubFolderMenu);
            this.cgGroupSubItems.Location = new System.Drawing.Point(11, 80);
            this.cgGroupSubItems.Name = "cgGroupSubItems";
            this.cgGroupSubItems.Size = new System.Drawing.Size(488, 60);
            this.cgGroupSubItems.TabIndex = 1;
            this.cgGroupSubItems.Text = "show sub items in drop down menu";
            this.cgGroupSubItems.UseMnemonic = false;
            // 
            // chbGroupItemSubFolderMenu
            // 
            this.chbGroupItemSubFolderMenu.AutoSize = true;
            this.chbGroupItemSubFolderMenu.Location = new System.Drawing.Point(22, 29);
            this.chbGroupItemSubFolderMenu.Name = "chbGroupItemSubFolderMenu";
            this.chbGroupItemSubFolderMenu.Size = new System.Drawing.Size(267, 24);
            this.chbGroupItemSubFolderMenu.TabIndex = 0;
            this.chbGroupItemSubFolderMenu.Text = "show sub folder menu for sub items";
            this.chbGroupItemSubFolderMenu.UseVisualStyleBackColor = true;
            // 
            // lcGroupStartUpTabInsertPos
            // 
            this.lcGroupStartUpTabInsertPos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcGroupStartUpTabInsertPos.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcGroupStartUpTabInsertPos.ComboBoxWidth = 225;
            this.lcGroupStartUpTabInsertPos.LabelText = "insert pos of startup group";
            this.lcGroupStartUpTabInsertPos.Location = new System.Drawing.Point(11, 184);
            this.lcGroupStartUpTabInsertPos.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lcGroupStartUpTabInsertPos.Name = "lcGroupStartUpTabInsertPos";
            this.lcGroupStartUpTabInsertPos.Size = new System.Drawing.Size(488, 24);
            this.lcGroupStartUpTabInsertPos.TabIndex = 3;
            // 
            // lcGroupStartUpIndication
            // 
            this.lcGroupStartUpIndication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lcGroupStartUpIndication.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcGroupStartUpIndication.ComboBoxWidth = 225;
            this.lcGroupStartUpIndication.LabelText = "how to indicate startup tab";
            this.lcGroupStartUpIndication.Location = new System.Drawing.Point(11, 149);
            this.lcGroupStartUpIndication.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lcGroupStartUpIndication.Name = "lcGroupStartUpIndication";
            this.lcGroupStartUpIndication.Size = new System.Drawing.Size(488, 24);
            this.lcGroupStartUpIndication.TabIndex = 2;
            this.lcGroupStartUpIndication.UseStripeColor = true;
            // 
            // cbcGroup
            // 
            this.cbcGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcGroup.BackColor = System.Drawing.Color.White;
            this.cbcGroup.Images = null;
            this.cbcGroup.IntegralHeight = false;
            this.cbcGroup.ItemHeight = 26;
            this.cbcGroup.Location = new System.Drawing.Point(11, 11);
            this.cbcGroup.Name = "cbcGroup";
            this.cbcGroup.Size = new System.Drawing.Size(488, 42);
            this.cbcGroup.TabIndex = 0;
            // 
            // optionPanelItemApps
            // 
            this.optionPanelItemApps.Controls.Add(this.btnAppClearIcon);
            this.optionPanelItemApps.Controls.Add(this.btnAppSetIcon);
            this.optionPanelItemApps.Controls.Add(this.treeViewAppLauncher);
            this.optionPanelItemApps.Controls.Add(this.btnUpApplication);
        }
    }
}
