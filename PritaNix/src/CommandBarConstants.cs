using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The command bar's layout sizes in pixels at 96 DPI: the tool strip's padding and its items'
    /// margin and padding (horizontal and vertical bar), and the room a button's text may take.
    /// </summary>
    internal static class CommandBarConstants {
        public static readonly Padding BarPadding = new Padding(0, 0, 0, 2);
        public static readonly Padding BarPaddingV = new Padding(3, 0, 0, 0);
        public static readonly Padding ItemMargin = new Padding(0, 1, 0, 2);
        public static readonly Padding ItemMarginV = new Padding(0, 1, 0, 1);
        public static readonly Padding ItemPadding = new Padding(2, 0, 2, 0);
        public static readonly Padding ItemPaddingV = new Padding(2, 2, 2, 2);
        public const int MaxTextWidth = 160;
        public const int MaxTextHeight = 48;
    }
}
