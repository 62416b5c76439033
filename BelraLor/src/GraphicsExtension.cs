/*
 * Fills a capsule shape, a rectangle with fully rounded ends, into a bounds rectangle on a GDI+
 * Graphics. The ends are drawn on the shorter side.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace BelraLor
{
    public static class GraphicsExtension
    {
        public static void FillCapsule(this Graphics value, Brush brush, Rectangle bounds)
        {
            GraphicsPath path = new GraphicsPath();
            path.StartFigure();
            // For 100 by 20 at the origin, the end squares are (0,0,20,20) and (80,0,20,20). The
            // arcs from 90 and -90 sweep 180 degrees each, giving the left and right half circles;
            // the path links them with straight top and bottom edges.
            if (bounds.Width > bounds.Height)
            {
                int height = bounds.Height;
                RectangleF rect1 = new RectangleF(bounds.X, bounds.Y, height, height);
                RectangleF rect2 = new RectangleF(bounds.Right - height, bounds.Y, height, height);
                path.AddArc(rect1, 90, 180);
                path.AddArc(rect2, -90, 180);
            }
            else
            {
                // Square bounds also take this branch, where the two end squares overlap into one
                // circle.
                int width = bounds.Width;
                RectangleF rect1 = new RectangleF(bounds.X, bounds.Y, width, width);
                RectangleF rect2 = new RectangleF(bounds.X, bounds.Bottom - width, width, width);
                // The top arc runs from 180 over the top to 0, and the bottom arc from 0 under the
                // bottom to 180, so the sides are joined by straight lines.
                path.AddArc(rect1, 180, 180);
                path.AddArc(rect2, 0, 180);
            }
            path.CloseFigure();
            value.FillPath(brush, path);
        }
    }
}
