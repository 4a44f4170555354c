/*
 * Custom-drawn control showing one folder or shell location inside a TableLayoutPanelEx, built
 * from either a QTabItem or an ID list. Painting draws a background by selection and hover, a
 * focus rectangle during keyboard use, an icon loaded lazily at the size for the owner's view
 * mode, then the name, the path and, in Bar mode, a description from pathData that a background
 * lookup fills in. Selection state lives in fSelected, written by the panel through
 * SelectedInternal, while the public Selected setter only asks the panel to change its selection.
 * Measure gives the panel its row height, and Refresh re-measures the row once the description is
 * resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using PritaNix.Interop;

namespace PritaNix {
	sealed class TableTabItem : Control {
		/// <summary>
		/// Holds the selection background bitmaps drawn in OnPaint; released in Dispose.
		/// </summary>
		ResourceCache<BmpCacheKey, Bitmap> imageCache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);

		Bitmap bmpExtraLarge;
		Bitmap bmpSmall;
		/// <summary>
		/// Set after one icon lookup, so a lookup that returned null is not repeated on every
		/// paint.
		/// </summary>
		bool fExtraLargeImageTrial;
		bool fSmallImageTrial;
		/// <summary>
		/// Text shown as the path; for namespace locations it holds a display name instead.
		/// </summary>
		private string path;
		QTabItem tab;
		PathData pathData;
		bool fSelected;

		/// <summary>
		/// Drives the hover background drawn for unselected items.
		/// </summary>
		bool fMouseEntered;

		/// <summary>
		/// All sizes are 96-DPI values scaled by the owner form's DPI.
		/// </summary>
		int IMAGE_SIZE_BAR => Graphic.ScaleBy(Scaling, 48);
		int IMAGE_SIZE_LIST => Graphic.ScaleBy(Scaling, 16);

		public int MAX_BAR_HEIGHT => Graphic.ScaleBy(Scaling, 130);
		public float DEFAULT_BAR_HEIGHT => Graphic.ScaleBy(Scaling, 74);
		public float DEFAULT_LIST_HEIGHT => Graphic.ScaleBy(Scaling, 22);

		int XPOS_TEXTS => Graphic.ScaleBy(Scaling, 60);
		int YPOS_PATH => Graphic.ScaleBy(Scaling, 28);
		int YPOS_DESCRIPTION => Graphic.ScaleBy(Scaling, 50);
		int MARGIN_BAR => Graphic.ScaleBy(Scaling, 2);
		int PADDING_BAR => Graphic.ScaleBy(Scaling, 8);
		int PADDING_LIST => Graphic.ScaleBy(Scaling, 3);

		/// <summary>
		/// A namespace path is replaced by its display name. A tab comment is appended to the name,
		/// giving "Docs: work" or "Docs @ work" depending on the TabAutoSuffix setting. Network
		/// paths are marked resolved so no background description lookup starts for them.
		/// </summary>
		public TableTabItem(QTabItem tab) {
			this.IDL = tab.CurrentIDL;
			this.tab = tab;
			this.path = tab.CurrentPath;
			if (PathString.IsNamespace(path)) {
				using (var si = new ShellItem(tab.CurrentIDL, true)) {
					path = si.DisplayName;
				}
			}
			Name = tab.Text;
			if (!string.IsNullOrEmpty(tab.Comment)) {
				Name += " " + (Config.Bool(Scts.TabAutoSuffix) ? "@ " : ": ") + tab.Comment;
			}
			pathData = new PathData(null, null, tab.CurrentIDL);
			if (path != null && PathString.IsNetwork(path)) {
				pathData.Resolved = true;
			}
			Intialize();
		}

		/// <summary>
		/// The path is empty when the shell item has no file system path, and a namespace path
		/// shows the display name instead.
		/// </summary>
		public TableTabItem(byte[] idl) {
			this.IDL = idl;
			using (var si = new ShellItem(IDL, false)) {
				Name = si.DisplayName;
				if (si.HasPath) {
					path = si.Path;
					if (PathString.IsNamespace(path)) { // abstract path&name: control panel
						path = Name;
					}
				} else {
					path = string.Empty;
				}
			}
			pathData = new PathData(null, null, IDL);
			if (PathString.IsNetwork(path)) {
				pathData.Resolved = true;
			}
			Intialize();
		}

		private float Scaling => OwnerPanel?.ParentForm?.Dpi / 96f ?? DpiManager.DefaultDpi / 96f;
		/// <summary>
		/// Ratio to DpiManager.DefaultDpi rather than to 96, used for the description font size.
		/// </summary>
		private float RelativeScaling => (float)(OwnerPanel?.ParentForm?.Dpi ?? DpiManager.DefaultDpi) / (float)DpiManager.DefaultDpi;
		private int Dpi => OwnerPanel?.ParentForm?.Dpi ?? DpiManager.DefaultDpi;

		void Intialize() {
			Margin = new Padding(MARGIN_BAR);
			this.Dock = DockStyle.Fill;
			// UserPaint with double buffering lets OnPaint draw the whole item, and Selectable
			// lets it take focus for keyboard navigation.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// In Bar mode, or with no owner, height is YPOS_DESCRIPTION + PADDING_BAR + wrapped
		/// description height + vertical margin, with the text width at least 64 scaled pixels. At
		/// 96 DPI with a 2-pixel margin and a 15-pixel description, that is 50 + 8 + 15 + 4 = 77;
		/// an empty description gives 62. List mode returns the current height plus margin.
		/// </summary>
		public float Measure() {
			var ownerPanel = OwnerPanel;
			if (ownerPanel == null || ownerPanel.ViewMode == TableLayoutPanelEx.TableViewMode.Bar) {
				Size nameSize = Size.Empty;
				if (!string.IsNullOrEmpty(this.pathData.strInfo)) {
					using (Graphics g = this.CreateGraphics()) {
						nameSize = TextRenderer.MeasureText(g, this.pathData.strInfo, this.Font, new Size(Math.Max(this.Width - (XPOS_TEXTS + PADDING_BAR), Graphic.ScaleBy(Scaling, 64)), 0), TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
					}
				}
				return (YPOS_DESCRIPTION + PADDING_BAR + nameSize.Height + Margin.Vertical);

			} else { // List
				return this.Height + Margin.Vertical;
			}
		}

		public QTabItem Tab => tab;

		public byte[] IDL { get; private set; }

		/// <summary>
		/// Changes the flag and repaints without notifying the panel, which calls it from
		/// SelectItems.
		/// </summary>
		internal bool SelectedInternal {
			get => fSelected;
			set {
				if (fSelected != value) {
					fSelected = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The setter stores nothing itself: the panel updates its selection and writes back
		/// through SelectedInternal. Without an owner panel it has no effect.
		/// </summary>
		public bool Selected {
			get => fSelected;
			set {
				if (value) {
					if (OwnerPanel != null) {
						OwnerPanel.OnItemSelected(this);
					}
				} else {
					if (OwnerPanel != null) {
						OwnerPanel.OnItemDeselected(this);
					}
				}
			}
		}

		public string Path => path;

		public bool Disabled { get; set; }

		/// <summary>
		/// -1 while the item is not inside a panel.
		/// </summary>
		public int Index {
			get {
				var ownerPanel = OwnerPanel;
				return ownerPanel != null ? ownerPanel.Controls.IndexOf(this) : -1;
			}
		}

		/// <summary>
		/// Loads the extra-large icon for Bar and the small one for List, each at most once; may
		/// return null when the lookup failed.
		/// </summary>
		Bitmap CreateFolderImage() {
			var ownerPanel = OwnerPanel;
			if (ownerPanel == null || ownerPanel.ViewMode == TableLayoutPanelEx.TableViewMode.Bar) {
				if (bmpExtraLarge == null && !fExtraLargeImageTrial) {
					bmpExtraLarge = Graphic.GetImage(null, IDL, SHIL.EXTRALARGE);
					fExtraLargeImageTrial = true;
				}
				return bmpExtraLarge;
			} else {
				if (bmpSmall == null && !fSmallImageTrial) {
					bmpSmall = Graphic.GetImage(null, IDL, SHIL.SMALL);
					fSmallImageTrial = true;
				}
				return bmpSmall;
			}
		}

		TableLayoutPanelEx OwnerPanel => this.Parent as TableLayoutPanelEx;

		TableLayoutPanelEx.TableViewMode OwnerViewMode => OwnerPanel?.ViewMode ?? TableLayoutPanelEx.TableViewMode.Bar;

		Rectangle ImageBounds {
			get {
				if (OwnerViewMode == TableLayoutPanelEx.TableViewMode.Bar) {
					return new Rectangle(
						x: PADDING_BAR,
						y: PADDING_BAR,
						width: IMAGE_SIZE_BAR,
						height: IMAGE_SIZE_BAR);
				} else { // List
					return new Rectangle(
						x: PADDING_LIST + PADDING_LIST,
						y: PADDING_LIST,
						width: IMAGE_SIZE_LIST,
						height: IMAGE_SIZE_LIST);
				}
			}
		}

		/// <summary>
		/// Draw order matters: background first, then the focus rectangle, icon and text on top.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
			if (Selected) {
				//Background:
				Graphic.DrawImageWithSizingMargin(imageCache[Disabled ? BmpCacheKey.MenuSelectionWin7Disabled : BmpCacheKey.MenuSelectionWin7], e.Graphics, Graphic.ScaleBy(Scaling, new Padding(3)), rect);
			} else if(fMouseEntered) {
				Graphic.DrawImageWithSizingMargin(imageCache[BmpCacheKey.MenuSelectionWin7Disabled], e.Graphics, Graphic.ScaleBy(Scaling, new Padding(3)), rect);
			} else {
				e.Graphics.FillRectangle(SystemBrushes.Window, rect);
			}
			// The focus rectangle appears only while the panel's last input came from the
			// keyboard.
			if (this.Focused && OwnerPanel.KeyOperation) {
				using (Bitmap focus = PritaNix.Resources_Image.focusRectangle7) {
					Graphic.DrawImageWithSizingMargin(focus, e.Graphics, new Padding(3), rect);
				}
			}

			// Icon:
			Bitmap bmp = CreateFolderImage();
			if (bmp != null) {
				if (Disabled) {
					// Disabled items draw a greyed copy of the icon, disposed after drawing.
					using (Image img = ToolStripRenderer.CreateDisabledImage(bmp)) {
						e.Graphics.DrawImage(img, ImageBounds, new Rectangle(Point.Empty, bmp.Size), GraphicsUnit.Pixel);
					}
				} else {
					e.Graphics.DrawImage(bmp, ImageBounds, new Rectangle(Point.Empty, bmp.Size), GraphicsUnit.Pixel);
				}
			}

			// Text:
			if (this.OwnerViewMode == TableLayoutPanelEx.TableViewMode.Bar) {
				DrawTextOnBar(e);
			} else {
				DrawTextOnList(e);
			}
			
		}

		void DrawTextOnList(PaintEventArgs e) {
			const TextFormatFlags formatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter;

			// The text starts after padding, icon and padding: 3 + 3 + 16 + 3 = 25 pixels at 96
			// DPI.
			int intTextX = PADDING_LIST + PADDING_LIST + IMAGE_SIZE_LIST + PADDING_LIST;
			// Name
			using (Font nameFont = new Font(Font, FontStyle.Bold)) {
				Size nameSize = TextRenderer.MeasureText(e.Graphics, Name, nameFont, new Size(this.Width - intTextX, 0), formatFlags);
				TextRenderer.DrawText(e.Graphics, Name, nameFont, new Rectangle(intTextX, 0, nameSize.Width, (int)DEFAULT_LIST_HEIGHT), Disabled ? SystemColors.GrayText : SystemColors.WindowText, formatFlags);
				// Path
				if (!string.IsNullOrEmpty(path)) {
					// The path follows the bold name on the same line and gets the remaining
					// width.
					TextRenderer.DrawText(e.Graphics, path, this.Font, new Rectangle(intTextX + nameSize.Width + PADDING_LIST, 0, this.Width - (intTextX + nameSize.Width + PADDING_LIST), (int)DEFAULT_LIST_HEIGHT), (Disabled ? SystemColors.GrayText : SystemColors.HotTrack), formatFlags);
				}
			}
		}

		void DrawTextOnBar(PaintEventArgs e) {
			TextFormatFlags formatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
			// Name
			Size nameSize;
			using (Font nameFont = new Font(Font, FontStyle.Bold)) {
				nameSize = TextRenderer.MeasureText(e.Graphics, Name, nameFont, new Size(this.Width - XPOS_TEXTS, 0), formatFlags);
				TextRenderer.DrawText(e.Graphics, Name, nameFont, new Rectangle(new Point(XPOS_TEXTS, 8), nameSize), (Disabled ? SystemColors.GrayText : SystemColors.WindowText), formatFlags);
			}
			// Path
			if (!string.IsNullOrEmpty(path)) {
				// PathEllipsis shortens the middle of long paths so the start and end stay
				// readable.
				formatFlags = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.PathEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
				TextRenderer.DrawText(e.Graphics, path, this.Font, new Rectangle(XPOS_TEXTS + PADDING_BAR, YPOS_PATH, this.Width - XPOS_TEXTS - PADDING_BAR, nameSize.Height), (Disabled ? SystemColors.GrayText : SystemColors.HotTrack), formatFlags);
			}
			// Description
			if (this.pathData.Resolved) {
				formatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
				// Selected items get room for about 69 scaled pixels of description, others 19, so
				// selection reveals more lines.
				Size descriptionSize = TextRenderer.MeasureText(e.Graphics, pathData.strInfo, this.Font, new Size(Math.Max(this.Width - (XPOS_TEXTS + PADDING_BAR), Graphic.ScaleBy(Scaling, 64)), Graphic.ScaleBy(Scaling, this.Selected ? 69 : 19)), formatFlags);
				using (Font smallFont = new Font(this.Font.FontFamily, Graphic.GetSmallerFontSize(9f * RelativeScaling, Dpi, 1)))
					TextRenderer.DrawText(e.Graphics, pathData.strInfo, smallFont, new Rectangle(new Point(XPOS_TEXTS + PADDING_BAR, YPOS_DESCRIPTION), descriptionSize), SystemColors.GrayText, formatFlags);
			} else if (!pathData.Resolving)
				BackgroundThreadInvoker.GetSlowTip(pathData, this);
		}

		/// <summary>
		/// Bitmaps and the cache are released whatever the disposing argument is.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (this.bmpExtraLarge != null) {
				bmpExtraLarge.Dispose();
				bmpExtraLarge = null;
			}
			if (this.bmpSmall != null) {
				bmpSmall.Dispose();
				bmpSmall = null;
			}
			if (imageCache != null) {
				imageCache.Dispose();
				imageCache = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			fMouseEntered = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			fMouseEntered = false;
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			// Repaints at once so the focus rectangle appears or vanishes with focus.
			this.Refresh();
		}

		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			this.Refresh();
		}

		/// <summary>
		/// Once the description is resolved, the row is re-measured, since Measure depends on that
		/// text.
		/// </summary>
		public override void Refresh() {
			if (pathData.Resolved) {
				((TableLayoutPanelEx)Parent).RefreshRow(this);
			}
			base.Refresh();
		}
	}
}
