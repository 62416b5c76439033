/*
 * Generates shader code for a material-graph node that turns a scalar or colour input into a
 * coordinate and uses it to read a colour ramp texture. The TextureGUID setter resolves the GUID
 * in the resource bank and updates the image fields and the display name. Once the node is
 * initialized, it also picks the compression from the file name. The constructor and
 * deserialization both go through InitializeValueTypes (defaults) and then
 * InitializeReferenceTypes (connectors), and the latter sets m_bInitialized last.
 * UpdateMaterialFragmentNode runs the base update, validates the texture and the input, and writes
 * sampling code into func. It publishes its results as ShaderVariables in the output connectors'
 * Tag values, where consuming nodes read them.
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
    /// The connectors are data members, so saved graphs keep their links. m_TextureGUID is not a
    /// data member; it is restored through the serialized TextureGUID property, so loading a node
    /// runs the full setter.
    /// </summary>
    [DataContractAttribute]
    public class ColorRampTextureNode : MaterialFragmentParameterNode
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
        private NodeConnector m_InputColor;
        /// <summary>
        /// This is false on a node being deserialized until OnDeserialized runs, because the
        /// serializer does not call the constructor. That stops the TextureGUID setter from
        /// overwriting the saved TextureCompression and IsLuminance. The constructor sets it to
        /// true before any editor change.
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
                // A null or empty value stores an empty GUID, and because textureValid stays
                // false, the image fields are cleared below.
                if (value != string.Empty && value != null)
                {
                    Guid resourceId;
                    // An unparsable string is reported to the error service, and the setter
                    // returns without touching the GUID, the image or the name.
                    try
                    {
                        resourceId = new Guid(value);
                    }
                    catch (Exception ex)
                    {
                        ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg(ex.ToString());
                        return;
                    }

                    // A GUID that parses but is not found, or is not a TextureResource, is still
                    // stored below, but textureValid stays false, so the image fields are cleared.
                    TextureResource resource = ResourceManager.Instance.ResourceBank.GetResource(resourceId) as TextureResource;

                    if (resource != null)
                    {
                        // Cube maps are rejected before anything is stored, so the previous GUID,
                        // image and name stay as they were.
                        if (resource.IsCube == true)
                        {
                            // Cube map textures are not supported as input
                            return;
                        }

                        textureValid = true;

                        string resName = Path.GetFileNameWithoutExtension(resource.SourceFile);

                        // This runs only after initialization. For example, a source file
                        // "rock_NM.dds" gives "rock_NM", which contains "_NM", so the compression
                        // becomes NormalMap. Any other name resets it to Default, and IsLuminance
                        // is cleared in both cases.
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

                        // Disposes the cached image so it is rebuilt from the new ImageFileName.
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

                // Every path that gets this far refreshes the name, because the name includes the
                // image file name.
                RefreshName();
            }
        }
        [Description("The texture format.")]
        [DataMemberAttribute]
        public TextureCompression TextureCompression { get; set; }
        /// <summary>
        /// When true on a GLSL material, the RGB output repeats the sampled red channel three
        /// times.
        /// </summary>
        [Description("Whether the texture is a luminance texture or not.")]
        [DataMemberAttribute]
        public bool IsLuminance { get; set; }

        /// <summary>
        /// Calls the same two initializers, in the same order, that deserialization triggers, so a
        /// new node and a loaded node end up with the same defaults and connectors.
        /// </summary>
        public ColorRampTextureNode() : base("ColorRamp")
        {
            InitializeValueTypes(new StreamingContext());
            InitializeReferenceTypes(new StreamingContext());
        }

        /// <summary>
        /// Runs before the saved members are read, so any member missing from older saved data
        /// keeps the default set here.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            // Deserialization of an older version of a node might not have all the value types
            // serialized that this newer version of the node expects, so make sure all value
            // types get default values
            m_TextureGUID = string.Empty;
            TextureCompression = TextureCompression.Default;
            IsLuminance = false;

            // Assigning the default value in the member decl. doesn't work
            // when using OnDeserializing
            GroupName = "";
        }

        /// <summary>
        /// Runs after the members are read, and creates only the connectors the saved data lacked,
        /// so loaded connectors keep their links.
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
            if (m_InputColor == null)
            {
                m_InputColor = new NodeConnector("Input", ConnectorType.Input);
                m_InputColor.Tag = null;
                AddConnector(m_InputColor);
            }

            OriginalName = "ColorRamp";

            // Set last, so the file-name heuristic in the TextureGUID setter applies only to
            // changes made after construction or loading.
            m_bInitialized = true;
        }

        /// <summary>
        /// The base name is the ParameterName when Parameter is set and the name is non-empty,
        /// otherwise the DisplayName, otherwise "ColorRamp". For example, ParameterName "Tint" with
        /// ImageFileName "tex/ramp.png" gives "Tint - ramp".
        /// </summary>
        protected override void RefreshName()
        {
            string name = Parameter && !string.IsNullOrEmpty(ParameterName) ? ParameterName : (string.IsNullOrWhiteSpace(DisplayName) ? "ColorRamp" : DisplayName);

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
        /// Returns false, with the reason in m_Errors, when the base update, the texture lookup or
        /// the input check fails. On success it appends the code to func and registers the sampler
        /// and texture parameters on the effect.
        /// </summary>
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            if (base.UpdateMaterialFragmentNode(material, effect, shader, func) == false)
            {
                return false;
            }

            // Clears all output tags first, so a failed update leaves no stale variables from an
            // earlier build for downstream nodes to read.
            m_OutputRGB.Tag = null;
            m_OutputR.Tag = null;
            m_OutputG.Tag = null;
            m_OutputB.Tag = null;
            m_OutputA.Tag = null;

            TextureResource texture = null;
            // An empty GUID leaves texture null, which is reported as an error just below.
            if (!string.IsNullOrEmpty(TextureGUID))
            {
                texture = ResourceManager.Instance.ResourceBank.GetResource(new Guid(TextureGUID)) as TextureResource;
            }

            if (texture == null)
            {
                m_Errors.Add(new MaterialFragmentNodeError(this, "Failed to get resource with id <" + TextureGUID.ToString() + "> from ResourceBank!"));
                return false;
            }

            // Get connected input
            ShaderVariable som_InputVariable = null;

            // Reads the variable that the first connected source stored in its output connector's
            // Tag. That source must therefore have been updated before this node.
            if (m_InputColor.Connected == true)
            {
                som_InputVariable = m_InputColor.Connections.ElementAt(0).From.Tag as ShaderVariable;
                if (som_InputVariable == null)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Error getting ShaderVariable for input color"));
                    return false;
                }
                if (som_InputVariable.Type != Types.Float && som_InputVariable.Type != Types.Float3)
                {
                    m_Errors.Add(new MaterialFragmentNodeError(this, "Input color needs to be a Float or a Vector 3 value"));
                    return false;
                }
            }
            else
            {
                // With no input the coordinate is float3(0,0,0). Its luminance is 0, so the lookup
                // reads the ramp's left edge.
                som_InputVariable = func.CreateFloat3(0,0,0);
            }

            // When no output is connected, no sampler, parameter or code is added and the call
            // still succeeds.
            if (m_OutputRGB.Connected == true || m_OutputR.Connected == true || m_OutputG.Connected == true || m_OutputB.Connected == true || m_OutputA.Connected == true)
            {
                ShaderVariable samplerStateVariable;
                // Filtering and addressing are fixed to Default and Clamp, so coordinates below 0
                // or above 1 read the ramp's end texels instead of wrapping.
                string samplerName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Default, TextureAddressMode.Clamp);
                shader.AddGlobalVariable(Types.SamplerState, samplerName, out samplerStateVariable);

                MaterialSamplerStateParameter samplerStateParameter = new MaterialSamplerStateParameter(samplerName, GroupName, TextureFilterOverride.Default, TextureAddressMode.Clamp);
                effect.AddParameter(ref samplerStateParameter);

                // For example, Parameter false, GUID g and sampler name S give
                // "Texture2DParameter_g_S". The underscore is added only when the sampler name
                // lacks one.
                string textureParameterName = "Texture2DParameter_";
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

                // A non-parameter node passes an empty name. The last argument, which the terrain
                // node fills from IgnoreTexelDensity, is always true here.
                MaterialTexture2DParameter texture2DParameter = new MaterialTexture2DParameter((Parameter ? ParameterName : ""), texture2DVariable.VariableName, GroupName, m_TextureGUID, true);
                effect.AddParameter(ref texture2DParameter);

                ShaderVariable newRVariable = null;
                ShaderVariable newGVariable = null;
                ShaderVariable newBVariable = null;
                ShaderVariable newAVariable = null;
                ShaderVariable newRGBVariable = null;

                ShaderVariable vector;
                // A Float3 input is reduced to its Rec. 709 luminance. For example, (1,0,0) gives
                // 0.2126, and (1,1,1) gives 0.2126+0.7152+0.0722 = 1.
                if (som_InputVariable.Type == Types.Float3)
                {
                    vector = func.Dot(som_InputVariable, func.CreateFloat3(.2126f, .7152f, .0722f));
                }
                else
                {
                    vector = som_InputVariable;
                }

                // Builds float2(luminance, 0), so the ramp is read along U on its first row.
                ShaderVariable xy = func.Combine(vector, func.CreateFloat(0.0f), null, null);
                
                ShaderVariable samplerFunction;

                // Samples with an explicit LOD of 0, so the lookup always reads the top mip level.
                samplerFunction = func.Sample2DTextureLOD(texture2DVariable.VariableName, samplerStateVariable, xy, func.CreateFloat(0));

                // Declares the result variable, then assigns the sample to it through a second
                // ShaderVariable that has the same type and code.
                ShaderVariable sampledVariable = func.DeclareVariable(samplerFunction.Type);
                ShaderVariable sampledTempVariable = new ShaderVariable(sampledVariable.Type, sampledVariable.Code, null);


                func.AddCodeLine(func.Equalize(sampledTempVariable, samplerFunction).Code);

                // Each channel output gets its own declared variable only when it is connected, so
                // its Tag stays null otherwise.
                if (m_OutputRGB.Connected == true)
                {
                    ShaderVariable temp = null;

                    if (IsLuminance == true && material.IsGLSL == true)
                    {
                        temp = func.Mask(sampledVariable, Components.X, Components.X, Components.X, Components.None);
                    }
                    else
                    {
                        temp = func.Mask(sampledVariable, Components.X, Components.Y, Components.Z, Components.None);
                    }

                    newRGBVariable = func.DeclareVariable(temp.Type);
                    ShaderVariable newRGBTemp = new ShaderVariable(newRGBVariable.Type, newRGBVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newRGBTemp, temp).Code);
                }
                if (m_OutputR.Connected == true)
                {
                    ShaderVariable temp = func.Mask(sampledVariable, Components.X, Components.None, Components.None, Components.None);
                    newRVariable = func.DeclareVariable(temp.Type);
                    ShaderVariable newRTemp = new ShaderVariable(newRVariable.Type, newRVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newRTemp, temp).Code);
                }
                if (m_OutputG.Connected == true)
                {
                    ShaderVariable temp = func.Mask(sampledVariable, Components.Y, Components.None, Components.None, Components.None);
                    newGVariable = func.DeclareVariable(temp.Type);
                    ShaderVariable newGTemp = new ShaderVariable(newGVariable.Type, newGVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newGTemp, temp).Code);
                }
                if (m_OutputB.Connected == true)
                {
                    ShaderVariable temp = func.Mask(sampledVariable, Components.Z, Components.None, Components.None, Components.None);
                    newBVariable = func.DeclareVariable(temp.Type);
                    ShaderVariable newBTemp = new ShaderVariable(newBVariable.Type, newBVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newBTemp, temp).Code);
                }
                if (m_OutputA.Connected == true)
                {
                    ShaderVariable temp = func.Mask(sampledVariable, Components.W, Components.None, Components.None, Components.None);
                    newAVariable = func.DeclareVariable(temp.Type);
                    ShaderVariable newATemp = new ShaderVariable(newAVariable.Type, newAVariable.Code, null);

                    func.AddCodeLine(func.Equalize(newATemp, temp).Code);
                }
                // Tags are published only after all the code has been emitted; downstream nodes
                // use them as their inputs.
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
