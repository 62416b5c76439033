/*
 * Declares the abstract contract that each target language implements to produce source text.
 * Every member returns either a string or a target enum, and takes code fragments as strings,
 * names, literal values or an indent depth. Shader uses GetGeneratorType to choose includes, the
 * main-function shape and the declaration layout. It calls VersionNumber and
 * CreateEarlyDepthStencilTag while assembling a stage, and passes each global through
 * DeclareVariable before wrapping the result. The remaining members serve whatever code builds
 * function bodies and are only declared here.
 */
using System;
using System.Collections.Generic;


namespace MaterialGenerator
{
	public abstract class ShaderCodeGenerator
	{
		/// <summary>
		/// Shader combines this value with enum masks using &amp;, so the bits it carries decide
		/// the branches taken; e.g. any value with the GLSL_OGL bit counts as OpenGL there.
		/// </summary>
		public abstract EMaterialGeneratorType GetGeneratorType();
		/// <summary>
		/// Shader appends this right after the bracketed tag and then appends its own newline.
		/// </summary>
		public abstract string VersionNumber();

		public abstract EMaterialGeneratorMatrixOrder GetMatrixOrder();
		public abstract EMaterialGeneratorMatrixOrder GetUniformsMatrixOrder();

		public abstract string GetSemantic(Types structType, ESemantic semantic);

		public abstract bool NeedsHalfPixelOffset();

		/// <summary>
		/// depth is an int indent level, shared with the comment-line and statement-opening
		/// members.
		/// </summary>
		public abstract string CreateCodeLine(string code, int depth);
		public abstract string CreateCommentLine(string comment, int depth);
		public abstract string CreateEmptyLine();
        /// <summary>
        /// Shader appends this immediately before the main function text of pixel stages when
        /// earlyDepthStencil is set, with no separator in between.
        /// </summary>
        public abstract string CreateEarlyDepthStencilTag();

		public abstract string CallShaderFunction(string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters);
		public abstract string GetTypeName(Types type);
		public abstract string GetComponentName(Components component);
		/// <summary>
		/// Shader prefixes the result with uniform, a layout qualifier or a tab and appends a
		/// semicolon. arrayLength defaults to 1 and semanticName to null when the arguments are
		/// omitted.
		/// </summary>
		public abstract string DeclareVariable(Types type, string name, int arrayLength = 1, string semanticName = null);


		public abstract string Cast(string value, Types targetType);
		public abstract string Combine(Types resultType, string v1, string v2, string v3, string v4);

		public abstract string CreateBool(bool xValue);
		public abstract string CreateBool2(bool xValue, bool yValue);
		public abstract string CreateBool3(bool xValue, bool yValue, bool zValue);
		public abstract string CreateBool4(bool xValue, bool yValue, bool zValue, bool wValue);

		public abstract string CreateInt(int xValue);
		public abstract string CreateInt2(int xValue, int yValue);
		public abstract string CreateInt3(int xValue, int yValue, int zValue);
		public abstract string CreateInt4(int xValue, int yValue, int zValue, int wValue);

		public abstract string CreateUInt(uint xValue);
		public abstract string CreateUInt2(uint xValue, uint yValue);
		public abstract string CreateUInt3(uint xValue, uint yValue, uint zValue);
		public abstract string CreateUInt4(uint xValue, uint yValue, uint zValue, uint wValue);

		/// <summary>
		/// The Half variants take C# float values, like the Float variants.
		/// </summary>
		public abstract string CreateHalf(float xValue);
		public abstract string CreateHalf2(float xValue, float yValue);
		public abstract string CreateHalf3(float xValue, float yValue, float zValue);
		public abstract string CreateHalf4(float xValue, float yValue, float zValue, float wValue);

		public abstract string CreateFloat(float xValue);
		public abstract string CreateFloat2(float xValue, float yValue);
		public abstract string CreateFloat3(float xValue, float yValue, float zValue);
		public abstract string CreateFloat4(float xValue, float yValue, float zValue, float wValue);

		public abstract string CreateDouble(double xValue);
		public abstract string CreateDouble2(double xValue, double yValue);
		public abstract string CreateDouble3(double xValue, double yValue, double zValue);
		public abstract string CreateDouble4(double xValue, double yValue, double zValue, double wValue);

		/// <summary>
		/// Composition helpers take component expressions as strings and build a wider vector from
		/// them.
		/// </summary>
		public abstract string CreateVec2FromScalar(string scalar);
		public abstract string CreateVec2FromScalarAndScalar(string scalar1, string scalar2);
		
		public abstract string CreateVec3FromScalar(string scalar);
		public abstract string CreateVec3FromScalars(string scalar1, string scalar2, string scalar3);
		public abstract string CreateVec3FromVec2AndScalar(string float2, string scalar);
		
		public abstract string CreateVec4FromScalar(string scalar);
		public abstract string CreateVec4FromScalars(string scalar1, string scalar2, string scalar3, string scalar4);
		public abstract string CreateVec4FromVec2AndVec2(string vec2_1, string vec2_2);
		public abstract string CreateVec4FromVec3AndScalar(string float3, string scalar);

		public abstract string CreateMat2x2(string x1, string y1, string x2, string y2);
		public abstract string CreateMat3x3(string x1, string y1, string z1, string x2, string y2, string z2, string x3, string y3, string z3);
		/// <summary>
		/// CreateMat3x3 has three overloads: nine element strings, three vector strings, or one 4x4
		/// matrix string.
		/// </summary>
		public abstract string CreateMat3x3(string vec3_1, string vec3_2, string vec3_3);
		public abstract string CreateMat3x3(string mat4x4);
		public abstract string CreateMat4x4(string vec4_1, string vec4_2, string vec4_3, string vec4_4);


		public abstract string Equalize(string lValue, string rValue);
		public abstract string Add(string value1, string value2);
		public abstract string Subtract(string value1, string value2);
		public abstract string Multiply(string value1, string value2);
		public abstract string Divide(string value1, string value2);
		public abstract string Negate(string value);
		public abstract string Not(string vlaue);

		public abstract string LessThan(string lValue, string rValue);
		public abstract string GreaterThan(string lValue, string rValue);
		/// <summary>
		/// Named like object.Equals but takes two strings and returns a string, so it builds code
		/// rather than comparing this generator.
		/// </summary>
		public abstract string Equals(string lValue, string rValue);
		public abstract string NotEquals(string lValue, string rValue);
		public abstract string LessThanOrEqual(string lValue, string rValue);
		public abstract string GreaterThanOrEqual(string lValue, string rValue);
		/// <summary>
		/// Kept apart from Multiply, which takes the same two string parameters.
		/// </summary>
		public abstract string MultiplyMatrix(string value1, string value2);
		public abstract string Abs(string value);
		public abstract string DDX(string value);
		public abstract string DDY(string value);
		public abstract string Ceil(string value);
		public abstract string Clamp(string value, string min, string max);
		public abstract string Clip(string value);
		public abstract string Cosine(string value);
		public abstract string Cross(string value1, string value2);
		public abstract string Distance(string value1, string value2);
		public abstract string Dot(string value1, string value2);
		public abstract string Floor(string value);
		public abstract string FMod(string value1, string value2);
		public abstract string Frac(string value);

        /// <summary>
        /// The Gather variants take a sampler name, a separate sampler state name and coordinates,
        /// like Sample2DTexture.
        /// </summary>
        public abstract string GatherRed(string samplerName, string samplerState, string texCoords);
        public abstract string GatherGreen(string samplerName, string samplerState, string texCoords);
        public abstract string GatherBlue(string samplerName, string samplerState, string texCoords);
        public abstract string GatherAlpha(string samplerName, string samplerState, string texCoords);

		public abstract string InverseSquareRoot(string value);
		public abstract string Length(string value);
		public abstract string Lerp(string value1, string value2, string interpolationValue);
		public abstract string Mad(string value1, string value2, string value3);
		public abstract string Max(string value1, string value2);
		public abstract string Min(string value1, string value2);
		public abstract string Normalize(string value);
		public abstract string Power(string value, string power);
		public abstract string Rcp(string value);
		public abstract string Saturate(string value);
		public abstract string Sign(string value);
		public abstract string Sine(string value);
		public abstract string SmoothStep(string value, string min, string max);
		public abstract string SquareRoot(string value);
		public abstract string Step(string value1, string value2);
		public abstract string Tangent(string value);
		public abstract string Trunc(string value);
		public abstract string Sample2DTexture(string samplerName, string samplerState, string texCoords);
		/// <summary>
		/// The LOD forms add a lod string to the same three parameters as the plain sampling
		/// members.
		/// </summary>
		public abstract string Sample2DTextureLOD(string samplerName, string samplerState, string texCoords, string lod);
		public abstract string SampleCubeTexture(string samplerName, string samplerState, string texCoords);
		public abstract string SampleCubeTextureLOD(string samplerName, string samplerState, string texCoords, string lod);
		public abstract string CallLibraryFunction(string functionName, string[] parameters);

        /// <summary>
        /// Takes four Components values, one per output slot.
        /// </summary>
        public abstract string Mask(string value, Components x, Components y, Components z, Components w);
		public abstract string Index(string value, string index);

		/// <summary>
		/// Statement openers and the closer all take the same depth value as CreateCodeLine.
		/// </summary>
		public abstract string CloseStatement(int depth);
		public abstract string OpenIfStatement(string conditional, int depth);
		public abstract string OpenElseIfStatement(string conditional, int depth);
		public abstract string OpenElseStatement(int depth);

        public abstract string AddInputVariableUseString();
        public abstract string CheckVariableNameForDefine(string varName);
	}
}
