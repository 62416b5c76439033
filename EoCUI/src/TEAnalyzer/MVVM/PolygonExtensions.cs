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
        public static Point GetCentroid(this Polygon obj)
        {
            Point point = new Point(0.0, 0.0);
            double num1 = 0.0;
            int index2;
            // Sums cross products of consecutive vertex pairs; the loop leaves index2 on the last
            // vertex for the closing edge.
            for (index2 = 0; index2 < obj.Points.Count - 1; ++index2)
            {
                double x3 = obj.Points[index2].X;
                double y3 = obj.Points[index2].Y;
                double x4 = obj.Points[index2 + 1].X;
                double y4 = obj.Points[index2 + 1].Y;
                double num3 = x3 * y4 - x4 * y3;
                num1 += num3;
                point.X += (x3 + x4) * num3;
                point.Y += (y3 + y4) * num3;
            }
            // Closing edge from the last vertex back to the first; an empty point list throws
            // here.
            double x5 = obj.Points[index2].X;
            double y5 = obj.Points[index2].Y;
            double x6 = obj.Points[0].X;
            double y6 = obj.Points[0].Y;
            double num4 = x5 * y6 - x6 * y5;
            double num5 = num1 + num4;
            point.X += (x5 + x6) * num4;
            point.Y += (y5 + y6) * num4;
            // num6 is the signed area, negative for clockwise order; the sign cancels in the
            // division, but a zero-area polygon yields NaN or infinity.
            double num6 = 0.5 * num5;
            point.X /= 6.0 * num6;
            point.Y /= 6.0 * num6;
            return point;
        }
    }
}
