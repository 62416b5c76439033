/*
 * Turns a 2D texture resource, picked by GUID, into shader code for a material graph node. The
 * TextureGUID setter checks the pick against the resource bank, rejects cube maps, and updates the
 * preview file and node name. New and deserialized nodes share the same two initializers, so both
 * end up with the same defaults and connectors. UpdateMaterialFragmentNode resolves the UV input,
 * declares a sampler state and a texture global with matching effect parameters, samples once,
 * optionally decodes a normal map, and publishes per-channel variables on the output connectors.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using NodeGraph;
using DortaLor;
using AlnoTix;
using BelraLor;
using System.Drawing;


namespace MaterialGenerator
{
	[DataContract]
	public class Texture2DNode : MaterialFragmentParameterNode
	{
		#region Members

		/// <summary>
		/// Either empty or a string the TextureGUID setter managed to parse as a Guid; it is
		/// persisted through the DataMember property, not directly.
		/// </summary>
		private string m_TextureGUID;
		[DataMember]
		private NodeConnector m_OutputRGB;
		[DataMember]
		private NodeConnector m_OutputR;
		[DataMember]
		private NodeConnector m_OutputG;
		[DataMember]
		private NodeConnector m_OutputB;
		[DataMember]
		private NodeConnector m_OutputA;
		[DataMember]
		private NodeConnector m_InputUV;

		/// <summary>
		/// Set only at the end of InitializeReferenceTypes. Until then the TextureGUID setter
		/// leaves TextureCompression and IsLuminance alone, so values read during deserialization
		/// are not overwritten.
		/// </summary>
		private bool m_bInitialized = false;

		#endregion

		#region Public

		/// <summary>
		/// Wrap, Mirror and Clamp give names that start with an underscore. Any other address mode
		/// gives the per-filter fallback without one, and an unknown filter gives DefaultSampler.
		/// Callers rely on that underscore when joining this name onto a texture parameter name.
		/// </summary>
		public static string GetSamplerStateParameterName(TextureFilterOverride texFilter,
			TextureAddressMode texAddressMode)
		{
			switch(texFilter)
			{
			case TextureFilterOverride.Default:
				switch(texAddressMode)
				{
				case TextureAddressMode.Wrap:
					return "_DefaultWrapSampler";
				case TextureAddressMode.Mirror:
					return "_DefaultMirrorSampler";
				case TextureAddressMode.Clamp:
					return "_DefaultClampSampler";
				default:
					return "DefaultSampler";
				}		
			case TextureFilterOverride.Point:
				switch(texAddressMode)
				{
				case TextureAddressMode.Wrap:
					return "_PointWrapSampler";
				case TextureAddressMode.Mirror:
					return "_PointMirrorSampler";
				case TextureAddressMode.Clamp:
					return "_PointClampSampler";
				default:
					return "PointSampler";
				}
			case TextureFilterOverride.Linear:
				switch(texAddressMode)
				{
				case TextureAddressMode.Wrap:
					return "_LinearWrapSampler";
				case TextureAddressMode.Mirror:
					return "_LinearMirrorSampler";
				case TextureAddressMode.Clamp:
					return "_LinearClampSampler";
				default:
					return "LinearSampler";
				}
			case TextureFilterOverride.Trilinear:
				switch(texAddressMode)
				{
				case TextureAddressMode.Wrap:
					return "_TrilinearWrapSampler";
				case TextureAddressMode.Mirror:
					return "_TrilinearMirrorSampler";
				case TextureAddressMode.Clamp:
					return "_TrilinearClampSampler";
				default:
					return "TrilinearSampler";
				}
			case TextureFilterOverride.Anisotropic:
				switch(texAddressMode)
				{
				case TextureAddressMode.Wrap:
					return "_AnisotropicWrapSampler";
				case TextureAddressMode.Mirror:
					return "_AnisotropicMirrorSampler";
				case TextureAddressMode.Clamp:
					return "_AnisotropicClampSampler";
				default:
					return "AnisotropicSampler";
				}
			default:
				return "DefaultSampler";
			}
		}
		/// <summary>
		/// An unparseable string is reported to the ErrorService and changes nothing, not even the
		/// name. A cube resource is ignored the same way. A valid GUID with no texture resource is
		/// still stored, but the preview is cleared. Null or empty clears both.
		/// </summary>
		[Editor(typeof(TextureResourceTypeEditor), typeof(UITypeEditor))]
		[Description("The texture GUID.")]
		[DataMember]
		public string TextureGUID
		{
			get { return m_TextureGUID; }
			set
			{
				bool hasResource = false;
				if(value != string.Empty &&
					value != null)
				{
					Guid textureId;
					try
					{
						textureId = new Guid(value);
					}
					catch(Exception e)
					{
						((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg(e.ToString());
						return;
					}
					TextureResource res = ResourceManager.Instance.ResourceBank.GetResource(textureId) as TextureResource;
					if(res != null)
					{
						if(res.IsCube)
						{
							return;
						}
						hasResource = true;

						// Matching is case-sensitive; for example, brick_NM.png selects NormalMap
						// compression.
						bool bIsNormalmap = Path.GetFileNameWithoutExtension(res.SourceFile).Contains("_NM");

						if(m_bInitialized)
						{						
							if(bIsNormalmap)
								TextureCompression = TextureCompression.NormalMap;
							else
								TextureCompression = TextureCompression.Default;
							IsLuminance = false;
						}

						if(Image != null) Image.Dispose();
						Image = null;
						ImageFileName = res.SourceFile;
					}		
					m_TextureGUID = value;
				}
				else
				{
					m_TextureGUID = string.Empty;
				}

				// Reached both for an empty GUID and for a GUID that the resource bank does not
				// resolve to a texture.
				if(!hasResource)
				{
					if(Image != null) Image.Dispose();
					Image = null;
					ImageFileName = string.Empty;
				}					

				// Runs last because the node name includes the file name settled above.
				RefreshName();
			}
		}

		[Description("The texture format.")]
		[DataMember]
		public TextureCompression TextureCompression
		{
			get;
			set;
		}
		[Description("Texture Filtering")]
		[DataMember]
		public TextureFilterOverride TextureFilterOverride
		{
			get;
			set;
		}
		[Description("Texture Address Mode")]
		[DataMember]
		public TextureAddressMode TextureAddressMode
		{
			get;
			set;
		}

		[Description("Ignore this texture when calculating texture density.")]
		[DataMember]
		public bool IgnoreTexelDensity
		{
			get;
			set;
		}

		[Description("Whether the texture is a luminance texture or not.")]
		[DataMember]
		public bool IsLuminance
		{
			get;
			set;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Calls the serialization callbacks by hand, value defaults first and connectors second,
		/// matching deserialization, where the constructor does not run.
		/// </summary>
		public Texture2DNode() : base ("Texture2D")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs before members are read, so any member absent from the stored data keeps these
		/// defaults.
		/// </summary>
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			m_TextureGUID = string.Empty;
			TextureCompression = TextureCompression.Default;
			TextureFilterOverride = TextureFilterOverride.Default;
			TextureAddressMode = TextureAddressMode.Wrap;
			IgnoreTexelDensity = false;
			IsLuminance = false;

			GroupName = "";
		}
		/// <summary>
		/// Runs after members are read. Connectors restored from the data are kept, and only
		/// missing ones are created and registered here.
		/// </summary>
		[OnDeserialized]
		private void InitializeReferenceTypes(StreamingContext context)
		{
			if(m_OutputRGB == null)
			{
				m_OutputRGB = new NodeConnector("RGB", ConnectorType.Output);
				m_OutputRGB.Tag = null;
				AddConnector(m_OutputRGB);
			}
			if(m_OutputR == null)
			{
				m_OutputR = new NodeConnector("R", ConnectorType.Output);
				m_OutputR.Tag = null;
				AddConnector(m_OutputR);
			}
			if(m_OutputG == null)
			{
				m_OutputG = new NodeConnector("G", ConnectorType.Output);
				m_OutputG.Tag = null;
				AddConnector(m_OutputG);
			}
			if(m_OutputB == null)
			{
				m_OutputB = new NodeConnector("B", ConnectorType.Output);
				m_OutputB.Tag = null;
				AddConnector(m_OutputB);
			}
			if(m_OutputA == null)
			{
				m_OutputA = new NodeConnector("A", ConnectorType.Output);
				m_OutputA.Tag = null;
				AddConnector(m_OutputA);
			}
			if(m_InputUV == null)
			{
				m_InputUV = new NodeConnector("UV", ConnectorType.Input);
				m_InputUV.Tag = null;
				AddConnector(m_InputUV);
			}

			OriginalName = "Texture2D";
			m_bInitialized = true;
		}
		/// <summary>
		/// For example, parameter Albedo with brick.png gives "Albedo - brick"; a non-parameter
		/// node with a blank DisplayName and no file gives "Texture2D".
		/// </summary>
		protected override void RefreshName()
		{
			string displayName;
			if(Parameter && !string.IsNullOrEmpty(ParameterName))
				displayName = ParameterName;
			else
				displayName = (String.IsNullOrWhiteSpace(DisplayName)) ? "Texture2D" : DisplayName;

			if(string.IsNullOrEmpty(ImageFileName))
			{
				Name = displayName;
			}
			else
			{
				Name = displayName + " - " + Path.GetFileNameWithoutExtension(ImageFileName);
			}
		}
		/// <summary>
		/// Returns false, with errors in m_Errors, when the base check, the resource lookup or the
		/// UV input fails. On success, each connected output's Tag holds the ShaderVariable that
		/// downstream nodes read.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			if(!base.UpdateMaterialFragmentNode(material, effect, shader, func))
			{
				return false;
			}

			// Cleared first so that an early failure leaves no variable from an earlier run on the
			// outputs.
			m_OutputRGB.Tag = null;
			m_OutputR.Tag = null;
			m_OutputG.Tag = null;
			m_OutputB.Tag = null;
			m_OutputA.Tag = null;

			TextureResource textureRes = null;
			if(m_TextureGUID != string.Empty)
			{
				textureRes = 
					ResourceManager.Instance.ResourceBank.GetResource(new Guid(m_TextureGUID)) as TextureResource;
			}
			// An empty GUID also ends here, with empty angle brackets in the message.
			if(textureRes == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to get resource with id <" + m_TextureGUID.ToString() + "> from ResourceBank!"));
				return false;
			}

			ShaderVariable varUV = null;
			if(m_InputUV.Connected)
			{
				// Only the first connection is read, and its Tag must already hold the upstream
				// node's ShaderVariable.
				varUV = m_InputUV.Connections.ElementAt(0).From.Tag as ShaderVariable;
				if(varUV == null)
				{
					m_Errors.Add(new MaterialFragmentNodeError(this, 
						"Error getting ShaderVariable for UV-input"));
					return false;
				}
				if(varUV.Type != Types.Float &&
					varUV.Type != Types.Float2)
				{
					m_Errors.Add(new MaterialFragmentNodeError(this, 
						"UV-input needs to be a Float or a Vector 2 value"));
					return false;
				}
			}
			else
			{
				// With nothing connected, texture coordinate set 0 of the current stage is added
				// to the effect and passed into the function as an input.
				ShaderVariable tempVarUV = null;
				if(shader.IsVS)
				{
					tempVarUV = effect.AddVertexTexCoords(0);
				}
				else
				{
					tempVarUV = effect.AddPixelTexCoords(0);
				}
				varUV = func.AddInputParameter(tempVarUV);
			}

			// When no output is connected, nothing is declared or sampled, yet the method still
			// returns true.
			if(m_OutputRGB.Connected || 
				m_OutputR.Connected || 
				m_OutputG.Connected || 
				m_OutputB.Connected ||
				m_OutputA.Connected
				)
			{
				string samplerStateName =
					GetSamplerStateParameterName(TextureFilterOverride, TextureAddressMode);

				ShaderVariable samplerStateVar;
				shader.AddGlobalVariable(Types.SamplerState, samplerStateName, out samplerStateVar);
				{
					MaterialSamplerStateParameter param = new
                        MaterialSamplerStateParameter(samplerStateName,
                        GroupName,
                        TextureFilterOverride,
                        TextureAddressMode);

					effect.AddParameter(ref param);
				}
					
				// For example, parameter Albedo with Linear and Clamp gives
				// Texture2DParameter_Albedo_LinearClampSampler. With an address mode outside those
				// three, the sampler is LinearSampler, the check below inserts an underscore, and
				// the result is Texture2DParameter_Albedo_LinearSampler.
				string textureParamName = "Texture2DParameter_";
				if(Parameter)
				{
					textureParamName += ParameterName;
				}
				else
				{
					textureParamName += m_TextureGUID;
				}

				if(!samplerStateName.StartsWith("_"))
				{
					textureParamName += "_";
				}
				textureParamName += samplerStateName;

				ShaderVariable texture2DVar;
				shader.AddGlobalVariable(Types.Sampler2D,
					textureParamName,
					out texture2DVar);
								
				{
					// A node that is not a parameter passes an empty parameter name; the GUID and
					// IgnoreTexelDensity go with the effect parameter.
					MaterialTexture2DParameter param = 
                        new MaterialTexture2DParameter((Parameter) ? ParameterName : "", texture2DVar.VariableName, 
                        GroupName, m_TextureGUID, IgnoreTexelDensity);
					
					effect.AddParameter(ref param);
				}

				ShaderVariable varRGB = null;
				ShaderVariable varR = null;
				ShaderVariable varG = null;
				ShaderVariable varB = null;
				ShaderVariable varA = null;

				ShaderVariable preSampleVar;
				// The vertex shader samples explicit mip level 0, because implicit level selection
				// needs screen-space derivatives that exist only in pixel shaders.
				if(shader == effect.VertexShader)
				{
					preSampleVar = func.Sample2DTextureLOD(
						texture2DVar.VariableName,
						samplerStateVar,
						varUV,
						func.CreateFloat(0.0f));
				}
				else
				{
					preSampleVar = func.Sample2DTexture(
						texture2DVar.VariableName,
						samplerStateVar,
						varUV);
				}
				// The sample is stored once in a declared local, so the normal map decode and
				// every channel mask below read that local rather than sampling again.
				ShaderVariable sampleVar = func.DeclareVariable(preSampleVar.Type);
				ShaderVariable sampleCopyVar = new ShaderVariable(sampleVar.Type, sampleVar.Code);
				func.AddCodeLine(func.Equalize(sampleCopyVar, preSampleVar).Code);

				if(TextureCompression == TextureCompression.NormalMap)
					ConvertNormalMap(sampleVar, func);

				func.AddCommentLine("[" + sampleVar.VariableName + "] Get needed components");
				if(m_OutputRGB.Connected)
				{
					ShaderVariable maskedVar = null;
					// For a luminance texture under GLSL, the X channel is copied into all three
					// RGB components.
					if(IsLuminance && material.IsGLSL)
					{
						maskedVar = func.Mask(sampleVar,
						Components.X, Components.X, Components.X, Components.None);
					}
					else
					{
						maskedVar = func.Mask(sampleVar,
						Components.X, Components.Y, Components.Z, Components.None);
					}

					varRGB = func.DeclareVariable(maskedVar.Type);
					ShaderVariable copyVar = new ShaderVariable(varRGB.Type, varRGB.Code);
					func.AddCodeLine(func.Equalize(copyVar, maskedVar).Code);
				}
				if(m_OutputR.Connected)
				{
					ShaderVariable maskedVar = func.Mask(sampleVar,
						Components.X, Components.None, Components.None, Components.None);

					varR = func.DeclareVariable(maskedVar.Type);
					ShaderVariable copyVar = new ShaderVariable(varR.Type, varR.Code);
					func.AddCodeLine(func.Equalize(copyVar, maskedVar).Code);
				}
				if(m_OutputG.Connected)
				{
					ShaderVariable maskedVar = func.Mask(sampleVar,
						Components.Y, Components.None, Components.None, Components.None);

					varG = func.DeclareVariable(maskedVar.Type);
					ShaderVariable copyVar = new ShaderVariable(varG.Type, varG.Code);
					func.AddCodeLine(func.Equalize(copyVar, maskedVar).Code);
				}
				if(m_OutputB.Connected)
				{
					ShaderVariable maskedVar = func.Mask(sampleVar,
						Components.Z, Components.None, Components.None, Components.None);

					varB = func.DeclareVariable(maskedVar.Type);
					ShaderVariable copyVar = new ShaderVariable(varB.Type, varB.Code);
					func.AddCodeLine(func.Equalize(copyVar, maskedVar).Code);
				}
				if(m_OutputA.Connected)
				{
					ShaderVariable maskedVar = func.Mask(sampleVar,
						Components.W, Components.None, Components.None, Components.None);

					varA = func.DeclareVariable(maskedVar.Type);
					ShaderVariable copyVar = new ShaderVariable(varA.Type, varA.Code);
					func.AddCodeLine(func.Equalize(copyVar, maskedVar).Code);
				}

				m_OutputRGB.Tag = varRGB;
				m_OutputR.Tag = varR;
				m_OutputG.Tag = varG; 
				m_OutputB.Tag = varB;
				m_OutputA.Tag = varA;
			}

			return true;
		}

		/// <summary>
		/// Appends code that reverses the channel order (xyzw takes wzyx), maps xyz from 0..1 to
		/// -1..1, negates z and normalizes xyz. For example, (0.1, 0.75, 0.5, 1.0) becomes (1.0,
		/// 0.5, 0.75, 0.1), then (1.0, 0.0, 0.5), then (1.0, 0.0, -0.5), then about (0.894, 0.0,
		/// -0.447), with w holding 0.1. Always returns true.
		/// </summary>
		public static bool ConvertNormalMap(ShaderVariable sample, ShaderFunction func)
		{
			func.AddCommentLine("[" + sample.VariableName + "] " +
				"Convert normalmaps to tangent space vectors");
			ShaderVariable swizzle = func.Mask(sample,
                Components.X, Components.Y, Components.Z, Components.W);
			ShaderVariable maskFlip = func.Mask(sample, 
                Components.W, Components.Z, Components.Y, Components.X);
			func.AddCodeLine(func.Equalize(swizzle, maskFlip).Code);

			// Decode normals
			ShaderVariable maskNormal = func.Mask(sample, Components.X, Components.Y, Components.Z, Components.None);
			ShaderVariable multiply = func.Multiply(maskNormal, func.CreateFloat(2.0f));
			multiply = func.Subtract(multiply, func.CreateFloat(1.0f));
			func.AddCodeLine(func.Equalize(maskNormal, multiply).Code);

			ShaderVariable normalZMask = func.Mask(sample, Components.Z, Components.None, Components.None, Components.None);
			ShaderVariable negate = func.Negate(normalZMask);
			func.AddCodeLine(func.Equalize(normalZMask, negate).Code);

			func.AddCodeLine(func.Equalize(maskNormal, func.Normalize(maskNormal)).Code);

			return true;
		}
	
		#endregion
	}
}
