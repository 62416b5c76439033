/*
 * Gives the SmartPropertyGrid control a dark color scheme. A derived draw manager fills the grid's
 * non-client area with dark gray. The grid subclass installs that manager and sets all of its
 * colors in its constructor.
 */
using System.Windows.Media;
using VisualHint.SmartPropertyGrid;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BelraLor.UI
{
    internal sealed class PGCustomDrawMan : DotnetDrawManager
    {
        /// <summary>
        /// A single static brush serves every grid instance. It uses the same RGB 51 gray as the
        /// grid background, so the border blends into it.
        /// </summary>
        public static readonly System.Drawing.Brush BorderCol = new SolidBrush(System.Drawing.Color.FromArgb(255, 51, 51, 51));

        public override void DrawGridNonClientArea(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
        {
            graphics.FillRectangle(BorderCol, rect);
        }
    }

    public class PropertyGrid : VisualHint.SmartPropertyGrid.PropertyGrid
    {
        public PropertyGrid() : base()
        {
            // Replacing the draw manager routes non-client painting through the border fill above.
            DrawManager = new PGCustomDrawMan();
            BackColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
            ForeColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);

            PropertyLabelBackColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
            GridForeColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            GridBackColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
            DisabledForeColor = System.Drawing.Color.FromArgb(255, 150, 150, 150);
            GridColor = System.Drawing.Color.FromArgb(255, 66, 66, 66);
            CommentsBackColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
            CommentsForeColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
            ReadOnlyForeColor = System.Drawing.Color.FromArgb(255, 150, 150, 150);
            // Selection looks the same whether or not the grid has focus.
            SelectedNotFocusedBackColor = System.Drawing.Color.FromArgb(255, 49, 75, 122);
            SelectedBackColor = System.Drawing.Color.FromArgb(255, 49, 75, 122);
        }
    }
}
