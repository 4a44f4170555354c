global using KeyShortcutItem = PritaNix.KeyShortcuts;
global using Scid = PritaNix.KeyShortcuts;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The built-in shortcuts: their indexes in Config.ShortcutKeys (as the key handlers of the
    /// desktop tool and the preview number them) and the helpers that test and show a stored
    /// value. A stored value is Keys | 0x100000 (enabled) | 0x200000 (pass-through).
    /// </summary>
    internal static class KeyShortcuts {
        public const int PreviewVolumeUp = 84;
        public const int PreviewVolumeDown = 85;
        public const int PreviewMute = 86;
        public const int PreviewSpeedDown = 87;
        public const int PreviewSpeedNormal = 88;
        public const int PreviewSpeedUp = 89;
        public const int PreviewSkipBack = 90;
        public const int PreviewPause = 91;
        public const int PreviewSkipForward = 92;
        public const int PreviewSizeDown = 93;
        public const int PreviewSizeNormal = 94;
        public const int PreviewSizeUp = 95;
        public const int PreviewFullSizeMode = 96;
        public const int PreviewOnScreenCornerMode = 97;
        public const int PreviewFullScreen = 98;
        public const int PreviewLock = 119;
        public const int PreviewPrev = 120;
        public const int PreviewNext = 121;
        public const int PreviewMoveToPreviousScreen = 122;
        public const int PreviewMoveToNextScreen = 123;
        public const int PasteInto = 137;

        /// <summary>
        /// The flag bits above the key and modifier bits.
        /// </summary>
        public const int AllowRepeatMask = 0x300000;

        public static bool Enabled(int value) {
            return (value & 0x100000) != 0;
        }

        /// <summary>
        /// Keys that can't be a shortcut: modifiers and IME keys alone, and the keys the views and
        /// text boxes need themselves. Escape is allowed (it clears a shortcut).
        /// </summary>
        public static bool IsInvalid(Keys key, Keys modKeys) {
            switch(key) {
                case Keys.Escape:
                    return false;
                case Keys.None:
                case Keys.Return:
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Menu:
                case Keys.KanaMode:
                case Keys.HanjaMode:
                case Keys.IMEConvert:
                case Keys.IMENonconvert:
                case Keys.NumLock:
                case Keys.ProcessKey:
                    return true;
            }
            switch(key | modKeys) {
                case Keys.A | Keys.Control:
                case Keys.Z | Keys.Control:
                case Keys.V | Keys.Control:
                case Keys.X | Keys.Control:
                case Keys.C | Keys.Control:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Back:
                case Keys.Tab:
                case Keys.LWin:
                case Keys.RWin:
                case Keys.Apps:
                case Keys.Left | Keys.Alt:
                case Keys.Right | Keys.Alt:
                case Keys.F4 | Keys.Alt:
                case Keys.Delete:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// "Ctrl + Shift + A"; the flag bits are ignored, and no key gives an empty string.
        /// </summary>
        public static string ToString(Keys keys) {
            return Format(keys, " + ");
        }

        /// <summary>
        /// "Ctrl+Shift+A" for a menu item's shortcut text; empty when the shortcut is disabled.
        /// </summary>
        public static string ToMenuString(int value) {
            return Enabled(value) ? Format((Keys)value, "+") : string.Empty;
        }

        private static string Format(Keys keys, string separator) {
            Keys code = keys & Keys.KeyCode;
            if(code == Keys.None) {
                return string.Empty;
            }
            string text = code >= Keys.D0 && code <= Keys.D9 ? ((char)code).ToString() : code.ToString();
            if((keys & Keys.Alt) != 0) {
                text = "Alt" + separator + text;
            }
            if((keys & Keys.Shift) != 0) {
                text = "Shift" + separator + text;
            }
            if((keys & Keys.Control) != 0) {
                text = "Ctrl" + separator + text;
            }
            return text;
        }
    }
}
