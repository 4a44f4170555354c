/*
 * Event handlers and overrides for the options dialog. Keyboard overrides keep the key-capture
 * list and shortcut boxes from triggering dialog actions, while Return and Escape otherwise save
 * or close. The tab-action handlers move per-tab values between the shared combo boxes and the
 * tabActionValues and barActionStrs arrays, keyed by previousTabActionTabIndex. The group tree is
 * built from GroupManager by InitializeTreeView_Group and written back by SaveGroupTreeView. Both
 * sides treat reference identity with fntStartUpGroup and MIA_GROUPSEP as the startup flag and the
 * separator mark. OnFormClosing and btnCancel_Click report Cancel through callBack, then clear it
 * so it fires at most once.
 */
using QTPlugin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog2 : Form {
        /// <summary>
        /// Decides whether a key cannot be used as a shortcut. Escape is accepted at once. Bare
        /// modifier, IME, NumLock and Return keys are rejected whatever the modifiers. The rest are
        /// matched only after the modifiers are merged in. For example, Ctrl+C becomes Keys.C |
        /// Keys.Control and is rejected, but Shift+Left no longer equals Keys.Left and is accepted.
        /// </summary>
        private static bool IsInvalidShortcutKey(Keys key, Keys modKeys) {
            if(key == Keys.Escape) {
                return false;
            }
            switch(key) {
                case Keys.None:
                case Keys.Return:
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Menu:
                case Keys.KanaMode:
                case Keys.HanjaMode:
                case Keys.IMEConvert:
                case Keys.IMENonconvert:
                case Keys.NumLock:
                case Keys.ProcessKey:
                    return true;
            }
            // From here on a case matches only the exact key-plus-modifier value, so plain arrows,
            // Tab, Delete and Backspace are rejected only when no modifier is held.
            key |= modKeys;
            switch(key) {
                case Keys.A | Keys.Control:
                case Keys.Z | Keys.Control:
                case Keys.Left: // Arrow Keys
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Back: // Backspace
                case Keys.Tab:
                case Keys.V | Keys.Control: // Paste
                case Keys.X | Keys.Control: // Cut
                case Keys.C | Keys.Control: // Copy
                case Keys.LWin:
                case Keys.RWin:
                case Keys.Apps:
                case Keys.Left | Keys.Alt:
                case Keys.Right | Keys.Alt:
                case Keys.F4 | Keys.Alt:
                case Keys.Delete:
                    return true;
            }
            return false;
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            if(Config.Bool(Scts.OptionWndSeparatedTaskButton)) {
                // The flag records whether the separate taskbar identity was set, so DisposeCore
                // resets it only in that case.
                fTaskButtonSeparated = WindowUtil.SetAppUserModelID(Handle, OPTIONDIALOG_APPID);
            }
        }
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            // indexOptionsDialogTab is written in OnFormClosing, so focus returns to the page that
            // was open when the dialog last closed; -1 skips this.
            if(indexOptionsDialogTab != -1) {
                optionControl.GiveFocus(indexOptionsDialogTab);
            }
        }
        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            // Bounds and the selected page are saved before callBack is cleared, so they are kept
            // however the dialog is closed.
            WindowUtil.SetFormStartBounds(this, "OptionWindowBounds");
            indexOptionsDialogTab = optionControl.SelectedIndex;
            // Nulling callBack after the call keeps a second Cancel from being sent when
            // btnCancel_Click already reported one and then calls Close.
            if(callBack != null) {
                callBack(new OptionDialogCallbackInfo(DialogResult.Cancel));
                callBack = null;
            }
        }
        protected override bool ProcessDialogChar(char charCode) {
            // On page 14, every character is reported as handled, so dialog mnemonics do not act
            // on typed letters there.
            if(optionControl.SelectedIndex == 14) {
                return true;
            }
            return base.ProcessDialogChar(charCode);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // While the keyboard list on page 14 has focus, Alt combinations, Ctrl+Tab,
            // Ctrl+Shift+Tab and modified navigation keys are swallowed here, so they stay out of
            // the dialog's own key handling.
            if(optionControl.SelectedIndex == 14 && listViewKeyboard.Focused) {
                bool ctrl = (keyData & Keys.Control) == Keys.Control;
                bool shift = (keyData & Keys.Shift) == Keys.Shift;
                bool alt = (keyData & Keys.Alt) == Keys.Alt;
                if(alt) {
                    return true;
                }
                if(keyData == (Keys.Tab | Keys.Control) || keyData == (Keys.Tab | Keys.Shift | Keys.Control)) {
                    return true;
                }
                // alt is already handled above, so in practice only Ctrl or Shift get here.
                if(ctrl || shift || alt) {
                    if((keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down ||
                            (keyData & Keys.KeyCode) == Keys.Left || (keyData & Keys.KeyCode) == Keys.Right) {
                        return true;
                    }
                    // Keys.Next and Keys.Prior are Page Down and Page Up.
                    if((keyData & Keys.KeyCode) == Keys.Home || (keyData & Keys.KeyCode) == Keys.End ||
                            (keyData & Keys.KeyCode) == Keys.Next || (keyData & Keys.KeyCode) == Keys.Prior) {
                        return true;
                    }
                }
            }

            // Every key except Tab and Shift+Tab is reported handled while these boxes have focus,
            // so Return and Escape do not save or close the dialog. Returning false for Tab lets
            // normal focus movement go on.
            if(tbApplicationKey.Focused || tbGroupKey.Focused) {
                return keyData != Keys.Tab && keyData != (Keys.Tab | Keys.Shift);
            }

            // Return on a focused button inside optionControl clicks that button instead of saving
            // the dialog.
            if(keyData == Keys.Return && ActiveControl == optionControl && optionControl.ActiveControl is Button) {
                ((Button)optionControl.ActiveControl).PerformClick();
                return true;
            }
            // Return in the extension box acts as the add button next to it.
            if(keyData == Keys.Return && ActiveControl == optionControl && optionControl.ActiveControl == tbPreviewExt) {
                btnPreviewAddExt.PerformClick();
                return true;
            }
            if(keyData == Keys.Return && ActiveControl == optionControl && optionControl.ActiveControl is Switch) {
                ((Switch)optionControl.ActiveControl).PerformClick();
                return true;
            }
            if((keyData == Keys.Escape || keyData == Keys.Return)) {
                if(optionControl.SelectedIndex == 10) {
                    // During a tree node label edit, Return and Escape must go to the edit box so
                    // it can commit or cancel, not save or close the dialog.
                    if(fNowTreeNodeEditing) {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                }
                else if(optionControl.SelectedIndex == 12) {
                    if(fNowTreeNodeEditing) {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    // On page 12, Return moves focus in a loop, path to arguments to working
                    // folder and back to path. From the launcher tree it goes to the path box only
                    // when that box is enabled. None of these save.
                    if(keyData == Keys.Return) {
                        if(optionControl.ActiveControl == tbPath) {
                            tbArgs.Focus();
                            return true;
                        }
                        if(optionControl.ActiveControl == tbArgs) {
                            tbWorking.Focus();
                            return true;
                        }
                        if(optionControl.ActiveControl == tbWorking) {
                            tbPath.Focus();
                            return true;
                        }
                        if(optionControl.ActiveControl == treeViewAppLauncher) {
                            if(tbPath.Enabled) {
                                tbPath.Focus();
                            }
                            return true;
                        }
                    }
                }
                else if(optionControl.SelectedIndex == 14) {
                    if(listViewKeyboard.Focused) {
                        return true;
                    }
                }
                else if(optionControl.SelectedIndex == 16) {
                    // Returning false here leaves the key unprocessed rather than saving or
                    // closing.
                    if(ActiveControl==tbPreviewExt) {
                        return false;
                    }
                }
                // Any Return or Escape not taken by a case above ends here, so Escape closes and
                // Return saves the same way as the OK button.
                if(keyData == Keys.Escape) {
                    Close();
                }
                else {
                    Save(false);
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            // Wheeling over the left strip of optionControl steps through its pages with
            // wrap-around. With 5 items, wheeling up at index 0 goes to 4, and wheeling down at
            // index 4 goes to 0.
            if(optionControl.Bounds.Contains(e.Location) && e.X < 180) {
                if(e.Delta > 0) {
                    if(optionControl.SelectedIndex == 0) {
                        optionControl.SelectedIndex = optionControl.Items.Count - 1;
                    }
                    else {
                        optionControl.SelectedIndex--;
                    }
                }
                else {
                    if(optionControl.SelectedIndex == optionControl.Items.Count - 1) {
                        optionControl.SelectedIndex = 0;
                    }
                    else {
                        optionControl.SelectedIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the resources the dialog created or took from other code: fonts, the sound
        /// player, plugin assemblies added by the user, the image cache and a button image. It also
        /// resets the taskbar identity.
        /// </summary>
        private void DisposeCore() {
            if(fntStartUpGroup != null) {
                fntStartUpGroup.Dispose();
                fntStartUpGroup = null;
            }
            if(soundPlayer != null) {
                soundPlayer.Dispose();
                soundPlayer = null;
            }
            foreach(PluginAssembly assembly in lstPluginAssembliesUserAdded) {
                assembly.Dispose();
            }
            pluginManager = null;

            // IsHandleCreated is checked first because reading Handle on a form without one would
            // create a window during disposal.
            if(fTaskButtonSeparated && IsHandleCreated) {
                WindowUtil.SetAppUserModelID(Handle, null);
                fTaskButtonSeparated = false;
            }
            if(imageCache != null) {
                imageCache.Dispose();
                imageCache = null;
            }
            // The button's image is disposed here and then cleared, so the button no longer points
            // to a disposed image.
            if(!btnPayPal.IsDisposed && btnPayPal.Image != null) {
                btnPayPal.Image.Dispose();
                btnPayPal.Image = null;
            }
        }

        private void lblVer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            try {
                // Any failure to start the link target is ignored.
                System.Diagnostics.Process.Start(Resources_String.SiteURL);
            }
            catch { /* 失敗しても特にあれせんで */ }
        }
        private void btnOK_Click(object sender, EventArgs e) {
            Save(false);
        }
        private void btnApply_Click(object sender, EventArgs e) {
            Save(true);
        }
        private void btnCancel_Click(object sender, EventArgs e) {
            if(callBack != null) {
                callBack(new OptionDialogCallbackInfo(DialogResult.Cancel));
                callBack = null;
            }
            Close();
        }
        private void textBoxesPath_KeyPress(object sender, KeyPressEventArgs e) {
            // Characters that PathString.IsValidPathChar rejects are dropped before they reach the
            // text box, with an error beep.
            if(!PathString.IsValidPathChar(e.KeyChar)) {
                e.Handled = true;
                SystemSounds.Hand.Play();
            }
        }
        public void SelectTab(int index) {
            // Out-of-range indexes, including -1, are ignored and leave the current page as it is.
            if(-1 < index && index < optionControl.Items.Count) {
                this.optionControl.SelectedIndex = index;
            }
        }
        private void btnClearRecentTab_Click(object sender, EventArgs e) {
            RecentTabManager.Clear();
        }
        private void btnClearRecentFile_Click(object sender, EventArgs e) {
            RecentFileManager.Clear();
        }
        private void btnBrowseLanguageFile_Click(object sender, EventArgs e) {
            using(System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog()) {
                ofd.Filter = "Language XML files (*.xml)|*.xml";
                ofd.RestoreDirectory = true;
                if(tbLanguageFile.Text.Length > 0) {
                    ofd.FileName = tbLanguageFile.Text;
                }
                if(ofd.ShowDialog() == DialogResult.OK) {
                    tbLanguageFile.Text = ofd.FileName;
                }
            }
        }
        private void cbcTabCloseButtons_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            // Keeps the first two items from both being checked. Checking item 0 unchecks item 1,
            // and checking any other item unchecks item 0. Unchecking changes nothing.
            if(e.Checked) {
                if(e.Index == 0) {
                    cbcTabCloseButtons[1] = false;
                }
                else {
                    cbcTabCloseButtons[0] = false;
                }
            }
        }
        private void cbcLockedTabBehaviors_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            // Item 2 here and item 0 of cbcRestoreTabs shut each other off; the handler below is
            // the other half of the pair.
            if(e.Checked && e.Index == 2) {
                cbcRestoreTabs[0] = false;
            }
        }
        private void cbcRestoreTabs_ItemCheckedChanged(object sender, QCheckedChangeEventArgs e) {
            if(e.Checked && e.Index == 0) {
                cbcLockedTabBehaviors[2] = false;
            }
        }
        private void btnBrowseDefaultTab_Click(object sender, EventArgs e) {
            using(FolderBrowserDialogEx fbd = new FolderBrowserDialogEx()) {
                // The stored ID list in Tag is preferred over the text path, so a location with no
                // file system path can still open as the start folder.
                using(IDLWrapper idl = !ShellMethods.IsIDLNullOrEmpty(tbDefaultTabLoc.Tag as byte[])
                        ? new IDLWrapper(tbDefaultTabLoc.Tag as byte[])
                        : new IDLWrapper(tbDefaultTabLoc.Text)) {
                    fbd.InitialFolder = idl.PIDL;
                    if(fbd.ShowDialog(Handle) == DialogResult.OK) {
                        using(IDLWrapper newIDL = new IDLWrapper(fbd.PIDL)) {
                            // The text shows the path and Tag keeps the ID list bytes;
                            // SaveGroupTreeView and the browse code read Tag, so both must be set
                            // together.
                            tbDefaultTabLoc.Text = newIDL.Path;
                            tbDefaultTabLoc.Tag = newIDL.IDL;
                        }
                    }
                }
            }
        }
        //タブアクションが選択が変更された時用の処理
        private void tabControlTabAction_SelectedIndexChanged(object sender, EventArgs e) {
            // Label text depends only on whether the first tab is selected.
            this.lcTabAction_TabClk.LabelText = (this.tabControlTabAction.SelectedIndex != 0) ?
            ResOpt3[34] : ResOpt3[35];

            //タブアクション一時対象が変わる前に値を保存する処理
            if(!fNowLoadingDefVal) {
                for(int j = 0; j < this.comboBoxesTabAction.Length; j++) {
                    tabActionValues[previousTabActionTabIndex, j] =
                    this.comboBoxesTabAction[j].SelectedIndex;
                }
                this.barActionStrs[previousTabActionTabIndex, 0] = this.tbBarAction_DblClk.Text;
                this.barActionStrs[previousTabActionTabIndex, 1] = this.tbBarAction_MdlClk.Text;
            }

            //タブアクションビ一時対象が変わった後の処理
            previousTabActionTabIndex = this.tabControlTabAction.SelectedIndex;

            //タブアクションの値を切り替わった分割タブに合わせて変更する処理
            for(int i = 0; i < this.comboBoxesTabAction.Length; i++) {
                // Setting the text boxes below raises tbBarActions_TextChanged, which writes into
                // barActionStrs at the new SelectedIndex. It writes back the same value, so the
                // array stays consistent.
                this.comboBoxesTabAction[i].SelectedIndex = tabActionValues[tabControlTabAction.SelectedIndex, i];
            }

            this.tbBarAction_DblClk.Text = this.barActionStrs[this.tabControlTabAction.SelectedIndex, 0];
            this.tbBarAction_MdlClk.Text = this.barActionStrs[this.tabControlTabAction.SelectedIndex, 1];
        }

        private void gpbTabAction_Resize(object sender, EventArgs e) {
            // Each tab header gets an equal share of the control width minus 5 pixels. A width of
            // 205 with 2 tabs gives headers 100 pixels wide.
            this.tabControlTabAction.ItemSize = new Size((this.tabControlTabAction.Width - 5) / this.tabControlTabAction.TabCount,this.tabControlTabAction.ItemSize.Height);
        }

        private void lcTabAction_BarDblClk_SelectedIndexChanged(object sender, EventArgs e) {
            this.pnlTabAction_BarDblClk.Visible = IsPathEditVisibleIndex(this.lcTabAction_BarDblClk);
            this.resetgpbTabActionHeight();
        }
        private void lcTabAction_BarMdlClk_SelectedIndexChanged(object sender, EventArgs e) {
            this.pnlTabAction_BarMdlClk.Visible = IsPathEditVisibleIndex(this.lcTabAction_BarMdlClk);
            this.resetgpbTabActionHeight();
        }
        private void resetgpbTabActionHeight() {
            // The layout and group box heights follow the middle-click row. They end at its path
            // panel when that panel is shown and at its combo box otherwise, with 10 pixels of
            // padding below.
            if(IsPathEditVisibleIndex(this.lcTabAction_BarMdlClk)) {
                this.tlpTabActions.Height = this.pnlTabAction_BarMdlClk.Bottom;
                this.gpbTabAction.Height = this.tlpTabActions.Bottom + 10;
            }
            else {
                // Layout is forced first so the combo box's Bottom reflects the panel that was
                // just hidden.
                this.tlpTabActions.PerformLayout();
                this.tlpTabActions.Height = this.lcTabAction_BarMdlClk.Bottom;
                this.gpbTabAction.Height = this.tlpTabActions.Bottom + 10;
            }
        }

        private static bool IsPathEditVisibleIndex(LabeledComboBox cmb) {
            // Selection indexes 9 and 10 are the only ones that show the path panel below a combo
            // box.
            return cmb.SelectedIndex == 9 || cmb.SelectedIndex == 10;
        }
        //パスを参照する処理
        private void btnBrowseBarActions_Click(object sender, EventArgs e) {
            using(FolderBrowserDialog fbd = new FolderBrowserDialog()) {
                // One handler serves both browse buttons; sender chooses which text box supplies
                // the start path and gets the result.
                fbd.SelectedPath = (sender == this.btnBrowseBarAction_Dbl) ? this.tbBarAction_DblClk.Text :
                this.tbBarAction_MdlClk.Text;
                if(DialogResult.OK == fbd.ShowDialog()) {
                    if(sender == this.btnBrowseBarAction_Dbl) {
                        this.tbBarAction_DblClk.Text = fbd.SelectedPath;
                    }
                    else {
                        this.tbBarAction_MdlClk.Text = fbd.SelectedPath;
                    }
                }
            }
        }
        //パス記入欄に変化か来た時にアクション切り替えに合わせてフォルダパスを切り替える処理
        private void tbBarActions_TextChanged(object sender, EventArgs e) {
            // Keeps the array entry for the selected tab current as the user types: column 0 for
            // double-click and column 1 for middle-click.
            this.barActionStrs[this.tabControlTabAction.SelectedIndex, (sender == tbBarAction_DblClk) ? 0 : 1] = ((TextBox)sender).Text;
        }
        private void btnViewColor_Click(object sender, EventArgs e) {
            // One handler serves both row-color buttons. RefreshColors takes odd back, odd text,
            // even back and even text in that order, as in btnViewColorsDefault_Click, and the
            // slots not chosen are passed as Color.Empty.
            bool isOdd = sender == btnViewColorOdd;
            using(ColorDialogEx cde = new ColorDialogEx(isOdd ? sampleListViewPanel1.OddColor : sampleListViewPanel1.EvenColor)) {
                if(DialogResult.OK == cde.ShowDialog()) {
                    if(isOdd) {
                        sampleListViewPanel1.RefreshColors(cde.Color, Color.Empty,Color.Empty, Color.Empty);
                    }
                    else {
                        sampleListViewPanel1.RefreshColors(Color.Empty, Color.Empty, cde.Color, Color.Empty);
                    }
                }
            }
        }
        private void btnViewTextColor_Click(object sender, EventArgs e) {
            bool isOdd = sender == btnViewTextColorOdd;
            using(ColorDialogEx cde = new ColorDialogEx(isOdd ? sampleListViewPanel1.OddTextColor : sampleListViewPanel1.EvenTextColor)) {
                if(DialogResult.OK == cde.ShowDialog()) {
                    if(isOdd) {
                        sampleListViewPanel1.RefreshColors(Color.Empty, cde.Color, Color.Empty, Color.Empty);
                    }
                    else {
                        sampleListViewPanel1.RefreshColors(Color.Empty, Color.Empty, Color.Empty, cde.Color);
                    }
                }
            }
        }
        private void btnViewColorsDefault_Click(object sender, EventArgs e) {
            sampleListViewPanel1.RefreshColors(Config.Default.ViewRowColorOdd, Config.Default.ViewRowTextColorOdd,
                Config.Default.ViewRowColorEven, Config.Default.ViewRowTextColorEven);
        }
        private void cgViewStripes_CheckedChanged(object sender, EventArgs e) {
            if(sender == cgViewStripesOdd) {
                sampleListViewPanel1.OddEnabled = cgViewStripesOdd.Checked;
            }
            else {
                sampleListViewPanel1.EvenEnabled = cgViewStripesEven.Checked;
            }
            // Refresh redraws the sample so the enabled or disabled stripe shows at once.
            sampleListViewPanel1.Refresh();
        }
        private void buttonHL_Click(object sender, EventArgs e) {
            using(ColorDialogEx cde = new ColorDialogEx(btnChooseClassicHiliteColor.ForeColor)) {
                if(DialogResult.OK == cde.ShowDialog()) {
                    btnChooseClassicHiliteColor.ForeColor = cde.Color;
                }
            }
        }
        private void btnBrowseTabImage_Click(object sender, EventArgs e) {
            using(System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog()) {
                ofd.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                ofd.FileName = tbTabImagePath.Text;
                ofd.RestoreDirectory = true;
                ofd.Title = "Tab image";
                if(DialogResult.OK == ofd.ShowDialog()) {
                    tbTabImagePath.Text = ofd.FileName;
                }
            }
        }
        private void btnChooseTabFont_Click(object sender, EventArgs e) {
            try {
                using(FontDialog fd = new FontDialog()) {
                    fd.Font = btnChooseTabFont.Font;
                    fd.ShowEffects = false;
                    fd.AllowVerticalFonts = false;
                    if(DialogResult.OK == fd.ShowDialog()) {
                        btnChooseTabFont.Font = fd.Font;
                    }
                }
            }
            catch {
                SystemSounds.Hand.Play();
            }
        }
        private void btnColors_Click(object sender, EventArgs e) {
            // The clicked button's ForeColor serves as the stored value for its color, so one
            // handler works for every such button.
            using(ColorDialogEx cde = new ColorDialogEx(((Button)sender).ForeColor)) {
                if(DialogResult.OK == cde.ShowDialog()) {
                    ((Button)sender).ForeColor = cde.Color;
                }
            }
        }
        private void btnTabTextDefault_Click(object sender, EventArgs e) {
            btnActTxtClr.ForeColor = Color.Black;
            btnInactTxtClr.ForeColor = Color.Gray;
            btnShadowAct.ForeColor = Color.Silver;
            btnShadowIna.ForeColor = Color.White;
            btnChooseClassicHiliteColor.ForeColor = SystemColors.Highlight;
            // A null Font makes the button take its parent's font again, which is how the default
            // tab font is shown.
            btnChooseTabFont.Font = null;
        }
        private void btnChooseToolbarColor_Click(object sender, EventArgs e) {
            // Here the value is kept in the button's BackColor rather than its ForeColor.
            using(ColorDialogEx cde = new ColorDialogEx(((Button)sender).BackColor)) {
                if(DialogResult.OK == cde.ShowDialog()) {
                    ((Button)sender).BackColor = cde.Color;
                }
            }
        }
        private void btnBrowseToolbarImage_Click(object sender, EventArgs e) {
            using(System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog()) {
                ofd.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                ofd.FileName = tbToolbarImage.Text;
                ofd.RestoreDirectory = true;
                ofd.Title = "Toolbar background image";
                if(DialogResult.OK == ofd.ShowDialog()) {
                    tbToolbarImage.Text = ofd.FileName;
                }
            }
        }
        private void lnTabWidthMaxMin_ValueChanged(object sender, EventArgs e) {
            // Keeps max at least min: whichever box changed is pulled back to the other's value.
            // With min 100, setting max to 80 resets max to 100.
            if(sender == lnTabWidthMax) {
                if(lnTabWidthMax.Value < lnTabWidthMin.Value) {
                    lnTabWidthMax.Value = lnTabWidthMin.Value;
                }
            }
            else {
                if(lnTabWidthMin.Value > lnTabWidthMax.Value) {
                    lnTabWidthMin.Value = lnTabWidthMax.Value;
                }
            }
        }
        private void lcTabSizeMode_SelectedIndexChanged(object sender, EventArgs e) {
            // Only the boxes that apply to the chosen size mode are shown and enabled. Mode 0
            // hides all three, mode 1 shows the fixed width only, and mode 2 shows max and min
            // only.
            switch(lcTabSizeMode.SelectedIndex) {
                case 0: //ウィンドウ幅で自動計算
                    lnTabWidth.Enabled = lnTabWidthMax.Enabled = lnTabWidthMin.Enabled = lnTabWidth.Visible = lnTabWidthMax.Visible = lnTabWidthMin.Visible = false;
                    break;

                case 1: //指定値で固定
                    lnTabWidth.Enabled = lnTabWidth.Visible = true;
                    lnTabWidthMax.Enabled = lnTabWidthMin.Enabled = lnTabWidthMax.Visible = lnTabWidthMin.Visible = false;
                    break;

                case 2: //上記値の範囲内で自動計算
                    lnTabWidthMax.Enabled = lnTabWidthMin.Enabled = lnTabWidthMax.Visible = lnTabWidthMin.Visible = true;
                    lnTabWidth.Enabled = lnTabWidth.Visible = false;
                    break;
            }
        }

        private void lcTabDrawMode_SelectedIndexChanged(object sender, EventArgs e) {
            // ypos is the group box height when only the mode panel is visible; each case adds the
            // height and vertical margins of the panel it shows.
            int ypos = tlpTabBackground.Top + pnlTabBackgroundMode.Bottom + 10;
            switch(lcTabDrawMode.SelectedIndex) {
                case 0://Disabled
                    pnlTabSkin.Visible = pnlTabClassic.Visible = false;
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height;
                    gpTabBackGround.Height = ypos;
                    break;

                case 1://Windows10 Mode
                    pnlTabSkin.Visible = true;
                    pnlTabClassic.Visible = false;
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height + pnlTabSkin.Height + pnlTabSkin.Margin.Vertical;
                    gpTabBackGround.Height = ypos + pnlTabSkin.Height + pnlTabSkin.Margin.Vertical;
                    break;

                case 2://Classic Mode
                    pnlTabSkin.Visible = false;
                    pnlTabClassic.Visible = true;
                    tlpTabBackground.Height = pnlTabBackgroundMode.Height + pnlTabClassic.Height + pnlTabClassic.Margin.Vertical;
                    gpTabBackGround.Height = ypos + pnlTabClassic.Height + pnlTabClassic.Margin.Vertical;
                    break;
            }
        }
        /// <summary>
        /// Builds the group tree under a new root node from GroupManager.Items. A group with items
        /// becomes a node with one child per item, and an empty group becomes a separator node
        /// tagged MIA_GROUPSEP. This matches how SaveGroupTreeView reads the tree back.
        /// </summary>
        private void InitializeTreeView_Group() {
            tnGroupsRoot = new TreeNode(ResOpt_Genre[10]);
            tnGroupsRoot.ImageKey = tnGroupsRoot.SelectedImageKey = IMGKEY_GROUP;
            treeViewGroup.BeginUpdate();
            foreach(GroupItemInfo item in GroupManager.Items) {
                if(item.Items.Count > 0) {
                    TreeNodeEx tnGroup = new TreeNodeEx(item.Name);
                    if(item.IsStartUp) {
                        // Startup groups are marked only by sharing the fntStartUpGroup instance;
                        // SaveGroupTreeView checks that reference to restore IsStartUp.
                        tnGroup.NodeFont = fntStartUpGroup;
                    }
                    bool first = true;
                    for(int i = 0; i < item.Items.Count; i++) {
                        string path = item.EnsurePath(i);
                        string text = PathString.MakeTooltipText(path, item.Items[i]);
                        TreeNodeEx tnItem = new TreeNodeEx(text);
                        tnItem.Name = path;
                        tnItem.IDL = item.Items[i];
                        tnItem.Tag = item.Items[i];
                        tnItem.ToolTipText = text;
                        tnItem.SetImageReservationKey(path, null);
                        // A null path is treated as file system; only network paths are checked as
                        // non-file-system.
                        bool isFileSystem = path == null || !PathString.IsNetwork(path);
                        bool hasInvalidPath = false;
                        using(IDLWrapper iw = new IDLWrapper(item.Items[i], isFileSystem)) {
                            // Items that no longer resolve are drawn in red, and their group is
                            // expanded so they are visible.
                            if(!iw.Available) {
                                tnItem.ForeColor = Color.Red;
                                hasInvalidPath = true;
                            }
                        }
                        tnGroup.Nodes.Add(tnItem);
                        if(hasInvalidPath) {
                            tnGroup.Expand();
                        }
                        // The group node takes its ID list and icon from its first item.
                        if(first) {
                            tnGroup.IDL = item.Items[i];
                            tnGroup.SetImageReservationKey(path, null);
                            first = false;
                        }
                    }
                    if(tnGroup.Nodes.Count > 0) {
                        tnGroupsRoot.Nodes.Add(tnGroup);
                        // The group's name and keyboard shortcut are kept in a MenuItemArguments
                        // tag, from which SaveGroupTreeView reads KeyShortcut.
                        tnGroup.Tag = new MenuItemArguments(item.Name, null, null, item.KeyboardShortcut, MenuGenre.Group);
                    }
                }
                else {
                    TreeNode tnSep = new TreeNode(TEXT_SEPDISPLAY);
                    tnSep.Tag = MIA_GROUPSEP;
                    tnSep.ForeColor = SystemColors.GrayText;
                    tnSep.ImageKey = tnSep.SelectedImageKey = "noimage";
                    tnGroupsRoot.Nodes.Add(tnSep);
                }
            }
            treeViewGroup.Nodes.Add(tnGroupsRoot);
            treeViewGroup.SelectedNode = tnGroupsRoot;
            // BeginUpdate and EndUpdate bracket the whole build so the tree draws once.
            tnGroupsRoot.Expand();
            treeViewGroup.EndUpdate();
        }
        /// <summary>
        /// Rebuilds the group list from the tree in display order and passes it to
        /// GroupManager.Initialize.
        /// </summary>
        private void SaveGroupTreeView(RegistryKey rkUser) {
            List<GroupItemInfo> lstGIIs = new List<GroupItemInfo>();
            foreach(TreeNode tnGroup in tnGroupsRoot.Nodes) {
                MenuItemArguments mia = (MenuItemArguments)tnGroup.Tag;
                // The cast to object forces a reference comparison, so only the MIA_GROUPSEP
                // instance itself marks a separator. A separator is saved as a group with an empty
                // name, which loads back as a separator.
                if((object)mia == (object)MIA_GROUPSEP) {
                    lstGIIs.Add(new GroupItemInfo(String.Empty));
                }
                else if(tnGroup.Nodes.Count > 0) {
                    string sName = tnGroup.Text;
                    // Groups with an empty name are dropped, as are groups whose items all have
                    // null or empty ID lists.
                    if(sName.Length > 0) {
                        GroupItemInfo gii = new GroupItemInfo(sName);
                        foreach(TreeNode tnItem in tnGroup.Nodes) {
                            byte[] idl = tnItem.Tag as byte[];
                            if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                                gii.Add(idl);
                            }
                        }
                        if(gii.Items.Count > 0) {
                            // IsStartUp is true only when the node still holds the exact
                            // fntStartUpGroup instance set when the tree was built.
                            gii.IsStartUp = tnGroup.NodeFont == fntStartUpGroup;
                            gii.KeyboardShortcut = mia.KeyShortcut;
                            lstGIIs.Add(gii);
                        }
                    }
                }
            }
            GroupManager.Initialize(lstGIIs, false);
        }
    }
}
