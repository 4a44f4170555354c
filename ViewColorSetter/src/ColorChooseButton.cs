/*
 * A button that shows a 16 px swatch of its Color beside the text. A click opens ColorDialogEx
 * with the current color. If the user picks OK, the button stores the chosen color, which rebuilds
 * the swatch bitmap, and raises ColorChanged only when the ARGB value differs.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PritaNix;

namespace ViewColorSetter {
	[DefaultEvent("ColorChanged")]
	internal sealed class ColorChooseButton : Button {
		public event EventHandler ColorChanged;
		private const Int32 IMAGESIZE = 16;
		private Color color;
		private Bitmap bmp;
		public ColorChooseButton() {
			this.ImageAlign = ContentAlignment.MiddleLeft;
			this.TextAlign = ContentAlignment.MiddleCenter;
			this.TextImageRelation = TextImageRelation.ImageBeforeText;
		}
		
		protected override void Dispose(Boolean disposing) {
			if(bmp != null) {
				// The Image is detached before the bitmap is disposed, so the button never paints
				// a disposed bitmap.
				this.Image = null;
				bmp.Dispose();
				bmp = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnClick(EventArgs e) {
			using(var fld = new ColorDialogEx(Color)) {
				Color tmp = this.Color;
				if(System.Windows.Forms.DialogResult.OK == fld.ShowDialog()) {
					this.Color = fld.Color;
					if(this.ColorChanged != null) {
						// Compares ARGB values because Color equality also looks at the color's
						// name.
						if(tmp.ToArgb() != this.Color.ToArgb()) {
							this.ColorChanged(this, EventArgs.Empty);
						}
					}
				}
			}
			base.OnClick(e);
		}
		[Browsable(false)]
		public Color Color {
			get {
				return this.color;
			}
			set {
				if(this.color != value) {
					this.color = value;
					Bitmap old = this.bmp;
					// The new bitmap is assigned before the old one is disposed, so the button
					// always holds a live image.
					this.Image = this.bmp = this.CreateBitmap();
					if(old != null) {
						old.Dispose();
					}
				}
			}
		}

		private Bitmap CreateBitmap() {
			Bitmap bmp = new Bitmap(IMAGESIZE, IMAGESIZE);
			using(Graphics grf = Graphics.FromImage(bmp)) {
				using(Pen pen = new Pen(this.ForeColor)) {
					using(SolidBrush brush = new SolidBrush(this.Color)) {
						grf.FillRectangle(brush, new Rectangle(0, 0, IMAGESIZE, IMAGESIZE));
						// The outline uses size − 1 because a 1 px pen draws one pixel past the
						// rectangle's width and height.
						grf.DrawRectangle(pen, new Rectangle(0, 0, IMAGESIZE - 1, IMAGESIZE - 1));
					}
				}
			}
			return bmp;
		}
	}
}
