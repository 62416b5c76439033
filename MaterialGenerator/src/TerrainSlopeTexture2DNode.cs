/*
 * Generates shader code for a terrain node that projects a texture onto two vertical planes from
 * the pixel's local position. It samples the texture once per plane and blends the two samples by
 * how much the surface normal faces each plane. It shares the TextureGUID setter, the initializer
 * pair and the naming scheme of ColorRampTextureNode, and adds filtering, address mode,
 * texel-density settings and an optional Tiling input. UpdateMaterialFragmentNode validates the
 * texture and Tiling, then registers the sampler-state and texture parameters on the effect. It
 * emits the projection, sampling, optional normal-map correction and blend into func, then
 * publishes one variable per connected output through the connectors' Tag values.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.Serialization;
using NodeGraph;

using BelraLor;
using AlnoTix;
using DortaLor;

namespace MaterialGenerator
{
    /// <summary>
    /// The connectors are data members, so saved links survive. The GUID is restored through the
    /// serialized TextureGUID property, so loading a node runs its setter.
    /// </summary>
    [DataContractAttribute]
    public class TerrainSlopeTexture2DNode : MaterialFragmentParameterNode
    {
        private string m_TextureGUID;
        [DataMemberAttribute]
        private NodeConnector m_OutputRGB;
        [DataMemberAttribute]
        private NodeConnector m_OutputR;
        [DataMemberAttribute]
        private NodeConnector m_OutputG;
        [DataMemberAttribute]
        private NodeConnector m_OutputB;
        [DataMemberAttribute]
        private NodeConnector m_OutputA;
        [DataMemberAttribute]
        private NodeConnector m_Tiling;
        /// <summary>
        /// This stays false while a node is deserialized, because the serializer does not call the
        /// constructor, so the setter leaves the saved TextureCompression and IsLuminance alone. It
        /// becomes true at the end of InitializeReferenceTypes.
        /// </summary>
        private bool m_bInitialized;

        [Editor(typeof(TextureResourceTypeEditor), typeof(UITypeEditor)), Description("The texture GUID.")]
        [DataMemberAttribute]
        public string TextureGUID
        {
            get
            {
                return m_TextureGUID;
            }
            set
            {
                bool textureValid = false;
                // A null or empty value stores an empty GUID, and the image fields are cleared
                // below.
                if (value != string.Empty && value != null)
                {
                    Guid resourceId;
                    // An unparsable GUID is reported to the error service, and the setter returns
                    // with no state changed.
                    try
                    {
                        resourceId = new Guid(value);
                    }
                    catch (Exception ex)
                    {
                        ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg(ex.ToString());
                        return;
                    }

                    // An unknown or non-texture resource still has its GUID stored, but
                    // textureValid stays false, so the image is cleared.
                    TextureResource resource = ResourceManager.Instance.ResourceBank.GetResource(resourceId) as TextureResource;

                    if (resource != null)
                    {
                        // Cube maps are rejected before anything changes.
                        if (resource.IsCube == true)
                        {
                            // Cube map textures are not supported as input
                            return;
                        }

                        textureValid = true;

                        string resName = Path.GetFileNameWithoutExtension(resource.SourceFile);

                        // After initialization, a file name containing "_NM", such as "cliff_NM",
                        // selects NormalMap compression, and any other name selects Default.
                        // IsLuminance is reset in both cases.
                        if (m_bInitialized == true)
                        {
                            if (resName.Contains("_NM") == true)
                            {
                                TextureCompression = TextureCompression.NormalMap;
                            }
                            else
                            {
                                TextureCompression = TextureCompression.Default;
                            }
                            IsLuminance = false;
                        }

                        // Disposes the cached image so it is rebuilt from the new source file.
                        if (Image != null) Image.Dispose();
                        Image = null;
                        ImageFileName = resource.SourceFile;
                    }

                    m_TextureGUID = value;
                }
                else
                {
                    m_TextureGUID = string.Empty;
                }

                if (textureValid == false)
                {
                    if (Image != null) Image.Dispose();
                    Image = null;
                    ImageFileName = string.Empty;
                }

                // The name embeds the image file name, so it is refreshed after every accepted
                // change.
                RefreshName();
            }
        }
        [Description("The texture format.")]
        [DataMemberAttribute]
        public TextureCompression TextureCompression { get; set; }
        [Description("Texture Filtering")]
        [DataMemberAttribute]
        public TextureFilterOverride TextureFilterOverride { get; set; }
        [Description("Texture Address Mode")]
        [DataMemberAttribute]
        public TextureAddressMode TextureAddressMode { get; set; }
        [Description("Ignore this texture when calculating texture density.")]
        [DataMemberAttribute]
        public bool IgnoreTexelDensity { get; set; }
        [Description("Whether the texture is a luminance texture or not.")]
        [DataMemberAttribute]
        public bool IsLuminance { get; set; }

        /// <summary>
        /// Uses the same two initializers that deserialization runs, so new and loaded nodes share
        /// defaults and connectors.
        /// </summary>
        public TerrainSlopeTexture2DNode() : base("TerrainSlopeTexture2D")
        {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// Runs before saved members are read, so members missing from older data keep these
        /// defaults. Note the Wrap address mode, unlike the ramp node's fixed Clamp.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            // Deserialization of an older version of a node might not have all the value types
            // serialized that this newer version of the node expects, so make sure all value
            // types get default values
            m_TextureGUID = string.Empty;
            TextureCompression = TextureCompression.Default;
            TextureFilterOverride = TextureFilterOverride.Default;
            TextureAddressMode = TextureAddressMode.Wrap;
            IgnoreTexelDensity = false;
            IsLuminance = false;

            // Assigning the default value in the member decl. doesn't work
            // when using OnDeserializing
            GroupName = "";
        }

        /// <summary>
        /// Runs after the members are read, and creates only the connectors that the saved data did
        /// not include.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            // Deserialization of an older version of a node might not have all the references
            // that this newer version of the node expects, so make sure all references
            // that are serialized are created
            if (m_OutputRGB == null)
            {
                m_OutputRGB = new NodeConnector("RGB", ConnectorType.Output);
                m_OutputRGB.Tag = null;
                AddConnector(m_OutputRGB);
            }
            if (m_OutputR == null)
            {
                m_OutputR = new NodeConnector("R", ConnectorType.Output);
                m_OutputR.Tag = null;
                AddConnector(m_OutputR);
            }
            if (m_OutputG == null)
            {
                m_OutputG = new NodeConnector("G", ConnectorType.Output);
                m_OutputG.Tag = null;
                AddConnector(m_OutputG);
            }
            if (m_OutputB == null)
            {
                m_OutputB = new NodeConnector("B", ConnectorType.Output);
                m_OutputB.Tag = null;
                AddConnector(m_OutputB);
            }
            if (m_OutputA == null)
            {
                m_OutputA = new NodeConnector("A", ConnectorType.Output);
                m_OutputA.Tag = null;
                AddConnector(m_OutputA);
            }
            if (m_Tiling == null)
            {
                m_Tiling = new NodeConnector("Tiling", ConnectorType.Input);
                m_Tiling.Tag = null;
                AddConnector(m_Tiling);
            }

            OriginalName = "TerrainSlopeTexture2D";

            // Set last, so the file-name heuristic in the TextureGUID setter applies only to later
            // changes.
            m_bInitialized = true;
        }

        /// <summary>
        /// The base name is the ParameterName when Parameter is set and non-empty, then the
        /// DisplayName, then "TerrainSlopeTexture2D". The source file name is appended after " - "
        /// when there is one.
        /// </summary>
        protected override void RefreshName()
        {
            string name = Parameter && !string.IsNullOrEmpty(ParameterName) ? ParameterName : (string.IsNullOrWhiteSpace(DisplayName) ? "TerrainSlopeTexture2D" : DisplayName);

            if (string.IsNullOrEmpty(ImageFileName))
            {
                Name = name;
            }
            else
            {
                Name = name + " - " + Path.GetFileNameWithoutExtension(ImageFileName);
            }
        }

        /// <summary>
        /// Returns false, with the reason in m_Errors, when the base update, the texture, the
        /// Tiling input or the output masks fail. On success func holds the full sample-and-blend
        /// code.
        /// </summary>
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            if (base.UpdateMaterialFragmentNode(material, effect, shader, func) == false)
            {
                return false;
            }

            // Clears all output tags first, so a failed update exposes no variables left over from
            // an earlier build.
            m_OutputRGB.Tag = null;
            m_OutputR.Tag = null;
            m_OutputG.Tag = null;
            m_OutputB.Tag = null;
            m_OutputA.Tag = null;

            TextureResource texture = null;
            if (m_TextureGUID != string.Empty)
            {
                texture = ResourceManager.Instance.ResourceBank.GetResource(new Guid(m_TextureGUID)) as TextureResource;
            }

            // An empty or unresolved GUID is reported with the GUID text in the message.
            if (texture == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to get resource with id <" + m_TextureGUID.ToString() + "> from ResourceBank!"));
                return false;
            }

            ShaderVariable som_TilingVariable = null;

            // Tiling is optional. A connected source must have stored a Float or Float2 in its
            // output's Tag, and a Float scales both UV axes.
            if (m_Tiling.Connected == true)
            {
                som_TilingVariable = m_Tiling.Connections.ElementAt(0).From.Tag as ShaderVariable;
                if (som_TilingVariable == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Error getting ShaderVariable for Tiling-input"));
                    return false;
                }
                if (som_TilingVariable.Type != Types.Float && som_TilingVariable.Type != Types.Float2)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Tiling-input needs to be a Float or a Vector 2 value"));
                    return false;
                }
            }

            // When no output is connected, no parameters or code are added and the call succeeds.
            if (m_OutputRGB.Connected == true || m_OutputR.Connected == true || m_OutputG.Connected == true || m_OutputB.Connected == true || m_OutputA.Connected == true)
            {
                ShaderVariable samplerStateVariable;
                // Filtering and addressing come from the node's properties here, so a change to
                // either produces a different sampler name and parameter.
                string samplerName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride, TextureAddressMode);
                shader.AddGlobalVariable(Types.SamplerState, samplerName, out samplerStateVariable);

                MaterialSamplerStateParameter samplerStateParameter = new MaterialSamplerStateParameter(samplerName, GroupName, TextureFilterOverride, TextureAddressMode);
                effect.AddParameter(ref samplerStateParameter);

                // For example, Parameter true, ParameterName "Rock" and sampler name S give
                // "TerrainSlopeTexture2DParameter_Rock_S"; otherwise the GUID stands in place of
                // the name.
                string textureParameterName = "TerrainSlopeTexture2DParameter_";
                if (Parameter == true)
                {
                    textureParameterName += ParameterName;
                }
                else
                {
                    textureParameterName += m_TextureGUID;
                }
                if (samplerName.StartsWith("_") == false)
                {
                    textureParameterName += "_";
                }
                textureParameterName += samplerName;

                ShaderVariable texture2DVariable;
                shader.AddGlobalVariable(Types.Sampler2D, textureParameterName, out texture2DVariable);

                MaterialTexture2DParameter texture2DParameter = new MaterialTexture2DParameter((Parameter ? ParameterName : ""), texture2DVariable.VariableName, GroupName, m_TextureGUID, IgnoreTexelDensity);
                effect.AddParameter(ref texture2DParameter);

                ShaderVariable newRVariable = null;
                ShaderVariable newGVariable = null;
                ShaderVariable newBVariable = null;
                ShaderVariable newAVariable = null;
                ShaderVariable newRGBVariable = null;

                #region Sample texture

                func.AddCommentLine("TerrainSlopeTexture2DNode");

                // The position and normal come from the effect. They are passed into func as input
                // parameters, and func reads them through those parameters.
                ShaderVariable fragmentPosition = effect.AddPixelLocalPosition();
                ShaderVariable fragmentPositionMask = shader.MainFunction.Mask(fragmentPosition, Components.X, Components.Y, Components.Z, Components.None);
                ShaderVariable inputFragmentPositionMask = func.AddInputParameter(fragmentPositionMask);


                ShaderVariable normalized = effect.AddPixelLocalNormalNormalized();
                ShaderVariable inputNormalized = func.AddInputParameter(normalized);

                func.AddCommentLine("Calculate UV's");
                // signY = sign(-n.z) and signX = sign(n.x) are stored in variables because both
                // the UVs and the normal-map correction reuse them. A zero component gives a sign
                // of 0.
                ShaderVariable signY = func.Sign(func.Dot(inputNormalized, func.CreateFloat3(0,0,-1)));
                ShaderVariable signYDecVar = func.DeclareVariable(signY.Type);
                ShaderVariable signYVar = new ShaderVariable(signYDecVar.Type, signYDecVar.Code, null);
                func.AddCodeLine(func.Equalize(signYVar, signY).Code);

                ShaderVariable signX = func.Sign(func.Dot(inputNormalized, func.CreateFloat3(1, 0, 0)));
                ShaderVariable signXDecVar = func.DeclareVariable(signX.Type);
                ShaderVariable signXVar = new ShaderVariable(signXDecVar.Type, signXDecVar.Code, null);
                func.AddCodeLine(func.Equalize(signXVar, signX).Code);

                // Plane 1 projects position (x,y) and plane 2 projects (z,y). Each is then
                // multiplied by (sign, -1). For example, position (2,3,5) with normal (0,0,1)
                // gives signY = -1, so UV1 = (-2,-3), and signX = 0, so UV2 = (0,-3).
                ShaderVariable xz1 = func.Mask(inputFragmentPositionMask, Components.X, Components.Y, Components.None, Components.None);
                ShaderVariable xz2 = func.Mask(inputFragmentPositionMask, Components.Z, Components.Y, Components.None, Components.None);

                xz1 = func.Multiply(xz1, func.CreateVec2FromScalarAndScalar(signYDecVar, func.CreateFloat(-1.0f)));

                xz2 = func.Multiply(xz2, func.CreateVec2FromScalarAndScalar(signXDecVar, func.CreateFloat(-1.0f)));

                // With a Tiling of 4, UV1 = (-2,-3) becomes (-8,-12).
                if (som_TilingVariable != null)
                {
                    xz1 = func.Multiply(xz1, som_TilingVariable);
                    xz2 = func.Multiply(xz2, som_TilingVariable);
                }

                func.AddCommentLine("Calculate 2 samples: one for forward- or backward-facing pixels and one for right- or left-facing pixels");
                ShaderVariable samplerFunction1;
                ShaderVariable samplerFunction2;
                // The vertex shader samples at LOD 0 because it has no screen-space derivatives
                // for automatic mip selection; the other stages sample normally.
                if (shader == effect.VertexShader)
                {
                    samplerFunction1 = func.Sample2DTextureLOD(texture2DVariable.VariableName, samplerStateVariable, xz1, func.CreateFloat(0));
                    samplerFunction2 = func.Sample2DTextureLOD(texture2DVariable.VariableName, samplerStateVariable, xz2, func.CreateFloat(0));
                }
                else
                {
                    samplerFunction1 = func.Sample2DTexture(texture2DVariable.VariableName, samplerStateVariable, xz1);
                    samplerFunction2 = func.Sample2DTexture(texture2DVariable.VariableName, samplerStateVariable, xz2);
                }
                // Each sample is assigned to a declared variable so the later masks and blends can
                // read it by name.
                ShaderVariable sampled1Variable = func.DeclareVariable(samplerFunction1.Type);
                ShaderVariable sampled2Variable = func.DeclareVariable(samplerFunction2.Type);

                ShaderVariable sampled1TempVariable = new ShaderVariable(sampled1Variable.Type, sampled1Variable.Code, null);
                ShaderVariable sampled2TempVariable = new ShaderVariable(sampled2Variable.Type, sampled2Variable.Code, null);

                func.AddCodeLine(func.Equalize(sampled1TempVariable, samplerFunction1).Code);
                func.AddCodeLine(func.Equalize(sampled2TempVariable, samplerFunction2).Code);

                // For normal maps, after ConvertNormalMap the plane-1 sample has x and z
                // multiplied by signY. The plane-2 sample has x and z swapped, then x multiplied
                // by -signX and z by signX, so the normals follow each plane's projection.
                if (TextureCompression == TextureCompression.NormalMap)
                {
                    Texture2DNode.ConvertNormalMap(sampled1Variable, func);
                    Texture2DNode.ConvertNormalMap(sampled2Variable, func);

                    func.AddCommentLine("Normalmap is rotated: Correct normals");
                    ShaderVariable sampled1XYZ = func.Mask(sampled1Variable, Components.X, Components.Z, Components.None, Components.None);
                    func.AddCodeLine(func.Equalize(sampled1XYZ, func.Multiply(signYDecVar, sampled1XYZ)).Code);

                    ShaderVariable sampled2XY = func.Mask(sampled2Variable, Components.X, Components.Z, Components.None, Components.None);
                    ShaderVariable sampled2YX = func.Mask(sampled2Variable, Components.Z, Components.X, Components.None, Components.None);
                    func.AddCodeLine(func.Equalize(sampled2XY, sampled2YX).Code);

                    ShaderVariable sampled2X = func.Mask(sampled2Variable, Components.X, Components.None, Components.None, Components.None);
                    func.AddCodeLine(func.Equalize(sampled2X, func.Multiply(func.Negate(signXDecVar), sampled2X)).Code);
                    ShaderVariable sampled2Z = func.Mask(sampled2Variable, Components.Z, Components.None, Components.None, Components.None);
                    func.AddCodeLine(func.Equalize(sampled2Z, func.Multiply(signXDecVar, sampled2Z)).Code);
                }

                func.AddCommentLine("Calculate blend amount");
                ShaderVariable normalX = func.Mask(inputNormalized, Components.X, Components.None, Components.None, Components.None);
                ShaderVariable normalZ = func.Mask(inputNormalized, Components.Z, Components.None, Components.None, Components.None);

                // t = saturate((|n.z| - |n.x|) * 5 + 0.5). For example, a normal (0,0,1) gives
                // 5.5, clamped to 1 (plane 1 only). A normal (1,0,0) gives -4.5, clamped to 0
                // (plane 2 only). Equal components give 0.5. The blend happens where |n.z| - |n.x|
                // lies between -0.1 and 0.1.
                ShaderVariable t = func.Subtract(func.Abs(normalZ), func.Abs(normalX));
                t = func.Multiply(t, func.CreateFloat(10.0f));
                t = func.Add(func.Multiply(t, func.CreateFloat(0.5f)), func.CreateFloat(0.5f));
                t = func.Saturate(t);

                ShaderVariable tDeclare = func.DeclareVariable(t.Type);
                ShaderVariable tVariable = new ShaderVariable(tDeclare.Type, tDeclare.Code, null);
                func.AddCodeLine(func.Equalize(tVariable, t).Code);

                ShaderVariable temp1 = null;
                ShaderVariable temp2 = null;

                func.AddCommentLine("Blend the two samples");
                if (m_OutputRGB.Connected == true)
                {
                    // A luminance texture on GLSL repeats its red channel into RGB for both
                    // samples.
                    if (IsLuminance == true && material.IsGLSL == true)
                    {
                        temp1 = func.Mask(sampled1Variable, Components.X, Components.X, Components.X, Components.None);
                        temp2 = func.Mask(sampled2Variable, Components.X, Components.X, Components.X, Components.None);
                    }
                    else
                    {
                        temp1 = func.Mask(sampled1Variable, Components.X, Components.Y, Components.Z, Components.None);
                        temp2 = func.Mask(sampled2Variable, Components.X, Components.Y, Components.Z, Components.None);
                    }

                    newRGBVariable = func.DeclareVariable(temp1.Type);
                    ShaderVariable newRGBTemp = new ShaderVariable(newRGBVariable.Type, newRGBVariable.Code, null);

                    // Lerp(sample2, sample1, t) gives plane 1 when t is 1 and plane 2 when t is 0,
                    // matching the blend factor above.
                    func.AddCodeLine(func.Equalize(newRGBTemp, func.Lerp(temp2, temp1, tDeclare)).Code);
                }
                if (m_OutputR.Connected == true)
                {
                    temp1 = func.Mask(sampled1Variable, Components.X, Components.None, Components.None, Components.None);
                    temp2 = func.Mask(sampled2Variable, Components.X, Components.None, Components.None, Components.None);
                    newRVariable = func.DeclareVariable(temp1.Type);
                    ShaderVariable newRTemp = new ShaderVariable(newRVariable.Type, newRVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newRTemp, func.Lerp(temp2, temp1, tDeclare)).Code);
                }
                if (m_OutputG.Connected == true)
                {
                    temp1 = func.Mask(sampled1Variable, Components.Y, Components.None, Components.None, Components.None);
                    temp2 = func.Mask(sampled2Variable, Components.Y, Components.None, Components.None, Components.None);

                    newGVariable = func.DeclareVariable(temp1.Type);
                    ShaderVariable newGTemp = new ShaderVariable(newGVariable.Type, newGVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newGTemp, func.Lerp(temp2, temp1, tDeclare)).Code);
                }
                if (m_OutputB.Connected == true)
                {
                    temp1 = func.Mask(sampled1Variable, Components.Z, Components.None, Components.None, Components.None);
                    temp2 = func.Mask(sampled2Variable, Components.Z, Components.None, Components.None, Components.None);

                    newBVariable = func.DeclareVariable(temp1.Type);
                    ShaderVariable newBTemp = new ShaderVariable(newBVariable.Type, newBVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newBTemp, func.Lerp(temp2, temp1, tDeclare)).Code);
                }
                if (m_OutputA.Connected == true)
                {
                    temp1 = func.Mask(sampled1Variable, Components.W, Components.None, Components.None, Components.None);
                    temp2 = func.Mask(sampled2Variable, Components.W, Components.None, Components.None, Components.None);

                    newAVariable = func.DeclareVariable(temp1.Type);
                    ShaderVariable newATemp = new ShaderVariable(newAVariable.Type, newAVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newATemp, func.Lerp(temp2, temp1, tDeclare)).Code);
                }
                // The masks are set only by an output branch that ran; without them no output
                // value could be built, so this is reported as an error.
                if (temp1 == null || temp2 == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Could not calculate component for output."));
                    return false;
                }

                
                func.AddCommentLine("~TerrainSlopeTexture2DNode");
                #endregion

                // Tags are published only after all the code has been emitted, and unconnected
                // outputs keep null.
                m_OutputRGB.Tag = newRGBVariable;
                m_OutputR.Tag = newRVariable;
                m_OutputG.Tag = newGVariable;
                m_OutputB.Tag = newBVariable;
                m_OutputA.Tag = newAVariable;
            }

            return true;
        }
    }
}
