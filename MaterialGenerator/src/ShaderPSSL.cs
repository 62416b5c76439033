/*
 * Assembles a PSSL shader source: header, version, render-target format for pixel shaders,
 * includes, structs, @uniform declarations for globals, helper functions, then "main". One SRT
 * object is shared by main and every created function. Its globals are set from the shader's
 * globals during generation, and each function uses them to emit @uniform lines for whatever its
 * body references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaterialGenerator {
    public class ShaderPSSL : Shader {

        SRT m_SRT;

        public ShaderPSSL(ShaderCodeGenerator codeGenerator, string shaderName,
                                         ShaderStruct inputStruct, ShaderStruct outputStruct)
                : base(codeGenerator, shaderName, inputStruct, outputStruct) {

            // The SRT struct header and common helpers are included in every shader, vertex or
            // pixel.
            m_Includes.Add("Shaders/PS4/srt_struct.h");
            m_Includes.Add("Shaders/PS4/CommonHelpers.shdh");

            m_SRT = new SRT();

            // The vertex main receives only a uint vertex ID, with the semantic from GetSemantic;
            // the pixel main takes the input struct as "In".
            m_MainFunction = new ShaderFunctionPSSL(codeGenerator, "main", OutputStruct.Type, m_SRT);

            if (IsVS)
                m_MainFunction.AddInputParameter(null, new ShaderVariable(Types.UInt, SRT.s_VertexIDStr, null, codeGenerator.GetSemantic(Types.VertexSRTInputLayout, ESemantic.VertexID)));
            else
                m_MainFunction.AddInputParameter(null, new ShaderVariable(InputStruct.Type, "In", null));

        }

        public override string GenerateShaderCode(string filename, EShaderType shaderType, bool earlyDepthStencil, EUsage usage) {
            string code = string.Empty;
            code += "[" + m_ShaderName + "]\n";
            code += "\n";

            code += m_CodeGenerator.VersionNumber() + "\n";

            if (!IsVS) {
                code += PSSLPS4CodeGenerator.GetRenderTargetFormatString(shaderType);
            }

            // This must happen before the functions are generated below, because each function's
            // @uniform lines come from this SRT's globals.
            m_SRT.SetGlobalVariables(m_GlobalVariables);



            if (m_Includes.Count > 0) {
                foreach (string include in m_Includes) {
                    code += "#include \"" + include + "\"\n";
                }
            }

            code += "\n";

            // A missing struct discards the header built so far, and the method returns null.
            if (InputStruct == null)
                return null;
            // A VertexInput struct is not emitted; the vertex main takes a vertex ID instead of a
            // struct.
            if (InputStruct.Type != Types.VertexInput) {
                code += InputStruct.GenerateStructCode();
                code += "\n";
            }

            if (OutputStruct == null)
                return null;
            code += OutputStruct.GenerateStructCode();
            code += "\n";

            // Generate shader code for uniform buffer
            foreach (ShaderVariable global in m_GlobalVariables) {
                // Any global whose name contains "global_" anywhere is left out of the @uniform
                // declarations.
                if (!global.VariableName.Contains("global_")) {
                    string globalVarDecl = m_CodeGenerator.DeclareVariable(global.Type, global.VariableName, global.ArrayLength, global.Semantic);
                    code += "@uniform " + globalVarDecl + ";\n";
                }
            }

            foreach (ShaderFunction function in m_Functions) {
                code += function.GenerateFunctionCode(IsVS);
                code += "\n";
            }

            if (m_MainFunction == null)
                return null;

            if (IsPS & earlyDepthStencil)
                code += m_CodeGenerator.CreateEarlyDepthStencilTag();

            code += m_MainFunction.GenerateFunctionCode(IsVS);

            return code;
        }

        /// <summary>
        /// Strips spaces, operators, braces and parentheses from the name before lookup, e.g. "x *
        /// 2" becomes "x2".
        /// </summary>
        public override bool AddGlobalVariable(Types type, string name, out ShaderVariable var) {
            string toRemove = " -+*/{}()";
            for (int i = 0; i < toRemove.Length; i++) {
                var currentChar = toRemove.ElementAt(i);

                while (name.Contains(currentChar)) {
                    int ind = name.IndexOf(currentChar);

                    if (ind >= 0)
                        name = name.Remove(ind, 1);
                }
            }
            // A global that already has the cleaned name is returned with false instead of being
            // added again.
            List<ShaderVariable> globals = m_GlobalVariables.Where(s => s.VariableName == name).ToList();
            if (globals.Count > 0) {
                var = globals[0];
                return false;
            }

            ShaderVariable newVar = new ShaderVariable(type, name);
            if (m_GlobalVariables.Add(newVar)) {
                var = newVar;
                return true;
            } else {
                var = null;
                return false;
            }
        }

        /// <summary>
        /// Each function gets the same SRT as main; if m_Functions rejects it, func becomes null
        /// and false is returned.
        /// </summary>
        public override bool CreateShaderFunction(string name, Types returnType, out ShaderFunction func) {

            func = new ShaderFunctionPSSL(m_CodeGenerator, name, returnType, m_SRT);

            if (m_Functions.Add(func))
                return true;
            else {
                func = null;
                return false;
            }
        }
    }
}
