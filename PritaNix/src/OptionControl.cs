/*
 * Builds the options page frame: a left column of switch buttons with a search box, a title strip,
 * restore-default and help buttons, and stacked content panels held in Items. A switch click
 * passes the switch's position in the switches array to SelectPanel, which shows the panel at that
 * same position in Items, hides the rest, marks that switch active and copies its text and image
 * into the title. Switch and panel positions therefore share one numbering, and the last panel in
 * Items serves as the search results page. Callers learn of changes through the four public
 * events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    [DefaultProperty("SelectedIndex")]
    [DefaultEvent("SelectedIndexChanged")]
    internal sealed class OptionControl : UserControl {
        /// <summary>
        /// Panels in the same order as the switches array; adding to it also parents the panel here
        /// so OnLayout can size it.
        /// </summary>
        private OptionPanelItemCollection collection;
        /// <summary>
        /// Starts at 0, so OnLoad shows the first page unless SelectedIndex was set earlier.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Position in this array is the index used by Localize, GiveFocus, the flag setters and
        /// SelectPanel; it holds all 21 page switches, not the search box or title.
        /// </summary>
        private Switch[] switches;
        private IContainer components;
        private Panel pnlTabs;
        private Switch swtFolderView;
        private Switch swtUserEvent;
        private Switch swtWindow;
        private Switch swtTab;
        private Switch swtGeneral;
        private Switch swtDesktopTool;
        private Switch swtSubFolderMenu;
        private Switch swtPreview;
        private Switch swtKeyShortcuts;
        private Switch swtPlugin;
        private Switch swtApplication;
        private Switch swtGroup;
        private Switch swtAppearance1;
        private Switch swtMiscs;
        private Switch swtSounds;
        /// <summary>
        /// A Switch used only as the page title; the designer disables it, so it takes no clicks.
        /// </summary>
        private Switch lblTitle;
        private Switch swtHistory;
        private Switch swtToolbar;
        private Switch swtDragDrop;
        private Switch swtFolderView2;
        private Switch switchCommands;
        private Button btnRestorePageDefault;
        private Switch swtExtraView;
        private BanneredTextBox tbSearchBox;
        private Button btnHelp;

        public event EventHandler SelectedIndexChanged;
        public event EventHandler RestorePageButtonClick;
        public event EventHandler SearchBoxTextChanged;
        public event EventHandler HelpButtonClick;

        public OptionControl() {
            // Must run first, since the switch fields are null until the designer code creates
            // them.
            InitializeComponent();

            this.collection = new OptionPanelItemCollection(this);

            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);

            // Matches the top-to-bottom designer order, so index 0 is the top switch and 20 the
            // bottom one.
            this.switches = new PritaNix.Switch[] { this.swtGeneral, this.swtHistory, this.swtTab, this.swtWindow,
                this.swtToolbar, this.swtUserEvent, this.swtDragDrop, this.swtFolderView,  this.swtFolderView2, this.swtExtraView,
                this.swtAppearance1, this.swtGroup,this.swtApplication, this.switchCommands, this.swtPlugin, this.swtKeyShortcuts,
                this.swtPreview, this.swtSubFolderMenu, this.swtDesktopTool, this.swtSounds, this.swtMiscs
            };

            if (QEnvironment.RightToLeft) {
                this.tbSearchBox.RightToLeft = RightToLeft.Yes;
            }

            this.UpdatePanelColor();
        }

        public void UpdatePanelColor() {
            // Tab column background is the cached accent colour with its luminosity set to 0.89.
            this.pnlTabs.BackColor = ColorTranslator.FromWin32(ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, 0.89));
        }

        public void UpdateFont(Font font) {
            this.Font = font;
            // Title is a third larger than the body font: a 9pt font gives 12pt.
            this.lblTitle.Font = new Font(Font.FontFamily, Font.SizeInPoints * 12f / 9f);
        }

        /// <summary>
        /// Strip positions follow switch names, not the switches array: swtUserEvent is switches[5]
        /// but takes image 4. Switches not listed here keep their current image.
        /// </summary>
        public void SetImages(ImageStrip imageStrip) {
            swtGeneral.Image = imageStrip[0];
            swtHistory.Image = imageStrip[1];
            swtTab.Image = imageStrip[2];
            swtWindow.Image = imageStrip[3];
            swtUserEvent.Image = imageStrip[4];
            swtAppearance1.Image = imageStrip[5];
            swtGroup.Image = imageStrip[6];
            swtApplication.Image = imageStrip[7];
            swtPlugin.Image = imageStrip[8];
            swtSubFolderMenu.Image = imageStrip[9];
            swtDesktopTool.Image = imageStrip[10];
            swtSounds.Image = imageStrip[11];
            swtKeyShortcuts.Image = imageStrip[12];
            swtPreview.Image = imageStrip[13];
            btnHelp.Image = imageStrip[17];
        }

        [Category("OptionControl"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OptionPanelItemCollection Items {
            get { return collection; }
        }

        [Category("OptionControl"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex {
            get { return selectedIndex; }
            set {
                // Valid range is 0 to Items.Count - 1; SelectPanel raises SelectedIndexChanged
                // only when the value differs.
                if(-1 < value && value < this.collection.Count) {
                    SelectPanel(value);
                }
                else {
                    throw new ArgumentOutOfRangeException("value", value, "this.collection.Count is " + this.collection.Count);
                }
            }
        }
        public void Localize(string[] strRes, string strBtn) {
            // Extra strings beyond the switch count are ignored; a shorter array leaves the later
            // switches' text unchanged.
            for(int a = 0; a < strRes.Length; a++) {
                if(a < switches.Length) {
                    switches[a].Text = strRes[a];
                }
            }
            btnRestorePageDefault.Text = strBtn;
            // The auto-sized button changes width with its text, so it is re-anchored to the right
            // edge with a scaled 8px margin.
            btnRestorePageDefault.Left = Width - btnRestorePageDefault.Width - Graphic.ScaleBy(OptionDialog.WindowScaling, 8);
        }
        public void GiveFocus(int index) {
            // Out-of-range indices are ignored.
            if(0 <= index && index < switches.Length) {
                switches[index].Focus();
            }
        }
        public void SetNewOptionSwitches(int[] indices) {
            // Null means no switch is marked.
            if(indices != null) {
                foreach(int a in indices) {
                    if(0 <= a && a < switches.Length) {
                        switches[a].NewOption = true;
                    }
                }
            }
        }
        /// <summary>
        /// Indices must not be null here; the flag later makes SelectPanel disable the restore
        /// button for those pages.
        /// </summary>
        public void SetRestoreButtonFlag(int[] indices) {
            foreach(int a in indices) {
                if(0 <= a && a < switches.Length) {
                    switches[a].NoRestoreButton = true;
                }
            }
        }

        /// <summary>
        /// Call after the restore button is placed: the help button becomes a square of its height,
        /// 8px to its left.
        /// </summary>
        public void UpdateControlLocations() {
            btnHelp.Size = new Size(btnRestorePageDefault.Height, btnRestorePageDefault.Height);
            btnHelp.Location = new Point(
                btnRestorePageDefault.Left - btnHelp.Width - 8,
                btnRestorePageDefault.Top);
        }

        public string SearchText => tbSearchBox.Text;
        public void ClearSearchText() {
            this.tbSearchBox.Clear();
        }
        /// <summary>
        /// Focus on the box's own button counts as focus in the search box.
        /// </summary>
        public bool SearchTextBoxHasFocus => tbSearchBox.Focused || tbSearchBox.Button.Focused;

        /// <summary>
        /// Shows the last panel in Items and clears every switch's active mark. selectedIndex is
        /// left alone so HideSearchResultPanel can return to it, and no SelectedIndexChanged is
        /// raised.
        /// </summary>
        public void ShowSearchResultPanel() {
            this.SuspendLayout();
            var panelItem = this.collection[collection.Count - 1];
            panelItem.Visible = true;
            panelItem.BringToFront();
            for(int a = 0; a < collection.Count - 1; a++) {
                this.collection[a].Visible = false;
            }
            for(int a = 0; a < this.switches.Length; a++) {
                this.switches[a].Active = false;
            }

            this.lblTitle.Text = this.collection[collection.Count - 1].Text;
            this.lblTitle.SetImageWithoutOwning(Resources_Image.search16);
            this.lblTitle.Refresh();
            this.btnRestorePageDefault.Enabled = false;
            this.ResumeLayout();
        }

        public void HideSearchResultPanel() {
            // selectedIndex is unchanged, so this restores the page without raising
            // SelectedIndexChanged.
            SelectPanel(this.selectedIndex);
        }

        public bool IsSearchPanelActive => this.collection[collection.Count - 1].Visible;

        private void tbSearchBox_TextChanged(object sender, EventArgs e) {
            SearchBoxTextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void tbSearchBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            // Down jumps to the first switch and Up to the last, so arrow keys wrap into the
            // column from either end.
            if(e.KeyData == Keys.Down) {
                this.swtGeneral.Focus();
            }
            else if(e.KeyData == Keys.Up) {
                this.swtMiscs.Focus();
            }
        }

        public IList<Switch> Switches => this.switches;
        public Button HelpButton => this.btnHelp;

        private void SelectPanel(int index) {
            // Compared before storing, so reselecting the current page (as HideSearchResultPanel
            // does) raises no event.
            bool isSelectionChanged = this.selectedIndex != index;
            this.selectedIndex = index;

            this.SuspendLayout();
            // A panel is shown only for an index inside Items; the switch and title updates below
            // index switches directly, so index must also be inside that array.
            if(-1 < index && index < this.collection.Count) {
                var panel = this.collection[index];
                panel.Visible = true;
                panel.BringToFront();
                for(int a = 0; a < this.collection.Count; a++) {
                    if(a != index) {
                        this.collection[a].Visible = false;
                    }
                }
            }
            for(int a = 0; a < this.switches.Length; a++) {
                this.switches[a].Active = a == index;
            }

            this.lblTitle.Text = this.switches[index].Text;
            this.lblTitle.SetImageWithoutOwning(this.switches[index].Image);
            this.lblTitle.Refresh();
            // Pages flagged through SetRestoreButtonFlag get a disabled restore button.
            this.btnRestorePageDefault.Enabled = !this.switches[index].NoRestoreButton;
            this.ResumeLayout();

            // Raised after ResumeLayout so handlers see the new page already in place.
            if(isSelectionChanged) {
                this.SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Area right of the tab column and below the title. With the designer sizes 714x640, a 180
        /// column, a 40 title and bottom padding 1, this is (180, 40, 534, 599), ending at row 639.
        /// </summary>
        private Rectangle ItemBounds {
            get {
                return new Rectangle(
                    this.pnlTabs.Right,
                    this.lblTitle.Bottom,
                    ClientSize.Width - pnlTabs.Width - Padding.Horizontal,
                    ClientSize.Height - lblTitle.Height - Padding.Vertical);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // Draws a one-pixel line on the bottom row; the bottom padding of 1 keeps the panels
            // from ItemBounds off that row.
            e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);
            using(var pen = new Pen(Color.FromArgb(137, 140, 149))) {
                e.Graphics.DrawLine(pen, new Point(0, Height - 1), new Point(Width - 1, Height - 1));
            }
        }

        protected override void OnLoad(EventArgs e) {
            this.lblTitle.Font = new Font(Font.FontFamily, 12f);
            // Applies the stored index before first display so only one panel is visible and the
            // title matches.
            this.SelectPanel(this.selectedIndex);

            base.OnLoad(e);
        }

        protected override void OnLayout(LayoutEventArgs e) {
            base.OnLayout(e);
            // Every page panel gets the same bounds, so they overlap and only the visible one is
            // seen.
            foreach(object obj in this.Controls) {
                if(obj is OptionPanelItem) {
                    OptionPanelItem item = (OptionPanelItem)obj;
                    item.Bounds = this.ItemBounds;
                }
            }
        }

        private void pnlTabs_Paint(object sender, PaintEventArgs e) {
            // Right-edge divider of the tab column, using the shell border colour in night mode.
            using(Pen pen = new Pen(QEnvironment.InNightMode ? ShellColors.Border : Color.FromArgb(204, 217, 234))) {
                e.Graphics.DrawLine(pen, new Point(pnlTabs.Width - 1, 0), new Point(pnlTabs.Width - 1, pnlTabs.Height));
            }
        }

        private void pnlTabs_Click(object sender, EventArgs e) {
            // A click on empty column space moves focus to the selected switch.
            var index = this.selectedIndex;
            if(-1 < index && index < switches.Length) {
                switches[index].Focus();
            }
        }

        private void switches_Click(object sender, EventArgs e) {
            // The clicked switch's position in the array becomes the page index.
            SelectPanel(Array.IndexOf<Object>(this.switches, sender));
        }

        private void btnRestorePageDefault_Click(object sender, EventArgs e) {
            this.RestorePageButtonClick?.Invoke(this, EventArgs.Empty);
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            HelpButtonClick?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) {
            // The title's image is the same object as a switch image or the search16 resource, so
            // it is detached first whether or not disposing is true.
            if (this.lblTitle != null) {
                this.lblTitle.Image = null;
            }
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Switches sit at 26px steps from y=48, each 24px high. Because pnlTabs is added last, it
        /// is docked first and takes the full left height, and lblTitle then spans the top of the
        /// remaining width.
        /// </summary>
        private void InitializeComponent() {
            this.pnlTabs = new Panel();
            this.tbSearchBox = new BanneredTextBox();
            this.swtGeneral = new Switch();
            this.swtHistory = new Switch();
            this.swtTab = new Switch();
            this.swtWindow = new Switch();
            this.swtToolbar = new Switch();
            this.swtUserEvent = new Switch();
            this.swtDragDrop = new Switch();
            this.swtFolderView = new Switch();
            this.swtFolderView2 = new Switch();
            this.swtExtraView = new Switch();
            this.swtAppearance1 = new Switch();
            this.swtGroup = new Switch();
            this.swtApplication = new Switch();
            this.switchCommands = new Switch();
            this.swtPlugin = new Switch();
            this.swtKeyShortcuts = new Switch();
            this.swtPreview = new Switch();
            this.swtSubFolderMenu = new Switch();
            this.swtDesktopTool = new Switch();
            this.swtSounds = new Switch();
            this.swtMiscs = new Switch();
            this.btnRestorePageDefault = new Button();
            this.btnHelp = new Button();
            this.lblTitle = new Switch();
            this.pnlTabs.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlTabs
            //
            this.pnlTabs.AutoScroll = true;
            this.pnlTabs.BackColor = SystemColors.Window;
            this.pnlTabs.Controls.Add(this.tbSearchBox);
            this.pnlTabs.Controls.Add(this.swtGeneral);
            this.pnlTabs.Controls.Add(this.swtHistory);
            this.pnlTabs.Controls.Add(this.swtTab);
            this.pnlTabs.Controls.Add(this.swtWindow);
            this.pnlTabs.Controls.Add(this.swtToolbar);
            this.pnlTabs.Controls.Add(this.swtUserEvent);
            this.pnlTabs.Controls.Add(this.swtDragDrop);
            this.pnlTabs.Controls.Add(this.swtFolderView);
            this.pnlTabs.Controls.Add(this.swtFolderView2);
            this.pnlTabs.Controls.Add(this.swtExtraView);
            this.pnlTabs.Controls.Add(this.swtAppearance1);
            this.pnlTabs.Controls.Add(this.swtGroup);
            this.pnlTabs.Controls.Add(this.swtApplication);
            this.pnlTabs.Controls.Add(this.switchCommands);
            this.pnlTabs.Controls.Add(this.swtPlugin);
            this.pnlTabs.Controls.Add(this.swtKeyShortcuts);
            this.pnlTabs.Controls.Add(this.swtPreview);
            this.pnlTabs.Controls.Add(this.swtSubFolderMenu);
            this.pnlTabs.Controls.Add(this.swtDesktopTool);
            this.pnlTabs.Controls.Add(this.swtSounds);
            this.pnlTabs.Controls.Add(this.swtMiscs);
            this.pnlTabs.Dock = DockStyle.Left;
            this.pnlTabs.Location = new Point(0, 0);
            this.pnlTabs.Margin = new Padding(3, 2, 3, 2);
            this.pnlTabs.Name = "pnlTabs";
            this.pnlTabs.Size = new Size(180, 639);
            this.pnlTabs.TabIndex = 0;
            this.pnlTabs.Click += new EventHandler(this.pnlTabs_Click);
            this.pnlTabs.Paint += new PaintEventHandler(this.pnlTabs_Paint);
            //
            // tbSearchBox
            //
            this.tbSearchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSearchBox.Location = new Point(6, 12);
            this.tbSearchBox.Name = "tbSearchBox";
            this.tbSearchBox.Size = new Size(168, 27);
            this.tbSearchBox.TabIndex = 0;
            this.tbSearchBox.TextChanged += new EventHandler(this.tbSearchBox_TextChanged);
            this.tbSearchBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.tbSearchBox_PreviewKeyDown);
            //
            // swtGeneral
            //
            this.swtGeneral.Active = true;
            this.swtGeneral.BackColor = Color.Transparent;
            this.swtGeneral.Location = new Point(6, 48);
            this.swtGeneral.Name = "swtGeneral";
            this.swtGeneral.Size = new Size(168, 24);
            this.swtGeneral.TabIndex = 1;
            this.swtGeneral.Text = "General 0";
            this.swtGeneral.Click += new EventHandler(this.switches_Click);
            //
            // swtHistory
            //
            this.swtHistory.BackColor = Color.Transparent;
            this.swtHistory.Location = new Point(6, 74);
            this.swtHistory.Name = "swtHistory";
            this.swtHistory.Size = new Size(168, 24);
            this.swtHistory.TabIndex = 2;
            this.swtHistory.Text = "History 1";
            this.swtHistory.Click += new EventHandler(this.switches_Click);
            //
            // swtTab
            //
            this.swtTab.BackColor = Color.Transparent;
            this.swtTab.Location = new Point(6, 100);
            this.swtTab.Name = "swtTab";
            this.swtTab.Size = new Size(168, 24);
            this.swtTab.TabIndex = 3;
            this.swtTab.Text = "Tab 2";
            this.swtTab.Click += new EventHandler(this.switches_Click);
            //
            // swtWindow
            //
            this.swtWindow.BackColor = Color.Transparent;
            this.swtWindow.Location = new Point(6, 126);
            this.swtWindow.Name = "swtWindow";
            this.swtWindow.Size = new Size(168, 24);
            this.swtWindow.TabIndex = 4;
            this.swtWindow.Text = "Window 3";
            this.swtWindow.Click += new EventHandler(this.switches_Click);
            //
            // swtToolbar
            //
            this.swtToolbar.BackColor = Color.Transparent;
            this.swtToolbar.Location = new Point(6, 152);
            this.swtToolbar.Name = "swtToolbar";
            this.swtToolbar.Size = new Size(168, 24);
            this.swtToolbar.TabIndex = 5;
            this.swtToolbar.Text = "Toolbar 4";
            this.swtToolbar.Click += new EventHandler(this.switches_Click);
            //
            // swtUserEvent
            //
            this.swtUserEvent.BackColor = Color.Transparent;
            this.swtUserEvent.Location = new Point(6, 178);
            this.swtUserEvent.Name = "swtUserEvent";
            this.swtUserEvent.Size = new Size(168, 24);
            this.swtUserEvent.TabIndex = 6;
            this.swtUserEvent.Text = "Event 5";
            this.swtUserEvent.Click += new EventHandler(this.switches_Click);
            //
            // swtDragDrop
            //
            this.swtDragDrop.BackColor = Color.Transparent;
            this.swtDragDrop.Location = new Point(6, 204);
            this.swtDragDrop.Name = "swtDragDrop";
            this.swtDragDrop.Size = new Size(168, 24);
            this.swtDragDrop.TabIndex = 7;
            this.swtDragDrop.Text = "DragDrop 6";
            this.swtDragDrop.Click += new EventHandler(this.switches_Click);
            //
            // swtFolderView
            //
            this.swtFolderView.BackColor = Color.Transparent;
            this.swtFolderView.Location = new Point(6, 230);
            this.swtFolderView.Name = "swtFolderView";
            this.swtFolderView.Size = new Size(168, 24);
            this.swtFolderView.TabIndex = 8;
            this.swtFolderView.Text = "Folder view 7";
            this.swtFolderView.Click += new EventHandler(this.switches_Click);
            //
            // swtFolderView2
            //
            this.swtFolderView2.BackColor = Color.Transparent;
            this.swtFolderView2.Location = new Point(6, 256);
            this.swtFolderView2.Name = "swtFolderView2";
            this.swtFolderView2.Size = new Size(168, 24);
            this.swtFolderView2.TabIndex = 9;
            this.swtFolderView2.Text = "Compatible View 8";
            this.swtFolderView2.Click += new EventHandler(this.switches_Click);
            //
            // swtExtraView
            //
            this.swtExtraView.BackColor = Color.Transparent;
            this.swtExtraView.Location = new Point(6, 282);
            this.swtExtraView.Name = "swtExtraView";
            this.swtExtraView.Size = new Size(168, 24);
            this.swtExtraView.TabIndex = 10;
            this.swtExtraView.Text = "Extra Views 9";
            this.swtExtraView.Click += new EventHandler(this.switches_Click);
            //
            // swtAppearance1
            //
            this.swtAppearance1.BackColor = Color.Transparent;
            this.swtAppearance1.Location = new Point(6, 308);
            this.swtAppearance1.Name = "swtAppearance1";
            this.swtAppearance1.Size = new Size(168, 24);
            this.swtAppearance1.TabIndex = 11;
            this.swtAppearance1.Text = "Appearance 10";
            this.swtAppearance1.Click += new EventHandler(this.switches_Click);
            //
            // swtGroup
            //
            this.swtGroup.BackColor = Color.Transparent;
            this.swtGroup.Location = new Point(6, 334);
            this.swtGroup.Name = "swtGroup";
            this.swtGroup.Size = new Size(168, 24);
            this.swtGroup.TabIndex = 12;
            this.swtGroup.Text = "Group 11";
            this.swtGroup.Click += new EventHandler(this.switches_Click);
            //
            // swtApplication
            //
            this.swtApplication.BackColor = Color.Transparent;
            this.swtApplication.Location = new Point(6, 360);
            this.swtApplication.Name = "swtApplication";
            this.swtApplication.Size = new Size(168, 24);
            this.swtApplication.TabIndex = 13;
            this.swtApplication.Text = "App Launcher 12";
            this.swtApplication.Click += new EventHandler(this.switches_Click);
            //
            // switchCommands
            //
            this.switchCommands.BackColor = Color.Transparent;
            this.switchCommands.Location = new Point(6, 386);
            this.switchCommands.Name = "switchCommands";
            this.switchCommands.Size = new Size(168, 24);
            this.switchCommands.TabIndex = 14;
            this.switchCommands.Text = "Commands 13";
            this.switchCommands.Click += new EventHandler(this.switches_Click);
            //
            // swtPlugin
            //
            this.swtPlugin.BackColor = Color.Transparent;
            this.swtPlugin.Location = new Point(6, 412);
            this.swtPlugin.Name = "swtPlugin";
            this.swtPlugin.Size = new Size(168, 24);
            this.swtPlugin.TabIndex = 15;
            this.swtPlugin.Text = "Plugin 14";
            this.swtPlugin.Click += new EventHandler(this.switches_Click);
            //
            // swtKeyShortcuts
            //
            this.swtKeyShortcuts.BackColor = Color.Transparent;
            this.swtKeyShortcuts.Location = new Point(6, 438);
            this.swtKeyShortcuts.Name = "swtKeyShortcuts";
            this.swtKeyShortcuts.Size = new Size(168, 24);
            this.swtKeyShortcuts.TabIndex = 16;
            this.swtKeyShortcuts.Text = "Key shortcuts 15";
            this.swtKeyShortcuts.Click += new EventHandler(this.switches_Click);
            //
            // swtPreview
            //
            this.swtPreview.BackColor = Color.Transparent;
            this.swtPreview.Location = new Point(6, 464);
            this.swtPreview.Name = "swtPreview";
            this.swtPreview.Size = new Size(168, 24);
            this.swtPreview.TabIndex = 17;
            this.swtPreview.Text = "Preview 16";
            this.swtPreview.Click += new EventHandler(this.switches_Click);
            //
            // swtSubFolderMenu
            //
            this.swtSubFolderMenu.BackColor = Color.Transparent;
            this.swtSubFolderMenu.Location = new Point(6, 490);
            this.swtSubFolderMenu.Name = "swtSubFolderMenu";
            this.swtSubFolderMenu.Size = new Size(168, 24);
            this.swtSubFolderMenu.TabIndex = 18;
            this.swtSubFolderMenu.Text = "Sub folder menu 17";
            this.swtSubFolderMenu.Click += new EventHandler(this.switches_Click);
            //
            // swtDesktopTool
            //
            this.swtDesktopTool.BackColor = Color.Transparent;
            this.swtDesktopTool.Location = new Point(6, 516);
            this.swtDesktopTool.Name = "swtDesktopTool";
            this.swtDesktopTool.Size = new Size(168, 24);
            this.swtDesktopTool.TabIndex = 19;
            this.swtDesktopTool.Text = "Desktop tool 18";
            this.swtDesktopTool.Click += new EventHandler(this.switches_Click);
            //
            // swtSounds
            //
            this.swtSounds.BackColor = Color.Transparent;
            this.swtSounds.Location = new Point(6, 542);
            this.swtSounds.Name = "swtSounds";
            this.swtSounds.Size = new Size(168, 24);
            this.swtSounds.TabIndex = 20;
            this.swtSounds.Text = "Sounds 19";
            this.swtSounds.Click += new EventHandler(this.switches_Click);
            //
            // swtMiscs
            //
            this.swtMiscs.BackColor = Color.Transparent;
            this.swtMiscs.Location = new Point(6, 568);
            this.swtMiscs.Name = "swtMiscs";
            this.swtMiscs.Size = new Size(168, 24);
            this.swtMiscs.TabIndex = 21;
            this.swtMiscs.Text = "Miscs 20";
            this.swtMiscs.Click += new EventHandler(this.switches_Click);
            //
            // btnRestorePageDefault
            //
            this.btnRestorePageDefault.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnRestorePageDefault.AutoSize = true;
            this.btnRestorePageDefault.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnRestorePageDefault.Location = new Point(501, 8);
            this.btnRestorePageDefault.Name = "btnRestorePageDefault";
            this.btnRestorePageDefault.Size = new Size(208, 30);
            this.btnRestorePageDefault.TabIndex = 2;
            this.btnRestorePageDefault.Text = "Restore Default on this page";
            this.btnRestorePageDefault.UseVisualStyleBackColor = true;
            this.btnRestorePageDefault.Click += new EventHandler(this.btnRestorePageDefault_Click);
            //
            // btnHelp
            //
            this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnHelp.Location = new Point(518, 8);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(22, 22);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            //
            // lblTitle
            //
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.lblTitle.BackColor = SystemColors.Window;
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Enabled = false;
            this.lblTitle.Location = new Point(180, 0);
            this.lblTitle.Margin = new Padding(3, 2, 3, 2);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new Padding(16, 0, 0, 0);
            this.lblTitle.Size = new Size(534, 40);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "General";
            this.lblTitle.TextImageAlign = ContentAlignment.MiddleLeft;
            //
            // OptionControl
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnRestorePageDefault);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlTabs);
            this.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.Name = "OptionControl";
            this.Padding = new Padding(0, 0, 0, 1);
            this.Size = new Size(714, 640);
            this.pnlTabs.ResumeLayout(false);
            this.pnlTabs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A content page: a double-buffered, auto-scrolling panel anchored on all sides with 8px
        /// padding. The overrides keep TabIndex, Anchor and AutoScroll out of designer
        /// serialization.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public sealed class OptionPanelItem : Panel {

            public OptionPanelItem() {
                SetStyle(
                    ControlStyles.UserPaint |
                    ControlStyles.ResizeRedraw |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.OptimizedDoubleBuffer,
                    true);
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                AutoScroll = true;
                Padding = new Padding(8);
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public new Int32 TabIndex {
                get { return base.TabIndex; }
                set { base.TabIndex = value; }
            }
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom)]
            public override AnchorStyles Anchor {
                get { return base.Anchor; }
                set { base.Anchor = value; }
            }
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public override bool AutoScroll {
                get { return base.AutoScroll; }
                set { base.AutoScroll = value; }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Design", "CA1035:ICollectionImplementationsHaveStronglyTypedMembers")]
        public sealed class OptionPanelItemCollection : List<OptionPanelItem> {
            /// <summary>
            /// Control that receives each added panel as a child.
            /// </summary>
            private OptionControl owner;

            public OptionPanelItemCollection(OptionControl optionControl) {
                owner = optionControl;
            }
            public new OptionPanelItem this[int index] {
                get { return base[index]; }
                set {
                    // Null is rejected. Replacing an entry changes only the list, not
                    // owner.Controls.
                    if(value != null) {
                        base[index] = value;
                    }
                    else {
                        throw new ArgumentException("The value is null or not OptionPanelItem.");
                    }
                }
            }
            public new void Add(OptionPanelItem item) {
                // Parenting the panel first puts it under OnLayout's sizing and lets SelectPanel
                // show or hide it.
                owner.Controls.Add(item);
                base.Add(item);
            }
        }

    }
}
