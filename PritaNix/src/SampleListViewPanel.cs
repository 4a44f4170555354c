/*
 * Draws a sample list view whose rows alternate between odd and even colors, showing a generated
 * new text-file name and numbered copies of it. RefreshColors stores any non-empty colors, sizes
 * the panel to three rows and repaints. OnPaint fills rows two at a time until the panel height is
 * passed. For a disabled row kind it uses the configured view row color and the system window text
 * color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed class SampleListViewPanel : Panel
    {
        /// <summary>
        /// This is the number of rows the height covers after RefreshColors; painting can still
        /// draw one row past it.
        /// </summary>
        private const int ROWCOUNT = 3;

        public SampleListViewPanel()
        {
            Font = SystemFonts.IconTitleFont;
            SampleText = ShellMethods.MakeNewItemName(FileItemType.TextFile);
            OddEnabled = EvenEnabled = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            DoubleBuffered = true;
            // Four pixels of padding are added to the measured text height, matching the 2-pixel
            // inset at the top and bottom of each row's text rectangle.
            RowHeight = TextRenderer.MeasureText(SampleText, Font).Height + 4;
        }

        public void RefreshColors(Color clrBG, Color clrTxt, Color clrBGEven, Color clrTxtEven)
        {
            // An empty color keeps the previous value, so a caller can change only some of the
            // four colors.
            if (!clrBG.IsEmpty) { OddColor = clrBG; }
            if (!clrTxt.IsEmpty) { OddTextColor = clrTxt; }
            if (!clrBGEven.IsEmpty) { EvenColor = clrBGEven; }
            if (!clrTxtEven.IsEmpty) { EvenTextColor = clrTxtEven; }
            // RowHeight is fixed in the constructor, so the height tracks the font measured there.
            Height = RowHeight * ROWCOUNT;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var ypos = 0;
            var row = 0;
            using (var oddColor = new SolidBrush(OddEnabled ? OddColor : Config.Default.ViewRowColor))
            using (var evenColor = new SolidBrush(EvenEnabled ? EvenColor : Config.Default.ViewRowColor))
            {
                const TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.ExpandTabs | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                // With Height equal to three rows, the first pass leaves ypos at 2 rows, which is
                // still within bounds. The second pass leaves it at 4 rows, so four rows are
                // painted and the last one is clipped.
                do
                {
                    // Row 0 counts as the first row, which is odd.
                    var useOdd = ((row + 1) % 2 != 0);
                    e.Graphics.FillRectangle(useOdd ? oddColor : evenColor, new Rectangle(0, ypos, Width, RowHeight));
                    TextRenderer.DrawText(e.Graphics, makeFileName(row), Font, new Rectangle(4, ypos + 2, Width - 4, RowHeight - 4), useOdd ? (OddEnabled ? OddTextColor : SystemColors.WindowText) : (EvenEnabled ? EvenTextColor : SystemColors.WindowText), flags);
                    ypos += RowHeight;
                    row++;
                    // The second row of each pair swaps the background and text colors of the
                    // first.
                    e.Graphics.FillRectangle(useOdd ? evenColor : oddColor, new Rectangle(0, ypos, Width, RowHeight));
                    TextRenderer.DrawText(e.Graphics, makeFileName(row), Font, new Rectangle(4, ypos + 2, Width - 4, RowHeight - 4), useOdd ? (EvenEnabled ? EvenTextColor : SystemColors.WindowText) : (OddEnabled ? OddTextColor : SystemColors.WindowText), flags);
                    ypos += RowHeight;
                    row++;
                }
                while (ypos <= Height);
            }
        }

        private string makeFileName(int i)
        {
            // Row 0 shows the sample name itself. Any other row i puts " (i)" between the name and
            // its extension, so a sample "a.txt" becomes "a (2).txt" on row 2.
            return i == 0 ? SampleText : String.Concat(PathString.GetFileNameWithoutExtension(SampleText), " (", i, ")", PathString.GetExtension(SampleText));
        }

        public Color OddColor { get; private set; }
        public Color OddTextColor { get; private set; }
        public Color EvenColor { get; private set; }
        public Color EvenTextColor { get; private set; }
        public bool OddEnabled { get; set; }
        public bool EvenEnabled { get; set; }
        private string SampleText { get; set; }
        private int RowHeight { get; set; }
    }
}
