/*
 * Configures the option dialog's controls for color rules, watermarks, extra view panes and tab
 * appearance, and attaches their event handlers.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using QTPlugin;
using PritaNix.Interop;
using QTUtility;
using static PritaNix.Interop.NativeMethods;

namespace PritaNix {
    /// <summary>
    /// EvbeTec 用のオプション画面クラス
    /// </summary>
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// Offset spinners accept -16 to 16, because the set sign bit in the decimal's fourth int
        /// makes {16,0,0,-2147483648} equal -16.
        /// </summary>
        private void InitializeComponentPart5() {
            this.gpViewColorViews.TabIndex = 14;
            this.gpViewColorViews.TabStop = false;
            this.gpViewColorViews.Text = "View";
            this.gpViewColorViews.UseMnemonic = false;
            this.gpViewColorViews.CheckedChanged += new System.EventHandler(this.cgb_ColorConditions_CheckedChange);
            // 
            // cbcViewColorViews
            // 
            this.cbcViewColorViews.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcViewColorViews.BackColor = System.Drawing.Color.White;
            this.cbcViewColorViews.Enabled = false;
            this.cbcViewColorViews.GrayUnchecked = true;
            this.cbcViewColorViews.Images = null;
            this.cbcViewColorViews.IntegralHeight = false;
            this.cbcViewColorViews.ItemHeight = 26;
            this.cbcViewColorViews.Location = new System.Drawing.Point(13, 26);
            this.cbcViewColorViews.Name = "cbcViewColorViews";
            this.cbcViewColorViews.Size = new System.Drawing.Size(138, 123);
            this.cbcViewColorViews.TabIndex = 0;
            this.cbcViewColorViews.ItemCheckedChanged += new System.EventHandler<QCheckedChangeEventArgs>(this.cbcViewColors_ItemCheckedChanged);
            // 
            // btnViewColorUp
            // 
            this.btnViewColorUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnViewColorUp.Enabled = false;
            this.btnViewColorUp.Location = new System.Drawing.Point(451, 19);
            this.btnViewColorUp.Name = "btnViewColorUp";
            this.btnViewColorUp.Size = new System.Drawing.Size(54, 25);
            this.btnViewColorUp.TabIndex = 1;
            this.btnViewColorUp.UseVisualStyleBackColor = true;
            this.btnViewColorUp.Click += new System.EventHandler(this.btnViewColorUpDown_Click);
            // 
            // gpViewColorTypes
            // 
            this.gpViewColorTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gpViewColorTypes.Checked = false;
            this.gpViewColorTypes.Controls.Add(this.cbcViewColorTypes);
            this.gpViewColorTypes.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpViewColorTypes.Location = new System.Drawing.Point(19, 333);
            this.gpViewColorTypes.Name = "gpViewColorTypes";
            this.gpViewColorTypes.Size = new System.Drawing.Size(157, 96);
            this.gpViewColorTypes.TabIndex = 12;
            this.gpViewColorTypes.TabStop = false;
            this.gpViewColorTypes.Text = "Type";
            this.gpViewColorTypes.UseMnemonic = false;
            this.gpViewColorTypes.CheckedChanged += new System.EventHandler(this.cgb_ColorConditions_CheckedChange);
            // 
            // cbcViewColorTypes
            // 
            this.cbcViewColorTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcViewColorTypes.BackColor = System.Drawing.Color.White;
            this.cbcViewColorTypes.Enabled = false;
            this.cbcViewColorTypes.GrayUnchecked = true;
            this.cbcViewColorTypes.Images = null;
            this.cbcViewColorTypes.IntegralHeight = false;
            this.cbcViewColorTypes.ItemHeight = 26;
            this.cbcViewColorTypes.Location = new System.Drawing.Point(13, 26);
            this.cbcViewColorTypes.Name = "cbcViewColorTypes";
            this.cbcViewColorTypes.Size = new System.Drawing.Size(138, 67);
            this.cbcViewColorTypes.TabIndex = 0;
            this.cbcViewColorTypes.ItemCheckedChanged += new System.EventHandler<QCheckedChangeEventArgs>(this.cbcViewColors_ItemCheckedChanged);
            // 
            // btnBrowseViewExtColorTarget
            // 
            this.btnBrowseViewExtColorTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseViewExtColorTarget.Location = new System.Drawing.Point(410, 178);
            this.btnBrowseViewExtColorTarget.Name = "btnBrowseViewExtColorTarget";
            this.btnBrowseViewExtColorTarget.Size = new System.Drawing.Size(35, 25);
            this.btnBrowseViewExtColorTarget.TabIndex = 6;
            this.btnBrowseViewExtColorTarget.Text = "...";
            this.btnBrowseViewExtColorTarget.UseVisualStyleBackColor = true;
            this.btnBrowseViewExtColorTarget.Click += new System.EventHandler(this.btnBrowseViewExtColorTarget_Click);
            // 
            // cgViewBackColor
            // 
            this.cgViewBackColor.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cgViewBackColor.Checked = true;
            this.cgViewBackColor.Controls.Add(this.btnDynamicColorBack);
            this.cgViewBackColor.Controls.Add(this.btnChooseViewExtColorBack);
            this.cgViewBackColor.Location = new System.Drawing.Point(182, 204);
            this.cgViewBackColor.Name = "cgViewBackColor";
            this.cgViewBackColor.Size = new System.Drawing.Size(157, 108);
            this.cgViewBackColor.TabIndex = 9;
            this.cgViewBackColor.Text = "Paint background";
            this.cgViewBackColor.UseMnemonic = false;
            this.cgViewBackColor.CheckedChanged += new System.EventHandler(this.cgViewColors_CheckedChanged);
            // 
            // btnDynamicColorBack
            // 
            this.btnDynamicColorBack.Location = new System.Drawing.Point(11, 68);
            this.btnDynamicColorBack.Name = "btnDynamicColorBack";
            this.btnDynamicColorBack.Size = new System.Drawing.Size(126, 25);
            this.btnDynamicColorBack.TabIndex = 1;
            this.btnDynamicColorBack.Text = "Dynamic colors...";
            this.btnDynamicColorBack.UseVisualStyleBackColor = true;
            this.btnDynamicColorBack.Click += new System.EventHandler(this.btnDynamicColors_Click);
            // 
            // btnChooseViewExtColorBack
            // 
            this.btnChooseViewExtColorBack.Dpi = 0;
            this.btnChooseViewExtColorBack.Location = new System.Drawing.Point(11, 29);
            this.btnChooseViewExtColorBack.Name = "btnChooseViewExtColorBack";
            this.btnChooseViewExtColorBack.Size = new System.Drawing.Size(126, 25);
            this.btnChooseViewExtColorBack.TabIndex = 0;
            this.btnChooseViewExtColorBack.Text = "Choose color...";
            this.btnChooseViewExtColorBack.UseVisualStyleBackColor = true;
            this.btnChooseViewExtColorBack.ColorChanged += new System.EventHandler(this.btnChooseViewExtColorForeBack_ColorChanged);
            // 
            // btnViewColorDown
            // 
            this.btnViewColorDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnViewColorDown.Enabled = false;
            this.btnViewColorDown.Location = new System.Drawing.Point(451, 50);
            this.btnViewColorDown.Name = "btnViewColorDown";
            this.btnViewColorDown.Size = new System.Drawing.Size(54, 25);
            this.btnViewColorDown.TabIndex = 2;
            this.btnViewColorDown.UseVisualStyleBackColor = true;
            this.btnViewColorDown.Click += new System.EventHandler(this.btnViewColorUpDown_Click);
            // 
            // cgViewForeColor
            // 
            this.cgViewForeColor.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cgViewForeColor.Checked = true;
            this.cgViewForeColor.Controls.Add(this.btnDynamicColorFore);
            this.cgViewForeColor.Controls.Add(this.btnChooseViewExtColorFore);
            this.cgViewForeColor.Location = new System.Drawing.Point(19, 204);
            this.cgViewForeColor.Name = "cgViewForeColor";
            this.cgViewForeColor.Size = new System.Drawing.Size(157, 108);
            this.cgViewForeColor.TabIndex = 8;
            this.cgViewForeColor.Text = "Change text color";
            this.cgViewForeColor.UseMnemonic = false;
            this.cgViewForeColor.CheckedChanged += new System.EventHandler(this.cgViewColors_CheckedChanged);
            // 
            // btnDynamicColorFore
            // 
            this.btnDynamicColorFore.Location = new System.Drawing.Point(11, 68);
            this.btnDynamicColorFore.Name = "btnDynamicColorFore";
            this.btnDynamicColorFore.Size = new System.Drawing.Size(126, 25);
            this.btnDynamicColorFore.TabIndex = 1;
            this.btnDynamicColorFore.Text = "Dynamic colors...";
            this.btnDynamicColorFore.UseVisualStyleBackColor = true;
            this.btnDynamicColorFore.Click += new System.EventHandler(this.btnDynamicColors_Click);
            // 
            // btnChooseViewExtColorFore
            // 
            this.btnChooseViewExtColorFore.Dpi = 0;
            this.btnChooseViewExtColorFore.Location = new System.Drawing.Point(11, 29);
            this.btnChooseViewExtColorFore.Name = "btnChooseViewExtColorFore";
            this.btnChooseViewExtColorFore.Size = new System.Drawing.Size(126, 25);
            this.btnChooseViewExtColorFore.TabIndex = 0;
            this.btnChooseViewExtColorFore.Text = "Choose color...";
            this.btnChooseViewExtColorFore.UseVisualStyleBackColor = true;
            this.btnChooseViewExtColorFore.ColorChanged += new System.EventHandler(this.btnChooseViewExtColorForeBack_ColorChanged);
            // 
            // btnViewColorsDefaultStripes
            // 
            this.btnViewColorsDefaultStripes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnViewColorsDefaultStripes.Location = new System.Drawing.Point(358, 233);
            this.btnViewColorsDefaultStripes.Name = "btnViewColorsDefaultStripes";
            this.btnViewColorsDefaultStripes.Size = new System.Drawing.Size(145, 25);
            this.btnViewColorsDefaultStripes.TabIndex = 10;
            this.btnViewColorsDefaultStripes.Text = "Add preset colors...";
            this.btnViewColorsDefaultStripes.UseVisualStyleBackColor = true;
            this.btnViewColorsDefaultStripes.Click += new System.EventHandler(this.btnViewColorsDefaultStripes_Click);
            // 
            // tbViewColorPath
            // 
            this.tbViewColorPath.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbViewColorPath.HideSelection = false;
            this.tbViewColorPath.Location = new System.Drawing.Point(19, 180);
            this.tbViewColorPath.MaxLength = 1024;
            this.tbViewColorPath.Name = "tbViewColorPath";
            this.tbViewColorPath.Size = new System.Drawing.Size(385, 27);
            this.tbViewColorPath.TabIndex = 5;
            this.tbViewColorPath.TextChanged += new System.EventHandler(this.tbViewColorPath_TextChanged);
            // 
            // lblViewExtColorConditions
            // 
            this.lblViewExtColorConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblViewExtColorConditions.AutoSize = true;
            this.lblViewExtColorConditions.Location = new System.Drawing.Point(16, 315);
            this.lblViewExtColorConditions.Name = "lblViewExtColorConditions";
            this.lblViewExtColorConditions.Size = new System.Drawing.Size(80, 20);
            this.lblViewExtColorConditions.TabIndex = 11;
            this.lblViewExtColorConditions.Text = "Conditions";
            this.tabPageCmptblVw3.Controls.Add(this.tableLayoutPanel2);
            this.tabPageCmptblVw3.Location = new System.Drawing.Point(4, 29);
            this.tabPageCmptblVw3.Name = "tabPageCmptblVw3";
            this.tabPageCmptblVw3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCmptblVw3.Size = new System.Drawing.Size(522, 516);
            this.tabPageCmptblVw3.TabIndex = 2;
            this.tabPageCmptblVw3.Text = "Watermark";
            this.tabPageCmptblVw3.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
            this.tableLayoutPanel2.Controls.Add(this.lblWatermarkFolderType, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblWatermark_Def, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tbWatermark_Def, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnWatermark_Def, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblWatermark_Doc, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.tbWatermark_Doc, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.btnWatermark_Doc, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblWatermark_Pct, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.tbWatermark_Pct, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.btnWatermark_Pct, 2, 3);
            this.tableLayoutPanel2.Controls.Add(this.lblWatermark_Msc, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.tbWatermark_Msc, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.btnWatermark_Msc, 2, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblWatermark_Mov, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.tbWatermark_Mov, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.btnWatermark_Mov, 2, 5);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(11, 21);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 7;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(492, 283);
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // lblWatermarkFolderType
            // 
            this.lblWatermarkFolderType.AutoSize = true;
            this.lblWatermarkFolderType.Location = new System.Drawing.Point(3, 0);
            this.lblWatermarkFolderType.Name = "lblWatermarkFolderType";
            this.lblWatermarkFolderType.Size = new System.Drawing.Size(84, 20);
            this.lblWatermarkFolderType.TabIndex = 0;
            this.lblWatermarkFolderType.Text = "Folder type";
            // 
            // lblWatermark_Def
            // 
            this.lblWatermark_Def.AutoSize = true;
            this.lblWatermark_Def.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWatermark_Def.Location = new System.Drawing.Point(3, 20);
            this.lblWatermark_Def.Name = "lblWatermark_Def";
            this.lblWatermark_Def.Size = new System.Drawing.Size(84, 33);
            this.lblWatermark_Def.TabIndex = 1;
            this.lblWatermark_Def.Text = "Defult";
            this.lblWatermark_Def.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbWatermark_Def
            // 
            this.tbWatermark_Def.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWatermark_Def.Location = new System.Drawing.Point(93, 23);
            this.tbWatermark_Def.Name = "tbWatermark_Def";
            this.tbWatermark_Def.Size = new System.Drawing.Size(350, 27);
            this.tbWatermark_Def.TabIndex = 2;
            // 
            // btnWatermark_Def
            // 
            this.btnWatermark_Def.Location = new System.Drawing.Point(449, 23);
            this.btnWatermark_Def.Name = "btnWatermark_Def";
            this.btnWatermark_Def.Size = new System.Drawing.Size(35, 25);
            this.btnWatermark_Def.TabIndex = 3;
            this.btnWatermark_Def.Text = "...";
            this.btnWatermark_Def.UseVisualStyleBackColor = true;
            this.btnWatermark_Def.Click += new System.EventHandler(this.btnWatermarks_Click);
            // 
            // lblWatermark_Doc
            // 
            this.lblWatermark_Doc.AutoSize = true;
            this.lblWatermark_Doc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWatermark_Doc.Location = new System.Drawing.Point(3, 53);
            this.lblWatermark_Doc.Name = "lblWatermark_Doc";
            this.lblWatermark_Doc.Size = new System.Drawing.Size(84, 33);
            this.lblWatermark_Doc.TabIndex = 4;
            this.lblWatermark_Doc.Text = "Document";
            this.lblWatermark_Doc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbWatermark_Doc
            // 
            this.tbWatermark_Doc.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWatermark_Doc.Location = new System.Drawing.Point(93, 56);
            this.tbWatermark_Doc.Name = "tbWatermark_Doc";
            this.tbWatermark_Doc.Size = new System.Drawing.Size(350, 27);
            this.tbWatermark_Doc.TabIndex = 5;
            // 
            // btnWatermark_Doc
            // 
            this.btnWatermark_Doc.Location = new System.Drawing.Point(449, 56);
            this.btnWatermark_Doc.Name = "btnWatermark_Doc";
            this.btnWatermark_Doc.Size = new System.Drawing.Size(35, 25);
            this.btnWatermark_Doc.TabIndex = 6;
            this.btnWatermark_Doc.Text = "...";
            this.btnWatermark_Doc.UseVisualStyleBackColor = true;
            this.btnWatermark_Doc.Click += new System.EventHandler(this.btnWatermarks_Click);
            // 
            // lblWatermark_Pct
            // 
            this.lblWatermark_Pct.AutoSize = true;
            this.lblWatermark_Pct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWatermark_Pct.Location = new System.Drawing.Point(3, 86);
            this.lblWatermark_Pct.Name = "lblWatermark_Pct";
            this.lblWatermark_Pct.Size = new System.Drawing.Size(84, 33);
            this.lblWatermark_Pct.TabIndex = 7;
            this.lblWatermark_Pct.Text = "Picture";
            this.lblWatermark_Pct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbWatermark_Pct
            // 
            this.tbWatermark_Pct.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWatermark_Pct.Location = new System.Drawing.Point(93, 89);
            this.tbWatermark_Pct.Name = "tbWatermark_Pct";
            this.tbWatermark_Pct.Size = new System.Drawing.Size(350, 27);
            this.tbWatermark_Pct.TabIndex = 8;
            // 
            // btnWatermark_Pct
            // 
            this.btnWatermark_Pct.Location = new System.Drawing.Point(449, 89);
            this.btnWatermark_Pct.Name = "btnWatermark_Pct";
            this.btnWatermark_Pct.Size = new System.Drawing.Size(35, 25);
            this.btnWatermark_Pct.TabIndex = 9;
            this.btnWatermark_Pct.Text = "...";
            this.btnWatermark_Pct.UseVisualStyleBackColor = true;
            this.btnWatermark_Pct.Click += new System.EventHandler(this.btnWatermarks_Click);
            // 
            // lblWatermark_Msc
            // 
            this.lblWatermark_Msc.AutoSize = true;
            this.lblWatermark_Msc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWatermark_Msc.Location = new System.Drawing.Point(3, 119);
            this.lblWatermark_Msc.Name = "lblWatermark_Msc";
            this.lblWatermark_Msc.Size = new System.Drawing.Size(84, 33);
            this.lblWatermark_Msc.TabIndex = 10;
            this.lblWatermark_Msc.Text = "Music";
            this.lblWatermark_Msc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbWatermark_Msc
            // 
            this.tbWatermark_Msc.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWatermark_Msc.Location = new System.Drawing.Point(93, 122);
            this.tbWatermark_Msc.Name = "tbWatermark_Msc";
            this.tbWatermark_Msc.Size = new System.Drawing.Size(350, 27);
            this.tbWatermark_Msc.TabIndex = 11;
            // 
            // btnWatermark_Msc
            // 
            this.btnWatermark_Msc.Location = new System.Drawing.Point(449, 122);
            this.btnWatermark_Msc.Name = "btnWatermark_Msc";
            this.btnWatermark_Msc.Size = new System.Drawing.Size(35, 25);
            this.btnWatermark_Msc.TabIndex = 12;
            this.btnWatermark_Msc.Text = "...";
            this.btnWatermark_Msc.UseVisualStyleBackColor = true;
            this.btnWatermark_Msc.Click += new System.EventHandler(this.btnWatermarks_Click);
            // 
            // lblWatermark_Mov
            // 
            this.lblWatermark_Mov.AutoSize = true;
            this.lblWatermark_Mov.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWatermark_Mov.Location = new System.Drawing.Point(3, 152);
            this.lblWatermark_Mov.Name = "lblWatermark_Mov";
            this.lblWatermark_Mov.Size = new System.Drawing.Size(84, 33);
            this.lblWatermark_Mov.TabIndex = 13;
            this.lblWatermark_Mov.Text = "Movie";
            this.lblWatermark_Mov.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbWatermark_Mov
            // 
            this.tbWatermark_Mov.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWatermark_Mov.Location = new System.Drawing.Point(93, 155);
            this.tbWatermark_Mov.Name = "tbWatermark_Mov";
            this.tbWatermark_Mov.Size = new System.Drawing.Size(350, 27);
            this.tbWatermark_Mov.TabIndex = 14;
            // 
            // btnWatermark_Mov
            // 
            this.btnWatermark_Mov.Location = new System.Drawing.Point(449, 155);
            this.btnWatermark_Mov.Name = "btnWatermark_Mov";
            this.btnWatermark_Mov.Size = new System.Drawing.Size(35, 25);
            this.btnWatermark_Mov.TabIndex = 15;
            this.btnWatermark_Mov.Text = "...";
            this.btnWatermark_Mov.UseVisualStyleBackColor = true;
            this.btnWatermark_Mov.Click += new System.EventHandler(this.btnWatermarks_Click);
            // 
            // panelItemExtraView
            // 
            this.optionPanelItemExtraView.Controls.Add(this.cbcExtraViewGeneral);
            this.optionPanelItemExtraView.Controls.Add(this.tableLayoutPanel1);
            this.optionPanelItemExtraView.Controls.Add(this.gbExtraViewPriority);
            this.optionPanelItemExtraView.Location = new System.Drawing.Point(180, 40);
            this.optionPanelItemExtraView.Name = "optionPanelItemExtraView";
            this.optionPanelItemExtraView.Padding = new System.Windows.Forms.Padding(8);
            this.optionPanelItemExtraView.Size = new System.Drawing.Size(546, 565);
            // 
            // cbcExtraViewGeneral
            // 
            this.cbcExtraViewGeneral.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcExtraViewGeneral.Images = null;
            this.cbcExtraViewGeneral.IntegralHeight = false;
            this.cbcExtraViewGeneral.ItemHeight = 26;
            this.cbcExtraViewGeneral.Location = new System.Drawing.Point(11, 25);
            this.cbcExtraViewGeneral.Name = "cbcExtraViewGeneral";
            this.cbcExtraViewGeneral.Size = new System.Drawing.Size(520, 42);
            this.cbcExtraViewGeneral.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.gbExtraViewBottom, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.gbExtraViewLeft, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 95);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(524, 356);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // gbExtraViewBottom
            // 
            this.gbExtraViewBottom.Controls.Add(this.cbcExtraViewBottomDefault);
            this.gbExtraViewBottom.Controls.Add(this.tbDefaultLocExtraViewBottom);
            this.gbExtraViewBottom.Controls.Add(this.btnDefaultLocExtraViewBottom);
            this.gbExtraViewBottom.Controls.Add(this.lcExtraViewNavButtonBottom);
            this.gbExtraViewBottom.Controls.Add(this.lcExtraViewTabLocBottom);
            this.gbExtraViewBottom.Controls.Add(this.lcExtraViewAddressBarBottom);
            this.gbExtraViewBottom.Controls.Add(this.cbcExtraViewBottom);
            this.gbExtraViewBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExtraViewBottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbExtraViewBottom.Location = new System.Drawing.Point(265, 3);
            this.gbExtraViewBottom.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.gbExtraViewBottom.Name = "gbExtraViewBottom";
            this.gbExtraViewBottom.Size = new System.Drawing.Size(258, 350);
            this.gbExtraViewBottom.TabIndex = 1;
            this.gbExtraViewBottom.TabStop = false;
            this.gbExtraViewBottom.Text = "Bottom ";
            //
            // cbcExtraViewBottomDefault
            //
            this.cbcExtraViewBottomDefault.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.cbcExtraViewBottomDefault.Images = null;
            this.cbcExtraViewBottomDefault.IntegralHeight = false;
            this.cbcExtraViewBottomDefault.ItemHeight = 26;
            this.cbcExtraViewBottomDefault.Location = new System.Drawing.Point(11, 196);
            this.cbcExtraViewBottomDefault.Name = "cbcExtraViewBottomDefault";
            this.cbcExtraViewBottomDefault.Size = new System.Drawing.Size(234, 21);
            this.cbcExtraViewBottomDefault.TabIndex = 3;
            this.cbcExtraViewBottomDefault.UseAlternateColor = true;
            // 
            // tbDefaultLocExtraViewBottom
            // 
            this.tbDefaultLocExtraViewBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.tbDefaultLocExtraViewBottom.BuddyButton = this.btnDefaultLocExtraViewBottom;
            this.tbDefaultLocExtraViewBottom.Location = new System.Drawing.Point(11, 164);
            this.tbDefaultLocExtraViewBottom.Name = "tbDefaultLocExtraViewBottom";
            this.tbDefaultLocExtraViewBottom.Size = new System.Drawing.Size(209, 27);
            this.tbDefaultLocExtraViewBottom.TabIndex = 1;
            // 
            // btnDefaultLocExtraViewBottom
            // 
            this.btnDefaultLocExtraViewBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnDefaultLocExtraViewBottom.Location = new System.Drawing.Point(226, 164);
            this.btnDefaultLocExtraViewBottom.Name = "btnDefaultLocExtraViewBottom";
            this.btnDefaultLocExtraViewBottom.Size = new System.Drawing.Size(23, 23);
            this.btnDefaultLocExtraViewBottom.TabIndex = 2;
            this.btnDefaultLocExtraViewBottom.Text = "...";
            this.btnDefaultLocExtraViewBottom.UseVisualStyleBackColor = true;
            // 
            // lcExtraViewNavButtonBottom
            // 
            this.lcExtraViewNavButtonBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.lcExtraViewNavButtonBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewNavButtonBottom.ComboBoxWidth = 64;
            this.lcExtraViewNavButtonBottom.LabelText = "Nav btn";
            this.lcExtraViewNavButtonBottom.Location = new System.Drawing.Point(11, 304);
            this.lcExtraViewNavButtonBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcExtraViewNavButtonBottom.Name = "lcExtraViewNavButtonBottom";
            this.lcExtraViewNavButtonBottom.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewNavButtonBottom.TabIndex = 6;
            // 
            // lcExtraViewTabLocBottom
            // 
            this.lcExtraViewTabLocBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.lcExtraViewTabLocBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewTabLocBottom.ComboBoxWidth = 64;
            this.lcExtraViewTabLocBottom.LabelText = "Tabs";
            this.lcExtraViewTabLocBottom.Location = new System.Drawing.Point(11, 242);
            this.lcExtraViewTabLocBottom.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lcExtraViewTabLocBottom.Name = "lcExtraViewTabLocBottom";
            this.lcExtraViewTabLocBottom.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewTabLocBottom.TabIndex = 4;
            // 
            // lcExtraViewAddressBarBottom
            // 
            this.lcExtraViewAddressBarBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.lcExtraViewAddressBarBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewAddressBarBottom.ComboBoxWidth = 64;
            this.lcExtraViewAddressBarBottom.LabelText = "Address bar";
            this.lcExtraViewAddressBarBottom.Location = new System.Drawing.Point(11, 273);
            this.lcExtraViewAddressBarBottom.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lcExtraViewAddressBarBottom.Name = "lcExtraViewAddressBarBottom";
            this.lcExtraViewAddressBarBottom.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewAddressBarBottom.TabIndex = 5;
            this.lcExtraViewAddressBarBottom.UseStripeColor = true;
            // 
            // cbcExtraViewBottom
            // 
            this.cbcExtraViewBottom.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.cbcExtraViewBottom.Images = null;
            this.cbcExtraViewBottom.IntegralHeight = false;
            this.cbcExtraViewBottom.ItemHeight = 26;
            this.cbcExtraViewBottom.Location = new System.Drawing.Point(11, 25);
            this.cbcExtraViewBottom.Name = "cbcExtraViewBottom";
            this.cbcExtraViewBottom.Size = new System.Drawing.Size(234, 133);
            this.cbcExtraViewBottom.TabIndex = 0;
            this.cbcExtraViewBottom.ItemCheckedChanged += new System.EventHandler<QCheckedChangeEventArgs>(this.cbcExtraViews_ItemCheckedChanged);
            // 
            // gbExtraViewLeft
            // 
            this.gbExtraViewLeft.Controls.Add(this.cbcExtraViewLeftDefault);
            this.gbExtraViewLeft.Controls.Add(this.tbDefaultLocExtraViewLeft);
            this.gbExtraViewLeft.Controls.Add(this.btnDefaultLocExtraViewLeft);
            this.gbExtraViewLeft.Controls.Add(this.lcExtraViewNavButtonLeft);
            this.gbExtraViewLeft.Controls.Add(this.lcExtraViewTabLocLeft);
            this.gbExtraViewLeft.Controls.Add(this.lcExtraViewAddressBarLeft);
            this.gbExtraViewLeft.Controls.Add(this.cbcExtraViewLeft);
            this.gbExtraViewLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExtraViewLeft.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbExtraViewLeft.Location = new System.Drawing.Point(1, 3);
            this.gbExtraViewLeft.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.gbExtraViewLeft.Name = "gbExtraViewLeft";
            this.gbExtraViewLeft.Size = new System.Drawing.Size(258, 350);
            this.gbExtraViewLeft.TabIndex = 0;
            this.gbExtraViewLeft.TabStop = false;
            this.gbExtraViewLeft.Text = "Left";
            //
            // cbcExtraViewLeftDefault
            //
            this.cbcExtraViewLeftDefault.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.cbcExtraViewLeftDefault.Images = null;
            this.cbcExtraViewLeftDefault.IntegralHeight = false;
            this.cbcExtraViewLeftDefault.ItemHeight = 26;
            this.cbcExtraViewLeftDefault.Location = new System.Drawing.Point(11, 196);
            this.cbcExtraViewLeftDefault.Name = "cbcExtraViewLeftDefault";
            this.cbcExtraViewLeftDefault.Size = new System.Drawing.Size(234, 21);
            this.cbcExtraViewLeftDefault.TabIndex = 3;
            this.cbcExtraViewLeftDefault.UseAlternateColor = true;
            // 
            // tbDefaultLocExtraViewLeft
            // 
            this.tbDefaultLocExtraViewLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.tbDefaultLocExtraViewLeft.BuddyButton = this.btnDefaultLocExtraViewLeft;
            this.tbDefaultLocExtraViewLeft.Location = new System.Drawing.Point(11, 164);
            this.tbDefaultLocExtraViewLeft.Name = "tbDefaultLocExtraViewLeft";
            this.tbDefaultLocExtraViewLeft.Size = new System.Drawing.Size(209, 27);
            this.tbDefaultLocExtraViewLeft.TabIndex = 1;
            // 
            // btnDefaultLocExtraViewLeft
            // 
            this.btnDefaultLocExtraViewLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnDefaultLocExtraViewLeft.Location = new System.Drawing.Point(226, 164);
            this.btnDefaultLocExtraViewLeft.Name = "btnDefaultLocExtraViewLeft";
            this.btnDefaultLocExtraViewLeft.Size = new System.Drawing.Size(23, 23);
            this.btnDefaultLocExtraViewLeft.TabIndex = 2;
            this.btnDefaultLocExtraViewLeft.Text = "...";
            this.btnDefaultLocExtraViewLeft.UseVisualStyleBackColor = true;
            // 
            // lcExtraViewNavButtonLeft
            // 
            this.lcExtraViewNavButtonLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lcExtraViewNavButtonLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewNavButtonLeft.ComboBoxWidth = 64;
            this.lcExtraViewNavButtonLeft.LabelText = "Nav btn";
            this.lcExtraViewNavButtonLeft.Location = new System.Drawing.Point(11, 304);
            this.lcExtraViewNavButtonLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcExtraViewNavButtonLeft.Name = "lcExtraViewNavButtonLeft";
            this.lcExtraViewNavButtonLeft.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewNavButtonLeft.TabIndex = 6;
            // 
            // lcExtraViewTabLocLeft
            // 
            this.lcExtraViewTabLocLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.lcExtraViewTabLocLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewTabLocLeft.ComboBoxWidth = 64;
            this.lcExtraViewTabLocLeft.LabelText = "Tabs";
            this.lcExtraViewTabLocLeft.Location = new System.Drawing.Point(11, 242);
            this.lcExtraViewTabLocLeft.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lcExtraViewTabLocLeft.Name = "lcExtraViewTabLocLeft";
            this.lcExtraViewTabLocLeft.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewTabLocLeft.TabIndex = 4;
            // 
            // lcExtraViewAddressBarLeft
            // 
            this.lcExtraViewAddressBarLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.lcExtraViewAddressBarLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcExtraViewAddressBarLeft.ComboBoxWidth = 64;
            this.lcExtraViewAddressBarLeft.LabelText = "Address bar";
            this.lcExtraViewAddressBarLeft.Location = new System.Drawing.Point(11, 273);
            this.lcExtraViewAddressBarLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcExtraViewAddressBarLeft.Name = "lcExtraViewAddressBarLeft";
            this.lcExtraViewAddressBarLeft.Size = new System.Drawing.Size(234, 24);
            this.lcExtraViewAddressBarLeft.TabIndex = 5;
            this.lcExtraViewAddressBarLeft.UseStripeColor = true;
            // 
            // cbcExtraViewLeft
            // 
            this.cbcExtraViewLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.cbcExtraViewLeft.Images = null;
            this.cbcExtraViewLeft.IntegralHeight = false;
            this.cbcExtraViewLeft.ItemHeight = 26;
            this.cbcExtraViewLeft.Location = new System.Drawing.Point(11, 25);
            this.cbcExtraViewLeft.Name = "cbcExtraViewLeft";
            this.cbcExtraViewLeft.Size = new System.Drawing.Size(234, 133);
            this.cbcExtraViewLeft.TabIndex = 0;
            this.cbcExtraViewLeft.ItemCheckedChanged += new System.EventHandler<QCheckedChangeEventArgs>(this.cbcExtraViews_ItemCheckedChanged);
            // 
            // gbExtraViewPriority
            // 
            this.gbExtraViewPriority.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbExtraViewPriority.Controls.Add(this.rbPriority3rdView);
            this.gbExtraViewPriority.Controls.Add(this.rbPriority2ndView);
            this.gbExtraViewPriority.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbExtraViewPriority.Location = new System.Drawing.Point(11, 457);
            this.gbExtraViewPriority.Name = "gbExtraViewPriority";
            this.gbExtraViewPriority.Size = new System.Drawing.Size(524, 82);
            this.gbExtraViewPriority.TabIndex = 0;
            this.gbExtraViewPriority.TabStop = false;
            this.gbExtraViewPriority.Text = "Extra View Priority";
            // 
            // rbPriority3rdView
            // 
            this.rbPriority3rdView.AutoSize = true;
            this.rbPriority3rdView.Location = new System.Drawing.Point(22, 50);
            this.rbPriority3rdView.Name = "rbPriority3rdView";
            this.rbPriority3rdView.Size = new System.Drawing.Size(121, 24);
            this.rbPriority3rdView.TabIndex = 1;
            this.rbPriority3rdView.Text = "extraView left";
            this.rbPriority3rdView.UseVisualStyleBackColor = true;
            // 
            // rbPriority2ndView
            // 
            this.rbPriority2ndView.AutoSize = true;
            this.rbPriority2ndView.Checked = true;
            this.rbPriority2ndView.Location = new System.Drawing.Point(22, 25);
            this.rbPriority2ndView.Name = "rbPriority2ndView";
            this.rbPriority2ndView.Size = new System.Drawing.Size(149, 24);
            this.rbPriority2ndView.TabIndex = 0;
            this.rbPriority2ndView.TabStop = true;
            this.rbPriority2ndView.Text = "extraView bottom";
            this.rbPriority2ndView.UseVisualStyleBackColor = true;
            // 
            // panelItemApprnce
            // 
            this.optionPanelItemApprnce.Controls.Add(this.wtcAppearance);
            this.optionPanelItemApprnce.Location = new System.Drawing.Point(180, 40);
            this.optionPanelItemApprnce.Name = "optionPanelItemApprnce";
            this.optionPanelItemApprnce.Padding = new System.Windows.Forms.Padding(8);
            this.optionPanelItemApprnce.Size = new System.Drawing.Size(546, 565);
            // 
            // wtcAppearance
            //
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceTab);
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceTabButtons);
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceToolbar);
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceMenu);
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceFolderView);
            this.wtcAppearance.Controls.Add(this.tabPageAppearanceTree);
            this.wtcAppearance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wtcAppearance.Location = new System.Drawing.Point(8, 8);
            this.wtcAppearance.Name = "wtcAppearance";
            this.wtcAppearance.SelectedIndex = 0;
            this.wtcAppearance.Size = new System.Drawing.Size(530, 549);
            this.wtcAppearance.TabIndex = 3;
            //
            // tabPageAppearanceTab
            //
            this.tabPageAppearanceTab.Controls.Add(this.gbTabIcon);
            this.tabPageAppearanceTab.Controls.Add(this.gpTabSize);
            this.tabPageAppearanceTab.Controls.Add(this.gpTabText);
            this.tabPageAppearanceTab.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceTab.Name = "tabPageAppearanceTab";
            this.tabPageAppearanceTab.Padding = new System.Windows.Forms.Padding(8);
            this.tabPageAppearanceTab.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceTab.TabIndex = 0;
            this.tabPageAppearanceTab.Text = "Tab";
            this.tabPageAppearanceTab.UseVisualStyleBackColor = true;
            //
            // gbTabIcon  (tab icon offset)
            //
            this.gbTabIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTabIcon.Controls.Add(this.lnTabIconOffsetX);
            this.gbTabIcon.Controls.Add(this.nudTabIconOffsetY);
            this.gbTabIcon.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbTabIcon.Location = new System.Drawing.Point(11, 465);
            this.gbTabIcon.Name = "gbTabIcon";
            this.gbTabIcon.Size = new System.Drawing.Size(500, 45);
            this.gbTabIcon.TabIndex = 2;
            this.gbTabIcon.TabStop = false;
            this.gbTabIcon.Text = "Tab Icon";
            // 
            // lnTabIconOffsetX
            // 
            this.lnTabIconOffsetX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabIconOffsetX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabIconOffsetX.LabelText = "Tab icon offset (X,Y)";
            this.lnTabIconOffsetX.Location = new System.Drawing.Point(22, 15);
            this.lnTabIconOffsetX.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lnTabIconOffsetX.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.lnTabIconOffsetX.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.lnTabIconOffsetX.Name = "lnTabIconOffsetX";
            this.lnTabIconOffsetX.NumericUpDownWidth = 64;
            this.lnTabIconOffsetX.Size = new System.Drawing.Size(388, 23);
            this.lnTabIconOffsetX.TabIndex = 4;
            this.lnTabIconOffsetX.Value = new decimal(new int[] {0, 0, 0, 0});
            // 
            // nudTabIconOffsetY
            // 
            this.nudTabIconOffsetY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTabIconOffsetY.Location = new System.Drawing.Point(416, 15);
            this.nudTabIconOffsetY.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.nudTabIconOffsetY.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.nudTabIconOffsetY.Name = "nudTabIconOffsetY";
            this.nudTabIconOffsetY.Size = new System.Drawing.Size(64, 27);
            this.nudTabIconOffsetY.TabIndex = 5;
            this.nudTabIconOffsetY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // gpTabSize
            //
            this.gpTabSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTabSize.Controls.Add(this.nudTabPaddingR);
            this.gpTabSize.Controls.Add(this.lnTabPadding);
            this.gpTabSize.Controls.Add(this.lnTabWidthMin);
            this.gpTabSize.Controls.Add(this.lnTabWidthMax);
            this.gpTabSize.Controls.Add(this.lnTabWidth);
            this.gpTabSize.Controls.Add(this.lnTabHeight);
            this.gpTabSize.Controls.Add(this.lcTabSizeMode);
            this.gpTabSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpTabSize.Location = new System.Drawing.Point(11, 11);
            this.gpTabSize.Name = "gpTabSize";
            this.gpTabSize.Size = new System.Drawing.Size(500, 136);
            this.gpTabSize.TabIndex = 0;
            this.gpTabSize.TabStop = false;
            this.gpTabSize.Text = "Tab Size";
            //
            // nudTabPaddingR
            //
            this.nudTabPaddingR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTabPaddingR.Location = new System.Drawing.Point(416, 101);
            this.nudTabPaddingR.Name = "nudTabPaddingR";
            this.nudTabPaddingR.Size = new System.Drawing.Size(64, 27);
            this.nudTabPaddingR.TabIndex = 6;
            this.nudTabPaddingR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lnTabPadding
            //
            this.lnTabPadding.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabPadding.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabPadding.CheckBox = true;
            this.lnTabPadding.Checked = true;
            this.lnTabPadding.LabelText = "Padding (Left, Right)";
            this.lnTabPadding.Location = new System.Drawing.Point(22, 101);
            this.lnTabPadding.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabPadding.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnTabPadding.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabPadding.Name = "lnTabPadding";
            this.lnTabPadding.NumericUpDownWidth = 64;
            this.lnTabPadding.Size = new System.Drawing.Size(388, 23);
            this.lnTabPadding.TabIndex = 5;
            this.lnTabPadding.Value = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabPadding.CheckedChanged += new System.EventHandler(this.lnTabPadding_CheckedChanged);
            //
            // lnTabWidthMin
            //
            this.lnTabWidthMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabWidthMin.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabWidthMin.LabelText = "Minimum";
            this.lnTabWidthMin.Location = new System.Drawing.Point(313, 60);
            this.lnTabWidthMin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabWidthMin.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnTabWidthMin.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabWidthMin.Name = "lnTabWidthMin";
            this.lnTabWidthMin.NumericUpDownWidth = 64;
            this.lnTabWidthMin.Size = new System.Drawing.Size(167, 23);
            this.lnTabWidthMin.TabIndex = 3;
            this.lnTabWidthMin.Value = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabWidthMin.ValueChanged += new System.EventHandler(this.lnTabWidthMaxMin_ValueChanged);
            //
            // lnTabWidthMax
            //
            this.lnTabWidthMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabWidthMax.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabWidthMax.LabelText = "Maximum";
            this.lnTabWidthMax.Location = new System.Drawing.Point(313, 29);
            this.lnTabWidthMax.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabWidthMax.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnTabWidthMax.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabWidthMax.Name = "lnTabWidthMax";
            this.lnTabWidthMax.NumericUpDownWidth = 64;
            this.lnTabWidthMax.Size = new System.Drawing.Size(167, 23);
            this.lnTabWidthMax.TabIndex = 1;
            this.lnTabWidthMax.Value = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabWidthMax.ValueChanged += new System.EventHandler(this.lnTabWidthMaxMin_ValueChanged);
            //
            // lnTabWidth
            //
            this.lnTabWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabWidth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabWidth.LabelText = "Fixed size";
            this.lnTabWidth.Location = new System.Drawing.Point(313, 29);
            this.lnTabWidth.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabWidth.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnTabWidth.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabWidth.Name = "lnTabWidth";
            this.lnTabWidth.NumericUpDownWidth = 64;
            this.lnTabWidth.Size = new System.Drawing.Size(167, 23);
            this.lnTabWidth.TabIndex = 2;
            this.lnTabWidth.Value = new decimal(new int[] {0, 0, 0, 0});
            //
            // lnTabHeight
            //
            this.lnTabHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabHeight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabHeight.LabelText = "Height";
            this.lnTabHeight.Location = new System.Drawing.Point(22, 60);
            this.lnTabHeight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabHeight.Maximum = new decimal(new int[] {100, 0, 0, 0});
            this.lnTabHeight.Minimum = new decimal(new int[] {0, 0, 0, 0});
            this.lnTabHeight.Name = "lnTabHeight";
            this.lnTabHeight.NumericUpDownWidth = 64;
            this.lnTabHeight.Size = new System.Drawing.Size(264, 23);
            this.lnTabHeight.TabIndex = 4;
            this.lnTabHeight.Value = new decimal(new int[] {0, 0, 0, 0});
            //
            // lcTabSizeMode
            //
            this.lcTabSizeMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lcTabSizeMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcTabSizeMode.ComboBoxWidth = 133;
            this.lcTabSizeMode.LabelText = "Width";
            this.lcTabSizeMode.Location = new System.Drawing.Point(22, 29);
            this.lcTabSizeMode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcTabSizeMode.Name = "lcTabSizeMode";
            this.lcTabSizeMode.Size = new System.Drawing.Size(264, 24);
            this.lcTabSizeMode.TabIndex = 0;
            this.lcTabSizeMode.UseStripeColor = true;
            this.lcTabSizeMode.SelectedIndexChanged += new System.EventHandler(this.lcTabSizeMode_SelectedIndexChanged);
            //
            // gpTabText
            //
            this.gpTabText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTabText.Controls.Add(this.gbActiveTabFontStyle);
            this.gpTabText.Controls.Add(this.gpTabTextClr);
            this.gpTabText.Controls.Add(this.nudTabTextOffsetY);
            this.gpTabText.Controls.Add(this.lnTabTextOffsetX);
            this.gpTabText.Controls.Add(this.btnTabTextDefault);
            this.gpTabText.Controls.Add(this.lcTabTextAlignment);
            this.gpTabText.Controls.Add(this.btnChooseTabFont);
            this.gpTabText.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpTabText.Location = new System.Drawing.Point(11, 153);
            this.gpTabText.Name = "gpTabText";
            this.gpTabText.Size = new System.Drawing.Size(500, 305);
            this.gpTabText.TabIndex = 1;
            this.gpTabText.TabStop = false;
            this.gpTabText.Text = "Tab Text";
            //
            // gbActiveTabFontStyle
            //
            this.gbActiveTabFontStyle.Controls.Add(this.cbcActiveTabFontStyle);
            this.gbActiveTabFontStyle.Location = new System.Drawing.Point(22, 74);
            this.gbActiveTabFontStyle.Name = "gbActiveTabFontStyle";
            this.gbActiveTabFontStyle.Size = new System.Drawing.Size(266, 120);
            this.gbActiveTabFontStyle.TabIndex = 2;
            this.gbActiveTabFontStyle.TabStop = false;
            this.gbActiveTabFontStyle.Text = "Active font style";
            // 
            // cbcActiveTabFontStyle
            // 
            this.cbcActiveTabFontStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbcActiveTabFontStyle.BackColor = System.Drawing.Color.White;
            this.cbcActiveTabFontStyle.Images = null;
            this.cbcActiveTabFontStyle.IntegralHeight = false;
            this.cbcActiveTabFontStyle.ItemHeight = 26;
            this.cbcActiveTabFontStyle.Location = new System.Drawing.Point(22, 22);
            this.cbcActiveTabFontStyle.Name = "cbcActiveTabFontStyle";
            this.cbcActiveTabFontStyle.Size = new System.Drawing.Size(230, 63);
            this.cbcActiveTabFontStyle.TabIndex = 0;
            //
            // gpTabTextClr
            //
            this.gpTabTextClr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTabTextClr.Controls.Add(this.cgTabShadowClr);
            this.gpTabTextClr.Controls.Add(this.btnInactTxtClr);
            this.gpTabTextClr.Controls.Add(this.btnActTxtClr);
            this.gpTabTextClr.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gpTabTextClr.Location = new System.Drawing.Point(308, 25);
            this.gpTabTextClr.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.gpTabTextClr.Name = "gpTabTextClr";
            this.gpTabTextClr.Size = new System.Drawing.Size(176, 194);
            this.gpTabTextClr.TabIndex = 3;
            this.gpTabTextClr.TabStop = false;
            this.gpTabTextClr.Text = "Color";
            // 
            // cgTabShadowClr
            // 
            this.cgTabShadowClr.Checked = true;
            this.cgTabShadowClr.Controls.Add(this.btnShadowIna);
            this.cgTabShadowClr.Controls.Add(this.btnShadowAct);
            this.cgTabShadowClr.Location = new System.Drawing.Point(14, 88);
            this.cgTabShadowClr.Name = "cgTabShadowClr";
            this.cgTabShadowClr.Size = new System.Drawing.Size(149, 93);
            this.cgTabShadowClr.TabIndex = 2;
            this.cgTabShadowClr.Text = "Shadow color";
            this.cgTabShadowClr.UseMnemonic = false;
            // 
            // btnShadowIna
            // 
            this.btnShadowIna.Dpi = 0;
            this.btnShadowIna.Location = new System.Drawing.Point(14, 60);
            this.btnShadowIna.Name = "btnShadowIna";
            this.btnShadowIna.Size = new System.Drawing.Size(120, 25);
            this.btnShadowIna.TabIndex = 1;
            this.btnShadowIna.Text = "Inactive";
            this.btnShadowIna.UseVisualStyleBackColor = true;
            // 
            // btnShadowAct
            // 
            this.btnShadowAct.Dpi = 0;
            this.btnShadowAct.Location = new System.Drawing.Point(14, 29);
            this.btnShadowAct.Name = "btnShadowAct";
            this.btnShadowAct.Size = new System.Drawing.Size(120, 25);
            this.btnShadowAct.TabIndex = 0;
            this.btnShadowAct.Text = "Active";
            this.btnShadowAct.UseVisualStyleBackColor = true;
            // 
            // btnInactTxtClr
            // 
            this.btnInactTxtClr.Dpi = 0;
            this.btnInactTxtClr.Location = new System.Drawing.Point(24, 57);
            this.btnInactTxtClr.Name = "btnInactTxtClr";
            this.btnInactTxtClr.Size = new System.Drawing.Size(120, 25);
            this.btnInactTxtClr.TabIndex = 1;
            this.btnInactTxtClr.Text = "Inactive";
            this.btnInactTxtClr.UseVisualStyleBackColor = true;
            // 
            // btnActTxtClr
            // 
            this.btnActTxtClr.Dpi = 0;
            this.btnActTxtClr.Location = new System.Drawing.Point(24, 26);
            this.btnActTxtClr.Name = "btnActTxtClr";
            this.btnActTxtClr.Size = new System.Drawing.Size(120, 25);
            this.btnActTxtClr.TabIndex = 0;
            this.btnActTxtClr.Text = "Active";
            this.btnActTxtClr.UseVisualStyleBackColor = true;
            //
            // nudTabTextOffsetY
            //
            this.nudTabTextOffsetY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTabTextOffsetY.Location = new System.Drawing.Point(416, 267);
            this.nudTabTextOffsetY.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.nudTabTextOffsetY.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.nudTabTextOffsetY.Name = "nudTabTextOffsetY";
            this.nudTabTextOffsetY.Size = new System.Drawing.Size(64, 27);
            this.nudTabTextOffsetY.TabIndex = 5;
            this.nudTabTextOffsetY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lnTabTextOffsetX
            //
            this.lnTabTextOffsetX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabTextOffsetX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabTextOffsetX.LabelText = "Tab text offset (X,Y)";
            this.lnTabTextOffsetX.Location = new System.Drawing.Point(22, 267);
            this.lnTabTextOffsetX.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lnTabTextOffsetX.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.lnTabTextOffsetX.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.lnTabTextOffsetX.Name = "lnTabTextOffsetX";
            this.lnTabTextOffsetX.NumericUpDownWidth = 64;
            this.lnTabTextOffsetX.Size = new System.Drawing.Size(388, 23);
            this.lnTabTextOffsetX.TabIndex = 4;
            this.lnTabTextOffsetX.Value = new decimal(new int[] {0, 0, 0, 0});
            //
            // btnTabTextDefault
            //
            this.btnTabTextDefault.Location = new System.Drawing.Point(188, 33);
            this.btnTabTextDefault.Name = "btnTabTextDefault";
            this.btnTabTextDefault.Size = new System.Drawing.Size(100, 25);
            this.btnTabTextDefault.TabIndex = 1;
            this.btnTabTextDefault.Text = "Default";
            this.btnTabTextDefault.UseVisualStyleBackColor = true;
            this.btnTabTextDefault.Click += new System.EventHandler(this.btnTabTextDefault_Click);
            //
            // lcTabTextAlignment
            //
            this.lcTabTextAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lcTabTextAlignment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lcTabTextAlignment.ComboBoxWidth = 200;
            this.lcTabTextAlignment.LabelText = "Alignment";
            this.lcTabTextAlignment.Location = new System.Drawing.Point(22, 236);
            this.lcTabTextAlignment.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcTabTextAlignment.Name = "lcTabTextAlignment";
            this.lcTabTextAlignment.Size = new System.Drawing.Size(458, 24);
            this.lcTabTextAlignment.TabIndex = 3;
            this.lcTabTextAlignment.UseStripeColor = true;
            //     
            // btnChooseTabFont
            //
            this.btnChooseTabFont.Location = new System.Drawing.Point(22, 33);
            this.btnChooseTabFont.Name = "btnChooseTabFont";
            this.btnChooseTabFont.Size = new System.Drawing.Size(160, 25);
            this.btnChooseTabFont.TabIndex = 0;
            this.btnChooseTabFont.Text = "Choose font...";
            this.btnChooseTabFont.UseVisualStyleBackColor = true;
            this.btnChooseTabFont.Click += new System.EventHandler(this.btnChooseTabFont_Click);
            //
            // tabPageAppearanceTabButtons
            // 
            this.tabPageAppearanceTabButtons.Controls.Add(this.gbTabLockImage);
            this.tabPageAppearanceTabButtons.Controls.Add(this.gbTabCloseButton);
            this.tabPageAppearanceTabButtons.Controls.Add(this.gpTabBackGround);
            this.tabPageAppearanceTabButtons.Location = new System.Drawing.Point(4, 29);
            this.tabPageAppearanceTabButtons.Name = "tabPageAppearanceTabButtons";
            this.tabPageAppearanceTabButtons.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearanceTabButtons.Size = new System.Drawing.Size(522, 516);
            this.tabPageAppearanceTabButtons.TabIndex = 2;
            this.tabPageAppearanceTabButtons.Text = "Tab skins";
            this.tabPageAppearanceTabButtons.UseVisualStyleBackColor = true;
            // 
            // gbTabLockImage
            //
            this.gbTabLockImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTabLockImage.Controls.Add(this.chbTabLockSkin);
            this.gbTabLockImage.Controls.Add(this.nudTabLockImageOffsetY);
            this.gbTabLockImage.Controls.Add(this.lnTabLockImageOffsetX);
            this.gbTabLockImage.Controls.Add(this.btnBrowseTabLockImage);
            this.gbTabLockImage.Controls.Add(this.tbTabLockImage);
            this.gbTabLockImage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbTabLockImage.Location = new System.Drawing.Point(11, 131);
            this.gbTabLockImage.Name = "gbTabLockImage";
            this.gbTabLockImage.Size = new System.Drawing.Size(500, 114);
            this.gbTabLockImage.TabIndex = 1;
            this.gbTabLockImage.TabStop = false;
            this.gbTabLockImage.Text = "Lock Icon";
            //
            // chbTabLockSkin
            //
            this.chbTabLockSkin.AutoSize = true;
            this.chbTabLockSkin.Checked = true;
            this.chbTabLockSkin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbTabLockSkin.Location = new System.Drawing.Point(22, 29);
            this.chbTabLockSkin.Name = "chbTabLockSkin";
            this.chbTabLockSkin.Size = new System.Drawing.Size(110, 24);
            this.chbTabLockSkin.TabIndex = 0;
            this.chbTabLockSkin.Text = "Image path:";
            this.chbTabLockSkin.UseVisualStyleBackColor = true;
            this.chbTabLockSkin.CheckedChanged += new System.EventHandler(this.chbTabLockImage_CheckedChanged);
            // 
            // nudTabLockImageOffsetY
            //
            this.nudTabLockImageOffsetY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nudTabLockImageOffsetY.Location = new System.Drawing.Point(416, 66);
            this.nudTabLockImageOffsetY.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.nudTabLockImageOffsetY.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.nudTabLockImageOffsetY.Name = "nudTabLockImageOffsetY";
            this.nudTabLockImageOffsetY.Size = new System.Drawing.Size(64, 27);
            this.nudTabLockImageOffsetY.TabIndex = 4;
            this.nudTabLockImageOffsetY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // lnTabLockImageOffsetX
            //
            this.lnTabLockImageOffsetX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnTabLockImageOffsetX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lnTabLockImageOffsetX.LabelText = "Lock icon offset (X,Y)";
            this.lnTabLockImageOffsetX.Location = new System.Drawing.Point(11, 66);
            this.lnTabLockImageOffsetX.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lnTabLockImageOffsetX.Maximum = new decimal(new int[] {16, 0, 0, 0});
            this.lnTabLockImageOffsetX.Minimum = new decimal(new int[] {16, 0, 0, -2147483648});
            this.lnTabLockImageOffsetX.Name = "lnTabLockImageOffsetX";
            this.lnTabLockImageOffsetX.NumericUpDownWidth = 64;
            this.lnTabLockImageOffsetX.Size = new System.Drawing.Size(399, 23);
            this.lnTabLockImageOffsetX.TabIndex = 3;
            this.lnTabLockImageOffsetX.Value = new decimal(new int[] {0, 0, 0, 0});
            // 
            // btnBrowseTabLockImage
            //
            this.btnBrowseTabLockImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        }
    }
}
