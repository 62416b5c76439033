using System;

namespace BelraLor.Helpers
{
    /// <summary>
    /// Number and geometry helpers shared by the editors.
    /// </summary>
    public static class MathHelper
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static double Clamp(double value, double min, double max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static bool FloatEqual(float a, float b, float epsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }

        public static bool DoubleEqual(double a, double b, double epsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }

        /// <summary>
        /// The value at t between a (t = 0) and b (t = 1).
        /// </summary>
        public static float Lerp(float t, float a, float b)
        {
            return a + (b - a) * t;
        }

        /// <summary>
        /// x to a whole power, negative powers included.
        /// </summary>
        public static float Pow(float x, int power)
        {
            return (float)Math.Pow(x, power);
        }

        /// <summary>
        /// Number of decimals needed to write the value, at most 6; e.g. 0.25 needs 2.
        /// </summary>
        public static int GetSignificantDigits(float value)
        {
            double absolute = Math.Abs((double)value);
            for (int digits = 0; digits < 6; digits++)
            {
                double scaled = absolute * Math.Pow(10, digits);
                if (Math.Abs(scaled - Math.Round(scaled)) < 1e-4 * Math.Max(1.0, scaled))
                    return digits;
            }
            return 6;
        }

        public static float Deg2Rad(float degrees)
        {
            return degrees * (float)Math.PI / 180.0f;
        }

        public static float Rad2Deg(float radians)
        {
            return radians * 180.0f / (float)Math.PI;
        }

        public static Vector3 Rad2Deg(Vector3 radians)
        {
            return radians * (180.0f / (float)Math.PI);
        }

        public static Vector3 Deg2Rad(Vector3 degrees)
        {
            return degrees * ((float)Math.PI / 180.0f);
        }

        /// <summary>
        /// Point of the cubic bezier curve a, b, c, d at t.
        /// </summary>
        public static Vector2 EvaluateBezier(float t, Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float u = 1.0f - t;
            float wa = u * u * u;
            float wb = 3.0f * u * u * t;
            float wc = 3.0f * u * t * t;
            float wd = t * t * t;
            return new Vector2(wa * a.X + wb * b.X + wc * c.X + wd * d.X,
                               wa * a.Y + wb * b.Y + wc * c.Y + wd * d.Y);
        }

        /// <summary>
        /// Derivative with respect to t of the cubic bezier curve a, b, c, d at t.
        /// </summary>
        public static Vector2 EvaluateBezierDerivative(float t, Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float u = 1.0f - t;
            float wa = 3.0f * u * u;
            float wb = 6.0f * u * t;
            float wc = 3.0f * t * t;
            return new Vector2(wa * (b.X - a.X) + wb * (c.X - b.X) + wc * (d.X - c.X),
                               wa * (b.Y - a.Y) + wb * (c.Y - b.Y) + wc * (d.Y - c.Y));
        }

        /// <summary>
        /// Distance from point to the segment a-b.
        /// </summary>
        public static float DistanceToLine(Vector2 a, Vector2 b, Vector2 point)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            float t = lengthSquared > 0 ? ((point.X - a.X) * dx + (point.Y - a.Y) * dy) / lengthSquared : 0;
            t = Clamp(t, 0.0f, 1.0f);
            float x = a.X + t * dx - point.X;
            float y = a.Y + t * dy - point.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Distance from point to the eased curve between a and b: a bezier whose tangents are
        /// flat at both ends, with control points half way along x.
        /// </summary>
        public static float DistanceToCurve(Vector2 a, Vector2 b, Vector2 point)
        {
            float half = (b.X - a.X) / 2;
            Vector2 c1 = new Vector2(a.X + half, a.Y);
            Vector2 c2 = new Vector2(b.X - half, b.Y);
            const int segments = 32;
            float distance = float.MaxValue;
            Vector2 previous = a;
            for (int i = 1; i <= segments; i++)
            {
                Vector2 next = EvaluateBezier(i / (float)segments, a, c1, c2, b);
                distance = Math.Min(distance, DistanceToLine(previous, next, point));
                previous = next;
            }
            return distance;
        }

        /// <summary>
        /// Moves a point along an axis to where the axis comes closest to a ray, and returns the
        /// move from the point.
        /// </summary>
        public static Vector3 TranslateOnAxis(Vector3 start, Vector3 axis, Vector3 rayOrigin, Vector3 rayDirection)
        {
            Vector3 w = start - rayOrigin;
            float a = axis.Dot(axis);
            float b = axis.Dot(rayDirection);
            float c = rayDirection.Dot(rayDirection);
            float d = axis.Dot(w);
            float e = rayDirection.Dot(w);
            float denominator = a * c - b * b;
            if (Math.Abs(denominator) < 1e-6f)
                return Vector3.Zero;
            float s = (b * e - c * d) / denominator;
            return axis * s;
        }

        /// <summary>
        /// Where a ray meets the plane through a point, as a move from that point; zero when the
        /// ray runs along the plane.
        /// </summary>
        public static Vector3 TranslateOnPlane(Vector3 start, Vector3 normal, Vector3 rayOrigin, Vector3 rayDirection)
        {
            float denominator = normal.Dot(rayDirection);
            if (Math.Abs(denominator) < 1e-6f)
                return Vector3.Zero;
            float t = normal.Dot(start - rayOrigin) / denominator;
            return rayOrigin + rayDirection * t - start;
        }
    }
}
