/*
 * Builds HLSL source text one fragment at a time, with no state kept between calls. Expression
 * methods take expression strings that callers have already built and return a larger expression,
 * so calls nest: Multiply(Add("a", "b"), "c") gives "((a + b) * c)". The line and brace helpers
 * then turn that text into indented statements and blocks. Indentation is passed in as a depth,
 * written as that many tab characters. Only the line helpers add a semicolon or a newline, so text
 * from Equalize or CallShaderFunction must go through CreateCodeLine to become a finished
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace MaterialGenerator
{
	/// <summary>
	/// HLSL implementation of the ShaderCodeGenerator overrides. IsGLSL returns false here, which
	/// tells callers this is not the GLSL form.
	/// </summary>
	public class HLSLDX9CodeGenerator : ShaderCodeGenerator
	{
		// virtual methods for customization
		public override bool		 IsGLSL()		{ return false; }
		public override string		VersionNumber() { return string.Empty; }

		// common code blocks
		public override string		CreateCodeLine( string code, int depth )
		{
			// Writes one tab per depth level, so a depth of zero or less gives an unindented line.
			string line = string.Empty;
			for( int e = 0; e < depth; e++ )
			{
				line += "\t";
			}
			line += code;
			// Ends the statement here, which is why expression builders such as Equalize or
			// Combine leave the semicolon off. For example, depth 1 with "x = y" gives "\tx =
			// y;\n".
			line += ";\n";

			return line;
		}
		public override string		CreateCommentLine( string comment, int depth )
		{
			string line = string.Empty;
			for( int e = 0; e < depth; e++ )
			{
				line += "\t";
			}
			// The comment text is placed right after "//" with no space added, so any leading
			// space has to be part of the comment argument.
			line += "//" + comment + "\n";

			return line;
		}
		public override string		CreateEmptyLine()
		{
			return "\n";
		}

		// must be override by each sub-type for describing how to function-call in current shader specification.
		public override string		CallShaderFunction( string functionName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters )
		{
			string code = string.Empty;

			// Writes input parameters first and output parameters after them, all in one flat
			// argument list.
			code += functionName + "(";

			if( inputParameters != null )
			{
				for( int i = 0; i < inputParameters.Count(); i++ )
				{
					if( i > 0 )
					{
						code += ", ";
					}
					code += inputParameters.ElementAt( i );
				}
			}

			if( outputParameters != null )
			{
				for( int i = 0; i < outputParameters.Count(); i++ )
				{
					// Puts a separator before the first output only when at least one input was
					// written. For example, inputs ["a"] and outputs ["b", "c"] give "f(a, b, c)",
					// while no inputs and outputs ["b"] give "f(b)".
					if( ( i > 0 ) || ( ( inputParameters != null ) && ( inputParameters.Count() > 0 ) ) )
					{
						code += ", ";
					}
					code += outputParameters.ElementAt( i );
				}
			}

			// When both lists are null or empty, the result is just "name()".
			code += ")";

			return code;
		}

		public override string		GetTypeName( Types type )
		{
			// The row-major cases return "row_major " plus the type, with a trailing space, so
			// DeclareVariable yields text such as "row_major float4x4 m".
			switch( type )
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
			case Types.Half:
				return "half";
			case Types.Half2:
				return "half2";
			case Types.Half3:
				return "half3";
			case Types.Half4:
				return "half4";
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
			case Types.VertexOutput:
				return "VertexOutput";
			case Types.PixelInput:
				return "PixelInput";
			case Types.PixelOutput:
				return "PixelOutput";
			case Types.Sampler2D:
				return "sampler2D";
			case Types.SamplerCUBE:
				return "samplerCUBE";
			}

			// A Types value with no case here maps to an empty string, so a declaration built from
			// it would have no type name.
			return string.Empty;
		}
		public override string		GetComponentName( Components component )
		{
			switch( component )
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

			// Components.None and any other value map to an empty string, which lets Mask skip
			// unused slots.
			return string.Empty;
		}

		public override string		DeclareVariable( Types type, string name, int arrayLength, string semanticName )
		{
			// An array length of 0 or 1 adds no brackets, so only lengths above one declare an
			// array.
			string variable = GetTypeName( type ) + " " + name;
			if( arrayLength > 1 )
			{
				variable += "[" + arrayLength + "]";
			}
			// A null or empty semantic is left out. For example, (Float4, "pos", 1, "POSITION")
			// gives "float4 pos : POSITION", and (Float4x4, "bones", 4, null) gives "float4x4
			// bones[4]".
			if( ( semanticName != null ) && ( semanticName != string.Empty ) )
			{
				variable += " : " + semanticName;
			}
			return variable;
		}

		// swizzling
		public override string		Cast( string value, Types targetType )
		{
			// The value is added as given, with no extra parentheses. The results of Add and the
			// other operators are already parenthesized, so Cast(Add("a", "b"), Float3) gives
			// "(float3)(a + b)".
			return "(" + GetTypeName( targetType ) + ")" + value;
		}
		public override string		Combine( Types resultType, string v1, string v2, string v3, string v4 )
		{
			// numParams is used only to decide whether a comma is needed, so null or empty slots
			// are skipped wherever they appear. For example, (Float3, "a.xy", null, "b", null)
			// gives "float3(a.xy, b)".
			int numParams = 0;
			string code = GetTypeName( resultType ) + "(";
			if( !string.IsNullOrEmpty( v1 ) )
			{
				code += v1;
				numParams++;
			}
			if( !string.IsNullOrEmpty( v2 ) )
			{
				if( numParams > 0 ) code += ", ";
				code += v2;
				numParams++;
			}
			if( !string.IsNullOrEmpty( v3 ) )
			{
				if( numParams > 0 ) code += ", ";
				code += v3;
				numParams++;
			}
			if( !string.IsNullOrEmpty( v4 ) )
			{
				if( numParams > 0 ) code += ", ";
				code += v4;
				numParams++;
			}
			code += ")";

			return code;
		}

		// initialization values
		public override string		CreateBool( bool xValue )
		{
			// HLSL keywords are lower case, so the literal is written as "true" or "false".
			return xValue ? "true" : "false";
		}
		public override string		CreateBool2( bool xValue, bool yValue )
		{
			return "bool2(" + CreateBool( xValue ) + ", " + CreateBool( yValue ) + ")";
		}
		public override string		CreateBool3( bool xValue, bool yValue, bool zValue )
		{
			return "bool3(" + CreateBool( xValue ) + ", " + CreateBool( yValue ) + ", " + CreateBool( zValue ) + ")";
		}
		public override string		CreateBool4( bool xValue, bool yValue, bool zValue, bool wValue )
		{
			return "bool4(" + CreateBool( xValue ) + ", " + CreateBool( yValue ) + ", " + CreateBool( zValue ) + ", " + CreateBool( wValue ) + ")";
		}
		public override string		CreateInt( int xValue )
		{
			// Invariant culture keeps the digits and minus sign the same on every machine locale.
			return xValue.ToString( System.Globalization.CultureInfo.InvariantCulture );
		}
		public override string		CreateInt2( int xValue, int yValue )
		{
			return "int2(" + CreateInt( xValue ) + ", " + CreateInt( yValue ) + ")";
		}
		public override string		CreateInt3( int xValue, int yValue, int zValue )
		{
			return "int3(" + CreateInt( xValue ) + ", " + CreateInt( yValue ) + ", " + CreateInt( zValue ) + ")";
		}
		public override string		CreateInt4( int xValue, int yValue, int zValue, int wValue )
		{
			return "int4(" + CreateInt( xValue ) + ", " + CreateInt( yValue ) + ", " + CreateInt( zValue ) + ", " + CreateInt( wValue ) + ")";
		}
		public override string		CreateUInt( uint xValue )
		{
			return xValue.ToString();
		}
		public override string		CreateUInt2( uint xValue, uint yValue )
		{
			return "uint2(" + CreateUInt( xValue ) + ", " + CreateUInt( yValue ) + ")";
		}
		public override string		CreateUInt3( uint xValue, uint yValue, uint zValue )
		{
			return "uint3(" + CreateUInt( xValue ) + ", " + CreateUInt( yValue ) + ", " + CreateUInt( zValue ) + ")";
		}
		public override string		CreateUInt4( uint xValue, uint yValue, uint zValue, uint wValue )
		{
			return "uint4(" + CreateUInt( xValue ) + ", " + CreateUInt( yValue ) + ", " + CreateUInt( zValue ) + ", " + CreateUInt( wValue ) + ")";
		}
		public override string		CreateHalf( float xValue )
		{
			// Half values get no suffix and no forced decimal point, so 1 is written as "1" and
			// 0.5 as "0.5".
			return xValue.ToString( System.Globalization.CultureInfo.InvariantCulture );
		}
		public override string		CreateHalf2( float xValue, float yValue )
		{
			return "half2(" + CreateHalf( xValue ) + ", " + CreateHalf( yValue ) + ")";
		}
		public override string		CreateHalf3( float xValue, float yValue, float zValue )
		{
			return "half3(" + CreateHalf( xValue ) + ", " + CreateHalf( yValue ) + ", " + CreateHalf( zValue ) + ")";
		}
		public override string		CreateHalf4( float xValue, float yValue, float zValue, float wValue )
		{
			return "half4(" + CreateHalf( xValue ) + ", " + CreateHalf( yValue ) + ", " + CreateHalf( zValue ) + ", " + CreateHalf( wValue ) + ")";
		}
		public override string		CreateFloat( float xValue )
		{
			// The invariant culture keeps "." as the decimal separator whatever the machine
			// locale. A comma in the output would split the value into two arguments inside a
			// constructor.
			string result = xValue.ToString( System.Globalization.CultureInfo.InvariantCulture );
			// Exponent forms such as "1E-05" are already valid float literals, so they take only
			// the suffix.
			if( !result.Contains( '.' ) && !result.Contains( 'E' ) )
			{
				// A whole number gets a decimal part so that it reads as a float literal. For
				// example, 1 formats as "1" and becomes "1.0f", while 0.5 becomes "0.5f".
				result += ".0f";
			}
			else
			{
				result += "f";
			}

			return result;
		}
		public override string		CreateFloat2( float xValue, float yValue )
		{
			return "float2(" + CreateFloat( xValue ) + ", " + CreateFloat( yValue ) + ")";
		}
		public override string		CreateFloat3( float xValue, float yValue, float zValue )
		{
			return "float3(" + CreateFloat( xValue ) + ", " + CreateFloat( yValue ) + ", " + CreateFloat( zValue ) + ")";
		}
		public override string		CreateFloat4( float xValue, float yValue, float zValue, float wValue )
		{
			return "float4(" + CreateFloat( xValue ) + ", " + CreateFloat( yValue ) + ", " + CreateFloat( zValue ) + ", " + CreateFloat( wValue ) + ")";
		}
		public override string		CreateDouble( double xValue )
		{
			// Double values also get no suffix, so 2.0 is written as "2".
			return xValue.ToString( System.Globalization.CultureInfo.InvariantCulture );
		}
		public override string		CreateDouble2( double xValue, double yValue )
		{
			return "double2(" + CreateDouble( xValue ) + ", " + CreateDouble( yValue ) + ")";
		}
		public override string		CreateDouble3( double xValue, double yValue, double zValue )
		{
			return "double3(" + CreateDouble( xValue ) + ", " + CreateDouble( yValue ) + ", " + CreateDouble( zValue ) + ")";
		}
		public override string		CreateDouble4( double xValue, double yValue, double zValue, double wValue )
		{
			return "double4(" + CreateDouble( xValue ) + ", " + CreateDouble( yValue ) + ", " + CreateDouble( zValue ) + ", " + CreateDouble( wValue ) + ")";
		}

		// initialization by existing values
		public override string		CreateVec2FromScalar( string scalar )
		{
			// All of these vector builders emit float types, whatever type the argument
			// expressions have.
			return "float2(" + scalar + ", " + scalar + ")";
		}
		public override string		CreateVec2FromScalarAndScalar( string scalar1, string scalar2 )
		{
			return "float2(" + scalar1 + ", " + scalar2 + ")";
		}
		public override string		CreateVec3FromScalar( string scalar )
		{
			return "float3(" + scalar + ", " + scalar + ", " + scalar + ")";
		}
		public override string		CreateVec3FromScalars( string scalar1, string scalar2, string scalar3 )
		{
			return "float3(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ")";
		}
		public override string		CreateVec3FromVec2AndScalar( string float2, string scalar )
		{
			return "float3(" + float2 + ", " + scalar + ")";
		}
		public override string		CreateVec4FromScalar( string scalar )
		{
			return "float4(" + scalar + ", " + scalar + ", " + scalar + ", " + scalar + ")";
		}
		public override string		CreateVec4FromScalars( string scalar1, string scalar2, string scalar3, string scalar4 )
		{
			return "float4(" + scalar1 + ", " + scalar2 + ", " + scalar3 + ", " + scalar4 + ")";
		}
		public override string		CreateVec4FromVec2AndVec2( string vec2_1, string vec2_2 )
		{
			return "float4(" + vec2_1 + ", " + vec2_2 + ")";
		}
		public override string		CreateVec4FromVec3AndScalar( string float3, string scalar )
		{
			return "float4(" + float3 + ", " + scalar + ")";
		}
		public override string		CreateMat2x2( string x1, string y1, string x2, string y2 )
		{
			// The arguments are written in parameter order. An HLSL matrix constructor fills the
			// first row first, so (x1, y1) become row one and (x2, y2) become row two.
			return "float2x2(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")";
		}
		public override string		CreateMat3x3( string x1, string y1, string z1,string x2, string y2, string z2, string x3, string y3, string z3 )
		{
			return "float3x3(" + x1 + ", " + y1 + ", " + z1 + ", " + x2 + ", " + y2 + ", " + z2 + ", " + x3 + ", " + y3 + ", " + z3 + ")";
		}
		public override string		CreateMat3x3( string vec3_1, string vec3_2, string vec3_3 )
		{
			return "float3x3(" + vec3_1 + ", " + vec3_2 + ", " + vec3_3 + ")";
		}
		public override string		CreateMat3x3( string mat4x4 )
		{
			// An HLSL cast from a larger matrix to float3x3 keeps the upper-left 3x3 block. For a
			// 4x4 transform, that keeps the rotation and scale part.
			return "(float3x3)(" + mat4x4 + ")";
		}
		public override string		CreateMat4x4( string vec4_1, string vec4_2, string vec4_3, string vec4_4 )
		{
			return "float4x4(" + vec4_1 + ", " + vec4_2 + ", " + vec4_3 + ", " + vec4_4 + ")";
		}

		// Assignment operator
		public override string		Equalize( string lValue, string rValue )
		{
			// Returns a bare assignment with no semicolon. Pass it to CreateCodeLine to end the
			// statement.
			return lValue + " = " +  rValue;
		}

		// Math operators
		public override string		Add( string value1, string value2 )
		{
			// Every binary operator wraps its result in parentheses, so nested calls keep the
			// order they were built in whatever HLSL precedence says. For example, Multiply(Add(a,
			// b), c) gives "((a + b) * c)".
			return "(" + value1 + " + " + value2 + ")";
		}
		public override string		Subtract( string value1, string value2 )
		{
			return "(" + value1 + " - " + value2 + ")";
		}
		public override string		Multiply( string value1, string value2 )
		{
			return "(" + value1 + " * " + value2 + ")";
		}
		public override string		Divide( string value1, string value2 )
		{
			return "(" + value1 + " / " + value2 + ")";
		}
		public override string		Negate( string value )
		{
			// The operand is wrapped as well, so Negate("a - b") gives "-(a - b)" and not "-a -
			// b".
			return "-(" + value + ")";
		}
		public override string		LessThan( string value1, string value2 )
		{
			return "(" + value1 + " < " + value2 + ")";
		}
		public override string		GreaterThan( string value1, string value2 )
		{
			return "(" + value1 + " > " + value2 + ")";
		}
		public override string		Equals( string value1, string value2 )
		{
			return "(" + value1 + " == " + value2 + ")";
		}
		public override string		NotEquals( string value1, string value2 )
		{
			return "(" + value1 + " != " + value2 + ")";
		}
		public override string		LessThanOrEqual( string value1, string value2 )
		{
			return "(" + value1 + " <= " + value2 + ")";
		}
		public override string		GreaterThanOrEqual( string value1, string value2 )
		{
			return "(" + value1 + " >= " + value2 + ")";
		}
		public override string		MultiplyMatrix( string value1, string value2 )
		{
			// Uses mul because HLSL's "*" multiplies matrices element by element. Operand order
			// matters: mul(v, M) treats v as a row vector.
			return "mul(" + value1 + ", " + value2 + ")";
		}

		// Common HLSL library functions
		public override string		Abs( string value )
		{
			return "abs(" + value + ")";
		}
		public override string		DDX( string value )
		{
			return "ddx(" + value + ")";
		}
		public override string		DDY( string value )
		{
			return "ddy(" + value + ")";
		}
		public override string		Ceil( string value )
		{
			return "ceil(" + value + ")";
		}
		public override string		Clamp( string value, string min, string max )
		{
			return "clamp(" + value + ", " + min + ", " + max + ")";
		}
		public override string		Clip( string value )
		{
			return "clip(" + value + ")";
		}
		public override string		Cosine( string value )
		{
			return "cos(" + value + ")";
		}
		public override string		Cross( string value1, string value2 )
		{
			return "cross(" + value1 + ", " + value2 + ")";
		}
		public override string		Distance( string value1, string value2 )
		{
			return "distance(" + value1 + ", " + value2 + ")";
		}
		public override string		Dot( string value1, string value2 )
		{
			return "dot(" + value1 + ", " + value2 + ")";
		}
		public override string		Floor( string value )
		{
			return "floor(" + value + ")";
		}
		public override string		FMod( string value1, string value2 )
		{
			return "fmod(" + value1 + ", " + value2 + ")";
		}
		public override string		Frac( string value )
		{
			return "frac(" + value + ")";
		}
		public override string		Length( string value )
		{
			return "length(" + value + ")";
		}
		public override string		Lerp( string value1, string value2, string interpolationValue )
		{
			return "lerp(" + value1 + ", " + value2 + ", " + interpolationValue + ")";
		}
		public override string		Max( string value1, string value2 )
		{
			return "max(" + value1 + ", " + value2 + ")";
		}
		public override string		Min( string value1, string value2 )
		{
			return "min(" + value1 + ", " + value2 + ")";
		}
		public override string		Normalize( string value )
		{
			return "normalize(" + value + ")";
		}
		public override string		Power( string value, string power )
		{
			return "pow(" + value + ", " + power + ")";
		}
		public override string		Saturate( string value )
		{
			return "saturate(" + value + ")";
		}
		public override string		Sign( string value )
		{
			return "sign(" + value + ")";
		}
		public override string		Sine( string value )
		{
			return "sin(" + value + ")";
		}
		public override string		SmoothStep( string value, string min, string max )
		{
			// Reorders the arguments because HLSL's smoothstep takes (min, max, x). For example,
			// SmoothStep("t", "0", "1") gives "smoothstep(0, 1, t)".
			return "smoothstep(" + min + ", " + max + ", " + value + ")";
		}
		public override string		SquareRoot( string value )
		{
			return "sqrt(" + value + ")";
		}
		public override string		Step( string value1, string value2 )
		{
			// Unlike SmoothStep, the arguments go through in the order given.
			return "step(" + value1 + ", " + value2 + ")";
		}
		public override string		Tangent( string value )
		{
			return "tan(" + value + ")";
		}
		
		// texture sampler functions
		public override string		Sample2DTexture( string samplerName, string texCoords )
		{
			return "tex2D(" + samplerName + ", " + texCoords + ")";
		}
		public override string		Sample2DTextureLOD( string samplerName, string texCoords )
		{
			// HLSL's tex2Dlod reads the mip level from the w component of a four-component
			// coordinate. The caller must pass that full coordinate, because nothing is added
			// here.
			return "tex2Dlod(" + samplerName + ", " + texCoords + ")";
		}
		public override string		SampleCubeTexture( string samplerName, string texCoords )
		{
			return "texCUBE(" + samplerName + ", " + texCoords + ")";
		}
		public override string		SampleCubeTextureLOD( string samplerName, string texCoords )
		{
			return "texCUBElod(" + samplerName + ", " + texCoords + ")";
		}

		// external library functions
		public override string		CallLibraryFunction( string functionName, string[] parameters )
		{
			// A null or empty array yields a call with no arguments, for example "name()".
			if( ( parameters == null ) || ( parameters.Length == 0 ) )
			{
				return functionName + "()";
			}

			// The first argument is written before the loop so that every later one can be
			// prefixed with ", " and no trailing comma is left.
			string func = functionName + "(" + parameters[ 0 ];
			for( int i = 1; i < parameters.Length; i++ )
			{
				func += ", " + parameters[ i ];
			}
			func += ")";

			return func;
		}

		// swizzling-related
		public override string		Mask( string value, Components c1, Components c2, Components c3, Components c4 )
		{
			string variable = value;
			// Adds the dot only if some component is set. Mask("v", X, Y, None, None) gives
			// "v.xy", and all None returns "v" unchanged.
			if( ( c1 != Components.None ) || ( c2 != Components.None ) || ( c3 != Components.None ) || ( c4 != Components.None ) )
			{
				variable += ".";
			}
			variable += GetComponentName( c1 );
			variable += GetComponentName( c2 );
			variable += GetComponentName( c3 );
			variable += GetComponentName( c4 );
			return variable;
		}

		// array-index
		public override string		Index( string value, string index )
		{
			// The value is not parenthesized, so an index applied to a compound expression relies
			// on that expression already carrying its own parentheses, as the operator builders'
			// results do.
			return value + "[" + index + "]";
		}

		// language structure
		public override string		CloseStatement( int depth )
		{
			string code = string.Empty;
			for( int e = 0; e < depth; e++ )
			{
				code += "\t";
			}
			// Writes the brace at the given depth. The Open*Statement methods write their opening
			// brace at their own depth, so close with the same depth used to open.
			code += "}\n";
			return code;
		}

		// condition operations
		public override string		OpenIfStatement( string conditional, int depth )
		{
			string s = string.Empty;
			for( int e = 0; e < depth; e++ )
			{ s += "\t"; }
			// The condition goes inside the if parentheses as given, with nothing added around it.
			// The Allman-style brace follows on its own line at the same indentation.
			s += "if(" + conditional + ")\n";
			for( int e = 0; e < depth; e++ )
			{ s += "\t"; }
			s += "{\n";
			return s;
		}
		public override string		OpenElseIfStatement( string conditional, int depth )
		{
			string s = string.Empty;
			for( int e = 0; e < depth; e++ )
			{ s += "\t"; }
			// Emits only the else-if header and brace. The caller must first close the preceding
			// block with CloseStatement at the same depth.
			s += "else if(" + conditional + ")\n";
			for( int e = 0; e < depth; e++ )
			{ s += "\t"; }
			s += "{\n";
			return s;
		}
		public override string		OpenElseStatement( int depth )
		{
			string s = string.Empty;
			for( int e = 0; e < depth; e++ )
			{ s += "\t"; }
			s += "else\n";
            // The opening brace gets the same indentation as the else keyword, which matches the
            // if and else-if forms.
            for( int e = 0; e < depth; e++ )
            { s += "\t"; }
			s += "{\n";
			return s;
		}
	}
}
