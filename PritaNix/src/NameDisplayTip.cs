/*
 * A borderless, topmost, non-activating tip window that draws one line of text stored in the
 * form's Name property. Show places it over a caller's rectangle with a caller-chosen width and
 * raises it without activation. OnShown adds layered and transparent extended styles so it does
 * not take mouse input. The background follows night mode, then visual styles, then the classic
 * info colors, and the font tracks the system icon-title font across DPI changes.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using PritaNix.Interop;
namespace PritaNix {
    sealed class NameDisplayTip : DpiAwareForm {
        IContainer components;
        public NameDisplayTip() {
            InitializeComponent();
            base.Font = SystemFonts.IconTitleFont;
            base.SetStyle(ControlStyles.ResizeRedraw, true);
        }
        protected override void OnPaint(PaintEventArgs e) {
            // When QEnvironment.LaterThan7 is false, the text is moved down one pixel and the
            // rectangle shortened by the same amount.
            int ypos = QEnvironment.LaterThan7 ? 0 : 1;
            TextRenderer.DrawText(
                e.Graphics, Name, Font,
                new Rectangle(2, ypos, Width, Height - ypos),
                QEnvironment.InNightMode ? ShellColors.Text : ForeColor,
                TextFormatFlags
            );
        }
        /// <summary>
        /// Night mode fills with shell colors and a border, then returns. Otherwise the tooltip
        /// visual style is drawn, and a renderer failure leaves only the base background. Without
        /// visual styles, the classic info brush and text pen are used.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            if(QEnvironment.InNightMode) {
                using(Pen pen = new Pen(ShellColors.Border))
                using(SolidBrush brush = new SolidBrush(ShellColors.Default)) {
                    Graphic.DrawRectangleWithBorder(e.Graphics, brush, pen, Size);
                }
                return;
            }
            if(Graphic.IsVisualStyleEnabled) {
                try {
                    VisualStyleRenderer vs = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                    vs.DrawBackground(e.Graphics, new Rectangle(0, 0, Width, Height));
                }
                catch { }
            }
            else {
                Graphic.DrawRectangleWithBorder(e.Graphics, SystemBrushes.Info, SystemPens.InfoText, Size);
            }
        }
        protected override void OnShown(System.EventArgs e) {
            // WS_EX_LAYERED | WS_EX_TRANSPARENT
            PInvoke.SetWindowLongPtr(Handle, GWL.EXSTYLE, PInvoke.Ptr_OP_OR(
                PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE),
                0x80020
            ));
            base.OnShown(e);
        }
        protected override void OnDpiChanged(DpiChangedEventArgs e) {
            using (Font f = SystemFonts.IconTitleFont) {
                // The size is the icon-title point size times NewDpi over DpiManager.DefaultDpi.
                // For example, 9 pt at 144 DPI, with a default of 96, gives 13.5 pt.
                Font = new Font(f.FontFamily, f.SizeInPoints * e.NewDpi / DpiManager.DefaultDpi);
            }
        }
        protected override float AbsoluteFontSize {
            get {
                // Each read creates a system font and disposes of it after taking its point size.
                using(Font f = SystemFonts.IconTitleFont) {
                    return f.SizeInPoints;
                }
            }
        }
        protected override bool ShowWithoutActivation {
            get {
                return true;
            }
        }
        public void Show(string str, Rectangle rct, int width) {
            // SetWindowPos only raises the window to topmost, without moving, sizing or activating
            // it. The height and position come from rct, but the width comes from the argument.
            // Refresh repaints with the new text before Show.
            Name = str;
            PInvoke.SetWindowPos(
                Handle, W32.HWND_TOPMOST, 0, 0, 0, 0,
                SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE
            );
            Bounds = new Rectangle(rct.X, rct.Y, width, rct.Height);
            Refresh();
            Show();
        }
        public void HideTip() {
            Hide();
        }
        /// <summary>
        /// OnPaint draws with these flags, so text stays on one vertically centred line with no
        /// padding and no '&amp;' mnemonic handling.
        /// </summary>
        public static TextFormatFlags TextFormatFlags {
            get {
                return
                    TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine |
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            }
        }
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        void InitializeComponent() {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            ForeColor = SystemColors.WindowText;
            ClientSize = new Size(162, 22);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "NameDisplayTipWindow";
            ResumeLayout(false);
        }
    }
}
