/*
 * Translates the generator's abstract shader operations into Metal Shading Language text: each
 * method returns a string fragment (type names, literals, operators, intrinsics, texture sampling,
 * control-flow braces) that a shader source builder joins into functions. Fragments nest, e.g.
 * Add(CreateFloat(1), "a") gives "(1.0f + a)". CreateCodeLine is the last step for a statement: it
 * indents, rewrites a few HLSL-shaped patterns into Metal forms and appends the semicolon.
 * Matrices are reported as column-major for both shader code and uniforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace MaterialGenerator
{
	/// <summary>
	/// Declares no fields, so each method's result depends only on its arguments.
	/// </summary>
	public class MetalSLCodeGenerator : ShaderCodeGenerator
	{
		public override EMaterialGeneratorType GetGeneratorType()
		{
			return EMaterialGeneratorType.eMatGenType_MSL_MAC;
		}

		public override string VersionNumber()
		{
			return "";
		}

		/// <summary>
		/// Both shader code and uniforms report column-major order, which is Metal's own matrix
		/// layout.
		/// </summary>
		public override EMaterialGeneratorMatrixOrder GetMatrixOrder()
		{
			return (EMaterialGeneratorMatrixOrder.col_major);
		}

		public override EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder()
		{
			return (EMaterialGeneratorMatrixOrder.col_major);
		}

		#region Shader Language Types

		public override string GetSemantic(Types structType, ESemantic semantic)
		{
			// Only the seven vertex and pixel input/output struct types carry semantics; any other
			// type throws, and so does a semantic missing from the switch.
			if (structType != Types.VertexInput && structType != Types.VertexSRTInput && structType != Types.VertexSRTInputLayout &&
				structType != Types.VertexOutput && structType != Types.PixelInput && Types.PixelSRTInput != structType && structType != Types.PixelOutput)
				throw new ShaderGenerateException("Unknown struct type. Please update this function.");

			switch (semantic)
			{
				// Position and Color are the only semantics whose name depends on the struct:
				// VertexInput keeps the upper-case HLSL-style name, while other structs get the
				// Metal attribute spelling, e.g. Position on VertexOutput gives "position", which
				// DeclareVariable wraps as [[position]].
				case ESemantic.Position: return (structType == Types.VertexInput ? "SV_POSITION" : "position");
				case ESemantic.Normal: return ("NORMAL");
				case ESemantic.Binormal: return ("BINORMAL");
				case ESemantic.Tangent: return ("TANGENT");
				case ESemantic.TexCoord: return ("TEXCOORD");
				case ESemantic.Color: return (structType == Types.VertexInput ? "COLOR" : "color");
				case ESemantic.BlendWeight: return ("BLENDWEIGHT");
				case ESemantic.BlendIndices: return ("BLENDINDICES");
				case ESemantic.ShaderResourceTable: return ("S_SRT_DATA");
				// The IDs and front-facing get the Metal attribute names for every struct type.
				case ESemantic.VertexID: return ("vertex_id");
				case ESemantic.InstanceID: return ("instance_id");
				case ESemantic.FrontFace: return ("front_facing");
			}

			throw new ShaderGenerateException("Unknown semantic. Please update this function.");
		}

		#endregion

		// vertex IDs already have offsets added 'automagically'
		public override bool NeedsHalfPixelOffset()
		{
			return false;
		}

		#region Generate Code Functions

		/// <summary>
		/// Builds one finished statement: depth tabs, the code after the Metal rewrites below, then
		/// ";\n"; e.g. ("a = b", 2) gives "\t\ta = b;\n".
		/// </summary>
		public override string CreateCodeLine(string code, int depth)
		{
			string Result = string.Empty;

			// tab into position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			// Rewrites a per-lane select of one or zero into a cast: "r = c ? (1.0f).xxxx :
			// (0.0f).xxxx" becomes "r = static_cast<float4>(c)". Every " = " in the line gets the
			// cast opening while one bracket closes at the end, so the pattern fits a single plain
			// assignment.
			if (code.Contains(" ? (1.0f).xxxx : (0.0f).xxxx"))
			{
				code = code.Replace(" ? (1.0f).xxxx : (0.0f).xxxx", "");
				code = code.Replace(" = ", " = static_cast<float4>(");
				code += ")";
			}

			// Odd one-off issue with outputting a 3x4 bone matrix, w component is the port translations but hlsl goes horizontally across matrix, metal goes down
			// Shader code computes using float3x4 matrix

			// multiplies with vertex position via

			// VertexPosition = mul(Position, BoneMatrix);

			// Our outputted code was as follows, relying on the assignment of 'AppData_3' from the left input node as a temp just to use as the righthand input:

			// AppData_3 = uniforms.BoneMatrices[((Int)(input.VertexBlendIndices4.y))];
			// float4x3 boneMatrix_0 = AppData_3;

			// So HLSL seemed to transpose it in the creation
			if (code.StartsWith("float3x4 boneMatrix") && code.Contains(" = uniforms.BoneMatrices["))
			{
				// e.g. "float3x4 boneMatrix_0 = uniforms.BoneMatrices[i]" becomes "float4x3
				// boneMatrix_0 = transpose(uniforms.BoneMatrices[i])"; the transpose of a
				// 3-column, 4-row float3x4 is a 4-column, 3-row float4x3, so the declared type
				// matches.
				code = code.Replace("float3x4 boneMatrix", "float4x3 boneMatrix");
				code = code.Replace(" = ", " = transpose(");
				code += ")";
			}

			// Only a statement that is exactly "discard" is swapped for Metal's
			// discard_fragment(); Clip already emits discard_fragment() itself.
			if (code == "discard")
			{
				Result += "discard_fragment()";
			}
			else
			{
				Result += code;
			}

			Result += ";\n";
							
			return (Result);
		}

		/// <summary>
		/// No space is added after the slashes, so ("note", 1) gives "\t//note\n" and the comment
		/// text must bring its own leading space.
		/// </summary>
		public override string CreateCommentLine(string comment, int depth)
		{
			string Result = string.Empty;

			// tab into position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			// output the comment itself
			Result += "//" + comment + "\n";

			return (Result);
		}

		public override string CreateEmptyLine()
		{
			string Result = "\n";
			return (Result);
		}

		/// <summary>
		/// The attribute carries its own newline so it stands on the line before the fragment
		/// function it applies to.
		/// </summary>
		public override string CreateEarlyDepthStencilTag()
		{
			string Result = "[[early_fragment_tests]]" + "\n";
			return (Result);
		}

		/// <summary>
		/// Inputs are listed before outputs in one comma-separated list, e.g. ("F", ["a"], ["b",
		/// "c"]) gives "F(a, b, c)"; a null list adds nothing, so both null gives "F()".
		/// </summary>
		public override string CallShaderFunction(string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters)
		{
			string Result = string.Empty;

			// start instruction - e.g. `TestFunc(`
			Result += functionName + "(";

			if (inputParameters != null)
			{
				for (int i = 0; i < inputParameters.Count(); i++)
				{
					if (i > 0)
					{
						Result = Result + ", ";
					}

					Result = Result + inputParameters.ElementAt(i);
				}
			}

			if (outputParameters != null)
			{
				for (int i = 0; i < outputParameters.Count(); i++)
				{
					// The first output still needs a comma when at least one input was written; a
					// non-null but empty input list writes none, so no comma is added then.
					if (i > 0 || (inputParameters != null && inputParameters.Count() > 0))
					{
						Result = Result + ", ";
					}

					Result = Result + outputParameters.ElementAt(i);
				}
			}

			// finalise instruction - `param1, param2, param3)`
			Result = Result + ")";

			return (Result);
		}

		#region Access and Declaration
		/// <summary>
		/// Any type not in the switch maps to an empty string.
		/// </summary>
		public override string GetTypeName(Types type)
		{
			switch (type)
			{
				case Types.Void: return ("void");
				case Types.Bool: return ("bool");
				case Types.Bool2: return ("bool2");
				case Types.Bool3: return ("bool3");
				case Types.Bool4: return ("bool4");
				case Types.Int: return ("int");
				case Types.Int2: return ("int2");
				case Types.Int3: return ("int3");
				case Types.Int4: return ("int4");
				case Types.UInt: return ("uint");
				case Types.UInt2: return ("uint2");
				case Types.UInt3: return ("uint3");
				case Types.UInt4: return ("uint4");
				case Types.Half: return ("float"); // lack of a half for metal forced to float
				case Types.Half2: return ("float2");
				case Types.Half3: return ("float3");
				case Types.Half4: return ("float4");
				case Types.Float: return ("float");
				case Types.Float2: return ("float2");
				case Types.Float3: return ("float3");
				case Types.Float4: return ("float4");
				case Types.Float2x2: return ("float2x2");
				case Types.Float2x3: return ("float2x3");
				case Types.Float2x4: return ("float2x4");
				case Types.Float3x2: return ("float3x2");
				case Types.Float3x3: return ("float3x3");
				case Types.Float3x4: return ("float3x4");
				case Types.Float4x2: return ("float4x2");
				case Types.Float4x3: return ("float4x3");
				case Types.Float4x4: return ("float4x4");
				// Struct types map to fixed struct names, so the struct declarations in the
				// generated source must use these same names.
				case Types.VertexInput: return ("VertexInput");
				case Types.VertexSRTInput: return ("SrtVsData");
				case Types.VertexSRTInputLayout: return ("SrtInputLayout");
				case Types.VertexOutput: return ("VertexOutput");
				case Types.PixelInput: return ("PixelInput");
				case Types.PixelSRTInput: return ("SrtPsData");
				case Types.PixelOutput: return ("PixelOutput");
				// Textures are declared as Metal textures returning float and samplers as separate
				// sampler objects, which is why the sampling methods below take both a texture
				// name and a sampler state.
				case Types.Sampler2D: return ("texture2d<float>");
				case Types.SamplerCUBE: return ("texturecube<float>");
				case Types.SamplerState: return ("sampler");
			}

			return (string.Empty);
		}

		/// <summary>
		/// None and any other value give an empty string, which lets Mask append all four slots and
		/// have unset ones vanish.
		/// </summary>
		public override string GetComponentName(Components component)
		{
			switch (component)
			{
				case Components.X: return ("x");
				case Components.Y: return ("y");
				case Components.Z: return ("z");
				case Components.W: return ("w");
			}

			return (string.Empty);
		}

		/// <summary>
		/// Produces "type name", then "[n]" and " [[semantic]]" when present; e.g. (Float4,
		/// "uniforms.Color", 1, null) gives "float4 Color", and (Float2, "uv", 4, "position") gives
		/// "float2 uv[4] [[position]]". A null or empty semantic adds no attribute.
		/// </summary>
		public override string DeclareVariable(Types type, string name, int arrayLength, string semanticName)
		{
			// remove 'uniform.' from variable names, as the 'uniform' keyword
			// is not a legal identifier. The uniform members are declared in
			// the ConstantBuffer in shader source generator, so just use their
			// names.
			if (name.StartsWith("uniforms."))
			{
				// 9 is the length of "uniforms.", so exactly that prefix is cut.
				name = name.Remove(0, 9);
			}

			string variable = GetTypeName(type) + " " + name;

			// An array length of 0 or 1 declares a single variable; only lengths above 1 get
			// brackets.
			if (arrayLength > 1)
			{
				variable = variable + "[" + arrayLength + "]";
			}

			if (semanticName != null && semanticName != string.Empty)
			{
				variable = variable + " [[" + semanticName + "]]";
			}

			return (variable);
		}
		#endregion

		#region Value Creation

		#region Casting

		/// <summary>
		/// Both the type and the value are parenthesised, e.g. Cast("a + b", Int) gives "(int)(a +
		/// b)", so the cast applies to the whole expression rather than its first term.
		/// </summary>
		public override string Cast(string value, Types targetType)
		{
			return ("(" + GetTypeName(targetType) + ")(" + value + ")");
		}

		#endregion
		#region Combing

		/// <summary>
		/// Null or empty parts are skipped, and the counter only decides whether a comma goes
		/// before the next part; e.g. (Float3, "a.xy", "", "b", null) gives "float3(a.xy, b)", and
		/// all four empty gives "float3()".
		/// </summary>
		public override string Combine(Types resultType, string v1, string v2, string v3, string v4)
		{
			// keep count on how many components we've added to determine if we
			// need a , before
			int currentComponents = 0;

			string line = GetTypeName(resultType) + "(";

			if (!string.IsNullOrEmpty(v1))
			{
				line = line + v1;
				++currentComponents;
			}

			if (!string.IsNullOrEmpty(v2))
			{
				if (currentComponents > 0)
				{
					line = line + ", ";
				}

				line = line + v2;
				++currentComponents;
			}

			if (!string.IsNullOrEmpty(v3))
			{
				if (currentComponents > 0)
				{
					line = line + ", ";
				}

				line = line + v3;
				++currentComponents;
			}

			if (!string.IsNullOrEmpty(v4))
			{
				if (currentComponents > 0)
				{
					line = line + ", ";
				}

				line = line + v4;
				++currentComponents;
			}

			line = line + ")";

			return (line);
		}

		#endregion
		#region Constants

		#region Bool
		public override string CreateBool(bool xValue)
		{
			return (xValue == false ? "false" : "true");
		}

		public override string CreateBool2(bool xValue, bool yValue)
		{
			return ("bool2(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ")");
		}

		public override string CreateBool3(bool xValue, bool yValue, bool zValue)
		{
			return ("bool3(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ")");
		}

		public override string CreateBool4(bool xValue, bool yValue, bool zValue, bool wValue)
		{
			return ("bool4(" + CreateBool(xValue) + ", " + CreateBool(yValue) + ", " + CreateBool(zValue) + ", " + CreateBool(wValue) + ")");
		}
		#endregion

		#region Int

		/// <summary>
		/// Invariant culture fixes the minus sign as "-" whatever the machine's locale.
		/// </summary>
		public override string CreateInt(int xValue)
		{
			return (xValue.ToString(CultureInfo.InvariantCulture));
		}

		public override string CreateInt2(int xValue, int yValue)
		{
			return ("int2(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ")");
		}

		public override string CreateInt3(int xValue, int yValue, int zValue)
		{
			return ("int3(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ")");
		}

		public override string CreateInt4(int xValue, int yValue, int zValue, int wValue)
		{
			return ("int4(" + CreateInt(xValue) + ", " + CreateInt(yValue) + ", " + CreateInt(zValue) + ", " + CreateInt(wValue) + ")");
		}
		#endregion

		#region UInt

		public override string CreateUInt(uint xValue)
		{
			return (xValue.ToString());
		}

		public override string CreateUInt2(uint xValue, uint yValue)
		{
			return ("uint2(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ")");
		}

		public override string CreateUInt3(uint xValue, uint yValue, uint zValue)
		{
			return ("uint3(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ")");
		}

		public override string CreateUInt4(uint xValue, uint yValue, uint zValue, uint wValue)
		{
			return ("uint4(" + CreateUInt(xValue) + ", " + CreateUInt(yValue) + ", " + CreateUInt(zValue) + ", " + CreateUInt(wValue) + ")");
		}
		#endregion

		#region Half

		/// <summary>
		/// Half values use the invariant culture and add no suffix, unlike CreateFloat, so 1.5 is
		/// always written as "1.5".
		/// </summary>
		public override string CreateHalf(float xValue)
		{
			return (xValue.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Half vectors are built as float vectors, matching the float types GetTypeName gives for
		/// halves.
		/// </summary>
		public override string CreateHalf2(float xValue, float yValue)
		{
			return ("float2(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ")");
		}

		public override string CreateHalf3(float xValue, float yValue, float zValue)
		{
			return ("float3(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ")");
		}

		public override string CreateHalf4(float xValue, float yValue, float zValue, float wValue)
		{
			return ("float4(" + CreateHalf(xValue) + ", " + CreateHalf(yValue) + ", " + CreateHalf(zValue) + ", " + CreateHalf(wValue) + ")");
		}
		#endregion

		#region Float

		/// <summary>
		/// Adds Metal's float suffix, with ".0" first when the invariant text has neither a point
		/// nor an exponent, so the result stays a valid floating literal; e.g. 2 gives "2.0f", 0.5
		/// gives "0.5f" and 1E+10 gives "1E+10f".
		/// </summary>
		public override string CreateFloat(float xValue)
		{
			string value = xValue.ToString(CultureInfo.InvariantCulture);

			if(!value.Contains('.') && !value.Contains('E') && !value.Contains('e'))
			{
				value += ".0f";
			}
			else
			{
				value += "f";
			}
			return (value);
		}

		public override string CreateFloat2(float xValue, float yValue)
		{
			return ("float2(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ")");
		}

		public override string CreateFloat3(float xValue, float yValue, float zValue)
		{
			return ("float3(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ")");
		}

		public override string CreateFloat4(float xValue, float yValue, float zValue, float wValue)
		{
			return ("float4(" + CreateFloat(xValue) + ", " + CreateFloat(yValue) + ", " + CreateFloat(zValue) + ", " + CreateFloat(wValue) + ")");
		}
		#endregion

		#region Double

		public override string CreateDouble(double xValue)
		{
			return (string.Empty);
		}

		public override string CreateDouble2(double xValue, double yValue)
		{
			return (string.Empty);
		}

		public override string CreateDouble3(double xValue, double yValue, double zValue)
		{
			return (string.Empty);
		}

		public override string CreateDouble4(double xValue, double yValue, double zValue, double wValue)
		{
			return (string.Empty);
		}
		#endregion

		#endregion // Constants

		#region Vectors & Matrices
		/// <summary>
		/// The scalar text is repeated for each component, e.g. "s" gives "float2(s, s)", so an
		/// expression passed here appears once per component in the output.
		/// </summary>
		public override string CreateVec2FromScalar(string scalar)
		{
			return ("float2(" + scalar + ", " + scalar + ")");
		}

		public override string CreateVec2FromScalarAndScalar(string scalar1, string scalar2)
		{
			return ("float2(" + scalar1 + ", " + scalar2 + ")");
		}

		public override string CreateVec3FromScalar(string scalar)
		{
			return ("float3(" + scalar + ", " + scalar + ", " + scalar + ")");
		}

		public override string CreateVec3FromScalars(string scalar1, string scalar2, string scalar3)
		{
			return ("float3(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ")");
		}

		public override string CreateVec3FromVec2AndScalar(string float2, string scalar)
		{
			return ("float3(" + float2 + ", " + scalar + ")");
		}

		public override string CreateVec4FromScalar(string scalar)
		{
			return ("float4(" + scalar + ", " + scalar + ", " + scalar + ", " + scalar + ")");
		}

		public override string CreateVec4FromScalars(string scalar1, string scalar2, string scalar3, string scalar4)
		{
			return ("float4(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ", " + scalar4 + ")");
		}

		public override string CreateVec4FromVec2AndVec2(string vec2_1, string vec2_2)
		{
			return ("float4(" + vec2_1 + ", " + vec2_2 + ")");
		}

		public override string CreateVec4FromVec3AndScalar(string float3, string scalar)
		{
			return ("float4(" + float3 + ", " + scalar + ")");
		}

		/// <summary>
		/// Metal fills a matrix from scalars column by column, so (x1, y1) becomes the first column
		/// and (x2, y2) the second.
		/// </summary>
		public override string CreateMat2x2(string x1, string y1, string x2, string y2)
		{
			string Result = "";
			Result = Result + "float2x2(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")";
			return (Result);
		}

		public override string CreateMat3x3(string x1, string y1, string z1, string x2, string y2, string z2, string x3, string y3, string z3)
		{
			string Result = "";
			Result = Result + "float3x3(" + x1 + ", " + y1 + ", " + z1 + ", " + x2 + ", " + y2 + ", " + z2 + ", " + x3 + ", " + y3 + ", " + z3 + ")";
			return (Result);
		}

		public override string CreateMat3x3(string vec3_1, string vec3_2, string vec3_3)
		{
			string Result = "";
			Result = Result + "float3x3(" + vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
			return (Result);
		}

		/// <summary>
		/// Indexing a Metal matrix yields a column, so this keeps the xyz of the first three
		/// columns, the upper-left 3x3 block, and drops the fourth column and row.
		/// </summary>
		public override string CreateMat3x3(string mat4x4)
		{
			string Result = "";
			Result = Result + "float3x3(" + mat4x4 + "[0].xyz, " + mat4x4 + "[1].xyz, " + mat4x4 + "[2].xyz)";
			return (Result);
		}

		public override string CreateMat4x4(string vec4_1, string vec4_2, string vec4_3, string vec4_4)
		{
			string Result = "";
			Result = Result + "float4x4(" + vec4_1 + ", " + vec4_2 + ", " + vec4_3 + ", " + vec4_4 + ")";
			return (Result);
		}

		#endregion // Vectors
		#endregion // Value Creation

		#region Mathmatical & Bitwise Operators

		/// <summary>
		/// Returns the assignment without a semicolon; CreateCodeLine adds it when the text becomes
		/// a statement.
		/// </summary>
		public override string Equalize(string lValue, string rValue)
		{
			return (lValue + " = " + rValue);
		}

		/// <summary>
		/// Each binary operator parenthesises its result so nesting keeps its order, e.g.
		/// Multiply(Add("a", "b"), "c") gives "((a + b) * c)".
		/// </summary>
		public override string Add(string value1, string value2)
		{
			return ("(" + value1 + " + " + value2 + ")");
		}

		public override string Subtract(string value1, string value2)
		{
			return ("(" + value1 + " - " + value2 + ")");
		}

		public override string Multiply(string value1, string value2)
		{
			return ("(" + value1 + " * " + value2 + ")");
		}

		public override string Divide(string value1, string value2)
		{
			return ("(" + value1 + " / " + value2 + ")");
		}

		/// <summary>
		/// The operand is wrapped, so Negate("a - b") gives "-(a - b)" and the sign covers the
		/// whole expression.
		/// </summary>
		public override string Negate(string value)
		{
			return ("-(" + value + ")");
		}

		public override string Not(string value)
		{
			return ("!" + value);
		}

		public override string LessThan(string value1, string value2)
		{
			return ("(" + value1 + " < " + value2 + ")");
		}

		public override string GreaterThan(string value1, string value2)
		{
			return ("(" + value1 + " > " + value2 + ")");
		}

		public override string Equals(string value1, string value2)
		{
			return ("(" + value1 + " == " + value2 + ")");
		}

		public override string NotEquals(string value1, string value2)
		{
			return ("(" + value1 + " != " + value2 + ")");
		}

		public override string LessThanOrEqual(string value1, string value2)
		{
			return ("(" + value1 + " <= " + value2 + ")");
		}

		public override string GreaterThanOrEqual(string value1, string value2)
		{
			return ("(" + value1 + " >= " + value2 + ")");
		}

		/// <summary>
		/// Metal overloads * for matrix-vector and matrix-matrix products, so no mul() call is
		/// needed; operands keep the given order, which decides row- or column-vector use.
		/// </summary>
		public override string MultiplyMatrix(string value1, string value2)
		{
			return ("(" + value1 + " * " + value2 + ")");
		}
		#endregion

		#region Intrinsic Functions

		public override string Abs(string value)
		{
			return ("abs(" + value + ")");
		}

		/// <summary>
		/// Metal names the screen-space derivatives dfdx and dfdy.
		/// </summary>
		public override string DDX(string value)
		{
			return ("dfdx(" + value + ")");
		}

		public override string DDY(string value)
		{
			return ("dfdy(" + value + ")");
		}

		public override string Ceil(string value)
		{
			return ("ceil(" + value + ")");
		}

		public override string Clamp(string value, string min, string max)
		{
			return ("clamp(" + value + ", " + min + ", " + max + ")");
		}

		/// <summary>
		/// Produces a whole if statement, not a value; passed through CreateCodeLine it ends as "if
		/// (v &lt; 0) discard_fragment();".
		/// </summary>
		public override string Clip(string value)
		{
			return ("if (" + value + " < 0) discard_fragment()");
		}

		public override string Cosine(string value)
		{
			return ("cos(" + value + ")");
		}

		public override string Cross(string value1, string value2)
		{
			return ("cross(" + value1 + ", " + value2 + ")");
		}

		public override string Distance(string value1, string value2)
		{
			return ("distance(" + value1 + ", " + value2 + ")");
		}

		public override string Dot(string value1, string value2)
		{
			return ("dot(" + value1 + ", " + value2 + ")");
		}

		public override string Floor(string value)
		{
			return ("floor(" + value + ")");
		}

		public override string FMod(string value1, string value2)
		{
			return ("fmod(" + value1 + ", " + value2 + ")");
		}

		public override string Frac(string value)
		{
			return ("fract(" + value + ")"); // metal has no frac, but fract is identical
		}

		/// <summary>
		/// Gathers use a zero texel offset and pick the channel with Metal's component enum, so the
		/// four gather methods differ only in x, y, z or w.
		/// </summary>
		public override string GatherRed(string samplerName, string samplerState, string texCoords)
		{
			return (samplerName + ".gather(" + samplerState + ", " + texCoords + ", int2(0), component::x)");
		}

		public override string GatherGreen(string samplerName, string samplerState, string texCoords)
		{
			return (samplerName + ".gather(" + samplerState + ", " + texCoords + ", int2(0), component::y)");
		}

		public override string GatherBlue(string samplerName, string samplerState, string texCoords)
		{
			return (samplerName + ".gather(" + samplerState + ", " + texCoords + ", int2(0), component::z)");
		}

		public override string GatherAlpha(string samplerName, string samplerState, string texCoords)
		{
			return (samplerName + ".gather(" + samplerState + ", " + texCoords + ", int2(0), component::w)");
		}

		public override string InverseSquareRoot(string value)
		{
			return ("rsqrt(" + value + ")");
		}

		public override string Length(string value)
		{
			return ("length(" + value + ")");
		}

		/// <summary>
		/// mix(a, b, t) takes its arguments in the same order as lerp, returning a at t = 0 and b
		/// at t = 1.
		/// </summary>
		public override string Lerp(string value1, string value2, string interpolationValue)
		{
			return ("mix(" + value1 + ", " + value2 + ", " + interpolationValue + ")");
		}

		/// <summary>
		/// fma(a, b, c) computes a * b + c.
		/// </summary>
		public override string Mad(string value1, string value2, string value3)
		{
			return ("fma(" + value1 + ", " + value2 + ", " + value3 + ")");
		}

		public override string Max(string value1, string value2)
		{
			return ("max(" + value1 + ", " + value2 + ")");
		}

		public override string Min(string value1, string value2)
		{
			return ("min(" + value1 + ", " + value2 + ")");
		}

		public override string Normalize(string value)
		{
			return ("normalize(" + value + ")");
		}

		public override string Power(string value, string power)
		{
			return ("pow(" + value + ", " + power + ")");
		}

		public override string Rcp(string value)
		{
			return ("rcp(" + value + ")");
		}

		public override string Saturate(string value)
        {
            // NOTE: relying on the same func as HLSL for now
            return ("saturate(" + value + ")");
        }

		public override string Sign(string value)
		{
			return ("sign(" + value + ")");
		}

		public override string Sine(string value)
		{
			return ("sin(" + value + ")");
		}

		/// <summary>
		/// Arguments are reordered: the value is first here but last in smoothstep(edge0, edge1,
		/// x), e.g. SmoothStep("v", "0", "1") gives "smoothstep(0, 1, v)".
		/// </summary>
		public override string SmoothStep(string value, string min, string max)
		{
			return ("smoothstep(" + min + ", " + max + ", " + value + ")");
		}

		public override string SquareRoot(string value)
		{
			return ("sqrt(" + value + ")");
		}

		/// <summary>
		/// Arguments pass through in order, so value1 is the edge of step(edge, x).
		/// </summary>
		public override string Step(string value1, string value2)
		{
			return ("step(" + value1 + ", " + value2 + ")");
		}

		public override string Tangent(string value)
		{
			return ("tan(" + value + ")");
		}

		public override string Trunc(string value)
		{
			return ("trunc(" + value + ")");
		}

		/// <summary>
		/// Sampling is a method on the texture with the sampler state first, e.g. ("Tex", "Smp",
		/// "uv") gives "Tex.sample(Smp, uv)".
		/// </summary>
		public override string Sample2DTexture(string samplerName, string samplerState, string texCoords)
		{
			return (samplerName + ".sample(" + samplerState + ", " + texCoords + ")");
		}

        /// <summary>
        /// The explicit mip level is passed through Metal's level() option.
        /// </summary>
        public override string Sample2DTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
        {
            return (samplerName + ".sample(" + samplerState + ", " + texCoords + ", level(" + lod + "))");
        }

        public override string SampleCubeTexture(string samplerName, string samplerState, string texCoords)
        {
            return (samplerName + ".sample(" + samplerState + ", " + texCoords + ")");
        }

        public override string SampleCubeTextureLOD(string samplerName, string samplerState, string texCoords, string lod)
        {
            return (samplerName + ".sample(" + samplerState + ", " + texCoords + ", level(" + lod + "))");
        }

        #endregion

        #region External Functions

        /// <summary>
        /// Joins the parameters with commas; with a null or empty array it returns "name()" early,
        /// so the extra arguments below are not added in that case.
        /// </summary>
        public override string CallLibraryFunction(string functionName, string[] parameters)
		{
			if (parameters == null || parameters.Length == 0)
			{
				return (functionName + "()");
			}

			string Result = functionName + "(" + parameters[0];

			for (int i = 1; i < parameters.Length; ++i)
			{
				Result = Result + ", " + parameters[i];
			}

			// Five function names get one fixed extra last argument, written as plain text; e.g.
			// ("PreExpose", ["c"]) gives "PreExpose(c, Exposure)".
			if (functionName == "EvaluateClusteredLighting" || functionName == "EvaluateClusteredLighting_Aniso")
			{
				Result = Result + ", CLUSTER_PARAMS_CONSTRUCT";
			}
			else if (functionName == "CalcClusterOffset")
			{
				Result = Result + ", perView";
			}
			else if (functionName == "PreExpose")
			{
				Result = Result + ", Exposure";
			}
			else if (functionName == "EvaluateDistantIBL")
			{
				Result = Result + ", IBL_PARAMS_CONSTRUCT";
			}

			Result += ")";

			return (Result);
		}
		#endregion // External Functions

		/// <summary>
		/// If no component is set, the value is returned unchanged with no dot. For example,
		/// Mask("v", X, X, X, X) gives "v.xxxx".
		/// </summary>
		public override string Mask(string value, Components c1, Components c2, Components c3, Components c4)
		{
			string Result = value;

			// don't add the dot if no component is set
			if (c1 != Components.None || c2 != Components.None || c3 != Components.None || c4 != Components.None)
			{
				Result += ".";
			}

			// Unset slots add nothing, so Mask("v", X, Y, None, None) gives "v.xy".
			Result += GetComponentName(c1);
			Result += GetComponentName(c2);
			Result += GetComponentName(c3);
			Result += GetComponentName(c4);

			return (Result);
		}

		public override string Index(string value, string index)
		{
			return (value + "[" + index + "]");
		}

		// manages loops, ifs -- generally any statement that takes curly braces {}
		public override string CloseStatement(int depth)
		{
			string Result = string.Empty;

			// tab for position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result += "}" + "\n";

			return (Result);
		}

		/// <summary>
		/// The condition line and the opening brace are written on separate lines at the same
		/// depth, and the matching CloseStatement needs the same depth for the braces to line up.
		/// </summary>
		public override string OpenIfStatement(string conditional, int depth)
		{
			string Result = string.Empty;

			// tab for position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			// One outer bracket pair is stripped, so LessThan's "(a < b)" gives "if(a < b)"
			// instead of doubled brackets.
			Result = Result + "if(" + RemoveBrackets(conditional) + ")\n";

			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result += "{" + "\n";

			return (Result);
		}

		public override string OpenElseIfStatement(string conditional, int depth)
		{
			string Result = string.Empty;

			// tab for position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result = Result + "else if(" + RemoveBrackets(conditional) + ")\n";

			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result += "{" + "\n";

			return (Result);
		}

		/// <summary>
		/// Emits "else" and its opening brace on separate lines at the given depth, with no
		/// condition.
		/// </summary>
		public override string OpenElseStatement(int depth)
		{
			string Result = string.Empty;

			// tab for position
			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result += "else\n";

			for (int i = 0; i < depth; i++)
			{
				Result += "\t";
			}

			Result += "{" + "\n";

			return (Result);
		}

		public override string AddInputVariableUseString()
		{
			return ("In.");
		}

		public override string CheckVariableNameForDefine(string varName)
		{
			return varName;
		}

		/// <summary>
		/// Strips exactly one pair when the text starts with "(" and ends with ")", as every
		/// comparison builder above produces; anything else is returned unchanged.
		/// </summary>
		private string RemoveBrackets(string varName)
		{
			if (varName.StartsWith("(") && varName.EndsWith(")"))
			{
				return (varName.Substring(1, varName.Length - 2));
			}
			return (varName);
		}
		#endregion
	}
}
