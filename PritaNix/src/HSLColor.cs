/*
 * Holds a colour as hue, saturation and luminosity on a 0-240 scale, built from a Color or a Win32
 * colour, and turns it back into RGB through the explicit cast.
 */
using System;
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// A colour as hue, saturation and luminosity, each on the 0-240 scale of the Windows colour
    /// dialog.
    /// </summary>
    internal struct HSLColor {
        private const double Scale = 240.0;
        private double hue, saturation, luminosity;

        /// <summary>
        /// From a Win32 colour (0x00BBGGRR).
        /// </summary>
        public HSLColor(int colorRef) : this(ColorTranslator.FromWin32(colorRef)) {
        }

        public HSLColor(Color color) {
            // GetHue gives degrees from 0 to 360, so 180 becomes 120 on this scale.
            hue = color.GetHue() / 360.0 * Scale;
            saturation = color.GetSaturation() * Scale;
            luminosity = color.GetBrightness() * Scale;
        }

        public double Luminosity {
            get { return luminosity; }
            set { luminosity = Math.Min(Scale, Math.Max(0, value)); }
        }

        public static explicit operator Color(HSLColor hsl) {
            double h = hsl.hue / Scale, s = hsl.saturation / Scale, l = hsl.luminosity / Scale;
            if(s == 0) {
                // Zero saturation is grey: a luminosity of 0.5 gives 128 for each channel.
                int gray = (int)Math.Round(l * 255);
                return Color.FromArgb(gray, gray, gray);
            }
            // q and p are the upper and lower channel bounds. Red, green and blue sample the hue
            // shifted by +1/3, 0 and -1/3.
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            return Color.FromArgb(Channel(p, q, h + 1 / 3.0), Channel(p, q, h), Channel(p, q, h - 1 / 3.0));
        }

        private static int Channel(double p, double q, double t) {
            // Hue stays below 1, so the shifts fall between -1/3 and 4/3 and a single wrap brings
            // t back into 0-1.
            t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
            double v = t < 1 / 6.0 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2 / 3.0 ? p + (q - p) * (2 / 3.0 - t) * 6 : p;
            return (int)Math.Round(Math.Min(1, Math.Max(0, v)) * 255);
        }
    }
}
