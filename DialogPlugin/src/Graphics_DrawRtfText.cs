/*
 * Draws RTF text into a Graphics area and measures its rendered height, using one shared drawer
 * control created lazily by whichever static method runs first.
 */
namespace AlreRio
{
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Graphics_DrawRtfText
    {
        /// <summary>
        /// Shared by both methods, and each DrawRtfText call overwrites its Rtf, so drawing and
        /// measuring reuse the same control.
        /// </summary>
        private static RichTextBoxDrawer rtfDrawer = null;

        public static void DrawRtfText(Graphics graphics, string rtf, Rectangle layoutArea, Color backColor)
        {
            if (rtfDrawer == null)
            {
                rtfDrawer = new RichTextBoxDrawer();
            }
            rtfDrawer.Rtf = rtf;
            rtfDrawer.Draw(graphics, layoutArea, backColor);
        }

        public static int CalculateRtfTextHeight(string richText, Size bounds)
        {
            if (rtfDrawer == null)
            {
                rtfDrawer = new RichTextBoxDrawer();
            }
            return rtfDrawer.CalculateRtfTextHeight(richText, bounds);
        }

        private partial class RichTextBoxDrawer : RichTextBox
        {
        }
    }
}
