/*
 * Draws drop-down menus with bitmap-based selection and check images, a two-line image margin, and
 * overlays on item images, with all offsets scaled by the scaling field. The menu owner calls
 * NotifyOnPaint before painting to store the held modifier keys and the active drop-down, and
 * RenderItemImageCore reads them. Navigation items then show back or forward arrows, and holding
 * Control or Shift adds a new-tab or new-window badge. NotifyDpiChanged recalculates scaling.
 * Colours and separator geometry come from virtual properties that the Win8 and Win10 renderers
 * override.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace PritaNix {
    class Win7MenuRenderer : ToolStripSystemRenderer, IOverlayImageRenderer, IDpiAwareObject {
        public const int AdditionalImageMargin = 6;
        /// <summary>
        /// Used for the text and arrows of disabled items.
        /// </summary>
        protected static Color clrGray = Color.FromArgb(0x80, 0x80, 0x80);
        /// <summary>
        /// Both fields keep the values from the last NotifyOnPaint until the next call.
        /// </summary>
        private Keys modifierKeys;
        private DropDownMenuBase dropDownMenu;
        /// <summary>
        /// 1.0 means 96 dpi.
        /// </summary>
        protected float scaling = DpiManager.SystemScaling;

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
            using(SolidBrush brush = new SolidBrush(this.BackColor)) {
                e.Graphics.FillRectangle((Brush)brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
            QMenuItem qmi = e.Item as QMenuItem;
            // Special colours are drawn first, so the selection bitmap is painted over them.
            ToolStripRendererHelper.RenderItemSpecialColors(qmi, e, scaling);
            ToolStripMenuItem item = e.Item as ToolStripMenuItem;
            int padding = Graphic.ScaleBy(scaling, 3);
            // A checked folder item uses the hot image even when it is also selected. Each image
            // is stretched with a 3-pixel sizing margin into the item inset by 3 scaled pixels on
            // each side.
            if(item != null && item.Checked && e.ToolStrip is FolderDropDownMenu) {
                Graphic.DrawImageWithSizingMargin(ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuSelectionWin7Hot],
                    e.Graphics, new Padding(3), new Rectangle(padding, 0, e.Item.Size.Width - padding * 2, e.Item.Size.Height));
            } else if(e.Item.Selected) {
                Graphic.DrawImageWithSizingMargin(ToolStripRendererHelper.ImageCache[e.Item.Enabled ? BmpCacheKey.MenuSelectionWin7 : BmpCacheKey.MenuSelectionWin7Disabled],
                    e.Graphics, new Padding(3), new Rectangle(padding, 0, e.Item.Size.Width - padding * 2, e.Item.Size.Height));
            }
            // A dead link gets a 4 by 4 red arrow near its trailing edge: x is the width minus 15
            // in left-to-right, or 11 in right-to-left. Red is the marker that OnRenderArrow
            // leaves uncoloured.
            if(qmi != null && qmi.IsDeadLink) {
                bool isRtl = e.ToolStrip.RightToLeft == RightToLeft.Yes;
                OnRenderArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, new Rectangle(isRtl ? 11 : e.Item.Width - 15, (e.Item.Height / 2) - 3, 4, 4), Color.Red, isRtl ? ArrowDirection.Left : ArrowDirection.Right));
            }
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e) {
            if(e.ToolStrip.RightToLeft == RightToLeft.Yes) {
                using(Pen pen = new Pen(LightColor)) {
                    e.Graphics.DrawLine(pen, new Point(e.ToolStrip.Width - Graphic.ScaleBy(scaling, 29), 0),
                        new Point(e.ToolStrip.Width - Graphic.ScaleBy(scaling, 29), e.AffectedBounds.Height));
                }
                using(Pen pen = new Pen(LightLightColor)) {
                    e.Graphics.DrawLine(pen, new Point(e.ToolStrip.Width - Graphic.ScaleBy(scaling, 29) - 1, 0),
                        new Point(e.ToolStrip.Width - Graphic.ScaleBy(scaling, 29) - 1, e.AffectedBounds.Height));
                }
            } else {
                using(Pen pen = new Pen(LightColor)) {
                    e.Graphics.DrawLine(pen, new Point(Graphic.ScaleBy(scaling, 29), 0),
                        new Point(Graphic.ScaleBy(scaling, 29), e.AffectedBounds.Height));
                }
                using(Pen pen = new Pen(LightLightColor)) {
                    e.Graphics.DrawLine(pen, new Point(Graphic.ScaleBy(scaling, 29) + 1, 0),
                        new Point(Graphic.ScaleBy(scaling, 29) + 1, e.AffectedBounds.Height));
                }
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e) {
            bool fRtl = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            QMenuItem qmi = e.Item as QMenuItem;
            if(qmi != null && qmi.HasValidColor && qmi.GroupItemInfo != null && qmi.GroupItemInfo.HasValidColor) {
                // The group colour starts 4 scaled pixels before the image in right-to-left, or at
                // 2 scaled pixels otherwise. The image is then moved 2 scaled pixels toward the
                // text.
                int padding = fRtl ? (e.ImageRectangle.X - Graphic.ScaleBy(scaling, 4)) : Graphic.ScaleBy(scaling, 2);
                Graphic.DrawGroupColor(e.Graphics, new Rectangle(new Point(padding, 0), e.Item.Size), qmi.Selected, qmi.GroupItemInfo.Color, true, false, scaling);
            }
            RenderItemImageCore(new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, e.Image,
                new Rectangle(fRtl ? (e.ImageRectangle.X - Graphic.ScaleBy(scaling, 2)) : (e.ImageRectangle.X + Graphic.ScaleBy(scaling, 2)), e.ImageRectangle.Y, e.ImageRectangle.Width, e.ImageRectangle.Height)), fRtl);
        }

        /// <summary>
        /// Steps in order: swap in a navigation or inverted image, else try the cut-style helper,
        /// else use the default image. A selected item in the drop-down from the last NotifyOnPaint
        /// then gets a modifier badge. Any exception is caught and ignored, which can leave the
        /// image undrawn.
        /// </summary>
        protected void RenderItemImageCore(ToolStripItemImageRenderEventArgs e, bool fRtl) {
            try {
                QMenuItem qmi = e.Item as QMenuItem;
                bool fImageDrawn = false;
                if(qmi != null) {
                    Bitmap bmpNavigation = null;
                    if(DropDownMenuBase.IsQmiNavigation(qmi)) {
                        // Arrows appear only while the item is selected and no modifier is held.
                        // IsBack XOR fRtl mirrors them, so a back item in right-to-left shows
                        // Fwrd16.
                        if(qmi.Selected && this.modifierKeys == Keys.None) {
                            bmpNavigation = ToolStripRendererHelper.ImageCache[(qmi.MenuItemArguments.IsBack ^ fRtl) ? BmpCacheKey.Back16 : BmpCacheKey.Fwrd16];
                            if(QEnvironment.InNightMode) {
                                // The cached bitmap is cloned or inverted into a new one because
                                // the using block below disposes bmpNavigation, which must not
                                // dispose the cache entry.
                                bmpNavigation = Graphic.CreateInvertImage(bmpNavigation);
                            } else {
                                bmpNavigation = (Bitmap)bmpNavigation.Clone();
                            }
                        }
                    } else if((qmi.ImageKey == "current") && QEnvironment.InNightMode) {
                        // An item with the image key "current" is inverted in night mode from its
                        // own image.
                        bmpNavigation = Graphic.CreateInvertImage(e.Image);
                    }
                    if(bmpNavigation != null) {
                        using(bmpNavigation) {
                            e.Graphics.DrawImage(bmpNavigation, e.ImageRectangle, 0, 0, bmpNavigation.Width, bmpNavigation.Height, GraphicsUnit.Pixel);
                            if(this.modifierKeys == Keys.None) {
                                // Navigation bitmaps are only set when no modifier is held, so
                                // they always stop here. An inverted "current" image falls through
                                // to the badge when a modifier is held.
                                return;
                            }
                        }
                        fImageDrawn = true;
                    } else if(ToolStripRendererHelper.RenderMenuItemImageInCut(qmi, e)) {
                        fImageDrawn = true;
                    }
                }
                if(!fImageDrawn) {
                    base.OnRenderItemImage(e);
                }
                if((qmi != null) && qmi.Selected && (qmi.Owner == this.dropDownMenu)) {
                    // Only exactly Control or exactly Shift counts; Control and Shift together
                    // match neither. The badge is drawn from a 16 by 16 source.
                    if((this.modifierKeys == Keys.Control) || (this.modifierKeys == Keys.Shift)) {
                        if(DropDownMenuBase.IsQmiToRespond(qmi)) {
                            e.Graphics.DrawImage(ToolStripRendererHelper.ImageCache[(this.modifierKeys == Keys.Control) ? BmpCacheKey.NewTab16 : BmpCacheKey.NewWindow16], e.ImageRectangle, 0, 0, 0x10, 0x10, GraphicsUnit.Pixel);
                        }
                    }
                }
            } catch(Exception) { }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e) {
            if(e.ToolStrip is ToolStripDropDownMenu) {
                ToolStripMenuItem item = e.Item as ToolStripMenuItem;
                // As in the other renderers, folder drop-downs show checks through the background.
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
                // In right-to-left, x is the image X minus 2 scaled pixels, minus half of 6 scaled
                // pixels, plus 1, 0 or -2 by scaling tier. In left-to-right it is 3 scaled pixels.
                int val = Graphic.SelectValueByScaling(scaling, 1, 0, -2);
                int x = isRTL ? (e.ImageRectangle.X - Graphic.ScaleBy(scaling, 2) - (int)(Graphic.ScaleBy(scaling, 6) / 2) + val) : Graphic.ScaleBy(scaling, 3);
                Rectangle rectangle2 = new Rectangle(x, 0, Graphic.ScaleBy(scaling, 22), Math.Min(Graphic.ScaleBy(scaling, 22), e.Item.Size.Height));
                // Any scaling above 1 uses the medium strip. The index follows the checked and
                // enabled state in the same way as the other renderers.
                Bitmap image = ToolStripRendererHelper.ImageStripCache[(scaling > 1f) ? ImageStripKey.MenuCheck7Medium : ImageStripKey.MenuCheck7Small][isCheck ? enabled ? 0 : 1 : enabled ? 2 : 3];
                // The background is stretched with a 3-pixel margin first, and the glyph is drawn
                // over it.
                Graphic.DrawImageWithSizingMargin(ToolStripRendererHelper.ImageCache[BmpCacheKey.MenuCheckBackground7],
                    e.Graphics, new Padding(3), rectangle2);
                Graphic.DrawImage(image, e.Graphics, rectangle2);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
            QMenuItem qmi = e.Item as QMenuItem;
            // A special foreground colour wins. Otherwise enabled items use ForeColor and disabled
            // items use gray.
            if(qmi != null && qmi.HasSpecialColor && !qmi.SpecialForeColor.IsEmpty) {
                e.TextColor = qmi.SpecialForeColor;
            } else {
                e.TextColor = e.Item.Enabled ? ForeColor : clrGray;
            }
            if(e.ToolStrip.RightToLeft != RightToLeft.Yes) {
                // Only left-to-right text gets this scaling-dependent adjustment of its left edge.
                int val = Graphic.SelectValueByScaling(scaling, 0, 2, 4);
                Rectangle rect = e.TextRectangle;
                DrawingUtil.ShrinkLeft(ref rect, val);
                e.TextRectangle = rect;
            }
            IToolStripWithRenderingOptions ts = e.ToolStrip as IToolStripWithRenderingOptions;
            if(ts != null) {
                if(ts.ExpandTabs) {
                    e.TextFormat |= TextFormatFlags.ExpandTabs;
                }
                // NoPrefix is added only when neither the strip nor the item asks for prefix
                // handling. With it, '&' is shown as text rather than underlining the next letter.
                if(!ts.UsePrefix) {
                    if(qmi == null || !qmi.UsePrefix) {
                        e.TextFormat |= TextFormatFlags.NoPrefix;
                    }
                }
            }
            base.OnRenderItemText(e);
            // Runs after the base text, so the shortcut string is drawn on top.
            ToolStripRendererHelper.RenderShortcutKeyDisplayStringForDropDownOwnerItem(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e) {
            // Red is kept as the dead-link marker; any other colour is replaced by the state
            // colour.
            if(e.ArrowColor != Color.Red) {
                e.ArrowColor = e.Item.Enabled ? this.ForeColor : clrGray;
            }
            // Above 1.0 scaling the arrow is drawn by Graphic.DrawArrow at a size taken from
            // scaling. At 1.0 or below the system renderer draws it.
            if(scaling > 1.0f) {
                Graphic.DrawArrow(e.Graphics, e.ArrowRectangle, e.Direction, e.ArrowColor, Graphic.GetArrowPixelSizeFromScaling(scaling), 0, scaling);
            } else {
                base.OnRenderArrow(e);
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e) {
            bool emphasized = false;
            if(e.Item is ToolStripSeparatorEx) {
                emphasized = ((ToolStripSeparatorEx)e.Item).Emphasized;
            }
            bool isRTL = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
            if(isRTL) {
                // rect.Width is used as the end x of the line, not as a width. In right-to-left
                // the line runs from 0 to the strip width minus the margin, 2, the strip's left
                // padding and SeparatorNearPadding.
                rect.Width = e.ToolStrip.Width - Graphic.ScaleBy(scaling, 29) - 2 - e.ToolStrip.Padding.Left - SeparatorNearPadding;
            } else {
                rect.X += Graphic.ScaleBy(scaling, 29) + SeparatorNearPadding;
                // Without the highlight line, the left-to-right line starts one pixel further left
                // and its end moves one pixel right.
                if(!UseLightLight) {
                    rect.X -= 1;
                    rect.Width += 1;
                }
            }
            int centerY = rect.Height / 2;
            // Emphasized separators use gray 0xC0, darker than the default LightColor.
            using(Pen pen = new Pen(emphasized ? Color.FromArgb(0xc0, 0xc0, 0xc0) : LightColor)) {
                e.Graphics.DrawLine(pen, new Point(rect.X, centerY), new Point(rect.Width, centerY));
            }
            // The highlight line sits one pixel below the main line.
            if(UseLightLight) {
                using(Pen pen = new Pen(LightLightColor)) {
                    e.Graphics.DrawLine(pen, new Point(rect.X, centerY + 1), new Point(rect.Width, centerY + 1));
                }
            }
        }

        protected virtual bool UseLightLight {
            get {
                return true;
            }
        }

        protected virtual Color LightColor {
            get {
                return Color.FromArgb(0xe3, 0xe3, 0xe3);
            }
        }

        protected virtual Color LightLightColor {
            get {
                return Color.White;
            }
        }

        protected virtual int SeparatorNearPadding {
            get {
                return 0;
            }
        }

        protected virtual Color ForeColor {
            get {
                return SystemColors.ControlText;
            }
        }

        protected virtual Color BackColor {
            get {
                return Color.FromArgb(0xf0, 240, 240);
            }
        }


        /// <summary>
        /// Call before the menu paints so that the overlays match the keys held now.
        /// </summary>
        public void NotifyOnPaint(Keys modifierKeys, DropDownMenuBase dropDownMenu) {
            this.modifierKeys = modifierKeys;
            this.dropDownMenu = dropDownMenu;
        }
        /// <summary>
        /// Example: 144 dpi gives scaling 1.5. The new value applies from the next paint.
        /// </summary>
        public void NotifyDpiChanged(int oldDpi, int newDpi) {
            scaling = ((float)newDpi) / 96f;
        }
    }
}
