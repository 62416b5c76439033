/*
 * A mutable four-component float vector with two styles of arithmetic: static methods and
 * operators build and return a new Vector4, while the instance methods (Set, Add, Sub, Scale,
 * Clamp, Negate, Normalize and others) overwrite this object's fields in place. Because instances
 * are shared by reference, any holder of the same object sees an in-place change, and Clone or the
 * copy constructor is the way to get an independent copy. ToVector3 converts to the
 * three-component type by dividing through by W when W is non-zero.
 */
using System;
using BelraLor;

namespace AlnoTix
{
    public class Vector4
    {
        /// <summary>
        /// Component storage; every member reads or writes these four fields directly.
        /// </summary>
        float x, y, z, w;

        public static Vector4 Zero
        {
            get
            {
                // A fresh instance is built on each access, so a caller that mutates the returned
                // vector does not change what later callers of Zero receive.
                Vector4 t = new Vector4(0, 0, 0, 0);
                return t;
            }
        }

        public float X
        {
            get
            {
                return this.x;
            }

            set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }

            set
            {
                this.y = value;
            }
        }

        public float Z
        {
            get
            {
                return this.z;
            }

            set
            {
                this.z = value;
            }
        }

        public float W
        {
            get
            {
                return this.w;
            }

            set
            {
                this.w = value;
            }
        }

        public float Length
        {
            get
            {
                // Euclidean norm over all four components, with W counted like the others; the
                // double from Math.Sqrt is narrowed back to float.
                return (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            }
        }

        public float LengthSquared
        {
            get
            {
                // Skips the square root, so it is cheaper when only comparing magnitudes.
                return x * x + y * y + z * z + w * w;
            }
        }

        public bool IsZero
        {
            get
            {
                // Exact comparison with no tolerance, so a component of 1e-30f makes this false.
                return ((x == 0) && (y == 0) && (z == 0) && (w == 0));
            }
        }

        public int Dimension
        {
            get
            {
                return 4;
            }
        }


        public Vector4(Vector4 t)
        {
            this.x = t.x;
            this.y = t.y;
            this.z = t.z;
            this.w = t.w;
        }

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Builds the difference b - a, the vector pointing from a to b; for example a=(1,1,1,1)
        /// and b=(3,2,1,0) give (2,1,0,-1).
        /// </summary>
        public Vector4(Vector4 a, Vector4 b)
        {
            this.x = b.x - a.x;
            this.y = b.y - a.y;
            this.z = b.z - a.z;
            this.w = b.w - a.w;
        }

        public Vector4() { }

        public void Set(Vector4 t)
        {
            this.x = t.x;
            this.y = t.y;
            this.z = t.z;
            this.w = t.w;
        }

        public void Set(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public void Add(float xa, float ya, float za, float wa)
        {
            this.x = x + xa;
            this.y = y + ya;
            this.z = z + za;
            this.w = w + wa;
        }

        public void Add(Vector4 t)
        {
            this.x = x + t.x;
            this.y = y + t.y;
            this.z = z + t.z;
            this.w = w + t.w;
        }

        public void Sub(float xa, float ya, float za, float wa)
        {
            this.x = x - xa;
            this.y = y - ya;
            this.z = z - za;
            this.w = w - wa;
        }

        public void Sub(Vector4 t)
        {
            this.x = x - t.x;
            this.y = y - t.y;
            this.z = z - t.z;
            this.w = w - t.w;
        }

        public void Clamp(float min, float max)
        {
            // The max test runs first and the min test only in the else branch; with min=0 and
            // max=1, x=1.5 becomes 1 and x=-2 becomes 0.
            if (this.x > max) this.x = max;
            else
                if (this.x < min) this.x = min;

            if (this.y > max) this.y = max;
            else
                if (this.y < min) this.y = min;


            if (this.z > max) this.z = max;
            else
                if (this.z < min) this.z = min;

            if (this.w > max) this.w = max;
            else
                if (this.w < min) this.w = min;

        }

        /// <summary>
        /// One-sided clamp that raises each component below min and leaves larger ones untouched.
        /// </summary>
        public void ClampMin(float min)
        {
            if (this.x < min) this.x = min;
            if (this.y < min) this.y = min;
            if (this.z < min) this.z = min;
            if (this.w < min) this.w = min;
        }

        public void ClampMax(float max)
        {
            if (this.x > max) this.x = max;
            if (this.y > max) this.y = max;
            if (this.z > max) this.z = max;
            if (this.w > max) this.w = max;
        }

        public void ScaleAdd(float s1, Vector4 t1, float s2, Vector4 t2)
        {
            this.x = s1 * t1.x + s2 * t2.x;
            this.y = s1 * t1.y + s2 * t2.y;
            this.z = s1 * t1.z + s2 * t2.z;
            this.w = s1 * t1.w + s2 * t2.w;
        }

        public void ScaleAdd(float s, Vector4 t)
        {
            // Scales this vector first and then adds t; with this=(1,2,3,4), s=2 and t=(1,1,1,1)
            // the result is (3,5,7,9).
            this.x = s * this.x + t.x; ;
            this.y = s * this.y + t.y; ;
            this.z = s * this.z + t.z; ;
            this.w = s * this.w + t.w; ;
        }

        public void ScaleAdd(float s, Vector4 t1, Vector4 t2)
        {
            // The scale applies to t1, giving s*t1 + t2; AddScale with the same arguments applies
            // it to t2 instead.
            this.x = s * t1.x + t2.x;
            this.y = s * t1.y + t2.y;
            this.z = s * t1.z + t2.z;
            this.w = s * t1.w + t2.w;
        }

        public void AddScale(float s, Vector4 t)
        {
            // Unlike ScaleAdd(s, t), the scale falls on t and this is kept at weight one: this +
            // s*t.
            this.x = (float)(this.x + s * t.x);
            this.y = (float)(this.y + s * t.y);
            this.z = (float)(this.z + s * t.z);
            this.w = (float)(this.w + s * t.w);
        }

        public void AddScale(float s, Vector4 t1, Vector4 t2)
        {
            // The scale falls on t2, giving t1 + s*t2, the mirror of ScaleAdd(s, t1, t2).
            this.x = s * t2.x + t1.x;
            this.y = s * t2.y + t1.y;
            this.z = s * t2.z + t1.z;
            this.w = s * t2.w + t1.w;
        }

        public static Vector4 operator -(Vector4 a, Vector4 b)
        {
            Vector4 t = new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
            return t;
        }

        public static Vector4 operator -(Vector4 v)
        {
            Vector4 t = new Vector4(-v.x, -v.y, -v.z, -v.w);
            return t;
        }

        public static Vector4 operator +(Vector4 a, Vector4 b)
        {
            Vector4 t = new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
            return t;
        }

        public static Vector4 operator *(Vector4 v, float s)
        {
            Vector4 t = new Vector4(s * v.x, s * v.y, s * v.z, s * v.w);
            return t;
        }

        public static Vector4 operator *(float s, Vector4 v)
        {
            Vector4 t = new Vector4(s * v.x, s * v.y, s * v.z, s * v.w);
            return t;
        }

        public static bool operator ==(Vector4 a, Vector4 b)
        {
            // Component-wise exact float equality: a NaN component makes a vector unequal even to
            // itself, and 0 and -0 compare equal.
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        public static bool operator !=(Vector4 a, Vector4 b)
        {
            // Negation of the same four-way test used by ==, so the two operators always give
            // opposite answers.
            return !(a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w);
        }

        /// <summary>
        /// An object of another type fails the cast and yields false; a null argument also yields
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                if (obj == null) return false;
                // The cast throws InvalidCastException for a non-Vector4 object, which the catch
                // turns into false.
                return this == (Vector4)obj;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }


        public void Negate()
        {
            this.x = -x;
            this.y = -y;
            this.z = -z;
            this.w = -w;
        }

        /// <summary>
        /// Static form returns a new vector and leaves t unchanged, unlike the instance Scale
        /// below.
        /// </summary>
        public static Vector4 Scale(Vector4 t, float f)
        {
            Vector4 result = new Vector4(f * t.x, f * t.y, f * t.z, f * t.w);
            return result;
        }

        public void Scale(float s)
        {
            this.x = this.x * s;
            this.y = this.y * s;
            this.z = this.z * s;
            this.w = this.w * s;
        }

        public static Vector4 Absolute(Vector4 t)
        {
            Vector4 u = new Vector4(Math.Abs(t.x), Math.Abs(t.y), Math.Abs(t.z), Math.Abs(t.w));
            return u;
        }

        public void Absolute()
        {
            this.x = Math.Abs(x);
            this.y = Math.Abs(y);
            this.z = Math.Abs(z);
            this.w = Math.Abs(w);
        }

        public override string ToString()
        {
            // Each float goes through its default string conversion, so the number format follows
            // the current culture; for example (1,2,3,4) renders as "<1, 2, 3, 4>".
            string output = "<" + x + ", " + y + ", " + z + ", " + w + ">";
            return output;
        }

        public Vector4 Clone()
        {
            Vector4 v = new Vector4(this);
            return v;
        }

        public float Distance(Vector4 b)
        {
            // Same as the length of the difference vector, but computed inline without allocating
            // one.
            float distance =(float) Math.Sqrt(((x - b.x) * (x - b.x)) + ((y - b.y) * (y - b.y)) + ((z - b.z) * (z - b.z)) + ((w - b.w) * (w - b.w)));
            return distance;
        }

        public float DistanceSquared(Vector4 b)
        {
            float distance = ((x - b.x) * (x - b.x)) + ((y - b.y) * (y - b.y)) + ((z - b.z) * (z - b.z)) + ((w - b.w) * (w - b.w));
            return distance;
        }

        public float Dot(Vector4 v)
        {
            // Sum of component products over all four components; v.Dot(v) equals LengthSquared.
            float result = x * v.x + y * v.y + z * v.z + w * v.w;
            return result;
        }

        public static Vector4 Normalize(Vector4 v)
        {
            // v.Length is evaluated four times but v is not modified in between, so every
            // component is divided by the same norm; a zero vector gives NaN components, since 0/0
            // is NaN in float.
            Vector4 vNormal = new Vector4(v.x / v.Length, v.y / v.Length, v.z / v.Length, v.w / v.Length);
            return vNormal;
        }

        public void Normalize()
        {
            // All four quotients are computed before any field is written because Length reads the
            // current fields; assigning x first would change the Length used for y, z and w.
            float vX = x / Length;
            float vY = y / Length;
            float vZ = z / Length;
            float vW = w / Length;
            this.x = vX;
            this.y = vY;
            this.z = vZ;
            this.w = vW;
        }

        public Vector3 ToVector3()
        {
            Vector3 result;
            result = null;
            // Homogeneous divide: (2,4,6,2) maps to (1,2,3).
            if (w != 0)
            {
                result = new Vector3();
                result.X = x / w;
                result.Y = y / w;
                result.Z = z / w;
                return result;
            }
            else
                return new Vector3(this.x, this.y, this.z);
        }

        public static Vector4 CombineLinear(float a, Vector4 x, Vector4 y)
        {
            // Returns a*x + y as a new vector; the parameter names x and y here hide the fields,
            // so x.x is the argument's component.
            return new Vector4(a * x.x + y.x, a * x.y + y.y, a * x.z + y.z, a * x.w + y.w);

        }
        public static Vector4 CombineLinear(Vector4 x, float b, Vector4 y)
        {
            // Returns x + b*y, with the scale on the second vector.
            return new Vector4(x.x + b * y.x, x.y + b * y.y, x.z + b * y.z, x.w + b * y.w);

        }

        public static Vector4 CombineLinear(Vector4 x, float b, Vector4 y, float c, Vector4 z)
        {
            // Returns x + b*y + c*z, with the first vector at weight one; for x=(1,0,0,0), b=2,
            // y=(0,1,0,0), c=3 and z=(0,0,1,0) the result is (1,2,3,0).
            return new Vector4(x.x + b * y.x + c * z.x, x.y + b * y.y + c * z.y, x.z + b * y.z + c * z.z, x.w + b * y.w + c * z.w);
        }

        public static Vector4 CombineLinear(float a, Vector4 x, float b, Vector4 y, float c, Vector4 z)
        {
            // Fully weighted three-term combination a*x + b*y + c*z, for example a blend of three
            // vectors when the weights sum to one.
            return new Vector4(a * x.x + b * y.x + c * z.x, a * x.y + b * y.y + c * z.y, a * x.z + b * y.z + c * z.z, a * x.w + b * y.w + c * z.w);
        }
    }

}
