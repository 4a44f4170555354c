/*
 * Paints check boxes with their label text in two ways. The first Draw overload follows the
 * current theme: with visual styles on, it asks a per-thread VisualStyleRenderer for the glyph
 * size and paints the themed part; otherwise it falls back to ControlPaint with a fixed 13×13
 * glyph and a CheckBoxState-to-ButtonState mapping. The second overload paints everything itself
 * with GDI+, choosing the box size, check-mark size and check-mark bitmap from one of three DPI
 * bands. Both then draw the label with TextRenderer and, when focus is requested, a focus
 * rectangle.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PritaNix
{
    /// <summary>QTTabのDrawItemハンドルのなかでCheckBoxを描画するヘルパ関数を実装したクラスです</summary>
    internal static class CheckBoxDrawingHelper
    {
        /// <summary>
        /// Every themed draw uses this element's class name and part; only the state passed to
        /// InitializeRenderer changes between calls.
        /// </summary>
        private static readonly VisualStyleElement CheckBoxElement = VisualStyleElement.Button.CheckBox.UncheckedNormal;
        /// <summary>
        /// Thread-static, so each thread lazily creates its own renderer in InitializeRenderer and
        /// then reuses it. The field starts null on every thread, so it may only be used after
        /// InitializeRenderer has run on that thread.
        /// </summary>
        [System.ThreadStatic]
        private static VisualStyleRenderer visualStyleRenderer;

        /// <summary>
        /// Check-mark strips for the 96, 120 and 144 DPI bands, created when the class is first
        /// used. Their image sizes must match getImgSize, because that size becomes the source
        /// rectangle when frame 0 is drawn.
        /// </summary>
        private static ImageStrip check96 = new ImageStrip(Resources_Image.check96, new Size(12, 11), true),
            check120 = new ImageStrip(Resources_Image.check120, new Size(15, 14), true),
            check144 = new ImageStrip(Resources_Image.check144, new Size(19, 18), true);

        /// <summary>チェックボックスとチェックボックスに付随する文字列を描画します</summary>
        /// <param name="g">グラフィクスオブジェクト</param>
        /// <param name="glyphLocation">グリフの描画位置</param>
        /// <param name="textBounds">文字列の描画マージン</param>
        /// <param name="checkBoxText">チェックボックスのタイトル文字列</param>
        /// <param name="font">タイトル文字の使用フォント</param>
        /// <param name="flags">タイトル文字の描画フラグ</param>
        /// <param name="colorFore">タイトル文字の色</param>
        /// <param name="focused">フォーカス状態かどうか</param>
        /// <param name="state">チェックボックスの描画状態</param>
        public static void Draw(Graphics g, Point glyphLocation, Rectangle textBounds,
                string checkBoxText, Font font, TextFormatFlags flags, Color colorFore, bool focused, CheckBoxState state)
        {
            // The glyph is placed at glyphLocation with the size the theme reports, or 13×13
            // without visual styles. The text is laid out on its own in textBounds, so the caller
            // must keep the two from overlapping.
            var rect = new Rectangle(glyphLocation, GetGlyphSize(g, state));
            if (RenderWithVisualStyles) {
                // Points the shared renderer at the requested state right before painting, so the
                // drawn part matches that state.
                InitializeRenderer((int)state);
                visualStyleRenderer.DrawBackground(g, rect);
            } else {
                ControlPaint.DrawCheckBox(g, rect, ConvertToButtonState(state));
            }
            TextRenderer.DrawText(g, checkBoxText, font, textBounds, colorFore, flags);
            if (focused) {
                // The focus cue surrounds the text area, not the glyph.
                ControlPaint.DrawFocusRectangle(g, textBounds);
            }
        }

        /// <summary>チェックボックスのグリフ描画に必要なサイズを計算します</summary>
        /// <param name="g">グラフィクスオブジェクト</param>
        /// <param name="state">チェックボックスの状態</param>
        /// <returns>グリフ描画領域</returns>
        private static Size GetGlyphSize(Graphics g, CheckBoxState state)
        {
            if (RenderWithVisualStyles) {
                InitializeRenderer((int)state);
                return visualStyleRenderer.GetPartSize(g, ThemeSizeType.Draw);
            }
            else {
                // Without visual styles the glyph is a fixed 13×13, the same as the 96 DPI box in
                // getBoxSize.
                return new Size(13, 13);
            }
        }

        /// <summary>ビジュアルスタイルで描画するかどうかを表すフラグ</summary>
        private static bool RenderWithVisualStyles
        {
            // Read on every call, so turning visual styles on or off takes effect at the next
            // draw.
            get { return Application.RenderWithVisualStyles; }
        }

        /// <summary>チェックボックス描画に必要なレンダリング情報を初期化します</summary>
        /// <param name="state">チェックボックスの状態(int型の整数で指定)</param>
        private static void InitializeRenderer(int state)
        {
            // The first use on a thread constructs the renderer; later calls only swap the state
            // through SetParameters and reuse the same instance.
            if (visualStyleRenderer == null) {
                visualStyleRenderer = new VisualStyleRenderer(CheckBoxElement.ClassName, CheckBoxElement.Part, state);
            }
            else {
                visualStyleRenderer.SetParameters(CheckBoxElement.ClassName, CheckBoxElement.Part, state);
            }
        }

        /// <summary>
        /// Application.RenderWithVisualStyles()がfalseを返す環境用のチェックボックス描画状態-ButtonState変換
        /// </summary>
        /// <param name="state">チェックボックスの表示状態</param>
        /// <returns>変換後のButtonState値</returns>
        private static ButtonState ConvertToButtonState(CheckBoxState state)
        {
            // ButtonState has no hot or mixed flag, so hot states map like normal ones and mixed
            // states draw as checked. For example, CheckedPressed becomes Checked | Pushed and
            // MixedDisabled becomes Checked | Inactive.
            switch (state) {
                case CheckBoxState.UncheckedPressed: return ButtonState.Pushed;
                case CheckBoxState.UncheckedDisabled: return ButtonState.Inactive;
                case CheckBoxState.CheckedNormal:
                case CheckBoxState.CheckedHot: return ButtonState.Checked;
                case CheckBoxState.CheckedPressed: return ButtonState.Checked | ButtonState.Pushed;
                case CheckBoxState.CheckedDisabled: return ButtonState.Checked | ButtonState.Inactive;
                case CheckBoxState.MixedNormal:
                case CheckBoxState.MixedHot: return ButtonState.Checked;
                case CheckBoxState.MixedPressed: return ButtonState.Checked | ButtonState.Pushed;
                case CheckBoxState.MixedDisabled: return ButtonState.Checked | ButtonState.Inactive;
            }
            // UncheckedNormal, UncheckedHot and any value not listed above end here and draw as a
            // plain unchecked box.
            return ButtonState.Normal;
        }

        /// <summary>
        /// Draws the whole check box with GDI+: the box is centred in checkBoxBounds and the check
        /// image is centred inside it, with both sizes and the bitmap taken from the dpi band.
        /// Unlike the themed overload, the focus rectangle has its own bounds.
        /// </summary>
        public static void Draw(Graphics g, Rectangle checkBoxBounds, Rectangle textBounds, Rectangle focusRectangle,
            string text, Font font, TextFormatFlags flags, Color colorFore,
            bool fChecked, bool fEnabled, bool fPressed, bool fHot, bool fEmphasized, bool fFocused, int dpi) {

            var size0 = getBoxSize(dpi);
            var size1 = getImgSize(dpi);

            // Worked example at 96 DPI with checkBoxBounds (0,0,20,21). The 13×13 box lands at
            // ((20-13)/2, (21-13)/2) = (3,4) by integer division. The 12×11 check lands at
            // (round(4)+2, round(5)+1) = (6,6), which is its own centred position nudged right by
            // 2 and down by 1.
            var rct0 = new Rectangle(
                        checkBoxBounds.X + (checkBoxBounds.Width - size0.Width) / 2,
                        checkBoxBounds.Y + (checkBoxBounds.Height - size0.Height) / 2,
                        size0.Width,
                        size0.Height);
            var rct1 = new Rectangle(
                        checkBoxBounds.X + QMath.Round((checkBoxBounds.Width - size1.Width) / 2f) + 2,
                        checkBoxBounds.Y + QMath.Round((checkBoxBounds.Height - size1.Height) / 2f) + 1,
                        size1.Width,
                        size1.Height);

            if (fEnabled) {
                using (var bg = new SolidBrush(SystemColors.Window)) {
                    g.FillRectangle(bg, rct0);
                }
                using (var pen = new Pen(SystemColors.ControlText)) {
                    g.DrawRectangle(pen, rct0);
                }
                if (fChecked) {
                    g.DrawImage(getCheck(dpi), rct1, new Rectangle(Point.Empty, size1), GraphicsUnit.Point);
                }
            }
            else { //!fEnabled
                // When disabled, the box is filled only in night mode; otherwise whatever was
                // painted behind it shows through inside the silver border.
                if (QEnvironment.InNightMode) { // bg
                    using (var bg = new SolidBrush(SystemColors.Window)) {
                        g.FillRectangle(bg, rct0);
                    }
                }
                using (var pen = new Pen(Color.Silver)) {
                    g.DrawRectangle(pen, rct0);
                }
                // A disabled but checked box shows the same check image as an enabled one; only
                // the border and the text colour signal the disabled state.
                if (fChecked) {
                    g.DrawImage(getCheck(dpi), rct1, new Rectangle(Point.Empty, size1), GraphicsUnit.Point);
                }
            }
            // Disabled labels ignore colorFore and use the system GrayText colour.
            TextRenderer.DrawText(g, text, font, textBounds,
                fEnabled ? colorFore : SystemColors.GrayText,
                flags);
            if (fEmphasized) {
                // Emphasized text gets a tomato-coloured wave line from Graphic.DrawWaveLine,
                // which is given a rectangle 6 pixels shorter than textBounds.
                Graphic.DrawWaveLine(g, Pens.Tomato, new Rectangle(textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height - 6), 1f, 1.5f);
            }
            if (fFocused) {
                ControlPaint.DrawFocusRectangle(g, focusRectangle);
            }
        }

        /// <summary>
        /// DPI bands: up to 96 uses the 96 strip, 97 to 120 uses the 120 strip, and anything higher
        /// (such as 192) uses the 144 strip. getImgSize and getBoxSize use the same thresholds and
        /// must stay aligned with this method.
        /// </summary>
        private static Bitmap getCheck(int dpi) {
            if (dpi <= 96) {
                return check96[0];
            }
            if (dpi <= 120) {
                return check120[0];
            }
            return check144[0];
        }

        /// <summary>
        /// Returns the image size of the matching check strip; it serves both as the destination
        /// size and as the source rectangle of frame 0.
        /// </summary>
        private static Size getImgSize(int dpi) {
            if (dpi <= 96) {
                return new Size(12, 11);
            }
            if (dpi <= 120) {
                return new Size(15, 14);
            }
            return new Size(19, 18);
        }

        /// <summary>
        /// Each box is one pixel wider and two pixels taller than the check image of the same band,
        /// for example 13×13 against 12×11.
        /// </summary>
        private static Size getBoxSize(int dpi) {
            if (dpi <= 96) {
                return new Size(13, 13);
            }
            if (dpi <= 120) {
                return new Size(16, 16);
            }
            return new Size(20, 20);
        }
    }
}
