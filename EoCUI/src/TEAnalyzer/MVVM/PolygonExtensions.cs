using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace EoCUI.TEAnalyzer.MVVM
{
    public static class PolygonExtensions
    {
        /// <summary>
        /// Area-weighted centroid of a simple polygon by the shoelace formula, e.g. the square
        /// (0,0),(2,0),(2,2),(0,2) gives (1,1).
        /// </summary>
        public static Point GetCentroid(this Polygon polygon)
        {
            Point point = new Point(0.0, 0.0);
            double crossSum = 0.0;
            int i;
            // Sums cross products of consecutive vertex pairs; the loop leaves i on the last
            // vertex for the closing edge.
            for (i = 0; i < polygon.Points.Count - 1; ++i)
            {
                double x1 = polygon.Points[i].X;
                double y1 = polygon.Points[i].Y;
                double x2 = polygon.Points[i + 1].X;
                double y2 = polygon.Points[i + 1].Y;
                double cross = x1 * y2 - x2 * y1;
                crossSum += cross;
                point.X += (x1 + x2) * cross;
                point.Y += (y1 + y2) * cross;
            }
            // Closing edge from the last vertex back to the first; an empty point list throws
            // here.
            double xLast = polygon.Points[i].X;
            double yLast = polygon.Points[i].Y;
            double xFirst = polygon.Points[0].X;
            double yFirst = polygon.Points[0].Y;
            double closingCross = xLast * yFirst - xFirst * yLast;
            double twiceArea = crossSum + closingCross;
            point.X += (xLast + xFirst) * closingCross;
            point.Y += (yLast + yFirst) * closingCross;
            // area is the signed area, negative for clockwise order; the sign cancels in the
            // division, but a zero-area polygon yields NaN or infinity.
            double area = 0.5 * twiceArea;
            point.X /= 6.0 * area;
            point.Y /= 6.0 * area;
            return point;
        }
    }
}
