/*
 * Defines the output node of a material graph: ten input connectors for PBR inputs, plus
 * render-state properties edited in a property grid. It also holds the code that turns the wired
 * graph into vertex and pixel shader code. UpdateMaterialFragmentNode dispatches on the effect's
 * shader usage to a forward, deferred, shadow or depth generator. Each generator reads an input
 * through CalculateMaterialValue, which generates the upstream subgraph depth-first into its own
 * shader function. The BlendMode and ShadingModel setters rerun UpdateMaterialNodeConnectors, and
 * the resulting Enabled flags decide which inputs the generators read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NodeGraph;
using System.Drawing.Imaging;
using System.Drawing;
using BelraLor;
using EditorFramework;
using AlnoTix;
using System.Windows.Forms;
using System.ComponentModel;

namespace MaterialGenerator
{
    /// <summary>
    /// Only DataMember members are serialized. The connector fields are among them, so a loaded
    /// graph reuses the saved connector objects, and InitializeReferenceTypes creates only the ones
    /// still null afterwards.
    /// </summary>
    [DataContract]
    public class MaterialNode : MaterialFragmentNode
    {
        /// <summary>
        /// Each connector's Tag holds a ShaderVariable. CalculateMaterialValue uses that variable's
        /// type and name to declare the input's result, for example a float3 named matBaseColor for
        /// this one.
        /// </summary>
        [DataMember]
        NodeConnector m_MatBaseColorConnector = null;
        [DataMember]
        NodeConnector m_MatMetalMaskConnector = null;
        [DataMember]
        NodeConnector m_MatReflectanceConnector = null;
        [DataMember]
        NodeConnector m_MatRoughnessConnector = null;
        [DataMember]
        NodeConnector m_MatEmissiveColorConnector = null;
        /// <summary>
        /// Opacity is enabled only for AlphaTest, AlphaBlend and AlphaSeparate. With any other
        /// blend mode the forward path never evaluates it, even when it is wired.
        /// </summary>
        [DataMember]
        NodeConnector m_MatOpacityConnector = null;
        [DataMember]
        NodeConnector m_MatNormalConnector = null;
        /// <summary>
        /// A Float2 offset that the forward path adds to the screen UV before it samples scene
        /// depth and color. It is enabled for AlphaBlend, AlphaSeparate and Additive.
        /// </summary>
        [DataMember]
        NodeConnector m_MatRefractionConnector = null;
        /// <summary>
        /// Every generator evaluates this input in the vertex shader, not the pixel shader. It is
        /// always enabled whatever the blend mode or shading model.
        /// </summary>
        [DataMember]
        NodeConnector m_MatWorldPositionOffsetConnector = null;
        /// <summary>
        /// Enabled only for the Anisotropic shading model. A non-null anisotropy value is what
        /// selects the _Aniso lighting calls in the forward path.
        /// </summary>
        [DataMember]
        NodeConnector m_MatAnisotropyConnector = null;

        //Some simple BRDF Defaults need to be saved somewhere for later use. 
        const float s_Default_BaseColor = 0.0f;
        /// <summary>
        /// These defaults apply only when an input is unconnected, or, in the deferred path, also
        /// when it is disabled. Base color 0 expands to a float3 of (0, 0, 0).
        /// </summary>
        const float s_Default_MetalMask = 0.0f;
        const float s_Default_Reflectance = 0.5f;
        const float s_Default_Roughness = 0.5f;
        const float s_Default_Anisotropy = 0.0f;

       

        /*** DEFAULTS ***/
        [Description("The BlendMode the material will use.")]
        [DisplayName("Blend Mode")]
        [Category("Transparency")]
        [DataMember]
        public BlendMode BlendMode
        {
            get
            {
                return m_BlendMode;
            }
            set
            {
                m_BlendMode = value;
                // Recomputes the connectors' Enabled flags. Changing the blend mode after wiring
                // therefore changes which connected inputs the generators read, without touching
                // the connections themselves.
                UpdateMaterialNodeConnectors();
            }
        }
        /// <summary>
        /// Backing field; the constructor and deserialization write it through the property, so the
        /// connector update runs each time.
        /// </summary>
        BlendMode m_BlendMode;

        [Description("If BlendMode is set to AlphaBlend or Additive, setting PostRefractionAlpha to true will make sure the object is rendered after refractive objects are rendered.")]
        [DisplayName("Post Refraction Alpha")]
        [Category("Transparency")]
        [DataMember]
        public bool PostRefractionAlpha { get; set; }

        [Description("If refracting, setting PreAlphaRefraction to true will make sure the object is rendered before alpha objects are rendered.")]
        [DisplayName("Pre Alpha Reflection")]
        [Category("Transparency")]
        [DataMember]
        public bool PreAlphaRefraction { get; set; }

        [Description("The Clip Value that will be used when BlendMode is set to \"AlphaTest\".\nEvery pixel with an opacity value below the Clip Value will be discarded.")]
        [DisplayName("Alpha Test Clip Value")]
        [Category("Transparency")]
        [DataMember]
        public float AlphaTestClipValue
        {
            get
            {
                return m_AlphaTestClipValue;
            }
            set
            {
                // Clamps to the range [0, 1]: 1.3 is stored as 1 and -0.2 as 0. The generators
                // clip a pixel when opacity minus this value is negative, so 1 discards everything
                // below full opacity.
                m_AlphaTestClipValue = Math.Min(Math.Max(0, value), 1);
            }
        }
        float m_AlphaTestClipValue;

        [Description("Sets the rendering to two sided.")]
        [DisplayName("Two Sided")]
        [Category("Rasterizer")]
        [DataMember]
        public bool TwoSided { get; set; }

        [Description("Flips the normal direction of back-facing triangles.")]
        [DisplayName("Flip BackFace Normals")]
        [Category("Rasterizer")]
        [DataMember]
        public bool FlipBackFaceNormals { get; set; }

        [Description("Sets the rendering to wireframe.")]
        [Category("Rasterizer")]
        [DataMember]
        public bool Wireframe { get; set; }

        [Description("Enable depth-slope polygon offset.")]
        [DisplayName("Polygon Offset")]
        [Category("Rasterizer")]
        [DataMember]
        public bool PolygonOffset { get; set; }

        [Description("Sets depth function.")]
        [DisplayName("Depth Function")]
        [Category("Depth")]
        [DataMember]
        [ReadOnly(true)]
        public DepthFunction DepthFunction
        {
            get
            {
                // While ForceToFarPlane is set, LessOrEqual is reported whatever is stored. The
                // stored value is kept and comes back once the flag is cleared. The forward path
                // reads this getter when it decides on SSAO and shadows.
                if (ForceToFarPlane)
                    return DepthFunction.LessOrEqual;

                return m_DepthFunction;
            }
            set
            {
                m_DepthFunction = value;
            }
        }
        DepthFunction m_DepthFunction;


        [Description("Sets depth test on or off.")]
        [DisplayName("Depth Test")]
        [Category("Depth")]
        [DataMember]
        [ReadOnly(true)]
        public bool DepthTest
        {
            get
            {
                // ForceToFarPlane forces the depth test on; otherwise the stored value is
                // returned.
                if (ForceToFarPlane)
                    return true;

                return m_DepthTest;
            }
            set
            {
                m_DepthTest = value;
            }
        }
        bool m_DepthTest;


        [Description("Sets depth write on or off.")]
        [DisplayName("Depth Write")]
        [Category("Depth")]
        [DataMember]
        [ReadOnly(true)]
        public bool DepthWrite
        {
            get
            {
                // Either ForceToFarPlane or EarlyDepthStencil turns depth writes off in the
                // reported value. The stored m_DepthWrite is untouched, so clearing both flags
                // restores it.
                if (ForceToFarPlane || EarlyDepthStencil)
                    return false;
                return m_DepthWrite;
            }
            set
            {
                m_DepthWrite = value;
            }
        }
        bool m_DepthWrite;

        [Description("Forces the object to be drawn on the far plane.")]
        [DisplayName("Force To Far Plane")]
        [Category("Depth")]
        [DataMember]
        [RefreshProperties(RefreshProperties.All)]
        public bool ForceToFarPlane
        {
            get
            {
                return m_ForceToFarPlane;
            }
            set
            {
                // Needed to hard-enforce property changes right now.
                m_ForceToFarPlane = value;
                // TypeDescriptor supplies the attribute objects for the type rather than for this
                // instance, so the change reaches every MaterialNode shown in the grid. The
                // ReadOnly(true) declared on the three depth properties is only the starting
                // state: construction and deserialization set this property to false, which makes
                // them editable.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)TypeDescriptor.GetProperties(GetType())["DepthTest"].Attributes[typeof(ReadOnlyAttribute)];

                // The attribute's private isReadOnly field (Mono: the IsReadOnly backing field) is
                // written through reflection because ReadOnlyAttribute exposes no setter. RefreshProperties.All on this property
                // makes the grid re-read it.
                (attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                   .SetValue(attribute, m_ForceToFarPlane);
            
                // The same reflective write follows for DepthWrite and then for DepthFunction, so
                // all three depth properties become read-only while the flag is true.
                attribute = (ReadOnlyAttribute)TypeDescriptor.GetProperties(GetType())["DepthWrite"].Attributes[typeof(ReadOnlyAttribute)];

                (attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                   .SetValue(attribute, m_ForceToFarPlane);

                // DepthFunction is the last of the three. With RefreshProperties.All the grid
                // re-reads the attributes and shows the forced values from the getters.
                attribute = (ReadOnlyAttribute)TypeDescriptor.GetProperties(GetType())["DepthFunction"].Attributes[typeof(ReadOnlyAttribute)];

                (attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                   .SetValue(attribute, m_ForceToFarPlane);



            }
        }
        bool m_ForceToFarPlane;

        [Description("Forces the depth/stencil tests to take place before the pixel shader.")]
        [DisplayName("Force Early Depth Stencil")]
        [Category("Depth")]
        [DataMember]
        [RefreshProperties(RefreshProperties.All)]
        public bool EarlyDepthStencil
        {
            get
            {
                return m_EarlyDepthStencil;
            }
            set
            {
                // Needed to hard-enforce property changes right now.
                m_EarlyDepthStencil = value;

                // Only DepthWrite's ReadOnly attribute follows this flag, matching the DepthWrite
                // getter, which is the only one that reads EarlyDepthStencil.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)TypeDescriptor.GetProperties(GetType())["DepthWrite"].Attributes[typeof(ReadOnlyAttribute)];
          

                (attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                   .SetValue(attribute, m_EarlyDepthStencil);
            }
        }
        bool m_EarlyDepthStencil;

        /// <summary>
        /// Read only by the forward generator. With Additive blending the color is multiplied by
        /// the height and distance fog factors; with other modes it is blended toward the fog
        /// colors.
        /// </summary>
        [Description("Sets fog on or off. (Can only be turned off when BlendMode is AlphaBlend or Additive)")]
        [DisplayName("Fog")]
        [Category("Fog")]
        [DataMember]
        public bool EnableFog { get; set; }

        [Description("Sets the render pass.\nDefault: Automatically renders the object in the correct pass.\nEditor: Renders the object in the Editor pass.\nUI: Renders the object in the UI pass.")]
        [DisplayName("Render Pass")]
        [Category("Pass")]
        [DataMember]
        public EMaterialPassHint RenderPass { get; set; }

        /// <summary>
        /// Private and hidden from the grid. The generators choose decal clipping from Usage ==
        /// EUsage.Decal, not from this flag.
        /// </summary>
        [Browsable(false)]
        [Description("Set this material to be used for decals.\nWhen this is set, the material can only be used for decals.")]
        [DisplayName("Decal Material")]
        [Category("Usage")]
        [DataMember]
        bool IsDecalMaterial { get; set; }

        /// <summary>
        /// Decal makes every generator insert decal box clipping. DecalPainted is one of the two
        /// conditions under which the forward path samples SSAO and shadows.
        /// </summary>
        [Description("Sets the usage of the material.")]
        [Category("Usage")]
        [DataMember]
        public EUsage Usage { get; set; }

        [Description("Sets the Billboard Alignment.")]
        [DisplayName("Billboard Alignment")]
        [Category("Usage")]
        [DataMember]
        public EBillboardAlignment BillboardAlignment { get; set; }

        /// <summary>
        /// Unlit disables base color, reflectance, roughness, metal mask and normal, and the
        /// forward path then skips all lighting. Anisotropic enables the anisotropy input and, in
        /// deferred, the tangent data of the Custom G-buffer field. The deferred path also writes
        /// the value cast to uint.
        /// </summary>
        [Description("The shading model to use. Some material inputs are only used for certain shading models.")]
        [DisplayName("Shading Model")]
        [Category("Material")]
        [DataMember]
        public ShadingModel ShadingModel
        {
            get
            {
                return m_ShadingModel;
            }
            set
            {
                m_ShadingModel = value;
                UpdateMaterialNodeConnectors();
            }
        }
        ShadingModel m_ShadingModel;


        /// <summary>
        /// In forward, Luminance emissive is added before pre-exposure, and FX emissive is added
        /// after it, gated by a global flag. In deferred only a bool stating whether the mode is FX
        /// is stored.
        /// </summary>
        [Description("EmissiveMode changes the way EmissiveColor is used.\nIt can be set to Luminance (Units are cd/m^2) or FX (Units are \"artist\" units. The intensity stays the same, no matter the lighting environment).")]
        [DisplayName("Emissive Mode")]
        [Category("Material")]
        [DataMember]
        public EmissiveMode EmissiveMode { get; set; }

        [Browsable(false)]
        public bool EmissiveUsed
        {
            get
            {
                // True only when the connector exists and has a connection; its Enabled flag is
                // not checked, since UpdateMaterialNodeConnectors always enables emissive.
                return m_MatEmissiveColorConnector != null && m_MatEmissiveColorConnector.Connected;
            }
        }

        /// <summary>
        /// Stored and serialized with the node; defaults to MTYPE_Concrete in InitializeValueTypes.
        /// </summary>
        [Description("The material type is used to choose which sounds and particles should be played on contact.")]
        [DisplayName("Material Type")]
        [Category("Material")]
        [DataMember]
        public DortaLor.MMaterialType MaterialType { get; set; }

        [Description("The space to use for the normal generated in the Normal input slot of the material.")]
        [DisplayName("Normal Map Space")]
        [Category("Material")]
        [DataMember]
        public NormalMapSpace NormalMapSpace { get; set; }

        /// <summary>
        /// VertexLighting makes the forward generator fail with an error. PixelLighting adds
        /// clustered lighting on top of the directional light. DirectionalOnly, the default, keeps
        /// only the directional term.
        /// </summary>
        [Description("The lighting mode for the forward pipeline")]
        [DisplayName("Forward Lighting Mode")]
        [Category("Lighting")]
        [DataMember]
        public ForwardLightingMode ForwardLightingMode { get; set; }

        /// <summary>
        /// Runs the two serialization callbacks with an empty StreamingContext, so a new node and a
        /// deserialized one reach the same state. Value defaults must come first, because
        /// InitializeReferenceTypes ends by reading BlendMode and ShadingModel.
        /// </summary>
        public MaterialNode() :
            base("Material")
        {
            InitializeValueTypes(new System.Runtime.Serialization.StreamingContext());
            InitializeReferenceTypes(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Runs before DataContractSerializer fills the members, because that serializer does not
        /// call constructors. Any member present in the data overwrites the default set here. A
        /// member absent from the data keeps it.
        /// </summary>
        [OnDeserializing]
        private void InitializeValueTypes(StreamingContext context)
        {
            // The BlendMode and ShadingModel setters call UpdateMaterialNodeConnectors. During
            // deserialization the connector fields are still null here, and that method's null
            // checks turn those calls into no-ops.
            BlendMode = BlendMode.None;

            TwoSided = false;
            FlipBackFaceNormals = false;
            Wireframe = false;
            PolygonOffset = false;

            // Goes through the clamping setter; 0.5 is inside [0, 1] and is stored unchanged.
            AlphaTestClipValue = 0.5f;

            DepthFunction = DepthFunction.LessOrEqual;
            DepthTest = true;
            DepthWrite = true;
            // Besides storing false, this setter rewrites the ReadOnly attributes of DepthTest,
            // DepthWrite and DepthFunction to false, leaving them editable in the grid.
            ForceToFarPlane = false;
            EnableFog = true;

            RenderPass = EMaterialPassHint.Default;

            ShadingModel = ShadingModel.DefaultLit;
            EmissiveMode = EmissiveMode.FX;

            MaterialType = DortaLor.MMaterialType.MTYPE_Concrete;
            IsDecalMaterial = false;
            Usage = EUsage.Default;
            BillboardAlignment = EBillboardAlignment.None;

            PostRefractionAlpha = false;
            PreAlphaRefraction = false;
            NormalMapSpace = NormalMapSpace.TangentSpace;
            // EarlyDepthStencil is not set here, so it keeps the field default of false until the
            // data supplies a value.
            ForwardLightingMode = ForwardLightingMode.DirectionalOnly;
        }

        /// <summary>
        /// Runs after the members are read. Only connectors missing from the data are created, so
        /// saved connectors keep their connections. Each new one is registered with AddConnector in
        /// the order shown. The closing UpdateMaterialNodeConnectors applies Enabled flags from the
        /// now loaded BlendMode and ShadingModel.
        /// </summary>
        [OnDeserialized]
        private void InitializeReferenceTypes(StreamingContext context)
        {
            if (m_MatBaseColorConnector == null)
            {
                m_MatBaseColorConnector = new NodeConnector("Base Color", ConnectorType.Input);
                // CalculateMaterialValue declares a variable from this Tag, here a float3 named
                // matBaseColor. It names the generated function after the display name with its
                // spaces removed, here CalculateMatBaseColor.
                m_MatBaseColorConnector.Tag = new ShaderVariable(Types.Float3, "matBaseColor");
                AddConnector(m_MatBaseColorConnector);
            }
            
            if (m_MatMetalMaskConnector == null)
            {
                m_MatMetalMaskConnector = new NodeConnector("Metal Mask", ConnectorType.Input);
                m_MatMetalMaskConnector.Tag = new ShaderVariable(Types.Float, "matMetalMask");
                AddConnector(m_MatMetalMaskConnector);
            }

            if (m_MatReflectanceConnector == null)
            {
                m_MatReflectanceConnector = new NodeConnector("Reflectance", ConnectorType.Input);
                m_MatReflectanceConnector.Tag = new ShaderVariable(Types.Float, "matReflectance");
                AddConnector(m_MatReflectanceConnector);
            }

            if (m_MatRoughnessConnector == null)
            {
                m_MatRoughnessConnector = new NodeConnector("Roughness", ConnectorType.Input);
                m_MatRoughnessConnector.Tag = new ShaderVariable(Types.Float, "matRoughness");
                AddConnector(m_MatRoughnessConnector);
            }

            if (m_MatEmissiveColorConnector == null)
            {
                m_MatEmissiveColorConnector = new NodeConnector("Emissive Color", ConnectorType.Input);
                m_MatEmissiveColorConnector.Tag = new ShaderVariable(Types.Float3, "matEmissiveColor");
                AddConnector(m_MatEmissiveColorConnector);
            }

            if (m_MatOpacityConnector == null)
            {
                m_MatOpacityConnector = new NodeConnector("Opacity", ConnectorType.Input);
                m_MatOpacityConnector.Tag = new ShaderVariable(Types.Float, "matOpacity");
                AddConnector(m_MatOpacityConnector);
            }

            if (m_MatNormalConnector == null)
            {
                m_MatNormalConnector = new NodeConnector("Normal", ConnectorType.Input);
                m_MatNormalConnector.Tag = new ShaderVariable(Types.Float3, "matNormal");
                AddConnector(m_MatNormalConnector);
            }

            if (m_MatRefractionConnector == null)
            {
                m_MatRefractionConnector = new NodeConnector("Refraction", ConnectorType.Input);
                // A Float2 because the value is used as a UV offset; the forward path negates its
                // y before adding it to the screen UV.
                m_MatRefractionConnector.Tag = new ShaderVariable(Types.Float2, "matRefraction");
                AddConnector(m_MatRefractionConnector);
            }

            if (m_MatWorldPositionOffsetConnector == null)
            {
                m_MatWorldPositionOffsetConnector = new NodeConnector("World Position Offset", ConnectorType.Input);
                // A Float3 offset; the generators extend it to a float4 with w = 0 before adding
                // it to the vertex world position.
                m_MatWorldPositionOffsetConnector.Tag = new ShaderVariable(Types.Float3, "matWorldPositionOffset");
                AddConnector(m_MatWorldPositionOffsetConnector);
            }

            if (m_MatAnisotropyConnector == null)
            {
                m_MatAnisotropyConnector = new NodeConnector("Anisotropy", ConnectorType.Input);
                m_MatAnisotropyConnector.Tag = new ShaderVariable(Types.Float, "matAnisotropy");
                AddConnector(m_MatAnisotropyConnector);
            }

            // Sets each connector's Enabled flag from BlendMode and ShadingModel. The flags
            // assigned to connectors created just above are fixed here too, since AddConnector
            // alone does not set them.
            UpdateMaterialNodeConnectors();
        }


        /// <summary>
        /// Called for this node during code generation. It clears the errors of the previous run
        /// and then dispatches on ShaderUsage. The shader and func arguments are not passed on;
        /// each path works on the effect's own VMain and PMain and its vertex and pixel shaders.
        /// Any usage other than the four handled ones throws ShaderGenerateException.
        /// </summary>
        public override bool UpdateMaterialFragmentNode(Material material, Effect effect, Shader shader, ShaderFunction func)
        {
            m_Errors.Clear();

            if (effect.ShaderUsage == EShaderUsage.eShaderUsage_Forward)
            {
                return UpdateMaterialFragmentNodeForward(material, effect);
            }
            else if (effect.ShaderUsage == EShaderUsage.eShaderUsage_Deferred)
            {
                return UpdateMaterialFragmentNodeDeferred(material, effect);
            }
            else if (effect.ShaderUsage == EShaderUsage.eShaderUsage_Shadow)
            {
                return UpdateMaterialFragmentNodeShadow(material, effect);
            }
            else if (effect.ShaderUsage == EShaderUsage.eShaderUsage_Depth)
            {
                return UpdateMaterialFragmentNodeDepth(material, effect);
            }
            else
            {
                //Invalid shader usage type
                //Should never be possible to reach this
                throw new ShaderGenerateException("Failed to generate shaders for current shader usage (" + effect.ShaderUsage.ToString() + ")");
            }
        }


        /// <summary>
        /// Builds a full lit forward pixel shader, and the order of the emitted blocks matters.
        /// Vertex offset and far-plane projection come first, then decal clip, opacity and alpha
        /// test, and SSAO and shadow samples. Material inputs, image based lighting and direct and
        /// clustered lighting follow, then emissive, pre-exposure, fog and refraction. The clamped
        /// output color comes last. It returns false on a rejected lighting mode or when any input
        /// subgraph fails.
        /// </summary>
        private bool UpdateMaterialFragmentNodeForward(Material material, Effect effect)
        {
            if (ForwardLightingMode == ForwardLightingMode.VertexLighting)
            {
                // The error goes into m_Errors, which was cleared on entry, so callers see only
                // this run's error.
                m_Errors.Add(new MaterialFragmentNodeError(this, "Forward vertex lighting mode not supported anymore for PBR"));
                return false;
            }

            ShaderFunction v = effect.VMain;
            ShaderFunction p = effect.PMain;

            ShaderVariable matWorldPositionOffset;
            // Evaluated into the vertex shader. A null result with a true return means the
            // connector is unconnected, not that generation failed.
            if (!CalculateMaterialValue(out matWorldPositionOffset, m_MatWorldPositionOffsetConnector, material, effect, effect.VertexShader))
            { return false; }
            if (matWorldPositionOffset != null)
            {
                effect.IsUsingWorldPositionOffset = true;
                ShaderVariable worldPosition = effect.AddVertexWorldPosition();
                // The offset is widened to a float4 with w = 0, so only xyz of the position move:
                // (1, 2, 3, 1) plus offset (0, 0.5, 0) gives (1, 2.5, 3, 1).
                ShaderVariable newWorldPosition = v.Add(worldPosition, v.CreateVec4FromVec3AndScalar(matWorldPositionOffset, v.CreateFloat(0)));
                v.AddCodeLine(v.Equalize(worldPosition, newWorldPosition).Code);
                v.AddEmptyLine();
            }

            // Copying w into z makes z / w equal 1 after the perspective divide, which puts every
            // vertex on the far plane. For example z = 3, w = 7 becomes z = 7, and 7 / 7 = 1.
            if (ForceToFarPlane)
            {
                ShaderVariable projectedPosition = effect.AddVertexProjectedPosition();
                ShaderVariable depthRW = v.Mask(projectedPosition, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable depthW = v.Mask(projectedPosition, Components.W, Components.None, Components.None, Components.None);
                v.AddCodeLine(v.Equalize(depthRW, depthW).Code);
            }

            effect.AddPixelProjectedPosition();

            if (Usage == EUsage.Decal)
            {
                // Adds decal box clipping before any material input is read, so fragments outside
                // the decal are discarded early.
                InsertDecalCode(p, effect);
            }

            ShaderVariable opacity = null;
            // The && short-circuits, so a disabled opacity connector is never evaluated, and
            // opacity stays null for the fallbacks below.
            if (m_MatOpacityConnector.Enabled &&
                !CalculateMaterialValue(out opacity, m_MatOpacityConnector, material, effect, effect.PixelShader))
            { return false; }

            ShaderVariable opacityFade;
            // _OpacityFade is a float global, registered as a material scalar parameter created
            // with the value 1. At 1 every product with it below leaves the value unchanged.
            effect.PixelShader.AddGlobalVariable(Types.Float, "_OpacityFade", out opacityFade);
            MaterialScalarParameter opacityFadeParameter = new MaterialScalarParameter("_OpacityFade", opacityFade.VariableName, "", 1);
            effect.AddParameter(ref opacityFadeParameter);

            // Three cases. A wired opacity is scaled by the fade: 0.8 with fade 0.5 becomes 0.4.
            // With no opacity but a wired refraction input, a matOpacity variable is declared and
            // set to the fade alone. Otherwise the fade variable itself serves as opacity.
            if (opacity != null)
            {
                ShaderVariable opacityTimesOpacityFade = p.Multiply(opacity, opacityFade);
                p.AddCodeLine(p.Equalize(opacity, opacityTimesOpacityFade).Code);
                p.AddEmptyLine();
            }
            else if ((m_MatRefractionConnector.Enabled && m_MatRefractionConnector.Connected))
            {
                ShaderVariable opacityTag = m_MatOpacityConnector.Tag as ShaderVariable;
                opacity = p.DeclareVariable(opacityTag.Type, opacityTag.VariableName);
                p.AddCodeLine(opacity.Code);
                p.AddCodeLine(p.Equalize(opacity, opacityFade).Code);  //Opacity input is not used, but instead there is Refraction with a constant opacity
                p.AddEmptyLine();
            }
            else
            {
                opacity = opacityFade;
            }


            // The clip value is scaled by the fade as well, so fading keeps the same relative cut.
            // Opacity 0.8 at fade 0.5 gives 0.4 - 0.25 = 0.15 and the pixel is kept, as it is
            // unfaded at 0.8 - 0.5 = 0.3.
            if (opacity != null && BlendMode == BlendMode.AlphaTest)
            {
                effect.IsDiscardingPixels = true;
                ShaderVariable clipValue = p.CreateFloat(AlphaTestClipValue);
                ShaderVariable opacityMinusClipTimesOpacityFade = p.Subtract(opacity, p.Multiply(clipValue, opacityFade));
                p.AddCodeLine(p.Clip(opacityMinusClipTimesOpacityFade).Code);
                p.AddEmptyLine();
            }

            ShaderVariable ssaoSamplerVariable = null;
            ShaderVariable shadowSamplerVariable = null;
            ShaderVariable ssaoVariable = null;
            ShaderVariable shadowVariable = null;
            ShaderVariable shadowMaskVariable = null;
            ShaderVariable shadowApproximationVariable = null;
            ShaderVariable shadowSSAOVariablesEnabled = null;

            bool didAddSSAOAndShadows = false;

            // All the SSAO and shadow variables stay null unless this block runs.
            // didAddSSAOAndShadows records whether it did, so the lighting block later reads them
            // only when they exist.
            if (ShadingModel != ShadingModel.Unlit)
            {
                if (DepthFunction == DepthFunction.Equal || Usage == EUsage.DecalPainted)    //Only materials that render visible fragments apply SSAO and shadows.
                {
                    didAddSSAOAndShadows = true;

                    effect.PixelShader.AddGlobalVariable(Types.Sampler2D, "_SSAOSampler", out ssaoSamplerVariable);
                    effect.PixelShader.AddGlobalVariable(Types.Sampler2D, "_ShadowSampler", out shadowSamplerVariable);

                    ShaderVariable ssaoAndShadowsEnabled;
                    effect.PixelShader.AddGlobalVariable(Types.Float4, "_ShadowsAndSSAOParams", out ssaoAndShadowsEnabled);

                    // _ShadowsAndSSAOParams packs per-material scalars. x serves as a shadow mask,
                    // y as an approximation weight, and w as the amount of SSAO and shadow to
                    // apply in the lighting block.
                    shadowMaskVariable = p.Mask(ssaoAndShadowsEnabled, Components.X, Components.None, Components.None, Components.None);
                    shadowApproximationVariable = p.Mask(ssaoAndShadowsEnabled, Components.Y, Components.None, Components.None, Components.None);
                    ShaderVariable unused_EnableDynamicShadows = p.Mask(ssaoAndShadowsEnabled, Components.Z, Components.None, Components.None, Components.None);
                    shadowSSAOVariablesEnabled = p.Mask(ssaoAndShadowsEnabled, Components.W, Components.None, Components.None, Components.None);

                    // The sampler state name comes from Texture2DNode for point filtering with
                    // mirror addressing; the refraction block requests the same name again.
                    string samplerStateVariableName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                    ShaderVariable pointMirrorSamplerState;
                    effect.PixelShader.AddGlobalVariable(Types.SamplerState, samplerStateVariableName, out pointMirrorSamplerState);

                    ShaderVariable uv = effect.AddPixelUVPosition();

                    // Both screen textures are sampled at the pixel UV and only their first
                    // channel is kept. Each value is stored in a named local, ssao or shadow, so
                    // the lighting math uses one sample instead of repeating the texture read.
                    ShaderVariable sampledValue = p.Mask(p.Sample2DTexture(ssaoSamplerVariable.VariableName, pointMirrorSamplerState, uv), Components.X, Components.None, Components.None, Components.None);
                    ssaoVariable = p.DeclareVariable(sampledValue.Type, "ssao");
                    p.AddCodeLine(p.Equalize(new ShaderVariable(ssaoVariable.Type, ssaoVariable.Code), sampledValue).Code);

                    sampledValue = p.Mask(p.Sample2DTexture(shadowSamplerVariable.VariableName, pointMirrorSamplerState, uv), Components.X, Components.None, Components.None, Components.None);
                    shadowVariable = p.DeclareVariable(sampledValue.Type, "shadow");
                    p.AddCodeLine(p.Equalize(new ShaderVariable(shadowVariable.Type, shadowVariable.Code), sampledValue).Code);
                }
            }

            ShaderVariable emissiveColor = null;
            // Emissive is always enabled, so it is evaluated for every material; null here means
            // unconnected and skips both emissive blocks later.
            if (!CalculateMaterialValue(out emissiveColor, m_MatEmissiveColorConnector, material, effect, effect.PixelShader))
            { return false; }

            ShaderVariable matNBT = null;
            // matNBT stays null when the connector is disabled, which happens only for Unlit. That
            // is acceptable because every later use of it sits inside a ShadingModel != Unlit
            // block.
            if (m_MatNormalConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matNBT, m_MatNormalConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matNBT != null)
                {
                    ShaderVariable worldNBT = effect.AddPixelNBT();

                    // The wired normal is multiplied by the pixel's NBT matrix, normalized, and
                    // written back into the same variable. The later lighting calls therefore see
                    // a unit world-space normal.
                    ShaderVariable matWorldNormalMul = p.Normalize(p.MultiplyMatrix(matNBT, worldNBT));
                    p.AddCodeLine(p.Equalize(matNBT, matWorldNormalMul).Code);
                    p.AddEmptyLine();
                }
                else
                {
                    // With the normal unconnected, the interpolated world normal, already
                    // normalized, is used directly.
                    matNBT = effect.AddPixelWorldNormalNormalized();
                }
            }

            ShaderVariable matBaseColor = null;
            if (m_MatBaseColorConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matBaseColor, m_MatBaseColorConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matBaseColor == null)
                {
                    // A literal is enough here because base color is never assigned again in this
                    // path.
                    matBaseColor = p.CreateFloat3(s_Default_BaseColor, s_Default_BaseColor, s_Default_BaseColor);
                }
            }

            ShaderVariable matMetalMask = null;
            if (m_MatMetalMaskConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matMetalMask, m_MatMetalMaskConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matMetalMask == null)
                {
                    matMetalMask = p.CreateFloat(s_Default_MetalMask);
                }
            }

            ShaderVariable matReflectance = null;
            if (m_MatReflectanceConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matReflectance, m_MatReflectanceConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matReflectance == null)
                {
                    // Unlike base color, the default is declared as a named variable, because the
                    // remap just below assigns back into matReflectance and a literal could not be
                    // assigned to.
                    matReflectance = p.DeclareVariable(Types.Float, "matReflectance");
                    ShaderVariable matReflectanceStr = new ShaderVariable(matReflectance.Type, matReflectance.Code, matReflectance.Code);
                    p.AddCodeLine(p.Equalize(matReflectanceStr, p.CreateFloat(s_Default_Reflectance)).Code);
                }

                // Connected and default reflectance alike pass through the shader library's
                // RemapReflectance in place. The float3 handed to image based lighting is
                // therefore built from the remapped value.
                string remappedReflactanceStr = "RemapReflectance(" + matReflectance.VariableName + ")";
                ShaderVariable remappedReflactance = new ShaderVariable(Types.Float, remappedReflactanceStr, remappedReflactanceStr);
                p.AddCodeLine(p.Equalize(matReflectance, remappedReflactance).Code);
            }

            ShaderVariable matRoughness = null;
            if (m_MatRoughnessConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matRoughness, m_MatRoughnessConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matRoughness == null)
                {
                    // Declared as a variable for the same reason as reflectance: the clamp below
                    // writes back into it.
                    matRoughness = p.DeclareVariable(Types.Float, "matRoughness");
                    ShaderVariable matRoughnessStr = new ShaderVariable(matRoughness.Type, matRoughness.Code, matRoughness.Code);
                    p.AddCodeLine(p.Equalize(matRoughnessStr, p.CreateFloat(s_Default_Roughness)).Code);
                }

                // Roughness is raised to at least 0.09: 0.02 becomes 0.09, and 0.5 is unchanged.
                p.AddCodeLine(p.Equalize(matRoughness, p.Max(p.CreateFloat(0.09f), matRoughness)).Code);
            }

            ShaderVariable matAnisotropy = null;
            if (m_MatAnisotropyConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matAnisotropy, m_MatAnisotropyConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matAnisotropy == null)
                {
                    // Declared as a variable so the saturate below can write back into it.
                    matAnisotropy = p.DeclareVariable(Types.Float, "matAnisotropy");
                    ShaderVariable matAnisotropyStr = new ShaderVariable(matAnisotropy.Type, matAnisotropy.Code, matAnisotropy.Code);
                    p.AddCodeLine(p.Equalize(matAnisotropyStr, p.CreateFloat(s_Default_Anisotropy)).Code);
                }

                // Saturate clamps anisotropy to [0, 1]: 1.4 becomes 1 and -0.3 becomes 0.
                p.AddCodeLine(p.Equalize(matAnisotropy, p.Saturate(matAnisotropy)).Code);
            }


            // FinalColor is declared and zeroed here. Every later block adds to it or transforms
            // it, so this must come before any lighting or emissive code.
            ShaderVariable finalColor = p.DeclareVariable(Types.Float3, "FinalColor");
            ShaderVariable finalColorInit = p.Equalize(new ShaderVariable(finalColor.Type, finalColor.Code, finalColor.Code), p.CreateFloat3(0, 0, 0));
            p.AddCodeLine(finalColorInit.Code);
            p.AddEmptyLine();

            //IBL
            if (ShadingModel != ShadingModel.Unlit)
            {
                // The deferred, exposure and IBL library includes must be added before
                // EvaluateDistantIBL is called. That call fills iblDiffuse and iblSpecular as out
                // arguments, and both are then added to FinalColor.
                effect.PixelShader.AddDeferredInclude();
                effect.PixelShader.AddExposureInclude();
                effect.PixelShader.AddImageBasedLightingInclude();

                p.AddCommentLine("Calculate Image Based Lighting");
                ShaderVariable worldViewNormal = effect.AddPixelWorldViewNormalized();
                ShaderVariable iblDiffuse = p.DeclareVariable(Types.Float3, "iblDiffuse");
                ShaderVariable iblSpecular = p.DeclareVariable(Types.Float3, "iblSpecular");
                p.AddCodeLine(iblDiffuse.Code);
                p.AddCodeLine(iblSpecular.Code);
                // Reflectance is broadcast into a float3 for this call only; the direct and
                // clustered lighting calls take the scalar.
                ShaderVariable evalIBLCallVar = p.CallLibraryFunction(Types.Void, "EvaluateDistantIBL",
                        matBaseColor,
                        matRoughness,
                        p.CreateVec3FromScalars(matReflectance, matReflectance, matReflectance),
                        matMetalMask,
                        matNBT,
                        worldViewNormal,
                        iblDiffuse,
                        iblSpecular);

                p.AddCodeLine(evalIBLCallVar.Code);


                p.AddCodeLine(p.Equalize(finalColor, p.Add(p.Add(finalColor, iblDiffuse), iblSpecular)).Code);
                p.AddEmptyLine();
            }

            //DEFERRED
            if (ShadingModel != ShadingModel.Unlit)
            {
                effect.PixelShader.AddDeferredInclude();

                // The direct light call is emitted as raw text from the variables' names. It
                // writes into LightDiffuseColorOut and LightSpecularColorOut, which are declared
                // first so the call has targets.
                ShaderVariable worldViewNormalized = effect.AddPixelWorldViewNormalized();
                ShaderVariable LightPropertyMatrix = effect.AddPixelLightPropertyMatrix();

                ShaderVariable LightDiffuseColorOut = p.DeclareVariable(Types.Float3, "LightDiffuseColorOut");
                ShaderVariable LightSpecularColorOut = p.DeclareVariable(Types.Float3, "LightSpecularColorOut");
                p.AddCodeLine(LightDiffuseColorOut.Code);
                p.AddCodeLine(LightSpecularColorOut.Code);

                ShaderVariable worldTangent = null;
                if (matAnisotropy != null)
                {
                    // For the anisotropic path the interpolated world tangent goes through
                    // PatchTangent against the normal. The result is kept in worldTangent so the
                    // clustered call below can reuse it.
                    worldTangent = effect.AddPixelWorldTangentNormalized();
                    worldTangent = p.CallLibraryFunction(Types.Float3, "PatchTangent", matNBT, worldTangent);
                    p.AddCodeLine("DirectionLight_Aniso(" + matNBT.VariableName + ", " + worldTangent.VariableName + ", " + worldViewNormalized.VariableName + ", "+ LightPropertyMatrix.VariableName + ", " + matBaseColor.VariableName + ", " + matReflectance.VariableName + ", " + matRoughness.VariableName + ", " + matMetalMask.VariableName + ", " + matAnisotropy.VariableName + ", " + LightDiffuseColorOut.VariableName + ", " + LightSpecularColorOut.VariableName + ")");
                }
                else
                {
                    p.AddCodeLine("DirectionLight(" + matNBT.VariableName + ", " + worldViewNormalized.VariableName + ", " + LightPropertyMatrix.VariableName + ", " + matBaseColor.VariableName + ", " + matReflectance.VariableName + ", " + matRoughness.VariableName + ", " + matMetalMask.VariableName + ", " + LightDiffuseColorOut.VariableName + ", " + LightSpecularColorOut.VariableName + ")");
                }

                // Each light term is adjusted in two steps. First it is scaled by lerp(1, ssao, y
                // * x): x = 1, y = 1, ssao = 0.6 gives 0.6, and if x or y is 0 the factor stays 1.
                // Then lerp(light, light * shadow, w) applies the shadow only as far as w allows:
                // w = 0 leaves the term, w = 1 multiplies it by shadow.
                if (didAddSSAOAndShadows)
                {
                    ShaderVariable shadowSSAOEnabledDiffuseOutput = p.Multiply(LightDiffuseColorOut, p.Lerp(p.CreateFloat(1.0f), ssaoVariable, p.Multiply(shadowApproximationVariable, shadowMaskVariable)));
                    p.AddCodeLine(p.Equalize(LightDiffuseColorOut, shadowSSAOEnabledDiffuseOutput).Code);

                    shadowSSAOEnabledDiffuseOutput = p.Lerp(LightDiffuseColorOut, p.Multiply(LightDiffuseColorOut, shadowVariable), shadowSSAOVariablesEnabled);
                    p.AddCodeLine(p.Equalize(LightDiffuseColorOut, shadowSSAOEnabledDiffuseOutput).Code);

                    ShaderVariable shadowSSAOEnabledSpecularOutput = p.Multiply(LightSpecularColorOut, p.Lerp(p.CreateFloat(1.0f), ssaoVariable, p.Multiply(shadowApproximationVariable, shadowMaskVariable)));
                    p.AddCodeLine(p.Equalize(LightSpecularColorOut, shadowSSAOEnabledSpecularOutput).Code);

                    shadowSSAOEnabledSpecularOutput = p.Lerp(LightSpecularColorOut, p.Multiply(LightSpecularColorOut, shadowVariable), shadowSSAOVariablesEnabled);
                    p.AddCodeLine(p.Equalize(LightSpecularColorOut, shadowSSAOEnabledSpecularOutput).Code);
                }

                // Only PixelLighting adds clustered lights. The call accumulates into the same
                // diffuse and specular outputs, so it has to come before they are added to
                // FinalColor.
                if (ForwardLightingMode == ForwardLightingMode.PixelLighting)
                {
                    effect.PixelShader.AddClusteredInclude();

                    ShaderVariable clusterGlobalVars = new ShaderVariable(Types.Float4, "global_ScaleAndBias");
                    p.AddEmptyLine();
                    p.AddCommentLine("Calculate Clustered Lighting");
                    ShaderVariable pixelDepth = effect.AddPixelDepth();
                    ShaderVariable screenPosition = effect.AddPixelScreenPosition();
                    ShaderVariable worldPosition = effect.AddPixelWorldPosition();
                    // The world position is reduced to xyz for the clustered lighting call.
                    worldPosition = p.Mask(worldPosition, Components.X, Components.Y, Components.Z, Components.None);

                    effect.PixelShader.AddPixelGlobalConstants(clusterGlobalVars);

                    // CalcClusterOffset turns screen position and pixel depth into an int. It is
                    // stored in OffsetAndCount and is the first argument of the clustered
                    // evaluation.
                    ShaderVariable clusterData = p.CallLibraryFunction(Types.Int, "CalcClusterOffset", screenPosition, pixelDepth);

                    ShaderVariable OffsetAndCount = p.DeclareVariable(clusterData.Type, "OffsetAndCount");
                    ShaderVariable OffsetAndCountS = new ShaderVariable(OffsetAndCount.Type, OffsetAndCount.Code);
                    p.AddCodeLine(p.Equalize(OffsetAndCountS, clusterData).Code);

                    ShaderVariable clusterLighting = null;

                    if (matAnisotropy != null)
                    {
                        clusterLighting = p.CallLibraryFunction(Types.Void, "EvaluateClusteredLighting_Aniso",
                            OffsetAndCount,
                            worldPosition,
                            matNBT,
                            worldTangent,
                            worldViewNormalized,
                            matBaseColor,
                            matReflectance,
                            matRoughness,
                            matMetalMask,
                            matAnisotropy,
                            LightDiffuseColorOut,
                            LightSpecularColorOut);
                    } else
                    {
                        clusterLighting = p.CallLibraryFunction(Types.Void, "EvaluateClusteredLighting",
                                OffsetAndCount,
                                worldPosition,
                                matNBT,
                                worldViewNormalized,
                                matBaseColor,
                                matReflectance,
                                matRoughness,
                                matMetalMask,                  
                                LightDiffuseColorOut,
                                LightSpecularColorOut);
                    }

                    p.AddCodeLine(clusterLighting.Code);
                    p.AddEmptyLine();
                }

                // Direct, SSAO and shadow adjusted, and clustered light are all added into
                // FinalColor at this single point.
                p.AddCodeLine(p.Equalize(finalColor, p.Add(p.Add(finalColor, LightDiffuseColorOut), LightSpecularColorOut)).Code);
                p.AddEmptyLine();
            }

            //Emissive Luminance
            if (emissiveColor != null && EmissiveMode == EmissiveMode.Luminance)
            {
                p.AddCodeLine(p.Equalize(finalColor, p.Add(finalColor, emissiveColor)).Code);
                p.AddEmptyLine();
            }

            //Pre-expose color
            if (ShadingModel != ShadingModel.Unlit || (emissiveColor != null && EmissiveMode == EmissiveMode.Luminance))
            {
                effect.PixelShader.AddExposureInclude();

                ShaderVariable preExposureFunc = p.CallLibraryFunction(Types.Float3, "PreExpose", finalColor.VariableName);
                p.AddCodeLine(p.Equalize(finalColor, preExposureFunc).Code);
                p.AddEmptyLine();
            }

            //Emissive FX unit
            if (emissiveColor != null && EmissiveMode == EmissiveMode.FX)
            {
                // global_Data.y is cast to bool and negated. The emissive is multiplied by that,
                // so any nonzero y removes the FX emissive term, and a zero y adds it in full
                // after exposure.
                ShaderVariable global_Data = new ShaderVariable(Types.Float4, "global_Data");
                effect.PixelShader.AddPixelGlobalConstants(global_Data);
                ShaderVariable EnableFXEmissive = p.Cast(p.Mask(global_Data, Components.Y, Components.None, Components.None, Components.None), Types.Bool);
                p.AddCodeLine(p.Equalize(finalColor, p.Add(finalColor, p.Multiply(emissiveColor, p.Not(EnableFXEmissive)))).Code);
                p.AddEmptyLine();
            }

            //Fog
            if (EnableFog)
            {
                // With Additive blending the color is scaled by the fog factors, which only darken
                // the added light. Blending it toward a fog color would add fog light on top of
                // the scene.
                if (BlendMode == BlendMode.Additive)
                {
                    ShaderVariable heightFog = effect.AddPixelHeightFog();
                    p.AddCodeLine(p.Equalize(finalColor, p.Multiply(finalColor, heightFog)).Code);

                    ShaderVariable distanceFog = effect.AddPixelDistanceFog();
                    p.AddCodeLine(p.Equalize(finalColor, p.Multiply(finalColor, distanceFog)).Code);
                }
                else
                {
                    // global_FogPropertyMatrix is a float4x3. Its elements 0 and 1 give the
                    // distance fog color and the height fog color. GLSL uses the indexed element
                    // as is; other generators take its xyz.
                    ShaderVariable global_FogPropertyMatrix = new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix");
                    effect.PixelShader.AddPixelGlobalConstants(global_FogPropertyMatrix);

                    ShaderVariable fogColor0;
                    ShaderVariable fogColor1;
                    if (material.IsGLSL)
                    {
                        fogColor0 = p.Index(global_FogPropertyMatrix, p.CreateInt(0));
                        fogColor1 = p.Index(global_FogPropertyMatrix, p.CreateInt(1));
                    }
                    else
                    {
                        fogColor0 = p.Mask(p.Index(global_FogPropertyMatrix, p.CreateInt(0)), Components.X, Components.Y, Components.Z, Components.None);
                        fogColor1 = p.Mask(p.Index(global_FogPropertyMatrix, p.CreateInt(1)), Components.X, Components.Y, Components.Z, Components.None);
                    }

                    ShaderVariable fogHeight;
                    fogHeight = effect.AddPixelHeightFog();
                    // lerp(fogColor, color, factor) keeps the lit color at factor 1 and gives pure
                    // fog color at 0; at 0.25 a quarter of the color remains. Height fog is
                    // applied before distance fog.
                    p.AddCodeLine(p.Equalize(finalColor, p.Lerp(fogColor1, finalColor, fogHeight)).Code);

                    ShaderVariable fogDistance;
                    fogDistance = effect.AddPixelDistanceFog();
                    p.AddCodeLine(p.Equalize(finalColor, p.Lerp(fogColor0, finalColor, fogDistance)).Code);
                }

                p.AddEmptyLine();
            }

            // This block runs after fog, so the scene color it fetches is mixed with the already
            // fogged material color.
            if (m_MatRefractionConnector.Enabled)
            {
                ShaderVariable matRefraction = null;
                if (!CalculateMaterialValue(out matRefraction, m_MatRefractionConnector, material, effect, effect.PixelShader)) { return false; }
                if (matRefraction != null)
                {
                    effect.IsRefracting = true;
                    ShaderVariable matRefractionY = p.Mask(matRefraction, Components.Y, Components.None, Components.None, Components.None);
                    p.AddCommentLine("Y direction of svMatRefraction is negated because V component of UV is in other direction.");
                    p.AddCodeLine(p.Equalize(matRefractionY, p.Negate(matRefractionY)).Code);

                    ShaderVariable uv = effect.AddPixelUVPosition();
                    ShaderVariable uvRefracted = p.Add(uv, matRefraction);

                    // Scene depth is read at the offset UV with the point-mirror sampler state,
                    // which is also registered as a material sampler parameter.
                    ShaderVariable depthTexture = effect.AddPixelSceneDepthSampler();

                    ShaderVariable pointMirrorSamplerState;
                    string samplerStateVariableName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                    effect.PixelShader.AddGlobalVariable(Types.SamplerState, samplerStateVariableName, out pointMirrorSamplerState);
                    MaterialSamplerStateParameter pointMirrorNearestSampler = new MaterialSamplerStateParameter(samplerStateVariableName, "", TextureFilterOverride.Point, TextureAddressMode.Mirror);
                    effect.AddParameter(ref pointMirrorNearestSampler);

                    ShaderVariable sceneDepthRefracted = p.Sample2DTexture(depthTexture.VariableName, pointMirrorSamplerState, uvRefracted);

                    sceneDepthRefracted = p.Mask(sceneDepthRefracted, Components.X, Components.None, Components.None, Components.None);


                    ShaderVariable sceneDepthRefractedDeclared = p.DeclareVariable(sceneDepthRefracted.Type);
                    ShaderVariable sceneDepthRefractedDeclaredS = new ShaderVariable(sceneDepthRefractedDeclared.Type, sceneDepthRefractedDeclared.Code);
                    p.AddCodeLine(p.Equalize(sceneDepthRefractedDeclaredS, sceneDepthRefracted).Code);

                    ShaderVariable pixelDepth = effect.AddPixelDepthNormalized();
                    // Step yields 1 where the sampled scene depth is at least this pixel's depth
                    // and 0 otherwise. The offset is dropped where it would fetch color from
                    // geometry in front. Pixel depth 0.4 with scene depth 0.3 gives 0, so the
                    // plain UV is used.
                    ShaderVariable refractionCheck = p.Step(pixelDepth, sceneDepthRefractedDeclared);

                    // The offset is also scaled by the fade, so fade 0 removes refraction and fade
                    // 0.5 halves the offset.
                    ShaderVariable preRefraction = p.Multiply(p.Multiply(matRefraction, refractionCheck), opacityFade);
                    ShaderVariable uvNotRefracted = p.Add(uv, preRefraction);

                    ShaderVariable uvNotRefractedDeclared = p.DeclareVariable(uvNotRefracted.Type);
                    ShaderVariable uvNotRefractedDeclaredS = new ShaderVariable(uvNotRefractedDeclared.Type, uvNotRefractedDeclared.Code);
                    p.AddCodeLine(p.Equalize(uvNotRefractedDeclaredS, uvNotRefracted).Code);

                    ShaderVariable sceneSampler = effect.AddPixelSceneSampler();
                    // The scene color is sampled at the checked UV. Its xyz is blended into
                    // FinalColor, and its w feeds the opacity update.
                    ShaderVariable rgbaComponents = p.Sample2DTexture(sceneSampler.VariableName, pointMirrorSamplerState, uvNotRefractedDeclared);

                    ShaderVariable rgbaComponentsDeclared = p.DeclareVariable(rgbaComponents.Type);
                    ShaderVariable rgbaComponentsDeclaredS = new ShaderVariable(rgbaComponentsDeclared.Type, rgbaComponentsDeclared.Code);
                    p.AddCodeLine(p.Equalize(rgbaComponentsDeclaredS, rgbaComponents).Code);
                    ShaderVariable rgbComponents = p.Mask(rgbaComponentsDeclared, Components.X, Components.Y, Components.Z, Components.None);

                    // This branch reads material.BlendMode, not this node's BlendMode property.
                    // Additive adds the scene rgb. AlphaBlend and AlphaSeparate blend from scene
                    // to material color by opacity.
                    if (material.BlendMode == BlendMode.Additive)
                    {
                        p.AddCodeLine(p.Equalize(finalColor, p.Add(finalColor, rgbComponents)).Code);
                    }
                    else if (material.BlendMode == BlendMode.AlphaBlend || material.BlendMode == BlendMode.AlphaSeparate)
                    {
                        if (opacity != null)
                        {
                            p.AddCodeLine(p.Equalize(finalColor, p.Lerp(rgbComponents, finalColor, opacity)).Code);
                            ShaderVariable wComponent = p.Mask(rgbaComponentsDeclared, Components.W, Components.None, Components.None, Components.None);

                            if (material.BlendMode == BlendMode.AlphaBlend)
                            {
                                // AlphaBlend computes opacity + (1 - opacity) * sceneAlpha: 0.4
                                // and 0.5 give 0.7. AlphaSeparate adds the scene alpha directly:
                                // 0.4 + 0.5 = 0.9.
                                ShaderVariable opacityInv = p.Subtract(p.CreateFloat(1), opacity);
                                p.AddCodeLine(p.Equalize(opacity, p.Add(opacity, p.Multiply(opacityInv, wComponent))).Code);
                            }
                            else if (material.BlendMode == BlendMode.AlphaSeparate)
                            {
                                ShaderVariable opacityInv = p.Subtract(p.CreateFloat(1), opacity);
                                p.AddCodeLine(p.Equalize(opacity, p.Add(opacity, wComponent)).Code);
                            }
                        }
                    }

                    p.AddEmptyLine();
                }
            }

            // Runs after fog and refraction, so the whole accumulated color, scene contribution
            // included, fades together; fade 0.5 halves the rgb.
            if (BlendMode == BlendMode.Additive && opacityFade != null)
            {
                p.AddCommentLine("Additive material -> Multiply rgb of final result with opacity fade.");
                p.AddCodeLine(p.Equalize(finalColor, p.Multiply(finalColor, opacityFade)).Code);
            }

            // Render target 0 receives float4(FinalColor, opacity), or alpha 1 when opacity is
            // null. Every component is then clamped with max(…, 0), so negative results never
            // reach the target.
            ShaderVariable colorOut = effect.AddPixelOutputColor(0);

            if (opacity != null)
            {
                ShaderVariable colorOutVec4 = p.CreateVec4FromVec3AndScalar(finalColor, opacity);
                p.AddCodeLine(p.Equalize(colorOut, colorOutVec4).Code);
            }
            else
            {
                ShaderVariable opacityFade2 = p.CreateVec4FromVec3AndScalar(finalColor, p.CreateFloat(1));
                p.AddCodeLine(p.Equalize(colorOut, opacityFade2).Code);
            }


            p.AddCodeLine(p.Equalize(colorOut, p.Max(colorOut, p.CreateFloat(0))).Code);



            return true;
        }

        /// <summary>
        /// Fills a GBufferData struct and encodes it into four render targets, or five when the
        /// material is Anisotropic. Unlike forward, the PBR inputs fall back to default literals
        /// even when disabled, because the G-buffer always needs a value. Normals are converted to
        /// view space. Lighting, fog and refraction are not generated in this path.
        /// </summary>
        private bool UpdateMaterialFragmentNodeDeferred(Material material, Effect effect)
        {
            ShaderFunction v = effect.VMain;
            ShaderFunction p = effect.PMain;

            ShaderVariable matWorldPositionOffset = null;

            if (!CalculateMaterialValue(out matWorldPositionOffset, m_MatWorldPositionOffsetConnector, material, effect, effect.VertexShader))
            { return false; }

            if (matWorldPositionOffset != null)
            {
                effect.IsUsingWorldPositionOffset = true;
                ShaderVariable worldPosition = effect.AddVertexWorldPosition();
                ShaderVariable newWorldPosition = v.Add(worldPosition, v.CreateVec4FromVec3AndScalar(matWorldPositionOffset, v.CreateFloat(0)));
                v.AddCodeLine(v.Equalize(worldPosition, newWorldPosition).Code);
                v.AddEmptyLine();
            }

            if (ForceToFarPlane)
            {
                ShaderVariable projectedPosition = effect.AddVertexProjectedPosition();
                ShaderVariable depthRW = v.Mask(projectedPosition, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable depthW = v.Mask(projectedPosition, Components.W, Components.None, Components.None, Components.None);
                v.AddCodeLine(v.Equalize(depthRW, depthW).Code);
            }

            effect.AddPixelProjectedPosition();

            if (Usage == EUsage.Decal)
            {
                InsertDecalCode(p, effect);
            }

            // Only AlphaTest reads opacity here, and unlike forward the clip value is not scaled
            // by the fade: opacity 0.45 with clip 0.5 is discarded.
            if (this.BlendMode == BlendMode.AlphaTest)
            {
                ShaderVariable opacity = null;
                // For some GLSL450 opacity graphs CalculateMaterialValue returns true with null in
                // this usage. The null check below then emits no clip.
                if (!CalculateMaterialValue(out opacity, m_MatOpacityConnector, material, effect, effect.PixelShader))
                { return false; }

                if (opacity != null)
                {
                    effect.IsDiscardingPixels = true;
                    ShaderVariable clipValue = p.CreateFloat(AlphaTestClipValue);
                    ShaderVariable opacityMinusClip = p.Subtract(opacity, clipValue);
                    p.AddCodeLine(p.Clip(opacityMinusClip).Code);
                    p.AddEmptyLine();
                }
            } 


            ShaderVariable emissiveColor = null;
            if (!CalculateMaterialValue(out emissiveColor, m_MatEmissiveColorConnector, material, effect, effect.PixelShader))
            { return false; }

            if (emissiveColor == null)
            {
                // Black emissive keeps gBufferData.Emissive written when nothing is connected.
                emissiveColor = p.CreateFloat3(0, 0, 0);
            }

            ShaderVariable matNBT = null;
            if (m_MatNormalConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matNBT, m_MatNormalConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matNBT != null)
                {
                    ShaderVariable worldNBT = effect.AddPixelNBT();
                    ShaderVariable viewMatrix = effect.AddPixelViewMatrix();
                    // A wired normal goes through the NBT matrix and is normalized. Then the 3x3
                    // part of the view matrix rotates it into view space, the space the G-buffer
                    // stores.
                    ShaderVariable matWorldNormalMul = p.MultiplyMatrix(p.CreateMat3x3(viewMatrix), p.Normalize(p.MultiplyMatrix(matNBT, worldNBT)));
                    p.AddCodeLine(p.Equalize(matNBT, matWorldNormalMul).Code);
                    p.AddEmptyLine();
                }
                else
                {
                    // An unconnected normal is moved to view space in the vertex shader and passed
                    // through a new ViewNormal TexCoord interpolant.
                    ShaderVariable vertexWorldNormal = effect.AddVertexWorldNormalNormalized();
                    ShaderVariable viewMatrix = effect.AddVertexViewMatrix();
                    ShaderVariable viewSpaceNormalFunc = v.MultiplyMatrix(v.CreateMat3x3(viewMatrix), vertexWorldNormal);
                    ShaderVariable viewSpaceNormal = v.DeclareVariable(viewSpaceNormalFunc.Type, "viewSpaceNormal");
                    ShaderVariable viewSpaceNormalS = new ShaderVariable(viewSpaceNormal.Type, viewSpaceNormal.Code);
                    v.AddCodeLine(v.Equalize(viewSpaceNormalS, viewSpaceNormalFunc).Code);
                    v.AddEmptyLine();

                    ShaderVariable normalVertexOutput = effect.VertexOutputStruct.AddVariable(Types.Float3, "ViewNormal", ESemantic.TexCoord);
                    // The Out. and In. prefixes make the generated code refer to the members of
                    // the vertex output and pixel input structs rather than to bare names.
                    normalVertexOutput.VariableName = "Out." + normalVertexOutput.VariableName;
                    v.AddCodeLine(v.Equalize(normalVertexOutput, viewSpaceNormal).Code);
                    v.AddEmptyLine();

                    ShaderVariable normalPixelInput = effect.PixelInputStruct.AddVariable(Types.Float3, "ViewNormal", ESemantic.TexCoord);
                    normalPixelInput.VariableName = "In." + normalPixelInput.VariableName;

                    matNBT = p.DeclareVariable(Types.Float3, "viewNormalNormalized");
                    ShaderVariable viewNormalNormalized = new ShaderVariable(matNBT.Type, matNBT.Code);

                    // The interpolated normal is renormalized in the pixel shader. With
                    // FlipBackFaceNormals on the material, it is multiplied by the front face
                    // value.
                    ShaderVariable viewNormalNormalized2 = p.Normalize(normalPixelInput);
                    if (material.FlipBackFaceNormals == true)
                    {
                        ShaderVariable frontFace = effect.AddPixelFrontFace();
                        viewNormalNormalized2 = p.Multiply(viewNormalNormalized2, frontFace);
                    }

                    p.AddCodeLine(p.Equalize(viewNormalNormalized, viewNormalNormalized2).Code);
                    p.AddEmptyLine();
                }
            }
            else
            {
                // A disabled normal connector, meaning Unlit, stores a fixed (0, 1, 0).
                matNBT = p.CreateFloat3(0, 1, 0);
            }

            ShaderVariable matBaseColor = null;
            if (m_MatBaseColorConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matBaseColor, m_MatBaseColorConnector, material, effect, effect.PixelShader))
                { return false; }
            }

            if (matBaseColor == null)
            {
                matBaseColor = p.CreateFloat3(s_Default_BaseColor, s_Default_BaseColor, s_Default_BaseColor);
            }

            ShaderVariable matMetalMask = null;
            if (m_MatMetalMaskConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matMetalMask, m_MatMetalMaskConnector, material, effect, effect.PixelShader))
                { return false; }
            }

            if (matMetalMask == null)
            {
                matMetalMask = p.CreateFloat(s_Default_MetalMask);
            }

            ShaderVariable matReflectance = null;
            if (m_MatReflectanceConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matReflectance, m_MatReflectanceConnector, material, effect, effect.PixelShader))
                { return false; }
            }

            if (matReflectance == null)
            {
                // The unconnected reflectance is written as 0.5 without the RemapReflectance step
                // that the forward path applies.
                matReflectance = p.CreateFloat(s_Default_Reflectance);
            }

            ShaderVariable matRoughness = null;
            if (m_MatRoughnessConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matRoughness, m_MatRoughnessConnector, material, effect, effect.PixelShader))
                { return false; }
            }

            if (matRoughness == null)
            {
                matRoughness = p.CreateFloat(s_Default_Roughness);
            }

            ShaderVariable matAnisotropy = null;
            if (m_MatAnisotropyConnector.Enabled)
            {
                if (!CalculateMaterialValue(out matAnisotropy, m_MatAnisotropyConnector, material, effect, effect.PixelShader))
                { return false; }

                if (matAnisotropy == null)
                {
                    matAnisotropy = p.DeclareVariable(Types.Float, "matAnisotropy");
                    ShaderVariable matAnisotropyStr = new ShaderVariable(matAnisotropy.Type, matAnisotropy.Code, matAnisotropy.Code);
                    p.AddCodeLine(p.Equalize(matAnisotropyStr, p.CreateFloat(s_Default_Anisotropy)).Code);
                }

                // Anisotropy is saturated to [0, 1]; it is stored in Custom.w only on the
                // Anisotropic path.
                p.AddCodeLine(p.Equalize(matAnisotropy, p.Saturate(matAnisotropy)).Code);
            }

            //Opacity Fade
            ShaderVariable opacityFade;
            // The fade is written into gBufferData.FadeOpacity rather than applied to any color
            // here.
            effect.PixelShader.AddGlobalVariable(Types.Float, "_OpacityFade", out opacityFade);
            MaterialScalarParameter opacityFadeParameter = new MaterialScalarParameter("_OpacityFade", opacityFade.VariableName, "", 1);
            effect.AddParameter(ref opacityFadeParameter);


            //Prepare gBuffer outputs
            ShaderVariable colorOut = effect.AddPixelOutputColor(0);
            // Targets 0 to 3 always exist, and their variable names are passed to
            // EncodeGBufferData.
            ShaderVariable normalOut = effect.AddPixelOutputColor(1);
            ShaderVariable materialOut = effect.AddPixelOutputColor(2);
            ShaderVariable senderIDOut = effect.AddPixelOutputColor(3);
            ShaderVariable customOut = null;

            // The fifth target depends on material.ShadingModel. The tangent block below tests
            // this node's ShadingModel, and it writes Custom only when this target exists.
            if (material.ShadingModel == ShadingModel.Anisotropic)
            {
                customOut = effect.AddPixelOutputColor(4);
            }

            //Set gBufferData variables
            effect.PixelShader.AddDeferredInclude();
            // The struct declaration is raw text. GBufferData and EncodeGBufferData come from the
            // deferred include added just before.
            p.AddCodeLine("GBufferData gBufferData");

            ShaderVariable pEmissive = new ShaderVariable(Types.Float3, "gBufferData.Emissive", "gBufferData.Emissive");
            p.AddCodeLine(p.Equalize(pEmissive, emissiveColor).Code);

            ShaderVariable pViewSpaceNormal = new ShaderVariable(Types.Float3, "gBufferData.ViewSpaceNormal", "gBufferData.ViewSpaceNormal");
            p.AddCodeLine(p.Equalize(pViewSpaceNormal, matNBT).Code);

            ShaderVariable pDiffuse = new ShaderVariable(Types.Float3, "gBufferData.BaseColor", "gBufferData.BaseColor");
            p.AddCodeLine(p.Equalize(pDiffuse, matBaseColor).Code);

            ShaderVariable pFadeOpacity = new ShaderVariable(Types.Float, "gBufferData.FadeOpacity", "gBufferData.FadeOpacity");
            p.AddCodeLine(p.Equalize(pFadeOpacity, opacityFade).Code);

            ShaderVariable pRoughness = new ShaderVariable(Types.Float, "gBufferData.Roughness", "gBufferData.Roughness");
            p.AddCodeLine(p.Equalize(pRoughness, matRoughness).Code);

            ShaderVariable pReflectance = new ShaderVariable(Types.Float, "gBufferData.Reflectance", "gBufferData.Reflectance");
            p.AddCodeLine(p.Equalize(pReflectance, matReflectance).Code);

            ShaderVariable pMetalMask = new ShaderVariable(Types.Float, "gBufferData.MetalMask", "gBufferData.MetalMask");
            p.AddCodeLine(p.Equalize(pMetalMask, matMetalMask).Code);

            ShaderVariable pFXEmissive = new ShaderVariable(Types.Bool, "gBufferData.FXEmissive", "gBufferData.FXEmissive");
            // A bool literal is written: true for FX and false for Luminance.
            p.AddCodeLine(p.Equalize(pFXEmissive, p.CreateBool(EmissiveMode == EmissiveMode.FX)).Code);

            ShaderVariable pShadingModel = new ShaderVariable(Types.UInt, "gBufferData.ShadingModel", "gBufferData.ShadingModel");
            // The enum is written as its numeric value, so the shader side must use the same
            // numbering as ShadingModel.
            p.AddCodeLine(p.Equalize(pShadingModel, p.CreateUInt((uint)ShadingModel)).Code);

            if (ShadingModel == ShadingModel.Anisotropic)
            {
                ShaderVariable worldTangent = null;

                {
                    // The world tangent follows the same route as an unconnected normal. It is
                    // rotated to view space in the vertex shader, passed through a ViewTangent
                    // interpolant and renormalized in the pixel shader.
                    ShaderVariable worldTangentFunc = effect.AddVertexWorldTangentNormalized();
                    ShaderVariable viewMatrix = effect.AddVertexViewMatrix();
                    ShaderVariable viewSpaceTangentFunc = v.MultiplyMatrix(v.CreateMat3x3(viewMatrix), worldTangentFunc);
                    ShaderVariable viewSpaceTangent = v.DeclareVariable(viewSpaceTangentFunc.Type, "viewSpaceTangent");
                    ShaderVariable viewSpaceTangentS = new ShaderVariable(viewSpaceTangent.Type, viewSpaceTangent.Code);
                    v.AddCodeLine(v.Equalize(viewSpaceTangentS, viewSpaceTangentFunc).Code);
                    v.AddEmptyLine();

                    ShaderVariable tangentVertexOutput = effect.VertexOutputStruct.AddVariable(Types.Float3, "ViewTangent", ESemantic.TexCoord);
                    tangentVertexOutput.VariableName = "Out." + tangentVertexOutput.VariableName;

                    ShaderVariable tangentPixelInput = effect.PixelInputStruct.AddVariable(Types.Float3, "ViewTangent", ESemantic.TexCoord);
                    tangentPixelInput.VariableName = "In." + tangentPixelInput.VariableName;

                    v.AddCodeLine(v.Equalize(tangentVertexOutput, viewSpaceTangent).Code);
                    v.AddEmptyLine();

                    worldTangent = p.DeclareVariable(Types.Float3, "viewTangentNormalized");
                    ShaderVariable worldTangentStr = new ShaderVariable(worldTangent.Type, worldTangent.Code);
                    p.AddCodeLine(p.Equalize(worldTangentStr, p.Normalize(tangentPixelInput)).Code);
                    p.AddEmptyLine();
                }


                if (customOut != null)
                {
                    ShaderVariable pCustom = new ShaderVariable(Types.Float4, "gBufferData.Custom", "gBufferData.Custom");

                    // The tangent is patched against the final view normal, then EncodeTangents
                    // packs it into Custom.xyz, and the anisotropy value goes into Custom.w.
                    ShaderVariable viewTangentPatched = p.CallLibraryFunction(Types.Float3, "PatchTangent", matNBT, worldTangent);

                    p.AddCodeLine(p.Equalize(p.Mask(pCustom, Components.X, Components.Y, Components.Z, Components.None), p.CallLibraryFunction(Types.Float3, "EncodeTangents", viewTangentPatched)).Code);
                    p.AddCodeLine(p.Equalize(p.Mask(pCustom, Components.W, Components.None, Components.None, Components.None), matAnisotropy).Code);
                }


            }
            else
            {
                // Other models zero Custom, so every field of the struct is set before encoding.
                ShaderVariable pCustom = new ShaderVariable(Types.Float4, "gBufferData.Custom", "gBufferData.Custom");
                p.AddCodeLine(p.Equalize(pCustom, p.CreateFloat4(0, 0, 0, 0)).Code);
            }

            //Write gBuffer outputs
            if (customOut != null)
            {
                // The five-target call is used only when the custom target was created; otherwise
                // the four-target form is emitted.
                p.AddCodeLine("EncodeGBufferData(gBufferData, " + colorOut.VariableName + ", " + normalOut.VariableName + ", " + materialOut.VariableName + ", " + senderIDOut.VariableName + ", " + customOut.VariableName + ")");
            }
            else
            {
                p.AddCodeLine("EncodeGBufferData(gBufferData, " + colorOut.VariableName + ", " + normalOut.VariableName + ", " + materialOut.VariableName + ", " + senderIDOut.VariableName + ")");

            }

            return true;
        }

        /// <summary>
        /// Renders a shadow map value per pixel: the camera distance and a second moment built from
        /// it. The world position offset and far-plane handling match the other paths, so shadows
        /// follow the moved geometry. Wired opacity always clips here, with the AlphaTest threshold
        /// or a fixed 0.5.
        /// </summary>
        private bool UpdateMaterialFragmentNodeShadow(Material material, Effect effect)
        {
            ShaderFunction v = effect.VMain;
            ShaderFunction p = effect.PMain;

            ShaderVariable matWorldPositionOffset = null;
            if (!CalculateMaterialValue(out matWorldPositionOffset, m_MatWorldPositionOffsetConnector, material, effect, effect.VertexShader))
            { return false; }
            if (matWorldPositionOffset != null)
            {
                effect.IsUsingWorldPositionOffset = true;
                ShaderVariable worldPosition = effect.AddVertexWorldPosition();
                ShaderVariable newWorldPosition = v.Add(worldPosition, v.CreateVec4FromVec3AndScalar(matWorldPositionOffset, v.CreateFloat(0)));
                v.AddCodeLine(v.Equalize(worldPosition, newWorldPosition).Code);
                v.AddEmptyLine();
            }

            if (ForceToFarPlane)
            {
                ShaderVariable projectedPosition = effect.AddVertexProjectedPosition();
                ShaderVariable depthRW = v.Mask(projectedPosition, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable depthW = v.Mask(projectedPosition, Components.W, Components.None, Components.None, Components.None);
                v.AddCodeLine(v.Equalize(depthRW, depthW).Code);
            }

            effect.AddPixelProjectedPosition();

            // Target 0 is requested before decal clipping and opacity, so it exists whether or not
            // those blocks emit code.
            ShaderVariable colorOut = effect.AddPixelOutputColor(0);

            if (Usage == EUsage.Decal)
            {
                InsertDecalCode(p, effect);
            }

            ShaderVariable opacity = null;
            if (m_MatOpacityConnector.Enabled)
            {
                if (!CalculateMaterialValue(out opacity, m_MatOpacityConnector, material, effect, effect.PixelShader))
                { return false; }

                // Any wired, enabled opacity makes this pass discard. Modes other than AlphaTest
                // use 0.5: opacity 0.3 is discarded and 0.6 is kept.
                if (opacity != null)
                {
                    effect.IsDiscardingPixels = true;
                    ShaderVariable opacityMinusClip;
                    if (BlendMode == BlendMode.AlphaTest)
                    {
                        ShaderVariable clipValue = p.CreateFloat(AlphaTestClipValue);
                        opacityMinusClip = p.Subtract(opacity, clipValue);
                    }
                    else
                    {
                        ShaderVariable clipValue = p.CreateFloat(0.5f);
                        opacityMinusClip = p.Subtract(opacity, clipValue);
                    }

                    p.AddCodeLine(p.Clip(opacityMinusClip).Code);
                    p.AddEmptyLine();
                }
            }


            // vertexDepth is the distance from the vertex's world xyz to the camera world
            // position; a vertex at (3, 4, 0) with the camera at the origin gives 5.
            ShaderVariable vertexDepth = v.DeclareVariable(Types.Float, "vertexDepth");
            v.AddCodeLine(vertexDepth.Code);

            ShaderVariable vertexWorldPosition = effect.AddVertexWorldPosition();
            vertexWorldPosition = v.Mask(vertexWorldPosition, Components.X, Components.Y, Components.Z, Components.None);

            ShaderVariable cameraWorldOrigin = effect.AddVertexCameraWorldPosition();

            ShaderVariable posMinusOrigin = v.Distance(vertexWorldPosition, cameraWorldOrigin);
            v.AddCodeLine(v.Equalize(vertexDepth, posMinusOrigin).Code);

            // ShadowDepth is a new TexCoord interpolant that carries vertexDepth to the pixel
            // shader.
            ShaderVariable depthVertexOutputVariable = effect.VertexOutputStruct.AddVariable(Types.Float, "ShadowDepth", ESemantic.TexCoord);
            depthVertexOutputVariable.VariableName = "Out." + depthVertexOutputVariable.VariableName;

            ShaderVariable depthPixelInputVariable = effect.PixelInputStruct.AddVariable(Types.Float, "ShadowDepth", ESemantic.TexCoord);
            depthPixelInputVariable.VariableName = "In." + depthPixelInputVariable.VariableName;

            v.AddCommentLine("Pass depth to pixel shader");
            v.AddCodeLine(v.Equalize(depthVertexOutputVariable, vertexDepth).Code);
            v.AddEmptyLine();

            // The constant 0 is assigned to all of colorOut first, which clears z and w. x and y
            // are then overwritten with the moments.
            ShaderVariable depthSlopeBias = p.CreateFloat(0.0f);

            // The screen-space derivatives of the interpolated depth are stored in locals, because
            // both are squared below.
            ShaderVariable ddxPixelDepth = p.DDX(depthPixelInputVariable);
            ShaderVariable gradX = p.DeclareVariable(ddxPixelDepth.Type);
            ShaderVariable gradXVar = new ShaderVariable(gradX.Type, gradX.Code);
            p.AddCodeLine(p.Equalize(gradXVar, ddxPixelDepth).Code);

            ShaderVariable ddyPixelDepth = p.DDY(depthPixelInputVariable);
            ShaderVariable gradY = p.DeclareVariable(ddyPixelDepth.Type);
            ShaderVariable gradYVar = new ShaderVariable(gradY.Type, gradY.Code);
            p.AddCodeLine(p.Equalize(gradYVar, ddyPixelDepth).Code);

            ShaderVariable pixelDepth = p.Multiply(depthPixelInputVariable, depthPixelInputVariable);

            ShaderVariable momOut = p.Mask(colorOut, Components.X, Components.None, Components.None, Components.None);
            ShaderVariable m4Out = p.Mask(colorOut, Components.Y, Components.None, Components.None, Components.None);


            ShaderVariable gradXPow2 = p.Multiply(gradX, gradX);
            ShaderVariable gradYPow2 = p.Multiply(gradY, gradY);
            ShaderVariable gradSum = p.Add(gradXPow2, gradYPow2);
            // The second value is d² + 0.25 * (ddx² + ddy²). With d = 2, ddx = 0.2 and ddy = 0.4
            // that is 4 + 0.25 * 0.2 = 4.05.
            ShaderVariable gradSumQuadrant = p.Multiply(gradSum, p.CreateFloat(0.25f));
            ShaderVariable asm = p.Add(pixelDepth, gradSumQuadrant);

            p.AddCodeLine(p.Equalize(colorOut, depthSlopeBias).Code);
            p.AddCodeLine(p.Equalize(momOut, depthPixelInputVariable).Code);
            p.AddCodeLine(p.Equalize(m4Out, asm).Code);

            return true;
        }


        /// <summary>
        /// Depth-only pass: it applies the vertex offset and far-plane handling, then decides
        /// whether a pixel shader is needed at all. With MSL or MSL_MAC generators the pixel shader
        /// is dropped unless decal clipping or opacity needs it; other generators always keep it.
        /// </summary>
        private bool UpdateMaterialFragmentNodeDepth(Material material, Effect effect)
        {
            ShaderFunction v = effect.VMain;
            ShaderFunction p = effect.PMain;

            ShaderVariable matWorldPositionOffset = null;
            if (!CalculateMaterialValue(out matWorldPositionOffset, m_MatWorldPositionOffsetConnector, material, effect, effect.VertexShader))
            { return false; }
            if (matWorldPositionOffset != null)
            {
                effect.IsUsingWorldPositionOffset = true;
                ShaderVariable worldPosition = effect.AddVertexWorldPosition();
                ShaderVariable newWorldPosition = v.Add(worldPosition, v.CreateVec4FromVec3AndScalar(matWorldPositionOffset, v.CreateFloat(0)));
                v.AddCodeLine(v.Equalize(worldPosition, newWorldPosition).Code);
                v.AddEmptyLine();
            }

            if (ForceToFarPlane)
            {
                ShaderVariable projectedPosition = effect.AddVertexProjectedPosition();
                ShaderVariable depthRW = v.Mask(projectedPosition, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable depthW = v.Mask(projectedPosition, Components.W, Components.None, Components.None, Components.None);
                v.AddCodeLine(v.Equalize(depthRW, depthW).Code);
            }
            effect.AddPixelProjectedPosition();

            bool removeShader = false;
            // Each test is a bitwise AND of the generator type with one flag, so either flag
            // present marks the shader for removal.
            bool isMTLShader = (EMaterialGeneratorType.eMatGenType_MSL & effect.ShaderCodeGenerator.GetGeneratorType()) != 0;
            bool is360MTLShader = (EMaterialGeneratorType.eMatGenType_MSL_MAC & effect.ShaderCodeGenerator.GetGeneratorType()) != 0;
            if (isMTLShader || is360MTLShader)
            {
                removeShader = true;
            }

            if (Usage == EUsage.Decal)
            {
                InsertDecalCode(p, effect);
                // Decal clipping is pixel shader code, so the shader has to stay.
                removeShader = false;
            }

            ShaderVariable opacity = null;
            if (m_MatOpacityConnector.Enabled)
            {
                if (!CalculateMaterialValue(out opacity, m_MatOpacityConnector, material, effect, effect.PixelShader))
                { return false; }

                if (opacity != null)
                {
                    effect.IsDiscardingPixels = true;
                    // IsAlphaTestingSeeThrough is set by the CalculateMaterialValue call just
                    // above for a GLSL450 opacity gated by SeeThroughEnabled. In that case opacity
                    // is written to all four channels of target 0 instead of clipping.
                    if (effect.IsAlphaTestingSeeThrough)
                    {
                        ShaderVariable colorOut = effect.AddPixelOutputColor(0);
                        ShaderVariable colorOutRGBO = p.CreateVec4FromScalars(opacity, opacity, opacity, opacity);
                        p.AddCodeLine(p.Equalize(colorOut, colorOutRGBO).Code);
                    }
                    else
                    {
                        // Same thresholds as the shadow pass: AlphaTestClipValue for AlphaTest,
                        // otherwise 0.5.
                        ShaderVariable opacityMinusClip;
                        if (BlendMode == BlendMode.AlphaTest)
                        {
                            ShaderVariable clipValue = p.CreateFloat(AlphaTestClipValue);
                            opacityMinusClip = p.Subtract(opacity, clipValue);
                        }
                        else
                        {
                            ShaderVariable clipValue = p.CreateFloat(0.5f);
                            opacityMinusClip = p.Subtract(opacity, clipValue);
                        }

                        p.AddCodeLine(p.Clip(opacityMinusClip).Code);
                        p.AddEmptyLine();
                    }

                    // Any wired opacity keeps the pixel shader, whether it clips or writes
                    // see-through values.
                    removeShader = false;
                }
            }

            if (removeShader)
            {
                effect.PixelShader = null; //By itself the shader does not do anything, so remove it
            }

            return true;
        }

        /// <summary>
        /// Emits code that discards fragments outside the decal box and those whose surface faces
        /// away from the decal, and marks the effect as discarding. The box test shifts the decal
        /// space position by half the z size, takes its absolute value, and subtracts it from the
        /// half dimensions; any negative component clips. Dimensions (2, 2, 4) and position (0.5,
        /// -1.5, 3) give (0.5, -0.5, 1), so y clips.
        /// </summary>
        private void InsertDecalCode(ShaderFunction pMain, Effect effect)
        {
            pMain.AddCommentLine("Decals:");
            pMain.AddCommentLine("------------");
            pMain.AddCommentLine("World space position is transformed to decal space.");
            pMain.AddCommentLine("We subtract half the z dimension from the decal space position because decals have their pivot at the near plane.");
            pMain.AddCommentLine("Now we can do a simple clip test by subtracting this decal space position from the half decal dimensions.");
            pMain.AddCommentLine("All pixels outside the bounds of the decal are clipped.");


            ShaderVariable decalSpacePosition = effect.AddPixelDecalSpacePosition();
            ShaderVariable decalSpacePosition3D = pMain.Mask(decalSpacePosition, Components.X, Components.Y, Components.Z, Components.None);
            ShaderVariable decalDimensions = effect.AddPixelDecalDimensions();
            ShaderVariable decalDimensionsHalf = pMain.Multiply(decalDimensions, pMain.CreateFloat(0.5f));
            ShaderVariable decalDimensionsHalfZ = pMain.Mask(decalDimensionsHalf, Components.Z, Components.None, Components.None, Components.None);
            ShaderVariable toClip2 = pMain.Subtract(decalSpacePosition3D, pMain.Multiply(pMain.CreateFloat3(0, 0, 1), decalDimensionsHalfZ));
            toClip2 = pMain.Abs(toClip2);
            ShaderVariable toClip = pMain.Subtract(decalDimensionsHalf, toClip2);

            {
                // GLSL, GLSL450 and MSL_MAC get one clip per component of a declared toClip local.
                // The decal direction is built from the z of elements 0, 1 and 2 of the decal view
                // matrix. Other generators clip the whole vector in one call and take xyz of
                // element 2.
                bool defaultCodeGeneration = ((ushort)effect.ShaderCodeGenerator.GetGeneratorType() & (ushort)EMaterialGeneratorType.eMatGenType_GLSL) > 0 || ((ushort)effect.ShaderCodeGenerator.GetGeneratorType() & (ushort)EMaterialGeneratorType.eMatGenType_GLSL450) > 0;
                bool contextTimeCodeGeneration = ((ushort)effect.ShaderCodeGenerator.GetGeneratorType() & (ushort)EMaterialGeneratorType.eMatGenType_MSL_MAC) > 0;
                if (defaultCodeGeneration || contextTimeCodeGeneration)
                {
                    ShaderVariable toClipDeclared = pMain.DeclareVariable(toClip2.Type, "toClip");
                    ShaderVariable toClipS = new ShaderVariable(toClipDeclared.Type, toClipDeclared.Code);
                    pMain.AddCodeLine(pMain.Equalize(toClipS, toClip).Code);

                    string clipLine;
                    clipLine = pMain.Clip(pMain.Mask(toClipDeclared, Components.X, Components.None, Components.None, Components.None)).Code;
                    pMain.AddCodeLine(clipLine);

                    clipLine = pMain.Clip(pMain.Mask(toClipDeclared, Components.Y, Components.None, Components.None, Components.None)).Code;
                    pMain.AddCodeLine(clipLine);

                    clipLine = pMain.Clip(pMain.Mask(toClipDeclared, Components.Z, Components.None, Components.None, Components.None)).Code;
                    pMain.AddCodeLine(clipLine);

                    pMain.AddCommentLine("Calculate dot product of -decalDirection and normal so the decal is only visible where the surface points to the decal.");
                    ShaderVariable decalViewMatrix = effect.AddPixelDecalViewMatrix();
                    ShaderVariable decalDirectionNeg =
                        pMain.Combine(pMain.Mask(pMain.Index(decalViewMatrix, pMain.CreateInt(0)), Components.Z, Components.None, Components.None, Components.None),
                                pMain.Mask(pMain.Index(decalViewMatrix, pMain.CreateInt(1)), Components.Z, Components.None, Components.None, Components.None),
                                pMain.Mask(pMain.Index(decalViewMatrix, pMain.CreateInt(2)), Components.Z, Components.None, Components.None, Components.None));

                    ShaderVariable pixelWorldNormalNormalized = effect.AddPixelWorldNormalNormalized();
                    // clip(dot(-direction, normal)) discards surfaces turned away from the decal:
                    // a dot of -0.2 is discarded and 0.7 is kept.
                    pMain.AddCodeLine(pMain.Clip(pMain.Dot(pMain.Negate(decalDirectionNeg), pixelWorldNormalNormalized)).Code);
                }
                else
                {
                    pMain.AddCodeLine(pMain.Clip(toClip).Code);
                    pMain.AddCommentLine("Calculate dot product of -decalDirection and normal so the decal is only visible where the surface points to the decal.");
                    ShaderVariable decalViewMatrix = effect.AddPixelDecalViewMatrix();
                    ShaderVariable decalDirectionNeg = pMain.Index(decalViewMatrix, pMain.CreateFloat(2));
                    decalDirectionNeg = pMain.Mask(decalDirectionNeg, Components.X, Components.Y, Components.Z, Components.None);
                    ShaderVariable pixelWorldNormalNormalized = effect.AddPixelWorldNormalNormalized();
                    pMain.AddCodeLine(pMain.Clip(pMain.Dot(pMain.Negate(decalDirectionNeg), pixelWorldNormalNormalized)).Code);
                }
            }


            // Set unconditionally, so any effect that inserts decal code is marked as discarding
            // pixels.
            effect.IsDiscardingPixels = true;
            pMain.AddEmptyLine();
        }

        /// <summary>
        /// Returns true with a null variable for an unconnected input, so callers check both
        /// results. For a wired input it declares a variable from the Tag in the given shader's
        /// main function. It then creates a CalculateMat function with that variable as output
        /// parameter, generates the upstream nodes into it, assigns the upstream output there and
        /// calls it from main. It returns false when the Tag or the upstream variable is missing,
        /// or a child fails.
        /// </summary>
        private bool CalculateMaterialValue(out ShaderVariable shaderVariable, NodeConnector matInputConnector, Material material, Effect effect, Shader shader)
        {
            if (matInputConnector.Connected)
            {
                //Here we handle the masked refraction
                bool refractionHack = false;
                Node affectedNode = null;
                object oldTag = null;
                // Applies only to GLSL450 and to connectors whose name contains Opacity. Only the
                // first connection, and an IfNode's first conditional connector, are examined for
                // a source named SeeThroughEnabled.
                if ((((ushort)effect.ShaderCodeGenerator.GetGeneratorType() & (ushort)EMaterialGeneratorType.eMatGenType_GLSL450) > 0) && matInputConnector.Name.Contains("Opacity"))  //Refraction
                {
                    MaterialFragmentNode oldNode = matInputConnector.Connections.ElementAt(0).From.Node as MaterialFragmentNode;
                    if(oldNode != null)
                    {
                        if(oldNode is IfNode)
                        {
                            if(((oldNode) as IfNode).GetConditionalConnectors().ElementAt(0).Connections.ElementAt(0).From.Node.Name.Contains("SeeThroughEnabled"))
                            {
                                // In deferred the whole opacity input is skipped by returning true
                                // with null, so the deferred alpha test emits no clip. In depth
                                // the effect is flagged instead, and the depth generator reads
                                // that flag right after this call.
                                if(effect.ShaderUsage == EShaderUsage.eShaderUsage_Deferred)   //No refraction needed at all in deferred shader(If were already calculate the same here as in deferred, we would have references to light controls like Ambient
                                {
                                    shaderVariable = null;
                                    return true;
                                }
                                else if (effect.ShaderUsage == EShaderUsage.eShaderUsage_Depth)  //We need refraction in depth shader
                                {
                                    effect.IsAlphaTestingSeeThrough = true;                                    
                                }
                            }
                        }
                        else if(oldNode is MultiplyNode)
                        {
                            MultiplyNode m = oldNode as MultiplyNode;
                            // For a multiply whose input 1 comes from an IfNode gated by
                            // SeeThroughEnabled, and only in deferred, the connection is pointed
                            // at the node feeding input 0. Opacity = texture alpha *
                            // If(SeeThroughEnabled, …) is thus generated as texture alpha alone.
                            MaterialFragmentNode oldInputNode = m.Inputs.ElementAt(1).Connections.ElementAt(0).From.Node as MaterialFragmentNode;
                            if(oldInputNode != null && oldInputNode is IfNode && (oldInputNode as IfNode).GetConditionalConnectors().ElementAt(0).Connections.ElementAt(0).From.Node.Name.Contains("SeeThroughEnabled") && effect.ShaderUsage == EShaderUsage.eShaderUsage_Deferred)
                            {
                                NodeConnector connectorX = m.Inputs.ElementAt(0);
                                MaterialFragmentNode newNode = connectorX.Connections.ElementAt(0).From.Node as MaterialFragmentNode;
                                
                                if (newNode != null)
                                {
                                    refractionHack = true;
                                    affectedNode = matInputConnector.Connections.ElementAt(0).From.Node;
                                    // The original source node and tag are kept so they can be put
                                    // back after the code is generated. The graph is therefore
                                    // unchanged once this method returns.
                                    oldTag = matInputConnector.Connections.ElementAt(0).From.Tag;
                                    matInputConnector.Connections.ElementAt(0).From.Node = newNode;
                                    matInputConnector.Connections.ElementAt(0).From.Tag = connectorX.Connections.ElementAt(0).From.Tag;
                                }
                            }
                        }
                    }
                }

                ShaderVariable defaultVariable = matInputConnector.Tag as ShaderVariable;
                if (defaultVariable == null) { shaderVariable = null; return false; }

                // The declaration goes into the given shader's main function, which is the vertex
                // shader for world position offset and the pixel shader otherwise. It sits before
                // the call so the out parameter has storage.
                shaderVariable = shader.MainFunction.DeclareVariable(defaultVariable.Type, defaultVariable.VariableName);
                shader.MainFunction.AddCodeLine(shaderVariable.Code);

                ShaderFunction outputFunc;
                // The name is Calculate Mat plus the connector name without spaces: World Position
                // Offset gives CalculateMatWorldPositionOffset.
                shader.CreateShaderFunction("CalculateMat" + matInputConnector.Name.Replace(" ", ""), Types.Void, out outputFunc);
                ShaderVariable outputFuncOutputParam = outputFunc.AddOutputParameter(shaderVariable);

                MaterialFragmentNode node = matInputConnector.Connections.ElementAt(0).From.Node as MaterialFragmentNode;

                HashSet<ShaderVariable> parameterVariables = new HashSet<ShaderVariable>();

                if (node != null)
                {
                    // A fresh visited set for each input means a node feeding two inputs is
                    // generated once into each input's function.
                    HashSet<MaterialFragmentNode> updatedNodes = new HashSet<MaterialFragmentNode>();
                    if (!CalculateChildsMaterialValues(node, updatedNodes, material, effect, shader, outputFunc, parameterVariables))
                    {
                        // On this failure exit the swapped source node and Tag are put back, just
                        // as on the other two exits below.
                        if (refractionHack)
                        {
                            matInputConnector.Connections.ElementAt(0).From.Node = affectedNode;
                            matInputConnector.Connections.ElementAt(0).From.Tag = oldTag;
                        }
                        shaderVariable = null; return false;
                    }
                }

                // The source connector's Tag is the variable set by the upstream node's
                // UpdateMaterialFragmentNode. It exists only after the children have run, which is
                // why generation comes first.
                ShaderVariable connectorVariable = (matInputConnector.Connections.ElementAt(0).From.Tag as ShaderVariable);

                if (connectorVariable == null)
                {
                    if (refractionHack)
                    {
                        matInputConnector.Connections.ElementAt(0).From.Node = affectedNode;
                        matInputConnector.Connections.ElementAt(0).From.Tag = oldTag;
                    }
                    shaderVariable = null; return false;
                }

                // The assignment into the output parameter is the last line of the generated
                // function. The call from main comes right after it, so the variable holds the
                // input value from then on.
                ShaderVariable equalize = outputFunc.Equalize(outputFuncOutputParam, connectorVariable);
                outputFunc.AddCodeLine(equalize.Code);

                shader.MainFunction.CallShaderFunction(outputFunc);

                if (refractionHack)  //Refraction hack
                {
                    matInputConnector.Connections.ElementAt(0).From.Node = affectedNode;
                    matInputConnector.Connections.ElementAt(0).From.Tag = oldTag;
                }

                return true;
            }

            shaderVariable = null; return true;
        }

        /// <summary>
        /// Post-order traversal: every MaterialFragmentNode feeding root is generated into func
        /// before root itself, so each node finds its inputs' Tags already set. updatedNodes.Add
        /// both marks and tests a node, so in a diamond where A feeds B and C, which both feed D, A
        /// is emitted once. It stops at the first failing node.
        /// </summary>
        private bool CalculateChildsMaterialValues(MaterialFragmentNode root, HashSet<MaterialFragmentNode> updatedNodes, Material material, Effect effect, Shader shader, ShaderFunction func, HashSet<ShaderVariable> parameterVariables)
        {
            if (root is IfNode)
            {
                IfNode ifNode = root as IfNode;

                // An IfNode is followed only through its conditional connectors, not through its
                // general Inputs list.
                foreach (NodeConnector connector in ifNode.GetConditionalConnectors())
                {
                    foreach (NodeConnection connection in connector.Connections)
                    {
                        if (connection.From.Node is MaterialFragmentNode)
                        {
                            MaterialFragmentNode childNode = connection.From.Node as MaterialFragmentNode;
                            if (updatedNodes.Add(childNode))
                            {
                                if (!CalculateChildsMaterialValues(childNode, updatedNodes, material, effect, shader, func, parameterVariables))
                                { return false; }
                            }
                        }
                    }
                }
            }
            else
            {

                foreach (NodeConnector connector in root.Inputs)
                {
                    foreach (NodeConnection connection in connector.Connections)
                    {
                        if (connection.From.Node is MaterialFragmentNode)
                        {
                            MaterialFragmentNode childNode = connection.From.Node as MaterialFragmentNode;
                            if (updatedNodes.Add(childNode))
                            {
                                if (!CalculateChildsMaterialValues(childNode, updatedNodes, material, effect, shader, func, parameterVariables))
                                { return false; }
                            }
                        }
                    }
                }
            }

            // The root is generated last, after all the nodes that feed it, into the same
            // function.
            if (!root.UpdateMaterialFragmentNode(material, effect, shader, func))
            { return false; }

            return true;
        }

        /// <summary>
        /// The null checks let the BlendMode and ShadingModel setters call this before any
        /// connector exists. Unlit with AlphaBlend enables only emissive, opacity, refraction and
        /// world offset. DefaultLit with BlendMode.None enables the five PBR inputs, emissive and
        /// world offset.
        /// </summary>
        private void UpdateMaterialNodeConnectors()
        {
            if (m_MatBaseColorConnector != null)
                m_MatBaseColorConnector.Enabled = ShadingModel != ShadingModel.Unlit;
            if (m_MatReflectanceConnector != null)
                m_MatReflectanceConnector.Enabled = ShadingModel != ShadingModel.Unlit;
            if (m_MatRoughnessConnector != null)
                m_MatRoughnessConnector.Enabled = ShadingModel != ShadingModel.Unlit;
            if (m_MatMetalMaskConnector != null)
                m_MatMetalMaskConnector.Enabled = ShadingModel != ShadingModel.Unlit;
            if (m_MatNormalConnector != null)
                m_MatNormalConnector.Enabled = ShadingModel != ShadingModel.Unlit;
            if (m_MatOpacityConnector != null)
                m_MatOpacityConnector.Enabled = BlendMode == BlendMode.AlphaTest || BlendMode == BlendMode.AlphaBlend || BlendMode == BlendMode.AlphaSeparate;
            if (m_MatEmissiveColorConnector != null)
                m_MatEmissiveColorConnector.Enabled = true;
            if (m_MatRefractionConnector != null)
                m_MatRefractionConnector.Enabled = BlendMode == BlendMode.AlphaBlend || BlendMode == BlendMode.AlphaSeparate || BlendMode == BlendMode.Additive;
            if (m_MatWorldPositionOffsetConnector != null)
                m_MatWorldPositionOffsetConnector.Enabled = true;
            if (m_MatAnisotropyConnector != null)
                m_MatAnisotropyConnector.Enabled = ShadingModel == ShadingModel.Anisotropic;
        }

        /* DEPRECATED CODE */
        public bool IsNonPBRMaterial()
        {
            // True only when the Inputs hold a connector named Diffuse; InitializeReferenceTypes
            // creates none by that name.
            return GetConnector(ConnectorType.Input, "Diffuse") != null;
        }

        /// <summary>
        /// Empties Inputs through a cast to List&lt;NodeConnector&gt;, then registers the stored
        /// connector fields again in the fixed order listed.
        /// </summary>
        public void FixConnectors()
        {
            (Inputs as List<NodeConnector>).Clear();

            AddConnector(m_MatBaseColorConnector);
            AddConnector(m_MatBaseColorConnector);
            AddConnector(m_MatMetalMaskConnector);
            AddConnector(m_MatReflectanceConnector);
            AddConnector(m_MatRoughnessConnector);
            AddConnector(m_MatEmissiveColorConnector);
            AddConnector(m_MatOpacityConnector);
            AddConnector(m_MatNormalConnector);
            AddConnector(m_MatRefractionConnector);
            AddConnector(m_MatWorldPositionOffsetConnector);
        }
    }
}
