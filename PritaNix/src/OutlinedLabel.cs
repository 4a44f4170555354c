/*
 * WPF label that can draw an outline around its text. When DrawShadow is on and Text has been set,
 * OnRender draws the text eight times in the Shadow brush, one pixel away in each direction,
 * before the base label draws the content on top. The outline uses the raw Text string, while
 * Content gets an escaped copy, so text assigned only through Content gets no outline.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PritaNix {
    internal sealed class OutlinedLabel : Label {
        /// <summary>
        /// The offsets are applied cumulatively. Starting at the padding origin they visit (1,0),
        /// (-1,0), (0,-1), (0,1), (1,1), (1,-1), (-1,-1), (-1,1), the eight neighbors at distance
        /// one.
        /// </summary>
        static int[][] offSets = new int[][] {
			new[] { 1, 0 },
			new[] { -2, 0 },
			new[] { 1, -1 },
			new[] { 0, 2 },
			new[] { 1, 0 },
			new[] { 0, -2 },
			new[] { -2, 0 },
			new[] { 0, 2 }
		};
        private bool fDrawShadow;
        private string text;

        public OutlinedLabel() {
            Shadow = Brushes.Black;
            Padding = new Thickness(0.0);
        }

        protected override void OnRender(DrawingContext drawingContext) {
            if(DrawShadow && text != null) {
                Thickness thickness = Padding;
                // The clip extends one pixel beyond the padded area on each side, so outline
                // pixels at the edges are not cut off.
                drawingContext.PushClip(new RectangleGeometry(new Rect(thickness.Left - 1.0, thickness.Top - 1.0, RenderSize.Width - thickness.Left - thickness.Right + 2.0, RenderSize.Height - thickness.Top - thickness.Bottom + 2.0)));
                var shadow = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Shadow);
                var point = new Point(Padding.Left, Padding.Top);
                for(int i = 0; i < 8; i++) {
                    point.Offset((double)offSets[i][0], (double)offSets[i][1]);
                    drawingContext.DrawText(shadow, point);
                }
                drawingContext.Pop();
            }
            base.OnRender(drawingContext);
        }

        protected override void OnContentChanged(object oldContent, object newContent) {
            if(DrawShadow) {
                // The outline is painted in OnRender, so a content change must trigger a redraw.
                InvalidateVisual();
            }
            base.OnContentChanged(oldContent, newContent);
        }

        public Brush Shadow {
            get; set;
        }

        public bool DrawShadow {
            get {
                return fDrawShadow;
            }
            set {
                fDrawShadow = value;
                if(value) {
                    // Turning the outline on forces white text. Turning it off does not restore
                    // the previous foreground.
                    Foreground = Brushes.White;
                }
            }
        }

        public string Text {
            get {
                return text;
            }
            set {
                if(value != null) {
                    text = value;
                    // Underscores are doubled so Label does not treat them as access-key markers;
                    // "a_b" shows as "a_b".
                    Content = text.Replace("_", "__");
                }
                else {
                    text = null;
                    Content = null;
                }
            }
        }
    }
}
