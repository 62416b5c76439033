/*
 * Converts colors between HSV and 8-bit RGB, and between linear float channels and 8-bit
 * System.Drawing colors using a plain 2.2 power curve in place of the exact sRGB curve. The three
 * methods share no state. HsvToRgb writes its results through caller-supplied pointers, so it must
 * run in an unsafe context.
 */
using System;
using System.Drawing;

namespace AlnoTix
{
    public class ColorHelpers
    {
        // Pointers are an easy accesss to return multiple ints
        unsafe public static void HsvToRgb(double hue, double sat, double value, int* outR, int* outG, int* outB)
        {
            double h, s, v;
            double r, g, b;

            h = hue;
            s = sat;
            v = value;

            // Modulo
            while (h < 0) { h += 360; }
            // Any hue is folded into [0, 360), so the sector index below lands in 0..5.
            while (h >= 360) { h -= 360; }

            // A non-positive value gives black and a non-positive saturation gives grey, whatever
            // the hue.
            if (v <= 0)
            {
                r = 0; g = 0; b = 0;
            }
            else if (s <= 0)
            {
                r = v; g = v; b = v;
            }
            else
            {
                double x, y, z;
                int i;
                double f;
                // Example: hue 90, s 1, v 1 gives h 1.5, i 1, f 0.5, y 0, z 0.5, x 0.5. Case 2
                // then yields r 0.5, g 1, b 0, which becomes (127, 255, 0).
                h = h / 60.0;
                i = (int)Math.Floor(h);
                f = h - i;
                y = (1.0 - s) * v;
                z = (1.0 - s * f) * v;
                x = (1.0 - s * (1.0 - f)) * v;
                // Because the index is shifted by one, sector i is handled by case i + 1.
                switch (i + 1)
                {
                    case 0:
                        r = v; g = y; b = z;
                        break;
                    case 1:
                        r = v; g = x; b = y;
                        break;
                    case 2:
                        r = z; g = v; b = y;
                        break;
                    case 3:
                        r = y; g = v; b = x;
                        break;
                    case 4:
                        r = y; g = z; b = v;
                        break;
                    case 5:
                        r = x; g = y; b = v;
                        break;
                    case 6:
                        r = v; g = y; b = z;
                        break;
                    case 7:
                        r = v; g = x; b = y;
                        break;
                    default:
                        r = v; g = v; b = v;
                        break;
                }
            }

            // Channels are truncated rather than rounded, then clamped to 0..255, so a value above
            // 1 saturates at 255.
            int iR = (int)(r * 255.0);
            int iG = (int)(g * 255.0);
            int iB = (int)(b * 255.0);

            *outR = iR < 0 ? 0 : (iR <= 255) ? iR : 255;
            *outG = iG < 0 ? 0 : (iG <= 255) ? iG : 255;
            *outB = iB < 0 ? 0 : (iB <= 255) ? iB : 255;
        }


        /// <summary>
        /// Negative channels are floored at 0 before the 1/2.2 power. For example, r 0.5 becomes
        /// 0.7297 × 255 = 186.1, which rounds to 186.
        /// </summary>
        public static Color LinearToSrgb(float r, float g, float b, float a)
        {
            const float kGamma = 2.2f;
            return Color.FromArgb(
                    Math.Min((int)(Math.Round(a * 255.0)), 255),
                    Math.Min((int)Math.Round(Math.Pow(Math.Max(0f, r), 1 / kGamma) * 255), 255),
                    Math.Min((int)Math.Round(Math.Pow(Math.Max(0f, g), 1 / kGamma) * 255), 255),
                    Math.Min((int)(Math.Round(Math.Pow(Math.Max(0f, b), 1 / kGamma) * 255)), 255));
        }

        public static void SrgbToLinear(System.Drawing.Color color, out float r, out float g, out float b, out float a)
        {
            const float kGamma = 2.2f;
            // This is the inverse of LinearToSrgb. 186 / 255 raised to 2.2 gives about 0.4995, so
            // values round-trip to within one step. Alpha is scaled linearly.
            r = (float)(Math.Pow((color.R / 255.0), kGamma));
            g = (float)(Math.Pow((color.G / 255.0), kGamma));
            b = (float)(Math.Pow((color.B / 255.0), kGamma));
            a = (float)(color.A / 255.0);
        }
    }
}
