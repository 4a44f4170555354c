/*
 * Provides three text box controls. TextBoxWithButton embeds a DPI-scaled clear button at its
 * right edge and keeps text from running under it. FilterBox, built on BanneredTextBox, turns
 * typing into a SearchStart event after a short pause and keeps a saved autocomplete history that
 * Enter adds to and Shift+Delete removes from. FolderLocationTextBox resolves its typed text into
 * a shell item ID list when focus is lost or Enter is pressed, and its optional buddy button opens
 * a folder browser that fills both the text and the ID list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Shows its button only while there is text. Clicking the button clears the text and then
    /// raises ButtonClick.
    /// </summary>
    class TextBoxWithButton : DpiAwareTextBox {
        const int EM_SETMARGINS = 0xD3;
        const int EC_RIGHTMARGIN = 2;

        public TextBoxWithButton() {
            button = new ButtonWOFocusCue() {
                Cursor = Cursors.Default,
                Visible = false,
            };
            button.FlatStyle = FlatStyle.Flat;
            button.Click += (o, e) => OnButtonClick(e);
            this.Controls.Add(button);
        }
        public event EventHandler ButtonClick;
        readonly Button button;
        /// <summary>
        /// Sizing waits for the handle, because both the scaling lookup and the EM_SETMARGINS
        /// message need a window handle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            UpdateButtonSize(DpiManager.GetScalingForWindow(this.Handle));
        }
        /// <summary>
        /// Detaches the button's image before disposing it, so the button no longer points at a
        /// disposed bitmap.
        /// </summary>
        protected override void Dispose(bool disposing) {
            Image image = button.Image;
            button.Image = null;
            image?.Dispose();
            base.Dispose(disposing);
        }
        protected override void OnDpiChanged(int oldDpi, int newDpi) {
            UpdateButtonSize(this.Scaling);
        }
        public Button Button {
            get { return button; }
        }
        /// <summary>
        /// Keeps the button pinned to the right edge of the client area whenever the box is
        /// resized.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            button.Location = new Point(this.ClientSize.Width - button.Width, 0);
        }
        void OnButtonClick(EventArgs e) {
            // Clear fires OnTextChanged, which hides the button before ButtonClick handlers run.
            this.Clear();
            ButtonClick?.Invoke(this, e);
        }
        /// <summary>
        /// Picks one of three button sizes, and the matching close image, from the window's scaling
        /// factor.
        /// </summary>
        void UpdateButtonSize(float scaling) {
            int buttonSize = scaleButtonSize(scaling);
            button.Size = new Size(buttonSize, buttonSize);
            button.Location = new Point(this.ClientSize.Width - button.Width, 1);
            button.Image = Graphic.SelectValueByScaling(scaling,
                Resources_Image.filterBoxClose96,
                Resources_Image.filterBoxClose120,
                Resources_Image.filterBoxClose144);
            // EC_RIGHTMARGIN takes the right margin from the high word of lParam, so the button
            // width is shifted left by 16. For example, a width of 22 gives 22 << 16 = 1441792.
            // This reserves the button's width so that typed text stops before the button.
            PInvoke.SendMessage(this.Handle, EM_SETMARGINS, (IntPtr)EC_RIGHTMARGIN, (IntPtr)(button.Width << 16));
        }
        static int scaleButtonSize(float scaling) {
            return Graphic.SelectValueByScaling(scaling,
                18,
                22,
                27
                );
        }
        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            button.Visible = this.Text.Length > 0;
        }
        /// <summary>
        /// Suppresses the focus rectangle so the embedded button never shows a dotted focus
        /// outline.
        /// </summary>
        class ButtonWOFocusCue : Button {
            protected override bool ShowFocusCues {
                get { return false; }
            }
        }
    }

    /// <summary>
    /// Debounces typing into SearchStart and records searched text in a persisted autocomplete
    /// list. Enter and Escape are handled here instead of being passed on as normal text input.
    /// </summary>
    sealed class FilterBox : BanneredTextBox {
        const int INTERVAL_SEARCHSTART = 250;
        const int INTERVAL_REARRANGE = 300;
        /// <summary>
        /// True only while RefreshText changes the text, so that programmatic updates neither raise
        /// TextChanged nor schedule a search.
        /// </summary>
        bool fSuppressTextChangeEvent;
        IContainer container;
        System.Windows.Forms.Timer timerTextChanged;

        QAutoCompleteSource autoCompleteSource;

        public event EventHandler SearchStart;
        public event EventHandler Escaped;
        public event EventHandler AutoCompleteSourceUpdated;

        /// <summary>
        /// A null argument clears the box instead of assigning text.
        /// </summary>
        public void RefreshText(string str = null) {
            fSuppressTextChangeEvent = true;
            if(str != null)
                this.Text = str;
            else
                this.Clear();
            fSuppressTextChangeEvent = false;
        }

        public void RefreshThemeColors() {
            this.ForeColor = QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText;
            this.BackColor = QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Window;
            if(QEnvironment.InNightMode) { this.BorderStyle = BorderStyle.FixedSingle; } else { this.BorderStyle = BorderStyle.Fixed3D; }
        }

        public FilterBox(IContainer container) {
            this.container = container;
            // A save of the history is forwarded to listeners as AutoCompleteSourceUpdated.
            this.autoCompleteSource = new QAutoCompleteSource("SearchBox", 0);
            this.autoCompleteSource.Saved += this.autoCompleteSource_Saved;
            this.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.AutoCompleteCustomSource = this.autoCompleteSource;
            this.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }

        string searchLocation;

        /// <summary>
        /// The folder the box searches, shown greyed while the box is empty (EM_SETCUEBANNER).
        /// </summary>
        public void SetSearchLocation(string location) {
            // The location is stored so OnHandleCreated can resend it, because the message can
            // only be sent once a handle exists. The unmanaged copy of the string can be freed
            // right away, because SendMessage returns only after the control has handled it.
            searchLocation = location;
            if(this.IsHandleCreated) {
                IntPtr text = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(location ?? string.Empty);
                PInvoke.SendMessage(this.Handle, 0x1501, (IntPtr)1, text);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(text);
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Reapplies a location that was set before the handle was created, or after the handle
            // was recreated.
            if(searchLocation != null) {
                SetSearchLocation(searchLocation);
            }
        }

        public void RefreshAutoCompleteSource() {
            this.autoCompleteSource.Load();
        }

        public void ClearAutoCompleteSource() {
            this.autoCompleteSource.Clear();
        }

        /// <summary>
        /// Enter with text starts a search at once, without waiting for the timer, and adds the
        /// text to the history only if it is not already there. Enter and Escape are marked
        /// handled. Shift+Delete removes the current text from the history and is still passed on
        /// to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if(e.KeyData == Keys.Return) {
                if(this.Text.Length > 0) {
                    this.startSearchCore();
                    if(!this.autoCompleteSource.Contains(this.Text)) {
                        this.autoCompleteSource.Add(this.Text);
                    }
                }
                e.Handled = true;
            }
            else if(e.KeyData == Keys.Escape) {
                this.Escaped?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
            else if(e.KeyData == (Keys.Shift | Keys.Delete)) {
                this.autoCompleteSource.Remove(this.Text);
            }
            base.OnKeyDown(e);
        }

        protected override void OnTextChanged(EventArgs e) {
            if(!fSuppressTextChangeEvent) {
                base.OnTextChanged(e);
                // Text that starts with "/" schedules no search until it has at least three
                // characters and ends with "/". For example, "/", "//" and "/ab" return here,
                // while "/ab/" goes on to the timer.
                if(this.Text.StartsWith("/") && (this.Text.Length < 3 || !this.Text.EndsWith("/"))) {
                    return;
                }
                // The timer is created on first use and added to the container, so it is disposed
                // along with the container.
                if(this.timerTextChanged == null) {
                    this.timerTextChanged = new System.Windows.Forms.Timer(this.container);
                    this.timerTextChanged.Interval = FilterBox.INTERVAL_SEARCHSTART;
                    this.timerTextChanged.Tick += this.timerTextChanged_Tick;
                }
                // Turning the timer off and on again restarts the countdown, so the search fires
                // 250 ms after the last keystroke rather than after the first one.
                this.timerTextChanged.Enabled = false;
                this.timerTextChanged.Enabled = true;
            }
        }

        void timerTextChanged_Tick(object sender, EventArgs e) {
            // Stops the timer so that each pause in typing produces a single search.
            this.timerTextChanged.Enabled = false;
            this.startSearchCore();
        }

        void startSearchCore() {
            this.SearchStart?.Invoke(this, EventArgs.Empty);
        }


        void autoCompleteSource_Saved(object sender, EventArgs e) {
            this.AutoCompleteSourceUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Holds both the typed text and the shell ID list it resolved to. ItemIDList stays null until
    /// validation or the folder browser succeeds.
    /// </summary>
    sealed class FolderLocationTextBox : TextBox {
        Button buddyButton;

        public Button BuddyButton {
            get {
                return this.buddyButton;
            }
            // Unhooks the previous button first, so a replaced button no longer triggers the
            // browser and a button set twice is subscribed only once.
            set {
                if(this.buddyButton != null) {
                    this.buddyButton.Click -= this.buddyButton_Click;
                }
                this.buddyButton = value;
                if(this.buddyButton != null) {
                    this.buddyButton.Click += this.buddyButton_Click;
                }
            }
        }

        public ItemIDList ItemIDList {
            get;
            private set;
        }

        /// <summary>
        /// Emptying the text drops any previously resolved ID list.
        /// </summary>
        protected override void OnTextChanged(EventArgs e) {
            if(this.TextLength == 0) {
                this.ItemIDList = null;
            }
            base.OnTextChanged(e);
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            this.ValidateLocation();
        }

        /// <summary>
        /// Enter validates the text but is still passed to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if(keyData == Keys.Enter) {
                this.ValidateLocation();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Starts by resetting ItemIDList, so text that cannot be resolved leaves the list null. It
        /// first tries a full resolve. If that item is unavailable, it falls back to
        /// ShellItem.SimpleIDLIst on the raw text. Namespace items have their text replaced by the
        /// display name.
        /// </summary>
        void ValidateLocation() {
            this.ItemIDList = null;
            if(this.TextLength > 0) {
                using(ShellItem item = new ShellItem(this.Text, this.Handle, ResolveOption.Silent, 200)) {
                    if(item.Available) {
                        this.ItemIDList = item;
                        if(PathString.IsNamespace(item.Path)) {
                            this.Text = item.DisplayName;
                        }
                    }
                    else {
                        using(ShellItem item2 = ShellItem.SimpleIDLIst(this.Text)) {
                            if(item2.Available) {
                                this.ItemIDList = item2;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing first also nulls ItemIDList through OnTextChanged, which is why the list is
        /// assigned afterwards. The text shows the display name for namespace items and the file
        /// system path otherwise.
        /// </summary>
        public void InitializeLocation(ItemIDList idl) {
            this.Clear();
            this.ItemIDList = idl;
            using(ShellItem item = new ShellItem(this.ItemIDList, false)) {
                if(item.Available) {
                    if(PathString.IsNamespace(item.Path)) {
                        this.Text = item.DisplayName;
                    }
                    else {
                        this.Text = item.Path;
                    }
                }
            }
        }

        /// <summary>
        /// The browser starts at the current item when it is available. Only an OK result with an
        /// available item changes ItemIDList and Text.
        /// </summary>
        void buddyButton_Click(object sender, EventArgs e) {
            using(ShellItem item = new ShellItem(this.ItemIDList, false)) {
                using(FolderBrowserDialogEx dialogEx = new FolderBrowserDialogEx()) {
                    if(item.Available) {
                        dialogEx.InitialFolder = item;
                    }
                    if(DialogResult.OK == dialogEx.ShowDialog(this.Handle)) {
                        using(ShellItem item2 = new ShellItem(dialogEx.PIDL, true)) {
                            if(item2.Available) {
                                this.ItemIDList = item2;
                                if(PathString.IsNamespace(item2.Path)) {
                                    this.Text = item2.DisplayName;
                                }
                                else {
                                    this.Text = item2.Path;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
