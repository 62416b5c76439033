namespace AlreRio
{
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Graphics_DrawRtfText
    {
        private partial class RichTextBoxDrawer
        {
            private const TextFormatFlags Format = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;

            /// <summary>Draws the loaded text into the area, in the text box's font and colour.</summary>
            public void Draw(Graphics graphics, Rectangle layoutArea, Color backColor)
            {
                if (backColor != Color.Transparent)
                {
                    using (SolidBrush brush = new SolidBrush(backColor))
                        graphics.FillRectangle(brush, layoutArea);
                }
                TextRenderer.DrawText(graphics, Text, Font, layoutArea, ForeColor, Format);
            }

            /// <summary>The height the text takes when wrapped to the width of bounds.</summary>
            public int CalculateRtfTextHeight(string richText, Size bounds)
            {
                Rtf = richText;
                Size size = TextRenderer.MeasureText(Text, Font, new Size(bounds.Width, int.MaxValue), Format);
                return size.Height;
            }
        }
    }
}
