/*
 * Builds a material-graph node that samples a virtual texture in the pixel shader. The node holds
 * a texture resource ID, has two RGB/alpha output pairs and one UV input, and emits shader code
 * when the graph is updated. Setting TextureGUID looks up the resource, accepts only virtual
 * textures, swaps the preview image and renames the node. The constructor and data-contract
 * deserialization run the same two initializers, so the connectors exist either way, and
 * m_bInitialized turns true only after them. UpdateMaterialFragmentNode validates the node, gets
 * its UV and parameter-block variables from the two helpers, declares globals, emits one or two
 * grTexVTex calls and hands masked results to downstream nodes through the connectors' Tag.
 */
using BelraLor;
using DortaLor;
using AlnoTix;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    /// <summary>
    /// Only the [DataMember] members are stored. m_TextureGUID is not marked, so the GUID
    /// round-trips through the TextureGUID property and its setter runs again on load.
    /// </summary>
    [DataContract]
    public class VirtualTextureNode : MaterialFragmentParameterNode
    {
        /// <summary>
        /// Empty string means no texture is assigned. It is set to empty in InitializeValueTypes
        /// and never holds null after that.
        /// </summary>
        private string m_TextureGUID;
        /// <summary>
        /// The connectors are serialized so that a loaded node keeps its wiring. Any connector that
        /// is null after loading is recreated in InitializeReferenceTypes.
        /// </summary>
        [DataMember] private NodeGraph.NodeConnector m_Output1RGB;
        [DataMember] private NodeGraph.NodeConnector m_Output1A;
        [DataMember] private NodeGraph.NodeConnector m_Output2RGB;
        [DataMember] private NodeGraph.NodeConnector m_Output2A;
        [DataMember] private NodeGraph.NodeConnector m_InputUV;

        /// <summary>
        /// Stays false while the serializer applies stored members, because no constructor or field
        /// initializer runs then. This keeps the setter from overwriting a loaded
        /// TextureCompression and IsLuminance.
        /// </summary>
        private bool m_bInitialized = false;

        [Editor(typeof(TextureResourceTypeEditor), typeof(UITypeEditor))]
        [Description("The texture GUID.")]
        [DataMember]
        public string TextureGUID
        {
            get
            {
                return m_TextureGUID;
            }
            set
            {
                // Records whether a virtual texture resource was found. When it stays false, the
                // preview image is cleared after the branches below.
                bool found = false;
                // A null or empty value goes to the else branch and stores an empty string.
                if (value != string.Empty && value != null)
                {
                    Guid id;
                    // A string that does not parse as a Guid is reported through ErrorService. The
                    // setter then returns, leaving the GUID, image and name unchanged.
                    try
                    {
                        id = new Guid(value);
                    }
                    catch (Exception e)
                    {
                        ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg(e.ToString());
                        return;
                    }

                    // The `as` cast yields null for a missing resource or one that is not a
                    // TextureResource. In that case the GUID is still stored, but found stays
                    // false.
                    TextureResource resource = ResourceManager.Instance.ResourceBank.GetResource(id) as TextureResource;
                    if (resource != null)
                    {
                        // A texture that is not virtual makes the setter return with every field
                        // unchanged, so the previous GUID is kept.
                        if (!resource.IsVirtual)
                        {
                            return;
                        }

                        found = true;

                        string fileName = Path.GetFileNameWithoutExtension(resource.SourceFile);
                        // Runs only for edits after initialization. The compression is picked from
                        // the source file name: "rock_NM" gives NormalMap and "rock" gives
                        // Default. Luminance is always turned off.
                        if (m_bInitialized)
                        {
                            if (fileName.Contains("_NM"))
                                TextureCompression = TextureCompression.NormalMap;
                            else
                                TextureCompression = TextureCompression.Default;
                            IsLuminance = false;
                        }

                        // The old preview image is disposed before it is dropped. Every virtual
                        // texture then shows the same placeholder file VTex.tga instead of its own
                        // source image.
                        if (Image != null)
                        {
                            Image.Dispose();
                        }
                        Image = null;
                        string imageFile = ToolFramework.Instance.EditorDataPath + "Main/Assets/Textures/VTex.tga";
                        ImageFileName = imageFile;
                    }
                    // Reached both for a found virtual texture and for a well-formed GUID with no
                    // matching texture resource.
                    m_TextureGUID = value;
                    
                   
                }
                else
                {
                    m_TextureGUID = string.Empty;
                }
                if( ! found )
                {
                    if (Image != null)
                    {
                        Image.Dispose();
                    }
                    Image = null;
                    ImageFileName = string.Empty;
                }
                // RefreshName reads ImageFileName, so it has to run after the image has been
                // updated above.
                RefreshName();
            }
        }

        [Description("The texture format.")]
        [DataMember]
        public TextureCompression TextureCompression { get; set; }

        [Description("Whether the texture is a luminance texture or not.")]
        [DataMember]
        public bool IsLuminance { get; set; }

        /// <summary>
        /// Uses the same initializers as deserialization, so a new node and a loaded node end up in
        /// the same state.
        /// </summary>
        public VirtualTextureNode()
            : base("VirtualTexture")
        {
            // A default StreamingContext is passed only to satisfy the callback signatures;
            // neither method reads it.
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// Runs before any stored member is applied. Members missing from old data therefore keep
        /// these defaults, and GroupName is reset to empty.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            m_TextureGUID = string.Empty;
            TextureCompression = TextureCompression.Default;
            IsLuminance = false;


            GroupName = "";
        }

        /// <summary>
        /// Runs after stored members are applied, and recreates only the connectors that were not
        /// loaded. Setting m_bInitialized last means later TextureGUID edits reconfigure
        /// compression.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_Output1RGB == null)
            {
                m_Output1RGB = new NodeGraph.NodeConnector("RGB1", NodeGraph.ConnectorType.Output);
                // A null Tag means no shader variable has been produced yet.
                // UpdateMaterialFragmentNode fills in the output Tags.
                m_Output1RGB.Tag = null;
                AddConnector(m_Output1RGB);
            }
            if (m_Output1A == null)
            {
                m_Output1A = new NodeGraph.NodeConnector("A1", NodeGraph.ConnectorType.Output);
                m_Output1A.Tag = null;
                AddConnector(m_Output1A);
            }
            if (m_Output2RGB == null)
            {
                m_Output2RGB = new NodeGraph.NodeConnector("RGB2", NodeGraph.ConnectorType.Output);
                m_Output2RGB.Tag = null;
                AddConnector(m_Output2RGB);
            }
            if (m_Output2A == null)
            {
                m_Output2A = new NodeGraph.NodeConnector("A2", NodeGraph.ConnectorType.Output);
                m_Output2A.Tag = null;
                AddConnector(m_Output2A);
            }
            if (m_InputUV == null)
            {
                m_InputUV = new NodeGraph.NodeConnector("UV", NodeGraph.ConnectorType.Input);
                m_InputUV.Tag = null;
                AddConnector(m_InputUV);
            }
            OriginalName = "VirtualTexture";

            m_bInitialized = true;
        }

        /// <summary>
        /// Returns the UV variable for sampling, or null after recording an error. A connected UV
        /// input must come from a Float or Float2 variable. Without a connection, texture
        /// coordinate set 0 is added as a pixel input and passed into func as a parameter.
        /// </summary>
        public ShaderVariable AddUvInputVariable(Effect effect, ShaderFunction func)
        {
            ShaderVariable uvInput = null;
            if (m_InputUV.Connected)
            {
                // Only the first connection is read. Its source connector's Tag must already hold
                // a ShaderVariable, so the upstream node has to be updated first.
                uvInput = m_InputUV.Connections.ElementAt<NodeGraph.NodeConnection>(0).From.Tag as ShaderVariable;
                if (uvInput == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Error getting ShaderVariable for UV-input"));
                    return null;
                }

                if (uvInput.Type != Types.Float && uvInput.Type != Types.Float2)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "UV-input needs to be a Float or a Vector 2 value"));
                    return null;
                }
            }
            else
            {
                ShaderVariable texCoords = effect.AddPixelTexCoords(0);
                uvInput = func.AddInputParameter(texCoords);
            }

            return uvInput;
        }

        /// <summary>
        /// Declares the Float4x4 global that goes with the texture. With Parameter on and
        /// ParameterName "Rock", the global is named "VirtualTextureParameter_Rock_parameters";
        /// otherwise the GUID string goes in the name.
        /// </summary>
        public ShaderVariable AddParameterBlockVariable(Shader shader)
        {
            ShaderVariable pbv;

            if (Parameter)
            {
                shader.AddGlobalVariable(Types.Float4x4, "VirtualTextureParameter_" + ParameterName + "_parameters", out pbv);
            }
            else
            {
                shader.AddGlobalVariable(Types.Float4x4, "VirtualTextureParameter_" + m_TextureGUID + "_parameters", out pbv);
            }

            return pbv;
        }

        /// <summary>
        /// The base name is the parameter name if the node is exposed and that name is non-empty,
        /// then DisplayName, then "VirtualTexture". The image file name is appended without its
        /// extension; with the placeholder this gives e.g. "VirtualTexture - VTex".
        /// </summary>
        protected override void RefreshName()
        {
            string displayName = (Parameter == true && !string.IsNullOrEmpty(ParameterName)) ? ParameterName : ((string.IsNullOrWhiteSpace(DisplayName)) ? "VirtualTexture" : DisplayName);

            if (string.IsNullOrEmpty(ImageFileName))
            {
                Name = displayName;
            }
            else
            {
                Name = displayName + " - " + Path.GetFileNameWithoutExtension(ImageFileName);
            }
        }

        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            // Errors are cleared on every update, so the list only reflects the current pass.
            m_Errors.Clear();
            if (!base.UpdateMaterialFragmentNode(material, effect, shader, func))
                return false;

            // reset connectors
            m_Output1RGB.Tag = null;
            // The output Tags are cleared before any early return, so a failed update leaves
            // downstream nodes no variables from an earlier pass.
            m_Output1A.Tag = null;
            m_Output2RGB.Tag = null;
            m_Output2A.Tag = null;

            // Any use from the vertex shader fails with an error, whatever is connected.
            if (shader == effect.VertexShader)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Virtual textures are not available in the vertex shader."));
                return false;
            }

            TextureResource img = null;
            // An empty GUID skips the lookup, so img stays null and the error below quotes an
            // empty ID.
            if (m_TextureGUID != string.Empty)
            {
                img = ResourceManager.Instance.ResourceBank.GetResource(new Guid(m_TextureGUID)) as TextureResource;
            }
            if (img == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to get resource with id <" + m_TextureGUID.ToString() + "> from ResourceBank!"));
                return false;
            }

            // NormalMap compression is rejected as an error rather than ignored, so the node
            // produces no output while it is set.
            if (TextureCompression == TextureCompression.NormalMap)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Texture compression settings have no effect on VirtualTexture nodes.\nIf one of the texture outputs is a normal map, do the conversion yourself."));
                return false;
            }

            // parameter variables

            ShaderVariable uvInput = null;
            // Must come after the checks above, because it may add a texcoord input and a function
            // parameter to the shader.
            uvInput = AddUvInputVariable(effect, func);
            if (uvInput == null)
                return false;

            // texture output code
            if (m_Output1RGB.Connected || m_Output1A.Connected || m_Output2RGB.Connected || m_Output2A.Connected)
            {
                // The second texture is declared and sampled only if at least one of the second
                // pair of outputs is used.
                bool bGetSecondGrouped = m_Output2RGB.Connected || m_Output2A.Connected;

                shader.AddVtexIncludes();


                // Parameter block
                ShaderVariable textureOut;
                ShaderVariable textureOut1 = null;
                ShaderVariable textureTranslateOut;
                ShaderVariable parameteBlock = AddParameterBlockVariable(shader);


                // sampler state can be invariant to parameter
                string samplerStateParameterName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Default, TextureAddressMode.Wrap);
                // The sampler state is fixed to default filtering and wrap addressing, and it is
                // the same whether or not the node is exposed as a parameter.
                ShaderVariable samplerState;
                shader.AddGlobalVariable(Types.SamplerState, samplerStateParameterName, out samplerState);
                MaterialSamplerStateParameter samplerStateParameter = new MaterialSamplerStateParameter(samplerStateParameterName, GroupName, TextureFilterOverride.Default, TextureAddressMode.Wrap);
                effect.AddParameter(ref samplerStateParameter);


                // Textures
                MaterialTexture2DParameter textureParameter;
                // Three Sampler2D globals share one stem, either the parameter name or the GUID.
                // They are the stem plus "_translate", the stem itself, and the stem plus "_1"
                // when needed.
                if (Parameter)
                {
                    shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + ParameterName + "_translate", out textureTranslateOut);
                    shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + ParameterName, out textureOut);
                    if (bGetSecondGrouped)
                        shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + ParameterName + "_1", out textureOut1);

                    // The material parameter names only the main texture variable, not the
                    // translate or second texture.
                    textureParameter = new MaterialTexture2DParameter(ParameterName, textureOut.VariableName, GroupName, m_TextureGUID, true, IsLuminance, samplerStateParameter);
                }
                else
                {
                    shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + m_TextureGUID + "_translate", out textureTranslateOut);
                    shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + m_TextureGUID, out textureOut);
                    if (bGetSecondGrouped)
                        shader.AddGlobalVariable(Types.Sampler2D, "VirtualTextureParameter_" + m_TextureGUID + "_1", out textureOut1);

                    textureParameter = new MaterialTexture2DParameter("", textureOut.VariableName, GroupName, m_TextureGUID, true, IsLuminance, samplerStateParameter);
                }
                // Sets bit 5 (resolve) in addition to whatever usage flags the constructor set.
                textureParameter.ParameterUsage |= ParameterUsage.PARAM_USAGE_RESOLVE;
                effect.AddParameter(ref textureParameter);

                // texture node code

                ShaderVariable textureRGB1 = null;
                ShaderVariable textureA1 = null;
                ShaderVariable textureRGB2 = null;
                ShaderVariable textureA2 = null;

                ShaderVariable resStart = null;
                ShaderVariable resDouble = null;

                // Samples the main texture through the translate texture and parameter block at
                // uvInput, then assigns the float4 result to the new variable resStart.
                ShaderVariable callFct = func.CallLibraryFunction(Types.Float4, "grTexVTex",
                    textureOut.VariableName, textureTranslateOut.VariableName, parameteBlock.VariableName, uvInput);
                resStart = func.DeclareVariable(callFct.Type);
                func.AddCodeLine(func.Equalize(new ShaderVariable(resStart.Type, resStart.Code, null), callFct).Code);

                if (bGetSecondGrouped)
                {
                    // Reuses the translate texture and parameter block of the first call; only the
                    // texture being sampled differs.
                    ShaderVariable callFct2 = func.CallLibraryFunction(Types.Float4, "grTexVTex",
                        textureOut1.VariableName, textureTranslateOut.VariableName, parameteBlock.VariableName, uvInput);

                    resDouble = func.DeclareVariable(callFct2.Type);
                    func.AddCodeLine(func.Equalize(new ShaderVariable(resDouble.Type, resDouble.Code, null), callFct2).Code);

                }

                if (m_Output1RGB.Connected || m_Output1A.Connected)
                    func.AddCommentLine("[" + resStart.VariableName + "] Get needed components");
                if (m_Output1RGB.Connected)
                {
                    ShaderVariable rgb;
                    // For a luminance texture on GLSL, X is copied into all three channels;
                    // otherwise XYZ is taken as it is.
                    if (IsLuminance && material.IsGLSL)
                        rgb = func.Mask(resStart, Components.X, Components.X, Components.X, Components.None);
                    else
                        rgb = func.Mask(resStart, Components.X, Components.Y, Components.Z, Components.None);
                    textureRGB1 = func.DeclareVariable(rgb.Type);
                    func.AddCodeLine(func.Equalize(new ShaderVariable(textureRGB1.Type, textureRGB1.Code, null), rgb).Code);
                }
                if (m_Output1A.Connected)
                {
                    // Alpha is the W component of the sampled float4.
                    ShaderVariable alpha = func.Mask(resStart, Components.W, Components.None, Components.None, Components.None);
                    textureA1 = func.DeclareVariable(alpha.Type);
                    func.AddCodeLine(func.Equalize(new ShaderVariable(textureA1.Type, textureA1.Code, null), alpha).Code);
                }

                // resDouble is non-null here, because this condition equals bGetSecondGrouped.
                if (m_Output2RGB.Connected || m_Output2A.Connected)
                    func.AddCommentLine("[" + resDouble.VariableName + "] Get needed components");
                if (m_Output2RGB.Connected)
                {
                    ShaderVariable rgb;
                    if (IsLuminance && material.IsGLSL)
                        rgb = func.Mask(resDouble, Components.X, Components.X, Components.X, Components.None);
                    else
                        rgb = func.Mask(resDouble, Components.X, Components.Y, Components.Z, Components.None);
                    textureRGB2 = func.DeclareVariable(rgb.Type);
                    func.AddCodeLine(func.Equalize(new ShaderVariable(textureRGB2.Type, textureRGB2.Code, null), rgb).Code);
                }
                if (m_Output2A.Connected)
                {
                    ShaderVariable alpha = func.Mask(resDouble, Components.W, Components.None, Components.None, Components.None);
                    textureA2 = func.DeclareVariable(alpha.Type);
                    func.AddCodeLine(func.Equalize(new ShaderVariable(textureA2.Type, textureA2.Code, null), alpha).Code);
                }

                // Unconnected outputs keep a null Tag, since their variables were never declared.
                m_Output1RGB.Tag = textureRGB1;
                m_Output1A.Tag = textureA1;
                m_Output2RGB.Tag = textureRGB2;
                m_Output2A.Tag = textureA2;
            }

            // Returns true even when no output is connected; in that case no sampling code is
            // emitted.
            return true;
        }
    }



    /// <summary>
    /// The values run from 0 to 3 in the same order as the pass groups of MaterialShaderPath.
    /// </summary>
    public enum LightingType
    {
        Forward = 0,
        Deferred = 1,
        Shadow = 2,
        Resolve = 3,
    }

    /// <summary>
    /// Each value is 3 × pass + mesh kind. The pass order is forward, deferred, shadow, resolve;
    /// the mesh order is static, skinned, instanced. For example, skinned deferred is 3 × 1 + 1 =
    /// 4, and LAST = 4 × 3 = 12.
    /// </summary>
    public enum MaterialShaderPath
    {
        /// <summary> Static Mesh Forward. </summary>
        ST_F = 0,
        /// <summary> Skinned Mesh Forward. </summary>
        SK_F = 1,
        /// <summary> Instanced Mesh Forward. </summary>
        STI_F = 2,
        /// <summary> Static Mesh Deferred. </summary>
        ST_D = 3,
        /// <summary> Skinned Mesh Deferred. </summary>
        SK_D = 4,
        /// <summary> Instanced Mesh Deferred. </summary>
        STI_D = 5,
        /// <summary> Static Mesh Forward Shadow Render. </summary>
        ST_S = 6,
        /// <summary> Skinned Mesh Forward Shadow. </summary>
        SK_S = 7,
        /// <summary> Instanced Mesh Forward Shadow. </summary>
        STI_S = 8,
        /// <summary> Static Mesh Resolve Pass. </summary>
        ST_R = 9,
        /// <summary> Skinned Mesh Resolve Pass. </summary>
        SK_R = 10,
        /// <summary> Instanced Mesh Resolve Pass. </summary>
        STI_R = 11,

        /// <summary> This is the actual number of shader paths - don't count on all combinations to have valid data. </summary>
        LAST = 12
    };

    /// <summary>
    /// Stored in 16 bits and combined with |=. Bits 0 to 8 are defined, so PARAM_USAGE_ALL equals
    /// 511 (0x1FF).
    /// </summary>
    [Flags]
    public enum ParameterUsage : ushort
    {
        /// <summary> Used by none of the shaderpaths </summary>
        PARAM_USAGE_NONE = 0,
        /// <summary> Used by all static shaderpaths </summary>
        PARAM_USAGE_STATIC = 1 << 0,
        /// <summary> Used by al skinned shaderpaths </summary>
        PARAM_USAGE_SKINNED = 1 << 1,
        /// <summary> Used by all forward shaderpaths </summary>
        PARAM_USAGE_FORWARD = 1 << 2,
        /// <summary> Used by all deferred shaderpaths </summary>
        PARAM_USAGE_DEFERRED = 1 << 3,
        /// <summary> Used by all shadow shaderpaths </summary>
        PARAM_USAGE_SHADOW = 1 << 4,
        /// <summary> Used by all resolve shaderpaths </summary>
        PARAM_USAGE_RESOLVE = 1 << 5,
        /// <summary> Used by DirectX11 shaderpaths </summary>
        PARAM_USAGE_DX11 = 1 << 6,
        /// <summary> Used by OpenGL shaderpaths </summary>
        PARAM_USAGE_OGL = 1 << 7,
        /// <summary> Used in PSSL shaderpath </summary>
        PARAM_USAGE_PSSL = 1 << 8,

        /// <summary> Used by all shaderpaths (Don't forget to update this!) </summary>
        PARAM_USAGE_ALL = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5) | (1 << 6) | (1 << 7) | (1 << 8)
    };

    /// <summary>
    /// Has four transform kinds. MaterialShaderPath has entries for only three of them, with no
    /// skinned-instanced path.
    /// </summary>
    public enum TransformType
    {
        Static,
        Skinned,
        StaticInstanced,
        SkinnedInstanced
    }
}
