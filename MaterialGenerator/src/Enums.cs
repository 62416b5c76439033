/*
 * Names the value kinds shared by the material generator: shader data types, matrix order, texture
 * sampling and material settings, and bit sets for shader variants, backends and passes. Enums
 * marked DataContract with EnumMember are serialized by member name, while the others carry plain
 * or explicit numeric values. The two flag enums are ushort-based, so every bit must fit in 16
 * bits; EShaderFlag already uses ten of them.
 */
using System;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    /// <summary>
    /// The data contract serializes these members by name, so renaming one breaks stored data,
    /// while reordering them does not.
    /// </summary>
    [DataContract]
    public enum Types
    {
        /// <summary>
        /// None is the first member, so it is the value of a default or uninitialized Types field.
        /// </summary>
        [EnumMember]None,
        [EnumMember]Void,
        [EnumMember]Bool,
        [EnumMember]Bool2,
        [EnumMember]Bool3,
        [EnumMember]Bool4,
        [EnumMember]Int,
        [EnumMember]Int2,
        [EnumMember]Int3,
        [EnumMember]Int4,
        [EnumMember]UInt,
        [EnumMember]UInt2,
        [EnumMember]UInt3,
        [EnumMember]UInt4,
        [EnumMember]Half,
        [EnumMember]Half2,
        [EnumMember]Half3,
        [EnumMember]Half4,
        [EnumMember]Float,
        [EnumMember]Float2,
        [EnumMember]Float3,
        [EnumMember]Float4,
        [EnumMember]Double,
        [EnumMember]Double2,
        [EnumMember]Double3,
        [EnumMember]Double4,
        /// <summary>
        /// Unsuffixed matrix types are NxM with N the first number; the Metal emitter's row and
        /// column lookups cover only these nine, so each RowMajor member below gives -1 there.
        /// </summary>
        [EnumMember]Float2x2,
        [EnumMember]Float2x3,
        [EnumMember]Float2x4,
        [EnumMember]Float3x2,
        [EnumMember]Float3x3,
        [EnumMember]Float3x4,
        [EnumMember]Float4x2,
        [EnumMember]Float4x3,
        [EnumMember]Float4x4,
        [EnumMember]Float2x2RowMajor,
        [EnumMember]Float2x3RowMajor,
        [EnumMember]Float2x4RowMajor,
        [EnumMember]Float3x2RowMajor,
        [EnumMember]Float3x3RowMajor,
        [EnumMember]Float3x4RowMajor,
        [EnumMember]Float4x2RowMajor,
        [EnumMember]Float4x3RowMajor,
        [EnumMember]Float4x4RowMajor,
        /// <summary>
        /// From here on, members name stage input and output structures and sampler kinds rather
        /// than numeric types, and they are not covered by the matrix lookups.
        /// </summary>
        [EnumMember]VertexInput,
        [EnumMember]VertexSRTInput,
        [EnumMember]VertexSRTInputLayout,
        [EnumMember]VertexOutput,
        [EnumMember]PixelInput,
        [EnumMember]PixelSRTInput,
        [EnumMember]PixelOutput,
        [EnumMember]Sampler2D,
        [EnumMember]SamplerCUBE,
        [EnumMember]SamplerState,
    }

    public enum EMaterialGeneratorMatrixOrder
    {
        row_major,
        col_major
    }

    public enum NormalMapSpace
    {
        TangentSpace,
        ObjectSpace
    }

    public enum RotationCoordinateSpace
    {
        Tangent,
        Local,
        World,
        View,
    }

    #region semantics
    [DataContract]
    public enum CombineMode
    {
        [EnumMember]Add,
        [EnumMember]Max
    }

    [DataContract]
    public enum AccumulateMode
    {
        [EnumMember]Add,
        /// <summary>
        /// Members of this enum are serialized by name, so this name must stay exactly as written
        /// for stored data to keep loading.
        /// </summary>
        [EnumMember]Substract,
        [EnumMember]Multiply,
        [EnumMember]Divide,
        [EnumMember]Min,
        [EnumMember]Max
    }
    #endregion
    #region texture_sampling
    [DataContract]
    public enum TextureAddressMode
    {
        [EnumMember] Wrap,
        [EnumMember] Mirror,
        [EnumMember] Clamp
    }

    [DataContract]
    public enum TextureFilterOverride
    {
        /// <summary>
        /// Default is the first member, so a field that was never set reads as Default.
        /// </summary>
        [EnumMember] Default,
        [EnumMember] Point,
        [EnumMember] Linear,
        [EnumMember] Trilinear,
        [EnumMember] Anisotropic,
    }

    [DataContract]
    public enum TextureCompression
    {
        [EnumMember] Default,
        [EnumMember] NormalMap
    }
    #endregion

    public enum BlendMode
    {
        None,
        AlphaTest,
        AlphaBlend,
        AlphaSeparate,
        Additive
    }

    public enum EmissiveMode
    {
        Luminance,
        FX
    }

    public enum ShadingModel
    {
        DefaultLit,
        Unlit,
        Anisotropic
    }

    public enum EBillboardAlignment
    {
        None,
        Camera,
        View,
        WorldX,
        WorldY,
        WorldZ,
        Sphere
    }

    public enum EUsage
    {
        Default,
        Decal,
        Billboard,
        DecalVolumetric,
        DecalPainted
    }

    /// <summary>
    /// A flag set stored in a ushort. eShaderFlag_ALL is the OR of the ten flags above it, so
    /// adding a flag means updating ALL as well.
    /// </summary>
    [Flags]
    public enum EShaderFlag : ushort
    {
        /// <summary>
        /// Zero means no flags, and HasFlag with eShaderFlag_None always returns true, so a test
        /// such as (flags &amp; eShaderFlag_Static) != 0 is needed for a real check.
        /// </summary>
        eShaderFlag_None     = 0x0000,
        eShaderFlag_Static   = 0x0001,
        eShaderFlag_Skinned  = 0x0002,
        eShaderFlag_Forward  = 0x0004,
        eShaderFlag_Deferred = 0x0008,
        eShaderFlag_Shadow   = 0x0010,
        eShaderFlag_Depth    = 0x0020,
        eShaderFlag_DX11     = 0x0040,
        eShaderFlag_OGL      = 0x0080,
        eShaderFlag_PSSL     = 0x0100,
        eShaderFlag_NVN      = 0x0200,
        /// <summary>
        /// Bits 0x001 through 0x200 OR together to 0x3FF, so the next flag would be 0x400 and ALL
        /// would become 0x7FF.
        /// </summary>
        eShaderFlag_ALL      = 0x03FF
    }

    /// <summary>
    /// Each backend has two names for the same bit; for example eMatGenType_GLSL_NX and
    /// eMatGenType_GLSL450 are both 0x10. Backend checks test these bits with a bitwise AND.
    /// </summary>
    [Flags]
    public enum EMaterialGeneratorType : ushort
    {
        eMatGenType_HLSL_DX11  = 0x1,
        eMatGenType_GLSL_OGL   = 0x2,
        eMatGenType_PSSL_PS4   = 0x4,
        eMatGenType_MSL_MAC    = 0x8,
        eMatGenType_GLSL_NX    = 0x10,
        /// <summary>
        /// Because each of these repeats a value above, converting such a value to text gives one
        /// of its two names, and which one is not defined.
        /// </summary>
        eMatGenType_HLSL       = 0x1,
        eMatGenType_GLSL       = 0x2,
        eMatGenType_PSSL       = 0x4,
        eMatGenType_MSL        = 0x8,
        eMatGenType_GLSL450    = 0x10,
    }

    public enum ETransformType
    {
        /// <summary>
        /// Later members count up from zero, so Skinned is 1, StaticInstanced 2 and
        /// SkinnedInstanced 3.
        /// </summary>
        eTransformType_Static = 0,
        eTransformType_Skinned,
        eTransformType_StaticInstanced,
        eTransformType_SkinnedInstanced
    }

    /// <summary>
    /// eShaderType_MAX counts the values before it, 12 in all, and must stay last.
    /// </summary>
    public enum EShaderType
    {
        /// <summary>
        /// Members come in groups of three per pass, in static, skinned, static instanced order;
        /// the group order matches EShaderUsage, so usage times three gives a group's first member,
        /// e.g. Shadow 2 gives 6, StaticShadow.
        /// </summary>
        eShaderType_StaticForward,
        eShaderType_SkinnedForward,
        eShaderType_StaticInstancedForward,
        eShaderType_StaticDeferred,
        eShaderType_SkinnedDeferred,
        eShaderType_StaticInstancedDeferred,
        eShaderType_StaticShadow,
        eShaderType_SkinnedShadow,
        eShaderType_StaticInstancedShadow,
        eShaderType_StaticDepth,
        eShaderType_SkinnedDepth,
        eShaderType_StaticInstancedDepth,
        eShaderType_MAX
    };

    public enum EShaderUsage
    {
        eShaderUsage_Forward  = 0,
        eShaderUsage_Deferred = 1,
        eShaderUsage_Shadow = 2,
        eShaderUsage_Depth = 3,
    }

    /// <summary>
    /// The values are powers of two, so hints can be combined as bits.
    /// </summary>
    public enum EMaterialPassHint
    {
        /// <summary>
        /// Without the Flags attribute, a combined value such as Default | UI (5) formats as the
        /// number 5, not as names.
        /// </summary>
        Default = 0x1,
        Editor = 0x2,
        UI = 0x4,
        EditorDepth = 0x8,
    }
}
