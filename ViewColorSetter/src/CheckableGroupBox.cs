/*
 * Draws a group box whose caption is a check box, and enables or disables its child controls as
 * the box is checked or cleared. Mouse and keyboard handlers toggle Checked only inside
 * rctClickable, the caption area that UpdateClickableRect recomputes when the text, size or
 * direction changes. Painting reads the hot, pressed and focus state set by those handlers to
 * choose how the check box looks. ExMethods and Graphic supply right-to-left mirroring of
 * rectangles and DPI scaling.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.Drawing;

namespace ViewColorSetter {
	[DefaultEvent("CheckedChanged")]
	internal sealed class CheckableGroupBox : ScrollableControl {
		/// <summary>
		/// Unscaled layout in pixels: the caption starts 10 px from the near edge, the frame's top
		/// line sits at y 12 so the caption straddles it, and the check box is drawn at y 6.
		/// </summary>
		private const int PADDING_NEAR_X = 10;
		private const int PADDING_TOP = 12;
		private const int PADDING_TOP_CHECKBOX = 6;
		private bool fChecked;
		private bool fRightToLeft;
		/// <summary>
		/// Computed once, when the type is first used: 13 at 96 DPI, and at 144 DPI 13 × 1.5 =
		/// 19.5, which truncates to 19.
		/// </summary>
		private static readonly int SIZE_CHECKBOX = Graphic.ScaleX(13);
		/// <summary>
		/// Height of the caption strip, for example 12 + 13 = 25 at 96 DPI.
		/// </summary>
		private static readonly int LABELHEIGHT = PADDING_TOP + SIZE_CHECKBOX;
		/// <summary>
		/// Static, so setting IsRightToLeft on any instance changes the text flags for every
		/// instance.
		/// </summary>
		private static TextFormatFlags textFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
		private bool fHot;
		private bool fPressed;
		public event EventHandler CheckedChanged;
		private string text = String.Empty;
		/// <summary>
		/// Hit area for toggling; it starts as only the check box and UpdateClickableRect widens it
		/// to cover the check box and the text.
		/// </summary>
		private Rectangle rctClickable = new Rectangle(PADDING_NEAR_X, PADDING_TOP_CHECKBOX, SIZE_CHECKBOX, SIZE_CHECKBOX);
		/// <summary>
		/// Holds the children that were already disabled when the box was cleared, so that checking
		/// it again leaves them disabled.
		/// </summary>
		private readonly List<Control> lstDisabledByItself = new List<Control>();

		public CheckableGroupBox() {
			DoubleBuffered = true;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
		}
		public bool Checked {
			get {
				return this.fChecked;
			}
			set {
				// Assigning the current value does nothing, so CheckedChanged fires only on a real
				// change.
				if(value != this.fChecked) {
					this.fChecked = value;
					if(this.fChecked) {
						foreach(Control ctrl in this.Controls) {
							if(!lstDisabledByItself.Contains(ctrl)) {
								ctrl.Enabled = true;
							}
						}
					} else {
						// Rebuilt on every clear: enabled children get disabled, and the ones
						// already disabled are remembered.
						lstDisabledByItself.Clear();
						foreach(Control ctrl in this.Controls) {
							if(ctrl.Enabled) {
								ctrl.Enabled = false;
							} else {
								lstDisabledByItself.Add(ctrl);
							}
						}
					}
					this.Invalidate();
					if(this.CheckedChanged != null) {
						this.CheckedChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		[Browsable(false)]
		public bool IsRightToLeft {
			get {
				return fRightToLeft;
			}
			set {
				fRightToLeft = value;
				if(value) {
					CheckableGroupBox.textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
				} else {
					textFlags &= ~(TextFormatFlags.Right | TextFormatFlags.RightToLeft);
				}
				UpdateClickableRect();
			}
		}
		
		private Rectangle CheckBoxBounds {
			get {
				return new Rectangle(10, 6, SIZE_CHECKBOX, SIZE_CHECKBOX).TranslateClient(Width, IsRightToLeft);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
			
			// The frame starts at PADDING_TOP so its top line runs through the caption; it looks
			// disabled unless the box is both checked and enabled.
			GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, PADDING_TOP, Width, Height - PADDING_TOP), Checked && Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);

			// The text may use only the width left after the near padding and the check box.
			Size sizeText = TextRenderer.MeasureText(e.Graphics, Text, Font, new Size(Width -(PADDING_NEAR_X+SIZE_CHECKBOX), LABELHEIGHT), textFlags);
			// rct2 spans the check box and the text with a 2 px margin on each side and is
			// refilled with the parent background, cutting a gap in the frame line; rct3 is the
			// text area to the right of the check box.
			Rectangle rct2 = new Rectangle(PADDING_NEAR_X - 2, 0, sizeText.Width + SIZE_CHECKBOX + 4, LABELHEIGHT)
				.TranslateClient(Width, IsRightToLeft);
			Rectangle rct3 = new Rectangle(PADDING_NEAR_X + SIZE_CHECKBOX, 0, sizeText.Width, LABELHEIGHT)
				.TranslateClient(Width, IsRightToLeft);
			if(VisualStyleRenderer.IsSupported) {
				VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedNormal);
				visualStyleRenderer.DrawParentBackground(e.Graphics, rct2, this);
			} else {
				using(SolidBrush brush = new SolidBrush(BackColor)) {
					e.Graphics.FillRectangle(brush, rct2);
				}
			}
			CheckBoxState chkstate;
			// Disabled takes priority over pressed, and pressed over hot.
			if(Checked) {
				if(!Enabled) {
					chkstate = CheckBoxState.CheckedDisabled;
				} else if(fPressed) {
					chkstate = CheckBoxState.CheckedPressed;
				} else if(fHot) {
					chkstate = CheckBoxState.CheckedHot;
				} else {
					chkstate = CheckBoxState.CheckedNormal;
				}
			} else {
				if(!Enabled) {
					chkstate = CheckBoxState.UncheckedDisabled;
				} else if(fPressed) {
					chkstate = CheckBoxState.UncheckedPressed;
				} else if(fHot) {
					chkstate = CheckBoxState.UncheckedHot;
				} else {
					chkstate = CheckBoxState.UncheckedNormal;

				}
			}
			CheckBoxRenderer.DrawCheckBox(e.Graphics, CheckBoxBounds.Location, rct3, Text, Font, textFlags, false, chkstate);

			// The focus rectangle surrounds only the text, at y 3.
			if(Focused) {
				ControlPaint.DrawFocusRectangle(e.Graphics, 
					new Rectangle(PADDING_NEAR_X + SIZE_CHECKBOX, 3, sizeText.Width, sizeText.Height).TranslateClient(Width, IsRightToLeft));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if(e.Button == MouseButtons.Left) {
				// Presses outside the caption are ignored; inside it, the control takes focus so
				// that Space can toggle it later.
				if(this.rctClickable.Contains(e.Location)) {
					this.Focus();
					this.fPressed = true;
					this.Invalidate();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			// The pressed look is dropped on any release.
			bool wasPressed = this.fPressed;
			this.fPressed = false;
			if(e.Button == MouseButtons.Left) {
				if(this.rctClickable.Contains(e.Location)) {
					// Toggling through Checked already repaints, so the early return skips a
					// second Invalidate.
					this.Checked = !this.Checked;
					return;
				}
			}
			// Repaint only to clear a pressed look that was shown.
			if(wasPressed) {
				this.Invalidate();
			}
		}
		[Browsable(true)]
		public override string Text {
			get {
				return this.text;
			}
			set {
				// Null becomes an empty string, and OnTextChanged runs even when the text did not
				// change.
				if(value == null) {
					text = String.Empty;
				} else {
					text = value;
				}
				OnTextChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Bei Anpassung des Textes zuerst rctClickable neu berechen, dann mit Invalidate die Control-Box neu zeichnen
		/// </summary>
		protected override void OnTextChanged(EventArgs e) {
			UpdateClickableRect();
			base.OnTextChanged(e);
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			UpdateClickableRect();
		}

		private void UpdateClickableRect() {
			// The hit area starts at x 10 with width text + check box + 10, for example 60 + 13 +
			// 10 = 83 px at 96 DPI, and is then mirrored for right-to-left.
			Size sizeText = TextRenderer.MeasureText(this.text, this.Font, new Size(Width - (PADDING_NEAR_X+SIZE_CHECKBOX), LABELHEIGHT), CheckableGroupBox.textFlags);
			this.rctClickable = new Rectangle(PADDING_NEAR_X, 0, sizeText.Width + SIZE_CHECKBOX + PADDING_NEAR_X, LABELHEIGHT)
				.TranslateClient(Width, IsRightToLeft);
			this.Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			bool tmp = this.rctClickable.Contains(e.Location);
			// Repaint only when the pointer crosses into or out of the caption.
			if(this.fHot ^ tmp) {
				this.fHot = tmp;
				this.Invalidate();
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
			this.Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e) {
			this.Invalidate();
			base.OnLostFocus(e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			// Space toggles the box only while it has focus; returning true consumes the key.
			if(this.Focused && keyData == Keys.Space) {
				this.Checked = !this.Checked;
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
	static class ExMethods {
		/// <summary>
		/// Spiegelt rct an der Breite des Controls, falls fRtl gesetzt ist,
		/// ansonsten wird rct unverändert zurückgegeben.
		/// </summary>
		/// <param name="rct">Das zu verschiebende Rechteck</param>
		/// <param name="widthParent">Die Weite des Controls, für die RtL-Transformation</param>
		/// <param name="fRtl">Falls das Control von rechts nach links dargestellt wird</param>
		/// <returns>Das gegebenenfalls gespiegelte Rechteck</returns>
		public static Rectangle TranslateClient(this Rectangle rct, Int32 widthParent, Boolean fRtl) {
			if(fRtl) {
				return Graphic.TranslateClientRectangleRTL(rct, widthParent);
			}
			return rct;
		}
	}

	internal static class Graphic {
		/// <summary>
		/// Mirrors the rectangle about the parent's center, so X becomes widthParent − X − Width: X
		/// 10 and Width 13 in a 200 px parent give 177, which keeps the right edge 10 px from the
		/// right.
		/// </summary>
		public static Rectangle TranslateClientRectangleRTL(Rectangle rct, Int32 widthParent) {
			rct.X *= -1;
			rct.X -= rct.Width;
			rct.X += widthParent;
			return rct;
		}

		private static PointF scaling;
		private static PointF dpi;

		public static int ScaleX(int x) {
			return (int)(x * Graphic.Scaling.X);
		}
		/// <summary>
		/// Faktor für Scalierung
		/// </summary>
		public static PointF Scaling {
			get {
				// Computed once from the primary screen's DPI and then cached; 96 DPI gives a
				// factor of 1.
				if(scaling == PointF.Empty) {
					PointF dpi = DPI;
					scaling = new PointF(dpi.X / 96f, DPI.Y / 96f);
				}
				return scaling;
			}
		}

		/// <summary>
		/// DPI des Primären Bildschirms
		/// </summary>
		public static PointF DPI {
			get {
				if(dpi == PointF.Empty) {
					// A Graphics object for a zero window handle reports the screen DPI; the value
					// is cached after the first read.
					using(Graphics g = Graphics.FromHwnd(IntPtr.Zero)) {
						dpi = new PointF(g.DpiX, g.DpiY);
					}
				}
				return dpi;
			}
		}
	}
}
