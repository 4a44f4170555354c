using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A rule of the folder view colours in the option dialog's list: the name pattern (Value)
    /// with the conditions in the second column, drawn in the colours the rule gives. ForeValue and
    /// BackValue are Win32 colours, or luminosity percents while a dynamic colour is set.
    /// </summary>
    internal sealed class ColorListViewItem : ListViewItem {
        /// <summary>
        /// Shown for a rule without a pattern.
        /// </summary>
        public static string NotSpecifiedText = string.Empty;

        public ColorListViewItem(string value, int foreValue, int backValue, FolderViewColorConditions conditions, FolderViewColorEnabledConditions enableds, FolderViewDynamicColor dynamicForeColor, FolderViewDynamicColor dynamicBackColor) : base(new[] { string.Empty, string.Empty }) {
            UpdateColors(value, foreValue, backValue, conditions, enableds, dynamicForeColor, dynamicBackColor);
        }

        public string Value { get; set; }
        public int ForeValue { get; set; }
        public int BackValue { get; set; }
        public FolderViewColorConditions Conditions { get; set; }
        public FolderViewColorEnabledConditions Enableds { get; set; }
        public FolderViewDynamicColor DynamicForeColor { get; set; }
        public FolderViewDynamicColor DynamicBackColor { get; set; }

        public void UpdateColors(string value, int foreValue, int backValue, FolderViewColorConditions conditions, FolderViewColorEnabledConditions enableds, FolderViewDynamicColor dynamicForeColor, FolderViewDynamicColor dynamicBackColor) {
            Value = value;
            ForeValue = foreValue;
            BackValue = backValue;
            Conditions = conditions;
            Enableds = enableds;
            DynamicForeColor = dynamicForeColor;
            DynamicBackColor = dynamicBackColor;
            Text = string.IsNullOrEmpty(value) ? NotSpecifiedText : value;
            SubItems[1].Text = conditions.ToString();
            ForeColor = ResolveColor(dynamicForeColor, foreValue, SystemColors.WindowText);
            BackColor = ResolveColor(dynamicBackColor, backValue, SystemColors.Window);
        }

        private static Color ResolveColor(FolderViewDynamicColor dynamicColor, int value, Color colorDefault) {
            if(dynamicColor != FolderViewDynamicColor.None) {
                return ViewColorManager.GetCurrentDynamicColor(dynamicColor, value / 100.0);
            }
            return ViewColorManager.IsValidColor(value) ? ColorTranslator.FromWin32(value) : colorDefault;
        }
    }
}
