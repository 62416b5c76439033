/*
 * Builds the source text of one shader function. Every piece of target-language syntax comes from
 * a ShaderCodeGenerator, and this class tracks only types, names and layout. Callers register
 * parameters and then compose expressions. Each expression helper checks or derives the result's
 * Types value, asks the generator for the expression text, and wraps that text in a new
 * ShaderVariable whose name and code are both that text. Nested calls therefore build one inline
 * expression rather than declared temporaries. Statements reach the body through AddCodeLine, the
 * if/else helpers and CloseStatement, which share one indentation counter. GenerateFunctionCode is
 * called last and wraps the accumulated body in a signature built from the parameter dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaterialGenerator
{
    /// <summary>
    /// Wherever a local toHLSL flag is computed below, it is true when the generator type has
    /// either the HLSL or the PSSL flag set, so those two targets take the same branches everywhere
    /// in this class.
    /// </summary>
    public class ShaderFunction
    {
        /// <summary>
        /// Produces all target-language text: type names, literals, operators, calls and statement
        /// lines. Helpers read its generator type and matrix order at call time. It is protected so
        /// derived classes can emit through it too.
        /// </summary>
        protected ShaderCodeGenerator m_CodeGenerator;
        /// <summary>
        /// Keyed by the parameter as it is named inside this function, such as in_0 or in_1; the
        /// value is the caller's variable that a call site passes for it. GenerateFunctionCode
        /// walks the keys and CallShaderFunction walks the values. Because a Dictionary enumerates
        /// Keys and Values in matching order, declared parameters and call arguments line up.
        /// </summary>
        private Dictionary<ShaderVariable, ShaderVariable> m_InputParameters;
        /// <summary>
        /// Same pairing for out parameters, named out_0, out_1 and so on; they follow all inputs
        /// both in the signature and in a call's argument list.
        /// </summary>
        private Dictionary<ShaderVariable, ShaderVariable> m_OutputParameters;
        /// <summary>
        /// Suffix for the next generated input name; it advances only when
        /// AddInputParameter(paramToPass) creates a new entry.
        /// </summary>
        private int m_InputVariableCount;
        /// <summary>
        /// Suffix for the next generated output name, advanced the same way by
        /// AddOutputParameter(paramToPass).
        /// </summary>
        private int m_OutputVariableCount;
        /// <summary>
        /// Suffix for the next LocalN name handed out by DeclareVariable(type).
        /// </summary>
        private int m_LocalVariableCount;
        /// <summary>
        /// Names claimed through DeclareVariable(type, name); generated LocalN names are not
        /// recorded here.
        /// </summary>
        private HashSet<string> m_UsedCustomVariableNames;
        /// <summary>
        /// Indentation depth passed to the generator for each body line. It starts at 1 because
        /// body lines sit inside the function braces; Open*Statement raises it after writing and
        /// CloseStatement lowers it before writing.
        /// </summary>
        private int m_NumIndents;
        /// <summary>
        /// Body text between the braces. Every Add* and statement helper appends to it and nothing
        /// removes from it.
        /// </summary>
        protected string m_Code;

        public String FunctionName { get; private set; }
        /// <summary>
        /// Part of the hash and equality below, so keep it fixed while the function is held in a
        /// hashed collection or used as a dictionary key.
        /// </summary>
        public Types ReturnType { get; set; }
        /// <summary>
        /// Returns the live dictionary, not a copy; entries added through it bypass the name
        /// counters.
        /// </summary>
        public Dictionary<ShaderVariable, ShaderVariable> InputParameters { get { return m_InputParameters; } }
        public Dictionary<ShaderVariable, ShaderVariable> OutputParameters { get { return m_OutputParameters; } }

        /// <summary>
        /// Starts with no parameters, an empty body and depth 1; nothing is written until Add*
        /// calls and GenerateFunctionCode.
        /// </summary>
        public ShaderFunction(ShaderCodeGenerator codeGenerator, String functionName, Types returnType)
        {
            m_CodeGenerator = codeGenerator;

            FunctionName = functionName;
            ReturnType = returnType;

            m_InputParameters = new Dictionary<ShaderVariable, ShaderVariable>();
            m_OutputParameters = new Dictionary<ShaderVariable, ShaderVariable>();
            m_InputVariableCount = 0;
            m_OutputVariableCount = 0;
            m_LocalVariableCount = 0;
            m_UsedCustomVariableNames = new HashSet<string>();
            m_NumIndents = 1;
            m_Code = String.Empty;
        }

        /// <summary>
        /// Hashes the return type's enum name joined to the function name; for example, Float and
        /// Foo give the string FloatFoo. Parameters and body do not affect it.
        /// </summary>
        public override int GetHashCode()
        {
            return (ReturnType + FunctionName).GetHashCode();
        }

        /// <summary>
        /// Two functions count as equal when their hash codes match, so equality follows the same
        /// return-type-plus-name string and ignores parameters and body.
        /// </summary>
        public override bool Equals(object obj)
        {
            ShaderFunction other = obj as ShaderFunction;
            if(other == null)
            	return false;
            return (this.GetHashCode() == other.GetHashCode());
        }

        /// <summary>
        /// Registers a caller variable as an input and returns the local parameter that stands for
        /// it inside this function. ContainsValue uses ShaderVariable's own equality to decide
        /// whether a new in_N entry is needed. The lookup afterwards matches on VariableName, so
        /// repeating a variable returns its existing local. For example, a first variable yields
        /// in_0, passing it again yields in_0 without using a number, and the next new variable
        /// gets in_1.
        /// </summary>
        public ShaderVariable AddInputParameter(ShaderVariable paramToPass)
        {
            ShaderVariable localParam = null;

            // see if we already have it
            if ( !m_InputParameters.ContainsValue(paramToPass) )
            {
                localParam = new ShaderVariable(paramToPass.Type, CreateInputVariableName());
                m_InputParameters.Add(localParam, paramToPass);
            }

            // find and return the matching input parameter
            foreach (KeyValuePair<ShaderVariable, ShaderVariable> kvp in m_InputParameters)
            {
                // Entries added through the two-argument overload may hold a null caller variable;
                // the null check skips them during the lookup.
                if (kvp.Value != null && kvp.Value.VariableName == paramToPass.VariableName)
                {
                    return kvp.Key;
                }
            }

            // Reached only when no stored caller variable shares paramToPass's VariableName.
            return null;
        }

        /// <summary>
        /// Adds a caller-built local parameter as it is, keeping its name and type, and does not
        /// advance the in_N counter. Returns false and changes nothing when that local is already a
        /// key.
        /// </summary>
        public bool AddInputParameter(ShaderVariable paramToPass, ShaderVariable localParam)
        {
            if ( !m_InputParameters.ContainsKey(localParam) )
            {
                m_InputParameters.Add(localParam, paramToPass);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Output counterpart of AddInputParameter. A new caller variable gets an out_N local of
        /// the same type, and the method returns the local whose stored caller variable has the
        /// same VariableName.
        /// </summary>
        public ShaderVariable AddOutputParameter(ShaderVariable paramToPass)
        {
            ShaderVariable localParam = null;

            // see if we already have it
            if ( !m_OutputParameters.ContainsValue(paramToPass) )
            {
                localParam = new ShaderVariable(paramToPass.Type, CreateOutputVariableName());
                m_OutputParameters.Add(localParam, paramToPass);
            }

            // find and return the matching output parameter
            foreach ( ShaderVariable localOutParam in m_OutputParameters.Keys )
            {
                ShaderVariable paramOut = null;
                m_OutputParameters.TryGetValue(localOutParam, out paramOut);

                if ( paramOut.VariableName == paramToPass.VariableName )
                {
                    return localOutParam;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds an explicit output local without using the out_N counter; returns false when that
        /// key is already present.
        /// </summary>
        public bool AddOutputParameter(ShaderVariable paramToPass, ShaderVariable localParam)
        {
            if ( !m_OutputParameters.ContainsKey(localParam) )
            {
                m_OutputParameters.Add(localParam, paramToPass);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Emits a call to func as one body line. The argument lists are the caller-side values of
        /// func's two parameter dictionaries, kept as separate input and output lists in the order
        /// func declares them, so the generator can place them. Only the call is written; func's
        /// own definition comes from its GenerateFunctionCode.
        /// </summary>
        public virtual void CallShaderFunction(ShaderFunction func)
        {
            List<string> inParameters = new List<string>();
            if (func.InputParameters != null)
            {
                foreach ( ShaderVariable variable in func.InputParameters.Values )
                {
                    inParameters.Add(variable.VariableName);
                }
            }

            List<string> outParameters = new List<string>();
            if (func.OutputParameters != null)
            {
                foreach ( ShaderVariable variable in func.OutputParameters.Values )
                {
                    outParameters.Add(variable.VariableName);
                }
            }

            // The generator formats the call; AddCodeLine then indents it at the current depth.
            string result = m_CodeGenerator.CallShaderFunction(func.FunctionName, inParameters, outParameters);

            AddCodeLine( result );
        }

        /// <summary>
        /// Assembles the whole function in a fixed order: return type and name, then the parameter
        /// list, then the opening brace, an optional Out declaration, the accumulated body, an
        /// optional return of Out, and finally the closing brace. It reads m_Code without resetting
        /// it, so calling it twice gives the same text.
        /// </summary>
        public virtual string GenerateFunctionCode(bool isVertexShader)
        {
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );

            string result = string.Empty;
            result += m_CodeGenerator.GetTypeName( ReturnType ) + " " + FunctionName + "(";

            // For HLSL and PSSL, a function named main gets an empty parameter list. Every other
            // function, and main on other targets, lists its parameters; the condition reduces to
            // not (toHLSL and name is main).
            if ( !toHLSL || ( toHLSL && !FunctionName.Equals( "main" ) ) )
            {
                // Inputs come first, in dictionary order. A comma, newline and tab separates them,
                // so each parameter sits on its own line.
                for (int i = 0; i < m_InputParameters.Keys.Count; i++)
                {
                    ShaderVariable localVariable = m_InputParameters.Keys.ElementAt<ShaderVariable>(i);
                    if (i > 0)
                    {
                        result += ",\n\t";
                    }

                    result += m_CodeGenerator.GetTypeName(localVariable.Type);
                    result += " " + localVariable.VariableName;
                    
                    // A semantic is appended as a colon and the semantic name only on targets
                    // other than HLSL and PSSL, and only when it is set.
                    if ( !string.IsNullOrEmpty(localVariable.Semantic) && !toHLSL )
                    {
                        result += " : " + localVariable.Semantic;
                    }
                }

                // Outputs follow the inputs, each with an out prefix and the same semantic rule.
                for (int i = 0; i < m_OutputParameters.Keys.Count; i++)
                {
                    ShaderVariable localVariable = m_OutputParameters.Keys.ElementAt<ShaderVariable>(i);
                    // The first output also needs a separator when any input was written. For
                    // example, one input and one output give the input, then a comma, newline and
                    // tab, and then the out parameter.
                    if ( i > 0 || m_InputParameters.Count() > 0 )
                    {
                        result += ",\n\t";
                    }

                    result += "out " + m_CodeGenerator.GetTypeName(localVariable.Type);
                    result += " " + localVariable.VariableName;

                    if ( !string.IsNullOrEmpty(localVariable.Semantic) && !toHLSL )
                    {
                        result += " : " + localVariable.Semantic;
                    }
                }
            }

            result += ")\n";

            result += "{\n";

            // Non-void functions declare a local named Out at the top of the body, followed by a
            // blank line. Body code can assign it, and it is returned after the body.
            if ( ReturnType != Types.Void )
            {
                string returnDeclaration = m_CodeGenerator.DeclareVariable(ReturnType, "Out", 1);
                result += "\t" + returnDeclaration + ";\n";
                result += "\n";
            }

            result += m_Code;

            if ( ( isVertexShader == true ) && ( toHLSL == true ) && FunctionName.Equals( "main" ) )
            {
                result += "\tgl_Position = Position0;\n";
            }

            // Mirrors the Out declaration above; void functions end without a return statement.
            if ( ReturnType != Types.Void )
            {
                result += "\n";
                result += "\treturn Out;\n";
            }

            result += "}\n";

            return result;
        }

        /// <summary>
        /// Post-increment: the first call returns in_0 and leaves the counter at 1, and the next
        /// returns in_1.
        /// </summary>
        private string CreateInputVariableName()
        {
            return "in_" + (m_InputVariableCount++);
        }

        /// <summary>
        /// Same scheme for outputs: out_0, then out_1, and so on.
        /// </summary>
        private string CreateOutputVariableName()
        {
            return "out_" + (m_OutputVariableCount++);
        }

        /// <summary>
        /// Gives Local0, Local1 and so on. These are not checked against names claimed through
        /// DeclareVariable(type, name).
        /// </summary>
        private string CreateLocalVariableName()
        {
            return "Local" + (m_LocalVariableCount++);
        }

        /// <summary>
        /// The generator indents the text for the current depth and terminates the line; the result
        /// is appended to the body.
        /// </summary>
        public void AddCodeLine(string code)
        {
            m_Code += m_CodeGenerator.CreateCodeLine(code, m_NumIndents);
        }

        /// <summary>
        /// Comments are indented at the current depth like code lines.
        /// </summary>
        public void AddCommentLine(string comment)
        {
            m_Code += m_CodeGenerator.CreateCommentLine(comment, m_NumIndents);
        }

        /// <summary>
        /// Blank lines are requested without a depth.
        /// </summary>
        public void AddEmptyLine()
        {
            m_Code += m_CodeGenerator.CreateEmptyLine();
        }
        /// <summary>
        /// Appends the text verbatim, adding no indentation or line ending, so the caller supplies
        /// both.
        /// </summary>
        public void AddCustomCode(string code)
        {
            m_Code += code;
        }

        /// <summary>
        /// Returns a variable for a caller-chosen name, or null when that name was already claimed
        /// through this overload in this function. The declaration text travels in the returned
        /// variable's code; nothing is written to the body here.
        /// </summary>
        public ShaderVariable DeclareVariable(Types type, string name)
        {
            // make sure we haven't declared it already by checking the used names
            if ( m_UsedCustomVariableNames.Add(name) )
            {
                string decl = m_CodeGenerator.DeclareVariable( type, name);
                return new ShaderVariable(type, name, decl);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Always succeeds with the next LocalN name. Like the named overload, it leaves writing
        /// the declaration to the caller.
        /// </summary>
        public ShaderVariable DeclareVariable( Types type )
        {
            string name = CreateLocalVariableName();
            string declaration = m_CodeGenerator.DeclareVariable(type, name);
            return new ShaderVariable(type, name, declaration );
        }

        /// <summary>
        /// Scalars are the six one-component element types; vectors, matrices, Void and None all
        /// return false.
        /// </summary>
        public static bool IsScalar( ShaderVariable variable )
        {
            if (variable.Type == Types.Bool ||
                variable.Type == Types.Int ||
                variable.Type == Types.UInt ||
                variable.Type == Types.Half ||
                variable.Type == Types.Float ||
                variable.Type == Types.Double)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Vectors are the 2-, 3- and 4-component forms of the six element types; scalars are not
        /// included.
        /// </summary>
        public static bool IsVector(ShaderVariable variable)
        {
            if (variable.Type == Types.Bool2 ||
                variable.Type == Types.Bool3 ||
                variable.Type == Types.Bool4 ||
                variable.Type == Types.Int2 ||
                variable.Type == Types.Int3 ||
                variable.Type == Types.Int4 ||
                variable.Type == Types.UInt2 ||
                variable.Type == Types.UInt3 ||
                variable.Type == Types.UInt4 ||
                variable.Type == Types.Half2 ||
                variable.Type == Types.Half3 ||
                variable.Type == Types.Half4 ||
                variable.Type == Types.Float2 ||
                variable.Type == Types.Float3 ||
                variable.Type == Types.Float4 ||
                variable.Type == Types.Double2 ||
                variable.Type == Types.Double3 ||
                variable.Type == Types.Double4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every matrix type here is float-based; both the plain (column-major) and RowMajor forms
        /// of the nine shapes count.
        /// </summary>
        private bool IsMatrix(ShaderVariable variable)
        {
            if (variable.Type == Types.Float2x2 ||
                variable.Type == Types.Float2x3 ||
                variable.Type == Types.Float2x4 ||
                variable.Type == Types.Float3x2 ||
                variable.Type == Types.Float3x3 ||
                variable.Type == Types.Float3x4 ||
                variable.Type == Types.Float4x2 ||
                variable.Type == Types.Float4x3 ||
                variable.Type == Types.Float4x4 ||
                variable.Type == Types.Float2x2RowMajor ||
                variable.Type == Types.Float2x3RowMajor ||
                variable.Type == Types.Float2x4RowMajor ||
                variable.Type == Types.Float3x2RowMajor ||
                variable.Type == Types.Float3x3RowMajor ||
                variable.Type == Types.Float3x4RowMajor ||
                variable.Type == Types.Float4x2RowMajor ||
                variable.Type == Types.Float4x3RowMajor ||
                variable.Type == Types.Float4x4RowMajor)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The nine RowMajor shapes; the plain forms return false.
        /// </summary>
        private bool IsRowMajorMatrix(ShaderVariable variable)
        {
            if ( variable.Type == Types.Float2x2RowMajor ||
                 variable.Type == Types.Float2x3RowMajor ||
                 variable.Type == Types.Float2x4RowMajor ||
                 variable.Type == Types.Float3x2RowMajor ||
                 variable.Type == Types.Float3x3RowMajor ||
                 variable.Type == Types.Float3x4RowMajor ||
                 variable.Type == Types.Float4x2RowMajor ||
                 variable.Type == Types.Float4x3RowMajor ||
                 variable.Type == Types.Float4x4RowMajor )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The nine plain shapes, which GetMatrixOrder reports as column-major.
        /// </summary>
        private bool IsColumnMajorMatrix(ShaderVariable variable)
        {
            if ( variable.Type == Types.Float2x2 ||
                 variable.Type == Types.Float2x3 ||
                 variable.Type == Types.Float2x4 ||
                 variable.Type == Types.Float3x2 ||
                 variable.Type == Types.Float3x3 ||
                 variable.Type == Types.Float3x4 ||
                 variable.Type == Types.Float4x2 ||
                 variable.Type == Types.Float4x3 ||
                 variable.Type == Types.Float4x4 )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each of these family tests is true for the scalar and every vector width of one element
        /// type. Mask uses them to keep the element type while changing the width. Matrices match
        /// none of them.
        /// </summary>
        private bool IsBool(ShaderVariable variable)
        {
            if (variable.Type == Types.Bool ||
                variable.Type == Types.Bool2 ||
                variable.Type == Types.Bool3 ||
                variable.Type == Types.Bool4)
            {
                return true;
            }

            return false;
        }

        private bool IsInt(ShaderVariable variable)
        {
            if (variable.Type == Types.Int ||
                variable.Type == Types.Int2 ||
                variable.Type == Types.Int3 ||
                variable.Type == Types.Int4)
            {
                return true;
            }

            return false;
        }

        private bool IsUInt(ShaderVariable variable)
        {
            if (variable.Type == Types.UInt ||
                variable.Type == Types.UInt2 ||
                variable.Type == Types.UInt3 ||
                variable.Type == Types.UInt4)
            {
                return true;
            }

            return false;
        }

        private bool IsHalf(ShaderVariable variable)
        {
            if (variable.Type == Types.Half ||
                variable.Type == Types.Half2 ||
                variable.Type == Types.Half3 ||
                variable.Type == Types.Half4)
            {
                return true;
            }

            return false;
        }

        private bool IsFloat(ShaderVariable variable)
        {
            if (variable.Type == Types.Float ||
                variable.Type == Types.Float2 ||
                variable.Type == Types.Float3 ||
                variable.Type == Types.Float4)
            {
                return true;
            }

            return false;
        }

        private bool IsDouble(ShaderVariable variable)
        {
            if (variable.Type == Types.Double ||
                variable.Type == Types.Double2 ||
                variable.Type == Types.Double3 ||
                variable.Type == Types.Double4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for any scalar or vector; false for matrices, Void and None. The conversions and
        /// GetResultType start with this check.
        /// </summary>
        private bool IsScalarOrVector(ShaderVariable variable)
        {
            if (IsScalar(variable) || IsVector(variable))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Component count: 1 for scalars, 2 to 4 for vectors, and -1 for anything else, including
        /// matrices. Callers compare the result against 1 or against an exact width, so a matrix
        /// fails those checks.
        /// </summary>
        public int GetVectorDimension(ShaderVariable vector)
        {
            if ( vector.Type == Types.Bool || 
                 vector.Type == Types.Int || 
                 vector.Type == Types.UInt || 
                 vector.Type == Types.Half || 
                 vector.Type == Types.Float || 
                 vector.Type == Types.Double )
            {
                return 1;
            }
            else if ( vector.Type == Types.Bool2 || 
                      vector.Type == Types.Int2 || 
                      vector.Type == Types.UInt2 || 
                      vector.Type == Types.Half2 || 
                      vector.Type == Types.Float2 || 
                      vector.Type == Types.Double2 )
            {
                return 2;
            }
            else if ( vector.Type == Types.Bool3 || 
                      vector.Type == Types.Int3 || 
                      vector.Type == Types.UInt3 || 
                      vector.Type == Types.Half3 || 
                      vector.Type == Types.Float3 || 
                      vector.Type == Types.Double3 )
            {
                return 3;
            }
            else if ( vector.Type == Types.Bool4 || 
                      vector.Type == Types.Int4 || 
                      vector.Type == Types.UInt4 || 
                      vector.Type == Types.Half4 || 
                      vector.Type == Types.Float4 || 
                      vector.Type == Types.Double4 )
            {
                return 4;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Reads the row count from the first digit of the type name; for example, Float3x4 and
        /// Float3x4RowMajor both have 3 rows. Non-matrices give -1. The method is virtual, so a
        /// derived class can read shapes differently.
        /// </summary>
        protected virtual int GetMatrixRows(ShaderVariable matrix)
        {
            if ( matrix.Type == Types.Float2x2 || matrix.Type == Types.Float2x2RowMajor || 
                 matrix.Type == Types.Float2x3 || matrix.Type == Types.Float2x3RowMajor || 
                 matrix.Type == Types.Float2x4 || matrix.Type == Types.Float2x4RowMajor )
            {
                return 2;
            }
            else if ( matrix.Type == Types.Float3x2 || matrix.Type == Types.Float3x2RowMajor || 
                      matrix.Type == Types.Float3x3 || matrix.Type == Types.Float3x3RowMajor || 
                      matrix.Type == Types.Float3x4 || matrix.Type == Types.Float3x4RowMajor )
            {
                return 3;
            }
            else if ( matrix.Type == Types.Float4x2 || matrix.Type == Types.Float4x2RowMajor || 
                      matrix.Type == Types.Float4x3 || matrix.Type == Types.Float4x3RowMajor || 
                      matrix.Type == Types.Float4x4 || matrix.Type == Types.Float4x4RowMajor )
            {
                return 4;
            }

            return -1;
        }

        /// <summary>
        /// Reads the column count from the second digit; for example, Float3x4 has 4 columns.
        /// Non-matrices give -1.
        /// </summary>
        protected virtual int GetMatrixColumns(ShaderVariable matrix)
        {
            if ( matrix.Type == Types.Float2x2 || matrix.Type == Types.Float2x2RowMajor || 
                 matrix.Type == Types.Float3x2 || matrix.Type == Types.Float3x2RowMajor || 
                 matrix.Type == Types.Float4x2 || matrix.Type == Types.Float4x2RowMajor )
            {
                return 2;
            }
            else if ( matrix.Type == Types.Float2x3 || matrix.Type == Types.Float2x3RowMajor || 
                      matrix.Type == Types.Float3x3 || matrix.Type == Types.Float3x3RowMajor || 
                      matrix.Type == Types.Float4x3 || matrix.Type == Types.Float4x3RowMajor )
            {
                return 3;
            }
            else if ( matrix.Type == Types.Float2x4 || matrix.Type == Types.Float2x4RowMajor || 
                      matrix.Type == Types.Float3x4 || matrix.Type == Types.Float3x4RowMajor || 
                      matrix.Type == Types.Float4x4 || matrix.Type == Types.Float4x4RowMajor )
            {
                return 4;
            }

            return -1;
        }

        /// <summary>
        /// Maps a matrix type to its storage order. It throws for anything that is not a matrix, so
        /// call it only after IsMatrix.
        /// </summary>
        private EMaterialGeneratorMatrixOrder GetMatrixOrder( ShaderVariable matrix )
        {
            if ( matrix.Type == Types.Float2x2 || matrix.Type == Types.Float2x3 ||
                 matrix.Type == Types.Float2x4 || matrix.Type == Types.Float3x2 ||
                 matrix.Type == Types.Float3x3 || matrix.Type == Types.Float3x4 ||
                 matrix.Type == Types.Float4x2 || matrix.Type == Types.Float4x3 ||
                 matrix.Type == Types.Float4x4 )
            {
                return EMaterialGeneratorMatrixOrder.col_major;
            }
            else if ( matrix.Type == Types.Float2x2RowMajor || matrix.Type == Types.Float2x3RowMajor ||
                      matrix.Type == Types.Float2x4RowMajor || matrix.Type == Types.Float3x2RowMajor ||
                      matrix.Type == Types.Float3x3RowMajor || matrix.Type == Types.Float3x4RowMajor ||
                      matrix.Type == Types.Float4x2RowMajor || matrix.Type == Types.Float4x3RowMajor ||
                      matrix.Type == Types.Float4x4RowMajor )
            {
                return EMaterialGeneratorMatrixOrder.row_major;
            }
            else
            {
                throw new ShaderGenerateException( "GetMatrixOrder called, but variable is not a matrix" );
            }
        }

        /// <summary>
        /// Result type of a component-wise binary operation; None marks a pair that is not allowed.
        /// A bool side takes the other side's type, then a scalar side takes the other side's type,
        /// and two vectors must have equal width and keep the first type. For example, Bool with
        /// Float3 gives Float3, Float with Int gives Int, Float3 with Int3 gives Float3, and Float2
        /// with Float3 gives None.
        /// </summary>
        public Types GetResultType(ShaderVariable value1, ShaderVariable value2)
        {
            // A matrix, Void or None on either side makes the pair invalid.
            if ( !IsScalarOrVector( value1 ) || !IsScalarOrVector( value2 ) )
            {
                return Types.None;
            }

            if ( IsBool(value1) )
            {
                return value2.Type;
            }

            if ( IsBool(value2) )
            {
                return value1.Type;
            }

            if ( IsScalar(value1) )
            {
                return value2.Type;
            }

            if ( IsScalar(value2) )
            {
                return value1.Type;
            }

            if (GetVectorDimension(value1) == GetVectorDimension(value2))
            {
                return value1.Type;
            }

            return Types.None;
        }

        /// <summary>
        /// Result type for MultiplyMatrix. Scalar times scalar and vector times vector give Float.
        /// A scalar with a vector or a matrix keeps the non-scalar type. Matrix times matrix
        /// follows the rows-by-columns rule. Mixed vector and matrix pairs are checked for matching
        /// widths. Any other pair gives None.
        /// </summary>
        private Types GetResultTypeMultiplyMatrix( ShaderVariable value1, ShaderVariable value2 )
        {
            if ( IsScalar( value1 ) && IsScalar( value2 ) )
            {
                return Types.Float;
            }
            if ( IsScalar( value1 ) && IsVector( value2 ) )
            {
                return value2.Type;
            }
            if ( IsVector( value1 ) && IsScalar( value2 ) )
            {
                return value1.Type;
            }
            // Two vectors give a single Float whatever their widths.
            if ( IsVector( value1 ) && IsVector( value2 ) )
            {
                return Types.Float;
            }

            if ( IsScalar( value1 ) && IsMatrix( value2 ) )
            {
                return value2.Type;
            }
            if ( IsMatrix( value1 ) && IsScalar( value2 ) )
            {
                return value1.Type;
            }
            // Both matrices must share a storage order or this throws. Then the first matrix's
            // columns must equal the second's rows, and the result has the first's rows and the
            // second's columns in that shared order. For example, Float3x4 times Float4x2 gives
            // Float3x2, while Float3x4 times Float3x2 gives None.
            if ( IsMatrix( value1 ) && IsMatrix( value2 ) )
            {
                EMaterialGeneratorMatrixOrder order1 = GetMatrixOrder( value1 );
                EMaterialGeneratorMatrixOrder order2 = GetMatrixOrder( value2 );

                EMaterialGeneratorMatrixOrder resultOrder;
                if ( order1 == order2 )
                {
                    resultOrder = order1;
                }
                else
                {
                    resultOrder = m_CodeGenerator.GetMatrixOrder();
                }

                if ( order1 != order2 )
                {
                    throw new ShaderGenerateException( "GetResultTypeMultiplyMatrix called for matricies of differnt order" );
                }
                else if ( GetMatrixColumns( value1 ) != GetMatrixRows( value2 ) )
                {
                    return Types.None;
                }
                else if ( GetMatrixRows( value1 ) == 2 && GetMatrixColumns( value2 ) == 2 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float2x2 : Types.Float2x2RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 2 && GetMatrixColumns( value2 ) == 3 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float2x3 : Types.Float2x3RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 2 && GetMatrixColumns( value2 ) == 4 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float2x4 : Types.Float2x4RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 3 && GetMatrixColumns( value2 ) == 2 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x2 : Types.Float3x2RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 3 && GetMatrixColumns( value2 ) == 3 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x3 : Types.Float3x3RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 3 && GetMatrixColumns( value2 ) == 4 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float3x4RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 4 && GetMatrixColumns( value2 ) == 2 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float4x2 : Types.Float4x2RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 4 && GetMatrixColumns( value2 ) == 3 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float4x3 : Types.Float4x3RowMajor;
                }
                else if ( GetMatrixRows( value1 ) == 4 && GetMatrixColumns( value2 ) == 4 )
                {
                    return resultOrder == EMaterialGeneratorMatrixOrder.col_major ? Types.Float4x4 : Types.Float4x4RowMajor;
                }
                else
                {
                    return Types.None;
                }
            }
            // A vector on the left must be as wide as the matrix has rows, and the result has one
            // component per column. For example, Float3 times Float3x4 gives Float4. The result is
            // Float-based whatever the vector's element type.
            if ( IsVector( value1 ) && IsMatrix( value2 ) )
            {
                if ( GetVectorDimension( value1 ) == GetMatrixRows( value2 ) )
                {
                    if ( GetMatrixColumns( value2 ) == 2 )
                    {
                        return Types.Float2;
                    }
                    else if ( GetMatrixColumns( value2 ) == 3 )
                    {
                        return Types.Float3;
                    }
                    else if ( GetMatrixColumns( value2 ) == 4 )
                    {
                        return Types.Float4;
                    }
                    else
                    {
                        return Types.None;
                    }
                }
                else
                {
                    return Types.None;
                }
            }
            if ( IsMatrix( value1 ) && IsVector( value2 ) )
            {
                // Matrix times column vector: the columns must equal the vector length, and the
                // result has one component per row. For example, Float3x4 times Float4 gives
                // Float3. The world matrix of row-major uniforms is a Float4x3 multiplied the same
                // way; it takes the vector by its rows and gives one component per column.
                int rows = GetMatrixRows( value1 );
                int columns = GetMatrixColumns( value1 );
                // Trace of the fallback: Float4x3 times Float4 has 3 columns, not 4, but 4 rows,
                // so size becomes 3 and the result is Float3. When neither count matches, size is
                // 0 and the result is None.
                int size = columns == GetVectorDimension( value2 ) ? rows : ( rows == GetVectorDimension( value2 ) ? columns : 0 );
                if ( size == 2 )
                {
                    return Types.Float2;
                }
                else if ( size == 3 )
                {
                    return Types.Float3;
                }
                else if ( size == 4 )
                {
                    return Types.Float4;
                }
                else
                {
                    return Types.None;
                }
            }

            return Types.None;
        }

        /// <summary>
        /// Concatenates up to four values into one Float-based vector, skipping null arguments. The
        /// widths are summed; for example, Float2 and Float give 3 and so a Float3. A total above
        /// 4, or a total that is not above 0, throws. The result type is Float-based whatever the
        /// inputs' element types.
        /// </summary>
        public ShaderVariable Combine(ShaderVariable v1, ShaderVariable v2, ShaderVariable v3 = null, ShaderVariable v4 = null)
        {
            int dimension = 0;

            if ( v1 != null )
            {
                dimension += GetVectorDimension( v1 );
            }

            if ( v2 != null )
            {
                dimension += GetVectorDimension( v2 );
            }

            if ( v3 != null )
            {
                dimension += GetVectorDimension( v3 );
            }

            if ( v4 != null )
            {
                dimension += GetVectorDimension( v4 );
            }

            if ( dimension > 4 )
            {
                throw new ShaderGenerateException( "Total vector dimension of combination can not be larger than 4" );
            }
            else if ( dimension <= 0 )
            {
                throw new ShaderGenerateException( "Total vector dimension of combination can not be 0" );
            }

            // Skipped arguments reach the generator as null names.
            string var1 = v1 == null ? null : v1.VariableName;
            string var2 = v2 == null ? null : v2.VariableName;
            string var3 = v3 == null ? null : v3.VariableName;
            string var4 = v4 == null ? null : v4.VariableName;

            Types mask = Types.None;

            if (dimension == 1)
            {
                mask = Types.Float;
            }
            else if (dimension == 2)
            {
                mask = Types.Float2;
            }
            else if (dimension == 3)
            {
                mask = Types.Float3;
            }
            else if (dimension == 4)
            {
                mask = Types.Float4;
            }

            string combination = m_CodeGenerator.Combine(mask, var1, var2, var3, var4);
            return new ShaderVariable(mask, combination, combination);
        }

        /// <summary>
        /// Literal builders: the generator returns the literal's text, which becomes both the name
        /// and the code of a variable of the matching type. Nothing is declared or written to the
        /// body. The builders below follow the same pattern.
        /// </summary>
        public ShaderVariable CreateBool( bool xValue )
        {
            string variableName = m_CodeGenerator.CreateBool( xValue );
            return new ShaderVariable(Types.Bool, variableName, variableName);
        }

        public ShaderVariable CreateBool2( bool xValue, bool yValue )
        {
            string variableName = m_CodeGenerator.CreateBool2( xValue, yValue );
            return new ShaderVariable( Types.Bool2, variableName, variableName );
        }

        public ShaderVariable CreateBool3( bool xValue, bool yValue, bool zValue )
        {
            string variableName = m_CodeGenerator.CreateBool3( xValue, yValue, zValue );
            return new ShaderVariable( Types.Bool3, variableName, variableName );
        }

        public ShaderVariable CreateBool4( bool xValue, bool yValue, bool zValue, bool wValue )
        {
            string variableName = m_CodeGenerator.CreateBool4( xValue, yValue, zValue, wValue );
            return new ShaderVariable( Types.Bool4, variableName, variableName );
        }

        public ShaderVariable CreateInt( int xValue )
        {
            string variableName = m_CodeGenerator.CreateInt( xValue );
            return new ShaderVariable( Types.Int, variableName, variableName );
        }

        public ShaderVariable CreateInt2( int xValue, int yValue )
        {
            string variableName = m_CodeGenerator.CreateInt2( xValue, yValue );
            return new ShaderVariable( Types.Int2, variableName, variableName );
        }

        public ShaderVariable CreateInt3( int xValue, int yValue, int zValue )
        {
            string variableName = m_CodeGenerator.CreateInt3( xValue, yValue, zValue );
            return new ShaderVariable( Types.Int3, variableName, variableName );
        }
            
        public ShaderVariable CreateInt4( int xValue, int yValue, int zValue, int wValue )
        {
            string variableName = m_CodeGenerator.CreateInt4( xValue, yValue, zValue, wValue );
            return new ShaderVariable( Types.Int4, variableName, variableName );
        }

        public ShaderVariable CreateUInt( uint xValue )
        {
            string variableName = m_CodeGenerator.CreateUInt( xValue );
            return new ShaderVariable( Types.UInt, variableName, variableName );
        }

        public ShaderVariable CreateUInt2( uint xValue, uint yValue )
        {
            string variableName = m_CodeGenerator.CreateUInt2( xValue, yValue );
            return new ShaderVariable( Types.UInt2, variableName, variableName );
        }

        public ShaderVariable CreateUInt3( uint xValue, uint yValue, uint zValue )
        {
            string variableName = m_CodeGenerator.CreateUInt3( xValue, yValue, zValue );
            return new ShaderVariable( Types.UInt3, variableName, variableName );
        }
            
        public ShaderVariable CreateUInt4( uint xValue, uint yValue, uint zValue, uint wValue )
        {
            string variableName = m_CodeGenerator.CreateUInt4( xValue, yValue, zValue, wValue );
            return new ShaderVariable( Types.UInt4, variableName, variableName );
        }

        /// <summary>
        /// Half literals take C# float values; only the type tag separates them from the Float
        /// builders.
        /// </summary>
        public ShaderVariable CreateHalf( float value )
        {
            string variableName = m_CodeGenerator.CreateHalf( value );
            return new ShaderVariable(Types.Half, variableName, variableName);
        }

        public ShaderVariable CreateHalf2(float xValue, float yValue)
        {
            string variableName = m_CodeGenerator.CreateHalf2( xValue, yValue );
            return new ShaderVariable(Types.Half2, variableName, variableName);
        }

        public ShaderVariable CreateHalf3(float xValue, float yValue, float zValue)
        {
            string variableName = m_CodeGenerator.CreateHalf3( xValue, yValue, zValue );
            return new ShaderVariable(Types.Half3, variableName, variableName);
        }

        public ShaderVariable CreateHalf4(float xValue, float yValue, float zValue, float wValue)
        {
            string variableName = m_CodeGenerator.CreateHalf4( xValue, yValue, zValue, wValue );
            return new ShaderVariable(Types.Half4, variableName, variableName);
        }

        public ShaderVariable CreateFloat( float xValue )
        {
            string variableName = m_CodeGenerator.CreateFloat( xValue );
            return new ShaderVariable(Types.Float, variableName, variableName);
        }

        public ShaderVariable CreateFloat2(float xValue, float yValue)
        {
            string variableName = m_CodeGenerator.CreateFloat2( xValue, yValue );
            return new ShaderVariable(Types.Float2, variableName, variableName);
        }

        public ShaderVariable CreateFloat3(float xValue, float yValue, float zValue)
        {
            string variableName = m_CodeGenerator.CreateFloat3( xValue, yValue, zValue );
            return new ShaderVariable(Types.Float3, variableName, variableName);
        }

        public ShaderVariable CreateFloat4(float xValue, float yValue, float zValue, float wValue)
        {
            string variableName = m_CodeGenerator.CreateFloat4( xValue, yValue, zValue, wValue );
            return new ShaderVariable(Types.Float4, variableName, variableName);
        }

        public ShaderVariable CreateDouble(double xValue)
        {
            string variableName = m_CodeGenerator.CreateDouble( xValue );
            return new ShaderVariable(Types.Double, variableName, variableName);
        }

        public ShaderVariable CreateDouble2(double xValue, double yValue)
        {
            string variableName = m_CodeGenerator.CreateDouble2( xValue, yValue );
            return new ShaderVariable(Types.Double2, variableName, variableName);
        }

        public ShaderVariable CreateDouble3(double xValue, double yValue, double zValue)
        {
            string variableName = m_CodeGenerator.CreateDouble3( xValue, yValue, zValue );
            return new ShaderVariable(Types.Double3, variableName, variableName);
        }

        public ShaderVariable CreateDouble4(double xValue, double yValue, double zValue, double wValue)
        {
            string variableName = m_CodeGenerator.CreateDouble4( xValue, yValue, zValue, wValue );
            return new ShaderVariable(Types.Double4, variableName, variableName);
        }

        /// <summary>
        /// Builds a Float2 from two scalars and returns null, rather than throwing, when either
        /// argument is not a scalar. The type is Float2 even when the scalars are Int or Bool.
        /// </summary>
        public ShaderVariable CreateVec2FromScalarAndScalar(ShaderVariable scalar1, ShaderVariable scalar2)
        {
            if ( !IsScalar( scalar1 ) )
            {
                return null;
            }
            else if ( !IsScalar( scalar2) )
            {
                return null;
            }
            
            string vectorName = m_CodeGenerator.CreateVec2FromScalarAndScalar( scalar1.VariableName, scalar2.VariableName );
            return new ShaderVariable(Types.Float2, vectorName, vectorName);
        }

        /// <summary>
        /// Same pattern for three scalars, checked in order; the first non-scalar gives null.
        /// </summary>
        public ShaderVariable CreateVec3FromScalars(ShaderVariable scalar1, ShaderVariable scalar2, ShaderVariable scalar3)
        {
            if ( !IsScalar( scalar1 ) )
            {
                return null;
            }
            else if ( !IsScalar( scalar2) )
            {
                return null;
            }
            else if ( !IsScalar( scalar3) )
            {
                return null;
            }
            
            string vectorName = m_CodeGenerator.CreateVec3FromScalars( scalar1.VariableName, scalar2.VariableName, scalar3.VariableName );
            return new ShaderVariable(Types.Float3, vectorName, vectorName);
        }

        /// <summary>
        /// Needs a vector of width exactly 2 plus a scalar. The IsVector test rejects a scalar in
        /// the first slot before the width check.
        /// </summary>
        public ShaderVariable CreateVec3FromVec2AndScalar(ShaderVariable float2, ShaderVariable scalar)
        {
            if ( !IsVector( float2 ) )
            {
                return null;
            }
            else if ( GetVectorDimension( float2 ) != 2 )
            {
                return null;
            }
            else if ( !IsScalar( scalar) )
            {
                return null;
            }
            
            string vectorName = m_CodeGenerator.CreateVec3FromVec2AndScalar( float2.VariableName, scalar.VariableName );
            return new ShaderVariable(Types.Float3, vectorName, vectorName);
        }

        /// <summary>
        /// Four scalars into a Float4; any non-scalar gives null.
        /// </summary>
        public ShaderVariable CreateVec4FromScalars(ShaderVariable scalar1, ShaderVariable scalar2, ShaderVariable scalar3, ShaderVariable scalar4)
        {
            if ( !IsScalar( scalar1 ) )
            {
                return null;
            }
            else if ( !IsScalar( scalar2) )
            {
                return null;
            }
            else if ( !IsScalar( scalar3) )
            {
                return null;
            }
            else if ( !IsScalar( scalar4 ) )
            {
                return null;
            }
         
            string vectorName = m_CodeGenerator.CreateVec4FromScalars( scalar1.VariableName, scalar2.VariableName, scalar3.VariableName, scalar4.VariableName );
            return new ShaderVariable(Types.Float4, vectorName, vectorName);
        }

        /// <summary>
        /// Both arguments must have width 2. A scalar reports 1 and a matrix reports -1, so either
        /// gives null.
        /// </summary>
        public ShaderVariable CreateVec4FromVec2AndVec2(ShaderVariable vec2_1, ShaderVariable vec2_2)
        {
            if ( GetVectorDimension( vec2_1 ) != 2 )
            {
                return null;
            }
            else if ( GetVectorDimension( vec2_2 ) != 2 )
            {
                return null;
            }

            string vectorName = m_CodeGenerator.CreateVec4FromVec2AndVec2( vec2_1.VariableName, vec2_2.VariableName );
            return new ShaderVariable(Types.Float4, vectorName, vectorName);
        }

        /// <summary>
        /// Needs a vector of width exactly 3 plus a scalar; otherwise the result is null.
        /// </summary>
        public ShaderVariable CreateVec4FromVec3AndScalar(ShaderVariable float3, ShaderVariable scalar)
        {
            if ( !IsVector( float3 ) )
            {
                return null;
            }
            else if ( GetVectorDimension( float3 ) != 3 )
            {
                return null;
            }
            else if ( !IsScalar( scalar ) )
            {
                return null;
            }
            
            string vectorName = m_CodeGenerator.CreateVec4FromVec3AndScalar( float3.VariableName, scalar.VariableName );
            return new ShaderVariable(Types.Float4, vectorName, vectorName);
        }

        /// <summary>
        /// Builds a 2x2 matrix from four scalars given as x1, y1, x2, y2. The storage order comes
        /// from the generator. For column-major targets the generator receives x1, x2, y1, y2, so
        /// each x pair and each y pair are adjacent. For row-major targets it receives them in the
        /// given order. The type tag follows the same choice.
        /// </summary>
        public ShaderVariable CreateMat2x2(ShaderVariable x1, ShaderVariable y1, ShaderVariable x2, ShaderVariable y2)
        {
            if ( !IsScalar( x1 ) || !IsScalar( y1 ) || !IsScalar( x2 ) || !IsScalar( y2 ) )
            {
                return null;
            }

            bool colMajor = m_CodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major;
            Types matrixType = colMajor ? Types.Float2x2 : Types.Float2x2RowMajor;

            string matrixName;
            if ( colMajor )
            {
                matrixName = m_CodeGenerator.CreateMat2x2( x1.VariableName, x2.VariableName, y1.VariableName, y2.VariableName );
            }
            else
            {
                matrixName = m_CodeGenerator.CreateMat2x2( x1.VariableName, y1.VariableName, x2.VariableName, y2.VariableName );
            }

            return new ShaderVariable( matrixType, matrixName, matrixName );
        }

        /// <summary>
        /// Same scheme for 3x3: for column-major targets the generator receives the three x values,
        /// then the three y values and then the three z values; for row-major targets it receives
        /// the arguments in the given order.
        /// </summary>
        public ShaderVariable CreateMat3x3(ShaderVariable x1, ShaderVariable y1, ShaderVariable z1
                                         , ShaderVariable x2, ShaderVariable y2, ShaderVariable z2
                                         , ShaderVariable x3, ShaderVariable y3, ShaderVariable z3)
        {
            if (!IsScalar(x1) || !IsScalar(y1) || !IsScalar(z1) ||
                !IsScalar(x2) || !IsScalar(y2) || !IsScalar(z2) ||
                !IsScalar(x3) || !IsScalar(y3) || !IsScalar(z3))
            {
                return null;
            }

            bool colMajor = m_CodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major;
            Types matrixType = colMajor ? Types.Float3x3 : Types.Float3x3RowMajor;

            string matrixName;
            if ( colMajor )
            {
                matrixName = m_CodeGenerator.CreateMat3x3( x1.VariableName, x2.VariableName, x3.VariableName, 
                                                           y1.VariableName, y2.VariableName, y3.VariableName, 
                                                           z1.VariableName, z2.VariableName, z3.VariableName );
            }
            else
            {
                matrixName = m_CodeGenerator.CreateMat3x3( x1.VariableName, y1.VariableName, z1.VariableName,
                                                           x2.VariableName, y2.VariableName, z2.VariableName,
                                                           x3.VariableName, y3.VariableName, z3.VariableName );
            }

            return new ShaderVariable( matrixType, matrixName, matrixName );
        }

        /// <summary>
        /// Builds a 3x3 from three width-3 values, returning null if any width differs. Row-major
        /// targets get the vectors as they are. Column-major targets with requiresMask set get them
        /// transposed first: the first new vector gathers the x of each input, the second the y
        /// values and the third the z values. Without requiresMask, the vectors are passed
        /// unchanged for either order.
        /// </summary>
        public ShaderVariable CreateMat3x3( ShaderVariable vec3_1, ShaderVariable vec3_2, ShaderVariable vec3_3, bool requiresMask = false )
        {
            if ( GetVectorDimension( vec3_1 ) != 3 )
            {
                return null;
            }
            if ( GetVectorDimension( vec3_2 ) != 3 )
            {
                return null;
            }
            if ( GetVectorDimension( vec3_3 ) != 3 )
            {
                return null;
            }

            bool colMajor = m_CodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major;
            Types matrixType = colMajor ? Types.Float3x3 : Types.Float3x3RowMajor;

            string matrixName;
            if ( colMajor )
            {
                if ( requiresMask )
                {
                    // Each Mask picks one component and Combine joins the three scalars into a
                    // Float3; for example, inputs a, b and c give a.x, b.x, c.x.
                    ShaderVariable vec3a1 = Combine( Mask( vec3_1, Components.X, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_2, Components.X, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_3, Components.X, Components.None, Components.None, Components.None ), null );
                    ShaderVariable vec3a2 = Combine( Mask( vec3_1, Components.Y, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_2, Components.Y, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_3, Components.Y, Components.None, Components.None, Components.None ), null );
                    ShaderVariable vec3a3 = Combine( Mask( vec3_1, Components.Z, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_2, Components.Z, Components.None, Components.None, Components.None ), 
                                                     Mask( vec3_3, Components.Z, Components.None, Components.None, Components.None ), null );

                    matrixName = m_CodeGenerator.CreateMat3x3( vec3a1.VariableName, vec3a2.VariableName, vec3a3.VariableName );
                }
                else
                {
                    matrixName = m_CodeGenerator.CreateMat3x3( vec3_1.VariableName, vec3_2.VariableName, vec3_3.VariableName );
                }
            }
            else
            {
                // already row major
                matrixName = m_CodeGenerator.CreateMat3x3( vec3_1.VariableName, vec3_2.VariableName, vec3_3.VariableName );
            }

            return new ShaderVariable( matrixType, matrixName, matrixName );
        }

        /// <summary>
        /// Takes the 3x3 part of a larger matrix through the generator. Shapes with fewer than 3
        /// rows or columns, and 3x3 itself, throw; a non-matrix reports -1 rows and throws too. The
        /// result is tagged Float3x3 whatever the source's storage order.
        /// </summary>
        public ShaderVariable CreateMat3x3( ShaderVariable mat4x4 )
        {
            // the affine world matrices (3x4 or 4x3) give their 3x3 part the same way
            if ( GetMatrixRows( mat4x4 ) < 3 || GetMatrixColumns( mat4x4 ) < 3 || ( GetMatrixRows( mat4x4 ) == 3 && GetMatrixColumns( mat4x4 ) == 3 ) )
            {
                throw new ShaderGenerateException( "CreateMat3x3(mat4x4) is called but mat4x4 is not a 4-by-4 matrix" );
            }

            // For convention, it is row-major:
            //   x0 y0 z0 0
            //   x1 y1 z1 0
            //   x2 y2 z2 0
            //   0  0  0  0

            // whether it is row-major or col-major the resulting 3x3 matrix should be the same
            string matrixName = m_CodeGenerator.CreateMat3x3( mat4x4.VariableName );

            return new ShaderVariable( Types.Float3x3, matrixName, matrixName );
        }

        /// <summary>
        /// Builds a 4x4 from four width-4 values and throws if any width differs. The type tag
        /// follows the generator's matrix order, while the vectors are passed unchanged for both
        /// orders.
        /// </summary>
        public ShaderVariable CreateMat4x4( ShaderVariable vec4_1, ShaderVariable vec4_2, ShaderVariable vec4_3, ShaderVariable vec4_4 )
        {
            Types matrixType = m_CodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float4x4 : Types.Float4x4RowMajor;

            if ( GetVectorDimension( vec4_1 ) != 4 || GetVectorDimension( vec4_2 ) != 4 || GetVectorDimension( vec4_3 ) != 4 || GetVectorDimension( vec4_4 ) != 4 )
            {
                throw new ShaderGenerateException( "All parameters must have vector dimension 4" );
            }

            string matrixName = m_CodeGenerator.CreateMat4x4( vec4_1.VariableName, vec4_2.VariableName, vec4_3.VariableName, vec4_4.VariableName );

            return new ShaderVariable( matrixType, matrixName, matrixName );
        }

        /// <summary>
        /// Changes a scalar or vector to the target's width by dispatching on the target's
        /// component count. The same type returns the very same instance. A target outside the
        /// listed scalar and vector types gives null. The element type changes only the type tag,
        /// because Cast is never called here.
        /// </summary>
        private ShaderVariable Convert(ShaderVariable variable, Types type)
        {
            ShaderVariable result = null;

            if (variable.Type == type)
            {
                return variable;
            }

            switch (type)
            {
                case Types.Bool:
                case Types.Int:
                case Types.UInt:
                case Types.Half:
                case Types.Float:
                case Types.Double:
                    result = ConvertToScalar(variable, type);
                    break;
                case Types.Bool2:
                case Types.Int2:
                case Types.UInt2:
                case Types.Half2:
                case Types.Float2:
                case Types.Double2:
                    result = ConvertToVec2(variable, type);
                    break;
                case Types.Bool3:
                case Types.Int3:
                case Types.UInt3:
                case Types.Half3:
                case Types.Float3:
                case Types.Double3:
                    result = ConvertToVec3(variable, type);
                    break;
                case Types.Bool4:
                case Types.Int4:
                case Types.UInt4:
                case Types.Half4:
                case Types.Float4:
                case Types.Double4:
                    result = ConvertToVec4(variable, type);
                    break;
            }

            return result;
        }

        /// <summary>
        /// A scalar keeps its name and code under the new type tag. A vector is cut to its x
        /// component; for example, a Float3 converted to Float becomes the generator's x mask of
        /// it. Matrices give null.
        /// </summary>
        private ShaderVariable ConvertToScalar(ShaderVariable variable, Types scalarType)
        {
            if (!IsScalarOrVector(variable))
            {
                return null;
            }

            switch (scalarType)
            {
                case Types.Bool:
                case Types.Int:
                case Types.UInt:
                case Types.Half:
                case Types.Float:
                case Types.Double:
                    // If it is a scalar already, we don't have to convert it here
                    if (IsScalar(variable))
                        return new ShaderVariable(scalarType, variable.VariableName, variable.Code);
                    string convertedName = m_CodeGenerator.Mask(variable.VariableName, Components.X, Components.None, Components.None, Components.None);
                    return new ShaderVariable(scalarType, convertedName, convertedName);
            }

            return null;
        }

        /// <summary>
        /// A scalar is turned into two components through the generator. A 3- or 4-wide vector is
        /// cut to x and y. A 2-wide input comes back as a new variable with its own type, name and
        /// code.
        /// </summary>
        private ShaderVariable ConvertToVec2(ShaderVariable variable, Types vec2Type)
        {
            if (!IsScalarOrVector(variable))
            {
                return null;
            }

            switch (vec2Type)
            {
                case Types.Bool2:
                case Types.Int2:
                case Types.UInt2:
                case Types.Half2:
                case Types.Float2:
                case Types.Double2:
                    if (IsScalar(variable))
                    {
                        string newVariableName = m_CodeGenerator.CreateVec2FromScalar(variable.VariableName);
                        return new ShaderVariable(vec2Type, newVariableName, newVariableName);
                    }
                    else /* vector */ if (GetVectorDimension(variable) == 2)
                    {
                        return new ShaderVariable(variable.Type, variable.VariableName, variable.Code);
                    }
                    else if (GetVectorDimension(variable) > 2)
                    {
                        string maskedVar = m_CodeGenerator.Mask(variable.VariableName, Components.X, Components.Y, Components.None, Components.None);
                        return new ShaderVariable(vec2Type, maskedVar, maskedVar);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// A scalar is turned into three components through the generator. A 2-wide vector is
        /// extended with a Float 0 literal as its third component. A 3-wide vector is retagged, and
        /// a 4-wide vector is cut to x, y and z.
        /// </summary>
        private ShaderVariable ConvertToVec3(ShaderVariable variable, Types vec3Type)
        {
            if (!IsScalarOrVector(variable))
            {
                return null;
            }

            switch (vec3Type)
            {
                case Types.Bool3:
                case Types.Int3:
                case Types.UInt3:
                case Types.Half3:
                case Types.Float3:
                case Types.Double3:
                    if (IsScalar(variable))
                    {
                        string newVariableName = m_CodeGenerator.CreateVec3FromScalar(variable.VariableName);
                        return new ShaderVariable(vec3Type, newVariableName, newVariableName);
                    }
                    else if (GetVectorDimension(variable) == 2)
                    {
                        string newVariableName = m_CodeGenerator.CreateVec3FromVec2AndScalar(variable.VariableName, m_CodeGenerator.CreateFloat(0.0f));
                        return new ShaderVariable(vec3Type, newVariableName, newVariableName);
                    }
                    else if (GetVectorDimension(variable) == 3)
                    {
                        return new ShaderVariable(vec3Type, variable.VariableName, variable.Code);
                    }
                    else if (GetVectorDimension(variable) == 4)
                    {
                        string maskedVar = m_CodeGenerator.Mask(variable.VariableName, Components.X, Components.Y, Components.Z, Components.None);
                        return new ShaderVariable(vec3Type, maskedVar, maskedVar);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// A scalar is turned into four components through the generator. A 2-wide vector is
        /// followed by a Float2 literal of two zeros, a 3-wide vector gets a Float 0 appended, and
        /// a 4-wide vector is retagged.
        /// </summary>
        private ShaderVariable ConvertToVec4(ShaderVariable variable, Types vec4Type)
        {
            if (!IsScalarOrVector(variable))
            {
                return null;
            }

            switch (vec4Type)
            {
                case Types.Bool4:
                case Types.Int4:
                case Types.UInt4:
                case Types.Half4:
                case Types.Float4:
                case Types.Double4:
                    if (IsScalar(variable))
                    {
                        string newVariableName = m_CodeGenerator.CreateVec4FromScalar(variable.VariableName);
                        return new ShaderVariable(vec4Type, newVariableName, newVariableName);
                    }
                    else if (GetVectorDimension(variable) == 2)
                    {
                        string newVariableName = m_CodeGenerator.CreateVec4FromVec2AndVec2(variable.VariableName, m_CodeGenerator.CreateFloat2(0.0f, 0.0f));
                        return new ShaderVariable(vec4Type, newVariableName, newVariableName);
                    }
                    else if (GetVectorDimension(variable) == 3)
                    {
                        string newVariableName = m_CodeGenerator.CreateVec4FromVec3AndScalar(variable.VariableName, m_CodeGenerator.CreateFloat(0.0f));
                        return new ShaderVariable(vec4Type, newVariableName, newVariableName);
                    }
                    else if (GetVectorDimension(variable) == 4)
                    {
                        return new ShaderVariable(vec4Type, variable.VariableName, variable.Code);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Accepts only a scalar Float; anything else, including Float2 to Float4, throws. The
        /// generator's cast text is typed Int.
        /// </summary>
        public ShaderVariable CastFloatToInt( ShaderVariable floatValue )
        {
            if ( floatValue.Type != Types.Float )
            {
                throw new ShaderGenerateException( "Error in ConvertFloatToInt: Value to convert is not of type Float" );
            }

            string output = m_CodeGenerator.Cast( floatValue.VariableName, Types.Int );
            return new ShaderVariable( Types.Int, output, output );
        }

        /// <summary>
        /// No validation: the generator's cast text simply carries targetType.
        /// </summary>
        public ShaderVariable Cast( ShaderVariable value, Types targetType )
        {
            string output = m_CodeGenerator.Cast( value.VariableName, targetType );
            return new ShaderVariable( targetType, output, output );
        }

        /// <summary>
        /// Matrices must have exactly the same type or this throws. For scalars and vectors, rValue
        /// is first converted to lValue's type; for example, Float3 with Float converts the scalar
        /// to three components. A matrix paired with a non-matrix returns null.
        /// </summary>
        public ShaderVariable Equalize(ShaderVariable lValue, ShaderVariable rValue)
        {
            // Matrices: Require same type
            if (IsMatrix(lValue) && IsMatrix(rValue))
            {
                if ( lValue.Type != rValue.Type )
                {
                    throw new ShaderGenerateException( "Error in Equalize: Types of lValue and rValue are differnt" );
                }

                string equalize = m_CodeGenerator.Equalize(lValue.VariableName, rValue.VariableName);
                return new ShaderVariable(lValue.Type, equalize, equalize);
            }
            // Non-matrices: rValue is cast to lValue's type.
            else if (IsScalarOrVector(lValue) && IsScalarOrVector(rValue))
            {
                ShaderVariable convertedRValue = Convert(rValue, lValue.Type);
                string equalize = m_CodeGenerator.Equalize(lValue.VariableName, convertedRValue.VariableName);
                return new ShaderVariable(lValue.Type, equalize, equalize);
            }

            return null;
        }

        /// <summary>
        /// Component-wise addition typed by GetResultType, which rules out incompatible pairs and
        /// leads to the exception. On HLSL and PSSL, a scalar paired with a vector is wrapped in a
        /// constructor of the result type; for example, a Float s added to a Float3 v becomes the
        /// Float3 type name applied to s, plus v. Other targets pass both names unchanged.
        /// </summary>
        public ShaderVariable Add(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not add variables of type " + value1.Type + " and " + value2.Type);
            }

            string var1 = value1.VariableName;
            string var2 = value2.VariableName;

            // Assign var1/var2 if they need to be converted
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            if ( toHLSL )
            {
                if (IsScalar(value1) && !IsScalar(value2))
                {
                    var1 = m_CodeGenerator.GetTypeName(returnType) + "(" + value1.VariableName + ")";
                    var2 = value2.VariableName;
                }
                else if (IsScalar(value2) && !IsScalar(value1))
                {
                    var2 = m_CodeGenerator.GetTypeName(returnType) + "(" + value2.VariableName + ")";
                    var1 = value1.VariableName;
                }
            }

            string addition = m_CodeGenerator.Add(var1, var2);
            return new ShaderVariable(returnType, addition, addition);
        }

        /// <summary>
        /// Same typing and HLSL/PSSL scalar wrapping as Add.
        /// </summary>
        public ShaderVariable Subtract(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not subtract variables of type " + value1.Type + " and " + value2.Type);
            }

            string var1 = value1.VariableName;
            string var2 = value2.VariableName;

            // Assign var1/var2 if they need to be converted
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            if ( toHLSL )
            {
                if (IsScalar(value1) && !IsScalar(value2))
                {
                    var1 = m_CodeGenerator.GetTypeName(returnType) + "(" + value1.VariableName + ")";
                    var2 = value2.VariableName;
                }
                else if (IsScalar(value2) && !IsScalar(value1))
                {
                    var2 = m_CodeGenerator.GetTypeName(returnType) + "(" + value2.VariableName + ")";
                    var1 = value1.VariableName;
                }
            }

            string subtraction = m_CodeGenerator.Subtract(var1, var2);
            return new ShaderVariable(returnType, subtraction, subtraction);
        }

        // Component-wise multiplication; matrix math is done by MultiplyMatrix.
        public ShaderVariable Multiply(ShaderVariable value1, ShaderVariable value2)
        {
            // Unlike Add, the HLSL/PSSL wrap applies to a bool operand rather than to any scalar.
            // For example, Bool times Float3 wraps the bool in the Float3 constructor, while Float
            // times Float3 passes both names unchanged.
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not multiply variables of type " + value1.Type + " and " + value2.Type);
            }

            string var1 = value1.VariableName;
            string var2 = value2.VariableName;

            // Assign var1/var2 if they need to be converted
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            if ( toHLSL )
            {
                if ( IsBool(value1) && IsScalarOrVector(value2) )
                {
                    var1 = m_CodeGenerator.GetTypeName(returnType) + "(" + value1.VariableName + ")";
                    var2 = value2.VariableName;
                }
                else if ( IsBool(value2) && IsScalarOrVector(value1) )
                {
                    var2 = m_CodeGenerator.GetTypeName(returnType) + "(" + value2.VariableName + ")";
                    var1 = value1.VariableName;
                }
            }

            string multiplication = m_CodeGenerator.Multiply(var1, var2);
            return new ShaderVariable(returnType, multiplication, multiplication);
        }

        /// <summary>
        /// Typed like Add, but no operand is wrapped on any target.
        /// </summary>
        public ShaderVariable Divide(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not divide variables of type " + value1.Type + " and " + value2.Type);
            }

            string division = m_CodeGenerator.Divide(value1.VariableName, value2.VariableName);
            return new ShaderVariable(returnType, division, division);
        }

        /// <summary>
        /// Keeps the operand's type and performs no check.
        /// </summary>
        public ShaderVariable Negate(ShaderVariable value)
        {
            string negation = m_CodeGenerator.Negate(value.VariableName);
            return new ShaderVariable(value.Type, negation, negation);
        }

        /// <summary>
        /// Only a scalar Bool is accepted; Bool2 and wider throw.
        /// </summary>
        public ShaderVariable Not(ShaderVariable value)
        {
            if (value.Type != Types.Bool)
            {
                throw new ShaderGenerateException("Not-operator can only be used on Bool variables.");
            }

            string negation = m_CodeGenerator.Not(value.VariableName);
            return new ShaderVariable(Types.Bool, negation, negation);
        }

        /// <summary>
        /// Comparisons accept one-component operands only; a vector or matrix on either side
        /// throws. The result is typed Bool whatever the operands' element types, and the same
        /// holds for the comparisons below.
        /// </summary>
        public ShaderVariable LessThan(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use LessThan-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.LessThan(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }

        public ShaderVariable GreaterThan(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use GreaterThan-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.GreaterThan(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }

        /// <summary>
        /// An overload taking two ShaderVariables, separate from the Equals(object) override. It
        /// builds a comparison expression for the shader instead of comparing the variables in C#.
        /// </summary>
        public ShaderVariable Equals(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use Equals-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.Equals(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }

        public ShaderVariable NotEquals(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use NotEquals-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.NotEquals(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }

        public ShaderVariable LessThanOrEqual(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use LessThanOrEqual-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.LessThanOrEqual(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }

        public ShaderVariable GreaterThanOrEqual(ShaderVariable lValue, ShaderVariable rValue)
        {
            if (GetVectorDimension(lValue) != 1 || GetVectorDimension(rValue) != 1)
            {
                throw new ShaderGenerateException("Can not use GreaterThanOrEqual-operator on values with more than 1 component.");
            }

            string result = m_CodeGenerator.GreaterThanOrEqual(lValue.VariableName, rValue.VariableName);
            return new ShaderVariable(Types.Bool, result, result);
        }


        // This function performs matrix multiplication with any appropriate combination
        public ShaderVariable MultiplyMatrix(ShaderVariable value1, ShaderVariable value2)
        {
            // Check if we can even multiply those two values
            Types returnType = GetResultTypeMultiplyMatrix(value1, value2);

            // Types follow GetResultTypeMultiplyMatrix, which can also throw for matrices with
            // different storage orders. Operands are passed unconverted in the order given, so
            // swapping them can change both the type and the product.
            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not multiply variables of type " + value1.Type + " and " + value2.Type + " using matrix math");
            }

            string multiplication = m_CodeGenerator.MultiplyMatrix(value1.VariableName, value2.VariableName);

            return new ShaderVariable(returnType, multiplication, multiplication);
        }

        /// <summary>
        /// Unary built-ins such as this keep the operand's type and do no validation; the
        /// one-argument wrappers below, such as DDX, Ceil, Floor and Sine, follow the same pattern.
        /// </summary>
        public ShaderVariable Abs(ShaderVariable value)
        {
            string absolute = m_CodeGenerator.Abs(value.VariableName);
            return new ShaderVariable(value.Type, absolute, absolute);
        }

        public ShaderVariable DDX(ShaderVariable value)
        {
            string ddx = m_CodeGenerator.DDX(value.VariableName);
            return new ShaderVariable(value.Type, ddx, ddx);
        }

        public ShaderVariable DDY(ShaderVariable value)
        {
            string ddy = m_CodeGenerator.DDY(value.VariableName);
            return new ShaderVariable(value.Type, ddy, ddy);
        }

        public ShaderVariable Ceil(ShaderVariable value)
        {
            string ceil = m_CodeGenerator.Ceil(value.VariableName);
            return new ShaderVariable(value.Type, ceil, ceil);
        }

        /// <summary>
        /// Returns null for a non-scalar, non-vector value and throws when any pair among value,
        /// min and max is incompatible. The result type combines min's and max's pairings with
        /// value. For example, a Float value with a Float3 min and a Float max gives minType Float3
        /// and maxType Float, and combining those two gives Float3.
        /// </summary>
        public ShaderVariable Clamp(ShaderVariable value, ShaderVariable min, ShaderVariable max)
        {
            if ( !IsScalarOrVector(value) )
            {
                return null;
            }

            Types minType = GetResultType(value, min);
            if (minType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Clamp with value of type " + value.Type + " and minimum of type " + min.Type);
            }

            Types maxType = GetResultType(value, max);
            if (maxType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Clamp with value of type " + value.Type + " and maximum of type " + max.Type);
            }

            if (GetResultType(min, max) == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Clamp with minimum of type " + min.Type + " and maximum of type " + max.Type);
            }

            // Send dummy variables to get resulting return type
            ShaderVariable dummy = new ShaderVariable(minType, "dummy");
            ShaderVariable dummy2 = new ShaderVariable(maxType, "dummy2");
            Types returnType = GetResultType(dummy, dummy2);

            string clamp = m_CodeGenerator.Clamp(value.VariableName, min.VariableName, max.VariableName);
            return new ShaderVariable(returnType, clamp, clamp);
        }

        /// <summary>
        /// The result is typed Void, so GetResultType rejects it as an operand of later
        /// expressions.
        /// </summary>
        public ShaderVariable Clip(ShaderVariable value)
        {
            string clip = m_CodeGenerator.Clip(value.VariableName);
            return new ShaderVariable(Types.Void, clip, clip);
        }

        public ShaderVariable Cosine(ShaderVariable value)
        {
            string cosine = m_CodeGenerator.Cosine(value.VariableName);
            return new ShaderVariable(value.Type, cosine, cosine);
        }

        /// <summary>
        /// Each side must be Float or Float3. A Float is turned into a Float3 through the generator
        /// before the cross product, and the result is always Float3.
        /// </summary>
        public ShaderVariable Cross(ShaderVariable value1, ShaderVariable value2)
        {
            if (value1.Type != Types.Float && value1.Type != Types.Float3)
            {
                throw new ShaderGenerateException("Can not perfrom Cross with variables of type " + value1.Type + " and " + value2.Type);
            }
            if (value2.Type != Types.Float && value2.Type != Types.Float3)
            {
                throw new ShaderGenerateException("Can not perfrom Cross with variables of type " + value1.Type + " and " + value2.Type);
            }

            // Convert both values to 3D-vectors
            ShaderVariable var1 = ConvertToVec3(value1, Types.Float3);
            ShaderVariable var2 = ConvertToVec3(value2, Types.Float3);

            string cross = m_CodeGenerator.Cross(var1.VariableName, var2.VariableName);

            return new ShaderVariable(Types.Float3, cross, cross);
        }

        /// <summary>
        /// Operands must be GetResultType-compatible; the result is always a Float.
        /// </summary>
        public ShaderVariable Distance(ShaderVariable value1, ShaderVariable value2)
        {
            if (GetResultType(value1, value2) == Types.None)
            {
                throw new ShaderGenerateException("Can not perfrom distance with variables of type " + value1.Type + " and " + value2.Type);
            }

            string distance = m_CodeGenerator.Distance(value1.VariableName, value2.VariableName);

            return new ShaderVariable(Types.Float, distance, distance);
        }

        /// <summary>
        /// No compatibility check is made: both operands are first converted to three components,
        /// so a Float4 loses w and a Float2 gains a zero third component before the dot. The result
        /// is Float.
        /// </summary>
        public ShaderVariable Dot(ShaderVariable value1, ShaderVariable value2)
        {
            // Convert both values to 3D-vectors
            ShaderVariable var1 = ConvertToVec3(value1, Types.Float3);
            ShaderVariable var2 = ConvertToVec3(value2, Types.Float3);

            string dot = m_CodeGenerator.Dot(var1.VariableName, var2.VariableName);
            return new ShaderVariable(Types.Float, dot, dot);
        }

        public ShaderVariable Floor(ShaderVariable value)
        {
            string floor = m_CodeGenerator.Floor(value.VariableName);
            return new ShaderVariable(value.Type, floor, floor);
        }

        /// <summary>
        /// Typed like Add; neither operand is wrapped.
        /// </summary>
        public ShaderVariable FMod(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if ( returnType == Types.None )
            {
                throw new ShaderGenerateException("Can not calculate floating-point remainder of division of variables of type " + value1.Type + " and " + value2.Type);
            }

            string mod = m_CodeGenerator.FMod(value1.VariableName, value2.VariableName);
            return new ShaderVariable(returnType, mod, mod);
        }

        public ShaderVariable Frac(ShaderVariable value)
        {
            string fract = m_CodeGenerator.Frac(value.VariableName);
            return new ShaderVariable(value.Type, fract, fract);
        }

        public ShaderVariable InverseSquareRoot(ShaderVariable value)
        {
            string invSqrt = m_CodeGenerator.InverseSquareRoot(value.VariableName);
            return new ShaderVariable(value.Type, invSqrt, invSqrt);
        }

        /// <summary>
        /// Matrices throw; any scalar or vector gives a Float.
        /// </summary>
        public ShaderVariable Length(ShaderVariable value)
        {
            if (!IsScalarOrVector(value))
            {
                throw new ShaderGenerateException("Can not calculate length of variables of type " + value.Type);
            }

            string length = m_CodeGenerator.Length(value.VariableName);
            return new ShaderVariable(Types.Float, length, length);
        }

        /// <summary>
        /// The values are converted to their common type, and then the interpolation value is
        /// checked and converted too. For example, Float3, Float3 and a Float alpha give a Float3
        /// result with alpha converted to three components.
        /// </summary>
        public ShaderVariable Lerp(ShaderVariable value1, ShaderVariable value2, ShaderVariable interpolationValue)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Lerp between variables of type " + value1.Type + " and " + value2.Type);
            }

            ShaderVariable convertedValue1 = Convert(value1, returnType);
            ShaderVariable convertedValue2 = Convert(value2, returnType);

            // The check uses the already converted first value, so a scalar alpha fits any width,
            // while a vector alpha must match the values' width.
            if (GetResultType(convertedValue1, interpolationValue) == Types.None)
            {
                throw new ShaderGenerateException("Type of Alpha value (" + interpolationValue.Type + ") does not correspond with type of values (" + returnType + ")");
            }

            ShaderVariable convertedInterpolationValue = Convert(interpolationValue, returnType);

            string result = m_CodeGenerator.Lerp(convertedValue1.VariableName, convertedValue2.VariableName, convertedInterpolationValue.VariableName);
            return new ShaderVariable(returnType, result, result);
        }

        /// <summary>
        /// Multiply-add over three operands that must agree pairwise.
        /// </summary>
        public ShaderVariable Mad( ShaderVariable value1, ShaderVariable value2, ShaderVariable value3 )
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Mad between variables of type " + value1.Type + " and " + value2.Type);
            }

            Types returnType2 = GetResultType(value1, value3);

            if (returnType2 == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Mad between variables of type " + value1.Type + " and " + value3.Type);
            }

            Types returnType3 = GetResultType(value2, value3);

            if (returnType3 == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Mad between variables of type " + value2.Type + " and " + value3.Type);
            }

            // All three pairwise results must be equal. Float3, Float and Float3 give Float3 for
            // every pair. Float, Float and Float3 give Float for the first pair but Float3 for the
            // others, so they throw.
            if ( returnType != returnType2 || returnType != returnType3 )
            {
                throw new ShaderGenerateException("Type conversion between variables of type " + value1.Type + " and " + value2.Type + " and " + value3.Type + " returned incompatible types");
            }

            string var1 = value1.VariableName;
            string var2 = value2.VariableName;
            string var3 = value3.VariableName;

            // On HLSL and PSSL, each operand whose type differs from the result is wrapped in the
            // result type's constructor; other targets pass all names unchanged.
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            if ( toHLSL )
            {
                if ( value1.Type != returnType)
                {
                    var1 = m_CodeGenerator.GetTypeName( returnType ) + "(" + value1.VariableName + ")";
                }

                if ( value2.Type != returnType )
                {
                    var2 = m_CodeGenerator.GetTypeName( returnType ) + "(" + value2.VariableName + ")";
                }

                if ( value3.Type != returnType )
                {
                    var3 = m_CodeGenerator.GetTypeName( returnType ) + "(" + value3.VariableName + ")";
                }
            }

            string mad = m_CodeGenerator.Mad( var1, var2, var3 );
            return new ShaderVariable(returnType, mad, mad);
        }

        /// <summary>
        /// Typed like Add; the names are passed unchanged.
        /// </summary>
        public ShaderVariable Max(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Max between variables of type " + value1.Type + " and " + value2.Type);
            }

            string max = m_CodeGenerator.Max(value1.VariableName, value2.VariableName);

            return new ShaderVariable(returnType, max, max);
        }

        /// <summary>
        /// Typed like Add; the names are passed unchanged.
        /// </summary>
        public ShaderVariable Min(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Min between variables of type " + value1.Type + " and " + value2.Type);
            }

            string min = m_CodeGenerator.Min(value1.VariableName, value2.VariableName);

            return new ShaderVariable(returnType, min, min);
        }

        /// <summary>
        /// Matrices throw; otherwise the operand's type is kept.
        /// </summary>
        public ShaderVariable Normalize(ShaderVariable value)
        {
            if (!IsScalarOrVector(value))
            {
                throw new ShaderGenerateException("Can not normalize variables of type " + value.Type);
            }

            string normalized = m_CodeGenerator.Normalize(value.VariableName);
            return new ShaderVariable(value.Type, normalized, normalized);
        }

        /// <summary>
        /// The value is converted to the result type unless it is Float. The power is converted
        /// unless it is Float; on HLSL and PSSL it is also converted when its type differs from the
        /// value's type. For example, a Float3 value with a Float power on HLSL converts the power
        /// to Float3, while other targets pass the Float power unchanged.
        /// </summary>
        public ShaderVariable Power(ShaderVariable value, ShaderVariable power)
        {
            Types returnType = GetResultType(value, power);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not raise value of type " + value.Type + " to a power of type " + power.Type);
            }

            ShaderVariable convertedValue = value.Type != Types.Float ? Convert(value, returnType) : value;
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            ShaderVariable convertedPower = ( power.Type != Types.Float || ( toHLSL && value.Type != power.Type )) ? Convert(power, returnType) : power;

            string power_result = m_CodeGenerator.Power(convertedValue.VariableName, convertedPower.VariableName);
            return new ShaderVariable(returnType, power_result, power_result);
        }

        public ShaderVariable Rcp(ShaderVariable value)
        {
            string reciprocated = m_CodeGenerator.Rcp(value.VariableName);
            return new ShaderVariable(value.Type, reciprocated, reciprocated);
        }

        /// <summary>
        /// Keeps the operand's type without any check, like the other unary wrappers.
        /// </summary>
        public ShaderVariable Saturate(ShaderVariable value)
        {
            string saturated = m_CodeGenerator.Saturate(value.VariableName);
            return new ShaderVariable(value.Type, saturated, saturated);
        }

        public ShaderVariable Sign(ShaderVariable value)
        {
            string sign = m_CodeGenerator.Sign(value.VariableName);
            return new ShaderVariable(value.Type, sign, sign);
        }

        public ShaderVariable Sine(ShaderVariable value)
        {
            string sine = m_CodeGenerator.Sine(value.VariableName);
            return new ShaderVariable(value.Type, sine, sine);
        }

        /// <summary>
        /// Same checks and result typing as Clamp, plus one more: min and max must not be the same
        /// expression text.
        /// </summary>
        public ShaderVariable SmoothStep(ShaderVariable value, ShaderVariable min, ShaderVariable max)
        {
            if ( !IsScalarOrVector(value) )
            {
                return null;
            }

            Types minType = GetResultType(value, min);
            if (minType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform SmoothStep with value of type " + value.Type + " and minimum of type " + min.Type);
            }

            Types maxType = GetResultType(value, max);
            if (maxType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform SmoothStep with value of type " + value.Type + " and maximum of type " + max.Type);
            }

            if (GetResultType(min, max) == Types.None)
            {
                throw new ShaderGenerateException("Can not perform SmoothStep with minimum of type " + min.Type + " and maximum of type " + max.Type);
            }

            if (min.VariableName == max.VariableName)
            {
                throw new ShaderGenerateException("Can not perform SmoothStep with the same variable for minimum and maximum");
            }

            // Send dummy variables to get resulting return type
            ShaderVariable dummy = new ShaderVariable(minType, "dummy");
            ShaderVariable dummy2 = new ShaderVariable(maxType, "dummy2");
            Types returnType = GetResultType(dummy, dummy2);

            string step = m_CodeGenerator.SmoothStep(value.VariableName, min.VariableName, max.VariableName);
            return new ShaderVariable(returnType, step, step);
        }

        public ShaderVariable SquareRoot(ShaderVariable value)
        {
            string sqrt = m_CodeGenerator.SquareRoot(value.VariableName);
            return new ShaderVariable(value.Type, sqrt, sqrt);
        }

        /// <summary>
        /// Typed by GetResultType. On HLSL and PSSL, each operand whose type differs from the
        /// result is converted first; for example, a Float with a Float3 turns the Float into three
        /// components. Other targets pass both names unchanged.
        /// </summary>
        public ShaderVariable Step(ShaderVariable value1, ShaderVariable value2)
        {
            Types returnType = GetResultType(value1, value2);

            if (returnType == Types.None)
            {
                throw new ShaderGenerateException("Can not perform Step between variables of type " + value1.Type + " and " + value2.Type);
            }

            string step;
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            if (toHLSL )
            {
                // Assign var1/var2 if they need to be converted
                ShaderVariable var1 = value1;
                ShaderVariable var2 = value2;
                if ( var1.Type != returnType )
                {
                    var1 = Convert(value1, returnType);
                }

                if ( var2.Type != returnType )
                {
                    var2 = Convert(value2, returnType);
                }

                step = m_CodeGenerator.Step(var1.VariableName, var2.VariableName);
            }
            else
            {
                step = m_CodeGenerator.Step(value1.VariableName, value2.VariableName);
            }
            

            return new ShaderVariable(returnType, step, step);
        }

        /// <summary>
        /// Keeps the operand's type without any check.
        /// </summary>
        public ShaderVariable Tangent(ShaderVariable value)
        {
            string tangent = m_CodeGenerator.Tangent(value.VariableName);
            return new ShaderVariable(value.Type, tangent, tangent);
        }

        public ShaderVariable Trunc(ShaderVariable value)
        {
            string trunc = m_CodeGenerator.Trunc(value.VariableName);
            return new ShaderVariable(value.Type, trunc, trunc);
        }

        /// <summary>
        /// The coordinate must be a scalar or a 2-wide vector, or the result is null; a scalar is
        /// turned into a Float2 by ConvertToVec2. The texture is passed by its plain name string
        /// and the sampler state by its variable name. The result is always Float4. The other
        /// gather helpers follow the same rules.
        /// </summary>
        public ShaderVariable GatherRed(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec2( uvCoord, Types.Float2 );

            string returnedSample = m_CodeGenerator.GatherRed(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Same checks and coordinate conversion as GatherRed.
        /// </summary>
        public ShaderVariable GatherGreen(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec2( uvCoord, Types.Float2 );

            string returnedSample = m_CodeGenerator.GatherGreen(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Same checks and coordinate conversion as GatherRed.
        /// </summary>
        public ShaderVariable GatherBlue(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec2( uvCoord, Types.Float2 );

            string returnedSample = m_CodeGenerator.GatherBlue(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Same checks and coordinate conversion as GatherRed.
        /// </summary>
        public ShaderVariable GatherAlpha(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec2( uvCoord, Types.Float2 );

            string returnedSample = m_CodeGenerator.GatherAlpha(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Same coordinate rules as the gathers: a scalar or 2-wide coordinate is accepted,
        /// anything else gives null, and the result is Float4.
        /// </summary>
        public ShaderVariable Sample2DTexture(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec2(uvCoord, Types.Float2);

            string returnedSample = m_CodeGenerator.Sample2DTexture(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Unlike Sample2DTexture, a bad coordinate throws instead of returning null. The level
        /// must be a scalar and is passed unconverted.
        /// </summary>
        public ShaderVariable Sample2DTextureLOD(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord, ShaderVariable lod)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 2)
            {
                throw new ShaderGenerateException("Sample2DLOD: uv has to be a scalar or a vector2 value.");
            }

            if (!IsScalar(lod))
            {
                throw new ShaderGenerateException("Sample2DLOD: lod has to be a scalar value.");
            }

            ShaderVariable convertedUVCoord = ConvertToVec2(uvCoord, Types.Float2);

            string returnedSample = m_CodeGenerator.Sample2DTextureLOD(samplerName, samplerState.VariableName, convertedUVCoord.VariableName, lod.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Cube sampling needs a scalar or a 3-wide direction, otherwise the result is null; a
        /// scalar is turned into three components by ConvertToVec3.
        /// </summary>
        public ShaderVariable SampleCubeTexture(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 3)
            {
                return null;
            }

            ShaderVariable convertedUVCoord = ConvertToVec3( uvCoord, Types.Float3 );

            string returnedSample = m_CodeGenerator.SampleCubeTexture(samplerName, samplerState.VariableName, convertedUVCoord.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Throwing variant of SampleCubeTexture with a scalar level that is passed unconverted.
        /// </summary>
        public ShaderVariable SampleCubeTextureLOD(string samplerName, ShaderVariable samplerState, ShaderVariable uvCoord, ShaderVariable lod)
        {
            if (!IsScalar(uvCoord) && GetVectorDimension(uvCoord) != 3)
            {
                throw new ShaderGenerateException("SampleCubeLOD: uv has to be a scalar or a vector3 value.");
            }

            if (!IsScalar(lod))
            {
                throw new ShaderGenerateException("SampleCubeLOD: lod has to be a scalar value.");
            }

            ShaderVariable convertedUVCoord = ConvertToVec3(uvCoord, Types.Float3);

            string returnedSample = m_CodeGenerator.SampleCubeTextureLOD(samplerName, samplerState.VariableName, convertedUVCoord.VariableName, lod.VariableName);
            return new ShaderVariable(Types.Float4, returnedSample, returnedSample);
        }

        /// <summary>
        /// Arguments may be ShaderVariables, which contribute their expression text, or strings,
        /// which are used verbatim. Anything else throws, including a null argument, because null
        /// matches neither type test. The caller chooses the return type, and it is not checked.
        /// </summary>
        public ShaderVariable CallLibraryFunction(Types returnType, string functionName, params object[] argsRest)
        {
            string[] argsArray = new string[argsRest.Length];
            for (int i = 0; i < argsRest.Length; i++)
            {
                if ( argsRest[i] is ShaderVariable )
                {
                    argsArray[i] = (argsRest[i] as ShaderVariable).VariableName;
                }
                else if ( argsRest[i] is String )
                {
                    argsArray[i] = argsRest[i] as String;
                }
                else
                {
                    throw new ShaderGenerateException("CallLibraryFunction only works with string or ShaderVariable arguments");
                }
            }

            string libCall = m_CodeGenerator.CallLibraryFunction(functionName, argsArray);
            return new ShaderVariable(returnType, libCall, libCall);
        }

        /// <summary>
        /// Selects components of a value and keeps its element family. The requested components are
        /// first checked against the value's width, then the result width is counted and the type
        /// chosen from the family.
        /// </summary>
        public virtual ShaderVariable Mask(ShaderVariable value, Components c1, Components c2 = Components.None, Components c3 = Components.None, Components c4 = Components.None)
        {
            bool isScalar;
            isScalar = IsScalar(value);
            if (isScalar)
            {
                // A scalar allows only X or None in every slot.
                if (c1 == Components.Y || c1 == Components.Z || c1 == Components.W ||
                    c2 == Components.Y || c2 == Components.Z || c2 == Components.W ||
                    c3 == Components.Y || c3 == Components.Z || c3 == Components.W ||
                    c4 == Components.Y || c4 == Components.Z || c4 == Components.W)
                {
                    throw new ShaderGenerateException("Error in Mask: Can not access component");
                }
            }

            // A 2-wide vector rejects Z and W and a 3-wide vector rejects W; a 4-wide vector
            // accepts every component, and matrices are not checked here.
            if (IsVector(value))
            {
                if (GetVectorDimension(value) == 2)
                {
                    if (c1 == Components.Z || c1 == Components.W ||
                        c2 == Components.Z || c2 == Components.W ||
                        c3 == Components.Z || c3 == Components.W ||
                        c4 == Components.Z || c4 == Components.W)
                    {
                        throw new ShaderGenerateException("Error in Mask: Can not access component");
                    }
                }
                
                if (GetVectorDimension(value) == 3)
                {
                    if (c1 == Components.W ||
                        c2 == Components.W ||
                        c3 == Components.W ||
                        c4 == Components.W)
                    {
                        throw new ShaderGenerateException("Error in Mask: Can not access component");
                    }
                }
            }

            Types retType = Types.None;

            // Counts the non-None slots wherever they sit; for example, X, None, Z, None counts 2.
            int activeCount = 0;
            
            if ( c1 != Components.None )
            {
                activeCount++;
            }
            
            if ( c2 != Components.None )
            {
                activeCount++;
            }
            
            if ( c3 != Components.None )
            {
                activeCount++;
            }
            
            if ( c4 != Components.None )
            {
                activeCount++;
            }
            
            // The width becomes the count while the family is kept; for example, a Float3 masked
            // by X and Z gives Float2. For a matrix none of the family tests match, so the type
            // stays None.
            if ( activeCount == 4 )
            {
                if ( IsBool( value ) )
                {
                    retType = Types.Bool4;
                }

                if ( IsInt( value ) )
                {
                    retType = Types.Int4;
                }

                if ( IsUInt( value ) )
                {
                    retType = Types.UInt4;
                }

                if ( IsHalf( value ) )
                {
                    retType = Types.Half4;
                }

                if ( IsFloat( value ) )
                {
                    retType = Types.Float4;
                }

                if ( IsDouble( value ) )
                {
                    retType = Types.Double4;
                }
            }
            else if ( activeCount == 3 )
            {
                if ( IsBool( value ) )
                {
                    retType = Types.Bool3;
                }

                if ( IsInt( value ) )
                {
                    retType = Types.Int3;
                }

                if ( IsUInt( value ) )
                {
                    retType = Types.UInt3;
                }

                if ( IsHalf( value ) )
                {
                    retType = Types.Half3;
                }

                if ( IsFloat( value ) )
                {
                    retType = Types.Float3;
                }

                if ( IsDouble( value ) )
                {
                    retType = Types.Double3;
                }
            }
            else if ( activeCount == 2 )
            {
                if ( IsBool( value ) )
                {
                    retType = Types.Bool2;
                }

                if ( IsInt( value ) )
                {
                    retType = Types.Int2;
                }

                if ( IsUInt( value ) )
                {
                    retType = Types.UInt2;
                }

                if ( IsHalf( value ) )
                {
                    retType = Types.Half2;
                }

                if ( IsFloat( value ) )
                {
                    retType = Types.Float2;
                }

                if ( IsDouble( value ) )
                {
                    retType = Types.Double2;
                }
            }
            else if ( activeCount == 1 )
            {
                if ( IsBool( value ) )
                {
                    retType = Types.Bool;
                }

                if ( IsInt( value ) )
                {
                    retType = Types.Int;
                }

                if ( IsUInt( value ) )
                {
                    retType = Types.UInt;
                }

                if ( IsHalf( value ) )
                {
                    retType = Types.Half;
                }

                if ( IsFloat( value ) )
                {
                    retType = Types.Float;
                }

                if ( IsDouble( value ) )
                {
                    retType = Types.Double;
                }
            }
            else
            {
                throw new ShaderGenerateException("Error in Mask: No component is selected");
            }

            string maskResult = null;

            // Return value as it is if it is a scalar
            bool toHLSL = ( ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_HLSL ) > 0 || ( m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL ) > 0 );
            // Other targets always go through the generator's Mask, even for scalars.
            if ( ( toHLSL ) && (isScalar) )
            {
                maskResult = value.VariableName;
            }
            else
            {
                maskResult = m_CodeGenerator.Mask(value.VariableName, c1, c2, c3, c4);
            }

            return new ShaderVariable(retType, maskResult, maskResult);
        }

        /// <summary>
        /// Gives the element type for arrays with more than one element. A matrix gives a Float row
        /// vector as wide as its columns; for example, Float4x3 gives Float3. A vector gives a
        /// Float. Anything else throws.
        /// </summary>
        public ShaderVariable Index(ShaderVariable value, ShaderVariable index)
        {
            Types retType = Types.None;

            if ( value.ArrayLength > 1 )
            {
                retType = value.Type;
            }
            else if ( IsMatrix( value ) )
            {
                if ( GetMatrixColumns( value ) == 2 )
                {
                    retType = Types.Float2;
                }
                else if ( GetMatrixColumns( value ) == 3 )
                {
                    retType = Types.Float3;
                }
                else if ( GetMatrixColumns( value ) == 4 )
                {
                    retType = Types.Float4;
                }
            }
            else if ( IsVector( value ) )
            {
                retType = Types.Float;
            }
            else
            {
                throw new ShaderGenerateException( "Error in Index: Can not use index operator on variable of type " + value.Type );
            }

            // IsFloat is also true for Float2 to Float4, and CastFloatToInt throws for those, so
            // only a scalar Float index is cast here. Other index types pass unchanged.
            if ( IsFloat( index ) )
            {
                index = CastFloatToInt( index );
            }

            string indexResult = m_CodeGenerator.Index(value.VariableName, index.VariableName);

            return new ShaderVariable( retType, indexResult, indexResult );
        }


        /// <summary>
        /// Lowers the depth before writing, so the closing line lines up with the statement that
        /// opened the block. For example, opening at depth 1 puts the body at 2, and the close goes
        /// back to 1.
        /// </summary>
        public void CloseStatement()
        {
            m_NumIndents--;
            m_Code += m_CodeGenerator.CloseStatement(m_NumIndents);
        }

        /// <summary>
        /// The condition must have one component, otherwise this throws. The statement is written
        /// at the current depth and the depth is then raised, so every opening must be matched by a
        /// CloseStatement.
        /// </summary>
        public void OpenIfStatement(ShaderVariable conditional)
        {
            if (GetVectorDimension(conditional) != 1)
            {
                throw new ShaderGenerateException("Failed to open if statement: conditional can only have 1 component.");
            }

            m_Code += m_CodeGenerator.OpenIfStatement(conditional.VariableName, m_NumIndents);

            m_NumIndents++;
        }

        /// <summary>
        /// Written at the current depth and then raised, so the depth stays level only when the
        /// preceding branch was closed with CloseStatement first.
        /// </summary>
        public void OpenElseIfStatement(ShaderVariable conditional)
        {
            if (GetVectorDimension(conditional) != 1)
            {
                throw new ShaderGenerateException("Failed to open else if statement: conditional can only have 1 component.");
            }

            m_Code += m_CodeGenerator.OpenElseIfStatement(conditional.VariableName, m_NumIndents);

            m_NumIndents++;
        }

        /// <summary>
        /// Same depth rule as the other openings: close the preceding branch first, and close this
        /// one afterwards.
        /// </summary>
        public void OpenElseStatement()
        {
            m_Code += m_CodeGenerator.OpenElseStatement(m_NumIndents);

            m_NumIndents++;
        }
    }
}
