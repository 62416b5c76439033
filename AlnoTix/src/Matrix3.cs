/*
 * Holds a 3x3 float matrix that acts on column vectors, and gives it the arithmetic, element
 * access, inversion and rotation helpers that Transform builds on. Matrix products all go through
 * Mul(m1, m2): the operator and Mul(m) reuse it, and it detects when the target is also an
 * operand. Rotation builds axis-angle matrices and FromEulerAnglesXYZ chains three of them.
 * ToEulerAnglesXYZ reads the angles back out of the same element positions, so those methods must
 * keep matching conventions. Invert divides the adjugate by the value Determinant returns.
 */
using System;
using BelraLor;
namespace AlnoTix
{
 /// <summary>
 /// Row-major 3x3 matrix of floats. Every arithmetic step widens to double and rounds back to float
 /// once per element, so results can differ in the last bit from plain float arithmetic. Instance
 /// methods mutate this object in place; static methods and operators return new instances.
 /// </summary>
 public  class Matrix3
    {
        /// <summary>
        /// Field digits give row then column, so m12 sits in row 1, column 2. The nine-float
        /// constructor fills the fields in this same row-major order.
        /// </summary>
        private float m00;
        private float m01;
        private float m02;
        private float m10;
        private float m11;
        private float m12;
        private float m20;
        private float m21;
        private float m22;
        /// <summary>
        /// Sets this to m1 * m2 (row of m1 times column of m2). Either argument may be this object
        /// itself.
        /// </summary>
        public void Mul(Matrix3 m1, Matrix3 m2)
        {
            // When this aliases an operand, results go to locals first. Writing m00 directly would
            // corrupt the inputs still needed for the later eight elements.
            if (((object)this) == m1 || ((object)this) == m2)
            {
                float r22;
                float r21;
                float r20;
                float r12;
                float r11;
                float r10;
                float r02;
                float r01;
                // Element (i,j) is row i of m1 dotted with column j of m2, summed in double and
                // rounded once. For example, row (1,2,0) and column (1,3,0) give 1*1 + 2*3 + 0*0 =
                // 7.
                float r00 = (float)(((double)m1.m00)*((double)m2.m00)+((double)m1.m01)*((double)m2.m10)+((double)m1.m02)*((double)m2.m20));
                r01 = (float)(((double)m1.m00)*((double)m2.m01)+((double)m1.m01)*((double)m2.m11)+((double)m1.m02)*((double)m2.m21));
                r02 = (float)(((double)m1.m00)*((double)m2.m02)+((double)m1.m01)*((double)m2.m12)+((double)m1.m02)*((double)m2.m22));
                r10 = (float)(((double)m1.m10)*((double)m2.m00)+((double)m1.m11)*((double)m2.m10)+((double)m1.m12)*((double)m2.m20));
                r11 = (float)(((double)m1.m10)*((double)m2.m01)+((double)m1.m11)*((double)m2.m11)+((double)m1.m12)*((double)m2.m21));
                r12 = (float)(((double)m1.m10)*((double)m2.m02)+((double)m1.m11)*((double)m2.m12)+((double)m1.m12)*((double)m2.m22));
                r20 = (float)(((double)m1.m20)*((double)m2.m00)+((double)m1.m21)*((double)m2.m10)+((double)m1.m22)*((double)m2.m20));
                r21 = (float)(((double)m1.m20)*((double)m2.m01)+((double)m1.m21)*((double)m2.m11)+((double)m1.m22)*((double)m2.m21));
                r22 = (float)(((double)m1.m20)*((double)m2.m02)+((double)m1.m21)*((double)m2.m12)+((double)m1.m22)*((double)m2.m22));
                // Every read of m1 and m2 is finished before this first field write, which is what
                // makes Mul(this, m) and Mul(m, this) correct.
                m00 = r00;
                m01 = r01;
                m02 = r02;
                m10 = r10;
                m11 = r11;
                m12 = r12;
                m20 = r20;
                m21 = r21;
                m22 = r22;
            }
            else
            {
                // Neither operand is this here, so each element can be written straight into its
                // field. m1 and m2 may still be the same other object, which works because that
                // object is only read.
                m00 = (float)(((double)m1.m00)*((double)m2.m00)+((double)m1.m01)*((double)m2.m10)+((double)m1.m02)*((double)m2.m20));
                m01 = (float)(((double)m1.m00)*((double)m2.m01)+((double)m1.m01)*((double)m2.m11)+((double)m1.m02)*((double)m2.m21));
                m02 = (float)(((double)m1.m00)*((double)m2.m02)+((double)m1.m01)*((double)m2.m12)+((double)m1.m02)*((double)m2.m22));
                m10 = (float)(((double)m1.m10)*((double)m2.m00)+((double)m1.m11)*((double)m2.m10)+((double)m1.m12)*((double)m2.m20));
                m11 = (float)(((double)m1.m10)*((double)m2.m01)+((double)m1.m11)*((double)m2.m11)+((double)m1.m12)*((double)m2.m21));
                m12 = (float)(((double)m1.m10)*((double)m2.m02)+((double)m1.m11)*((double)m2.m12)+((double)m1.m12)*((double)m2.m22));
                m20 = (float)(((double)m1.m20)*((double)m2.m00)+((double)m1.m21)*((double)m2.m10)+((double)m1.m22)*((double)m2.m20));
                m21 = (float)(((double)m1.m20)*((double)m2.m01)+((double)m1.m21)*((double)m2.m11)+((double)m1.m22)*((double)m2.m21));
                m22 = (float)(((double)m1.m20)*((double)m2.m02)+((double)m1.m21)*((double)m2.m12)+((double)m1.m22)*((double)m2.m22));
            }
        }
		/// <summary>
		/// Right-multiplies in place: this = this * m, using the aliasing-safe path.
		/// </summary>
		public void Mul(Matrix3 m)
        {
            // Passing this as m1 always selects the locals branch of Mul(m1, m2). The order is
            // this times m, not m times this.
            this.Mul(this,m);
        }
		/// <summary>
		/// Sets this to s times m; safe when m is this, because each element reads only its own
		/// source.
		/// </summary>
		public void Mul(float s,Matrix3 m)
        {
            m00 = (float)(((double)m.m00)*((double)s));
            m01 = (float)(((double)m.m01)*((double)s));
            m02 = (float)(((double)m.m02)*((double)s));
            m10 = (float)(((double)m.m10)*((double)s));
            m11 = (float)(((double)m.m11)*((double)s));
            m12 = (float)(((double)m.m12)*((double)s));
            m20 = (float)(((double)m.m20)*((double)s));
            m21 = (float)(((double)m.m21)*((double)s));
            m22 = (float)(((double)m.m22)*((double)s));
        }
		/// <summary>
		/// Scales every element of this in place. For example, s = 0 yields the zero matrix and s =
		/// -1 flips every sign like Negate.
		/// </summary>
		public void Mul(float s)
        {
            m00 = (float)(((double)m00)*((double)s));
            m01 = (float)(((double)m01)*((double)s));
            m02 = (float)(((double)m02)*((double)s));
            m10 = (float)(((double)m10)*((double)s));
            m11 = (float)(((double)m11)*((double)s));
            m12 = (float)(((double)m12)*((double)s));
            m20 = (float)(((double)m20)*((double)s));
            m21 = (float)(((double)m21)*((double)s));
            m22 = (float)(((double)m22)*((double)s));
        }
		/// <summary>
		/// Returns a new vector M * v treating v as a column; v is not modified. Element i is the
		/// dot product of row i with v, so for the identity matrix the result equals v.
		/// </summary>
		public Vector3 Mul(Vector3 v)
        {
            float[] sums = null;
            Vector3 row = null;
            // Unlike Mul(Matrix3, Matrix3), each sum is rounded back to float after every term,
            // three roundings per element instead of one, so results can differ slightly from a
            // single double dot product.
            sums = new float[] {(float)(0), (float)(0), (float)(0)};
            // One scratch vector is reused by GetRow for all three rows.
            row = new Vector3();
            int i = 0;
            while(i < 3)
            {
                // GetRow cannot throw here because i stays in 0..2. Each pass overwrites the
                // scratch vector with the next row.
                GetRow(i,row);
                // A null v throws NullReferenceException here, on the first pass.
                sums[i] = (float)((double)sums[i]+((double)v.X)*((double)row.X));
                sums[i] = (float)((double)sums[i]+((double)v.Y)*((double)row.Y));
                sums[i] = (float)((double)sums[i]+((double)v.Z)*((double)row.Z));
                ++i;
            }
            return new Vector3(sums[0],sums[1],sums[2]);
        }
		/// <summary>
		/// Static form of the instance product. A null m throws before v is read.
		/// </summary>
		public static Vector3 Mul(Matrix3 m,Vector3 v)
        {
            Vector3 result = m.Mul(v);
            return result;
        }
		/// <summary>
		/// Swaps the three mirrored off-diagonal pairs in place and leaves the diagonal alone. One
		/// temp suffices because each swap touches only two fields.
		/// </summary>
		public void Transpose()
        {
            float temp = this.m10;
            this.m10 = this.m01;
            this.m01 = temp;
            temp = this.m20;
            this.m20 = this.m02;
            this.m02 = temp;
            temp = this.m21;
            this.m21 = this.m12;
            this.m12 = temp;
        }
		/// <summary>
		/// Returns a new transposed matrix and leaves m untouched, unlike the instance Transpose.
		/// </summary>
		public static Matrix3 Transpose(Matrix3 m)
        {
            // Columns of m become the constructor's rows: the first three arguments are m's column
            // 0, so result.m01 equals m.m10.
            Matrix3 result = new Matrix3(m.m00,m.m10,m.m20,m.m01,m.m11,m.m21,m.m02,m.m12,m.m22);
            return result;
        }
     
		/// <summary>
		/// Each read builds a fresh instance, so callers may mutate the result without affecting
		/// other users.
		/// </summary>
		public static Matrix3 Identity{
			get
			{
				Matrix3 identity = new Matrix3(1.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, 0.0f, 1.0f);
				return identity;
			}
		}
		/// <summary>
		/// Copies the nine float values, so the new matrix shares no state with mat, and later
		/// in-place changes to either leave the other alone.
		/// </summary>
		public Matrix3(Matrix3 mat)
        {
            this.m00 = mat.m00;
            this.m01 = mat.m01;
            this.m02 = mat.m02;
            this.m10 = mat.m10;
            this.m11 = mat.m11;
            this.m12 = mat.m12;
            this.m20 = mat.m20;
            this.m21 = mat.m21;
            this.m22 = mat.m22;
        }
        /// <summary>
        /// Arguments are taken row by row, with mv00, mv01 and mv02 forming row 0. So new
        /// Matrix3(1,2,3, 0,1,0, 0,0,1) has 2 at row 0, column 1.
        /// </summary>
        public Matrix3(float mv00,float mv01,float mv02,float mv10,float mv11,float mv12,float mv20,float mv21,float mv22)
        {
            this.m00 = mv00;
            this.m01 = mv01;
            this.m02 = mv02;
            this.m10 = mv10;
            this.m11 = mv11;
            this.m12 = mv12;
            this.m20 = mv20;
            this.m21 = mv21;
            this.m22 = mv22;
        }
        /// <summary>
        /// All nine elements start at 0, giving a zero matrix rather than the identity.
        /// </summary>
        public Matrix3()
        {
        }
		/// <summary>
		/// Resets in place to the same all-zero state that the parameterless constructor produces.
		/// </summary>
		public void SetZero()
        {
            this.m00 = (float)(0.0f);
            this.m01 = (float)(0.0f);
            this.m02 = (float)(0.0f);
            this.m10 = (float)(0.0f);
            this.m11 = (float)(0.0f);
            this.m12 = (float)(0.0f);
            this.m20 = (float)(0.0f);
            this.m21 = (float)(0.0f);
            this.m22 = (float)(0.0f);
        }
		/// <summary>
		/// Copies values, not the reference, so this stays independent of m afterwards. Set(this)
		/// changes nothing.
		/// </summary>
		public void Set(Matrix3 m)
        {
            this.m00 = m.m00;
            this.m01 = m.m01;
            this.m02 = m.m02;
            this.m10 = m.m10;
            this.m11 = m.m11;
            this.m12 = m.m12;
            this.m20 = m.m20;
            this.m21 = m.m21;
            this.m22 = m.m22;
        }
		/// <summary>
		/// Gives the same values as the Identity property, but written into this object without
		/// allocating.
		/// </summary>
		public void SetIdentity()
        {
            this.m00 = (float)(1.0f);
            this.m01 = (float)(0.0f);
            this.m02 = (float)(0.0f);
            this.m10 = (float)(0.0f);
            this.m11 = (float)(1.0f);
            this.m12 = (float)(0.0f);
            this.m20 = (float)(0.0f);
            this.m21 = (float)(0.0f);
            this.m22 = (float)(1.0f);
        }
		/// <summary>
		/// Row and column must each be 0..2; otherwise ArgumentOutOfRangeException names the bad
		/// argument.
		/// </summary>
		public void SetElement(int row,int column,float value)
        {
            // The row is checked before the column, so SetElement(3, 5, v) reports row. Any throw
            // comes before a field is written, so a bad index leaves the matrix unchanged.
            switch(row)
            {
                case 0:
                    switch(column)
                    {
                        case 0:
                            this.m00 = (float)(value);
                            break;
                        case 1:
                            this.m01 = (float)(value);
                            break;
                        case 2:
                            this.m02 = (float)(value);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                case 1:
                    switch(column)
                    {
                        case 0:
                            this.m10 = (float)(value);
                            break;
                        case 1:
                            this.m11 = (float)(value);
                            break;
                        case 2:
                            this.m12 = (float)(value);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                case 2:
                    switch(column)
                    {
                        case 0:
                            this.m20 = (float)(value);
                            break;
                        case 1:
                            this.m21 = (float)(value);
                            break;
                        case 2:
                            this.m22 = (float)(value);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
		}
		public float GetElement(int row,int column)
        {
            float result;
            // Index checks follow the same row-then-column order as SetElement. Each valid pair
            // reads exactly the field that SetElement writes for that pair.
            switch(row)
            {
                case 0:
                    switch(column)
                    {
                        case 0:
                            result = (float)(this.m00);
                            break;
                        case 1:
                            result = (float)(this.m01);
                            break;
                        case 2:
                            result = (float)(this.m02);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                case 1:
                    switch(column)
                    {
                        case 0:
                            result = (float)(this.m10);
                            break;
                        case 1:
                            result = (float)(this.m11);
                            break;
                        case 2:
                            result = (float)(this.m12);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                case 2:
                    switch(column)
                    {
                        case 0:
                            result = (float)(this.m20);
                            break;
                        case 1:
                            result = (float)(this.m21);
                            break;
                        case 2:
                            result = (float)(this.m22);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("column");
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
            return result;
		}
		/// <summary>
		/// Copies row values into the caller's vector instead of allocating a new one. Row must be
		/// 0..2.
		/// </summary>
		public void GetRow(int row,Vector3 v)
        {
            // For an out-of-range row the exception comes before v is touched, so v keeps its old
            // values. A null v with a valid row throws NullReferenceException instead.
            if(row == 0)
            {
                v.X = (float)(this.m00);
                v.Y = (float)(this.m01);
                v.Z = (float)(this.m02);
            }
            else
            {
                if(row == 1)
                {
                    v.X = (float)(this.m10);
                    v.Y = (float)(this.m11);
                    v.Z = (float)(this.m12);
                }
                else
                {
                    if(row == 2)
                    {
                        v.X = (float)(this.m20);
                        v.Y = (float)(this.m21);
                        v.Z = (float)(this.m22);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("row");
                    }
                }
            }
        }
		/// <summary>
		/// Writes the column into the caller's vector. Column must be 0..2.
		/// </summary>
		public void GetColumn(int column,Vector3 v)
        {
            // Column j equals Mul(Vector3) applied to the j-th unit vector, so column 0 holds the
            // image of (1, 0, 0). An out-of-range column throws before v is written.
            if(column == 0)
            {
                v.X = (float)(this.m00);
                v.Y = (float)(this.m10);
                v.Z = (float)(this.m20);
            }
            else
            {
                if(column == 1)
                {
                    v.X = (float)(this.m01);
                    v.Y = (float)(this.m11);
                    v.Z = (float)(this.m21);
                }
                else
                {
                    if(column == 2)
                    {
                        v.X = (float)(this.m02);
                        v.Y = (float)(this.m12);
                        v.Z = (float)(this.m22);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("column");
                    }
                }
            }
        }
		/// <summary>
		/// Inverse of GetRow for the same index. v is only read, so the caller may reuse it
		/// afterwards.
		/// </summary>
		public void SetRow(int row,Vector3 v)
        {
            switch(row)
            {
                case 0:
                    this.m00 = (float)(v.X);
                    this.m01 = (float)(v.Y);
                    this.m02 = (float)(v.Z);
                    break;
                case 1:
                    this.m10 = (float)(v.X);
                    this.m11 = (float)(v.Y);
                    this.m12 = (float)(v.Z);
                    break;
                case 2:
                    this.m20 = (float)(v.X);
                    this.m21 = (float)(v.Y);
                    this.m22 = (float)(v.Z);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
        }
		/// <summary>
		/// m0, m1 and m2 go to columns 0, 1 and 2 of the chosen row. A bad row throws before any
		/// write.
		/// </summary>
		public void SetRow(int row,float m0,float m1,float m2)
        {
            switch(row)
            {
                case 0:
                    this.m00 = (float)(m0);
                    this.m01 = (float)(m1);
                    this.m02 = (float)(m2);
                    break;
                case 1:
                    this.m10 = (float)(m0);
                    this.m11 = (float)(m1);
                    this.m12 = (float)(m2);
                    break;
                case 2:
                    this.m20 = (float)(m0);
                    this.m21 = (float)(m1);
                    this.m22 = (float)(m2);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
        }
		/// <summary>
		/// v.X goes to row 0, v.Y to row 1 and v.Z to row 2 of the chosen column, the mirror of
		/// GetColumn.
		/// </summary>
		public void SetColumn(int column,Vector3 v)
        {
            switch(column)
            {
                case 0:
                    this.m00 = (float)(v.X);
                    this.m10 = (float)(v.Y);
                    this.m20 = (float)(v.Z);
                    break;
                case 1:
                    this.m01 = (float)(v.X);
                    this.m11 = (float)(v.Y);
                    this.m21 = (float)(v.Z);
                    break;
                case 2:
                    this.m02 = (float)(v.X);
                    this.m12 = (float)(v.Y);
                    this.m22 = (float)(v.Z);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("column");
            }
        }
		/// <summary>
		/// Here m0, m1 and m2 run down the column from row 0 to row 2, whereas in SetRow they run
		/// across.
		/// </summary>
		public void SetColumn(int column,float m0,float m1,float m2)
        {
            switch(column)
            {
                case 0:
                    this.m00 = (float)(m0);
                    this.m10 = (float)(m1);
                    this.m20 = (float)(m2);
                    break;
                case 1:
                    this.m01 = (float)(m0);
                    this.m11 = (float)(m1);
                    this.m21 = (float)(m2);
                    break;
                case 2:
                    this.m02 = (float)(m0);
                    this.m12 = (float)(m1);
                    this.m22 = (float)(m2);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("column");
            }
        }
		/// <summary>
		/// Adds m into this element by element, so Add(this) doubles every element.
		/// </summary>
		public void Add(Matrix3 m)
        {
            this.m00 = (float)((double)this.m00+(double)m.m00);
            this.m01 = (float)((double)this.m01+(double)m.m01);
            this.m02 = (float)((double)this.m02+(double)m.m02);
            this.m10 = (float)((double)this.m10+(double)m.m10);
            this.m11 = (float)((double)this.m11+(double)m.m11);
            this.m12 = (float)((double)this.m12+(double)m.m12);
            this.m20 = (float)((double)this.m20+(double)m.m20);
            this.m21 = (float)((double)this.m21+(double)m.m21);
            this.m22 = (float)((double)this.m22+(double)m.m22);
        }
		/// <summary>
		/// Each element reads only its own two sources before its write, so the result is correct
		/// even when this is m1 or m2.
		/// </summary>
		public void Add(Matrix3 m1,Matrix3 m2)
        {
             this.m00 = (float)((double)m1.m00+(double)m2.m00);
             this.m01 = (float)((double)m1.m01+(double)m2.m01);
             this.m02 = (float)((double)m1.m02+(double)m2.m02);
             this.m10 = (float)((double)m1.m10+(double)m2.m10);
             this.m11 = (float)((double)m1.m11+(double)m2.m11);
             this.m12 = (float)((double)m1.m12+(double)m2.m12);
             this.m20 = (float)((double)m1.m20+(double)m2.m20);
             this.m21 = (float)((double)m1.m21+(double)m2.m21);
             this.m22 = (float)((double)m1.m22+(double)m2.m22);
        }
		/// <summary>
		/// Subtracts m from this in place. Sub(this) gives the zero matrix for finite elements, but
		/// infinite elements become NaN.
		/// </summary>
		public void Sub(Matrix3 m)
        {
            this.m00 = (float)((double)this.m00-(double)m.m00);
            this.m01 = (float)((double)this.m01-(double)m.m01);
            this.m02 = (float)((double)this.m02-(double)m.m02);
            this.m10 = (float)((double)this.m10-(double)m.m10);
            this.m11 = (float)((double)this.m11-(double)m.m11);
            this.m12 = (float)((double)this.m12-(double)m.m12);
            this.m20 = (float)((double)this.m20-(double)m.m20);
            this.m21 = (float)((double)this.m21-(double)m.m21);
            this.m22 = (float)((double)this.m22-(double)m.m22);
        }
		/// <summary>
		/// Computes m1 - m2, in that order, into this. As with Add(m1, m2), this may be either
		/// operand and the result is still right.
		/// </summary>
		public void Sub(Matrix3 m1,Matrix3 m2)
        {
            this.m00 = (float)((double)m1.m00-(double)m2.m00);
            this.m01 = (float)((double)m1.m01-(double)m2.m01);
            this.m02 = (float)((double)m1.m02-(double)m2.m02);
            this.m10 = (float)((double)m1.m10-(double)m2.m10);
            this.m11 = (float)((double)m1.m11-(double)m2.m11);
            this.m12 = (float)((double)m1.m12-(double)m2.m12);
            this.m20 = (float)((double)m1.m20-(double)m2.m20);
            this.m21 = (float)((double)m1.m21-(double)m2.m21);
            this.m22 = (float)((double)m1.m22-(double)m2.m22);
        }
        
		/// <summary>
		/// Inverse by adjugate divided by determinant. A singular matrix is not rejected: 1/0 in
		/// double gives infinity, so the elements come out infinite or NaN.
		/// </summary>
		public static Matrix3 Invert(Matrix3 m)
		{
			// The determinant arrives already rounded to float, and its reciprocal is rounded
			// again. So a tiny nonzero det such as 1e-39 overflows float and gives an infinite
			// invDet, just as det 0 does.
			float invDet = ((float)(1d/((double)m.Determinant())));
			// Each entry is a 2x2 cofactor taken in transposed position (the adjugate) times
			// invDet. For diag(2, 4, 8) the determinant is 64 and r00 = 4*8/64 = 0.5, the
			// reciprocal of 2.
			float r00 = (float)((double)invDet*((double)m.m11*(double)m.m22-(double)m.m21*(double)m.m12));
			float r01 = (float)((double)invDet*((double)m.m21*(double)m.m02-(double)m.m01*(double)m.m22));
			float r02 = (float)((double)invDet*((double)m.m01*(double)m.m12-(double)m.m11*(double)m.m02));
			float r10 = (float)((double)invDet*((double)m.m12*(double)m.m20-(double)m.m10*(double)m.m22));
			float r11 = (float)((double)invDet*((double)m.m00*(double)m.m22-(double)m.m20*(double)m.m02));
			float r12 = (float)((double)invDet*((double)m.m10*(double)m.m02-(double)m.m00*(double)m.m12));
			float r20 = (float)((double)invDet*((double)m.m10*(double)m.m21-(double)m.m20*(double)m.m11));
			float r21 = (float)((double)invDet*((double)m.m20*(double)m.m01-(double)m.m00*(double)m.m21));
			float r22 = (float)((double)invDet*((double)m.m00*(double)m.m11-(double)m.m01*(double)m.m10));
			Matrix3 result = new Matrix3( r00, r01, r02, r10, r11, r12, r20, r21, r22);
			return result;
		}
        
        /// <summary>
        /// Returns a new matrix a - m and leaves both operands unchanged, unlike Sub, which
        /// overwrites this.
        /// </summary>
        public static Matrix3 operator - (Matrix3 a, Matrix3 m)
        {
            Matrix3 result = new Matrix3((float)(a.m00-((double)m.m00)), (float)(a.m01-((double)m.m01)), (float)(a.m02-((double)m.m02)), (float)(a.m10-((double)m.m10)), (float)(a.m11-((double)m.m11)), (float)(a.m12-((double)m.m12)), (float)(a.m20-((double)m.m20)), (float)(a.m21-((double)m.m21)), (float)(a.m22-((double)m.m22)));
            return result;
        }

        /// <summary>
        /// Unary minus allocates a new matrix; Negate() is the in-place counterpart.
        /// </summary>
        public static Matrix3 operator - (Matrix3 m)
        {
            Matrix3 result = new Matrix3((float)-m.m00,(float)-m.m01,(float)-m.m02,(float)-m.m10,(float)-m.m11,(float)-m.m12,(float)-m.m20,(float)-m.m21,(float)-m.m22);
            return result;
        }

        /// <summary>
        /// Element-wise sum into a new matrix. Each element of a widens to double because the other
        /// term is cast to double.
        /// </summary>
        public static Matrix3 operator + (Matrix3 a, Matrix3 m)
        {
            Matrix3 result = new Matrix3((float)(a.m00+((double)m.m00)), (float)(a.m01+((double)m.m01)), (float)(a.m02+((double)m.m02)), (float)(a.m10+((double)m.m10)), (float)(a.m11+((double)m.m11)), (float)(a.m12+((double)m.m12)), (float)(a.m20+((double)m.m20)), (float)(a.m21+((double)m.m21)), (float)(a.m22+((double)m.m22)));
            return result;
        }

        /// <summary>
        /// This overload and the float-first one compute the same s*m products, so m * s and s * m
        /// give bit-identical results.
        /// </summary>
        public static Matrix3 operator * (Matrix3 m, float s)
        {
            Matrix3 result = new Matrix3((float)(((double)s)*((double)m.m00)), (float)(((double)s)*((double)m.m01)), (float)(((double)s)*((double)m.m02)), (float)(((double)s)*((double)m.m10)), (float)(((double)s)*((double)m.m11)), (float)(((double)s)*((double)m.m12)), (float)(((double)s)*((double)m.m20)), (float)(((double)s)*((double)m.m21)), (float)(((double)s)*((double)m.m22)));
            return result;
        }

        public static Matrix3 operator * (float s, Matrix3 m)
        {
            Matrix3 result = new Matrix3((float)(((double)s)*((double)m.m00)), (float)(((double)s)*((double)m.m01)), (float)(((double)s)*((double)m.m02)), (float)(((double)s)*((double)m.m10)), (float)(((double)s)*((double)m.m11)), (float)(((double)s)*((double)m.m12)), (float)(((double)s)*((double)m.m20)), (float)(((double)s)*((double)m.m21)), (float)(((double)s)*((double)m.m22)));
            return result;
        }

        /// <summary>
        /// Uses a fresh target, so Mul never takes its aliasing branch here. When the product is
        /// applied to a column vector, b acts first.
        /// </summary>
        public static Matrix3 operator * (Matrix3 a, Matrix3 b)
        {
            Matrix3 result = null;
            result = new Matrix3();
            result.Mul(a,b);
            return result;
        }
		/// <summary>
		/// Exact element-wise float comparison with no tolerance, so two rotations that differ only
		/// by rounding compare unequal. A null operand throws NullReferenceException.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator == (Matrix3 a, Matrix3 m)
		{
			bool result;
			// Float == treats 0 and -0 as equal and NaN as unequal to everything, so a matrix
			// holding NaN is not == even to itself.
			if (a.m00==m.m00 && a.m01==m.m01 && a.m02==m.m02 && a.m10==m.m10 && a.m11==m.m11 && a.m12==m.m12 && a.m20==m.m20 && a.m21==m.m21 && a.m22==m.m22)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
        
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator != (Matrix3 a, Matrix3 m)
		{
			bool result;
			// Runs the same nine comparisons as == and negates them, so != is true whenever any
			// pair differs or holds NaN. Null operands throw here too.
			if (a.m00==m.m00 && a.m01==m.m01 && a.m02==m.m02 && a.m10==m.m10 && a.m11==m.m11 && a.m12==m.m12 && a.m20==m.m20 && a.m21==m.m21 && a.m22==m.m22)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
        /// <summary>
        /// Non-Matrix3 objects make the cast throw, and that exception is turned into false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            bool result;
            try
            {
                // The null check short-circuits before the cast, so Equals(null) returns false
                // without throwing. A Matrix3 argument then goes through the exact element test of
                // ==.
                result = obj != null && this==((Matrix3)obj);
            }catch(System.InvalidCastException)
            {
                result = false;
            }
			return result;
        }
        
        /// <summary>
        /// Expanded by the rule of Sarrus, e.g. the identity gives 1 and diag(2,3,4) gives 24.
        /// </summary>
        public float Determinant()
        {
            // All six triple products are formed in double and rounded to float only once, at the
            // end. Invert takes its reciprocal from this value.
            float det = (float)(((double)this.m00)*((double)this.m11)*((double)this.m22)+((double)this.m01)*((double)this.m12)*((double)this.m20)+((double)this.m02)*((double)this.m10)*((double)this.m21)-((double)this.m02)*((double)this.m11)*((double)this.m20)-((double)this.m01)*((double)this.m10)*((double)this.m22)-((double)this.m00)*((double)this.m12)*((double)this.m21));
            return det;
        }
        /// <summary>
        /// Writes the negation of m into this. Negate(this) works because each element reads only
        /// its own source.
        /// </summary>
        public void Negate(Matrix3 m)
        {
            this.m00 = (float)(-m.m00);
            this.m01 = (float)(-m.m01);
            this.m02 = (float)(-m.m02);
            this.m10 = (float)(-m.m10);
            this.m11 = (float)(-m.m11);
            this.m12 = (float)(-m.m12);
            this.m20 = (float)(-m.m20);
            this.m21 = (float)(-m.m21);
            this.m22 = (float)(-m.m22);
        }
        /// <summary>
        /// Flips the sign of all nine elements in place with no widening, since negating a float is
        /// exact.
        /// </summary>
        public void Negate()
        {
            m00 = (float)(-m00);
            m01 = (float)(-m01);
            m02 = (float)(-m02);
            m10 = (float)(-m10);
            m11 = (float)(-m11);
            m12 = (float)(-m12);
            m20 = (float)(-m20);
            m21 = (float)(-m21);
            m22 = (float)(-m22);
        }
		/// <summary>
		/// Axis-angle rotation (Rodrigues form) with the angle in radians. The axis (x, y, z) is
		/// used as given and must already be unit length, or the result also scales and shears.
		/// </summary>
		public static Matrix3 Rotation(float x,float y,float z,float angle)
        {
            // The float angle widens to double for Cos and Sin. For example, about the axis (0, 0,
            // 1) with angle π/2, cos is about 0 and sin is 1, so m01 = -1 and m10 = 1, and (1, 0,
            // 0) maps to (0, 1, 0), a counterclockwise turn seen from +Z.
            float cos = (float)(System.Math.Cos(angle));
            float sin = (float)(System.Math.Sin(angle));
            Matrix3 result = new Matrix3( (float)(cos+(1d-cos)*x*x), (float)((1d-cos)*y*x-((double)sin)*((double)z)), (float)((1d-cos)*z*x+((double)sin)*((double)y)), (float)((1d-cos)*x*y+((double)sin)*((double)z)), (float)(cos+(1d-cos)*y*y), (float)((1d-cos)*z*y-((double)sin)*((double)x)), (float)((1d-cos)*x*z-((double)sin)*((double)y)), (float)((1d-cos)*y*z+((double)sin)*((double)x)), (float)(cos+(1d-cos)*z*z));
            return result;
        }

        public static Matrix3 Rotation(Vector3 axis,float angle)
        {
            // Reads the three axis components without normalizing them, so the unit-length rule of
            // the float overload applies here too.
            Matrix3 result = Rotation(axis.X,axis.Y,axis.Z,angle);
            return result;
        }

        /// <summary>
        /// Composes Rz * Ry * Rx, so a column vector is rotated about X first, then Y, then Z.
        /// ToEulerAnglesXYZ assumes this same order.
        /// </summary>
        public static Matrix3 FromEulerAnglesXYZ(float x,float y,float z)
        {
            // The inner parentheses form Ry * Rx before multiplying by Rz. Each Rotation call and
            // each product allocates a new matrix.
            Matrix3 result = Rotation(Vector3.ZAxis, z) * (Rotation(Vector3.YAxis,y) * Rotation(Vector3.XAxis,x));
            return result;
        }
        
        public static Matrix3 FromEulerAnglesXYZ(Vector3 rot){
        	// rot.X, rot.Y and rot.Z are the X, Y and Z angles in radians, the same layout
        	// ToEulerAnglesXYZ returns.
        	Matrix3 result = FromEulerAnglesXYZ(rot.X,rot.Y,rot.Z);
        	return result;
        }
        /// <summary>
        /// Inverse of FromEulerAnglesXYZ, returned as (x, y, z) in radians.
        /// </summary>
        public Vector3 ToEulerAnglesXYZ()
        {
            Vector3 result;
            // The lock test below fires when |m20| >= 0.99999. For a rotation this means Y is
            // within about 0.0045 rad (0.256 degrees) of ±90°.
            float epsilon = 0.00001f;
            // |m20| near 1 means the Y angle is ±90° (gimbal lock). X and Z then cannot be
            // separated, so Z is fixed at 0 and all the rotation goes into X.
            if(1d-System.Math.Abs(m20)<=epsilon)
            {
                // Z is pinned at 0, so the whole combined X/Z rotation is reported in X.
                float rz = 0;
                float ry;
                float rx;
                if(m20<0)
                {
                    // 1.5707964 is π/2 rounded to float; m20 = -sin(y), so a negative m20 means y
                    // = +90°.
                    ry = 1.5707964f;
                    // With Z at 0 and Y at +90°, row 0 reduces to (0, sin x, cos x). For x = 30°
                    // that gives m01 = 0.5 and m02 ≈ 0.866, and atan2 returns 30°.
                    rx = (float)(System.Math.Atan2((double)(m01),(double)(m02))); 
                }
                else
                {
                    ry = -1.5707964f;
                    // At Y = -90°, row 0 is (0, -sin x, -cos x), so both arguments are negated to
                    // recover x.
                    rx = (float)(System.Math.Atan2((double)(-m01),(double)(-m02)));
                }
                result = new Vector3(rx,ry,rz);
            }
            else
            {
                // Two Y angles share the same sine: asin gives y1 in [-π/2, π/2] and π - y1 is the
                // other. Each one yields its own X/Z pair.
                float sinY = (float)(-m20);
                // The lock branch took every |m20| >= 0.99999, including values above 1, so sinY
                // lies strictly inside (-1, 1) here and Asin returns a finite y1.
                float y1 = (float)(System.Math.Asin ((double)(sinY))); 
                float y2 = (float)(3.1415927410125732-y1);
                // cos(y1) is at least 0 because y1 lies in [-π/2, π/2], and cos(y2) is its
                // negative. Dividing by cos(y2) flips both atan2 arguments and moves x2 and z2 by
                // π away from x1 and z1.
                float cosY1 = (float)(System.Math.Cos( (double)(y1) )); 
                // Dividing both atan2 arguments by cos(y) keeps their signs right for the chosen
                // branch. cos(y) is not zero here because the lock case was handled above.
                float invCosY1 = ((float)(1/((double)cosY1)));
                float x1 = (float)(System.Math.Atan2((double)m21*invCosY1,(double)m22*invCosY1));
                float z1 = (float)(System.Math.Atan2((double)m10*invCosY1,(double)m00*invCosY1));
                float cosY2 = (float)(System.Math.Cos(y2));
                float invCosY2 = ((float)(1/((double)cosY2)));
                float x2 = (float)(System.Math.Atan2((double)m21*invCosY2,(double)m22*invCosY2));
                float z2 = (float)(System.Math.Atan2((double)m10*invCosY2,(double)m00*invCosY2) );
                // Keeps the solution with the smaller sum of squared angles, so results stay near
                // zero rather than wrapping around ±π.
                if((double)y2*y2+(double)x2*x2+(double)z2*z2<(double)y1*y1+(double)x1*x1+(double)z1*z1)
                {
                    // For the identity, y1 = 0 with x1 = z1 = 0, while y2 = π with x2 and z2 at
                    // ±π, so the first solution is kept. The comparison is strict, so a tie also
                    // keeps the y1 solution.
                    y1 = y2;
                    x1 = x2;
                    z1 = z2;
                }
                // Packed as (x, y, z), the order that FromEulerAnglesXYZ(Vector3) reads.
                result = new Vector3(x1,y1,z1);
            }
            return result;

        }
		/// <summary>
		/// Deep copy through the copy constructor, so the clone and this can change independently.
		/// </summary>
		public Matrix3 Clone()
        {
            Matrix3 result = new Matrix3(this);
            return result;
        }
    }
}
