/*
 * Maps cache keys to images. ToBitmap turns a BmpCacheKey into a Bitmap, ToIcon turns an
 * IconCacheKey plus a scaling factor into an Icon, and ToImageStrip turns an ImageStripKey into an
 * ImageStrip built from a bitmap and a per-image size. Most keys resolve directly to a
 * Resources_Image entry; watermark keys first try a configured file path, and the shield key asks
 * the Windows shell for a stock icon. Each public method throws ArgumentException for a key it has
 * no case for. Their signatures match the creator delegates that ResourceCache accepts.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using PritaNix.Interop;

namespace PritaNix
{
    /// <summary>キャッシュキーをもちいたリソース変換処理を提供します</summary>
    internal static class KeyResourceConverters
    {   
        /// <summary>リソースからキーに対するビットマップを取得します</summary>
        /// <param name="key">キー</param>
        /// <returns>リソースから作られたビットマップ</returns>
        public static Bitmap ToBitmap(BmpCacheKey key) {
            // One case per supported key. A key added to BmpCacheKey without a case here reaches
            // the default branch and throws, so every new key needs an entry.
            switch (key) {
                // The MenuSelectionWin7 keys map to the normal, hot and disabled selection images;
                // the Win8 trio below lists disabled before hot, which has no effect because each
                // case returns directly.
                case BmpCacheKey.MenuSelectionWin7: return Resources_Image.MenuSelection;
                case BmpCacheKey.MenuSelectionWin7Hot: return Resources_Image.MenuSelection_Hot;
                case BmpCacheKey.MenuSelectionWin7Disabled: return Resources_Image.MenuSelection_Disabled;
                case BmpCacheKey.MenuSelectionWin8: return Resources_Image.menuSelection8;
                case BmpCacheKey.MenuSelectionWin8Disabled: return Resources_Image.menuSelectionDisabled8;
                case BmpCacheKey.MenuSelectionWin8Hot: return Resources_Image.menuSelectionHot8;
                // Placeholder images for unknown items from 256 down to 16, followed by the same
                // five sizes for unknown folders; in each entry the number in the key matches the
                // number in the resource name.
                case BmpCacheKey.Unknown256: return Resources_Image.Unknown256;
                case BmpCacheKey.Unknown48: return Resources_Image.Unknown48;
                case BmpCacheKey.Unknown32: return Resources_Image.Unknown32;
                case BmpCacheKey.Unknown24: return Resources_Image.unknown24;
                case BmpCacheKey.Unknown16: return Resources_Image.unknown16;
                case BmpCacheKey.UnknownFolder256: return Resources_Image.UnknownFolder256;
                case BmpCacheKey.UnknownFolder48: return Resources_Image.UnknownFolder48;
                case BmpCacheKey.UnknownFolder32: return Resources_Image.UnknownFolder32;
                case BmpCacheKey.UnknownFolder24: return Resources_Image.UnknownFolder24;
                case BmpCacheKey.UnknownFolder16: return Resources_Image.UnknownFolder16;
                // The Qtg keys pair up one to one with the overlayQTG resources of the same
                // number: 10, 16 and 64.
                case BmpCacheKey.Qtg10: return Resources_Image.overlayQTG_10;
                case BmpCacheKey.Qtg16: return Resources_Image.overlayQTG_16;
                case BmpCacheKey.Qtg64: return Resources_Image.overlayQTG_64;
                // Each of these four navigation keys has a single entry; this switch holds no
                // larger size for them.
                case BmpCacheKey.NewTab16: return Resources_Image.menuNewTab;
                case BmpCacheKey.NewWindow16: return Resources_Image.menuNewWnd;
                case BmpCacheKey.Back16: return Resources_Image.menuBack;
                case BmpCacheKey.Fwrd16: return Resources_Image.menuForward;
                // Media glyphs come in pairs of a normal key and an Inv key, each mapped to the
                // resource with the same base name. Transport buttons use the 11-suffixed images,
                // while mute and volume use the 15-suffixed ones.
                case BmpCacheKey.mediaPlay: return Resources_Image.mediaPlay11;
                case BmpCacheKey.mediaPlayInv: return Resources_Image.mediaPlay11Inv;
                case BmpCacheKey.mediaPause: return Resources_Image.mediaPause11;
                case BmpCacheKey.mediaPauseInv: return Resources_Image.mediaPause11Inv;
                case BmpCacheKey.mediaStop: return Resources_Image.mediaStop11;
                case BmpCacheKey.mediaStopInv: return Resources_Image.mediaStop11Inv;
                case BmpCacheKey.mediaBack: return Resources_Image.mediaBack11;
                case BmpCacheKey.mediaBackInv:return  Resources_Image.mediaBack11Inv;
                case BmpCacheKey.mediaForward: return Resources_Image.mediaFwrd11;
                case BmpCacheKey.mediaForwardInv: return Resources_Image.mediaFwrd11Inv;
                case BmpCacheKey.mediaFaster: return Resources_Image.mediaFaster11;
                case BmpCacheKey.mediaFasterInv: return Resources_Image.mediaFaster11Inv;
                case BmpCacheKey.mediaSlower: return Resources_Image.mediaSlower11;
                case BmpCacheKey.mediaSlowerInv: return Resources_Image.mediaSlower11Inv;
                case BmpCacheKey.mediaMute: return Resources_Image.mediaMute15;
                case BmpCacheKey.mediaMuteInv: return Resources_Image.mediaMute15inv;
                case BmpCacheKey.mediaVolume: return Resources_Image.mediaVolume15;
                case BmpCacheKey.mediaVolumeInv: return Resources_Image.mediaVolume15inv;
                // All five watermark keys go through LoadWatermark, which decides per key between
                // a configured file and a built-in image.
                case BmpCacheKey.Watermark_General:
                case BmpCacheKey.Watermark_Document:
                case BmpCacheKey.Watermark_Picture:
                case BmpCacheKey.Watermark_Music:
                case BmpCacheKey.Watermark_Movie:
                        return LoadWatermark(key);
                // Not a stored resource: the shield comes from the shell's stock icons at small
                // size at run time, so the result is null if the shell call fails.
                case BmpCacheKey.Shield16: return LoadShellIcon(BmpCacheKey.Shield16, true);
                case BmpCacheKey.PreviewLock: return Resources_Image.mediaLock11;
                case BmpCacheKey.PreviewLockGrayed: return Resources_Image.mediaLock11Gray;
                case BmpCacheKey.NewOption: return Resources_Image.newOption;
                case BmpCacheKey.GroupBackground: return Resources_Image.groupCircle;
                case BmpCacheKey.MenuCheckBackground7: return Resources_Image.menuCheckBackground7;
                case BmpCacheKey.MenuCheckBackground8: return Resources_Image.menuCheckBackground8;
                // Unmapped keys throw instead of returning null; in this method only LoadWatermark
                // and LoadShellIcon can yield null.
                default: throw new System.ArgumentException("The key '" + key.ToString() + "' is not cached.");
            }
        }

        /// <summary>ウォーターマーク用の画像を設定のパスまたはリソースから取得します</summary>
        /// <param name="key">キー</param>
        /// <returns>ウォーターマーク用画像</returns>
        private static Bitmap LoadWatermark(BmpCacheKey key) {
            // path stays null for keys outside the five watermark keys, which sends them straight
            // to the fallback switch below.
            string path = null;
            Bitmap b = null;
            
            switch (key) {
                case BmpCacheKey.Watermark_General: path = Config.Path_Watermark_General; break;
                case BmpCacheKey.Watermark_Document: path = Config.Path_Watermark_Document; break;
                case BmpCacheKey.Watermark_Picture: path = Config.Path_Watermark_Picture; break;
                case BmpCacheKey.Watermark_Music: path = Config.Path_Watermark_Music; break;
                case BmpCacheKey.Watermark_Movie: path = Config.Path_Watermark_Movie; break;
            }
            // An empty or missing setting skips file loading entirely; a configured path is read
            // through FreeBitmap.
            if (!string.IsNullOrEmpty(path)) {
                using (FreeBitmap fb = new FreeBitmap(path)) {
                    // fb is disposed at the end of the using block, so only the Bitmap returned by
                    // Clone outlives it.
                    b = fb.Clone();
                }
            }
            // Fallback when no file was configured or the clone produced nothing. Picture, music
            // and movie have built-in images that pass through QExtensionMethods.Flip with the
            // current right-to-left setting; General and Document return null.
            if(b == null)
                switch (key) {
                    case BmpCacheKey.Watermark_Picture: return QExtensionMethods.Flip(Resources_Image.watermark_picture, QEnvironment.RightToLeft);
                    case BmpCacheKey.Watermark_Music: return QExtensionMethods.Flip(Resources_Image.watermark_music, QEnvironment.RightToLeft);
                    case BmpCacheKey.Watermark_Movie: return QExtensionMethods.Flip(Resources_Image.watermark_movie, QEnvironment.RightToLeft);
                    default: return null;
                }
            // A loaded file is returned as is, without the Flip call applied to the built-in
            // images.
            return b;
        }

        /// <summary>
        /// アイコンリソースを変換して、ドラッグドロップ用のアイコンを取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="scaling">倍率</param>
        /// <returns>変換後のアイコン</returns>
        public static Icon ToIcon(IconCacheKey key, float scaling) {
            // Each key has three icon resources: a plain one, a 120 one and a 144 one.
            // Graphic.SelectValueByScaling picks one of them from the scaling factor, so Copy
            // yields dragDropCopy, dragDropCopy120 or dragDropCopy144.
            switch (key) {
                case IconCacheKey.Copy: return Graphic.SelectValueByScaling(scaling, Resources_Image.dragDropCopy,Resources_Image.dragDropCopy120,Resources_Image.dragDropCopy144);
                case IconCacheKey.Move: return Graphic.SelectValueByScaling(scaling, Resources_Image.dragDropMove,Resources_Image.dragDropMove120,Resources_Image.dragDropMove144);
                case IconCacheKey.Link: return Graphic.SelectValueByScaling(scaling, Resources_Image.dragDropLink,Resources_Image.dragDropLink120,Resources_Image.dragDropLink144);
                case IconCacheKey.CreateNew: return Graphic.SelectValueByScaling(scaling, Resources_Image.dragDropCreateNew,Resources_Image.dragDropCreateNew120,Resources_Image.dragDropCreateNew144);
                // Keys other than Copy, Move, Link and CreateNew throw.
                default: throw new System.ArgumentException("The key '" + key.ToString() + "' is not cached.");
            }
        }

        /// <summary>
        /// Builds a new ImageStrip on every call from a source bitmap, the size of one image in it
        /// and a flag, so reuse depends on the caller caching the result.
        /// </summary>
        public static ImageStrip ToImageStrip(ImageStripKey key) {
            // The third argument is false for command, file-operation and option strips and true
            // for menu checks, arrows and tab close buttons; keep it consistent when adding a size
            // variant to an existing group.
            switch (key) {
                // EvbeTecで定義してあるボタンイメージ
                case ImageStripKey.BuiltInCommand16: return new ImageStrip(
                    Resources_Image.ButtonStrip16,
                    new Size(16, 16),
                    false);
                case ImageStripKey.BuiltInCommand24: return
                    new ImageStrip(
                        Resources_Image.ButtonStrip24,
                        new Size(24,24),
                        false);
                // Menu check strips come in Small 16, Medium 18 and Large 25 sizes. The 7 group
                // has no Large entry, and only the 10 group has Dark variants.
                case ImageStripKey.MenuCheck7Small: return new ImageStrip(
                    Resources_Image.menuCheck7_16,
                    new Size(16, 16),
                    true);
                case ImageStripKey.MenuCheck7Medium: return new ImageStrip(
                    Resources_Image.menuCheck7_18,
                    new Size(18, 18),
                    true);
                case ImageStripKey.MenuCheck8Small: return new ImageStrip(
                    Resources_Image.menuCheck8_16,
                    new Size(16, 16),
                    true);
                case ImageStripKey.MenuCheck8Medium: return new ImageStrip(
                    Resources_Image.menuCheck8_18,
                    new Size(18, 18),
                    true);
                case ImageStripKey.MenuCheck8Large: return new ImageStrip(
                    Resources_Image.menuCheck8_25,
                    new Size(25, 25),
                    true);
                case ImageStripKey.MenuCheck10Small: return new ImageStrip(
                    Resources_Image.menuCheck10_16,
                    new Size(16, 16),
                    true);
                case ImageStripKey.MenuCheck10Medium: return new ImageStrip(
                    Resources_Image.menuCheck10_18,
                    new Size(18, 18),
                    true);
                case ImageStripKey.MenuCheck10Large: return new ImageStrip(
                    Resources_Image.menuCheck10_25,
                    new Size(25, 25),
                    true);
                case ImageStripKey.MenuCheck10SmallDark: return new ImageStrip(
                    Resources_Image.menuCheck10_16_dark,
                    new Size(16, 16),
                    true);
                case ImageStripKey.MenuCheck10MediumDark: return new ImageStrip(
                    Resources_Image.menuCheck10_18_dark,
                    new Size(18, 18),
                    true);
                case ImageStripKey.MenuCheck10LargeDark: return new ImageStrip(
                    Resources_Image.menuCheck10_25_dark,
                    new Size(25, 25),
                    true);
                case ImageStripKey.FileOperations16: return new ImageStrip(
                    Resources_Image.fileOperations16,
                    new Size(16, 16),
                    false);
                case ImageStripKey.FileOperations24: return new ImageStrip(
                    Resources_Image.fileOperations24,
                    new Size(24, 24),
                    false);
                case ImageStripKey.Option16: return new ImageStrip(
                        Resources_Image.optionImageStrip16,
                        new Size(16, 16),
                        false);
                case ImageStripKey.Option24: return new ImageStrip(
                        Resources_Image.optionImageStrip24,
                        new Size(24, 24),
                        false);
                // Arrow strips follow the DPI keys: 96 uses 12×12 images, 120 uses 16×16 and 144
                // uses 24×24.
                case ImageStripKey.Arrow96: return new ImageStrip(
                    Resources_Image.arrows,
                    new Size (12,12),
                    true);
                case ImageStripKey.Arrow120: return new ImageStrip(
                    Resources_Image.arrows120,
                    new Size(16, 16),
                    true);
                case ImageStripKey.Arrow144: return new ImageStrip(
                    Resources_Image.arrows144,
                    new Size(24, 24),
                    true);
                // Close-button images are not square: 17×16, 21×20 and 26×24 for the three DPI
                // keys.
                case ImageStripKey.TabCloseButton96: return new ImageStrip(
                    Resources_Image.tabCloseButtons,
                    new Size(17, 16),
                    true);
                case ImageStripKey.TabCloseButton120: return new ImageStrip(
                    Resources_Image.tabCloseButtons120,
                    new Size(21, 20),
                    true);
                case ImageStripKey.TabCloseButton144: return new ImageStrip(
                    Resources_Image.tabCloseButtons144,
                    new Size(26, 24),
                    true);
                // ビルトインデフォルトイメージセット
                case ImageStripKey.Monotone16: return CommandBarImageHelper.CreateDefaultBuiltinImages(16, false);
                // Like Monotone16 above, these keys are generated by CommandBarImageHelper instead
                // of being loaded. The first argument is the image size, 16 or 24, and true is
                // passed only for the NightMode keys.
                case ImageStripKey.Monotone24: return CommandBarImageHelper.CreateDefaultBuiltinImages(24, false);
                case ImageStripKey.MonotoneNightMode16: return CommandBarImageHelper.CreateDefaultBuiltinImages(16, true);
                case ImageStripKey.MonotoneNightMode24: return CommandBarImageHelper.CreateDefaultBuiltinImages(24, true);
                // ImageStripKey values without a case here throw.
                default: throw new System.ArgumentException("The key '" + key.ToString() + "' is not cached.");
            }
        }
        
        /// <summary>
        /// Asks the shell for a stock icon and copies it into a Bitmap; returns null when the call
        /// fails or gives no icon handle.
        /// </summary>
        private static Bitmap LoadShellIcon(BmpCacheKey bmpCacheKey, bool fSmall) {
            // SHGetStockIconInfo flags: one requests an icon handle, the other selects the small
            // icon size.
            const int SHGSI_ICON = 0x100;
            const int SHGSI_SMALLICON = 0x1;

            var info = new SHSTOCKICONINFO();
            // cbSize must hold the structure size before the call, because the API checks it.
            info.cbSize = Marshal.SizeOf(typeof(SHSTOCKICONINFO));
            // Any key other than Shield16 gets the stock icon for documents with no associated
            // program.
            SHSTOCKICONID id = SHSTOCKICONID.SIID_DOCNOASSOC; // default:DocNoAssoc
            int nFlag = SHGSI_ICON;
            if (fSmall) {
                nFlag |= SHGSI_SMALLICON;
            }

            if (bmpCacheKey == BmpCacheKey.Shield16) {
                id = SHSTOCKICONID.SIID_SHIELD;
            }
            // A return of 0 is S_OK, and only then is hIcon meaningful.
            int nResult = PInvoke.SHGetStockIconInfo(id, nFlag, ref info);

            if (nResult == 0 && info.hIcon != IntPtr.Zero) {
                Icon iconShield = Icon.FromHandle(info.hIcon);
                // ToBitmap copies the icon into a new Bitmap, so the shell's icon handle can be
                // destroyed right after while the bitmap stays valid.
                Bitmap img = iconShield.ToBitmap();
                PInvoke.DestroyIcon(info.hIcon);
                return img;
            }
            return null;
        }
    }
}
