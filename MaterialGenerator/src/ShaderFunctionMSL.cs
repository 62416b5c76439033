/*
 * Wraps a block of generated Metal shader code in a complete function definition, working out what
 * the function needs from the body text alone. The Uses* and Has* checks scan the body for
 * particular calls, keywords or known global names. GenerateFunctionCode then writes a signature
 * from those results: constant-buffer references, inputs, outputs passed by thread reference,
 * shared external variables and macro parameter lists. It also rewrites bare globals into member
 * accesses on those buffers. CallShaderFunction runs the same checks on the function being called
 * to build its argument list, so each call lines up with that function's declaration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MaterialGenerator {

    public class ShaderFunctionMSL : ShaderFunction {

        /// <summary>
        /// Set of sampler variables registered by the owning shader; only those whose names appear
        /// in this body become ExternalVariables.
        /// </summary>
        MSLFunctionParams m_functionParams;

        /// <summary>
        /// A whole-word match of any of these names makes the function take an eocGlobal buffer,
        /// and GenerateFunctionCode rewrites each match to eocGlobal.&lt;name&gt;.
        /// </summary>
        private readonly IList<string> EoCGlobalVars = new List<string> {
            "global_SeeThroughPosition",
            "global_SeeThroughRadius",
            "global_GameCameraPosition",
            "global_PlayerPosition0",
            "global_PlayerPosition1",
            "global_PlayerPosition2",
            "global_PlayerPosition3"
        }.AsReadOnly();

        /// <summary>
        /// Bare per-view globals; any match adds a perView parameter and is rewritten to
        /// perView.&lt;name&gt;.
        /// </summary>
        private readonly IList<string> PerViewVars = new List<string> {
            "global_View",
            "global_Projection",
            "global_ViewProjection",
            "global_ViewPos",
            "global_ViewInfo",
            "global_ScaleAndBias"
        }.AsReadOnly();

        /// <summary>
        /// Bare per-frame globals; any match adds a perFrame parameter and is rewritten to
        /// perFrame.&lt;name&gt;.
        /// </summary>
        private readonly IList<string> PerFrameVars = new List<string> {
            "global_LightPropertyMatrix",
            "global_FogPropertyMatrix",
            "global_Data",
            "global_Data2"
        }.AsReadOnly();

        /// <summary>
        /// Result set reused by ExternalVariables; it stays null until the property is first read.
        /// </summary>
        HashSet<ShaderVariable> m_usedFuncParamVariables;

        public ShaderFunctionMSL(ShaderCodeGenerator codeGenerator, string functionName, Types returnType, MSLFunctionParams funcParams)
                : base(codeGenerator, functionName, returnType) {

            m_functionParams = funcParams;
            m_usedFuncParamVariables = null;
        }

        /// <summary>
        /// True when the body calls gather on a texture; ShaderMSL uses this to add the
        /// metal_texture include to fragment shaders.
        /// </summary>
        public bool UsesTextureFunctions() {
            return m_Code.Contains(".gather(");
        }

        /// <summary>
        /// Decides whether GenerateFunctionCode appends EXPOSURE_PARAMS, and whether ShaderMSL adds
        /// EXPOSURE_UNIFORMS for the main function.
        /// </summary>
        public bool UsesExposure() {
            return m_Code.Contains("PreExpose(");
        }

        /// <summary>
        /// Decides IBL_PARAMS in the signature and IBL_UNIFORMS in the main shader's uniform
        /// struct.
        /// </summary>
        public bool UsesIBL() {
            return m_Code.Contains("EvaluateDistantIBL(");
        }

        /// <summary>
        /// Matched without a call parenthesis, so any mention of the name adds CLUSTER_PARAMS.
        /// </summary>
        public bool UsesCluster() {
            return m_Code.Contains("EvaluateClusteredLighting");
        }

        /// <summary>
        /// Rebuilt on every read from the shared parameter list: a variable is included when its
        /// name appears as a whole word. For example, "albedoTex" matches "albedoTex.sample(" but
        /// not "albedoTex2". The same HashSet instance is cleared and refilled, so a set returned
        /// earlier changes on the next read; it is never null.
        /// </summary>
        public HashSet<ShaderVariable> ExternalVariables {
            get {
                if (m_usedFuncParamVariables == null) {
                    m_usedFuncParamVariables = new HashSet<ShaderVariable>();
                }
                else {
                    m_usedFuncParamVariables.Clear();
                }

                foreach (var variable in m_functionParams.Variables) {
                    string pattern = @"\b" + variable.VariableName + @"\b";
                    if (Regex.IsMatch(m_Code, pattern)) {
                        m_usedFuncParamVariables.Add(variable);
                    }
                }

                return m_usedFuncParamVariables;
            }
        }

        /// <summary>
        /// ShaderMSL.AddGlobalVariable renames non-sampler globals to "uniforms.&lt;name&gt;", so
        /// any reference to such a global makes this true.
        /// </summary>
        public bool HasUniformsArg() {
            return Regex.IsMatch(m_Code, @"\buniforms\b") || m_Code.Contains("uniforms.");
        }

        /// <summary>
        /// True if the body already names perFrame or still uses a bare per-frame global. Once
        /// GenerateFunctionCode has rewritten globals to perFrame.&lt;name&gt;, the first test
        /// keeps the result true.
        /// </summary>
        public bool HasPerFrameArg() {
            bool result = Regex.IsMatch(m_Code, @"\bperFrame\b");

            if (result) {
                return true;
            }
            foreach (var varName in PerFrameVars) {
                if (m_Code.Contains(varName)) {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same two-step test for the per-view buffer and its globals.
        /// </summary>
        public bool HasPerViewArg() {
            bool result = Regex.IsMatch(m_Code, @"\bperView\b");

            if (result) {
                return true;
            }
            foreach (var varName in PerViewVars) {
                if (m_Code.Contains(varName)) {
                    result = true;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Same two-step test for the eocGlobal buffer and its globals.
        /// </summary>
        public bool HasEoCGlobalArg() {
            bool result = Regex.IsMatch(m_Code, @"\beocGlobal\b");

            if (result) {
                return true;
            }
            foreach (var varName in EoCGlobalVars) {
                if (m_Code.Contains(varName)) {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Argument order must match the parameter order in GenerateFunctionCode: uniforms,
        /// perView, perFrame, eocGlobal, then inputs, outputs and external variables. The buffer
        /// checks run on the called function, because its body decides its signature.
        /// </summary>
        public override void CallShaderFunction(ShaderFunction func) {
            // The cast throws InvalidCastException for any other ShaderFunction subtype, so calls
            // are only made between Metal functions.
            var metalFunc = (ShaderFunctionMSL)func;
            List<string> inputs = new List<string>();

            if (metalFunc.HasUniformsArg()) {
                inputs.Add("uniforms");
            }
            if (metalFunc.HasPerViewArg()) {
                inputs.Add("perView");
            }
            if (metalFunc.HasPerFrameArg()) {
                inputs.Add("perFrame");
            }
            if (metalFunc.HasEoCGlobalArg()) {
                inputs.Add("eocGlobal");
            }
            if (func.InputParameters != null) {
                foreach (ShaderVariable input in func.InputParameters.Values) {
                    inputs.Add(input.VariableName);
                }
            }

            List<string> outputs = new List<string>();
            if (func.OutputParameters != null) {
                foreach (ShaderVariable output in func.OutputParameters.Values) {
                    outputs.Add(output.VariableName);
                }
            }
            // External variables go after the outputs, the same place GenerateFunctionCode
            // declares them.
            if (ExternalVariables != null) {
                foreach(var param in metalFunc.ExternalVariables) {
                    outputs.Add(param.VariableName);
                }
            }

            // The generator formats the call text, and the line is appended to this caller's body.
            string code = m_CodeGenerator.CallShaderFunction(func.FunctionName, inputs, outputs);
            AddCodeLine(code);
        }

        public override string GenerateFunctionCode(bool isVertexShader) {
            string code = string.Empty;
            // nArg counts the parameters written so far. Each "(nArg++) != 0" test puts ",\n\t"
            // before every parameter except the first.
            int nArg = 0;
            // Entry points get Metal's vertex or fragment qualifier; every other function is
            // emitted as static.
            if (this.FunctionName == "vertexMain") {
                code += "vertex ";
            }
            else if (this.FunctionName == "fragmentMain") {
                code += "fragment ";
            }
            else {
                code += "static ";
            }
            code += m_CodeGenerator.GetTypeName(ReturnType) + " " + this.FunctionName + "(";
            if (HasUniformsArg()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += (isVertexShader ? "constant LocalUniformsVS& uniforms" : "constant LocalUniformsPS& uniforms");
                // Only vertexMain gets explicit buffer bindings, numbered as the post-increment
                // count plus 4. If uniforms comes first, nArg is 1 and it binds buffer(5); a
                // following perView binds buffer(6). The indexes shift down when an earlier buffer
                // is absent.
                if (this.FunctionName == "vertexMain")
                    code += " [[buffer(" + (nArg + 4) + ")]]";
            }
            if (HasPerViewArg()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "constant PerView& perView";
                if (this.FunctionName == "vertexMain")
                    code += " [[buffer(" + (nArg + 4) + ")]]";

                // Rewrites each whole-word global into a member of the perView argument, e.g.
                // global_View becomes perView.global_View. m_Code is changed in place, which is
                // why this must run before the body is appended below.
                foreach (string varName in PerViewVars) {
                    m_Code = Regex.Replace(m_Code, string.Format(@"\b{0}\b", varName), "perView." + varName);
                }
            }
            if (HasPerFrameArg()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "constant PerFrame& perFrame";
                if (this.FunctionName == "vertexMain")
                    code += " [[buffer(" + (nArg + 4) + ")]]";

                foreach (string varName in PerFrameVars) {
                    m_Code = Regex.Replace(m_Code, string.Format(@"\b{0}\b", varName), "perFrame." + varName);
                }
            }
            if (HasEoCGlobalArg()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "constant EoCGlobalConstantData& eocGlobal";
                if (this.FunctionName == "vertexMain")
                    code += " [[buffer(" + (nArg + 4) + ")]]";

                foreach (string varName in EoCGlobalVars) {
                    m_Code = Regex.Replace(m_Code, string.Format(@"\b{0}\b", varName), "eocGlobal." + varName);
                }
            }
            
            // Inputs follow the order of InputParameters keys. A declared semantic becomes a
            // [[...]] attribute; otherwise only the first input of an entry point is marked
            // [[stage_in]], which is how the main function receives its "In" struct.
            for (int i = 0; i < this.InputParameters.Keys.Count; i++) {
                ShaderVariable var = InputParameters.Keys.ElementAt(i);
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += m_CodeGenerator.GetTypeName(var.Type);
                code += " " + var.VariableName;
                if (var.Semantic != null) {
                    code += " [[" + var.Semantic + "]]";
                }
                else if (i == 0) {
                    if (this.FunctionName == "vertexMain" || this.FunctionName == "fragmentMain")
                        code += " [[stage_in]]";
                }
            }

            // Outputs are passed by thread reference, so the function writes directly into the
            // caller's variables.
            for (int i = 0; i < this.OutputParameters.Keys.Count; i++) {
                ShaderVariable var = this.OutputParameters.Keys.ElementAt(i);
                
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "thread " + m_CodeGenerator.GetTypeName(var.Type);
                code += "& " + var.VariableName;
            }

            // Needed for RenderTargets and other texture parameters:
            foreach (var variable in this.ExternalVariables ?? Enumerable.Empty<ShaderVariable>()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += m_CodeGenerator.DeclareVariable(variable.Type, variable.VariableName, variable.ArrayLength, variable.Semantic);
            }

            // Each of these appends a macro name where a parameter list would go, triggered by the
            // matching Uses* check.
            if (UsesExposure()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "EXPOSURE_PARAMS";
            }

            if (UsesIBL()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "IBL_PARAMS";
            }

            if (UsesCluster()) {
                code += ((nArg++) != 0) ? ",\n\t" : "";
                code += "CLUSTER_PARAMS";
            }

            code += ")\n";
            code += "{\n";

            // A non-void function declares a local Out before the body and returns it afterwards,
            // so the body is expected to assign Out.
            if (ReturnType != Types.Void) {
                string returnVarDecl = m_CodeGenerator.DeclareVariable(ReturnType, "Out");
                code += $@"	{returnVarDecl};" + "\n\n";
            }
            // Entire function code
            code += m_Code;

            if (ReturnType != Types.Void) {
                code += "\n";
                code += "	return Out;\n";
            }
            code += "}\n";
            
            return code;
        }

        /// <summary>
        /// Metal's floatCxR names columns first and rows second, so Float3x2 has 2 rows. Any
        /// non-matrix type gives -1.
        /// </summary>
        protected override int GetMatrixRows(ShaderVariable matrix) {
            switch (matrix.Type) {
                case Types.Float2x2:
                case Types.Float3x2:
                case Types.Float4x2: {
                    return 2;
                }
                case Types.Float2x3:
                case Types.Float3x3:
                case Types.Float4x3: {
                    return 3;
                }
                case Types.Float2x4:
                case Types.Float3x4:
                case Types.Float4x4: {
                    return 4;
                }
                default: {
                    return -1;
                }
            }
        }

        /// <summary>
        /// The column count is the first number, e.g. Float4x3 gives 4; any non-matrix type gives
        /// -1.
        /// </summary>
        protected override int GetMatrixColumns(ShaderVariable matrix) {
            switch (matrix.Type) {
                case Types.Float2x2:
                case Types.Float2x3:
                case Types.Float2x4: {
                    return 2;
                }
                case Types.Float3x2:
                case Types.Float3x3:
                case Types.Float3x4: {
                    return 3;
                }
                case Types.Float4x2:
                case Types.Float4x3:
                case Types.Float4x4: {
                    return 4;
                }
                default: {
                    return -1;
                }
            }
        }

        public override ShaderVariable Mask(ShaderVariable value, Components c1, Components c2 = Components.None, Components c3 = Components.None, Components c4 = Components.None) {
            // Detect simple case need for masking of primitive scalar values.
            // In metal, we shouldn't be allowed to mask, e.g. a float scalar variable with "r000" or "x000"
            // float variables and scalars, e.g. 1.f. or 0.f are very similar in some respects, and this work around
            // solves for this. In some other shader-languages this would work automatically I believe, and shadercompilers
            // don't know about this expected behavior for some reason. "Primitive scalar mask"
            if (IsScalar(value)) {
                // For scalars, only a lone X mask is dropped. Any other mask, such as X then Y,
                // still goes through the base implementation.
                if (c1 == Components.X && c2 == Components.None && c3 == Components.None && c4 == Components.None)
                    return value;
            }

            return base.Mask(value, c1, c2, c3, c4);
        }

    }

}
