/*
 * Generates shader code that samples a cube texture picked by GUID, following Texture2DNode's flow
 * and reusing its sampler naming and normal map decode. Its TextureGUID setter accepts only cube
 * resources. The update works only in the pixel shader and requires a connected Float or Float3
 * direction input rather than falling back to default coordinates. Connected outputs receive
 * per-channel ShaderVariables as their Tags.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using NodeGraph;
using DortaLor;
using AlnoTix;
using BelraLor;
using System.Drawing;


namespace MaterialGenerator
{
	[DataContract]
	public class TextureCubeNode : MaterialFragmentParameterNode
	{
		#region Members

		/// <summary>
		/// Either empty or a string the TextureGUID setter parsed as a Guid; it is persisted
		/// through the property.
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
		/// Set by InitializeReferenceTypes. Before that, choosing a texture does not reset
		/// TextureCompression or IsLuminance, so stored values survive deserialization.
		/// </summary>
		private bool m_bInitialized = false;

		#endregion

		#region Public

		/// <summary>
		/// The cube test is the reverse of the 2D setter's: a valid GUID of a 2D texture is ignored
		/// with no change. An unparseable string is reported to the ErrorService. An unknown GUID
		/// is stored with the preview cleared, and null or empty clears both.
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
						if(!res.IsCube)
						{
							return;
						}
						hasResource = true;

						// A name such as sky_NM.dds selects NormalMap compression once the node is
						// initialized; the match is case-sensitive.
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

				// Covers an empty GUID and a GUID with no matching texture resource.
				if(!hasResource)
				{
					if(Image != null) Image.Dispose();
					Image = null;
					ImageFileName = string.Empty;
				}					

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
		[Description("Whether the texture is a luminance texture or not.")]
		[DataMember]
		public bool IsLuminance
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

		#endregion

		#region Constructor

		/// <summary>
		/// Runs both serialization callbacks in deserialization order, since a deserialized node
		/// never runs the constructor.
		/// </summary>
		public TextureCubeNode() : base ("TextureCube")
		{
			InitializeValueTypes(new StreamingContext());
			InitializeReferenceTypes(new StreamingContext());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Defaults applied before members are read; this node has no texel density setting.
		/// </summary>
		[OnDeserializing]
		private void InitializeValueTypes(StreamingContext context)
		{
			m_TextureGUID = string.Empty;
			TextureCompression = TextureCompression.Default;
			IsLuminance = false;
			TextureFilterOverride = TextureFilterOverride.Default;
            TextureAddressMode = TextureAddressMode.Wrap;

			GroupName = "";
		}
		/// <summary>
		/// Creates and registers only connectors still missing after deserialization, then marks
		/// the node initialized.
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

			OriginalName = "TextureCube";
			m_bInitialized = true;
		}
        /// <summary>
        /// For example, a non-parameter node with DisplayName Sky and file sky_NM.dds is named "Sky
        /// - sky_NM".
        /// </summary>
        protected override void RefreshName()
		{
			string displayName;
			if(Parameter && !string.IsNullOrEmpty(ParameterName))
				displayName = ParameterName;
            else
                displayName = (String.IsNullOrWhiteSpace(DisplayName)) ? "TextureCube" : DisplayName;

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
		/// Returns false, with an error in m_Errors, for a non-pixel shader, a missing resource, or
		/// a bad or absent direction input. Otherwise, connected outputs get their ShaderVariables
		/// as Tags.
		/// </summary>
		public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
		{
			m_Errors.Clear();
			if(!base.UpdateMaterialFragmentNode(material, effect, shader, func))
			{
				return false;
			}

			m_OutputRGB.Tag = null;
			m_OutputR.Tag = null;
			m_OutputG.Tag = null;
			m_OutputB.Tag = null;
			m_OutputA.Tag = null;

			// Checked after the tags are cleared, so a node used outside the pixel shader exposes
			// no outputs.
			if(shader != effect.PixelShader)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Can only use TextureCube node in Pixel Shader"));
				return false;
			}

			TextureResource textureRes = null;
			if(m_TextureGUID != string.Empty)
			{
				textureRes = 
					ResourceManager.Instance.ResourceBank.GetResource(new Guid(m_TextureGUID)) as TextureResource;
			}
			if(textureRes == null)
			{
				m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to get resource with id <" + m_TextureGUID.ToString() + "> from ResourceBank!"));
				return false;
			}

			ShaderVariable varUV = null;
			if(m_InputUV.Connected)
			{
				varUV = m_InputUV.Connections.ElementAt(0).From.Tag as ShaderVariable;
				if(varUV == null)
				{
					m_Errors.Add(new MaterialFragmentNodeError(this, 
						"Error getting ShaderVariable for UV-input"));
					return false;
				}
				// A Float or Float3 is accepted as the lookup direction; a Float2, valid for
				// Texture2DNode, is rejected.
				if(varUV.Type != Types.Float &&
					varUV.Type != Types.Float3)
				{
					m_Errors.Add(new MaterialFragmentNodeError(this, 
						"UV-input needs to be a Float or a Vector 3 value"));
					return false;
				}
			}
			else
			{
				// Unlike the 2D node, there is no default coordinate set to fall back on.
				m_Errors.Add(new MaterialFragmentNodeError(this, "UV-input not connected"));
				return false;

            }

            if(m_OutputRGB.Connected ||
                   m_OutputR.Connected ||
                   m_OutputG.Connected ||
                   m_OutputB.Connected ||
                   m_OutputA.Connected
                   )
            {
                // Reuses the 2D naming, so a cube and a 2D texture with the same filter and
                // address mode request the same sampler global name.
                string samplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride, TextureAddressMode);

                ShaderVariable samplerStateVar;
                shader.AddGlobalVariable(Types.SamplerState, samplerStateName, out samplerStateVar);
                {
                    MaterialSamplerStateParameter param = new MaterialSamplerStateParameter(samplerStateName,
                       GroupName,
                       TextureFilterOverride,
                       TextureAddressMode);

                    effect.AddParameter(ref param);
                }

				// For example, a non-parameter node with Trilinear and Wrap gives
				// TextureCUBEParameter_, then the GUID, then _TrilinearWrapSampler.
				string textureParamName = "TextureCUBEParameter_";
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

				ShaderVariable textureCubeVar;
				shader.AddGlobalVariable(Types.SamplerCUBE,
					textureParamName,
					out textureCubeVar);
								
				{
					// Registered through MaterialTexture2DParameter with the texel density flag
					// fixed to true, where the 2D node passes IgnoreTexelDensity.
					MaterialTexture2DParameter param = 
                        new MaterialTexture2DParameter((Parameter) ? ParameterName : "", textureCubeVar.VariableName, 
                        GroupName, m_TextureGUID, true);
					
					effect.AddParameter(ref param);
				}

				ShaderVariable varRGB = null;
				ShaderVariable varR = null;
				ShaderVariable varG = null;
				ShaderVariable varB = null;
				ShaderVariable varA = null;

				ShaderVariable preSampleVar;
				// No vertex shader branch is needed, because every stage but the pixel shader was
				// rejected above.
				preSampleVar = func.SampleCubeTexture(
					textureCubeVar.VariableName,
					samplerStateVar,
					varUV);
				// The sample is written to one declared local, which the normal map decode and all
				// channel masks then read.
				ShaderVariable sampleVar = func.DeclareVariable(preSampleVar.Type);
				ShaderVariable sampleCopyVar = new ShaderVariable(sampleVar.Type, sampleVar.Code);
				func.AddCodeLine(func.Equalize(sampleCopyVar, preSampleVar).Code);

				if(TextureCompression == TextureCompression.NormalMap)
					Texture2DNode.ConvertNormalMap(sampleVar, func);

				func.AddCommentLine("[" + sampleVar.VariableName + "] Get needed components");
				if(m_OutputRGB.Connected)
				{
					ShaderVariable maskedVar = null;
					// GLSL luminance textures spread X across R, G and B.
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

				// Outputs that are not connected end with a null Tag.
				m_OutputRGB.Tag = varRGB;
				m_OutputR.Tag = varR;
				m_OutputG.Tag = varG; 
				m_OutputB.Tag = varB;
				m_OutputA.Tag = varA;
			}

			return true;
		}
	
		#endregion
	}
}
