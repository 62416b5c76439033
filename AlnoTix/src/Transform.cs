/*
 * Represents a similarity transform made of a rotation matrix, a uniform scale and a translation,
 * applied to a point in the order rotate, then scale, then translate. Transforms compose with *,
 * where the right operand acts first, and GetInverse undoes one, so chains can be built and
 * reversed without touching the matrices directly.
 */
using BelraLor;

namespace AlnoTix
{
	public class Transform
    {
        private Matrix3 m_Rotate;
        private Vector3 m_Translate;
        private float m_Scale;
        public Transform(Matrix3 rotate,Vector3 translate,float scale)
        {
            m_Rotate = rotate;
            m_Translate = translate;
            m_Scale = scale;
        }
        
        public Transform(Transform other){
        	this.m_Rotate = other.m_Rotate;
        	this.m_Translate = other.m_Translate;
        	this.m_Scale = other.m_Scale;
        }
		public Transform(Matrix3 rotate)
        {
            m_Rotate = rotate;
            m_Translate = Vector3.Zero;
            m_Scale = 1;
        }
        
		public Transform(Vector3 translate)
        {
            m_Rotate = Matrix3.Identity;
            m_Translate = translate;
            m_Scale = 1;
        }
		public Transform(float scale)
        {
            m_Rotate = Matrix3.Identity;
            m_Translate = Vector3.Zero;
            m_Scale = scale;
        }
		public Transform()
        {
            m_Rotate = Matrix3.Identity;
            m_Translate = Vector3.Zero;
            m_Scale = 1;
        }
     
		public float Scale{
			get
			{
				return m_Scale;
			}
			set
			{
			m_Scale = value;
			}
		}
		public Vector3 Translate{
			get
			{
				return m_Translate;
			}
			set
			{
			m_Translate = value;
			}
		}
		public Matrix3 Rotate{
			get{
				return m_Rotate;
			}
			set{
			m_Rotate = value;
			}
		}
        /// <summary>
        /// Maps a point: with identity rotation, scale 2 and translation (1,0,0), the point (1,1,0)
        /// becomes (3,2,0).
        /// </summary>
        public static Vector3 operator * (Transform a, Vector3 b)
        {
            return a.m_Rotate.Mul(b) * a.m_Scale + a.m_Translate;
        }

        /// <summary>
        /// The result equals applying b, then a: the scales multiply, the rotations multiply, and
        /// b's translation is rotated and scaled by a before a's translation is added. The scale
        /// product is formed in double before narrowing to float.
        /// </summary>
        public static Transform operator * (Transform a, Transform b)
        {
            Transform result = new Transform();
            result.m_Scale = (float)(((double)a.m_Scale)*((double)b.m_Scale));
            result.m_Rotate = a.m_Rotate * b.m_Rotate;
            result.m_Translate = a.m_Translate + a.m_Scale*a.m_Rotate.Mul(b.m_Translate);
            return result;
        }
        
		/// <summary>
		/// Uses the transpose as the inverse rotation, which holds only when m_Rotate is
		/// orthonormal. For example, scale 2 with translation (1,0,0) gives scale 0.5 with
		/// translation (-0.5,0,0), and a zero scale gives an infinite scale.
		/// </summary>
		public Transform GetInverse()
        {
            Transform result = new Transform();
            result.m_Rotate = Matrix3.Transpose(m_Rotate);
            result.m_Scale = (float)(1/((double)m_Scale));
            result.m_Translate = result.m_Scale * result.m_Rotate.Mul(-m_Translate);
            return result;
        }
		/// <summary>
		/// Compares all three parts exactly with no tolerance, so transforms that differ only by
		/// rounding compare unequal.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool operator == (Transform a, Transform b)
		{
			bool result;
			if (((a.Rotate==b.Rotate)&&(a.Translate==b.Translate))&&((double)a.Scale==(double)b.Scale) )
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
		public static bool operator != (Transform a, Transform b)
		{
			bool result;
			if (!( a==b ))
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
    }
}
