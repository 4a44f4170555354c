#pragma warning disable IDE1006 // Naming Styles

using System.Drawing;
using System.Windows.Forms;
using PritaNix.Properties;

namespace PritaNix {
    partial class OptionDialog : DpiAwareForm {
        #region Init Components.
        /// <summary>
        /// Every option panel here shares one location and size, so they overlap.
        /// </summary>
        private void InitializeComponentPart7() {
            this.optionPanelItemApps.Controls.Add(this.btnDownApplication);
            this.optionPanelItemApps.Controls.Add(this.btnAddApplicationFolder);
            this.optionPanelItemApps.Controls.Add(this.btnNewApplicationItem);
            this.optionPanelItemApps.Controls.Add(this.btnRemoveApplication);
            this.optionPanelItemApps.Controls.Add(this.btnAddApplicationSeparator);
            this.optionPanelItemApps.Controls.Add(this.lblApps_Path);
            this.optionPanelItemApps.Controls.Add(this.tbPath);
            this.optionPanelItemApps.Controls.Add(this.btnSelectApplicationFile);
            this.optionPanelItemApps.Controls.Add(this.btnBrowseApplicationFolder);
            this.optionPanelItemApps.Controls.Add(this.lblApps_Args);
            this.optionPanelItemApps.Controls.Add(this.tbArgs);
            this.optionPanelItemApps.Controls.Add(this.btnAddToken_Arg);
            this.optionPanelItemApps.Controls.Add(this.lblApps_Working);
            this.optionPanelItemApps.Controls.Add(this.tbWorking);
            this.optionPanelItemApps.Controls.Add(this.btnAddToken_Wrk);
            this.optionPanelItemApps.Controls.Add(this.chbApplicationKey);
            this.optionPanelItemApps.Controls.Add(this.tbApplicationKey);
            this.optionPanelItemApps.Location = new Point(180, 40);
            this.optionPanelItemApps.Name = "optionPanelItemApps";
            this.optionPanelItemApps.Padding = new Padding(8);
            this.optionPanelItemApps.Size = new Size(546, 565);
            // 
            // btnAppClearIcon
            // 
            this.btnAppClearIcon.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAppClearIcon.Location = new Point(435, 385);
            this.btnAppClearIcon.Name = "btnAppClearIcon";
            this.btnAppClearIcon.Size = new Size(100, 25);
            this.btnAppClearIcon.TabIndex = 7;
            this.btnAppClearIcon.Text = "REmove icon";
            this.btnAppClearIcon.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnAppClearIcon.UseVisualStyleBackColor = true;
            this.btnAppClearIcon.Click += this.btnAppClearIcon_Click;
            // 
            // btnAppSetIcon
            // 
            this.btnAppSetIcon.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAppSetIcon.Location = new Point(435, 354);
            this.btnAppSetIcon.Name = "btnAppSetIcon";
            this.btnAppSetIcon.Size = new Size(100, 25);
            this.btnAppSetIcon.TabIndex = 6;
            this.btnAppSetIcon.Text = "Set icon...";
            this.btnAppSetIcon.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnAppSetIcon.UseVisualStyleBackColor = true;
            this.btnAppSetIcon.Click += this.btnAppSetIcon_Click;
            // 
            // treeViewAppLauncher
            // 
            this.treeViewAppLauncher.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeViewAppLauncher.BackColor = SystemColors.Window;
            this.treeViewAppLauncher.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.treeViewAppLauncher.HideSelection = false;
            this.treeViewAppLauncher.LabelEdit = true;
            this.treeViewAppLauncher.Location = new Point(11, 11);
            this.treeViewAppLauncher.Name = "treeViewAppLauncher";
            this.treeViewAppLauncher.Size = new Size(418, 430);
            this.treeViewAppLauncher.TabIndex = 0;
            this.treeViewAppLauncher.BeforeLabelEdit += this.treeViewAppLauncher_BeforeLabelEdit;
            this.treeViewAppLauncher.AfterLabelEdit += this.treeViewAppLauncher_AfterLabelEdit;
            this.treeViewAppLauncher.DrawNode += this.treeViews_DrawNode;
            this.treeViewAppLauncher.AfterSelect += this.treeViewAppLauncher_AfterSelect;
            this.treeViewAppLauncher.KeyDown += this.treeViewAppLauncher_KeyDown;
            // 
            // btnUpApplication
            // 
            this.btnUpApplication.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnUpApplication.Location = new Point(435, 11);
            this.btnUpApplication.Name = "btnUpApplication";
            this.btnUpApplication.Size = new Size(100, 25);
            this.btnUpApplication.TabIndex = 1;
            this.btnUpApplication.UseVisualStyleBackColor = true;
            this.btnUpApplication.Click += this.btnUpDownApplication_Click;
            // 
            // btnDownApplication
            // 
            this.btnDownApplication.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDownApplication.Location = new Point(435, 42);
            this.btnDownApplication.Name = "btnDownApplication";
            this.btnDownApplication.Size = new Size(100, 25);
            this.btnDownApplication.TabIndex = 2;
            this.btnDownApplication.UseVisualStyleBackColor = true;
            this.btnDownApplication.Click += this.btnUpDownApplication_Click;
            // 
            // btnAddApplicationFolder
            // 
            this.btnAddApplicationFolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAddApplicationFolder.Location = new Point(435, 253);
            this.btnAddApplicationFolder.Name = "btnAddApplicationFolder";
            this.btnAddApplicationFolder.Size = new Size(100, 25);
            this.btnAddApplicationFolder.TabIndex = 3;
            this.btnAddApplicationFolder.Text = "Add folder";
            this.btnAddApplicationFolder.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnAddApplicationFolder.UseVisualStyleBackColor = true;
            this.btnAddApplicationFolder.Click += this.btnAddApplicationFolder_Click;
            // 
            // btnNewApplicationItem
            // 
            this.btnNewApplicationItem.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNewApplicationItem.Location = new Point(435, 284);
            this.btnNewApplicationItem.Name = "btnNewApplicationItem";
            this.btnNewApplicationItem.Size = new Size(100, 25);
            this.btnNewApplicationItem.TabIndex = 4;
            this.btnNewApplicationItem.Text = "New item";
            this.btnNewApplicationItem.UseVisualStyleBackColor = true;
            this.btnNewApplicationItem.Click += this.btnNewApplicationItem_Click;
            // 
            // btnRemoveApplication
            // 
            this.btnRemoveApplication.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRemoveApplication.Location = new Point(435, 416);
            this.btnRemoveApplication.Name = "btnRemoveApplication";
            this.btnRemoveApplication.Size = new Size(100, 25);
            this.btnRemoveApplication.TabIndex = 8;
            this.btnRemoveApplication.Text = "Remove";
            this.btnRemoveApplication.UseVisualStyleBackColor = true;
            this.btnRemoveApplication.Click += this.btnRemoveApplication_Click;
            // 
            // btnAddApplicationSeparator
            // 
            this.btnAddApplicationSeparator.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAddApplicationSeparator.Location = new Point(435, 315);
            this.btnAddApplicationSeparator.Name = "btnAddApplicationSeparator";
            this.btnAddApplicationSeparator.Size = new Size(100, 25);
            this.btnAddApplicationSeparator.TabIndex = 5;
            this.btnAddApplicationSeparator.Text = "Add separator";
            this.btnAddApplicationSeparator.UseVisualStyleBackColor = true;
            this.btnAddApplicationSeparator.Click += this.btnAddApplicationSeparator_Click;
            // 
            // lblApps_Path
            // 
            this.lblApps_Path.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblApps_Path.AutoSize = true;
            this.lblApps_Path.Location = new Point(19, 451);
            this.lblApps_Path.Name = "lblApps_Path";
            this.lblApps_Path.Size = new Size(37, 20);
            this.lblApps_Path.TabIndex = 9;
            this.lblApps_Path.Text = "Path";
            // 
            // tbPath
            // 
            this.tbPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbPath.Location = new Point(111, 447);
            this.tbPath.Margin = new Padding(3, 3, 0, 0);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new Size(357, 27);
            this.tbPath.TabIndex = 10;
            this.tbPath.TextChanged += this.tbApplications_TextChanged;
            this.tbPath.KeyPress += this.textBoxesPath_KeyPress;
            // 
            // btnSelectApplicationFile
            // 
            this.btnSelectApplicationFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSelectApplicationFile.Location = new Point(471, 447);
            this.btnSelectApplicationFile.Name = "btnSelectApplicationFile";
            this.btnSelectApplicationFile.Size = new Size(35, 23);
            this.btnSelectApplicationFile.TabIndex = 11;
            this.btnSelectApplicationFile.Text = "...";
            this.btnSelectApplicationFile.UseVisualStyleBackColor = true;
            this.btnSelectApplicationFile.Click += this.btnBrowseApplicationFile_Click;
            // 
            // btnBrowseApplicationFolder
            // 
            this.btnBrowseApplicationFolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBrowseApplicationFolder.Location = new Point(512, 447);
            this.btnBrowseApplicationFolder.Name = "btnBrowseApplicationFolder";
            this.btnBrowseApplicationFolder.Size = new Size(23, 23);
            this.btnBrowseApplicationFolder.TabIndex = 12;
            this.btnBrowseApplicationFolder.Text = ".";
            this.btnBrowseApplicationFolder.UseVisualStyleBackColor = true;
            this.btnBrowseApplicationFolder.Click += this.btnBrowseApplicationFolder_Click;
            // 
            // lblApps_Args
            // 
            this.lblApps_Args.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblApps_Args.AutoSize = true;
            this.lblApps_Args.Location = new Point(19, 475);
            this.lblApps_Args.Name = "lblApps_Args";
            this.lblApps_Args.Size = new Size(39, 20);
            this.lblApps_Args.TabIndex = 13;
            this.lblApps_Args.Text = "Args";
            // 
            // tbArgs
            // 
            this.tbArgs.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbArgs.Location = new Point(111, 472);
            this.tbArgs.Margin = new Padding(3, 3, 0, 0);
            this.tbArgs.Name = "tbArgs";
            this.tbArgs.Size = new Size(398, 27);
            this.tbArgs.TabIndex = 14;
            this.tbArgs.TextChanged += this.tbApplications_TextChanged;
            // 
            // btnAddToken_Arg
            // 
            this.btnAddToken_Arg.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAddToken_Arg.Location = new Point(512, 472);
            this.btnAddToken_Arg.Name = "btnAddToken_Arg";
            this.btnAddToken_Arg.Size = new Size(23, 23);
            this.btnAddToken_Arg.TabIndex = 15;
            this.btnAddToken_Arg.Text = "%";
            this.btnAddToken_Arg.UseVisualStyleBackColor = true;
            this.btnAddToken_Arg.Click += this.btnAddToken_Arg_Click;
            // 
            // lblApps_Working
            // 
            this.lblApps_Working.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblApps_Working.AutoSize = true;
            this.lblApps_Working.Location = new Point(19, 501);
            this.lblApps_Working.Name = "lblApps_Working";
            this.lblApps_Working.Size = new Size(65, 20);
            this.lblApps_Working.TabIndex = 16;
            this.lblApps_Working.Text = "Work dir";
            // 
            // tbWorking
            // 
            this.tbWorking.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbWorking.Location = new Point(111, 498);
            this.tbWorking.Margin = new Padding(3, 3, 0, 0);
            this.tbWorking.Name = "tbWorking";
            this.tbWorking.Size = new Size(398, 27);
            this.tbWorking.TabIndex = 17;
            this.tbWorking.TextChanged += this.tbApplications_TextChanged;
            this.tbWorking.KeyPress += this.textBoxesPath_KeyPress;
            // 
            // btnAddToken_Wrk
            // 
            this.btnAddToken_Wrk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAddToken_Wrk.Location = new Point(512, 498);
            this.btnAddToken_Wrk.Name = "btnAddToken_Wrk";
            this.btnAddToken_Wrk.Size = new Size(23, 23);
            this.btnAddToken_Wrk.TabIndex = 18;
            this.btnAddToken_Wrk.Text = "%";
            this.btnAddToken_Wrk.UseVisualStyleBackColor = true;
            this.btnAddToken_Wrk.Click += this.btnAddToken_Wrk_Click;
            // 
            // chbApplicationKey
            // 
            this.chbApplicationKey.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chbApplicationKey.Location = new Point(22, 524);
            this.chbApplicationKey.Name = "chbApplicationKey";
            this.chbApplicationKey.Size = new Size(161, 23);
            this.chbApplicationKey.TabIndex = 19;
            this.chbApplicationKey.Text = "Key shortcut";
            this.chbApplicationKey.UseVisualStyleBackColor = true;
            this.chbApplicationKey.CheckedChanged += this.chbApplicationKey_CheckedChanged;
            // 
            // tbApplicationKey
            // 
            this.tbApplicationKey.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbApplicationKey.Enabled = false;
            this.tbApplicationKey.ImeMode = ImeMode.Disable;
            this.tbApplicationKey.Location = new Point(189, 524);
            this.tbApplicationKey.Name = "tbApplicationKey";
            this.tbApplicationKey.Size = new Size(320, 27);
            this.tbApplicationKey.TabIndex = 20;
            this.tbApplicationKey.KeyPress += this.tbApplicationKey_KeyPress;
            this.tbApplicationKey.PreviewKeyDown += this.tbApplicationKey_PreviewKeyDown;
            // 
            // optionPanelItemCommand
            // 
            this.optionPanelItemCommand.Controls.Add(this.btnEditCommand);
            this.optionPanelItemCommand.Controls.Add(this.btnRemoveCommand);
            this.optionPanelItemCommand.Controls.Add(this.lblCommandBar);
            this.optionPanelItemCommand.Controls.Add(this.lvCommands);
            this.optionPanelItemCommand.Controls.Add(this.btnDownloadCommandBarImage);
            this.optionPanelItemCommand.Controls.Add(this.btnBrowseCommandBarImage);
            this.optionPanelItemCommand.Controls.Add(this.tbCommandBarImage);
            this.optionPanelItemCommand.Controls.Add(this.lblCommandBarImage);
            this.optionPanelItemCommand.Controls.Add(this.btnCreateCommand);
            this.optionPanelItemCommand.Location = new Point(180, 40);
            this.optionPanelItemCommand.Name = "optionPanelItemCommand";
            this.optionPanelItemCommand.Padding = new Padding(8);
            this.optionPanelItemCommand.Size = new Size(546, 565);
            // 
            // btnEditCommand
            // 
            this.btnEditCommand.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnEditCommand.Enabled = false;
            this.btnEditCommand.Location = new Point(390, 454);
            this.btnEditCommand.Name = "btnEditCommand";
            this.btnEditCommand.Size = new Size(96, 25);
            this.btnEditCommand.TabIndex = 3;
            this.btnEditCommand.Text = "Edit";
            this.btnEditCommand.UseVisualStyleBackColor = true;
            this.btnEditCommand.Click += this.btnEditCommand_Click;
            // 
            // btnRemoveCommand
            // 
            this.btnRemoveCommand.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRemoveCommand.Enabled = false;
            this.btnRemoveCommand.Location = new Point(492, 485);
            this.btnRemoveCommand.Name = "btnRemoveCommand";
            this.btnRemoveCommand.Size = new Size(42, 25);
            this.btnRemoveCommand.TabIndex = 5;
            this.btnRemoveCommand.UseVisualStyleBackColor = true;
            this.btnRemoveCommand.Click += this.btnRemoveCommand_Click;
            // 
            // lblCommandBar
            // 
            this.lblCommandBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCommandBar.Location = new Point(11, 8);
            this.lblCommandBar.Name = "lblCommandBar";
            this.lblCommandBar.Size = new Size(523, 37);
            this.lblCommandBar.TabIndex = 0;
            this.lblCommandBar.Text = "drag item!";
            this.lblCommandBar.TextAlign = ContentAlignment.MiddleLeft;
            this.lblCommandBar.UseMnemonic = false;
            // 
            // lvCommands
            // 
            this.lvCommands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvCommands.HideSelection = false;
            this.lvCommands.Location = new Point(11, 50);
            this.lvCommands.MultiSelect = false;
            this.lvCommands.Name = "lvCommands";
            this.lvCommands.Size = new Size(524, 398);
            this.lvCommands.TabIndex = 1;
            this.lvCommands.UseCompatibleStateImageBehavior = false;
            this.lvCommands.ItemActivate += this.lvCommands_ItemActivate;
            this.lvCommands.SelectedIndexChanged += this.lvCommands_SelectedIndexChanged;
            this.lvCommands.KeyDown += this.lvCommands_KeyDown;
            this.lvCommands.KeyPress += this.lvCommands_KeyPress;
            this.lvCommands.MouseDown += this.lvCommands_MouseDown;
            this.lvCommands.MouseMove += this.lvCommands_MouseMove;
            this.lvCommands.MouseUp += this.lvCommands_MouseUp;
            // 
            // btnDownloadCommandBarImage
            // 
            this.btnDownloadCommandBarImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDownloadCommandBarImage.Location = new Point(492, 516);
            this.btnDownloadCommandBarImage.Name = "btnDownloadCommandBarImage";
            this.btnDownloadCommandBarImage.Size = new Size(42, 25);
            this.btnDownloadCommandBarImage.TabIndex = 8;
            this.btnDownloadCommandBarImage.UseVisualStyleBackColor = true;
            this.btnDownloadCommandBarImage.Click += this.btnDownloadSkinImages_Click;
            // 
            // btnBrowseCommandBarImage
            // 
            this.btnBrowseCommandBarImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBrowseCommandBarImage.Location = new Point(444, 516);
            this.btnBrowseCommandBarImage.Name = "btnBrowseCommandBarImage";
            this.btnBrowseCommandBarImage.Size = new Size(42, 25);
            this.btnBrowseCommandBarImage.TabIndex = 8;
            this.btnBrowseCommandBarImage.Text = "...";
            this.btnBrowseCommandBarImage.UseVisualStyleBackColor = true;
            this.btnBrowseCommandBarImage.Click += this.btnBrowseCommandBarImage_Click;
            // 
            // tbCommandBarImage
            // 
            this.tbCommandBarImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbCommandBarImage.Location = new Point(11, 518);
            this.tbCommandBarImage.Name = "tbCommandBarImage";
            this.tbCommandBarImage.Size = new Size(427, 27);
            this.tbCommandBarImage.TabIndex = 7;
            // 
            // lblCommandBarImage
            // 
            this.lblCommandBarImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblCommandBarImage.AutoSize = true;
            this.lblCommandBarImage.Location = new Point(11, 500);
            this.lblCommandBarImage.Name = "lblCommandBarImage";
            this.lblCommandBarImage.Size = new Size(112, 20);
            this.lblCommandBarImage.TabIndex = 6;
            this.lblCommandBarImage.Text = "Image location:";
            // 
            // btnCreateCommand
            // 
            this.btnCreateCommand.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCreateCommand.Location = new Point(492, 454);
            this.btnCreateCommand.Name = "btnCreateCommand";
            this.btnCreateCommand.Size = new Size(42, 25);
            this.btnCreateCommand.TabIndex = 4;
            this.btnCreateCommand.UseVisualStyleBackColor = true;
            this.btnCreateCommand.Click += this.btnCreateCommand_Click;
            // 
            // optionPanelItemPlgin
            // 
            this.optionPanelItemPlgin.Controls.Add(this.chb3rdPartyPlugin);
            this.optionPanelItemPlgin.Controls.Add(this.pluginView);
            this.optionPanelItemPlgin.Controls.Add(this.btnBrowsePlugin);
            this.optionPanelItemPlgin.Location = new Point(180, 40);
            this.optionPanelItemPlgin.Name = "optionPanelItemPlgin";
            this.optionPanelItemPlgin.Padding = new Padding(8);
            this.optionPanelItemPlgin.Size = new Size(546, 565);
            // 
            // chb3rdPartyPlugin
            // 
            this.chb3rdPartyPlugin.AutoSize = true;
            this.chb3rdPartyPlugin.ImageAlign = ContentAlignment.MiddleLeft;
            this.chb3rdPartyPlugin.Location = new Point(220, 13);
            this.chb3rdPartyPlugin.Name = "chb3rdPartyPlugin";
            this.chb3rdPartyPlugin.Size = new Size(186, 24);
            this.chb3rdPartyPlugin.TabIndex = 2;
            this.chb3rdPartyPlugin.Text = "Enable 3rd party plugin";
            this.chb3rdPartyPlugin.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.chb3rdPartyPlugin.UseVisualStyleBackColor = true;
            // 
            // pluginView
            // 
            this.pluginView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pluginView.AutoScroll = true;
            this.pluginView.BackColor = SystemColors.Window;
            this.pluginView.BorderStyle = BorderStyle.FixedSingle;
            this.pluginView.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 516F));
            this.pluginView.Location = new Point(11, 42);
            this.pluginView.Name = "pluginView";
            this.pluginView.Padding = new Padding(0, 0, 6, 0);
            this.pluginView.Size = new Size(524, 512);
            this.pluginView.TabIndex = 1;
            // 
            // btnBrowsePlugin
            // 
            this.btnBrowsePlugin.Location = new Point(11, 11);
            this.btnBrowsePlugin.Name = "btnBrowsePlugin";
            this.btnBrowsePlugin.Size = new Size(177, 25);
            this.btnBrowsePlugin.TabIndex = 0;
            this.btnBrowsePlugin.Text = "Add plugin...";
            this.btnBrowsePlugin.UseVisualStyleBackColor = true;
            this.btnBrowsePlugin.Click += this.btnBrowsePlugin_Click;
            // 
            // optionPanelItemKey
            // 
            this.optionPanelItemKey.Controls.Add(this.lblKeyshortcutsPassThru);
            this.optionPanelItemKey.Controls.Add(this.chbAllowOnekey);
            this.optionPanelItemKey.Controls.Add(this.listViewKeyboard);
            this.optionPanelItemKey.Controls.Add(this.btnCopyKeys);
            this.optionPanelItemKey.Controls.Add(this.btnCollapseAll);
            this.optionPanelItemKey.Location = new Point(180, 40);
            this.optionPanelItemKey.Name = "optionPanelItemKey";
            this.optionPanelItemKey.Padding = new Padding(8);
            this.optionPanelItemKey.Size = new Size(546, 565);
            // 
            // lblKeyshortcutsPassThru
            // 
            this.lblKeyshortcutsPassThru.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblKeyshortcutsPassThru.AutoSize = true;
            this.lblKeyshortcutsPassThru.Location = new Point(19, 530);
            this.lblKeyshortcutsPassThru.Name = "lblKeyshortcutsPassThru";
            this.lblKeyshortcutsPassThru.Size = new Size(78, 20);
            this.lblKeyshortcutsPassThru.TabIndex = 5;
            this.lblKeyshortcutsPassThru.Text = "* Pass-thru";
            // 
            // chbAllowOnekey
            // 
            this.chbAllowOnekey.AutoSize = true;
            this.chbAllowOnekey.Location = new Point(11, 11);
            this.chbAllowOnekey.Name = "chbAllowOnekey";
            this.chbAllowOnekey.Size = new Size(345, 24);
            this.chbAllowOnekey.TabIndex = 4;
            this.chbAllowOnekey.Text = "allow keys without modifier ( ctrl, shift, and alt )";
            this.chbAllowOnekey.UseVisualStyleBackColor = true;
            // 
            // listViewKeyboard
            // 
            this.listViewKeyboard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewKeyboard.CheckBoxes = true;
            this.listViewKeyboard.Columns.AddRange(new ColumnHeader[] {
            this.clmKeys_Action,
            this.clmKeys_Key});
            this.listViewKeyboard.FullRowSelect = true;
            this.listViewKeyboard.GridLines = true;
            this.listViewKeyboard.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewKeyboard.HideSelection = false;
            this.listViewKeyboard.Location = new Point(11, 67);
            this.listViewKeyboard.MultiSelect = false;
            this.listViewKeyboard.Name = "listViewKeyboard";
            this.listViewKeyboard.OwnerDraw = true;
            this.listViewKeyboard.ShowItemToolTips = true;
            this.listViewKeyboard.Size = new Size(524, 460);
            this.listViewKeyboard.TabIndex = 3;
            this.listViewKeyboard.UseCompatibleStateImageBehavior = false;
            this.listViewKeyboard.View = View.Details;
            this.listViewKeyboard.KeyPress += this.listViewKeyboard_KeyPress;
            this.listViewKeyboard.PreviewKeyDown += this.listViewKeyboard_PreviewKeyDown;
            // 
            // clmKeys_Action
            // 
            this.clmKeys_Action.Text = "Action";
            this.clmKeys_Action.Width = 290;
            // 
            // clmKeys_Key
            // 
            this.clmKeys_Key.Text = "Key";
            this.clmKeys_Key.TextAlign = HorizontalAlignment.Center;
            this.clmKeys_Key.Width = 168;
            // 
            // btnCopyKeys
            // 
            this.btnCopyKeys.Location = new Point(11, 36);
            this.btnCopyKeys.Name = "btnCopyKeys";
            this.btnCopyKeys.Size = new Size(177, 25);
            this.btnCopyKeys.TabIndex = 0;
            this.btnCopyKeys.Text = "Send to clipboard";
            this.btnCopyKeys.UseVisualStyleBackColor = true;
            this.btnCopyKeys.Click += this.btnCopyKeys_Click;
            // 
            // btnCollapseAll
            // 
            this.btnCollapseAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCollapseAll.Location = new Point(373, 36);
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.Size = new Size(162, 25);
            this.btnCollapseAll.TabIndex = 1;
            this.btnCollapseAll.Text = "Collapse all";
            this.btnCollapseAll.UseVisualStyleBackColor = true;
            this.btnCollapseAll.Click += this.btnCollapseAll_Click;
            // 
            // optionPanelItemPrev
            // 
            this.optionPanelItemPrev.Controls.Add(this.wtcPreview);
            this.optionPanelItemPrev.Location = new Point(180, 40);
            this.optionPanelItemPrev.Name = "optionPanelItemPrev";
            this.optionPanelItemPrev.Padding = new Padding(8);
            this.optionPanelItemPrev.Size = new Size(546, 565);
            // 
            // wtcPreview
            // 
            this.wtcPreview.Controls.Add(this.tabPagePreview1);
            this.wtcPreview.Controls.Add(this.tabPagePreview2);
            this.wtcPreview.Controls.Add(this.tabPagePreview3);
            this.wtcPreview.Dock = DockStyle.Fill;
            this.wtcPreview.Location = new Point(8, 8);
            this.wtcPreview.Name = "wtcPreview";
            this.wtcPreview.SelectedIndex = 0;
            this.wtcPreview.Size = new Size(530, 549);
            this.wtcPreview.TabIndex = 1;
            // 
            // tabPagePreview1
            // 
            this.tabPagePreview1.Controls.Add(this.cgPreview);
            this.tabPagePreview1.Location = new Point(4, 29);
            this.tabPagePreview1.Name = "tabPagePreview1";
            this.tabPagePreview1.Padding = new Padding(8);
            this.tabPagePreview1.Size = new Size(522, 516);
            this.tabPagePreview1.TabIndex = 0;
            this.tabPagePreview1.Text = "General";
            this.tabPagePreview1.UseVisualStyleBackColor = true;
            // 
            // cgPreview
            // 
            this.cgPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cgPreview.Checked = true;
            this.cgPreview.Controls.Add(this.lnPreviewDelay);
            this.cgPreview.Controls.Add(this.lnPreviewMaxCacheSize);
            this.cgPreview.Controls.Add(this.btnClearPreviewCache);
            this.cgPreview.Controls.Add(this.lcPreviewOpacity);
            this.cgPreview.Controls.Add(this.cbcPreview);
            this.cgPreview.Controls.Add(this.lnPreviewSlideShow);
            this.cgPreview.Location = new Point(11, 11);
            this.cgPreview.Name = "cgPreview";
            this.cgPreview.Size = new Size(498, 444);
            this.cgPreview.TabIndex = 0;
            this.cgPreview.Text = "Preview by tooltip";
            this.cgPreview.UseMnemonic = false;
            // 
            // lnPreviewDelay
            // 
            this.lnPreviewDelay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewDelay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewDelay.LabelText = "First delay to show preview, in msec";
            this.lnPreviewDelay.Location = new Point(22, 307);
            this.lnPreviewDelay.Margin = new Padding(3, 2, 3, 2);
            this.lnPreviewDelay.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnPreviewDelay.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnPreviewDelay.Name = "lnPreviewDelay";
            this.lnPreviewDelay.NumericUpDownWidth = 72;
            this.lnPreviewDelay.Size = new Size(456, 23);
            this.lnPreviewDelay.TabIndex = 2;
            this.lnPreviewDelay.UseStripeColor = true;
            this.lnPreviewDelay.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // lnPreviewMaxCacheSize
            // 
            this.lnPreviewMaxCacheSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewMaxCacheSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewMaxCacheSize.LabelText = "Maximum cache size in MiB";
            this.lnPreviewMaxCacheSize.Location = new Point(22, 365);
            this.lnPreviewMaxCacheSize.Margin = new Padding(3, 2, 3, 2);
            this.lnPreviewMaxCacheSize.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.lnPreviewMaxCacheSize.Minimum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.lnPreviewMaxCacheSize.Name = "lnPreviewMaxCacheSize";
            this.lnPreviewMaxCacheSize.NumericUpDownWidth = 72;
            this.lnPreviewMaxCacheSize.Size = new Size(456, 23);
            this.lnPreviewMaxCacheSize.TabIndex = 4;
            this.lnPreviewMaxCacheSize.UseStripeColor = true;
            this.lnPreviewMaxCacheSize.Value = new decimal(new int[] {
            64,
            0,
            0,
            0});
            // 
            // btnClearPreviewCache
            // 
            this.btnClearPreviewCache.Location = new Point(22, 394);
            this.btnClearPreviewCache.Name = "btnClearPreviewCache";
            this.btnClearPreviewCache.Size = new Size(150, 25);
            this.btnClearPreviewCache.TabIndex = 5;
            this.btnClearPreviewCache.Text = "clear image cache ";
            this.btnClearPreviewCache.UseVisualStyleBackColor = true;
            this.btnClearPreviewCache.Click += this.btnClearPreviewCache_Click;
            // 
            // lcPreviewOpacity
            // 
            this.lcPreviewOpacity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcPreviewOpacity.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcPreviewOpacity.ComboBoxWidth = 72;
            this.lcPreviewOpacity.Items.AddRange(new object[] {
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
            this.lcPreviewOpacity.LabelText = "preview opacity";
            this.lcPreviewOpacity.Location = new Point(22, 336);
            this.lcPreviewOpacity.Margin = new Padding(3, 4, 3, 4);
            this.lcPreviewOpacity.Name = "lcPreviewOpacity";
            this.lcPreviewOpacity.Size = new Size(456, 24);
            this.lcPreviewOpacity.TabIndex = 3;
            // 
            // cbcPreview
            // 
            this.cbcPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbcPreview.BackColor = Color.White;
            this.cbcPreview.Images = null;
            this.cbcPreview.IntegralHeight = false;
            this.cbcPreview.ItemHeight = 26;
            this.cbcPreview.Location = new Point(22, 29);
            this.cbcPreview.Margin = new Padding(0);
            this.cbcPreview.Name = "cbcPreview";
            this.cbcPreview.Size = new Size(456, 231);
            this.cbcPreview.TabIndex = 0;
            // 
            // lnPreviewSlideShow
            // 
            this.lnPreviewSlideShow.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewSlideShow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewSlideShow.CheckBox = true;
            this.lnPreviewSlideShow.Checked = true;
            this.lnPreviewSlideShow.LabelText = "Play next on media ended in fullscreen. Interval:";
            this.lnPreviewSlideShow.Location = new Point(26, 281);
            this.lnPreviewSlideShow.Margin = new Padding(0);
            this.lnPreviewSlideShow.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnPreviewSlideShow.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnPreviewSlideShow.Name = "lnPreviewSlideShow";
            this.lnPreviewSlideShow.NumericUpDownWidth = 72;
            this.lnPreviewSlideShow.Size = new Size(452, 23);
            this.lnPreviewSlideShow.TabIndex = 1;
            this.lnPreviewSlideShow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // tabPagePreview2
            // 
            this.tabPagePreview2.Controls.Add(this.cgPreviewBackColor);
            this.tabPagePreview2.Controls.Add(this.gpPreviewFont);
            this.tabPagePreview2.Controls.Add(this.cgPreviewForeColor);
            this.tabPagePreview2.Controls.Add(this.gpPreviewExt);
            this.tabPagePreview2.Location = new Point(4, 29);
            this.tabPagePreview2.Name = "tabPagePreview2";
            this.tabPagePreview2.Padding = new Padding(8);
            this.tabPagePreview2.Size = new Size(522, 516);
            this.tabPagePreview2.TabIndex = 2;
            this.tabPagePreview2.Text = "Extensions, font and color";
            this.tabPagePreview2.UseVisualStyleBackColor = true;
            // 
            // cgPreviewBackColor
            // 
            this.cgPreviewBackColor.Checked = true;
            this.cgPreviewBackColor.Controls.Add(this.btnPreviewBackColor);
            this.cgPreviewBackColor.Location = new Point(297, 182);
            this.cgPreviewBackColor.Name = "cgPreviewBackColor";
            this.cgPreviewBackColor.Size = new Size(165, 66);
            this.cgPreviewBackColor.TabIndex = 3;
            this.cgPreviewBackColor.Text = "Background Color";
            this.cgPreviewBackColor.UseMnemonic = false;
            // 
            // btnPreviewBackColor
            // 
            this.btnPreviewBackColor.Dpi = 0;
            this.btnPreviewBackColor.Location = new Point(22, 29);
            this.btnPreviewBackColor.Name = "btnPreviewBackColor";
            this.btnPreviewBackColor.Size = new Size(124, 25);
            this.btnPreviewBackColor.TabIndex = 0;
            this.btnPreviewBackColor.Text = "Choose Color...";
            this.btnPreviewBackColor.UseVisualStyleBackColor = true;
            // 
            // gpPreviewFont
            // 
            this.gpPreviewFont.Controls.Add(this.btnPreviewFontDefault);
            this.gpPreviewFont.Controls.Add(this.btnChoosePreviewFont);
            this.gpPreviewFont.ForeColor = SystemColors.ControlText;
            this.gpPreviewFont.Location = new Point(297, 11);
            this.gpPreviewFont.Name = "gpPreviewFont";
            this.gpPreviewFont.Size = new Size(165, 93);
            this.gpPreviewFont.TabIndex = 1;
            this.gpPreviewFont.TabStop = false;
            this.gpPreviewFont.Text = "Text font";
            // 
            // btnPreviewFontDefault
            // 
            this.btnPreviewFontDefault.Location = new Point(22, 56);
            this.btnPreviewFontDefault.Name = "btnPreviewFontDefault";
            this.btnPreviewFontDefault.Size = new Size(124, 25);
            this.btnPreviewFontDefault.TabIndex = 1;
            this.btnPreviewFontDefault.Text = "Default";
            this.btnPreviewFontDefault.UseVisualStyleBackColor = true;
            this.btnPreviewFontDefault.Click += this.btnPreviewFonts_Click;
            // 
            // btnChoosePreviewFont
            // 
            this.btnChoosePreviewFont.Location = new Point(22, 25);
            this.btnChoosePreviewFont.Name = "btnChoosePreviewFont";
            this.btnChoosePreviewFont.Size = new Size(124, 25);
            this.btnChoosePreviewFont.TabIndex = 0;
            this.btnChoosePreviewFont.Text = "Choose font...";
            this.btnChoosePreviewFont.UseVisualStyleBackColor = true;
            this.btnChoosePreviewFont.Click += this.btnPreviewFonts_Click;
            // 
            // cgPreviewForeColor
            // 
            this.cgPreviewForeColor.Checked = true;
            this.cgPreviewForeColor.Controls.Add(this.btnPreviewForeColor);
            this.cgPreviewForeColor.Location = new Point(297, 110);
            this.cgPreviewForeColor.Name = "cgPreviewForeColor";
            this.cgPreviewForeColor.Size = new Size(165, 66);
            this.cgPreviewForeColor.TabIndex = 2;
            this.cgPreviewForeColor.Text = "Text Color";
            this.cgPreviewForeColor.UseMnemonic = false;
            // 
            // btnPreviewForeColor
            // 
            this.btnPreviewForeColor.Dpi = 0;
            this.btnPreviewForeColor.Location = new Point(22, 29);
            this.btnPreviewForeColor.Name = "btnPreviewForeColor";
            this.btnPreviewForeColor.Size = new Size(124, 25);
            this.btnPreviewForeColor.TabIndex = 0;
            this.btnPreviewForeColor.Text = "Choose Color...";
            this.btnPreviewForeColor.UseVisualStyleBackColor = true;
            // 
            // gpPreviewExt
            // 
            this.gpPreviewExt.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.gpPreviewExt.Controls.Add(this.tbPreviewExt);
            this.gpPreviewExt.Controls.Add(this.lvPreviewExt);
            this.gpPreviewExt.Controls.Add(this.btnPreviewAddExt);
            this.gpPreviewExt.Controls.Add(this.btnPreviewRemoveExt);
            this.gpPreviewExt.Controls.Add(this.rbPreviewPicture);
            this.gpPreviewExt.Controls.Add(this.rbPreviewText);
            this.gpPreviewExt.Controls.Add(this.rbPreviewMedia);
            this.gpPreviewExt.ForeColor = SystemColors.ControlText;
            this.gpPreviewExt.Location = new Point(11, 11);
            this.gpPreviewExt.Name = "gpPreviewExt";
            this.gpPreviewExt.Padding = new Padding(8);
            this.gpPreviewExt.Size = new Size(280, 440);
            this.gpPreviewExt.TabIndex = 0;
            this.gpPreviewExt.TabStop = false;
            this.gpPreviewExt.Text = "File extensions to preview";
            // 
            // tbPreviewExt
            // 
            this.tbPreviewExt.Location = new Point(158, 102);
            this.tbPreviewExt.MaxLength = 40;
            this.tbPreviewExt.Name = "tbPreviewExt";
            this.tbPreviewExt.Size = new Size(106, 27);
            this.tbPreviewExt.TabIndex = 4;
            this.tbPreviewExt.TextChanged += this.tbPreviewExt_TextChanged;
            // 
            // lvPreviewExt
            // 
            this.lvPreviewExt.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lvPreviewExt.BorderStyle = BorderStyle.FixedSingle;
            this.lvPreviewExt.Columns.AddRange(new ColumnHeader[] {
            this.clmPreviewExt});
            this.lvPreviewExt.FullRowSelect = true;
            this.lvPreviewExt.GridLines = true;
            this.lvPreviewExt.HeaderStyle = ColumnHeaderStyle.None;
            this.lvPreviewExt.HideSelection = false;
            this.lvPreviewExt.Location = new Point(11, 27);
            this.lvPreviewExt.MultiSelect = false;
            this.lvPreviewExt.Name = "lvPreviewExt";
            this.lvPreviewExt.Size = new Size(141, 400);
            this.lvPreviewExt.Sorting = SortOrder.Ascending;
            this.lvPreviewExt.TabIndex = 0;
            this.lvPreviewExt.UseCompatibleStateImageBehavior = false;
            this.lvPreviewExt.View = View.Details;
            this.lvPreviewExt.SelectedIndexChanged += this.lvPreviewExt_SelectedIndexChanged;
            this.lvPreviewExt.KeyDown += this.lvPreviewExt_KeyDown;
            // 
            // clmPreviewExt
            // 
            this.clmPreviewExt.Text = "";
            this.clmPreviewExt.Width = 100;
            // 
            // btnPreviewAddExt
            // 
            this.btnPreviewAddExt.Enabled = false;
            this.btnPreviewAddExt.Location = new Point(158, 131);
            this.btnPreviewAddExt.Name = "btnPreviewAddExt";
            this.btnPreviewAddExt.Size = new Size(106, 25);
            this.btnPreviewAddExt.TabIndex = 5;
            this.btnPreviewAddExt.UseVisualStyleBackColor = true;
            this.btnPreviewAddExt.Click += this.btnPreviewAddExt_Click;
            // 
            // btnPreviewRemoveExt
            // 
            this.btnPreviewRemoveExt.Enabled = false;
            this.btnPreviewRemoveExt.Location = new Point(158, 162);
            this.btnPreviewRemoveExt.Name = "btnPreviewRemoveExt";
            this.btnPreviewRemoveExt.Size = new Size(106, 25);
            this.btnPreviewRemoveExt.TabIndex = 6;
            this.btnPreviewRemoveExt.UseVisualStyleBackColor = true;
            this.btnPreviewRemoveExt.Click += this.btnPreviewRemoveExt_Click;
            // 
            // rbPreviewPicture
            // 
            this.rbPreviewPicture.AutoSize = true;
            this.rbPreviewPicture.Checked = true;
            this.rbPreviewPicture.Location = new Point(158, 27);
            this.rbPreviewPicture.Name = "rbPreviewPicture";
            this.rbPreviewPicture.Size = new Size(75, 24);
            this.rbPreviewPicture.TabIndex = 1;
            this.rbPreviewPicture.TabStop = true;
            this.rbPreviewPicture.Text = "Picture";
            this.rbPreviewPicture.UseVisualStyleBackColor = true;
            // 
            // rbPreviewText
            // 
            this.rbPreviewText.AutoSize = true;
            this.rbPreviewText.Location = new Point(158, 77);
            this.rbPreviewText.Name = "rbPreviewText";
            this.rbPreviewText.Size = new Size(57, 24);
            this.rbPreviewText.TabIndex = 3;
            this.rbPreviewText.Text = "Text";
            this.rbPreviewText.UseVisualStyleBackColor = true;
            // 
            // rbPreviewMedia
            // 
            this.rbPreviewMedia.AutoSize = true;
            this.rbPreviewMedia.Location = new Point(158, 52);
            this.rbPreviewMedia.Name = "rbPreviewMedia";
            this.rbPreviewMedia.Size = new Size(129, 24);
            this.rbPreviewMedia.TabIndex = 2;
            this.rbPreviewMedia.Text = "Movie & Music";
            this.rbPreviewMedia.UseMnemonic = false;
            this.rbPreviewMedia.UseVisualStyleBackColor = true;
            // 
            // tabPagePreview3
            // 
            this.tabPagePreview3.Controls.Add(this.lblPreviewVol);
            this.tabPagePreview3.Controls.Add(this.lblPreviewVolTitle);
            this.tabPagePreview3.Controls.Add(this.trackBarPreviewVol);
            this.tabPagePreview3.Controls.Add(this.gpPreviewFullScreenMonitor);
            this.tabPagePreview3.Controls.Add(this.gpPreviewWnd);
            this.tabPagePreview3.Location = new Point(4, 29);
            this.tabPagePreview3.Name = "tabPagePreview3";
            this.tabPagePreview3.Padding = new Padding(8);
            this.tabPagePreview3.Size = new Size(522, 516);
            this.tabPagePreview3.TabIndex = 1;
            this.tabPagePreview3.Text = "Preview windowing";
            this.tabPagePreview3.UseVisualStyleBackColor = true;
            // 
            // lblPreviewVol
            // 
            this.lblPreviewVol.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPreviewVol.Location = new Point(209, 341);
            this.lblPreviewVol.Name = "lblPreviewVol";
            this.lblPreviewVol.Size = new Size(50, 45);
            this.lblPreviewVol.TabIndex = 3;
            this.lblPreviewVol.Text = "100%";
            this.lblPreviewVol.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblPreviewVolTitle
            // 
            this.lblPreviewVolTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPreviewVolTitle.Location = new Point(11, 341);
            this.lblPreviewVolTitle.Name = "lblPreviewVolTitle";
            this.lblPreviewVolTitle.Size = new Size(192, 45);
            this.lblPreviewVolTitle.TabIndex = 2;
            this.lblPreviewVolTitle.Text = "Sound volume :";
            this.lblPreviewVolTitle.TextAlign = ContentAlignment.MiddleRight;
            // 
            // trackBarPreviewVol
            // 
            this.trackBarPreviewVol.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.trackBarPreviewVol.LargeChange = 50;
            this.trackBarPreviewVol.Location = new Point(265, 341);
            this.trackBarPreviewVol.Maximum = 1000;
            this.trackBarPreviewVol.Name = "trackBarPreviewVol";
            this.trackBarPreviewVol.Size = new Size(202, 56);
            this.trackBarPreviewVol.TabIndex = 4;
            this.trackBarPreviewVol.TickFrequency = 100;
            this.trackBarPreviewVol.Scroll += this.trackBarPreviewVol_Scroll;
            // 
            // gpPreviewFullScreenMonitor
            // 
            this.gpPreviewFullScreenMonitor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gpPreviewFullScreenMonitor.Controls.Add(this.lblPreviewFullscreen);
            this.gpPreviewFullScreenMonitor.Controls.Add(this.lcPreviewFullScreenInfo);
            this.gpPreviewFullScreenMonitor.Controls.Add(this.lcPreviewFullScreenFixedMonitor);
            this.gpPreviewFullScreenMonitor.Controls.Add(this.lcPreviewFullScreenMonitor);
            this.gpPreviewFullScreenMonitor.ForeColor = SystemColors.ControlText;
            this.gpPreviewFullScreenMonitor.Location = new Point(11, 178);
            this.gpPreviewFullScreenMonitor.Name = "gpPreviewFullScreenMonitor";
            this.gpPreviewFullScreenMonitor.Size = new Size(456, 152);
            this.gpPreviewFullScreenMonitor.TabIndex = 1;
            this.gpPreviewFullScreenMonitor.TabStop = false;
            this.gpPreviewFullScreenMonitor.Text = "Full Screen ";
            // 
            // lblPreviewFullscreen
            // 
            this.lblPreviewFullscreen.AutoSize = true;
            this.lblPreviewFullscreen.Location = new Point(22, 29);
            this.lblPreviewFullscreen.Name = "lblPreviewFullscreen";
            this.lblPreviewFullscreen.Size = new Size(445, 20);
            this.lblPreviewFullscreen.TabIndex = 0;
            this.lblPreviewFullscreen.Text = "Preview window goes fullscreen by hot key (Numpad '.' as default)";
            // 
            // lcPreviewFullScreenInfo
            // 
            this.lcPreviewFullScreenInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcPreviewFullScreenInfo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcPreviewFullScreenInfo.LabelText = "Info text visibility";
            this.lcPreviewFullScreenInfo.Location = new Point(22, 53);
            this.lcPreviewFullScreenInfo.Margin = new Padding(3, 5, 3, 5);
            this.lcPreviewFullScreenInfo.Name = "lcPreviewFullScreenInfo";
            this.lcPreviewFullScreenInfo.Size = new Size(414, 24);
            this.lcPreviewFullScreenInfo.TabIndex = 1;
            this.lcPreviewFullScreenInfo.UseStripeColor = true;
            // 
            // lcPreviewFullScreenFixedMonitor
            // 
            this.lcPreviewFullScreenFixedMonitor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcPreviewFullScreenFixedMonitor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcPreviewFullScreenFixedMonitor.LabelText = "Fixed monitor:";
            this.lcPreviewFullScreenFixedMonitor.Location = new Point(22, 117);
            this.lcPreviewFullScreenFixedMonitor.Margin = new Padding(3, 5, 3, 5);
            this.lcPreviewFullScreenFixedMonitor.Name = "lcPreviewFullScreenFixedMonitor";
            this.lcPreviewFullScreenFixedMonitor.Size = new Size(414, 24);
            this.lcPreviewFullScreenFixedMonitor.TabIndex = 3;
            this.lcPreviewFullScreenFixedMonitor.UseStripeColor = true;
            // 
            // lcPreviewFullScreenMonitor
            // 
            this.lcPreviewFullScreenMonitor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcPreviewFullScreenMonitor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcPreviewFullScreenMonitor.LabelText = "The monitor to display full screen";
            this.lcPreviewFullScreenMonitor.Location = new Point(22, 85);
            this.lcPreviewFullScreenMonitor.Margin = new Padding(3, 4, 3, 4);
            this.lcPreviewFullScreenMonitor.Name = "lcPreviewFullScreenMonitor";
            this.lcPreviewFullScreenMonitor.Size = new Size(414, 24);
            this.lcPreviewFullScreenMonitor.TabIndex = 2;
            this.lcPreviewFullScreenMonitor.SelectedIndexChanged += this.lcPreviewFullScreenMonitor_SelectedIndexChanged;
            // 
            // gpPreviewWnd
            // 
            this.gpPreviewWnd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gpPreviewWnd.Controls.Add(this.nudTextPreviewMaxHeight);
            this.gpPreviewWnd.Controls.Add(this.nudPreviewMovieMaxHeight);
            this.gpPreviewWnd.Controls.Add(this.lnTextPreviewSizeKB);
            this.gpPreviewWnd.Controls.Add(this.lnTextPreviewMaxWidth);
            this.gpPreviewWnd.Controls.Add(this.lnPreviewMovieMaxWidth);
            this.gpPreviewWnd.Controls.Add(this.nudPreviewMaxHeight);
            this.gpPreviewWnd.Controls.Add(this.lnPreviewMaxWidth);
            this.gpPreviewWnd.ForeColor = SystemColors.ControlText;
            this.gpPreviewWnd.Location = new Point(11, 11);
            this.gpPreviewWnd.Name = "gpPreviewWnd";
            this.gpPreviewWnd.Size = new Size(456, 161);
            this.gpPreviewWnd.TabIndex = 0;
            this.gpPreviewWnd.TabStop = false;
            this.gpPreviewWnd.Text = "Size of preview window";
            // 
            // nudTextPreviewMaxHeight
            // 
            this.nudTextPreviewMaxHeight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nudTextPreviewMaxHeight.Location = new Point(372, 91);
            this.nudTextPreviewMaxHeight.Name = "nudTextPreviewMaxHeight";
            this.nudTextPreviewMaxHeight.Size = new Size(64, 27);
            this.nudTextPreviewMaxHeight.TabIndex = 5;
            this.nudTextPreviewMaxHeight.TextAlign = HorizontalAlignment.Center;
            // 
            // nudPreviewMovieMaxHeight
            // 
            this.nudPreviewMovieMaxHeight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nudPreviewMovieMaxHeight.Location = new Point(372, 60);
            this.nudPreviewMovieMaxHeight.Name = "nudPreviewMovieMaxHeight";
            this.nudPreviewMovieMaxHeight.Size = new Size(64, 27);
            this.nudPreviewMovieMaxHeight.TabIndex = 3;
            this.nudPreviewMovieMaxHeight.TextAlign = HorizontalAlignment.Center;
            // 
            // lnTextPreviewSizeKB
            // 
            this.lnTextPreviewSizeKB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnTextPreviewSizeKB.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnTextPreviewSizeKB.LabelText = "text file size (KiB)";
            this.lnTextPreviewSizeKB.Location = new Point(22, 126);
            this.lnTextPreviewSizeKB.Margin = new Padding(3, 4, 3, 4);
            this.lnTextPreviewSizeKB.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnTextPreviewSizeKB.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnTextPreviewSizeKB.Name = "lnTextPreviewSizeKB";
            this.lnTextPreviewSizeKB.NumericUpDownWidth = 64;
            this.lnTextPreviewSizeKB.Size = new Size(344, 23);
            this.lnTextPreviewSizeKB.TabIndex = 6;
            this.lnTextPreviewSizeKB.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // lnTextPreviewMaxWidth
            // 
            this.lnTextPreviewMaxWidth.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnTextPreviewMaxWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnTextPreviewMaxWidth.LabelText = "Text";
            this.lnTextPreviewMaxWidth.Location = new Point(22, 91);
            this.lnTextPreviewMaxWidth.Margin = new Padding(3, 4, 3, 4);
            this.lnTextPreviewMaxWidth.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnTextPreviewMaxWidth.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnTextPreviewMaxWidth.Name = "lnTextPreviewMaxWidth";
            this.lnTextPreviewMaxWidth.NumericUpDownWidth = 64;
            this.lnTextPreviewMaxWidth.Size = new Size(344, 23);
            this.lnTextPreviewMaxWidth.TabIndex = 4;
            this.lnTextPreviewMaxWidth.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // lnPreviewMovieMaxWidth
            // 
            this.lnPreviewMovieMaxWidth.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewMovieMaxWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewMovieMaxWidth.LabelText = "Movie";
            this.lnPreviewMovieMaxWidth.Location = new Point(22, 60);
            this.lnPreviewMovieMaxWidth.Margin = new Padding(3, 4, 3, 4);
            this.lnPreviewMovieMaxWidth.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnPreviewMovieMaxWidth.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnPreviewMovieMaxWidth.Name = "lnPreviewMovieMaxWidth";
            this.lnPreviewMovieMaxWidth.NumericUpDownWidth = 64;
            this.lnPreviewMovieMaxWidth.Size = new Size(344, 23);
            this.lnPreviewMovieMaxWidth.TabIndex = 2;
            this.lnPreviewMovieMaxWidth.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // nudPreviewMaxHeight
            // 
            this.nudPreviewMaxHeight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nudPreviewMaxHeight.Location = new Point(372, 29);
            this.nudPreviewMaxHeight.Name = "nudPreviewMaxHeight";
            this.nudPreviewMaxHeight.Size = new Size(64, 27);
            this.nudPreviewMaxHeight.TabIndex = 1;
            this.nudPreviewMaxHeight.TextAlign = HorizontalAlignment.Center;
            // 
            // lnPreviewMaxWidth
            // 
            this.lnPreviewMaxWidth.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewMaxWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewMaxWidth.LabelText = "Picture";
            this.lnPreviewMaxWidth.Location = new Point(22, 29);
            this.lnPreviewMaxWidth.Margin = new Padding(3, 4, 3, 4);
            this.lnPreviewMaxWidth.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.lnPreviewMaxWidth.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnPreviewMaxWidth.Name = "lnPreviewMaxWidth";
            this.lnPreviewMaxWidth.NumericUpDownWidth = 64;
            this.lnPreviewMaxWidth.Size = new Size(344, 23);
            this.lnPreviewMaxWidth.TabIndex = 0;
            this.lnPreviewMaxWidth.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // optionPanelItemSubFolMenu
            // 
            this.optionPanelItemSubFolMenu.Controls.Add(this.lcSubDirTipSorting);
            this.optionPanelItemSubFolMenu.Controls.Add(this.lnPreviewDelayOnMenu);
            this.optionPanelItemSubFolMenu.Controls.Add(this.lnDragHoverMenuDelay);
            this.optionPanelItemSubFolMenu.Controls.Add(this.lcSubDirTipMenuOpacity);
            this.optionPanelItemSubFolMenu.Controls.Add(this.cgSubFolderMenu);
            this.optionPanelItemSubFolMenu.Controls.Add(this.chbSubDirTipForVersatileBarV);
            this.optionPanelItemSubFolMenu.Controls.Add(this.chbSubDirTipForVersatileBarH);
            this.optionPanelItemSubFolMenu.Location = new Point(180, 40);
            this.optionPanelItemSubFolMenu.Name = "optionPanelItemSubFolMenu";
            this.optionPanelItemSubFolMenu.Padding = new Padding(8);
            this.optionPanelItemSubFolMenu.Size = new Size(546, 565);
            // 
            // lcSubDirTipSorting
            // 
            this.lcSubDirTipSorting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lcSubDirTipSorting.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lcSubDirTipSorting.ComboBoxWidth = 225;
            this.lcSubDirTipSorting.LabelText = "Sorting";
            this.lcSubDirTipSorting.Location = new Point(22, 361);
            this.lcSubDirTipSorting.Margin = new Padding(3, 4, 3, 4);
            this.lcSubDirTipSorting.Name = "lcSubDirTipSorting";
            this.lcSubDirTipSorting.Size = new Size(488, 24);
            this.lcSubDirTipSorting.TabIndex = 3;
            this.lcSubDirTipSorting.UseStripeColor = true;
            // 
            // lnPreviewDelayOnMenu
            // 
            this.lnPreviewDelayOnMenu.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lnPreviewDelayOnMenu.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lnPreviewDelayOnMenu.LabelText = "Preview delay";
            this.lnPreviewDelayOnMenu.Location = new Point(22, 454);
        }
        #endregion
    }
}
