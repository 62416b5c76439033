/*
 * Translates abstract shader-building requests from the ShaderCodeGenerator base into source-text
 * fragments for the target shading language: type names, semantics, literals, operators, intrinsic
 * calls, texture sampling and control-flow lines. The class holds no fields, and each method
 * builds and returns a string from its arguments. Expression builders return fragments without
 * semicolons or newlines, and callers compose them by nesting one result inside another. Only the
 * line builders (CreateCodeLine, CreateCommentLine, the if/else openers and CloseStatement) add
 * tab indentation and newlines. Builders reuse one another: numeric vector literals pass each
 * component through the scalar Create methods, DeclareVariable and Cast go through GetTypeName,
 * Mask goes through GetComponentName, and the CreateMat builders consult GetMatrixOrder. A value
 * named srtData is threaded into generated calls, first in CallShaderFunction and last in
 * CallLibraryFunction for listed functions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace MaterialGenerator
{
	/// <summary>
	/// Has no instance state, so one object can serve any number of shaders; its matrix-order
	/// answers also control the prefix that the CreateMat builders emit.
	/// </summary>
	public class PSSLPS4CodeGenerator : ShaderCodeGenerator
	{
		public override EMaterialGeneratorType GetGeneratorType()
		{
			return EMaterialGeneratorType.eMatGenType_PSSL_PS4;
		}

		public override string VersionNumber()
		{
			// Returns an empty string, so this generator supplies no version text.
			return "";
		}

		public override EMaterialGeneratorMatrixOrder GetMatrixOrder()
		{
			// CreateMat2x2, CreateMat3x3 and CreateMat4x4 test this value, so while it returns
			// row_major every matrix literal they build starts with "row_major ".
			return EMaterialGeneratorMatrixOrder.row_major;
		}

		public override EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder()
		{
			return EMaterialGeneratorMatrixOrder.row_major;
		}

		/// <summary>
		/// Rejects any struct type other than the seven vertex and pixel input, output and
		/// resource-table structs before it looks at the semantic, so an unlisted struct throws
		/// even when its semantic is known.
		/// </summary>
		public override string GetSemantic(Types structType, ESemantic semantic)
		{
			if((structType != Types.VertexInput) &&
				(structType != Types.VertexSRTInput) &&
				(structType != Types.VertexSRTInputLayout) &&
				(structType != Types.VertexOutput) &&
				(structType != Types.PixelInput) &&
				(structType != Types.PixelSRTInput) &&
				(structType != Types.PixelOutput))
			{
				throw new ShaderGenerateException("Unknown struct type. Please update this function.");
			}

			switch(semantic)
			{
				case ESemantic.Position:
					return "S_Position";

				case ESemantic.Normal:
					return "NORMAL";

				case ESemantic.Binormal:
					return "BINORMAL";

				case ESemantic.Tangent:
					return "TANGENT";

				case ESemantic.TexCoord:
					// Returned without an index number; nothing in this method appends one.
					return "TEXCOORD";

				case ESemantic.Color:
					// Color means the render-target output only on PixelOutput; every other
					// accepted struct gets the plain COLOR semantic.
					if(structType == Types.PixelOutput)
					{
						return "S_TARGET_OUTPUT";
					}
					return "COLOR";

				case ESemantic.BlendWeight:
					return "BLENDWEIGHT";

				case ESemantic.BlendIndices:
					return "BLENDINDICES";

				case ESemantic.ShaderResourceTable:
					return "S_SRT_DATA";

				case ESemantic.VertexID:
					return "S_VERTEX_ID";

				case ESemantic.InstanceID:
					return "S_INSTANCE_ID";

				case ESemantic.FrontFace:
					return "S_FRONT_FACE";

				default:
					throw new ShaderGenerateException("Unknown semantic. Please update this function.");
			}
		}

		public override bool NeedsHalfPixelOffset()
		{
			return false;
		}

		/// <summary>
		/// Indents with one tab per depth level, so a depth of zero or less gives no indentation,
		/// and appends the semicolon and newline itself. The code passed in must therefore not end
		/// with ';'. Example: ("x = 1", 2) gives "\t\tx = 1;\n".
		/// </summary>
		public override string CreateCodeLine(string code, int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += code;
			line += ";\n";

			return line;
		}
		/// <summary>
		/// No space is inserted after the slashes, so a comment text of " note" keeps its own
		/// leading space.
		/// </summary>
		public override string CreateCommentLine(string comment, int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "//" + comment + "\n";

			return line;
		}
		public override string CreateEmptyLine()
		{
			return "\n";
		}
		/// <summary>
		/// The attribute is written inside a line comment, so the shader compiler reads this line
		/// as a comment rather than as an attribute.
		/// </summary>
		public override string CreateEarlyDepthStencilTag()
		{
			return "// [FORCE_EARLY_DEPTH_STENCIL]\n";
		}
		/// <summary>
		/// Always passes srtData as the first argument, then every input, then every output, in the
		/// order given; a null list contributes nothing. Example: ("Foo", ["a"], ["b"]) gives
		/// "Foo(srtData, a, b)". No semicolon is added.
		/// </summary>
		public override string CallShaderFunction(string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters)
		{
			string funcCall = string.Empty;
			funcCall += functionName + "(srtData" ;

			if(inputParameters != null)
			{
				for(int i = 0; i < inputParameters.Count(); ++i)
				{
					funcCall += ", " + inputParameters.ElementAt(i);
				}
			}

			if(outputParameters != null)
			{
				for(int i = 0; i < outputParameters.Count(); ++i)
				{
					funcCall += ", " + outputParameters.ElementAt(i);
				}
			}
			funcCall += ")";

			return funcCall;
		}

		/// <summary>
		/// Types not listed in the switch fall through to the empty string at the end instead of
		/// throwing.
		/// </summary>
		public override string GetTypeName(Types type)
		{
			switch(type)
			{
				case Types.Void:
					return "void";

				case Types.Bool:
					return "bool";

				case Types.Bool2:
					return "bool2";

				case Types.Bool3:
					return "bool3";

				case Types.Bool4:
					return "bool4";

				case Types.Int:
					return "int";

				case Types.Int2:
					return "int2";

				case Types.Int3:
					return "int3";

				case Types.Int4:
					return "int4";

				case Types.UInt:
					return "uint";

				case Types.UInt2:
					return "uint2";

				case Types.UInt3:
					return "uint3";

				case Types.UInt4:
					return "uint4";

				// Half and its vectors are emitted as the float names, matching CreateHalf2 to
				// CreateHalf4, so half precision is not expressed in the output.
				case Types.Half:
					return "float";

				case Types.Half2:
					return "float2";

				case Types.Half3:
					return "float3";

				case Types.Half4:
					return "float4";

				case Types.Float:
					return "float";

				case Types.Float2:
					return "float2";

				case Types.Float3:
					return "float3";

				case Types.Float4:
					return "float4";

				case Types.Double:
					return "double";

				case Types.Double2:
					return "double2";

				case Types.Double3:
					return "double3";

				case Types.Double4:
					return "double4";

				case Types.Float2x2:
					return "float2x2";

				case Types.Float2x3:
					return "float2x3";

				case Types.Float2x4:
					return "float2x4";

				case Types.Float3x2:
					return "float3x2";

				case Types.Float3x3:
					return "float3x3";

				case Types.Float3x4:
					return "float3x4";

				case Types.Float4x2:
					return "float4x2";

				case Types.Float4x3:
					return "float4x3";

				case Types.Float4x4:
					return "float4x4";

				// The RowMajor variants carry the layout qualifier inside the type name, so a
				// declaration built from one reads, for example, "row_major float4x4 m".
				case Types.Float2x2RowMajor:
					return "row_major float2x2";

				case Types.Float2x3RowMajor:
					return "row_major float2x3";

				case Types.Float2x4RowMajor:
					return "row_major float2x4";

				case Types.Float3x2RowMajor:
					return "row_major float3x2";

				case Types.Float3x3RowMajor:
					return "row_major float3x3";

				case Types.Float3x4RowMajor:
					return "row_major float3x4";

				case Types.Float4x2RowMajor:
					return "row_major float4x2";

				case Types.Float4x3RowMajor:
					return "row_major float4x3";

				case Types.Float4x4RowMajor:
					return "row_major float4x4";

				case Types.VertexInput:
					return "VertexInput";

				case Types.VertexSRTInput:
					return "SrtVsData";

				case Types.VertexSRTInputLayout:
					return "SrtInputLayout";

				case Types.VertexOutput:
					return "VertexOutput";

				case Types.PixelInput:
					return "PixelInput";

				case Types.PixelSRTInput:
					return "SrtPsData";

				case Types.PixelOutput:
					return "PixelOutput";

				// Sampler types map to texture object types; the sampling state is a separate
				// SamplerState value that the Sample and Gather builders take as their own
				// argument.
				case Types.Sampler2D:
					return "Texture2D";

				case Types.SamplerCUBE:
					return "TextureCube";

				case Types.SamplerState:
					return "SamplerState";
			}

			return string.Empty;
		}
		public override string GetComponentName(Components component)
		{
			switch(component)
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

			// Components.None, or any unlisted component, adds no characters, which lets Mask skip
			// unused slots.
			return string.Empty;
		}

		/// <summary>
		/// Builds "type name[length] : semantic" and drops each optional part when it is not
		/// needed. Example: (Float4, "pos", 1, "S_Position") gives "float4 pos : S_Position", and
		/// (Float, "w", 4, null) gives "float w[4]".
		/// </summary>
		public override string DeclareVariable(Types type, string name, int arrayLength, string semanticName)
		{
			string dVar = GetTypeName(type) + " " + name;
			// An arrayLength of 0 or 1, or a negative one, declares a single value, not an array.
			if(arrayLength > 1)
			{
				dVar += "[" + arrayLength + "]";
			}

			if(semanticName != null)
			{
				if(semanticName != string.Empty)
				{
					dVar += " : " + semanticName;
				}
			}

			return dVar;
		}
		/// <summary>
		/// The parentheses around the value make the cast apply to the whole expression: Cast("a +
		/// b", Float) gives "(float)(a + b)".
		/// </summary>
		public override string Cast(string value, Types targetType)
		{
			return "(" + GetTypeName(targetType) + ")(" + value + ")";
		}
		/// <summary>
		/// Skips null or empty arguments and writes commas only between the ones it keeps. Example:
		/// (Float3, "a", "", "b", null) gives "float3(a, b)", and four empty arguments give
		/// "float3()".
		/// </summary>
		public override string Combine(Types resultType, string v1, string v2, string v3, string v4)
		{
			// Used only to decide whether a separator must come before the next kept argument.
			int params_added = 0;

			string combine = GetTypeName(resultType) + "(";
			if(!string.IsNullOrEmpty(v1))
			{
				combine += v1;
				++params_added;
			}

			if(!string.IsNullOrEmpty(v2))
			{
				if(params_added > 0)
				{
					combine += ", ";
				}
				combine += v2;
				++params_added;
			}

			if(!string.IsNullOrEmpty(v3))
			{
				if(params_added > 0)
				{
					combine += ", ";
				}
				combine += v3;
				++params_added;
			}

			if(!string.IsNullOrEmpty(v4))
			{
				if(params_added > 0)
				{
					combine += ", ";
				}
				combine += v4;
				++params_added;
			}
			combine += ")";

			return combine;
		}
		public override string CreateBool(bool xValue)
		{
			if(xValue)
				return "true";
			else
				return "false";
		}
		public override string CreateBool2(bool xValue, bool yValue)
		{
			return "bool2(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ")";
		}
		public override string CreateBool3(bool xValue, bool yValue, bool zValue)
		{
			return "bool3(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ")";
		}
		public override string CreateBool4(bool xValue, bool yValue, bool zValue, bool wValue)
		{
			return "bool4(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ", " + CreateBool(wValue) + ")";
		}
		/// <summary>
		/// Invariant culture keeps the output as plain digits with a '-' sign whatever the
		/// machine's locale, for example -3 gives "-3".
		/// </summary>
		public override string CreateInt(int xValue)
		{
			return xValue.ToString(CultureInfo.InvariantCulture);
		}
		public override string CreateInt2(int xValue, int yValue)
		{
			return "int2(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ")";
		}
		public override string CreateInt3(int xValue, int yValue, int zValue)
		{
			return "int3(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ")";
		}
		public override string CreateInt4(int xValue, int yValue, int zValue, int wValue)
		{
			return "int4(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ", " + CreateInt(wValue) + ")";
		}
		/// <summary>
		/// Unsigned values are written as bare decimal digits with no 'u' suffix.
		/// </summary>
		public override string CreateUInt(UInt32 xValue)
		{
			return xValue.ToString();
		}
		public override string CreateUInt2(UInt32 xValue, UInt32 yValue)
		{
			return "uint2(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ")";
		}
		public override string CreateUInt3(UInt32 xValue, UInt32 yValue, UInt32 zValue)
		{
			return "uint3(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ")";
		}
		public override string CreateUInt4(UInt32 xValue, UInt32 yValue, UInt32 zValue, UInt32 wValue)
		{
			return "uint4(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ", " + CreateUInt(wValue) + ")";
		}
		/// <summary>
		/// Unlike CreateFloat, no suffix or decimal point is added: 0.5f gives "0.5" and 1f gives
		/// "1".
		/// </summary>
		public override string CreateHalf(float xValue)
		{
			return xValue.ToString(CultureInfo.InvariantCulture);
		}
		public override string CreateHalf2(float xValue, float yValue)
		{
			return "float2(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ")";
		}
		public override string CreateHalf3(float xValue, float yValue, float zValue)
		{
			return "float3(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ")";
		}
		public override string CreateHalf4(float xValue, float yValue, float zValue, float wValue)
		{
			return "float4(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ", " + CreateHalf(wValue) + ")";
		}
		/// <summary>
		/// Ensures the literal reads as a float. 1f becomes "1" and then "1.0f"; 0.5f becomes "0.5"
		/// and then "0.5f".
		/// </summary>
		public override string CreateFloat(float xValue)
		{
			string retValue = xValue.ToString(CultureInfo.InvariantCulture);
			// The 'E' and 'e' checks catch exponent forms such as "1E+20", which take only the 'f'
			// suffix because ".0" cannot follow an exponent.
			if(!retValue.Contains('.') && !retValue.Contains('E') && !retValue.Contains('e'))
				retValue += ".0f";
			else
				retValue += "f";
			return retValue;
		}
		public override string CreateFloat2(float xValue, float yValue)
		{
			return "float2(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ")";
		}
		public override string CreateFloat3(float xValue, float yValue, float zValue)
		{
			return "float3(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ")";
		}
		public override string CreateFloat4(float xValue, float yValue, float zValue, float wValue)
		{
			return "float4(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ", " + CreateFloat(wValue) + ")";
		}
		/// <summary>
		/// Writes invariant-culture text with no suffix: 2.5 gives "2.5" and 2.0 gives "2".
		/// </summary>
		public override string CreateDouble(double xValue)
		{
			return xValue.ToString(CultureInfo.InvariantCulture);
		}
		public override string CreateDouble2(double xValue, double yValue)
		{
			return "double2(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ")";
		}
		public override string CreateDouble3(double xValue, double yValue, double zValue)
		{
			return "double3(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ")";
		}
		public override string CreateDouble4(double xValue, double yValue, double zValue, double wValue)
		{
			return "double4(" + CreateDouble(xValue) + ", " + CreateDouble(yValue) + ", " + CreateDouble(zValue) + ", " + CreateDouble(wValue) + ")";
		}
		/// <summary>
		/// The CreateVec builders always produce float vectors and insert the given expressions
		/// verbatim. Vector arguments count toward the components:
		/// CreateVec4FromVec2AndVec2("a.xy", "b.zw") gives "float4(a.xy, b.zw)".
		/// </summary>
		public override string CreateVec2FromScalar(string scalar)
		{
			return "float2(" + scalar + ", " + scalar + ")";
		}
		public override string CreateVec2FromScalarAndScalar(string scalar1, string scalar2)
		{
			return "float2(" + scalar1 + ", " + scalar2 + ")";
		}
		public override string CreateVec3FromScalar(string scalar)
		{
			return "float3(" + scalar + ", " + scalar + ", " + scalar + ")";
		}
		public override string CreateVec3FromScalars(string scalar1, string scalar2, string scalar3)
		{
			return "float3(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ")";
		}
		public override string CreateVec3FromVec2AndScalar(string float2, string scalar)
		{
			return "float3(" + float2 + ", " + scalar + ")";
		}
		public override string CreateVec4FromScalar(string scalar)
		{
			return "float4(" + scalar + ", " + scalar + ", " + scalar + ", " + scalar + ")";
		}
		public override string CreateVec4FromScalars(string scalar1, string scalar2, string scalar3, string scalar4)
		{
			return "float4(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ", " + scalar4 + ")";
		}
		public override string CreateVec4FromVec2AndVec2(string vec2_1, string vec2_2)
		{
			return "float4(" + vec2_1 + ", " + vec2_2 + ")";
		}
		public override string CreateVec4FromVec3AndScalar(string float3, string scalar)
		{
			return "float4(" + float3 + ", " + scalar + ")";
		}
		/// <summary>
		/// Components are passed straight into the constructor in the order given. Example: ("a",
		/// "b", "c", "d") gives "row_major float2x2(a, b, c, d)" while GetMatrixOrder returns
		/// row_major.
		/// </summary>
		public override string CreateMat2x2(string x1, string y1, string x2, string y2)
		{
			string ret = "";
			if(GetMatrixOrder() == EMaterialGeneratorMatrixOrder.row_major)
				ret = "row_major ";
			ret += "float2x2(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")";
			return ret;
		}
		public override string CreateMat3x3(string x1, string y1, string z1, string x2, string y2, string z2, string x3, string y3, string z3)
		{
			string ret = "";
			if(GetMatrixOrder() == EMaterialGeneratorMatrixOrder.row_major)
				ret = "row_major ";
			ret += "float3x3(" + x1 + ", " + y1 + ", " + z1 + ", " + x2 + ", " + y2 + ", " + z2 + ", " + x3 + ", " + y3 + ", " + z3 + ")";
			return ret;
		}
		public override string CreateMat3x3(string vec3_1, string vec3_2, string vec3_3)
		{
			string ret = "";
			if(GetMatrixOrder() == EMaterialGeneratorMatrixOrder.row_major)
				ret = "row_major ";
			ret += "float3x3(" + vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
			return ret;
		}
		/// <summary>
		/// Wraps a whole 4x4 matrix expression in a float3x3 constructor; the conversion between
		/// the two sizes is left to the shader language.
		/// </summary>
		public override string CreateMat3x3(string mat4x4)
		{
			string ret = "";
			if (GetMatrixOrder() == EMaterialGeneratorMatrixOrder.row_major)
				ret = "row_major ";
			ret += "float3x3(" + mat4x4 + ")";
			return ret;
		}
		public override string CreateMat4x4(string vec4_1, string vec4_2, string vec4_3, string vec4_4)
		{
			string ret = "";
			if(GetMatrixOrder() == EMaterialGeneratorMatrixOrder.row_major)
				ret = "row_major ";
			ret += "float4x4(" + vec4_1 + ", " + vec4_2 + ", " + vec4_3 + ", " + vec4_4 + ")";
			return ret;
		}
		/// <summary>
		/// Returns the assignment without a semicolon; CreateCodeLine adds it when the assignment
		/// becomes a statement.
		/// </summary>
		public override string Equalize(string lValue, string rValue)
		{
			return lValue + " = " + rValue;
		}
		/// <summary>
		/// Every binary operator builder wraps its result in parentheses, so nesting keeps the
		/// intended order: Add(Multiply("a", "b"), "c") gives "((a * b) + c)".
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
		/// <summary>
		/// The operand is wrapped so the sign applies to all of it: Negate("a - b") gives "-(a -
		/// b)".
		/// </summary>
		public override string Negate(string value)
		{
			return "-(" + value + ")";
		}
		/// <summary>
		/// Adds no parentheses, so the operand must already be a single term or a parenthesized
		/// expression, such as the results of the comparison builders below.
		/// </summary>
		public override string Not(string value)
		{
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
		/// <summary>
		/// Emits mul() because '*' between matrices or vectors in this language multiplies
		/// component by component.
		/// </summary>
		public override string MultiplyMatrix(string value1, string value2)
		{
			return "mul(" + value1 + ", " + value2 + ")";
		}
		public override string Abs(string value)
		{
			return "abs(" + value + ")";
		}
		public override string DDX(string value)
		{
			return "ddx(" + value + ")";
		}
		public override string DDY(string value)
		{
			return "ddy(" + value + ")";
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
			return "clip(" + value + ")";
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
			return "fmod(" + value1 + ", " + value2 + ")";
		}
		public override string Frac(string value)
		{
			return "frac(" + value + ")";
		}
		/// <summary>
		/// The Gather builders call the method on the texture object and pass the sampler state
		/// separately: ("tex", "ss", "uv") gives "tex.GatherRed(ss, uv)".
		/// </summary>
		public override string GatherRed(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".GatherRed(" + samplerState + ", " + texCoords + ")";
		}
		public override string GatherGreen(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".GatherGreen(" + samplerState + ", " + texCoords + ")";
		}
		public override string GatherBlue(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".GatherBlue(" + samplerState + ", " + texCoords + ")";
		}
		public override string GatherAlpha(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".GatherAlpha(" + samplerState + ", " + texCoords + ")";
		}
		public override string InverseSquareRoot(string value)
		{
			return "rsqrt(" + value + ")";
		}
		public override string Length(string value)
		{
			return "length(" + value + ")";
		}
		public override string Lerp(string value1, string value2, string interpolationValue)
		{
			return "lerp(" + value1 + ", " + value2 + ", " + interpolationValue + ")";
		}
		public override string Mad(string value1, string value2, string value3)
		{
			return "mad(" + value1 + ", " + value2 + ", " + value3 + ")";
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
			return "rcp(" + value + ")";
		}
		public override string Saturate(string value)
		{
			return "saturate(" + value + ")";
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
		/// Reorders the arguments so the value comes last: ("x", "0", "1") gives "smoothstep(0, 1,
		/// x)".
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
		/// Keeps the arguments in the order given, unlike SmoothStep.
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
		public override string Sample2DTexture(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".Sample(" + samplerState + ", " + texCoords + ")";
		}
		/// <summary>
		/// The LOD variants emit SampleLOD with the level of detail as the final argument.
		/// </summary>
		public override string Sample2DTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
		{
			return samplerName + ".SampleLOD(" + samplerState + ", " + texCoords + ", " + lod + ")";
		}
		/// <summary>
		/// Cube sampling emits the same method names as the 2D builders; the texture object's
		/// declared type decides which kind of lookup runs.
		/// </summary>
		public override string SampleCubeTexture(string samplerName, string samplerState, string texCoords)
		{
			return samplerName + ".Sample(" + samplerState + ", " + texCoords + ")";
		}
		public override string SampleCubeTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
		{
			return samplerName + ".SampleLOD(" + samplerState + ", " + texCoords + ", " + lod + ")";
		}
		/// <summary>
		/// Examples: for a listed function, ("F", ["a", "b"]) gives "F(a, b, srtData)" and no
		/// parameters give "F(srtData)"; for an unlisted function they give "F(a, b)" and "F()".
		/// </summary>
		public override string CallLibraryFunction(string functionName, string[] parameters)
		{
			// Functions listed in SRT.EvtavioFunctions take the resource table as an extra argument,
			// placed last here. CallShaderFunction puts it first instead, so the two orders must
			// not be mixed up.
			bool has_hdhdh_parameter = SRT.EvtavioFunctions.Contains(functionName);

			// A null array and an empty array are treated the same.
			if(parameters == null || parameters.Length == 0)
			{
				string paramPart = has_hdhdh_parameter ? "(srtData)" : "()";
				return functionName + paramPart;
			}
			// The first argument is written without a leading comma, so the loop can put ", "
			// before each later one.
			string finalFunction = functionName + "(" + parameters[0];
			for(int i = 1; i < parameters.Length; ++i)
			{
				finalFunction += ", " + parameters[i];
			}

			if(has_hdhdh_parameter)
				finalFunction += ", srtData";

			finalFunction += ")";

			return finalFunction;
		}
		/// <summary>
		/// Appends a swizzle built from up to four components, skipping None entries: ("v", X, Y,
		/// None, None) gives "v.xy", and ("v", X, None, Z, None) gives "v.xz".
		/// </summary>
		public override string Mask(string value, Components c1, Components c2, Components c3, Components c4)
		{
			string mask = value;
			// The dot is added only if some component is not None; with all four None the value
			// comes back unchanged.
			if(c1 != Components.None || c2 != Components.None || c3 != Components.None || c4 != Components.None )
			{
				mask += ".";
			}

			mask += GetComponentName(c1);
			mask += GetComponentName(c2);
			mask += GetComponentName(c3);
			mask += GetComponentName(c4);

			return mask;
		}
		/// <summary>
		/// Names that are keys of SRT.BracketReplaceList are indexed with call syntax instead of
		/// brackets: ("buf", "i") gives "buf(i)" for such a key and "buf[i]" otherwise.
		/// </summary>
		public override string Index(string value, string index)
		{
			if(SRT.BracketReplaceList.ContainsKey(value))
			{
				return value + "(" + index + ")";
			}
			return value + "[" + index + "]";
		}

		/// <summary>
		/// Writes only the closing brace at the given depth; it pairs with the opening brace
		/// written by the if, else-if and else builders.
		/// </summary>
		public override string CloseStatement(int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "}\n";
			return line;
		}
		/// <summary>
		/// Puts the condition and the opening brace on separate lines at the same indentation; the
		/// lines inside the block are indented by whatever depth the caller passes for them.
		/// </summary>
		public override string OpenIfStatement(string conditional, int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "if(" + conditional + ")\n";
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "{\n";
			return line;
		}
		/// <summary>
		/// Writes no closing brace for the previous block, so CloseStatement must be emitted before
		/// this.
		/// </summary>
		public override string OpenElseIfStatement(string conditional, int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "else if(" + conditional + ")\n";
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "{\n";
			return line;
		}
		public override string OpenElseStatement(int depth)
		{
			string line = string.Empty;
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "else\n";
			for(int i = 0; i < depth; ++i)
			{
				line += "\t";
			}
			line += "{\n";
			return line;
		}

		public static string GetRenderTargetFormatString(EShaderType shaderType)
		{
			string renderTargetFormatString = "";
			switch(shaderType)
			{
				case EShaderType.eShaderType_StaticShadow:
				case EShaderType.eShaderType_SkinnedShadow:
				case EShaderType.eShaderType_StaticInstancedShadow:
					renderTargetFormatString += "#pragma PSSL_target_output_format(target 0 FMT_32_GR)\n";
					break;
				// These named cases share the default branch, so they and any unlisted shader type
				// return the empty string.
				case EShaderType.eShaderType_StaticForward:
				case EShaderType.eShaderType_SkinnedForward:
				case EShaderType.eShaderType_StaticInstancedForward:
				case EShaderType.eShaderType_StaticDeferred:
				case EShaderType.eShaderType_SkinnedDeferred:
				case EShaderType.eShaderType_StaticInstancedDeferred:
				case EShaderType.eShaderType_StaticDepth:
				case EShaderType.eShaderType_SkinnedDepth:
				case EShaderType.eShaderType_StaticInstancedDepth:
				default:
					break;
			}
			return renderTargetFormatString;
		}

		/// <summary>
		/// Returns an empty string, so this generator adds no text for input-variable use.
		/// </summary>
		public override string AddInputVariableUseString()
		{
			return "";
		}

		/// <summary>
		/// Passes the name straight to SRT.GetIndexedSRTDefineString and returns its result
		/// unchanged.
		/// </summary>
		public override string CheckVariableNameForDefine(string varName)
		{
			return SRT.GetIndexedSRTDefineString(varName);
		}
	}
}
