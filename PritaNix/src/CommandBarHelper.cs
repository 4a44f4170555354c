/*
 * Builds and caches nothing; it turns bitmaps into the images, tooltips and labels shown on
 * command bar buttons. Built-in button images come from a strip file the user names, or from the
 * embedded strips when that file is absent, unreadable or an unrecognised shape. A two-row strip
 * that is too narrow is widened onto a fixed canvas, with missing cells taken from the embedded
 * strips. The other helpers load icons for single buttons, draw a corner mark on group icons, map
 * command ids to strip cells and pick display text from the string tables.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Linq;
using System.IO;
using PritaNix.Interop;

namespace PritaNix {
    internal static class CommandBarImageHelper {
        #region Internal
        /// <summary>
        /// Picks an embedded strip and a scale for the requested size. 16 and 24 use their own
        /// strips at factor 1; every other size scales the 256 px strip by size/256, so 32 gives
        /// 0.125 and 48 gives 0.1875, the same values the last branch would compute.
        /// </summary>
        static ImageStrip CreateDefaultBuiltinImages(int size) {
            ImageStrip builtinImages;
            if(size == 16) {
                using(var bmp = Resources_Image.ButtonStrip16) {
                    builtinImages = new ImageStrip(bmp, size, 1f, Color.Empty);
                }
            }
            else if(size == 24) {
                using(var bmp = Resources_Image.ButtonStrip24) {
                    builtinImages = new ImageStrip(bmp, size, 1f, Color.Empty);
                }
            }
            else if(size == 32) {
                using(var bmp = Resources_Image.ButtonStrip256) {
                    builtinImages = new ImageStrip(bmp, size, 0.125f, Color.Empty);
                }
            }
            else if(size == 48) {
                using(var bmp = Resources_Image.ButtonStrip256) {
                    builtinImages = new ImageStrip(bmp, size, 0.1875f, Color.Empty);
                }
            }
            else {
                using(var bmp = Resources_Image.ButtonStrip256) {
                    builtinImages = new ImageStrip(bmp, size, size / 256f, Color.Empty);
                }
            }
            return builtinImages;
        }
        /// <summary>
        /// The built-in images at 16 or 24 px; in night mode inverted, to show on dark bars.
        /// </summary>
        public static ImageStrip CreateDefaultBuiltinImages(int size, bool fNightMode) {
            // Any size other than 16 takes the 24 px strip, and the factor stays 1 whatever the
            // size. In night mode an inverted copy is passed on; otherwise a plain copy is made so
            // both branches give a bitmap this using block disposes.
            using(var bmp = size == 16 ? Resources_Image.ButtonStrip16 : Resources_Image.ButtonStrip24)
            using(var bmpMode = fNightMode ? Graphic.CreateInvertImage(bmp) : new Bitmap(bmp)) {
                return new ImageStrip(bmpMode, size, 1f, Color.Empty);
            }
        }
        /// <summary>
        /// Any failure, including an exception while reading or decoding, ends at the embedded
        /// default for the size, so callers always get an image strip.
        /// </summary>
        public static ImageStrip CreateImagesFromPath(string path, int size) {
            if(!String.IsNullOrEmpty(path) && File.Exists(path)) {
                try {
                    using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        using(Bitmap bmpOriginal = (Bitmap)Bitmap.FromStream(fs, false, false)) {
                            Debug.Assert(bmpOriginal != null);
                            // Only .bmp files get magenta as the transparent key; other formats
                            // keep their own alpha.
                            Color transparentColor = String.Equals(PathString.GetExtension(path), ".bmp", StringComparison.OrdinalIgnoreCase) ? Color.Magenta : Color.Empty;
                            Size size2 = bmpOriginal.Size;
                            Rectangle rctClip;
                            float factor;
                            bool fSingleLine;
                            if(TryGetClipSizeBuiltinCommands(size2, size, out rctClip, out factor, out fSingleLine)) {
                                // A one-row strip of a recognised shape is used whole, scaled by
                                // the factor.
                                if(fSingleLine) {
                                    return new ImageStrip(bmpOriginal, size, factor, transparentColor);
                                }
                                // A two-row strip at least 528 wide already holds every cell, so
                                // the chosen row is cut out directly.
                                if(size2.Width >= 528) {
                                    using(var bmp2 = bmpOriginal.Clone(rctClip, PixelFormat.Format32bppArgb)) {
                                        return new ImageStrip(bmp2, size, factor, transparentColor);
                                    }
                                }

                                // Narrower two-row strips are copied onto a 528x40 canvas: the top
                                // row (24 px high) and the bottom row (16 px high) keep the user's
                                // cells, and the rest is filled from the embedded strips.
                                using(Bitmap bmpResized = new Bitmap(528, 40)) {
                                    using(Graphics g = Graphics.FromImage(bmpResized)) {
                                        int xEnd, yCenter;
                                        // Example: a 450 px wide strip gives xEnd 432 and yCenter
                                        // 288, so the user's top row covers 0 to 432 and the
                                        // embedded 24 px strip fills 432 to 528.
                                        if(size2.Width >= 480) {
                                            xEnd = 480;
                                            yCenter = 320;
                                        }
                                        else {
                                            xEnd = 432;
                                            yCenter = 288;
                                        }
                                        var upper = new Rectangle(0, 0, xEnd, 24);
                                        var lower = new Rectangle(0, 24, yCenter, 16);
                                        g.DrawImage(bmpOriginal, upper, upper, GraphicsUnit.Pixel);
                                        g.DrawImage(bmpOriginal, lower, lower, GraphicsUnit.Pixel);

                                        using(var bmp24 = Resources_Image.ButtonStrip24) {
                                            var x = new Rectangle(xEnd, 0, 528 - xEnd, 24);
                                            g.DrawImage(bmp24, x, x, GraphicsUnit.Pixel);
                                        }
                                        using(var bmp16 = Resources_Image.ButtonStrip16) {
                                            // The bottom row is filled only up to x 352; the rest
                                            // of that row on the canvas is left as the blank new
                                            // bitmap.
                                            var y = new Rectangle(yCenter, 24, 352 - yCenter, 16);
                                            g.DrawImage(bmp16, y, y, GraphicsUnit.Pixel);
                                        }
                                    }
                                    // The row chosen by TryGetClipSizeBuiltinCommands is cropped
                                    // from the composed canvas at the canvas width; the factor
                                    // depends only on the row height.
                                    using(var bmp2 = bmpResized.Clone(new Rectangle(0, rctClip.Y, bmpResized.Width, rctClip.Height), PixelFormat.Format32bppArgb)) {
                                        return new ImageStrip(bmp2, size, factor, transparentColor);
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception) { }
            }
            return CreateDefaultBuiltinImages(size);
        }
        /// <summary>
        /// Sorts a bitmap into a one-row or two-row layout and gives the area to use and the scale
        /// to the preferred size. Returns false for any other shape, which sends the caller to the
        /// defaults.
        /// </summary>
        static bool TryGetClipSizeBuiltinCommands(Size sizeBitmap, int preferredSize, out Rectangle rctClip, out float factor, out bool fSingleLine) {
            rctClip = Rectangle.Empty;
            factor = 1f;
            fSingleLine = false;
            // Heights 32, 48, 96, 128 and 256 count only when the width is exactly 22 or 21 times
            // the height. Example: a 2112x96 strip asked at 48 gives factor 0.5.
            if(sizeBitmap.Height == 32 || sizeBitmap.Height == 48 || sizeBitmap.Height == 96 || sizeBitmap.Height == 128 || sizeBitmap.Height == 256) {
                if(sizeBitmap.Width == sizeBitmap.Height * 22 || sizeBitmap.Width == sizeBitmap.Height * 21) {
                    rctClip = new Rectangle(Point.Empty, sizeBitmap);
                    factor = (float)preferredSize / sizeBitmap.Height;
                    fSingleLine = true;
                    return true;
                }
            }
            else if(sizeBitmap.Height == 40 && sizeBitmap.Width >= 432) {
                if(preferredSize == 16) {
                    rctClip = new Rectangle(0, 24, sizeBitmap.Width, 16);
                    factor = 1f;
                }
                else {
                    rctClip = new Rectangle(0, 0, sizeBitmap.Width, 24);
                    factor = (float)preferredSize / 24;
                }
                return true;
            }
            return false;
        }
        #endregion

        #region Load Icon/Image

        /// <summary>
        /// Tries the string as an image file first, then as an icon resource; returns null if it is
        /// empty or both tries fail.
        /// </summary>
        public static Bitmap LoadImageFromIconResource(string strIconResource, int preferredSize) {
            if(!String.IsNullOrEmpty(strIconResource)) {
                string extension = PathString.GetExtension(strIconResource.Trim('"'));
                // Surrounding quotes are trimmed so a quoted path still gives its extension. If a
                // file load fails here, the code falls through to the icon resource path.
                if(extension != null && Graphic.GetImagesSupportedByGDIPlus().Contains(extension.ToLower())) {
                    try {
                        using(var bitmap = new Bitmap(strIconResource.Trim('"'))) {
                            return Graphic.CreateScaledBitmap(bitmap, preferredSize, preferredSize, InterpolationMode.HighQualityBicubic);
                        }
                    }
                    catch(Exception) { }
                }
                var hIconSmall = Graphic.LoadIconFromResource(strIconResource, preferredSize);
                if(hIconSmall != IntPtr.Zero) {
                    try {
                        // ToBitmap makes an independent bitmap, so the icon handle can be
                        // destroyed in finally whether or not the conversion succeeds.
                        return Icon.FromHandle(hIconSmall).ToBitmap();
                    }
                    catch(Exception) { }
                    finally {
                        PInvoke.DestroyIcon(hIconSmall);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the button's target silently and loads its icon; any exception gives null.
        /// </summary>
        public static Bitmap LoadImageFromPath(CommandButtonInfo cbi, int preferredSize) {
            try {
                return Graphic.LoadIconFromPath(cbi.CreateIDL(IntPtr.Zero, ResolveOption.Silent, 200), preferredSize, false, false);
            }
            catch(Exception) { }
            return null;
        }

        public static Bitmap LoadImageFromGroup(CommandButtonInfo cbi, int preferredSize) {
            GroupItemInfo item = cbi.FirstGroupItem;
            Bitmap bmpIcon;
            // Uses the first item of the first group unless the button is marked slow or has no
            // group; in those cases null is passed, so no item path is loaded.
            if(!cbi.IsSlow && item != null) {
                bmpIcon = Graphic.LoadIconFromPath(item.Items[0], preferredSize, true, false);
            }
            else {
                bmpIcon = Graphic.LoadIconFromPath(null, preferredSize, true, false);
            }
            if(bmpIcon != null) {
                try {
                    DrawIconOverlay(bmpIcon);
                    return bmpIcon;
                }
                catch(Exception) { }
            }
            return null;
        }

        #endregion


        /// <summary>
        /// Command ids start at 1 while strip cells start at 0, so the index is id - 1. Id 22 is
        /// moved back one more to 20, the same cell as id 21.
        /// </summary>
        public static int MakeBuiltinImageIndex(int id) {
            int index = id - 1;
            if(id == 22) {
                index--;
            }
            // In right-to-left layouts back/forward and close-left/close-right swap cells, so the
            // arrows point the way the layout reads.
            if(QEnvironment.RightToLeft) {
                switch((BuiltinCommandID)id) {
                    case BuiltinCommandID.NavigationBack:
                        index = 1;
                        break;
                    case BuiltinCommandID.NavigationForward:
                        index = 0;
                        break;
                    case BuiltinCommandID.CloseLeft:
                        index = 14;
                        break;
                    case BuiltinCommandID.CloseRight:
                        index = 13;
                        break;
                }
            }
            return index;
        }

        /// <summary>
        /// Only these three commands have no image; every other id, including ones not listed,
        /// reports true.
        /// </summary>
        public static bool BuiltinCommandHasImage(BuiltinCommandID id) {
            switch(id) {
                case BuiltinCommandID.Separator:
                case BuiltinCommandID.WindowOpacity:
                case BuiltinCommandID.FilterBox:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Draws the mark in the bottom-left corner, sized by the bitmap width: under 10 nothing,
        /// up to 32 a 10 px mark, up to 72 a 16 px mark, above that a quarter of the width.
        /// Example: at 96 the mark is 24 px at y 72. The cache is made and disposed on each call.
        /// </summary>
        static void DrawIconOverlay(Bitmap bmp) {
            using(Graphics g = Graphics.FromImage(bmp)) {
                using(var bmpCache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true)) {
                    int size = bmp.Width;
                    if(size >= 10) {
                        if(size <= 32) {
                            g.DrawImage(bmpCache[BmpCacheKey.Qtg10], 0, size - 10, 10, 10);
                        }
                        else if(size <= 72) {
                            g.DrawImage(bmpCache[BmpCacheKey.Qtg16], 0, size - 16, 16, 16);
                        }
                        else {
                            g.DrawImage(bmpCache[BmpCacheKey.Qtg64], 0, size * 3 / 4, size / 4, size / 4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// At exactly 48 the point size gains 0.75; above 48 it scales with the icon, so 9 pt at 96
        /// gives 18 pt; smaller icons keep the given size.
        /// </summary>
        public static float MakeDriveLetterSizeInPoints(int iconSize, float point) {
            if(iconSize == 48) {
                return point + 0.75f;
            }
            if(iconSize > 48) {
                return point / 48 * iconSize;
            }
            return point;
        }

        /// <summary>
        /// Each button type has its own source of text and its own fallback when the group name or
        /// plugin is missing; a type not listed gets a fixed placeholder.
        /// </summary>
        public static string MakeItemDefaultDisplayText(CommandButtonInfo cbi) {
            switch(cbi.Type) {
                case CommandType.BuiltIn:
                    return StringResources.ButtonBar.Buttons[cbi.CommandID];
                case CommandType.Group:
                    if(cbi.GroupNames == null || cbi.GroupNames.Length == 0) {
                        return "unknown group";
                    }
                    return cbi.GroupNames[0];
                case CommandType.PlugIn:
                    PluginInformation pii;
                    if(PluginManager.TryGetPluginInformation(cbi.PluginID, out pii)) {
                        return pii.Name;
                    }
                    return "unknown plugin";
                case CommandType.ScriptingCommand:
                    return MakeScriptingCommandDisplayText(cbi.CommandID);
            }
            return "blablabl";
        }

        public static string MakeBuiltinTooltipStr(int index) {
            // With detailed tooltips on, back/forward show only their name, the listed menu-like
            // commands show name and description on two lines, and the rest show the description
            // alone. With it off, only the name is shown. The index is used directly in both
            // tables.
            if(Config.Bool(Scts.DetailTooltip)) {
                switch((BuiltinCommandID)index) {
                    case BuiltinCommandID.NavigationBack:
                    case BuiltinCommandID.NavigationForward:
                        return StringResources.ButtonBar.Buttons[index];
                    case BuiltinCommandID.Group:
                    case BuiltinCommandID.RecentTab:
                    case BuiltinCommandID.AppLauncher:
                    case BuiltinCommandID.RecentFile:
                    case BuiltinCommandID.FilterBox:
                        return StringResources.ButtonBar.Buttons[index] + "\r\n" + StringResources.ButtonBar.Tooltip[index];
                    default:
                        return StringResources.ButtonBar.Tooltip[index];
                }
            }
            return StringResources.ButtonBar.Buttons[index];
        }

        public static string MakeBuiltinStatusbarStr(int id) {
            // Only ids 3 to 23 inclusive have status bar text; any other id gives null.
            if(id > 2 && id <= 23) {
                return StringResources.ButtonBar.Tooltip[id];
            }
            return null;
        }

        public static string MakeScriptingCommandDisplayText(int id) {
            return "Command ID :" + id;
        }
    }
}
