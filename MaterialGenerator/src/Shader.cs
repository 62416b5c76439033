/*
 * Builds the text of one shader stage for the target that a ShaderCodeGenerator reports. The
 * constructor picks the common include and the shape of the main function from the generator type.
 * Callers then fill the shared include, global-variable and function sets through the Add and
 * Create methods, and set the bone variable through the bone methods. GenerateShaderCode reads
 * that state and joins a tag, version line, extensions, includes, the input and output structs,
 * declarations, helper functions and main, in that order. Target checks test the generator type
 * either by bit masks or by exact equality, so each branch depends on how the enum flags are laid
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace MaterialGenerator
{
	/// <summary>
	/// State for one stage. Only RemoveGlobalVariable takes anything out, and the two bone methods
	/// overwrite the bone field rather than adding to it.
	/// </summary>
	public class Shader
	{
		// Members
		protected ShaderCodeGenerator m_CodeGenerator;
		/// <summary>
		/// Substring tests on this name decide IsVS and IsPS, and it is written unchanged as the
		/// bracketed tag that starts the generated text.
		/// </summary>
		protected string m_ShaderName;

		/// <summary>
		/// Include paths. As a set it keeps one entry when the same path is added twice, and
		/// HashSet enumeration order decides the order of the emitted #include lines.
		/// </summary>
		protected HashSet<string> m_Includes;

		/// <summary>
		/// Declared globals, unique by name because AddGlobalVariable returns the existing entry
		/// for a name already present.
		/// </summary>
		protected HashSet<ShaderVariable> m_GlobalVariables;
		/// <summary>
		/// Non-null once either bone method runs, and its presence alone makes GenerateShaderCode
		/// write the bone cbuffer block.
		/// </summary>
		protected ShaderVariable m_BoneMatrices = null;

		protected HashSet<ShaderFunction> m_Functions;
		/// <summary>
		/// Stays null for PSSL targets, which makes the base GenerateShaderCode return null at the
		/// main-function step.
		/// </summary>
		protected ShaderFunction m_MainFunction = null;

		// Properties
		public bool IsVS { get { return m_ShaderName.Contains("Vertex"); } }
		public bool IsPS { get { return m_ShaderName.Contains("Fragment"); } }

        /// <summary>
        /// Null until the first GLSL_OGL generation stores an MD5 hex digest of the generated text.
        /// While it is non-null, GLSL_OGL output gets a filename comment and the hash is not
        /// recomputed, so the stored digest covers text without that comment.
        /// </summary>
        public string FileHash { get; set; } = null;

		public ShaderStruct InputStruct { get; private set; }
		public ShaderStruct OutputStruct { get; private set; }
		
		public ShaderFunction MainFunction { get { return m_MainFunction; } }


		/// <summary>
		/// The generator type is read here, so the common include and the main-function shape are
		/// fixed for this instance.
		/// </summary>
		public Shader(ShaderCodeGenerator codeGenerator, string shaderName, ShaderStruct inputStruct, ShaderStruct outputStruct)
		{
			m_CodeGenerator = codeGenerator;
			m_ShaderName = shaderName;
			InputStruct = inputStruct;
			OutputStruct = outputStruct;

			// Initialize include
			m_Includes = new HashSet<string>();
			// Bit test, so any type with the GLSL_OGL bit set takes this branch before the
			// exact-equality checks below.
			if ((m_CodeGenerator.GetGeneratorType () & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0) {
				// All GLSL shaders need this include
				m_Includes.Add ("Shaders/GLSL3/CommonHelpers.shdh");
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				// All DX11 shaders need this include
				m_Includes.Add ("Shaders/DX11/CommonHelpers.shdh");
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				// PS4 shaders need no common include
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				// Metal adds the common helper include to vertex stages only.
				if (IsVS) {
					m_Includes.Add ("Shaders/Metal/CommonHelpers.shdh");
				}
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				// All NX shaders need this include
				m_Includes.Add ("Shaders/NX/CommonHelpers.shdh");
			} else {
				// Unknown types get a message box and no common include, but construction still
				// continues.
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
			}

			m_GlobalVariables = new HashSet<ShaderVariable>();

			m_Functions = new HashSet<ShaderFunction>();


			// On these targets and Metal, main returns void and takes no struct parameter. Only
			// the final branch makes main take the input struct as In and return the output
			// struct.
			if ((codeGenerator.GetGeneratorType () & (EMaterialGeneratorType.eMatGenType_GLSL_OGL | EMaterialGeneratorType.eMatGenType_GLSL_NX)) > 0) {
				// OpenGL and NX shaders need this special function (their stages use loose in/out globals)
				m_MainFunction = new ShaderFunction (codeGenerator, "main", Types.Void);
			} else if ((codeGenerator.GetGeneratorType () & EMaterialGeneratorType.eMatGenType_PSSL) > 0) {
				// No main function is created for these targets
			} else if ((codeGenerator.GetGeneratorType () & EMaterialGeneratorType.eMatGenType_MSL_MAC) > 0) {
				// Main function needs to return nothing
				m_MainFunction = new ShaderFunction (codeGenerator, "main", Types.Void);

			} else {
				// Reached by DX11 and by any type that matches no earlier mask. Both structs are
				// dereferenced here, so they must be non-null at construction on this path.
				m_MainFunction = new ShaderFunction(codeGenerator, "main", OutputStruct.Type);
				m_MainFunction.AddInputParameter(null, new ShaderVariable(InputStruct.Type, "In"));
			}
		}


		/// <summary>
		/// Returns null if InputStruct, OutputStruct or the main function is missing. Text is built
		/// by plain string concatenation in a fixed section order.
		/// </summary>
		public virtual string GenerateShaderCode(string filename, EShaderType shaderType, bool earlyDepthStencil, EUsage usage)
		{
			string shaderCode = string.Empty;

			// Create identification tag by using shader name (helps during debugging)
			shaderCode += "[";
			shaderCode += m_ShaderName;
			// Example: a shader named BasicVertex starts with [BasicVertex] followed by a blank
			// line.
			shaderCode += "]\n";
			shaderCode += "\n";

			// Determine shader language
			bool isHLSLShader = ((m_CodeGenerator.GetGeneratorType () & EMaterialGeneratorType.eMatGenType_HLSL) > 0);
			bool isMetalShader = (m_CodeGenerator.GetGeneratorType () & EMaterialGeneratorType.eMatGenType_MSL_MAC) > 0;
			// Add file name (helpful during debugging between glslv & glslf)
            if (((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0) && (this.FileHash != null))
                shaderCode += "// " + filename + "\n";

            // Add version number
            shaderCode += m_CodeGenerator.VersionNumber();
			shaderCode += "\n";

			// Metal output gets this extension line directly after the version line.
			if (isMetalShader)
              shaderCode += "#extension GL_NV_gpu_shader5 : enable\n";
			// OGL specific: early_fragment_tests (see CreateEarlyDepthStencilTag) is not in GLSL 1.50
			if (IsPS && earlyDepthStencil && (m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0)
				shaderCode += "#extension GL_ARB_shader_image_load_store : enable\n";

			// Add include files, if any
			if (m_Includes.Count > 0) {
				// OGL specific: tell compiler that we need to use a special include extension
				if((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0) {
					// GLSL_OGL include paths get a leading slash, e.g.
					// Shaders/GLSL3/CommonHelpers.shdh is emitted as #include
					// "/Shaders/GLSL3/CommonHelpers.shdh".
					shaderCode += "#extension GL_ARB_shading_language_include : enable\n";
					foreach(string include in this.m_Includes) {
						shaderCode += "#include \"/" + include + "\"\n";
					}
				}
				else {
					foreach(string include in this.m_Includes) {
						// Other targets emit the stored path unchanged.
						shaderCode += "#include \""+ include +"\"\n";
					}
				}
			}
			shaderCode += "\n";

			// Add input structure
			if(InputStruct == null) {
				// A missing struct returns null after the header has been built, and the partial
				// text is discarded.
				return null;
			}
			shaderCode += InputStruct.GenerateStructCode();
			shaderCode += "\n";

			// Add output structure
			if(OutputStruct == null) {
				return null;
			}
			shaderCode += OutputStruct.GenerateStructCode();
			shaderCode += "\n";

			// Add bone matrices (if any)
			if(m_BoneMatrices != null) {
				// This block is fixed text declaring 128 entries; only whether m_BoneMatrices is
				// set matters here.
				shaderCode += "cbuffer CB_BoneMatrices\n";
				shaderCode += "{\n";

				shaderCode += "\trow_major float3x4 BoneMatrices[128];\n";

				shaderCode += "}\n";
				shaderCode += "\n";
			}

			// Add global constant buffer(s)/uniform variable(s)
			List<ShaderVariable> worldMatrixVar = new List<ShaderVariable>();
			if (isMetalShader) {
				// Sampler binding counter. Samplers get 0, 1, 2 … in set enumeration order; e.g.
				// two Sampler2D globals and one float give the samplers bindings 0 and 1 while the
				// float goes into PGlobals.
				int currentInputIndex = 0;
				List<ShaderVariable> pGlobalConstants = new List<ShaderVariable> ();

				// Uniform variables
				foreach (ShaderVariable var in m_GlobalVariables) {
					// Sanity check, if sampler state then continue
					if (var.Type == Types.SamplerState) {
						continue;
					}

					if ((var.VariableName == "WorldMatrix" || (var.VariableName == "_MeshVertexColor" && usage != EUsage.Decal)) && isHLSLShader) {
						worldMatrixVar.Add (var);
					} else if (var.Type == Types.Sampler2D || var.Type == Types.SamplerCUBE) {
						// Samplers are bound with the ShaderResource interface in D3D10/11 or PerObjectTextures in GL3 and each have to be assigned a binding space.
						string declaration = m_CodeGenerator.DeclareVariable (var.Type, var.VariableName, var.ArrayLength, var.Semantic);
						shaderCode += "layout(binding = " + currentInputIndex + ") uniform " + declaration + ";\n";
						currentInputIndex++;
					} else {
						pGlobalConstants.Add (var);
					}
				}

				// PGlobals uses binding 0 and CB_PerInstance binding 1 as fixed numbers,
				// independent of currentInputIndex.
				if (pGlobalConstants.Count > 0) {
					// Constants need a binding space now
					shaderCode += "layout(binding = 0, std140) uniform PGlobals\n";
					shaderCode += "{\n";

					foreach (ShaderVariable var in pGlobalConstants) {
						string declaration = m_CodeGenerator.DeclareVariable (var.Type, var.VariableName, var.ArrayLength, var.Semantic);
						// Range test on the Types enum: it relies on the row-major matrix types
						// being declared contiguously from Float3x4RowMajor to Float4x4RowMajor.
						if (var.Type >= Types.Float3x4RowMajor && var.Type <= Types.Float4x4RowMajor) {
							declaration = "layout(row_major) " + declaration;
						}

						shaderCode += "\t" + declaration + ";\n";
					}

					shaderCode += "};\n";
				}
				// Worldmatrix per instance needs a binding space now
				if (worldMatrixVar.Count > 0) {
					// The blank line between the two blocks is written only when PGlobals was
					// emitted.
					if (pGlobalConstants.Count > 0) {
						shaderCode += "\n";
					}

					shaderCode += "layout(binding = 1, std140) uniform CB_PerInstance\n";
					shaderCode += "{\n";

					foreach (ShaderVariable var in worldMatrixVar) {
						string declaration = m_CodeGenerator.DeclareVariable (var.Type, var.VariableName, var.ArrayLength, var.Semantic);
						if (var.Type >= Types.Float3x4RowMajor && var.Type <= Types.Float4x4RowMajor) {
							declaration = "layout(row_major) " + declaration;
						}

						shaderCode += "\t" + declaration + ";\n";
					}

					shaderCode += "};\n";
				}

				// Counts every global, including skipped sampler states, so a set holding only
				// sampler states still gets a trailing blank line.
				if (m_GlobalVariables.Count > 0) {
					shaderCode += "\n";
				}
			} else {
				// Each remaining global becomes its own uniform line.
				foreach (ShaderVariable var in this.m_GlobalVariables) {
					// Sanity check: sampler states are only declared for HLSL
					// GLSL: Also don't create sampler, these are combined sampler2D in m_GlobalVariables
					if (var.Type == Types.SamplerState && !isHLSLShader) {
						continue;
					} else {
						// Create variable entry
						if ((var.VariableName == "WorldMatrix" || (var.VariableName == "_MeshVertexColor" && usage != EUsage.Decal)) && isHLSLShader) {
							worldMatrixVar.Add (var);
						} else {
							string declaration = m_CodeGenerator.DeclareVariable (var.Type, var.VariableName, var.ArrayLength, var.Semantic);
							shaderCode += "uniform " + declaration + ";\n";
						}
					}
				}

				if (worldMatrixVar.Count > 0 && isHLSLShader) {
					// Skipped sampler states still count here. E.g. three globals, one of them
					// WorldMatrix, give 3 > 1 and a blank line is written.
					if (m_GlobalVariables.Count > worldMatrixVar.Count) {
						// add spacing before the constant buffer declaration is different variables have been found
						shaderCode += "\n";
					}

					// HLSL-only block holding the per-instance values collected above.
					shaderCode += "cbuffer CB_PerInstance\n";
					shaderCode += "{\n";

					foreach(ShaderVariable var in worldMatrixVar) {
						string declaration = m_CodeGenerator.DeclareVariable (var.Type, var.VariableName, var.ArrayLength, var.Semantic);
						shaderCode += "\t" + declaration + ";\n";
					}

					shaderCode += "}\n";
				}

				// Add spacing if variables have been found
				if (m_GlobalVariables.Count > 0) {
					shaderCode += "\n";
				}
			}

			// Create all functions
			foreach(ShaderFunction function in this.m_Functions) {

				// Helper functions are written before main, in set enumeration order, and each one
				// is told whether this is a vertex stage.
				shaderCode += function.GenerateFunctionCode(IsVS);
				shaderCode += "\n";
			}

			// Add main function
			if(this.m_MainFunction == null) {
				// PSSL targets reach this with no main function, because the constructor never
				// creates one for them.
				return null;
			}

			if(IsPS && earlyDepthStencil) {
				// Inserted right before main only for pixel stages with earlyDepthStencil set. For
				// GLSL_OGL, the image load/store extension was emitted earlier for the same case.
				shaderCode += m_CodeGenerator.CreateEarlyDepthStencilTag();
			}

			shaderCode += m_MainFunction.GenerateFunctionCode(IsVS);

			// Calcuate File MD5 Hash to debug which file causes problems - not with MTL - trigraphs
            if (((m_CodeGenerator.GetGeneratorType() & EMaterialGeneratorType.eMatGenType_GLSL_OGL) > 0) && (this.FileHash == null))
			this.FileHash = CalculateMD5Hash(shaderCode);

			// Return shader code
			return shaderCode;
		}

		// create a 32-byte MD5 hash that can help debugging between *.(glsl)vert and *.(glsl)frag files
		private string CalculateMD5Hash(string input)
		{
			// step 1, calculate MD5 hash from input
			MD5 md5 = System.Security.Cryptography.MD5.Create();
			// ASCII encoding turns each non-ASCII character into '?', so such characters reach the
			// digest only as that byte.
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			StringBuilder sb = new StringBuilder();
			for (int i=0; i<hash.Length; i++) {
				// X2 gives two uppercase hex digits per byte, so the 16-byte MD5 digest becomes a
				// 32-character string.
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}

		// Members
		public bool AddVertexGlobalConstants(ShaderVariable var)
		{
			// Uses exact-equality checks, unlike the constructor's bit tests. Returns the set's
			// Add result, which is false when the header is already present. PSSL_PS4 returns true
			// without adding anything, and unknown types show a message and return false.
			if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_DX11.shdh");
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_OGL.shdh");
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				return true;
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				// Both Metal headers come from this vertex method; the result is true only when
				// both adds report a new entry.
				return this.m_Includes.Add ("Shaders/GlobalConstants_MTL.shdh") &&
					this.m_Includes.Add ("Shaders/GlobalConstants_PS_MTL.shdh");
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_NX.shdh");
			} else {
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
			}

			return false;
		}

		/// <summary>
		/// Same pattern as the vertex method: true for a new header or a skipped target, false for
		/// a repeated header or an unknown type. Metal adds nothing here.
		/// </summary>
		public bool AddPixelGlobalConstants(ShaderVariable var)
		{
			if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_PS_DX11.shdh");
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_PS_OGL.shdh");
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				return true;
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				return true;
			} else if (this.m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				return this.m_Includes.Add ("Shaders/GlobalConstants_PS_NX.shdh");
			} else {
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
			}

			return false;
		}

		/// <summary>
		/// GLSL_OGL maps to Deferred.shdh while the other targets use PBR.shdh. An unknown type
		/// returns before the set is touched.
		/// </summary>
		public void AddDeferredInclude()
		{
			string path = "";
			if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				path = "Shaders/DX11/PBR.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL) {
				path = "Shaders/GLSL3/Deferred.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				path = "Shaders/PS4/PBR.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				path = "Shaders/Metal/PBR.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				path = "Shaders/NX/PBR.shdh";
			} else {
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
				return;
			}

			if (m_Includes.Contains (path) == false) {
				this.m_Includes.Add (path);
			}
		}


		/// <summary>
		/// GLSL_OGL and unknown types leave path empty, so the check below adds nothing.
		/// </summary>
		public void AddClusteredInclude()
		{
			string path = string.Empty;

			if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				path = "Shaders/DX11/ClusteredLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_GLSL_OGL) {
				// No clustered lighting include for OpenGL
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				path = "Shaders/PS4/ClusteredLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				path = "Shaders/Metal/ClusteredLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType () == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				path = "Shaders/NX/ClusteredLightingHelpers.shdh";
			} else {
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
			}

			if (string.IsNullOrEmpty(path) == false && !m_Includes.Contains (path)) {
				this.m_Includes.Add (path);
			}
		}

		/// <summary>
		/// Same mapping as AddClusteredInclude: GLSL_OGL and unknown types end with an empty path
		/// and add no header.
		/// </summary>
		public void AddImageBasedLightingInclude()
		{
			string path = string.Empty;

			if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				path = "Shaders/DX11/ImageBasedLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL) {
				// No image based lighting include for OpenGL
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				path = "Shaders/PS4/ImageBasedLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC) {
				path = "Shaders/Metal/ImageBasedLightingHelpers.shdh";
			} else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX) {
				path = "Shaders/NX/ImageBasedLightingHelpers.shdh";
			} else {
				MessageBox.Show ("Unknown EMaterialGeneratorType! Please update this code!");
			}

			if (string.IsNullOrEmpty(path) == false && !m_Includes.Contains (path)) {
				this.m_Includes.Add (path);
			}
		}

        /// <summary>
        /// Every known target has a VirtualTexture header. Duplicates are absorbed by the set, so
        /// no Contains check is needed.
        /// </summary>
        public void AddVtexIncludes()
        {
            string path = string.Empty;

            if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11)
                path = "Shaders/DX11/VirtualTexture.shdh";
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL)
                path = "Shaders/GLSL3/VirtualTexture.shdh";
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
                path = "Shaders/PS4/VirtualTexture.shdh";
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC)
                path = "Shaders/Metal/VirtualTexture.shdh";
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX)
                path = "Shaders/NX/VirtualTexture.shdh";
            else
                MessageBox.Show("Unknown EMaterialGeneratorType! Please update this code!");

            if (string.IsNullOrEmpty(path) == false)
                this.m_Includes.Add(path);
        }

        /// <summary>
        /// Unknown types return right after the message. GLSL_OGL keeps the empty path and adds
        /// nothing.
        /// </summary>
        public void AddExposureInclude()
        {
            string path = "";

            if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11)
            {
                path = "Shaders/DX11/Exposure.shdh";
            }
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL)
            {
                // No exposure include for OpenGL
            }
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
            {
                path = "Shaders/PS4/Exposure.shdh";
            }
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC)
            {
                path = "Shaders/Metal/Exposure.shdh";
            }
            else if (m_CodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX)
            {
                path = "Shaders/NX/Exposure.shdh";
            }
            else
            {
                MessageBox.Show("Unknown EMaterialGeneratorType! Please update this code!");
                return;
            }

			if (string.IsNullOrEmpty(path) == false && m_Includes.Contains (path) == false) {
				this.m_Includes.Add (path);
			}
		}


		/// <summary>
		/// DX11 only; other targets get a message, a null out value and false. The new variable
		/// replaces any earlier bone variable, and the out value is the same object as the field,
		/// so changes the caller makes to it are seen by this shader.
		/// </summary>
		public bool AddBoneMatrixConstantBuffer(out ShaderVariable var, int bonecount)
		{
			if (this.m_CodeGenerator.GetGeneratorType() != EMaterialGeneratorType.eMatGenType_HLSL_DX11) {
				MessageBox.Show ("AddBoneMatrixConstantBuffer is only supported for DX11!");
				var = null;
				return false;
			}

			string name = "BoneMatrices";
			Types type = Types.Float3x4RowMajor;
			this.m_BoneMatrices = new ShaderVariable (type, name);
			this.m_BoneMatrices.ArrayLength = bonecount;

			// done
			var = this.m_BoneMatrices;
			return true;
		}

		/// <summary>
		/// PSSL_PS4 counterpart, naming the variable by SRT.s_BoneMatrAccessor. It sets the same
		/// field, so GenerateShaderCode then also writes the cbuffer block.
		/// </summary>
		public bool AddBoneMatrixDefine(out ShaderVariable var, int bonecount)
		{
			if (this.m_CodeGenerator.GetGeneratorType() != EMaterialGeneratorType.eMatGenType_PSSL_PS4) {
				MessageBox.Show ("AddBoneMatrixDefine is only supported for PSSL!");
				var = null;
				return false;
			}

			string name = SRT.s_BoneMatrAccessor;
			Types type = Types.Float3x4RowMajor;
			this.m_BoneMatrices = new ShaderVariable (type, name);
			this.m_BoneMatrices.ArrayLength = bonecount;

			// done
			var = this.m_BoneMatrices;
			return true;
		}

		/// <summary>
		/// Strips spaces, -, +, *, /, braces and parentheses before the lookup, e.g. "Base Color
		/// (2)" becomes "BaseColor2". A name already present returns that variable with false, so
		/// callers still get a usable var on a false result.
		/// </summary>
		public virtual bool AddGlobalVariable(Types type, string name, out ShaderVariable var)
		{
			string illegalChars = " -+*/{}()";
			for (int i = 0; i < illegalChars.Length; i++) {
				char ch = illegalChars [i];
				while (name.Contains (ch)) {
					int pos = name.IndexOf (ch);
					// IndexOf cannot be negative once Contains succeeded, so each pass removes one
					// occurrence until none remain.
					if (pos >= 0) {
						name = name.Remove (pos, 1);
					}
				}
			}


			// Sanity check that this variable does not already exist
			List<ShaderVariable> foundVars = m_GlobalVariables.Where(s => s.VariableName == name).ToList();
			if(foundVars.Count > 0) {
				var = foundVars[0];
				return false;
			}

			// Add variable
			ShaderVariable newVar = new ShaderVariable(type, name); 
			// Only reached for a new name. A false Add result yields a null var.
			if(this.m_GlobalVariables.Add(newVar)) {
				var = newVar;
				return true;
			}
			else {
				var = null;
				return false;
			}
		}

		/// <summary>
		/// ArrayLength is set on whichever variable comes back, so for an existing name that
		/// variable's array length is overwritten while false is returned.
		/// </summary>
		public bool AddGlobalVariable(Types type, string name, out ShaderVariable var, int arraysize)
		{
			bool result = AddGlobalVariable (type, name, out var);
			var.ArrayLength = arraysize;
			return result;
		}

		public bool RemoveGlobalVariable(string name)
		{
			// FirstOrDefault() gives null if no global has this name, and unlike
			// AddGlobalVariable the name is not stripped of illegal characters.
			ShaderVariable var = m_GlobalVariables.Where (s => s.VariableName == name).FirstOrDefault ();
			if (var == null) {
				return false;
			}
			// Removes only the instance found by name; includes, functions and the bone variable
			// are untouched.
			return this.m_GlobalVariables.Remove (var);
		}


		/// <summary>
		/// Always builds a new ShaderFunction. Whether the set rejects it depends on ShaderFunction
		/// equality; on rejection func is null and the result is false.
		/// </summary>
		public virtual bool CreateShaderFunction(string name, Types returnType, out ShaderFunction func)
		{
			func = new ShaderFunction(m_CodeGenerator, name, returnType);
			if(!this.m_Functions.Add(func)) {
				func = null;
				return false;
			}
			
			return true;
		}

		public ShaderFunction GetShaderFunction(string funcName, Types returnType)
		{
			// Matches name and return type together, so same-named functions with different return
			// types are kept apart. Several matches return the first in enumeration order, and no
			// match returns null.
			List<ShaderFunction> foundFunction = this.m_Functions.Where(s => s.FunctionName == funcName && s.ReturnType == returnType).ToList();
			if(foundFunction.Count > 0) {
				return foundFunction[0];
			}
			
			return null;
		}
	}
}
