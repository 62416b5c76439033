using System;


namespace MaterialGenerator
{
	/// <summary>
	/// Vector parameter whose identity is its parameter name alone; the uniform name and the four
	/// components never take part in equality or hashing.
	/// </summary>
	public class MaterialVectorParameter : MaterialParameter
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		/// <summary>
		/// Two instances built with the same parameter name compare equal even when their uniform
		/// names or component values differ.
		/// </summary>
		public MaterialVectorParameter( string parameterName, string uniformName, float x, float y, float z, float w )
		{
			this.ParameterName = parameterName;
			this.UniformName = uniformName;
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		// overriden to comply with custom equal operator
		public override bool Equals( Object obj )
		{
			if( obj == null )
			{
				return false;
			}

			MaterialVectorParameter p = obj as MaterialVectorParameter;
			if( p == null )
			{
				return false;
			}

			// Delegates to the custom operator so Equals and == can never disagree.
			return ( this == p );
		}

		// as parameter name must be unique, it's safe to use its hashcode here
		public override int GetHashCode()
		{
			// Throws when ParameterName is null, so a parameter must be named before it goes into
			// a hashed collection.
			return ParameterName.GetHashCode();
		}
		/// <summary>
		/// Casts to object in the null checks below so the comparison does not recurse back into
		/// this operator.
		/// </summary>
		public static bool operator ==( MaterialVectorParameter x, MaterialVectorParameter y )
		{
			// if both are null, or both are same instance, return true.
			if( ReferenceEquals( x, y ) )
			{
				return true;
			}

			// if one is null, but not both, return false.
			if( ( (object)x == null ) || ( (object)y == null ) )
			{
				return false;
			}

			// only parameter name can decide if two vector parameters are equal
			// as uniform name could be changed manually in shader setting window
			return ( x.ParameterName == y.ParameterName );
		}
		public static bool operator !=( MaterialVectorParameter x, MaterialVectorParameter y )
		{
			return !( x == y );
		}
	}
}
