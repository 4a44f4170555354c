using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;
using EvbeTec;

namespace PritaNix {
    using static QExtensionMethods;

    internal class CommandEditorForm : Form {
        // 定数値
        private const string KEYDISPLAYSTR_NA = "";

        /// <summary>
        /// Commands whose value falls in the excluded range are never offered in the combo or
        /// accepted when typed.
        /// </summary>
        private static readonly ScriptingCommand[] ScriptingCommandSubSet = Enum.GetValues(typeof(ScriptingCommand)).OfType<ScriptingCommand>().Where((sc) => (int)sc < 154 || 180 < (int)sc).ToArray();
        private sealed class TupleInfoBitmap {
            public static TupleInfoBitmap Create(CommandButtonInfo cbi, Bitmap bmp = null) { return new TupleInfoBitmap() { Info = cbi, Bitmap = bmp }; }
            public CommandButtonInfo Info { get; private set; }
            public Bitmap Bitmap { get; set; }
        }
        private readonly TextBox[] ScriptingArgumentTextBoxes;
        private readonly Button[] ScriptingArgumentButtons;

        // 親フォーム
        private CommandEditorForm parentForm;
        // 編集対象の原本
        private readonly CommandButtonInfo originalInfo;
        // 編集用の複製
        private CommandButtonInfo temporaryInfo;
        // 画像破棄予約
        private readonly List<Image> ImageTrash = new List<Image>();
        // 同じボタンであるとみなす内部コマンド
        private Func<BuiltinCommandID, bool> forbiddenBuiltinDuplicationCheckHandler;
        // キーショートカットを上書きするかどうかを決定し、上書きする場合は上書き処理を行う。
        private Func<Keys, CommandButtonInfo, Dictionary<int, KeyboardShortcutItem>, List<KeyboardShortcutItem>, bool> overwriteKeyShortcutHandler;
        // 取消ハンドラ
        private readonly List<KeyboardShortcutItem> sessionCanceler = new List<KeyboardShortcutItem>();
        // 取消用クローンセット
        private Dictionary<int, KeyboardShortcutItem> keyItemsSubsetClone;
        private Dictionary<int, KeyboardShortcutItem> keyItemsSubsetOriginal;
        // 取消用上書き済みキーリスト
        private readonly List<KeyboardShortcutItem> overwrittenKeysInNode = new List<KeyboardShortcutItem>();
        // 取消用削除済みキーリスト
        private readonly List<CommandButtonInfo> removedKeysInNode = new List<CommandButtonInfo>();

        private bool fSuppressFilePathTextChanged, fSuppressIconResourceTextChanged;
        private readonly bool fStandAlone;
        private readonly bool fCreateNew;
        private readonly bool fRoot;
        private bool fDisplayTextEdited = false;
        private Image bmpDummy = Resources_Image.dummy16;
        private ContextMenuStripEx contextMenuTokens;
        private IContainer components;
		#region Designer offline

		/// <summary>
		/// Root editor (no parent) clones the shortcut map so edits stay private until OK; a child
		/// editor shares its parent's map, so a child's changes are visible to the parent at once
		/// and are undone only by the parent's cancel handling.
		/// </summary>
		public CommandEditorForm(CommandButtonInfo cbi, CommandEditorForm parentForm = null, bool fCreateNew = false, Func<BuiltinCommandID, bool> isForbiddenBuiltinDuplication = null, Func<Keys, CommandButtonInfo, Dictionary<int, KeyboardShortcutItem>, List<KeyboardShortcutItem>, bool> overWriteKeyShortcutHandler = null, Dictionary<int, KeyboardShortcutItem> keyItemsSubset = null, bool fStandAlone = true) {
            this.originalInfo = cbi;
            this.parentForm = parentForm;
            this.fCreateNew = fCreateNew;
            this.fRoot = (parentForm == null);
            this.fStandAlone = fStandAlone;

            // Editing works on a clone so Cancel leaves originalInfo untouched; CopyFrom in
            // OnApplied is the only place the original is updated.
            this.temporaryInfo = cbi.Clone(fRoot, true, true);
            if(fCreateNew) {
                temporaryInfo.TargetView = TargetView.None;
            }
            forbiddenBuiltinDuplicationCheckHandler = isForbiddenBuiltinDuplication;

            if(overWriteKeyShortcutHandler is null) {
                overwriteKeyShortcutHandler = OverwriteKeyShortcutHandlerForStandAlone;
            } else {
                overwriteKeyShortcutHandler = overWriteKeyShortcutHandler;
            }

            // With no subset given, the map starts from every registered shortcut; a root given a
            // subset keeps the caller's dictionary to copy back into on OK when not stand-alone.
            if(keyItemsSubset is null) {
                this.keyItemsSubsetClone = CreateKeyShortcutsUniversalSet();
            } else if(fRoot) {
                this.keyItemsSubsetOriginal = keyItemsSubset;
                this.keyItemsSubsetClone = new Dictionary<int, KeyboardShortcutItem>(keyItemsSubset);
            } else {
                this.keyItemsSubsetClone = keyItemsSubset;
            }

            InitializeComponent();

            lbSubItems.ItemHeight = Graphic.ScaleByMax(lbSubItems.ItemHeight);
            lbSubItems.Height = tabPageSubItems.Height - 80;
            lbGroups.Height = cmbGroupAction.Top - lbGroups.Top - 6;

            lnFileTimeout.Value = (decimal)Config.ResolverLongTimeout;
            Localize();
            SetImages();

            ScriptingArgumentTextBoxes = new[] { tbArg1, tbArg2, tbArg3, tbArg4, tbArg5, tbArg6, tbArg7, tbArg8 };

            ScriptingArgumentButtons = new[] { btnTokenForArg1, btnTokenForArg2, btnTokenForArg3, btnTokenForArg4, btnTokenForArg5, btnTokenForArg6, btnTokenForArg7, btnTokenForArg8 };

            if(fRoot) {
                WindowUtil.GetFormStartBounds(this, "CommandEditorBounds", false);
            } else {
                this.StartPosition = FormStartPosition.Manual;
                Bounds = new Rectangle(new Point(parentForm.Left + 32, parentForm.Top + 32), parentForm.Size);
            }
        }

        /// <summary>
        /// While the shortcut box has focus, characters must not act as mnemonics for other
        /// controls.
        /// </summary>
        protected override bool ProcessDialogChar(char charCode) {
            if(tbKeyshortcut.Focused) {
                return true;
            } else {
                return base.ProcessDialogChar(charCode);
            }
        }

        /// <summary>
        /// In the shortcut box, Alt combinations and modified navigation keys are swallowed so they
        /// are captured rather than moving focus or triggering accelerators.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if(tbKeyshortcut.Focused) {
                var keyCode = keyData & Keys.KeyCode;
                var modifiers = keyData & Keys.Modifiers;

                if(modifiers.HasFlag(Keys.Alt)) {
                    return true;
                } else if(keyData == (Keys.LButton | Keys.Back | Keys.Control)
                      || keyData == (Keys.LButton | Keys.Back | Keys.Shift | Keys.Control)) {
                    // 未調査
                    return true;
                } else if(modifiers != Keys.None && 33 <= (int)keyCode && (int)keyCode <= 40) {
                    // 上記キーは、ダイアログ内でアクセラレータの扱いになる。
                    return true;
                }
            } else if(lbSubItems.Focused && keyData == Keys.Return) {
                if(btnEditSubItem.Enabled) {
                    btnEditSubItem.PerformClick();
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Escape in the shortcut box clears the key (see PreviewKeyDown) instead of closing the
        /// dialog through the cancel button.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            if(keyData == Keys.Escape && ActiveControl == tbKeyshortcut) {
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void Localize() {
            Text = (fCreateNew ? StringResources.CommandBar.Editor[1] : StringResources.CommandBar.Editor[0]);
            tabPageMain.Text = StringResources.CommandBar.Editor[2];
            tabPageSubItems.Text = StringResources.CommandBar.Editor[3];
            lblType.Text = StringResources.CommandBar.Editor[4];
            lblSubType.Text = (HasParent ? StringResources.CommandBar.Editor[41] : StringResources.CommandBar.Editor[5]);
            lblIconPath.Text = StringResources.CommandBar.Editor[6];
            chbKeyShortcut.Text = StringResources.CommandBar.Editor[7];
            chbLabelEnabled.Text = StringResources.CommandBar.Editor[8];
            chbImageEnabled.Text = StringResources.CommandBar.Editor[9];
            gbOptions.Text = StringResources.CommandBar.Editor[10];
            lblBuilinCommand.Text = StringResources.CommandBar.Editor[11];
            lblScriptingCommand.Text = StringResources.CommandBar.Editor[12];
            lblSCArgs.Text = StringResources.CommandBar.Editor[13];
            tabPage1.Text = StringResources.CommandBar.Editor[14];
            tabPage2.Text = StringResources.CommandBar.Editor[15];
            lblPath.Text = StringResources.CommandBar.Editor[16];
            lblFileArgs.Text = StringResources.CommandBar.Editor[17];
            lblWorkDir.Text = StringResources.CommandBar.Editor[18];
            lblFileVerb.Text = StringResources.CommandBar.Editor[19];
            lblFileAction.Text = StringResources.CommandBar.Editor[20];
            lnFileTimeout.LabelText = StringResources.CommandBar.Editor[21];
            chbFileSkipResolution.Text = StringResources.CommandBar.Editor[22];
            chbFileAllowDrop.Text = StringResources.CommandBar.Editor[23];
            chbFileExpand.Text = StringResources.CommandBar.Editor[24];
            lblGropName.Text = StringResources.CommandBar.Editor[25];
            lblGroupAction.Text = StringResources.CommandBar.Editor[26];
            chbGroupExpand.Text = StringResources.CommandBar.Editor[27];
            chbFixation.Text = StringResources.CommandBar.Editor[29];
            lblTargetView.Text = StringResources.CommandBar.Editor[30];
            cmbTargetView.Items.AddRange(new[] { StringResources.CommandBar.Editor[31], StringResources.CommandBar.Editor[32], StringResources.CommandBar.Editor[33], StringResources.CommandBar.Editor[34] });
            lcFileWindowSize.Items.AddRange(new [] {StringResources.CommandBar.WindowSize[0], StringResources.CommandBar.WindowSize[1], StringResources.CommandBar.WindowSize[2],StringResources.CommandBar.WindowSize[3] });
            lcFileWindowSize.LabelText = StringResources.CommandBar.Editor[36];
            tabPage3.Text = StringResources.CommandBar.Editor[37];
            lblScript.Text = StringResources.CommandBar.Editor[38];
            chbScriptWaitReturn.Text = StringResources.CommandBar.Editor[39];
            lnScriptTimeout.LabelText = StringResources.CommandBar.Editor[40];
            btnEditSubItem.Text = StringResources.Dialogs.Buttons[16];
            btnCopySubItem.Text = StringResources.Dialogs.Buttons[17];
            btnOK.Text = StringResources.Dialogs.Buttons[0];
            btnCancel.Text = StringResources.Dialogs.Buttons[1];

            toolTip1.SetToolTip(llScriptingComnmnads, Resources_String.SiteURL_commands);
            Font = Graphic.CreateDefaultFont();
            fntBold = Graphic.CreateDefaultFont(Font.SizeInPoints, FontStyle.Bold);
            lblScriptingCommand.Font = fntBold;
            lblPath.Font = fntBold;
            lblGropName.Font = fntBold;
            lblBuilinCommand.Font = fntBold;
        }

        private void SetImages() {
            var strip = Graphic.ImageStripCache[Graphic.SelectValueByMaxScaling(ImageStripKey.FileOperations16, ImageStripKey.FileOperations24)];
            btnDeleteSubItem.Image = (Image)strip[4];
            btnRemoveGroup.Image = (Image)strip[4];
            btnCreateSubItem.Image = (Image)strip[7];
            btnAddGroup.Image = (Image)strip[7];
            btnChooseImage.Image = (Image)strip[6];

            strip = Graphic.ImageStripCache[Graphic.SelectValueByMaxScaling(ImageStripKey.Arrow96, ImageStripKey.Arrow120, ImageStripKey.Arrow144)];
            btnDownSubItem.Image = (Image)strip[1];
            btnUpSubItem.Image = (Image)strip[3];
        }

        private void Initialize() {
            fSuppressFilePathTextChanged = true;
            fSuppressIconResourceTextChanged = true;
            SuspendLayout();

            chbLabelEnabled.Checked = temporaryInfo.TextLabelEnabled;
            tbDisplayText.Text = (InitialDisplayText ?? temporaryInfo.DisplayText);
            tbIconPath.Text = temporaryInfo.IconResource;
            chbImageEnabled.Checked = !temporaryInfo.ImageDisabled;
            chbFixation.Checked = (temporaryInfo.Fixation != 0);
            // The combo's first entry stands for TargetView value -1, hence the +1 here and the -1
            // when reading it back.
            cmbTargetView.SetSelectedIndexSafe((int)temporaryInfo.TargetView + 1);
            lcFileWindowSize.SetSelectedIndexSafe(temporaryInfo.WindowSize);
            chbGroupExpand.Checked = true;
            chbFileExpand.Checked = true;
            if(temporaryInfo.KeyChanged) {
                chbKeyShortcut.Checked = KeyShortcuts.Enabled(temporaryInfo.TemporaryKeyboardShortcut);
                // Flag bits are masked off so only the key combination is shown.
                tbKeyshortcut.Text = KeyShortcuts.ToString((Keys)(temporaryInfo.TemporaryKeyboardShortcut & ~0x300000));
            } else {
                // A button with no key at all shows the checkbox checked, so a newly typed key
                // starts enabled.
                chbKeyShortcut.Checked = (temporaryInfo.KeyboardShortcut == 0 || KeyShortcuts.Enabled(temporaryInfo.KeyboardShortcut));
                tbKeyshortcut.Text = KeyShortcuts.ToString((Keys)(temporaryInfo.KeyboardShortcut & ~0x300000));
            }

            if(temporaryInfo.Type == CommandType.PlugIn) {
                // プラグインの場合はコンボボックスとタブなどを無効にする
                cmbType.Items.Add(StringResources.CommandBar.Type[4]);
                cmbType.SetSelectedIndexSafe(0);
                cmbType.Enabled = false;
                cmbSubType.Enabled = false;
                cmbTargetView.Enabled = false;
                tabControl.TabPages.Remove(tabPageSubItems);
                ActivateTypePanel(CommandType.PlugIn);
            } else {
                cmbType.Items.AddRange(StringResources.CommandBar.Type.Take(4).ToArray());
                cmbType.SetSelectedIndexSafe(TypeToIndex(temporaryInfo.Type));
                if(!HasParent) {
                    cmbSubType.Items.AddRange(StringResources.CommandBar.SubType);
                    cmbSubType.SetSelectedIndexSafe((int)temporaryInfo.SubType);
                } else {
                    cmbSubType.Items.AddRange(new[] { StringResources.CommandBar.Editor[42], StringResources.CommandBar.Editor[43] });
                    // A new child button defaults to the drop-down sub type.
                    cmbSubType.SetSelectedIndexSafe((fCreateNew && !fRoot) ? (int)CommandSubType.DropDown : (int)temporaryInfo.SubType);
                }
                cmbSubType.Enabled = (temporaryInfo.Type != CommandType.BuiltIn);

                cmbFileAction.Items.AddRange(StringResources.CommandBar.FileAction);
                cmbFileAction.SetSelectedIndexSafe(0);
                cmbFileAction.UpdateDropDownWidth();
                cmbGroupAction.Items.AddRange(StringResources.CommandBar.GroupAction);
                cmbGroupAction.SetSelectedIndexSafe(0);

                if(temporaryInfo.SubItems != null) {
                    foreach(var item in temporaryInfo.SubItems) {
                        lbSubItems.Items.Add(TupleInfoBitmap.Create(item));
                    }
                }
                cmbBuiltInCommandID.Items.AddRange(StringResources.ButtonBar.Buttons);
                if(temporaryInfo.Type == CommandType.BuiltIn) {
                    cmbBuiltInCommandID.SetSelectedIndexSafe(temporaryInfo.CommandID);
                }

                foreach(var item in ScriptingCommandSubSet) {
                    cmbScriptingCommand.Items.Add(item);
                }
                if(temporaryInfo.Type == CommandType.ScriptingCommand) {
                    // An ID that is not a defined ScriptingCommand falls back to 0; one outside
                    // the offered subset selects nothing.
                    var sc = (ScriptingCommand)(EnumValidator.IsValid<ScriptingCommand>(temporaryInfo.CommandID) ? temporaryInfo.CommandID : 0);
                    cmbScriptingCommand.SetSelectedIndexSafe(Array.IndexOf(ScriptingCommandSubSet, sc));
                    if(temporaryInfo.Arguments != null) {
                        for(var i = 0; i < ScriptingArgumentTextBoxes.Length; i++) {
                            if(temporaryInfo.Arguments.Length > i) {
                                ScriptingArgumentTextBoxes[i].Text = temporaryInfo.Arguments[i];
                            }
                        }
                    }
                }

                cmbGroupName.Items.Add(StringResources.CommandBar.Editor[35]);
                cmbGroupName.Disableds = new object[] { StringResources.CommandBar.Editor[35] };
                foreach(var item in GroupManager.Items) {
                    if(item.Items.Count > 0) {
                        cmbGroupName.Items.Add(item.Name);
                    }
                }
                cmbGroupName.SelectedIndex = 0;
                cmbGroupName.UpdateDropDownWidth();
                if(temporaryInfo.Type == CommandType.Group) {
                    if(temporaryInfo.GroupNames != null) {
                        foreach(var gname in temporaryInfo.GroupNames) {
                            lbGroups.Items.Add(gname);
                        }
                        GroupItemInfo firstGroupItem = temporaryInfo.FirstGroupItem;
                        if(firstGroupItem != null) {
                            lbGroups.SelectedItem = firstGroupItem.Name;
                        }
                    }
                    cmbGroupAction.SetSelectedIndexSafe((int)temporaryInfo.GroupAction);
                    chbGroupExpand.Checked = temporaryInfo.ExpandTypeDependentMembers;
                }

                if(temporaryInfo.Type == CommandType.File) {
                    tbFilePath.Text = temporaryInfo.Path;
                    tbFilePath.Tag = temporaryInfo.IDL;
                    tbFileVerb.Text = temporaryInfo.Verb;

                    if(temporaryInfo.Arguments != null) {
                        if(temporaryInfo.Arguments.Length != 0)
                            tbFileArgs.Text = temporaryInfo.Arguments[0];
                        if(temporaryInfo.Arguments.Length > 1)
                            tbFileWorkDir.Text = temporaryInfo.Arguments[1];
                    }

                    if(PathString.IsDrive(temporaryInfo.Path)) {
                        using(var item = new ShellItem(temporaryInfo.IDL, true)) {
                            if(item.IsRemovable && DriveMonitor.IsReady(item.Path)) {
                                int serial = PathString.GetVolumeSerialNumber(item.Path);
                                if(serial != -1) {
                                    var text = CommandButtonManager.GetUserVolumeLableFromSerialNumber(serial);
                                    if(text != null) {
                                        tbDisplayText.Text = text;
                                    }
                                }
                            }
                        }
                    }
                    cmbFileAction.SetSelectedIndexSafe((int)temporaryInfo.FileAction);
                    lnFileTimeout.Value = Config.EnsureRange(temporaryInfo.ResolutionTimeout, 60000, 0);
                    chbFileSkipResolution.Checked = temporaryInfo.SkipResolution;
                    tbFileVerb.Enabled = (temporaryInfo.FileAction == CommandFileAction.ShellExecute);
                    chbFileAllowDrop.Checked = !temporaryInfo.DropNotAllowed;
                    chbFileExpand.Checked = temporaryInfo.ExpandTypeDependentMembers;
                    // A new File button starts with waiting for the return value off.
                    chbScriptWaitReturn.Checked = (!fCreateNew) && (!temporaryInfo.NoWaitForReturnValue);
                    lnScriptTimeout.Value = temporaryInfo.MaxWaitForReturnValue;
                }

                // テキストボックスとタブを設定したのでOKボタンの検査を行う
                ActivateTypePanel(temporaryInfo.Type);
                // Handlers are attached only after the controls are filled, so populating them
                // does not rewrite temporaryInfo or the label.
                cmbType.SelectedIndexChanged += cmbType_SelectedIndexChanged;
                cmbBuiltInCommandID.SelectedIndexChanged += cmbBuiltInCommandID_SelectedIndexChanged;
                cmbFileAction.SelectedIndexChanged += cmbFileAction_SelectedIndexChanged;
            }
            // A new button with no label gets the default text.
            if(string.IsNullOrWhiteSpace(tbDisplayText.Text) && fCreateNew) {
                tbDisplayText.Text = StringResources.CommandBar.Editor[28];
            }
            // The preview is drawn from the original, not the clone; images created here go to
            // ImageTrash and are freed in Dispose.
            pictureBox1.Image = QCommandBar.ImageCache.CreateImageForInfo(originalInfo, 48, ImageTrash, true);

            if(pictureBox1.Image == null && temporaryInfo.Type == CommandType.PlugIn && PluginManager.TryGetPluginInformation(temporaryInfo.PluginID, out var pluginInfo) && pluginInfo.ImageLarge != null) {
                pictureBox1.Image = pluginInfo.ImageLarge;
            }

            this.fSuppressFilePathTextChanged = false;
            this.fSuppressIconResourceTextChanged = false;
            this.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds temporaryInfo from the controls, first resetting every type-specific field so
        /// that values from a previously selected type never survive a type switch. With fSave
        /// false it only previews and refreshes the icon; with fSave true it also resolves file
        /// details and replaces the sub-items from the list box.
        /// </summary>
        private void RefreshCommandButtonInfo(bool fSave = false) {

            if(temporaryInfo.Type == CommandType.PlugIn) {
                if(tbDisplayText.Text != InitialDisplayText) {
                    temporaryInfo.DisplayText = PathString.LimitLength(tbDisplayText.Text, 5120);
                }
            } else {
                temporaryInfo.Type = IndexToType(cmbType.SelectedIndex);
                temporaryInfo.SubType = (CommandSubType)cmbSubType.SelectedIndex;
                // On save a File button's label is decided in the File branch below, which may
                // fall back to the shell display name, so it is not overwritten here.
                if((!fSave) || temporaryInfo.Type != CommandType.File) {
                    temporaryInfo.DisplayText = PathString.LimitLength(tbDisplayText.Text, 5120);
                }
            }
            temporaryInfo.FileAction = CommandFileAction.Default;
            temporaryInfo.GroupAction = CommandGroupAction.Default;
            temporaryInfo.TextLabelEnabled = chbLabelEnabled.Checked;
            temporaryInfo.ImageDisabled = !chbImageEnabled.Checked;
            temporaryInfo.Fixation = (chbFixation.Checked ? 1 : 0);
            temporaryInfo.CommandID = 0;
            temporaryInfo.GroupNames = null;
            temporaryInfo.Arguments = null;

            temporaryInfo.ResolutionTimeout = Config.ResolverLongTimeout;
            temporaryInfo.Path = null;
            temporaryInfo.IDL = null;
            temporaryInfo.IsGroupFile = false;
            temporaryInfo.SkipResolution = false;
            temporaryInfo.TargetView = (TargetView)(cmbTargetView.SelectedIndex - 1);
            temporaryInfo.WindowSize = lcFileWindowSize.SelectedIndex;
            temporaryInfo.ExpandTypeDependentMembers = false;
            switch(temporaryInfo.Type) {
                case CommandType.BuiltIn:
                    if(cmbBuiltInCommandID.SelectedIndex != -1) {
                        temporaryInfo.CommandID = cmbBuiltInCommandID.SelectedIndex;
                    }
                    break;
                case CommandType.File:
                    temporaryInfo.FileAction = (CommandFileAction)cmbFileAction.SelectedIndex;
                    temporaryInfo.IDL = tbFilePath.Tag as byte[];
                    temporaryInfo.Path = tbFilePath.Text;
                    var args = new List<string>();
                    // Arguments are positional: slot 0 holds the arguments and slot 1 the working
                    // directory, so a null is inserted when only a working directory is given,
                    // e.g. args "" and dir "C:\w" give { null, "C:\w" }.
                    if(!string.IsNullOrEmpty(tbFileArgs.Text)) {
                        args.Add(tbFileArgs.Text);
                    }
                    if(!string.IsNullOrEmpty(tbFileWorkDir.Text)) {
                        if(args.Count == 0) {
                            args.Add(null);
                        }
                        args.Add(tbFileWorkDir.Text);
                    }
                    if(args.Count > 0) {
                        temporaryInfo.Arguments = args.ToArray();
                    }
                    if(!string.IsNullOrWhiteSpace(tbFileVerb.Text)) {
                        temporaryInfo.Verb = tbFileVerb.Text;
                    }
                    temporaryInfo.ExpandTypeDependentMembers = chbFileExpand.Checked;
                    temporaryInfo.DropNotAllowed = !chbFileAllowDrop.Checked;
                    if(fSave) {
                        temporaryInfo.ResolutionTimeout = (int)lnFileTimeout.Value;
                        temporaryInfo.IsGroupFile = (!temporaryInfo.IsFolder && QGroupOpener.IsGroupFile(temporaryInfo.Path));
                        temporaryInfo.SkipResolution = chbFileSkipResolution.Enabled && chbFileSkipResolution.Checked;
                        temporaryInfo.NoWaitForReturnValue = !chbScriptWaitReturn.Checked;
                        temporaryInfo.MaxWaitForReturnValue = (int)lnScriptTimeout.Value;
                        // On save the label falls back to the shell item's display name, then to
                        // the file name, whenever the text box is empty.
                        using(var item = new ShellItem(temporaryInfo.IDL, true)) {
                            if(PathString.IsDrive(temporaryInfo.Path) && item.IsRemovable && DriveMonitor.IsReady(item.Path)) {
                                int serial = PathString.GetVolumeSerialNumber(item.Path);
                                if(serial != -1) {
                                    CommandButtonManager.UpdateVolumeSerialNumber(serial, tbDisplayText.Text);
                                    if(string.IsNullOrEmpty(tbDisplayText.Text)) {
                                        temporaryInfo.DisplayText = item.DisplayName;
                                    }
                                    // This break leaves the switch, skipping the label assignment
                                    // below, because the removable-drive branch has already stored
                                    // the label against the volume serial.
                                    break;
                                }
                            }
                            if(!string.IsNullOrEmpty(tbDisplayText.Text)) {
                                temporaryInfo.DisplayText = PathString.LimitLength(tbDisplayText.Text, 5120);
                            } else {
                                temporaryInfo.DisplayText = item.DisplayName ?? PathString.GetFileName(temporaryInfo.Path);
                            }
                        }
                    }
                    break;
                case CommandType.Group:
                    RefreshCommandButtonInfo_Group();
                    break;
                case CommandType.ScriptingCommand:
                    temporaryInfo.FileAction = (CommandFileAction)cmbFileAction.SelectedIndex;
                    if(cmbScriptingCommand.SelectedIndex != -1) {
                        temporaryInfo.CommandID = (int)(ScriptingCommand)cmbScriptingCommand.Items[cmbScriptingCommand.SelectedIndex];
                    } else {
                        int commandId = ParseScriptingCommand(cmbScriptingCommand.Text);
                        if(commandId != -1) {
                            temporaryInfo.CommandID = commandId;
                        } else {
                            temporaryInfo.CommandID = 0;
                        }
                    }
                    {
                        var saArgs = BuildScriptingArguments();
                        if(saArgs.Count > 0) {
                            temporaryInfo.Arguments = saArgs.ToArray();
                        }
                    }
                    break;
            }
            // Sub-items are taken from the list box on save because reordering changes only the
            // list box, not temporaryInfo.SubItems.
            if(fSave) {
                // サブアイテムをリストボックスの内容で置き換える
                if(temporaryInfo.Type != CommandType.PlugIn) {
                    List<CommandButtonInfo> subItems = new List<CommandButtonInfo>();
                    foreach(TupleInfoBitmap item in lbSubItems.Items) {
                        subItems.Add(item.Info);
                    }
                    if(subItems.Count > 0) {
                        temporaryInfo.SubItems = subItems;
                    } else {
                        temporaryInfo.SubItems = null;
                    }
                }
            } else {
                RefreshIcon();
            }
        }

        private void RefreshCommandButtonInfo_Group() {
            temporaryInfo.GroupAction = (CommandGroupAction)cmbGroupAction.SelectedIndex;
            var names = lbGroups.Items.OfType<string>().ToArray();
            if(names.Length > 0) {
                temporaryInfo.GroupNames = names;
            } else {
                temporaryInfo.GroupNames = null;
            }
            temporaryInfo.ExpandTypeDependentMembers = chbGroupExpand.Checked;
        }

        /// <summary>
        /// Keeps each non-empty box at its own index by padding earlier gaps with null, so boxes 1
        /// and 3 filled give { a, null, c }; trailing empty boxes add nothing.
        /// </summary>
        private List<string> BuildScriptingArguments() {
            List<string> args = new List<string>();
            for(var i = 0; i < ScriptingArgumentTextBoxes.Length; i++) {
                if(!string.IsNullOrEmpty(ScriptingArgumentTextBoxes[i].Text)) {
                    // Pads up to index i so the argument lands in the slot matching its text box.
                    while(args.Count < i) {
                        args.Add(null);
                    }
                    args.Add(ScriptingArgumentTextBoxes[i].Text);
                }
            }
            return args;
        }

        private void RefreshIcon() {
            pictureBox1.Image = QCommandBar.ImageCache.CreateImageForInfo(temporaryInfo, 48, ImageTrash, true);
        }

        private void ActivateTypePanel(CommandType type) {
            SuspendLayout();

            // おのおのパネルをDisableする
            tabControlFile.Enabled = false;
            gbOptions.Enabled = false;
            pnlBuiltIn.Enabled = false;
            pnlGroup.Enabled = false;
            pnlScriptingCommand.Enabled = false;
            pnlPlugin.Enabled = false;
            cmbSubType.Enabled = true;

            var fIconTextBoxEnable = true;

            switch(type) {
                case CommandType.BuiltIn:
                    gbOptions.Enabled = true;
                    gbOptions.BringToFront();
                    pnlBuiltIn.Enabled = true;
                    pnlBuiltIn.BringToFront();
                    // Built-in commands without their own image cannot take a custom icon, so the
                    // icon controls are disabled.
                    if(cmbBuiltInCommandID.SelectedIndex != -1 && !CommandBarImageHelper.BuiltinCommandHasImage((BuiltinCommandID)cmbBuiltInCommandID.SelectedIndex)) {
                        fIconTextBoxEnable = false;
                    }
                    cmbSubType.Enabled = false;
                    break;
                case CommandType.File:
                    tabControlFile.Enabled = true;
                    tabControlFile.SelectedIndex = 0;
                    tabControlFile.BringToFront();
                    tbFileVerb.Enabled = (cmbFileAction.SelectedIndex == 5);
                    break;
                case CommandType.Group:
                    gbOptions.Enabled = true;
                    gbOptions.BringToFront();
                    pnlGroup.Enabled = true;
                    pnlGroup.BringToFront();
                    break;
                case CommandType.PlugIn:
                    cmbSubType.Enabled = false;
                    gbOptions.BringToFront();
                    pnlPlugin.BringToFront();
                    break;
                case CommandType.ScriptingCommand:
                    gbOptions.Enabled = true;
                    gbOptions.BringToFront();
                    pnlScriptingCommand.Enabled = true;
                    pnlScriptingCommand.BringToFront();
                    break;
            }

            // アイコン用のテキストボックス
            UpdateIconTextBoxes(fIconTextBoxEnable);

            // ボタンの検査
            SetOKButtonEnabled();
            ResumeLayout();
        }

        private void UpdateIconTextBoxes(bool fEnable) {
            tbIconPath.Enabled = fEnable;
            btnChooseIcon.Enabled = fEnable;
            btnChooseImage.Enabled = fEnable;
        }

        /// <summary>
        /// OK needs a complete definition for the chosen type: a command, a path, or at least one
        /// group. Plug-in buttons are always accepted.
        /// </summary>
        private void SetOKButtonEnabled() {
            if(temporaryInfo.Type == CommandType.PlugIn) {
                btnOK.Enabled = true;
                return;
            }
            switch(IndexToType(cmbType.SelectedIndex)) {
                case CommandType.BuiltIn:
                    btnOK.Enabled = BuiltInCommandAvailable();
                    break;
                case CommandType.File:
                    btnOK.Enabled = tbFilePath.TextLength > 0;
                    break;
                case CommandType.Group:
                    btnOK.Enabled = lbGroups.Items.Count > 0;
                    break;
                case CommandType.ScriptingCommand:
                    if(cmbScriptingCommand.SelectedIndex != -1)
                        btnOK.Enabled = true;
                    else
                        btnOK.Enabled = !(ParseScriptingCommand(cmbScriptingCommand.Text) == -1);
                    break;
                default:
                    btnOK.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// A child button cannot use two of the built-in commands that the root may use.
        /// </summary>
        private bool BuiltInCommandAvailable() {
            if(fRoot) {
                return cmbBuiltInCommandID.SelectedIndex != -1;
            } else {
                var selected = cmbBuiltInCommandID.SelectedIndex;
                return selected != -1 && selected != 21 && selected != 23;
            }
        }

        /// <summary>
        /// Plug-in has no entry in the type combo, so asking for its index throws; callers must not
        /// pass it.
        /// </summary>
        private static int TypeToIndex(CommandType type) {
            switch(type) {
                case CommandType.BuiltIn:
                    return 0;
                case CommandType.ScriptingCommand:
                    return 1;
                case CommandType.File:
                    return 2;
                case CommandType.Group:
                    return 3;
                default:
                    throw new Exception("Getting index from ButtonCommandType.PlugIn ");
            }
        }

        /// <summary>
        /// Any unknown index, including -1, maps to BuiltIn.
        /// </summary>
        private static CommandType IndexToType(int index) {
            switch(index) {
                default:
                    return CommandType.BuiltIn;
                case 1:
                    return CommandType.ScriptingCommand;
                case 2:
                    return CommandType.File;
                case 3:
                    return CommandType.Group;
            }
        }

        // スクリプトコマンドの数字の方と文字の方の両方を解析します。
        private static int ParseScriptingCommand(string str) {
            int num;
            if(int.TryParse(str, out num)) {
                return (Array.IndexOf(ScriptingCommandSubSet, (ScriptingCommand)num) != -1 ? num : -1);
            }
            ScriptingCommand cmd;
            if(Enum.TryParse<ScriptingCommand>(str, true, out cmd) && Array.IndexOf(ScriptingCommandSubSet, cmd) != -1) {
                return (int)cmd;
            }
            return -1;
        }

        private bool HasParent => originalInfo.Parent != null;

        // 重複していれば確認する
        private bool IsAllowedIfDuplication() {
            if(forbiddenBuiltinDuplicationCheckHandler != null && temporaryInfo.Type == CommandType.BuiltIn) {
                if(originalInfo.Type != CommandType.BuiltIn || originalInfo.BuiltinCommand != temporaryInfo.BuiltinCommand) { //原本からの種類変更もしくは原本のIDの変更
                    return !forbiddenBuiltinDuplicationCheckHandler(temporaryInfo.BuiltinCommand);
                }
            }
            return true;
        }

        /// <summary>
        /// Order matters: the duplicate check runs before anything is written, the form is
        /// refreshed with fSave, the enable bit is applied to whichever key will be kept, and only
        /// then is the original updated and the shortcut table rebuilt.
        /// </summary>
        private void OnApplied() {
            // 重複していればはじいて終了
            if(!IsAllowedIfDuplication()) {
                ErrorDialog.Show(ErrorKind.ForbiddenCommandDuplication, this.Handle, StringResources.Dialogs.Error[16], "EvbeTec", null);
                return;
            }

            // 情報を整理する
            RefreshCommandButtonInfo(true);

            // キーショートカットの設定内容が一時オブジェクトに保存されているので反映させる
            if(temporaryInfo.TemporaryKeyboardShortcut != 0) {
                // キーが変更されたので、一時キーだけの処理を行う。
                if(chbKeyShortcut.Checked) {
                    temporaryInfo.TemporaryKeyboardShortcut |= 0x100000;
                } else {
                    temporaryInfo.TemporaryKeyboardShortcut &= ~0x100000;
                }
            } else if(!temporaryInfo.KeyChanged) {
                // キーが変わっていないので、原本の方を有効化無効化操作する。
                if(chbKeyShortcut.Checked) {
                    temporaryInfo.KeyboardShortcut |= 0x100000;
                } else {
                    temporaryInfo.KeyboardShortcut &= ~0x100000;
                }
            }

            // ボタンを更新する
            originalInfo.CopyFrom(temporaryInfo);

            // キーショートカットを更新する
            if(fStandAlone) {
                overwrittenKeysInNode.AddRange(sessionCanceler);
                if(fRoot) {
                    // The old key is dropped from the map only if it still belongs to this button,
                    // or to nothing, so a key already reassigned to another button is not removed.
                    if(originalInfo.KeyChanged) {
                        // キーが変更されている場合は元のキーを削除する
                        if(originalInfo.KeyboardShortcut != 0) {
                            if(keyItemsSubsetClone.TryGetValue(originalInfo.KeyboardShortcutWithoutFlags, out var overwritten)) {
                                if(overwritten.CommandButtonInfo == null || overwritten.CommandButtonInfo.IsIdentical(originalInfo)) {
                                    keyItemsSubsetClone.Remove(originalInfo.KeyboardShortcutWithoutFlags);
                                }
                            }
                        }
                        if(originalInfo.TemporaryKeyboardShortcut != 0) {
                            keyItemsSubsetClone[originalInfo.TemporaryKeyboardShortcutWithoutFlags] = new KeyboardShortcutItem(originalInfo.TemporaryKeyboardShortcut, originalInfo);
                            removedKeysInNode.Remove(originalInfo);
                        } else {
                            removedKeysInNode.Add(originalInfo);
                        }
                    }
                    foreach(var item in overwrittenKeysInNode) {
                        // An overwrite notice is sent only if the manager still holds that exact
                        // item under the key, so entries already replaced are not reported twice.
                        if(KeyboardShortcutManager.TryGetItemIncludingDisabled(item.Value & ~0x300000, out var curItem) && curItem == item) {
                            KeyboardShortcutManager.OnKeyboardShortcutOverwritten(item);
                        }
                    }
                    // The command-button shortcuts are cleared and rebuilt from the cloned map,
                    // which is why the map must hold every surviving command-button key at this
                    // point; buttons in removedKeysInNode are skipped, since a deleted sub-item's
                    // key is still in the map.
                    KeyboardShortcutManager.Clear(KeyboardShortcutType.CommandButton);
                    var count = 0;
                    foreach(var kv in keyItemsSubsetClone) {
                        if(kv.Value.CommandButtonInfo is CommandButtonInfo info && !removedKeysInNode.Exists(removed => removed.IsIdentical(info))) {
                            CommandButtonManager.RefreshCommandButtonInfoKey(info, ref count);
                        }
                    }
                    // Buttons whose key was removed and not replaced lose their stored shortcut
                    // now, after the table rebuild has used the map.
                    foreach(var info in removedKeysInNode) {
                        if(info.TemporaryKeyboardShortcut == 0) {
                            info.KeyboardShortcut = 0;
                            info.KeyChanged = false;
                        }
                    }
                    CommandButtonManager.Save(CommandBarType.All);
                    KeyboardShortcutFinder.RefreshSource();
                }
            } else {
                // スタンドアロンでない
                if(fRoot) {
                    keyItemsSubsetOriginal.Clear();
                    foreach(var kv in keyItemsSubsetClone) {
                        keyItemsSubsetOriginal[kv.Key] = kv.Value;
                    }
                }
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Undoes only keys displaced in this dialog: buttons that lost their key get their pending
        /// change reset, and a child puts the displaced item back into the shared map, since the
        /// root's map is a private clone that is simply discarded.
        /// </summary>
        private void OnCanceled() {
            // キーショートカットを戻す
            foreach(var item in sessionCanceler) {
                if(item.CommandButtonInfo is CommandButtonInfo info) {
                    info.TemporaryKeyboardShortcut = 0;
                    info.KeyChanged = false;
                }
                if(!fRoot) {
                    keyItemsSubsetClone[item.RawKey] = item;
                }
            }
        }

        private void EditSubItem(int index) {
            if(lbSubItems.Items[index] is TupleInfoBitmap tip) {
                var info = tip.Info;
                using(var editorFormSub = new CommandEditorForm(info, this, false, null, overwriteKeyShortcutHandler, keyItemsSubsetClone, fStandAlone)) {
                    if(DialogResult.OK == editorFormSub.ShowDialog(this)) {
                        OnSubItemEditorApplied(editorFormSub);
                        tip.Bitmap = null;
                        QCommandBar.ImageCache.Refresh(info);
                        lbSubItems.Refresh();
                    } else {
                        OnSubItemEditorCanceled();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the root's handling in OnApplied for the child's key, then merges the child's
        /// overwritten and removed lists upward so the root applies them all on its own OK.
        /// </summary>
        private void OnSubItemEditorApplied(CommandEditorForm editorFormSub) {
            if(editorFormSub.originalInfo.KeyChanged) {
                if(editorFormSub.originalInfo.KeyboardShortcut != 0) {
                    if(keyItemsSubsetClone.TryGetValue(editorFormSub.originalInfo.KeyboardShortcutWithoutFlags, out var overwritten)) {
                        if(overwritten.CommandButtonInfo == null || overwritten.CommandButtonInfo.IsIdentical(editorFormSub.originalInfo)) {
                            keyItemsSubsetClone.Remove(editorFormSub.originalInfo.KeyboardShortcutWithoutFlags);
                        }
                    }
                }
                if(editorFormSub.originalInfo.TemporaryKeyboardShortcut != 0) {
                    keyItemsSubsetClone[editorFormSub.originalInfo.TemporaryKeyboardShortcutWithoutFlags] = new KeyboardShortcutItem(editorFormSub.originalInfo.TemporaryKeyboardShortcut, editorFormSub.originalInfo);
                    removedKeysInNode.Remove(editorFormSub.originalInfo);
                } else {
                    removedKeysInNode.Add(editorFormSub.originalInfo);
                }
            }
            overwrittenKeysInNode.AddRange(editorFormSub.overwrittenKeysInNode);
            removedKeysInNode.AddRange(editorFormSub.removedKeysInNode);
        }

        private void OnSubItemEditorCanceled() {
        }

        private void btnCreateSubItem_Click(object sender, EventArgs e) {
            // Created as a child of temporaryInfo; it is added to the list only when its editor
            // returns OK.
            var info = new CommandButtonInfo(temporaryInfo, 0);
            info.TextLabelEnabled = true;
            using(var editorFormSub = new CommandEditorForm(info, this, true, null, overwriteKeyShortcutHandler, keyItemsSubsetClone, fStandAlone)) {
                if(DialogResult.OK == editorFormSub.ShowDialog(this)) {
                    OnSubItemEditorApplied(editorFormSub);
                    if(temporaryInfo.SubItems == null) {
                        temporaryInfo.SubItems = new List<CommandButtonInfo>();
                    }
                    temporaryInfo.SubItems.Add(editorFormSub.originalInfo);
                    lbSubItems.Items.Add(TupleInfoBitmap.Create(editorFormSub.originalInfo));
                } else {
                    OnSubItemEditorCanceled();
                }
            }
        }

        private void btnDeleteSubItem_Click(object sender, EventArgs e) {
            // Deleting a sub-item records its key for removal unless the key was only just
            // assigned and then cleared in this session, which is not treated as a change.
            if(lbSubItems.SelectedItems.Count == 1) {
                var selectedIndex = lbSubItems.SelectedIndex;
                var info = ((TupleInfoBitmap)lbSubItems.SelectedItems[0]).Info;
                if(info.KeyboardShortcut != 0 || info.TemporaryKeyboardShortcut != 0) {
                    // 新規に作成したショートカットを削除したときは、
                    // 変更とはみなさない。
                    if(info.KeyChanged == false
                    || info.TemporaryKeyboardShortcut != 0) {
                        removedKeysInNode.Add(info);
                    }
                }
                lbSubItems.Items.RemoveAt(lbSubItems.SelectedIndices[0]);
                if(temporaryInfo.SubItems != null) {
                    temporaryInfo.SubItems.Remove(info);
                }
                // 削除したアイテムよりも後ろにアイテムがあれば削除したのと同じ位置を選択
                if(lbSubItems.Items.Count > selectedIndex) {
                    lbSubItems.SelectedIndex = selectedIndex;
                    // そうでなくアイテムがあれば末尾を選択
                } else if(lbSubItems.Items.Count > 0) {
                    lbSubItems.SelectedIndex = lbSubItems.Items.Count - 1;
                }
            }
        }

        private void btnEditSubItem_Click(object sender, EventArgs e) {
            if(lbSubItems.SelectedItems.Count == 1) {
                EditSubItem(lbSubItems.SelectedIndex);
            }
        }

        private void btnCopySubItem_Click(object sender, EventArgs e) {
            if(lbSubItems.SelectedItems.Count == 1) {
                // The copy is a clone appended to both the info list and the list box.
                var info = ((TupleInfoBitmap)lbSubItems.SelectedItems[0]).Info.Clone(true, false, false);
                temporaryInfo.SubItems.Add(info);
                lbSubItems.Items.Add(TupleInfoBitmap.Create(info));
            }
        }

        private void lbSubItems_SelectedIndexChanged(object sender, EventArgs e) {
            bool fAvailable = (lbSubItems.SelectedItems.Count > 0);
            btnDeleteSubItem.Enabled = fAvailable;
            btnEditSubItem.Enabled = fAvailable;
            btnCopySubItem.Enabled = fAvailable;
            var index = lbSubItems.SelectedIndex;
            btnUpSubItem.Enabled = (fAvailable && index > 0);
            btnDownSubItem.Enabled = (fAvailable && (-1 < index && index < lbSubItems.Items.Count - 1));
        }

        private void lbSubItems_MouseDoubleClick(object sender, MouseEventArgs e) {
            var index = lbSubItems.IndexFromPoint(e.Location);
            if(index != -1) {
                EditSubItem(index);
            }
        }

        private void lbSubItems_DrawItem(object sender, DrawItemEventArgs e) {
            e.DrawBackground();
            // Cached bitmaps are reused; a null Bitmap (set after editing) forces a redraw of the
            // icon at the current DPI.
            if(temporaryInfo.SubItems != null && -1 < e.Index) {
                var tip = (TupleInfoBitmap)lbSubItems.Items[e.Index];
                var cbi = tip.Info;
                if(cbi != null) {
                    var img = tip.Bitmap ?? QCommandBar.ImageCache.CreateImageForInfo(cbi, Graphic.ScaleBy(DpiManager.GetScalingForWindow(this), 16), ImageTrash, false);
                    if(img != null) {
                        tip.Bitmap = img;
                        e.Graphics.DrawImage(img, new Rectangle(new Point(e.Bounds.X + 2, e.Bounds.Y + (lbSubItems.ItemHeight - img.Height) / 2), img.Size));
                    }
                    TextRenderer.DrawText(e.Graphics, cbi.DisplayText + "\t(" + StringResources.CommandBar.Type[TypeToIndex(cbi.Type)] + ")", e.Font, new Point(e.Bounds.X + Graphic.ScaleBy(DpiManager.GetScalingForWindow(this), 20), e.Bounds.Y), e.ForeColor, TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                }
            }
        }

        private void lbSubItems_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Delete) {
                if(btnDeleteSubItem.Enabled) {
                    btnDeleteSubItem.PerformClick();
                }
            }
        }

        private void btnSubItemUpAndDown(object sender, EventArgs e) {
            if(lbSubItems.SelectedItems.Count == 1) {
                bool fUp = (sender == btnUpSubItem);
                int index = lbSubItems.SelectedIndices[0];
                if( fUp && index > 0 ||
                   !fUp && index < lbSubItems.Items.Count - 1) {
                    object item = lbSubItems.SelectedItems[0];
                    lbSubItems.Items.RemoveAt(index);
                    int newIndex = (fUp ? index - 1 : index + 1);
                    lbSubItems.Items.Insert(newIndex, item);
                    lbSubItems.SelectedIndex = newIndex;
                }
            }
        }

        /// <summary>
        /// Escape clears the shortcut; KeyChanged stays true only if a stored key existed, so
        /// clearing an unset key is not a change. Other keys need a modifier unless the option
        /// allows bare keys, and are accepted only if the overwrite handler agrees.
        /// </summary>
        private void tbKeyshortcut_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if(!KeyShortcuts.IsInvalid(e.KeyCode, e.Modifiers)) {
                if(e.KeyCode == Keys.Escape) {
                    tbKeyshortcut.Text = "";
                    temporaryInfo.TemporaryKeyboardShortcut = 0;
                    temporaryInfo.KeyChanged = (temporaryInfo.KeyboardShortcut != 0);
                } else if(e.Modifiers != Keys.None || Config.Bool(Scts.AllowShortcutsWithoutModKeys)) {
                    if(overwriteKeyShortcutHandler.Invoke(e.KeyData, originalInfo, keyItemsSubsetClone, sessionCanceler)) {
                        tbKeyshortcut.Text = KeyShortcuts.ToString(e.KeyData);
                        temporaryInfo.TemporaryKeyboardShortcut = (int)e.KeyData | 0x100000;
                        // Choosing the key already stored leaves KeyChanged false, so OnApplied
                        // toggles the stored key's enable bit rather than replacing it.
                        temporaryInfo.KeyChanged = (temporaryInfo.KeyboardShortcutWithoutFlags != temporaryInfo.TemporaryKeyboardShortcutWithoutFlags);
                    }
                }
                e.IsInputKey = false;
            }
        }

        private void tbKeyshortcut_KeyDown(object sender, KeyEventArgs e) { }

        private void chbKeyShortcut_CheckedChanged(object sender, EventArgs e) {
            // 有効無効を切り替えたら見た目・入力を切り替える
            tbKeyshortcut.Enabled = chbKeyShortcut.Checked;
        }

        private void tbKeyshortcut_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = true;
        }

        private static Dictionary<int, KeyboardShortcutItem> CreateKeyShortcutsUniversalSet() {
            var result = new Dictionary<int, KeyboardShortcutItem>();
            foreach(var item in KeyboardShortcutManager.GetAll()) {
                result[item.RawKey] = item;
            }
            return result;
        }

        /// <summary>
        /// Returns true when the key is free, belongs to this same button, or the user agrees to
        /// take it over; on takeover the other entry is removed from the map and logged in
        /// sessionCanceler so Cancel can restore it.
        /// </summary>
        private bool OverwriteKeyShortcutHandlerForStandAlone(Keys keys, CommandButtonInfo cbiOriginal, Dictionary<int, KeyboardShortcutItem> keyItemsSubset, List<KeyboardShortcutItem> sessionCanceler) {
            var rawKey = (int)keys;
            // Map keys carry flag bits, so they are masked before comparing with the plain key
            // data.
            if(keyItemsSubset.TryGetValue(kv => (kv.Key & ~0x300000) == rawKey, out var foundKV)) {
                if(foundKV.Value.CommandButtonInfo == null || !foundKV.Value.CommandButtonInfo.IsIdentical(cbiOriginal)) {
                    // 重複
                    var item = foundKV.Value;
                    string text = "unknown function";
                    string text2;
                    switch(item.Type) {
                        case KeyboardShortcutType.CommandButton:
                            text = item.CommandButtonInfo.DisplayText;
                            if(string.IsNullOrEmpty(text) && item.CommandButtonInfo.Type == CommandType.PlugIn && PluginManager.TryGetPluginInformation(item.CommandButtonInfo.PluginID, out var pluginInfo)) {
                                text = pluginInfo.Name;
                            }
                            break;
                        case KeyboardShortcutType.Group:
                        case KeyboardShortcutType.AppLauncher:
                            text = item.Name;
                            break;
                        case KeyboardShortcutType.Plugin:
                            if(PluginManager.TryGetPluginInformation(item.PluginID, out var pluginInfo2)) {
                                text = pluginInfo2.Name;
                            }
                            break;
                        case KeyboardShortcutType.Default:
                            text = StringResources.Global.ShortcutKeyName[item.Index];
                            break;
                    }
                    text2 = string.Format(StringResources.Option.KeyShortcut[12], KeyShortcuts.ToString(keys), text);
                    if(DialogResult.OK == MessageForm.Show(this.Handle, text2, StringResources.Option.KeyShortcut[13], MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                        keyItemsSubset.Remove(foundKV.Key);
                        sessionCanceler.Add(item);
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            return true;
        }

        private void btnBrowsePath_Click(object sender, EventArgs e) {
            using(FileOpenDialogEx dialog = new FileOpenDialogEx(false)) {
                string path = PathString.GetDirectoryName(tbFilePath.Text);
                if(path != null) {
                    using(ShellItem folder = new ShellItem(path, Handle, ResolveOption.Silent, 200)) {
                        dialog.SetDefaultFolder(folder);
                    }
                }
                if(DialogResult.OK == dialog.ShowDialog(Handle)) {
                    IShellItemArray sia = dialog.ShellItemArray;
                    try {
                        var pidls = sia.ExtractToPidl();
                        if((pidls.Count == 1) && (pidls[0] != System.IntPtr.Zero)) {
                            using(ShellItem itm = new ShellItem(pidls[0], false)) {
                                // The path is set with the text handler suppressed so the chosen
                                // item's ID list is not replaced by a re-resolution of the text.
                                fSuppressFilePathTextChanged = true;
                                tbFilePath.Text = itm.Path;
                                tbFilePath.Tag = itm.IDL;
                                fSuppressFilePathTextChanged = false;
                                if(fCreateNew) {
                                    tbDisplayText.Text = itm.DisplayName;
                                }
                            }
                        }
                        // The ID lists are freed after the ShellItem copy is made, and the COM
                        // array is released even on failure.
                        pidls.FreePidls();
                    } finally {
                        if(sia != null) {
                            Marshal.ReleaseComObject(sia);
                        }
                    }
                }
            }
        }

        private void btnFileTokenForArg_Click(object sender, EventArgs e) { ShowMenuForTokenButton(tbFileArgs, sender); }

        private void btnFileTokenForWorkDir_Click(object sender, EventArgs e) { ShowMenuForTokenButton(tbFileWorkDir, sender); }

        private void tbFilePath_TextChanged(object sender, EventArgs e) {
            if(!fSuppressFilePathTextChanged) {
                // Typed paths are resolved silently with a 200 ms limit so the text box stays
                // responsive.
                using(var item = new ShellItem(tbFilePath.Text, IntPtr.Zero, ResolveOption.Silent, 200)) {
                    tbFilePath.Tag = item.IDL;
                }
                temporaryInfo.Path = tbFilePath.Text;
            }
            SetOKButtonEnabled();
            chbFileSkipResolution.Enabled = PathString.IsNetwork(tbFilePath.Text);
            if(fCreateNew) {
                tbDisplayText.Text = PathString.LimitLength(PathString.GetFileName(tbFilePath.Text), 5120);
            }
        }

        private void InitializeContextMenu() {
            if(contextMenuTokens == null) {
                contextMenuTokens = new ContextMenuStripEx(components);
                contextMenuTokens.ExpandTabs = true;
                contextMenuTokens.UsePrefix = false;
                contextMenuTokens.Opening += contextMenuTokens_Opening;
                contextMenuTokens.ItemClicked += contextMenuTokens_ItemClicked;
                contextMenuTokens.Items.Add("dummy");
            }
        }

        private void ShowMenuForTokenButton(TextBox tbBuddy, object sender) {
            var button = (Button)sender;
            InitializeContextMenu();
            contextMenuTokens.Tag = tbBuddy;
            contextMenuTokens.Show(button, new Point(0, button.Height));
        }

        private void contextMenuTokens_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            // Menu text is "token<tab>description"; the part before the tab is inserted.
            string token = e.ClickedItem.Text.Substring(0, e.ClickedItem.Text.IndexOf("\t"));
            ((TextBox)contextMenuTokens.Tag).Insert(token);
        }

        private void contextMenuTokens_Opening(object sender, CancelEventArgs e) {
            // 一回目
            if(contextMenuTokens.Items.Count == 1) {
                contextMenuTokens.SuspendLayout();
                while(contextMenuTokens.Items.Count > 0) {
                    contextMenuTokens.Items[0].Dispose();
                }
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%f%\t" + StringResources.Global.Tokens[0], "%f%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%d%\t" + StringResources.Global.Tokens[2], "%d%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%s%\t" + StringResources.Global.Tokens[4], "%s%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%c%\t" + StringResources.Global.Tokens[6], "%c%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%cd%\t" + StringResources.Global.Tokens[8], "%cd%"));
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%F%\t" + StringResources.Global.Tokens[1], "%F%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%D%\t" + StringResources.Global.Tokens[3], "%D%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%S%\t" + StringResources.Global.Tokens[5], "%S%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%C%\t" + StringResources.Global.Tokens[7], "%C%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%CD%\t" + StringResources.Global.Tokens[9], "%CD%"));
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());

                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%n%\t" + StringResources.Global.Tokens[10], "%n%"));
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());
                string tokenSubItem = "%#x%";
                string tokenArg = "%&x%";
                string tokenScriptCommandArg = "%${0}%";

                var subItem = new ExpandTabToolStripMenuItem(tokenSubItem + "\t" + StringResources.CommandBar.Tokens[0], tokenSubItem);
                var subItemMenu = new ContextMenuStripEx(components);
                subItemMenu.ExpandTabs = true;
                subItemMenu.UsePrefix = false;
                subItemMenu.Opening += dropDownTokens_Opening;
                subItemMenu.ItemClicked += contextMenuTokens_ItemClicked;
                subItemMenu.Items.Add("dummy");
                // A non-null Tag marks this drop-down as the sub-item list; the argument drop-down
                // keeps a null Tag.
                subItemMenu.Tag = new object();
                subItem.DropDown = subItemMenu;
                var arg = new ExpandTabToolStripMenuItem(tokenArg + "\t" + StringResources.CommandBar.Tokens[2], tokenArg);
                var argMenu = new ContextMenuStripEx(components);
                argMenu.ExpandTabs = true;
                argMenu.UsePrefix = false;
                argMenu.Opening += dropDownTokens_Opening;
                argMenu.ItemClicked += contextMenuTokens_ItemClicked;
                argMenu.Items.Add("dummy");
                arg.DropDown = argMenu;

                contextMenuTokens.Items.Add(subItem);
                contextMenuTokens.Items.Add(arg);
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());

                for(var i = 0; i < 3; i++) {
                    var token = string.Format(tokenScriptCommandArg, i);
                    contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem(token + "\t" + string.Format(StringResources.CommandBar.Tokens[4], i), token));
                }
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());

                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%tab%\t" + StringResources.Global.Tokens[11], "%tab%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%tabpath%\t" + StringResources.Global.Tokens[12], "%tabpath%"));
                contextMenuTokens.Items.Add(new ToolStripSeparatorEx());
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%eventdata_str%\t" + StringResources.CommandBar.Tokens[5], "%eventdata_str%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("%eventdata_key%\t" + StringResources.CommandBar.Tokens[6], "%eventdata_key%"));
                contextMenuTokens.Items.Add(new ExpandTabToolStripMenuItem("!\t" + StringResources.CommandBar.Tokens[7], "!"));

                contextMenuTokens.Items[0].Image = bmpDummy;
                contextMenuTokens.ResumeLayout();
            }
        }

        private void dropDownTokens_Opening(object sender, CancelEventArgs e) {
            var menu = (ToolStripDropDown)sender;
            // The drop-down is rebuilt on every opening so it lists the current sub-items or
            // siblings, or three generic numbered tokens when there are none.
            bool fSubItem = menu.Tag != null;
            while(menu.Items.Count > 0) {
                menu.Items[0].Dispose();
            }
            if(fSubItem) {
                var tokenFormat = "%#{0}%";
                if(temporaryInfo.SubItems != null && temporaryInfo.SubItems.Count > 0) {
                    for(var i = 0; i < temporaryInfo.SubItems.Count; i++) {
                        var token = string.Format(tokenFormat, i + 1);
                        menu.Items.Add(new ExpandTabToolStripMenuItem(token + "\t" + string.Format(StringResources.CommandBar.Tokens[1], i + 1) + " (" + temporaryInfo.SubItems[i].DisplayText + ")", token));
                    }
                } else {
                    for(var i = 0; i < 3; i++) {
                        var token = string.Format(tokenFormat, i + 1);
                        menu.Items.Add(new ExpandTabToolStripMenuItem(token + "\t" + string.Format(StringResources.CommandBar.Tokens[1], i + 1), token));
                    }
                }
            } else {
                var tokenFormat = "%&{0}%";
                if(temporaryInfo.Parent?.SubItems?.Count > 1) {
                    for(var i = 0; i < temporaryInfo.Parent.SubItems.Count; i++) {
                        // The button being edited is left out of its own sibling list, but
                        // numbering keeps its position.
                        if(!temporaryInfo.Parent.SubItems[i].IsIdentical(originalInfo)) {
                            var token = string.Format(tokenFormat, i + 1);
                            menu.Items.Add(new ExpandTabToolStripMenuItem(token + "\t" + string.Format(StringResources.CommandBar.Tokens[3], i + 1) + " (" + temporaryInfo.Parent.SubItems[i].DisplayText + ")", token));
                        }
                    }
                } else {
                    for(var i = 0; i < 3; i++) {
                        var token = string.Format(tokenFormat, i + 1);
                        menu.Items.Add(new ExpandTabToolStripMenuItem(token + "\t" + string.Format(StringResources.CommandBar.Tokens[3], i + 1), token));
                    }
                }
            }

            menu.Items[0].Image = bmpDummy;
		}

		public string InitialDisplayText { get; set; }

		private void CommandEditorForm_Load(object sender, EventArgs e) => Initialize();

		private void CommandEditorForm_FormClosing(object sender, FormClosingEventArgs e) {
			// Only the root editor saves its bounds; children are placed relative to their parent.
			if(parentForm is null) {
				WindowUtil.SetFormStartBounds(this, "CommandEditorBounds");
			}
			// Any close other than OK, including the title-bar button, undoes this session's key
			// changes.
			if(DialogResult != DialogResult.OK) {
				OnCanceled();
			}
		}

		private void btnOK_Click(object sender, EventArgs e) => OnApplied();

		private void btnChooseIcon_Click(object sender, EventArgs e) {
			var iconSelector = new IconPickDialog();
			iconSelector.IconResource = tbIconPath.Text;
			if(DialogResult.OK == iconSelector.ShowDialog(this)) {
				fSuppressIconResourceTextChanged = true;
				tbIconPath.Text = iconSelector.IconResource;
				temporaryInfo.IconResource = iconSelector.IconResource;
				fSuppressIconResourceTextChanged = false;
				var image = CommandBarImageHelper.LoadImageFromIconResource(iconSelector.IconResource, 48);
				if(image != null) {
					pictureBox1.Image = image;
					ImageTrash.Add((Image)image);
				}
			}
		}

		private void tbIconPath_TextChanged(object sender, EventArgs e) {
			if(!fSuppressIconResourceTextChanged) {
				temporaryInfo.IconResource = (string.IsNullOrWhiteSpace(tbIconPath.Text) ? null : tbIconPath.Text);
				var image = CommandBarImageHelper.LoadImageFromIconResource(tbIconPath.Text, 48);
				if(image != null) {
					pictureBox1.Image = image;
					ImageTrash.Add((Image)image);
				}
			}
		}

		private void btnChooseImage_Click(object sender, EventArgs e) {
			using(var dialog = new OpenFileDialog()) {
				if(!string.IsNullOrWhiteSpace(tbIconPath.Text)) {
					if(Graphic.TryParseIconResourceToPathIndex(tbIconPath.Text, out var resPath, out var resIndex)) {
						dialog.FileName = resPath;
					} else {
						dialog.FileName = tbIconPath.Text;
					}
				}
				dialog.Filter = ("Image and Icon Files(*.PNG;*.BMP;*.JPG;*.GIF;*.ICO)|*.PNG;*.BMP;*.JPG;*.GIF;*.ICO");
				dialog.RestoreDirectory = true;
				if(DialogResult.OK == dialog.ShowDialog(this)) {
					fSuppressIconResourceTextChanged = true;
					tbIconPath.Text = dialog.FileName;
					temporaryInfo.IconResource = dialog.FileName;
					fSuppressIconResourceTextChanged = false;
				}
				var image = CommandBarImageHelper.LoadImageFromIconResource(dialog.FileName, 48);
				if(image != null) {
					pictureBox1.Image = image;
					ImageTrash.Add((Image)image);
				}
			}
		}

		private void cmbType_SelectedIndexChanged(object sender, EventArgs e) {
			// タイプ変更
			ActivateTypePanel(IndexToType(cmbType.SelectedIndex));
			RefreshCommandButtonInfo();
		}

		private void cmbBuiltInCommandID_SelectedIndexChanged(object sender, EventArgs e) {
			var selection = cmbBuiltInCommandID.SelectedIndex;
			SetOKButtonEnabled();
			if(fCreateNew && !fDisplayTextEdited && selection != -1) {
				tbDisplayText.Text = StringResources.ButtonBar.Buttons[selection];
			}

			// Enables the icon controls when the command has its own image.
			bool fAvailable = CommandBarImageHelper.BuiltinCommandHasImage((BuiltinCommandID)selection);
			UpdateIconTextBoxes(fAvailable);

			// つまり、ボタンID＝内部コマンドID
			temporaryInfo.CommandID = selection;
			RefreshIcon();
		}

		private void cmbGroupName_SelectedIndexChanged(object sender, EventArgs e) {
			if(cmbGroupName.SelectedIndex != -1) {
				btnAddGroup.Enabled = ((cmbGroupName.SelectedIndex != 0) && !lbGroups.Items.Contains(cmbGroupName.SelectedItem));
			} else {
				btnAddGroup.Enabled = false;
			}
		}

		private void lbGroups_SelectedIndexChanged(object sender, EventArgs e) => btnRemoveGroup.Enabled = (lbGroups.SelectedIndex != -1);

		private void btnAddGroup_Click(object sender, EventArgs e) {
			// A new button takes its label from the first group added, unless the user typed a
			// label.
			if(fCreateNew && !fDisplayTextEdited && lbGroups.Items.Count == 0) {
				tbDisplayText.Text = (string)cmbGroupName.SelectedItem;
			}
			lbGroups.Items.Add(cmbGroupName.SelectedItem);
			SetOKButtonEnabled();
			btnAddGroup.Enabled = false;
			if(lbGroups.Items.Count == 1) {
				// 1つ目のグループが登録
				RefreshCommandButtonInfo_Group();
				RefreshIcon();
			}
		}

		private void btnRemoveGroup_Click(object sender, EventArgs e) {
			var removedIndex = lbGroups.SelectedIndex;
			if(removedIndex != -1) {
				lbGroups.Items.RemoveAt(removedIndex);
				// 削除したアイテムよりも後ろにアイテムがあれば削除したのと同じ位置を選択
				if(lbGroups.Items.Count > removedIndex) {
					lbGroups.SelectedIndex = removedIndex;
					// それ以前にアイテムがあれば末尾を選択
				} else if(lbGroups.Items.Count > 0) {
					lbGroups.SelectedIndex = lbGroups.Items.Count - 1;
				}
				SetOKButtonEnabled();

				// The icon follows the first group, so it is refreshed only when the first entry
				// is removed.
				if(removedIndex == 0) {
					// 最初の項目が削除
					RefreshCommandButtonInfo_Group();
					RefreshIcon();
					if(fCreateNew && !fDisplayTextEdited) {
						if(lbGroups.Items.Count > 0) {
							tbDisplayText.Text = ((string)lbGroups.Items[0]);
						} else {
							tbDisplayText.Text = StringResources.CommandBar.Editor[28];
						}
					}
				}
				if(cmbGroupName.SelectedIndex != -1) {
					btnAddGroup.Enabled = (cmbGroupName.SelectedIndex != 0) && !lbGroups.Items.Contains(cmbGroupName.Items[cmbGroupName.SelectedIndex]);
				}
			}
		}

		private void cmbScriptingCommand_TextChanged(object sender, EventArgs e) {
			SetOKButtonEnabled();
			if(fCreateNew && !fDisplayTextEdited && cmbScriptingCommand.SelectedIndex != -1) {
				tbDisplayText.Text = cmbScriptingCommand.Items[cmbScriptingCommand.SelectedIndex].ToString();
			}
			if(!string.IsNullOrEmpty(cmbScriptingCommand.Text)) {
				toolTip1.SetToolTip(llScriptingComnmnads, Resources_String.SiteURL_commands + "#" + cmbScriptingCommand.Text);
			}
		}

		private void cmbFileAction_SelectedIndexChanged(object sender, EventArgs e) {
			if(IndexToType(cmbType.SelectedIndex) == CommandType.File) {
				tbFileVerb.Enabled = (cmbFileAction.SelectedIndex == 5);
			}
		}

		private void btnTokenForArgs_Click(object sender, EventArgs e) {
			var index = Array.IndexOf(ScriptingArgumentButtons, (Button)sender);
			ShowMenuForTokenButton(ScriptingArgumentTextBoxes[index], sender);
		}

		private void llScriptingComnmnads_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				var str = string.Empty;
				if(!string.IsNullOrEmpty(cmbScriptingCommand.Text)) {
					str = "#" + cmbScriptingCommand.Text;
				}
				System.Diagnostics.Process.Start(Resources_String.SiteURL_commands + str);
			} catch { }
		}

		/// <summary>
		/// Any typing marks the label as user-set, so later choices no longer overwrite it.
		/// </summary>
		private void tbDisplayText_KeyPress(object sender, KeyPressEventArgs e) => fDisplayTextEdited = true;

		private void btnCommandFinder_Click(object sender, EventArgs e) { }
        #endregion

        #region Designer
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            // The picture box is cleared before the trash images are disposed so it never paints a
            // disposed image.
            pictureBox1.Image = null;
            ImageTrash.ForEach(img => img.Dispose());
            ImageTrash.Clear();
            if(bmpDummy != null) {
                bmpDummy.Dispose();
                bmpDummy = null;
            }
            base.Dispose(disposing);
        }

        // NOTE: 以下のプロシージャは Windows Form デザイナで必要です。
        // Windows Form デザイナを使用して変更できます。  
        // コード エディタを使って変更しないでください。
        internal PictureBox pictureBox1;
        internal Label lblIconPath;
        internal TextBox tbDisplayText;
        internal TextBox tbIconPath;
        internal ComboBox cmbType;
        internal CheckBox chbLabelEnabled;
        internal DoubleBufferedListBox lbSubItems;
        internal Button btnCreateSubItem;
        internal Button btnDeleteSubItem;
        internal Button btnEditSubItem;
        internal Button btnOK;
        internal Button btnCancel;
        internal Button btnChooseIcon;
        internal Label lblSCArgs;
        internal TextBox tbArg1;
        internal TextBox tbArg2;
        internal TextBox tbArg3;
        internal TextBox tbFilePath;
        internal Label lblPath;
        internal Button btnBrowsePath;
        internal Panel pnlScriptingCommand;
        internal Panel pnlFile;
        internal Panel pnlGroup;
        internal Panel pnlBuiltIn;
        internal Label lblWorkDir;
        internal Button btnFileTokenForWorkDir;
        internal TextBox tbFileWorkDir;
        internal Label lblFileArgs;
        internal Button btnFileTokenForArg;
        internal TextBox tbFileArgs;
        internal CheckBox chbGroupExpand;
        internal Button btnChooseImage;
        internal TextBox tbFileVerb;
        internal Label lblFileVerb;
        internal TextBox tbKeyshortcut;
        internal Button btnDownSubItem;
        internal Button btnUpSubItem;
        internal CheckBox chbKeyShortcut;
        internal ToolTip toolTip1;
        internal CheckBox chbFileAllowDrop;
        internal CheckBox chbFileSkipResolution;
        internal LabeledNumericUpDown lnFileTimeout;
        internal GroupBox gbOptions;
        internal WheelableTabControl tabControlFile;
        internal TabPage tabPage1;
        internal TabPage tabPage2;
        internal Label lblScriptingCommand;
        internal Label lblGroupAction;
        internal Label lblGropName;
        internal Label lblBuilinCommand;
        internal Label lblType;
        internal Label lblSubType;
        internal ComboBox cmbBuiltInCommandID;
        internal ComboBox cmbSubType;
        internal ComboBox cmbScriptingCommand;
        internal ComboBox cmbGroupAction;
        internal AutoWidthComboBox cmbGroupName;
        internal Label lblFileAction;
        internal AutoWidthComboBox cmbFileAction;
        internal Label lblArg3;
        internal Label lblArg2;
        internal Label lblArg1;
        internal CheckBox chbFileExpand;
        internal Button btnTokenForArg3;
        internal Button btnTokenForArg2;
        internal Button btnTokenForArg1;
        internal Panel pnlArguments;
        internal Button btnTokenForArg8;
        internal TextBox tbArg8;
        internal Label lblArg8;
        internal Button btnTokenForArg7;
        internal TextBox tbArg7;
        internal Label lblArg7;
        internal Button btnTokenForArg6;
        internal TextBox tbArg6;
        internal Label lblArg6;
        internal Button btnTokenForArg5;
        internal TextBox tbArg5;
        internal Label lblArg5;
        internal Button btnTokenForArg4;
        internal TextBox tbArg4;
        internal Label lblArg4;
        internal CheckBox chbImageEnabled;
        internal TabControl tabControl;
        internal TabPage tabPageMain;
        internal LineControl lineControl2;
        internal LineControl lineControl1;
        internal TabPage tabPageSubItems;
        internal CheckBox chbFixation;
        internal Panel pnlPlugin;
        internal ListBox lbGroups;
        internal Button btnAddGroup;
        internal Button btnRemoveGroup;
        internal Button btnCopySubItem;
        internal QLinkLabel llScriptingComnmnads;
        internal ComboBox cmbTargetView;
        internal Label lblTargetView;
        private Font fntBold;
        internal LabeledComboBox lcFileWindowSize;
        internal Panel pnlArgumentsBase;
        internal Button btnCommandFinder;
        internal TabPage tabPage3;
        internal Label lblScript;
        internal LabeledNumericUpDown lnScriptTimeout;
        internal CheckBox chbScriptWaitReturn;

        // メモ: 以下のプロシージャは Windows Form デザイナで必要です。
        // 変更するには、Windows フォーム デザイナを使用してください。  
        // コード エディタは使用しないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblIconPath = new System.Windows.Forms.Label();
            this.tbDisplayText = new System.Windows.Forms.TextBox();
            this.tbIconPath = new System.Windows.Forms.TextBox();
            this.chbLabelEnabled = new System.Windows.Forms.CheckBox();
            this.btnCreateSubItem = new System.Windows.Forms.Button();
            this.btnDeleteSubItem = new System.Windows.Forms.Button();
            this.btnEditSubItem = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnChooseIcon = new System.Windows.Forms.Button();
            this.btnDownSubItem = new System.Windows.Forms.Button();
            this.btnUpSubItem = new System.Windows.Forms.Button();
            this.lblSCArgs = new System.Windows.Forms.Label();
            this.tbArg1 = new System.Windows.Forms.TextBox();
            this.tbArg2 = new System.Windows.Forms.TextBox();
            this.tbArg3 = new System.Windows.Forms.TextBox();
            this.pnlScriptingCommand = new System.Windows.Forms.Panel();
            this.btnCommandFinder = new System.Windows.Forms.Button();
            this.llScriptingComnmnads = new PritaNix.QLinkLabel();
            this.pnlArgumentsBase = new System.Windows.Forms.Panel();
            this.pnlArguments = new System.Windows.Forms.Panel();
            this.btnTokenForArg8 = new System.Windows.Forms.Button();
            this.tbArg8 = new System.Windows.Forms.TextBox();
            this.lblArg8 = new System.Windows.Forms.Label();
            this.btnTokenForArg7 = new System.Windows.Forms.Button();
            this.tbArg7 = new System.Windows.Forms.TextBox();
            this.lblArg7 = new System.Windows.Forms.Label();
            this.btnTokenForArg6 = new System.Windows.Forms.Button();
            this.tbArg6 = new System.Windows.Forms.TextBox();
            this.lblArg6 = new System.Windows.Forms.Label();
            this.btnTokenForArg5 = new System.Windows.Forms.Button();
            this.tbArg5 = new System.Windows.Forms.TextBox();
            this.lblArg5 = new System.Windows.Forms.Label();
            this.btnTokenForArg4 = new System.Windows.Forms.Button();
            this.tbArg4 = new System.Windows.Forms.TextBox();
            this.lblArg4 = new System.Windows.Forms.Label();
            this.btnTokenForArg3 = new System.Windows.Forms.Button();
            this.lblArg3 = new System.Windows.Forms.Label();
            this.btnTokenForArg2 = new System.Windows.Forms.Button();
            this.lblArg2 = new System.Windows.Forms.Label();
            this.btnTokenForArg1 = new System.Windows.Forms.Button();
            this.lblArg1 = new System.Windows.Forms.Label();
            this.cmbScriptingCommand = new System.Windows.Forms.ComboBox();
            this.lblScriptingCommand = new System.Windows.Forms.Label();
            this.pnlGroup = new System.Windows.Forms.Panel();
            this.btnRemoveGroup = new System.Windows.Forms.Button();
            this.lbGroups = new System.Windows.Forms.ListBox();
            this.btnAddGroup = new System.Windows.Forms.Button();
            this.chbGroupExpand = new System.Windows.Forms.CheckBox();
            this.cmbGroupAction = new System.Windows.Forms.ComboBox();
            this.lblGroupAction = new System.Windows.Forms.Label();
            this.cmbGroupName = new AutoWidthComboBox();
            this.lblGropName = new System.Windows.Forms.Label();
            this.pnlBuiltIn = new System.Windows.Forms.Panel();
            this.cmbBuiltInCommandID = new System.Windows.Forms.ComboBox();
            this.lblBuilinCommand = new System.Windows.Forms.Label();
            this.btnChooseImage = new System.Windows.Forms.Button();
            this.tbKeyshortcut = new System.Windows.Forms.TextBox();
            this.chbKeyShortcut = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.pnlPlugin = new System.Windows.Forms.Panel();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.lblSubType = new System.Windows.Forms.Label();
            this.cmbSubType = new System.Windows.Forms.ComboBox();
            this.chbImageEnabled = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageMain = new System.Windows.Forms.TabPage();
            this.cmbTargetView = new System.Windows.Forms.ComboBox();
            this.lblTargetView = new System.Windows.Forms.Label();
            this.chbFixation = new System.Windows.Forms.CheckBox();
            this.lineControl2 = new PritaNix.LineControl();
            this.lineControl1 = new PritaNix.LineControl();
            this.tabControlFile = new PritaNix.WheelableTabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.pnlFile = new System.Windows.Forms.Panel();
            this.cmbFileAction = new AutoWidthComboBox();
            this.lblFileAction = new System.Windows.Forms.Label();
            this.tbFileVerb = new System.Windows.Forms.TextBox();
            this.lblFileVerb = new System.Windows.Forms.Label();
            this.btnFileTokenForWorkDir = new System.Windows.Forms.Button();
            this.tbFileWorkDir = new System.Windows.Forms.TextBox();
            this.lblWorkDir = new System.Windows.Forms.Label();
            this.btnFileTokenForArg = new System.Windows.Forms.Button();
            this.tbFileArgs = new System.Windows.Forms.TextBox();
            this.lblFileArgs = new System.Windows.Forms.Label();
            this.btnBrowsePath = new System.Windows.Forms.Button();
            this.tbFilePath = new System.Windows.Forms.TextBox();
            this.lblPath = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lcFileWindowSize = new PritaNix.LabeledComboBox();
            this.chbFileExpand = new System.Windows.Forms.CheckBox();
            this.chbFileAllowDrop = new System.Windows.Forms.CheckBox();
            this.chbFileSkipResolution = new System.Windows.Forms.CheckBox();
            this.lnFileTimeout = new PritaNix.LabeledNumericUpDown();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblScript = new System.Windows.Forms.Label();
            this.lnScriptTimeout = new PritaNix.LabeledNumericUpDown();
            this.chbScriptWaitReturn = new System.Windows.Forms.CheckBox();
            this.tabPageSubItems = new System.Windows.Forms.TabPage();
            this.btnCopySubItem = new System.Windows.Forms.Button();
            this.lbSubItems = new PritaNix.DoubleBufferedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlScriptingCommand.SuspendLayout();
            this.pnlArgumentsBase.SuspendLayout();
            this.pnlArguments.SuspendLayout();
            this.pnlGroup.SuspendLayout();
            this.pnlBuiltIn.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageMain.SuspendLayout();
            this.tabControlFile.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.pnlFile.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPageSubItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(14, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(50, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblIconPath
            // 
            this.lblIconPath.AutoSize = true;
            this.lblIconPath.Location = new System.Drawing.Point(12, 146);
            this.lblIconPath.Name = "lblIconPath";
            this.lblIconPath.Size = new System.Drawing.Size(57, 15);
            this.lblIconPath.TabIndex = 5;
            this.lblIconPath.Text = "Icon path";
            // 
            // tbDisplayText
            // 
            this.tbDisplayText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbDisplayText.Location = new System.Drawing.Point(100, 19);
            this.tbDisplayText.Name = "tbDisplayText";
            this.tbDisplayText.Size = new System.Drawing.Size(296, 23);
            this.tbDisplayText.TabIndex = 0;
            this.tbDisplayText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbDisplayText_KeyPress);
            // 
            // tbIconPath
            // 
            this.tbIconPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbIconPath.Location = new System.Drawing.Point(100, 142);
            this.tbIconPath.Name = "tbIconPath";
            this.tbIconPath.Size = new System.Drawing.Size(241, 23);
            this.tbIconPath.TabIndex = 6;
            this.tbIconPath.TextChanged += new System.EventHandler(this.tbIconPath_TextChanged);
            // 
            // chbLabelEnabled
            // 
            this.chbLabelEnabled.AutoSize = true;
            this.chbLabelEnabled.Location = new System.Drawing.Point(15, 198);
            this.chbLabelEnabled.Name = "chbLabelEnabled";
            this.chbLabelEnabled.Size = new System.Drawing.Size(92, 19);
            this.chbLabelEnabled.TabIndex = 11;
            this.chbLabelEnabled.Text = "Display label";
            this.chbLabelEnabled.UseVisualStyleBackColor = true;
            // 
            // btnCreateSubItem
            // 
            this.btnCreateSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateSubItem.Location = new System.Drawing.Point(356, 11);
            this.btnCreateSubItem.Name = "btnCreateSubItem";
            this.btnCreateSubItem.Size = new System.Drawing.Size(50, 25);
            this.btnCreateSubItem.TabIndex = 3;
            this.btnCreateSubItem.UseVisualStyleBackColor = true;
            this.btnCreateSubItem.Click += new System.EventHandler(this.btnCreateSubItem_Click);
            // 
            // btnDeleteSubItem
            // 
            this.btnDeleteSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteSubItem.Enabled = false;
            this.btnDeleteSubItem.Location = new System.Drawing.Point(356, 42);
            this.btnDeleteSubItem.Name = "btnDeleteSubItem";
            this.btnDeleteSubItem.Size = new System.Drawing.Size(50, 25);
            this.btnDeleteSubItem.TabIndex = 4;
            this.btnDeleteSubItem.UseVisualStyleBackColor = true;
            this.btnDeleteSubItem.Click += new System.EventHandler(this.btnDeleteSubItem_Click);
            // 
            // btnEditSubItem
            // 
            this.btnEditSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditSubItem.Enabled = false;
            this.btnEditSubItem.Location = new System.Drawing.Point(300, 73);
            this.btnEditSubItem.Name = "btnEditSubItem";
            this.btnEditSubItem.Size = new System.Drawing.Size(106, 25);
            this.btnEditSubItem.TabIndex = 5;
            this.btnEditSubItem.Text = "Edit";
            this.btnEditSubItem.UseVisualStyleBackColor = true;
            this.btnEditSubItem.Click += new System.EventHandler(this.btnEditSubItem_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(216, 505);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(322, 505);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnChooseIcon
            // 
            this.btnChooseIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseIcon.Location = new System.Drawing.Point(372, 142);
            this.btnChooseIcon.Margin = new System.Windows.Forms.Padding(2);
            this.btnChooseIcon.Name = "btnChooseIcon";
            this.btnChooseIcon.Size = new System.Drawing.Size(24, 23);
            this.btnChooseIcon.TabIndex = 8;
            this.btnChooseIcon.Text = "...";
            this.btnChooseIcon.UseVisualStyleBackColor = true;
            this.btnChooseIcon.Click += new System.EventHandler(this.btnChooseIcon_Click);
            // 
            // btnDownSubItem
            // 
            this.btnDownSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDownSubItem.Enabled = false;
            this.btnDownSubItem.Location = new System.Drawing.Point(300, 42);
            this.btnDownSubItem.Name = "btnDownSubItem";
            this.btnDownSubItem.Size = new System.Drawing.Size(50, 25);
            this.btnDownSubItem.TabIndex = 2;
            this.btnDownSubItem.UseVisualStyleBackColor = true;
            this.btnDownSubItem.Click += new System.EventHandler(this.btnSubItemUpAndDown);
            // 
            // btnUpSubItem
            // 
            this.btnUpSubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpSubItem.Enabled = false;
            this.btnUpSubItem.Location = new System.Drawing.Point(300, 11);
            this.btnUpSubItem.Name = "btnUpSubItem";
            this.btnUpSubItem.Size = new System.Drawing.Size(50, 25);
            this.btnUpSubItem.TabIndex = 1;
            this.btnUpSubItem.UseVisualStyleBackColor = true;
            this.btnUpSubItem.Click += new System.EventHandler(this.btnSubItemUpAndDown);
            // 
            // lblSCArgs
            // 
            this.lblSCArgs.AutoSize = true;
            this.lblSCArgs.Location = new System.Drawing.Point(9, 38);
            this.lblSCArgs.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblSCArgs.Name = "lblSCArgs";
            this.lblSCArgs.Size = new System.Drawing.Size(66, 15);
            this.lblSCArgs.TabIndex = 2;
            this.lblSCArgs.Text = "Arguments";
            // 
            // tbArg1
            // 
            this.tbArg1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg1.Location = new System.Drawing.Point(33, 3);
            this.tbArg1.Name = "tbArg1";
            this.tbArg1.Size = new System.Drawing.Size(177, 23);
            this.tbArg1.TabIndex = 1;
            // 
            // tbArg2
            // 
            this.tbArg2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg2.Location = new System.Drawing.Point(33, 32);
            this.tbArg2.Name = "tbArg2";
            this.tbArg2.Size = new System.Drawing.Size(177, 23);
            this.tbArg2.TabIndex = 4;
            // 
            // tbArg3
            // 
            this.tbArg3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg3.Location = new System.Drawing.Point(33, 61);
            this.tbArg3.Name = "tbArg3";
            this.tbArg3.Size = new System.Drawing.Size(177, 23);
            this.tbArg3.TabIndex = 7;
            // 
            // pnlScriptingCommand
            // 
            this.pnlScriptingCommand.Controls.Add(this.btnCommandFinder);
            this.pnlScriptingCommand.Controls.Add(this.llScriptingComnmnads);
            this.pnlScriptingCommand.Controls.Add(this.pnlArgumentsBase);
            this.pnlScriptingCommand.Controls.Add(this.lblSCArgs);
            this.pnlScriptingCommand.Controls.Add(this.cmbScriptingCommand);
            this.pnlScriptingCommand.Controls.Add(this.lblScriptingCommand);
            this.pnlScriptingCommand.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScriptingCommand.Location = new System.Drawing.Point(3, 19);
            this.pnlScriptingCommand.Name = "pnlScriptingCommand";
            this.pnlScriptingCommand.Size = new System.Drawing.Size(375, 141);
            this.pnlScriptingCommand.TabIndex = 0;
            // 
            // btnCommandFinder
            // 
            this.btnCommandFinder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCommandFinder.Location = new System.Drawing.Point(311, 6);
            this.btnCommandFinder.Name = "btnCommandFinder";
            this.btnCommandFinder.Size = new System.Drawing.Size(33, 23);
            this.btnCommandFinder.TabIndex = 6;
            this.btnCommandFinder.Text = "...";
            this.btnCommandFinder.UseVisualStyleBackColor = true;
            this.btnCommandFinder.Click += new System.EventHandler(this.btnCommandFinder_Click);
            // 
            // llScriptingComnmnads
            // 
            this.llScriptingComnmnads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llScriptingComnmnads.AutoSize = true;
            this.llScriptingComnmnads.Location = new System.Drawing.Point(351, 9);
            this.llScriptingComnmnads.Name = "llScriptingComnmnads";
            this.llScriptingComnmnads.Size = new System.Drawing.Size(12, 15);
            this.llScriptingComnmnads.TabIndex = 4;
            this.llScriptingComnmnads.TabStop = true;
            this.llScriptingComnmnads.Text = "?";
            this.llScriptingComnmnads.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llScriptingComnmnads_LinkClicked);
            // 
            // pnlArgumentsBase
            // 
            this.pnlArgumentsBase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlArgumentsBase.AutoScroll = true;
            this.pnlArgumentsBase.Controls.Add(this.pnlArguments);
            this.pnlArgumentsBase.Location = new System.Drawing.Point(95, 34);
            this.pnlArgumentsBase.Name = "pnlArgumentsBase";
            this.pnlArgumentsBase.Size = new System.Drawing.Size(273, 90);
            this.pnlArgumentsBase.TabIndex = 5;
            // 
            // pnlArguments
            // 
            this.pnlArguments.AutoScroll = true;
            this.pnlArguments.Controls.Add(this.btnTokenForArg8);
            this.pnlArguments.Controls.Add(this.tbArg8);
            this.pnlArguments.Controls.Add(this.lblArg8);
            this.pnlArguments.Controls.Add(this.btnTokenForArg7);
            this.pnlArguments.Controls.Add(this.tbArg7);
            this.pnlArguments.Controls.Add(this.lblArg7);
            this.pnlArguments.Controls.Add(this.btnTokenForArg6);
            this.pnlArguments.Controls.Add(this.tbArg6);
            this.pnlArguments.Controls.Add(this.lblArg6);
            this.pnlArguments.Controls.Add(this.btnTokenForArg5);
            this.pnlArguments.Controls.Add(this.tbArg5);
            this.pnlArguments.Controls.Add(this.lblArg5);
            this.pnlArguments.Controls.Add(this.btnTokenForArg4);
            this.pnlArguments.Controls.Add(this.tbArg4);
            this.pnlArguments.Controls.Add(this.lblArg4);
            this.pnlArguments.Controls.Add(this.btnTokenForArg3);
            this.pnlArguments.Controls.Add(this.tbArg3);
            this.pnlArguments.Controls.Add(this.lblArg3);
            this.pnlArguments.Controls.Add(this.btnTokenForArg2);
            this.pnlArguments.Controls.Add(this.tbArg2);
            this.pnlArguments.Controls.Add(this.lblArg2);
            this.pnlArguments.Controls.Add(this.btnTokenForArg1);
            this.pnlArguments.Controls.Add(this.tbArg1);
            this.pnlArguments.Controls.Add(this.lblArg1);
            this.pnlArguments.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlArguments.Location = new System.Drawing.Point(0, 0);
            this.pnlArguments.Name = "pnlArguments";
            this.pnlArguments.Size = new System.Drawing.Size(256, 238);
            this.pnlArguments.TabIndex = 3;
            // 
            // btnTokenForArg8
            // 
            this.btnTokenForArg8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg8.Location = new System.Drawing.Point(216, 206);
            this.btnTokenForArg8.Name = "btnTokenForArg8";
            this.btnTokenForArg8.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg8.TabIndex = 23;
            this.btnTokenForArg8.Text = "%";
            this.btnTokenForArg8.UseVisualStyleBackColor = true;
            this.btnTokenForArg8.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // tbArg8
            // 
            this.tbArg8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg8.Location = new System.Drawing.Point(33, 206);
            this.tbArg8.Name = "tbArg8";
            this.tbArg8.Size = new System.Drawing.Size(177, 23);
            this.tbArg8.TabIndex = 22;
            // 
            // lblArg8
            // 
            this.lblArg8.AutoSize = true;
            this.lblArg8.Location = new System.Drawing.Point(0, 209);
            this.lblArg8.Name = "lblArg8";
            this.lblArg8.Size = new System.Drawing.Size(13, 15);
            this.lblArg8.TabIndex = 21;
            this.lblArg8.Text = "8";
            // 
            // btnTokenForArg7
            // 
            this.btnTokenForArg7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg7.Location = new System.Drawing.Point(216, 177);
            this.btnTokenForArg7.Name = "btnTokenForArg7";
            this.btnTokenForArg7.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg7.TabIndex = 20;
            this.btnTokenForArg7.Text = "%";
            this.btnTokenForArg7.UseVisualStyleBackColor = true;
            this.btnTokenForArg7.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // tbArg7
            // 
            this.tbArg7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg7.Location = new System.Drawing.Point(33, 177);
            this.tbArg7.Name = "tbArg7";
            this.tbArg7.Size = new System.Drawing.Size(177, 23);
            this.tbArg7.TabIndex = 19;
            // 
            // lblArg7
            // 
            this.lblArg7.AutoSize = true;
            this.lblArg7.Location = new System.Drawing.Point(0, 180);
            this.lblArg7.Name = "lblArg7";
            this.lblArg7.Size = new System.Drawing.Size(13, 15);
            this.lblArg7.TabIndex = 18;
            this.lblArg7.Text = "7";
            // 
            // btnTokenForArg6
            // 
            this.btnTokenForArg6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg6.Location = new System.Drawing.Point(216, 148);
            this.btnTokenForArg6.Name = "btnTokenForArg6";
            this.btnTokenForArg6.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg6.TabIndex = 17;
            this.btnTokenForArg6.Text = "%";
            this.btnTokenForArg6.UseVisualStyleBackColor = true;
            this.btnTokenForArg6.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // tbArg6
            // 
            this.tbArg6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg6.Location = new System.Drawing.Point(33, 148);
            this.tbArg6.Name = "tbArg6";
            this.tbArg6.Size = new System.Drawing.Size(177, 23);
            this.tbArg6.TabIndex = 16;
            // 
            // lblArg6
            // 
            this.lblArg6.AutoSize = true;
            this.lblArg6.Location = new System.Drawing.Point(0, 151);
            this.lblArg6.Name = "lblArg6";
            this.lblArg6.Size = new System.Drawing.Size(13, 15);
            this.lblArg6.TabIndex = 15;
            this.lblArg6.Text = "6";
            // 
            // btnTokenForArg5
            // 
            this.btnTokenForArg5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg5.Location = new System.Drawing.Point(216, 119);
            this.btnTokenForArg5.Name = "btnTokenForArg5";
            this.btnTokenForArg5.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg5.TabIndex = 14;
            this.btnTokenForArg5.Text = "%";
            this.btnTokenForArg5.UseVisualStyleBackColor = true;
            this.btnTokenForArg5.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // tbArg5
            // 
            this.tbArg5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg5.Location = new System.Drawing.Point(33, 119);
            this.tbArg5.Name = "tbArg5";
            this.tbArg5.Size = new System.Drawing.Size(177, 23);
            this.tbArg5.TabIndex = 13;
            // 
            // lblArg5
            // 
            this.lblArg5.AutoSize = true;
            this.lblArg5.Location = new System.Drawing.Point(0, 122);
            this.lblArg5.Name = "lblArg5";
            this.lblArg5.Size = new System.Drawing.Size(13, 15);
            this.lblArg5.TabIndex = 12;
            this.lblArg5.Text = "5";
            // 
            // btnTokenForArg4
            // 
            this.btnTokenForArg4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg4.Location = new System.Drawing.Point(216, 90);
            this.btnTokenForArg4.Name = "btnTokenForArg4";
            this.btnTokenForArg4.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg4.TabIndex = 11;
            this.btnTokenForArg4.Text = "%";
            this.btnTokenForArg4.UseVisualStyleBackColor = true;
            this.btnTokenForArg4.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // tbArg4
            // 
            this.tbArg4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbArg4.Location = new System.Drawing.Point(33, 90);
            this.tbArg4.Name = "tbArg4";
            this.tbArg4.Size = new System.Drawing.Size(177, 23);
            this.tbArg4.TabIndex = 10;
            // 
            // lblArg4
            // 
            this.lblArg4.AutoSize = true;
            this.lblArg4.Location = new System.Drawing.Point(0, 93);
            this.lblArg4.Name = "lblArg4";
            this.lblArg4.Size = new System.Drawing.Size(13, 15);
            this.lblArg4.TabIndex = 9;
            this.lblArg4.Text = "4";
            // 
            // btnTokenForArg3
            // 
            this.btnTokenForArg3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg3.Location = new System.Drawing.Point(216, 61);
            this.btnTokenForArg3.Name = "btnTokenForArg3";
            this.btnTokenForArg3.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg3.TabIndex = 8;
            this.btnTokenForArg3.Text = "%";
            this.btnTokenForArg3.UseVisualStyleBackColor = true;
            this.btnTokenForArg3.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // lblArg3
            // 
            this.lblArg3.AutoSize = true;
            this.lblArg3.Location = new System.Drawing.Point(0, 64);
            this.lblArg3.Name = "lblArg3";
            this.lblArg3.Size = new System.Drawing.Size(13, 15);
            this.lblArg3.TabIndex = 6;
            this.lblArg3.Text = "3";
            // 
            // btnTokenForArg2
            // 
            this.btnTokenForArg2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg2.Location = new System.Drawing.Point(216, 32);
            this.btnTokenForArg2.Name = "btnTokenForArg2";
            this.btnTokenForArg2.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg2.TabIndex = 5;
            this.btnTokenForArg2.Text = "%";
            this.btnTokenForArg2.UseVisualStyleBackColor = true;
            this.btnTokenForArg2.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // lblArg2
            // 
            this.lblArg2.AutoSize = true;
            this.lblArg2.Location = new System.Drawing.Point(0, 35);
            this.lblArg2.Name = "lblArg2";
            this.lblArg2.Size = new System.Drawing.Size(13, 15);
            this.lblArg2.TabIndex = 3;
            this.lblArg2.Text = "2";
            // 
            // btnTokenForArg1
            // 
            this.btnTokenForArg1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTokenForArg1.Location = new System.Drawing.Point(216, 3);
            this.btnTokenForArg1.Name = "btnTokenForArg1";
            this.btnTokenForArg1.Size = new System.Drawing.Size(33, 23);
            this.btnTokenForArg1.TabIndex = 2;
            this.btnTokenForArg1.Text = "%";
            this.btnTokenForArg1.UseVisualStyleBackColor = true;
            this.btnTokenForArg1.Click += new System.EventHandler(this.btnTokenForArgs_Click);
            // 
            // lblArg1
            // 
            this.lblArg1.AutoSize = true;
            this.lblArg1.Location = new System.Drawing.Point(0, 6);
            this.lblArg1.Name = "lblArg1";
            this.lblArg1.Size = new System.Drawing.Size(13, 15);
            this.lblArg1.TabIndex = 0;
            this.lblArg1.Text = "1";
            // 
            // cmbScriptingCommand
            // 
            this.cmbScriptingCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScriptingCommand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbScriptingCommand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbScriptingCommand.FormattingEnabled = true;
            this.cmbScriptingCommand.Location = new System.Drawing.Point(128, 6);
            this.cmbScriptingCommand.Name = "cmbScriptingCommand";
            this.cmbScriptingCommand.Size = new System.Drawing.Size(177, 23);
            this.cmbScriptingCommand.TabIndex = 1;
            this.cmbScriptingCommand.TextChanged += new System.EventHandler(this.cmbScriptingCommand_TextChanged);
            // 
            // lblScriptingCommand
            // 
            this.lblScriptingCommand.AutoSize = true;
            this.lblScriptingCommand.Location = new System.Drawing.Point(9, 9);
            this.lblScriptingCommand.Name = "lblScriptingCommand";
            this.lblScriptingCommand.Size = new System.Drawing.Size(64, 15);
            this.lblScriptingCommand.TabIndex = 0;
            this.lblScriptingCommand.Text = "Command";
            // 
            // pnlGroup
            // 
            this.pnlGroup.Controls.Add(this.btnRemoveGroup);
            this.pnlGroup.Controls.Add(this.lbGroups);
            this.pnlGroup.Controls.Add(this.btnAddGroup);
            this.pnlGroup.Controls.Add(this.chbGroupExpand);
            this.pnlGroup.Controls.Add(this.cmbGroupAction);
            this.pnlGroup.Controls.Add(this.lblGroupAction);
            this.pnlGroup.Controls.Add(this.cmbGroupName);
            this.pnlGroup.Controls.Add(this.lblGropName);
            this.pnlGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroup.Location = new System.Drawing.Point(3, 19);
            this.pnlGroup.Name = "pnlGroup";
            this.pnlGroup.Padding = new System.Windows.Forms.Padding(3);
            this.pnlGroup.Size = new System.Drawing.Size(375, 141);
            this.pnlGroup.TabIndex = 0;
            // 
            // btnRemoveGroup
            // 
            this.btnRemoveGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveGroup.Enabled = false;
            this.btnRemoveGroup.Location = new System.Drawing.Point(330, 38);
            this.btnRemoveGroup.Name = "btnRemoveGroup";
            this.btnRemoveGroup.Size = new System.Drawing.Size(33, 23);
            this.btnRemoveGroup.TabIndex = 7;
            this.btnRemoveGroup.UseVisualStyleBackColor = true;
            this.btnRemoveGroup.Click += new System.EventHandler(this.btnRemoveGroup_Click);
            // 
            // lbGroups
            // 
            this.lbGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbGroups.FormattingEnabled = true;
            this.lbGroups.IntegralHeight = false;
            this.lbGroups.ItemHeight = 15;
            this.lbGroups.Location = new System.Drawing.Point(141, 38);
            this.lbGroups.Name = "lbGroups";
            this.lbGroups.Size = new System.Drawing.Size(183, 48);
            this.lbGroups.TabIndex = 6;
            this.lbGroups.SelectedIndexChanged += new System.EventHandler(this.lbGroups_SelectedIndexChanged);
            // 
            // btnAddGroup
            // 
            this.btnAddGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddGroup.Enabled = false;
            this.btnAddGroup.Location = new System.Drawing.Point(330, 9);
            this.btnAddGroup.Name = "btnAddGroup";
            this.btnAddGroup.Size = new System.Drawing.Size(33, 24);
            this.btnAddGroup.TabIndex = 5;
            this.btnAddGroup.UseVisualStyleBackColor = true;
            this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
            // 
            // chbGroupExpand
            // 
            this.chbGroupExpand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbGroupExpand.AutoSize = true;
            this.chbGroupExpand.Location = new System.Drawing.Point(12, 120);
            this.chbGroupExpand.Name = "chbGroupExpand";
            this.chbGroupExpand.Size = new System.Drawing.Size(165, 19);
            this.chbGroupExpand.TabIndex = 4;
            this.chbGroupExpand.Text = "Expand members to menu";
            this.chbGroupExpand.UseVisualStyleBackColor = true;
            // 
            // cmbGroupAction
            // 
            this.cmbGroupAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbGroupAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGroupAction.FormattingEnabled = true;
            this.cmbGroupAction.Location = new System.Drawing.Point(141, 92);
            this.cmbGroupAction.Name = "cmbGroupAction";
            this.cmbGroupAction.Size = new System.Drawing.Size(183, 23);
            this.cmbGroupAction.TabIndex = 3;
            // 
            // lblGroupAction
            // 
            this.lblGroupAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblGroupAction.AutoSize = true;
            this.lblGroupAction.Location = new System.Drawing.Point(9, 95);
            this.lblGroupAction.Name = "lblGroupAction";
            this.lblGroupAction.Size = new System.Drawing.Size(42, 15);
            this.lblGroupAction.TabIndex = 2;
            this.lblGroupAction.Text = "Action";
            // 
            // cmbGroupName
            // 
            this.cmbGroupName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbGroupName.Disableds = null;
            this.cmbGroupName.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbGroupName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGroupName.FormattingEnabled = true;
            this.cmbGroupName.Location = new System.Drawing.Point(141, 9);
            this.cmbGroupName.Name = "cmbGroupName";
            this.cmbGroupName.Size = new System.Drawing.Size(183, 24);
            this.cmbGroupName.TabIndex = 1;
            this.cmbGroupName.SelectedIndexChanged += new System.EventHandler(this.cmbGroupName_SelectedIndexChanged);
            // 
            // lblGropName
            // 
            this.lblGropName.AutoSize = true;
            this.lblGropName.Location = new System.Drawing.Point(9, 9);
            this.lblGropName.Name = "lblGropName";
            this.lblGropName.Size = new System.Drawing.Size(40, 15);
            this.lblGropName.TabIndex = 0;
            this.lblGropName.Text = "Group";
            // 
            // pnlBuiltIn
            // 
            this.pnlBuiltIn.Controls.Add(this.cmbBuiltInCommandID);
            this.pnlBuiltIn.Controls.Add(this.lblBuilinCommand);
            this.pnlBuiltIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBuiltIn.Location = new System.Drawing.Point(3, 19);
            this.pnlBuiltIn.Name = "pnlBuiltIn";
            this.pnlBuiltIn.Size = new System.Drawing.Size(375, 141);
            this.pnlBuiltIn.TabIndex = 0;
            // 
            // cmbBuiltInCommandID
            // 
            this.cmbBuiltInCommandID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbBuiltInCommandID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBuiltInCommandID.FormattingEnabled = true;
            this.cmbBuiltInCommandID.Location = new System.Drawing.Point(174, 6);
            this.cmbBuiltInCommandID.Name = "cmbBuiltInCommandID";
            this.cmbBuiltInCommandID.Size = new System.Drawing.Size(189, 23);
            this.cmbBuiltInCommandID.TabIndex = 1;
            // 
            // lblBuilinCommand
            // 
            this.lblBuilinCommand.AutoSize = true;
            this.lblBuilinCommand.Location = new System.Drawing.Point(9, 9);
            this.lblBuilinCommand.Name = "lblBuilinCommand";
            this.lblBuilinCommand.Size = new System.Drawing.Size(64, 15);
            this.lblBuilinCommand.TabIndex = 0;
            this.lblBuilinCommand.Text = "Command";
            // 
            // btnChooseImage
            // 
            this.btnChooseImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseImage.Location = new System.Drawing.Point(344, 142);
            this.btnChooseImage.Margin = new System.Windows.Forms.Padding(2);
            this.btnChooseImage.Name = "btnChooseImage";
            this.btnChooseImage.Size = new System.Drawing.Size(24, 23);
            this.btnChooseImage.TabIndex = 7;
            this.btnChooseImage.UseVisualStyleBackColor = true;
            this.btnChooseImage.Click += new System.EventHandler(this.btnChooseImage_Click);
            // 
            // tbKeyshortcut
            // 
            this.tbKeyshortcut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbKeyshortcut.Location = new System.Drawing.Point(205, 171);
            this.tbKeyshortcut.Name = "tbKeyshortcut";
            this.tbKeyshortcut.Size = new System.Drawing.Size(191, 23);
            this.tbKeyshortcut.TabIndex = 10;
            this.tbKeyshortcut.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbKeyshortcut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbKeyshortcut_KeyDown);
            this.tbKeyshortcut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbKeyshortcut_KeyPress);
            this.tbKeyshortcut.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbKeyshortcut_PreviewKeyDown);
            // 
            // chbKeyShortcut
            // 
            this.chbKeyShortcut.AutoSize = true;
            this.chbKeyShortcut.Checked = true;
            this.chbKeyShortcut.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbKeyShortcut.Location = new System.Drawing.Point(15, 173);
            this.chbKeyShortcut.Name = "chbKeyShortcut";
            this.chbKeyShortcut.Size = new System.Drawing.Size(123, 19);
            this.chbKeyShortcut.TabIndex = 9;
            this.chbKeyShortcut.Text = "Keyboard shortcut";
            this.chbKeyShortcut.UseVisualStyleBackColor = true;
            this.chbKeyShortcut.CheckedChanged += new System.EventHandler(this.chbKeyShortcut_CheckedChanged);
            // 
            // gbOptions
            // 
            this.gbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOptions.Controls.Add(this.pnlGroup);
            this.gbOptions.Controls.Add(this.pnlScriptingCommand);
            this.gbOptions.Controls.Add(this.pnlBuiltIn);
            this.gbOptions.Controls.Add(this.pnlPlugin);
            this.gbOptions.Location = new System.Drawing.Point(15, 289);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(381, 163);
            this.gbOptions.TabIndex = 16;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // pnlPlugin
            // 
            this.pnlPlugin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPlugin.Location = new System.Drawing.Point(3, 19);
            this.pnlPlugin.Name = "pnlPlugin";
            this.pnlPlugin.Size = new System.Drawing.Size(375, 141);
            this.pnlPlugin.TabIndex = 0;
            // 
            // cmbType
            // 
            this.cmbType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Location = new System.Drawing.Point(205, 71);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(191, 23);
            this.cmbType.TabIndex = 2;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(12, 74);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(33, 15);
            this.lblType.TabIndex = 1;
            this.lblType.Text = "Type";
            // 
            // lblSubType
            // 
            this.lblSubType.AutoSize = true;
            this.lblSubType.Location = new System.Drawing.Point(12, 103);
            this.lblSubType.Name = "lblSubType";
            this.lblSubType.Size = new System.Drawing.Size(69, 15);
            this.lblSubType.TabIndex = 3;
            this.lblSubType.Text = "ButtonType";
            // 
            // cmbSubType
            // 
            this.cmbSubType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSubType.FormattingEnabled = true;
            this.cmbSubType.Location = new System.Drawing.Point(205, 100);
            this.cmbSubType.Name = "cmbSubType";
            this.cmbSubType.Size = new System.Drawing.Size(191, 23);
            this.cmbSubType.TabIndex = 4;
            // 
            // chbImageEnabled
            // 
            this.chbImageEnabled.AutoSize = true;
            this.chbImageEnabled.Location = new System.Drawing.Point(227, 198);
            this.chbImageEnabled.Name = "chbImageEnabled";
            this.chbImageEnabled.Size = new System.Drawing.Size(78, 19);
            this.chbImageEnabled.TabIndex = 12;
            this.chbImageEnabled.Text = "No image";
            this.chbImageEnabled.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageMain);
            this.tabControl.Controls.Add(this.tabPageSubItems);
            this.tabControl.Location = new System.Drawing.Point(7, 6);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(420, 493);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageMain
            // 
            this.tabPageMain.Controls.Add(this.cmbTargetView);
            this.tabPageMain.Controls.Add(this.lblTargetView);
            this.tabPageMain.Controls.Add(this.chbFixation);
            this.tabPageMain.Controls.Add(this.lineControl2);
            this.tabPageMain.Controls.Add(this.lineControl1);
            this.tabPageMain.Controls.Add(this.pictureBox1);
            this.tabPageMain.Controls.Add(this.chbImageEnabled);
            this.tabPageMain.Controls.Add(this.tbDisplayText);
            this.tabPageMain.Controls.Add(this.tbKeyshortcut);
            this.tabPageMain.Controls.Add(this.chbKeyShortcut);
            this.tabPageMain.Controls.Add(this.gbOptions);
            this.tabPageMain.Controls.Add(this.tabControlFile);
            this.tabPageMain.Controls.Add(this.cmbSubType);
            this.tabPageMain.Controls.Add(this.chbLabelEnabled);
            this.tabPageMain.Controls.Add(this.lblSubType);
            this.tabPageMain.Controls.Add(this.lblType);
            this.tabPageMain.Controls.Add(this.btnChooseIcon);
            this.tabPageMain.Controls.Add(this.cmbType);
            this.tabPageMain.Controls.Add(this.btnChooseImage);
            this.tabPageMain.Controls.Add(this.lblIconPath);
            this.tabPageMain.Controls.Add(this.tbIconPath);
            this.tabPageMain.Location = new System.Drawing.Point(4, 24);
            this.tabPageMain.Name = "tabPageMain";
            this.tabPageMain.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMain.Size = new System.Drawing.Size(412, 465);
            this.tabPageMain.TabIndex = 0;
            this.tabPageMain.Text = "General";
            this.tabPageMain.UseVisualStyleBackColor = true;
            // 
            // cmbTargetView
            // 
            this.cmbTargetView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTargetView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetView.FormattingEnabled = true;
            this.cmbTargetView.Location = new System.Drawing.Point(205, 252);
            this.cmbTargetView.Name = "cmbTargetView";
            this.cmbTargetView.Size = new System.Drawing.Size(191, 23);
            this.cmbTargetView.TabIndex = 15;
            // 
            // lblTargetView
            // 
            this.lblTargetView.AutoSize = true;
            this.lblTargetView.Location = new System.Drawing.Point(12, 255);
            this.lblTargetView.Name = "lblTargetView";
            this.lblTargetView.Size = new System.Drawing.Size(74, 15);
            this.lblTargetView.TabIndex = 14;
            this.lblTargetView.Text = "Target view: ";
            // 
            // chbFixation
            // 
            this.chbFixation.AutoSize = true;
            this.chbFixation.Location = new System.Drawing.Point(15, 223);
            this.chbFixation.Name = "chbFixation";
            this.chbFixation.Size = new System.Drawing.Size(131, 19);
            this.chbFixation.TabIndex = 13;
            this.chbFixation.Text = "Fix to the left corner";
            this.chbFixation.UseVisualStyleBackColor = true;
            // 
            // lineControl2
            // 
            this.lineControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lineControl2.Location = new System.Drawing.Point(6, 130);
            this.lineControl2.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.lineControl2.Name = "lineControl2";
            this.lineControl2.Size = new System.Drawing.Size(394, 3);
            this.lineControl2.TabIndex = 18;
            this.lineControl2.Text = "lineControl2";
            // 
            // lineControl1
            // 
            this.lineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lineControl1.Location = new System.Drawing.Point(6, 62);
            this.lineControl1.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.lineControl1.Name = "lineControl1";
            this.lineControl1.Size = new System.Drawing.Size(394, 3);
            this.lineControl1.TabIndex = 1;
            this.lineControl1.Text = "lineControl1";
            // 
            // tabControlFile
            // 
            this.tabControlFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlFile.Controls.Add(this.tabPage1);
            this.tabControlFile.Controls.Add(this.tabPage2);
            this.tabControlFile.Controls.Add(this.tabPage3);
            this.tabControlFile.Location = new System.Drawing.Point(15, 289);
            this.tabControlFile.Name = "tabControlFile";
            this.tabControlFile.SelectedIndex = 0;
            this.tabControlFile.Size = new System.Drawing.Size(381, 163);
            this.tabControlFile.TabIndex = 15;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.pnlFile);
            this.tabPage1.Location = new System.Drawing.Point(4, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(373, 135);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "File options";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // pnlFile
            // 
            this.pnlFile.Controls.Add(this.cmbFileAction);
            this.pnlFile.Controls.Add(this.lblFileAction);
            this.pnlFile.Controls.Add(this.tbFileVerb);
            this.pnlFile.Controls.Add(this.lblFileVerb);
            this.pnlFile.Controls.Add(this.btnFileTokenForWorkDir);
            this.pnlFile.Controls.Add(this.tbFileWorkDir);
            this.pnlFile.Controls.Add(this.lblWorkDir);
            this.pnlFile.Controls.Add(this.btnFileTokenForArg);
            this.pnlFile.Controls.Add(this.tbFileArgs);
            this.pnlFile.Controls.Add(this.lblFileArgs);
            this.pnlFile.Controls.Add(this.btnBrowsePath);
            this.pnlFile.Controls.Add(this.tbFilePath);
            this.pnlFile.Controls.Add(this.lblPath);
            this.pnlFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFile.Location = new System.Drawing.Point(3, 3);
            this.pnlFile.Name = "pnlFile";
            this.pnlFile.Size = new System.Drawing.Size(367, 129);
            this.pnlFile.TabIndex = 1;
            // 
            // cmbFileAction
            // 
            this.cmbFileAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbFileAction.Disableds = null;
            this.cmbFileAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFileAction.FormattingEnabled = true;
            this.cmbFileAction.Location = new System.Drawing.Point(115, 105);
            this.cmbFileAction.Name = "cmbFileAction";
            this.cmbFileAction.Size = new System.Drawing.Size(201, 23);
            this.cmbFileAction.TabIndex = 12;
            // 
            // lblFileAction
            // 
            this.lblFileAction.AutoSize = true;
            this.lblFileAction.Location = new System.Drawing.Point(6, 108);
            this.lblFileAction.Name = "lblFileAction";
            this.lblFileAction.Size = new System.Drawing.Size(42, 15);
            this.lblFileAction.TabIndex = 11;
            this.lblFileAction.Text = "Action";
            // 
            // tbFileVerb
            // 
            this.tbFileVerb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbFileVerb.Location = new System.Drawing.Point(115, 76);
            this.tbFileVerb.Name = "tbFileVerb";
            this.tbFileVerb.Size = new System.Drawing.Size(201, 23);
            this.tbFileVerb.TabIndex = 10;
            // 
            // lblFileVerb
            // 
            this.lblFileVerb.AutoSize = true;
            this.lblFileVerb.Location = new System.Drawing.Point(6, 79);
            this.lblFileVerb.Name = "lblFileVerb";
            this.lblFileVerb.Size = new System.Drawing.Size(31, 15);
            this.lblFileVerb.TabIndex = 9;
            this.lblFileVerb.Text = "Verb";
            // 
            // btnFileTokenForWorkDir
            // 
            this.btnFileTokenForWorkDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileTokenForWorkDir.Location = new System.Drawing.Point(322, 51);
            this.btnFileTokenForWorkDir.Name = "btnFileTokenForWorkDir";
            this.btnFileTokenForWorkDir.Size = new System.Drawing.Size(33, 23);
            this.btnFileTokenForWorkDir.TabIndex = 8;
            this.btnFileTokenForWorkDir.Text = "%";
            this.btnFileTokenForWorkDir.UseVisualStyleBackColor = true;
            this.btnFileTokenForWorkDir.Click += new System.EventHandler(this.btnFileTokenForWorkDir_Click);
            // 
            // tbFileWorkDir
            // 
            this.tbFileWorkDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbFileWorkDir.Location = new System.Drawing.Point(115, 51);
            this.tbFileWorkDir.Name = "tbFileWorkDir";
            this.tbFileWorkDir.Size = new System.Drawing.Size(201, 23);
            this.tbFileWorkDir.TabIndex = 7;
            // 
            // lblWorkDir
            // 
            this.lblWorkDir.AutoSize = true;
            this.lblWorkDir.Location = new System.Drawing.Point(6, 54);
            this.lblWorkDir.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblWorkDir.Name = "lblWorkDir";
            this.lblWorkDir.Size = new System.Drawing.Size(102, 15);
            this.lblWorkDir.TabIndex = 6;
            this.lblWorkDir.Text = "Working directory";
            // 
            // btnFileTokenForArg
            // 
            this.btnFileTokenForArg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileTokenForArg.Location = new System.Drawing.Point(322, 26);
            this.btnFileTokenForArg.Name = "btnFileTokenForArg";
            this.btnFileTokenForArg.Size = new System.Drawing.Size(33, 23);
            this.btnFileTokenForArg.TabIndex = 5;
            this.btnFileTokenForArg.Text = "%";
            this.btnFileTokenForArg.UseVisualStyleBackColor = true;
            this.btnFileTokenForArg.Click += new System.EventHandler(this.btnFileTokenForArg_Click);
            // 
            // tbFileArgs
            // 
            this.tbFileArgs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbFileArgs.Location = new System.Drawing.Point(115, 26);
            this.tbFileArgs.Name = "tbFileArgs";
            this.tbFileArgs.Size = new System.Drawing.Size(201, 23);
            this.tbFileArgs.TabIndex = 4;
            // 
            // lblFileArgs
            // 
            this.lblFileArgs.AutoSize = true;
            this.lblFileArgs.Location = new System.Drawing.Point(6, 29);
            this.lblFileArgs.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblFileArgs.Name = "lblFileArgs";
            this.lblFileArgs.Size = new System.Drawing.Size(66, 15);
            this.lblFileArgs.TabIndex = 3;
            this.lblFileArgs.Text = "Arguments";
            // 
            // btnBrowsePath
            // 
            this.btnBrowsePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowsePath.Location = new System.Drawing.Point(322, 1);
            this.btnBrowsePath.Name = "btnBrowsePath";
            this.btnBrowsePath.Size = new System.Drawing.Size(33, 23);
            this.btnBrowsePath.TabIndex = 2;
            this.btnBrowsePath.Text = "...";
            this.btnBrowsePath.UseVisualStyleBackColor = true;
            this.btnBrowsePath.Click += new System.EventHandler(this.btnBrowsePath_Click);
            // 
            // tbFilePath
            // 
            this.tbFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbFilePath.Location = new System.Drawing.Point(115, 1);
            this.tbFilePath.Name = "tbFilePath";
            this.tbFilePath.Size = new System.Drawing.Size(201, 23);
            this.tbFilePath.TabIndex = 1;
            this.tbFilePath.TextChanged += new System.EventHandler(this.tbFilePath_TextChanged);
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(6, 4);
            this.lblPath.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(31, 15);
            this.lblPath.TabIndex = 0;
            this.lblPath.Text = "Path";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lcFileWindowSize);
            this.tabPage2.Controls.Add(this.chbFileExpand);
            this.tabPage2.Controls.Add(this.chbFileAllowDrop);
            this.tabPage2.Controls.Add(this.chbFileSkipResolution);
            this.tabPage2.Controls.Add(this.lnFileTimeout);
            this.tabPage2.Location = new System.Drawing.Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(373, 135);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Details";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lcFileWindowSize
            // 
            this.lcFileWindowSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lcFileWindowSize.LabelText = "Window size";
            this.lcFileWindowSize.Location = new System.Drawing.Point(9, 101);
            this.lcFileWindowSize.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lcFileWindowSize.Name = "lcFileWindowSize";
            this.lcFileWindowSize.Size = new System.Drawing.Size(347, 23);
            this.lcFileWindowSize.TabIndex = 4;
            // 
            // chbFileExpand
            // 
            this.chbFileExpand.AutoSize = true;
            this.chbFileExpand.Checked = true;
            this.chbFileExpand.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbFileExpand.Location = new System.Drawing.Point(9, 75);
            this.chbFileExpand.Name = "chbFileExpand";
            this.chbFileExpand.Size = new System.Drawing.Size(110, 19);
            this.chbFileExpand.TabIndex = 3;
            this.chbFileExpand.Text = "Expand sub files";
            this.chbFileExpand.UseVisualStyleBackColor = true;
            // 
            // chbFileAllowDrop
            // 
            this.chbFileAllowDrop.AutoSize = true;
            this.chbFileAllowDrop.Checked = true;
            this.chbFileAllowDrop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbFileAllowDrop.Location = new System.Drawing.Point(9, 54);
            this.chbFileAllowDrop.Name = "chbFileAllowDrop";
            this.chbFileAllowDrop.Size = new System.Drawing.Size(147, 19);
            this.chbFileAllowDrop.TabIndex = 2;
            this.chbFileAllowDrop.Text = "Allow drop to this item";
            this.chbFileAllowDrop.UseVisualStyleBackColor = true;
            // 
            // chbFileSkipResolution
            // 
            this.chbFileSkipResolution.AutoSize = true;
            this.chbFileSkipResolution.Location = new System.Drawing.Point(9, 33);
            this.chbFileSkipResolution.Name = "chbFileSkipResolution";
            this.chbFileSkipResolution.Size = new System.Drawing.Size(104, 19);
            this.chbFileSkipResolution.TabIndex = 1;
            this.chbFileSkipResolution.Text = "Skip resolution";
            this.chbFileSkipResolution.UseVisualStyleBackColor = true;
            // 
            // lnFileTimeout
            // 
            this.lnFileTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnFileTimeout.LabelText = "Network Timeout";
            this.lnFileTimeout.Location = new System.Drawing.Point(5, 5);
            this.lnFileTimeout.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lnFileTimeout.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.lnFileTimeout.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnFileTimeout.Name = "lnFileTimeout";
            this.lnFileTimeout.NumericUpDownWidth = 72;
            this.lnFileTimeout.Size = new System.Drawing.Size(351, 23);
            this.lnFileTimeout.TabIndex = 0;
            this.lnFileTimeout.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblScript);
            this.tabPage3.Controls.Add(this.lnScriptTimeout);
            this.tabPage3.Controls.Add(this.chbScriptWaitReturn);
            this.tabPage3.Location = new System.Drawing.Point(4, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(373, 135);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Script file";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lblScript
            // 
            this.lblScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScript.Location = new System.Drawing.Point(5, 5);
            this.lblScript.Name = "lblScript";
            this.lblScript.Size = new System.Drawing.Size(357, 50);
            this.lblScript.TabIndex = 2;
            this.lblScript.Text = "If this command executes a script file, EvbeTec can wait until the script process terminates" +
                " and get its return value.";
            // 
            // lnScriptTimeout
            // 
            this.lnScriptTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lnScriptTimeout.LabelText = "Timeout in msec";
            this.lnScriptTimeout.Location = new System.Drawing.Point(5, 87);
            this.lnScriptTimeout.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lnScriptTimeout.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.lnScriptTimeout.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lnScriptTimeout.Name = "lnScriptTimeout";
            this.lnScriptTimeout.NumericUpDownWidth = 72;
            this.lnScriptTimeout.Size = new System.Drawing.Size(351, 23);
            this.lnScriptTimeout.TabIndex = 1;
            this.lnScriptTimeout.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // chbScriptWaitReturn
            // 
            this.chbScriptWaitReturn.AutoSize = true;
            this.chbScriptWaitReturn.Location = new System.Drawing.Point(9, 63);
            this.chbScriptWaitReturn.Name = "chbScriptWaitReturn";
            this.chbScriptWaitReturn.Size = new System.Drawing.Size(188, 19);
            this.chbScriptWaitReturn.TabIndex = 0;
            this.chbScriptWaitReturn.Text = "Wait until the script terminates";
            this.chbScriptWaitReturn.UseVisualStyleBackColor = true;
            // 
            // tabPageSubItems
            // 
            this.tabPageSubItems.Controls.Add(this.btnCopySubItem);
            this.tabPageSubItems.Controls.Add(this.btnEditSubItem);
            this.tabPageSubItems.Controls.Add(this.btnDeleteSubItem);
            this.tabPageSubItems.Controls.Add(this.btnCreateSubItem);
            this.tabPageSubItems.Controls.Add(this.btnDownSubItem);
            this.tabPageSubItems.Controls.Add(this.btnUpSubItem);
            this.tabPageSubItems.Controls.Add(this.lbSubItems);
            this.tabPageSubItems.Location = new System.Drawing.Point(4, 24);
            this.tabPageSubItems.Name = "tabPageSubItems";
            this.tabPageSubItems.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSubItems.Size = new System.Drawing.Size(412, 465);
            this.tabPageSubItems.TabIndex = 1;
            this.tabPageSubItems.Text = "Sub items";
            this.tabPageSubItems.UseVisualStyleBackColor = true;
            // 
            // btnCopySubItem
            // 
            this.btnCopySubItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopySubItem.Enabled = false;
            this.btnCopySubItem.Location = new System.Drawing.Point(300, 104);
            this.btnCopySubItem.Name = "btnCopySubItem";
            this.btnCopySubItem.Size = new System.Drawing.Size(106, 25);
            this.btnCopySubItem.TabIndex = 6;
            this.btnCopySubItem.Text = "Copy";
            this.btnCopySubItem.UseVisualStyleBackColor = true;
            this.btnCopySubItem.Click += new System.EventHandler(this.btnCopySubItem_Click);
            // 
            // lbSubItems
            // 
            this.lbSubItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSubItems.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbSubItems.IntegralHeight = false;
            this.lbSubItems.ItemHeight = 16;
            this.lbSubItems.Location = new System.Drawing.Point(12, 11);
            this.lbSubItems.Name = "lbSubItems";
            this.lbSubItems.Size = new System.Drawing.Size(282, 423);
            this.lbSubItems.TabIndex = 0;
            this.lbSubItems.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbSubItems_DrawItem);
            this.lbSubItems.SelectedIndexChanged += new System.EventHandler(this.lbSubItems_SelectedIndexChanged);
            this.lbSubItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbSubItems_KeyDown);
            this.lbSubItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbSubItems_MouseDoubleClick);
            // 
            // CommandEditorForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 537);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 575);
            this.Name = "CommandEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit command";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommandEditorForm_FormClosing);
            this.Load += new System.EventHandler(this.CommandEditorForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlScriptingCommand.ResumeLayout(false);
            this.pnlScriptingCommand.PerformLayout();
            this.pnlArgumentsBase.ResumeLayout(false);
            this.pnlArguments.ResumeLayout(false);
            this.pnlArguments.PerformLayout();
            this.pnlGroup.ResumeLayout(false);
            this.pnlGroup.PerformLayout();
            this.pnlBuiltIn.ResumeLayout(false);
            this.pnlBuiltIn.PerformLayout();
            this.gbOptions.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageMain.ResumeLayout(false);
            this.tabPageMain.PerformLayout();
            this.tabControlFile.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.pnlFile.ResumeLayout(false);
            this.pnlFile.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPageSubItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }




}
