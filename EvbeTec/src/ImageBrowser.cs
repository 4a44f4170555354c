/*
 * Lists image files from a Google Drive store, lets the user filter, sort and preview them, save
 * one locally, upload a new one or delete one, and can apply a saved image by writing its path to
 * the registry and messaging a listener window. RefreshList fills lstSource from the server, and
 * lstDisplayed, a filtered and sorted copy, backs the virtual list view by index. Thumbnails load
 * lazily: the first paint of a row starts a download, and the redraw afterwards shows them.
 * Network work runs on background tasks whose continuations touch controls on the UI thread, while
 * the static counter cBusy blocks new refreshes and uploads. The same file description is parsed
 * by IsFileValid and built by MakeDescriptionString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Upload;


namespace EvbeTec
{
    internal partial class ImageBrowser : Form
    {
        /// <summary>
        /// Only these four MIME types pass IsMimeType, so files of any other type on the server are
        /// left out of the list.
        /// </summary>
        private const string MIMETYPE_PNG = "image/png";
        private const string MIMETYPE_JPG = "image/jpeg";
        private const string MIMETYPE_GIF = "image/gif";
        private const string MIMETYPE_BMP = "image/bmp";
        /// <summary>
        /// The type tags are the first ';'-separated field of a file's description; IsFileType
        /// accepts only these six, and ImageTypeFromString and StringFromImageType convert between
        /// them and ImageType.
        /// </summary>
        private const string FILETYPE_BUTTON = "imgBtn";
        private const string FILETYPE_TAB = "imgTab";
        private const string FILETYPE_DESKTOP = "imgDsk";
        private const string FILETYPE_TABCLOSE = "imgTabClose";
        private const string FILETYPE_TABLOCK = "imgTabLock";
        private const string FILETYPE_SINGLE = "imgSingle";
        /// <summary>
        /// Count of ';'-separated fields that MakeDescriptionString writes (type, name, extension,
        /// author, revision, a fixed number, tag, delete key, then four margins); IsFileValid
        /// rejects descriptions with fewer fields.
        /// </summary>
        public const int METADATA_IN_DESCRPTION_COUNT = 12;

        /// <summary>
        /// limit size 256KB
        /// </summary>
        private const int MaxImageSizeInBytes = 262144;

        #region COLUMN INDEX
        /// <summary>
        /// These indexes must match the order in which the designer adds the columns to listView1
        /// and in which ListViewImageItem builds its subitems, because listView1_DrawItem reads
        /// SubItems[i] and picks per-column formatting by these values.
        /// </summary>
        public const int COLUMNINDEX_NAME = 0;
        public const int COLUMNINDEX_TYPE = 1;
        public const int COLUMNINDEX_AUTH = 2;
        public const int COLUMNINDEX_REVS = 3;
        public const int COLUMNINDEX_DATE = 4;
        public const int COLUMNINDEX_SIZE = 5;
        public const int COLUMNINDEX_MRGN = 6;
        #endregion

        /// <summary>
        /// Size of the bitmap CreateThumbnail produces; listView1_DrawItem centres it vertically in
        /// the row and shifts the name text right by THUMBNAIL_WIDTH + 8 pixels. The height also
        /// identifies the command bar strip size in ImageTypeFromImageSize.
        /// </summary>
        private const int THUMBNAIL_WIDTH = 72;
        private const int THUMBNAIL_HEIGHT = 40;

        #region registry key & val name

        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that OnSaved opens for writing; if it does not
        /// exist, OnSaved does nothing.
        /// </summary>
        public const string KEY_USERROOT = "Software\\Zenrabex\\EvbeTec";
        public const string VAL_BB_BUTTONIMAGE = "ButtonImagePath";
        public const string VAL_TAB_IMAGEPATH = "TabImage";
        public const string VAL_TAB_IMGMARGIN = "TabImageSizingMargin";
        public const string VAL_TAB_CLOSEBUTTONIMAGE = "TabCloseButtonImage";
        public const string VAL_TAB_LOCKIMAGE = "TabLockImage";
        public const string VAL_DT_IMGPATH = "DesktopToolImage";
        public const string VAL_DT_IMGMARGIN = "DesktopToolImageSizingMargin";
        /// <summary>
        /// Names the registry value that OnSaved reads through LFMUtil.ReadPtr to get the window
        /// handle it first sends the skin message to.
        /// </summary>
        public const string VAL_MESSAGELISTENERWINDOW = "MessageListenerWindow";
        #endregion registry key & val name

        #region MESSAGE LISTENER WINDOW
        /// <summary>
        /// Caption that enumWndProc_FirstMessageListenerWindow compares against when the stored
        /// handle is zero or its message returns zero.
        /// </summary>
        public const string MessageListenerWindowWINDOWCAPTION = "EvbeTecMessageListenerWindow";
        /// <summary>
        /// WndProc answers this base message itself; the SETSKIN values below are offsets from it
        /// and are sent by OnSaved according to the saved image's type.
        /// </summary>
        private const int MLW_FIRST = 0x8000;
        public const int MLW_SETSKIN_BUTTONBAR = MLW_FIRST + 0x17;
        public const int MLW_SETSKIN_TABBAR = MLW_FIRST + 0x18;
        public const int MLW_SETSKIN_DESKTOPTOOL = MLW_FIRST + 0x19;
        public const int MLW_SETSKIN_TABCLOSE = MLW_FIRST + 0x1F;
        public const int MLW_SETSKIN_TABLOCK = MLW_FIRST + 0x20;
        #endregion MESSAGE LISTENER WINDOW

        /// <summary>
        /// Static and writable so MakeJa can replace them; they fill the filter combo box in
        /// ImageBrowser_Load and the Type column text in ListViewImageItem.
        /// </summary>
        public static string DISPLAYNAME_BUTTON = "Command Bar";
        public static string DISPLAYNAME_TAB = "Tab Bar";
        public static string DISPLAYNAME_DESKTOP = "Desktop Tool";
        public static string DISPLAYNAME_TABCLOSE = "Tab Close Button";
        public static string DISPLAYNAME_TABLOCK = "Tab Lock Icon";
        public static string DISPLAYNAME_SINGLE = "Single icon image";
        private static string MSGSTR_ITEMS = " items.";
        private static string MSGSTR_LOADING = "Loading...";
        private static string MSGSTR_UPLOADING = "Uploading...";
        private static string MSGSTR_DELETING = "Deleting...";
        private static string MSGSTR_CREATTHUMBNAIL = "Now creating thumbnails...";
        private static string MSGSTR_UPLOAD_SUCCESS = "Uploaded successfully.";
        private static string MSGSTR_UPLOAD_FAIL = "Failed to upload.";
        private static string MSGSTR_INVALID_IMAGE = "Invalid image format or size.";
        private static string MSGSTR_DELETE_SUCCSESS = "Deleted successfully.";
        private static string MSGSTR_DELETE_FAIL = "Failed to delete.";
        private static string MSGSTR_DELETE_FAIL_WRONGKEYWORD = "The Keyword does not match the item.";

        /// <summary>
        /// Count of background server operations in progress, shared by every instance because it
        /// is static. RefreshList and Upload refuse to start while it is above zero, and the Server
        /// menu disables Refresh.
        /// </summary>
        private static volatile int cBusy = 0;
        /// <summary>
        /// Created on first need by RefreshList or PrepareForAction and then reused; the
        /// continuations hide it when their work finishes.
        /// </summary>
        private BusyForm busyForm;
        /// <summary>
        /// Every valid file from the last refresh, plus uploads and minus deletions since then;
        /// cmbFilter_SelectedIndexChanged rebuilds the displayed list from it.
        /// </summary>
        private List<ImageFileItem> lstSource = new List<ImageFileItem>();
        /// <summary>
        /// Backs the virtual list view: every item index the list view reports (selection, drawing,
        /// retrieval) is an index into this list, so VirtualListSize must be set to its Count
        /// whenever it changes.
        /// </summary>
        private List<ImageFileItem> lstDisplayed = new List<ImageFileItem>();
        /// <summary>
        /// Index of the row under the mouse, or -1 for none; MouseMove compares against it so
        /// moving within one row does not repaint.
        /// </summary>
        private int indexPreviousHover = -1;
        private ListViewItemComparer listViewSorter = new ListViewItemComparer();
        /// <summary>
        /// Set while code changes the filter selection so cmbFilter_SelectedIndexChanged returns at
        /// once and does not rebuild the lists.
        /// </summary>
        private bool fNowChangingComboBoxByCode;

        #region C'tor d'tor etc
        public ImageBrowser()
        {
            // Designer setup must come first because MakeJa overwrites the texts it assigns.
            InitializeComponent();

            // Matches specific Japanese cultures such as ja-JP, whose parent culture is named
            // "ja".
            if (CultureInfo.CurrentCulture.Parent.Name == "ja")
            {
                MakeJa();
            }
        }

        /// <summary>
        /// ja only
        /// </summary>
        private void MakeJa()
        {
            // conposite
            tsmiServer.Text = "サーバー(&V)";
            // menu items
            tsmiRefresh.Text = tsbRefreh.Text = "リフレッシュ(&R)";
            // Replaces menu, column and status texts with Japanese ones; the designer values stay
            // for every other culture.
            tscApplyNow.Text = "ファイルを保存したらすぐ適用";
            tsmiDownload.Text = "選択されたものをファイルとして保存(&S)...";
            tsmiUpload.Text = "アップロード(&U)...";
            tsmiDelete.Text = "選択されたものを作者として削除(&D)...";
            tsmiHelp.Text = "ヘルプ(&H)";
            tsmiHint.Text = "作者へのヒント...";

            // filed items
            columnName.Text = "名前とサムネール";
            columnType.Text = "種類";
            columnAuthor.Text = "作者";
            columnRev.Text = "リビジョン";
            columnDate.Text = "日付";
            columnFileSize.Text = "ファイルサイズ";
            columnSizingMargin.Text = "サイジング マージン";
            // statusbar
            statusLabelRight.Text = "ダブルクリックでファイルを保存します。";

            // filter combobox items
            DISPLAYNAME_BUTTON = "コマンド バー";
            // These static names are replaced here, before ImageBrowser_Load adds them to the
            // filter combo box, so the combo box and the Type column both show the Japanese text.
            DISPLAYNAME_TAB = "タブ バー";
            DISPLAYNAME_DESKTOP = "デスクトップ ツール";
            DISPLAYNAME_TABCLOSE = "タブの閉じるボタン";
            DISPLAYNAME_TABLOCK = "タブのロックアイコン";
            DISPLAYNAME_SINGLE = "その他のアイコン";

            // message texts
            MSGSTR_ITEMS = " 個のアイテム";
            // Later status and dialog messages read these statics, so the change holds for every
            // instance for the rest of the process.
            MSGSTR_LOADING = "読み込み中...";
            MSGSTR_UPLOADING = "アップロード中...";
            MSGSTR_DELETING = "削除中...";
            MSGSTR_CREATTHUMBNAIL = "サムネール作成中...";
            MSGSTR_UPLOAD_SUCCESS = "アップロードに成功しました。";
            MSGSTR_UPLOAD_FAIL = "アップロードに失敗しました。";
            MSGSTR_INVALID_IMAGE = "画像のフォーマットあるいはサイズが適切ではありません。";
            MSGSTR_DELETE_SUCCSESS = "削除に成功しました。";
            MSGSTR_DELETE_FAIL = "削除に失敗しました。";
            MSGSTR_DELETE_FAIL_WRONGKEYWORD = "入力したキーワードが正しくありません。";
        }

        protected override void WndProc(ref Message m)
        {
            // Replies to the base listener message with Program.CurrentMode as the result and does
            // not pass it to the default handler; every other message goes to the base form.
            if (m.Msg == MLW_FIRST)
            {
                m.Result = (IntPtr)Program.CurrentMode;
                return;
            }
            base.WndProc(ref m);
        }

        private void ImageBrowser_Load(object sender, EventArgs e)
        {
            // An empty rectangle means no bounds were saved, so the designer's CenterScreen start
            // position stays.
            if (Program.config.ImageBrowserBounds != Rectangle.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Bounds = Program.config.ImageBrowserBounds;
            }
            // The form starts with the checkbox state saved in the config, which overrides the
            // designer's checked default.
            tscApplyNow.Checked = Program.config.ApplyImageOnDownload;
            // The combo box items are added here, after the constructor's MakeJa, so the localized
            // names appear. Their order gives the indexes that cmbFilter_SelectedIndexChanged
            // switches on, with index 0 meaning no filter.
            cmbFilter.Items.AddRange(new string[] {
                                    "Filter",
                                    DISPLAYNAME_BUTTON,
                                    DISPLAYNAME_TAB,
                                    DISPLAYNAME_DESKTOP,
                                    DISPLAYNAME_TABCLOSE,
                                    DISPLAYNAME_TABLOCK,
                                    DISPLAYNAME_SINGLE
                                    });
            // Setting the index raises cmbFilter_SelectedIndexChanged while both lists are still
            // empty, so the status shows zero items until RefreshList replaces it.
            cmbFilter.SelectedIndex = 0;
            RefreshList(null, false);
        }

        private void ImageBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A minimized form's Bounds hold the minimized position, so RestoreBounds is saved
            // instead and the form reopens at its normal size.
            if (this.WindowState == FormWindowState.Minimized)
            {
                Program.config.ImageBrowserBounds = this.RestoreBounds;
            }
            else
            {
                Program.config.ImageBrowserBounds = this.Bounds;
            }
            Program.config.ApplyImageOnDownload = tscApplyNow.Checked;
        }
        #endregion C'tor d'tor etc

        #region Controls events

        /// <summary>
        /// In virtual mode the list view asks for each row by index; items are built from
        /// lstDisplayed on demand, and an index outside it gets an empty item instead of an
        /// exception.
        /// </summary>
        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            if (e.Item == null)
            {
                if (e.ItemIndex > -1 && e.ItemIndex < this.lstDisplayed.Count)
                {
                    e.Item = new ListViewImageItem(this.lstDisplayed[e.ItemIndex]);
                }
                else
                {
                    e.Item = new ListViewItem();
                }
            }
        }

        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            // Double-click or Enter on a row saves it, as the status bar hint tells the user.
            SaveAs();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so only the first selected index is used; the preview shows its
            // full bitmap, which stays null until the item's download has finished. With no valid
            // selection the preview is cleared.
            foreach (var i in this.listView1.SelectedIndices)
            {
                int index = (int)i;
                if (index < 0 || index >= this.lstDisplayed.Count) break;
                pictureBox1.Image = this.lstDisplayed[index].Bitmap;
                return;
            }
            pictureBox1.Image = null;
        }

        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The sorter decides the direction for the clicked column; only lstDisplayed is
            // reordered, so a later filter change rebuilds from lstSource in server order. OrderBy
            // and OrderByDescending keep equal keys in their prior order.
            this.listViewSorter.Column = e.Column;
            int colIndex = e.Column;
            SortOrder order = this.listViewSorter.GetSortOrder(colIndex);

            if (order == SortOrder.Ascending)
                this.lstDisplayed = new List<ImageFileItem>(this.lstDisplayed.OrderBy(item => item.GetSortKey(colIndex)));
            else
                this.lstDisplayed = new List<ImageFileItem>(this.lstDisplayed.OrderByDescending(item => item.GetSortKey(colIndex)));

            // A virtual list re-fetches items by index on redraw, so refreshing is enough to show
            // the new order without resetting VirtualListSize.
            this.listView1.Refresh();
        }

        private void listView1_MouseMove(object sender, MouseEventArgs e)
        {
            // Tracks the hovered row so listView1_DrawItem can draw the hover highlight;
            // invalidating only when the index changes avoids repainting on every move within one
            // row.
            var ht = listView1.HitTest(e.Location);
            if (ht.Item != null)
            {
                int index = ht.Item.Index;
                if (indexPreviousHover != index)
                {
                    indexPreviousHover = index;
                    listView1.Invalidate();
                }
            }
            else
            {
                // Off any row, the hover state is cleared and the whole list repainted on each
                // move.
                indexPreviousHover = -1;
                listView1.Invalidate();
            }
        }

        private void listView1_MouseLeave(object sender, EventArgs e)
        {
            // Only repaints if a row was marked as hovered, so leaving an empty area costs
            // nothing.
            if (indexPreviousHover != -1) listView1.Invalidate();
            indexPreviousHover = -1;
        }

        private void listView1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // OwnerDraw is on, so each row is cleared to the window colour before the highlight,
            // separator, thumbnail and texts are drawn over it.
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

            var viewPointItem = listView1.RectangleToScreen(e.Bounds);

            // Hover is tested against the live mouse position rather than indexPreviousHover, so a
            // row repaint reflects where the pointer is now.
            bool mouseIsOver = viewPointItem.Contains(Control.MousePosition);
            var rect0 = e.Bounds;
            // Highlight area: starts 76 pixels in from the row's left edge, past the thumbnail, 6
            // pixels below the top, and is 12 pixels shorter than the row.
            var rect = new Rectangle(rect0.Left + 76, e.Bounds.Top + 6, e.Bounds.Width - 76, e.Bounds.Height - METADATA_IN_DESCRPTION_COUNT);


            #region draw bg

            // Selected rows get the hot selection image; unselected rows get the plain one only
            // while hovered.
            if (this.IndexIsSelected(e.ItemIndex))
            {
                Graphic.DrawImageWithSizingMargin(Resource.MenuSelection_Hot, e.Graphics, new Padding(3), rect);
                if (mouseIsOver)
                {
                    Graphic.DrawImageWithSizingMargin(Resource.MenuSelection_Hot, e.Graphics, new Padding(3), rect);
                }
            }
            else
            {
                if (mouseIsOver)
                {
                    Graphic.DrawImageWithSizingMargin(Resource.MenuSelection, e.Graphics, new Padding(3), rect);
                }
            }

            #endregion

            // Separator under each row, from x = 82 to 82 pixels short of the right edge.
            e.Graphics.DrawLine(Pens.Gainsboro, new Point(82, e.Bounds.Bottom - 1), new Point(e.Bounds.Right - 82, e.Bounds.Bottom - 1));

            // The row index is checked against lstDisplayed because the list may be emptied or
            // shrunk while a paint for the old size is pending.
            if (e.ItemIndex > -1 && e.ItemIndex < this.lstDisplayed.Count)
            {
                // acwidth accumulates column widths so each subitem's rectangle starts where the
                // previous column ended; for widths 291 and 144, the Author column starts at x =
                // 435.
                int acwidth = 0,
                    ncols = this.listView1.Columns.Count;
                for (int i = 0; i < ncols; i++)
                {
                    var item = this.lstDisplayed[e.ItemIndex];
                    var rc = new Rectangle(acwidth, e.Bounds.Top, this.listView1.Columns[i].Width, e.Bounds.Height);
                    var col = SystemColors.WindowText;
                    var tff = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl
                            | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding;

                    // The first paint of a row starts its download and sets the flag first so
                    // later paints do not request again; once the flag is set, the thumbnail is
                    // drawn if it has arrived, centred vertically, e.g. at y = Top + 10 for a
                    // 60-pixel row.
                    if (i == COLUMNINDEX_NAME)
                    {
                        if (!item.ThubnailRetrieving)
                        {
                            item.ThubnailRetrieving = true;
                            this.DownloadForItemAsync(item);
                        }
                        else
                        {
                            if (item.Thumbnail != null)
                                e.Graphics.DrawImage(item.Thumbnail, new Point(rc.X + 2, rc.Y + (e.Bounds.Height - THUMBNAIL_HEIGHT) / 2));
                        }
                        // Name text starts 80 pixels right of the column's left edge, after the
                        // 72-pixel thumbnail and an 8-pixel gap.
                        rc.X += THUMBNAIL_WIDTH + 8;
                        rc.Width -= THUMBNAIL_WIDTH + 8;
                    }
                    else if (i == COLUMNINDEX_MRGN)
                    {
                        // Sizing margins only mean something for Tab and Desktop images; for other
                        // types the margin text is skipped, and since this is the last column,
                        // returning ends the row's drawing.
                        if (!ImageTypeRequiresMarging(item.ImageType)) return;
                        col = SystemColors.GrayText;
                        tff |= TextFormatFlags.HorizontalCenter;
                    }
                    else if (i == COLUMNINDEX_REVS || i == COLUMNINDEX_SIZE)
                    {
                        // Revision and file size are right-aligned like numbers; all other text is
                        // left-aligned and ends with an ellipsis when clipped.
                        tff |= TextFormatFlags.Right;
                    }
                    TextRenderer.DrawText(e.Graphics, e.Item.SubItems[i].Text, this.Font, rc, col, tff);
                    acwidth += this.listView1.Columns[i].Width;
                }
            }
        }

        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Only the rows are custom drawn; the headers keep the system look.
            e.DrawDefault = true;
        }

        private void tsmiServer_DropDownOpening(object sender, EventArgs e)
        {
            // Save and Delete need a selected row, and Refresh is disabled while any background
            // operation runs, matching the guard inside RefreshList.
            this.tsmiDownload.Enabled = this.tsmiDelete.Enabled =
                (this.listView1.SelectedIndices.Count > 0);
            this.tsmiRefresh.Enabled = (cBusy == 0);

        }

        private void tsmiServer_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The drop-down is closed before the action, so it is not left open behind the modal
            // dialogs the actions show.
            this.tsmiServer.DropDown.Close();
            if (e.ClickedItem == tsmiUpload)
            {
                this.Upload();
            }
            else if (e.ClickedItem == tsmiDelete)
            {
                this.Delete();
            }
            else if (e.ClickedItem == tsmiDownload)
            {
                this.SaveAs();
            }
            else if (e.ClickedItem == tsmiRefresh)
            {
                this.RefreshList(null, false);
            }
        }

        private void tsmiHint_Click(object sender, EventArgs e)
        {
            // Modal help window owned by this form.
            new HelpForm().ShowDialog(this);
        }
        private void tsbRefreh_Click(object sender, EventArgs e)
        {
            RefreshList(null, false);
        }

        private void cmbFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the change made by RefreshList's continuation, which has already set both
            // lists itself.
            if (fNowChangingComboBoxByCode) return;
            // BeginUpdate and EndUpdate wrap the list swap so the list view does not repaint
            // against a half-changed list.
            this.listView1.BeginUpdate();
            this.lstDisplayed.Clear();
            // The preview is cleared because the selected index may point to a different item
            // after filtering.
            this.pictureBox1.Image = null;
            switch (cmbFilter.SelectedIndex)
            {
                // Each index maps to the combo box item added at that position in
                // ImageBrowser_Load; 0 copies every source item, so sorting the displayed list
                // does not reorder lstSource.
                case 0:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource);
                    break;
                case 1:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.Button));
                    break;
                case 2:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.Tab));
                    break;
                case 3:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.Desktop));
                    break;
                case 4:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.TabCloseButton));
                    break;
                case 5:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.TabLockIcon));
                    break;
                case 6:
                    this.lstDisplayed = new List<ImageFileItem>(this.lstSource.Where(item => item.ImageType == ImageType.SingleIcon));
                    break;
            }
            // The virtual size must follow the new list, or the list view would ask for indexes
            // past its end.
            this.listView1.VirtualListSize = this.lstDisplayed.Count;
            this.listView1.EndUpdate();
            // With a filter the status shows shown / total, e.g. "3 / 17 items."; without one,
            // only the total.
            if (cmbFilter.SelectedIndex == 0)
            {
                this.statusLabelLeft.Text = this.lstSource.Count + MSGSTR_ITEMS;
            }
            else
            {
                this.statusLabelLeft.Text = this.lstDisplayed.Count + " / " + this.lstSource.Count + MSGSTR_ITEMS;
            }
        }
        #endregion Controls events

        #region Request & Action

        /// <summary>
        /// Reloads the whole list from the server on a background task; idToSelect names a file to
        /// select afterwards, and fUploaded true skips showing the busy window. Refused with a
        /// sound while any background operation is running.
        /// </summary>
        private void RefreshList(string idToSelect, bool fUploaded)
        {
            if (cBusy > 0)
            {
                SystemSounds.Asterisk.Play();
                return;
            }

            // The virtual size is zeroed before the lists are emptied so the list view stops
            // asking for rows while the lists are empty.
            listView1.VirtualListSize = 0;
            lstSource.Clear();
            lstDisplayed.Clear();
            pictureBox1.Image = null;
            this.statusLabelLeft.Text = MSGSTR_LOADING;

            this.Cursor = Cursors.WaitCursor;
            if (this.busyForm == null)
            {
                this.busyForm = new BusyForm();
            }
            if (!fUploaded)
            {
                this.busyForm.Show(this, NetworkAction.Refreshing);
            }

            string msgErr = null;
            // Runs on a thread-pool task. On any failure the message is kept in msgErr and the
            // task returns null, so the continuation sees either a list or null rather than a
            // faulted task.
            Task<List<ImageFileItem>>.Factory.StartNew(() =>
            {
                cBusy++;
                try
                {
                    // Throwing here routes an unavailable service through the same error path as a
                    // failed request, so the user sees the message.
                    if (!DriveServiceUtil.IsServiceAvailable) throw new Exception("Drive service is not available.");

                    var list = new List<ImageFileItem>();
                    foreach (var f in DriveServiceUtil.ListAllFiles(DriveServiceUtil.Service))
                    {
                        // Files whose description, type, size or metadata do not pass IsFileValid
                        // are left out of the list.
                        if (IsFileValid(f))
                            list.Add(new ImageFileItem(f));
                    }
                    return list;
                }
                catch (Exception ex)
                {
                    msgErr = ex.Message;
                }
                finally
                {
                    cBusy--;
                }
                return null;
            }).ContinueWith(t =>
            {
                // On UI thread
                if (listView1.IsDisposed) return;

                // lstSource gets its own copy while lstDisplayed keeps the task's list, so later
                // sorting or filtering of the displayed list leaves the source order intact.
                if (t.Result != null)
                {
                    lstSource = new List<ImageFileItem>(t.Result);
                    lstDisplayed = t.Result;

                    listView1.VirtualListSize = t.Result.Count;
                    // Resets the filter to show everything without running the handler, which
                    // would rebuild the lists again.
                    fNowChangingComboBoxByCode = true;
                    cmbFilter.SelectedIndex = 0;
                    fNowChangingComboBoxByCode = false;
                }
                // Status, cursor and busy window are reset on both success and failure; the
                // continuation runs on the UI thread through the captured synchronization context.
                SetStatusText();
                Cursor = null;
                busyForm.Hide();
                listView1.Focus();
                // Clears the selection and selects the first displayed item whose ID equals
                // idToSelect.
                SelectByID(idToSelect);

                // msgErr was set by the finished task, so it is seen here when the load failed.
                if (msgErr != null)
                {
                    MessageBox.Show("Failed to get file list from server.\r\nThe following is error information:\r\n\r\n" + msgErr, "Failed to upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Picks a local image, checks its size and dimensions, lets the user confirm details in
        /// UploadImageConfirmationForm, then uploads on a background task. Refused with a sound
        /// while any background operation runs.
        /// </summary>
        private void Upload()
        {
            if (cBusy > 0)
            {
                SystemSounds.Asterisk.Play();
                return;
            }
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Image Files (*.bmp;*.jpg;*.gif;*.png)|*.bmp;*.jpg;*.gif;*.png";
                if (DialogResult.OK == ofd.ShowDialog(this))
                {
                    ImageType proposalType, potentialTypes;
                    // ValidatePath gives the proposed type and all types the image's size could
                    // fit; files over 256 KB, unreadable files or unmatched sizes show the invalid
                    // image message.
                    if (ValidatePath(ofd.FileName, out proposalType, out potentialTypes))
                    {
                        // The new item starts with the proposed type and keeps the picked file's
                        // extension, which later sets the MIME type and file title.
                        ImageFileItem item = new ImageFileItem(proposalType);
                        item.OriginalExt = Path.GetExtension(ofd.FileName);

                        using (UploadImageConfirmationForm confirmForm = new UploadImageConfirmationForm(item, potentialTypes))
                        {

                            if (DialogResult.OK == confirmForm.ShowDialog(this))
                            {
                                // Shows the busy window and status before the task starts; both
                                // continuation branches hide them again.
                                this.PrepareForAction(NetworkAction.Uploading);

                                Task<UploadResultBucket>.Factory.StartNew(() =>
                                {
                                    cBusy++;
                                    try
                                    {
                                        // fire Web Create request
                                        var newFile = new Google.Apis.Drive.v2.Data.File();
                                        // Title, description and MIME type are built from the item
                                        // after the confirmation form has had it; MakeMimeString
                                        // throws for an unknown extension, which ends in the catch
                                        // below.
                                        newFile.Title = MakeFileTitle(item, ofd.FileName);
                                        newFile.Description = MakeDescriptionString(item);
                                        newFile.MimeType = MakeMimeString(item.OriginalExt);

                                        byte[] fileContent = System.IO.File.ReadAllBytes(ofd.FileName);
                                        string existingFileId;
                                        // Checks for a file with the same content before sending
                                        // it; a match throws with the existing file's ID so the
                                        // failure branch can select it.
                                        if (DriveServiceUtil.FileExists(fileContent, item.Author, item.DeleteKey, true, out existingFileId)) throw new FileAlreadyExistsException(existingFileId);

                                        using (var ms = new MemoryStream(fileContent))
                                        {
                                            // The bytes are uploaded from a memory stream with the
                                            // metadata; the response body is the file the server
                                            // created, and it must pass IsFileValid to count as a
                                            // success.
                                            var request = DriveServiceUtil.Service.Files.Insert(newFile, ms, newFile.MimeType);
                                            request.Upload();
                                            if (request.ResponseBody != null)
                                            {
                                                // comfirm the completion of uploading
                                                if (IsFileValid(request.ResponseBody))
                                                    return new UploadResultBucket(request.ResponseBody, null);
                                            }
                                        }
                                        // Reached when there is no response body or it is not a
                                        // valid file.
                                        throw new Exception("Unknown error.");
                                    }
                                    catch (Exception ex)
                                    {
                                        // Exceptions are returned inside the result rather than
                                        // thrown, so the continuation can read t.Result without it
                                        // rethrowing.
                                        return new UploadResultBucket(null, ex);
                                    }
                                    finally
                                    {
                                        cBusy--;
                                    }
                                }).ContinueWith(t =>
                                {
                                    // on UI Thread
                                    if (t.Result.File != null)
                                    {
                                        busyForm.Hide();
                                        Cursor = null;

                                        // The server's file is added to both lists as a new item
                                        // and selected at the end of the displayed list, without a
                                        // full refresh.
                                        ImageFileItem addedItem = new ImageFileItem(t.Result.File);

                                        lstSource.Add(addedItem);
                                        lstDisplayed.Add(addedItem);
                                        listView1.VirtualListSize = lstDisplayed.Count;

                                        listView1.SelectedIndices.Clear();
                                        listView1.SelectedIndices.Add(this.lstDisplayed.Count - 1);
                                        listView1.EnsureVisible(this.lstDisplayed.Count - 1);
                                        statusLabelLeft.Text = MSGSTR_UPLOAD_SUCCESS;

                                        // Remembers the author name in the config after the upload
                                        // succeeds.
                                        Program.config.AddAuthor(item.Author);
                                    }
                                    else if (t.Result.Exception != null)
                                    {
                                        busyForm.Hide();
                                        Cursor = null;

                                        statusLabelLeft.Text = MSGSTR_UPLOAD_FAIL;
                                        FileAlreadyExistsException fe = t.Result.Exception as FileAlreadyExistsException;
                                        if (fe != null)
                                        {
                                            MessageBox.Show("Uploading failed.\r\n\r\nThe file you tried to upload already exists.\r\nIf you are the author of the old file, please specify the valid Keyword and Author Name pair in order to overwrite.", "Failed to upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            // The exception's Message is used as the ID of the
                                            // existing file, so the duplicate is selected in the
                                            // list.
                                            SelectByID(fe.Message);
                                        }
                                        else
                                        {
                                            MessageBox.Show("Uploading failed.\r\n\r\nThe following is error information:\r\n" + t.Result.Exception.Message, "Failed to upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(MSGSTR_INVALID_IMAGE, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
        }

        /// <summary>
        /// Fetches an item's full image for its thumbnail and preview. Called from the paint
        /// handler; the network work runs on a task and the results are stored on the item in the
        /// continuation, on the UI thread.
        /// </summary>
        private void DownloadForItemAsync(ImageFileItem item)
        {
            // The status shows the thumbnail message until a download finishes and puts the item
            // count back.
            this.statusLabelLeft.Text = MSGSTR_CREATTHUMBNAIL;
            cBusy++;
            try
            {
                Task<ImageDataBucket>.Factory.StartNew(() =>
                {
                    try
                    {
                        using (var stream = DriveServiceUtil.DownloadFile(item.DownloadURL, DriveServiceUtil.Service))
                        {
                            // The memory stream is not disposed: an image from Image.FromStream
                            // needs its stream to stay open, and the stream is also kept on the
                            // item so SaveAs can write the original bytes.
                            MemoryStream ms = new MemoryStream();
                            stream.CopyTo(ms);
                            ms.Seek(0, SeekOrigin.Begin);

                            Bitmap bmp = Image.FromStream(ms) as Bitmap;
                            return new ImageDataBucket(ms, bmp);
                        }
                    }
                    catch
                    {
                        // A failed download or decode returns null, so the item gets no thumbnail;
                        // its retrieving flag stays set, so drawing does not ask again.
                        return null;
                    }
                }).ContinueWith(t =>
                {
                    // on UI Thread
                    if (t.Result != null)
                    {
                        try
                        {
                            // Bitmap, thumbnail and stream are set together; the stream is rewound
                            // so a later SaveAs copies from the first byte.
                            item.Bitmap = t.Result.Bitmap;
                            item.Thumbnail = CreateThumbnail(item.Bitmap, item.ImageType);
                            item.Stream = t.Result.Stream;
                            item.Stream.Seek(0, SeekOrigin.Begin);
                            // Repaint so the row now draws its thumbnail.
                            this.listView1.Invalidate();
                            this.statusLabelLeft.Text = this.lstDisplayed.Count + MSGSTR_ITEMS;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            finally
            {
                // The counter is raised only while the task is being started, not for the download
                // itself.
                cBusy--;
            }
        }


        /// <summary>
        /// Writes each selected item's downloaded bytes to a file the user picks, then OnSaved may
        /// apply it. Items whose download has not finished have no stream and are skipped without a
        /// message.
        /// </summary>
        private void SaveAs()
        {
            foreach (int displayIndex in listView1.SelectedIndices)
            {
                var item = this.lstDisplayed[displayIndex];

                // The item's extension must be one of the four image extensions before it is used
                // in the dialog filter and file name.
                if (!ItemIsSafeInLocal(item))
                {
                    MessageBox.Show("The file you specified is suspicious.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }

                if (item.Stream != null)
                {
                    using (SaveFileDialog sfd = new SaveFileDialog())
                    {
                        // The filter limits the dialog to the item's own extension, e.g. "Image
                        // file(*.png)|*.png".
                        sfd.Filter = "Image file(*" + item.OriginalExt + ")|*" + item.OriginalExt;
                        sfd.FileName = MakeLocalFileName(item);
                        // Starts in the folder of the last save, when one is recorded.
                        if (!string.IsNullOrEmpty(Program.config.pathImageFolder))
                        {
                            sfd.InitialDirectory = Program.config.pathImageFolder;
                        }

                        if (DialogResult.OK == sfd.ShowDialog(this))
                        {
                            using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                            {
                                // After copying, the stream is rewound so the next save of the
                                // same item writes the whole file again.
                                item.Stream.CopyTo(fs);
                                item.Stream.Seek(0, SeekOrigin.Begin);
                            }

                            OnSaved(sfd.FileName, item);

                            // save location
                            Program.config.pathImageFolder = Path.GetDirectoryName(sfd.FileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes when the upper-cased extension is found in the list string, e.g. ".png" becomes
        /// ".PNG"; a null or empty extension fails.
        /// </summary>
        private static bool ItemIsSafeInLocal(ImageFileItem item)
        {
            return (string.IsNullOrEmpty(item.OriginalExt)) ? false
                : ".BMP.JPG.GIF.PNG".Contains(item.OriginalExt.ToUpperInvariant());
        }

        /// <summary>
        /// Deletes the selected item from the server after the user enters a keyword whose hash
        /// matches the item's stored delete key. Any exception while preparing is swallowed, so
        /// nothing is shown.
        /// </summary>
        private void Delete()
        {
            if (this.listView1.SelectedIndices.Count > 0)
            {
                try
                {
                    // convert dispaly index to source item.
                    ImageFileItem item = this.lstDisplayed[listView1.SelectedIndices[0]];
                    using (DeleteImageForm form = new DeleteImageForm(item))
                    {

                        if (DialogResult.OK == form.ShowDialog(this))
                        {
                            // The keyword is checked locally against the item's delete key before
                            // any server request; a mismatch shows the wrong keyword message.
                            if (KeywordMatchForItem(form.Keyword, item))
                            {
                                this.PrepareForAction(NetworkAction.Deleting);

                                // The server delete runs on a task that returns the exception, or
                                // null on success, so the continuation can tell the cases apart
                                // without a faulted task.
                                Task<Exception>.Factory.StartNew(() =>
                                {
                                    cBusy++;
                                    try
                                    {
                                        DriveServiceUtil.Service.Files.Delete(item.ID).Fetch();
                                    }
                                    catch (Exception ex)
                                    {
                                        return ex;
                                    }
                                    finally
                                    {
                                        cBusy--;
                                    }
                                    return null;
                                }).ContinueWith(t =>
                                {
                                    // UI thread
                                    busyForm.Hide();
                                    Cursor = null;
                                    // On success the item is removed from both lists, and the
                                    // virtual size is updated before the repaint so no row points
                                    // past the end.
                                    if (t.Result == null)
                                    {
                                        // Succeeded 
                                        if (!listView1.IsDisposed)
                                        {
                                            lstDisplayed.Remove(item);
                                            lstSource.Remove(item);
                                            listView1.VirtualListSize = lstDisplayed.Count;
                                            listView1.Invalidate();
                                            statusLabelLeft.Text = MSGSTR_DELETE_SUCCSESS;
                                        }
                                    }
                                    else
                                    {
                                        // Failed
                                        statusLabelLeft.Text = MSGSTR_DELETE_FAIL;
                                        MessageBox.Show(this, "Failed to delete the item.\r\nThe following is error information:\r\n\r\n" + t.Result.Message, "Failed to delete", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                            }
                            else
                            {
                                MessageBox.Show(this, MSGSTR_DELETE_FAIL_WRONGKEYWORD, MSGSTR_DELETE_FAIL, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Hashes the typed keyword with DriveServiceUtil.ComputeKeyHash and compares it to the key
        /// stored with the item; only an exact string match passes.
        /// </summary>
        private static bool KeywordMatchForItem(string keyword, ImageFileItem item)
        {
            return (DriveServiceUtil.ComputeKeyHash(keyword) == item.DeleteKey);
        }





        /// <summary>
        /// Sets the wait cursor, status text and busy window before an upload or delete. The busy
        /// form is created on first use and hidden before Show, so a window already up is shown
        /// again for the new action.
        /// </summary>
        private void PrepareForAction(NetworkAction networkAction)
        {
            this.Cursor = Cursors.WaitCursor;
            if (this.busyForm == null)
            {
                this.busyForm = new BusyForm();
            }
            this.busyForm.Hide();
            switch (networkAction)
            {
                case NetworkAction.Uploading:
                    this.statusLabelLeft.Text = MSGSTR_UPLOADING;
                    break;
                case NetworkAction.Deleting:
                    this.statusLabelLeft.Text = MSGSTR_DELETING;
                    break;
            }
            this.busyForm.Show(this, networkAction);
        }

        /// <summary>
        /// Clears the selection, then selects and scrolls to the first displayed item whose ID
        /// equals the argument; with no match nothing is selected.
        /// </summary>
        private void SelectByID(string idToSelect)
        {
            listView1.SelectedIndices.Clear();
            for (int i = 0; i < this.lstDisplayed.Count; i++)
            {
                if (this.lstDisplayed[i].ID == idToSelect)
                {
                    try
                    {
                        listView1.SelectedIndices.Add(i);
                        listView1.EnsureVisible(i);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Linear scan of the selected indexes; with MultiSelect off there is at most one.
        /// </summary>
        private bool IndexIsSelected(int index)
        {
            foreach (int selIndex in listView1.SelectedIndices)
            {
                if (selIndex == index) return true;
            }
            return false;
        }

        private void SetStatusText()
        {
            // In virtual mode Items.Count is VirtualListSize, so this shows the number of rows on
            // display.
            this.statusLabelLeft.Text = this.listView1.Items.Count + MSGSTR_ITEMS;
        }
        #endregion Request & Action

        #region Utility

        /// <summary>
        /// Returns true when the file is at most 256 KB, loads as a bitmap and its size maps to an
        /// image type. Any exception, such as an unreadable or non-image file, gives false with
        /// both types Invalid.
        /// </summary>
        private bool ValidatePath(string path, out ImageType proposalImageType, out ImageType possibleImageType)
        {
            proposalImageType = ImageType.Invalid;
            possibleImageType = ImageType.Invalid;
            try
            {
                FileInfo fi = new FileInfo(path);
                if (fi.Length > MaxImageSizeInBytes) return false;

                using (Bitmap bitmap = Image.FromFile(path) as Bitmap)
                {
                    proposalImageType = this.ImageTypeFromImageSize(bitmap.Size, out possibleImageType);
                    if (proposalImageType != ImageType.Invalid) return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the preferred type for a pixel size and sets possibleImageType to all types that
        /// size could fit, combined with |. Anything 2 wide or less, or 1 high or less, is Invalid.
        /// </summary>
        private ImageType ImageTypeFromImageSize(Size size, out ImageType possibleImageType)
        {
            possibleImageType = ImageType.Invalid;
            if (size.Width > 2 && size.Height > 1) // No...
            {
                // Command bar strips: 40 high and a multiple of 24 between 432 and 696 wide. For
                // example, 480x40 gives Button, with Desktop also possible.
                if (size.Height == THUMBNAIL_HEIGHT && size.Width > 431 && size.Width < 720 && size.Width % 24 == 0)
                {
                    possibleImageType = ImageType.Button | ImageType.Desktop;
                    return ImageType.Button;
                }
                // legacy 22x32
                if (size.Height == 32 || size.Height == 48 || size.Height == 96 || size.Height == 128 || size.Height == 256)
                {
                    // Wide strips 22 or 21 times their height, e.g. 704x32 or 1056x48, are Button
                    // only; this check comes before the size limit, so such strips may exceed 1024
                    // pixels.
                    if (size.Width == size.Height * 22 || size.Width == size.Height * 21)
                    {
                        possibleImageType = ImageType.Button;
                        return ImageType.Button;
                    }
                }

                // Past the special strips, anything wider than 1024 or taller than 512 is
                // rejected.
                if (size.Width > 1024 || size.Height > 512)
                {
                    possibleImageType = ImageType.Invalid;
                    return ImageType.Invalid;
                }

                // Each rule adds its type to the possible set, but the result keeps the first one
                // matched, in the order Tab, Desktop, TabCloseButton, TabLockIcon, SingleIcon. For
                // 48x48 all five match and Tab is proposed; for 16x16 only TabLockIcon and
                // SingleIcon match and TabLockIcon is proposed.
                var result = ImageType.Invalid;
                if (size.Height % 3 == 0)
                {
                    possibleImageType |= ImageType.Tab;
                    result = ImageType.Tab;
                }

                // Desktop needs an even height of at least 32 and width of at least 16.
                if (size.Height % 2 == 0 && size.Width > 15 && size.Height > 31)
                {
                    possibleImageType |= ImageType.Desktop;
                    if (result == ImageType.Invalid) result = ImageType.Desktop;
                }


                // Close buttons: height a multiple of 4 from 32 to 256, width at most 64.
                if (size.Height % 4 == 0 && size.Width < 65 && size.Height < 257 && size.Height > 31)
                {
                    possibleImageType |= ImageType.TabCloseButton;
                    if (result == ImageType.Invalid) result = ImageType.TabCloseButton;
                }

                // Any size up to 64x64 fits a lock icon.
                if (size.Width < 65 && size.Height < 65)
                {
                    possibleImageType |= ImageType.TabLockIcon;
                    if (result == ImageType.Invalid) result = ImageType.TabLockIcon;
                }

                // Single icons must be square at one of the listed icon sizes.
                if (size.Height == size.Width)
                {
                    if (size.Height == 16 || size.Height == 24 || size.Height == 32 ||
                        size.Height == 48 || size.Height == 96 || size.Height == 128 || size.Height == 256)
                    {
                        possibleImageType |= ImageType.SingleIcon;
                        if (result == ImageType.Invalid) result = ImageType.SingleIcon;
                    }
                }

                // A size no rule matched, e.g. 100x25, falls through to Invalid.
                if (possibleImageType != ImageType.Invalid) return result;
            }
            possibleImageType = ImageType.Invalid;
            return ImageType.Invalid;
        }


        /// <summary>
        /// Server title: a prefix, the first letter of the type name, then name, author, revision
        /// and the original extension. A Button named Blue by "a", revision 2, from x.png, gives
        /// "ImageFile_B_Blue_a_2.png"; Tab, TabCloseButton and TabLockIcon all give "T".
        /// </summary>
        private static string MakeFileTitle(ImageFileItem item, string orginalFileName)
        {
            return "ImageFile_" + item.ImageType.ToString()[0].ToString() + "_" + item.Name + "_" + item.Author + "_"
                               + item.Revision + Path.GetExtension(orginalFileName);
        }

        /// <summary>
        /// Suggested local file name. A Tab named Blue by "a", revision 2, margins 4 on every side
        /// and extension .png gives "TabBar_Blue_a_2_Tab_{4, 4, 4, 4}.png" before
        /// LanguageFileEditor.SanitizeFileSystemName.
        /// </summary>
        private static string MakeLocalFileName(ImageFileItem item)
        {
            string prefix = ImageTypeToFileName(item.ImageType),
                Core = prefix + item.Name + "_" + item.Author + "_" + item.Revision + "_" + item.ImageType;
            if (item.ImageType == ImageType.Desktop || item.ImageType == ImageType.Tab)
            {
                Core += "_{" + item.SizingMargin.Left + ", " + item.SizingMargin.Top + ", "
                     + item.SizingMargin.Right + ", " + item.SizingMargin.Bottom + "}";
            }
            return LanguageFileEditor.SanitizeFileSystemName(Core + item.OriginalExt);
        }

        /// <summary>
        /// Prefix for local file names; an unlisted type gives an empty prefix.
        /// </summary>
        private static string ImageTypeToFileName(ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.Button:
                    return "ButtonBar_";
                case ImageType.Tab:
                    return "TabBar_";
                case ImageType.Desktop:
                    return "DesktopTool_";
                case ImageType.TabCloseButton:
                    return "CloseButton_";
                case ImageType.TabLockIcon:
                    return "LockIcon_";
                case ImageType.SingleIcon:
                    return "Image_";
            }
            return String.Empty;
        }

        /// <summary>
        /// Builds a 72x40 thumbnail. Button strips show their top-left 72x40 region with the right
        /// 18 pixels faded to the window colour; other images are scaled to fit within 68x36 and
        /// centred.
        /// </summary>
        private Bitmap CreateThumbnail(Bitmap bmp, ImageType imageType)
        {
            Bitmap thumbnail = new Bitmap(THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT);
            using (Graphics gra = Graphics.FromImage(thumbnail))
            {
                if (imageType == ImageType.Button)
                {
                    // Source region is at most 72x40 taken from the strip's left end, so a wide
                    // strip shows its first part at full size.
                    gra.DrawImage(bmp, new Rectangle(0, 0, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT), new Rectangle(0, 0,
                        Math.Min(THUMBNAIL_WIDTH, bmp.Width), Math.Min(THUMBNAIL_HEIGHT, bmp.Height)), GraphicsUnit.Pixel);
                    using (LinearGradientBrush br =
                        new LinearGradientBrush(new Rectangle(0, 0, 18, THUMBNAIL_HEIGHT), Color.Transparent, SystemColors.Window, LinearGradientMode.Horizontal))
                    {
                        gra.FillRectangle(br, new Rectangle(THUMBNAIL_WIDTH - 17, 0, 18, THUMBNAIL_HEIGHT));
                    }
                }
                else
                {
                    // make margin so as not to look zoomed
                    double asptr = (double)bmp.Height / (double)bmp.Width;
                    int width, height;
                    if (asptr > 1.0)
                    {
                        height = Math.Min(THUMBNAIL_HEIGHT - 4, bmp.Height);
                        width = (int)((double)height / asptr);
                    }
                    else
                    {
                        width = Math.Min(THUMBNAIL_WIDTH - 4, bmp.Width);
                        height = (int)((double)width * asptr);
                    }
                    gra.DrawImage(bmp, new Rectangle((THUMBNAIL_WIDTH - width) / 2, (THUMBNAIL_HEIGHT - height) / 2, width, height));
                }
            }
            return thumbnail;
        }

        /// <summary>
        /// A server file is listed only if its description is not blank, its MIME type is one of
        /// the four images, its size parses and is at most 256 KB, its description has at least 12
        /// ';'-separated fields and the first is a known type tag. Also checks the file returned by
        /// an upload.
        /// </summary>
        public static bool IsFileValid(Google.Apis.Drive.v2.Data.File file)
        {
            var desc = file.Description;
            if (!String.IsNullOrWhiteSpace(desc))
            {
                if (IsMimeType(file.MimeType))
                {
                    long size;
                    // A missing or non-numeric size rejects the file rather than throwing.
                    if (!long.TryParse(file.FileSize, out size)) return false;
                    if (size > MaxImageSizeInBytes) return false;

                    var cat = desc.Split(new char[] { ';' });
                    // For example, a description with 12 fields, as MakeDescriptionString writes,
                    // passes, but one with 11 fails.
                    if (cat.Length > METADATA_IN_DESCRPTION_COUNT - 1)
                    {
                        return IsFileType(cat[0]);
                    }
                }
            }
            return false;
        }
        private static bool IsFileType(string str)
        {
            return (str == FILETYPE_BUTTON) || (str == FILETYPE_TAB) || (str == FILETYPE_DESKTOP)
                || (str == FILETYPE_TABCLOSE || str == FILETYPE_TABLOCK)
                || (str == FILETYPE_SINGLE);
        }

        private static bool IsMimeType(string str)
        {
            return (str == MIMETYPE_BMP || str == MIMETYPE_GIF || str == MIMETYPE_JPG || str == MIMETYPE_PNG);
        }

        /// <summary>
        /// Turns a description type tag into ImageType; any other string gives Invalid.
        /// </summary>
        public static ImageType ImageTypeFromString(string str)
        {
            switch (str)
            {
                case FILETYPE_BUTTON:
                    return ImageType.Button;
                case FILETYPE_TAB:
                    return ImageType.Tab;
                case FILETYPE_DESKTOP:
                    return ImageType.Desktop;
                case FILETYPE_TABCLOSE:
                    return ImageType.TabCloseButton;
                case FILETYPE_TABLOCK:
                    return ImageType.TabLockIcon;
                case FILETYPE_SINGLE:
                    return ImageType.SingleIcon;
            }
            return ImageType.Invalid;
        }
        /// <summary>
        /// Inverse of ImageTypeFromString, used to write the first description field; unlisted
        /// types give a tag IsFileType rejects.
        /// </summary>
        private static string StringFromImageType(ImageType type)
        {
            switch (type)
            {
                case ImageType.Button:
                    return FILETYPE_BUTTON;
                case ImageType.Tab:
                    return FILETYPE_TAB;
                case ImageType.Desktop:
                    return FILETYPE_DESKTOP;
                case ImageType.TabCloseButton:
                    return FILETYPE_TABCLOSE;
                case ImageType.TabLockIcon:
                    return FILETYPE_TABLOCK;
                case ImageType.SingleIcon:
                    return FILETYPE_SINGLE;
            }
            return "INVALIDTYPE";
        }
        /// <summary>
        /// Throws
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        private static string MakeMimeString(string ext)
        {
            // Case-insensitive, so ".PNG" and ".png" both give image/png, and both .jpg and .jpeg
            // map to image/jpeg.
            if (!string.IsNullOrEmpty(ext))
            {
                switch (ext.ToLower())
                {
                    case ".png":
                        return "image/png";
                    case ".jpg":
                    case ".jpeg":
                        return "image/jpeg";
                    case ".gif":
                        return "image/gif";
                    case ".bmp":
                        return "image/bmp";
                }
            }
            // In Upload this is thrown inside the background task and reaches the user as an
            // upload failure message.
            throw new InvalidOperationException("file extension is invalid");
        }


        /// <summary>
        /// Builds the 12-field description that IsFileValid checks and that items are read back
        /// from; free-text fields pass through DriveServiceUtil.EscapeDelimiter before being joined
        /// with ';'. The field order must not change.
        /// </summary>
        private static string MakeDescriptionString(ImageFileItem item)
        {
            string split = ";";
            return StringFromImageType(item.ImageType) + split
                + DriveServiceUtil.EscapeDelimiter(item.Name) + split
                + DriveServiceUtil.EscapeDelimiter(item.OriginalExt) + split
                + DriveServiceUtil.EscapeDelimiter(item.Author) + split
                + item.Revision + split
                + 1031 + split
                + DriveServiceUtil.EscapeDelimiter(item.Tag) + split
                + item.DeleteKey + split
                + item.SizingMargin.Left + split
                + item.SizingMargin.Top + split
                + item.SizingMargin.Right + split
                + item.SizingMargin.Bottom;
        }

        /// <summary>
        /// Tab and Desktop are the types whose sizing margins are shown in the list, written into
        /// local file names and stored in the registry by OnSaved.
        /// </summary>
        private static bool ImageTypeRequiresMarging(ImageType type)
        {
            return type == ImageType.Tab || type == ImageType.Desktop;
        }



        #endregion Utility

        /// <summary>
        /// On UI thread
        /// Includes broadcast for real-time-interaction
        /// </summary>
        /// <param name="path"></param>
        /// <param name="item"></param>
        private void OnSaved(string path, ImageFileItem item)
        {
            // Does nothing unless "apply instantly" is checked or the registry key exists; single
            // icons have no value name, so they are never applied.
            if (this.tscApplyNow.Checked)
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(ImageBrowser.KEY_USERROOT, true))
                {
                    if (rk != null)
                    {
                        string returningValueName = null,
                                sizingMarginName = null;
                        int msg = 0;
                        switch (item.ImageType)
                        {
                            case ImageType.Button:
                                returningValueName = ImageBrowser.VAL_BB_BUTTONIMAGE;
                                msg = ImageBrowser.MLW_SETSKIN_BUTTONBAR;
                                break;
                            case ImageType.Tab:
                                returningValueName = ImageBrowser.VAL_TAB_IMAGEPATH;
                                sizingMarginName = ImageBrowser.VAL_TAB_IMGMARGIN;
                                msg = ImageBrowser.MLW_SETSKIN_TABBAR;
                                break;
                            case ImageType.Desktop:
                                returningValueName = ImageBrowser.VAL_DT_IMGPATH;
                                sizingMarginName = ImageBrowser.VAL_DT_IMGMARGIN;
                                msg = ImageBrowser.MLW_SETSKIN_DESKTOPTOOL;
                                break;
                            case ImageType.TabCloseButton:
                                returningValueName = ImageBrowser.VAL_TAB_CLOSEBUTTONIMAGE;
                                msg = ImageBrowser.MLW_SETSKIN_TABCLOSE;
                                break;
                            case ImageType.TabLockIcon:
                                returningValueName = ImageBrowser.VAL_TAB_LOCKIMAGE;
                                msg = ImageBrowser.MLW_SETSKIN_TABLOCK;
                                break;
                            case ImageType.SingleIcon:
                                break;
                        }


                        // The saved path is written under the type's value name; Tab and Desktop
                        // also store their margins.
                        if (returningValueName != null)
                        {
                            rk.SetValue(returningValueName, path);
                            if (sizingMarginName != null)
                            {
                                // Margins are stored as four bytes in order left, top, right,
                                // bottom, one byte per side.
                                byte[] margin = new byte[4];
                                margin[0] = (byte)item.SizingMargin.Left;
                                margin[1] = (byte)item.SizingMargin.Top;
                                margin[2] = (byte)item.SizingMargin.Right;
                                margin[3] = (byte)item.SizingMargin.Bottom;
                                rk.SetValue(sizingMarginName, margin, RegistryValueKind.Binary);
                            }
                            if (msg != 0)
                            {
                                // notice outer program
                                IntPtr hwndListener = LFMUtil.ReadPtr(ImageBrowser.VAL_MESSAGELISTENERWINDOW, rk);
                                // A zero handle or a zero reply means the stored window did not
                                // take the message, so every top-level window is searched for the
                                // listener caption and sent the same message.
                                if (hwndListener == IntPtr.Zero ||
                                     IntPtr.Zero == PInvoke.SendMessage(hwndListener, msg, IntPtr.Zero, IntPtr.Zero))
                                {
                                    // May not running
                                    // try to find other outer program to notice
                                    PInvoke.EnumWindows(enumWndProc_FirstMessageListenerWindow, (IntPtr)msg);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EnumWindows callback: lParam carries the message number. Returning false stops the
        /// enumeration once a window with the listener caption replies with a non-zero result;
        /// otherwise the search goes on.
        /// </summary>
        private static bool enumWndProc_FirstMessageListenerWindow(IntPtr hwnd, IntPtr lParam)
        {
            if (PInvoke.GetWindowText(hwnd) == MessageListenerWindowWINDOWCAPTION)
            {
                if (IntPtr.Zero != PInvoke.SendMessage(hwnd, (int)lParam, IntPtr.Zero, IntPtr.Zero))
                    return false;
            }
            return true;
        }

        #region INNER CLASS
        /// <summary>
        /// Simple class to contain imgae data including stream and Bitmap;
        /// </summary>
        sealed class ImageDataBucket
        {
            /// <summary>
            /// Carries a download's stream and decoded bitmap from the background task to its
            /// continuation; the stream must stay open while the bitmap is in use.
            /// </summary>
            public ImageDataBucket(Stream stream, Bitmap bmp)
            {
                this.Stream = stream;
                this.Bitmap = bmp;
            }
            public Stream Stream { get; set; }
            public Bitmap Bitmap { get; set; }
        }

        sealed class ListViewImageItem : ListViewItem
        {
            /// <summary>
            /// Subitem texts are built in column index order: name, localized type, author,
            /// revision, date, formatted file size and margins.
            /// </summary>
            public ListViewImageItem(ImageFileItem item) : base(new string[] {
                item.Name,
                ImageTypeToString(item.ImageType),
                item.Author, item.Revision.ToString(),
                item.Date,
                LFMUtil.FileSizeToString(item.FileSize),
                SizingMarginToStr(item.SizingMargin)
            })
            {
                this.ImageFileItem = item;
            }

            /// <summary>
            /// Uses the static display names, so it follows MakeJa's Japanese replacements;
            /// unlisted types show an empty string.
            /// </summary>
            private static string ImageTypeToString(ImageType type)
            {
                switch (type)
                {
                    case ImageType.Button:
                        return ImageBrowser.DISPLAYNAME_BUTTON;
                    case ImageType.Tab:
                        return ImageBrowser.DISPLAYNAME_TAB;
                    case ImageType.Desktop:
                        return ImageBrowser.DISPLAYNAME_DESKTOP;
                    case ImageType.TabCloseButton:
                        return ImageBrowser.DISPLAYNAME_TABCLOSE;
                    case ImageType.TabLockIcon:
                        return ImageBrowser.DISPLAYNAME_TABLOCK;
                    case ImageType.SingleIcon:
                        return ImageBrowser.DISPLAYNAME_SINGLE;
                }
                return string.Empty;
            }

            private static string SizingMarginToStr(Padding sizingMaring)
            {
                // Formats margins as "{left, top, right, bottom}", e.g. "{4, 4, 4, 4}".
                return "{" + sizingMaring.Left + ", " + sizingMaring.Top + ", " + sizingMaring.Right + ", " + sizingMaring.Bottom + "}";
            }

            /// <summary>
            /// The item the row was built from.
            /// </summary>
            public ImageFileItem ImageFileItem { get; private set; }
        }
        #endregion INNER CLASS


        private sealed class UploadResultBucket
        {
            /// <summary>
            /// Either the uploaded file or the exception that stopped the upload; the continuation
            /// checks File first.
            /// </summary>
            public UploadResultBucket(Google.Apis.Drive.v2.Data.File file, Exception exception)
            {
                this.File = file;
                this.Exception = exception;
            }
            public Google.Apis.Drive.v2.Data.File File { get; private set; }
            public Exception Exception { get; private set; }
        }
    }
}
