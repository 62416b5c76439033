/*
 * Turns the material generator's abstract shader operations into GLSL source text for OpenGL,
 * declaring "#version 150", column-major matrices and row-major uniforms. Most methods take
 * expression strings and return a larger expression string. Arithmetic, comparison and negation
 * results come back wrapped in parentheses, so callers can nest them without tracking precedence.
 * CreateCodeLine, CreateCommentLine and the if/else/close builders turn expressions into indented,
 * terminated lines. CreateCodeLine also strips the "In." and "Out." prefixes, so struct member
 * accesses become plain variable names. The only stored state is the static
 * semantic-to-variable-name table, built on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;

namespace MaterialGenerator
{
    /// <summary>
    /// This class implements the Interface IShaderCodeGenerator methods to generate GLSL code.
	/// https://www.khronos.org/opengl/wiki/Core_Language_(GLSL)
    /// </summary>
    public class GLSLOGLCodeGenerator : ShaderCodeGenerator
    {
        /// <summary>
        /// Returns EMaterialGeneratorType.eMatGenType_GLSL_OGL.
        /// </summary>
        /// <returns>Generator type.</returns>
        public override EMaterialGeneratorType GetGeneratorType()
        {
            return EMaterialGeneratorType.eMatGenType_GLSL_OGL;
        }

        public override string VersionNumber()
        {
            // This exact text is used as the version directive, so a GLSL 1.50 compiler handles
            // the output; features from later versions must come from extensions or be written out
            // by hand, as Mad and FMod do.
            return "#version 150";
        }

        public override EMaterialGeneratorMatrixOrder GetMatrixOrder()
        {
            // Reports column-major order for matrices built in shader code, which matches how GLSL
            // constructors fill matrices (see CreateMat2x2).
            return EMaterialGeneratorMatrixOrder.col_major;
        }

        public override EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder()
        {
            // Uniform matrices are reported as row-major, unlike the in-shader order
            // GetMatrixOrder returns.
            return EMaterialGeneratorMatrixOrder.row_major;
        }

        /// <summary>
        /// Returns the Semantic as a valid string.
        /// </summary>
        /// <param name="structType">The semantic data type.</param>
        /// <param name="semantic">The semantic.</param>
        /// <returns>A valid Semantic string.</returns>
        public override string GetSemantic(Types structType, ESemantic semantic)
        {
            // This first switch only checks the struct type: all four vertex and pixel
            // input/output structs accept the same set of semantics, and any other type throws.
            switch(structType)
            {
                case Types.VertexInput: // FALLTHROUGH
                case Types.VertexOutput:

                case Types.PixelInput:  // FALLTHROUGH
                case Types.PixelOutput:
					break;
                default:
                    throw new ShaderGenerateException("Unknown struct type. Please update this function.");
            }

            // Returns the bare semantic name without an index; the indexed forms such as
            // "TEXCOORD0" are the keys of SemanticToVarName.
            switch (semantic)
            {
                case ESemantic.Position:
                    return "POSITION";
                case ESemantic.Normal:
                    return "NORMAL";
				case ESemantic.Binormal:
					return "BINORMAL";
				case ESemantic.Tangent:
					return "TANGENT";
                case ESemantic.TexCoord:
                    return "TEXCOORD";
				case ESemantic.Color:
					return "COLOR";
				case ESemantic.BlendWeight:
					return "BLENDWEIGHT";
				case ESemantic.BlendIndices:
					return "BLENDINDICES";

                // These three map straight to GLSL built-in variables instead of to a semantic
                // name, so the generated code reads the built-ins directly.
                case ESemantic.InstanceID:
                    return "gl_InstanceID";
                case ESemantic.VertexID:
                    return "gl_VertexID";
                case ESemantic.FrontFace:
                    return "gl_FrontFacing";
                default:
                    throw new ShaderGenerateException("Unknown semantic. Please update this function.");
            }
        }

        public override bool NeedsHalfPixelOffset()
        {
            //true for MS HLSL.
            //false for OGL
            return false;
        }

        /// <summary>
        /// Backing field for SemanticToVarName; stays null until the property is first read.
        /// </summary>
        private static Dictionary<string, string> m_SemanticToVarName;
        public static Dictionary<string, string> SemanticToVarName
        {
            get
            {
                if (m_SemanticToVarName == null)
                {
                    // The table is filled once and then reused by every later read. Each key is a
                    // semantic name plus its index, for example "TEXCOORD2", and each value is the
                    // matching variable name, for example "TexCoord2".
                    m_SemanticToVarName = new Dictionary<string, string>();

                    // VertexInput
                    m_SemanticToVarName.Add("POSITION0", "Position0");
                    m_SemanticToVarName.Add("NORMAL0", "Normal0");
                    m_SemanticToVarName.Add("BINORMAL0", "Binormal0");
                    m_SemanticToVarName.Add("TANGENT0", "Tangent0");
                    m_SemanticToVarName.Add("TEXCOORD0", "TexCoord0");
                    m_SemanticToVarName.Add("TEXCOORD1", "TexCoord1");
                    m_SemanticToVarName.Add("TEXCOORD2", "TexCoord2");
                    m_SemanticToVarName.Add("TEXCOORD3", "TexCoord3");
					m_SemanticToVarName.Add("COLOR0", "Color0");
					m_SemanticToVarName.Add("COLOR1", "Color1");
					m_SemanticToVarName.Add("COLOR2", "Color2");
					m_SemanticToVarName.Add("COLOR3", "Color3");
					m_SemanticToVarName.Add("COLOR4", "Color4");
					m_SemanticToVarName.Add("BLENDWEIGHT0", "BlendWeight0");
					m_SemanticToVarName.Add("BLENDINDICES0", "BlendIndices0");
                }

                // Holds fifteen entries: one each for position, normal, binormal, tangent, blend
                // weight and blend indices, four texture coordinate slots and five color slots.
                return m_SemanticToVarName;
            }
        }

        public override string CreateCodeLine(string code, int depth)
        {
            // Removes every "In." and "Out." in the text, so "Out.Color0 = In.TexCoord0" becomes
            // "Color0 = TexCoord0". The match is a plain substring, so any longer name that ends
            // in "In" or "Out" and is followed by a dot is shortened too; for example "gIn.x"
            // becomes "gx".
            code = code.Replace("Out.", "");
            code = code.Replace("In.", "");

            string codeLine = String.Empty;
            // Adds one tab per depth level; a depth of zero or less adds none. For example, depth
            // 2 and "a = b" give "\t\ta = b;\n".
            for (int i = 0; i < depth; ++i)
            {
                codeLine += "\t";
            }

            codeLine += code;
            // The semicolon is always added here, so callers pass the statement without one. Clip
            // depends on this for its "discard".
            codeLine += ";\n";

            return codeLine;
        }

        public override string CreateCommentLine(string comment, int depth)
        {
            string codeLine = String.Empty;
            for (int i = 0; i < depth; ++i)
            {
                codeLine += "\t";
            }

            // No space is put after the slashes, so the comment text must start with its own space
            // if one is wanted.
            codeLine += "//" + comment + "\n";
            return codeLine;
        }

        public override string CreateEmptyLine()
        {
            return "\n";
        }

        public override string CreateEarlyDepthStencilTag()
        {
            // This makes depth and stencil tests run before the fragment shader. The layout
            // qualifier needs GLSL 4.20 or the image load/store extension; VersionNumber declares
            // 150, so Shader.GenerateShaderCode enables the extension after the version line.
            return "layout(early_fragment_tests) in;\n";
        }

        public override string CallShaderFunction(string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters)
        {
            // Produces "name(inputs..., outputs...)". Inputs come first, then outputs, and a null
            // list counts as empty. For example, inputs {a, b} and outputs {c} give "name(a, b,
            // c)".
            string resultString = String.Empty;
            resultString += functionName + "(";

            if (inputParameters != null)
            {
                // Count and ElementAt are called on the IEnumerable on each pass, so the sequence
                // is enumerated again every time and must give the same items each time.
                for (int i = 0; i < inputParameters.Count(); ++i)
                {
                    if (i > 0)
                    {
                        resultString += ", ";
                    }

                    resultString += inputParameters.ElementAt(i);
                }
            }

            if (outputParameters != null)
            {
                for (int i = 0; i < outputParameters.Count(); ++i)
                {
                    // A comma is needed before the first output only when at least one input was
                    // written; otherwise "name(c)" would come out as "name(, c)".
                    if (i > 0 ||
                        (inputParameters != null && inputParameters.Count() > 0))
                    {
                        resultString += ", ";
                    }

                    resultString += outputParameters.ElementAt(i);
                }
            }

            resultString += ")";

            return resultString;
        }

        public override string GetTypeName(Types type)
        {

            // Maps each abstract type to its GLSL name. Half and Double types share the float
            // names, so the output uses single precision for all of them.
            switch (type)
            {
                case Types.Void:
                    return "void";

                case Types.Bool:
                    return "bool";
                case Types.Bool2:
                    return "bvec2";
                case Types.Bool3:
                    return "bvec3";
                case Types.Bool4:
                    return "bvec4";

                case Types.Int:
                    return "int";
                case Types.Int2:
                    return "ivec2";
                case Types.Int3:
                    return "ivec3";
                case Types.Int4:
                    return "ivec4";

                case Types.UInt:
                    return "uint";
                case Types.UInt2:
                    return "uvec2";
                case Types.UInt3:
                    return "uvec3";
                case Types.UInt4:
                    return "uvec4";

                case Types.Half:
                    return "float";
                case Types.Half2:
                    return "vec2";
                case Types.Half3:
                    return "vec3";
                case Types.Half4:
                    return "vec4";

                case Types.Float:
                    return "float";
                case Types.Float2:
                    return "vec2";
                case Types.Float3:
                    return "vec3";
                case Types.Float4:
                    return "vec4";

                case Types.Double:
                    // Here should be "double" but we need OpenGL2 support
                    return "float";
                case Types.Double2:
                    return "vec2";
                case Types.Double3:
                    return "vec3";
                case Types.Double4:
                    return "vec4";
                // GLSL names matrices as matCxR, with columns first, while these enum names put
                // rows first. So Float2x3 (2 rows, 3 columns) becomes mat3x2, and Float4x2 becomes
                // mat2x4.
                case Types.Float2x2:
                    return "mat2x2";
                case Types.Float2x3:
                    return "mat3x2";
                case Types.Float2x4:
                    return "mat4x2";
                case Types.Float3x2:
                    return "mat2x3";
                case Types.Float3x3:
                    return "mat3x3";
                case Types.Float3x4:
                    return "mat4x3";
                case Types.Float4x2:
                    return "mat2x4";
                case Types.Float4x3:
                    return "mat3x4";
                case Types.Float4x4:
                    return "mat4x4";

                // Row-major variants map to the same GLSL names as the plain ones; the type name
                // carries no layout here, so GetMatrixOrder and GetUniformsMatrixOrder give the
                // layout.
                case Types.Float2x2RowMajor:
                    return "mat2x2";
                case Types.Float2x3RowMajor:
                    return "mat3x2";
                case Types.Float2x4RowMajor:
                    return "mat4x2";
                case Types.Float3x2RowMajor:
                    return "mat2x3";
                case Types.Float3x3RowMajor:
                    return "mat3x3";
                case Types.Float3x4RowMajor:
                    return "mat4x3";
                case Types.Float4x2RowMajor:
                    return "mat2x4";
                case Types.Float4x3RowMajor:
                    return "mat3x4";
                case Types.Float4x4RowMajor:
                    return "mat4x4";

                case Types.VertexInput:
                     return "VertexInput";
                case Types.VertexOutput:
                     return "VertexOutput";
                case Types.PixelInput:
                     return "PixelInput";
                case Types.PixelOutput:
                    return "PixelOutput";
                case Types.Sampler2D:
                    return "sampler2D";
                case Types.SamplerCUBE:
                    return "samplerCube";
                // There is no separate sampler state in this output, because GLSL samplers hold
                // both texture and filter settings. This case shows a message box and returns an
                // empty name, and the sampling methods ignore their samplerState argument.
                case Types.SamplerState:
                    MessageBox.Show("Types.SamplerState doesn't exist om GLSLOGLCodeGenerator!");
                    return "";
            }

            // Any type not listed, including Double2 through Double4 being listed but a new enum
            // value not, falls through to an empty string rather than throwing, unlike
            // GetSemantic.
            return String.Empty;
        }

        public override string GetComponentName(Components component)
        {
            switch (component)
            {
                case Components.X:
                    return "x";
                case Components.Y:
                    return "y";
                case Components.Z:
                    return "z";
                case Components.W:
                    return "w";
            }

            // Components.None and any other unlisted value give an empty string; Mask relies on
            // this to leave out unused swizzle slots.
            return String.Empty;
        }

        public override string DeclareVariable(Types type, string name, int arrayLength, string semanticName)
        {
            string result = GetTypeName(type) + " " + name;

            // A length of 0 or 1 declares a plain variable. For example, (Float4, "v", 3) gives
            // "vec4 v[3]". The semantic name is not used in this output.
            if (arrayLength > 1)
            {
                result += "[" + arrayLength + "]";
            }

            return result;
        }

        public override string Combine(Types resultType, string v1, string v2, string v3, string v4)
        {
            // Builds a constructor call from up to four parts and skips any that are null or
            // empty. ctr counts the parts already written, so a comma goes only between parts. For
            // example, (Float3, "a", "", "b", null) gives "vec3(a, b)".
            int ctr = 0;
            string result = GetTypeName(resultType) + "(";

            if (!String.IsNullOrEmpty(v1))
            {
                result += v1;
                ctr++;
            }

            if (!String.IsNullOrEmpty(v2))
            {
                if (ctr > 0)
                {
                    result += ", ";
                }
                result += v2;
                ctr++;
            }

            if (!String.IsNullOrEmpty(v3))
            {
                if (ctr > 0)
                {
                    result += ", ";
                    
                }
                result += v3;
                ctr++;
            }

            if (!String.IsNullOrEmpty(v4))
            {
                if (ctr > 0)
                {
                    result += ", ";
                }
                result += v4;
                ctr++;
            }

            result += ")";

            return result;
        }

        public override string Cast(string value, Types targetType)
        {
            // A cast is written as a constructor call, for example Cast("x", Int) gives "int(x)".
            return GetTypeName(targetType) + "(" + value + ")";
        }

        public override string CreateBool(bool xValue)
        {
            return xValue ? "true" : "false";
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

        public override string CreateInt(int xValue)
        {
            // Invariant culture keeps a plain "-" sign and no group separators, whatever the
            // machine's locale.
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

        public override string CreateHalf(float xValue)
        {
            // Written without a suffix or forced decimal point, so 2.0f becomes "2". The vecN
            // constructors below accept such values and convert them.
            return xValue.ToString(CultureInfo.InvariantCulture);
        }

        public override string CreateHalf2(float xValue, float yValue)
        {
            float x = (Single)xValue;
            float y = (Single)yValue;

            return "vec2(" + CreateHalf(x) + ", " + CreateHalf(y) + ")";
        }

        public override string CreateHalf3(float xValue, float yValue, float zValue)
        {
            float x = (Single)xValue;
            float y = (Single)yValue;
            float z = (Single)zValue;

            return "vec3(" + CreateHalf(x) + ", " + CreateHalf(y) + ", " + CreateHalf(z) + ")";
        }

        public override string CreateHalf4(float xValue, float yValue, float zValue, float wValue)
        {
            float x = (Single)xValue;
            float y = (Single)yValue;
            float z = (Single)zValue;
            float w = (Single)wValue;

            return "vec4(" + CreateHalf(x) + ", " + CreateHalf(y) + ", " + CreateHalf(z) + ", " + CreateHalf(w) + ")";
        }

        public override string CreateFloat(float xValue)
        {
            // Invariant culture keeps "." as the decimal separator, so a comma locale cannot split
            // one number into two constructor arguments.
            string result = xValue.ToString(CultureInfo.InvariantCulture);
            // A float literal needs a decimal point or exponent. When neither is present ".0" is
            // added first, so 3 becomes "3.0f", 0.25 becomes "0.25f" and 1E+20 becomes "1E+20f".
            if (!result.Contains('.') && !result.Contains('E') && !result.Contains('e'))
            {
                result += ".0f";
            }
            else
            {
                result += "f";
            }

            return result;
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

        public override string CreateDouble(double xValue)
        {
            // As with CreateHalf, no suffix is added, so 2.0 becomes "2". The vector forms below
            // use vec types, matching the float mapping in GetTypeName.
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

        public override string CreateVec2FromScalar(string scalar)
        {
            // Repeats the same expression text in each slot, so a scalar expression with side
            // effects or cost is written, and run, twice.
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

        public override string CreateVec4FromVec2AndVec2(string vec2_1, string vec2_2)
        {
            return "vec4(" + vec2_1 + ", " + vec2_2 + ")";
        }

        public override string CreateVec4FromVec3AndScalar(string float3, string scalar)
        {
            return "vec4(" + float3 + ", " + scalar + ")";
        }

        public override string CreateMat2x2(string x1, string y1, string x2, string y2)
        {
            // GLSL constructors fill matrices column by column, so (x1, y1) is the first column
            // and (x2, y2) the second.
            return "mat2x2(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")";
        }

        public override string CreateMat3x3(string x1, string y1, string z1, string x2, string y2, string z2, string x3, string y3, string z3)
        {
            return "mat3x3(" + x1 + ", " + y1 + ", " + z1 + ", " + x2 + ", " + y2 + ", " + z2 + ", " + x3 + ", " + y3 + ", " + z3 + ")";
        }

        public override string CreateMat3x3(string vec3_1, string vec3_2, string vec3_3)
        {
            return "mat3x3(" + vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
        }

        public override string CreateMat3x3(string mat4x4)
        {
            // In GLSL, m[i] selects column i, so this takes the xyz of the first three columns and
            // keeps the upper-left 3x3 part, dropping translation. The mat4x4 text is repeated
            // three times and should be a simple name.
            return "mat3x3(" + mat4x4 + "[0].xyz, " + mat4x4 + "[1].xyz, " + mat4x4 + "[2].xyz)";
        }

        public override string CreateMat4x4(string vec4_1, string vec4_2, string vec4_3, string vec4_4)
        {
            return "mat4x4(" + vec4_1 + ", " + vec4_2 + ", " + vec4_3 + ", " + vec4_4 + ")";
        }

        public override string Equalize(string lValue, string rValue)
        {
            // Returns only the assignment expression; CreateCodeLine adds indentation and the
            // semicolon.
            return lValue + " = " + rValue;
        }

        public override string Add(string value1, string value2)
        {
            // The parentheses keep operator order when results are nested; for example,
            // Multiply(Add("a","b"),"c") gives "((a + b) * c)".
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
            // The operand is parenthesized, so Negate("a - b") gives "-(a - b)" and not "-a - b".
            return "-(" + value + ")";
        }

        public override string Not(string value)
        {
            
            // Unlike Negate, the operand is not wrapped, so callers pass an already bracketed
            // expression. The comparison methods already do this, for example
            // Not(LessThan("a","b")) gives "!(a < b)".
            return "!" + value;
        }

        public override string LessThan(string value1, string value2)
        {
            return "(" + value1 + " < " + value2 + ")";
        }

        public override string GreaterThan(string value1, string value2)
        {
            return "(" + value1 + " > " + value2 + ")";
        }

        public override string Equals(string value1, string value2)
        {
            // Returns the text of a GLSL equality test; it does not compare the two strings.
            return "(" + value1 + " == " + value2 + ")";
        }

        public override string NotEquals(string value1, string value2)
        {
            return "(" + value1 + " != " + value2 + ")";
        }

        public override string LessThanOrEqual(string value1, string value2)
        {
            return "(" + value1 + " <= " + value2 + ")";
        }

        public override string GreaterThanOrEqual(string value1, string value2)
        {
            return "(" + value1 + " >= " + value2 + ")";
        }

        public override string MultiplyMatrix(string value1, string value2)
        {
            // Uses GLSL's * operator, which does a linear-algebra product for matrices, so operand
            // order matters. With column-major matrices, "M * v" treats v as a column vector.
            return "(" + value1 + " * " + value2 + ")";
        }

        public override string Abs(string value)
        {
            return "abs(" + value + ")";
        }

        public override string DDX(string value)
        {
            // dFdx and dFdy are the GLSL screen-space derivatives and are only valid in fragment
            // shaders.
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

        public override string Clip(string value)
        {
            // Returns a whole if statement rather than an expression; the literal 0 is compared
            // directly. Passed through CreateCodeLine it becomes "if(x < 0) discard;", which ends
            // the fragment when the value is negative.
            return "if(" + value + " < 0) discard";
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

        public override string FMod(string value1, string value2)
        {
            // Written as a - b * trunc(a / b), so the result takes the sign of the dividend. For
            // example, -7 and 3 give -7 - 3 * trunc(-2.33) = -7 - 3 * (-2) = -1, not the 2 that
            // GLSL mod would give. Both operand texts appear twice in the output.
            return "(" + value1 + " - " + value2 + " * trunc(" + value1 + " / " + value2 + "))";
        }

        public override string Frac(string value)
        {
            return "fract(" + value + ")";
        }

        public override string GatherRed(string samplerName, string samplerState, string texCoords)
        {
            // The last argument chooses the channel to gather: 0 red, 1 green, 2 blue and 3 alpha,
            // as in the three methods below. samplerState is not used.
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

        public override string Lerp(string value1, string value2, string interpolationValue)
        {
            // GLSL mix takes (a, b, t) in the same order as lerp, giving a + (b - a) * t.
            return "mix(" + value1 + ", " + value2 + ", " + interpolationValue + ")";
        }

        public override string Mad(string value1, string value2, string value3)
        {
            // Written as a multiply and an add, because fma() is not available in GLSL 1.50.
            return "((" + value1 + ") * (" + value2 + ") + (" + value3 + "))";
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
            // The result is wrapped in parentheses, so it can be placed inside a larger expression
            // as is.
            return "(1.0 / " + value + ")";
        }

        public override string Saturate(string value)
        {
            // Clamps to the 0 to 1 range using int literals, which GLSL converts to match the
            // value's float type.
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

        public override string SmoothStep(string value, string min, string max)
        {
            // The arguments are reordered because GLSL smoothstep takes (edge0, edge1, x): value
            // moves to the end, so ("t", "lo", "hi") gives "smoothstep(lo, hi, t)".
            return "smoothstep(" + min + ", " + max + ", " + value + ")";
        }

        public override string SquareRoot(string value)
        {
            return "sqrt(" + value + ")";
        }

        public override string Step(string value1, string value2)
        {
            // Arguments are passed unchanged, and GLSL step is step(edge, x), so value1 is the
            // edge: the result is 0 where value2 < value1 and 1 otherwise.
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

        public override string Sample2DTexture(string samplerName, string samplerState, string texCoords)
        {
            // GLSL's overloaded texture() picks the lookup by sampler type, so the same call works
            // for 2D here and for cube maps below; samplerState is ignored.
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

        public override string CallLibraryFunction(string functionName, string[] parameters)
        {
            // A null or empty parameter array gives an empty call, "name()".
            if (parameters == null || parameters.Length == 0)
            {
                return functionName + "()";
            }

            string result = functionName + "(" + parameters[0];

            // The first parameter is written above, so the loop starts at 1 and puts ", " before
            // each later one. For example, {a, b, c} gives "name(a, b, c)".
            for (int i = 1; i < parameters.Length; ++i)
            {
                result += ", " + parameters[i];
            }

            return result + ")";
        }

        public override string Mask(string value, Components c1, Components c2, Components c3, Components c4)
        {
            string res = value;
            // The dot is added only if at least one component is set. With all four None the value
            // is returned unchanged, with no trailing dot.
            if (c1 != Components.None || c2 != Components.None || c3 != Components.None || c4 != Components.None)
                res += ".";
            // Each None adds nothing, so Mask("v", X, Y, None, None) gives "v.xy". The components
            // are not checked for order or repeats, so (X, X, None, None) gives "v.xx".
            res += GetComponentName(c1);
            res += GetComponentName(c2);
            res += GetComponentName(c3);
            res += GetComponentName(c4);

            return res;
        }

        public override string Index(string value, string index)
        {

            if (index.Length > 0)
            {
                // Only an index that starts with a digit is changed: a decimal literal such as
                // "2.0" is cut at the dot to "2", since GLSL array indices must be integers. An
                // index such as "i.x" is left alone because it starts with a letter.
                if (Char.IsDigit(index[0]))
                {
                    if(index.Contains('.'))
                    {
                        index = index.Split('.')[0];
                    }
                }
            }

            // An empty index gives "value[]".
            return value + "[" + index + "]";
        }

        public override string CloseStatement(int depth)
        {
            string res = String.Empty;
            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }

            // Closes a block opened by one of the Open methods; callers pass the same depth used
            // to open it.
            res += "}\n";

            return res;
        }

        public override string OpenIfStatement(string conditional, int depth)
        {
            string res = String.Empty;
            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }
            // The condition goes on its own line, and the opening brace goes on the next line at
            // the same depth. For example, depth 1 gives "\tif(c)\n\t{\n". Body lines should be
            // created with depth + 1.
            res += "if(" + conditional + ")\n";

            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }

            // The brace is left open; each OpenIf, OpenElseIf or OpenElse call must be followed by
            // a CloseStatement at the same depth.
            res += "{\n";

            return res;
        }

        public override string OpenElseIfStatement(string conditional, int depth)
        {
            string res = String.Empty;
            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }
            res += "else if(" + conditional + ")\n";

            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }

            res += "{\n";

            return res;
        }

        public override string OpenElseStatement(int depth)
        {
            string res = String.Empty;
            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }
            res += "else\n";

            for (int i = 0; i < depth; ++i)
            {
                res += "\t";
            }

            res += "{\n";

            return res;
        }

        public override string AddInputVariableUseString()
        {
            // Input members are written as "In.name", but CreateCodeLine strips that prefix again,
            // so the final GLSL uses bare variable names.
            return "In.";
        }

        public override string CheckVariableNameForDefine(string varName)
        {
            // Variable names are returned unchanged; no renaming is applied for defines in this
            // output.
            return varName;
        }
    }
}
