using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The part of Graphic that 002 alone uses: DPI scaling, the shared image list and its keys,
    /// shell icons, fonts and the small drawing helpers of the bars and menus.
    /// </summary>
    internal static partial class Graphic {
        /// <summary>
        /// Icon size settings. The first three are the system image list sizes (SHIL) of 32, 16
        /// and 48 px; medium shows the 48 px icon at 24 px, and tile shows it at 48 px.
        /// </summary>
        public const int ILSIZE_LARGE = 0;
        public const int ILSIZE_SMALL = 1;
        public const int ILSIZE_MEDIUM = 2;
        public const int ILSIZE_TILE = 3;

        private static ImageList imageList;
        private static float maxScaling;
        private static string imagesSupportedByGDIPlus;
        private static readonly string[] ExtensionsWithOwnIcon = { ".exe", ".lnk", ".ico", ".url", ".cur", ".ani", ".scr", ".cpl", ".msc", ".appref-ms" };

        [DllImport("shell32.dll", EntryPoint = "SHDefExtractIconW", CharSet = CharSet.Unicode)]
        private static extern int SHDefExtractIcon(string pszIconFile, int iIndex, int uFlags, out IntPtr phiconLarge, out IntPtr phiconSmall, int nIconSize);

        #region Scaling

        public static int ScaleBy(float scaling, int value) {
            return (int)Math.Round(value * scaling);
        }

        public static float ScaleBy(float scaling, float value) {
            return value * scaling;
        }

        public static double ScaleBy(float scaling, double value) {
            return value * scaling;
        }

        public static Size ScaleBy(float scaling, Size size) {
            return new Size(ScaleBy(scaling, size.Width), ScaleBy(scaling, size.Height));
        }

        public static Padding ScaleBy(float scaling, Padding padding) {
            return new Padding(ScaleBy(scaling, padding.Left), ScaleBy(scaling, padding.Top), ScaleBy(scaling, padding.Right), ScaleBy(scaling, padding.Bottom));
        }

        public static int ScaleX(int x) {
            return ScaleBy(DpiManager.SystemScaling, x);
        }

        public static int ScaleY(int y) {
            return ScaleBy(DpiManager.SystemScaling, y);
        }

        /// <summary>
        /// The largest scaling of all monitors, so that an image made once is sharp everywhere.
        /// </summary>
        private static float MaxScaling {
            get {
                if(maxScaling == 0) {
                    maxScaling = Screen.AllScreens.Select(s => DpiManager.GetScalingFromPoint(new Point(s.Bounds.X + s.Bounds.Width / 2, s.Bounds.Y + s.Bounds.Height / 2)))
                        .DefaultIfEmpty(DpiManager.SystemScaling).Max();
                }
                return maxScaling;
            }
        }

        public static int ScaleByMax(int value) {
            return ScaleBy(MaxScaling, value);
        }

        /// <summary>
        /// Picks the value made for 96 DPI below 125%, the one for 120 DPI below 150%, and the one
        /// for 144 DPI from 150% up.
        /// </summary>
        public static T SelectValueByScaling<T>(float scaling, T value96, T value120, T value144) {
            return scaling < 1.25f ? value96 : scaling < 1.5f ? value120 : value144;
        }

        /// <summary>
        /// Picks the small value below 150% and the large one (1.5 times as big) from 150% up.
        /// </summary>
        public static T SelectValueByScaling<T>(float scaling, T valueSmall, T valueLarge) {
            return scaling < 1.5f ? valueSmall : valueLarge;
        }

        public static T SelectValueByMaxScaling<T>(T value96, T value120, T value144) {
            return SelectValueByScaling(MaxScaling, value96, value120, value144);
        }

        public static T SelectValueByMaxScaling<T>(T valueSmall, T valueLarge) {
            return SelectValueByScaling(MaxScaling, valueSmall, valueLarge);
        }

        public static Size SmallImageSize {
            get { return new Size(ScaleX(16), ScaleY(16)); }
        }

        public static Size MiddleImageSize {
            get { return new Size(ScaleX(24), ScaleY(24)); }
        }

        public static Size LargeImageSize {
            get { return new Size(ScaleX(32), ScaleY(32)); }
        }

        public static Size ExtraLargeImageSize {
            get { return new Size(ScaleX(48), ScaleY(48)); }
        }

        public static Size GetSmallIconSize(float scaling) {
            return new Size(ScaleBy(scaling, 16), ScaleBy(scaling, 16));
        }

        public static int GetCheckBoxSize(float scaling) {
            return ScaleBy(scaling, 13);
        }

        public static int GetArrowPixelSizeFromScaling(float scaling) {
            return SelectValueByScaling(scaling, 3, 4, 5);
        }

        #endregion

        #region Fonts

        public static Font CreateDefaultFont() {
            return CreateDefaultFont(9f, FontStyle.Regular);
        }

        /// <summary>
        /// The dialog font of the system (its family) at the given size in points.
        /// </summary>
        public static Font CreateDefaultFont(float sizeInPoints, FontStyle style) {
            return new Font(SystemFonts.MessageBoxFont.FontFamily, sizeInPoints, style);
        }

        /// <summary>
        /// Points to pixels at the scaling; 9 pt at 100% is 12 px.
        /// </summary>
        public static float GetFontPixelSize(float sizeInPoints, float scaling) {
            return sizeInPoints * DpiManager.DefaultDpi / 72f * scaling;
        }

        /// <summary>
        /// A point size 'step' points smaller, adjusted from the system DPI to dpi, because the
        /// point size of a Font is measured at the system DPI.
        /// </summary>
        public static float GetSmallerFontSize(float sizeInPoints, int dpi, int step) {
            return (sizeInPoints - step) * dpi / DpiManager.SystemDpi;
        }

        public static float GetDriveLetterSize(float sizeInPoints) {
            return sizeInPoints * 0.75f;
        }

        #endregion

        #region Image list and keys

        public static ImageList ImageList {
            get {
                if(imageList == null) {
                    InitializeImageList();
                }
                return imageList;
            }
        }

        /// <summary>
        /// The image list that menus and bars share, with the folder, unknown and empty images.
        /// </summary>
        public static void InitializeImageList() {
            if(imageList != null) {
                return;
            }
            imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = GetSmallIconSize(DpiManager.SystemScaling) };
            Size size = imageList.ImageSize;
            imageList.Images.Add(IMAGEKEY.FOLDER, GetShellIcon(IntPtr.Zero, "folder", true, true, size.Width) ?? CreateScaledBitmap(Resources_Image.UnknownFolder16, size.Width, size.Height, InterpolationMode.HighQualityBicubic));
            imageList.Images.Add(IMAGEKEY.NOEXT, GetShellIcon(IntPtr.Zero, "*.", true, false, size.Width) ?? CreateScaledBitmap(Resources_Image.unknown16, size.Width, size.Height, InterpolationMode.HighQualityBicubic));
            imageList.Images.Add(IMAGEKEY.NOIMAGE, new Bitmap(size.Width, size.Height));
        }

        /// <summary>
        /// Menu images from the option strip: the option, folder option and keyboard items.
        /// </summary>
        public static void EnsureMenuImageKeys() {
            AddStripImages(SelectValueByScaling(DpiManager.SystemScaling, ImageStripKey.Option16, ImageStripKey.Option24),
                new[] { IMAGEKEY.OPTION, IMAGEKEY.FOLDEROPT, IMAGEKEY.KEYBOARD }, new[] { 0, 3, 12 });
        }

        /// <summary>
        /// Copy, cut, paste, properties and delete, the first five images of the file operation strip.
        /// </summary>
        public static void EnsureFileOperationImageKeys() {
            AddStripImages(SelectValueByScaling(DpiManager.SystemScaling, ImageStripKey.FileOperations16, ImageStripKey.FileOperations24),
                new[] { IMAGEKEY.COPY, IMAGEKEY.CUT, IMAGEKEY.PASTE, IMAGEKEY.PROPERTY, IMAGEKEY.DELETE }, new[] { 0, 1, 2, 3, 4 });
        }

        private static void AddStripImages(ImageStripKey key, string[] imageKeys, int[] indices) {
            ImageList il = ImageList;
            for(int i = 0; i < imageKeys.Length; i++) {
                Bitmap bmp = ImageStripCache[key][indices[i]];
                if(!il.Images.ContainsKey(imageKeys[i]) && bmp != null) {
                    il.Images.Add(imageKeys[i], CreateScaledBitmap(bmp, il.ImageSize.Width, il.ImageSize.Height, InterpolationMode.HighQualityBicubic));
                }
            }
        }

        public static ResourceCache<ImageStripKey, ImageStrip> ImageStripCache {
            get { return ToolStripRendererHelper.ImageStripCache; }
        }

        /// <summary>
        /// A file with an extension shares the image of its type; one without, or a type whose
        /// files have their own icons (programs, links), is keyed by its path.
        /// </summary>
        public static string MakeImageKey(string path, string ext) {
            if(!string.IsNullOrEmpty(ext) && !ExtensionsWithOwnIcon.Contains(ext.ToLower())) {
                return ext.ToLower();
            }
            return string.IsNullOrEmpty(path) ? IMAGEKEY.NOIMAGE : path;
        }

        /// <summary>
        /// Returns the key of the item's icon, adding the icon to imageList first when the list
        /// lacks it (or always, with fForceReload). A key that was set before (currentKey) is kept
        /// when the icon can't be had.
        /// </summary>
        public static string GetImageKey(string path, byte[] idl, string ext, string currentKey, ImageList imageList, bool fForceReload = false) {
            string key = MakeImageKey(path, ext);
            if(imageList.Images.ContainsKey(key) && !fForceReload) {
                return key;
            }
            Bitmap bmp = LoadImageForList(path, idl, ext, imageList.ImageSize.Width);
            if(bmp == null) {
                return string.IsNullOrEmpty(currentKey) ? IMAGEKEY.NOIMAGE : currentKey;
            }
            if(imageList.Images.ContainsKey(key)) {
                imageList.Images.RemoveByKey(key);
            }
            imageList.Images.Add(key, bmp);
            return key;
        }

        internal static Bitmap LoadImageForList(string path, byte[] idl, string ext, int size) {
            if(idl != null && idl.Length > 0) {
                return LoadIconFromPath(idl, size, false, true);
            }
            if(!string.IsNullOrEmpty(ext) && !ExtensionsWithOwnIcon.Contains(ext.ToLower())) {
                return GetShellIcon(IntPtr.Zero, "*" + ext, true, false, size);
            }
            if(string.IsNullOrEmpty(path)) {
                return null;
            }
            return GetShellIcon(IntPtr.Zero, path, false, false, size);
        }

        /// <summary>
        /// The icon resource ("path,index", or a path) is its own key.
        /// </summary>
        public static string EnsureImageKeyFromIconResource(string iconResource, ImageList imageList) {
            if(string.IsNullOrEmpty(iconResource)) {
                return string.Empty;
            }
            if(!imageList.Images.ContainsKey(iconResource)) {
                IntPtr hIcon = LoadIconFromResource(iconResource, imageList.ImageSize.Width);
                if(hIcon == IntPtr.Zero) {
                    return string.Empty;
                }
                using(Icon icon = Icon.FromHandle(hIcon)) {
                    imageList.Images.Add(iconResource, CreateScaledBitmap(icon.ToBitmap(), imageList.ImageSize.Width, imageList.ImageSize.Height, InterpolationMode.HighQualityBicubic));
                }
                PInvoke.DestroyIcon(hIcon);
            }
            return iconResource;
        }

        #endregion

        #region Icons

        /// <summary>
        /// Splits "path,index" (the index may be negative, a resource ID). A resource without a
        /// comma has index 0. The path must not be empty.
        /// </summary>
        public static bool TryParseIconResourceToPathIndex(string iconResource, out string path, out int index) {
            path = null;
            index = 0;
            if(string.IsNullOrEmpty(iconResource)) {
                return false;
            }
            int comma = iconResource.LastIndexOf(',');
            if(comma != -1 && int.TryParse(iconResource.Substring(comma + 1).Trim(), out index)) {
                path = iconResource.Substring(0, comma).Trim().Trim('"');
            }
            else {
                index = 0;
                path = iconResource.Trim().Trim('"');
            }
            path = Environment.ExpandEnvironmentVariables(path);
            return path.Length > 0;
        }

        /// <summary>
        /// An icon handle (to be destroyed by the caller) from "path,index", or zero.
        /// </summary>
        public static IntPtr LoadIconFromResource(string iconResource, int size) {
            string path;
            int index;
            IntPtr hIconLarge, hIconSmall;
            if(TryParseIconResourceToPathIndex(iconResource, out path, out index)
                    && SHDefExtractIcon(path, index, 0, out hIconLarge, out hIconSmall, size) == 0) {
                if(hIconSmall != IntPtr.Zero) {
                    PInvoke.DestroyIcon(hIconSmall);
                }
                return hIconLarge;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// An icon handle from an icon resource; a plain path without an index gives the icon the
        /// shell shows for it.
        /// </summary>
        public static IntPtr LoadIconFromPath(string iconResource, int size) {
            if(string.IsNullOrEmpty(iconResource)) {
                return IntPtr.Zero;
            }
            if(iconResource.IndexOf(',') == -1 && !string.Equals(Path.GetExtension(iconResource), ".ico", StringComparison.OrdinalIgnoreCase)) {
                using(Bitmap bmp = GetShellIcon(IntPtr.Zero, Environment.ExpandEnvironmentVariables(iconResource.Trim('"')), false, false, size)) {
                    return bmp == null ? IntPtr.Zero : bmp.GetHicon();
                }
            }
            return LoadIconFromResource(iconResource, size);
        }

        /// <summary>
        /// The shell icon of the item at size px. Without an icon, fFolder gives the plain folder
        /// image and otherwise the unknown image, unless fNullIfNone.
        /// </summary>
        public static Bitmap LoadIconFromPath(byte[] idl, int size, bool fFolder, bool fNullIfNone) {
            Bitmap bmp = null;
            if(idl != null && idl.Length > 0) {
                IntPtr pidl = Marshal.AllocCoTaskMem(idl.Length);
                try {
                    Marshal.Copy(idl, 0, pidl, idl.Length);
                    bmp = GetShellIcon(pidl, null, false, false, size);
                }
                finally {
                    Marshal.FreeCoTaskMem(pidl);
                }
            }
            if(bmp == null && !fNullIfNone) {
                bmp = CreateScaledBitmap(fFolder ? Resources_Image.UnknownFolder48 : Resources_Image.Unknown48, size, size, InterpolationMode.HighQualityBicubic);
            }
            return bmp;
        }

        /// <summary>
        /// The icon of a path or an ID list in the system image list of the size; a missing item
        /// gets the unknown (or folder) image of that size.
        /// </summary>
        public static Bitmap GetImage(string path, byte[] idl, SHIL shil) {
            int size = (int)shil == ILSIZE_SMALL ? 16 : (int)shil == ILSIZE_LARGE ? 32 : 48;
            size = ScaleX(size);
            Bitmap bmp = (idl != null && idl.Length > 0) ? LoadIconFromPath(idl, size, false, true) : string.IsNullOrEmpty(path) ? null : GetShellIcon(IntPtr.Zero, path, false, false, size);
            return bmp ?? CreateScaledBitmap(Resources_Image.Unknown48, size, size, InterpolationMode.HighQualityBicubic);
        }

        /// <summary>
        /// Up to three icons of the items (ID lists relative to the folder), each drawn a little
        /// lower and to the right of the one before, in a 48 px square.
        /// </summary>
        public static Image CreateStackIconImage(IntPtr pidlFolder, List<IntPtr> pidls) {
            int size = ScaleX(48), icon = ScaleX(32), count = Math.Min(3, pidls.Count);
            Bitmap bmp = new Bitmap(size, size);
            using(Graphics g = Graphics.FromImage(bmp)) {
                for(int i = count - 1; i >= 0; i--) {
                    IntPtr pidl = PInvoke.ILCombine(pidlFolder, pidls[i]);
                    try {
                        using(Bitmap bmpIcon = GetShellIcon(pidl, null, false, false, icon) ?? CreateScaledBitmap(Resources_Image.Unknown32, icon, icon, InterpolationMode.HighQualityBicubic)) {
                            int offset = (size - icon) * i / Math.Max(1, count - 1);
                            g.DrawImage(bmpIcon, offset, offset, icon, icon);
                        }
                    }
                    finally {
                        Marshal.FreeCoTaskMem(pidl);
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// The icon from the system image list that holds size px icons, for an ID list or for a
        /// path (with fUseAttributes, only the type of the name counts, as a folder with fFolder).
        /// </summary>
        private static Bitmap GetShellIcon(IntPtr pidl, string path, bool fUseAttributes, bool fFolder, int size) {
            const uint FILE_ATTRIBUTE_DIRECTORY = 0x10, FILE_ATTRIBUTE_NORMAL = 0x80;
            SHFILEINFO shfi = new SHFILEINFO();
            IntPtr hImg;
            if(pidl != IntPtr.Zero) {
                hImg = PInvoke.SHGetFileInfo(pidl, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX | SHGFI.PIDL);
            }
            else if(fUseAttributes) {
                hImg = PInvoke.SHGetFileInfo(path, fFolder ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX | SHGFI.USEFILEATTRIBUTES);
            }
            else {
                hImg = PInvoke.SHGetFileInfo(path, 0, ref shfi, Marshal.SizeOf(shfi), SHGFI.SYSICONINDEX);
            }
            if(hImg == IntPtr.Zero) {
                return null;
            }
            int shil = size <= ScaleX(16) ? ILSIZE_SMALL : size <= ScaleX(32) ? ILSIZE_LARGE : ILSIZE_MEDIUM;
            IntPtr hImgList;
            if(PInvoke.SHGetImageList((SHIL)shil, COMGUIDS.IID_IImageList, out hImgList) != 0 || hImgList == IntPtr.Zero) {
                return null;
            }
            try {
                IntPtr hIcon = PInvoke.ImageList_GetIcon(hImgList, shfi.iIcon, 0);
                if(hIcon == IntPtr.Zero) {
                    return null;
                }
                try {
                    using(Icon ico = Icon.FromHandle(hIcon))
                    using(Bitmap bmp = ico.ToBitmap()) {
                        return CreateScaledBitmap(bmp, size, size, GetInterpolationModeFromSize(bmp.Width, size));
                    }
                }
                finally {
                    PInvoke.DestroyIcon(hIcon);
                }
            }
            finally {
                Marshal.Release(hImgList);
            }
        }

        /// <summary>
        /// A cursor handle from the image with its hot spot at (x, y).
        /// </summary>
        public static IntPtr CreateCursor(Bitmap bmp, int xHotspot, int yHotspot) {
            IntPtr hIcon = bmp.GetHicon();
            ICONINFO ii;
            if(!PInvoke.GetIconInfo(hIcon, out ii)) {
                return hIcon;
            }
            ii.fIcon = false;
            ii.xHotspot = xHotspot;
            ii.yHotspot = yHotspot;
            IntPtr hCursor = PInvoke.CreateIconIndirect(ref ii);
            PInvoke.DeleteObject(ii.hbmColor);
            PInvoke.DeleteObject(ii.hbmMask);
            PInvoke.DestroyIcon(hIcon);
            return hCursor;
        }

        #endregion

        #region Images

        /// <summary>
        /// A new bitmap of the size with the image stretched into it.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Image img, int width, int height, InterpolationMode mode) {
            Bitmap bmp = new Bitmap(width, height);
            using(Graphics g = Graphics.FromImage(bmp)) {
                g.InterpolationMode = mode;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(img, new Rectangle(0, 0, width, height));
            }
            return bmp;
        }

        /// <summary>
        /// Shrinking smooths, and enlarging by whole multiples keeps the pixels sharp.
        /// </summary>
        public static InterpolationMode GetInterpolationModeFromSize(int sourceSize, int destinationSize) {
            if(sourceSize == destinationSize || (destinationSize > sourceSize && sourceSize > 0 && destinationSize % sourceSize == 0)) {
                return InterpolationMode.NearestNeighbor;
            }
            return InterpolationMode.HighQualityBicubic;
        }

        /// <summary>
        /// A copy with the colours inverted and the alpha kept (for dark backgrounds).
        /// </summary>
        public static Bitmap CreateInvertImage(Image img) {
            Bitmap bmp = new Bitmap(img.Width, img.Height);
            using(Graphics g = Graphics.FromImage(bmp))
            using(ImageAttributes ia = new ImageAttributes()) {
                ia.SetColorMatrix(new ColorMatrix(new[] {
                    new float[] { -1, 0, 0, 0, 0 },
                    new float[] { 0, -1, 0, 0, 0 },
                    new float[] { 0, 0, -1, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { 1, 1, 1, 0, 1 } }));
                g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
            }
            return bmp;
        }

        public static void DrawImage(Image img, Graphics g, Rectangle rect) {
            if(img != null) {
                g.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// The extensions of the image types GDI+ reads, each with its dot and a ';' after it,
        /// in lower case: ".bmp;.dib;...".
        /// </summary>
        public static string GetImagesSupportedByGDIPlus() {
            if(imagesSupportedByGDIPlus == null) {
                imagesSupportedByGDIPlus = string.Concat(ImageCodecInfo.GetImageDecoders()
                    .SelectMany(c => c.FilenameExtension.Split(';'))
                    .Select(e => e.Trim().TrimStart('*').ToLower() + ";"));
            }
            return imagesSupportedByGDIPlus;
        }

        /// <summary>
        /// The EXIF orientation tag (0x0112); an image without one is upright.
        /// </summary>
        public static ExifOrientaion GetOrientation(Image img) {
            const int PropertyTagOrientation = 0x0112;
            if(img.PropertyIdList.Contains(PropertyTagOrientation)) {
                PropertyItem item = img.GetPropertyItem(PropertyTagOrientation);
                if(item.Value != null && item.Value.Length >= 2) {
                    return (ExifOrientaion)BitConverter.ToUInt16(item.Value, 0);
                }
            }
            return ExifOrientaion.Horizontal;
        }

        /// <summary>
        /// The sum of the frame delays (tag 0x5100, hundredths of a second each) of an animated
        /// image; zero for a still one.
        /// </summary>
        public static TimeSpan GetGifDurationTime(Image img) {
            const int PropertyTagFrameDelay = 0x5100;
            if(img == null || !img.PropertyIdList.Contains(PropertyTagFrameDelay)) {
                return TimeSpan.Zero;
            }
            byte[] delays = img.GetPropertyItem(PropertyTagFrameDelay).Value;
            int frames = img.GetFrameCount(FrameDimension.Time);
            long total = 0;
            for(int i = 0; i < frames && i * 4 + 3 < delays.Length; i++) {
                total += BitConverter.ToInt32(delays, i * 4);
            }
            return TimeSpan.FromMilliseconds(total * 10);
        }

        #endregion

        #region Colors

        public static bool IsVisualStyleEnabled {
            get { return Application.RenderWithVisualStyles && VisualStyleInformation.IsEnabledByUser; }
        }

        public static bool IsTransParentColor(Color color) {
            return color.A == 0;
        }

        public static Color InvertColor(Color color) {
            return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
        }

        /// <summary>
        /// The colour over the base colour by its alpha; the result is opaque.
        /// </summary>
        public static Color Blend(Color baseColor, Color color) {
            int a = color.A;
            return Color.FromArgb((baseColor.R * (255 - a) + color.R * a) / 255, (baseColor.G * (255 - a) + color.G * a) / 255, (baseColor.B * (255 - a) + color.B * a) / 255);
        }

        /// <summary>
        /// Mixes two Win32 colours as inks (subtractive): each channel is the product of both.
        /// </summary>
        public static int BlendCMY(int color1, int color2) {
            Color c1 = ColorTranslator.FromWin32(color1), c2 = ColorTranslator.FromWin32(color2);
            return ColorTranslator.ToWin32(Color.FromArgb(c1.R * c2.R / 255, c1.G * c2.G / 255, c1.B * c2.B / 255));
        }

        /// <summary>
        /// Whether text of one Win32 colour reads on the other: their brightness (0-255) must
        /// differ by more than 125.
        /// </summary>
        public static bool DistinctColors(int color1, int color2) {
            Color c1 = ColorTranslator.FromWin32(color1), c2 = ColorTranslator.FromWin32(color2);
            return Math.Abs((c1.R * 299 + c1.G * 587 + c1.B * 114) - (c2.R * 299 + c2.G * 587 + c2.B * 114)) / 1000 > 125;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// The rectangle mirrored in a client area of the width.
        /// </summary>
        public static Rectangle TranslateClientRectangleRTL(Rectangle rect, int width) {
            return new Rectangle(width - rect.Right, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// The rectangle mirrored inside rectWorld.
        /// </summary>
        public static Rectangle TranslateRectangleRTL(Rectangle rect, Rectangle rectWorld) {
            return new Rectangle(rectWorld.Left + rectWorld.Right - rect.Right, rect.Y, rect.Width, rect.Height);
        }

        public static RectangleF TranslateRectangleRTL(RectangleF rect, RectangleF rectWorld) {
            return new RectangleF(rectWorld.Left + rectWorld.Right - rect.Right, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// GDI+ doesn't follow the mirrored layout of a right-to-left device context, so on one
        /// the rectangle is mirrored in the visible area first.
        /// </summary>
        private static Rectangle MirrorIn(Graphics g, Rectangle rect, bool fRtl) {
            return fRtl ? TranslateClientRectangleRTL(rect, (int)g.VisibleClipBounds.Right) : rect;
        }

        public static void FillRectangleRTL(Graphics g, Color color, Rectangle rect, bool fRtl) {
            using(SolidBrush brush = new SolidBrush(color)) {
                g.FillRectangle(brush, MirrorIn(g, rect, fRtl));
            }
        }

        public static void FillRectangleRTL(IntPtr hdc, Color color, Rectangle rect, bool fRtl = false, bool fRemoveEdge = false) {
            using(Graphics g = Graphics.FromHdc(hdc))
            using(SolidBrush brush = new SolidBrush(color)) {
                if(fRemoveEdge) {
                    FillRectangleWithoutCorners(g, brush, MirrorIn(g, rect, fRtl));
                }
                else {
                    g.FillRectangle(brush, MirrorIn(g, rect, fRtl));
                }
            }
        }

        /// <summary>
        /// The line includes both end points, as DrawLine of GDI+ draws it.
        /// </summary>
        public static void DrawLineRTL(IntPtr hdc, Color color, Point pt1, Point pt2) {
            using(Graphics g = Graphics.FromHdc(hdc))
            using(Pen pen = new Pen(color)) {
                g.DrawLine(pen, pt1, pt2);
            }
        }

        public static void DrawRectangleRTL(IntPtr hdc, Rectangle rect, Color color, bool fRtl) {
            using(Graphics g = Graphics.FromHdc(hdc))
            using(Pen pen = new Pen(color)) {
                g.DrawRectangle(pen, MirrorIn(g, rect, fRtl));
            }
        }

        /// <summary>
        /// Fills the rectangle but its four corner pixels, a slightly rounded look.
        /// </summary>
        public static void FillRectangleWithoutCorners(Graphics g, Brush brush, Rectangle rect) {
            if(rect.Width <= 2 || rect.Height <= 2) {
                g.FillRectangle(brush, rect);
                return;
            }
            g.FillRectangle(brush, rect.X + 1, rect.Y, rect.Width - 2, rect.Height);
            g.FillRectangle(brush, rect.X, rect.Y + 1, 1, rect.Height - 2);
            g.FillRectangle(brush, rect.Right - 1, rect.Y + 1, 1, rect.Height - 2);
        }

        /// <summary>
        /// Fills the area of size with the brush and frames it with the pen.
        /// </summary>
        public static void DrawRectangleWithBorder(Graphics g, Brush brush, Pen pen, Size size) {
            g.FillRectangle(brush, 0, 0, size.Width, size.Height);
            g.DrawRectangle(pen, 0, 0, size.Width - 1, size.Height - 1);
        }

        public static void PaintInNightMode(Graphics g, Rectangle rect) {
            using(SolidBrush brush = new SolidBrush(ShellColors.Default)) {
                g.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// A wavy line along the bottom of rect, amplitude px high with a wave every
        /// 2 * pi * period px, as under a misspelt word.
        /// </summary>
        public static void DrawWaveLine(Graphics g, Pen pen, Rectangle rect, float amplitude, float period) {
            if(rect.Width < 2) {
                return;
            }
            PointF[] points = new PointF[rect.Width];
            float y = rect.Bottom - amplitude;
            for(int i = 0; i < points.Length; i++) {
                points[i] = new PointF(rect.X + i, y + amplitude * (float)Math.Sin(i / period));
            }
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawLines(pen, points);
            g.SmoothingMode = sm;
        }

        /// <summary>
        /// A filled triangle of size px (its half width) pointing in the direction, centred in
        /// rect and moved offset px toward the direction it points.
        /// </summary>
        public static void DrawArrow(Graphics g, Rectangle rect, ArrowDirection direction, Color color, int size, int offset, float scaling) {
            int cx = rect.X + rect.Width / 2, cy = rect.Y + rect.Height / 2;
            Point[] points;
            switch(direction) {
                case ArrowDirection.Left:
                    cx -= offset;
                    points = new[] { new Point(cx + size / 2, cy - size), new Point(cx + size / 2, cy + size), new Point(cx - size / 2, cy) };
                    break;
                case ArrowDirection.Right:
                    cx += offset;
                    points = new[] { new Point(cx - size / 2, cy - size), new Point(cx - size / 2, cy + size), new Point(cx + size / 2, cy) };
                    break;
                case ArrowDirection.Up:
                    cy -= offset;
                    points = new[] { new Point(cx - size, cy + size / 2), new Point(cx + size, cy + size / 2), new Point(cx, cy - size / 2) };
                    break;
                default:
                    cy += offset;
                    points = new[] { new Point(cx - size, cy - size / 2), new Point(cx + size, cy - size / 2), new Point(cx, cy + size / 2) };
                    break;
            }
            using(SolidBrush brush = new SolidBrush(color)) {
                g.FillPolygon(brush, points);
            }
        }

        /// <summary>
        /// The thin chevron of the newer menus for a submenu, osFactor px from the right edge (the
        /// left one when mirrored).
        /// </summary>
        public static void DrawArrow10(Graphics g, Rectangle rect, float scaling, bool fRtl, int osFactor) {
            int half = ScaleBy(scaling, 4), cy = rect.Y + rect.Height / 2;
            int tip = fRtl ? rect.X + ScaleBy(scaling, osFactor) : rect.Right - ScaleBy(scaling, osFactor);
            int back = fRtl ? tip + half : tip - half;
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using(Pen pen = new Pen(QEnvironment.InNightMode ? ShellColors.Text : SystemColors.MenuText, Math.Max(1f, scaling))) {
                g.DrawLines(pen, new[] { new Point(back, cy - half), new Point(tip, cy), new Point(back, cy + half) });
            }
            g.SmoothingMode = sm;
        }

        /// <summary>
        /// The group colour (Win32) as a filled circle behind the image place of a menu item of
        /// bounds; selected items get a frame around it. fLeft puts it at the left.
        /// </summary>
        public static void DrawGroupColor(Graphics g, Rectangle bounds, bool fSelected, int color, bool fLeft, bool fRtl, float scaling) {
            int size = Math.Min(bounds.Height - ScaleBy(scaling, 2), ScaleBy(scaling, 20));
            int x = fLeft ^ fRtl ? bounds.X : bounds.Right - size;
            Rectangle rect = new Rectangle(x, bounds.Y + (bounds.Height - size) / 2, size, size);
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using(SolidBrush brush = new SolidBrush(ColorTranslator.FromWin32(color))) {
                g.FillEllipse(brush, rect);
            }
            if(fSelected) {
                using(Pen pen = new Pen(QEnvironment.InNightMode ? ShellColors.Text : SystemColors.Highlight)) {
                    g.DrawEllipse(pen, rect);
                }
            }
            g.SmoothingMode = sm;
        }

        /// <summary>
        /// The drive letter over the corner of an icon, ringed in the background colour so that it
        /// reads on any icon.
        /// </summary>
        public static void DrawDriveLetter(Graphics g, string letter, Font font, Rectangle rect, bool fEnabled, TextFormatFlags flags = TextFormatFlags.Bottom | TextFormatFlags.Right | TextFormatFlags.NoPadding) {
            Color back = QEnvironment.InNightMode ? ShellColors.Default : SystemColors.Window;
            Color fore = !fEnabled ? SystemColors.GrayText : QEnvironment.InNightMode ? ShellColors.Text : SystemColors.WindowText;
            foreach(Point p in new[] { new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) }) {
                Rectangle r = rect;
                r.Offset(p);
                TextRenderer.DrawText(g, letter, font, r, back, flags);
            }
            TextRenderer.DrawText(g, letter, font, rect, fore, flags);
        }

        #endregion
    }
}
