/*
 * Collects the members of one shader interface struct (vertex input or output, pixel input or
 * output, given by Type) and emits its source for the target chosen by the code generator's type
 * flags. AddVariable picks a semantic string for each backend, numbering it from the first free
 * index when none is given and rejecting a semantic already taken, then may rewrite the member
 * name for GLSL, GLSL NX or PSSL. GenerateStructCode then walks the stored members and prints them
 * either as in/out declarations or as a struct body. Semantics reserved through
 * AddReservedSemantic before AddVariable runs are skipped by the auto-numbering. GetVariableByName
 * reads stored members back by their final name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace MaterialGenerator
{
    public class ShaderStruct
    {
        /// <summary>
        /// Queried for the generator type flags, the base semantic strings (GetSemantic) and the
        /// type names printed in the generated code.
        /// </summary>
        ShaderCodeGenerator m_CodeGenerator;
        /// <summary>
        /// Stored under ShaderVariable equality, which hashes type, name and semantic together.
        /// </summary>
        HashSet<ShaderVariable> m_Variables;
        /// <summary>
        /// Every semantic string handed out so far, including the empty strings given to Metal
        /// members that get no semantic.
        /// </summary>
        HashSet<string> m_Semantics;
        /// <summary>
        /// Only the auto-numbering loops consult these; a member with an explicit semanticIndex is
        /// checked only against m_Semantics, so it can still take a reserved semantic.
        /// </summary>
        HashSet<string> m_ReservedSemantics;

        #region properties
        public Types Type
        {
            get;
            private set;
        }
        #endregion
        #region constructor
        public ShaderStruct(ShaderCodeGenerator codeGenerator, Types type)
        {
            Type = type;
            m_CodeGenerator = codeGenerator;
            m_Variables = new HashSet<ShaderVariable>();
            m_Semantics = new HashSet<string>();
            m_ReservedSemantics = new HashSet<string>();
        }
        #endregion

        #region public methods
        public void AddReservedSemantic(string semantic)
        {
            m_ReservedSemantics.Add(semantic);
        }

        /// <summary>
        /// A semanticIndex of -1 asks for the lowest free number; arrLength is only stored and is
        /// printed later by the struct-style branch of GenerateStructCode.
        /// </summary>
        public ShaderVariable AddVariable(Types type, string name, ESemantic semantic, int semanticIndex = -1, int arrLength = 1)
        {
            // The duplicate check compares the caller's name before any rewriting below, so it
            // does not catch a clash with a stored name that was renamed.
            if (m_Variables.Any(i => i.VariableName == name))
            {
                throw (new ShaderGenerateException("A variable with name [" + name + "] already exists in the struct of type [" + Type.ToString() + "]."));
            }
            string semanticName = string.Empty;
            string searchName = string.Empty;
            // The flags are tested with a bitwise AND; Metal is checked first, and in the other
            // branch a generator carrying more than one flag follows GLSL over PSSL over GLSL NX
            // when names are rewritten.
            bool isGLSLType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0);
            bool isPSSLType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_PSSL_PS4) > 0);
            bool isMETALType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_MSL_MAC) > 0);
            bool isGLSLNXType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_NX) > 0);

            if (isMETALType)
            {
                searchName = m_CodeGenerator.GetSemantic(Type, semantic);
                if (Type == Types.VertexInput)
                {
                    // Metal vertex inputs that are system values take the bare base string with no
                    // number.
                    if (semantic == ESemantic.InstanceID || semantic == ESemantic.VertexID || semantic == ESemantic.FrontFace)
                    {
                        semanticName = searchName;
                    }
                    else
                    {
                        if (semanticIndex == -1)
                        {
                            int i = 0;

                            // Tries suffixes 0, 1, 2 and so on: with base S, if S0 is reserved and
                            // S1 is already used, the loop stops at S2.
                            do
                            {
                                semanticName = searchName + i;
                                ++i;
                            }
                            while (m_ReservedSemantics.Contains(semanticName) || m_Semantics.Contains(semanticName));
                        }
                        else
                        {
                            // With an explicit index only used semantics raise an error; reserved
                            // ones are not checked here.
                            semanticName = searchName + semanticIndex.ToString();
                            if (m_Semantics.Contains(semanticName))
                            {
                                throw (new ShaderGenerateException("The semantic " + semanticName + " is already used."));
                            }
                        }
                    }
                }
                else
                {
                    // Metal pixel-output colours use the form base(i), for example base(0), and
                    // are numbered the same way as vertex inputs.
                    if ((Type == Types.PixelOutput) && (semantic == ESemantic.Color))
                    {
                        if (semanticIndex == -1)
                        {
                            int i = 0;

                            do
                            {
                                semanticName = searchName + "(" + i + ")";
                                ++i;
                            }
                            while (m_ReservedSemantics.Contains(semanticName) || m_Semantics.Contains(semanticName));
                        }
                        else
                        {
                            semanticName = searchName + "(" + semanticIndex.ToString() + ")";
                            if (m_Semantics.Contains(semanticName))
                            {
                                throw (new ShaderGenerateException("The semantic " + semanticName + " is already used."));
                            }
                        }
                    }
                    else
                    {
                        // All other Metal members get a semantic only for Position; the rest get
                        // an empty string, which GenerateStructCode leaves out.
                        semanticName = (semantic == ESemantic.Position) ? searchName : "";
                    }
                }
                m_Semantics.Add(semanticName);
            }
            else
            {
                searchName = m_CodeGenerator.GetSemantic(Type, semantic);
                // Unnumbered semantics: Position under PSSL, FrontFace on every target, and
                // InstanceID and VertexID everywhere except PSSL, where they are numbered like
                // ordinary semantics.
                if ((isPSSLType && (semantic == ESemantic.Position)) || (semantic == ESemantic.FrontFace) ||
                    (!isPSSLType && (semantic == ESemantic.InstanceID || semantic == ESemantic.VertexID || semantic == ESemantic.FrontFace)))
                {
                    semanticName = searchName;
                    if (m_Semantics.Contains(semanticName))
                    {
                        throw (new ShaderGenerateException("The semantic " + semanticName + " is already used."));
                    }
                }
                else
                {
                    if (semanticIndex == -1)
                    {
                        int i = 0;

                        do
                        {
                            semanticName = searchName + i;
                            ++i;
                        }
                        while (m_ReservedSemantics.Contains(semanticName) || m_Semantics.Contains(semanticName));
                    }
                    else
                    {
                        semanticName = searchName + semanticIndex.ToString();
                        if (m_Semantics.Contains(semanticName))
                        {
                            throw (new ShaderGenerateException("The semantic " + semanticName + " is already used."));
                        }
                    }
                }
                // The semantic is recorded before any renaming, so a later exception cannot come
                // from this member's own semantic.
                m_Semantics.Add(semanticName);

                // For GLSL, the caller's name is discarded whenever SemanticToVarName has the
                // semantic: the mapped name is used as it is, with an in prefix for vertex inputs
                // and an out prefix for pixel outputs.
                if(isGLSLType)
                {
                    if (GLSLOGLCodeGenerator.SemanticToVarName.ContainsKey(semanticName))
                    {
                        switch (Type)
                        {
                            case Types.VertexInput:
                                {
                                    name = "in" + GLSLOGLCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.VertexOutput:
                                {
                                    name = GLSLOGLCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.PixelInput:
                                {
                                    name = GLSLOGLCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.PixelOutput:
                                {
                                    name = "out" + GLSLOGLCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                        }
                    }
                }
                else if (isPSSLType)
                {
                    // PSSL vertex inputs become indexed define expressions, for example Position
                    // becomes SRT_VS_BUFFER_POSITION(id) and InstanceMatrix1 becomes
                    // SRT_VS_INSTANCE_MATRIX1(idInst); GetVariableByName must then be called with
                    // the rewritten string.
                    if (Type == Types.VertexInput)
                    {
                        if (name.Contains(SRT.s_InstMatStr))
                        {
                            name = SRT.GetIndexedSRTDefineString(name);
                            name = name + "(" + SRT.s_InstanceIDStr + ")";
                        }
                        else
                        {
                            name = SRT.GetIndexedSRTDefineString(name);
                            name = name + "(" + SRT.s_VertexIDStr + ")";
                        }                        
                    }
                }
                else if(isGLSLNXType)
                {
                    if(GLSLOGLCodeGenerator.SemanticToVarName.ContainsKey(semanticName))
                    {
                        // Same prefixing as the GLSL branch, with the names read from
                        // GLSLNXCodeGenerator.SemanticToVarName.
                        switch (Type)
                        {
                            case Types.VertexInput:
                                {
                                    name = "in" + GLSLNXCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.VertexOutput:
                                {
                                    name = GLSLNXCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.PixelInput:
                                {
                                    name = GLSLNXCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                            case Types.PixelOutput:
                                {
                                    name = "out" + GLSLNXCodeGenerator.SemanticToVarName[semanticName];
                                    break;
                                }
                        }
                    }
                }
            }
            ShaderVariable s = new ShaderVariable(type, name, null, semanticName, arrLength);
            // On GLSL targets, system values are replaced by a member named after the base
            // semantic string with a null semantic, which GenerateStructCode's GLSL branches skip,
            // so they are never declared.
            if(isGLSLType || isGLSLNXType)
            {
                if ((semantic == ESemantic.InstanceID || semantic == ESemantic.VertexID || semantic == ESemantic.FrontFace))
                {
                    s = new ShaderVariable(type, searchName, null, null, arrLength);
                }
            }
            // Since names were checked above, this Add does not drop a member that has a new name.
            m_Variables.Add(s);
            // The caller gets a separate copy without code, so changing the returned object leaves
            // the stored member untouched.
            return new ShaderVariable(s.Type, s.VariableName, null, s.Semantic, arrLength);
        }

        public ShaderVariable GetVariableByName(string variableName)
        {
            // Matches the stored, possibly rewritten name and returns the first match from the
            // set's enumeration; an unknown name throws rather than returning null.
            List<ShaderVariable> variable = m_Variables.Where(s => s.VariableName == variableName).ToList();
            if (variable.Count > 0)
            {
                return variable[0];
            }
            throw (new ShaderGenerateException("Variable [" + variableName + "] does not exist in struct of type [" + Type.ToString() + "]."));
        }

        public string GenerateStructCode()
        {
            string code = string.Empty;
            bool isGLSLType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0);
            bool isMETALType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_MSL_MAC) > 0);
            bool isGLSLNXType = ((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_NX) > 0);
            // GLSL emits one global declaration per member, using in for inputs and out for vertex
            // or pixel outputs; members with a null semantic are left out.
            if (isGLSLType)
            {
                string inout = "in ";
                if (Type == Types.VertexOutput || Type == Types.PixelOutput)
                {
                    inout = "out ";
                }

                foreach (ShaderVariable i in m_Variables)
                {
                    if (i.Semantic != null)
                    {
                        code += inout;
                        code += m_CodeGenerator.GetTypeName(i.Type);
                        code += " ";
                        code += i.VariableName;
                        code += ";\n";
                    }
                }
            }
            else if (isGLSLNXType)
            {
                string inout = "in ";
                if (Type == Types.VertexOutput || Type == Types.PixelOutput)
                {
                    inout = "out ";
                }

                foreach (ShaderVariable i in m_Variables)
                {
                    if (i.Semantic != null)
                    {
                        // A vertex-output member with semantic POSITION0 first emits a
                        // gl_PerVertex block that declares gl_Position.
                        if(Type == Types.VertexOutput && i.Semantic == "POSITION0")
                        {
                            code += "layout(location = 0) out gl_PerVertex\n";
                            code += "{\n";
                            code += "\tvec4 gl_Position;\n";
                            code += "};\n";
                        }
                        code += "layout(location = ";
                        // Locations come from per-stage tables: vertex inputs and pixel outputs
                        // have their own tables, and vertex outputs and pixel inputs share the
                        // vertex-output table; a semantic missing from its table throws
                        // KeyNotFoundException.
                        code += (Type == Types.VertexInput) ? GLSLNXCodeGenerator.SemanticToLocationVsIn[i.Semantic] :
                                    (Type == Types.PixelOutput) ? GLSLNXCodeGenerator.SemanticToLocationPsOut[i.Semantic] : GLSLNXCodeGenerator.SemanticToLocationVsOut[i.Semantic];
                        code += ") ";
                        code += inout;
                        code += m_CodeGenerator.GetTypeName(i.Type);
                        code += " ";
                        code += i.VariableName;
                        code += ";\n";
                    }
                }
            }
            else
            {
                // Metal wraps the members in a typedef struct named after the closing brace; other
                // targets open a named struct.
                if (isMETALType)
                {
                    code += "typedef struct\n{\n";
                }
                else
                {
                    code += "struct " + m_CodeGenerator.GetTypeName(Type) + "\n{\n";
                }

                foreach (ShaderVariable i in m_Variables)
                {
                    code += "\t";
                    code += m_CodeGenerator.GetTypeName(i.Type);
                    code += " ";
                    code += i.VariableName;
                    // Arrays print as name [ n ], for example pos [ 4 ] when ArrayLength is 4; a
                    // length of 1 prints no brackets.
                    if (i.ArrayLength > 1)
                    {
                        code += " [ ";
                        code += i.ArrayLength.ToString();
                        code += " ]";
                    }
                    if(isMETALType)
                    {
                        // Metal leaves out empty semantics, appends a vertex-input semantic as it
                        // is, and wraps any other in double brackets, for example [[base(0)]].
                        if(i.Semantic.Length != 0)
                        {
                            if (Type == Types.VertexInput)
                            {
                                code += " " + i.Semantic;
                            }
                            else
                            {
                                code += " [[" + i.Semantic + "]]";
                            }
                        }
                    }
                    else
                    {
                        // Non-Metal targets always print the colon, even when the semantic string
                        // is empty.
                        code += " : ";
                        code += i.Semantic;
                    }                    
                    code += ";\n";
                }

                if (isMETALType)
                {
                    code += "} " + m_CodeGenerator.GetTypeName(Type) + ";\n";
                }
                else
                {
                    code += "};\n";
                }
            }
            return code;
        }
        #endregion
    }
}
