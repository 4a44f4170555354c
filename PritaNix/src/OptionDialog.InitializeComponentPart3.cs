/*
 * Sets layout, captions and handlers for the toolbar auto-hide panel and mouse-event binding tabs.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        private void InitializeComponentPart3() {
            //
            // panelItemToolbar
            //
            optionPanelItemToolbar.Controls.Add(gbShrinkToolbar);
            optionPanelItemToolbar.Location = new Point(180, 40);
            optionPanelItemToolbar.Name = "optionPanelItemToolbar";
            optionPanelItemToolbar.Padding = new Padding(8);
            optionPanelItemToolbar.Size = new Size(546, 565);

            //
            // gbTabbarPriority
            //
            this.gbTabbarPriority.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.gbTabbarPriority.Controls.Add(this.rbBottomTabbarPriority);
            this.gbTabbarPriority.Controls.Add(this.rbTopTabbarPriority);
            this.gbTabbarPriority.ForeColor = SystemColors.ControlText;
            this.gbTabbarPriority.Location = new Point(11, 100);
            this.gbTabbarPriority.Name = "gbTabbarPriority";
            this.gbTabbarPriority.Size = new Size(524, 82);
            this.gbTabbarPriority.TabIndex = 2;
            this.gbTabbarPriority.TabStop = false;
            this.gbTabbarPriority.Text = "tabbar Priority";
            //
            // rbBottomTabbarPriority
            //
            this.rbBottomTabbarPriority.AutoSize = true;
            this.rbBottomTabbarPriority.Location = new Point(22, 50);
            this.rbBottomTabbarPriority.Name = "rbBottomTabbarPriority";
            this.rbBottomTabbarPriority.Size = new Size(128, 24);
            this.rbBottomTabbarPriority.TabIndex = 1;
            this.rbBottomTabbarPriority.Text = "tabbar bottom";
            this.rbBottomTabbarPriority.UseVisualStyleBackColor = true;
            //
            // rbTopTabbarPriority
            //
            this.rbTopTabbarPriority.AutoSize = true;
            this.rbTopTabbarPriority.Checked = true;
            this.rbTopTabbarPriority.Location = new Point(22, 25);
            this.rbTopTabbarPriority.Name = "rbTopTabbarPriority";
            this.rbTopTabbarPriority.Size = new Size(105, 24);
            this.rbTopTabbarPriority.TabIndex = 0;
            this.rbTopTabbarPriority.TabStop = true;
            this.rbTopTabbarPriority.Text = "tab bar top";
            this.rbTopTabbarPriority.UseVisualStyleBackColor = true;
            //
            // lcNavigationButton
            //
            lcNavigationButton.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            lcNavigationButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lcNavigationButton.LabelText = "display navigation buttons in tab bar";
            lcNavigationButton.Location = new Point(11, 13);
            lcNavigationButton.Margin = new Padding(3, 5, 3, 5);
            lcNavigationButton.Name = "lcNavigationButton";
            lcNavigationButton.Size = new Size(524, 24);
            lcNavigationButton.TabIndex = 0;
            lcNavigationButton.UseStripeColor = true;
            //
            // cbcToolbarOptions
            //
            cbcToolbarOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbcToolbarOptions.Images = null;
            cbcToolbarOptions.IntegralHeight = false;
            cbcToolbarOptions.ItemHeight = 26;
            cbcToolbarOptions.Location = new Point(11, 44);
            cbcToolbarOptions.Name = "cbcToolbarOptions";
            cbcToolbarOptions.Size = new Size(524, 21);
            cbcToolbarOptions.TabIndex = 1;
            cbcToolbarOptions.ItemCheckedChanged += cbcToolbarOptions_ItemCheckedChanged;
            //
            // gbShrinkToolbar
            //
            gbShrinkToolbar.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            gbShrinkToolbar.Controls.Add(lnToolbarAutoExpandDelay);
            gbShrinkToolbar.Controls.Add(gbHidingToolbars);
            gbShrinkToolbar.Controls.Add(lnToolbarAutoHideDelay);
            gbShrinkToolbar.Controls.Add(cbcShrinkToolbarOpts);
            gbShrinkToolbar.ForeColor = SystemColors.ControlText;
            gbShrinkToolbar.Location = new Point(11, 196);
            gbShrinkToolbar.Name = "gbShrinkToolbar";
            gbShrinkToolbar.Padding = new Padding(8);
            gbShrinkToolbar.Size = new Size(524, 296);
            gbShrinkToolbar.TabIndex = 3;
            gbShrinkToolbar.TabStop = false;
            gbShrinkToolbar.Text = "Auto hide toolbars";
            //
            // lnToolbarAutoExpandDelay
            //
            lnToolbarAutoExpandDelay.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            lnToolbarAutoExpandDelay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lnToolbarAutoExpandDelay.LabelText = "Auto show delay time (msec)";
            lnToolbarAutoExpandDelay.Location = new Point(11, 261);
            lnToolbarAutoExpandDelay.Margin = new Padding(3, 4, 3, 4);
            lnToolbarAutoExpandDelay.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            lnToolbarAutoExpandDelay.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            lnToolbarAutoExpandDelay.Name = "lnToolbarAutoExpandDelay";
            lnToolbarAutoExpandDelay.NumericUpDownWidth = 72;
            lnToolbarAutoExpandDelay.Size = new Size(500, 23);
            lnToolbarAutoExpandDelay.TabIndex = 3;
            lnToolbarAutoExpandDelay.Value = new decimal(new int[] { 0, 0, 0, 0 });
            //
            // gbHidingToolbars
            //
            gbHidingToolbars.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            gbHidingToolbars.Controls.Add(cbcAutoShrinkOnSoleTab);
            gbHidingToolbars.Controls.Add(cbcAutoShrinkToolbars);
            gbHidingToolbars.Location = new Point(11, 19);
            gbHidingToolbars.Name = "gbHidingToolbars";
            gbHidingToolbars.Size = new Size(500, 135);
            gbHidingToolbars.TabIndex = 0;
            gbHidingToolbars.TabStop = false;
            //
            // cbcAutoShrinkOnSoleTab
            // 
            cbcAutoShrinkOnSoleTab.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbcAutoShrinkOnSoleTab.Images = null;
            cbcAutoShrinkOnSoleTab.IntegralHeight = false;
            cbcAutoShrinkOnSoleTab.ItemHeight = 26;
            cbcAutoShrinkOnSoleTab.Location = new Point(206, 19);
            cbcAutoShrinkOnSoleTab.Name = "cbcAutoShrinkOnSoleTab";
            cbcAutoShrinkOnSoleTab.Size = new Size(264, 21);
            cbcAutoShrinkOnSoleTab.TabIndex = 1;
            cbcAutoShrinkOnSoleTab.UseAlternateColor = true;
            //
            // cbcAutoShrinkToolbars
            //
            cbcAutoShrinkToolbars.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbcAutoShrinkToolbars.Images = null;
            cbcAutoShrinkToolbars.IntegralHeight = false;
            cbcAutoShrinkToolbars.ItemHeight = 26;
            cbcAutoShrinkToolbars.Location = new Point(11, 19);
            cbcAutoShrinkToolbars.Name = "cbcAutoShrinkToolbars";
            cbcAutoShrinkToolbars.Size = new Size(195, 84);
            cbcAutoShrinkToolbars.TabIndex = 0;
            cbcAutoShrinkToolbars.UseAlternateColor = true;
            cbcAutoShrinkToolbars.ItemCheckedChanged += cbcAutoShrinkToolbars_ItemCheckedChanged;
            //
            // lnToolbarAutoHideDelay
            //
            lnToolbarAutoHideDelay.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            lnToolbarAutoHideDelay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lnToolbarAutoHideDelay.LabelText = "Auto hide delay time (msec)";
            lnToolbarAutoHideDelay.Location = new Point(11, 230);
            lnToolbarAutoHideDelay.Margin = new Padding(3, 4, 3, 4);
            lnToolbarAutoHideDelay.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            lnToolbarAutoHideDelay.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            lnToolbarAutoHideDelay.Name = "lnToolbarAutoHideDelay";
            lnToolbarAutoHideDelay.NumericUpDownWidth = 72;
            lnToolbarAutoHideDelay.Size = new Size(500, 23);
            lnToolbarAutoHideDelay.TabIndex = 2;
            lnToolbarAutoHideDelay.Value = new decimal(new int[] { 0, 0, 0, 0 });
            //
            // cbcShrinkToolbarOpts
            //
            cbcShrinkToolbarOpts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbcShrinkToolbarOpts.Images = null;
            cbcShrinkToolbarOpts.IntegralHeight = false;
            cbcShrinkToolbarOpts.ItemHeight = 26;
            cbcShrinkToolbarOpts.Location = new Point(11, 160);
            cbcShrinkToolbarOpts.Name = "cbcShrinkToolbarOpts";
            cbcShrinkToolbarOpts.Size = new Size(500, 21);
            cbcShrinkToolbarOpts.TabIndex = 1;
            // 
            // optionPanelItemMouse
            // 
            this.optionPanelItemMouse.Controls.Add(this.wtcEvents);
            this.optionPanelItemMouse.Location = new Point(180, 40);
            this.optionPanelItemMouse.Name = "optionPanelItemMouse";
            this.optionPanelItemMouse.Padding = new Padding(8);
            this.optionPanelItemMouse.Size = new Size(546, 565);

            // 
            // wtcEvents
            // 
            this.wtcEvents.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.wtcEvents.Controls.Add(this.tpInteractiveEvents);
            this.wtcEvents.Controls.Add(this.tpEvents);
            this.wtcEvents.Location = new Point(8, 8);
            this.wtcEvents.Name = "wtcEvents";
            this.wtcEvents.SelectedIndex = 0;
            this.wtcEvents.Size = new Size(530, 549);
            this.wtcEvents.TabIndex = 0;
            // 
            // tpInteractiveEvents
            // 
            this.tpInteractiveEvents.Controls.Add(this.lblInteractiveEventExpl);
            this.tpInteractiveEvents.Controls.Add(this.tlpEventModKeys);
            this.tpInteractiveEvents.Controls.Add(this.tlpInteractiveEvent);
            this.tpInteractiveEvents.Location = new Point(4, 29);
            this.tpInteractiveEvents.Name = "tpInteractiveEvents";
            this.tpInteractiveEvents.Padding = new Padding(3);
            this.tpInteractiveEvents.Size = new Size(522, 516);
            this.tpInteractiveEvents.TabIndex = 0;
            this.tpInteractiveEvents.Text = "Interactive";
            this.tpInteractiveEvents.UseVisualStyleBackColor = true;
            //
            // lblInteractiveEventExpl
            //
            this.lblInteractiveEventExpl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblInteractiveEventExpl.Location = new Point(6, 8);
            this.lblInteractiveEventExpl.Name = "lblInteractiveEventExpl";
            this.lblInteractiveEventExpl.Size = new Size(504, 35);
            this.lblInteractiveEventExpl.TabIndex = 3;
            this.lblInteractiveEventExpl.Text = "Chosse tab && tabbar mouse click actions.\r\nYou can bind a command to an event.";
            // 
            // tlpEventModKeys
            // 
            this.tlpEventModKeys.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tlpEventModKeys.ColumnCount = 3;
            this.tlpEventModKeys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tlpEventModKeys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tlpEventModKeys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tlpEventModKeys.Controls.Add(this.chbEventModkeyCtrl, 0, 0);
            this.tlpEventModKeys.Controls.Add(this.chbEventModkeyAlt, 2, 0);
            this.tlpEventModKeys.Controls.Add(this.chbEventModkeyShft, 1, 0);
            this.tlpEventModKeys.Location = new Point(0, 49);
            this.tlpEventModKeys.Name = "tlpEventModKeys";
            this.tlpEventModKeys.RowCount = 1;
            this.tlpEventModKeys.RowStyles.Add(new RowStyle());
            this.tlpEventModKeys.Size = new Size(482, 28);
            this.tlpEventModKeys.TabIndex = 0;
            // 
            // chbEventModkeyCtrl
            // 
            this.chbEventModkeyCtrl.Appearance = Appearance.Button;
            this.chbEventModkeyCtrl.Dock = DockStyle.Fill;
            this.chbEventModkeyCtrl.FlatAppearance.BorderColor = Color.FromArgb(60, 127, 177);
            this.chbEventModkeyCtrl.FlatAppearance.CheckedBackColor = Color.FromArgb(194, 228, 246);
            this.chbEventModkeyCtrl.FlatAppearance.MouseDownBackColor = Color.FromArgb(166, 199, 217);
            this.chbEventModkeyCtrl.FlatAppearance.MouseOverBackColor = Color.FromArgb(228, 244, 253);
            this.chbEventModkeyCtrl.FlatStyle = FlatStyle.Flat;
            this.chbEventModkeyCtrl.ForeColor = SystemColors.GrayText;
            this.chbEventModkeyCtrl.Location = new Point(6, 3);
            this.chbEventModkeyCtrl.Margin = new Padding(6, 3, 3, 3);
            this.chbEventModkeyCtrl.Name = "chbEventModkeyCtrl";
            this.chbEventModkeyCtrl.Size = new Size(151, 23);
            this.chbEventModkeyCtrl.TabIndex = 0;
            this.chbEventModkeyCtrl.Text = "Ctrl";
            this.chbEventModkeyCtrl.TextAlign = ContentAlignment.MiddleCenter;
            this.chbEventModkeyCtrl.UseVisualStyleBackColor = true;
            this.chbEventModkeyCtrl.CheckedChanged += this.chbEventModkeys_CheckedChanged;
            // 
            // chbEventModkeyAlt
            // 
            this.chbEventModkeyAlt.Appearance = Appearance.Button;
            this.chbEventModkeyAlt.Dock = DockStyle.Fill;
            this.chbEventModkeyAlt.FlatAppearance.BorderColor = Color.FromArgb(60, 127, 177);
            this.chbEventModkeyAlt.FlatAppearance.CheckedBackColor = Color.FromArgb(194, 228, 246);
            this.chbEventModkeyAlt.FlatAppearance.MouseDownBackColor = Color.FromArgb(166, 199, 217);
            this.chbEventModkeyAlt.FlatAppearance.MouseOverBackColor = Color.FromArgb(228, 244, 253);
            this.chbEventModkeyAlt.FlatStyle = FlatStyle.Flat;
            this.chbEventModkeyAlt.ForeColor = SystemColors.GrayText;
            this.chbEventModkeyAlt.Location = new Point(326, 3);
            this.chbEventModkeyAlt.Margin = new Padding(6, 3, 3, 3);
            this.chbEventModkeyAlt.Name = "chbEventModkeyAlt";
            this.chbEventModkeyAlt.Size = new Size(153, 23);
            this.chbEventModkeyAlt.TabIndex = 2;
            this.chbEventModkeyAlt.Text = "Alt";
            this.chbEventModkeyAlt.TextAlign = ContentAlignment.MiddleCenter;
            this.chbEventModkeyAlt.UseVisualStyleBackColor = true;
            this.chbEventModkeyAlt.CheckedChanged += this.chbEventModkeys_CheckedChanged;
            // 
            // chbEventModkeyShft
            // 
            this.chbEventModkeyShft.Appearance = Appearance.Button;
            this.chbEventModkeyShft.Dock = DockStyle.Fill;
            this.chbEventModkeyShft.FlatAppearance.BorderColor = Color.FromArgb(60, 127, 177);
            this.chbEventModkeyShft.FlatAppearance.CheckedBackColor = Color.FromArgb(194, 228, 246);
            this.chbEventModkeyShft.FlatAppearance.MouseDownBackColor = Color.FromArgb(166, 199, 217);
            this.chbEventModkeyShft.FlatAppearance.MouseOverBackColor = Color.FromArgb(228, 244, 253);
            this.chbEventModkeyShft.FlatStyle = FlatStyle.Flat;
            this.chbEventModkeyShft.ForeColor = SystemColors.GrayText;
            this.chbEventModkeyShft.Location = new Point(166, 3);
            this.chbEventModkeyShft.Margin = new Padding(6, 3, 3, 3);
            this.chbEventModkeyShft.Name = "chbEventModkeyShft";
            this.chbEventModkeyShft.Size = new Size(151, 23);
            this.chbEventModkeyShft.TabIndex = 1;
            this.chbEventModkeyShft.Text = "Shift";
            this.chbEventModkeyShft.TextAlign = ContentAlignment.MiddleCenter;
            this.chbEventModkeyShft.UseVisualStyleBackColor = true;
            this.chbEventModkeyShft.CheckedChanged += this.chbEventModkeys_CheckedChanged;
            // 
            // tlpInteractiveEvent
            // 
            this.tlpInteractiveEvent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tlpInteractiveEvent.AutoScroll = true;
            this.tlpInteractiveEvent.ColumnCount = 1;
            this.tlpInteractiveEvent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpInteractiveEvent.Controls.Add(this.gbEventTab, 0, 0);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventView, 0, 1);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventTree, 0, 2);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventAddressbar, 0, 3);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventCommand, 0, 4);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventWindow, 0, 5);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventGroupMenu, 0, 6);
            this.tlpInteractiveEvent.Controls.Add(this.gbEventSubFolderMenu, 0, 7);

            this.tlpInteractiveEvent.Location = new Point(3, 81);
            this.tlpInteractiveEvent.Name = "tlpInteractiveEvent";
            this.tlpInteractiveEvent.Padding = new Padding(0, 0, 8, 0);
            this.tlpInteractiveEvent.RowCount = 9;
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle());
            this.tlpInteractiveEvent.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpInteractiveEvent.Size = new Size(507, 415);
            this.tlpInteractiveEvent.TabIndex = 1;
            // 
            // gbEventTab
            // 
            this.gbEventTab.Controls.Add(this.tlpEventTab);
            this.gbEventTab.Dock = DockStyle.Fill;
            this.gbEventTab.ForeColor = SystemColors.ControlText;
            this.gbEventTab.Location = new Point(3, 6);
            this.gbEventTab.Margin = new Padding(3, 6, 3, 6);
            this.gbEventTab.Name = "gbEventTab";
            this.gbEventTab.Padding = new Padding(9, 7, 3, 3);
            this.gbEventTab.Size = new Size(472, 282);
            this.gbEventTab.TabIndex = 36;
            this.gbEventTab.TabStop = false;
            this.gbEventTab.Text = "Tab and TabBar";
            // 
            // tlpEventTab
            // 
            this.tlpEventTab.ColumnCount = 2;
            this.tlpEventTab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEventTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEventTab.Controls.Add(this.lcTabPlusButtonClick, 0, 7);
            this.tlpEventTab.Controls.Add(this.lcTabBarRightClick, 0, 6);
            this.tlpEventTab.Controls.Add(this.lcTabBarMiddleClick, 0, 5);
            this.tlpEventTab.Controls.Add(this.lcTabBarDoubleClick, 0, 4);
            this.tlpEventTab.Controls.Add(this.lcTabRightClick, 0, 3);
            this.tlpEventTab.Controls.Add(this.lcTabMiddleClick, 0, 2);
            this.tlpEventTab.Controls.Add(this.lcTabDoubleClick, 0, 1);
            this.tlpEventTab.Controls.Add(this.lcTabClick, 0, 0);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent00, 1, 0);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent01, 1, 1);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent03, 1, 3);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent04, 1, 4);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent05, 1, 5);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent06, 1, 6);
            this.tlpEventTab.Controls.Add(this.btnAddUserEvent02, 1, 2);
            this.tlpEventTab.Controls.Add(this.btnAddUserEventPlusBtn, 1, 7);
            this.tlpEventTab.Dock = DockStyle.Fill;
            this.tlpEventTab.Location = new Point(9, 27);
            this.tlpEventTab.Name = "tlpEventTab";
            this.tlpEventTab.RowCount = 8;
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.RowStyles.Add(new RowStyle());
            this.tlpEventTab.Size = new Size(460, 252);
            this.tlpEventTab.TabIndex = 0;
            // 
            // lcTabPlusButtonClick
            // 
            this.lcTabPlusButtonClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabPlusButtonClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabPlusButtonClick.ComboBoxWidth = 200;
            this.lcTabPlusButtonClick.LabelText = "tab plus btn click";
            this.lcTabPlusButtonClick.Location = new Point(3, 221);
            this.lcTabPlusButtonClick.Margin = new Padding(3, 4, 3, 4);
            this.lcTabPlusButtonClick.Name = "lcTabPlusButtonClick";
            this.lcTabPlusButtonClick.Size = new Size(422, 24);
            this.lcTabPlusButtonClick.TabIndex = 14;
            // 
            // lcTabBarRightClick
            // 
            this.lcTabBarRightClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabBarRightClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabBarRightClick.ComboBoxWidth = 200;
            this.lcTabBarRightClick.LabelText = "tab bar right click";
            this.lcTabBarRightClick.Location = new Point(3, 190);
            this.lcTabBarRightClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabBarRightClick.Name = "lcTabBarRightClick";
            this.lcTabBarRightClick.Size = new Size(422, 24);
            this.lcTabBarRightClick.TabIndex = 12;
            this.lcTabBarRightClick.UseStripeColor = true;
            // 
            // lcTabBarMiddleClick
            // 
            this.lcTabBarMiddleClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabBarMiddleClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabBarMiddleClick.ComboBoxWidth = 200;
            this.lcTabBarMiddleClick.LabelText = "tab bar middle click";
            this.lcTabBarMiddleClick.Location = new Point(3, 159);
            this.lcTabBarMiddleClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabBarMiddleClick.Name = "lcTabBarMiddleClick";
            this.lcTabBarMiddleClick.Size = new Size(422, 24);
            this.lcTabBarMiddleClick.TabIndex = 10;
            // 
            // lcTabBarDoubleClick
            // 
            this.lcTabBarDoubleClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabBarDoubleClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabBarDoubleClick.ComboBoxWidth = 200;
            this.lcTabBarDoubleClick.LabelText = "tab bar double click";
            this.lcTabBarDoubleClick.Location = new Point(3, 128);
            this.lcTabBarDoubleClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabBarDoubleClick.Name = "lcTabBarDoubleClick";
            this.lcTabBarDoubleClick.Size = new Size(422, 24);
            this.lcTabBarDoubleClick.TabIndex = 8;
            this.lcTabBarDoubleClick.UseStripeColor = true;
            // 
            // lcTabRightClick
            // 
            this.lcTabRightClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabRightClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabRightClick.ComboBoxWidth = 200;
            this.lcTabRightClick.LabelText = "tab right click";
            this.lcTabRightClick.Location = new Point(3, 97);
            this.lcTabRightClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabRightClick.Name = "lcTabRightClick";
            this.lcTabRightClick.Size = new Size(422, 24);
            this.lcTabRightClick.TabIndex = 6;
            // 
            // lcTabMiddleClick
            // 
            this.lcTabMiddleClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabMiddleClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabMiddleClick.ComboBoxWidth = 200;
            this.lcTabMiddleClick.LabelText = "tab middle click";
            this.lcTabMiddleClick.Location = new Point(3, 66);
            this.lcTabMiddleClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabMiddleClick.Name = "lcTabMiddleClick";
            this.lcTabMiddleClick.Size = new Size(422, 24);
            this.lcTabMiddleClick.TabIndex = 4;
            this.lcTabMiddleClick.UseStripeColor = true;
            // 
            // lcTabDoubleClick
            // 
            this.lcTabDoubleClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabDoubleClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabDoubleClick.ComboBoxWidth = 200;
            this.lcTabDoubleClick.LabelText = "tab double click";
            this.lcTabDoubleClick.Location = new Point(3, 35);
            this.lcTabDoubleClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabDoubleClick.Name = "lcTabDoubleClick";
            this.lcTabDoubleClick.Size = new Size(422, 24);
            this.lcTabDoubleClick.TabIndex = 2;
            // 
            // lcTabClick
            // 
            this.lcTabClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTabClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTabClick.ComboBoxWidth = 200;
            this.lcTabClick.LabelText = "tab click";
            this.lcTabClick.Location = new Point(3, 4);
            this.lcTabClick.Margin = new Padding(3, 4, 3, 3);
            this.lcTabClick.Name = "lcTabClick";
            this.lcTabClick.Size = new Size(422, 24);
            this.lcTabClick.TabIndex = 0;
            this.lcTabClick.UseStripeColor = true;
            // 
            // btnAddUserEvent00
            // 
            this.btnAddUserEvent00.Location = new Point(431, 3);
            this.btnAddUserEvent00.Name = "btnAddUserEvent00";
            this.btnAddUserEvent00.Size = new Size(24, 24);
            this.btnAddUserEvent00.TabIndex = 1;
            this.btnAddUserEvent00.UseVisualStyleBackColor = true;
            this.btnAddUserEvent00.Visible = false;
            // 
            // btnAddUserEvent01
            // 
            this.btnAddUserEvent01.Location = new Point(431, 34);
            this.btnAddUserEvent01.Name = "btnAddUserEvent01";
            this.btnAddUserEvent01.Size = new Size(24, 24);
            this.btnAddUserEvent01.TabIndex = 3;
            this.btnAddUserEvent01.UseVisualStyleBackColor = true;
            this.btnAddUserEvent01.Visible = false;
            // 
            // btnAddUserEvent03
            // 
            this.btnAddUserEvent03.Location = new Point(431, 96);
            this.btnAddUserEvent03.Name = "btnAddUserEvent03";
            this.btnAddUserEvent03.Size = new Size(24, 24);
            this.btnAddUserEvent03.TabIndex = 7;
            this.btnAddUserEvent03.UseVisualStyleBackColor = true;
            this.btnAddUserEvent03.Visible = false;
            // 
            // btnAddUserEvent04
            // 
            this.btnAddUserEvent04.Location = new Point(431, 127);
            this.btnAddUserEvent04.Name = "btnAddUserEvent04";
            this.btnAddUserEvent04.Size = new Size(24, 24);
            this.btnAddUserEvent04.TabIndex = 9;
            this.btnAddUserEvent04.UseVisualStyleBackColor = true;
            this.btnAddUserEvent04.Visible = false;
            // 
            // btnAddUserEvent05
            // 
            this.btnAddUserEvent05.Location = new Point(431, 158);
            this.btnAddUserEvent05.Name = "btnAddUserEvent05";
            this.btnAddUserEvent05.Size = new Size(24, 24);
            this.btnAddUserEvent05.TabIndex = 11;
            this.btnAddUserEvent05.UseVisualStyleBackColor = true;
            this.btnAddUserEvent05.Visible = false;
            // 
            // btnAddUserEvent06
            // 
            this.btnAddUserEvent06.Location = new Point(431, 189);
            this.btnAddUserEvent06.Name = "btnAddUserEvent06";
            this.btnAddUserEvent06.Size = new Size(24, 24);
            this.btnAddUserEvent06.TabIndex = 13;
            this.btnAddUserEvent06.UseVisualStyleBackColor = true;
            this.btnAddUserEvent06.Visible = false;
            // 
            // btnAddUserEvent02
            // 
            this.btnAddUserEvent02.Location = new Point(431, 65);
            this.btnAddUserEvent02.Name = "btnAddUserEvent02";
            this.btnAddUserEvent02.Size = new Size(24, 24);
            this.btnAddUserEvent02.TabIndex = 5;
            this.btnAddUserEvent02.UseVisualStyleBackColor = true;
            this.btnAddUserEvent02.Visible = false;
            // 
            // btnAddUserEventPlusBtn
            // 
            this.btnAddUserEventPlusBtn.Location = new Point(431, 220);
            this.btnAddUserEventPlusBtn.Name = "btnAddUserEventPlusBtn";
            this.btnAddUserEventPlusBtn.Size = new Size(24, 24);
            this.btnAddUserEventPlusBtn.TabIndex = 15;
            this.btnAddUserEventPlusBtn.UseVisualStyleBackColor = true;
            this.btnAddUserEventPlusBtn.Visible = false;
            // 
            // gbEventView
            // 
            this.gbEventView.Controls.Add(this.tlpEventView);
            this.gbEventView.Dock = DockStyle.Fill;
            this.gbEventView.ForeColor = SystemColors.ControlText;
            this.gbEventView.Location = new Point(3, 300);
            this.gbEventView.Margin = new Padding(3, 6, 3, 6);
            this.gbEventView.Name = "gbEventView";
            this.gbEventView.Padding = new Padding(9, 7, 3, 3);
            this.gbEventView.Size = new Size(472, 250);
            this.gbEventView.TabIndex = 37;
            this.gbEventView.TabStop = false;
            this.gbEventView.Text = "Folder View";
            // 
            // tlpEventView
            // 
            this.tlpEventView.ColumnCount = 2;
            this.tlpEventView.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEventView.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEventView.Controls.Add(this.lcViewIconDoubleClick, 0, 0);
            this.tlpEventView.Controls.Add(this.btnAddUserEventFolderView00, 1, 0);
            this.tlpEventView.Controls.Add(this.lcViewIconMiddleClicked, 0, 1);
            this.tlpEventView.Controls.Add(this.btnAddUserEventFolderView01, 1, 1);
            this.tlpEventView.Controls.Add(this.chbEventIncludeSelViewMdlClick, 0, 2);
            this.tlpEventView.Controls.Add(this.lcViewFileIconMiddleClicked, 0, 3);
            this.tlpEventView.Controls.Add(this.btnAddEventToFileIconMiddleClicked, 1, 3);
            this.tlpEventView.Controls.Add(this.lcViewEnterKey, 0, 4);
            this.tlpEventView.Controls.Add(this.btnAddUserEventFolderView03, 1, 4);
            this.tlpEventView.Controls.Add(this.lcViewDoubleClicked, 0, 5);
            this.tlpEventView.Controls.Add(this.btnAddUserEventFolderViewEnter, 1, 5);
            this.tlpEventView.Controls.Add(this.lcViewMiddleClicked, 0, 6);
            this.tlpEventView.Controls.Add(this.btnAddUserEventFolderView02, 1, 6);
            this.tlpEventView.Dock = DockStyle.Fill;
            this.tlpEventView.Location = new Point(9, 27);
            this.tlpEventView.Name = "tlpEventView";
            this.tlpEventView.RowCount = 7;
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.RowStyles.Add(new RowStyle());
            this.tlpEventView.Size = new Size(460, 220);
            this.tlpEventView.TabIndex = 0;
            // 
            // lcViewIconDoubleClick
            // 
            this.lcViewIconDoubleClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewIconDoubleClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewIconDoubleClick.ComboBoxWidth = 200;
            this.lcViewIconDoubleClick.LabelText = "Folder icon double clicked:";
            this.lcViewIconDoubleClick.Location = new Point(3, 4);
            this.lcViewIconDoubleClick.Margin = new Padding(3, 4, 3, 3);
            this.lcViewIconDoubleClick.Name = "lcViewIconDoubleClick";
            this.lcViewIconDoubleClick.Size = new Size(422, 24);
            this.lcViewIconDoubleClick.TabIndex = 0;
            // 
            // btnAddUserEventFolderView00
            // 
            this.btnAddUserEventFolderView00.Location = new Point(431, 3);
            this.btnAddUserEventFolderView00.Name = "btnAddUserEventFolderView00";
            this.btnAddUserEventFolderView00.Size = new Size(24, 24);
            this.btnAddUserEventFolderView00.TabIndex = 1;
            this.btnAddUserEventFolderView00.UseVisualStyleBackColor = true;
            this.btnAddUserEventFolderView00.Visible = false;
            // 
            // lcViewIconMiddleClicked
            // 
            this.lcViewIconMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewIconMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewIconMiddleClicked.ComboBoxWidth = 200;
            this.lcViewIconMiddleClicked.LabelText = "Folder icon middle clicked:";
            this.lcViewIconMiddleClicked.Location = new Point(3, 35);
            this.lcViewIconMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcViewIconMiddleClicked.Name = "lcViewIconMiddleClicked";
            this.lcViewIconMiddleClicked.Size = new Size(422, 24);
            this.lcViewIconMiddleClicked.TabIndex = 2;
            this.lcViewIconMiddleClicked.UseStripeColor = true;
            // 
            // btnAddUserEventFolderView01
            // 
            this.btnAddUserEventFolderView01.Location = new Point(431, 34);
            this.btnAddUserEventFolderView01.Name = "btnAddUserEventFolderView01";
            this.btnAddUserEventFolderView01.Size = new Size(24, 24);
            this.btnAddUserEventFolderView01.TabIndex = 3;
            this.btnAddUserEventFolderView01.UseVisualStyleBackColor = true;
            this.btnAddUserEventFolderView01.Visible = false;
            // 
            // chbEventIncludeSelViewMdlClick
            // 
            this.chbEventIncludeSelViewMdlClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.chbEventIncludeSelViewMdlClick.Location = new Point(24, 66);
            this.chbEventIncludeSelViewMdlClick.Margin = new Padding(24, 4, 3, 3);
            this.chbEventIncludeSelViewMdlClick.Name = "chbEventIncludeSelViewMdlClick";
            this.chbEventIncludeSelViewMdlClick.Size = new Size(401, 23);
            this.chbEventIncludeSelViewMdlClick.TabIndex = 4;
            this.chbEventIncludeSelViewMdlClick.Text = "Include selected items in addition";
            this.chbEventIncludeSelViewMdlClick.UseVisualStyleBackColor = true;
            // 
            // lcViewFileIconMiddleClicked
            // 
            this.lcViewFileIconMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewFileIconMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewFileIconMiddleClicked.ComboBoxWidth = 200;
            this.lcViewFileIconMiddleClicked.LabelText = "File icon middle clicked:";
            this.lcViewFileIconMiddleClicked.Location = new Point(3, 96);
            this.lcViewFileIconMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcViewFileIconMiddleClicked.Name = "lcViewFileIconMiddleClicked";
            this.lcViewFileIconMiddleClicked.Size = new Size(422, 24);
            this.lcViewFileIconMiddleClicked.TabIndex = 5;
            this.lcViewFileIconMiddleClicked.UseStripeColor = true;
            // 
            // btnAddEventToFileIconMiddleClicked
            // 
            this.btnAddEventToFileIconMiddleClicked.Location = new Point(431, 95);
            this.btnAddEventToFileIconMiddleClicked.Name = "btnAddEventToFileIconMiddleClicked";
            this.btnAddEventToFileIconMiddleClicked.Size = new Size(24, 24);
            this.btnAddEventToFileIconMiddleClicked.TabIndex = 6;
            this.btnAddEventToFileIconMiddleClicked.UseVisualStyleBackColor = true;
            this.btnAddEventToFileIconMiddleClicked.Visible = false;
            // 
            // lcViewEnterKey
            // 
            this.lcViewEnterKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewEnterKey.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewEnterKey.ComboBoxWidth = 200;
            this.lcViewEnterKey.LabelText = "Folder icon Enter key";
            this.lcViewEnterKey.Location = new Point(3, 128);
            this.lcViewEnterKey.Margin = new Padding(3, 5, 3, 3);
            this.lcViewEnterKey.Name = "lcViewEnterKey";
            this.lcViewEnterKey.Size = new Size(422, 24);
            this.lcViewEnterKey.TabIndex = 7;
            // 
            // btnAddUserEventFolderView03
            // 
            this.btnAddUserEventFolderView03.Location = new Point(431, 126);
            this.btnAddUserEventFolderView03.Name = "btnAddUserEventFolderView03";
            this.btnAddUserEventFolderView03.Size = new Size(24, 24);
            this.btnAddUserEventFolderView03.TabIndex = 8;
            this.btnAddUserEventFolderView03.UseVisualStyleBackColor = true;
            this.btnAddUserEventFolderView03.Visible = false;
            // 
            // lcViewDoubleClicked
            // 
            this.lcViewDoubleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewDoubleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewDoubleClicked.ComboBoxWidth = 200;
            this.lcViewDoubleClicked.LabelText = "view double clicked";
            this.lcViewDoubleClicked.Location = new Point(3, 159);
            this.lcViewDoubleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcViewDoubleClicked.Name = "lcViewDoubleClicked";
            this.lcViewDoubleClicked.Size = new Size(422, 24);
            this.lcViewDoubleClicked.TabIndex = 9;
            this.lcViewDoubleClicked.UseStripeColor = true;
            // 
            // btnAddUserEventFolderViewEnter
            // 
            this.btnAddUserEventFolderViewEnter.Location = new Point(431, 158);
            this.btnAddUserEventFolderViewEnter.Name = "btnAddUserEventFolderViewEnter";
            this.btnAddUserEventFolderViewEnter.Size = new Size(24, 24);
            this.btnAddUserEventFolderViewEnter.TabIndex = 10;
            this.btnAddUserEventFolderViewEnter.UseVisualStyleBackColor = true;
            this.btnAddUserEventFolderViewEnter.Visible = false;
            // 
            // lcViewMiddleClicked
            // 
            this.lcViewMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcViewMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcViewMiddleClicked.ComboBoxWidth = 200;
            this.lcViewMiddleClicked.LabelText = "view middle clicked";
            this.lcViewMiddleClicked.Location = new Point(3, 190);
            this.lcViewMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcViewMiddleClicked.Name = "lcViewMiddleClicked";
            this.lcViewMiddleClicked.Size = new Size(422, 24);
            this.lcViewMiddleClicked.TabIndex = 11;
            // 
            // btnAddUserEventFolderView02
            // 
            this.btnAddUserEventFolderView02.Location = new Point(431, 189);
            this.btnAddUserEventFolderView02.Name = "btnAddUserEventFolderView02";
            this.btnAddUserEventFolderView02.Size = new Size(24, 24);
            this.btnAddUserEventFolderView02.TabIndex = 12;
            this.btnAddUserEventFolderView02.UseVisualStyleBackColor = true;
            this.btnAddUserEventFolderView02.Visible = false;
            // 
            // gbEventTree
            // 
            this.gbEventTree.Controls.Add(this.tlpEvetnTree);
            this.gbEventTree.Dock = DockStyle.Fill;
            this.gbEventTree.ForeColor = SystemColors.ControlText;
            this.gbEventTree.Location = new Point(3, 562);
            this.gbEventTree.Margin = new Padding(3, 6, 3, 6);
            this.gbEventTree.Name = "gbEventTree";
            this.gbEventTree.Padding = new Padding(9, 7, 3, 3);
            this.gbEventTree.Size = new Size(472, 122);
            this.gbEventTree.TabIndex = 38;
            this.gbEventTree.TabStop = false;
            this.gbEventTree.Text = "Tree";
            // 
            // tlpEvetnTree
            // 
            this.tlpEvetnTree.ColumnCount = 2;
            this.tlpEvetnTree.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEvetnTree.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEvetnTree.Controls.Add(this.lcTreeEnterKeyDown, 0, 2);
            this.tlpEvetnTree.Controls.Add(this.lcTreeMiddleClicked, 0, 1);
            this.tlpEvetnTree.Controls.Add(this.lcTreeClicked, 0, 0);
            this.tlpEvetnTree.Controls.Add(this.btnAddUserEvent07, 1, 0);
            this.tlpEvetnTree.Controls.Add(this.btnAddUserEvent08, 1, 1);
            this.tlpEvetnTree.Controls.Add(this.btnAddUserEvent09, 1, 2);
            this.tlpEvetnTree.Dock = DockStyle.Fill;
            this.tlpEvetnTree.Location = new Point(9, 27);
            this.tlpEvetnTree.Name = "tlpEvetnTree";
            this.tlpEvetnTree.RowCount = 3;
            this.tlpEvetnTree.RowStyles.Add(new RowStyle());
            this.tlpEvetnTree.RowStyles.Add(new RowStyle());
            this.tlpEvetnTree.RowStyles.Add(new RowStyle());
            this.tlpEvetnTree.Size = new Size(460, 92);
            this.tlpEvetnTree.TabIndex = 0;
            // 
            // lcTreeEnterKeyDown
            // 
            this.lcTreeEnterKeyDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTreeEnterKeyDown.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTreeEnterKeyDown.ComboBoxWidth = 200;
            this.lcTreeEnterKeyDown.LabelText = "Enter key is pressed for tree item";
            this.lcTreeEnterKeyDown.Location = new Point(3, 66);
            this.lcTreeEnterKeyDown.Margin = new Padding(3, 4, 3, 3);
            this.lcTreeEnterKeyDown.Name = "lcTreeEnterKeyDown";
            this.lcTreeEnterKeyDown.Size = new Size(422, 24);
            this.lcTreeEnterKeyDown.TabIndex = 4;
            // 
            // lcTreeMiddleClicked
            // 
            this.lcTreeMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTreeMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTreeMiddleClicked.ComboBoxWidth = 200;
            this.lcTreeMiddleClicked.LabelText = "tree item middle clicked";
            this.lcTreeMiddleClicked.Location = new Point(3, 35);
            this.lcTreeMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcTreeMiddleClicked.Name = "lcTreeMiddleClicked";
            this.lcTreeMiddleClicked.Size = new Size(422, 24);
            this.lcTreeMiddleClicked.TabIndex = 2;
            this.lcTreeMiddleClicked.UseStripeColor = true;
            // 
            // lcTreeClicked
            // 
            this.lcTreeClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcTreeClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcTreeClicked.ComboBoxWidth = 200;
            this.lcTreeClicked.LabelText = "tree item clicked";
            this.lcTreeClicked.Location = new Point(3, 4);
            this.lcTreeClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcTreeClicked.Name = "lcTreeClicked";
            this.lcTreeClicked.Size = new Size(422, 24);
            this.lcTreeClicked.TabIndex = 0;
            // 
            // btnAddUserEvent07
            // 
            this.btnAddUserEvent07.Location = new Point(431, 3);
            this.btnAddUserEvent07.Name = "btnAddUserEvent07";
            this.btnAddUserEvent07.Size = new Size(24, 24);
            this.btnAddUserEvent07.TabIndex = 1;
            this.btnAddUserEvent07.UseVisualStyleBackColor = true;
            this.btnAddUserEvent07.Visible = false;
            // 
            // btnAddUserEvent08
            // 
            this.btnAddUserEvent08.Location = new Point(431, 34);
            this.btnAddUserEvent08.Name = "btnAddUserEvent08";
            this.btnAddUserEvent08.Size = new Size(24, 24);
            this.btnAddUserEvent08.TabIndex = 3;
            this.btnAddUserEvent08.UseVisualStyleBackColor = true;
            this.btnAddUserEvent08.Visible = false;
            // 
            // btnAddUserEvent09
            // 
            this.btnAddUserEvent09.Location = new Point(431, 65);
            this.btnAddUserEvent09.Name = "btnAddUserEvent09";
            this.btnAddUserEvent09.Size = new Size(24, 24);
            this.btnAddUserEvent09.TabIndex = 5;
            this.btnAddUserEvent09.UseVisualStyleBackColor = true;
            this.btnAddUserEvent09.Visible = false;
            // 
            // gbEventAddressbar
            // 
            this.gbEventAddressbar.Controls.Add(this.tlpEventAddressbar);
            this.gbEventAddressbar.Dock = DockStyle.Fill;
            this.gbEventAddressbar.ForeColor = SystemColors.ControlText;
            this.gbEventAddressbar.Location = new Point(3, 696);
            this.gbEventAddressbar.Margin = new Padding(3, 6, 3, 6);
            this.gbEventAddressbar.Name = "gbEventAddressbar";
            this.gbEventAddressbar.Padding = new Padding(9, 7, 3, 3);
            this.gbEventAddressbar.Size = new Size(472, 92);
            this.gbEventAddressbar.TabIndex = 39;
            this.gbEventAddressbar.TabStop = false;
            this.gbEventAddressbar.Text = "Breadcrums addressbar";
            // 
            // tlpEventAddressbar
            // 
            this.tlpEventAddressbar.ColumnCount = 2;
            this.tlpEventAddressbar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEventAddressbar.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEventAddressbar.Controls.Add(this.lcBreadcrumbClicked, 0, 0);
            this.tlpEventAddressbar.Controls.Add(this.lcBreadcrumbMiddleClicked, 0, 1);
            this.tlpEventAddressbar.Controls.Add(this.btnAddUserEvent10, 1, 0);
            this.tlpEventAddressbar.Controls.Add(this.btnAddUserEvent11, 1, 1);
            this.tlpEventAddressbar.Dock = DockStyle.Fill;
            this.tlpEventAddressbar.Location = new Point(9, 27);
            this.tlpEventAddressbar.Name = "tlpEventAddressbar";
            this.tlpEventAddressbar.RowCount = 2;
            this.tlpEventAddressbar.RowStyles.Add(new RowStyle());
            this.tlpEventAddressbar.RowStyles.Add(new RowStyle());
            this.tlpEventAddressbar.Size = new Size(460, 62);
            this.tlpEventAddressbar.TabIndex = 0;
            // 
            // lcBreadcrumbClicked
            // 
            this.lcBreadcrumbClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcBreadcrumbClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcBreadcrumbClicked.ComboBoxWidth = 200;
            this.lcBreadcrumbClicked.LabelText = "breadcrumb clicked";
            this.lcBreadcrumbClicked.Location = new Point(3, 4);
            this.lcBreadcrumbClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcBreadcrumbClicked.Name = "lcBreadcrumbClicked";
            this.lcBreadcrumbClicked.Size = new Size(422, 24);
            this.lcBreadcrumbClicked.TabIndex = 0;
            this.lcBreadcrumbClicked.UseStripeColor = true;
            // 
            // lcBreadcrumbMiddleClicked
            // 
            this.lcBreadcrumbMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcBreadcrumbMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcBreadcrumbMiddleClicked.ComboBoxWidth = 200;
            this.lcBreadcrumbMiddleClicked.LabelText = "breadcrumb middle clicked";
            this.lcBreadcrumbMiddleClicked.Location = new Point(3, 35);
            this.lcBreadcrumbMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcBreadcrumbMiddleClicked.Name = "lcBreadcrumbMiddleClicked";
            this.lcBreadcrumbMiddleClicked.Size = new Size(422, 24);
            this.lcBreadcrumbMiddleClicked.TabIndex = 2;
            // 
            // btnAddUserEvent10
            // 
            this.btnAddUserEvent10.Location = new Point(431, 3);
            this.btnAddUserEvent10.Name = "btnAddUserEvent10";
            this.btnAddUserEvent10.Size = new Size(24, 24);
            this.btnAddUserEvent10.TabIndex = 1;
            this.btnAddUserEvent10.UseVisualStyleBackColor = true;
            this.btnAddUserEvent10.Visible = false;
            // 
            // btnAddUserEvent11
            // 
            this.btnAddUserEvent11.Location = new Point(431, 34);
            this.btnAddUserEvent11.Name = "btnAddUserEvent11";
            this.btnAddUserEvent11.Size = new Size(24, 24);
            this.btnAddUserEvent11.TabIndex = 3;
            this.btnAddUserEvent11.UseVisualStyleBackColor = true;
            this.btnAddUserEvent11.Visible = false;
            // 
            // gbEventCommand
            // 
            this.gbEventCommand.Controls.Add(this.tlpEventCommand);
            this.gbEventCommand.Dock = DockStyle.Fill;
            this.gbEventCommand.ForeColor = SystemColors.ControlText;
            this.gbEventCommand.Location = new Point(3, 800);
            this.gbEventCommand.Margin = new Padding(3, 6, 3, 6);
            this.gbEventCommand.Name = "gbEventCommand";
            this.gbEventCommand.Padding = new Padding(9, 7, 3, 3);
            this.gbEventCommand.Size = new Size(472, 92);
            this.gbEventCommand.TabIndex = 40;
            this.gbEventCommand.TabStop = false;
            this.gbEventCommand.Text = "Command button";
            // 
            // tlpEventCommand
            // 
            this.tlpEventCommand.ColumnCount = 2;
            this.tlpEventCommand.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEventCommand.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEventCommand.Controls.Add(this.lcVersatileBarClick, 0, 0);
            this.tlpEventCommand.Controls.Add(this.lcVersatileBarMiddleClicked, 0, 1);
            this.tlpEventCommand.Controls.Add(this.btnAddUserEvent12, 1, 0);
            this.tlpEventCommand.Controls.Add(this.btnAddUserEvent13, 1, 1);
            this.tlpEventCommand.Dock = DockStyle.Fill;
            this.tlpEventCommand.Location = new Point(9, 27);
            this.tlpEventCommand.Name = "tlpEventCommand";
            this.tlpEventCommand.RowCount = 2;
            this.tlpEventCommand.RowStyles.Add(new RowStyle());
            this.tlpEventCommand.RowStyles.Add(new RowStyle());
            this.tlpEventCommand.Size = new Size(460, 62);
            this.tlpEventCommand.TabIndex = 0;
            // 
            // lcVersatileBarClick
            // 
            this.lcVersatileBarClick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcVersatileBarClick.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcVersatileBarClick.ComboBoxWidth = 200;
            this.lcVersatileBarClick.LabelText = "Versatile Bar clicked";
            this.lcVersatileBarClick.Location = new Point(3, 4);
            this.lcVersatileBarClick.Margin = new Padding(3, 4, 3, 3);
            this.lcVersatileBarClick.Name = "lcVersatileBarClick";
            this.lcVersatileBarClick.Size = new Size(422, 24);
            this.lcVersatileBarClick.TabIndex = 0;
            this.lcVersatileBarClick.UseStripeColor = true;
            // 
            // lcVersatileBarMiddleClicked
            // 
            this.lcVersatileBarMiddleClicked.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcVersatileBarMiddleClicked.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcVersatileBarMiddleClicked.ComboBoxWidth = 200;
            this.lcVersatileBarMiddleClicked.LabelText = "Versatile Bar Middle Clicked";
            this.lcVersatileBarMiddleClicked.Location = new Point(3, 35);
            this.lcVersatileBarMiddleClicked.Margin = new Padding(3, 4, 3, 3);
            this.lcVersatileBarMiddleClicked.Name = "lcVersatileBarMiddleClicked";
            this.lcVersatileBarMiddleClicked.Size = new Size(422, 24);
            this.lcVersatileBarMiddleClicked.TabIndex = 2;
            // 
            // btnAddUserEvent12
            // 
            this.btnAddUserEvent12.Location = new Point(431, 3);
            this.btnAddUserEvent12.Name = "btnAddUserEvent12";
            this.btnAddUserEvent12.Size = new Size(24, 24);
            this.btnAddUserEvent12.TabIndex = 1;
            this.btnAddUserEvent12.UseVisualStyleBackColor = true;
            this.btnAddUserEvent12.Visible = false;
            // 
            // btnAddUserEvent13
            // 
            this.btnAddUserEvent13.Location = new Point(431, 34);
            this.btnAddUserEvent13.Name = "btnAddUserEvent13";
            this.btnAddUserEvent13.Size = new Size(24, 24);
            this.btnAddUserEvent13.TabIndex = 3;
            this.btnAddUserEvent13.UseVisualStyleBackColor = true;
            this.btnAddUserEvent13.Visible = false;
            // 
            // gbEventWindow
            // 
            this.gbEventWindow.Controls.Add(this.tlpEventWindow);
            this.gbEventWindow.Dock = DockStyle.Fill;
            this.gbEventWindow.ForeColor = SystemColors.ControlText;
            this.gbEventWindow.Location = new Point(3, 904);
            this.gbEventWindow.Margin = new Padding(3, 6, 3, 6);
            this.gbEventWindow.Name = "gbEventWindow";
            this.gbEventWindow.Padding = new Padding(9, 7, 3, 3);
            this.gbEventWindow.Size = new Size(472, 92);
            this.gbEventWindow.TabIndex = 41;
            this.gbEventWindow.TabStop = false;
            this.gbEventWindow.Text = "Window and Taskbar";
            // 
            // tlpEventWindow
            // 
            this.tlpEventWindow.ColumnCount = 2;
            this.tlpEventWindow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEventWindow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this.tlpEventWindow.Controls.Add(this.lcWndCloseButton, 0, 0);
            this.tlpEventWindow.Controls.Add(this.lcJumpListClose, 0, 1);
            this.tlpEventWindow.Controls.Add(this.btnAddUserEvent14, 1, 0);
            this.tlpEventWindow.Controls.Add(this.btnAddUserEvent15, 1, 1);
            this.tlpEventWindow.Dock = DockStyle.Fill;
            this.tlpEventWindow.Location = new Point(9, 27);
            this.tlpEventWindow.Name = "tlpEventWindow";
            this.tlpEventWindow.RowCount = 2;
            this.tlpEventWindow.RowStyles.Add(new RowStyle());
            this.tlpEventWindow.RowStyles.Add(new RowStyle());
            this.tlpEventWindow.Size = new Size(460, 62);
            this.tlpEventWindow.TabIndex = 0;
            // 
            // lcWndCloseButton
            // 
            this.lcWndCloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcWndCloseButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcWndCloseButton.ComboBoxWidth = 200;
            this.lcWndCloseButton.LabelText = "window close button clicked";
            this.lcWndCloseButton.Location = new Point(3, 4);
            this.lcWndCloseButton.Margin = new Padding(3, 4, 3, 3);
            this.lcWndCloseButton.Name = "lcWndCloseButton";
            this.lcWndCloseButton.Size = new Size(422, 24);
            this.lcWndCloseButton.TabIndex = 0;
            this.lcWndCloseButton.UseStripeColor = true;
            // 
            // lcJumpListClose
            // 
            this.lcJumpListClose.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcJumpListClose.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcJumpListClose.ComboBoxWidth = 200;
            this.lcJumpListClose.LabelText = "jump list close command";
            this.lcJumpListClose.Location = new Point(3, 35);
            this.lcJumpListClose.Margin = new Padding(3, 4, 3, 3);
            this.lcJumpListClose.Name = "lcJumpListClose";
            this.lcJumpListClose.Size = new Size(422, 24);
            this.lcJumpListClose.TabIndex = 2;
            // 
            // btnAddUserEvent14
            // 
            this.btnAddUserEvent14.Location = new Point(431, 3);
            this.btnAddUserEvent14.Name = "btnAddUserEvent14";
            this.btnAddUserEvent14.Size = new Size(24, 24);
            this.btnAddUserEvent14.TabIndex = 1;
            this.btnAddUserEvent14.UseVisualStyleBackColor = true;
            this.btnAddUserEvent14.Visible = false;
            // 
            // btnAddUserEvent15
            // 
            this.btnAddUserEvent15.Location = new Point(431, 34);
            this.btnAddUserEvent15.Name = "btnAddUserEvent15";
            this.btnAddUserEvent15.Size = new Size(24, 24);
            this.btnAddUserEvent15.TabIndex = 3;
        }
    }
}
