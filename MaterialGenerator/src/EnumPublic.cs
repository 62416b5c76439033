/*
 * Declares the enumerations of the material generator; ESemantic picks the semantic kind passed to
 * ShaderStruct.AddVariable, which handles VertexID, InstanceID and FrontFace apart from the rest.
 */
using System.CodeDom;

namespace MaterialGenerator {
    public enum Components{
        None,
        X,
        Y,
        Z,
        W
    }

    public enum DepthFunction{
        Less,
        LessOrEqual,
        Equal,
        Greater
    }

    public enum ForwardLightingMode{
        DirectionalOnly,
        VertexLighting,
        PixelLighting
    }

    public enum ESemantic{
        Position,
        Normal,
        Binormal,
        Tangent,
        TexCoord,
        Color,
        BlendWeight,
        BlendIndices,
        ShaderResourceTable,
        VertexID,
        InstanceID,
        FrontFace,
        /// <summary>
        /// None comes last, so its integer value is 12 rather than 0, unlike Components.None.
        /// </summary>
        None
    }
}
