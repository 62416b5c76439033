/*
 * Translates the material generator's abstract shader operations into Direct3D 11 HLSL source
 * text. Every method is a pure string builder with no shared state: a caller asks for type names,
 * semantics, literals, operators and intrinsic calls, gets HLSL fragments back, and nests one
 * result inside another to build expressions. Line helpers then add tab indentation, a semicolon
 * and a newline. The statement helpers emit if, else-if and else openers, and each must be matched
 * by CloseStatement at the same depth. Textures and sampler states are kept separate, so every
 * sampling call takes both a texture name and a sampler state name.
 */
using System;
using System.Globalization;
using System.Linq;

namespace MaterialGenerator
{
  /// <summary>
  /// Code generation for a directx 11 shader.
  /// </summary>
  public class HLSLDX11CodeGenerator : ShaderCodeGenerator
  {
    // Version info getters.
    public override EMaterialGeneratorType GetGeneratorType()
    {
      // Identifies this generator to shared code; Material tests bits of this value to decide
      // IsGLSL and IsMSL.
      return EMaterialGeneratorType.eMatGenType_HLSL_DX11;
    }

    public override String VersionNumber()
    {
      return "";
    }


    // Rendering info getters.
    public override EMaterialGeneratorMatrixOrder GetMatrixOrder()
    {
      // Both the code matrix order and the uniform matrix order are row-major, which matches the
      // row_major prefixes that GetTypeName emits for the RowMajor matrix types.
      return EMaterialGeneratorMatrixOrder.row_major;
    }

    public override EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder()
    {
      return EMaterialGeneratorMatrixOrder.row_major;
    }

    /// <summary>
    /// Maps a semantic to its HLSL name for one of the four shader interface structs, and any other
    /// struct type throws before the switch is reached. Position becomes the system value
    /// SV_Position only for vertex output and pixel input, where the rasterizer consumes or
    /// supplies it. Color becomes SV_Target only on pixel output, where it names the render target
    /// being written. Elsewhere plain POSITION or COLOR is used, and semantics without a case throw
    /// ShaderGenerateException.
    /// </summary>
    public override String GetSemantic(Types structType, ESemantic semantic)
    {
      // Vertex/Pixel input semantics and vertex/pixel output semantic are almost the same,
      // but have special cases for position and color.
      if (structType != Types.VertexInput && structType != Types.VertexOutput && structType != Types.PixelInput && structType != Types.PixelOutput)
        throw new ShaderGenerateException("Unknown struct type. Please update this function.");

      switch (semantic)
      {
      case ESemantic.Position:
        if (structType == Types.VertexOutput || structType == Types.PixelInput)
          return "SV_Position";
        else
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
        if (structType == Types.PixelOutput)
          return "SV_Target";
        else
          return "COLOR";

      case ESemantic.BlendWeight:
        return "BLENDWEIGHT";

      case ESemantic.BlendIndices:
        return "BLENDINDICES";

      case ESemantic.InstanceID:
        return "SV_InstanceID";

      case ESemantic.VertexID:
        return "SV_VertexID";

      case ESemantic.FrontFace:
        return "SV_IsFrontFace";

      default:
        throw new ShaderGenerateException("Unknown semantic. Please update this function.");
      }
    }

    /// <summary>
    /// Returning false means callers apply no half-pixel shift for this target, because Direct3D 10
    /// and later place pixel centers at half-integer coordinates.
    /// </summary>
    public override bool NeedsHalfPixelOffset()
    {
      return false;
    }


    /***** Clean ASCII line writing. ******/

    // Creates a single line of code. Example:
    // return MaterialResult.LINE;
    public override String CreateCodeLine(String code, int depth)
    {
      //Indentation.
      String result = String.Empty;
      // Emits one tab per depth level, so a depth of 0 or a negative depth gives no indentation;
      // depth 2 with code "x = 1" yields "\t\tx = 1;\n".
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Code with semicolon.
      result += code;
      // The terminator is always appended, so callers pass code without its own semicolon.
      result += ";\n";
      return result;
    }

    // Creates a single line of comment. Example:
    // // This is a comment.
    public override String CreateCommentLine(String comment, int depth)
    {
      //Indentation.
      String result = String.Empty;
      // Uses the same indentation as CreateCodeLine and inserts no space after "//", so " note" at
      // depth 1 yields "\t// note\n".
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Comment code.
      result += "//" + comment + "\n";
      return result;
    }

    // Creates an empty line for line spacing.
    public override String CreateEmptyLine()
    {
      return "\n";
    }


    // Creates a tag/annotation used before the main function on pixel shaders when the early depth stencil test is used.
    // Full code: [earlydepthstencil]
    public override String CreateEarlyDepthStencilTag()
    {
      // The attribute ends with a newline so that the function signature that follows starts on
      // its own line.
      return "[earlydepthstencil]\n";
    }

    // Generate function call(E.g DoMultiplication(input1, input2, output);).
    public override String CallShaderFunction(String functionName, System.Collections.Generic.IEnumerable<String> inputParameters, System.Collections.Generic.IEnumerable<String> outputParameters)
    {
      // Builds one comma-separated argument list with inputs first and outputs after them, since
      // HLSL out parameters are ordinary arguments; a null sequence counts as empty. Inputs ["a",
      // "b"] and outputs ["c"] give "F(a, b, c)". No semicolon is added, so wrap the result in
      // CreateCodeLine to make a statement.
      String result = String.Empty;

      result += functionName + "(";

      // Input parameters.
      if (inputParameters != null)
      {
        // Count and ElementAt walk the sequence again on each call, so the sequence must yield the
        // same items every time it is enumerated.
        int count = inputParameters.Count();
        for (int i = 0; i < count; ++i)
        {
          // We need them to be comma-seperated: comma-seperated list!
          if (i > 0) result += ", ";
          result += inputParameters.ElementAt(i);
        }
      }

      // Output parameters.
      if (outputParameters != null)
      {
        int count = outputParameters.Count();
        for (int i = 0; i < count; ++i)
        {
          // We need them to be comma-seperated: comma-seperated list!
          if (i > 0 || (inputParameters != null && inputParameters.Count() > 0)) result += ", ";
          result += outputParameters.ElementAt(i);
        }
      }

      //End
      result += ")";

      return result;
    }

    // Get the type name.
    public override String GetTypeName(Types type)
    {
      // Returns the HLSL spelling of a type. A type without a case falls through to the empty
      // string at the end, which would leave DeclareVariable and Cast with no type name. The
      // RowMajor entries carry the row_major modifier inside the name, so declarations that use
      // them need no separate layout keyword.
      switch (type)
      {
        // Standard scalars.
      case Types.Void: return "void";
      case Types.Bool: return "bool";
      case Types.Int: return "int";
      case Types.UInt: return "uint";
      case Types.Half: return "half";
      case Types.Float: return "float";
      case Types.Double: return "double";

        // Standard vectors.
      case Types.Bool2: return "bool2";
      case Types.Bool3: return "bool3";
      case Types.Bool4: return "bool4";
      case Types.Int2: return "int2";
      case Types.Int3: return "int3";
      case Types.Int4: return "int4";
      case Types.UInt2: return "uint2";
      case Types.UInt3: return "uint3";
      case Types.UInt4: return "uint4";
      case Types.Half2: return "half2";
      case Types.Half3: return "half3";
      case Types.Half4: return "half4";
      case Types.Float2: return "float2";
      case Types.Float3: return "float3";
      case Types.Float4: return "float4";
      case Types.Double2: return "double2";
      case Types.Double3: return "double3";
      case Types.Double4: return "double4";

        // Standard matrices.
      case Types.Float2x2: return "float2x2";
      case Types.Float2x3: return "float2x3";
      case Types.Float2x4: return "float2x4";
      case Types.Float3x2: return "float3x2";
      case Types.Float3x3: return "float3x3";
      case Types.Float3x4: return "float3x4";
      case Types.Float4x2: return "float4x2";
      case Types.Float4x3: return "float4x3";
      case Types.Float4x4: return "float4x4";

        // Rowmajor matrices.
      case Types.Float2x2RowMajor: return "row_major float2x2";
      case Types.Float2x3RowMajor: return "row_major float2x3";
      case Types.Float2x4RowMajor: return "row_major float2x4";
      case Types.Float3x2RowMajor: return "row_major float3x2";
      case Types.Float3x3RowMajor: return "row_major float3x3";
      case Types.Float3x4RowMajor: return "row_major float3x4";
      case Types.Float4x2RowMajor: return "row_major float4x2";
      case Types.Float4x3RowMajor: return "row_major float4x3";
      case Types.Float4x4RowMajor: return "row_major float4x4";

        // Structs.
      case Types.VertexInput: return "VertexInput";
      case Types.VertexOutput: return "VertexOutput";
      case Types.PixelInput: return "PixelInput";
      case Types.PixelOutput: return "PixelOutput";

        // Texture Samplers.
      case Types.Sampler2D: return "Texture2D";
      case Types.SamplerCUBE: return "TextureCube";
      case Types.SamplerState: return "SamplerState";
      }

      return String.Empty;
    }

    // Get component name by its enumeration.
    public override String GetComponentName(Components component)
    {
      switch (component)
      {
      // Components.None and any other value fall through to the empty string; Mask relies on this
      // to skip unused slots.
      case Components.X: return "x";
      case Components.Y: return "y";
      case Components.Z: return "z";
      case Components.W: return "w";
      }
      return String.Empty;
    }


    /*** Functions for use in shader code generation. ***/

    // Declare a variable without initialization.
    public override string DeclareVariable(Types type, string name, int arrayLength, string semanticName)
    {
      // Assembles "type name[length] : semantic". An arrayLength of 0 or 1 declares a plain
      // variable, and a null or empty semanticName leaves out the colon part. Float4, "c", 3,
      // "COLOR" gives "float4 c[3] : COLOR". No semicolon is appended.
      String result = GetTypeName(type) + " " + name;
      if (arrayLength > 1)
        result += "[" + arrayLength + "]";

      if (semanticName != null && semanticName != String.Empty)
        result += " : " + semanticName;

      return result;
    }

    // Create cast e.g (float)4.2f;
    public override String Cast(String value, Types targetType)
    {
      // The value is appended without parentheses, so a compound expression should already be
      // wrapped, as the results of Add and the other binary operators are; "(float)a + b" would
      // cast only a.
      return "(" + GetTypeName(targetType) + ")" + value;
    }

    // Combine a varying amount of parameters to form another type. Example: float4(1, 2, 3, 4).
    public override String Combine(Types resultType, String v1, String v2, String v3, String v4)
    {
      // count tracks how many arguments have been written, so a comma goes only between present
      // values, and null or empty strings are skipped instead of left as gaps. Float3 with "a",
      // "", "b", null gives "float3(a, b)", and four empty values give "float3()".
      int count = 0;
      String result = GetTypeName(resultType) + "(";

      if (!String.IsNullOrEmpty(v1))
      {
        result += v1;
        ++count;
      }

      if (!String.IsNullOrEmpty(v2))
      {
        if (count > 0) result += ", ";
        result += v2;
        ++count;
      }

      if (!String.IsNullOrEmpty(v3))
      {
        if (count > 0) result += ", ";
        result += v3;
        ++count;
      }

      if (!String.IsNullOrEmpty(v4))
      {
        if (count > 0) result += ", ";
        result += v4;
        ++count;
      }

      result += ")";

      return result;
    }


    /********* Constant Value Create *********/
    // References to variables are not sufficient, the generator needs an
    // option to create constant values on fly. E.g float4 value = float4(1,2,3,4).
    // These are needed for node/group constants and some shader generation functions.

    // Bool.
    public override String CreateBool(bool xValue)
    {
      // HLSL bool literals are lowercase, while bool.ToString gives "True" and "False", so the
      // literal is chosen explicitly.
      return xValue ? "true" : "false";
    }

    public override String CreateBool2(bool xValue, bool yValue)
    {
      return "bool2(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ")";
    }

    public override String CreateBool3(bool xValue, bool yValue, bool zValue)
    {
      return "bool3(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ")";
    }

    public override String CreateBool4(bool xValue, bool yValue, bool zValue, bool wValue)
    {
      return "bool4(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ", " + CreateBool(wValue) + ")";
    }

    // Int.
    public override String CreateInt(int xValue)
    {
      // The invariant culture keeps the ASCII '-' as the negative sign whatever the machine's locale.
      return xValue.ToString(CultureInfo.InvariantCulture);
    }

    public override String CreateInt2(int xValue, int yValue)
    {
      return "int2(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ")";
    }

    public override String CreateInt3(int xValue, int yValue, int zValue)
    {
      return "int3(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ")";
    }

    public override String CreateInt4(int xValue, int yValue, int zValue, int wValue)
    {
      return "int4(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ", " + CreateInt(wValue) + ")";
    }

    // UInt.
    public override String CreateUInt(uint xValue)
    {
      return xValue.ToString();
    }

    public override String CreateUInt2(uint xValue, uint yValue)
    {
      return "uint2(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ")";
    }

    public override String CreateUInt3(uint xValue, uint yValue, uint zValue)
    {
      return "uint3(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ")";
    }

    public override String CreateUInt4(uint xValue, uint yValue, uint zValue, uint wValue)
    {
      return "uint4(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ", " + CreateUInt(wValue) + ")";
    }

    // Half.
    public override String CreateHalf(float xValue)
    {
      // The invariant culture keeps "." as the decimal separator, so 0.5 never comes out as "0,5"
      // on machines whose locale uses a comma.
      return xValue.ToString(CultureInfo.InvariantCulture);
    }

    public override String CreateHalf2(float xValue, float yValue)
    {
      return "half2(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ")";
    }

    public override String CreateHalf3(float xValue, float yValue, float zValue)
    {
      return "half3(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ")";
    }

    public override String CreateHalf4(float xValue, float yValue, float zValue, float wValue)
    {
      return "half4(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ", " + CreateHalf(wValue) + ")";
    }

    // Float.
    public override String CreateFloat(float xValue)
    {
      // A whole value such as 2 formats as "2" and becomes "2.0f", and 1.5 becomes "1.5f".
      // Exponent output such as "1E+20" only gets "f", because an exponent already makes it a
      // floating literal without a decimal point; that is why 'E' and 'e' are checked along with
      // '.'.
      String result = xValue.ToString(CultureInfo.InvariantCulture);

      // If the value has no decimal point then add ".0f" onto the end otherwise add "f".
      if (!result.Contains('.') && !result.Contains('E') && !result.Contains('e'))
        result += ".0f";
      else
        result += "f";

      return result;
    }

    public override String CreateFloat2(float xValue, float yValue)
    {
      return "float2(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ")";
    }

    public override String CreateFloat3(float xValue, float yValue, float zValue)
    {
      return "float3(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ")";
    }

    public override String CreateFloat4(float xValue, float yValue, float zValue, float wValue)
    {
      return "float4(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ", " + CreateFloat(wValue) + ")";
    }

    // Double.
    public override String CreateDouble(double xValue)
    {
      return xValue.ToString(CultureInfo.InvariantCulture);
    }

    public override String CreateDouble2(double xValue, double yValue)
    {
      return "double2(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ")";
    }

    public override String CreateDouble3(double xValue, double yValue, double zValue)
    {
      return "double3(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ")";
    }

    public override String CreateDouble4(double xValue, double yValue, double zValue, double wValue)
    {
      return "double4(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ", " + CreateDouble(wValue) + ")";
    }

    // Special composite creation.
    public override String CreateVec2FromScalar(String scalar)
    {
      // These composite builders always emit float2, float3 or float4 constructors and insert
      // their argument expressions unchanged. HLSL flattens vector arguments, so "float3(v2, s)"
      // takes two components from v2 and one from s.
      return "float2(" + scalar + ", " + scalar + ")";
    }

    public override String CreateVec2FromScalarAndScalar(String scalar1, String scalar2)
    {
      return "float2(" + scalar1 + ", " + scalar2 + ")";
    }

    public override String CreateVec3FromScalar(String scalar)
    {
      return "float3(" + scalar + ", " + scalar + ", " + scalar + ")";
    }

    public override String CreateVec3FromScalars(String scalar1, String scalar2, String scalar3)
    {
      return "float3(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ")";
    }

    public override String CreateVec3FromVec2AndScalar(String float2, String scalar)
    {
      return "float3(" + float2 + ", " + scalar + ")";
    }

    public override String CreateVec4FromScalar(String scalar)
    {
      return "float4(" + scalar + ", " + scalar + ", " + scalar + ", " + scalar + ")";
    }

    public override String CreateVec4FromScalars(String scalar1, String scalar2, String scalar3, String scalar4)
    {
      return "float4(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ", " + scalar4 + ")";
    }

    public override String CreateVec4FromVec2AndVec2(String vec2_1, String vec2_2)
    {
      return "float4(" + vec2_1 + ", " + vec2_2 + ")";
    }

    public override String CreateVec4FromVec3AndScalar(String float3, String scalar)
    {
      return "float4(" + float3 + ", " + scalar + ")";
    }

    /// <summary>
    /// Components are listed row by row, so x1 and y1 form the first row, because HLSL matrix
    /// constructors fill rows in order.
    /// </summary>
    public override String CreateMat2x2(String x1, String y1,
                                        String x2, String y2)
    {
      return
        "float2x2(" +
        x1 + ", " + y1 + ", " +
        x2 + ", " + y2 + ")";
    }

    public override String CreateMat3x3(String x1, String y1, String z1,
                                        String x2, String y2, String z2,
                                        String x3, String y3, String z3)
    {
      return
        "float3x3(" +
        x1 + ", " + y1 + ", " + z1 + ", " +
        x2 + ", " + y2 + ", " + z2 + ", " +
        x3 + ", " + y3 + ", " + z3 + ")";
    }

    /// <summary>
    /// Each argument supplies one whole row of the matrix, a float3 per row.
    /// </summary>
    public override String CreateMat3x3(String vec3_1,
                                        String vec3_2,
                                        String vec3_3)
    {
      return
        "float3x3(" +
        vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
    }

    public override String CreateMat3x3(String mat4x4)
    {
      // An HLSL cast from a larger matrix to float3x3 keeps the upper-left 3x3 block and drops the
      // fourth row and column.
      return "(float3x3)(" + mat4x4 + ")";
    }

    public override String CreateMat4x4(String vec4_1,
                                        String vec4_2,
                                        String vec4_3,
                                        String vec4_4)
    {
      return
        "float4x4(" +
        vec4_1 + ", " + vec4_2 + ", " +
        vec4_3 + ", " + vec4_4 + ")";
    }



    /*** Standard operators ***/
    // x = y
    public override String Equalize(string lValue, string rValue)
    {
      // Unlike the other operators the assignment is not parenthesized, since it is meant to be a
      // whole statement passed to CreateCodeLine.
      return lValue + " = " + rValue;
    }

    // x + y
    public override String Add(string value1, string value2)
    {
      // Each binary operator wraps its result in parentheses so that nesting keeps the intended
      // order: Multiply(Add("a", "b"), "c") yields "((a + b) * c)".
      return "(" + value1 + " + " + value2 + ")";
    }

    // x - y
    public override String Subtract(string value1, string value2)
    {
      return "(" + value1 + " - " + value2 + ")";
    }

    // x * y
    public override String Multiply(string value1, string value2)
    {
      return "(" + value1 + " * " + value2 + ")";
    }

    // x / y
    public override String Divide(string value1, string value2)
    {
      return "(" + value1 + " / " + value2 + ")";
    }

    // -x
    public override String Negate(string value)
    {
      // The operand is parenthesized, so negating "a - b" gives "-(a - b)" rather than "-a - b".
      return "-(" + value + ")";
    }

    // !x
    public override String Not(string value)
    {
      // Not adds no parentheses around its operand, so a compound operand should arrive already
      // wrapped, as the results of the comparison helpers are.
      return "!" + value;
    }

    // x < y
    public override String LessThan(string value1, string value2)
    {
      return "(" + value1 + " < " + value2 + ")";
    }

    // x > y
    public override String GreaterThan(string value1, string value2)
    {
      return "(" + value1 + " > " + value2 + ")";
    }

    // x == y
    public override String Equals(string value1, string value2)
    {
      // Builds an HLSL equality test from two expressions; it does not compare the two .NET
      // strings.
      return "(" + value1 + " == " + value2 + ")";
    }

    // x != y
    public override String NotEquals(string value1, string value2)
    {
      return "(" + value1 + " != " + value2 + ")";
    }

    // x <= y
    public override String LessThanOrEqual(string value1, string value2)
    {
      return "(" + value1 + " <= " + value2 + ")";
    }

    // x >= y
    public override String GreaterThanOrEqual(string value1, string value2)
    {
      return "(" + value1 + " >= " + value2 + ")";
    }

    // mul(x, y)
    public override String MultiplyMatrix(string value1, string value2)
    {
      // mul is used instead of "*" because "*" between HLSL matrices multiplies component by
      // component. The argument order is passed through unchanged, so callers choose
      // vector-times-matrix or matrix-times-vector.
      return "mul(" + value1 + ", " + value2 + ")";
    }


    /*** Standard functions. ***/

    // abs(v)
    public override String Abs(string value)
    {
      return "abs(" + value + ")";
    }

    // ddx(v)
    public override String DDX(string value)
    {
      return "ddx(" + value + ")";
    }

    // ddy(v)
    public override String DDY(string value)
    {
      return "ddy(" + value + ")";
    }

    // ceil(v)
    public override String Ceil(string value)
    {
      return "ceil(" + value + ")";
    }

    // clamp(v)
    public override String Clamp(string value, string min, string max)
    {
      return "clamp(" + value + ", " + min + ", " + max + ")";
    }

    // clip(v)
    public override String Clip(String value)
    {
      // clip discards the current pixel when any component of its argument is below zero, so it
      // only has meaning in pixel shader code.
      return "clip(" + value + ")";
    }

    // cos(v)
    public override String Cosine(string value)
    {
      return "cos(" + value + ")";
    }

    // cross(v1, v2)
    public override String Cross(string value1, string value2)
    {
      return "cross(" + value1 + ", " + value2 + ")";
    }

    // distance(v1, v2)
    public override String Distance(string value1, string value2)
    {
      return "distance(" + value1 + ", " + value2 + ")";
    }

    // dot(v1, v2)
    public override String Dot(string value1, string value2)
    {
      return "dot(" + value1 + ", " + value2 + ")";
    }

    // floor(v)
    public override String Floor(string value)
    {
      return "floor(" + value + ")";
    }

    // fmod(v1, v2)
    public override String FMod(string value1, string value2)
    {
      return "fmod(" + value1 + ", " + value2 + ")";
    }

    // frac(v)
    public override String Frac(string value)
    {
      return "frac(" + value + ")";
    }

    // samplerName.GatherRed(samplerState, v)
    public override string GatherRed(string samplerName, string samplerState, string texCoords)
    {
      // Gather is a method on the texture object. It returns the chosen channel of the four texels
      // used for bilinear filtering around texCoords, as a four-component value.
      return samplerName + ".GatherRed(" + samplerState + ", " + texCoords + ")";
    }

    // samplerName.GatherGreen(samplerState, v)
    public override string GatherGreen(string samplerName, string samplerState, string texCoords)
    {
      return samplerName + ".GatherGreen(" + samplerState + ", " + texCoords + ")";
    }

    // samplerName.GatherBlue(samplerState, v)
    public override string GatherBlue(string samplerName, string samplerState, string texCoords)
    {
      return samplerName + ".GatherBlue(" + samplerState + ", " + texCoords + ")";
    }

    // samplerName.GatherAlpha(samplerState, v)
    public override string GatherAlpha(string samplerName, string samplerState, string texCoords)
    {
      return samplerName + ".GatherAlpha(" + samplerState + ", " + texCoords + ")";
    }

    // rsqrt(v)
    public override String InverseSquareRoot(string value)
    {
      return "rsqrt(" + value + ")";
    }

    // length(v)
    public override String Length(string value)
    {
      return "length(" + value + ")";
    }

    // lerp(v1, v2, v3)
    public override String Lerp(string value1, string value2, string interpolationValue)
    {
      return "lerp(" + value1 + ", " + value2 + ", " + interpolationValue + ")";
    }

    // mad(v1, v2, v3)
    public override String Mad(string value1, string value2, string value3)
    {
      return "mad(" + value1 + ", " + value2 + ", " + value3 + ")";
    }

    // max(v1, v2)
    public override String Max(string value1, string value2)
    {
      return "max(" + value1 + ", " + value2 + ")";
    }

    // min(v1, v2)
    public override String Min(string value1, string value2)
    {
      return "min(" + value1 + ", " + value2 + ")";
    }

    // normalize(v)
    public override String Normalize(string value)
    {
      return "normalize(" + value + ")";
    }

    // pow(v, p)
    public override String Power(string value, string power)
    {
      return "pow(" + value + ", " + power + ")";
    }

    // rcp(v)
    public override String Rcp(string value)
    {
      return "rcp(" + value + ")";
    }

    // saturate(v)
    public override String Saturate(string value)
    {
      return "saturate(" + value + ")";
    }

    // sign(v)
    public override String Sign(string value)
    {
      return "sign(" + value + ")";
    }

    // sin(v)
    public override String Sine(string value)
    {
      return "sin(" + value + ")";
    }

    // smoothstep(min, max, v)
    public override String SmoothStep(string value, string min, string max)
    {
      // The parameters arrive as (value, min, max) while HLSL smoothstep expects (min, max, x), so
      // the arguments are reordered to put value last.
      return "smoothstep(" + min + ", " + max + ", " + value + ")";
    }

    // sqrt(v)
    public override String SquareRoot(string value)
    {
      return "sqrt(" + value + ")";
    }

    // step(v1, v2)
    public override String Step(string value1, string value2)
    {
      return "step(" + value1 + ", " + value2 + ")";
    }

    // tan(v)
    public override String Tangent(string value)
    {
      return "tan(" + value + ")";
    }

    // trunc(v)
    public override String Trunc(string value)
    {
      return "trunc(" + value + ")";
    }

    // Sample2DTexture(s, tx, ts)
    public override String Sample2DTexture(String samplerName, String samplerState, String texCoords)
    {
      // Sample picks the mip level from screen-space derivatives, so it belongs in pixel shader
      // code; the LOD variants below call SampleLevel with an explicit level instead.
      return samplerName + ".Sample(" + samplerState + ", " + texCoords + ")";
    }



    // Sample2DTextureLOD(s, tx, ts, lod)
    public override String Sample2DTextureLOD(String samplerName, String samplerState, String texCoords, String lod)
    {
      return samplerName + ".SampleLevel(" + samplerState + ", " + texCoords + ", " + lod + ")";
    }

    // SampleCubeTexture(s, tx, ts)
    public override String SampleCubeTexture(String samplerName, String samplerState, String texCoords)
    {
      // Uses the same call form as the 2D case; for a cube texture, texCoords is a direction
      // vector.
      return samplerName + ".Sample(" + samplerState + ", " + texCoords + ")";
    }

    // SampleCubeTextureLOD(s, tx, ts, lod)
    public override String SampleCubeTextureLOD(String samplerName, String samplerState, String texCoords, String lod)
    {
      return samplerName + ".SampleLevel(" + samplerState + ", " + texCoords + ", " + lod + ")";
    }

    // Call library function functionName(params[0], params[1], params2)
    public override String CallLibraryFunction(string functionName, String[] parameters)
    {
      // A null or empty parameter array yields an empty argument list such as "f()". Otherwise the
      // first parameter is written and each later one is prefixed by ", ".
      if ((parameters == null) || (parameters.Length == 0))
        return functionName + "()";

      string retValue = functionName + "(" + parameters[0];
      for (int i = 1; i < parameters.Length; i++)
        retValue += ", " + parameters[i];
      retValue += ")";

      return retValue;
    }

    // Get the sub component from a struct type. Example: myCameraData.Position
    public override String Mask(String value, Components c1, Components c2, Components c3, Components c4)
    {
      // The component arguments give the swizzle letters in order: "v" with X, Z, None, None
      // yields "v.xz", and all None returns "v" unchanged.
      String result = value;

      // A "." is only added when a component is used (e.g. x, y.w,z).
      // This allows node combine to use an empty component.
      if (c1 != Components.None || c2 != Components.None || c3 != Components.None || c4 != Components.None)
        result += ".";

      result += GetComponentName(c1);
      result += GetComponentName(c2);
      result += GetComponentName(c3);
      result += GetComponentName(c4);
      return result;
    }

    // Get indexed array element. Example: myArray[0]
    public override String Index(String value, String index)
    {
      // The index is inserted verbatim, so it may be a literal or any integer expression.
      return value + "[" + index + "]";
    }


    /*********************** CODE SNIPPETS ***********************/

    // Ends a code block section.
    public override String CloseStatement(int depth)
    {
      //Indentation.
      String result = String.Empty;
      // Pairs with the Open*Statement helpers; the closing brace must use the same depth as its
      // opener so that the braces line up.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Close the statement.
      result += "}\n";
      return result;
    }

    // If conditional statement opening.
    public override String OpenIfStatement(String conditional, int depth)
    {
      //Indentation.
      String result = String.Empty;
      // The brace goes on its own line at the same indentation as the if, and the body should be
      // written at depth + 1. Condition "a > b" at depth 1 gives "\tif(a > b)\n\t{\n".
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //If statement.
      result += "if(" + conditional + ")\n";

      //Indentation.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Opening part of a code block.
      result += "{\n";
      return result;
    }

    // If else conditional statement opening.
    public override String OpenElseIfStatement(String conditional, int depth)
    {
      //Indentation.
      String result = String.Empty;
      // Only valid directly after a CloseStatement that ended an if or else-if block at the same
      // depth.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //If statement.
      result += "else if(" + conditional + ")\n";

      //Indentation.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Opening part of a code block.
      result += "{\n";
      return result;
    }

    // Else statement opening.
    public override String OpenElseStatement(int depth)
    {
      //Indentation.
      String result = String.Empty;
      // Same layout as OpenIfStatement but with no condition; its block is ended by
      // CloseStatement.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //If statement.
      result += "else\n";

      //Indentation.
      for (int i = 0; i < depth; ++i)
        result += "\t";

      //Opening part of a code block.
      result += "{\n";
      return result;
    }


    // Create a string which will access graph entry parameters.
    // Example for prefix "In." and name of "uvCoords": "In.uvCoords".
    public override String AddInputVariableUseString()
    {
      // Callers append a parameter name to this prefix, so "uvCoords" is read as "In.uvCoords".
      // The entry function's input parameter must be named In for this to resolve.
      return "In.";
    }

    // Needed for special case in input nodes where some parameters are composed of multiple parameters.
    public override String CheckVariableNameForDefine(String varName)
    {
      // Returns the name unchanged, since this generator has no parameters built from several
      // variables.
      return varName;
    }
  }
}
