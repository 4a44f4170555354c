/*
 * Shows a modal-style about box for one plugin, filled from a PluginInformation object. The
 * constructor copies the plugin's name, author, path, version, date, support link, description and
 * certification icon into the controls. It then centres the form over the caller's rectangle and
 * scales it for the DPI of the monitor at that point. Escape, the OK button and the support link
 * are the only interactions. OptionDialogCallbackInfo is a separate small data holder for option
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using QTPlugin;
using PritaNix.Interop;
using static PritaNix.Interop.NativeMethods;

namespace PritaNix {
/// <summary>
/// Carries a callback kind and an optional plugin ID; the two change flags start false and are set
/// by whoever receives the object.
/// </summary>
internal sealed class OptionDialogCallbackInfo {
    public OptionDialogCallbackInfo(OptionCallbackKind callBackKind, string pluginID = null) {
        this.CallBackKind = callBackKind;
        this.PluginID = pluginID;
    }

    public bool LanguageFileChanged;
    public bool ReBarBackgroundColorChanged;
    public string PluginID;
    public OptionCallbackKind CallBackKind;
}

//-----------------------------
// Plugin version dialog
//------
internal class PluginAboutForm : DpiAwareForm {
    public PluginAboutForm(PluginInformation pi, Rectangle rctParent) {
        InitializeComponent();

        Font = Graphic.CreateDefaultFont();

        SuspendLayout();
        Text = pi.Name;
        pbLargeImage.Image = pi.ImageLarge;
        lblName.Text = pi.Name;
        lblAuthor.Text = pi.Author;
        tbPath.Text = pi.Path;
        lblVersion.Text = pi.Version;
        // A LastUpdate of DateTime.MinValue means no date was supplied, so the file's last write
        // time is shown instead; if the file is missing or FileInfo throws, lblDate keeps its
        // designer text.
        if (pi.LastUpdate == DateTime.MinValue) {
            try {
                FileInfo fi = new FileInfo(pi.Path);
                if (fi.Exists) {
                    lblDate.Text = fi.LastWriteTime.ToShortDateString();
                }
            }
            catch {
            }
        }
        else {
            lblDate.Text = pi.LastUpdate.ToShortDateString();
        }
        llblURL.Text = pi.SupportURL;
        tbDescription.Text = pi.Description;
        lblName.Font = new Font(Font.FontFamily, 12.0f, FontStyle.Bold);
        // Certified plugins get the bundled certificate image, others a bitmap of the system
        // warning icon.
        pbCertificated.Image = pi.Certificated ? Resources_Image.certificated : SystemIcons.Warning.ToBitmap();
        ResumeLayout();
        // Centring example: parent X=100, Width=800 and form Width=548 give X = 100 + (800-548)/2
        // = 226.
        Location = new Point(rctParent.X + (rctParent.Width - Width) / 2, // x center
                      rctParent.Y + (rctParent.Height - Height) / 2); // y center
        // Scaling is read for the monitor at Location, so Location must be set first; a scaling of
        // 1.5 makes the large image 36x36.
        float scaling = DpiManager.GetScalingFromPoint(Location);
        pbLargeImage.Size = new Size(
            Graphic.ScaleBy(scaling, 24),
            Graphic.ScaleBy(scaling, 24)
        );
        ScaleBeforeHandleIsCreated(Location);
    }

    #region protected Event Handler
    /// <summary>
    /// KeyPreview is set in InitializeComponent, so Escape reaches this handler even while a child
    /// control has focus.
    /// </summary>
    private void PluginAboutForm_KeyDown(object sender, KeyEventArgs e) {
        if (e.KeyCode == Keys.Escape) {
            Close();
        }
    }

    private void llblURL_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
        if (!String.IsNullOrWhiteSpace(llblURL.Text)) {
            // The link text is passed to Process.Start as is, so the shell opens it with its
            // default handler.
            Process.Start(llblURL.Text);
        }
    }

    private void btnOK_Click(object sender, EventArgs e) {
        Close();
    }
    #endregion

    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        pbLargeImage = new PictureBox();
        lblName = new Label();
        lblVersionTitle = new Label();
        lblAuthorTitle = new Label();
        lblDateTitle = new Label();
        lblURLTitle = new Label();
        lblDescriptionTitle = new Label();
        lblVersion = new Label();
        lblAuthor = new Label();
        lblDate = new Label();
        tbDescription = new TextBox();
        btnOK = new Button();
        llblURL = new QLinkLabel();
        lblPathTitle = new Label();
        tbPath = new TextBox();
        tableLayoutPanel1 = new TableLayoutPanel();
        pbCertificated = new PictureBox();
        ((System.ComponentModel.ISupportInitialize)(pbLargeImage)).BeginInit();
        tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(pbCertificated)).BeginInit();
        SuspendLayout();

        pbLargeImage.Location = new Point(31, 16);
        pbLargeImage.Margin = new Padding(3, 2, 3, 2);
        pbLargeImage.Name = "pbLargeImage";
        pbLargeImage.Size = new Size(24, 24);
        pbLargeImage.TabIndex = 13;
        pbLargeImage.TabStop = false;

        lblName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lblName.AutoEllipsis = true;
        lblName.Location = new Point(115, 12);
        lblName.Name = "lblName";
        lblName.Size = new Size(420, 42);
        lblName.TabIndex = 12;
        lblName.TextAlign = ContentAlignment.MiddleLeft;

        lblVersionTitle.Dock = DockStyle.Fill;
        lblVersionTitle.Location = new Point(3, 0);
        lblVersionTitle.Margin = new Padding(3, 0, 6, 0);
        lblVersionTitle.Name = "lblVersionTitle";
        lblVersionTitle.Size = new Size(96, 22);
        lblVersionTitle.TabIndex = 0;
        lblVersionTitle.Text = "Version";
        lblVersionTitle.TextAlign = ContentAlignment.TopRight;

        lblAuthorTitle.Dock = DockStyle.Fill;
        lblAuthorTitle.Location = new Point(3, 22);
        lblAuthorTitle.Margin = new Padding(3, 0, 6, 0);
        lblAuthorTitle.Name = "lblAuthorTitle";
        lblAuthorTitle.Size = new Size(96, 22);
        lblAuthorTitle.TabIndex = 1;
        lblAuthorTitle.Text = "Author";
        lblAuthorTitle.TextAlign = ContentAlignment.TopRight;

        lblDateTitle.Dock = DockStyle.Fill;
        lblDateTitle.Location = new Point(3, 70);
        lblDateTitle.Margin = new Padding(3, 0, 6, 0);
        lblDateTitle.Name = "lblDateTitle";
        lblDateTitle.Size = new Size(96, 22);
        lblDateTitle.TabIndex = 3;
        lblDateTitle.Text = "Last Update";
        lblDateTitle.TextAlign = ContentAlignment.TopRight;

        lblURLTitle.Dock = DockStyle.Fill;
        lblURLTitle.Location = new Point(3, 182);
        lblURLTitle.Margin = new Padding(3, 0, 6, 0);
        lblURLTitle.Name = "lblURLTitle";
        lblURLTitle.Size = new Size(96, 80);
        lblURLTitle.TabIndex = 5;
        lblURLTitle.Text = "Support URL";
        lblURLTitle.TextAlign = ContentAlignment.TopRight;

        lblDescriptionTitle.Dock = DockStyle.Top;
        lblDescriptionTitle.Location = new Point(3, 92);
        lblDescriptionTitle.Margin = new Padding(3, 0, 6, 0);
        lblDescriptionTitle.Name = "lblDescriptionTitle";
        lblDescriptionTitle.Size = new Size(96, 22);
        lblDescriptionTitle.TabIndex = 4;
        lblDescriptionTitle.Text = "Description";
        lblDescriptionTitle.TextAlign = ContentAlignment.TopRight;

        lblVersion.AutoSize = true;
        lblVersion.Location = new Point(108, 0);
        lblVersion.Name = "lblVersion";
        lblVersion.Size = new Size(50, 20);
        lblVersion.TabIndex = 6;
        lblVersion.Text = "0.0.0.0";

        lblAuthor.AutoSize = true;
        lblAuthor.Location = new Point(108, 22);
        lblAuthor.Name = "lblAuthor";
        lblAuthor.Size = new Size(81, 20);
        lblAuthor.TabIndex = 6;
        lblAuthor.Text = "John Smith";

        lblDate.AutoSize = true;
        lblDate.Location = new Point(108, 70);
        lblDate.Name = "lblDate";
        lblDate.Size = new Size(85, 20);
        lblDate.TabIndex = 8;
        lblDate.Text = "2100-01-01";

        tbDescription.BackColor = SystemColors.Control;
        tbDescription.BorderStyle = BorderStyle.None;
        tbDescription.Dock = DockStyle.Fill;
        tbDescription.Location = new Point(108, 95);
        tbDescription.Multiline = true;
        tbDescription.Name = "tbDescription";
        tbDescription.ReadOnly = true;
        tbDescription.Size = new Size(412, 84);
        tbDescription.TabIndex = 9;

        btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnOK.Location = new Point(440, 325);
        btnOK.Name = "btnOK";
        btnOK.Size = new Size(96, 29);
        btnOK.TabIndex = 1;
        btnOK.Text = "OK";
        btnOK.UseVisualStyleBackColor = true;
        btnOK.Click += btnOK_Click;

        llblURL.AutoEllipsis = true;
        llblURL.AutoSize = true;
        llblURL.Dock = DockStyle.Fill;
        llblURL.Location = new Point(108, 182);
        llblURL.Name = "llblURL";
        llblURL.Size = new Size(412, 80);
        llblURL.TabIndex = 10;
        llblURL.TabStop = true;
        llblURL.Text = "http://sampleurl.com";
        llblURL.LinkClicked += llblURL_LinkClicked;

        lblPathTitle.Dock = DockStyle.Fill;
        lblPathTitle.Location = new Point(3, 44);
        lblPathTitle.Margin = new Padding(3, 0, 6, 0);
        lblPathTitle.Name = "lblPathTitle";
        lblPathTitle.Size = new Size(96, 26);
        lblPathTitle.TabIndex = 2;
        lblPathTitle.Text = "Path";
        lblPathTitle.TextAlign = ContentAlignment.TopRight;

        tbPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tbPath.BackColor = SystemColors.Control;
        tbPath.BorderStyle = BorderStyle.None;
        tbPath.Location = new Point(111, 44);
        tbPath.Margin = new Padding(6, 0, 3, 3);
        tbPath.Name = "tbPath";
        tbPath.ReadOnly = true;
        tbPath.Size = new Size(409, 20);
        tbPath.TabIndex = 7;
        tbPath.Text = "C:\\foo\\bar";

        tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(lblVersionTitle, 0, 0);
        tableLayoutPanel1.Controls.Add(lblAuthorTitle, 0, 1);
        tableLayoutPanel1.Controls.Add(lblPathTitle, 0, 2);
        tableLayoutPanel1.Controls.Add(tbDescription, 1, 4);
        tableLayoutPanel1.Controls.Add(lblDate, 1, 3);
        tableLayoutPanel1.Controls.Add(tbPath, 1, 2);
        tableLayoutPanel1.Controls.Add(lblAuthor, 1, 1);
        tableLayoutPanel1.Controls.Add(lblVersion, 1, 0);
        tableLayoutPanel1.Controls.Add(lblURLTitle, 0, 5);
        tableLayoutPanel1.Controls.Add(lblDateTitle, 0, 3);
        tableLayoutPanel1.Controls.Add(llblURL, 1, 5);
        tableLayoutPanel1.Controls.Add(lblDescriptionTitle, 0, 4);
        tableLayoutPanel1.Location = new Point(12, 57);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 6;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.Size = new Size(523, 262);
        tableLayoutPanel1.TabIndex = 0;
            
        pbCertificated.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pbCertificated.Location = new Point(500, 16);
        pbCertificated.Name = "pbCertificated";
        pbCertificated.Size = new Size(32, 32);
        pbCertificated.TabIndex = 14;
        pbCertificated.TabStop = false;

        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(548, 366);
        Controls.Add(pbCertificated);
        Controls.Add(tableLayoutPanel1);
        Controls.Add(lblName);
        Controls.Add(pbLargeImage);
        Controls.Add(btnOK);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        KeyPreview = true;
        Margin = new Padding(3, 4, 3, 4);
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(222, 309);
        Name = "PluginAboutForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        KeyDown += PluginAboutForm_KeyDown;
        ((System.ComponentModel.ISupportInitialize)(pbLargeImage)).EndInit();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(pbCertificated)).EndInit();
        ResumeLayout(false);
    }

    private IContainer components;
    private PictureBox pbLargeImage;
    private Label lblName;
    private Label lblVersionTitle;
    private Label lblAuthorTitle;
    private Label lblDateTitle;
    private Label lblURLTitle;
    private Label lblDescriptionTitle;
    private Label lblVersion;
    private Label lblAuthor;
    private Label lblDate;
    private TextBox tbDescription;
    private Button btnOK;
    private QLinkLabel llblURL;
    private Label lblPathTitle;
    private TextBox tbPath;
    private TableLayoutPanel tableLayoutPanel1;
    private PictureBox pbCertificated;
}
}
