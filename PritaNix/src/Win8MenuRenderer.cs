/*
 * A flat variant of Win7MenuRenderer that draws a solid background with a gray outline, selection
 * and check images from the Win8 image set, and single-line separators. Text, item images, arrows
 * and the image margin are inherited. The separator look changes through UseLightLight returning
 * false, and the margin's second line blends in because LightLightColor equals BackColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace PritaNix {
    sealed class Win8MenuRenderer : Win7MenuRenderer {
        /// <summary>
        /// Colour of the one-pixel outline drawn around the whole menu.
        /// </summary>
        private static Color clrBorder = Color.FromArgb(0x97, 0x97, 0x97);

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            using(SolidBrush brush = new SolidBrush(this.BackColor)) {
                e.Graphics.FillRectangle((Brush)brush, e.AffectedBounds);
            }
            using(Pen pen = new Pen(clrBorder)) {
                // Width - 1 and Height - 1 keep the outline inside the strip, because
                // DrawRectangle covers one pixel more than its size.
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0,
                                                            e.ToolStrip.Width - 1, e.ToolStrip.Height - 1));
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
            QMenuItem qmi = e.Item as QMenuItem;
            ToolStripRendererHelper.RenderItemSpecialColors(qmi, e, scaling);
            ToolStripMenuItem item = e.Item as ToolStripMenuItem;
            // The selection is inset x on each side and 1 pixel from the top. Example: if x is 4
            // and iAdjustX is 0, a 200 by 22 item gets (4, 1, 192, 21). An iAdjustX of -1, at the
            // third scaling tier in right-to-left, moves the selection left by one and widens it
            // by two.
            int x = Graphic.ScaleBy(scaling, 4);
            bool isRTL = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            int iAdjustX = Graphic.SelectValueByScaling(scaling, 0, 0, isRTL ? -1 : 0);
            Rectangle destRect = new Rectangle(x + iAdjustX, 1, e.Item.Size.Width - x * 2 - iAdjustX * 2, e.Item.Size.Height - 1);
            // Checked folder items take the hot image even when selected. The images use a 1-pixel
            // sizing margin.
            if(item != null && item.Checked && e.ToolStrip is FolderDropDownMenu) {
                Graphic.DrawImageWithSizingMargin(ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuSelectionWin8Hot],
                    e.Graphics, new Padding(1), destRect);
            }else if(e.Item.Selected) {
                Graphic.DrawImageWithSizingMargin(e.Item.Enabled ? ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuSelectionWin8] :
                    ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuSelectionWin8Disabled], e.Graphics, new Padding(1), destRect);
            }
            // The same red dead-link arrow as the base renderer, drawn after the selection.
            if(qmi != null && qmi.IsDeadLink) {
                OnRenderArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item,
                    new Rectangle(isRTL ? 11 : e.Item.Width - 15, (e.Item.Height / 2) - 3, 4, 4), Color.Red,
                                                                isRTL ? ArrowDirection.Left : ArrowDirection.Right));
            }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e) {
            if(e.ToolStrip is ToolStripDropDownMenu) {
                ToolStripMenuItem item = e.Item as ToolStripMenuItem;
                if(item != null && e.ToolStrip is FolderDropDownMenu) {
                    return;
                }
                bool isRTL = e.ToolStrip.RightToLeft == RightToLeft.Yes;
                bool enabled = true;
                bool isCheck = true;
                if(item != null) {
                    enabled = item.Enabled;
                    isCheck = item.CheckState == CheckState.Checked;
                }
                // The icon is square, at 22 scaled pixels or the item height minus 1, whichever is
                // smaller.
                int iIconSize = Math.Min(Graphic.ScaleBy(scaling, 22), e.Item.Size.Height - 1);
                // In right-to-left the box is centred over a 16-pixel image. Example: with
                // unscaled sizes and a 23-pixel item, iconSize is 22, (22 - 16) / 2 is 3, and x is
                // the image X minus 5. In left-to-right, x is 4 scaled pixels.
                int x = isRTL ? (e.ImageRectangle.X - Graphic.ScaleBy(scaling, 2) - ((iIconSize - Graphic.ScaleBy(scaling, 16)) / 2)) : Graphic.ScaleBy(scaling, 4);
                Rectangle rectangle2 = new Rectangle(x, 1, iIconSize, iIconSize);
                Bitmap image = ToolStripRendererHelper.ImageStripCache[
                    Graphic.SelectValueByScaling(scaling, ImageStripKey.MenuCheck8Small, ImageStripKey.MenuCheck8Medium, ImageStripKey.MenuCheck8Large)][isCheck ?
                    enabled ? 0 : 1 : enabled ? 2 : 3];
                // The background is stretched with a 3-pixel margin, and the glyph is drawn over
                // it.
                Graphic.DrawImageWithSizingMargin(ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuCheckBackground8],
                    e.Graphics, new Padding(3), rectangle2);
                Graphic.DrawImage(image, e.Graphics, rectangle2);
            }
        }

        /// <summary>
        /// Draws a single separator line, starting one pixel further left.
        /// </summary>
        protected override bool UseLightLight {
            get {
                return false;
            }
        }

        protected override Color LightColor {
            get {
                return Color.FromArgb(215, 215, 215);
            }
        }

        /// <summary>
        /// Equal to the background, so the second image-margin line does not show.
        /// </summary>
        protected override Color LightLightColor {
            get {
                return BackColor;
            }
        }
    }
}
