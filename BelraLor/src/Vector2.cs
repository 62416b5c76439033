/*
 * Represents a mutable 2D float vector that can stand in for the System.Drawing and System.Windows
 * point and size types. Arithmetic operators and the static Normalize build new instances. The
 * setters and the instance Normalize change the vector in place, so code sharing an instance sees
 * those changes. Conversions to integer types round each component, and equality compares exact
 * float values.
 */
using System;

namespace BelraLor
{
    /// <summary>
    /// Two floats: a point or offset in a view or a curve. A reference type whose instances
    /// change in place through the setters; operators return new vectors.
    /// </summary>
    [Serializable]
    public class Vector2
    {
        /// <summary>
        /// The operators and constructors read these backing fields directly, and both start at
        /// zero.
        /// </summary>
        private float x, y;

        public Vector2()
        {
        }

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2(Vector2 other)
            : this(other.x, other.y)
        {
        }

        public Vector2(System.Drawing.Point point)
            : this(point.X, point.Y)
        {
        }

        public Vector2(System.Drawing.PointF point)
            : this(point.X, point.Y)
        {
        }

        public Vector2(System.Drawing.Size size)
            : this(size.Width, size.Height)
        {
        }

        public Vector2(System.Drawing.SizeF size)
            : this(size.Width, size.Height)
        {
        }

        public static Vector2 Zero
        {
            // Returns a fresh instance on every read, so changing the returned vector never alters
            // later reads of Zero.
            get { return new Vector2(0, 0); }
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return x * x + y * y; }
        }

        public float Dot(Vector2 other)
        {
            return x * other.x + y * other.y;
        }

        public float Distance(Vector2 other)
        {
            // Subtracts to get the offset and takes its length. For example, (1, 1) to (4, 5) is
            // an offset of (3, 4), which gives a distance of 5.
            return (this - other).Length;
        }

        /// <summary>
        /// Scales this vector to length 1; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            float length = Length;
            // A zero vector has length 0, and this guard skips the divide that would turn both
            // components into NaN. For example, (3, 4) has length 5 and becomes (0.6, 0.8).
            if (length > 0)
            {
                x /= length;
                y /= length;
            }
        }

        public static Vector2 Normalize(Vector2 v)
        {
            // Copies first so the argument keeps its length.
            Vector2 result = new Vector2(v);
            result.Normalize();
            return result;
        }

        public Vector2 Clone()
        {
            return new Vector2(this);
        }

        public System.Drawing.Point ToPoint()
        {
            // Math.Round rounds halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
            return new System.Drawing.Point((int)Math.Round(x), (int)Math.Round(y));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 v)
        {
            return new Vector2(-v.x, -v.y);
        }

        public static Vector2 operator *(Vector2 v, float s)
        {
            return new Vector2(v.x * s, v.y * s);
        }

        public static Vector2 operator *(float s, Vector2 v)
        {
            return v * s;
        }

        /// <summary>
        /// Component by component, e.g. a size times (0.5, 1) halves the width.
        /// </summary>
        public static Vector2 operator *(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public static Vector2 operator /(Vector2 v, float s)
        {
            return new Vector2(v.x / s, v.y / s);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            // Two nulls, or the same instance, are equal. A NaN component is never equal to a NaN
            // in another instance.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            // The comparison is exact with no tolerance, so values reached by different rounding
            // paths can compare unequal.
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        // A vector stands for a point or a size of the Windows Forms drawing types, either way.
        public static implicit operator Vector2(System.Windows.Point point)
        {
            // The point's components are doubles and are narrowed to float, which loses precision
            // beyond about seven significant digits.
            return new Vector2((float)point.X, (float)point.Y);
        }

        public static implicit operator Vector2(System.Drawing.Point point)
        {
            return new Vector2(point);
        }

        public static implicit operator Vector2(System.Drawing.PointF point)
        {
            return new Vector2(point);
        }

        public static implicit operator Vector2(System.Drawing.Size size)
        {
            return new Vector2(size);
        }

        public static implicit operator Vector2(System.Drawing.SizeF size)
        {
            return new Vector2(size);
        }

        public static explicit operator System.Windows.Point(Vector2 v)
        {
            return new System.Windows.Point(v.x, v.y);
        }

        public static implicit operator System.Drawing.PointF(Vector2 v)
        {
            return new System.Drawing.PointF(v.x, v.y);
        }

        public static implicit operator System.Drawing.SizeF(Vector2 v)
        {
            return new System.Drawing.SizeF(v.x, v.y);
        }

        /// <summary>
        /// Rounded to whole pixels.
        /// </summary>
        public static implicit operator System.Drawing.Point(Vector2 v)
        {
            return v.ToPoint();
        }

        public static implicit operator System.Drawing.Size(Vector2 v)
        {
            // Rounds the same way as ToPoint, so (2.5, 3.5) gives a size of 2 by 4.
            return new System.Drawing.Size((int)Math.Round(v.x), (int)Math.Round(v.y));
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Vector2);
        }

        public override int GetHashCode()
        {
            // The hash is built from the current components, so a vector changed through X or Y
            // while it is a key in a hash set or dictionary can no longer be found there.
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            // Uses the current culture's number format, so the text may show a comma as the
            // decimal separator.
            return "<" + x + ", " + y + ">";
        }
    }
}
