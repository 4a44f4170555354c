/*
 * Browses the language files in the shared Drive store, which also holds images, by reading each
 * file's description and keeping only those marked as language files. Each network action takes
 * the same path: BeginAction disables the menu and shows the busy window, the work runs in a Task
 * off the UI thread, and a continuation on the UI synchronization context calls EndAction, reports
 * any failure and updates the list or status. Upload writes the description with
 * MakeDescriptionString, the list reads it back, and Delete compares the keyword hash stored
 * there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Lists the language files shared on the server (the store the image browser shares),
    /// downloads one into the language folder, uploads one's own and deletes it as its author.
    /// </summary>
    internal sealed class LanguageFileBrowser : Form {
        /// <summary>
        /// First field of every description; IsLanguageFile matches it to tell language files from
        /// the images in the same store.
        /// </summary>
        private const string FILETYPE_LANGUAGE = "lngFile";
        private const string MIMETYPE_XML = "text/xml";
        /// <summary>
        /// Written into each uploaded description as the target version, whatever version the
        /// uploaded file was made for.
        /// </summary>
        private const int TARGET_VERSION = 1031;

        private readonly ListViewEx listView = new ListViewEx();
        private readonly MenuStrip menuStrip = new MenuStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly BusyForm busyForm = new BusyForm();
        /// <summary>
        /// Replaced as a whole by each successful refresh; the list view rows carry the same items
        /// in their Tag.
        /// </summary>
        private List<LanguageFileItem> items = new List<LanguageFileItem>();

        /// <param name="fStandAlone">True when this window is the program's own (/l).</param>
        public LanguageFileBrowser(bool fStandAlone) {
            this.Font = new Font("Segoe UI", 9F);
            this.Text = "EvbeTec Language File Browser";
            this.ClientSize = new Size(860, 420);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = fStandAlone;

            menuStrip.Items.Add("&Download to language folder...", null, (sender, e) => Download());
            menuStrip.Items.Add("&Upload...", null, (sender, e) => Upload());
            menuStrip.Items.Add("De&lete as the Author...", null, (sender, e) => Delete());
            menuStrip.Items.Add("&Refresh List", null, (sender, e) => RefreshList());
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.MultiSelect = false;
            listView.Columns.Add("Language", 160);
            listView.Columns.Add("Author", 160);
            listView.Columns.Add("Revision", 70, HorizontalAlignment.Right);
            listView.Columns.Add("Target version", 100, HorizontalAlignment.Right);
            listView.Columns.Add("Date", 140);
            listView.Columns.Add("Size", 180, HorizontalAlignment.Right);
            // Activating a row, by double-click or Enter, downloads it just as the menu command
            // does.
            listView.ItemActivate += (sender, e) => Download();
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(statusLabel);
            // Docking starts from the control added last, so the menu takes the top edge, the
            // status strip the bottom, and the list fills what is left.
            this.Controls.AddRange(new Control[] { listView, statusStrip, menuStrip });
            this.MainMenuStrip = menuStrip;
        }

        /// <summary>
        /// A message numbered Program.WM_APP is answered with Program.CurrentMode as its result and
        /// is not passed on; every other message goes to the base class.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(m.Msg == Program.WM_APP) {
                m.Result = (IntPtr)Program.CurrentMode;
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // An empty rectangle means no bounds were saved, so the window stays centred;
            // StartPosition has to be Manual for the stored Bounds to hold.
            if(Program.config.LanguageFileBrowserBounds != Rectangle.Empty) {
                this.StartPosition = FormStartPosition.Manual;
                this.Bounds = Program.config.LanguageFileBrowserBounds;
            }
            RefreshList();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            // A minimized window's Bounds don't give its normal place, so RestoreBounds is saved
            // for the next OnLoad.
            Program.config.LanguageFileBrowserBounds = this.WindowState == FormWindowState.Minimized ? this.RestoreBounds : this.Bounds;
            base.OnFormClosing(e);
        }

        #region Description
        /// <summary>
        /// Reads what MakeDescriptionString wrote: "lngFile;author;locale;revision;target
        /// version;delete key hash", author and locale escaped. Any other description gives nulls and
        /// zeros.
        /// </summary>
        public static void ParseDescription(Google.Apis.Drive.v2.Data.File file, out string author, out string locale, out int revision, out int targetVersion, out string deleteKey) {
            author = locale = deleteKey = null;
            revision = targetVersion = 0;
            if(IsLanguageFile(file)) {
                // IsLanguageFile has already ensured at least six fields, so indexes 1 to 5 exist;
                // for "lngFile;Ann;de-DE;3;1031;k" the fields are author "Ann" and locale "de-DE"
                // (each passed through UnescapeDelimiter), revision 3, target version 1031 and
                // delete key "k".
                string[] ary = file.Description.Split(';');
                author = DriveServiceUtil.UnescapeDelimiter(ary[1]);
                locale = DriveServiceUtil.UnescapeDelimiter(ary[2]);
                // A field that isn't a number leaves 0, since TryParse sets its output to 0 when
                // it fails.
                Int32.TryParse(ary[3], out revision);
                Int32.TryParse(ary[4], out targetVersion);
                // Taken as stored: this is the keyword hash that Upload wrote, not the keyword
                // itself.
                deleteKey = ary[5];
            }
        }

        /// <summary>
        /// Writes the six fields in the order ParseDescription reads them. Only author and locale
        /// go through EscapeDelimiter; the target version is always TARGET_VERSION, not the item's
        /// own.
        /// </summary>
        internal static string MakeDescriptionString(LanguageFileItem item) {
            string split = ";";
            return FILETYPE_LANGUAGE + split
                + DriveServiceUtil.EscapeDelimiter(item.Author) + split
                + DriveServiceUtil.EscapeDelimiter(item.Locale) + split
                + item.Revision + split
                + TARGET_VERSION + split
                + item.DeleteKey;
        }

        /// <summary>Tells a language file from the images in the same store.</summary>
        private static bool IsLanguageFile(Google.Apis.Drive.v2.Data.File file) {
            // A null, empty or blank description is rejected before Split is called on it.
            if(String.IsNullOrWhiteSpace(file.Description)) {
                return false;
            }
            string[] ary = file.Description.Split(';');
            // Six or more ';'-separated fields with "lngFile" first count as a language file; an
            // image description or a shorter one does not.
            return ary.Length > 5 && ary[0] == FILETYPE_LANGUAGE;
        }
        #endregion

        #region Actions
        /// <summary>
        /// Lists every file in the store off the UI thread, keeps the language files and wraps each
        /// in a LanguageFileItem; the continuation then rebuilds the list view from them.
        /// </summary>
        private void RefreshList() {
            BeginAction(NetworkAction.Refreshing);
            Task.Factory.StartNew(() => {
                if(!DriveServiceUtil.IsServiceAvailable) {
                    // Thrown inside the task, this arrives in t.Exception and is reported by the
                    // continuation like any other failure.
                    throw new Exception("Drive service is not available.");
                }
                return DriveServiceUtil.Service.ListAllFiles().Where(IsLanguageFile).Select(file => new LanguageFileItem(file)).ToList();
            }).ContinueWith(t => {
                // EndAction runs first, so the busy window and the disabled menu are undone
                // whether or not the task failed.
                EndAction();
                if(t.Exception != null) {
                    ShowError("Failed to get the file list from the server.", t.Exception);
                    return;
                }
                // Result is read only after the exception check, because reading it on a faulted
                // task throws again.
                items = t.Result;
                listView.BeginUpdate();
                listView.Items.Clear();
                foreach(var item in items) {
                    // Each row's Tag holds its item, which SelectedItem reads back for Download
                    // and Delete.
                    listView.Items.Add(new ListViewItem(new string[] {
                        item.Language + " (" + item.Locale + ")", item.Author, item.Revision.ToString(), item.TargetVersion.ToString(),
                        item.Date, LFMUtil.FileSizeToString(item.FileSize)
                    }) { Tag = item });
                }
                listView.EndUpdate();
                statusLabel.Text = items.Count + " items.";
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Null when nothing is selected; with MultiSelect off, at most one row is selected.
        /// </summary>
        private LanguageFileItem SelectedItem {
            get {
                return listView.SelectedItems.Count > 0 ? (LanguageFileItem)listView.SelectedItems[0].Tag : null;
            }
        }

        private void Download() {
            LanguageFileItem item = SelectedItem;
            if(item == null) {
                return;
            }
            using(SaveFileDialog sfd = new SaveFileDialog()) {
                sfd.Filter = "Language file (*.xml)|*.xml";
                // The suggested name goes through SanitizeFileSystemName, so any character a file
                // name can't hold becomes '_'.
                sfd.FileName = LanguageFileEditor.SanitizeFileSystemName(item.Name);
                if(!string.IsNullOrEmpty(Program.config.pathLanguageFolder)) {
                    sfd.InitialDirectory = Program.config.pathLanguageFolder;
                }
                if(DialogResult.OK != sfd.ShowDialog(this)) {
                    return;
                }
                // The path is copied into a local because the dialog is disposed when the using
                // block ends, and the task may still be running then.
                string path = sfd.FileName;
                BeginAction(NetworkAction.Downloading);
                Task.Factory.StartNew(() => {
                    using(Stream stream = DriveServiceUtil.DownloadFile(item.DownloadURL, DriveServiceUtil.Service))
                    using(FileStream fs = new FileStream(path, FileMode.Create)) {
                        stream.CopyTo(fs);
                    }
                }).ContinueWith(t => {
                    EndAction();
                    if(t.Exception != null) {
                        ShowError("Failed to download.", t.Exception);
                        return;
                    }
                    // The folder is remembered only after a successful download, and becomes the
                    // starting folder for the next file dialog.
                    Program.config.pathLanguageFolder = Path.GetDirectoryName(path);
                    statusLabel.Text = "Downloaded: " + path;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Upload() {
            using(OpenFileDialog ofd = new OpenFileDialog())
            using(UploadForm form = new UploadForm()) {
                ofd.Filter = "Language file (*.xml)|*.xml";
                if(!string.IsNullOrEmpty(Program.config.pathLanguageFolder)) {
                    ofd.InitialDirectory = Program.config.pathLanguageFolder;
                }
                // Both dialogs must end with OK, first the file and then its author, revision,
                // locale and keyword; cancelling either one uploads nothing.
                if(DialogResult.OK != ofd.ShowDialog(this) || DialogResult.OK != form.ShowDialog(this)) {
                    return;
                }
                var item = new LanguageFileItem(form.Author, form.Revision, form.Locale);
                // Only a hash of the keyword goes into the description; Delete later hashes what
                // is typed and compares the two.
                item.DeleteKey = DriveServiceUtil.ComputeKeyHash(form.Keyword);
                // The title is built from the locale, author and revision: "de-DE", "Ann" and 3
                // give "LanguageFile_de-DE_Ann_3.xml".
                var newFile = new Google.Apis.Drive.v2.Data.File {
                    Title = "LanguageFile_" + item.Locale + "_" + item.Author + "_" + item.Revision + ".xml",
                    Description = MakeDescriptionString(item)
                };
                string path = ofd.FileName;
                BeginAction(NetworkAction.Uploading);
                Task.Factory.StartNew(() => {
                    byte[] fileContent = File.ReadAllBytes(path);
                    string existingFileId;
                    // The bytes, author and key hash go to DriveServiceUtil.FileExists before
                    // anything is uploaded; a match ends the task with FileAlreadyExistsException,
                    // which carries the id of the existing file.
                    if(DriveServiceUtil.FileExists(fileContent, item.Author, item.DeleteKey, false, out existingFileId)) {
                        throw new FileAlreadyExistsException(existingFileId);
                    }
                    using(var ms = new MemoryStream(fileContent)) {
                        var request = DriveServiceUtil.Service.Files.Insert(newFile, ms, MIMETYPE_XML);
                        request.Upload();
                    }
                }).ContinueWith(t => {
                    EndAction();
                    if(t.Exception != null) {
                        // The task's exception comes wrapped in an AggregateException, so the
                        // inner exception is tested to tell the duplicate case, which gets a
                        // warning with advice, from other failures.
                        if(t.Exception.InnerException is FileAlreadyExistsException) {
                            MessageBox.Show(this, "The file you tried to upload already exists.\r\nIf you are the author of the old file, give its Author and Keyword to replace it.", "Failed to upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else {
                            ShowError("Failed to upload.", t.Exception);
                        }
                        return;
                    }
                    // The author goes to Program.config.AddAuthor only after a successful upload;
                    // the list is then reloaded so the new file appears.
                    Program.config.AddAuthor(item.Author);
                    RefreshList();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Delete() {
            LanguageFileItem item = SelectedItem;
            if(item == null) {
                return;
            }
            using(DeleteImageForm form = new DeleteImageForm(item)) {
                if(DialogResult.OK != form.ShowDialog(this)) {
                    return;
                }
                // The typed keyword is hashed the same way as at upload and compared with the
                // stored hash; on a mismatch nothing is sent to the server.
                if(DriveServiceUtil.ComputeKeyHash(form.Keyword) != item.DeleteKey) {
                    MessageBox.Show(this, "The Keyword does not match the item.", "Failed to delete", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            BeginAction(NetworkAction.Deleting);
            // Fetch sends the delete request; any failure shows up only as t.Exception in the
            // continuation.
            Task.Factory.StartNew(() => DriveServiceUtil.Service.Files.Delete(item.ID).Fetch()).ContinueWith(t => {
                EndAction();
                if(t.Exception != null) {
                    ShowError("Failed to delete.", t.Exception);
                    return;
                }
                RefreshList();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Disabling the menu keeps another action from being started from it while this one runs;
        /// EndAction undoes each step.
        /// </summary>
        private void BeginAction(NetworkAction action) {
            menuStrip.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            busyForm.Show(this, action);
        }

        private void EndAction() {
            busyForm.Hide();
            this.Cursor = null;
            menuStrip.Enabled = true;
        }

        /// <summary>
        /// The status line keeps the short message, and the box adds the inner exception's message,
        /// since the task's failure arrives wrapped in an AggregateException.
        /// </summary>
        private void ShowError(string message, AggregateException exception) {
            statusLabel.Text = message;
            MessageBox.Show(this, message + "\r\n\r\n" + exception.InnerException.Message, "EvbeTec", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion

        /// <summary>Asks for what an upload describes: author, revision, locale and delete keyword.</summary>
        private sealed class UploadForm : Form {
            private readonly TextBox textAuthor = new TextBox { Bounds = new Rectangle(120, 12, 220, 23) };
            /// <summary>
            /// Limited to 1 to 9999, so the Revision property always falls in that range.
            /// </summary>
            private readonly NumericUpDown numRevision = new NumericUpDown { Bounds = new Rectangle(120, 42, 80, 23), Minimum = 1, Maximum = 9999 };
            /// <summary>
            /// Lists every specific culture name in sorted order, but the box also takes typed
            /// text, so Locale can be any trimmed string.
            /// </summary>
            private readonly ComboBox comboLocale = new ComboBox { Bounds = new Rectangle(120, 72, 220, 23) };
            private readonly TextBox textKeyword = new TextBox { Bounds = new Rectangle(120, 102, 220, 23) };

            public UploadForm() {
                this.Font = new Font("Segoe UI", 9F);
                this.Text = "Upload";
                this.ClientSize = new Size(352, 172);
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                string[] labels = { "Author:", "Revision:", "Locale:", "Delete keyword:" };
                for(int i = 0; i < labels.Length; i++) {
                    this.Controls.Add(new Label { Text = labels[i], Bounds = new Rectangle(12, 15 + 30 * i, 105, 20) });
                }
                // OK starts disabled; enableOK turns it on once the author and the locale are
                // non-blank and a keyword has been typed, and the keyword alone is not trimmed.
                var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(158, 136, 88, 26), Enabled = false };
                var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(252, 136, 88, 26) };
                this.Controls.AddRange(new Control[] { textAuthor, numRevision, comboLocale, textKeyword, buttonOK, buttonCancel });
                this.AcceptButton = buttonOK;
                this.CancelButton = buttonCancel;

                textAuthor.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                textAuthor.AutoCompleteSource = AutoCompleteSource.CustomSource;
                textAuthor.AutoCompleteCustomSource = Program.config.authorNameAutoCompleteSource;
                comboLocale.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(ci => ci.Name).OrderBy(name => name).ToArray());
                EventHandler enableOK = (sender, e) => buttonOK.Enabled =
                    textAuthor.Text.Trim().Length > 0 && comboLocale.Text.Trim().Length > 0 && textKeyword.Text.Length > 0;
                textAuthor.TextChanged += enableOK;
                comboLocale.TextChanged += enableOK;
                textKeyword.TextChanged += enableOK;
            }

            /// <summary>
            /// Author and Locale are trimmed, matching the check that enabled OK; Keyword is
            /// returned exactly as typed.
            /// </summary>
            public string Author { get { return textAuthor.Text.Trim(); } }
            public int Revision { get { return (int)numRevision.Value; } }
            public string Locale { get { return comboLocale.Text.Trim(); } }
            public string Keyword { get { return textKeyword.Text; } }
        }
    }
}
