/*
 * Overrides and event handlers for the options dialog: they record window state, route keys, mouse
 * wheel and window messages, and move settings between the dialog, the registry and XML files. The
 * dialog's window handle is written to the user "Volatile" registry key when it is shown and reset
 * to zero when it closes, so CurrentWindowHandle can find an open dialog. A dialog-wide callBack
 * is invoked at most once, because each path that invokes it (cancel, import, closing) sets it to
 * null afterwards. A thread-local mouse hook installed when the handle is created feeds wheel
 * messages to scrollable drop-down menus, and DisposeCore removes it.
 */
namespace PritaNix
{
    using Microsoft.Win32;
    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
    using PritaNix.Interop;
    using QTPlugin;
    using QTPlugin.Interop;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Media;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal sealed partial class OptionDialog : DpiAwareForm
    {
        public void OwnerWindowClosing()
        {
            // Clearing the callback first means the closing handler below sends no Cancel
            // notification back to an owner that is already closing.
            callBack = null;
            Close();
        }

        private static void WriteRegistry()
        {
            // Config.Save may rely on the shared image list and group separator tag, so they are
            // set up even when no dialog instance has been created.
            InitializeStaticFields();
            using (var rk = Registry.CurrentUser.CreateSubKey(@"Software\Zenrabex\EvbeTec"))
            {
                Config.Save(rk);
                Config.SavePersistentValues(new PersistenceWriter(rk));
            }
        }

        /// <summary>
        /// Sets the static fields once: the image list the trees and lists share (the one menus
        /// use, with its folder and blank images) and the tag that marks group separators.
        /// </summary>
        private static void InitializeStaticFields()
        {
            if (!fInitialized)
            {
                fInitialized = true;
                imageList = Graphic.ImageList;
                MIA_GROUPSEP = new MenuItemArguments(string.Empty, null, null, 0, MenuGenre.Group);
            }
        }

        private void DeleteUnusedSettings()
        {
            try
            {
                // The false argument makes a missing "Version" value a no-op instead of an
                // exception; any other registry failure is ignored too.
                using (RegistryKey key = RegistryUtil.OpenUserRoot(true))
                    key.DeleteValue("Version", false);
            }
            catch
            {
            }
        }

        private static string CreateUniqueName(string strInitialName, TreeNode tnSelf, TreeNode tnParent)
        {
            // i starts at 1, so the first rename gives "_2": with siblings "New" and "New_2",
            // "New" turns into "New_2" and then "New_3".
            var i = 1;
            var strName = strInitialName;
            bool fExistenceEqualName;
            do
            {
                fExistenceEqualName = false;
                // After each rename the scan starts again from the first sibling, so a name is
                // returned only when no sibling except tnSelf matches it, ignoring case; tnParent
                // must not be null.
                foreach (TreeNode tn in tnParent.Nodes)
                {
                    // tnSelf is skipped so a node being renamed does not collide with its own
                    // current text.
                    if (!(tnSelf != null && Equals(tnSelf, tn)))
                    {
                        if (string.Equals(tn.Text, strName, StringComparison.OrdinalIgnoreCase))
                        {
                            strName = strInitialName + "_" + ++i;
                            fExistenceEqualName = true;
                            break;
                        }
                    }
                }
            } while (fExistenceEqualName);

            return strName;
        }

        private static string RemoveMnemonicChar(string str)
        {
            // Every ampersand is dropped, so "&File" becomes "File" and a doubled "&&" disappears
            // as well.
            return str.Replace("&", string.Empty);
        }

        private static int makeKeyShortcutVal(int key)
        {
            // The 0x100000 bit is cleared only when no bits outside 0x300000 are set: 0x100000
            // gives 0, 0x300000 gives 0x200000, and 0x100041 is returned unchanged.
            return ((key & ~0x300000) == 0) ? (key & ~0x100000) : key;
        }

        private static void BrowseImagePath(TextBox tbBuddy, string strTitle = null)
        {
            using (var ofdImage = new OpenFileDialog())
            {
                ofdImage.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                // The dialog opens on the buddy box's current path, and the box changes only when
                // the user confirms with OK.
                ofdImage.FileName = tbBuddy.Text;
                ofdImage.RestoreDirectory = true;
                ofdImage.Title = strTitle ?? string.Empty;
                if (DialogResult.OK == ofdImage.ShowDialog())
                    tbBuddy.Text = ofdImage.FileName;
            }
        }

        private void ShowImportDialog(ConfigExportParts opt)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "XML file (*.xml)|*.xml";
                ofd.RestoreDirectory = true;
                // Deserialize runs only after OK; when it returns false the options dialog stays
                // open.
                if ((DialogResult.OK == ofd.ShowDialog(this)) && Config.Deserialize(ofd.FileName, opt))
                {
                    if (callBack != null)
                    {
                        callBack(new OptionDialogCallbackInfo(OptionCallbackKind.ConfigFileLoaded));
                        // Nulling the callback here keeps OnFormClosing from following the load
                        // notification with a Cancel notification.
                        callBack = null;
                    }
                    Close();
                }
            }
        }

        private void ShowExportDialog(ConfigExportParts opt)
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = "XML file (*.xml)|*.xml";
                sfd.RestoreDirectory = true;
                var now = DateTime.Now;
                // The date parts are not zero-padded, so month 3 and day 5 produce "-3-5" in the
                // suggested name.
                var strFileName = "EvbeTecConfig-" + now.Year + "-" + now.Month + "-" + now.Day + ".xml";
                // Only a full export suggests a folder and file name; partial exports open with
                // the dialog's defaults.
                if (opt == ConfigExportParts.All)
                {
                    sfd.InitialDirectory = tbSaveSetting.Text;
                    sfd.FileName = strFileName;
                }
                if (DialogResult.OK == sfd.ShowDialog(this))
                    Config.Serialize(sfd.FileName, opt);
            }
        }

        private static void ShowHelp(OptionDialogTab tab)
        {
            var baseURL = QEnvironment.IsJapanese ? "http://docs.example/local--files/documents/" : "http://docs.example/local--files/documents/";
            // Entries are looked up by the numeric value of the tab, so their order must follow
            // OptionDialogTab.
            var rgchHelpPages = new[]
            { "options.html",        //OptionDialogTab.General
              "options_hst.html",    //OptionDialogTab.History
              "options_tab.html",    //OptionDialogTab.Tab
              "options_wnd.html",    //OptionDialogTab.Window
              "options_tlb.html",    //OptionDialogTab.Toolbar
              "options_evt.html",    //OptionDialogTab.UserEvents
              "options_drg.html",    //OptionDialogTab.DragDrop
              "options_fdv.html",    //OptionDialogTab.FolderView
              "options_cpv.html",    //OptionDialogTab.CompatibleView
              "options_exv.html",    //OptionDialogTab.ExtraView
              "options_apr.html",    //OptionDialogTab.Appearance
              "options_grp.html",    //OptionDialogTab.Group
              "options_apl.html",    //OptionDialogTab.Application
              "options_cmd.html",    //OptionDialogTab.CommandBar
              "options_plg.html",    //OptionDialogTab.Plugin
              "options_key.html",    //OptionDialogTab.KeyShortcuts
              "options_prv.html",    //OptionDialogTab.Preview
              "options_sfm.html",    //OptionDialogTab.SourceForge
              "options_dsk.html",    //OptionDialogTab.Desktop
              "options_snd.html",    //OptionDialogTab.Sound
              "options_msc.html"     //OptionDialogTab.Misc
            };
            try
            {
                // The array lookup sits inside the try, so a tab value past the table's end is
                // swallowed like a failed Process.Start.
                Process.Start(baseURL + rgchHelpPages[(int)tab]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each read returns a new empty array.
        /// </summary>
        private int[] SwitchesContainsNewOptions => new int[0];

        private bool TwoDaysPassedAfterInstall
        {
            get
            {
                try
                {
                    using (var rk = RegistryUtil.OpenLocalMachine())
                    {
                        if (rk != null)
                        {
                            // A missing "DateInstalled" value reads as DateTime.MinValue ticks,
                            // which is far more than two days ago; the result is false only when
                            // the key exists and the stored time is under two days old.
                            if ((DateTime.Now - new DateTime(RegistryUtil.GetValueSafe(rk, "DateInstalled", DateTime.MinValue.Ticks))).TotalDays < 2)
                                return false;
                        }
                    }
                }
                catch (Exception)
                {
                }
                // A missing key or any registry error also counts as two days having passed.
                return true;
            }
        }

        private bool UserFirstInstalledVersion
        {
            get
            {
                try
                {
                    using (var rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Zenrabex\EvbeTec"))
                        if (rk != null)
                            return RegistryUtil.GetValueSafe<int>(rk, "Update", 0) == 0;
                }
                catch
                {
                }
                return true;
            }
        }

        #region Overridden Method
        protected override void OnHandleCreated(EventArgs e)
        {
            // WindowDpi is set before the base call so any work that base handle creation triggers
            // already sees this window's DPI.
            WindowDpi = DpiManager.GetDpiForWindow(Handle);
            base.OnHandleCreated(e);
            InstallHook();
            // Without per-monitor DPI support the system sends no DPI change message, so one is
            // simulated from the default DPI to the current one: at twice the default DPI the size
            // doubles while the location stays put.
            if (!DpiManager.PerMonitorDpiIsSupported)
            {
                OnDpiChanged(new DpiChangedEventArgs() { OldDpi = DpiUnawareDefaultDpi, NewDpi = Dpi, 
                    NewBounds = new Rectangle(Location, Graphic.ScaleBy(Dpi / (float)DpiUnawareDefaultDpi, Size)) });
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // -1 means no tab is to be focused.
            if (indexOptionsDialogTab != -1)
            {
                optionControl.GiveFocus(indexOptionsDialogTab);
            }

            WindowUtil.GetFormStartBounds(this, "OptionWindowBounds", false);
            // The stored handle is read back by CurrentWindowHandle and reset to zero in
            // OnFormClosing.
            using (var rk = RegistryUtil.CreateUserRoot("Volatile"))
                RegistryUtil.WritePtr("OptionWindow", rk, Handle);
            // Cancel is placed 6 pixels left of Apply and OK 6 pixels left of Cancel: with Apply
            // at x 500 and both buttons 80 wide, Cancel lands at 414 and OK at 328.
            btnCancel.Bounds = new Rectangle(new Point(btnApply.Left - 6 - btnCancel.Width, btnCancel.Top), btnCancel.Size);
            btnOK.Bounds = new Rectangle(new Point(btnCancel.Left - 6 - btnOK.Width, btnOK.Top), btnOK.Size);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // While locked, the close is cancelled before anything is saved or any callback is
            // made.
            if (fThisWindowIsLocked)
            {
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);

            WindowUtil.SetFormStartBounds(this, "OptionWindowBounds");
            indexOptionsDialogTab = optionControl.SelectedIndex;
            saveKeyGroupStates();
            saveOptionTabIndex();
            // The callback is still set only if no earlier path has reported a result, so the
            // owner hears Cancel exactly once.
            if (callBack != null)
            {
                callBack(new OptionDialogCallbackInfo(OptionCallbackKind.Cancel));
                callBack = null;
            }
            using (var rk = RegistryUtil.CreateUserRoot("Volatile"))
                RegistryUtil.WritePtr("OptionWindow", rk, IntPtr.Zero);
        }

        protected override bool ProcessDialogChar(char charCode)
        {
            // On page 15, the keyboard page by ProcessCmdKey's comment, typed characters are never
            // used as mnemonics, so a keystroke cannot fire a labelled control.
            return (optionControl.SelectedIndex == 15) ? true : base.ProcessDialogChar(charCode);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keyboardページ
            if (optionControl.SelectedIndex == 15 && listViewKeyboard.Focused)
            {
                // The keys consumed below are Alt combinations, Ctrl+Tab and Ctrl+Shift+Tab
                // (LButton|Back equals Tab), and modified navigation keys from PageUp to Down, so
                // none of them reaches the dialog's own handling.
                var key = keyData & Keys.KeyCode;
                var modifiers = keyData & Keys.Modifiers;
                if (modifiers.HasFlag(Keys.Alt))
                    return true;
                else if (keyData == (Keys.LButton | Keys.Back | Keys.Control) ||
                    keyData == (Keys.LButton | Keys.Back | Keys.Control | Keys.Shift))
                    return true;
                else if ((modifiers != 0) && (key >= Keys.PageUp) && (key <= Keys.Down))
                    return true;
            }
            // These boxes take every key except Tab and Shift+Tab, which keep moving focus.
            if (tbApplicationKey.Focused || tbGroupKey.Focused)
                return (keyData != Keys.Tab) && (keyData != (Keys.Tab | Keys.Shift));

            if (keyData == Keys.Return)
            {
                // Enter presses the focused button or switch, and in the preview extension box it
                // triggers the add button, rather than acting as OK.
                if ((ActiveControl == optionControl) && (optionControl.ActiveControl is Button))
                {
                    ((Button)optionControl.ActiveControl).PerformClick();
                    return true;
                }
                if ((ActiveControl == optionControl) && (optionControl.ActiveControl == tbPreviewExt))
                {
                    btnPreviewAddExt.PerformClick();
                    return true;
                }
                if ((ActiveControl == optionControl) && (optionControl.ActiveControl is Switch))
                {
                    ((Switch)optionControl.ActiveControl).PerformClick();
                    return true;
                }
            }

            if (optionControl.SearchTextBoxHasFocus)
            {
                // In the search box Enter moves focus to the results grid and Escape clears the
                // search; in the grid Enter opens the selected result.
                if (keyData == Keys.Return)
                {
                    dgvSearchResult.Focus();
                    return true;
                }
                else if (keyData == Keys.Escape)
                {
                    optionControl.ClearSearchText();
                    return true;
                }
            }
            if (dgvSearchResult.Focused)
            {
                if (keyData == Keys.Return)
                {
                    InvokeSelectedSearchResult();
                    return true;
                }
                else if (keyData == Keys.Escape)
                {
                    optionControl.ClearSearchText();
                    return true;
                }
            }

            if ((keyData == Keys.Escape) || (keyData == Keys.Return))
            {
                // ラベル編集中だったら編集のみキャンセルします
                if (fNowLabelEditing)
                {
                    // During label editing the key goes to normal processing, so it only ends the
                    // edit and does not close or save the dialog.
                    return base.ProcessCmdKey(ref msg, keyData);
                }

                if (optionControl.SelectedIndex == (int)OptionDialogTab.Application)
                {
                    if (keyData == Keys.Return)
                    {
                        // Enter cycles focus path → arguments → working folder → path; from the
                        // launcher tree it jumps to the path box only if that box is enabled.
                        if (optionControl.ActiveControl == tbPath)
                        {
                            tbArgs.Focus();
                            return true;
                        }
                        if (optionControl.ActiveControl == tbArgs)
                        {
                            tbWorking.Focus();
                            return true;
                        }
                        if (optionControl.ActiveControl == tbWorking)
                        {
                            tbPath.Focus();
                            return true;
                        }
                        if (optionControl.ActiveControl == treeViewAppLauncher)
                        {
                            if (tbPath.Enabled)
                                tbPath.Focus();
                            return true;
                        }
                    }
                }
                else if (optionControl.SelectedIndex == (int)OptionDialogTab.KeyShortcuts)
                {
                    if (listViewKeyboard.Focused)
                        return true;
                }
                else if (optionControl.SelectedIndex == (int)OptionDialogTab.Preview)
                {
                    // This compares the form's ActiveControl, not the option control's; returning
                    // false lets the key continue through normal processing.
                    if (ActiveControl == tbPreviewExt)
                        return false;
                }

                // Escape closes the dialog like Cancel; Enter calls Save(false), the same call as
                // the OK button.
                if (keyData == Keys.Escape)
                    Close();
                else
                    Save(false);
                return true;
            }
            else if (keyData == Keys.F1)
            {
                // F1 is left to the key capture controls so it can be recorded as a shortcut
                // instead of opening help.
                if (optionControl.SelectedIndex == (int)OptionDialogTab.Group && tbGroupKey.Focused ||
                    optionControl.SelectedIndex == (int)OptionDialogTab.Application && tbApplicationKey.Focused ||
                    optionControl.SelectedIndex == (int)OptionDialogTab.KeyShortcuts && listViewKeyboard.Focused)
                {
                    return true;
                }
                optionControl.HelpButton.PerformClick();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!MenuUtility.InMenuMode)
            {
                // Only the left strip, 180 pixels at the current scaling, changes pages; the
                // selection wraps, so wheeling up on the first page selects the last one.
                if (optionControl.Bounds.Contains(e.Location) && e.X < Graphic.ScaleBy(Scaling, 180))
                {
                    if (e.Delta > 0)
                    {
                        // 上に
                        if (optionControl.SelectedIndex == 0)
                            optionControl.SelectedIndex = optionControl.Switches.Count - 1;
                        else
                            optionControl.SelectedIndex--;
                    }
                    else
                    {
                        // 下に
                        if (optionControl.SelectedIndex == optionControl.Switches.Count - 1)
                            optionControl.SelectedIndex = 0;
                        else
                            optionControl.SelectedIndex++;
                    }
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // WParam carries the index handed to RemoveCommandPluginItem; the message then
                // still goes to base.
                case 0x8000: // RemoveCommandPluginItem
                    RemoveCommandPluginItem((int)m.WParam);
                    break;
                case 0x8002:
                    btnClearNoDialogFlags.Enabled = Config.AnyDialogSuppressed;
                    // Returning skips base.WndProc for this message.
                    return;
                case 0x320: // WM_DWMCOLORIZATIONCOLORCHANGED
                    if (!DesignMode && !QEnvironment.InNightMode)
                    {
                        // The colour refresh runs 1500 ms later, and not at all in design mode or
                        // night mode.
                        ActionDelayer.Add(() =>
                        {
                            optionControl.UpdatePanelColor();
                            stripeTableLayoutPanel1.StripeColor = ControlColors.StripeBackground;
                            Refresh();
                            WindowUtil.RedrawNonClientArea(Handle);
                        }, 1500);
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        #endregion

        public static float WindowScaling => WindowDpi / (float)DpiUnawareDefaultDpi;

        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            WindowDpi = e.NewDpi;
            // A change from 96 to 144 DPI gives a factor of 1.5.
            var delta = (float)e.NewDpi / (float)e.OldDpi;

            this.SuspendLayout();

            var dic = new Dictionary<Control, AnchorStyles>();
            var labledControls = new List<Control>();
            Action<Control> unAnchor = null;
            // The walk visits every control recursively, passes it the DPI change, collects
            // labelled combo boxes and numeric boxes for a later height fix, and records and
            // clears right and bottom anchors on undocked direct children of tab pages.
            unAnchor = (c) =>
            {
                (c as IDpiAwareObject)?.NotifyDpiChanged(e.OldDpi, e.NewDpi);
                (c as CheckBoxCollection)?.RefreshItemHeightAndSize();
                (c as IControlWithCheckbox)?.RefreshCheckboxSize(e.NewDpi);
                if (c is LabeledComboBox || c is LabeledNumericUpDown)
                    labledControls.Add(c);
                // With those anchors cleared, setting the form to the new bounds does not move or
                // stretch these controls before Scale sizes them; their original anchors are
                // restored afterwards.
                if (c.Parent is TabPage && c.Dock == DockStyle.None && (c.Anchor & (AnchorStyles.Right | AnchorStyles.Bottom)) != 0)
                {
                    dic[c] = c.Anchor;
                    c.Anchor &= ~(AnchorStyles.Right | AnchorStyles.Bottom);
                }
                c.Controls.Cast<Control>().ForEach(cc => unAnchor(cc));
            };
            unAnchor(this);

            // メニューのサイズ変更を除くコントロールの文字サイズは
            // 固定(初期サイズで呼び出し、決められた倍率でサイズ変更)
            Font = new Font(Font.FontFamily, Graphic.GetFontPixelSize(AbsoluteFontSize, Scaling), FontStyle.Regular, GraphicsUnit.Pixel);

            // Limits are cleared first so the new bounds are not clamped by sizes computed for the
            // old DPI.
            MinimumSize = Size.Empty;
            MaximumSize = Size.Empty;
            Bounds = e.NewBounds;

            Controls.Cast<Control>().ForEach(c =>
            {
                // Only the form's direct children are scaled here; WinForms Scale carries the
                // factor down to their children.
                c.Scale(new SizeF(delta, delta));
            });
            foreach (KeyValuePair<Control, AnchorStyles> kv in dic)
            {
                kv.Key.Anchor = kv.Value;
            }

            // Labelled controls get a fixed height of 24 at the current scaling instead of a
            // scaled copy of their old height.
            var lcHeight = Graphic.ScaleBy(Scaling, 24);
            labledControls.ForEach(lc => lc.Height = lcHeight);

            // The limits are recomputed from the DPI-independent sizes, so repeated DPI changes do
            // not compound rounding.
            MaximumSize = Graphic.ScaleBy(Scaling, AbsoluteMaxSize);
            MinimumSize = Graphic.ScaleBy(Scaling, AbsoluteMinimumSize);

            this.ResumeLayout();

            if (optionControl != null)
            {
                optionControl.UpdateFont(Font);
                optionControl.UpdateControlLocations();
            }
        }

        private Size AbsoluteMinimumSize { get; set; }
        private Size AbsoluteMaxSize { get; set; }

        private void DisposeCore()
        {
            if (fntStartUpGroup != null)
            {
                fntStartUpGroup.Dispose();
                fntStartUpGroup = null;
            }
            // Plugin assemblies the user added belong to this dialog and are disposed here.
            foreach (var pa in lstPluginAssembliesUserAdded)
            {
                pa.Dispose();
            }
            pluginManager = null;  // OptionControlのpluginManagerと同じものなので、解放しない
            if (imageCache != null)
            {
                imageCache.Dispose();
                imageCache = null;
            }
            // The button's image is disposed only while the button is alive, since a disposed
            // button may no longer be safe to touch.
            if (!btnPayPal.IsDisposed && btnPayPal.Image != null)
            {
                btnPayPal.Image.Dispose();
                btnPayPal.Image = null;
            }
            if (dropTargetCommandBar != null)
            {
                dropTargetCommandBar.Dispose();
                dropTargetCommandBar = null;
            }
            if (dropTargetNoCapture != null)
            {
                dropTargetNoCapture.Dispose();
                dropTargetNoCapture = null;
            }
            // The hook is removed only when InstallHook set it, and the handle is zeroed so the
            // removal is not repeated.
            if (hHook_Mouse != IntPtr.Zero)
            {
                PInvoke.UnhookWindowsHookEx(hHook_Mouse);
                hHook_Mouse = IntPtr.Zero;
            }
        }

        #region UI Event handlers

        private void lblVer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try { Process.Start(Resources_String.SiteURL); }
            catch (Exception) { }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Save(false);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            Save(true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (callBack != null)
            {
                callBack(new OptionDialogCallbackInfo(OptionCallbackKind.Cancel));
                callBack = null;
            }
            Close();
        }

        private void textBoxesPath_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as backspace and clipboard shortcuts always pass; any other
            // character the path check rejects is dropped with a beep.
            if (!char.IsControl(e.KeyChar))
            {
                if (!PathString.IsValidPathChar(e.KeyChar))
                {
                    e.Handled = true;
                    SystemSounds.Hand.Play();
                }
            }
        }

        private void treeViews_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Default drawing is kept; the handler only tells TreeNodeEx nodes they are being
            // painted.
            e.DrawDefault = true;
            if (e.Node is TreeNodeEx tnex)
            {
                tnex.NotifyPaint();
            }
        }

        public void SelectTab(int index)
        {
            // Indexes outside the page list are ignored.
            if (-1 < index && index < optionControl.Switches.Count)
            {
                optionControl.SelectedIndex = index;
                // The plugin-button request is consumed on the first valid page change; only index
                // 13, the command bar page in ShowHelp's table order, scrolls a plugin command
                // into view.
                if (fPluginButtonsInViewRequired)
                {
                    if (index == 13)
                        EnsureVisiblePluginCommand();
                    fPluginButtonsInViewRequired = false;
                }
            }
        }

        #endregion UI Event

        #region OptionControl Event Handlers
        private void optionControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (optionControl.SelectedIndex == (int)OptionDialogTab.Group)
            {
                // Checking whether group items exist is deferred until the group page is first
                // shown, and done only once per dialog.
                if (!fGroupPageDisplayed)
                {
                    fGroupPageDisplayed = true;
                    treeViewGroup.SuspendLayout();

                    foreach (var oitHard in existencePendingGroupNodes.Keys)
                    {
                        var node = existencePendingGroupNodes[oitHard];
                        // Each pending key is the byte array for a shell item; an item that cannot
                        // be resolved is drawn red, with its parent expanded so it is visible.
                        using (var si = new ShellItem((byte[])oitHard, Handle, ResolveOption.Silent, 200, false))
                        {
                            if (si.Available == false)
                            {
                                node.ForeColor = Color.Red;
                                node.Parent.Expand();
                            }
                        }
                    }
                    treeViewGroup.ResumeLayout();
                }
            }

            // 右側のOptionページが変わったらClear
            optionControl.ClearSearchText();
        }

        private void optionControl_RestorePageButtonClick(object sender, EventArgs e)
        {
            // 現在値の保持
            var rgiCurSetVal = Config.LoadValue(RegistryUtil.ByteToInt32(Config.Default.Value));
            try
            {
                var activeTab = (OptionDialogTab)optionControl.SelectedIndex;
                // Events のデフォルト値読込の際は、Configオブジェクトに反映しない(Dirty にしない)
                if (activeTab == OptionDialogTab.UserEvents)
                    fNowLoadingDefaultValue_Event = true;

                // ページ更新 →リストビューの初期化
                InitializeValues(activeTab, false);

                // デフォルト値の読込
                LoadDefaultPerPage(activeTab);
                optionControl.Refresh();
            }
            finally
            {
                // 現在値の復元
                Config.LoadValue(rgiCurSetVal);

                // The flag is reset even when loading throws, so later event edits mark the
                // configuration dirty again.
                fNowLoadingDefaultValue_Event = false; // 戻す
            }
        }

        private void optionControl_HelpButtonClick(object sender, EventArgs e)
        {
            ShowHelp((OptionDialogTab)optionControl.SelectedIndex);
        }

        #endregion

        #region Option Tab Index

        private static int loadOptionTabIndex()
        {
            try
            {
                // Any missing key, missing value or read error yields page 0.
                using (var rk = RegistryUtil.OpenUserRoot("Volatile", false, false))
                    if (rk != null)
                        return RegistryUtil.GetValueSafe<int>(rk, "OptionActiveTab", 0);
            }
            catch
            {
            }
            return 0;
        }

        private static int[] loadOptonTabIndexInTab()
        {
            try
            {
                using (var rk = RegistryUtil.OpenUserRoot("Volatile", false, false))
                {
                    if (rk != null)
                    {
                        // The value holds the outer page and its inner tab; anything other than
                        // exactly two integers falls back to { 0, 0 }.
                        var ai = RegistryUtil.ByteToInt32(rk.GetValue("OptionActiveTabInner", null) as byte[]);
                        if (ai != null && ai.Length == 2)
                            return ai;
                    }
                }
            }
            catch
            {
            }
            return new[] { 0, 0 };
        }

        // アクティブタブインデックスをレジストリに保存
        private void saveOptionTabIndex()
        {
            using (var rk = RegistryUtil.OpenUserRoot("Volatile", true, true))
            {
                rk.SetValue("OptionActiveTab", optionControl.SelectedIndex);
                // Pages without an inner tab control store 0 as the inner index.
                var ai = new[] { optionControl.SelectedIndex, 0 };
                switch ((OptionDialogTab)optionControl.SelectedIndex)
                {
                    case OptionDialogTab.Tab: ai[1] = wtcTab.SelectedIndex; break;
                    case OptionDialogTab.Window: ai[1] = wtcWindow.SelectedIndex; break;
                    case OptionDialogTab.UserEvents: ai[1] = wtcEvents.SelectedIndex; break;
                    case OptionDialogTab.FolderView: ai[1] = wtcFolderView.SelectedIndex; break;
                    case OptionDialogTab.CompatibleView: ai[1] = wtcCompatibleView.SelectedIndex; break;
                    case OptionDialogTab.Appearance: ai[1] = wtcAppearance.SelectedIndex; break;
                    case OptionDialogTab.Group: ai[1] = wtcGroup.SelectedIndex; break;
                    case OptionDialogTab.Preview: ai[1] = wtcPreview.SelectedIndex; break;
                    case OptionDialogTab.Miscs: ai[1] = wtcMiscs.SelectedIndex; break;
                    case OptionDialogTab.Toolbar:
                    case OptionDialogTab.DragDrop:
                    case OptionDialogTab.ExtraView:
                    case OptionDialogTab.Application:
                    case OptionDialogTab.CommandBar:
                    case OptionDialogTab.Plugin:
                    case OptionDialogTab.KeyShortcuts:
                        break;
                }
                rk.SetValue("OptionActiveTabInner", RegistryUtil.Int32ToByte(ai));
            }
        }

        #endregion

        public static IntPtr CurrentWindowHandle
        {
            get
            {
                // Reads the handle stored in OnShown, which is zero after the dialog has closed.
                using (var rk = RegistryUtil.CreateUserRoot("Volatile"))
                    return RegistryUtil.ReadPtr("OptionWindow", rk);
            }
        }

        #region LockWindow

        private void LockWindow(bool fLock)
        {
            // While locked, OnFormClosing cancels every close and all three buttons are disabled.
            fThisWindowIsLocked = fLock;
            if (fLock)
            {
                btnOK.Enabled = btnCancel.Enabled = btnApply.Enabled = false;
            }
            else
            {
                btnOK.Enabled = btnCancel.Enabled = btnApply.Enabled = true;
            }
        }
        #endregion

        #region HOOK

        #region フック処理をインストール
        private void InstallHook()
        {
            // マウスフック
            hookProc_Mouse = new HookProc(MouseProc);
            // The hook is limited to the current thread, so only this thread's mouse messages
            // arrive in MouseProc.
            hHook_Mouse = PInvoke.SetWindowsHookEx(7, hookProc_Mouse, IntPtr.Zero,
                PInvoke.GetCurrentThreadId());
        }

        #endregion

        #region フック処理内容
        private IntPtr MouseProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Negative codes must go straight to the next hook; a nonzero return stops the wheel
            // message from being delivered.
            if (nCode >= 0 && (int)wParam == WM.MOUSEWHEEL)
            {
                if (HandleMOUSEWHEEL(lParam))
                {
                    return new IntPtr(1);
                }
            }

            return PInvoke.CallNextHookEx(hHook_Mouse, nCode, wParam, lParam);
        }

        #region マウスフック処理
        private unsafe bool HandleMOUSEWHEEL(IntPtr lParam)
        {
            var mhe = (MOUSEHOOKSTRUCTEX*)lParam;
            // The high word of mouseData is the signed wheel delta, for example 120 for one notch
            // forward.
            int mouseDelta = MCR.HIWORD(mhe->mouseData);

            IntPtr mouseOver = PInvoke.WindowFromPoint(new Point(mhe->mhs.pt.x, mhe->mhs.pt.y));
            Control c = Control.FromHandle(mouseOver);

            // Any wheel over one of these menus is consumed, even when it cannot scroll, so it
            // never reaches the window behind it.
            if (c is DropDownMenuEx)
            {
                if (((DropDownMenuEx)c).CanScroll)
                {
                    // The delta is rebuilt into the high word of wParam (120 becomes 120 << 16)
                    // and the cursor position goes in lParam, matching the WM_MOUSEWHEEL layout.
                    PInvoke.SendMessage(mouseOver, WM.MOUSEWHEEL,
                        MCR.MAKELPARAM(0, mouseDelta), MCR.MAKELPARAM(mhe->mhs.pt.x, mhe->mhs.pt.y));
                }
                return true;
            }
            return false;
        }
        #endregion
        #endregion
        #endregion

        private void btnClearRecentTab_Click(object sender, EventArgs e)
        {
            RecentTabManager.Clear();
        }

        private void btnClearRecentFile_Click(object sender, EventArgs e)
        {
            RecentFileManager.Clear();
        }

        private void btnBrowseLanguageFile_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "Language XML files (*.xml)|*.xml";
                ofd.RestoreDirectory = true;
                if (tbLanguageFile.Text.Length > 0)
                    ofd.FileName = tbLanguageFile.Text;
                if (ofd.ShowDialog() == DialogResult.OK)
                    tbLanguageFile.Text = ofd.FileName;
            }
        }

        private void btnOpenLngFileDwnldr_Click(object sender, EventArgs e)
        {
            AppLauncher.ExecuteDistributionTools(QTDistributionTools.LanguageDownloader);
        }

        private void btnEditLangFile_Click(object sender, EventArgs e)
        {
            AppLauncher.ExecuteDistributionTools(QTDistributionTools.LanguageESEditor);
        }

        private void btnUpdateCheck_Click(object sender, EventArgs e)
        {
            // The checkbox is passed as the second argument of the manual check.
            UpdateChecker.Check(true, chbUpdateCheckNoBeta.Checked);
        }

        private void btnExportSettings_Click(object sender, EventArgs e)
        {
            ShowExportDialog(ConfigExportParts.All);
        }

        private void btnImportSettings_Click(object sender, EventArgs e)
        {
            ShowImportDialog(ConfigExportParts.All);
        }
    }
}
