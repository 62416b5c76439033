/*
 * Defines value objects for material parameters: sampler states, scalars, two-, three- and
 * four-component vectors, and 2D textures. Each is filled from its constructor and sets the
 * inherited name, uniform and group fields. Every type overrides Equals, GetHashCode and the
 * equality operators so that instances compare by content rather than by reference. Equals casts
 * its argument and defers to ==, which checks for the same instance and for null before comparing
 * fields. Scalars and vectors are identified by parameter name alone, a sampler state by its names
 * plus filter and address mode, and a texture by name or, when unnamed, by GUID, together with its
 * sampler state.
 */
namespace MaterialGenerator
{
    public class MaterialSamplerStateParameter : MaterialParameter
    {
        public TextureFilterOverride TextureFilterOverride;
        public TextureAddressMode TextureAddressMode;

        /// <summary>
        /// The one name fills both ParameterName and UniformName, so the two always start out
        /// identical for sampler states.
        /// </summary>
        public MaterialSamplerStateParameter(string samplerStateName, string groupName, TextureFilterOverride textureFilterOverride , TextureAddressMode textureAddressMode)
        {
            ParameterName = samplerStateName;
            UniformName = samplerStateName;

            this.TextureFilterOverride = textureFilterOverride;
            this.TextureAddressMode = textureAddressMode;

            GroupName = groupName;
        }

        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The "as" cast yields null for any other type, including other parameter subclasses,
            // so a sampler state never equals a scalar or texture with the same name.
            var parameter = obj as MaterialSamplerStateParameter;
            // Casting to object makes this a plain reference null test instead of a recursive call
            // into the overloaded == below.
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            // Only ParameterName is hashed, which stays consistent with == because equal instances
            // always share it. Instances that differ only in filter or address mode share a hash
            // but still compare unequal.
            return ParameterName.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialSamplerStateParameter x, MaterialSamplerStateParameter y)
        {
            // With one operand typed as object, reference equality is used rather than this
            // operator. This returns true for the same instance and for two nulls, and avoids
            // infinite recursion.
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // All four fields must match. Two samplers named "S" with the same filter but
            // different address modes are unequal.
            return x.ParameterName == y.ParameterName && x.UniformName == y.UniformName && x.TextureFilterOverride == y.TextureFilterOverride && x.TextureAddressMode == y.TextureAddressMode;
        }

        public static bool operator !=(MaterialSamplerStateParameter x, MaterialSamplerStateParameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class MaterialScalarParameter : MaterialParameter
    {
        public float Scalar;

        /// <summary>
        /// Unlike sampler states, the parameter name and the uniform name are supplied separately
        /// here.
        /// </summary>
        public MaterialScalarParameter(string parameterName, string uniformName, string groupName, float scalar)
        {
            ParameterName = parameterName;
            UniformName = uniformName;

            Scalar = scalar;

            GroupName = groupName;
        }

        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var parameter = obj as MaterialScalarParameter;
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            return ParameterName.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialScalarParameter x, MaterialScalarParameter y)
        {
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // Identity is the name alone, so the value is ignored. For example, two "Roughness"
            // parameters with scalars 0.2 and 0.8 compare equal and hash alike.
            return x.ParameterName == y.ParameterName;
        }

        public static bool operator !=(MaterialScalarParameter x, MaterialScalarParameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class MaterialVector2Parameter : MaterialParameter
    {
        public float X;
        public float Y;

        public MaterialVector2Parameter(string parameterName, string uniformName, string groupName, float x, float y)
        {
            ParameterName = parameterName;
            UniformName = uniformName;

            X = x;
            Y = y;

            GroupName = groupName;
        }

        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var parameter = obj as MaterialVector2Parameter;
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            return ParameterName.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialVector2Parameter x, MaterialVector2Parameter y)
        {
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // X and Y do not take part in equality.
            return x.ParameterName == y.ParameterName;
        }

        public static bool operator !=(MaterialVector2Parameter x, MaterialVector2Parameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class MaterialVector3Parameter : MaterialParameter
    {
        public float X;
        public float Y;
        public float Z;

        /// <summary>
        /// Marks the three components as a colour. It is ignored by equality, like X, Y and Z.
        /// </summary>
        public bool IsColor;
        public MaterialVector3Parameter (string parameterName, string uniformName, string groupName, float x, float y, float z, bool isColor)
        {
            ParameterName = parameterName;
            UniformName = uniformName;

            X = x;
            Y = y;
            Z = z;

            IsColor = isColor;

            GroupName = groupName;
        }
        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var parameter = obj as MaterialVector3Parameter;
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            return ParameterName.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialVector3Parameter x, MaterialVector3Parameter y)
        {
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // Only the name is compared, so instances differing in components or IsColor are still
            // equal.
            return x.ParameterName == y.ParameterName;
        }

        public static bool operator !=(MaterialVector3Parameter x, MaterialVector3Parameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class MaterialVector4Parameter : MaterialParameter
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public bool IsColor;

        public MaterialVector4Parameter(string parameterName, string uniformName, string groupName,float x, float y, float z, float w, bool isColor)
        {
            ParameterName = parameterName;
            UniformName = uniformName;

            X = x;
            Y = y;
            Z = z;
            W = w;

            IsColor = isColor;

            GroupName = groupName;
        }

        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var parameter = obj as MaterialVector4Parameter;
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            return ParameterName.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialVector4Parameter x, MaterialVector4Parameter y)
        {
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // As with the other vectors, X, Y, Z, W and IsColor are ignored. Only ParameterName
            // decides equality.
            return x.ParameterName == y.ParameterName;
        }

        public static bool operator !=(MaterialVector4Parameter x, MaterialVector4Parameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class MaterialTexture2DParameter : MaterialParameter
    {
        /// <summary>
        /// Serves as the texture's identity when ParameterName is the empty string, both in
        /// GetHashCode and in ==.
        /// </summary>
        public string GUID;
        public bool IgnoreTexelDensity;
        /// <summary>
        /// Left null by the shorter constructor. It takes part in texture equality through the
        /// sampler state's own == operator.
        /// </summary>
        public MaterialSamplerStateParameter SamplerStateParameter;

        /// <summary>
        /// Leaves IsLuminance false, SamplerStateParameter null and ParameterUsage at its default
        /// value.
        /// </summary>
        public MaterialTexture2DParameter(string parameterName, string uniformName, string groupName, string guid, bool ignoreTextureDensity)
        {
            ParameterName = parameterName;
            UniformName = uniformName;
            GUID = guid;
            IgnoreTexelDensity = ignoreTextureDensity;

            GroupName = groupName;
        }

        public bool IsLuminance;
        /// <summary>
        /// Neither constructor assigns this field, so callers must set it after construction if
        /// they need it.
        /// </summary>
        public ParameterUsage ParameterUsage;

        /// <summary>
        /// Chains to the shorter constructor for the shared fields, then adds the luminance flag
        /// and sampler state.
        /// </summary>
        public MaterialTexture2DParameter(string parameterName, string uniformName, string groupName, string guid, bool ignoreTextureDensity, bool isLuminance, MaterialSamplerStateParameter samplerStateParameter)
            : this(parameterName, uniformName, groupName, guid, ignoreTextureDensity)
        {
            IsLuminance = isLuminance;
            SamplerStateParameter = samplerStateParameter;
        }

        #region Member Overrides
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var parameter = obj as MaterialTexture2DParameter;
            if (parameter == (object)null)
                return false;

            return this == parameter;
        }

        public override int GetHashCode()
        {
            // The hash follows the same split as ==: a named texture hashes by name, and an
            // unnamed one by GUID. Equal textures therefore always hash alike.
            if (ParameterName != string.Empty)
                return ParameterName.GetHashCode();

            return GUID.GetHashCode();
        }

        #endregion

        #region Operators
        public static bool operator == (MaterialTexture2DParameter x, MaterialTexture2DParameter y)
        {
            if (x == (object)y)
                return true;

            if ((object)x == null || (object)y == null)
                return false;

            // First rule: both names are non-empty and equal, and the sampler states match.
            // Because the sampler's == treats two nulls as equal, two textures named "Albedo"
            // without samplers are equal. If only one of them has a sampler, they are not equal.
            if (x.ParameterName != string.Empty && y.ParameterName !=string.Empty &&
                x.ParameterName == y.ParameterName && x.SamplerStateParameter == y.SamplerStateParameter)
                return true;

            // Second rule: both textures are unnamed, and they match on GUID and sampler state.
            // The rule that is used depends on whether the names are empty, not on GUID.
            if (x.ParameterName == string.Empty && y.ParameterName == string.Empty &&
                x.GUID == y.GUID && x.SamplerStateParameter == y.SamplerStateParameter)
                return true;

            // Reached when one texture is named and the other is not, even if their GUIDs match.
            // It is also reached when either rule fails on its fields.
            return false;
        }

        public static bool operator !=(MaterialTexture2DParameter x, MaterialTexture2DParameter y)
        {
            return !(x == y);
        }
        #endregion
    }
}
