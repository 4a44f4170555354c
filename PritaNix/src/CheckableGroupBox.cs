/*
 * A hand-drawn group box whose caption carries its own check box; toggling it by a left click on
 * the caption, Space or the mnemonic enables or disables the child controls and raises
 * CheckedChanged. All sizes come from pixel constants multiplied by a DPI ratio that ScaleControl
 * keeps current. The caption text width is measured when text or font changes and feeds the hit
 * area used by the mouse handlers. Painting draws the frame, clears a strip behind the caption,
 * then hands check box and text to a drawing helper along with the hot, pressed and focus state
 * the handlers track.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PritaNix {
    [DefaultEvent("CheckedChanged")]
    internal sealed class CheckableGroupBox : ScrollableControl {
        public event EventHandler CheckedChanged;

        private const int PADDING_NEAR_X = 10;
        private const int PADDING_TOP = 12;
        private const int PADDING_TOP_CHECKBOX = 6;
        private const int SIZE_CHECKBOX = 13;

        private string text = string.Empty;
        private bool fChecked;
        private bool fRightToLeft;
        private bool fUseMnemonic;
        private int textAreaWidth;
        private bool fHot;
        private bool fPressed;
        /// <summary>
        /// Children that were already disabled when the box was last unchecked, so that checking it
        /// again does not enable them.
        /// </summary>
        private List<Control> lstDisabledByItself = new List<Control>();
        /// <summary>
        /// Shared by measuring and drawing; IsRightToLeft and UseMnemonic add or remove bits here.
        /// </summary>
        private TextFormatFlags textFlags =
            TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
        private float ratioDpi = 1f;
        /// <summary>
        /// Starts at 96 with ratio 1; each ScaleControl call multiplies it by the scale factor.
        /// </summary>
        private int dpi = 96;

        public CheckableGroupBox() {
            DoubleBuffered = true;
            SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.Selectable |
                ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool Checked {
            get {
                return fChecked;
            }
            set {
                if(value != fChecked) {
                    fChecked = value;

                    // Re-enables only the children that were not recorded as disabled on their
                    // own.
                    if(fChecked) {
                        foreach(var ctrl in Controls.Cast<Control>()) {
                            if(!lstDisabledByItself.Contains(ctrl)) {
                                ctrl.Enabled = true;
                            }
                        }
                    }
                    else {
                        // Unchecking rebuilds the list: enabled children are disabled,
                        // already-disabled ones are remembered; e.g. A enabled and B disabled,
                        // then uncheck leaves the list as [B], and checking again enables A while
                        // B stays disabled.
                        lstDisabledByItself.Clear();
                        foreach(var ctrl in Controls.Cast<Control>()) {
                            if(ctrl.Enabled) {
                                ctrl.Enabled = false;
                            }
                            else {
                                lstDisabledByItself.Add(ctrl);
                            }
                        }
                    }
                    // Repaint and event happen only on a real change; assigning the current value
                    // does nothing.
                    this.Invalidate();
                    if(CheckedChanged != null) {
                        CheckedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRightToLeft {
            get {
                return this.fRightToLeft;
            }
            set {
                this.fRightToLeft = value;
                if(value) {
                    this.textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                else {
                    this.textFlags &= ~(TextFormatFlags.Right | TextFormatFlags.RightToLeft);
                }
            }
        }

        public bool UseMnemonic {
            get {
                return this.fUseMnemonic;
            }
            set {
                this.fUseMnemonic = value;
                if(value) {
                    this.textFlags &= ~TextFormatFlags.NoPrefix;
                }
                else {
                    this.textFlags |= TextFormatFlags.NoPrefix;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Emphasized { get; set; }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            // Factors accumulate: a factor of 1.5 from 96 gives 144 and a ratio of 1.5.
            this.dpi = QMath.Round(factor.Width * this.dpi);
            this.ratioDpi = this.dpi / 96f;
            base.ScaleControl(factor, specified);
        }

        private int NearPadding {
            get {
                // E.g. at ratio 2 the near padding becomes 20 pixels and the check box 26.
                return QMath.Round(this.ratioDpi * PADDING_NEAR_X);
            }
        }
        private int TopPadding {
            get {
                return QMath.Round(this.ratioDpi * PADDING_TOP);
            }
        }
        private int CheckBoxTopPadding {
            get {
                return QMath.Round(this.ratioDpi * PADDING_TOP_CHECKBOX);
            }
        }
        private int CheckBoxSize {
            get {
                return QMath.Round(this.ratioDpi * SIZE_CHECKBOX);
            }
        }
        private int LabelHeight {
            get {
                // Caption strip height: the check box with equal padding above and below, 6 * 2 +
                // 13 = 25 pixels at 96 DPI.
                return this.CheckBoxTopPadding * 2 + this.CheckBoxSize;
            }
        }
        private Rectangle ClickableBounds {
            get {
                // The mouse hit area spans the check box and the measured text across the full
                // caption strip, passed through TranslateClient with the control width and the
                // right-to-left flag.
                return new Rectangle(NearPadding, 0, textAreaWidth + CheckBoxSize, LabelHeight)
                    .TranslateClient(Width, IsRightToLeft);
            }
        }
        private Rectangle CheckBoxBounds {
            get {
                return new Rectangle(NearPadding, CheckBoxTopPadding, CheckBoxSize, CheckBoxSize)
                    .TranslateClient(Width, IsRightToLeft);
            }
        }

        private void UpdateTextWidth() {
            // Text is measured against the width left after the near padding and check box; the
            // cached width is read by ClickableBounds.
            this.textAreaWidth = TextRenderer.MeasureText(
                this.text, this.Font,
                new Size(this.Width - (NearPadding + CheckBoxSize), this.LabelHeight),
                this.textFlags)
                .Width;
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            // The frame starts TopPadding down so its top line runs through the caption strip; it
            // is drawn disabled unless the box is both checked and enabled.
            GroupBoxRenderer.DrawGroupBox(
                e.Graphics, 
                new Rectangle(0, this.TopPadding, this.Width, this.Height - this.TopPadding), 
                this.Checked && this.Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);
            var textSize = TextRenderer.MeasureText(
                e.Graphics, 
                this.Text, this.Font,
                new Size(this.Width - (NearPadding + CheckBoxSize), this.LabelHeight),
                this.textFlags);
            // This strip reaches 2 pixels before the check box and 2 past the text; repainting it
            // with the parent background or BackColor removes the frame line behind the caption.
            var clippingRct = new Rectangle(NearPadding - 2, 0, textSize.Width + this.CheckBoxSize + 4, this.LabelHeight)
                .TranslateClient(this.Width, this.IsRightToLeft);
            var labelRct = new Rectangle(NearPadding + this.CheckBoxSize, 0, textSize.Width, this.LabelHeight)
                .TranslateClient(this.Width, this.IsRightToLeft);
            if(Graphic.IsVisualStyleEnabled) {
                // 背景色部分のみ再描画
                new VisualStyleRenderer(
                    VisualStyleElement.Button.CheckBox.CheckedNormal)
                .DrawParentBackground(e.Graphics, clippingRct, this);
            }
            else {
                using(var br = new SolidBrush(this.BackColor)) {
                    e.Graphics.FillRectangle(br, clippingRct);
                }
            }
            // The text rectangle starts 3 pixels past the check box and half the check box top
            // padding down; Focused lets the helper draw or drop the focus cue.
            CheckBoxDrawingHelper.Draw(e.Graphics, 
                this.CheckBoxBounds, 
                labelRct,
                new Rectangle(NearPadding + this.CheckBoxSize + 3, this.CheckBoxTopPadding / 2, textSize.Width - 2, textSize.Height)
                .TranslateClient(this.Width, this.IsRightToLeft), 
                this.Text,
                this.Font, 
                this.textFlags, 
                this.ForeColor, 
                this.Checked, 
                this.Enabled, 
                this.fPressed, 
                this.fHot, 
                this.Emphasized, 
                this.Focused,
                this.dpi);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // Only a left press inside the caption area marks the box pressed; taking focus makes
            // Space and the focus cue apply to it.
            if(e.Button == MouseButtons.Left && this.ClickableBounds.Contains(e.Location)) {
                this.Focus();
                this.fPressed = true;
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            // The pressed flag is saved so a release outside the caption still repaints to clear
            // the pressed look; a release inside toggles, and the Checked setter repaints.
            var fOrgPressed = this.fPressed;
            this.fPressed = false;
            if(e.Button == MouseButtons.Left && this.ClickableBounds.Contains(e.Location)) {
                this.Checked = !this.Checked;
            }
            else if(fOrgPressed) {
                this.Invalidate();
            }
        }

        [Browsable(true)]
        public override string Text {
            get {
                return this.text;
            }
            set {
                // Null is stored as an empty string, and OnTextChanged runs on every assignment,
                // even an unchanged value.
                if(value == null) {
                    this.text = string.Empty;
                }
                else {
                    this.text = value;
                }
                this.OnTextChanged(EventArgs.Empty);
            }
        }

        protected override void OnTextChanged(EventArgs e) {
            // Measuring before the repaint keeps the hit area in step with the new text.
            this.UpdateTextWidth();
            this.Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnFontChanged(EventArgs e) {
            this.UpdateTextWidth();
            base.OnFontChanged(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            // Repaints only when the pointer crosses into or out of the caption area, not on every
            // move.
            if(this.ClickableBounds.Contains(e.Location)) {
                if(!this.fHot) {
                    this.fHot = true;
                    this.Invalidate();
                }
            }
            else {
                if(this.fHot) {
                    this.fHot = false;
                    this.Invalidate();
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            if(this.fHot) {
                this.fHot = false;
                this.Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnGotFocus(EventArgs e) {
            // The repaint draws or removes the focus cue, since painting passes Focused to the
            // helper.
            this.Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e) {
            this.Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // KeyData must equal Space exactly, so Space with any modifier does not toggle.
            if(e.KeyData == Keys.Space) {
                this.Checked = !Checked;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override bool ProcessMnemonic(char charCode) {
            if(this.UseMnemonic) {
                // Toggles only when the character is the mnemonic of Text and the box is enabled
                // and visible; returning false lets other controls handle the key.
                if(Control.IsMnemonic(charCode, this.Text) && this.Enabled && this.Visible) {
                    this.Focus();
                    this.Checked = !this.Checked;
                    return true;
                }
            }

            return false;
        }
    }

}
