/*
 * Lets the user set a text color and a background color for the files or folders passed on the
 * command line, or for their file extensions, and stores them as string-array values under a
 * per-user registry key. Load checks that every path exists, reads any matching registry entries
 * into the two color buttons and their checkable group boxes, and draws a preview and a stacked
 * icon. OK rewrites the whole Colors key, Remove deletes only the matching entries, and Reset all
 * deletes the key itself. After a change, Notify sends an update message to every top-level window
 * whose caption equals a fixed string. A color is kept as a Win32 COLORREF int whose top byte,
 * when set, marks the color as disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ViewColorSetter
{
    public class ViewColorSetterForm : Form
    {
        /// <summary>
        /// Minimum length of a stored string array: key (path or extension), fore color, back color
        /// and condition. A fifth, optional element holds the extension value.
        /// </summary>
        private const int VALUELENGTH = 4;
        #region Constants

        /// <summary>
        /// ResetAll deletes the subkey named "Colors" under this root, so this root and
        /// REGNAME_COLOR must stay in step.
        /// </summary>
        private const string REGNAME_ROOT = @"Software\Zenrabex\EvbeTec\FolderView";
        private const string REGNAME_COLOR = @"Software\Zenrabex\EvbeTec\FolderView\Colors";
        /// <summary>
        /// enumWndProc_AllMessageListenerWindows compares window captions to this text exactly.
        /// </summary>
        private const string WINDOWCAPTION = "EvbeTecMessageListenerWindow";
        private const int WM_APP = 0x8000;
        private const int MLW_FIRST = 0x8000;
        /// <summary>
        /// 0x8000 + 27 = 0x801B, the message id sent to each listener window.
        /// </summary>
        public const int MLW_UPDATE_FOLDERVIEW_COLOR = MLW_FIRST + 27;

        #endregion

        /// <summary>
        /// Stays null when no arguments are given. Load then reports an error and closes before any
        /// other method reads it.
        /// </summary>
        private readonly string[] paths;
        /// <summary>
        /// True when no path is a directory. Together with at least one extension, it decides
        /// whether the extension checkbox is enabled.
        /// </summary>
        private bool fOnlyFiles;

        public ViewColorSetterForm(string[] args)
        {
            this.InitializeComponent();
            if (args != null && args.Length > 0) {
                this.paths = args;
            }
            // Runs after InitializeComponent, so it overrides the designer height of 63 with the
            // value from Graphic.ScaleX.
            this.lblPath.Height = Graphic.ScaleX(63);
        }
        #region Register utility

        /// <summary>
        /// レジストリのデータを解析する
        /// </summary>
        /// <param name="strs"></param>
        /// <param name="colorFore"></param>
        /// <param name="colorBack"></param>
        /// <param name="conditions"></param>
        /// <param name="enableds"></param>
        private static void ParseRegValue(string[] strs, out int colorFore, out int colorBack, out FolderViewColorConditions conditions, out FolderViewColorEnabledConditions enableds)
        {
            // データ形式はQTTab_FolderView_SetFileColor.vbs参照
            colorFore = colorBack = -1;
            // The colors default to -1, which has the top byte set, so IsValidColor treats them as
            // disabled. Masking -1 with 0x00ffffff gives 0xFFFFFF.
            conditions = 0;
            enableds = FolderViewColorEnabledConditions.Disabled;
            // Arrays shorter than four elements leave all the defaults in place. Element 0 (the
            // path or extension) is not read here.
            if (strs != null && strs.Length >= VALUELENGTH) {
                int c, d;
                // On a parse failure, int.TryParse writes 0 over the -1 default, so a non-numeric
                // field becomes 0, an enabled black. Example: {"C:\a.txt","255","-16777216","0"}
                // gives fore 255 (enabled) and back 0xFF000000 (disabled).
                int.TryParse(strs[1], out colorFore);
                int.TryParse(strs[2], out colorBack);
                int.TryParse(strs[3], out c);
                conditions = (FolderViewColorConditions)c;
                if (strs.Length >= VALUELENGTH + 1) {
                    // Only a fifth element changes enableds. Four-element arrays keep Disabled.
                    int.TryParse(strs[4], out d); // 拡張値は任意
                    enableds = (FolderViewColorEnabledConditions)d;
                }
            }
        }
        /// <summary>
        /// pathsに含まれるすべての拡張子を取得する。
        /// </summary>
        /// <returns></returns>
        private List<string> GetExtensions()
        {
            // Path.GetExtension includes the dot. The duplicate check ignores case, so "a.TXT" and
            // "b.txt" give just [".TXT"], keeping the first spelling seen. Paths with no extension
            // add nothing, and a path that makes GetExtension throw is skipped.
            var list = new List<string>();
            foreach (var x in this.paths) {
                try {
                    string e = Path.GetExtension(x);
                    if (string.IsNullOrEmpty(e) == false && list.Contains(e, StringComparer.CurrentCultureIgnoreCase) == false) {
                        list.Add(e);
                    }
                } catch { }
            }
            return list;
        }

        #endregion

        #region UI init

        /// <summary>
        /// 言語ファイルからリソースを取得してコントロールに適用する。
        /// </summary>
        private void Localize()
        {
            this.cgbForeColor.Text = Resource.foreColor;
            this.cgbBackColor.Text = Resource.backColor;
            this.btnChooseTextColor.Text = this.btnChooseBackColor.Text = Resource.chooseColor;
            // The checkbox caption lists the current extensions joined by ", ", for example ".txt,
            // .log".
            this.chbUseExtension.Text = string.Format(Resource.applyToExtensions, string.Join(", ", GetExtensions()));
            this.btnResetAll.Text = Resource.resetall2;
            this.buttonOK.Text = Resource.buttonOK;
            this.buttonCancel.Text = Resource.buttonCancel;
            this.btnRemove.Text = Resource.buttonRemove;
            // フォントの反映
            try {
                // If the resource font name or size cannot be used, the exception is swallowed and
                // the designer font stays.
                this.Font = new System.Drawing.Font(Resource.font, float.Parse(Resource.fontSize));
            } catch { }
        }

        /// <summary>
        /// アイコンを取得する
        /// </summary>
        private void SetIcon()
        {
            var image = new System.Drawing.Bitmap(48, 48);
            using (var g = System.Drawing.Graphics.FromImage(image)) {
                // Icons are drawn as a diagonal stack. delta = min(5, count-1) sets both the
                // shrink and the step. With three paths, delta is 2 and each icon is 44 px. Icon 0
                // goes at (4,4), icon 1 at (2,2) and icon 2 at (0,0), and later icons are painted
                // over earlier ones.
                int delta = Math.Min(5, this.paths.Length - 1);
                for (int i = 0; i < this.paths.Length; i++) {
                    // GetImage may return null. Such a path is simply skipped, and each image is
                    // disposed after it has been drawn.
                    using (var iconimage = PInvoke.GetImage(this.paths[i], SHIL.EXTRALARGE)) {
                        if (iconimage != null) {
                            g.DrawImage(iconimage,
                                new System.Drawing.Rectangle((delta - i) * 2, (delta - i) * 2, 48 - delta * 2, 48 - delta * 2),
                                new System.Drawing.Rectangle(0, 0, 48, 48), System.Drawing.GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            this.pbIcon.Size = new System.Drawing.Size(48, 48);
            this.pbIcon.Image = image;
        }
        /// <summary>
        /// 複数ファイルならファイル名を羅列したものをテキストボックスに表示する。
        /// </summary>
        private void UpdateTextLabels()
        {
            // Both branches build the text with +=, so it must be cleared first, or toggling the
            // checkbox would append a second list.
            this.lblPath.Clear();
            if (this.chbUseExtension.Checked) {
                // 拡張子がリストされる場合
                var list = GetExtensions();
                if (list.Count == 1) {
                    this.lblPath.Text = list[0];
                } else {
                    foreach (var x in list) {
                        this.lblPath.Text += x + "\r\n";
                    }
                    // The window title changes only when more than one item is listed.
                    this.Text = "EvbeTec - " + list.Count + " items";
                }
                // In extension mode no tooltip is shown, since the box already holds the whole
                // extension list.
                this.toolTip.RemoveAll();
            } else {
                // ファイルがリストされる場合
                string t = string.Empty;
                if (this.paths.Length == 1) {
                    try {
                        this.lblPath.Text = Path.GetFileName(this.paths[0]);
                    } catch { }
                    // The box shows only file names, while the tooltip carries the full paths, one
                    // per line when there are several.
                    t = this.paths[0];
                } else {
                    foreach (string x in this.paths) {
                        try {
                            this.lblPath.Text += Path.GetFileName(x) + "\r\n";
                        } catch { }
                        t += x + "\r\n";
                    }
                    this.Text = "EvbeTec - " + this.paths.Length + " items";
                }
                this.toolTip.SetToolTip(this.lblPath, t);
            }
        }

        /// <summary>
        /// テキストボックスに文字列色を反映させる
        /// </summary>
        private void UpdateTextColors()
        {
            // An unchecked group previews the system default colors instead of the chosen one.
            this.lblPath.ForeColor = this.cgbForeColor.Checked ? this.btnChooseTextColor.Color : SystemColors.WindowText;
            this.lblPath.BackColor = this.cgbBackColor.Checked ? this.btnChooseBackColor.Color : SystemColors.Window;
        }

        #endregion

        /// <summary>
        /// Packs the chosen color with the group box state into the stored int; see MakeColor.
        /// </summary>
        private int ViewForeColor {
            get { return MakeColor(this.btnChooseTextColor.Color, this.cgbForeColor.Checked); }
        }
        private int ViewBackColor {
            get { return MakeColor(this.btnChooseBackColor.Color, this.cgbBackColor.Checked); }
        }


        /// <summary>
        /// 色のレジストリへの書き込み処理
        /// </summary>
        private void SaveColors()
        {
            // CreateSubKey opens the key or creates it, so a first save works on a clean registry.
            using (var key = Registry.CurrentUser.CreateSubKey(REGNAME_COLOR)) {
                if (key != null) {
                    var list = new List<string[]>();
                    var exts = GetExtensions();
                    // Every value name is deleted below, whether it is kept or not. Kept arrays
                    // are collected in list and written back afterwards, so the value names end up
                    // renumbered from 0 with no gaps.
                    foreach (string regvalue in key.GetValueNames()) {
                        if (string.IsNullOrEmpty(regvalue) == false) {
                            // データ形式はQTTab_FolderView_SetFileColor.vbs参照
                            var strs = key.GetValue(regvalue) as string[];
                            // Values that are not string arrays, or have fewer than four elements,
                            // fall through to the delete without being kept, so they are dropped.
                            if (strs != null && strs.Length >= VALUELENGTH) {
                                if (this.chbUseExtension.Checked) {
                                    // 拡張子ベースで同一拡張子かつファイル名指定は削除
                                    if ((strs[3] == "2" || strs[3] == "0") && exts.Contains(strs[0], StringComparer.CurrentCultureIgnoreCase)) {
                                        continue;
                                    }
                                } else {
                                    // ファイル名指定が有る場合は削除
                                    if (this.paths.Contains(strs[0], StringComparer.CurrentCultureIgnoreCase)) {
                                        continue; // 削除対象
                                    }
                                }
                                list.Add(strs);
                            }
                        }
                        key.DeleteValue(regvalue, false);
                    }

                    // New entries take the lowest indices, and the surviving older entries follow
                    // them.
                    int index = 0;
                    // レジストリに保存
                    if (this.chbUseExtension.Checked) {
                        // 拡張子ベース
                        foreach (string ext in exts) {
                            // 拡張子 前景色 背景色 ファイルの種別 拡張値
                            key.SetValue((index++).ToString(), new[] { ext, this.ViewForeColor.ToString(), this.ViewBackColor.ToString(), "0", "0" });
                        }
                    } else {
                        // ファイル名
                        foreach (string file in this.paths) {
                            key.SetValue((index++).ToString(), new[] { file, this.ViewForeColor.ToString(), this.ViewBackColor.ToString(), "0", "0" });
                        }
                    }
                    // 派生データを保存
                    foreach (var strs in list) {
                        key.SetValue((index++).ToString(), strs);
                    }
                }
            }
            // Notify runs after the key has been disposed, so the changes are in the registry
            // before listeners are told.
            this.Notify();
        }

        /// <summary>
        /// リセット
        /// </summary>
        private void Reset()
        {
            // Unlike SaveColors, entries match on the key field alone, whatever their condition
            // field holds. The remaining value names are left as they are and may have gaps until
            // the next save.
            using (var key = Registry.CurrentUser.CreateSubKey(REGNAME_COLOR)) {
                var exts = GetExtensions();
                // GetValueNames returns a snapshot array, so deleting values inside the loop does
                // not disturb the iteration.
                foreach (var regvalue in key.GetValueNames()) {
                    // データ形式はQTTab_FolderView_SetFileColor.vbs参照
                    var strs = key.GetValue(regvalue) as string[];
                    if (strs != null && strs.Length >= VALUELENGTH) {
                        if (this.chbUseExtension.Checked) {
                            // 拡張子指定が有る場合は削除
                            if (exts.Contains(strs[0], StringComparer.CurrentCultureIgnoreCase) == true) {
                                key.DeleteValue(regvalue, false);
                            }
                        } else {
                            // ファイル名指定が有る場合は削除
                            if (this.paths.Contains(strs[0], StringComparer.CurrentCultureIgnoreCase) == true) {
                                key.DeleteValue(regvalue, false);
                            }
                        }
                    }
                }
            }
            this.Notify();
        }

        /// <summary>
        /// 全てリセット
        /// </summary>
        private void ResetAll()
        {
            // The root is opened for writing. When it is missing, nothing is deleted and no
            // notification is sent.
            using (var key = Registry.CurrentUser.OpenSubKey(REGNAME_ROOT, true)) {
                if (key != null) {
                    // With false as the second argument, a missing Colors subkey does not throw.
                    key.DeleteSubKeyTree("Colors", false);
                    this.Notify();
                }
            }
        }

        private void Notify()
        {
            // EnumWindows calls the callback once for each top-level window; lParam is not used.
            PInvoke.EnumWindows(enumWndProc_AllMessageListenerWindows, IntPtr.Zero);
        }

        private static bool enumWndProc_AllMessageListenerWindows(IntPtr hwnd, IntPtr lParam)
        {
            // Returning true on every window keeps the enumeration going, so each window with a
            // matching caption gets the message, not only the first.
            if (PInvoke.GetWindowText(hwnd) == WINDOWCAPTION) {
                PInvoke.SendMessageTimeout(hwnd, MLW_UPDATE_FOLDERVIEW_COLOR, IntPtr.Zero, IntPtr.Zero);
            }
            return true;
        }

        #region for Main

        /// <summary>
        /// (int)FolderViewColor
        /// </summary>
        /// <returns></returns>
        public static int MakeColor(Color color, bool fEnabled)
        {
            // -16777216 is 0xFF000000. Example: Color.Red becomes COLORREF 255. When disabled, 255
            // | 0xFF000000 = -16776961.
            return ColorTranslator.ToWin32(color) | (fEnabled ? 0 : -16777216);
        }

        public static bool IsValidColor(int color)
        {
            // Any bit set in the top byte counts as disabled, so the -1 default from ParseRegValue
            // also fails this check.
            return (color & -16777216) == 0;
        }

        #endregion

        #region Event handler

        /// <summary>
        /// 初期化
        /// </summary>
        private void ViewColorSetterForm_Load(object sender, EventArgs e)
        {
            // コマンドライン引数の確認
            bool errorFlag = false;
            // A path passes validation only if it is a file or a directory. An empty string, a
            // missing path, or an exception from the existence checks marks an error.
            bool existDirectory = false;
            if (this.paths == null || this.paths.Length == 0) {
                errorFlag = true;
            } else {
                foreach (var x in this.paths) {
                    if (string.IsNullOrEmpty(x) == true) {
                        errorFlag = true;
                        break;
                    }
                    try {
                        if (File.Exists(x) == true) {
                            continue;
                        }
                        if (Directory.Exists(x) == true) {
                            existDirectory = true;
                            continue;
                        }
                    } catch { }
                    errorFlag = true;
                    break;
                }
            }
            if (errorFlag) {
                MessageBox.Show("File or Folder not found.");
                this.Close();
                return;
            }

            // Extension mode needs every path to be a file and at least one of them to have an
            // extension.
            this.fOnlyFiles = existDirectory == false;
            this.chbUseExtension.Enabled = this.fOnlyFiles && GetExtensions().Count > 0;

            // UI設定系
            this.UpdateTextLabels();
            this.Localize();
            // The starting values are the system colors marked disabled. They stay in use when no
            // registry entry matches.
            int colorFore = ViewColorSetterForm.MakeColor(SystemColors.WindowText, false);
            int colorBack = ViewColorSetterForm.MakeColor(SystemColors.Window, false);
            var conditions = (FolderViewColorConditions)0;
            FolderViewColorEnabledConditions eenabled = FolderViewColorEnabledConditions.Disabled;

            using (var key = Registry.CurrentUser.OpenSubKey(REGNAME_COLOR)) {
                int iKeyCount = 0;
                if (key != null) {
                    // Each stored key is compared with every path, ignoring case. Each hit
                    // overwrites the parsed values, so the last hit wins, and iKeyCount counts
                    // every hit. Extension entries never match here, because only full paths are
                    // compared.
                    foreach (string regvalue in key.GetValueNames()) {
                        // データ形式はQTTab_FolderView_SetFileColor.vbs参照
                        var strs = key.GetValue(regvalue) as string[];
                        if (strs != null && strs.Length >= VALUELENGTH) {
                            for (int ii = 0; ii < this.paths.Length; ii++) {
                                if (string.Equals(strs[0], this.paths[ii], StringComparison.CurrentCultureIgnoreCase)) {
                                    ParseRegValue(strs, out colorFore, out colorBack, out conditions, out eenabled);
                                    iKeyCount++;
                                }
                            }
                        }
                    }
                }
                // For a single path, the low 24 bits become the button colors. Each checkbox then
                // reflects that color's disabled bit, or both are checked when nothing was found.
                if (this.paths.Length == 1) {
                    this.btnChooseTextColor.Color = ColorTranslator.FromWin32(colorFore & 0x00ffffff);
                    this.btnChooseBackColor.Color = ColorTranslator.FromWin32(colorBack & 0x00ffffff);
                    if (iKeyCount > 0) {
                        this.cgbForeColor.Checked = ViewColorSetterForm.IsValidColor(colorFore);
                        this.cgbBackColor.Checked = ViewColorSetterForm.IsValidColor(colorBack);
                    } else {
                        this.cgbForeColor.Checked = this.cgbBackColor.Checked = true;
                    }
                } else {
                    // With several paths and more than one hit, the stored colors may differ, so
                    // the buttons fall back to the system colors. With zero or one hit, the parsed
                    // or default values are used.
                    if (iKeyCount > 1) {
                        // 複数ヒットしていたらデフォルト値
                        this.btnChooseTextColor.Color = SystemColors.WindowText;
                        this.btnChooseBackColor.Color = SystemColors.Window;
                    } else {
                        this.btnChooseTextColor.Color = ColorTranslator.FromWin32(colorFore & 0x00ffffff);
                        this.btnChooseBackColor.Color = ColorTranslator.FromWin32(colorBack & 0x00ffffff);
                    }
                    this.cgbForeColor.Checked = this.cgbBackColor.Checked = true;
                }
                // The preview and the icon are drawn last, once the colors, the checkbox states
                // and the paths are all settled.
                this.UpdateTextColors();
                this.SetIcon();
            }
        }

        /// <summary>
        /// 入力した値でレジストリを更新する
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The form closes right after the write, so OK cannot be undone from this dialog.
            this.SaveColors();
            this.Close();
        }

        /// <summary>
        /// 対象の色設定をレジストリから削除する
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.Reset();
            this.Close();
        }
        /// <summary>
        /// 全体の設定を初期化する
        /// </summary>
        private void btnResetAll_Click(object sender, EventArgs e)
        {
            // Only an OK answer deletes the whole key. The form stays open either way.
            if (DialogResult.OK == MessageBox.Show(Resource.resetall, "EvbeTec", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                this.ResetAll();
            }
        }

        /// <summary>
        /// とっとと撤退する
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void chbUseExtension_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateTextLabels();
        }

        private void btnChooseColors_ColorChanged(object sender, EventArgs e)
        {
            // Copies both chosen colors straight into the preview text box.
            this.lblPath.ForeColor = this.btnChooseTextColor.Color;
            this.lblPath.BackColor = this.btnChooseBackColor.Color;
        }

        private void cgbColors_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling either group reapplies the preview, switching between the chosen color and
            // the system default.
            this.UpdateTextColors();
        }

        #endregion

        #region 郷に入っては郷に従え

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private ViewColorSetter.ColorChooseButton btnChooseTextColor;
        private ViewColorSetter.ColorChooseButton btnChooseBackColor;
        private System.Windows.Forms.Button btnResetAll;
        /// <summary>
        /// The designer creates this checkbox disabled; Load enables it only when extension mode is
        /// possible.
        /// </summary>
        private System.Windows.Forms.CheckBox chbUseExtension;
        private System.Windows.Forms.PictureBox pbIcon;
        /// <summary>
        /// A read-only, borderless, multiline TextBox used both as the path list and as the color
        /// preview.
        /// </summary>
        private System.Windows.Forms.TextBox lblPath;
        private System.Windows.Forms.Button btnRemove;
        private ViewColorSetter.CheckableGroupBox cgbForeColor;
        private ViewColorSetter.CheckableGroupBox cgbBackColor;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.btnResetAll = new System.Windows.Forms.Button();
            this.chbUseExtension = new System.Windows.Forms.CheckBox();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lblPath = new System.Windows.Forms.TextBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.cgbBackColor = new ViewColorSetter.CheckableGroupBox();
            this.btnChooseBackColor = new ViewColorSetter.ColorChooseButton();
            this.cgbForeColor = new ViewColorSetter.CheckableGroupBox();
            this.btnChooseTextColor = new ViewColorSetter.ColorChooseButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.cgbBackColor.SuspendLayout();
            this.cgbForeColor.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(183, 198);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(87, 29);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(369, 198);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(87, 29);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // btnResetAll
            // 
            this.btnResetAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnResetAll.AutoSize = true;
            this.btnResetAll.Location = new System.Drawing.Point(12, 198);
            this.btnResetAll.Name = "btnResetAll";
            this.btnResetAll.Size = new System.Drawing.Size(104, 29);
            this.btnResetAll.TabIndex = 7;
            this.btnResetAll.Text = "Reset all colors...";
            this.btnResetAll.UseVisualStyleBackColor = true;
            this.btnResetAll.Click += new System.EventHandler(this.btnResetAll_Click);
            // 
            // chbUseExtension
            // 
            this.chbUseExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbUseExtension.AutoSize = true;
            this.chbUseExtension.Enabled = false;
            this.chbUseExtension.Location = new System.Drawing.Point(12, 162);
            this.chbUseExtension.Name = "chbUseExtension";
            this.chbUseExtension.Size = new System.Drawing.Size(335, 19);
            this.chbUseExtension.TabIndex = 10;
            this.chbUseExtension.Text = "Apply the colors to files with the same file extension as this";
            this.chbUseExtension.UseVisualStyleBackColor = true;
            this.chbUseExtension.CheckedChanged += new System.EventHandler(this.chbUseExtension_CheckedChanged);
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new System.Drawing.Point(12, 20);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(48, 48);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbIcon.TabIndex = 11;
            this.pbIcon.TabStop = false;
            // 
            // lblPath
            // 
            this.lblPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPath.BackColor = System.Drawing.SystemColors.Window;
            this.lblPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblPath.Location = new System.Drawing.Point(66, 12);
            this.lblPath.Multiline = true;
            this.lblPath.Name = "lblPath";
            this.lblPath.ReadOnly = true;
            this.lblPath.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.lblPath.Size = new System.Drawing.Size(390, 63);
            this.lblPath.TabIndex = 12;
            this.lblPath.WordWrap = false;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(276, 198);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(87, 29);
            this.btnRemove.TabIndex = 13;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // cgbBackColor
            // 
            this.cgbBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cgbBackColor.Checked = true;
            this.cgbBackColor.Controls.Add(this.btnChooseBackColor);
            this.cgbBackColor.IsRightToLeft = false;
            this.cgbBackColor.Location = new System.Drawing.Point(232, 81);
            this.cgbBackColor.Name = "cgbBackColor";
            this.cgbBackColor.Size = new System.Drawing.Size(224, 73);
            this.cgbBackColor.TabIndex = 15;
            this.cgbBackColor.Text = "Background Color";
            this.cgbBackColor.CheckedChanged += new System.EventHandler(this.cgbColors_CheckedChanged);
            // 
            // btnChooseBackColor
            // 
            this.btnChooseBackColor.Color = System.Drawing.Color.Empty;
            this.btnChooseBackColor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnChooseBackColor.Location = new System.Drawing.Point(37, 32);
            this.btnChooseBackColor.Name = "btnChooseBackColor";
            this.btnChooseBackColor.Size = new System.Drawing.Size(150, 25);
            this.btnChooseBackColor.TabIndex = 5;
            this.btnChooseBackColor.Text = "Choose color...";
            this.btnChooseBackColor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnChooseBackColor.UseVisualStyleBackColor = true;
            this.btnChooseBackColor.ColorChanged += new System.EventHandler(this.btnChooseColors_ColorChanged);
            // 
            // cgbForeColor
            // 
            this.cgbForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cgbForeColor.Checked = true;
            this.cgbForeColor.Controls.Add(this.btnChooseTextColor);
            this.cgbForeColor.IsRightToLeft = false;
            this.cgbForeColor.Location = new System.Drawing.Point(12, 81);
            this.cgbForeColor.Name = "cgbForeColor";
            this.cgbForeColor.Size = new System.Drawing.Size(214, 73);
            this.cgbForeColor.TabIndex = 14;
            this.cgbForeColor.Text = "Text Color";
            this.cgbForeColor.CheckedChanged += new System.EventHandler(this.cgbColors_CheckedChanged);
            // 
            // btnChooseTextColor
            // 
            this.btnChooseTextColor.Color = System.Drawing.Color.Empty;
            this.btnChooseTextColor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnChooseTextColor.Location = new System.Drawing.Point(32, 32);
            this.btnChooseTextColor.Name = "btnChooseTextColor";
            this.btnChooseTextColor.Size = new System.Drawing.Size(150, 25);
            this.btnChooseTextColor.TabIndex = 4;
            this.btnChooseTextColor.Text = "Choose color...";
            this.btnChooseTextColor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnChooseTextColor.UseVisualStyleBackColor = true;
            this.btnChooseTextColor.ColorChanged += new System.EventHandler(this.btnChooseColors_ColorChanged);
            // 
            // ViewColorSetterForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(468, 240);
            this.Controls.Add(this.cgbBackColor);
            this.Controls.Add(this.cgbForeColor);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.chbUseExtension);
            this.Controls.Add(this.btnResetAll);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(484, 278);
            this.Name = "ViewColorSetterForm";
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EvbeTec";
            this.Load += new System.EventHandler(this.ViewColorSetterForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.cgbBackColor.ResumeLayout(false);
            this.cgbForeColor.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
