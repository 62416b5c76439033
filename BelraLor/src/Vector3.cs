/*
 * Represents a mutable 3D float vector whose X, Y and Z are inherited from Triplet. Every in-place
 * change (Set, Add, Sub, Scale, Negate, Normalize) ends in Set(x, y, z). Operators, Cross and the
 * static Normalize return new instances and leave their inputs alone. Parse and
 * ToString(NumberFormatInfo) form a text round trip, while the plain ToString gives a display
 * form.
 */
using System;
using System.Globalization;

namespace BelraLor
{
    /// <summary>
    /// Three floats: a position, direction, size or angles. A reference type whose instances
    /// change in place through Set/Add/Scale; operators and static methods return new vectors.
    /// </summary>
    public class Vector3 : Triplet
    {
        public Vector3()
        {
        }

        /// <summary>
        /// Fills all three components with one value, so new Vector3(2) is (2, 2, 2).
        /// </summary>
        public Vector3(float value)
            : this(value, value, value)
        {
        }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(Vector3 other)
            : this(other.X, other.Y, other.Z)
        {
        }

        /// <summary>
        /// A new zero vector on every read.
        /// </summary>
        public static Vector3 Zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        /// <summary>
        /// Like Zero, each axis property builds a new vector on every read, so callers may change
        /// the result freely.
        /// </summary>
        public static Vector3 XAxis
        {
            get { return new Vector3(1, 0, 0); }
        }

        public static Vector3 YAxis
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 ZAxis
        {
            get { return new Vector3(0, 0, 1); }
        }

        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return X * X + Y * Y + Z * Z; }
        }

        public bool IsZero
        {
            // The test is exact, so a tiny nonzero component such as 1e-9 counts as nonzero.
            get { return X == 0 && Y == 0 && Z == 0; }
        }

        /// <summary>
        /// False when a component is not a number or infinite.
        /// </summary>
        public bool IsValid
        {
            get { return IsFinite(X) && IsFinite(Y) && IsFinite(Z); }
        }

        private static bool IsFinite(float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value);
        }

        public void Set(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Set(Vector3 other)
        {
            Set(other.X, other.Y, other.Z);
        }

        public void Add(Vector3 other)
        {
            // All the current components are read before Set writes any of them, so v.Add(v)
            // doubles v.
            Set(X + other.X, Y + other.Y, Z + other.Z);
        }

        public void Add(float x, float y, float z)
        {
            Set(X + x, Y + y, Z + z);
        }

        public void Sub(Vector3 other)
        {
            Set(X - other.X, Y - other.Y, Z - other.Z);
        }

        public void Scale(float s)
        {
            Set(X * s, Y * s, Z * s);
        }

        public void Negate()
        {
            Set(-X, -Y, -Z);
        }

        public Vector3 Clone()
        {
            return new Vector3(this);
        }

        public float Dot(Vector3 other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        public Vector3 Cross(Vector3 other)
        {
            // For example, XAxis crossed with YAxis gives (0*0 - 0*1, 0*0 - 1*0, 1*1 - 0*0) = (0,
            // 0, 1).
            return new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        /// <summary>
        /// The cross product scaled to length 1.
        /// </summary>
        public Vector3 UnitCross(Vector3 other)
        {
            // Parallel or zero inputs give a zero cross product, and Normalize leaves that at
            // zero. The result is then zero instead of unit length.
            return Normalize(Cross(other));
        }

        public float Distance(Vector3 other)
        {
            return (this - other).Length;
        }

        /// <summary>
        /// Scales this vector to length 1; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            float length = Length;
            // Skipping length 0 avoids 1/0 = infinity, which would make the components NaN. For
            // example, (0, 3, 4) has length 5 and scales by 0.2 to (0, 0.6, 0.8).
            if (length > 0)
                Scale(1.0f / length);
        }

        public static Vector3 Normalize(Vector3 v)
        {
            Vector3 result = v.Clone();
            result.Normalize();
            return result;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator -(Vector3 v)
        {
            return new Vector3(-v.X, -v.Y, -v.Z);
        }

        public static Vector3 operator *(Vector3 v, float s)
        {
            return new Vector3(v.X * s, v.Y * s, v.Z * s);
        }

        public static Vector3 operator *(float s, Vector3 v)
        {
            return v * s;
        }

        /// <summary>
        /// Remainder of each component, e.g. for snapping a position to a grid.
        /// </summary>
        public static Vector3 operator %(Vector3 v, float s)
        {
            // The float remainder keeps the sign of the left operand, so (7.5, -7.5, 4) % 2 gives
            // (1.5, -1.5, 0).
            return new Vector3(v.X % s, v.Y % s, v.Z % s);
        }

        public static Vector3 operator /(Vector3 v, float s)
        {
            // Dividing by 0 yields infinities or NaN, which IsValid reports as false.
            return new Vector3(v.X / s, v.Y / s, v.Z / s);
        }

        /// <summary>
        /// Exact comparison of the components; two nulls are equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Vector3);
        }

        public override int GetHashCode()
        {
            // The hash is built from the current components, so a vector changed while it is a key
            // in a hash set or dictionary can no longer be found there.
            return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
        }

        /// <summary>
        /// Reads three comma-separated numbers such as 1.5,0,-2, as <see cref="ToString(NumberFormatInfo)"/>
        /// writes them; null, empty or a wrong count gives zero, while an unparsable number throws.
        /// </summary>
        public static Vector3 Parse(string text, NumberFormatInfo numberFormatInfo)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Every comma splits, so the format's decimal separator must not be a comma. With
                // such a format, 1,5,0,-2 gives four words and therefore Zero.
                var words = text.Split(',');
                if (words.Length == 3)
                {
                    // For example, 1.5,0,-2 with NumberFormatInfo.InvariantInfo gives (1.5, 0,
                    // -2). float.Parse throws FormatException for a word such as abc.
                    return new Vector3(float.Parse(words[0], numberFormatInfo),
                                       float.Parse(words[1], numberFormatInfo),
                                       float.Parse(words[2], numberFormatInfo));
                }
            }
            return Zero;
        }

        public string ToString(NumberFormatInfo numberFormatInfo)
        {
            // Writes no spaces between the numbers, giving the comma-separated form that Parse
            // splits when the same number format is used.
            return X.ToString(numberFormatInfo) + "," + Y.ToString(numberFormatInfo) + "," + Z.ToString(numberFormatInfo);
        }

        public override string ToString()
        {
            return "<" + X + ", " + Y + ", " + Z + ">";
        }
    }
}
