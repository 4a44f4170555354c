using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The images of command buttons, made once per button and size. Callers get copies: a copy
    /// goes into the caller's trash list (when given), which the caller disposes.
    /// </summary>
    internal sealed class CommandBarImageCache {
        private readonly Dictionary<Tuple<int, int>, Bitmap> images = new Dictionary<Tuple<int, int>, Bitmap>();
        private readonly Dictionary<Tuple<object, object>, Size> imageInfos = new Dictionary<Tuple<object, object>, Size>();

        /// <summary>
        /// The image of the button at size px, or null when it has none of its own (plugins,
        /// scripting commands, built-in commands without an image). fRefresh makes it anew.
        /// </summary>
        public Bitmap CreateImageForInfo(CommandButtonInfo cbi, int size, List<Image> trash = null, bool fRefresh = false) {
            if(cbi == null || cbi.ImageDisabled) {
                return null;
            }
            var key = Tuple.Create(cbi.ID, size);
            Bitmap bmp;
            lock(images) {
                if(fRefresh || !images.TryGetValue(key, out bmp)) {
                    Bitmap old;
                    if(images.TryGetValue(key, out old) && old != null) {
                        old.Dispose();
                    }
                    images[key] = bmp = CreateImage(cbi, size);
                }
                return Hand(bmp, trash);
            }
        }

        private static Bitmap CreateImage(CommandButtonInfo cbi, int size) {
            if(cbi.UseIconResource) {
                return CommandBarImageHelper.LoadImageFromIconResource(cbi.IconResource, size);
            }
            switch(cbi.Type) {
                case CommandType.BuiltIn:
                    if(!CommandBarImageHelper.BuiltinCommandHasImage(cbi.BuiltinCommand)) {
                        return null;
                    }
                    ImageStripKey key = size > 16 ? (QEnvironment.InNightMode ? ImageStripKey.MonotoneNightMode24 : ImageStripKey.BuiltInCommand24)
                        : (QEnvironment.InNightMode ? ImageStripKey.MonotoneNightMode16 : ImageStripKey.BuiltInCommand16);
                    Bitmap cell = ToolStripRendererHelper.ImageStripCache[key][CommandBarImageHelper.MakeBuiltinImageIndex(cbi.CommandID)];
                    return cell == null ? null : Graphic.CreateScaledBitmap(cell, size, size, Graphic.GetInterpolationModeFromSize(cell.Width, size));
                case CommandType.File:
                    return CommandBarImageHelper.LoadImageFromPath(cbi, size);
                case CommandType.Group:
                    return CommandBarImageHelper.LoadImageFromGroup(cbi, size);
            }
            return null;
        }

        private static Bitmap Hand(Bitmap bmp, List<Image> trash) {
            if(bmp == null) {
                return null;
            }
            Bitmap copy = new Bitmap(bmp);
            if(trash != null) {
                trash.Add(copy);
            }
            return copy;
        }

        /// <summary>
        /// The image for a button that has none, at size px.
        /// </summary>
        public Bitmap GetUnknownIcon(int size, List<Image> trash = null, bool fRefresh = false) {
            var key = Tuple.Create(-1, size);
            lock(images) {
                Bitmap bmp;
                if(fRefresh || !images.TryGetValue(key, out bmp)) {
                    images[key] = bmp = Graphic.CreateScaledBitmap(Resources_Image.Unknown48, size, size, InterpolationMode.HighQualityBicubic);
                }
                return Hand(bmp, trash);
            }
        }

        /// <summary>
        /// The shell icon of the path, or the unknown image.
        /// </summary>
        public Image Create(string path, int size, List<Image> trash, bool fRefresh) {
            Bitmap bmp = Graphic.LoadImageForList(path, null, null, size) ?? GetUnknownIcon(size);
            if(trash != null) {
                trash.Add(bmp);
            }
            return bmp;
        }

        /// <summary>
        /// The shell icon of the path with the text under it.
        /// </summary>
        public Image Create(string path, string text, int size, List<Image> trash, bool fRefresh) {
            using(Image icon = Create(path, size, null, fRefresh))
            using(Font font = Graphic.CreateDefaultFont()) {
                Size textSize = TextRenderer.MeasureText(text, font);
                Bitmap bmp = new Bitmap(Math.Max(size, textSize.Width), size + textSize.Height);
                using(Graphics g = Graphics.FromImage(bmp)) {
                    g.DrawImage(icon, (bmp.Width - size) / 2, 0, size, size);
                    TextRenderer.DrawText(g, text, font, new Rectangle(0, size, bmp.Width, textSize.Height), QEnvironment.InNightMode ? ShellColors.Text : SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
                }
                if(trash != null) {
                    trash.Add(bmp);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Records the size of the image made for the icon pair; true when it differs from the
        /// size recorded before (or none was).
        /// </summary>
        public bool SetImageInfo(Image image, object xIcon, object yIcon) {
            var key = Tuple.Create(xIcon, yIcon);
            Size old;
            bool fChanged = !imageInfos.TryGetValue(key, out old) || old != image.Size;
            imageInfos[key] = image.Size;
            return fChanged;
        }

        /// <summary>
        /// Drops the images of the button so that they are made anew.
        /// </summary>
        public void Refresh(CommandButtonInfo cbi) {
            lock(images) {
                foreach(var key in new List<Tuple<int, int>>(images.Keys)) {
                    if(key.Item1 == cbi.ID) {
                        if(images[key] != null) {
                            images[key].Dispose();
                        }
                        images.Remove(key);
                    }
                }
            }
        }
    }
}
