using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BitVectors;

namespace PritaNix {
    /// <summary>
    /// The suite's message box: a text with an icon and buttons. It can close itself after a
    /// time, ask with a "don't ask again" box tied to a setting, and show the progress of a long
    /// job reported to its window (ShowReport).
    /// </summary>
    internal sealed class MessageForm : Form {
        // Messages of the report window; the job posts or sends them to Handle.
        private const int MSG_PROGRESS = 0x8000;    // wParam: read units done (of ProgressUnit bytes)
        private const int MSG_COPIED = 0x8001;      // wParam: text to show (CoTaskMem, freed here)
        private const int MSG_ABORT = 0x8002;
        private const int MSG_CLOSE = 0x8003;
        private const int MSG_FILEINDEX = 0x8004;   // wParam: file number, lParam: file count
        private const int MSG_INITSIZE = 0x8005;    // wParam: pointer to the total size (Int64)
        private const int MSG_FILENAME = 0x8006;    // wParam: file name (Unicode)
        private const long ProgressUnit = 400 * 1024;

        private readonly Label label;
        private readonly TableLayoutPanel table;
        private readonly FlowLayoutPanel panelButtons;
        private ProgressBar progressBar;
        private CheckBox checkBoxNoDialog;
        private Timer timer;
        private string copyText;
        private long sizeTotal, sizeDone;
        private string fileName = string.Empty;

        private MessageForm(string text, string caption, MessageBoxIcon icon) {
            Text = caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Font = Graphic.CreateDefaultFont();
            table = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(12), Dock = DockStyle.Fill };
            Icon iconImage = IconOf(icon);
            table.Controls.Add(new PictureBox { Image = iconImage == null ? null : iconImage.ToBitmap(), Size = new Size(32, 32), Visible = iconImage != null, Margin = new Padding(0, 0, 12, 0) }, 0, 0);
            label = new Label { AutoSize = true, MaximumSize = new Size(480, 0), Text = text ?? string.Empty, Margin = new Padding(0, 8, 0, 12) };
            table.Controls.Add(label, 1, 0);
            panelButtons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            table.Controls.Add(panelButtons, 0, 2);
            table.SetColumnSpan(panelButtons, 2);
            Controls.Add(table);
        }

        private static Icon IconOf(MessageBoxIcon icon) {
            switch(icon) {
                case MessageBoxIcon.Hand: return SystemIcons.Error;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Exclamation: return SystemIcons.Warning;
                case MessageBoxIcon.Asterisk: return SystemIcons.Information;
            }
            return null;
        }

        private void AddButton(string text, DialogResult result) {
            var button = new Button { Text = text, DialogResult = result, AutoSize = true, MinimumSize = new Size(80, 0) };
            panelButtons.Controls.Add(button);
            if(AcceptButton == null) {
                AcceptButton = button;
            }
            if(result == DialogResult.Cancel || result == DialogResult.No || panelButtons.Controls.Count == 1) {
                CancelButton = button;
            }
        }

        /// <summary>
        /// Buttons of the kind, the last one first from the right; the texts come from the
        /// language file unless fNoResource.
        /// </summary>
        private void AddButtons(MessageBoxButtons buttons, bool fNoResource) {
            string ok = fNoResource || StringResources.Dialogs.Buttons == null ? "OK" : StringResources.Dialogs.Buttons[0];
            string cancel = fNoResource || StringResources.Dialogs.Buttons == null ? "Cancel" : StringResources.Dialogs.Buttons[1];
            switch(buttons) {
                case MessageBoxButtons.OKCancel:
                    AddButton(cancel, DialogResult.Cancel);
                    AddButton(ok, DialogResult.OK);
                    break;
                case MessageBoxButtons.YesNo:
                    AddButton("No", DialogResult.No);
                    AddButton("Yes", DialogResult.Yes);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    AddButton(cancel, DialogResult.Cancel);
                    AddButton("No", DialogResult.No);
                    AddButton("Yes", DialogResult.Yes);
                    break;
                default:
                    AddButton(ok, DialogResult.OK);
                    break;
            }
        }

        /// <summary>
        /// Shows the form over hwnd, closing it after msecDuration (if positive). Modal, it
        /// returns the button pressed; modeless, None.
        /// </summary>
        private DialogResult ShowCore(IntPtr hwnd, int msecDuration, bool fModal, bool fTopMost) {
            if(msecDuration > 0) {
                timer = new Timer { Interval = msecDuration };
                timer.Tick += (s, e) => { timer.Stop(); Close(); };
                timer.Start();
            }
            TopMost = fTopMost;
            IWin32Window owner = hwnd == IntPtr.Zero || hwnd == new IntPtr(-1) ? null : new Win32Window(hwnd);
            if(fModal) {
                using(this) {
                    return ShowDialog(owner);
                }
            }
            FormClosed += (s, e) => Dispose();
            Show(owner);
            return DialogResult.None;
        }

        public static DialogResult Show(IntPtr hwnd, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
            var form = new MessageForm(text, caption, icon);
            form.AddButtons(buttons, false);
            return form.ShowCore(hwnd, -1, true, false);
        }

        /// <summary>
        /// Asks Yes or No. With the box "Don't ask again" ticked, a Yes is kept in the setting,
        /// and from then on Yes is answered without asking.
        /// </summary>
        public static DialogResult Show(IntPtr hwnd, string text, string caption, MessageBoxIcon icon, int msecDuration, BitVectorArray.Section checkboxOption) {
            if(Config.Bool(checkboxOption)) {
                return DialogResult.Yes;
            }
            var form = new MessageForm(text, caption, icon);
            form.AddButtons(MessageBoxButtons.YesNo, false);
            form.checkBoxNoDialog = new CheckBox { Text = "Don't ask again", AutoSize = true };
            form.panelButtons.Controls.Add(form.checkBoxNoDialog);
            bool fNoDialog = false;
            form.FormClosing += (s, e) => fNoDialog = form.checkBoxNoDialog.Checked;
            DialogResult result = form.ShowCore(hwnd, msecDuration, true, false);
            if(result == DialogResult.Yes && fNoDialog) {
                Config.Set(checkboxOption, true);
            }
            return result;
        }

        /// <summary>
        /// A notice with an OK button that closes itself after msecDuration (if positive). With
        /// copyText, a Copy button puts that text on the clipboard.
        /// </summary>
        public static DialogResult Show(IntPtr hwnd, string text, string caption, MessageBoxIcon icon, int msecDuration, bool fModal = false, bool fTopMost = false, string copyText = null) {
            return ShowNotice(hwnd, text, caption, icon, msecDuration, fModal, fTopMost, copyText, false);
        }

        /// <summary>
        /// The notice for a process that has loaded no language file.
        /// </summary>
        public static DialogResult ShowWithoutStringResource(IntPtr hwnd, string text, string caption, MessageBoxIcon icon, int msecDuration, bool fModal = false, bool fTopMost = false) {
            return ShowNotice(hwnd, text, caption, icon, msecDuration, fModal, fTopMost, null, true);
        }

        private static DialogResult ShowNotice(IntPtr hwnd, string text, string caption, MessageBoxIcon icon, int msecDuration, bool fModal, bool fTopMost, string copyText, bool fNoResource) {
            var form = new MessageForm(text, caption, icon);
            form.AddButtons(MessageBoxButtons.OK, fNoResource);
            if(!string.IsNullOrEmpty(copyText)) {
                form.copyText = copyText;
                var buttonCopy = new Button { Text = "Copy", AutoSize = true };
                buttonCopy.Click += (s, e) => Clipboard.SetText(form.copyText);
                form.panelButtons.Controls.Add(buttonCopy);
            }
            return form.ShowCore(hwnd, msecDuration, fModal, fTopMost);
        }

        /// <summary>
        /// Opens a modeless window that shows the progress of a job and returns its handle; the
        /// job reports to it with the MSG_ messages above.
        /// </summary>
        public static IntPtr ShowReport(IntPtr hwnd, string title, string message, MessageBoxIcon icon) {
            var form = new MessageForm(message, title, icon);
            form.progressBar = new ProgressBar { Dock = DockStyle.Fill, Maximum = 1000 };
            form.label.MinimumSize = new Size(320, 0);
            form.table.Controls.Add(form.progressBar, 0, 1);
            form.table.SetColumnSpan(form.progressBar, 2);
            form.AddButtons(MessageBoxButtons.OK, false);
            form.ShowCore(hwnd, -1, false, true);
            return form.Handle;
        }

        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                case MSG_PROGRESS:
                    sizeDone += m.WParam.ToInt64() * ProgressUnit;
                    UpdateProgress();
                    return;
                case MSG_COPIED:
                    label.Text = Marshal.PtrToStringUni(m.WParam);
                    Marshal.FreeCoTaskMem(m.WParam);
                    progressBar.Value = progressBar.Maximum;
                    return;
                case MSG_ABORT:
                    label.Text = "Aborted.";
                    return;
                case MSG_CLOSE:
                    Close();
                    return;
                case MSG_FILEINDEX:
                    label.Text = string.Format("{0} ({1}/{2})", fileName, m.WParam.ToInt64(), m.LParam.ToInt64());
                    return;
                case MSG_INITSIZE:
                    sizeTotal = Marshal.ReadInt64(m.WParam);
                    sizeDone = 0;
                    UpdateProgress();
                    return;
                case MSG_FILENAME:
                    fileName = Marshal.PtrToStringUni(m.WParam) ?? string.Empty;
                    label.Text = fileName;
                    return;
            }
            base.WndProc(ref m);
        }

        private void UpdateProgress() {
            if(progressBar != null && sizeTotal > 0) {
                progressBar.Value = (int)Math.Min(progressBar.Maximum, sizeDone * progressBar.Maximum / sizeTotal);
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && timer != null) {
                timer.Dispose();
                timer = null;
            }
            base.Dispose(disposing);
        }
    }
}
