/*
 * Loads a ResourceSet from a language file, or starts an empty one, and shows the group picked in
 * the left list as grid rows holding the index, the English text, the translation and the note.
 * Edits in the translation column go straight back into the set's arrays, and SaveFile writes the
 * set and the metadata fields through the static Save. The locale combo and the cultures list
 * share one order, so a combo index picks the culture that decides whether the Translator can fill
 * entries. Program.config may be null, and each use of it is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Edits a language file group by group: each entry beside its English text and its note,
    /// the metadata, and machine translation into the file's locale.
    /// </summary>
    internal sealed class LanguageFileEditor : Form {
        private const string FORMATVERSION = "FormatVersion";
        private const string FORMATVERSION_VALUE = "2";
        /// <summary>
        /// Index of the Translation column, the only column the user can edit.
        /// </summary>
        private const int COLUMNINDEX_VALUE = 2;
        /// <summary>
        /// Together with control characters below 0x20, SanitizeFileSystemName turns these into
        /// '_'.
        /// </summary>
        private static readonly char[] INVALID_FILENAME_CHARS = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        private ResourceSet resourceSet;
        private string pathFile;
        private Translator translator;
        /// <summary>
        /// Holds the same cultures in the same order as the cmbLocale items, so an index into one
        /// is an index into the other.
        /// </summary>
        private List<CultureInfo> cultures = new List<CultureInfo>();

        private MenuStrip menuStrip = new MenuStrip();
        private ToolStripMenuItem tsmiTranslateSelected = new ToolStripMenuItem();
        private ToolStripMenuItem tsmiTranslateEmpty = new ToolStripMenuItem();
        private ComboBox cmbAuthor = new ComboBox();
        private AutoWidthComboBox cmbLocale = new AutoWidthComboBox();
        private TextBox tbRevision = new TextBox();
        private TextBox tbContact = new TextBox();
        private ListBox lbGroups = new ListBox();
        private DataGridView dgvEntries = new DataGridView();

        #region C'tor etc
        /// <summary>
        /// Builds the controls and fills the locale list, then calls NewFile to set up an empty
        /// set, so the grid and the metadata fields start filled.
        /// </summary>
        public LanguageFileEditor() {
            InitializeComponent();

            cultures.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.Name));
            cultures.Add(new KlingonCulture());
            cultures.Add(new KlingonpIqaDCulture());
            cmbLocale.Items.AddRange(cultures.Select(CultureText).ToArray());
            // Locales the translator can't serve stay selectable, only greyed.
            cmbLocale.Disableds = cultures.Where(c => !Translator.IsSupported(c)).Select(CultureText).ToArray();
            lbGroups.Items.AddRange(ResourceNames2.Items);
            if(Program.config != null) {
                cmbAuthor.AutoCompleteCustomSource = Program.config.authorNameAutoCompleteSource;
            }
            NewFile();
        }

        /// <summary>
        /// Lays out the menu, a four-column metadata table and a split view with the groups on the
        /// left and the entry grid on the right; only the Translation column stays editable.
        /// </summary>
        private void InitializeComponent() {
            ToolStripMenuItem tsmiFile = new ToolStripMenuItem("&File");
            tsmiFile.DropDownItems.Add("&New", null, (s, e) => NewFile());
            tsmiFile.DropDownItems.Add("&Open...", null, (s, e) => OpenFile());
            tsmiFile.DropDownItems.Add("&Save", null, (s, e) => SaveFile(false));
            tsmiFile.DropDownItems.Add("Save &As...", null, (s, e) => SaveFile(true));
            tsmiFile.DropDownItems.Add(new ToolStripSeparator());
            tsmiFile.DropDownItems.Add("E&xit", null, (s, e) => Close());
            ToolStripMenuItem tsmiTranslate = new ToolStripMenuItem("&Translate");
            tsmiTranslate.DropDownItems.AddRange(new ToolStripItem[] { tsmiTranslateSelected, tsmiTranslateEmpty });
            tsmiTranslateSelected.Click += (s, e) => Translate(false);
            tsmiTranslateEmpty.Click += (s, e) => Translate(true);
            menuStrip.Items.AddRange(new ToolStripItem[] { tsmiFile, tsmiTranslate });

            TableLayoutPanel tlpMetaData = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 4, Padding = new Padding(4) };
            tlpMetaData.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpMetaData.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            tlpMetaData.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpMetaData.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            cmbAuthor.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cmbAuthor.AutoCompleteSource = AutoCompleteSource.CustomSource;
            cmbLocale.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbLocale.DrawMode = DrawMode.OwnerDrawFixed;
            cmbLocale.SelectedIndexChanged += (s, e) => UpdateTranslateMenu();
            Control[] controls = { new Label { Text = "Author:" }, cmbAuthor, new Label { Text = "Locale:" }, cmbLocale,
                                   new Label { Text = "Revision:" }, tbRevision, new Label { Text = "Contact:" }, tbContact };
            foreach(Control control in controls) {
                if(control is Label) {
                    ((Label)control).AutoSize = true;
                    control.Anchor = AnchorStyles.Left;
                } else {
                    control.Dock = DockStyle.Fill;
                }
                tlpMetaData.Controls.Add(control);
            }

            dgvEntries.Dock = DockStyle.Fill;
            dgvEntries.AllowUserToAddRows = false;
            dgvEntries.AllowUserToDeleteRows = false;
            dgvEntries.RowHeadersVisible = false;
            dgvEntries.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvEntries.Columns.Add("colIndex", "#");
            dgvEntries.Columns.Add("colEnglish", "English");
            dgvEntries.Columns.Add("colValue", "Translation");
            dgvEntries.Columns.Add("colNote", "Note");
            dgvEntries.Columns[0].FillWeight = 10;
            dgvEntries.Columns[0].ReadOnly = dgvEntries.Columns[1].ReadOnly = dgvEntries.Columns[3].ReadOnly = true;
            dgvEntries.CellValueChanged += dgvEntries_CellValueChanged;
            lbGroups.Dock = DockStyle.Fill;
            lbGroups.SelectedIndexChanged += (s, e) => ShowGroup();
            SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Size = new Size(900, 500), SplitterDistance = 180, FixedPanel = FixedPanel.Panel1 };
            splitContainer.Panel1.Controls.Add(lbGroups);
            splitContainer.Panel2.Controls.Add(dgvEntries);

            // Docking runs from the last control added, so the menu ends up on top.
            Controls.Add(splitContainer);
            Controls.Add(tlpMetaData);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            ClientSize = new Size(900, 600);
            Load += LanguageFileEditor_Load;
            FormClosing += LanguageFileEditor_FormClosing;
        }

        protected override void WndProc(ref Message m) {
            if(m.Msg == Program.WM_APP) {
                m.Result = (IntPtr)Program.CurrentMode;
                return;
            }
            base.WndProc(ref m);
        }

        private void LanguageFileEditor_Load(object sender, EventArgs e) {
            if(Program.config != null && Program.config.EditorBounds != Rectangle.Empty) {
                StartPosition = FormStartPosition.Manual;
                Bounds = Program.config.EditorBounds;
            }
        }

        private void LanguageFileEditor_FormClosing(object sender, FormClosingEventArgs e) {
            if(Program.config != null) {
                Program.config.EditorBounds = WindowState == FormWindowState.Minimized ? RestoreBounds : Bounds;
            }
        }
        #endregion

        /// <summary>
        /// Replaces each character that a Windows file name can't hold with '_'.
        /// </summary>
        public static string SanitizeFileSystemName(string name) {
            // Each character below 0x20 or in INVALID_FILENAME_CHARS becomes '_' and the length
            // stays the same, so "de:DE?.xml" turns into "de_DE_.xml".
            StringBuilder sb = new StringBuilder(name);
            for(int i = 0; i < sb.Length; i++) {
                if(sb[i] < 0x20 || Array.IndexOf(INVALID_FILENAME_CHARS, sb[i]) != -1) {
                    sb[i] = '_';
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the set in the format ResourceSet and 002's StringResources read: one element per
        /// group under root, each entry on its own line after a leading line break, and a line
        /// break inside an entry as the literal \r\n.
        /// </summary>
        internal static void Save(ResourceSet resourceSet, string path, string author, string locale, string revision, string contact) {
            // Encoding.UTF8 makes the writer put a byte order mark before the XML declaration.
            using(StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8)) {
                sw.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<root>\r\n");
                // The order is fixed: the format version, the four metadata elements, then each
                // group in ResourceNames2.Items order; resourceSet must hold an array for every
                // one of those groups.
                WriteElement(sw, FORMATVERSION, new[] { FORMATVERSION_VALUE });
                WriteElement(sw, MetaData.Author, new[] { author });
                WriteElement(sw, MetaData.Locale, new[] { locale });
                WriteElement(sw, MetaData.Revision, new[] { revision });
                WriteElement(sw, MetaData.Contact, new[] { contact });
                foreach(string name in ResourceNames2.Items) {
                    WriteElement(sw, name, resourceSet[name]);
                }
                sw.Write("</root>\r\n");
            }
        }

        /// <summary>
        /// Each value goes on its own line after the opening tag. Null becomes empty, CR LF becomes
        /// the four characters \r\n, and SecurityElement.Escape turns &amp;, &lt;, &gt;, " and '
        /// into entities, so "a", CR LF, "b &amp; c" is written as a\r\nb &amp;amp; c.
        /// </summary>
        private static void WriteElement(TextWriter writer, string name, string[] values) {
            writer.Write("<" + name + ">");
            foreach(string value in values) {
                writer.Write("\r\n" + SecurityElement.Escape((value ?? string.Empty).Replace("\r\n", "\\r\\n")));
            }
            writer.Write("</" + name + ">\r\n");
        }

        /// <summary>
        /// The same text fills the locale list and marks its greyed entries, so both must be built
        /// by this method.
        /// </summary>
        private static string CultureText(CultureInfo culture) {
            return culture.Name + " - " + culture.DisplayName;
        }

        private CultureInfo SelectedCulture {
            get { return cmbLocale.SelectedIndex < 0 ? null : cultures[cmbLocale.SelectedIndex]; }
        }

        private void NewFile() {
            SetResourceSet(new ResourceSet(), null);
        }

        private void OpenFile() {
            using(OpenFileDialog ofd = new OpenFileDialog()) {
                ofd.Filter = "Language file (*.xml)|*.xml|All files (*.*)|*.*";
                if(Program.config != null && !string.IsNullOrEmpty(Program.config.pathLanguageFolder)) {
                    ofd.InitialDirectory = Program.config.pathLanguageFolder;
                }
                if(ofd.ShowDialog(this) != DialogResult.OK) {
                    return;
                }
                // A file that fails to load has already been reported by ResourceSet.
                ResourceSet rs = new ResourceSet(ofd.FileName, false);
                // Excetption is set when loading failed, and the editor then keeps its current
                // set.
                if(rs.Excetption != null) {
                    return;
                }
                SetResourceSet(rs, ofd.FileName);
                // Entries that the conversion has no place for stay null.
                List<string> incompletes = rs.IncompleteResourceNames.Union(ResourceNames2.Items.Where(name => rs[name].Contains(null))).ToList();
                string message = rs.Converted ? "The file was in the old format and has been converted. Save it to keep the new format.\r\n\r\n" : string.Empty;
                if(incompletes.Count > 0) {
                    message += "These groups are incomplete:\r\n" + string.Join(", ", incompletes);
                }
                // One box reports both the conversion and the incomplete groups; none appears when
                // neither applies.
                if(message.Length > 0) {
                    MessageBox.Show(this, message, "Language File Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void SaveFile(bool fSaveAs) {
            string path = pathFile;
            // A file that has never been saved has no pathFile, so Save then acts like Save As.
            if(fSaveAs || path == null) {
                using(SaveFileDialog sfd = new SaveFileDialog()) {
                    sfd.Filter = "Language file (*.xml)|*.xml";
                    // The suggested name comes from the selected locale, e.g. "lang_de-DE.xml", or
                    // is "lang_new.xml" when none is selected.
                    sfd.FileName = SanitizeFileSystemName("lang_" + (SelectedCulture != null ? SelectedCulture.Name : "new") + ".xml");
                    if(Program.config != null && !string.IsNullOrEmpty(Program.config.pathLanguageFolder)) {
                        sfd.InitialDirectory = Program.config.pathLanguageFolder;
                    }
                    if(sfd.ShowDialog(this) != DialogResult.OK) {
                        return;
                    }
                    path = sfd.FileName;
                }
            }
            // Commits a cell still being edited, so its CellValueChanged writes the value into
            // resourceSet before Save reads it.
            dgvEntries.EndEdit();
            try {
                Save(resourceSet, path, cmbAuthor.Text, SelectedCulture != null ? SelectedCulture.Name : string.Empty, tbRevision.Text, tbContact.Text);
            }
            catch(Exception e) {
                MessageBox.Show(this, e.Message, "EvbeTec - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure, pathFile, the title and the config stay as they were.
                return;
            }
            pathFile = path;
            Text = "Language File Editor - " + path;
            if(Program.config != null) {
                Program.config.pathLanguageFolder = Path.GetDirectoryName(path);
                if(cmbAuthor.Text.Length > 0) {
                    Program.config.AddAuthor(cmbAuthor.Text);
                }
            }
        }

        private void SetResourceSet(ResourceSet rs, string path) {
            resourceSet = rs;
            pathFile = path;
            Text = "Language File Editor - " + (path ?? "New");
            cmbAuthor.Items.Clear();
            if(Program.config != null) {
                cmbAuthor.Items.AddRange(Program.config.authorNameAutoCompleteSource.Cast<string>().ToArray());
            }
            cmbAuthor.Text = rs.GetMetaData(MetaData.Author) ?? string.Empty;
            // FindIndex gives -1 for a missing or unlisted locale, which clears the selection.
            cmbLocale.SelectedIndex = cultures.FindIndex(c => c.Name == rs.GetMetaData(MetaData.Locale));
            tbRevision.Text = rs.GetMetaData(MetaData.Revision) ?? string.Empty;
            tbContact.Text = rs.GetMetaData(MetaData.Contact) ?? string.Empty;
            UpdateTranslateMenu();
            // Selecting the first group raises SelectedIndexChanged, which shows that group; when
            // a group is already selected the index doesn't change, so ShowGroup is called
            // directly.
            if(lbGroups.SelectedIndex < 0) {
                lbGroups.SelectedIndex = 0;
            } else {
                ShowGroup();
            }
        }

        private void ShowGroup() {
            dgvEntries.Rows.Clear();
            if(resourceSet == null || lbGroups.SelectedIndex < 0) {
                return;
            }
            string name = (string)lbGroups.SelectedItem;
            // A group's English texts are one ';'-separated resource string; an entry beyond their
            // count gets empty English, and a null value shows as empty.
            string[] english = Resources_String.ResourceManager.GetString(name).Split(';');
            string[] values = resourceSet[name];
            for(int i = 0; i < values.Length; i++) {
                ResourceItem item = new ResourceItem(name, i, i < english.Length ? english[i] : string.Empty, values[i] ?? string.Empty);
                int row = dgvEntries.Rows.Add(i, item.English, item.Value, Remarks.Get(name, lbGroups.SelectedIndex, i));
                // The Tag, set after the row exists, ties the row to its group and index for edits
                // and translation.
                dgvEntries.Rows[row].Tag = item;
            }
        }

        private void dgvEntries_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            if(e.RowIndex < 0 || e.ColumnIndex != COLUMNINDEX_VALUE) {
                return;
            }
            // The null check skips a row whose Tag isn't set yet.
            ResourceItem item = dgvEntries.Rows[e.RowIndex].Tag as ResourceItem;
            if(item != null) {
                item.Value = dgvEntries.Rows[e.RowIndex].Cells[COLUMNINDEX_VALUE].Value as string ?? string.Empty;
                // The edit goes straight into the set's array at the item's index, and a null cell
                // value is stored as empty.
                resourceSet[item.Name][item.Index.Value] = item.Value;
            }
        }

        private void UpdateTranslateMenu() {
            CultureInfo culture = SelectedCulture;
            bool fSupported = Translator.IsSupported(culture);
            // Translation works by the parent culture's name, e.g. "de" for de-DE, and the same
            // index in SupportedLanguageDisplayNames gives the name shown in the menu.
            string language = fSupported ? " into " + Translator.SupportedLanguageDisplayNames[Array.IndexOf(Translator.SupportedLanguages, culture.Parent.Name)] : string.Empty;
            tsmiTranslateSelected.Text = "Translate &Selected Entries" + language;
            tsmiTranslateEmpty.Text = "Translate &Empty Entries" + language;
            tsmiTranslateSelected.Enabled = tsmiTranslateEmpty.Enabled = fSupported;
        }

        /// <summary>
        /// Translates the English text of the selected entries, or of the empty entries of the
        /// group shown, into the locale's language.
        /// </summary>
        private void Translate(bool fEmptyOnly) {
            CultureInfo culture = SelectedCulture;
            if(!Translator.IsSupported(culture)) {
                return;
            }
            // With fEmptyOnly, the rows of the shown group whose value is empty; otherwise each
            // row with a selected cell, listed once even when several of its cells are selected.
            IEnumerable<DataGridViewRow> rows = fEmptyOnly
                    ? dgvEntries.Rows.Cast<DataGridViewRow>().Where(row => ((ResourceItem)row.Tag).Value.Length == 0)
                    : dgvEntries.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.OwningRow).Distinct();
            // Commits a pending edit first, so an entry just typed into counts as filled.
            dgvEntries.EndEdit();
            Cursor = Cursors.WaitCursor;
            try {
                if(translator == null) {
                    translator = new Translator();
                }
                // ToList fixes the rows before any is changed: setting a value raises
                // CellValueChanged and updates the item, which would otherwise change the
                // empty-only filter while it is still being enumerated.
                foreach(DataGridViewRow row in rows.ToList()) {
                    // Setting the cell raises CellValueChanged, which writes the translation into
                    // resourceSet just as a user's edit would.
                    row.Cells[COLUMNINDEX_VALUE].Value = translator.Translate(((ResourceItem)row.Tag).English, culture.Parent.Name);
                }
            }
            catch(Exception e) {
                // A failure stops at that row; rows already translated keep their new values.
                MessageBox.Show(this, "Translation failed.\r\n\r\n" + e.Message, "EvbeTec - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally {
                Cursor = Cursors.Default;
            }
        }
    }
}
