/*
 * Writes a PSSL function definition around generated body code, using the shader's shared SRT to
 * choose parameters and per-use uniform lines. Helper functions take the SRT pointer as their
 * first parameter, while the entry point "main" takes it last. Inputs and outputs carry their
 * semantics. A non-void body is wrapped with an Out local and a return statement.
 */
using System.Collections.Generic;
using System.Linq;

namespace MaterialGenerator {

    public class ShaderFunctionPSSL : ShaderFunction {

        SRT m_SRT;

        public ShaderFunctionPSSL(ShaderCodeGenerator codeGenerator, string functionName, Types returnType, SRT srt) : base(codeGenerator, functionName, returnType) {
            m_SRT = srt;
        }

        public override string GenerateFunctionCode(bool isVertexShader) {
            string code = string.Empty;
            code += m_CodeGenerator.GetTypeName(ReturnType) + " " + this.FunctionName + "(";

            List<string> permutationFlags = new List<string>();
            // Each SRT global named in the body, except the bone-matrix one, yields an
            // "@uniform(name);" line at the top of the function body.
            foreach (ShaderVariable variable in m_SRT.SRTGlobalVariables) {
                // only add the respective parameter if it is actually used in code
                if (m_Code.Contains(variable.VariableName) && variable.VariableName != SRT.s_BoneMatrStr)
                    permutationFlags.Add("\t@uniform(" + variable.VariableName + ");\n");
            }

            if (!this.FunctionName.Equals("main")) {
                // currently, our shader functions don't support any kind of resources
                // other than the SRT-Pointer itself. Therefore we just pass that one in
                Types srtInputType = isVertexShader ? Types.VertexSRTInputLayout : Types.PixelSRTInput;
                code += m_CodeGenerator.GetTypeName(srtInputType) + " " + SRT.s_SrtVarName + " : S_SRT_DATA";

                // A separator is written only when inputs or outputs follow the SRT argument.
                if (InputParameters.Keys.Count > 0 || OutputParameters.Keys.Count > 0) {
                    code += ",\n\t";
                }
            }

            for (int i = 0; i < InputParameters.Keys.Count; i++) {
                ShaderVariable var = InputParameters.Keys.ElementAt(i);
                if (i > 0) {
                    code += ",\n\t";
                }
                code += m_CodeGenerator.GetTypeName(var.Type);
                code += " " + var.VariableName;

                if (!string.IsNullOrEmpty(var.Semantic)) {
                    code += " : " + var.Semantic;
                }
            }
            for (int i = 0; i < OutputParameters.Keys.Count; i++) {
                ShaderVariable var = OutputParameters.Keys.ElementAt(i);
                // Outputs follow the inputs, so even the first output needs a separator when any
                // input exists.
                if (i > 0 || InputParameters.Count() > 0) {
                    code += ",\n\t";
                }
                code += "out " + m_CodeGenerator.GetTypeName(var.Type);
                code += " " + var.VariableName;

                if (!string.IsNullOrEmpty(var.Semantic)) {
                    code += " : " + var.Semantic;
                }
            }

            // entrypoint uses SRT as an explicit function parameter
            if (this.FunctionName.Equals("main")) {
                // The leading separator assumes main already has a parameter; ShaderPSSL's
                // constructor always gives it one input.
                Types srtInputType = isVertexShader ? Types.VertexSRTInputLayout : Types.PixelSRTInput;
                code += ",\n\t" + m_CodeGenerator.GetTypeName(srtInputType) + " " + SRT.s_SrtVarName + " : S_SRT_DATA";
            }
            
            code += ")\n";
            code += "{\n";
            // The collected @uniform lines go first in the body, before Out is declared and the
            // generated code begins.
            if (permutationFlags.Count > 0) {
                code += "\t// Retrieve SRT data:\n";
                foreach (var flag in permutationFlags) {
                    code += flag;
                }

                code += "\n";
            }

            // As with the Metal version, a non-void function declares Out up front and returns it
            // at the end, so the body must assign Out.
            if (ReturnType != Types.Void){
                string returnVarDecl = m_CodeGenerator.DeclareVariable(ReturnType, "Out");
                code += "\t" + returnVarDecl + ";\n";
                code += "\n";
            }
            // Entire function code
            code += m_Code;

            if (ReturnType != Types.Void) {
                code += "\n";
                code += "\treturn Out;\n";
            }
            code += "}\n";

            return code;
        }

    }

}
