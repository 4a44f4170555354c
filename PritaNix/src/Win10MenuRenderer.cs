/*
 * Draws menus in a flat style, building on Win7MenuRenderer and reusing its text drawing, its
 * item-image core and its DPI and modifier state. Backgrounds, selection, check glyphs, arrows and
 * separators are redrawn here with solid fills and image strips. Night mode, read from
 * QEnvironment.InNightMode on every paint, switches the background, text colour and check images
 * and suppresses the base border. Selected items and checked items in folder drop-downs share one
 * fill. The virtual properties at the end hold the separator colour and the arrow and selection
 * insets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace PritaNix {
    class Win10MenuRenderer : Win7MenuRenderer {
        /// <summary>
        /// Fills the area with BackColor, then outlines the whole strip. Width - 1 and Height - 1
        /// are used because DrawRectangle covers one pixel more than the size it is given, which
        /// keeps the outline inside the strip.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            using(SolidBrush brush = new SolidBrush(this.BackColor)) {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
            using(Pen pen = new Pen(ShellColors.Border)) {
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1));
            }
        }

        /// <summary>
        /// In night mode only the outline drawn with the background remains.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
            if(!QEnvironment.InNightMode) {
                base.OnRenderToolStripBorder(e);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
            ToolStripMenuItem item = e.Item as ToolStripMenuItem;
            // Checked items in a FolderDropDownMenu get the selection fill even when not selected,
            // which marks them in place of a check glyph.
            if(e.Item.Selected || (item != null && item.Checked && e.ToolStrip is FolderDropDownMenu)) {
                int vp = 2;
                int rtl = e.ToolStrip.RightToLeft == RightToLeft.Yes ? 1 : 0;
                vp += SelectionBackgroundOSFactor;
                // The inset vp is 2 plus SelectionBackgroundOSFactor on each side. In
                // right-to-left, one extra pixel moves the left edge and narrows the width.
                // Example: vp 2, rtl 0 and a 200-pixel item give x 2 and width 196.
                Graphic.FillRectangleRTL(e.Graphics, ShellColors.MenuSelection,
                   new Rectangle(vp + rtl, 0, e.Item.Width - vp * 2 - rtl, e.Item.Height),
                                         QEnvironment.RightToLeft);
            }
            // Special colours are applied after the selection fill.
            ToolStripRendererHelper.RenderItemSpecialColors(e.Item as QMenuItem, e, scaling);
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e) {
            if(e.ToolStrip is ToolStripDropDownMenu) {
                ToolStripMenuItem item = e.Item as ToolStripMenuItem;
                // Folder drop-downs mark checked items through the background, so no glyph is
                // drawn for them.
                if(item != null && e.ToolStrip is FolderDropDownMenu) {
                    return;
                }
                bool flag = e.ToolStrip.RightToLeft == RightToLeft.Yes;
                bool enabled = true;
                bool isCheck = true;
                if(item != null) {
                    enabled = item.Enabled;
                    isCheck = item.CheckState == CheckState.Checked;
                }
                // The box is 22 scaled pixels wide, with its height capped at the item height
                // minus 1. In right-to-left it sits 25 scaled pixels from the right edge plus one;
                // otherwise it sits 5 scaled pixels from the left.
                Rectangle rect = new Rectangle(flag ? (e.Item.Width - Graphic.ScaleBy(scaling, 25) + 1) : Graphic.ScaleBy(scaling, 5), 1,
                                               Graphic.ScaleBy(scaling, 22), Math.Min(Graphic.ScaleBy(scaling, 22), e.Item.Size.Height - 1));
                // The strip index is 0 for checked and enabled, 1 for checked and disabled, 2 for
                // unchecked and enabled, and 3 for unchecked and disabled. Indeterminate counts as
                // unchecked, and items that are not menu items use index 0. The scaling tier picks
                // the strip size, and night mode picks the dark strips.
                Graphic.DrawImage(ToolStripRendererHelper.ImageStripCache[QEnvironment.InNightMode ?
                    Graphic.SelectValueByScaling(scaling,
                                                 ImageStripKey.MenuCheck10SmallDark,
                                                 ImageStripKey.MenuCheck10MediumDark,
                                                 ImageStripKey.MenuCheck10LargeDark) :
                    Graphic.SelectValueByScaling(scaling,
                                                 ImageStripKey.MenuCheck10Small,
                                                 ImageStripKey.MenuCheck10Medium,
                                                 ImageStripKey.MenuCheck10Large)][isCheck ?
                    enabled ? 0 : 1 : enabled ? 2 : 3], e.Graphics, rect);
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e) {
            // Only the arrow rectangle is passed on; the direction and colour in the event are not
            // used here.
            Graphic.DrawArrow10(e.Graphics, e.ArrowRectangle, scaling, false, ArrowOSFactor);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e) {
            bool fRtl = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            QMenuItem qmi = e.Item as QMenuItem;
            if(qmi != null && qmi.HasValidColor && qmi.GroupItemInfo != null && qmi.GroupItemInfo.HasValidColor) {
                // The group colour is drawn before the image. In right-to-left it starts 4
                // unscaled pixels before the image rectangle; otherwise it starts at 5 scaled
                // pixels.
                int padding = fRtl ? (e.ImageRectangle.X - 4) : Graphic.ScaleBy(scaling, 5);
                Graphic.DrawGroupColor(e.Graphics, new Rectangle(new Point(padding, 0), e.Item.Size), qmi.Selected, qmi.GroupItemInfo.Color, true, false, scaling);
            }
            // Right-to-left falls back to the Win7 path, which moves the image 2 scaled pixels
            // left. Left-to-right calls RenderItemImageCore directly with the image moved 5 scaled
            // pixels right. That constructor takes the image from the item.
            if(fRtl) {
                base.OnRenderItemImage(e);
                return;
            }
            RenderItemImageCore(new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item,
                new Rectangle(e.ImageRectangle.X + Graphic.ScaleBy(scaling, 5), e.ImageRectangle.Y, e.ImageRectangle.Width, e.ImageRectangle.Height)), fRtl);
        }

        /// <summary>
        /// Left empty so that the base renderer's two image-margin lines are not drawn.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e) {
        }

        protected override int SeparatorNearPadding {
            get {
                return Graphic.ScaleBy(scaling, 6);
            }
        }

        /// <summary>
        /// A single line across the vertical centre, from 9 scaled pixels to the width minus 10
        /// scaled pixels. It ignores right-to-left and emphasis. Example: a 9-pixel-high item gives
        /// centerY 4.
        /// </summary>
        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e) {
            Rectangle rect = e.Item.Bounds;
            int centerY = rect.Height / 2;
            using(Pen pen = new Pen(this.Separator)) {
                e.Graphics.DrawLine(pen, new Point(Graphic.ScaleBy(scaling, 9), centerY), new Point(rect.Width - Graphic.ScaleBy(scaling, 10), centerY));
            }
        }

        protected override Color BackColor {
            get {
                // Outside night mode this gray is 242, slightly lighter than the base renderer's
                // 240.
                return QEnvironment.InNightMode ? ShellColors.Light : Color.FromArgb(242, 242, 242);
            }
        }

        protected override Color ForeColor {
            get {
                if(QEnvironment.InNightMode) {
                    // Read by the inherited text drawing for enabled items.
                    return ShellColors.Text;
                }
                return base.ForeColor;
            }
        }

        protected virtual Color Separator {
            get {
                return Color.FromArgb(145, 145, 145);
            }
        }

        /// <summary>
        /// Passed as the last argument to Graphic.DrawArrow10.
        /// </summary>
        protected virtual int ArrowOSFactor {
            get {
                return 6;
            }
        }

        /// <summary>
        /// Added to the base 2-pixel selection inset on each side.
        /// </summary>
        protected virtual int SelectionBackgroundOSFactor {
            get {
                return 0;
            }
        }
    }
}
