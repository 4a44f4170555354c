/*
 * Holds static drawing and sizing helpers that custom tool strip renderers and items call while
 * painting. GetPreferredSize and OnPaintToolStripButtonCore share GetButtonSize, GetTextFlags and
 * the orientation and text-image-relation rules, so the size an item asks for matches where its
 * image and text are painted. Split buttons are painted by DrawSplitDropDownButton, which maps
 * each half's state to a visual-style part through a per-thread VisualStyleRenderer, or to 3D
 * borders when styles are off. Two static resource caches for bitmaps and image strips are exposed
 * as properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PritaNix
{
    internal static class ToolStripRendererHelper
    {
        /// <summary>
        /// Draws the shortcut text right-aligned inside the text rectangle, but only for menu items
        /// that own drop-down items and only when caption plus shortcut fit. For example, a caption
        /// 80 px wide and a shortcut 40 px wide give 120, which is drawn in a 150 px rectangle but
        /// skipped in a 110 px one. NoPrefix makes an ampersand print as itself instead of marking
        /// a mnemonic.
        /// </summary>
        public static void RenderShortcutKeyDisplayStringForDropDownOwnerItem(ToolStripItemTextRenderEventArgs e)
        {
            var item = e.Item as ToolStripMenuItem;
            if (item != null && !string.IsNullOrEmpty(item.ShortcutKeyDisplayString) && item.HasDropDownItems 
                && TextRenderer.MeasureText(e.Graphics, e.Text, e.TextFont).Width +
                    TextRenderer.MeasureText(e.Graphics, item.ShortcutKeyDisplayString, e.TextFont).Width < e.TextRectangle.Width)
            {
                TextRenderer.DrawText(e.Graphics, item.ShortcutKeyDisplayString, e.TextFont, e.TextRectangle, e.TextColor,
                                      TextFormatFlags.Right | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// Returns the static bitmap cache, which is built once when the class is first used and
        /// shared by every caller.
        /// </summary>
        public static ResourceCache<BmpCacheKey, Bitmap> ImageCache
        {
            get { return imageCache; }
        }

        public static ResourceCache<ImageStripKey, ImageStrip> ImageStripCache
        {
            get { return imageStripCache; }
        }

        /// <summary>
        /// Draws a greyed copy of the item image. It does nothing when the image rectangle is empty
        /// or there is no image.
        /// </summary>
        public static void DrawDisabledImage(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle imageRectangle = e.ImageRectangle;
            Image image = e.Image;
            if (!(imageRectangle == Rectangle.Empty) && image != null)
            {
                // The using block disposes the new disabled copy made by CreateDisabledImage. The
                // image owned by the event args is left alone.
                using (image = ToolStripRenderer.CreateDisabledImage(image))
                {
                    // With scaling off, the source rectangle is the destination's size taken from
                    // the image's top-left, so the image keeps its pixel size and is cropped to
                    // the rectangle. Otherwise the whole image is stretched to fit.
                    if (e.Item.ImageScaling == ToolStripItemImageScaling.None)
                    {
                        e.Graphics.DrawImage(image, imageRectangle, new Rectangle(Point.Empty, imageRectangle.Size),
                                 GraphicsUnit.Pixel);
                        return;
                    }
                    e.Graphics.DrawImage(image, imageRectangle);
                }
            }
        }

        /// <summary>
        /// Fills the item background. A QMenuItem special color that is set takes precedence.
        /// Otherwise the item's own BackColor is used, but only when it differs from the strip's,
        /// so the strip's background shows through unchanged items.
        /// </summary>
        public static void RenderItemSpecialColors(QMenuItem qmi, ToolStripItemRenderEventArgs e, float scaling = 1)
        {
            if (qmi != null && qmi.HasSpecialColor && !qmi.SpecialBackColor.IsEmpty)
            {
                using (var brush = new SolidBrush(qmi.SpecialBackColor))
                {
                    // The fill starts at x = 1 but keeps the full item size, so it runs one pixel
                    // past the right edge of the item's area.
                    e.Graphics.FillRectangle(brush, new Rectangle(new Point(1, 0), e.Item.Size));
                }
            }
            else if (e.Item.BackColor != e.ToolStrip.BackColor)
            {
                using (var brush = new SolidBrush(e.Item.BackColor))
                {
                    e.Graphics.FillRectangle(brush, new Rectangle(new Point(1, 0), e.Item.Size));
                }
            }
        }

        /// <summary>
        /// Draws the image of an item marked as cut at half opacity and returns true. It returns
        /// false when the item is not cut or there is no image or rectangle, so the caller can draw
        /// the image normally.
        /// </summary>
        public static bool RenderMenuItemImageInCut(QMenuItem qmi, ToolStripItemImageRenderEventArgs e)
        {
            if (qmi.IsCut && e.ImageRectangle != Rectangle.Empty && e.Image != null)
            {
                using (var attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    // A new ColorMatrix is the identity. Setting Matrix33, the alpha factor, to
                    // 0.5 halves each pixel's alpha and leaves color unchanged.
                    var matrix = new System.Drawing.Imaging.ColorMatrix();
                    matrix.Matrix33 = 0.5f;
                    attributes.SetColorMatrix(matrix);
                    e.Graphics.DrawImage(e.Image, e.ImageRectangle, 0, 0, e.Image.Size.Width, e.Image.Size.Height, GraphicsUnit.Pixel, attributes);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Computes the size an item wants from the strip's button size, its measured text and any
        /// drop-down extra size. It returns the incoming size unchanged when the item has no owner,
        /// when the vertical text-image relation is neither of the two handled ones, or when
        /// anything throws. fullTextWidth is the unwrapped caption width and is set only on the
        /// vertical paths; otherwise it stays 0.
        /// </summary>
        public static Size GetPreferredSize(Size size, ToolStripItem item, out int fullTextWidth)
        {
            fullTextWidth = 0 ;
            try
            {
                ToolStrip toolStrip = item.Owner;
                if (toolStrip != null)
                {
                    // fText: the caption is shown. fNoImage: the image is not shown, which leaves
                    // text-only or no content. Text is measured when either holds.
                    bool fText = item.DisplayStyle.HasFlag(ToolStripItemDisplayStyle.Text);
                    bool fNoImage = !item.DisplayStyle.HasFlag(ToolStripItemDisplayStyle.Image);
                    var sdButton = item as ToolStripDropDownButtonSB;
                    // The extra drop-down area is added to the height on vertical strips and to
                    // the width on horizontal ones. This matches where the arrow is painted.
                    int extraSize = (sdButton != null) ? sdButton.ExtraButtonSize : 0;
                    Size buttonSize = GetButtonSize(toolStrip);
                    int width = buttonSize.Width;
                    int height = buttonSize.Height;
                    TextFormatFlags textFlags = GetTextFlags(item.TextImageRelation, item.DisplayStyle, toolStrip.Orientation, toolStrip.ImageScalingSize.Width);
                    if (toolStrip.Orientation == Orientation.Vertical)
                    {
                        using (Graphics graphics = toolStrip.CreateGraphics())
                        {
                            TextImageRelation textImageRelation = item.TextImageRelation;
                            if (textImageRelation != TextImageRelation.ImageAboveText)
                            {
                                if (textImageRelation == TextImageRelation.ImageBeforeText)
                                {
                                    // Vertical, image beside text: the text width is capped at
                                    // MaxTextWidth and appended to the button width. With no image
                                    // shown, the image's width and height are swapped out for the
                                    // text's height, so a text-only item is as tall as its text.
                                    int val = 0;
                                    Size proposedSize = Size.Empty;
                                    if (fText | fNoImage)
                                    {
                                        fullTextWidth = TextRenderer.MeasureText(graphics, item.Text, item.Font).Width;
                                        // The wrapped measurement uses the strip's width and
                                        // MaxTextHeight as bounds, with the same flags used when
                                        // painting, so wrapping here matches the drawn text.
                                        proposedSize = TextRenderer.MeasureText(graphics, item.Text, item.Font, new Size(toolStrip.Width, CommandBarConstants.MaxTextHeight), textFlags);
                                        val = Math.Min(CommandBarConstants.MaxTextWidth, proposedSize.Width);
                                    }
                                    if (fNoImage)
                                    {
                                        width -= toolStrip.ImageScalingSize.Width;
                                        height = height - toolStrip.ImageScalingSize.Height + proposedSize.Height;
                                    }
                                    size = new Size(width + val, height + extraSize);
                                }
                            }
                            else if (fText | fNoImage)
                            {
                                fullTextWidth = TextRenderer.MeasureText(graphics, item.Text, item.Font).Width;
                                Size proposedSize = TextRenderer.MeasureText(graphics, item.Text, item.Font, new Size(toolStrip.Width, CommandBarConstants.MaxTextHeight), textFlags);
                                if (fNoImage)
                                {
                                    height -= toolStrip.ImageScalingSize.Height;
                                }
                                // Image above text: the width grows only when the text is wider
                                // than the button, and the text height is stacked below the image.
                                size = new Size(Math.Max(width, proposedSize.Width), height + proposedSize.Height + extraSize);
                            }
                            else
                            {
                                size = new Size(width, height + extraSize);
                            }
                        }
                    }
                    else if (fText)
                    {
                        using (Graphics graphics2 = toolStrip.CreateGraphics())
                        {
                            // Horizontal text is measured against MaxTextWidth and the fixed
                            // button height, so the item height never grows with the text.
                            Size proposedSize2 = TextRenderer.MeasureText(graphics2, item.Text, item.Font, new Size(CommandBarConstants.MaxTextWidth, height), textFlags);
                            TextImageRelation textImageRelation = item.TextImageRelation;
                            if (textImageRelation != TextImageRelation.ImageAboveText)
                            {
                                if (textImageRelation == TextImageRelation.ImageBeforeText)
                                {
                                    if (fNoImage)
                                    {
                                        width -= toolStrip.ImageScalingSize.Width;
                                    }
                                    size = new Size(width + extraSize + proposedSize2.Width, height);
                                }
                            }
                            else
                            {
                                size = new Size(Math.Max(width, proposedSize2.Width) + extraSize, height);
                            }
                        }
                    }
                    else
                    {
                        // This also covers horizontal items that show neither image nor text: they
                        // get the plain button size plus any extra area.
                        size = new Size(width + extraSize, height);
                    }
                }
            }
            catch (Exception)
            {
            }
            return size;
        }

        /// <summary>
        /// Paints a command button: background, image (with a drive-letter badge for drive items),
        /// caption, and an optional focus rectangle. It returns false without drawing when the item
        /// has no owner strip or cbi is null. fDragImage skips the background and the badge and
        /// paints the text on an opaque background.
        /// </summary>
        public static bool OnPaintToolStripButtonCore(PaintEventArgs e, ToolStripItem item, CommandButtonInfo cbi,
            bool fContextMenued, bool fDragImage = false, float scaling = 1)
        {
            ToolStrip toolStrip = item.Owner;
            if (toolStrip == null || cbi == null)
            {
                return false;
            }
            bool fText = item.DisplayStyle.HasFlag(ToolStripItemDisplayStyle.Text);
            bool fNoImage = !item.DisplayStyle.HasFlag(ToolStripItemDisplayStyle.Image);
            bool fVertical = toolStrip.Orientation == Orientation.Vertical;
            Size buttonSize = GetButtonSize(toolStrip);
            int buttonWidth = buttonSize.Width;
            int buttonHeight = buttonSize.Height;
            var sdButton = item as ToolStripDropDownButtonSB;
            var sdButton2 = item as ToolStripSplitDropDownButtonSB;
            int extraSize = (sdButton != null) ? sdButton.ExtraButtonSize : 0;
            ToolStripRenderer renderer = toolStrip.Renderer;
            var renderEventArgs = new ToolStripItemRenderEventArgs(e.Graphics, item);
            if (!fDragImage)
            {
                if (sdButton2 != null)
                {
                    DrawSplitDropDownButton(e.Graphics, renderer, sdButton2, fVertical,scaling);
                }
                else if (sdButton != null)
                {
                    renderer.DrawDropDownButtonBackground(renderEventArgs);
                    Graphic.DrawArrow(e.Graphics, sdButton.ExtraBounds, MakeArrowDirection(fVertical), MakeArrowColor(sdButton.Enabled), Graphic.GetArrowPixelSizeFromScaling(scaling), MakeDropDownButtonArrowOffset(sdButton.IconSize, fVertical, scaling),scaling);
                }
                else
                {
                    renderer.DrawButtonBackground(renderEventArgs);
                }
            }
            // r stays Empty for text-image relations other than the two handled ones, and when no
            // image is drawn. The text layout below then uses 0 for r.Bottom, r.Right and r.Width.
            Rectangle r = Rectangle.Empty;
            if (!fNoImage && item.Image != null)
            {
                Size imageScalingSize = toolStrip.ImageScalingSize;
                TextImageRelation textImageRelation = item.TextImageRelation;
                switch (textImageRelation)
                {
                    case TextImageRelation.ImageAboveText:
                        {
                            // The image is centered across the width, leaving out the drop-down
                            // area on horizontal strips. For example, a 40 px wide item with 10 px
                            // extra and a 16 px image gives (30 - 16) / 2 = 7.
                            int imageX = MakeOffset(item.Width - (fVertical ? 0 : extraSize), imageScalingSize.Width);
                            int imageY = MakeOffset(buttonHeight, imageScalingSize.Height);
                            r = new Rectangle(imageX, imageY, imageScalingSize.Width, imageScalingSize.Height);
                            break;
                        }
                    case TextImageRelation.ImageBeforeText:
                        if (!fVertical)
                        {
                            // The horizontal x offset is computed from the item height against the
                            // image height plus the item's horizontal padding. For example, height
                            // 30, image 16 and padding 4 give (30 - 20) / 2 = 5.
                            int imageX = MakeOffset(item.Height, imageScalingSize.Height + QExtensionMethods.GetItemPadding(toolStrip).Horizontal);
                            int imageY = MakeOffset(item.Height, imageScalingSize.Height);
                            r = new Rectangle(imageX, imageY, imageScalingSize.Width, imageScalingSize.Height);
                        }
                        else
                        {
                            int imageX = MakeOffset(item.Height - extraSize, imageScalingSize.Height + toolStrip.Padding.Vertical);
                            int imageY = MakeOffset(item.Height - extraSize, imageScalingSize.Height);
                            r = new Rectangle(imageX, imageY, imageScalingSize.Width, imageScalingSize.Height);
                        }
                        // In right-to-left layout the computed rectangle is mirrored within the
                        // item width.
                        if (QEnvironment.RightToLeft)
                        {
                            r = Graphic.TranslateClientRectangleRTL(r, item.Width);
                        }
                        break;
                }
                var itemImageRenderEventArgs = new ToolStripItemImageRenderEventArgs(e.Graphics, item, r);
                {
                    renderer.DrawItemImage(itemImageRenderEventArgs);
                    if (cbi.IsDrive && !fText && !fDragImage)
                    {
                        try
                        {
                            // The badge font is one third of the image width but at least 11 px. A
                            // 24 px image gives 11 px and a 48 px image gives 16 px. It draws the
                            // upper-cased first character of cbi.Path at the bottom-right, and any
                            // exception while drawing is swallowed.
                            using (var font = new Font(item.Font.FontFamily, Math.Max(r.Width / 3f, 11), FontStyle.Regular, GraphicsUnit.Pixel))
                            {
                                var textRectangle = new Rectangle(0, 0, item.Width, item.Height);
                                if (fVertical)
                                {
                                    textRectangle.Height -= extraSize;
                                }
                                else
                                {
                                    textRectangle.Width -= extraSize;
                                }
                                // On Windows 10 and later the badge rectangle loses one pixel of
                                // height, which lifts the bottom-aligned letter by one pixel.
                                if (QEnvironment.IsWindows10AndLater)
                                {
                                    textRectangle.Height -= 1;
                                }
                                Graphic.DrawDriveLetter(e.Graphics, cbi.Path[0].ToString().ToUpper(), font, textRectangle,
                                    item.Enabled, TextFormatFlags.Bottom | TextFormatFlags.Right | TextFormatFlags.NoClipping);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (fText | fNoImage)
            {
                Rectangle bounds = Rectangle.Empty;
                TextFormatFlags textFlags = GetTextFlags(item.TextImageRelation, item.DisplayStyle, toolStrip.Orientation, toolStrip.ImageScalingSize.Width);
                // Split buttons grey their caption by the main button's ButtonEnabled flag, not by
                // the item's Enabled flag.
                bool fGrayText = !item.Enabled;
                if (sdButton2 != null)
                {
                    fGrayText = !sdButton2.ButtonEnabled;
                }
                TextImageRelation textImageRelation = item.TextImageRelation;
                switch (textImageRelation)
                {
                    case TextImageRelation.ImageAboveText:
                        if (fVertical)
                        {
                            // Image above text: the text fills the area under the image, less the
                            // drop-down extra on the axis where it lies.
                            bounds = new Rectangle(0, r.Bottom, item.Width, item.Height - r.Bottom - extraSize);
                        }
                        else
                        {
                            bounds = new Rectangle(0, r.Bottom, item.Width - extraSize, item.Height - r.Bottom);
                        }
                        break;
                    case TextImageRelation.ImageBeforeText:
                        if (fVertical)
                        {
                            // Vertical, image beside text: the text gets the width left of or
                            // right of the image. Its height is the full item height minus extra
                            // when there is no image, or the button height otherwise.
                            int textWidth = item.Width - r.Width;
                            if (QEnvironment.RightToLeft)
                            {
                                bounds = new Rectangle(0, 0, textWidth - 2, fNoImage ? item.Height - extraSize : buttonHeight);
                                textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                            }
                            else
                            {
                                bounds = new Rectangle(r.Right, 0, textWidth, fNoImage ? item.Height - extraSize : buttonHeight);
                            }
                        }
                        else
                        {
                            // Horizontal: the text width is what remains after the drop-down area
                            // and, if shown, one button width for the image. For example, width
                            // 100, extra 10 and button 22 give 68. In right-to-left layout the
                            // text ends at the image's left edge.
                            int textWidth = item.Width - extraSize - (fNoImage ? 0 : buttonWidth);
                            if (QEnvironment.RightToLeft)
                            {
                                bounds = new Rectangle(r.Left - textWidth, 0, textWidth, buttonHeight);
                                textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                            }
                            else
                            {
                                bounds = new Rectangle(r.Right, 0, textWidth, buttonHeight);
                                if (fNoImage)
                                {
                                    textFlags |= TextFormatFlags.HorizontalCenter;
                                }
                            }
                        }
                        break;
                }
                // A drag image needs an opaque text background, white by day or
                // ShellColors.Default at night. Normal painting draws the text transparently over
                // the background already drawn.
                if (fDragImage)
                {
                    TextRenderer.DrawText(e.Graphics, item.Text, item.Font, bounds,
                        fGrayText
                            ? SystemColors.GrayText
                            : QEnvironment.InNightMode
                                ? ShellColors.Text
                                : SystemColors.ControlText, QEnvironment.InNightMode ? ShellColors.Default : Color.White, textFlags);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, item.Text, item.Font, bounds,
                        fGrayText
                            ? SystemColors.GrayText
                            : QEnvironment.InNightMode
                                ? ShellColors.Text
                                : SystemColors.ControlText, textFlags);
                }
            }
            // A context-menued button gets a focus rectangle over the whole item, drawn last so it
            // sits on top of the content.
            if (fContextMenued)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(Point.Empty, item.Size));
            }
            return true;
        }

        /// <summary>
        /// Paints a split button's two halves from their separate ToolBarStates. With visual
        /// styles, the element held in dropDownButtonElement is painted over the main button bounds
        /// using buttonState, and buttonElement over the drop-down bounds using
        /// dropDownButtonState. On vertical strips both halves use DropDownButton.Normal. Without
        /// styles, 3D borders mark hot and pressed halves, and the arrow is always drawn.
        /// </summary>
        public static void DrawSplitDropDownButton(Graphics g, ToolStripRenderer renderer, ToolStripSplitDropDownButtonSB sdButton, bool fVertical, float scaling)
        {
            VisualStyleElement dropDownButtonElement = VisualStyleElement.ToolBar.DropDownButton.Normal;
            VisualStyleElement buttonElement = VisualStyleElement.ToolBar.DropDownButton.Normal;
            if (!fVertical)
            {
                dropDownButtonElement = QEnvironment.RightToLeft
                    ? VisualStyleElement.ToolBar.DropDownButton.Normal
                    : VisualStyleElement.ToolBar.SplitButton.Normal;
                if (QEnvironment.InNightMode)
                {
                    buttonElement = QEnvironment.RightToLeft
                    ? VisualStyleElement.ToolBar.SplitButton.Normal
                    : VisualStyleElement.ToolBar.DropDownButton.Normal;
                }
                else
                {
                    buttonElement = QEnvironment.RightToLeft
                    ? VisualStyleElement.ToolBar.SplitButton.Normal
                    : VisualStyleElement.ToolBar.SplitButtonDropDown.Normal;
                }
            }
            var buttonState = GetSplitDropDownButtonToolBarState(sdButton, false);
            var dropDownButtonState = GetSplitDropDownButtonToolBarState(sdButton, true);
            if (ToolStripManager.VisualStylesEnabled && VisualStyleRenderer.IsElementDefined(dropDownButtonElement) &&
                VisualStyleRenderer.IsElementDefined(buttonElement))
            {
                VisualStyleRenderer vsRenderer = VisualStyleRenderer;
                Rectangle buttonBounds = sdButton.ButtonBounds;
                // On vertical strips, when the drop-down half is hot or pressed and the main half
                // is also active, the main background is widened to the whole item so the two
                // highlights join.
                if (fVertical && SplitDropDownButtonOverwrap(buttonState, dropDownButtonState))
                {
                    buttonBounds = new Rectangle(Point.Empty, sdButton.Size);
                }

                // SetParameters changes the shared per-thread renderer, so each part must be set
                // right before its DrawBackground call. These calls keep the previous element
                // otherwise.
                vsRenderer.SetParameters(dropDownButtonElement.ClassName, dropDownButtonElement.Part, (int)buttonState);
                vsRenderer.DrawBackground(g, buttonBounds);
                vsRenderer.SetParameters(buttonElement.ClassName, buttonElement.Part, (int)dropDownButtonState);
                vsRenderer.DrawBackground(g, sdButton.DropDownButtonBounds);

                // With visual styles the arrow is drawn only on vertical, right-to-left or
                // night-mode strips. In other cases the style part is expected to carry its own
                // arrow.
                if (fVertical || QEnvironment.RightToLeft || QEnvironment.InNightMode)
                {
                    Graphic.DrawArrow(g, sdButton.DropDownButtonBounds, MakeArrowDirection(fVertical), MakeArrowColor(sdButton), Graphic.GetArrowPixelSizeFromScaling(scaling), 0, scaling);
                }
            }
            else
            {
                if (buttonState == ToolBarState.Pressed || buttonState == ToolBarState.Checked)
                {
                    ControlPaint.DrawBorder3D(g, sdButton.ButtonBounds, Border3DStyle.SunkenInner);
                }
                else if (buttonState == ToolBarState.Hot)
                {
                    ControlPaint.DrawBorder3D(g, sdButton.ButtonBounds);
                }
                if (dropDownButtonState == ToolBarState.Hot)
                {
                    ControlPaint.DrawBorder3D(g, sdButton.DropDownButtonBounds);
                }
                else if (dropDownButtonState == ToolBarState.Pressed)
                {
                    ControlPaint.DrawBorder3D(g, sdButton.DropDownButtonBounds, Border3DStyle.SunkenInner);
                }
                Graphic.DrawArrow(g, sdButton.DropDownButtonBounds, MakeArrowDirection(fVertical), MakeArrowColor(sdButton), Graphic.GetArrowPixelSizeFromScaling(scaling), 0, scaling);
            }
        }

        /// <summary>
        /// Draws a separator as a one-pixel line across the middle of the item using the night-mode
        /// separator color. Bounds of at least 4 px are shortened by 2 px at each end; for example,
        /// a height of 20 becomes 16, spanning 2 to 18 from the top.
        /// </summary>
        public static void DrawSeparatorInNightMode(ToolStripSeparator item, PaintEventArgs e, bool vertical)
        {
            Rectangle bounds = item.Bounds;
            using (var pen = new Pen(ShellColors.Separator))
            {
                if (vertical)
                {
                    if (bounds.Height >= 4)
                    {
                        bounds.Inflate(0, -2);
                    }
                    int x = bounds.Width / 2;
                    e.Graphics.DrawLine(pen, x, bounds.Top, x, bounds.Bottom);
                    return;
                }
                if (bounds.Width >= 4)
                {
                    bounds.Inflate(-2, 0);
                }
                int y = bounds.Height / 2;
                e.Graphics.DrawLine(pen, bounds.Left, y, bounds.Right, y);
            }
        }

        /// <summary>
        /// Returns Default for any relation other than ImageAboveText or ImageBeforeText, whatever
        /// the wrap decision. Wrapping is allowed on vertical strips when the text is under the
        /// image or images are 32 px or larger. On horizontal strips it depends on 32 px images for
        /// image-beside-text, and otherwise on the style being text only. For example, vertical,
        /// ImageBeforeText and 16 px images give no WordBreak; the same with 32 px images adds it.
        /// </summary>
        private static TextFormatFlags GetTextFlags(TextImageRelation textImageRelation,
                                                    ToolStripItemDisplayStyle displayStyle, Orientation orientation,
                                                    int imageScalingSize)
        {
            TextFormatFlags textFormatFlags = TextFormatFlags.Default;
            bool wordWrap;
            if (orientation == Orientation.Vertical)
            {
                wordWrap = (textImageRelation == TextImageRelation.ImageAboveText ||
                            imageScalingSize >= 32);
            }
            else
            {
                if (textImageRelation == TextImageRelation.ImageBeforeText)
                {
                    wordWrap = (imageScalingSize >= 32);
                }
                else
                {
                    wordWrap = (displayStyle == ToolStripItemDisplayStyle.Text);
                }
            }
            switch (textImageRelation)
            {
                case TextImageRelation.ImageAboveText:
                    // NoPrefix prints ampersands literally, and TextBoxControl applies text-box
                    // line breaking and clipping rules. Only ImageAboveText also centers
                    // horizontally.
                    textFormatFlags = (TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter |
                                       TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter);
                    if (wordWrap)
                    {
                        textFormatFlags |= TextFormatFlags.WordBreak;
                    }
                    break;
                case TextImageRelation.ImageBeforeText:
                    textFormatFlags = (TextFormatFlags.EndEllipsis
                                       | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl |
                                       TextFormatFlags.VerticalCenter);
                    if (wordWrap)
                    {
                        textFormatFlags |= TextFormatFlags.WordBreak;
                    }
                    break;
            }
            return textFormatFlags;
        }

        /// <summary>
        /// Gives the square-ish button cell: the side across the strip comes from ItemHeight or
        /// ItemWidth, and the other side is that value minus the item padding. For example, a 16 px
        /// image size, propping 8 and vertical padding 2 give height 22; with horizontal item
        /// padding 4, the width is 18.
        /// </summary>
        private static Size GetButtonSize(ToolStrip toolStrip)
        {
            int width;
            int height;
            if (toolStrip.Orientation == Orientation.Horizontal)
            {
                height = ItemHeight(toolStrip);
                width = height - QExtensionMethods.GetItemPadding(toolStrip).Horizontal;
            }
            else
            {
                width = ItemWidth(toolStrip);
                height = width - QExtensionMethods.GetItemPadding(toolStrip).Vertical;
            }
            return new Size(width, height);
        }

        /// <summary>
        /// Centers an image within a length, clamped at 0. For example, (30 - 16) / 2 = 7, and an
        /// image larger than the length gives 0 rather than a negative offset.
        /// </summary>
        private static int MakeOffset(int itemSize, int imageSize)
        {
            return Math.Max((itemSize - imageSize)/2, 0);
        }

        private static int ItemHeight(ToolStrip toolStrip)
        {
            return toolStrip.ImageScalingSize.Height + QExtensionMethods.GetPropping(toolStrip) -
                   toolStrip.Padding.Vertical;
        }

        private static int ItemWidth(ToolStrip toolStrip)
        {
            return toolStrip.ImageScalingSize.Width + QExtensionMethods.GetPropping(toolStrip) -
                   toolStrip.Padding.Horizontal;
        }

        /// <summary>
        /// Only vertical buttons with icons under 48 px use 3, scaled by Graphic.ScaleBy. All
        /// others use 2.
        /// </summary>
        private static int MakeDropDownButtonArrowOffset(int iconSize, bool fVertical,float scaling)
        {
            if (fVertical)
            {
                if (iconSize >= 48)
                {
                    return Graphic.ScaleBy(scaling , 2);
                }
                return Graphic.ScaleBy(scaling, 3);
            }
            return  Graphic.ScaleBy(scaling , 2);
        }

        /// <summary>
        /// Night mode uses ShellColors for enabled and disabled arrows. Otherwise system
        /// ControlText and GrayText are used.
        /// </summary>
        private static Color MakeArrowColor(bool fEnabled)
        {
            if (QEnvironment.InNightMode)
            {
                if (!fEnabled)
                {
                    return ShellColors.Disabled;
                }
                return ShellColors.Text;
            }
            else
            {
                if (!fEnabled)
                {
                    return SystemColors.GrayText;
                }
                return SystemColors.ControlText;
            }
        }

        private static Color MakeArrowColor(ToolStripSplitDropDownButtonSB sdButton)
        {
            // A split button's arrow counts as enabled only when both the item and its drop-down
            // half are enabled.
            return MakeArrowColor(sdButton.Enabled && sdButton.DropDownButtonEnabled);
        }

        /// <summary>
        /// Vertical strips point the arrow sideways, right or left for right-to-left layout,
        /// because the drop-down area sits beside the button. Horizontal strips point it down.
        /// </summary>
        public static ArrowDirection MakeArrowDirection(bool fVertical)
        {
            if (fVertical)
            {
                if (!QEnvironment.RightToLeft)
                {
                    return ArrowDirection.Right;
                }
                return ArrowDirection.Left;
            }
            return ArrowDirection.Down;
        }

        /// <summary>
        /// Lazily creates one renderer per thread for the ToolBar button element. It drops the
        /// renderer when the application stops rendering with visual styles, and returns null when
        /// the element is not defined.
        /// </summary>
        private static VisualStyleRenderer VisualStyleRenderer
        {
           get
            {
                if (Application.RenderWithVisualStyles)
                {
                    if (renderer == null && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ToolBar.Button.Normal))
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ToolBar.Button.Normal);
                    }
                }
                else
                {
                    renderer = null;
                }
                return renderer;
            }
        }

        /// <summary>
        /// ThreadStatic gives each thread its own renderer, so calls to SetParameters on one UI
        /// thread do not change the element used on another.
        /// </summary>
        [ThreadStatic]
        private static VisualStyleRenderer renderer;

        /// <summary>
        /// Resolves one half's state in priority order, and any disabled item is Disabled.
        /// Drop-down half: its own disabled flag, then pressed (also when the enabled main half is
        /// pressed), then hot when the pointer is over any part or the item is selected. Main half:
        /// Checked wins even over its own disabled flag, then Disabled, Pressed, and Hot (also
        /// while the drop-down is pressed).
        /// </summary>
        private static ToolBarState GetSplitDropDownButtonToolBarState(ToolStripSplitDropDownButtonSB sdButton, bool dropDownButton)
        {
            if (sdButton.Enabled)
            {
                if (dropDownButton)
                {
                    if (!sdButton.DropDownButtonEnabled)
                    {
                        return ToolBarState.Disabled;
                    }
                    if (sdButton.DropDownButtonPressed || (sdButton.ButtonEnabled && sdButton.ButtonPressed))
                    {
                        return ToolBarState.Pressed;
                    }
                    if (sdButton.CurrentItemPart != ToolStripSplitDropDownButtonSB.ItemPart.None)
                    {
                        return ToolBarState.Hot;
                    }
                    if (sdButton.Selected)
                    {
                        return ToolBarState.Hot;
                    }
                }
                else
                {
                    if (sdButton.Checked)
                    {
                        return ToolBarState.Checked;
                    }
                    if (!sdButton.ButtonEnabled)
                    {
                        return ToolBarState.Disabled;
                    }
                    if (sdButton.ButtonPressed)
                    {
                        return ToolBarState.Pressed;
                    }
                    if (sdButton.CurrentItemPart != ToolStripSplitDropDownButtonSB.ItemPart.None ||
                        sdButton.DropDownButtonPressed)
                    {
                        return ToolBarState.Hot;
                    }
                    if (sdButton.Selected)
                    {
                        return ToolBarState.Hot;
                    }
                }
                return ToolBarState.Normal;
            }
            return ToolBarState.Disabled;
        }

        /// <summary>
        /// Returns true only when the drop-down half is Hot or Pressed and the main half is Hot,
        /// Pressed, Checked or HotChecked. Normal, Disabled and any other drop-down state give
        /// false.
        /// </summary>
        private static bool SplitDropDownButtonOverwrap(ToolBarState buttonState, ToolBarState dropDownButtonState)
        {
            switch (dropDownButtonState)
            {
                case ToolBarState.Normal:
                case ToolBarState.Disabled:
                    break;
                case ToolBarState.Hot:
                case ToolBarState.Pressed:
                    return buttonState == ToolBarState.Hot || buttonState == ToolBarState.Pressed
                           || buttonState == ToolBarState.Checked || buttonState == ToolBarState.HotChecked;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Draws a rebar gripper of the given width, inset one pixel at top and bottom of the host.
        /// Nothing is drawn when visual styles are off, and each call creates a new renderer.
        /// </summary>
        public static void DrawGrip(PaintEventArgs e, ToolStripControlHost controlHost, int width)
        {
            var rectangle = new Rectangle(0, 1, width, controlHost.Height - 2);
            if (Graphic.IsVisualStyleEnabled)
            {
                var renderer = new VisualStyleRenderer(VisualStyleElement.Rebar.Gripper.Normal);
                renderer.DrawBackground(e.Graphics, rectangle);
            }
        }

        /// <summary>
        /// Both caches are created in static field initializers with a key-to-resource converter
        /// and the flag true. They are exposed read-only through ImageCache and ImageStripCache.
        /// </summary>
        private static ResourceCache<BmpCacheKey, Bitmap> imageCache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);
        private static ResourceCache<ImageStripKey, ImageStrip> imageStripCache = new ResourceCache<ImageStripKey, ImageStrip>(KeyResourceConverters.ToImageStrip, true);
    }
}
