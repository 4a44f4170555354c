using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// The part of Config that needs other classes of this library; Config.cs builds without it.
    /// </summary>
    internal static partial class Config {
        static partial void InitializePreviewExtensions() {
            PreviewImageExtensions = ThumbnailTooltip.MakeDefaultImgExts();
            PreviewMovieExtensions = ThumbnailTooltip.MakeDefaultMovExts();
            PreviewTextExtensions = ThumbnailTooltip.MakeDefaultTxtExts();
        }

        /// <summary>
        /// A built-in shortcut was given to another item: it is cleared and the shortcuts are
        /// saved.
        /// </summary>
        public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi) {
            if(ksi.Index >= 0 && ksi.Index < ShortcutKeys.Length) {
                ShortcutKeys[ksi.Index] = 0;
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                    rk.SetValue(REGNAME.VAL_SHORTCUTKEYS, RegistryUtil.Int32ToByte(ShortcutKeys));
                }
            }
        }
    }
}
