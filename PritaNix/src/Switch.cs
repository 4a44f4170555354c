/*
 * Draws a flat, owner-painted switch button whose look depends on its active, pressed, hot and
 * focused state. Colours come from the accent colour, or from shell colours in night mode. Mouse
 * handlers set the state flags and force a repaint. Space and Return raise Click, Home and End
 * select the parent's first and last controls, and Ctrl+Tab moves to the next or previous sibling
 * Switch and clicks it. An optional star bitmap from a per-instance cache marks new options.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
//-----------------------------
// SwitchPad
//------
[DefaultProperty("Active")]
internal sealed class Switch : Control {
    public Switch() {
        // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer route all drawing through
        // OnPaint into a buffer, and ResizeRedraw repaints after a resize.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // These constructor values must stay equal to the DefaultValue attributes on BackColor and
        // Anchor, or the designer will serialize them.
        BackColor = Color.FromArgb(241, 245, 251);
        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    }

    protected override Size DefaultSize {
        get {
            return new Size(142, 30);
        }
    }

    [DefaultValue(typeof(Color), "241, 245, 251")]
    public override Color BackColor {
        get {
            return base.BackColor;
        }
        set {
            base.BackColor = value;
        }
    }

    [DefaultValue(false)]
    public bool Active {
        get {
            return fActive;
        }
        set {
            // Repaints only when the value really changes, so setting the same state again costs
            // nothing.
            bool changed = fActive != value;
            fActive = value;

            if (changed) {
                Invalidate();
            }
        }
    }

    [DefaultValue(typeof(Image), "null")]
    public Image Image {
        get {
            return img;
        }
        set {
            img = value;
        }
    }

    /// <summary>
    /// Assigns the same field as the Image setter.
    /// </summary>
    public void SetImageWithoutOwning(Image img) {
        this.img = img;
    }

    [DefaultValue(typeof(ContentAlignment), "MiddleRight")]
    public ContentAlignment TextImageAlign {
        get {
            return textImageAlign;
        }
        set {
            textImageAlign = value;
        }
    }

    [DefaultValue(typeof(AnchorStyles), "Top, Left, Right")]
    public override AnchorStyles Anchor {
        get {
            return base.Anchor;
        }
        set {
            base.Anchor = value;
        }
    }

    /// <summary>
    /// Raises Click directly, without the pressed visual state.
    /// </summary>
    public void PerformClick() {
        OnClick(EventArgs.Empty);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(false)]
    public bool NewOption {
        get;
        set;
    }

    [DefaultValue(false)]
    public bool NoRestoreButton {
        get;
        set;
    }

   #region protected Event Handler
    protected override void Dispose(bool disposing) {
        // The image cache is released whether or not disposing is true.
        if (imageCache != null) {
            imageCache.Dispose();
            imageCache = null;
        }
        base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e) {
        // The fill is the accent colour with its luminosity set to 0.8, and the border is the
        // plain accent colour; night mode replaces fill, border and text together.
        Color fill = ColorTranslator.FromWin32(ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, 0.8));
        Color border = ViewColorManager.AccentColorCache.Color;
        Color text = SystemColors.ControlText;
        if(QEnvironment.InNightMode) {
            fill = ShellColors.ViewSelection;
            border = ShellColors.Border;
            text = ShellColors.Text;
        }
        // The background is filled only when pressed or active, but the border also appears for
        // hover and focus, so a focused inactive switch is outlined but not filled.
        if (fPressed || fActive) {
            using (SolidBrush sb = new SolidBrush(fill)) {
                e.Graphics.FillRectangle(sb, new Rectangle(0, 0, Width, Height));
            }
        }
        if (fPressed || fActive || fHot || Focused) {
            using (Pen pen = new Pen(border)) {
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
            }
        }
        if (DesignMode) {
            e.Graphics.DrawRectangle(Pens.SkyBlue, new Rectangle(0, 0, Width - 1, Height - 1));
        }
        if (NewOption) {
            Bitmap starImage = imageCache[BmpCacheKey.NewOption];
            // The star is drawn at a scaled x of 32 and y of 2, at its own bitmap size.
            e.Graphics.DrawImage(starImage, new Rectangle(Graphic.ScaleBy(OptionDialog.WindowScaling, 32), 2, starImage.Width, starImage.Height));
        }

        TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
        // Right margin example: a WindowScaling of 1.25 makes it 10 pixels, used for the text's
        // right edge and the image's x.
        int right = Graphic.ScaleBy(OptionDialog.WindowScaling, 8);
        if (textImageAlign == ContentAlignment.MiddleRight) {
            flags |= TextFormatFlags.Right;

            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, Width - right, Height), text, flags);
        }
        else {
            // Example at scaling 1.0 with an image and Width 142: left is 32, so the text
            // rectangle is x=32, width 142-8-32 = 102.
            int left = Graphic.ScaleBy(OptionDialog.WindowScaling, Image != null ? 32 : Padding.Left);

            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(left, 0, Width - right - left, Height), text, flags);
        }
        // Any exception while drawing the image is discarded so that OnPaint still completes.
        try {
            if (Image != null) {
                Size size = Graphic.ScaleBy(OptionDialog.WindowScaling, Image.Size);
                e.Graphics.DrawImage(Image, new Rectangle(right, (Height - size.Height) / 2, size.Width, size.Height));
            }
        }
        catch {
        }
    }

    protected override void OnMouseEnter(EventArgs e) {
        fHot = true;
        Invalidate();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
        Focus();
        fPressed = true;
        Invalidate();
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
        fPressed = false;
        Invalidate();
        base.OnMouseUp(e);
        // In design mode Click is raised on mouse up, so the designer also sees clicks.
        if (DesignMode) {
            OnClick(EventArgs.Empty);
        }
    }

    protected override void OnMouseLeave(EventArgs e) {
        // Clearing fPressed on leave stops a press that is dragged outside from staying filled.
        fHot = fPressed = false;
        Invalidate();
        base.OnMouseLeave(e);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return) {
            PerformClick();
        }
        else if (e.KeyCode == Keys.Home) {
            if (Parent != null) {
                Parent.Controls[0].Select();
            }
        }
        else if (e.KeyCode == Keys.End) {
            if ((Parent != null) && (Parent.Controls.Count > 0)) {
                Parent.Controls[Parent.Controls.Count - 1].Select();
            }
        }
        else if (e.KeyData == (Keys.Tab | Keys.Control) || e.KeyData == (Keys.Tab | Keys.Shift | Keys.Control)) {
            if (Parent != null) {
                int idx = Parent.Controls.IndexOf(this);
                if (-1 < idx && idx < Parent.Controls.Count) {
                    if (e.KeyData.HasFlag(Keys.Shift)) {
                        idx = (idx == 0) ? (Parent.Controls.Count - 1) : (idx - 1);
                    }
                    else {
                        idx = (idx == (Parent.Controls.Count - 1)) ? 0 : (idx + 1);
                    }

                    // Change focus.
                    if (-1 < idx && idx < Parent.Controls.Count) {
                        if (Parent.Controls[idx] is Switch sw) {
                            sw.Focus();
                            sw.PerformClick();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Focus changes whether the border is drawn, hence the repaint.
    /// </summary>
    protected override void OnGotFocus(EventArgs e) {
        Invalidate();
        base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e) {
        Invalidate();
        base.OnLostFocus(e);
    }

    protected override Padding DefaultMargin {
        get {
            return new Padding(6, 1, 6, 1);
        }
    }
   #endregion

    bool fPressed, fHot;
    bool fActive;
    Image img;
    ContentAlignment textImageAlign = ContentAlignment.MiddleRight;
    /// <summary>
    /// Each switch owns its own cache, released in Dispose.
    /// </summary>
    ResourceCache<BmpCacheKey, Bitmap> imageCache =
        new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);
}
}
