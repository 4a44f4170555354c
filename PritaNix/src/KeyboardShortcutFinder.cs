/*
 * Builds a list of every configured keyboard shortcut (built-in commands, groups, app launcher
 * entries, plugin actions and command buttons), binds it to a read-only grid, and narrows the rows
 * as the user holds keys or types search text. lstSource holds the full sorted list, and each
 * filter builds a new list with FindAll and binds that instead, so only RefreshSourceCore replaces
 * lstSource. Key input reaches the filter from the grid's KeyDown and KeyUp, from Tab through
 * ProcessCmdKey, and from outside through Notify_KeyDown and Notify_KeyUp. ShowFinder and
 * RefreshSource only post messages to the listener window, while ShowCore and RefreshSourceCore
 * act on the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed partial class KeyboardShortcutFinder : DpiAwareForm {
        /// <summary>
        /// Full sorted list; filtered views are new lists copied from it, so its order carries into
        /// every later filter.
        /// </summary>
        private List<KeyFinderData> lstSource;
        /// <summary>
        /// Last KeyData seen in KeyDown, used to skip refiltering when the same key data arrives
        /// again; Notify_KeyUp resets it to None.
        /// </summary>
        private Keys keyPrevious;

        /// <summary>
        /// The list is built and sorted before the controls exist, so the Load handler can bind it
        /// straight away.
        /// </summary>
        public KeyboardShortcutFinder() {
            lstSource = CreateDataSource();
            lstSource.Sort();

            InitializeComponent();
            // Replaces the designer font and button text after InitializeComponent, which would
            // otherwise overwrite them.
            this.Font = Graphic.CreateDefaultFont();
            buttonClose.Text = StringResources.Dialogs.Buttons[0];

            // Restores saved bounds stored under "KeyFinderBounds"; FormClosing saves under the
            // same key, so both strings must stay equal.
            WindowUtil.GetFormStartBounds(this, "KeyFinderBounds", false);
            ScaleBeforeHandleIsCreated(this.Location);
        }

        /// <summary>
        /// WM_SYSCOMMAND with this one wParam is answered with zero and never reaches the base
        /// procedure; every other message passes through.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(m.Msg == (int)Interop.WM.SYSCOMMAND && m.WParam == (IntPtr)0xF020) {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// Show() leaves focus on whatever window had it; ShowCore relies on this together with
        /// NOACTIVATE.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get {
                return true;
            }
        }

        /// <summary>
        /// Reporting every dialog character as handled stops the base form from processing
        /// mnemonics.
        /// </summary>
        protected override bool ProcessDialogChar(char charCode) {
            return true;
        }
        /// <summary>
        /// Tab, with any modifiers, updates the filter instead of moving focus; the full keyData
        /// including modifier bits goes to Notify_KeyDown.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if((keyData & Keys.KeyCode) == Keys.Tab) {
                Notify_KeyDown(keyData);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Binding generates grid columns from KeyFinderData's public properties, so the public
        /// field Path gets no column; the styling runs only when at least three columns exist.
        /// </summary>
        private void KeyboardShortcutFinder_Load(object sender, EventArgs e) {
            this.dgvShortcuts.SuspendLayout();
            this.dgvShortcuts.DataSource = lstSource;
            if(this.dgvShortcuts.Columns.Count > 2) {
                var customPadding1 = new DataGridViewCellStyle();
                var customPadding2 = new DataGridViewCellStyle();
                var customPadding3 = new DataGridViewCellStyle();
                // Each column gets its own style object, each with 12 pixels of left padding.
                customPadding1.Padding = new Padding(12, 0, 0, 0);
                customPadding2.Padding = new Padding(12, 0, 0, 0);
                customPadding3.Padding = new Padding(12, 0, 0, 0);

                DataGridViewColumn col1 = dgvShortcuts.Columns[0];
                DataGridViewColumn col2 = dgvShortcuts.Columns[1];
                DataGridViewColumn col3 = dgvShortcuts.Columns[2];
                col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                col1.DefaultCellStyle = customPadding1;
                col1.Width = Graphic.ScaleBy(Scaling, 128);
                col1.MinimumWidth = Graphic.ScaleBy(Scaling, 128);
                col1.HeaderText = StringResources.Dialogs.KeyFinder[3];

                // The action column takes the leftover width, while the key and genre columns size
                // to their cell content; all three keep a scaled minimum width of 128.
                col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                col2.DefaultCellStyle = customPadding2;
                col2.FillWeight = 100f;
                col2.HeaderText = StringResources.Dialogs.KeyFinder[4];
                col2.MinimumWidth = Graphic.ScaleBy(Scaling, 128);

                col3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                col3.DefaultCellStyle = customPadding3;
                col3.FillWeight = 100f;
                col3.HeaderText = StringResources.Dialogs.KeyFinder[5];
                col3.MinimumWidth = Graphic.ScaleBy(Scaling, 128);

                // Marks the first column as sorted ascending before any header click.
                this.dgvShortcuts.Columns[0].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            this.dgvShortcuts.ResumeLayout();
        }
        /// <summary>
        /// Mouse capture is released before the system command is sent, so the window does not keep
        /// capturing input from this press.
        /// </summary>
        private void KeyboardShortcutFinder_MouseDown(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                Interop.PInvoke.ReleaseCapture();
                Interop.PInvoke.SendMessage(this.Handle, (uint)Interop.WM.SYSCOMMAND, (IntPtr)0xF012, IntPtr.Zero);
            }
        }
        /// <summary>
        /// Saves bounds under the same key the constructor reads.
        /// </summary>
        private void KeyboardShortcutFinder_FormClosing(object sender, FormClosingEventArgs e) {
            WindowUtil.SetFormStartBounds(this, "KeyFinderBounds");
        }

        private void buttonClose_Click(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// A press counts when it falls outside every column (ColumnIndex -1) or on a data row
        /// (RowIndex not -1); a header cell has RowIndex -1 and a real column, so header clicks are
        /// left to sort.
        /// </summary>
        private void dgvShortcuts_MouseDown(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                DataGridView.HitTestInfo hitTest = dgvShortcuts.HitTest(e.X, e.Y);
                if(hitTest.ColumnIndex == -1 || hitTest.RowIndex != -1) {
                    Interop.PInvoke.ReleaseCapture();
                    Interop.PInvoke.SendMessage(this.Handle, (uint)Interop.WM.SYSCOMMAND, (IntPtr)0xF012, IntPtr.Zero);
                }
            }
        }
        /// <summary>
        /// u and t are the two columns other than the clicked one, whose glyphs get cleared;
        /// clicking column 2 gives u=0, t=1, and column 0 falls to the default u=1, t=2.
        /// </summary>
        private void dgvShortcuts_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            int u;
            int t;
            switch(e.ColumnIndex) {
                case 1: u = 0; t = 2; break;
                case 2: u = 0; t = 1; break;
                default: u = 1; t = 2; break;
            }
            // A true result from SetSort selects the ascending glyph below.
            bool t3 = ComparableObject<KeyFinderData>.SetSort(e.ColumnIndex);
            // A filtered view is a separate list, so both it and lstSource are re-sorted; when the
            // grid shows lstSource itself it is sorted only once.
            lstSource.Sort();
            List<KeyFinderData> shown = dgvShortcuts.DataSource as List<KeyFinderData>;
            if(shown != null && shown != lstSource) {
                shown.Sort();
            }
            dgvShortcuts.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = t3 ? SortOrder.Ascending : SortOrder.Descending;
            dgvShortcuts.Columns[u].HeaderCell.SortGlyphDirection = SortOrder.None;
            dgvShortcuts.Columns[t].HeaderCell.SortGlyphDirection = SortOrder.None;
            // Sorting a List<T> in place raises no change notification, so the grid is repainted
            // explicitly.
            dgvShortcuts.Refresh();
        }
        /// <summary>
        /// Runs after every rebind, so the title count follows the current filter.
        /// </summary>
        private void dgvShortcuts_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e) {
            this.Text = StringResources.Dialogs.KeyFinder[6] + " : " + StringResources.PluralizeWithFormat(StringResources.Dialogs.KeyFinder[7], dgvShortcuts.Rows.Count);
        }
        private void dgvShortcuts_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyData == Keys.Escape) {
                this.Close();
                return;
            }
            // Only key data different from the last KeyDown triggers a refilter; repeated KeyDown
            // events with the same data are skipped.
            if(keyPrevious != e.KeyData) {
                keyPrevious = e.KeyData;
                Keys modKey = ModifierKeys;
                Keys key = e.KeyCode;
                // A lone Shift, Ctrl or Alt press is treated as no key, so rows are matched on
                // held modifiers only.
                if(key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu) {
                    key = Keys.None;
                }
                dgvShortcuts.DataSource = lstSource.FindAll(delegate(KeyFinderData d) {
                    // With a key, a row needs the same key code and every held modifier: holding
                    // Ctrl with S matches both Ctrl+S and Ctrl+Shift+S; with no key, holding Ctrl
                    // matches every row containing Ctrl.
                    return key != Keys.None ? (d.Keys & Keys.KeyCode) == key && d.Keys.HasFlag(modKey) : d.Keys.HasFlag(modKey);
                });
            }
            else {
                if(keyPrevious == Keys.ShiftKey || keyPrevious == Keys.ControlKey || keyPrevious == Keys.Menu) {
                    keyPrevious = Keys.None;
                }
            }
        }
        /// <summary>
        /// Release of any key refilters on the modifiers still held.
        /// </summary>
        private void dgvShortcuts_KeyUp(object sender, KeyEventArgs e) {
            Notify_KeyUp();
        }

        /// <summary>
        /// Case-insensitive substring search over Action and Genre; empty text rebinds the full
        /// list.
        /// </summary>
        private void textBoxSearch_TextChanged(object sender, EventArgs e) {
            if(textBoxSearch.Text.Length > 0) {
                dgvShortcuts.DataSource = lstSource.FindAll(delegate(KeyFinderData d) {
                    return d.Action.IndexOf(textBoxSearch.Text, StringComparison.OrdinalIgnoreCase) != -1 || d.Genre.IndexOf(textBoxSearch.Text, StringComparison.OrdinalIgnoreCase) != -1;
                });
            }
            else {
                dgvShortcuts.DataSource = lstSource;
            }
        }
        /// <summary>
        /// Character code 0x1b empties the box; that fires TextChanged, which rebinds the full
        /// list, and Handled stops further processing.
        /// </summary>
        private void textBoxSearch_KeyPress(object sender, KeyPressEventArgs e) {
            if(e.KeyChar == 0x1b) {
                textBoxSearch.Clear();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only posts and returns; the form is not touched on the calling thread.
        /// </summary>
        public static void ShowFinder() {
            Interop.PInvoke.PostMessage(MessageListenerWindow.WindowHandle, (uint)Interop.WM.QTUSER_KBF_SHOW, IntPtr.Zero, IntPtr.Zero);
        }
        public static void RefreshSource() {
            Interop.PInvoke.PostMessage(MessageListenerWindow.WindowHandle, (uint)Interop.WM.QTUSER_REFRESHKBFSOURCE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Topmost is set with NOACTIVATE before Show, so the finder appears above other windows
        /// without taking focus.
        /// </summary>
        public void ShowCore() {
            Interop.PInvoke.SetWindowPos(this.Handle, Interop.W32.HWND_TOPMOST, 0, 0, 0, 0, Interop.SWP.NOSIZE | Interop.SWP.NOMOVE | Interop.SWP.NOACTIVATE);
            this.Show();
        }
        /// <summary>
        /// With a key code, a row matches when its key code equals key and it contains the held
        /// modifiers, or when it equals key plus those modifiers exactly; with only modifier bits,
        /// rows containing all of them match.
        /// </summary>
        public void Notify_KeyDown(Keys key) {
            if(lstSource != null) {
                if((key & Keys.KeyCode) != Keys.None) {
                    dgvShortcuts.DataSource = lstSource.FindAll(delegate(KeyFinderData d) {
                        return ((d.Keys & Keys.KeyCode) == key && d.Keys.HasFlag(ModifierKeys)) || d.Keys == (key | ModifierKeys);
                    });
                }
                else {
                    dgvShortcuts.DataSource = lstSource.FindAll(delegate(KeyFinderData d) {
                        return d.Keys.HasFlag(key);
                    });
                }
            }
        }
        /// <summary>
        /// No modifiers held shows the full list; otherwise rows containing every held modifier
        /// bit. keyPrevious is cleared so the next KeyDown refilters even for the same key.
        /// </summary>
        public void Notify_KeyUp() {
            if(lstSource != null) {
                Keys modKey = ModifierKeys;
                if(modKey == Keys.None) {
                    dgvShortcuts.DataSource = lstSource;
                }
                else {
                    dgvShortcuts.DataSource = lstSource.FindAll(delegate(KeyFinderData d) {
                        return (d.Keys & modKey) == modKey;
                    });
                }
                keyPrevious = Keys.None;
            }
        }
        /// <summary>
        /// Rebuilds from current configuration and binds the full list, replacing any key filter or
        /// search result that was shown.
        /// </summary>
        public void RefreshSourceCore() {
            lstSource = CreateDataSource();
            lstSource.Sort();
            dgvShortcuts.DataSource = lstSource;
        }

        /// <summary>
        /// Entries are added in the order built-in, group, app launcher, plugin, command button;
        /// the caller sorts them. Every key value has the AllowRepeatMask bits cleared before it is
        /// cast to Keys.
        /// </summary>
        public static List<KeyFinderData> CreateDataSource() {
            List<KeyFinderData> lst = new List<KeyFinderData>();
            for(int i = 0; i < Config.ShortcutKeys.Length; i++) {
                // Built-in entries appear only when enabled; the name at the same index in
                // ShortcutKeyName labels them, with an empty genre.
                if(KeyShortcuts.Enabled(Config.ShortcutKeys[i])) {
                    lst.Add(new KeyFinderData((Keys)(Config.ShortcutKeys[i] & ~(int)KeyShortcuts.AllowRepeatMask), StringResources.Global.ShortcutKeyName[i], string.Empty));
                }
            }

            // Groups
            foreach(KeyboardShortcutItem kbsi in KeyboardShortcutManager.Get(KeyboardShortcutType.Group)) {
                lst.Add(new KeyFinderData((Keys)(kbsi.Value & ~(int)KeyShortcuts.AllowRepeatMask), kbsi.GroupItemInfo.Name, StringResources.Dialogs.KeyFinder[0]));
            }

            // App Launcher
            foreach(KeyboardShortcutItem kbsi in KeyboardShortcutManager.Get(KeyboardShortcutType.AppLauncher)) {
                string text;
                MenuItemArguments mia = kbsi.MenuItemArguments;
                // Falls back to the file name when the display name is null or empty.
                if(string.IsNullOrEmpty(mia.DisplayName)) {
                    text = PathString.GetFileName(mia.Path);
                }
                else {
                    text = mia.DisplayName;
                }
                KeyFinderData d = new KeyFinderData((Keys)(kbsi.Value & ~(int)KeyShortcuts.AllowRepeatMask), text, StringResources.Dialogs.KeyFinder[1]);
                // Path holds the quoted path, plus ", " and the argument when one exists, e.g.
                // path C:\a.exe with argument -x gives "C:\a.exe", -x in quotes around the path
                // only.
                d.Path = "\"" + mia.Path + "\"" + (string.IsNullOrEmpty(mia.Argument) ? string.Empty : ", " + mia.Argument);
                lst.Add(d);
            }

            // Plugin
            var dic1 = new Dictionary<string, string[]>();
            var dic2 = new Dictionary<string, PluginInformation>();
            foreach(PluginInformation pi in PluginManager.PluginInformations) {
                string[] keyActions = pi.ShortcutKeyActions;
                if(keyActions != null) {
                    dic1[pi.PluginID] = keyActions;
                    dic2[pi.PluginID] = pi;
                }
            }
            foreach(KeyboardShortcutItem kbsi in KeyboardShortcutManager.Get(KeyboardShortcutType.Plugin)) {
                string[] keyActions;
                // A shortcut is skipped when its plugin has no mapped action list or Index is past
                // its end, e.g. Index 3 with three actions.
                if(dic1.TryGetValue(kbsi.PluginID, out keyActions) && keyActions.Length > kbsi.Index) {
                    string pName = string.Empty;
                    PluginInformation info;
                    if(dic2.TryGetValue(kbsi.PluginID, out info)) {
                        pName = info.Name;
                    }
                    lst.Add(new KeyFinderData((Keys)(kbsi.Value & ~(int)KeyShortcuts.AllowRepeatMask), keyActions[kbsi.Index], pName + " - " + StringResources.Dialogs.KeyFinder[2]));
                }
            }

            // Command Button
            foreach(KeyboardShortcutItem kbsi in KeyboardShortcutManager.Get(KeyboardShortcutType.CommandButton)) {
                string name = kbsi.CommandButtonInfo.DisplayText;
                PluginInformation info;
                // Only plugin-type command buttons with empty display text take the plugin name,
                // and only when the plugin lookup succeeds.
                if(kbsi.CommandButtonInfo.Type == CommandType.PlugIn && string.IsNullOrEmpty(name) && PluginManager.TryGetPluginInformation(kbsi.CommandButtonInfo.PluginID, out info)) {
                    name = info.Name;
                }
                lst.Add(new KeyFinderData((Keys)(kbsi.Value & ~(int)KeyShortcuts.AllowRepeatMask), name, StringResources.Dialogs.KeyFinder[8]));
            }

            return lst;
        }

        /// <summary>
        /// Sortable row; sort index 1 compares Action, 2 compares Genre, and any other index
        /// compares Keys, matching the grid's column order, with ascending used as a multiplier on
        /// the comparison result.
        /// </summary>
        internal sealed class KeyFinderData : ComparableObject<KeyFinderData> {
            public string Path;
            public KeyFinderData(Keys key, string action, string genre) {
                this.action = action;
                this.key = key;
                this.genre = genre;
            }

            public Keys Keys {
                get { return key; }
            }
            public string Action {
                get { return action; }
            }
            public string Genre {
                get { return genre; }
            }

            protected override int CompareCore(KeyFinderData other, int currentSort, int ascending) {
                switch(currentSort) {
                    case 1: return action.CompareTo(other.action) * ascending;
                    case 2: return genre.CompareTo(other.genre) * ascending;
                    default: return key.CompareTo(other.key) * ascending;
                }
            }

            private string action, genre;
            private Keys key;
        }
    }
}
