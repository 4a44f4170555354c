/*
 * Checks a remote version file against the version recorded in the registry, offers a release or
 * beta update, then downloads the installer to the temp folder, checks its MD5 and launches it.
 * The constructor reads the command-line flags and the local versions. Load starts
 * DownloadHelper.Check, whose callback CheckComplete uses CheckCompleteCore to pick a result and
 * fill VersionToDownload, BetaRevToDownload, the sizes and the hashes. Those fields then drive
 * StartDownload, maekURL, InitializeProgressBar, CheckHashes and the messages. Phase is the shared
 * state that decides which button clicks have any effect, so every UI transition sets it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EvbeTecUpdater {
    /// <summary>
    /// Form that walks through the update phases; buttonOK2 sits at the same spot as buttonCancel,
    /// and the handlers show or hide one of them per phase.
    /// </summary>
    public class DownloaderForm : Form {
        private static readonly Version DefaultVersion = new Version();

        private const string URL_VERTEXT = @"http://files.updates.example/local--files/update/ver.txt";
        private const string URL_RELEASENOTE = @"http://files.updates.example/local--files/update/releasenotes.txt";
        private const string URL_RELEASENOTE_JA = @"http://files.updates.example/local--files/update/releasenotes_Ja.txt";
        private const string URL_RELEASENOTE_BETA = @"http://files.updates.example/local--files/update/releasenotesBeta.txt";
        private const string URL_INSTALLER = @"http://www.updates.example/local--files/update/EvbeTec.exe";
        private const string NAME_EXE = "EvbeTec.exe";
        private const int TEXTBOXHEIGHT = 120;

        /// <summary>
        /// The parent of a specific culture such as ja-JP has the name "ja", so those cultures get
        /// the Japanese table and all others get English. Every resStrs index used below must exist
        /// in both ';'-separated tables.
        /// </summary>
        private static string[] resStrs = (CultureInfo.CurrentCulture.Parent.Name == "ja" ? Resource.ja : Resource.en).Split(';');

        private IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private ProgressBar progressBar1;
        private Label lblMessage;
        private PictureBox pbIcon;
        private Button buttonOK2;
        private Label lblPercent;
        private TextBox tbReleaseNote;

        /// <summary>
        /// Set from the /nobeta and /checkonly arguments; fNoBeta suppresses beta offers, and
        /// fCheckOnly closes silently when there is nothing to offer or the check fails.
        /// </summary>
        private bool fNoBeta;
        private bool fCheckOnly;

        /// <summary>
        /// Parsed from the registry; each stays null (or 0) when the key, the value or that field
        /// is missing or unparsable.
        /// </summary>
        private Version LocalVersion;
        private Version LocalBetaVersion;
        private int LocalBetaRevision;
        private UpdateError error = UpdateError.None;
        /// <summary>
        /// Filled by CheckCompleteCore. A BetaRevToDownload above 0 marks a beta download for the
        /// URL, the expected size and hash, and the messages.
        /// </summary>
        private Version VersionToDownload;
        private int BetaRevToDownload = 0;
        /// <summary>
        /// Byte counts from the second line of the version file; 0 means unknown, which switches
        /// the bar to marquee. TotalSize is the denominator for the percentage.
        /// </summary>
        private int FileSize = 0;
        private int BetaFileSize = 0;
        private int TotalSize;

        /// <summary>
        /// Expected MD5 hex strings from the third line of the version file, compared by
        /// CheckHashes.
        /// </summary>
        private string FileHash;
        private string BetaFileHash;

        /// <summary>
        /// One token source for the form's lifetime; it is never reset, which is fine because a
        /// cancelled download ends in a phase that only allows closing.
        /// </summary>
        CancellationTokenSource cs;
        CancellationToken ct;
        /// <summary>
        /// May be null if the COM object could not be created, so every use is guarded.
        /// </summary>
        ITaskbarList3 taskbarList;

        enum UpdateError {
            None,
            VersionFileNotFount,
            ServerNotFound,
            ServerReturnedWrongString,
            UnknownNetworkError,
        }
        enum UpdatePhase {
            Checking,
            Latest,
            Found,
            BetaFound,
            Error,
            Dowloading,
            Installing,
            Finished,
            Canceled
        };
        enum UpdateResult {
            NewVerFound,
            NewBetaFound,
            Latest,
            Error
        };

        /// <summary>
        /// Read by the three button handlers to decide whether a click does anything.
        /// </summary>
        private UpdatePhase Phase { get; set; }
        /// <summary>
        /// Temp path of the downloaded installer, set in StartDownload and used for hashing,
        /// launching and deleting.
        /// </summary>
        private string ExecutablePath { get; set; }

        /// <summary>
        /// The taskbar COM object is released whether or not disposing is true, so a
        /// finalizer-driven dispose does not leak it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }

            if(taskbarList != null) {
                Marshal.ReleaseComObject(taskbarList);
                taskbarList = null;
            }

            base.Dispose(disposing);
        }

        #region Component デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.buttonOK2 = new System.Windows.Forms.Button();
            this.lblPercent = new System.Windows.Forms.Label();
            this.tbReleaseNote = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(314, 118);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(87, 29);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Visible = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(407, 118);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(87, 29);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Visible = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 82);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(482, 23);
            this.progressBar1.TabIndex = 2;
            this.progressBar1.Visible = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(76, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(418, 48);
            this.lblMessage.TabIndex = 3;
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new System.Drawing.Point(20, 20);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(32, 32);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbIcon.TabIndex = 4;
            this.pbIcon.TabStop = false;
            // 
            // buttonOK2
            // 
            this.buttonOK2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK2.Enabled = false;
            this.buttonOK2.Location = new System.Drawing.Point(407, 118);
            this.buttonOK2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonOK2.Name = "buttonOK2";
            this.buttonOK2.Size = new System.Drawing.Size(87, 29);
            this.buttonOK2.TabIndex = 5;
            this.buttonOK2.Text = "OK";
            this.buttonOK2.UseVisualStyleBackColor = true;
            this.buttonOK2.Click += new System.EventHandler(this.buttonOK2_Click);
            // 
            // lblPercent
            // 
            this.lblPercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPercent.AutoSize = true;
            this.lblPercent.Location = new System.Drawing.Point(12, 126);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(0, 15);
            this.lblPercent.TabIndex = 6;
            this.lblPercent.Visible = false;
            // 
            // tbReleaseNote
            // 
            this.tbReleaseNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbReleaseNote.Location = new System.Drawing.Point(12, 76);
            this.tbReleaseNote.Multiline = true;
            this.tbReleaseNote.Name = "tbReleaseNote";
            this.tbReleaseNote.ReadOnly = true;
            this.tbReleaseNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbReleaseNote.Size = new System.Drawing.Size(482, 0);
            this.tbReleaseNote.TabIndex = 7;
            this.tbReleaseNote.Visible = false;
            // 
            // DownloaderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(506, 160);
            this.Controls.Add(this.lblPercent);
            this.Controls.Add(this.tbReleaseNote);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.buttonOK2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.progressBar1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloaderForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Update EvbeTec";
            this.Load += new System.EventHandler(this.DownloaderForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Argument matching ignores case, and unknown arguments are ignored. Local versions are
        /// read here so they are ready before Load starts the check.
        /// </summary>
        public DownloaderForm(string[] args) {
            InitializeComponent();

            pbIcon.Size = new Size(32, 32);
            pbIcon.Image = SystemIcons.Information.ToBitmap();

            Text = resStrs[8];
            cs = new CancellationTokenSource();
            ct = cs.Token;

            lblMessage.Text = resStrs[0];
            if(args != null && args.Length > 0) {
                foreach(string s in args) {
                    if(string.Equals(s, "/checkonly", StringComparison.CurrentCultureIgnoreCase)) {
                        fCheckOnly = true;
                    }
                    else if(string.Equals(s, "/nobeta", StringComparison.CurrentCultureIgnoreCase)) {
                        fNoBeta = true;
                    }
                }
            }

            InitializeLocalVersions();
        }

        /// <summary>
        /// The check runs asynchronously; CheckComplete receives the version text, both release
        /// notes and any exception.
        /// </summary>
        private void DownloaderForm_Load(object sender, EventArgs e) {
            Phase = UpdatePhase.Checking;
            taskbarList = Interop.CreateTaskbarList();

            DownloadHelper.Check(URL_VERTEXT, URL_RELEASENOTE, URL_RELEASENOTE_JA, URL_RELEASENOTE_BETA,
                CheckComplete);
        }

        /// <summary>
        /// Only the Found and BetaFound phases start a download; the button is hidden in every
        /// other phase anyway.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e) {
            switch(Phase) {
                case UpdatePhase.Found:
                case UpdatePhase.BetaFound:
                    StartDownload();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Closes only from the terminal phases where OnError or CheckComplete made this button
        /// visible.
        /// </summary>
        private void buttonOK2_Click(object sender, EventArgs e) {
            switch(Phase) {
                case UpdatePhase.Latest:
                case UpdatePhase.Error:
                case UpdatePhase.Canceled:
                    Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Because CancelButton is this button, Esc lands here too. While downloading, the token is
        /// cancelled rather than closing the form. DownloadComplete then sees an
        /// OperationCanceledException and switches to the Canceled phase. Clicks during Checking
        /// are ignored.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e) {
            switch(Phase) {
                case UpdatePhase.Found:
                case UpdatePhase.BetaFound:
                    Close();
                    break;
                case UpdatePhase.Dowloading:
                    // ダウンロード中止
                    cs.Cancel();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The registry value uses the same "release;beta;revision" format as the first line of the
        /// version file. For example "5;6;2" gives LocalVersion 5.0, LocalBetaVersion 6.0 and
        /// revision 2. A missing key passes null, which leaves all three empty.
        /// </summary>
        private void InitializeLocalVersions() {
            Version version, betaVersion;
            int bet;
            using(RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Zenrabex\EvbeTec")) {
                TryParseVersion((key != null) ? key.GetValue("Version") as string : null, out version, out betaVersion, out bet);
            }

            LocalVersion = version;
            LocalBetaVersion = betaVersion;
            LocalBetaRevision = bet;
        }

        /// <summary>
        /// "1000;2000" sets FileSize 1000 and BetaFileSize 2000. A non-numeric field becomes 0
        /// through TryParse. Null input or fewer than two fields resets both to 0.
        /// </summary>
        private void ParseSizes(string str) {
            if(str != null) {
                string[] strs = str.Split(';');
                if(strs.Length >= 2) {
                    int.TryParse(strs[0], out FileSize);
                    int.TryParse(strs[1], out BetaFileSize);
                    return;
                }
            }
            FileSize = BetaFileSize = 0;
        }
        /// <summary>
        /// Unlike ParseSizes, input with fewer than two fields leaves both hashes unchanged.
        /// </summary>
        private void ParseHashes(string str) {
            if(str != null) {
                string[] strs = str.Split(';');
                if(strs.Length >= 2) {
                    FileHash = strs[0];
                    BetaFileHash = strs[1];
                    return;
                }
            }
        }
        /// <summary>
        /// Turns the check result into UI state. Only a found update makes a check-only run show
        /// its dialog, and the window is restored to normal so the offer is visible. A non-empty
        /// release note grows the form by TEXTBOXHEIGHT, and the box, anchored on all sides with
        /// zero starting height, stretches into that space.
        /// </summary>
        private void CheckComplete(string str, string strReleaseNote, string strReleaseNoteBeta, AggregateException ex) {
            UpdateResult result = CheckCompleteCore(str, ex);
            switch(result) {
                case UpdateResult.Latest:
                    if(fCheckOnly) {
                        Close();
                        return;
                    }
                    pbIcon.Image = SystemIcons.Information.ToBitmap();
                    lblMessage.Text = resStrs[3];
                    buttonOK.Enabled = buttonCancel.Enabled = false;
                    buttonOK2.Enabled = buttonOK2.Visible = true;
                    Phase = UpdatePhase.Latest;
                    break;
                case UpdateResult.NewVerFound:
                    WindowState = FormWindowState.Normal;
                    pbIcon.Image = SystemIcons.Information.ToBitmap();
                    lblMessage.Text = string.Format(resStrs[1], VersionToDownload.Major);
                    buttonOK2.Visible = buttonOK2.Enabled = false;
                    buttonOK.Visible = buttonCancel.Visible = true;
                    Phase = UpdatePhase.Found;
                    if(string.IsNullOrEmpty(strReleaseNote) == false) {
                        tbReleaseNote.Text = strReleaseNote;
                        tbReleaseNote.Visible = true;
                        Height += TEXTBOXHEIGHT;
                    }
                    break;
                case UpdateResult.NewBetaFound:
                    WindowState = FormWindowState.Normal;
                    pbIcon.Image = SystemIcons.Information.ToBitmap();
                    lblMessage.Text = string.Format(resStrs[2], VersionToDownload.Major, BetaRevToDownload);
                    buttonOK2.Visible = buttonOK2.Enabled = false;
                    buttonOK.Visible = buttonCancel.Visible = true;
                    Phase = UpdatePhase.BetaFound;
                    if(string.IsNullOrEmpty(strReleaseNoteBeta) == false) {
                        tbReleaseNote.Text = strReleaseNoteBeta;
                        tbReleaseNote.Visible = true;
                        Height += TEXTBOXHEIGHT;
                    }
                    break;
                case UpdateResult.Error:
                    if(fCheckOnly) {
                        Close();
                        return;
                    }
                    pbIcon.Image = SystemIcons.Error.ToBitmap();
                    lblMessage.Text = resStrs[7];
                    buttonOK.Enabled = false;
                    Phase = UpdatePhase.Error;
                    buttonOK.Enabled = buttonCancel.Enabled = false;
                    buttonOK2.Enabled = buttonOK2.Visible = true;
                    break;
            }
        }
        /// <summary>
        /// Splits the version text on CRLF and needs at least three lines: versions, sizes and
        /// hashes. WebExceptions map to Error. Any other inner exception is rethrown out of the
        /// callback. Sizes and hashes are parsed before the version line is checked. If the release
        /// field fails to parse, the result is Error.
        /// </summary>
        private UpdateResult CheckCompleteCore(string str, AggregateException ae) {
            error = UpdateError.None;

            if(ae != null) {
                WebException wex = ae.InnerException as WebException;
                if(wex != null) {
                    switch(wex.Status) {
                        case WebExceptionStatus.NameResolutionFailure:
                            error = UpdateError.ServerNotFound;
                            break;
                        case WebExceptionStatus.ProtocolError:
                            HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
                            if(wex.Response != null && wex.Response is HttpWebResponse) {
                                statusCode = ((HttpWebResponse)wex.Response).StatusCode;
                            }
                            error = (statusCode == HttpStatusCode.NotFound) ?
                                UpdateError.VersionFileNotFount : UpdateError.UnknownNetworkError;
                            break;
                        default:
                            error = UpdateError.UnknownNetworkError;
                            break;
                    }
                    return UpdateResult.Error;
                }
                throw ae.InnerException;
            }

            if(string.IsNullOrEmpty(str) == false) {
                string[] strs = str.Split(new[] { "\r\n" }, StringSplitOptions.None);

                Version version, betaVersion;
                int bet;
                if(strs.Length >= 3) {
                    ParseSizes(strs[1]);
                    ParseHashes(strs[2]);
                    if(TryParseVersion(strs[0], out version, out betaVersion, out bet) && version != null) {
                        // With no installed release, the remote release wins unless it is older
                        // than the installed beta. A beta is then offered only for the same beta
                        // version with a higher revision.
                        if(LocalVersion == null) {
                            if((LocalBetaVersion == null) || (version >= LocalBetaVersion)) {
                                VersionToDownload = version;
                                return UpdateResult.NewVerFound;
                            }
                            if((!fNoBeta && (betaVersion != null) && (betaVersion == LocalBetaVersion)) && (bet > LocalBetaRevision)) {
                                VersionToDownload = betaVersion;
                                BetaRevToDownload = bet;
                                return UpdateResult.NewBetaFound;
                            }
                        }
                        else {
                            // Example: local "5;6;2" and remote "5;6;3". Release 5.0 is not newer,
                            // but beta 6.0 is at least 5.0 and equals the local beta with revision
                            // 3 > 2, so NewBetaFound gives VersionToDownload 6.0 and
                            // BetaRevToDownload 3. Remote "6;6;3" returns NewVerFound at this
                            // line.
                            if(version > LocalVersion) {
                                VersionToDownload = version;
                                return UpdateResult.NewVerFound;
                            }
                            if(!fNoBeta && (betaVersion != null) && (betaVersion >= LocalVersion) &&
                                ((LocalBetaVersion == null) || (betaVersion > LocalBetaVersion) || ((betaVersion == LocalBetaVersion) && (bet > LocalBetaRevision)))) {
                                VersionToDownload = betaVersion;
                                BetaRevToDownload = bet;
                                return UpdateResult.NewBetaFound;
                            }
                        }

                        VersionToDownload = null;
                        return UpdateResult.Latest;
                    }
                }
            }
            return UpdateResult.Error;
        }

        /// <summary>
        /// Sets up the bar and the buttons before starting the transfer, so only Cancel is usable
        /// while the download runs. The installer always lands under the same name in the temp
        /// folder.
        /// </summary>
        private void StartDownload() {
            if(VersionToDownload != null) {
                // init controls
                InitializeProgressBar();

                ExecutablePath = Path.GetTempPath() + NAME_EXE;
                Phase = UpdatePhase.Dowloading;

                buttonOK.Enabled = buttonOK.Visible = buttonOK2.Enabled = buttonOK2.Visible = false;
                buttonCancel.Enabled = buttonCancel.Visible = true;
                lblPercent.Visible = true;
                DownloadHelper.StartAsync(maekURL(), ExecutablePath, ct, ReportProgress, DownloadComplete);
                lblMessage.Text = string.Format(resStrs[4], "EvbeTec ver " + VersionToDownload.Major + (BetaRevToDownload > 0 ? " β" + BetaRevToDownload : ""));
            }
        }

        /// <summary>
        /// Uses the beta size when BetaRevToDownload &gt; 0, otherwise the release size. A size of
        /// 0 leaves TotalSize at 0 and shows a marquee with resStrs[9] instead of a byte count.
        /// Example: BetaFileSize 2000 sets Maximum 2000 and the label to "0 / 2000 bytes ( 0% )".
        /// </summary>
        private void InitializeProgressBar() {
            TotalSize = 0;
            if(BetaRevToDownload > 0) {
                if(BetaFileSize > 0) {
                    TotalSize = progressBar1.Maximum = BetaFileSize;
                    progressBar1.Style = ProgressBarStyle.Continuous;
                    if(taskbarList != null) {
                        taskbarList.SetProgressValue(this.Handle, 0, TotalSize);
                    }
                }
                else {
                    progressBar1.Style = ProgressBarStyle.Marquee;
                }
            }
            else if(FileSize > 0) {
                TotalSize = progressBar1.Maximum = FileSize;
                progressBar1.Style = ProgressBarStyle.Continuous;
                if(taskbarList != null) {
                    taskbarList.SetProgressValue(this.Handle, 0, TotalSize);
                }
            }
            else {
                progressBar1.Style = ProgressBarStyle.Marquee;
            }

            progressBar1.Visible = true;
            if(TotalSize > 0) {
                lblPercent.Text = "0 / " + TotalSize + " bytes ( 0% )";

                if(taskbarList != null) {
                    taskbarList.SetProgressState(this.Handle, TBPFLAG.NORMAL);
                }
            }
            else {
                lblPercent.Text = resStrs[9];
            }
        }

        /// <summary>
        /// BeginInvoke moves the update onto the UI thread. total is the running byte count, so 500
        /// of 2000 shows "500 / 2000 bytes ( 25% )".
        /// </summary>
        private void ReportProgress(int total) {
            BeginInvoke(new Action(() => {
                // ProgressBar.Value throws above Maximum, so a total past the advertised size
                // switches the label to resStrs[9] instead.
                if(total <= progressBar1.Maximum) {
                    progressBar1.Value = total;
                    lblPercent.Text = string.Concat(total, " / ", TotalSize, " bytes ( ", ((int)(((double)total) / TotalSize * 100)).ToString(), "% )");

                    if(taskbarList != null) {
                        taskbarList.SetProgressValue(this.Handle, total, TotalSize);
                    }
                }
                else {
                    lblPercent.Text = resStrs[9];
                }
            }));
        }

        /// <summary>
        /// A failure or cancel marks the taskbar as error, shows the reason and deletes the partial
        /// file through OnError. On success the hash is checked before anything is launched. The
        /// form closes only after Process.Start succeeds.
        /// </summary>
        private void DownloadComplete(AggregateException aex) {
            if(aex != null) {
                if(taskbarList != null) {
                    taskbarList.SetProgressState(this.Handle, TBPFLAG.ERROR);
                }
                if(aex.InnerException is OperationCanceledException) {
                    Phase = UpdatePhase.Canceled;
                    pbIcon.Image = SystemIcons.Exclamation.ToBitmap();
                    lblMessage.Text = resStrs[6];
                }
                else {
                    Phase = UpdatePhase.Error;
                    pbIcon.Image = SystemIcons.Error.ToBitmap();
                    lblMessage.Text = resStrs[7] + " " + aex.InnerException.Message;
                }
                OnError();
                return;
            }

            if(taskbarList != null) {
                taskbarList.SetProgressState(this.Handle, TBPFLAG.NOPROGRESS);
            }
            
            if(CheckHashes() == false) {
                Phase = UpdatePhase.Error;
                pbIcon.Image = SystemIcons.Error.ToBitmap();
                lblMessage.Text = resStrs[7] + " " + resStrs[10];
                OnError();
                return;
            }

            Phase = UpdatePhase.Finished;
            // The last progress report may fall short of Maximum, so the bar is filled explicitly.
            progressBar1.Value = progressBar1.Maximum;
            progressBar1.Refresh();
            lblMessage.Text = string.Format(resStrs[5], "EvbeTec ver " + VersionToDownload.Major + (BetaRevToDownload > 0 ? " β" + BetaRevToDownload : ""));
            lblPercent.Visible = false;

            try {
                Process.Start(ExecutablePath);
            }
            catch(Win32Exception w32) {
                // A declined elevation prompt is shown as a cancel rather than an error.
                if(w32.NativeErrorCode == 1223/*ERROR_CANCELLED*/) {
                    Phase = UpdatePhase.Canceled;
                    pbIcon.Image = SystemIcons.Exclamation.ToBitmap();
                    lblMessage.Text = resStrs[6];
                }
                else {
                    Phase = UpdatePhase.Error;
                    pbIcon.Image = SystemIcons.Error.ToBitmap();
                    lblMessage.Text = resStrs[7] + " " + w32.Message;
                }
                OnError();
                return;
            }
            catch(Exception ex) {
                Phase = UpdatePhase.Error;
                pbIcon.Image = SystemIcons.Error.ToBitmap();
                lblMessage.Text = resStrs[7] + " " + ex.Message;
                OnError();
                return;
            }
            this.Close();
        }

        /// <summary>
        /// ComputeMD5Core yields uppercase hex, so the comparison ignores case to also accept
        /// lowercase hashes in the version file.
        /// </summary>
        private bool CheckHashes() {
            var hash = ComputeMD5Core(ExecutablePath);
            return string.Equals(hash, BetaRevToDownload > 0 ? BetaFileHash : FileHash, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Leaves buttonOK2 as the only control, so its handler can close the form from the Error
        /// or Canceled phase.
        /// </summary>
        private void OnError() {
            buttonOK.Enabled = buttonOK.Visible = buttonCancel.Enabled = buttonCancel.Visible = false;
            buttonOK2.Enabled = buttonOK2.Visible = true;
            progressBar1.Visible = lblPercent.Visible = false;

            DeleteTempFile();
        }

        /// <summary>
        /// Failures are swallowed so that cleanup cannot replace the error already shown.
        /// </summary>
        private void DeleteTempFile() {
            try {
                if(File.Exists(ExecutablePath)) {
                    File.Delete(ExecutablePath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Only the major number is used: version 6.0 with revision 3 appends "_6_3", and a release
        /// 6.0 appends "_6".
        /// </summary>
        private string maekURL() {
            if(BetaRevToDownload > 0) {
                return URL_INSTALLER + @"_" + VersionToDownload.Major + @"_" + BetaRevToDownload;
            }
            return URL_INSTALLER + @"_" + VersionToDownload.Major;
        }
        /// <summary>
        /// Returns true whenever there are exactly three fields, even if some fail to parse, so
        /// callers must still check the outputs for null. Example: "5;6;3" gives 5.0, 6.0 and 3.
        /// </summary>
        private static bool TryParseVersion(string s, out Version current, out Version beta, out int betaRev) {
            betaRev = 0;
            current = beta = null;

            if(string.IsNullOrEmpty(s) == false) {
                string[] strs = s.Split(';');
                if(strs.Length == 3) {
                    Version.TryParse(formatVersionStr(strs[0]), out current);
                    Version.TryParse(formatVersionStr(strs[1]), out beta);
                    int.TryParse(strs[2], out betaRev);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Version.TryParse needs at least major and minor, so "5" becomes "5.0".
        /// </summary>
        private static string formatVersionStr(string s) {
            if(s != null && !s.Contains(".")) {
                s += ".0";
            }
            return s;
        }
        /// <summary>
        /// Produces 32 uppercase hex characters for the 16-byte digest. Any open or read failure
        /// returns null instead of throwing.
        /// </summary>
        private static string ComputeMD5Core(string path) {
            try {
                using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    using(MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider()) {
                        byte[] bs = md5.ComputeHash(fs);
                        var sb = new StringBuilder(bs.Length);
                        for(int i = 0; i < bs.Length; i++) {
                            sb.Append(bs[i].ToString("X2"));
                        }
                        return sb.ToString();
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
