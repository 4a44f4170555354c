/*
 * Handles several option pages of the dialog: the preview-extension list, the full-screen monitor
 * picker, the sound fields, the maintenance buttons and the option search. Preview extensions are
 * loaded from Config into three list groups (picture, media, text), edited in place, and written
 * back group by group by SavePreviewExts. The search index is built lazily on the first
 * search-text change by walking every tab's control tree into lstSearchResultSource. Each later
 * change filters that list into lstSearchResultCurrentSource for the grid. Clicking a result
 * switches tab, selects the matching item, flashes the control and clears the search.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using PritaNix.Interop;
using QTPlugin;
using Timer = System.Windows.Forms.Timer;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {

        /// <summary>
        /// Stores one byte per keyboard-list group, in group order, with 1 for collapsed and 0 for
        /// expanded. Position is the only link between a byte and its group, so reordering the
        /// groups changes which group each saved byte applies to.
        /// </summary>
        private void saveKeyGroupStates() {
            List<bool> groupStates = new List<bool>();
            foreach(CollapsibleListView.CollapsibleListViewGroup lg in listViewKeyboard.CollapsibleGroups)
                groupStates.Add(lg.Collapsed);
            using(var key = RegistryUtil.OpenUserRoot("Volatile", true, true))
                key.SetValue("OptionKeyCollapsedGroups", groupStates.Select(f => f ? (byte)1 : (byte)0).ToArray());
        }

        /// <summary>
        /// Reads one saved collapse flag by position and returns false when the array is null or
        /// shorter than index + 1. For example, an array of length 2 asked for index 3 yields
        /// false, so a group with no saved state opens expanded.
        /// </summary>
        private static bool collapsedFor(bool[] clpsds, int index) {
            return clpsds != null && clpsds.Length > index && clpsds[index];
        }

        /// <summary>
        /// Rebuilds the extension list from Config, placing each extension in the group for its
        /// kind. Item Name is set to the extension so Items.IndexOfKey can later find duplicates.
        /// </summary>
        private void InitializePreviewExts() {
            lvPreviewExt.BeginUpdate();
            lvPreviewExt.Items.Clear();

            // The three groups are inserted in picture, media, text order.
            // RestoreDefaultPreviewExtensions and btnPreviewAddExt_Click address groups by index
            // 0, 1 and 2, so this order must not change.
            CollapsibleListView.CollapsibleListViewGroup imgGroup = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_PCT, StringResources.Option.Preview[18], true, string.Empty, false);
            CollapsibleListView.CollapsibleListViewGroup movGroup = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_MDA, StringResources.Option.Preview[19], true, string.Empty, false);
            CollapsibleListView.CollapsibleListViewGroup txtGroup = lvPreviewExt.InsertGroup(LISTVIEWGROUPKEY_PREVIEW_TXT, StringResources.Option.Preview[20], true, string.Empty, false);

            foreach(string s in Config.PreviewImageExtensions) {
                ListViewItem item = new ListViewItem(s) {
                    Name = s,
                    Group = imgGroup.ListViewGroup,
                };
                lvPreviewExt.Items.Add(item);
            }
            foreach(string s in Config.PreviewMovieExtensions) {
                ListViewItem item = new ListViewItem(s) {
                    Name = s,
                    Group = movGroup.ListViewGroup,
                };
                lvPreviewExt.Items.Add(item);
            }
            foreach(string s in Config.PreviewTextExtensions) {
                ListViewItem item = new ListViewItem(s) {
                    Name = s,
                    Group = txtGroup.ListViewGroup,
                };
                lvPreviewExt.Items.Add(item);
            }
            lvPreviewExt.EndUpdate();
        }

        /// <summary>
        /// Lists every monitor attached to the desktop and preselects the one whose DeviceID
        /// matches Config.PreviewFullScreenMonitorID. The outer loop walks display adapters and the
        /// inner loop walks the monitors of each attached adapter.
        /// </summary>
        private void InitializePreviewMonitors() {
            lcPreviewFullScreenFixedMonitor.Items.Clear();
            lcPreviewFullScreenFixedMonitor.ComboBox.DisplayMember = "Name";
            // Index of the entry to select. It stays 0 when no DeviceID matches, so the first
            // listed monitor is picked.
            int selected = 0;//DEFAULT MONITOR
            int count = 0;


            DISPLAY_DEVICE d = new DISPLAY_DEVICE();
            // The Win32 display APIs read the structure size from cb, so it must be set before the
            // first call.
            d.cb = Marshal.SizeOf(d);
            int adapterNum = 0;
            while(PInvoke.EnumDisplayDevices(null, adapterNum++, ref d, 0)) {
                if(d.StateFlags.HasFlag(DisplayDeviceStates.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)) {
                    // The device is part of the Windows desktop.
                    // d.DeviceName is like "\\.\DISPLAY1"
                    DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
                    // dd is reused for every monitor of this adapter; the API fills it on each
                    // call.
                    dd.cb = Marshal.SizeOf(dd);

                    int devNum = 0;
                    // The primary flag comes from the adapter, so every monitor listed under the
                    // primary adapter gets the "(Primary)" tag.
                    bool primary = d.StateFlags.HasFlag(DisplayDeviceStates.DISPLAY_DEVICE_PRIMARY_DEVICE);
                    while(PInvoke.EnumDisplayDevices(d.DeviceName, devNum++, ref dd, 0)) {
                        // dd.DeviceName is like "\\.\DISPLAY1\Monitor0"
                        // dd.DeviceString is like "ATI Radeon X1600 OpenGL Engine"
                        if(dd.StateFlags.HasFlag(DisplayDeviceStates.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP)) {
                            // Get resolution and position of this device
                            string devMode = string.Empty;
                            DEVMODE dv = new DEVMODE();
                            dv.dmSize = (short)Marshal.SizeOf(dv);
                            // Settings are queried for the adapter name, not the monitor name, so
                            // position and size describe the adapter's desktop area. If the call
                            // fails, devMode stays empty and the label ends in a bare space.
                            if(PInvoke.EnumDisplaySettings(d.DeviceName, -1, ref dv)) {
                                devMode = "(" + dv.dmPosition.x.ToString() + ", " + dv.dmPosition.y.ToString() + ") - "
                                          + dv.dmPelsWidth.ToString() + "×" + dv.dmPelsHeight.ToString();
                            }
                            // Example label: a monitor string "M" on the primary adapter at (0,
                            // 0), 1920 by 1080, becomes "M (Primary) (0, 0) - 1920×1080".
                            var dispName = dd.DeviceString + (primary ? " (Primary)" : "") + " " + devMode;
                            if(dd.DeviceID == Config.PreviewFullScreenMonitorID) {
                                selected = count;
                            }
                            lcPreviewFullScreenFixedMonitor.Items.Add(new DisplayMonitor(dispName, dd.DeviceID));
                            ++count;
                        }
                    }
                }
            }

            // Guards against an empty list. With no monitors found, count and Items.Count are both
            // 0, so nothing is selected.
            if(lcPreviewFullScreenFixedMonitor.Items.Count > selected)
                lcPreviewFullScreenFixedMonitor.SelectedIndex = selected;
        }

        /// <summary>
        /// Replaces the three Config extension lists with the current list contents. Groups are
        /// looked up by the same keys used in InitializePreviewExts, and item Name is stored, which
        /// is the dot-prefixed extension.
        /// </summary>
        private void SavePreviewExts() {
            Config.PreviewImageExtensions.Clear();
            Config.PreviewMovieExtensions.Clear();
            Config.PreviewTextExtensions.Clear();

            foreach(ListViewItem item in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_PCT].Items)
                Config.PreviewImageExtensions.Add(item.Name);
            foreach(ListViewItem item in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_MDA].Items)
                Config.PreviewMovieExtensions.Add(item.Name);
            foreach(ListViewItem item in lvPreviewExt.Groups[LISTVIEWGROUPKEY_PREVIEW_TXT].Items)
                Config.PreviewTextExtensions.Add(item.Name);
        }

        /// <summary>
        /// Shared handler for the font chooser and the reset button. sender decides which action
        /// runs.
        /// </summary>
        private void btnPreviewFonts_Click(object sender, EventArgs e) {
            if(sender == btnChoosePreviewFont) {
                try {
                    using(FontDialog dig = new FontDialog()) {
                        dig.Font = btnChoosePreviewFont.Font;
                        dig.ShowEffects = false;
                        dig.AllowVerticalFonts = false;
                        // Any exception while the font dialog is shown or applied is swallowed and
                        // signalled only by the error sound.
                        if(DialogResult.OK == dig.ShowDialog()) {
                            btnChoosePreviewFont.Font = dig.Font;
                        }
                    }
                } catch {
                    SystemSounds.Hand.Play();
                }
            } else if(sender == btnPreviewFontDefault) {
                // A null Font makes the button inherit its parent's font again, which stands for
                // "default font" here. The default colours are forced opaque with alpha 255.
                btnChoosePreviewFont.Font = null;
                btnPreviewForeColor.Color = System.Drawing.Color.FromArgb(255, Config.Default.PreviewTextForeColor);
                btnPreviewBackColor.Color = System.Drawing.Color.FromArgb(255, Config.Default.PreviewTextBackColor);
            }
        }

        /// <summary>
        /// Normalises the typed text into a lower-case extension with exactly one leading dot. For
        /// example, " .TXT; " loses its spaces and semicolon to ".TXT", then its leading dots to
        /// "TXT", and becomes ".txt".
        /// </summary>
        private void btnPreviewAddExt_Click(object sender, EventArgs e) {
            string extension = PathString.SanitizeNameString(tbPreviewExt.Text)
                                         .Replace(" ", string.Empty)
                                         .Replace(";", string.Empty)
                                         .TrimStart('.')
                                         .ToLower();

            // An input reduced to nothing, such as ";;" or "...", is rejected with a beep.
            if(extension.Length > 0) {
                extension = "." + extension;

                // The checked radio button picks the group index: 0 for picture, 1 for media,
                // otherwise 2 for text.
                int groupIndex = rbPreviewPicture.Checked ? 0 : rbPreviewMedia.Checked ? 1 : 2;

                // Lookup is by Name across all groups, so an extension can belong to only one
                // group. Adding it again under another kind moves it instead of duplicating it.
                int existingItemIndex = lvPreviewExt.Items.IndexOfKey(extension);
                if(existingItemIndex != -1) { // Reuse existing item if it already exists
                    int oldGroupIndex = lvPreviewExt.Groups.IndexOf(lvPreviewExt.Items[existingItemIndex].Group);
                    if(groupIndex != oldGroupIndex) // Move item to specified group if group is changed
                        lvPreviewExt.Items[existingItemIndex].Group = lvPreviewExt.Groups[groupIndex];

                    lvPreviewExt.Items[existingItemIndex].Selected = true;
                    lvPreviewExt.EnsureVisible(existingItemIndex);
                } else { // If there's no existing item let's create one!
                    ListViewItem lvi = new ListViewItem(extension) {
                        Group = lvPreviewExt.Groups[groupIndex],
                        Name = extension
                    };
                    lvPreviewExt.Items.Add(lvi).Selected = true;
                    lvPreviewExt.EnsureVisible(lvPreviewExt.Items.IndexOf(lvi));
                }
            } else {
                SystemSounds.Beep.Play();
            }

            // Runs on both success and rejection so the user can type the next extension straight
            // away.
            tbPreviewExt.SelectAll();
            tbPreviewExt.Focus();
        }

        /// <summary>
        /// Removes only the first selected item, then moves the selection to a neighbour in the
        /// same group.
        /// </summary>
        private void btnPreviewRemoveExt_Click(object sender, EventArgs e) {
            if(lvPreviewExt.SelectedItems.Count > 0) {
                ListViewItem lvi = lvPreviewExt.SelectedItems[0];
                ListViewGroup lvg = lvi.Group;

                // next is the item's position within its group, not within the whole list.
                int next = lvg.Items.IndexOf(lvi);
                lvPreviewExt.Items.Remove(lvi);
                // After removal the following item takes position next. If the removed item was
                // last, the previous one is chosen instead. Example: in group [a, b, c], removing
                // c (next = 2) leaves two items, so b is selected. Removing the only item selects
                // nothing.
                if(lvg.Items.Count > next) {
                    lvg.Items[next].Selected = true;
                } else if(lvg.Items.Count > (next - 1) && next > 0) {
                    lvg.Items[next - 1].Selected = true;
                }
            }
        }

        /// <summary>
        /// Replaces all items with the built-in default extensions and relies on the group order
        /// picture, media, text for indices 0 to 2. Config is left unchanged here; SavePreviewExts
        /// writes the list back later.
        /// </summary>
        private void RestoreDefaultPreviewExtensions() {
            lvPreviewExt.BeginUpdate();
            lvPreviewExt.Items.Clear();

            foreach(string img in PreviewTip.MakeDefaultImgExts()) {
                ListViewItem item = new ListViewItem(img) {
                    Name = img,
                    Group = lvPreviewExt.Groups[0],
                };
                lvPreviewExt.Items.Add(item);
            }
            foreach(string mov in PreviewTip.MakeDefaultMovExts()) {
                ListViewItem item = new ListViewItem(mov) {
                    Name = mov,
                    Group = lvPreviewExt.Groups[1],
                };
                lvPreviewExt.Items.Add(item);
            }
            foreach(string txt in PreviewTip.MakeDefaultTxtExts()) {
                ListViewItem item = new ListViewItem(txt) {
                    Name = txt,
                    Group = lvPreviewExt.Groups[2],
                };
                lvPreviewExt.Items.Add(item);
            }
            lvPreviewExt.EndUpdate();
        }

        /// <summary>
        /// Whitespace-only input disables Add. Input that is not whitespace but sanitises to
        /// nothing is still caught in btnPreviewAddExt_Click.
        /// </summary>
        private void tbPreviewExt_TextChanged(object sender, EventArgs e) {
            btnPreviewAddExt.Enabled = !string.IsNullOrWhiteSpace(tbPreviewExt.Text);
        }

        private void lvPreviewExt_SelectedIndexChanged(object sender, EventArgs e) {
            btnPreviewRemoveExt.Enabled = (lvPreviewExt.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Delete is routed through the Remove button so both paths share one code path. The key is
        /// marked handled even when nothing is selected.
        /// </summary>
        private void lvPreviewExt_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Delete) {
                if(btnPreviewRemoveExt.Enabled)
                    btnPreviewRemoveExt.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows the slider value divided by ten, rounded up. For example, 995 gives 99.5 and
        /// displays "100%", and 1 displays "1%".
        /// </summary>
        private void trackBarPreviewVol_Scroll(object sender, EventArgs e) {
            int val = trackBarPreviewVol.Value;
            lblPreviewVol.Text = Math.Ceiling((val / 10.0)).ToString() + "%";
        }

        private void btnClearPreviewCache_Click(object sender, EventArgs e) {
            PreviewTip.ClearChache();
        }

        /// <summary>
        /// The fixed-monitor list is usable only while the fourth entry (index 3) of the
        /// monitor-mode list is selected.
        /// </summary>
        private void lcPreviewFullScreenMonitor_SelectedIndexChanged(object sender, EventArgs e) {
            lcPreviewFullScreenFixedMonitor.Enabled = (lcPreviewFullScreenMonitor.SelectedIndex == 3);
        }

        private void btnBrowseDesktopToolTitleImage_Click(object sender, EventArgs e) {
            using(OpenFileDialog dig = new OpenFileDialog()) {
                dig.Filter = "Image Files(*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF";
                dig.FileName = tbDesktopToolTitleImage.Text;
                dig.RestoreDirectory = true;
                dig.Title = "Desktop Tool Menu Title Image";
                if(DialogResult.OK == dig.ShowDialog()) {
                    tbDesktopToolTitleImage.Text = dig.FileName;
                }
            }
        }

        /// <summary>
        /// Opens a wave-file picker for the text box that belongs to the clicked button. Buttons
        /// not listed here do nothing.
        /// </summary>
        private void btnChooseSounds_Click(object sender, EventArgs e) {
            TextBox[] allBoxes = new[] { tbCopySound, tbCutSound, tbPasteSound, tbDeleteSound, tbFinishSound };
            TextBox selected = null;
            if(sender == btnChooseCopySound)
                selected = tbCopySound;
            else if(sender == btnChooseCutSound)
                selected = tbCutSound;
            else if(sender == btnChoosePasteSound)
                selected = tbPasteSound;
            else if(sender == btnChooseDeleteSound)
                selected = tbDeleteSound;
            else if(sender == btnChooseFinishSound)
                selected = tbFinishSound;

            if(selected != null) {
                using(OpenFileDialog dig = new OpenFileDialog()) {
                    dig.Filter = "Wave Sound File|*.wav";
                    dig.RestoreDirectory = true;

                    // The flag becomes true when any of the five sound boxes already holds a path.
                    // The Windows Media folder is offered as the start folder only when all five
                    // are blank.
                    bool empty = false;
                    for(int c = 0; c < allBoxes.Length; c++) {
                        if(allBoxes[c].Text.Length != 0) {
                            empty = true;
                            break;
                        }
                    }
                    if(!empty) {
                        dig.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Media";
                    }
                    dig.FileName = selected.Text;
                    if(DialogResult.OK == dig.ShowDialog(this)) {
                        selected.Text = dig.FileName;
                    }
                }
            }
        }

        /// <summary>
        /// Plays the file named in the matching text box, or, for the navigation test button, the
        /// path stored under the current user's Explorer navigating-sound scheme key.
        /// </summary>
        private void btnsPlaySounds_Click(object sender, EventArgs e) {
            string sound = string.Empty;
            if(sender == btnPlayCopy) {
                sound = tbCopySound.Text;
            } else if(sender == btnPlayCut) {
                sound = tbCutSound.Text;
            } else if(sender == btnPlayPaste) {
                sound = tbPasteSound.Text;
            } else if(sender == btnPlayDelete) {
                sound = tbDeleteSound.Text;
            } else if(sender == btnPlayFinished) {
                sound = tbFinishSound.Text;
            } else if(sender == btnTestPlayNavigationSound) {
                using(RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Explorer\Navigating\.Current")) {
                    if(rkey != null) {
                        // The default value may be missing or not a string, giving null. The
                        // IsNullOrEmpty check below then skips playback.
                        sound = rkey.GetValue(String.Empty) as string;
                    }
                }
            }

            // Playback is asynchronous and SND_NODEFAULT suppresses the fallback system sound when
            // the file cannot be played. SND_SYSTEM is added when the system-session option is
            // checked.
            if(!string.IsNullOrEmpty(sound)) {
                if(chbSoundSystemSession.Checked) {
                    PInvoke.PlaySound(sound, IntPtr.Zero, SND.SND_FILENAME | SND.SND_ASYNC | SND.SND_NODEFAULT | SND.SND_SYSTEM);
                } else {
                    PInvoke.PlaySound(sound, IntPtr.Zero, SND.SND_FILENAME | SND.SND_ASYNC | SND.SND_NODEFAULT);
                }
            }
        }

        private void btnOpenControlPanel_Sound_Click(object sender, EventArgs e) {
            // Launches the Windows sound control panel through rundll32. The trailing number
            // selects which page opens.
            Process.Start("rundll32.exe", "shell32.dll,Control_RunDLL mmsys.cpl,,2");
        }

        private void btnPayPal_Click(object sender, EventArgs e) {
            try {
                // The URL comes from string resources. A failure to start a handler for it is
                // ignored.
                Process.Start(Resources_String.PayPalURL);
            } catch { }
        }

        private void btnClearNoDialogFlags_Click(object sender, EventArgs e) {
            // The button stays disabled after clearing because there is nothing left to clear
            // until the dialog is reopened.
            Config.ClearNoDialogFlags();
            btnClearNoDialogFlags.Enabled = false;
        }

        private void linkBugReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start("https://tracker.example/projects/Q");
        }

        private void gpDon_Layout(object sender, LayoutEventArgs e) {
            // Centres the donation button horizontally in its group box and keeps its vertical
            // position. Example: a 300-pixel box with a 100-pixel button puts the button at x =
            // 100.
            btnPayPal.Location = new Point((gpDon.Width - btnPayPal.Width) / 2, btnPayPal.Top);
        }

        /// <summary>
        /// Copies the backup folder and interval from the controls. The numeric value is cast to
        /// int, so any fraction is dropped.
        /// </summary>
        private void SaveAutoSaver() {
            SettingSaver.DirectoryPath = tbSaveSetting.Text;
            SettingSaver.IntervalDay = (int)lnSaveSettingInterval.Value;
        }

        /// <summary>
        /// Notifies the owner through the callback that the auto-complete source should be cleared.
        /// Without a registered callback the click does nothing.
        /// </summary>
        private void btnDelACSource_Click(object sender, EventArgs e) {
            if(callBack != null) {
                callBack(new OptionDialogCallbackInfo(OptionCallbackKind.AutoCompleteSourceCleared, null));
            }
        }

        private void btnRebuildShellIconCache_Click(object sender, EventArgs e) {
            ShellCleaner.ClearIconCache();
        }

        private void btnClearFolderSettings_Click(object sender, EventArgs e) {
            ShellCleaner.ClearFolderStates();
        }

        private void btnSaveDesktopIconPos_Click(object sender, EventArgs e) {
            ShellUtils.SaveDesktopIconPositions(this, null);
        }

        private void btnLoadDesktopIconPos_Click(object sender, EventArgs e) {
            ShellUtils.LoadDesktopIconPositions(this, null);
        }

        /// <summary>
        /// Maps the clicked button to one MRU kind. Any other sender leaves ShellMRU.None, and
        /// nothing is deleted.
        /// </summary>
        private void btnDeleteMRUs_Click(object sender, EventArgs e) {
            ShellMRU mru = ShellMRU.None;
            if(sender == btnDeleteMRU_RunMRU)
                mru = ShellMRU.Run;
            else if(sender == btnDeleteMRU_TypedPaths)
                mru = ShellMRU.TypedPath;
            else if(sender == btnDeleteMRU_WordWheelQuery)
                mru = ShellMRU.SearchBar;
            else if(sender == btnDeleteMRU_RecentDocs)
                mru = ShellMRU.StartMenuRecentItems;
            else if(sender == btnDeleteMRU_StartMenu)
                mru = ShellMRU.StartMenuRecentPrograms;
            if(mru != ShellMRU.None)
                ShellCleaner.DeleteMRU(mru);
        }

        private void btnOpenLogWindow_Click(object sender, EventArgs e) {
            // Posts a numeric message to the listener window and returns without waiting for it to
            // be handled.
            PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 32802, 0, 0);
        }

        /// <summary>
        /// The search index is built on the first text change, not when the dialog opens. The flag
        /// is set only after InitializeSearchGridView returns, so its column setup runs on that
        /// first call.
        /// </summary>
        private void optionControl_SearchBoxTextChanged(object sender, EventArgs e) {
            if(!fSearchGridViewInitialized) {
                InitializeSearchGridView();
                fSearchGridViewInitialized = true;
            }
            if(!string.IsNullOrWhiteSpace(optionControl.SearchText)) {
                // 検索文字をスペースで分割し、すべての語が見つかるもの抽出
                lstSearchResultCurrentSource = lstSearchResultSource.Where(result => optionControl.SearchText.Split(null as char[], StringSplitOptions.RemoveEmptyEntries).All(search => result.HitText.IndexOf(search, StringComparison.OrdinalIgnoreCase) != -1)).ToList();
                dgvSearchResult.DataSource = lstSearchResultCurrentSource;
                optionControl.ShowSearchResultPanel();
            } else {
                // With blank text the grid is unbound. The panel is hidden only while the search
                // box has focus.
                dgvSearchResult.DataSource = null;
                if(optionControl.SearchTextBoxHasFocus)
                    optionControl.HideSearchResultPanel();
            }
        }

        /// <summary>
        /// RowIndex -1 is the header row and is ignored.
        /// </summary>
        private void dgvSearchResult_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            if(e.RowIndex > -1) {
                OptionSearchResultItem result = (OptionSearchResultItem)dgvSearchResult.Rows[e.RowIndex].DataBoundItem;
                OnSearchResultClick(result);
            }
        }

        /// <summary>
        /// Assumes exactly two columns: the column not clicked gets its sort glyph cleared. SetSort
        /// keeps the sort key in static state on OptionSearchResultItem and returns true for
        /// ascending.
        /// </summary>
        private void dgvSearchResult_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            int NotSelectedColumnIndex = ((e.ColumnIndex == 0) ? 1 : 0);
            bool dir = OptionSearchResultItem.SetSort(e.ColumnIndex);
            // Sorts the bound list in place with the items' default comparison. A List raises no
            // change notification, so Refresh is needed to repaint the grid.
            lstSearchResultCurrentSource.Sort();
            dgvSearchResult.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = dir ? SortOrder.Ascending : SortOrder.Descending;
            dgvSearchResult.Columns[NotSelectedColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.None;
            dgvSearchResult.Refresh();
        }

        private void dgvSearchResult_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
            // Removes the focus rectangle from each row as it is painted.
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }

        /// <summary>
        /// Walks every option tab's control tree into a new source list. The tab index is cast to
        /// OptionDialogTab, so tab order must match that enum.
        /// </summary>
        private void InitializeSearchGridView() {
            lstSearchResultSource = new List<OptionSearchResultItem>();
            for(int i2 = 0; i2 < optionControl.Switches.Count; i2++) {
                OptionDialogTab odt = (OptionDialogTab)i2;

                traverseControls(optionControl.Items[i2], odt, lstSearchResultSource);
            }
            dgvSearchResult.AutoGenerateColumns = false;
            // Column setup runs only before the flag is set. Widths are scaled from 96-DPI pixel
            // values by the dialog's Scaling factor.
            if(!fSearchGridViewInitialized) {
                DataGridViewColumn columnFullPath = dgvSearchResult.Columns[0];
                DataGridViewColumn columnHitText = dgvSearchResult.Columns[1];

                columnFullPath.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                columnFullPath.Width = Graphic.ScaleBy(Scaling, 128);
                columnFullPath.MinimumWidth = Graphic.ScaleBy(Scaling, 80);
                columnFullPath.HeaderText = StringResources.Option.SearchOpt[1];

                columnHitText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                columnHitText.FillWeight = 100;
                columnHitText.HeaderText = StringResources.Option.SearchOpt[2];
                columnHitText.MinimumWidth = Graphic.ScaleBy(Scaling, 128);

                optionPanelItemSearchResult.Text = StringResources.Option.SearchOpt[0];
            }
        }

        /// <summary>
        /// Navigates to a search hit: switch tab, focus the control, open its inner tab page,
        /// reveal and select the list item, tree node or checkbox row, then flash the control.
        /// </summary>
        private void OnSearchResultClick(OptionSearchResultItem result) {
            optionControl.SelectedIndex = ((int)result.Tab);
            result.Control.Focus();

            // InnerTabPageIndex is used only as a flag here. The page index is recomputed by
            // walking the control's parents, and an out-of-range result is ignored.
            if(result.InnerTabPageIndex != -1) {
                int IndexOfSearchResultHit;
                TabControl selTC = GetAnscestorTabControl(result.Control, out IndexOfSearchResultHit);
                if(selTC != null && (-1 < IndexOfSearchResultHit && IndexOfSearchResultHit < selTC.TabCount)) {
                    selTC.SelectedIndex = IndexOfSearchResultHit;
                }
            }

            // A collapsed group must be expanded before EnsureVisible can scroll to the item.
            // Results with a ListViewItem are built with lvi.ListView as their control, so the
            // ListView cast matches them.
            if(result.ListViewItem != null) {
                if(result.ListViewItem.Group != null) {
                    if(result.Control is CollapsibleListView) {
                        ((CollapsibleListView)result.Control).Expand(result.ListViewItem.Group);
                    }
                }
                result.ListViewItem.Selected = true;
                ((ListView)result.Control).EnsureVisible(result.ListViewItem.Index);
            }

            if(result.TreeNode != null) {
                result.TreeNode.TreeView.SelectedNode = result.TreeNode;
            }
            CheckBoxCollection checkCollection = result.Control as CheckBoxCollection;
            if(checkCollection != null) {
                checkCollection.SetSelected(result.Index, true);
            }

            // The window stays locked while the flash runs (three flashes with 400 as the timing
            // value) and is unlocked in the completion callback.
            LockWindow(true);
            ControlFlasher flasher = new ControlFlasher(result.Control);
            flasher.Flash(400, 3, () => LockWindow(false));

            optionControl.ClearSearchText();
        }

        /// <summary>
        /// Acts only when exactly one row is selected, so multi-selection or an empty grid does
        /// nothing.
        /// </summary>
        private void InvokeSelectedSearchResult() {
            if(dgvSearchResult.SelectedRows.Count == 1) {
                OptionSearchResultItem result = (OptionSearchResultItem)dgvSearchResult.SelectedRows[0].DataBoundItem;
                OnSearchResultClick(result);
            }
        }

        /// <summary>
        /// Adds search entries for a control and recurses into containers. Specialised controls
        /// (labeled combo, labeled number box, tree, list, combo, plugin view, checkbox collection)
        /// are leaves, so their child controls are not walked.
        /// </summary>
        private void traverseControls(Control ctrlRoot, OptionDialogTab odt, IList<OptionSearchResultItem> lst) {
            string text = GetTextFromOptionControl(ctrlRoot);
            // A control whose text is "..." is skipped. The entry text is the control text plus ",
            // " and its tooltip, so an empty tooltip leaves a trailing ", ".
            if(!string.IsNullOrEmpty(text) && text != "...") {
                lst.Add(new OptionSearchResultItem(text + ", " + this.toolTip.GetToolTip(ctrlRoot), odt, ctrlRoot));
            }
            // Each dropdown item gets its own entry tagged with the label. Example: item "Left"
            // under label "Position" gives "Left (Position)". LabeledComboBox is tested before
            // ComboBox, so it takes this branch.
            LabeledComboBox cb = ctrlRoot as LabeledComboBox;
            if(cb != null) {
                foreach(var o in cb.Items) {
                    lst.Add(new OptionSearchResultItem(o.ToString() + " (" + text + ")", odt, ctrlRoot));
                }
            } else if(ctrlRoot is LabeledNumericUpDown) {
            } else {
                TreeView tv = ctrlRoot as TreeView;
                if(tv != null) {
                    foreach(TreeNode tn in tv.Nodes) {
                        traverseControls_TreeViewNode(tn, odt, lst);
                    }
                } else {
                    ListView lv = ctrlRoot as ListView;
                    if(lv != null) {
                        foreach(ColumnHeader cHead in lv.Columns) {
                            if(!string.IsNullOrEmpty(cHead.Text)) {
                                lst.Add(new OptionSearchResultItem(cHead.Text, odt, ctrlRoot));
                            }
                        }
                        foreach(ListViewItem lvi in lv.Items) {
                            traverseControls_ListViewItem(lvi, odt, lst);
                        }
                    } else {
                        ComboBox co = ctrlRoot as ComboBox;
                        if(co != null) {
                            foreach(var o in co.Items) {
                                lst.Add(new OptionSearchResultItem(o.ToString() + " (" + text + ")", odt, ctrlRoot));
                            }
                        } else {
                            PluginView pv = ctrlRoot as PluginView;
                            if(pv != null) {
                                foreach(Control ctrl in pv.Controls) {
                                    PluginViewItem pvItem = ctrl as PluginViewItem;
                                    if(pvItem != null) {
                                        PluginInformation pInfo = pvItem.PluginInfo;
                                        if(pInfo != null) {
                                            string szText = pInfo.Name + ", " + pInfo.Author + ", " + pInfo.Version + ", " + pInfo.Description;
                                            lst.Add(new OptionSearchResultItem(szText, odt, ctrlRoot));
                                        }
                                    }
                                }
                            } else {
                                CheckBoxCollection check = ctrlRoot as CheckBoxCollection;
                                if(check != null) {
                                    string[] dataSource = check.DataSource as string[];
                                    if(dataSource != null) {
                                        for(int index = 0; index < dataSource.Length; ++index) {
                                            // Each string in the data source gets an entry with
                                            // its tooltip appended and Index set, so
                                            // OnSearchResultClick can select that row.
                                            lst.Add(new OptionSearchResultItem(dataSource[index] + check.GetToolTipString(index), odt, ctrlRoot) { Index = index });
                                        }
                                    }
                                } else {
                                    foreach(Control ctrl in ctrlRoot.Controls) {
                                        traverseControls(ctrl, odt, lst);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the node and then all its descendants depth first, each tied to its own TreeView
        /// and TreeNode.
        /// </summary>
        private void traverseControls_TreeViewNode(TreeNode tn, OptionDialogTab odt, IList<OptionSearchResultItem> lst) {
            lst.Add(new OptionSearchResultItem(tn.Text, odt, tn.TreeView) { TreeNode = tn });
            foreach(TreeNode ctn in tn.Nodes) {
                traverseControls_TreeViewNode(ctn, odt, lst);
            }
        }

        /// <summary>
        /// Joins every subitem with ", " and leaves a trailing separator. The first subitem is the
        /// item's own text, so items "a" and "b" give "a, b, ".
        /// </summary>
        private void traverseControls_ListViewItem(ListViewItem lvi, OptionDialogTab odt, IList<OptionSearchResultItem> lst) {
            string szAddText = string.Empty;
            foreach(ListViewItem.ListViewSubItem lvsi in lvi.SubItems) {
                szAddText += lvsi.Text + ", ";
            }
            lst.Add(new OptionSearchResultItem(szAddText, odt, lvi.ListView) { ListViewItem = lvi });
        }

        /// <summary>
        /// Returns the caption to index for a control. Labeled controls use their label, while
        /// number boxes and checkbox collections return empty because their Text is not a caption.
        /// </summary>
        private static string GetTextFromOptionControl(Control ctrl) {
            LabeledComboBox lbc = ctrl as LabeledComboBox;
            if(lbc != null) return lbc.LabelText;

            LabeledNumericUpDown lnud = ctrl as LabeledNumericUpDown;
            if(lnud != null) return lnud.LabelText;

            if(ctrl is NumericUpDown) return string.Empty;

            if(ctrl is CheckBoxCollection) return string.Empty;

            return ctrl.Text;
        }

        /// <summary>
        /// Climbs the parent chain to the nearest TabPage and returns its TabControl, with the
        /// page's index in tabIndex. Example: a control inside a panel on page 2 returns that
        /// TabControl with tabIndex 2. The search stops at the first TabPage found, and returns
        /// null with -1 if that page has no TabControl parent or if no TabPage exists.
        /// </summary>
        private static TabControl GetAnscestorTabControl(Control ctrl, out int tabIndex) {
            tabIndex = -1;
            TabPage tp = (ctrl as TabPage ?? ctrl.Parent as TabPage);
            if(tp != null) {
                TabControl tabControl = tp.Parent as TabControl;
                if(tabControl != null) {
                    tabIndex = tabControl.TabPages.IndexOf(tp);
                    return tabControl;
                } else {
                    return null;
                }
            } else if(ctrl.Parent != null) {
                return GetAnscestorTabControl(ctrl.Parent, out tabIndex);
            } else {
                return null;
            }
        }

        #region Debug
        /// <summary>
        /// Shows a group box's background colour as text.
        /// </summary>
        private void btnDebug_Click(object sender, EventArgs e) {
            MessageBox.Show(gbExtraViewLeft.BackColor.ToString());
        }
        #endregion

        /// <summary>
        /// Designer components are disposed only on an explicit dispose. DisposeCore runs on both
        /// paths before the base class releases the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            DisposeCore();
            base.Dispose(disposing);
        }
    }
}
