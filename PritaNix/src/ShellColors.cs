/*
 * Supplies the colours for Explorer's surfaces through properties that call ByMode on every read.
 * A change of QEnvironment.InNightMode therefore shows on the next read, with nothing cached.
 * Night values are fixed greys. Day values follow the system colours, and so the user's theme,
 * except Separator, MenuSelection and the three view selection colours, which are fixed RGB.
 */
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// The colours of Explorer's own surfaces. Most are used only in night (dark) mode; those
    /// used in both modes give the light colour otherwise.
    /// </summary>
    internal static class ShellColors {
        /// <summary>
        /// Both colours are already built when ByMode runs, because they are arguments. The one not
        /// chosen is discarded.
        /// </summary>
        private static Color ByMode(Color night, Color day) {
            return QEnvironment.InNightMode ? night : day;
        }

        public static Color Default { get { return ByMode(Color.FromArgb(32, 32, 32), SystemColors.Window); } }
        public static Color Light { get { return ByMode(Color.FromArgb(43, 43, 43), SystemColors.Control); } }
        public static Color Text { get { return ByMode(Color.White, SystemColors.WindowText); } }
        public static Color Disabled { get { return ByMode(Color.FromArgb(109, 109, 109), SystemColors.GrayText); } }
        public static Color Border { get { return ByMode(Color.FromArgb(72, 72, 72), SystemColors.ControlDark); } }
        public static Color Separator { get { return ByMode(Color.FromArgb(80, 80, 80), Color.FromArgb(215, 215, 215)); } }
        public static Color MenuSelection { get { return ByMode(Color.FromArgb(65, 65, 65), Color.FromArgb(145, 201, 247)); } }
        public static Color ViewBack { get { return ByMode(Color.FromArgb(25, 25, 25), SystemColors.Window); } }
        public static Color TreeViewBack { get { return ByMode(Color.FromArgb(25, 25, 25), SystemColors.Window); } }
        /// <summary>
        /// In night mode the selection shades step by lightness: inactive (65) is darker than
        /// selected (77), which is darker than selected and focused (119).
        /// </summary>
        public static Color ViewSelection { get { return ByMode(Color.FromArgb(77, 77, 77), Color.FromArgb(204, 232, 255)); } }
        public static Color ViewSelectionAndFocused { get { return ByMode(Color.FromArgb(119, 119, 119), Color.FromArgb(153, 209, 255)); } }
        public static Color ViewSelectionInactive { get { return ByMode(Color.FromArgb(65, 65, 65), Color.FromArgb(217, 217, 217)); } }
    }
}
