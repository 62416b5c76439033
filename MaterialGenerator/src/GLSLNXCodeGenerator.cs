/*
 * Turns the abstract shader-building requests of ShaderCodeGenerator into GLSL 4.50 source text:
 * type names, literals, constructors, operators, intrinsic calls and control-flow lines. The
 * methods return strings and write no instance state. The only shared state is four static
 * dictionaries, built on first read, that map indexed semantic names such as "TEXCOORD3" to
 * variable names and to layout locations for vertex input, vertex output and pixel output.
 * Input-struct prefixes come from AddInputVariableUseString as "In.", and CreateCodeLine removes
 * every "In." and "Out." when it formats a line. Unknown semantics or struct types raise
 * ShaderGenerateException, and SamplerState pops up a message box and yields an empty type name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Windows.Forms;

namespace MaterialGenerator
{
    /// <summary>
    /// Exception raised by GetSemantic when a struct type or a semantic has no GLSL mapping, so the
    /// caller can stop generation with a readable message.
    /// </summary>
    public class ShaderGenerateException: Exception
    {
        public ShaderGenerateException(string message) : base(message) { }
    }

    /// <summary>
    /// Holds no per-instance data. Apart from the lazily built static tables, each member computes
    /// its string from its arguments alone.
    /// </summary>
    public class GLSLNXCodeGenerator : ShaderCodeGenerator
    {
        /// <summary>
        /// Backing field for SemanticToVarName. It stays null until that property is first read,
        /// which fills it once and reuses it afterwards.
        /// </summary>
        static Dictionary<string, string> m_SemanticToVarName;
        /// <summary>
        /// Backing field for SemanticToLocationVsIn, left null until the property's first read
        /// builds it.
        /// </summary>
        static Dictionary<string, int> m_SemanticToLocationVsIn;
        /// <summary>
        /// Backing field for SemanticToLocationVsOut, left null until the property's first read
        /// builds it.
        /// </summary>
        static Dictionary<string, int> m_SemanticToLocationVsOut;
        /// <summary>
        /// Backing field for SemanticToLocationPsOut, left null until the property's first read
        /// builds it.
        /// </summary>
        static Dictionary<string, int> m_SemanticToLocationPsOut;

        /// <summary>
        /// Identifies this generator as the GLSL_NX variant among the EMaterialGeneratorType
        /// values.
        /// </summary>
        public override EMaterialGeneratorType GetGeneratorType()
        {
            return EMaterialGeneratorType.eMatGenType_GLSL_NX;
        }
        /// <summary>
        /// Version directive string for GLSL 4.50, returned without a trailing newline.
        /// </summary>
        public override string VersionNumber()
        {
            return "#version 450";
        }
        /// <summary>
        /// Reports column-major as the general matrix order for generated code, while
        /// GetUniformsMatrixOrder below reports row-major for uniforms.
        /// </summary>
        public override EMaterialGeneratorMatrixOrder GetMatrixOrder()
        {
            return EMaterialGeneratorMatrixOrder.col_major;
        }

        public override EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder()
        {
            return EMaterialGeneratorMatrixOrder.row_major;
        }

        /// <summary>
        /// Accepts only the four stage-interface struct types and returns the bare semantic token
        /// without an index digit. Any other struct type falls through the outer switch and throws.
        /// </summary>
        public override string GetSemantic(Types structType, ESemantic semantic)
        {
            switch (structType)
            {
                case Types.VertexInput:
                case Types.VertexOutput:
                case Types.PixelInput:
                case Types.PixelOutput:
                    {
                        switch (semantic)
                        {
                            // The ordinary semantics map to upper-case tokens. The
                            // SemanticToVarName and location tables below use these same tokens
                            // with an index appended, for example "TEXCOORD" plus 2 gives
                            // "TEXCOORD2".
                            case ESemantic.Position:    return "POSITION";
                            case ESemantic.Normal:      return "NORMAL";
                            case ESemantic.Binormal:    return "BINORMAL";
                            case ESemantic.Tangent:     return "TANGENT";
                            case ESemantic.TexCoord:    return "TEXCOORD";
                            case ESemantic.Color:       return "COLOR";
                            case ESemantic.BlendWeight: return "BLENDWEIGHT";
                            case ESemantic.BlendIndices: return "BLENDINDICES";
                            // These three semantics return GLSL built-in variable names instead of
                            // semantic tokens. None of the lookup tables in this class has an
                            // entry for them.
                            case ESemantic.InstanceID:   return "gl_InstanceID";
                            case ESemantic.VertexID:   return "gl_VertexID";
                            case ESemantic.FrontFace:   return "gl_FrontFacing";
                        }
                        // Reached for any ESemantic value that has no case above, including a
                        // member added to the enum later, so such a value fails loudly instead of
                        // producing an empty name.
                        throw new ShaderGenerateException("Unknown semantic. Please update this function.");
                    }
            }
            // Reached when structType is anything other than the four interface structs, for
            // example a sampler or scalar type.
            throw new ShaderGenerateException("Unknown struct type. Please update this function.");
        }

        /// <summary>
        /// Reports that generated coordinates need no half-pixel shift for this target.
        /// </summary>
        public override bool NeedsHalfPixelOffset()
        {
            return false;
        }

        /// <summary>
        /// Maps an indexed semantic to its variable name. "TEXCOORD3" gives "TexCoord3", and
        /// "BLENDINDICES0" gives "BlendIndices0". It covers TEXCOORD0–11, COLOR0–4 and index 0 of
        /// the other five semantics, so a key such as "NORMAL1" is absent and the indexer would
        /// throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> SemanticToVarName{
            get 
            {
                // Builds the table once on first access. Later reads return the same instance, so
                // a caller that mutates it changes it for every later caller.
                if (m_SemanticToVarName == null)
                {
                    m_SemanticToVarName = new Dictionary<string, string>();
                    m_SemanticToVarName.Add("POSITION0", "Position0");
                    m_SemanticToVarName.Add("NORMAL0", "Normal0");
                    m_SemanticToVarName.Add("BINORMAL0", "Binormal0");
                    m_SemanticToVarName.Add("TANGENT0", "Tangent0");
                    m_SemanticToVarName.Add("TEXCOORD0", "TexCoord0");
                    m_SemanticToVarName.Add("TEXCOORD1", "TexCoord1");
                    m_SemanticToVarName.Add("TEXCOORD2", "TexCoord2");
                    m_SemanticToVarName.Add("TEXCOORD3", "TexCoord3");
                    m_SemanticToVarName.Add("TEXCOORD4", "TexCoord4");
                    m_SemanticToVarName.Add("TEXCOORD5", "TexCoord5");
                    m_SemanticToVarName.Add("TEXCOORD6", "TexCoord6");
                    m_SemanticToVarName.Add("TEXCOORD7", "TexCoord7");
                    m_SemanticToVarName.Add("TEXCOORD8", "TexCoord8");
                    m_SemanticToVarName.Add("TEXCOORD9", "TexCoord9");
                    m_SemanticToVarName.Add("TEXCOORD10", "TexCoord10");
                    m_SemanticToVarName.Add("TEXCOORD11", "TexCoord11");
                    m_SemanticToVarName.Add("COLOR0", "Color0");
                    m_SemanticToVarName.Add("COLOR1", "Color1");
                    m_SemanticToVarName.Add("COLOR2", "Color2");
                    m_SemanticToVarName.Add("COLOR3", "Color3");
                    m_SemanticToVarName.Add("COLOR4", "Color4");
                    m_SemanticToVarName.Add("BLENDWEIGHT0", "BlendWeight0");
                    m_SemanticToVarName.Add("BLENDINDICES0", "BlendIndices0");
                }

                return m_SemanticToVarName;
            }
        }
        /// <summary>
        /// Vertex input locations are fixed per semantic; location 8 takes NORMAL1, the tangent
        /// frame (LocalQTangent). TEXCOORD4 and above have no input slot, so looking those up
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, int> SemanticToLocationVsIn
        {
            // Built once on first read. The sixteen entries use locations 0–15, each location
            // exactly once, so no two vertex attributes collide.
            get 
            {
                if (m_SemanticToLocationVsIn == null)
                {
                    m_SemanticToLocationVsIn = new Dictionary<string, int>();
                    m_SemanticToLocationVsIn.Add("POSITION0", 0);
                    m_SemanticToLocationVsIn.Add("NORMAL0", 1);
                    m_SemanticToLocationVsIn.Add("BINORMAL0", 2);
                    m_SemanticToLocationVsIn.Add("TANGENT0", 3);
                    m_SemanticToLocationVsIn.Add("TEXCOORD0", 4);
                    m_SemanticToLocationVsIn.Add("TEXCOORD1", 5);
                    m_SemanticToLocationVsIn.Add("TEXCOORD2", 6);
                    m_SemanticToLocationVsIn.Add("TEXCOORD3", 7);
                    m_SemanticToLocationVsIn.Add("NORMAL1", 8);
                    m_SemanticToLocationVsIn.Add("COLOR0", 9);
                    m_SemanticToLocationVsIn.Add("COLOR1", 10);
                    m_SemanticToLocationVsIn.Add("COLOR2", 11);
                    m_SemanticToLocationVsIn.Add("COLOR3", 12);
                    m_SemanticToLocationVsIn.Add("COLOR4", 13);
                    m_SemanticToLocationVsIn.Add("BLENDWEIGHT0", 14);
                    m_SemanticToLocationVsIn.Add("BLENDINDICES0", 15);
                }
                return m_SemanticToLocationVsIn;
            }
        }

        /// <summary>
        /// Vertex-output locations. POSITION0 takes 1, TEXCOORDn takes n + 2 (TEXCOORD5 → 7,
        /// TEXCOORD11 → 13), and COLOR0 and COLOR1 take 14 and 15. Location 0 is unused, and COLOR2
        /// and above have no entry, so looking them up throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, int> SemanticToLocationVsOut
        {
            get 
            {
                // Built once on first read and shared by every later caller.
                if (m_SemanticToLocationVsOut == null)
                {
                    m_SemanticToLocationVsOut = new Dictionary<string, int>();
                    m_SemanticToLocationVsOut.Add("POSITION0", 1);
                    m_SemanticToLocationVsOut.Add("TEXCOORD0", 2);
                    m_SemanticToLocationVsOut.Add("TEXCOORD1", 3);
                    m_SemanticToLocationVsOut.Add("TEXCOORD2", 4);
                    m_SemanticToLocationVsOut.Add("TEXCOORD3", 5);
                    m_SemanticToLocationVsOut.Add("TEXCOORD4", 6);
                    m_SemanticToLocationVsOut.Add("TEXCOORD5", 7);
                    m_SemanticToLocationVsOut.Add("TEXCOORD6", 8);
                    m_SemanticToLocationVsOut.Add("TEXCOORD7", 9);
                    m_SemanticToLocationVsOut.Add("TEXCOORD8", 10);
                    m_SemanticToLocationVsOut.Add("TEXCOORD9", 11);
                    m_SemanticToLocationVsOut.Add("TEXCOORD10", 12);
                    m_SemanticToLocationVsOut.Add("TEXCOORD11", 13);
                    m_SemanticToLocationVsOut.Add("COLOR0", 14);
                    m_SemanticToLocationVsOut.Add("COLOR1", 15);
                }
                return m_SemanticToLocationVsOut; 
            }
        }

        /// <summary>
        /// Pixel-output locations follow the colour index directly: COLORn goes to location n for n
        /// from 0 to 4. Any other key, including POSITION0, has no entry here.
        /// </summary>
        public static Dictionary<string, int> SemanticToLocationPsOut
        {
            get 
            {
                // Built once on first read and shared by every later caller.
                if (m_SemanticToLocationPsOut == null)
                {
                    m_SemanticToLocationPsOut = new Dictionary<string, int>();
                    m_SemanticToLocationPsOut.Add("COLOR0", 0);
                    m_SemanticToLocationPsOut.Add("COLOR1", 1);
                    m_SemanticToLocationPsOut.Add("COLOR2", 2);
                    m_SemanticToLocationPsOut.Add("COLOR3", 3);
                    m_SemanticToLocationPsOut.Add("COLOR4", 4);
                }
                return m_SemanticToLocationPsOut;
            }
        }

        /// <summary>
        /// Formats one statement. It first removes every occurrence of "Out." and "In." anywhere in
        /// the text, then prefixes one tab per depth level and appends ";\n". For example, depth 2
        /// with "Out.Color0 = In.TexCoord0" gives "\t\tColor0 = TexCoord0;\n". A depth of zero or
        /// less adds no indent.
        /// </summary>
        public override string CreateCodeLine(string code, int depth)
        {
            // String.Replace matches the prefix anywhere, not only at the start of a name, so any
            // expression text containing "Out." or "In." loses those characters as well.
            code = code.Replace("Out.", "");
            code = code.Replace("In.", "");
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + code;
            retVal = retVal + ";\n";
            return retVal;
        }

        /// <summary>
        /// Indents like CreateCodeLine but leaves the text untouched, with no prefix stripping. It
        /// adds "//" with no space after it, so a comment of " note" gives "// note".
        /// </summary>
        public override string CreateCommentLine(string comment, int depth)
        {
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "//" + comment + "\n";
            return retVal;
        }

        public override string CreateEmptyLine()
        {
            return "\n";
        }

        /// <summary>
        /// Emits the layout qualifier that asks for depth and stencil tests before the fragment
        /// shader runs, as a complete line with its own newline.
        /// </summary>
        public override string CreateEarlyDepthStencilTag()
        {
            return "layout(early_fragment_tests) in;\n";
        }
        
        /// <summary>
        /// Builds a call with the inputs followed by the outputs in one argument list. For example,
        /// inputs [a, b] and outputs [c] give "f(a, b, c)", and both lists null or empty give
        /// "f()". A null list is skipped rather than treated as an error.
        /// </summary>
        public override string CallShaderFunction(string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters)
        {
            string retVal = string.Empty;
            retVal = retVal + functionName + "(";
            if (inputParameters != null)
            {
                // Count() and ElementAt() are called on each pass, so the sequence is enumerated
                // again per element. The sequence must give the same items each time it is
                // enumerated.
                for (int i = 0; i < inputParameters.Count(); ++i)
                {
                    if (i > 0)
                    {
                        retVal = retVal + ", ";
                    }
                    retVal = retVal + inputParameters.ElementAt(i);
                }
            }
            if (outputParameters != null)
            {
                for (int i = 0; i < outputParameters.Count(); ++i)
                {
                    // Puts a comma before the first output only when at least one input was
                    // written. With inputs [] and outputs [c, d], no comma goes before c and one
                    // goes before d.
                    if (i > 0 || inputParameters != null && inputParameters.Count() > 0)
                    {
                        retVal = retVal + ", ";
                    }
                    retVal = retVal + outputParameters.ElementAt(i);
                }
            }
            retVal = retVal + ")";

            return retVal;
        }

        /// <summary>
        /// Maps each abstract type to its GLSL name. Half and Double map to the same float names as
        /// Float, so precision is not distinct in the output. Matrix names swap the order: FloatRxC
        /// becomes matCxR (Float2x3 → mat3x2) because GLSL names columns first. The RowMajor
        /// variants give the same names as their plain counterparts.
        /// </summary>
        public override string GetTypeName(Types type)
        {
            switch (type)
            {
                case Types.Void:            return "void";
                case Types.Bool:            return "bool";
                case Types.Bool2:           return "bvec2";
                case Types.Bool3:           return "bvec3";
                case Types.Bool4:           return "bvec4";
                case Types.Int:             return "int";
                case Types.Int2:            return "ivec2";
                case Types.Int3:            return "ivec3";
                case Types.Int4:            return "ivec4";
                case Types.UInt:            return "uint";
                case Types.UInt2:           return "uvec2";
                case Types.UInt3:           return "uvec3";
                case Types.UInt4:           return "uvec4";
                case Types.Half:            return "float";
                case Types.Half2:           return "vec2";
                case Types.Half3:           return "vec3";
                case Types.Half4:           return "vec4";
                case Types.Float:           return "float";
                case Types.Float2:          return "vec2";
                case Types.Float3:          return "vec3";
                case Types.Float4:          return "vec4";
                case Types.Double:          return "float";
                case Types.Double2:         return "vec2";
                case Types.Double3:         return "vec3";
                case Types.Double4:         return "vec4";
                case Types.Float2x2:        return "mat2x2";
                case Types.Float2x3:        return "mat3x2";
                case Types.Float2x4:        return "mat4x2";
                case Types.Float3x2:        return "mat2x3";
                case Types.Float3x3:        return "mat3x3";
                case Types.Float3x4:        return "mat4x3";
                case Types.Float4x2:        return "mat2x4";
                case Types.Float4x3:        return "mat3x4";
                case Types.Float4x4:        return "mat4x4";
                case Types.Float2x2RowMajor:  return "mat2x2";
                case Types.Float2x3RowMajor:  return "mat3x2";
                case Types.Float2x4RowMajor:  return "mat4x2";
                case Types.Float3x2RowMajor:  return "mat2x3";
                case Types.Float3x3RowMajor:  return "mat3x3";
                case Types.Float3x4RowMajor:  return "mat4x3";
                case Types.Float4x2RowMajor:  return "mat2x4";
                case Types.Float4x3RowMajor:  return "mat3x4";
                case Types.Float4x4RowMajor:  return "mat4x4";
                case Types.VertexInput:            return "VertexInput";
                case Types.VertexOutput:           return "VertexOutput";
                case Types.PixelInput:             return "PixelInput";
                case Types.PixelOutput:            return "PixelOutput";
                case Types.Sampler2D:              return "sampler2D";
                case Types.SamplerCUBE:            return "samplerCube";
                // Shows a modal message box, which blocks until the user dismisses it, and then
                // returns an empty name, the same result as an unlisted type.
                case Types.SamplerState:
                {
                    MessageBox.Show("Types.SamplerState doesn't exist om GLSLOGLCodeGenerator!");
                    return "";
                }
                // Any other type value falls out of the switch, and the method returns an empty
                // string instead of throwing.
                default: break;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Returns the swizzle letter for X through W. Components.None and any other value give an
        /// empty string, which Mask relies on to drop unused slots.
        /// </summary>
        public override string GetComponentName(Components component)
        {
            switch (component)
            {
                case Components.X: return "x";
                case Components.Y: return "y";
                case Components.Z: return "z";
                case Components.W: return "w";
                default: break;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Builds a declaration without a semicolon; CreateCodeLine adds one when the text is
        /// passed through it. The semantic name is not used, and the array suffix appears only for
        /// lengths above 1. For example, (Float4, "c", 3) gives "vec4 c[3]", while a length of 0 or
        /// 1 gives "vec4 c".
        /// </summary>
        public override string DeclareVariable(Types type, string name, int arrayLength, string semanticName)
        {
            StringBuilder retVal = new StringBuilder();
            retVal.Append(GetTypeName(type));
            retVal.Append(" ");
            retVal.Append(name);
            if (arrayLength > 1)
            {
                retVal.Append("[");
                retVal.Append(arrayLength);
                retVal.Append("]");
            }
            return retVal.ToString();
        }
        
        /// <summary>
        /// Builds a constructor from up to four parts, skipping any that are null or empty and
        /// putting commas only between parts that are present. For example, Float3 with "a", "",
        /// "b", null gives "vec3(a, b)". If every part is empty the result is "vec3()".
        /// </summary>
        public override string Combine(Types resultType, string v1, string v2, string v3, string v4)
        {
            int valueCounter = 0;
            string retVal = GetTypeName(resultType) + "(";
            if (!string.IsNullOrEmpty(v1))
            {
                retVal = retVal + v1;
                valueCounter++;
            }
            if (!string.IsNullOrEmpty(v2))
            {
                if (valueCounter > 0)
                {
                    retVal = retVal + ", ";
                }
                retVal = retVal + v2;
                valueCounter++;
            }
            if (!string.IsNullOrEmpty(v3))
            {
                if (valueCounter > 0)
                {
                    retVal = retVal + ", ";
                }
                retVal = retVal + v3;
                valueCounter++;
            }
            if (!string.IsNullOrEmpty(v4))
            {
                if (valueCounter > 0)
                {
                    retVal = retVal + ", ";
                }
                retVal = retVal + v4;
                valueCounter++;
            }
            retVal = retVal + ")";
            return retVal;
        }
        
        /// <summary>
        /// Writes a conversion as a GLSL constructor call, for example Int with "x" gives "int(x)".
        /// An unmapped target type leaves just "(x)".
        /// </summary>
        public override string Cast(string value, Types targetType)
        {
            return GetTypeName(targetType) + "(" + value + ")";
        }

        /// <summary>
        /// Emits the lower-case GLSL boolean literals, which the vector forms below reuse for each
        /// component.
        /// </summary>
        public override string CreateBool(bool xValue)
        {
            return (xValue == false ? "false" : "true");
        }
        public override string CreateBool2(bool xValue, bool yValue)
        {
            return "bvec2(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ")";
        }
        public override string CreateBool3(bool xValue, bool yValue, bool zValue)
        {
            return "bvec3(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ")";
        }
        public override string CreateBool4(bool xValue, bool yValue, bool zValue, bool wValue)
        {
            return "bvec4(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ", " + CreateBool(wValue) + ")";
        }
        /// <summary>
        /// Invariant culture keeps the output free of locale-specific formatting, so -5 prints as
        /// "-5".
        /// </summary>
        public override string CreateInt(int xValue)
        {
            return xValue.ToString(CultureInfo.InvariantCulture);
        }
        public override string CreateInt2(int xValue, int yValue)
        {
            return "ivec2(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ")";
        }
        public override string CreateInt3(int xValue, int yValue, int zValue)
        {
            return "ivec3(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ")";
        }
        public override string CreateInt4(int xValue, int yValue, int zValue, int wValue)
        {
            return "ivec4(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ", " + CreateInt(wValue) + ")";
        }
        /// <summary>
        /// Prints the decimal digits with no "u" suffix, so 7 becomes "7".
        /// </summary>
        public override string CreateUInt(uint xValue)
        {
            return xValue.ToString();
        }
        public override string CreateUInt2(uint xValue, uint yValue)
        {
            return "uvec2(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ")";
        }
        public override string CreateUInt3(uint xValue, uint yValue, uint zValue)
        {
            return "uvec3(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ")";
        }
        public override string CreateUInt4(uint xValue, uint yValue, uint zValue, uint wValue)
        {
            return "uvec4(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ", " + CreateUInt(wValue) + ")";
        }
        /// <summary>
        /// Prints the value with invariant culture and adds nothing, so 1 becomes "1" and 0.5
        /// becomes "0.5". Unlike CreateFloat, no decimal point or suffix is added.
        /// </summary>
        public override string CreateHalf(float xValue)
        {
            return xValue.ToString(CultureInfo.InvariantCulture);
        }
        public override string CreateHalf2(float xValue, float yValue)
        {
            return "vec2(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ")";
        }
        public override string CreateHalf3(float xValue, float yValue, float zValue)
        {
            return "vec3(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ")";
        }
        public override string CreateHalf4(float xValue, float yValue, float zValue, float wValue)
        {
            return "vec4(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ", " + CreateHalf(wValue) + ")";
        }
        /// <summary>
        /// Makes a float literal with an "f" suffix. A whole number gets ".0f" so it is not read as
        /// an integer: 2 → "2" → "2.0f". Values that already contain a point or an exponent just
        /// get "f": 0.5 → "0.5f", 1E+20 → "1E+20f".
        /// </summary>
        public override string CreateFloat(float xValue)
        {
            string retVal = xValue.ToString(CultureInfo.InvariantCulture);
            if (!retVal.Contains('.') && !retVal.Contains('E') && !retVal.Contains('e'))
            {
                retVal += ".0f";
            }
            else
            {
                retVal += "f";
            }
            return retVal;
        }
        public override string CreateFloat2(float xValue, float yValue)
        {
            return "vec2(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ")";
        }
        public override string CreateFloat3(float xValue, float yValue, float zValue)
        {
            return "vec3(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ")";
        }
        public override string CreateFloat4(float xValue, float yValue, float zValue, float wValue)
        {
            return "vec4(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ", " + CreateFloat(wValue) + ")";
        }
        /// <summary>
        /// Prints with invariant culture and no suffix. The vector forms use vec constructors,
        /// matching GetTypeName, which maps Double types to float types.
        /// </summary>
        public override string CreateDouble(double xValue)
        {
            return xValue.ToString(CultureInfo.InvariantCulture);
        }
        public override string CreateDouble2(double xValue, double yValue)
        {
            return "vec2(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ")";
        }
        public override string CreateDouble3(double xValue, double yValue, double zValue)
        {
            return "vec3(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ")";
        }
        public override string CreateDouble4(double xValue, double yValue, double zValue, double wValue)
        {
            return "vec4(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ", " + CreateDouble(wValue) + ")";
        }

        /// <summary>
        /// The scalar expression text is copied into every slot, so an expression such as "f(x)"
        /// appears, and is evaluated, once per component.
        /// </summary>
        public override string CreateVec2FromScalar(string scalar)
        {
            return "vec2(" + scalar + ", " + scalar + ")";
        }

        public override string CreateVec2FromScalarAndScalar(string scalar1, string scalar2)
        {
            return "vec2(" + scalar1 + ", " + scalar2 + ")";
        }

        public override string CreateVec3FromScalar(string scalar)
        {
            return "vec3(" + scalar + ", " + scalar + ", " + scalar + ")";
        }

        public override string CreateVec3FromScalars(string scalar1, string scalar2, string scalar3)
        {
            return "vec3(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ")";
        }

        /// <summary>
        /// Relies on GLSL constructors taking a vec2 plus one scalar to fill three components in
        /// order.
        /// </summary>
        public override string CreateVec3FromVec2AndScalar(string float2, string scalar)
        {
            return "vec3(" + float2 + ", " + scalar + ")";
        }

        public override string CreateVec4FromScalar(string scalar)
        {
            return "vec4(" + scalar + ", " + scalar + ", " + scalar + ", " + scalar + ")";
        }

        public override string CreateVec4FromScalars(string scalar1, string scalar2, string scalar3, string scalar4)
        {
            return "vec4(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ", " + scalar4 + ")";
        }

        /// <summary>
        /// Fills x and y from the first vec2 and z and w from the second.
        /// </summary>
        public override string CreateVec4FromVec2AndVec2(string vec2_1, string vec2_2)
        {
            return "vec4(" + vec2_1 + ", "  + vec2_2 + ")";
        }

        public override string CreateVec4FromVec3AndScalar(string float3, string scalar)
        {
            return "vec4(" + float3 + ", " + scalar + ")";
        }
        
        /// <summary>
        /// GLSL fills matrix constructors column by column, so (x1, y1) becomes the first column
        /// and (x2, y2) the second.
        /// </summary>
        public override string CreateMat2x2(string x1, string y1, string x2, string y2)
        {
            return "mat2x2(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")";
        }

        /// <summary>
        /// Arguments fill columns in order: (x1, y1, z1) is column 0, (x2, y2, z2) is column 1 and
        /// (x3, y3, z3) is column 2.
        /// </summary>
        public override string CreateMat3x3(string x1, string y1, string z1, string x2, string y2, string z2, string x3, string y3, string z3)
        {
            return "mat3x3(" + x1 + ", " + y1 + ", " + z1 + ", " + x2 + ", " + y2 + ", " + z2 + ", " + x3 + ", " + y3 + ", " + z3 + ")";
        }

        public override string CreateMat3x3(string vec3_1, string vec3_2, string vec3_3)
        {
            return "mat3x3(" + vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
        }

        /// <summary>
        /// Takes the upper-left 3×3 block of a 4×4 matrix. In GLSL m[i] is column i, so the xyz of
        /// columns 0–2 become the new columns. The matrix expression text appears three times in
        /// the result.
        /// </summary>
        public override string CreateMat3x3(string mat4x4) {
            return "mat3x3(" + mat4x4 + "[0].xyz, " + mat4x4 + "[1].xyz, " + mat4x4 + "[2].xyz)";
        }

        public override string CreateMat4x4(string vec4_1, string vec4_2, string vec4_3, string vec4_4)
        {
            return "mat4x4(" + vec4_1 + ", " + vec4_2 + ", " + vec4_3 + ", " + vec4_4 + ")";
        }

        #region Operations
        /// <summary>
        /// Assignment without a semicolon; CreateCodeLine adds one.
        /// </summary>
        public override string Equalize(string lValue, string rValue)
        {
            return lValue + " = " + rValue;
        }
        /// <summary>
        /// The arithmetic operators wrap their result in parentheses, so nesting them keeps the
        /// intended grouping. For example, Multiply(Add("a", "b"), "c") gives "((a + b) * c)".
        /// </summary>
        public override string Add(string value1, string value2)
        {
            return "(" + value1 + " + " + value2 + ")";
        }
        public override string Subtract(string value1, string value2)
        {
            return "(" + value1 + " - " + value2 + ")";
        }
        public override string Multiply(string value1, string value2)
        {
            return "(" + value1 + " * " + value2 + ")";
        }
        public override string Divide(string value1, string value2)
        {
            return "(" + value1 + " / " + value2 + ")";
        }
        public override string Negate(string value)
        {
            return "-(" + value + ")";
        }
        public override string Not(string value)
        {
            return "!(" + value + ")";
        }
        /// <summary>
        /// The comparison operators are not wrapped in parentheses, so where the text is placed
        /// inside a larger expression it binds by GLSL operator precedence.
        /// </summary>
        public override string LessThan(string value1, string value2)
        {
            return value1 + " < " + value2;
        }
        public override string GreaterThan(string value1, string value2)
        {
            return value1 + " > " + value2;
        }
        public override string Equals(string value1, string value2)
        {
            return value1 + " == " + value2;
        }
        public override string NotEquals(string value1, string value2)
        {
            return value1 + " != " + value2;
        }
        public override string LessThanOrEqual(string value1, string value2)
        {
            return value1 + " <= " + value2;
        }
        public override string GreaterThanOrEqual(string value1, string value2)
        {
            return value1 + " >= " + value2;
        }
        /// <summary>
        /// The GLSL * operator performs the linear-algebra product when both operands are matrices,
        /// or a matrix and a vector. Operand order is kept as given, and with column-major matrices
        /// that order decides which side is transformed.
        /// </summary>
        public override string MultiplyMatrix(string value1, string value2)
        {
            return "(" + value1 + " * " + value2 + ")";
        }
        #endregion

        #region Functions
        public override string Abs(string value)
        {
            return "abs(" + value + ")";
        }
        /// <summary>
        /// dFdx and dFdy are the GLSL screen-space derivative functions for fragment shaders.
        /// </summary>
        public override string DDX(string value)
        {
            return "dFdx(" + value + ")";
        }
        public override string DDY(string value)
        {
            return "dFdy(" + value + ")";
        }
        public override string Ceil(string value)
        {
            return "ceil(" + value + ")";
        }
        public override string Clamp(string value, string min, string max)
        {
            return "clamp(" + value + ", " + min + ", " + max + ")";
        }
        /// <summary>
        /// Produces a whole statement rather than an expression, "if(clip(v)) discard", with no
        /// semicolon. It is meant to go through CreateCodeLine, not to be nested in another
        /// expression.
        /// </summary>
        public override string Clip(string value)
        {
            return "if(clip(" + value + ")) discard";
        }
        public override string Cosine(string value)
        {
            return "cos(" + value + ")";
        }
        public override string Cross(string value1, string value2)
        {
            return "cross(" + value1 + ", " + value2 + ")";
        }
        public override string Distance(string value1, string value2)
        {
            return "distance(" + value1 + ", " + value2 + ")";
        }
        public override string Dot(string value1, string value2)
        {
            return "dot(" + value1 + ", " + value2 + ")";
        }
        public override string Floor(string value)
        {
            return "floor(" + value + ")";
        }
        /// <summary>
        /// Truncated remainder x − y·trunc(x/y), whose sign follows the dividend. For (-3.5, 2):
        /// -3.5/2 = -1.75, trunc gives -1, and -3.5 − 2·(-1) = -1.5, whereas GLSL mod would give
        /// 0.5. Each operand's text appears twice.
        /// </summary>
        public override string FMod(string value1, string value2)
        {
            return "(" + value1 + " - " + value2 + " * trunc(" + value1 + " / " + value2 + "))";
        }
        public override string Frac(string value)
        {
            return "fract("+ value + ")";            
        }
        /// <summary>
        /// The sampler-state argument is not used because GLSL samplers carry their own state. The
        /// last argument selects the component (0 red, 1 green, 2 blue, 3 alpha), and textureGather
        /// returns that component from the four texels of the bilinear footprint as a vec4.
        /// </summary>
        public override string GatherRed(string samplerName, string samplerState, string texCoords)
        {
            return "textureGather(" + samplerName + ", " + texCoords + ", 0)";
        }
        public override string GatherGreen(string samplerName, string samplerState, string texCoords)
        {
            return "textureGather(" + samplerName + ", " + texCoords + ", 1)";
        }
        public override string GatherBlue(string samplerName, string samplerState, string texCoords)
        {
            return "textureGather(" + samplerName + ", " + texCoords + ", 2)";
        }
        public override string GatherAlpha(string samplerName, string samplerState, string texCoords)
        {
            return "textureGather(" + samplerName + ", " + texCoords + ", 3)";
        }
        public override string InverseSquareRoot(string value)
        {
            return "inversesqrt(" + value + ")";
        }
        public override string Length(string value)
        {
            return "length(" + value + ")";
        }
        /// <summary>
        /// mix computes value1 + (value2 − value1)·t, the same linear interpolation in GLSL's
        /// naming.
        /// </summary>
        public override string Lerp(string value1, string value2, string interpolationValue)
        {
            return "mix(" + value1 + ", " + value2 + ", " + interpolationValue + ")";
        }
        /// <summary>
        /// fma computes value1·value2 + value3.
        /// </summary>
        public override string Mad(string value1, string value2, string value3)
        {
            return "fma(" + value1 + ", " + value2 + ", " + value3 + ")";
        }
        public override string Max(string value1, string value2)
        {
            return "max(" + value1 + ", " + value2 + ")";
        }
        public override string Min(string value1, string value2)
        {
            return "min(" + value1 + ", " + value2 + ")";
        }
        public override string Normalize(string value)
        {
            return "normalize(" + value + ")";
        }
        public override string Power(string value, string power)
        {
            return "pow(" + value + ", " + power + ")";
        }
        public override string Rcp(string value)
        {
            // The result is wrapped in parentheses, so it can be placed inside a larger
            // expression as is.
            return "(1.0 / " + value + ")";
        }
        /// <summary>
        /// Clamps to the range 0 to 1, written with integer literals for the bounds.
        /// </summary>
        public override string Saturate(string value)
        {
            return "clamp(" + value + ", 0, 1)";
        }
        public override string Sign(string value)
        {
            return "sign(" + value + ")";
        }
        public override string Sine(string value)
        {
            return "sin(" + value + ")";
        }
        /// <summary>
        /// The arguments are reordered because GLSL smoothstep takes (edge0, edge1, x): the value
        /// moves to the last position and min and max come first.
        /// </summary>
        public override string SmoothStep(string value, string min, string max)
        {
            return "smoothstep(" + min + ", " + max + ", " + value + ")";
        }
        public override string SquareRoot(string value)
        {
            return "sqrt(" + value + ")";
        }
        /// <summary>
        /// Arguments pass through in order to GLSL step(edge, x), which gives 0 where x &lt; edge
        /// and 1 otherwise.
        /// </summary>
        public override string Step(string value1, string value2)
        {
            return "step(" + value1 + ", " + value2 + ")";
        }
        public override string Tangent(string value)
        {
            return "tan(" + value + ")";
        }
        public override string Trunc(string value)
        {
            return "trunc(" + value + ")";
        }
        /// <summary>
        /// The texture-sampling methods also ignore the sampler-state argument. 2D and cube
        /// sampling produce the same overloaded texture and textureLod calls, and the sampler's
        /// declared type picks the lookup.
        /// </summary>
        public override string Sample2DTexture(string samplerName, string samplerState, string texCoords)
        {
            return "texture(" + samplerName + ", " + texCoords + ")";
        }
        public override string Sample2DTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
        {
            return "textureLod(" + samplerName + ", " + texCoords + ", " + lod + ")";
        }
        public override string SampleCubeTexture(string samplerName, string samplerState, string texCoords)
        {
            return "texture(" + samplerName + ", " + texCoords + ")";
        }
        public override string SampleCubeTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
        {
            return "textureLod(" + samplerName + ", " + texCoords + ", " + lod + ")";
        }
        /// <summary>
        /// A null or empty parameter array gives "name()". Otherwise the parameters are joined with
        /// ", " in order, for example ("f", ["a", "b"]) gives "f(a, b)".
        /// </summary>
        public override string CallLibraryFunction(string functionName, string[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                return functionName + "()";
            }
            else
            {
                string retVal = functionName + "(" + parameters[0];
                for (int i = 1; i < parameters.Length; ++i)
                {
                    retVal = retVal + ", " + parameters[i];
                }
                return retVal + ")";
            }
        }
        #endregion

        #region Math
        /// <summary>
        /// Appends a swizzle. The dot is added only when at least one component is not None, and
        /// None slots add nothing. For example, ("v", X, Y, None, None) gives "v.xy", and four None
        /// values leave "v" unchanged.
        /// </summary>
        public override string Mask(string value, Components c1, Components c2, Components c3, Components c4)
        {
            var result = value;
            if (c1 != Components.None || c2 != Components.None || c3 != Components.None || c4 != Components.None)
            {
                result += ".";
            }

            result += GetComponentName(c1);
            result += GetComponentName(c2);
            result += GetComponentName(c3);
            result += GetComponentName(c4);

            return result;
        }

        /// <summary>
        /// When the index starts with a digit and contains a dot, only the part before the first
        /// dot is kept, so a float literal such as "3.0f" becomes the integer index "3". An index
        /// such as "i.x" starts with a letter and is kept whole. An empty index gives "v[]".
        /// </summary>
        public override string Index(string value, string index)
        {
            if (index.Length > 0 && Char.IsDigit(index[0]) && index.Contains('.'))
            {
                index = index.Split('.')[0]; 
            }
            return value + "[" + index + "]";
        }
        #endregion

        #region Statements
#pragma warning disable 0219
        /// <summary>
        /// Emits the closing brace at the given indent. The Open methods below put their brace at
        /// that same depth, so a block opened and closed at one depth lines up.
        /// </summary>
        public override string CloseStatement(int depth)
        {
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "}\n";
            return retVal;
        }
        /// <summary>
        /// Writes the condition line and then the opening brace on its own line, each indented by
        /// depth tabs, for example depth 1 gives "\tif(c)\n\t{\n". The body's depth and the closing
        /// brace are left to later calls.
        /// </summary>
        public override string OpenIfStatement(string conditional, int depth)
        {
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "if(" + conditional + ")\n";
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "{\n";
            return retVal;
        }
        /// <summary>
        /// Same layout as OpenIfStatement with "else if". It is expected to follow a CloseStatement
        /// of the previous branch.
        /// </summary>
        public override string OpenElseIfStatement(string conditional, int depth)
        {
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "else if(" + conditional + ")\n";
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "{\n";
            return retVal;
        }
        /// <summary>
        /// Same layout as OpenIfStatement with a bare "else" line and no condition.
        /// </summary>
        public override string OpenElseStatement(int depth)
        {
            string retVal = string.Empty;
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "else\n";
            for (int i = 0; i < depth; ++i)
            {
                retVal = retVal + "\t";
            }
            retVal = retVal + "{\n";
            return retVal;
        }
#pragma warning restore 0219

        #endregion
        /// <summary>
        /// Returns the prefix used to reach input-struct members. CreateCodeLine strips "In."
        /// again, so in lines passed through it inputs are referred to by bare name.
        /// </summary>
        public override string AddInputVariableUseString()
        {
            return "In.";
        }

        /// <summary>
        /// Returns the name unchanged, so no variable name is rewritten for defines here.
        /// </summary>
        public override string CheckVariableNameForDefine(string varName)
        {
            return varName;
        }
    }    
}
