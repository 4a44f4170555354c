/*
 * A modal dialog that lets the user choose one or more target folders for a copy or move of shell
 * items. ShowDialog shows the source items on the left and fills the right-hand list from open
 * tabs and raw ID lists, with duplicate folders removed. The caller reads SelectedIDLs afterwards.
 * The Browse button can add any other folder to the list. A checkbox selects every item, and a
 * combo box switches the list's view mode and saves the choice in Config. The dialog's bounds are
 * stored under one key when it closes and read back the next time it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed class ChooseTabDialog : DpiAwareForm
    {
        /// <summary>
        /// Flag passed to IShellFolder.CompareIDs when removing duplicates, so that two ID lists
        /// are compared by their canonical identity only.
        /// </summary>
        private const int SHCIDS_CANONICALONLY = 0x10000000;

        /// <summary>
        /// Set while panelTargetFolders_SelectedItemChanged updates chbAll, so that
        /// chbAll_CheckedChanged does not turn that update back into a select-all or select-none.
        /// </summary>
        private bool fNowCheckedChanging;
        /// <summary>
        /// Caption prefix; SetSourceInfo adds the source name or the item count to it to build the
        /// window text.
        /// </summary>
        private string strTitle;
        public event EventHandler<QEventArgs> SelectedItemChanged;
        /// <summary>
        /// Stored only by the effect-taking ShowDialog overload. The folder browser callback uses
        /// it to test whether a folder accepts a drop; otherwise it keeps its default value.
        /// </summary>
        private DragDropEffects effect;
        private IContainer components;
        private TableLayoutPanelEx panelTargetFolders;
        private Button btnCancel;
        private CheckBox chbAll;
        private Panel panelBottom;
        private PictureBox pictureBoxSourceIcon;
        private Label labelSourceInfo;
        private Label labelSourceName;
        private ToolTip toolTip;
        private Button btnPerform;
        private ComboBox cmbView;
        private Button btnBrowseFolder;
        private Panel panelRight;
        private Panel panel1;
        private Panel panel2;

        public ChooseTabDialog()
        {
            this.InitializeComponent();
            this.panelTargetFolders.ParentForm = this;
            this.btnCancel.UseCompatibleTextRendering = this.chbAll.UseCompatibleTextRendering = false;
            this.labelSourceName.UseCompatibleTextRendering = this.labelSourceInfo.UseCompatibleTextRendering = false;
            this.Font = Graphic.CreateDefaultFont();
            this.pictureBoxSourceIcon.Size = new Size(48, 48);
            this.labelSourceName.Font = new Font(this.Font, FontStyle.Bold);
            this.labelSourceInfo.Font = new Font(this.Font.FontFamily, Graphic.GetSmallerFontSize(9f, this.Dpi, 1));
            if (QEnvironment.LaterThan7)
            {
                this.BackColor = SystemColors.Window;
            }
            this.btnCancel.Text = StringResources.Dialogs.Buttons[1];
            this.chbAll.Text = StringResources.Dialogs.CopyMove[7];
            this.btnPerform.Text = StringResources.Dialogs.CopyMove[9];
            this.cmbView.Items.AddRange(new object[]
            {
                StringResources.Dialogs.CopyMove[10],
                StringResources.Dialogs.CopyMove[11]
            });
            // The handler is attached only after the saved index is applied, so restoring the
            // index here does not write Config back.
            this.cmbView.SetSelectedIndexSafe(Config.Get(Scts.ChooseTabDialogView));
            this.cmbView.SelectedIndexChanged += new EventHandler(this.cmbView_SelectedIndexChanged);
            this.btnBrowseFolder.Image = (Image)Graphic.ImageStripCache[Graphic.SelectValueByScaling<ImageStripKey>(this.Scaling, ImageStripKey.FileOperations16, ImageStripKey.FileOperations24)][7];
            this.toolTip.SetToolTip(this.btnBrowseFolder, StringResources.Global.Tooltip[15]);
            TableLayoutPanelEx tableLayoutPanelEx = this.panelTargetFolders;
            int viewMode;
            // The stored value is the index saved by cmbView_SelectedIndexChanged. Here a value of
            // 0 becomes view mode value 1, and any other value becomes 0.
            if (Config.Get(Scts.ChooseTabDialogView) != 0)
            {
                viewMode = 0;
            }
            else
            {
                viewMode = 1;
            }
            tableLayoutPanelEx.ViewMode = (TableLayoutPanelEx.TableViewMode)viewMode;
        }

        /// <summary>
        /// Recomputes the DPI-dependent values the constructor set: icon size scaled from 48x48,
        /// both label fonts, and the browse image taken from the 16 or 24 pixel strip.
        /// </summary>
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            this.pictureBoxSourceIcon.Size = Graphic.ScaleBy(this.Scaling, new Size(48, 48));
            this.labelSourceName.Font = new Font(this.Font, FontStyle.Bold);
            this.labelSourceInfo.Font = new Font(this.Font.FontFamily, Graphic.GetSmallerFontSize(9f, this.Dpi, 1));
            this.btnBrowseFolder.Image = (Image)Graphic.ImageStripCache[Graphic.SelectValueByScaling<ImageStripKey>(this.Scaling, ImageStripKey.FileOperations16, ImageStripKey.FileOperations24)][7];
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks Escape as handled. Setting DialogResult closes the modal dialog
            // as cancelled.
            if (keyData == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (Graphic.IsVisualStyleEnabled)
            {
                try
                {
                    // Paints a header-style band whose width matches the target list and whose
                    // height equals the list's Top. Any failure of the visual-style renderer is
                    // ignored, and the caption text below is still drawn.
                    new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal).DrawBackground(e.Graphics, new Rectangle(this.panelTargetFolders.Left, 0, this.panelTargetFolders.Width, this.panelTargetFolders.Top));
                }
                catch
                {
                }
            }
            TextRenderer.DrawText(e.Graphics, StringResources.Dialogs.CopyMove[8], this.Font, new Rectangle(this.panelTargetFolders.Left + Graphic.ScaleBy(this.Scaling, 8), 0, this.panelTargetFolders.Width, this.panelTargetFolders.Top), SystemColors.WindowText, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Lets the target panel re-lay out its rows once a drag-resize has finished, rather than
        /// on every size step.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            this.panelTargetFolders.OnWindowResized();
        }

        /// <summary>
        /// Keeps the drop effect for the browse callback and derives the caption prefix from it.
        /// For example, Copy gives CopyMove[0].
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, IntPtr pidlFolder, List<IntPtr> lstSourceRelativePidls, List<QTabItem> tabs, List<byte[]> idls, DragDropEffects effect)
        {
            this.effect = effect;
            return this.ShowDialog(owner, pidlFolder, lstSourceRelativePidls, tabs, idls, ChooseTabDialog.MakeTitleTextFromEffect(effect));
        }

        public DialogResult ShowDialog(IWin32Window owner, IntPtr pidlFolder, List<IntPtr> lstSourceRelativePidls, IEnumerable<QTabItem> tabs, IEnumerable<byte[]> idls, string strTitle)
        {
            this.strTitle = strTitle;
            this.SuspendLayout();
            // Centres the dialog only when no saved bounds exist. For example, an owner at X=100
            // with width 800 and a form width of 530 gives x = 100 + 270/2 = 235.
            if (!WindowUtil.GetFormStartBounds(this, "CopyToTabDialogBounds", false))
            {
                Rectangle rectangle;
                if (owner != null)
                {
                    rectangle = Interop.PInvoke.GetWindowRect(owner.Handle);
                }
                else
                {
                    rectangle = Screen.PrimaryScreen.WorkingArea;
                }
                int x = rectangle.X + (rectangle.Width - this.Width) / 2;
                int y = rectangle.Y + (rectangle.Height - this.Height) / 2;
                this.Location = new Point(x, y);
            }
            this.ScaleBeforeHandleIsCreated(this.Location);
            // Runs before CreateItems; the single-item layout sizes the name label from
            // panelTargetFolders.Left.
            this.SetSourceInfo(pidlFolder, lstSourceRelativePidls);
            List<QTabItem> tabs2;
            List<byte[]> idls2;
            // If the desktop folder cannot be obtained, both lists come back null and no items are
            // created. ItemCount then stays 0, so Perform and Select all are disabled.
            ChooseTabDialog.EliminateDuplicateIDLs(tabs, idls, out tabs2, out idls2);
            this.CreateItems(tabs2, idls2, false);
            this.btnPerform.Enabled = (this.chbAll.Enabled = (this.panelTargetFolders.ItemCount > 0));
            this.ResumeLayout();
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Deferred query: the panel's selection is read each time the result is enumerated, not
        /// when the property is read.
        /// </summary>
        public IEnumerable<ItemIDList> SelectedIDLs
        {
            get
            {
                return from tti in this.panelTargetFolders.SelectedItems
                       select (ItemIDList)tti.IDL;
            }
        }

        /// <summary>
        /// Data being dropped. When it is set, the folder browser checks each highlighted folder
        /// against it.
        /// </summary>
        public ComTypes.IDataObject SourceDataObject
        {
            get;
            set;
        }

        /// <summary>
        /// ID lists are processed before tabs, against one shared list of already-kept pidls, so a
        /// tab whose folder equals an earlier ID list is dropped. For example, idls [A, B, A] and
        /// tabs [tab at B, tab at C] give idls [A, B] and tabs [tab at C]. Each list's order is
        /// kept, and a null input yields a null output.
        /// </summary>
        private static void EliminateDuplicateIDLs(IEnumerable<QTabItem> tabs, IEnumerable<byte[]> idls, out List<QTabItem> tabsResult, out List<byte[]> idlsResult)
        {
            tabsResult = null;
            idlsResult = null;
            List<IntPtr> list = new List<IntPtr>();
            IShellFolder shellFolder = null;
            try
            {
                if (Interop.PInvoke.SHGetDesktopFolder(out shellFolder) == 0)
                {
                    if (idls != null)
                    {
                        idlsResult = new List<byte[]>();
                        foreach (byte[] array in idls)
                        {
                            bool fDuplicate = false;
                            IntPtr pidlNew = Interop.ShellMethods.CreateIDL(array);
                            foreach (IntPtr pidl in list)
                            {
                                if (shellFolder.CompareIDs((IntPtr)SHCIDS_CANONICALONLY, pidl, pidlNew) == 0)
                                {
                                    fDuplicate = true;
                                    break;
                                }
                            }
                            // A duplicate's pidl is freed at once. Kept pidls stay in the list for
                            // later comparisons and are released in the finally block.
                            if (fDuplicate)
                            {
                                Marshal.FreeCoTaskMem(pidlNew);
                            }
                            else
                            {
                                idlsResult.Add(array);
                                list.Add(pidlNew);
                            }
                        }
                    }
                    if (tabs != null)
                    {
                        tabsResult = new List<QTabItem>();
                        foreach (QTabItem qtabItem in tabs)
                        {
                            bool fDuplicate = false;
                            IntPtr pidlNew = Interop.ShellMethods.CreateIDL(qtabItem.CurrentIDL);
                            foreach (IntPtr pidl in list)
                            {
                                if (shellFolder.CompareIDs((IntPtr)SHCIDS_CANONICALONLY, pidl, pidlNew) == 0)
                                {
                                    fDuplicate = true;
                                    break;
                                }
                            }
                            if (fDuplicate)
                            {
                                Marshal.FreeCoTaskMem(pidlNew);
                            }
                            else
                            {
                                tabsResult.Add(qtabItem);
                                list.Add(pidlNew);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (shellFolder != null)
                {
                    Marshal.ReleaseComObject(shellFolder);
                }
                list.FreePidls();
            }
        }

        /// <summary>
        /// Only an exact Move or Copy value picks its own string. Combined flags such as Copy|Move,
        /// and None, fall through to the third string.
        /// </summary>
        private static string MakeTitleTextFromEffect(DragDropEffects effect)
        {
            if (effect == DragDropEffects.Move)
            {
                return StringResources.Dialogs.CopyMove[1];
            }
            if (effect == DragDropEffects.Copy)
            {
                return StringResources.Dialogs.CopyMove[0];
            }
            return StringResources.Dialogs.CopyMove[2];
        }

        private void SetSourceInfo(IntPtr pidlCurrent, List<IntPtr> lstSourcePIDLs)
        {
            // Exactly one source item gets its own icon, name and a slow-resolved detail tip. A
            // list with zero or several items takes the second path, which shows a count.
            if (lstSourcePIDLs.Count == 1)
            {
                using (ShellItem shellItem = new ShellItem(pidlCurrent, lstSourcePIDLs[0]))
                {
                    this.pictureBoxSourceIcon.Image = Graphic.GetImage(null, shellItem.IDL, SHIL.EXTRALARGE);
                    this.Text = this.strTitle + shellItem.DisplayName;
                    Size textSize;
                    using (Graphics graphics = this.labelSourceName.CreateGraphics())
                    {
                        // Measures the display name with word wrap at the label's width; the
                        // height is used to size the label below.
                        textSize = TextRenderer.MeasureText(graphics, shellItem.DisplayName, this.labelSourceName.Font, new Size(this.labelSourceName.Width, 0), TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding);
                    }
                    this.labelSourceName.Width = this.panelTargetFolders.Left - Graphic.ScaleBy(this.Scaling, 4);
                    // The height adds 8 scaled pixels to the measured text height. The info label
                    // then starts at the name label's bottom and stretches down to the top of
                    // panelBottom.
                    this.labelSourceName.Height = textSize.Height + Graphic.ScaleBy(this.Scaling, 8);
                    this.labelSourceInfo.Top = this.labelSourceName.Bottom;
                    this.labelSourceInfo.Height = this.panelBottom.Top - this.labelSourceInfo.Top;
                    this.labelSourceName.Text = shellItem.DisplayName;
                    PathData extendedTip = new PathData(null, null, shellItem.IDL, null)
                    {
                        SetTextOnResolved = true
                    };
                    // Reading Handle forces the label's window handle to be created before the
                    // label is passed to GetSlowTip.
                    IntPtr handle = this.labelSourceInfo.Handle;
                    BackgroundThreadInvoker.GetSlowTip(extendedTip, this.labelSourceInfo);
                    this.toolTip.SetToolTip(this.pictureBoxSourceIcon, shellItem.Path);
                    this.toolTip.SetToolTip(this.labelSourceInfo, shellItem.Path);
                    return;
                }
            }
            this.pictureBoxSourceIcon.Image = Graphic.CreateStackIconImage(pidlCurrent, lstSourcePIDLs);
            string text = StringResources.PluralizeWithFormat(StringResources.Global._Global[0], lstSourcePIDLs.Count);
            this.Text = this.strTitle + text;
            this.labelSourceName.Text = text;
            string names = string.Empty;
            string paths = string.Empty;
            // Each name and each path ends with CRLF, so both the label and the tooltip show one
            // entry per line.
            foreach (IntPtr pidl in lstSourcePIDLs)
            {
                using (ShellItem shellItem = new ShellItem(pidlCurrent, pidl))
                {
                    names = names + shellItem.DisplayName + "\r\n";
                    paths = paths + shellItem.Path + "\r\n";
                }
            }
            this.labelSourceInfo.Text = names;
            this.toolTip.SetToolTip(this.pictureBoxSourceIcon, paths);
            this.toolTip.SetToolTip(this.labelSourceInfo, paths);
        }

        /// <summary>
        /// Tabs are added before ID lists, so the list order is all tabs, then all ID lists. When
        /// fSelectAdded is true, the last control is selected and scrolled into view, which is the
        /// item just added by Browse. Otherwise the selection is reset to the first item only.
        /// </summary>
        private void CreateItems(IEnumerable<QTabItem> tabs, IEnumerable<byte[]> idls, bool fSelectAdded = false)
        {
            this.panelTargetFolders.SuspendLayout();
            try
            {
                if (tabs != null)
                {
                    foreach (QTabItem qtabItem in tabs)
                    {
                        TableTabItem tableTabItem = new TableTabItem(qtabItem);
                        this.toolTip.SetToolTip(tableTabItem, tableTabItem.Path);
                        this.panelTargetFolders.AddItem(tableTabItem);
                    }
                }
                if (idls != null)
                {
                    foreach (byte[] idl in idls)
                    {
                        TableTabItem tableTabItem2 = new TableTabItem(idl);
                        this.toolTip.SetToolTip(tableTabItem2, tableTabItem2.Path);
                        this.panelTargetFolders.AddItem(tableTabItem2);
                    }
                }
            }
            finally
            {
                this.panelTargetFolders.ResumeLayout();
            }
            if (this.panelTargetFolders.Controls.Count > 0)
            {
                if (fSelectAdded)
                {
                    // With 3 existing items and 1 new one, ItemCount is 4, so Controls[3] is
                    // selected.
                    TableTabItem tableTabItem3 = (TableTabItem)this.panelTargetFolders.Controls[this.panelTargetFolders.ItemCount - 1];
                    tableTabItem3.Selected = true;
                    this.panelTargetFolders.ScrollControlIntoView(tableTabItem3);
                }
                else
                {
                    this.panelTargetFolders.SelectedIndices = new List<int>
                    {
                        0
                    };
                }
            }
            this.chbAll.Enabled = (this.panelTargetFolders.ItemCount > 0);
        }

        private void panelTargetFolders_SelectedItemChanged(object sender, QEventArgs e)
        {
            // Perform is enabled while at least one item is selected, and chbAll mirrors whether
            // every item is selected.
            IList<TableTabItem> selectedItems = this.panelTargetFolders.SelectedItems;
            this.btnPerform.Enabled = (selectedItems.Count > 0);
            this.fNowCheckedChanging = true;
            this.chbAll.Checked = (selectedItems.Count == this.panelTargetFolders.ItemCount);
            this.fNowCheckedChanging = false;
            // Forwards the change only when exactly one item is selected and the panel's action is
            // Selected; multi-selection changes are not forwarded.
            if (this.SelectedItemChanged != null && selectedItems.Count == 1 && e.Action == TabControlAction.Selected)
            {
                this.SelectedItemChanged(this, new QEventArgs(selectedItems[0].Tab, -1, false, TabControlAction.Selected, false));
            }
        }

        private void tableLayoutPanelEx1_ItemActivated(object sender, QEventArgs e)
        {
            // Activating an item confirms the dialog just as Perform does.
            this.DialogResult = DialogResult.OK;
        }

        private void CopyToTabDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the bounds under the same key that ShowDialog reads them from.
            WindowUtil.SetFormStartBounds(this, "CopyToTabDialogBounds");
        }

        private void panelBottom_Paint(object sender, PaintEventArgs e)
        {
            // The separator line along the top of the bottom panel is drawn only on Windows 7.
            if (!QEnvironment.IsWindows7)
            {
                return;
            }
            e.Graphics.DrawLine(SystemPens.ControlLight, 0, 0, this.panelBottom.Width - 1, 0);
        }

        private void chbAll_CheckedChanged(object sender, EventArgs e)
        {
            // Skips changes made by panelTargetFolders_SelectedItemChanged. Without this guard,
            // deselecting one item would uncheck the box, and the uncheck would then clear the
            // whole selection.
            if (!this.fNowCheckedChanging && this.panelTargetFolders.ItemCount > 0)
            {
                if (this.chbAll.Checked)
                {
                    this.panelTargetFolders.SelectedIndices = Enumerable.Range(0, this.panelTargetFolders.ItemCount).ToList<int>();
                    return;
                }
                this.panelTargetFolders.SelectedIndices = Enumerable.Empty<int>().ToList<int>();
            }
        }

        private void CopyToTabDialog_DoubleClick(object sender, EventArgs e)
        {
        }

        private void cmbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 selects List and any other index selects Bar. After the rows are rebuilt,
            // the view scrolls back to the first item, and the index is saved at once.
            if (this.cmbView.SelectedIndex == 0)
            {
                this.panelTargetFolders.ViewMode = TableLayoutPanelEx.TableViewMode.List;
            }
            else
            {
                this.panelTargetFolders.ViewMode = TableLayoutPanelEx.TableViewMode.Bar;
            }
            this.panelTargetFolders.RefreshRows();
            if (this.panelTargetFolders.ItemCount > 0)
            {
                this.panelTargetFolders.ScrollControlIntoView(this.panelTargetFolders.Controls[0]);
            }
            Config.Set(Scts.ChooseTabDialogView, this.cmbView.SelectedIndex);
            Config.Save();
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialogEx folderBrowserDialog = new FolderBrowserDialogEx())
            {
                folderBrowserDialog.ShowNewFolderButton = true;
                // The callback is installed only when drop data is known. For each highlighted
                // folder, it sends the browser window a message whose last argument is 1 if
                // CanDropTo accepts the folder for the stored effect, and 0 otherwise.
                if (this.SourceDataObject != null)
                {
                    folderBrowserDialog.SelectionChangeCallback = delegate (IntPtr hwnd, IntPtr pidl)
                    {
                        using (ShellItem shellItem = new ShellItem(pidl, false))
                        {
                            bool lParam = Interop.ShellMethods.CanDropTo(this.SourceDataObject, shellItem, this.effect);
                            Interop.PInvoke.SendMessage(hwnd, 1125, 0, lParam ? 1 : 0);
                        }
                    };
                }
                if (DialogResult.OK == folderBrowserDialog.ShowDialog(base.Handle))
                {
                    using (ShellItem shellItem = new ShellItem(folderBrowserDialog.PIDL, true))
                    {
                        if (shellItem.Available)
                        {
                            IShellFolder desktopShellFolder = Interop.ShellMethods.CreateDekstopShellFolder();
                            if (desktopShellFolder != null)
                            {
                                try
                                {
                                    // If the chosen folder is already listed, it is selected and
                                    // scrolled to, and no item is added. The return still runs the
                                    // finally block, which releases the desktop folder.
                                    for (int i = 0; i < this.panelTargetFolders.Controls.Count; i++)
                                    {
                                        TableTabItem tableTabItem = (TableTabItem)this.panelTargetFolders.Controls[i];
                                        using (ShellItem shellItem2 = new ShellItem(tableTabItem.IDL, false))
                                        {
                                            if (Interop.ShellMethods.CompareIDs((IntPtr)shellItem, (IntPtr)shellItem2, desktopShellFolder))
                                            {
                                                tableTabItem.Selected = true;
                                                this.panelTargetFolders.ScrollControlIntoView(tableTabItem);
                                                return;
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (desktopShellFolder != null)
                                    {
                                        Marshal.ReleaseComObject(desktopShellFolder);
                                    }
                                }
                            }
                            // Reached when no listed item matched, or when the desktop folder
                            // could not be created, in which case no comparison is made. The
                            // folder is added as a one-element ID list and selected.
                            this.CreateItems(null, shellItem.IDL.AsArray<byte[]>(), true);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Runs on both the dispose and finalizer paths; only the designer components depend on
            // disposing.
            this.SourceDataObject = null;
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: panel2 docked left holds the source icon and labels. panelRight fills the rest,
        /// with panel1 holding the Browse button across its top and the target list filling the
        /// space below. panelBottom holds the view combo box, Select all, Perform and Cancel.
        /// Perform and Cancel close the dialog with OK and Cancel. AutoScaleMode is None, so the
        /// designer does no automatic scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ChooseTabDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.chbAll = new System.Windows.Forms.CheckBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.cmbView = new System.Windows.Forms.ComboBox();
            this.btnPerform = new System.Windows.Forms.Button();
            this.pictureBoxSourceIcon = new System.Windows.Forms.PictureBox();
            this.labelSourceInfo = new System.Windows.Forms.Label();
            this.labelSourceName = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnBrowseFolder = new System.Windows.Forms.Button();
            this.panelTargetFolders = new PritaNix.TableLayoutPanelEx();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelBottom.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxSourceIcon).BeginInit();
            this.panelRight.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            base.SuspendLayout();
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(423, 24);
            this.btnCancel.Margin = new Padding(4, 5, 4, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(94, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.chbAll.AutoSize = true;
            this.chbAll.Location = new Point(181, 28);
            this.chbAll.Margin = new Padding(4, 5, 4, 5);
            this.chbAll.Name = "chbAll";
            this.chbAll.Size = new Size(91, 24);
            this.chbAll.TabIndex = 3;
            this.chbAll.Text = "Select all";
            this.chbAll.UseVisualStyleBackColor = true;
            this.chbAll.CheckedChanged += new EventHandler(this.chbAll_CheckedChanged);
            this.panelBottom.Controls.Add(this.cmbView);
            this.panelBottom.Controls.Add(this.btnPerform);
            this.panelBottom.Controls.Add(this.chbAll);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 316);
            this.panelBottom.Margin = new Padding(0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(530, 68);
            this.panelBottom.TabIndex = 1;
            this.panelBottom.Paint += new PaintEventHandler(this.panelBottom_Paint);
            this.cmbView.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbView.FormattingEnabled = true;
            this.cmbView.Location = new Point(15, 21);
            this.cmbView.Margin = new Padding(4);
            this.cmbView.Name = "cmbView";
            this.cmbView.Size = new Size(139, 28);
            this.cmbView.TabIndex = 2;
            this.btnPerform.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnPerform.DialogResult = DialogResult.OK;
            this.btnPerform.Location = new Point(321, 24);
            this.btnPerform.Margin = new Padding(4, 5, 4, 5);
            this.btnPerform.Name = "btnPerform";
            this.btnPerform.Size = new Size(94, 30);
            this.btnPerform.TabIndex = 0;
            this.btnPerform.Text = "Perform";
            this.btnPerform.UseVisualStyleBackColor = true;
            this.pictureBoxSourceIcon.Location = new Point(78, 14);
            this.pictureBoxSourceIcon.Margin = new Padding(4, 5, 4, 5);
            this.pictureBoxSourceIcon.Name = "pictureBoxSourceIcon";
            this.pictureBoxSourceIcon.Size = new Size(48, 48);
            this.pictureBoxSourceIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBoxSourceIcon.TabIndex = 5;
            this.pictureBoxSourceIcon.TabStop = false;
            this.labelSourceInfo.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
            this.labelSourceInfo.Location = new Point(27, 125);
            this.labelSourceInfo.Margin = new Padding(4, 0, 4, 0);
            this.labelSourceInfo.Name = "labelSourceInfo";
            this.labelSourceInfo.Size = new Size(150, 173);
            this.labelSourceInfo.TabIndex = 7;
            this.labelSourceName.Location = new Point(27, 89);
            this.labelSourceName.Margin = new Padding(4, 0, 4, 0);
            this.labelSourceName.Name = "labelSourceName";
            this.labelSourceName.Size = new Size(150, 36);
            this.labelSourceName.TabIndex = 8;
            this.labelSourceName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnBrowseFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnBrowseFolder.Location = new Point(225, 4);
            this.btnBrowseFolder.Margin = new Padding(4);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new Size(92, 30);
            this.btnBrowseFolder.TabIndex = 2;
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new EventHandler(this.btnBrowseFolder_Click);
            this.panelTargetFolders.AutoScroll = true;
            this.panelTargetFolders.BackColor = SystemColors.Window;
            this.panelTargetFolders.ColumnCount = 1;
            this.panelTargetFolders.ColumnStyles.Add(new ColumnStyle());
            this.panelTargetFolders.Dock = DockStyle.Fill;
            this.panelTargetFolders.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.panelTargetFolders.Location = new Point(0, 38);
            this.panelTargetFolders.Margin = new Padding(0);
            this.panelTargetFolders.Name = "panelTargetFolders";
            this.panelTargetFolders.Padding = new Padding(0, 0, 9, 10);
            this.panelTargetFolders.ParentForm = null;
            this.panelTargetFolders.RowCount = 1;
            this.panelTargetFolders.RowStyles.Add(new RowStyle());
            this.panelTargetFolders.SelectedIndices = (List<int>)componentResourceManager.GetObject("panelTargetFolders.SelectedIndices");
            this.panelTargetFolders.Size = new Size(330, 278);
            this.panelTargetFolders.TabIndex = 0;
            this.panelTargetFolders.ViewMode = TableLayoutPanelEx.TableViewMode.Bar;
            this.panelTargetFolders.ItemActivated += new EventHandler<QEventArgs>(this.tableLayoutPanelEx1_ItemActivated);
            this.panelTargetFolders.SelectedItemChanged += new EventHandler<QEventArgs>(this.panelTargetFolders_SelectedItemChanged);
            this.panelRight.Controls.Add(this.panelTargetFolders);
            this.panelRight.Controls.Add(this.panel1);
            this.panelRight.Dock = DockStyle.Fill;
            this.panelRight.Location = new Point(200, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(330, 316);
            this.panelRight.TabIndex = 9;
            this.panel1.Controls.Add(this.btnBrowseFolder);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(330, 38);
            this.panel1.TabIndex = 3;
            this.panel2.Controls.Add(this.pictureBoxSourceIcon);
            this.panel2.Controls.Add(this.labelSourceName);
            this.panel2.Controls.Add(this.labelSourceInfo);
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(200, 316);
            this.panel2.TabIndex = 10;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.CancelButton = this.btnCancel;
            base.ClientSize = new Size(530, 384);
            base.Controls.Add(this.panelRight);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.panelBottom);
            this.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ImeMode = ImeMode.Disable;
            this.Margin = new Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(548, 431);
            base.Name = "ChooseTabDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            base.FormClosing += new FormClosingEventHandler(this.CopyToTabDialog_FormClosing);
            base.DoubleClick += new EventHandler(this.CopyToTabDialog_DoubleClick);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            ((ISupportInitialize)this.pictureBoxSourceIcon).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
