/*
 * Gives the straight-line (Euclidean) distance between two integer or two float points; for
 * example, (0,0) to (3,4) gives 5.
 */
using System;
using System.Drawing;

namespace BelraLor.Helpers
{
    public static class GeometryHelper
    {
        public static double Distance(Point a, Point b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static double Distance(PointF a, PointF b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
