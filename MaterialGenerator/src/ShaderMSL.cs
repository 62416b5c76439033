/*
 * Assembles a complete Metal vertex or fragment shader source in this order: header, includes,
 * structs, uniform struct, helper functions and the main function. The uniform struct
 * (LocalUniformsVS or LocalUniformsPS) holds the non-sampler globals. Global registration splits
 * variables by type. Sampler types go into an MSLFunctionParams shared with every function, which
 * turns them into explicit parameters. All other globals are renamed into the uniforms struct.
 * Finally, the entry point's name is prefixed with a name taken from the output filename.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;


namespace MaterialGenerator {
    public class ShaderMSL : Shader {

        MSLFunctionParams m_functionParams;

        public ShaderMSL(ShaderCodeGenerator codeGenerator, string shaderName,
                         ShaderStruct inputStruct, ShaderStruct outputStruct)
                : base(codeGenerator, shaderName, inputStruct, outputStruct) {

            // One instance goes to the main function and to every function from
            // CreateShaderFunction, so all of them see the same sampler parameters.
            m_functionParams = new MSLFunctionParams();

            if (IsVS)
                m_Includes.Add("Shaders/Metal/CommonHelpers.shdh");

            // The entry point returns the output struct and takes a single input "In" of the input
            // struct type.
            m_MainFunction = new ShaderFunctionMSL(codeGenerator, IsVS ? "vertexMain" : "fragmentMain", OutputStruct.Type, m_functionParams);
            m_MainFunction.AddInputParameter(null, new ShaderVariable(InputStruct.Type, "In", null));
        }

        public override string GenerateShaderCode(string filename, EShaderType shaderType, bool earlyDepthStencil, EUsage usage) {
            string code = string.Empty;
            code += "//";
            code += "[" + m_ShaderName + "]\n";
            code += "\n";
            if (this.FileHash != null)
                code += "// " + filename + "\n";

            code += m_CodeGenerator.VersionNumber() + "\n";

            if (IsVS) {
                code += "#define __HAVE_MATRIX_MULTIPLE_SCALAR_CONSTRUCTORS__\n";
                code += "#include <metal_stdlib>\n";
                code += "\n";
                code += "using namespace metal;\n";
                code += "\n";
            }

            // Fragment shaders include metal_texture when the main function or any helper calls
            // gather; the loop stops at the first match, so the include is written once.
            if (!IsVS) { 
                if(((ShaderFunctionMSL)MainFunction).UsesTextureFunctions()) {
                    code += "#include <metal_texture>\n" + "\n";
                }
                else {
                    // check user defined functions
                    foreach (var m_Function in m_Functions) {
                        if (((ShaderFunctionMSL)m_Function).UsesTextureFunctions()) {
                            code += "#include <metal_texture>\n" + "\n";
                            break;
                        }
                    }
                }
            }

            if (m_Includes.Count > 0) {
                foreach (string include in m_Includes) {
                    code += "#include \"" + include + "\"\n";
                }
            }

            code += "\n";

            // These checks run after the header is built, so a missing struct discards it and the
            // method returns null.
            if (InputStruct == null)
                return null;
            // Only vertex shaders emit the input struct.
            if (IsVS) {
                code += InputStruct.GenerateStructCode();
                code += "\n";
            }

            if (OutputStruct == null)
                return null;

            code += OutputStruct.GenerateStructCode();
            code += "\n";

            // Generate shader code for uniform buffer set BLOCK::Uniforms
            bool uniformBlockDeclared = false;
            // Every non-sampler global becomes a member of LocalUniformsVS or LocalUniformsPS, the
            // same type names ShaderFunctionMSL gives its uniforms parameter. The struct is opened
            // on the first such global.
            foreach (ShaderVariable global in m_GlobalVariables) {
                if (global.Type != Types.SamplerState && global.Type != Types.Sampler2D && global.Type != Types.SamplerCUBE) {
                    if (!uniformBlockDeclared) {
                        code += (IsVS ? "struct LocalUniformsVS\n{\n" : "struct LocalUniformsPS\n{\n");
                        uniformBlockDeclared = true;
                    }

                    string globalVarDecl = m_CodeGenerator.DeclareVariable(global.Type, global.VariableName, global.ArrayLength, global.Semantic);
                    code += "\t" + globalVarDecl + ";\n";
                }
            }

            ShaderFunctionMSL mslMain = (ShaderFunctionMSL)m_MainFunction;

            // Exposure and IBL uniforms come from macros, and only the main function's body is
            // checked for them. The struct is opened here if no global has already opened it.
            if (!uniformBlockDeclared && (mslMain.UsesExposure() || mslMain.UsesIBL()))
                code += (IsVS ? "struct LocalUniformsVS\n{\n" : "struct LocalUniformsPS\n{\n");

            if (mslMain.UsesExposure()) {
                code += "\tEXPOSURE_UNIFORMS\n";
                uniformBlockDeclared = true;
            }

            if (mslMain.UsesIBL()) {
                code += "\tIBL_UNIFORMS\n";
                uniformBlockDeclared = true;
            }

            // The struct is closed only if something opened it.
            if (uniformBlockDeclared) {
                code += "};\n";
            }

            code += "\n";

            // Helpers are written before the main function so that it can call them.
            foreach (ShaderFunction m_Function in m_Functions) {
                code += m_Function.GenerateFunctionCode(IsVS);
                code += "\n";
            }


            if (m_MainFunction == null)
                return null;

            // The early depth-stencil tag is written directly before the fragment entry point.
            if (IsPS & earlyDepthStencil)
                code += m_CodeGenerator.CreateEarlyDepthStencilTag();

            code += m_MainFunction.GenerateFunctionCode(IsVS);

            // filename must contain '/': with none, pos is -1 and writing filenameBin[-1] throws.
            // For example, "Shaders/Metal/Foo/Bar.metal" becomes "Shaders/Metal/Foo_Bar.metal",
            // then "Foo_Bar.metal", giving basename "Foo_Bar". "fragmentMain" then becomes
            // "Foo_Bar_fragmentMain". With no '.', the whole last segment is used.
            StringBuilder filenameBin = new StringBuilder(filename);

            int pos = filename.LastIndexOf("/");
            filenameBin[pos] = '_';
            {
                string tmp = filenameBin.ToString();
                pos = tmp.LastIndexOf("/");
                tmp = tmp.Substring(pos + 1);

                pos = tmp.LastIndexOf(".") + 1;
                {
                    string basename = tmp.Substring(0, pos > 0 ? pos - 1 : tmp.Length);

                    // This replaces every occurrence of the entry name in the generated text, not
                    // only the declaration.
                    if (code.Contains(m_MainFunction.FunctionName))
                        code = code.Replace(m_MainFunction.FunctionName, basename + "_" + m_MainFunction.FunctionName);

                    return code;
                }
            }
        }

        /// <summary>
        /// Sampler types stay out of the uniforms struct and are registered in the shared
        /// MSLFunctionParams, so each function that uses one receives it as a parameter. The return
        /// value then reflects whether that registration added it.
        /// </summary>
        public override bool AddGlobalVariable(Types type, string name, out ShaderVariable var) {
            bool result = false;

            // prevent value from masking once globals are hoisted to a UBO class, e.g. x is prone to masking
            if (type != Types.SamplerState && type != Types.Sampler2D && type != Types.SamplerCUBE)
                name = "uniforms." + name;
            else
                result = true; // global is not added to the uniform buffer
                               // Due to BUG 484800

            string toRemove = " -+*/{}()";
            // Strips spaces, operators, braces and parentheses from the name, e.g. "a + b" becomes
            // "ab". The '.' is kept, so the "uniforms." prefix survives.
            for (int i = 0; i < toRemove.Length; i++) {
                var currentChar = toRemove.ElementAt(i);

                while (name.Contains(currentChar)) {
                    int ind = name.IndexOf(currentChar);

                    if (ind >= 0)
                        name = name.Remove(ind, 1);
                }
            }

            // An existing global with the same final name is returned with false. Samplers never
            // enter m_GlobalVariables, so their duplicates are caught only by AddVariable.
            List<ShaderVariable> globals = m_GlobalVariables.Where(s => s.VariableName == name).ToList();
            if (globals.Count > 0) {
                var = globals[0];
                return false;
            }

            ShaderVariable newVar = new ShaderVariable(type, name);
            // var is set to newVar even when AddVariable reports false.
            if (result) {
                var paramAdded = m_functionParams.AddVariable(type, name);
                var = newVar;
                return paramAdded;
            } else if (m_GlobalVariables.Add(newVar)) {
                var = newVar;
                return true;
            } else {
                var = null;
                return false;
            }
        }

        /// <summary>
        /// Each new function gets the shared params; if m_Functions rejects it, func becomes null
        /// and false is returned.
        /// </summary>
        public override bool CreateShaderFunction(string name, Types returnType, out ShaderFunction func) {
            func = new ShaderFunctionMSL(m_CodeGenerator, name, returnType, m_functionParams);

            if (m_Functions.Add(func))
                return true;
            else {
                func = null;
                return false;
            }
        }
    }
}
