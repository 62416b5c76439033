/*
 * Draws an atlas bitmap in a scrollable panel, with an optional 8-pixel checkerboard beneath it
 * and a red 64-pixel grid over it. The setters only store state, so RefreshPreview must be called
 * for a change to appear.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// Shows the texture of the opened atlas, optionally on a checker background and with the
    /// grid of its cells.
    /// </summary>
    public class TextureAtlasPreviewPanel : Panel
    {
        private Bitmap m_Image;
        private bool m_ShowBackground;
        private bool m_ShowGrid;

        /// <summary>
        /// Size in pixels of a cell of the grid.
        /// </summary>
        private const int CellSize = 64;

        /// <summary>
        /// Double buffering stops the many small rectangles from flickering. AutoScroll, together
        /// with AutoScrollMinSize, adds scrollbars when the image is larger than the panel.
        /// </summary>
        public TextureAtlasPreviewPanel()
        {
            DoubleBuffered = true;
            AutoScroll = true;
        }

        public void ShowBackground(bool show)
        {
            m_ShowBackground = show;
        }

        public void ShowGrid(bool show)
        {
            m_ShowGrid = show;
        }

        public void SetImage(Bitmap image)
        {
            // Only the reference is stored; the panel never disposes the bitmap, so the caller
            // keeps ownership.
            m_Image = image;
            AutoScrollMinSize = image != null ? image.Size : Size.Empty;
        }

        public void RefreshPreview()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // AutoScrollPosition is negative when the view is scrolled, so shifting by it lets
            // everything below draw in image coordinates.
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            if (m_Image == null)
                return;
            if (m_ShowBackground)
            {
                for (int y = 0; y < m_Image.Height; y += 8)
                    for (int x = 0; x < m_Image.Width; x += 8)
                        e.Graphics.FillRectangle(((x + y) / 8) % 2 == 0 ? Brushes.LightGray : Brushes.White, x, y, 8, 8);
            }
            e.Graphics.DrawImage(m_Image, 0, 0, m_Image.Width, m_Image.Height);
            if (m_ShowGrid)
            {
                // The <= draws a closing line at the edge when the size is a multiple of 64. Width
                // 256 gives lines at 0, 64, 128, 192 and 256, while width 200 stops at 192.
                for (int x = 0; x <= m_Image.Width; x += CellSize)
                    e.Graphics.DrawLine(Pens.Red, x, 0, x, m_Image.Height);
                for (int y = 0; y <= m_Image.Height; y += CellSize)
                    e.Graphics.DrawLine(Pens.Red, 0, y, m_Image.Width, y);
            }
        }
    }
}
