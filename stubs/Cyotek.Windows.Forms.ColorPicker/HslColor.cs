// Stand-in for the Cyotek ColorPicker library: a colour as hue (0-359), saturation and
// lightness (0-Scale).
using System;
using System.Drawing;

namespace Cyotek.Windows.Forms
{
    [Serializable]
    public struct HslColor
    {
        /// <summary>Saturation and lightness run from 0 to Scale.</summary>
        public const double Scale = 100.0;

        public HslColor(double h, double s, double l) : this(255, h, s, l)
        {
        }

        public HslColor(int alpha, double h, double s, double l)
        {
            A = alpha;
            H = Math.Min(359, Math.Max(0, h));
            S = Math.Min(Scale, Math.Max(0, s));
            L = Math.Min(Scale, Math.Max(0, l));
        }

        /// <summary>
        /// Saturation and lightness are scaled by Scale to 0–100 here. Cyotek's HslColor keeps them
        /// as the 0–1 fractions that GetSaturation and GetBrightness return, and has no Scale
        /// constant.
        /// </summary>
        public HslColor(Color color)
        {
            A = color.A;
            H = color.GetHue();
            S = color.GetSaturation() * Scale;
            L = color.GetBrightness() * Scale;
        }

        public int A { get; set; }
        public double H { get; set; }
        public double S { get; set; }
        public double L { get; set; }

        public Color ToRgbColor()
        {
            double s = S / Scale, l = L / Scale;
            double c = (1 - Math.Abs(2 * l - 1)) * s;
            double hp = H / 60.0;
            double x = c * (1 - Math.Abs(hp % 2 - 1));
            double r = 0, g = 0, b = 0;
            if (hp < 1) { r = c; g = x; }
            else if (hp < 2) { r = x; g = c; }
            else if (hp < 3) { g = c; b = x; }
            else if (hp < 4) { g = x; b = c; }
            else if (hp < 5) { r = x; b = c; }
            else { r = c; b = x; }
            double m = l - c / 2;
            return Color.FromArgb(A, ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        static int ToByte(double v) => (int)Math.Round(Math.Min(1, Math.Max(0, v)) * 255);

        public static implicit operator Color(HslColor color) => color.ToRgbColor();
        public static implicit operator HslColor(Color color) => new HslColor(color);
    }
}
