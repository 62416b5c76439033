/*
 * Estimates the pixel size of a TextBlock's text from its font family, style, weight, stretch and
 * size. If the typeface gives a GlyphTypeface, the width is the sum of each character's advance
 * width and the height is the tallest advance height. Otherwise it measures with FormattedText.
 * Both paths truncate to int and return a System.Drawing.Size, not a WPF size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EoCUI.TEAnalyzer.MVVM
{
    public static class TextBlockExtensions
    {
        public static Size GetTextSize(this System.Windows.Controls.TextBlock obj)
        {
            var typeface =
                new System.Windows.Media.Typeface(
                    obj.FontFamily, obj.FontStyle, obj.FontWeight, obj.FontStretch);

            System.Windows.Media.GlyphTypeface glyphTypeface;

            // The fallback path measures the whole string with FormattedText instead of looking up
            // glyphs one at a time.
            if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
            {
                var formattedText = new System.Windows.Media.FormattedText(
                    obj.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    obj.FlowDirection,
                    new System.Windows.Media.Typeface(
                        obj.FontFamily, obj.FontStyle, obj.FontWeight,
                        obj.FontStretch),
                    obj.FontSize,
                    System.Windows.Media.Brushes.Black);
                
                // The casts truncate, so a width of 12.7 becomes 12.
                return new Size((int)formattedText.Width, (int)formattedText.Height);
            }

            var renderingEmSize = obj.FontSize;

            var totalWidth = 0.0;
            var totalHeight = 0.0;

            // Empty text skips the loop and yields a size of 0 by 0.
            for (var i = 0; i < obj.Text.Length; i++)
            {
                var glyphIndex = glyphTypeface.CharacterToGlyphMap[obj.Text[i]];

                // Advance widths are in em units and are scaled by FontSize, so 0.5 em at size 14
                // gives 7 pixels.
                var width = glyphTypeface.AdvanceWidths[glyphIndex] * renderingEmSize;

                var height = glyphTypeface.AdvanceHeights[glyphIndex] * renderingEmSize;
                
                // Height is a maximum and not a sum, so the text is measured as a single line.
                if (height > totalHeight)
                    totalHeight = height;

                totalWidth += width;
            }

            return new Size((int)totalWidth, (int)totalHeight);
        }
    }
}
