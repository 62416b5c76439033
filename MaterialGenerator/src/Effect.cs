/*
 * Builds the vertex and pixel shader source for one material permutation, chosen by transform
 * type, render usage and back end, and registers the parameters it needs on the parent material.
 * Each AddXxx method declares inputs, globals or varyings and appends code to VMain or PMain on
 * its first call, then keeps the result in a private field. Pixel-side methods mostly call their
 * vertex partner, add a matching output and input varying pair, and emit the copy in the vertex
 * main function. Statements are emitted in the order their dependencies are first met. Every
 * request has to come before GenerateEffect joins the stages.
 */
using AlnoTix;
using System;

namespace MaterialGenerator
{
    // A shader effect (most likely just for one shader type)
    public class Effect
    {
        /// <summary>
        /// Bit flags for engine parameters; the constructor starts them at zero and nothing else in
        /// this class sets them.
        /// </summary>
        public ushort m_EngineParamFlags { get; set; }
        /// <summary>
        /// Skinned and Instanced are computed from this value on every read. The value in force
        /// when a method first runs decides which code that method emits. Cached fields are not
        /// rebuilt if the value changes later, so code emitted before a change keeps the old
        /// transform path.
        /// </summary>
        public ETransformType TransformType { get; set; }
        /// <summary>
        /// Only AddShaderFlags reads this. It maps Forward, Deferred, Depth and Shadow to the
        /// matching parameter flag, and any other value adds no usage flag. None of the emitted
        /// shader code depends on it.
        /// </summary>
        public EShaderUsage ShaderUsage { get; set; } // type of shader to generate
        /// <summary>
        /// This is the back end. The constructor uses its runtime type to choose the shader class
        /// and the pixel input struct type. Most methods query GetGeneratorType, GetMatrixOrder or
        /// GetUniformsMatrixOrder on it when they first run, and the answer is baked into the
        /// cached result.
        /// </summary>
        public ShaderCodeGenerator ShaderCodeGenerator { get; set; }

        /// <summary>
        /// The owning material. Parameters are registered on it and the billboard, decal,
        /// normal-map and back-face options are read from it. AddParameter returns false when it is
        /// null; the other members read it without a null check.
        /// </summary>
        private Material m_ParentMaterial;

        #region Predefined ShaderVariables

        /// <summary>
        /// Every field in this region is a cache. Null means the matching AddXxx method has not run
        /// yet. Once set, a field holds a declared local, an input, a global or, for values such as
        /// the camera position, wind data and random data, a bare expression that is written out
        /// again wherever its copy is used. Vertex fields are valid in VMain and pixel fields in
        /// PMain.
        /// </summary>
        private ShaderVariable m_VertexVertexColor;
        private ShaderVariable m_PixelVertexColor;

        /// <summary>
        /// When the material is not billboarding, AddVertexWorldMatrix stores this same object in
        /// m_VertexWorldMatrix, so both fields then refer to one declaration and no extra code is
        /// emitted.
        /// </summary>
        private ShaderVariable m_VertexWorldMatrixNoBillboard;
        private ShaderVariable m_VertexWorldMatrix;
        /// <summary>
        /// The palette is the whole bone array. The four single matrices are locals chosen from it
        /// with the .x, .y, .z and .w bone indices of the vertex.
        /// </summary>
        private ShaderVariable m_VertexBoneMatrices;
        private ShaderVariable m_VertexBoneMatrix1;
        private ShaderVariable m_VertexBoneMatrix2;
        private ShaderVariable m_VertexBoneMatrix3;
        private ShaderVariable m_VertexBoneMatrix4;
        
        /// <summary>
        /// Vertex and pixel copies of the same global are kept in separate fields, because each
        /// stage registers its own declaration of global_View, global_Projection and the others
        /// with its own Shader.
        /// </summary>
        private ShaderVariable m_VertexViewMatrix;
        private ShaderVariable m_VertexProjectionMatrix;
        private ShaderVariable m_VertexViewProjectionMatrix;
        private ShaderVariable m_PixelViewMatrix;
        private ShaderVariable m_PixelInvViewMatrix;
        private ShaderVariable m_PixelProjectionMatrix;
        private ShaderVariable m_PixelViewProjectionMatrix;
        private ShaderVariable m_VertexBoneWeights;
        private ShaderVariable m_VertexBoneIndices;

        private ShaderVariable m_VertexLightPropertyMatrix;
        private ShaderVariable m_PixelLightPropertyMatrix;
        private ShaderVariable m_VertexFogPropertyMatrix;
        private ShaderVariable m_PixelFogPropertyMatrix;
        /// <summary>
        /// Slots 0 to 2 hold the three per-instance float4 streams. AddVertexInstanceMatrix maps id
        /// 1 to slot 0, so a slot index is the id minus one.
        /// </summary>
        private ShaderVariable[] m_VertexInstanceMatrix = new ShaderVariable[3];

        private ShaderVariable m_VertexLocalPosition;
        private ShaderVariable m_VertexWorldPosition;
        private ShaderVariable m_VertexViewPosition;
        private ShaderVariable m_VertexProjectedPosition;
        private ShaderVariable m_VertexScreenPosition;

        private ShaderVariable m_PixelLocalPosition;
        private ShaderVariable m_PixelWorldPosition;
        private ShaderVariable m_PixelInverseWorldMatrix;
        private ShaderVariable m_PixelProjectedPosition;
        private ShaderVariable m_PixelScreenPosition;
        private ShaderVariable m_PixelUVPosition;
        private ShaderVariable m_VertexObjectWorldPosition;
        private ShaderVariable m_PixelObjectWorldPosition;

        /// <summary>
        /// Depth here is view-space z. The normalized form divides it by global_ViewInfo.x, and
        /// both have pixel copies passed through varyings.
        /// </summary>
        private ShaderVariable m_VertexDepth;
        private ShaderVariable m_VertexDepthNormalized;
        private ShaderVariable m_PixelDepth;
        private ShaderVariable m_PixelDepthNormalized;

        private ShaderVariable m_VertexLocalNormal;
        private ShaderVariable m_VertexLocalNormalNormalized;
        private ShaderVariable m_VertexWorldNormal;
        private ShaderVariable m_VertexWorldNormalNormalized;
        private ShaderVariable m_PixelLocalNormal;
        private ShaderVariable m_PixelLocalNormalNormalized;
        private ShaderVariable m_PixelWorldNormal;
        private ShaderVariable m_PixelWorldNormalNormalized;

        private ShaderVariable m_VertexLocalBinormal;
        private ShaderVariable m_VertexLocalBinormalNormalized;
        private ShaderVariable m_VertexWorldBinormal;
        private ShaderVariable m_VertexWorldBinormalNormalized;
        private ShaderVariable m_PixelLocalBinormal;
        private ShaderVariable m_PixelLocalBinormalNormalized;
        private ShaderVariable m_PixelWorldBinormal;
        private ShaderVariable m_PixelWorldBinormalNormalized;

        private ShaderVariable m_VertexLocalTangent;
        private ShaderVariable m_VertexLocalTangentNormalized;
        private ShaderVariable m_VertexWorldTangent;
        private ShaderVariable m_VertexWorldTangentNormalized;
        private ShaderVariable m_PixelLocalTangent;
        private ShaderVariable m_PixelLocalTangentNormalized;
        private ShaderVariable m_PixelWorldTangent;
        private ShaderVariable m_PixelWorldTangentNormalized;

        /// <summary>
        /// The quaternion input and the tangent frame decoded from it are set together by
        /// AddVertexLocalTangentFrame, which treats the pair as created as soon as either field is
        /// non-null.
        /// </summary>
        private ShaderVariable m_VertexLocalQTangent;
        private ShaderVariable m_VertexLocalTangentFrame;

        private ShaderVariable m_VertexNBT;
        private ShaderVariable m_PixelNBT;

        private ShaderVariable m_VertexCameraWorldPosition;
        private ShaderVariable m_PixelCameraWorldPosition;

        private ShaderVariable m_VertexWorldView;
        private ShaderVariable m_VertexWorldViewNormalized;
        private ShaderVariable m_PixelWorldView;
        private ShaderVariable m_PixelWorldViewNormalized;

        private ShaderVariable m_VertexTangentView;
        private ShaderVariable m_PixelTangentView;

        /// <summary>
        /// Height and distance fog factors are computed per vertex. The pixel fields hold
        /// interpolated copies of those factors; PMain never recomputes them.
        /// </summary>
        private ShaderVariable m_VertexHeightFog;
        private ShaderVariable m_PixelHeightFog;

        private ShaderVariable m_VertexDistanceFog;
        private ShaderVariable m_PixelDistanceFog;

        /// <summary>
        /// The scene depth, GBuffer2 and scene samplers are declared as globals, together with a
        /// point-filter, mirror-address sampler state whose name comes from Texture2DNode.
        /// </summary>
        private ShaderVariable m_VertexSceneDepthSampler;
        private ShaderVariable m_PixelSceneDepthSampler;
        private ShaderVariable m_PixelGBuffer2Sampler;
        private ShaderVariable m_PixelSceneSampler;

        private ShaderVariable m_VertexWindDirection;
        private ShaderVariable m_VertexWindSpeed;
        private ShaderVariable m_PixelWindDirection;
        private ShaderVariable m_PixelWindSpeed;

        /// <summary>
        /// These fields serve surface decals (IsDecalMaterial). Position and basis are computed in
        /// decal space in the vertex shader, while dimensions and tiling are plain globals that
        /// each stage declares for itself.
        /// </summary>
        private ShaderVariable m_VertexDecalViewMatrix;
        private ShaderVariable m_PixelDecalViewMatrix;
        private ShaderVariable m_VertexDecalSpacePosition;
        private ShaderVariable m_PixelDecalSpacePosition;
        private ShaderVariable m_VertexDecalSpaceNormal;
        private ShaderVariable m_VertexDecalSpaceBinormal;
        private ShaderVariable m_VertexDecalSpaceTangent;
        private ShaderVariable m_PixelDecalSpaceNormal;
        private ShaderVariable m_PixelDecalSpaceBinormal;
        private ShaderVariable m_PixelDecalSpaceTangent;
        private ShaderVariable m_VertexDecalDimensions;
        private ShaderVariable m_PixelDecalDimensions;
        private ShaderVariable m_VertexDecalTilingAndOffset;
        private ShaderVariable m_PixelDecalTilingAndOffset;

        /// <summary>
        /// The arrays are indexed by UV channel, and the bounds checks in the texcoord methods use
        /// their lengths, so Material.MAX_TEXCOORD_COUNT is the number of valid channels. In the
        /// volumetric-decal path, pixel slot 0 holds a local computed in PMain rather than an
        /// interpolated input.
        /// </summary>
        private ShaderVariable[] m_VertexTexCoords = new ShaderVariable[Material.MAX_TEXCOORD_COUNT];
        private ShaderVariable[] m_PixelTexCoords = new ShaderVariable[Material.MAX_TEXCOORD_COUNT];

        /// <summary>
        /// The random data needs the instance ID. With the eMatGenType_PSSL_PS4 generator, each
        /// instance matrix also pulls it in.
        /// </summary>
        private ShaderVariable m_VertexInstanceID;
        private ShaderVariable m_VertexRandomData;
        private ShaderVariable m_PixelRandomData;

        /// <summary>
        /// Holds the float sign built in PMain, except with eMatGenType_PSSL_PS4, where it is the
        /// raw pixel input. All the normal-flipping code multiplies by this value.
        /// </summary>
        private ShaderVariable m_PixelFrontFace;

        /// <summary>
        /// There are five render-target outputs, one for each of the COLOR0 to COLOR4 semantics
        /// reserved on PixelOutputStruct.
        /// </summary>
        private ShaderVariable[] m_PixelOutputColor = new ShaderVariable[5];

        #endregion

        /// <summary>
        /// True for both skinned transform types. This choice decides between bone-weighted and
        /// world-matrix transforms for positions and directions, and between the Skinned and Static
        /// flags placed on parameters.
        /// </summary>
        public bool Skinned
        {
            get
            {
                // StaticInstanced counts as not skinned. SkinnedInstanced counts as both skinned
                // and instanced. A transform type that is neither of the skinned values is treated
                // as static by every skinned-or-static choice in this class.
                return TransformType == ETransformType.eTransformType_Skinned || TransformType == ETransformType.eTransformType_SkinnedInstanced;
            }
        }
        /// <summary>
        /// True for both instanced transform types. When set, the world matrix is built from
        /// per-instance vertex inputs rather than read from a uniform.
        /// </summary>
        public bool Instanced
        {
            get
            {
                return TransformType == ETransformType.eTransformType_StaticInstanced || TransformType == ETransformType.eTransformType_SkinnedInstanced;
            }
        }

        /// <summary>
        /// Vertex colour counts as enabled once AddVertexVertexColor has run at least once; there
        /// is no other way to turn it on.
        /// </summary>
        public bool VertexColorEnabled
        {
            get
            {
                return m_VertexVertexColor != null;
            }
        }
        /// <summary>
        /// Counts the vertex texture coordinate slots that have been created. For non-decal
        /// materials, asking for index n also creates every slot below n, so the count is the
        /// highest index requested plus one. A decal material only ever fills slot 0.
        /// </summary>
        public int UVCount
        {
            get
            {
                int count = 0;
                // Only vertex slots are counted. The volumetric-decal branch of AddPixelTexCoords
                // fills pixel slot 0 without touching the vertex array, so in that path this count
                // can stay 0 even though the pixel shader uses texture coordinates.
                foreach (ShaderVariable tc in m_VertexTexCoords)
                {
                    if (tc != null)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        //extra effect techniques
        public bool IsRefracting { get; set; }
        /// <summary>
        /// Like IsRefracting, this flag and the two after it are set to false by the constructor
        /// and are not read anywhere in this class. They are state kept for callers.
        /// </summary>
        public bool IsUsingWorldPositionOffset { get; set; }
        public bool IsDiscardingPixels { get; set; }
        public bool IsAlphaTestingSeeThrough { get; set; }

        /// <summary>
        /// Most pixel-side methods grow VertexOutputStruct and PixelInputStruct in pairs, adding
        /// the same name and semantic kind to both so the two layouts stay aligned. The front-face
        /// input is the case that exists only on the pixel side. The geometry structs stay null
        /// after construction.
        /// </summary>
        public ShaderStruct VertexInputStruct { get; private set; }
        public ShaderStruct VertexOutputStruct { get; private set; }
        public ShaderStruct GeometryInputStruct { get; private set; }
        public ShaderStruct GeometryOutputStruct { get; private set; }
        public ShaderStruct PixelInputStruct { get; private set; }
        public ShaderStruct PixelOutputStruct { get; private set; }

        /// <summary>
        /// GenerateEffect emits each of these that is non-null. VMain, GMain and PMain read
        /// MainFunction from these properties on every access, so replacing a shader after code has
        /// been emitted also changes the main function that later calls write into.
        /// </summary>
        public Shader VertexShader { get; set; }
        public Shader GeometryShader { get; set; }
        public Shader PixelShader { get; set; }

        /// <summary>
        /// Returns null until a vertex shader exists. Every generator method that writes vertex
        /// code goes through this and would throw if VertexShader were null.
        /// </summary>
        public ShaderFunction VMain
        {
            get
            {
                if (VertexShader != null)
                {
                    return VertexShader.MainFunction;
                }
                return null;
            }
        }
        /// <summary>
        /// No method in this class writes geometry-stage code, and the constructor leaves
        /// GeometryShader null. This property is therefore null unless a caller assigns a geometry
        /// shader.
        /// </summary>
        public ShaderFunction GMain
        {
            get
            {
                if (GeometryShader != null)
                {
                    return GeometryShader.MainFunction;
                }
                return null;
            }
        }
        /// <summary>
        /// This is the pixel counterpart of VMain. Every method that writes pixel code reaches the
        /// pixel main function through it, so PixelShader must be set.
        /// </summary>
        public ShaderFunction PMain
        {
            get
            {
                if (PixelShader != null)
                {
                    return PixelShader.MainFunction;
                }
                return null;
            }
        }

        /// <summary>
        /// The reserved semantics stop the input and output structs from handing these slots to
        /// other variables. Many of the fixed vertex streams below use them explicitly; for
        /// example, the instance matrices take COLOR1 to COLOR3 and the vertex colour takes COLOR0.
        /// </summary>
        public Effect(Material parent, ETransformType transformType, EShaderUsage shaderUsage, ShaderCodeGenerator shaderCodeGenerator)
        {
            m_ParentMaterial = parent;
            m_EngineParamFlags = 0;
            TransformType = transformType;
            ShaderUsage = shaderUsage;
            ShaderCodeGenerator = shaderCodeGenerator;

            IsRefracting = false;
            IsUsingWorldPositionOffset = false;
            IsDiscardingPixels = false;
            IsAlphaTestingSeeThrough = false;

            // Vertex streams get fixed slots. The reserved semantics cover the slots later
            // requested by index, for example POSITION0 for the position, BLENDWEIGHT0 and
            // BLENDINDICES0 for skinning, and TEXCOORD0 to TEXCOORD3. AddVertexTexCoords passes
            // the channel number as the semantic index for those.
            VertexInputStruct = new ShaderStruct(ShaderCodeGenerator, Types.VertexInput);
            VertexInputStruct.AddReservedSemantic("POSITION0");
            VertexInputStruct.AddReservedSemantic("NORMAL0");
            VertexInputStruct.AddReservedSemantic("BINORMAL0");
            VertexInputStruct.AddReservedSemantic("TANGENT0");
            VertexInputStruct.AddReservedSemantic("TEXCOORD0");
            VertexInputStruct.AddReservedSemantic("TEXCOORD1");
            VertexInputStruct.AddReservedSemantic("TEXCOORD2");
            VertexInputStruct.AddReservedSemantic("TEXCOORD3");
            VertexInputStruct.AddReservedSemantic("COLOR0");
            VertexInputStruct.AddReservedSemantic("COLOR1");
            VertexInputStruct.AddReservedSemantic("COLOR2");
            VertexInputStruct.AddReservedSemantic("COLOR3");
            VertexInputStruct.AddReservedSemantic("BLENDWEIGHT0");
            VertexInputStruct.AddReservedSemantic("BLENDINDICES0");

            // No semantics are reserved on the vertex output. Varyings added without an index take
            // whatever slot the struct assigns next, in the order the pixel-side methods are first
            // called.
            VertexOutputStruct = new ShaderStruct(ShaderCodeGenerator, Types.VertexOutput);

            GeometryInputStruct = null;
            GeometryOutputStruct = null;

            // For Metal, the fragment stage reads the vertex output layout directly, so the pixel
            // input struct is built with the VertexOutput type instead of PixelInput.
            if (ShaderCodeGenerator is MetalSLCodeGenerator)
            {
                PixelInputStruct = new ShaderStruct(ShaderCodeGenerator, Types.VertexOutput);
            }
            else
            {
                PixelInputStruct = new ShaderStruct(ShaderCodeGenerator, Types.PixelInput);
            }

            // Pixel outputs COLOR0 to COLOR4 are reserved so that each render target added by
            // AddPixelOutputColor keeps a semantic index equal to its array index.
            PixelOutputStruct = new ShaderStruct(ShaderCodeGenerator, Types.PixelOutput);
            PixelOutputStruct.AddReservedSemantic("COLOR0");
            PixelOutputStruct.AddReservedSemantic("COLOR1");
            PixelOutputStruct.AddReservedSemantic("COLOR2");
            PixelOutputStruct.AddReservedSemantic("COLOR3");
            PixelOutputStruct.AddReservedSemantic("COLOR4");

            // Choose the shader class that matches the back end. No geometry shader is created
            // here; GenerateEffect skips any stage that is null.
            if (ShaderCodeGenerator is MetalSLCodeGenerator)
            {
                VertexShader = new ShaderMSL(ShaderCodeGenerator, "Vertex shader", VertexInputStruct, VertexOutputStruct);
                PixelShader = new ShaderMSL(ShaderCodeGenerator, "Fragment shader", PixelInputStruct, PixelOutputStruct);
            }
            else if (ShaderCodeGenerator is PSSLPS4CodeGenerator)
            {
                VertexShader = new ShaderPSSL(ShaderCodeGenerator, "Vertex shader", VertexInputStruct, VertexOutputStruct);
                PixelShader = new ShaderPSSL(ShaderCodeGenerator, "Fragment shader", PixelInputStruct, PixelOutputStruct);
            }
            else
            {
                VertexShader = new Shader(ShaderCodeGenerator, "Vertex shader", VertexInputStruct, VertexOutputStruct);
                PixelShader = new Shader(ShaderCodeGenerator, "Fragment shader", PixelInputStruct, PixelOutputStruct);
            }

            GeometryShader = null;

            // Reference fields already start as null in C#, so this block only spells out the
            // empty starting state. Elements of the texture-coordinate and output-colour arrays
            // are null from the moment the arrays are created.
            m_VertexVertexColor = null;
            m_PixelVertexColor = null;

            m_VertexWorldMatrixNoBillboard = null;
            m_VertexWorldMatrix = null;
            m_VertexBoneMatrices = null;
            m_VertexBoneMatrix1 = null;
            m_VertexBoneMatrix2 = null;
            m_VertexBoneMatrix3 = null;
            m_VertexBoneMatrix4 = null;

            m_VertexViewMatrix = null;
            m_VertexProjectionMatrix = null;
            m_VertexViewProjectionMatrix = null;
            m_PixelViewMatrix = null;
            m_PixelInvViewMatrix = null;
            m_PixelProjectionMatrix = null;
            m_PixelViewProjectionMatrix = null;
            m_VertexBoneWeights = null;
            m_VertexBoneIndices = null;

            m_VertexLightPropertyMatrix = null;
            m_PixelLightPropertyMatrix = null;
            m_VertexFogPropertyMatrix = null;
            m_PixelFogPropertyMatrix = null;
            m_VertexInstanceMatrix[0] = null;
            m_VertexInstanceMatrix[1] = null;
            m_VertexInstanceMatrix[2] = null;

            m_VertexLocalPosition = null;
            m_VertexWorldPosition = null;
            m_VertexViewPosition = null;
            m_VertexProjectedPosition = null;

            m_PixelLocalPosition = null;
            m_PixelWorldPosition = null;
            m_PixelInverseWorldMatrix = null;
            m_PixelProjectedPosition = null;
            m_PixelScreenPosition = null;
            m_PixelUVPosition = null;
            m_VertexObjectWorldPosition = null;
            m_PixelObjectWorldPosition = null;

            m_VertexDepth = null;
            m_VertexDepthNormalized = null;
            m_PixelDepth = null;
            m_PixelDepthNormalized = null;

            m_VertexLocalNormal = null;
            m_VertexLocalNormalNormalized = null;
            m_VertexWorldNormal = null;
            m_VertexWorldNormalNormalized = null;
            m_PixelLocalNormal = null;
            m_PixelLocalNormalNormalized = null;
            m_PixelWorldNormal = null;
            m_PixelWorldNormalNormalized = null;

            m_VertexLocalBinormal = null;
            m_VertexLocalBinormalNormalized = null;
            m_VertexWorldBinormal = null;
            m_VertexWorldBinormalNormalized = null;
            m_PixelLocalBinormal = null;
            m_PixelLocalBinormalNormalized = null;
            m_PixelWorldBinormal = null;
            m_PixelWorldBinormalNormalized = null;

            m_VertexLocalTangent = null;
            m_VertexWorldTangentNormalized = null;
            m_PixelWorldTangent = null;

            m_VertexNBT = null;
            m_PixelNBT = null;

            m_VertexCameraWorldPosition = null;
            m_PixelCameraWorldPosition = null;

            m_VertexWorldView = null;
            m_VertexWorldViewNormalized = null;
            m_PixelWorldView = null;
            m_PixelWorldViewNormalized = null;

            m_VertexTangentView = null;
            m_PixelTangentView = null;

            m_VertexHeightFog = null;
            m_PixelHeightFog = null;

            m_VertexDistanceFog = null;
            m_PixelDistanceFog = null;

            m_VertexSceneDepthSampler = null;
            m_PixelSceneDepthSampler = null;
            m_PixelGBuffer2Sampler = null;
            m_PixelSceneSampler = null;

            m_VertexWindDirection = null;
            m_VertexWindSpeed = null;
            m_PixelWindDirection = null;
            m_PixelWindSpeed = null;

            m_VertexDecalViewMatrix = null;
            m_PixelDecalViewMatrix = null;
            m_VertexDecalSpacePosition = null;
            m_PixelDecalSpacePosition = null;
            m_VertexDecalSpaceNormal = null;
            m_VertexDecalSpaceBinormal = null;
            m_VertexDecalSpaceTangent = null;
            m_PixelDecalSpaceNormal = null;
            m_PixelDecalSpaceBinormal = null;
            m_PixelDecalSpaceTangent = null;
            m_VertexDecalDimensions = null;
            m_PixelDecalDimensions = null;
            m_VertexDecalTilingAndOffset = null;
            m_PixelDecalTilingAndOffset = null;

            m_VertexInstanceID = null;
            m_VertexRandomData = null;
            m_PixelRandomData = null;

            m_PixelFrontFace = null;
        }

        /// <summary>
        /// Joins the generated stages in vertex, geometry, pixel order. A blank line separates each
        /// stage from the next; nothing follows the last one. A null stage adds nothing at all, not
        /// even a separator.
        /// </summary>
        public string GenerateEffect(string filename, EShaderType shaderType, bool earlyDepthStencil, EUsage usage)
        {
            string shader = string.Empty;
            // All AddXxx requests must be made before this call. Each stage turns its structs and
            // main function into text here, and anything added afterwards is not in the returned
            // string.
            if (VertexShader != null)
            {
                // The same filename, shader type, early depth-stencil flag and usage are passed
                // unchanged to every stage.
                shader += VertexShader.GenerateShaderCode(filename, shaderType, earlyDepthStencil, usage);
                shader += "\n\n";
            }
            if (GeometryShader != null)
            {
                shader += GeometryShader.GenerateShaderCode(filename, shaderType, earlyDepthStencil, usage);
                shader += "\n\n";
            }
            if (PixelShader != null)
            {
                shader += PixelShader.GenerateShaderCode(filename, shaderType, earlyDepthStencil, usage);
            }
            return shader;
        }
        /// <summary>
        /// Removes duplicates against the parent material's parameter list. If an equal parameter
        /// already exists, the new flags are merged into it, the caller's reference is replaced by
        /// the existing instance, and the method returns false. Otherwise the parameter is flagged,
        /// added, and the method returns true. All six overloads follow the same rules.
        /// </summary>
        public bool AddParameter(ref MaterialScalarParameter scalarParam)
        {
            // With no parent material, nothing is searched, merged or stored, and the caller's
            // reference is left as it was. The false result then looks the same as the duplicate
            // case.
            if (m_ParentMaterial != null)
            {
                // The list is searched linearly with the parameter's own Equals, so the first
                // equal entry wins. The Add happens only after the loop has finished, so the
                // collection is never changed while it is being enumerated.
                foreach(MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(scalarParam))
                    {
                        // Example: an entry first registered by a static forward effect carries
                        // Static and Forward. When a skinned deferred effect meets it, the
                        // incoming flags are ORed in and AddShaderFlags adds Skinned and Deferred.
                        // The shared entry then covers both permutations, plus any back-end flag.
                        p.ShaderFlags |= scalarParam.ShaderFlags;
                        AddShaderFlags(p);
                        // The caller's reference is swapped for the stored instance so that later
                        // flag updates land on the shared object. The "as" cast leaves null if the
                        // equal entry has a different concrete type.
                        scalarParam = p as MaterialScalarParameter;
                        return false;
                    }
                }
                // A new parameter is flagged for this permutation before it is stored, so it never
                // sits in the list without the flags of the effect that first asked for it.
                AddShaderFlags(scalarParam);
                m_ParentMaterial.Parameters.Add(scalarParam);
                return true;
            }
            return false;
        }
        public bool AddParameter(ref MaterialVector2Parameter vectorParam)
        {
            if (m_ParentMaterial != null)
            {
                foreach (MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(vectorParam))
                    {
                        p.ShaderFlags |= vectorParam.ShaderFlags;
                        AddShaderFlags(p);
                        vectorParam = p as MaterialVector2Parameter;
                        return false;
                    }
                }
                AddShaderFlags(vectorParam);
                m_ParentMaterial.Parameters.Add(vectorParam);
                return true;
            }
            return false;
        }
        public bool AddParameter(ref MaterialVector3Parameter vectorParam)
        {
            if (m_ParentMaterial != null)
            {
                foreach (MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(vectorParam))
                    {
                        p.ShaderFlags |= vectorParam.ShaderFlags;
                        AddShaderFlags(p);
                        vectorParam = p as MaterialVector3Parameter;
                        return false;
                    }
                }
                AddShaderFlags(vectorParam);
                m_ParentMaterial.Parameters.Add(vectorParam);
                return true;
            }
            return false;
        }
        public bool AddParameter(ref MaterialVector4Parameter vectorParam)
        {
            if (m_ParentMaterial != null)
            {
                foreach (MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(vectorParam))
                    {
                        p.ShaderFlags |= vectorParam.ShaderFlags;
                        AddShaderFlags(p);
                        vectorParam = p as MaterialVector4Parameter;
                        return false;
                    }
                }
                AddShaderFlags(vectorParam);
                m_ParentMaterial.Parameters.Add(vectorParam);
                return true;
            }
            return false;
        }
        public bool AddParameter(ref MaterialTexture2DParameter tex2DParam)
        {
            if (m_ParentMaterial != null)
            {
                foreach (MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(tex2DParam))
                    {
                        p.ShaderFlags |= tex2DParam.ShaderFlags;
                        AddShaderFlags(p);
                        tex2DParam = p as MaterialTexture2DParameter;
                        return false;
                    }
                }
                AddShaderFlags(tex2DParam);
                m_ParentMaterial.Parameters.Add(tex2DParam);
                return true;
            }
            return false;
        }
        public bool AddParameter(ref MaterialSamplerStateParameter ssParam)
        {
            if (m_ParentMaterial != null)
            {
                foreach (MaterialParameter p in m_ParentMaterial.Parameters)
                {
                    if (p.Equals(ssParam))
                    {
                        p.ShaderFlags |= ssParam.ShaderFlags;
                        AddShaderFlags(p);
                        ssParam = p as MaterialSamplerStateParameter;
                        return false;
                    }
                }
                AddShaderFlags(ssParam);
                m_ParentMaterial.Parameters.Add(ssParam);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Marks which permutation the parameter belongs to: skinned or static, the render usage,
        /// and the back end. Flags are only ever ORed in, so a parameter shared across effects
        /// builds up every permutation that uses it. A usage or generator not listed here adds no
        /// flag for that part.
        /// </summary>
        private void AddShaderFlags(MaterialParameter materialParameter)
        {
            // Each call adds exactly one of Skinned and Static. A parameter shared by several
            // effects can still end up carrying both, because flags are never cleared.
            if (Skinned)
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Skinned;
            }
            else
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Static;
            }
            // Example: a skinned deferred effect generated with eMatGenType_HLSL_DX11 adds
            // Skinned, Deferred and DX11 to the parameter.
            switch (ShaderUsage)
            {
            case EShaderUsage.eShaderUsage_Forward:
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Forward;
                break;
            case EShaderUsage.eShaderUsage_Deferred:
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Deferred;
                break;
            case EShaderUsage.eShaderUsage_Depth:
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Depth;
                break;
            case EShaderUsage.eShaderUsage_Shadow:
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_Shadow;
                break;
            }

            // The generator type is queried again for each comparison. eMatGenType_MSL_MAC, and
            // any type not compared here, leave the back-end flags untouched.
            if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11)
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_DX11;
            }
            else
            if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL)
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_OGL;
            }
            else
            if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_PSSL;
            }
            else
            if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX)
            {
                materialParameter.ShaderFlags |= EShaderFlag.eShaderFlag_NVN;
            }
        }

        /// <summary>
        /// Every AddXxx method below follows the same lazy pattern. The first call declares the
        /// inputs or emits the shader code, and caches the result. Later calls return a fresh
        /// ShaderVariable that carries only the type and name, so the declaring code is never
        /// emitted twice.
        /// </summary>
        public ShaderVariable AddVertexVertexColor()
        {
            if (m_VertexVertexColor == null)
            {
                // The vertex colour takes COLOR0 with the final argument set to 1. The instance
                // matrices use COLOR1 to COLOR3 for the rows of their world matrix.
                m_VertexVertexColor = VertexInputStruct.AddVariable(Types.Float4, "VertexColor", ESemantic.Color, 0, 1);
                // The cached name includes the prefix from AddInputVariableUseString, so the
                // copies handed to callers can be used in VMain as they are. Every input this
                // class adds through VertexInputStruct is prefixed in the same way.
                m_VertexVertexColor.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexVertexColor.VariableName;
            }
            return new ShaderVariable(m_VertexVertexColor.Type, m_VertexVertexColor.VariableName);
        }
        /// <summary>
        /// Passes the vertex colour through a varying. The copy line is written to the vertex main
        /// function only on the first call.
        /// </summary>
        public ShaderVariable AddPixelVertexColor()
        {
            if (m_PixelVertexColor == null)
            {
                ShaderVariable vertexColor = AddVertexVertexColor();
                // The varying is added without a semantic index, so the struct picks the next free
                // Color slot. The pixel input uses the same name and semantic kind so the two
                // stages line up.
                ShaderVariable colorVarying = VertexOutputStruct.AddVariable(Types.Float4, "VertexColor", ESemantic.Color);
                colorVarying.VariableName = "Out." + colorVarying.VariableName;
                m_PixelVertexColor = PixelInputStruct.AddVariable(Types.Float4, "VertexColor", ESemantic.Color);
                m_PixelVertexColor.VariableName = "In." + m_PixelVertexColor.VariableName;
                // AddVertexVertexColor is called first, so the input always exists by this point.
                // Any use of the pixel colour therefore also makes VertexColorEnabled true.
                VMain.AddCodeLine(VMain.Equalize(colorVarying, vertexColor).Code);
            }
            return new ShaderVariable(m_PixelVertexColor.Type, m_PixelVertexColor.VariableName);
        }

        /// <summary>
        /// The id must be 1, 2 or 3, because it indexes a three-slot array as id - 1. Any other
        /// value throws. The id also serves as the COLOR semantic index.
        /// </summary>
        public ShaderVariable AddVertexInstanceMatrix(int id)
        {
            if (m_VertexInstanceMatrix[id - 1] == null)
            {
                string mtxName = "InstanceMatrix" + id;
                // On PS4 the instance ID input is registered alongside the instance streams. The
                // returned value is not used here.
                if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
                {
                    AddVertexInstanceID();
                }
                // The semantic index equals the id, giving COLOR1 for id 1 through COLOR3 for id
                // 3. The constructor reserves all three.
                m_VertexInstanceMatrix[id - 1] = VertexInputStruct.AddVariable(Types.Float4, mtxName, ESemantic.Color, id);
                m_VertexInstanceMatrix[id - 1].VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexInstanceMatrix[id - 1].VariableName;
            }
            return new ShaderVariable(m_VertexInstanceMatrix[id - 1].Type, m_VertexInstanceMatrix[id - 1].VariableName);
        }
        /// <summary>
        /// This is the world matrix before any billboard rotation. The billboard code reads its
        /// translation and scale from it. A non-instanced effect reads it as a uniform whose 3x4 or
        /// 4x3 shape follows the uniform matrix order. An instanced effect builds it in the shader
        /// from three float4 streams.
        /// </summary>
        private ShaderVariable AddVertexWorldMatrixNoBillboard()
        {
            if (m_VertexWorldMatrixNoBillboard == null)
            {
                if (!Instanced)
                {
                    // GetUniformsMatrixOrder chooses the declared shape: col_major gives Float3x4
                    // and the other order gives Float4x3. The instanced branch below builds its
                    // matrix by GetMatrixOrder instead.
                    if (ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major)
                    {
                        VertexShader.AddGlobalVariable(Types.Float3x4, "WorldMatrix", out m_VertexWorldMatrixNoBillboard);
                    }
                    else
                    {
                        VertexShader.AddGlobalVariable(Types.Float4x3, "WorldMatrix", out m_VertexWorldMatrixNoBillboard);
                    }
                }
                else
                {
                    // The three float4 streams hold the twelve affine entries in sequence, and the
                    // fourth row or column is filled with 0,0,0,1. For example, column 1 takes
                    // im1.xyz, column 2 takes im1.w and im2.xy, column 3 takes im2.zw and im3.x,
                    // and column 4 takes im3.yzw with 1.
                    VMain.AddCommentLine("Create Instance World Matrix");
                    // The three streams are requested in the order 1, 2, 3, so their input
                    // declarations appear in that order. With eMatGenType_PSSL_PS4, the first
                    // request also registers the instance ID.
                    ShaderVariable im1 = AddVertexInstanceMatrix(1);
                    ShaderVariable im2 = AddVertexInstanceMatrix(2);
                    ShaderVariable im3 = AddVertexInstanceMatrix(3);

                    ShaderVariable matrix;
                    // This uses the shader-code matrix order, which can differ from the uniform
                    // matrix order used for the non-instanced uniform above.
                    if (ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major)
                    {
                        // Building the matrix
                        ShaderVariable col1 = VMain.Combine(
                            VMain.Mask(im1, Components.X, Components.None, Components.None, Components.None), 
                            VMain.Mask(im1, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(im1, Components.Z, Components.None, Components.None, Components.None),
                            VMain.CreateFloat(0.0f)
                            );
                        ShaderVariable col2 = VMain.Combine(
                            VMain.Mask(im1, Components.W, Components.None, Components.None, Components.None), 
                            VMain.Mask(im2, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(im2, Components.Y, Components.None, Components.None, Components.None),
                            VMain.CreateFloat(0.0f)
                            );
                        ShaderVariable col3 = VMain.Combine(
                            VMain.Mask(im2, Components.Z, Components.None, Components.None, Components.None), 
                            VMain.Mask(im2, Components.W, Components.None, Components.None, Components.None),
                            VMain.Mask(im3, Components.X, Components.None, Components.None, Components.None),
                            VMain.CreateFloat(0.0f)
                            );
                        ShaderVariable col4 = VMain.Combine(
                            VMain.Mask(im3, Components.Y, Components.None, Components.None, Components.None), 
                            VMain.Mask(im3, Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(im3, Components.W, Components.None, Components.None, Components.None), 
                            VMain.CreateFloat(1.0f)
                            );

                        // The matrix columns are already 16 byte aligned (the scalar arguments are actually filled in from the scalar component of the vector passed in)
                        ShaderVariable col1Var = VMain.DeclareVariable(col1.Type, "col1");
                        ShaderVariable col2Var = VMain.DeclareVariable(col2.Type, "col2");
                        ShaderVariable col3Var = VMain.DeclareVariable(col3.Type, "col3");
                        ShaderVariable col4Var = VMain.DeclareVariable(col4.Type, "col4");
                        // Each column is first declared as its own local and then assigned. The
                        // left side is rebuilt with Code as its name, which is how every first
                        // assignment after DeclareVariable is written in this class. Later
                        // reassignments, such as the forward vector in the world-axis billboard
                        // branch, pass the declared variable itself.
                        ShaderVariable col1VarMask = new ShaderVariable(col1Var.Type, col1Var.Code);
                        ShaderVariable col2VarMask = new ShaderVariable(col2Var.Type, col2Var.Code);
                        ShaderVariable col3VarMask = new ShaderVariable(col3Var.Type, col3Var.Code);
                        ShaderVariable col4VarMask = new ShaderVariable(col4Var.Type, col4Var.Code);
                        // The four assignments follow the four declarations, so CreateMat4x4 below
                        // refers to short local names rather than to the long Combine expressions.
                        VMain.AddCodeLine(VMain.Equalize(col1VarMask, col1).Code);
                        VMain.AddCodeLine(VMain.Equalize(col2VarMask, col2).Code);
                        VMain.AddCodeLine(VMain.Equalize(col3VarMask, col3).Code);
                        VMain.AddCodeLine(VMain.Equalize(col4VarMask, col4).Code);

                        matrix = VMain.CreateMat4x4(col1Var, col2Var, col3Var, col4Var);
                    }
                    else // row_major
                    {
                        // Look at the matrix as column major to get the right entries (just as in the original system)
                        ShaderVariable row1 = VMain.Combine(
                            VMain.Mask(im1, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(im1, Components.W, Components.None, Components.None, Components.None),
                            VMain.Mask(im2, Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(im3, Components.Y, Components.None, Components.None, Components.None));
                        ShaderVariable row2 = VMain.Combine(
                            VMain.Mask(im1, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(im2, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(im2, Components.W, Components.None, Components.None, Components.None),
                            VMain.Mask(im3, Components.Z, Components.None, Components.None, Components.None));
                        ShaderVariable row3 = VMain.Combine(
                            VMain.Mask(im1, Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(im2, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(im3, Components.X, Components.None, Components.None, Components.None), 
                            VMain.Mask(im3, Components.W, Components.None, Components.None, Components.None));
                        // The constant bottom row 0,0,0,1 takes the place of the 0s and the 1 that
                        // the column-major branch appends to its columns.
                        ShaderVariable row4 = VMain.CreateFloat4(0.0f, 0.0f, 0.0f, 1.0f);

                        // The matrix columns are already 16 byte aligned (the scalar arguments are actually filled in from the scalar component of the vector passed in)
                        ShaderVariable row1Var = VMain.DeclareVariable(row1.Type, "row1");
                        ShaderVariable row2Var = VMain.DeclareVariable(row2.Type, "row2");
                        ShaderVariable row3Var = VMain.DeclareVariable(row3.Type, "row3");
                        ShaderVariable row4Var = VMain.DeclareVariable(row4.Type, "row4");
                        ShaderVariable row1VarMask = new ShaderVariable(row1Var.Type, row1Var.Code);
                        ShaderVariable row2VarMask = new ShaderVariable(row2Var.Type, row2Var.Code);
                        ShaderVariable row3VarMask = new ShaderVariable(row3Var.Type, row3Var.Code);
                        ShaderVariable row4VarMask = new ShaderVariable(row4Var.Type, row4Var.Code);
                        VMain.AddCodeLine(VMain.Equalize(row1VarMask, row1).Code);
                        VMain.AddCodeLine(VMain.Equalize(row2VarMask, row2).Code);
                        VMain.AddCodeLine(VMain.Equalize(row3VarMask, row3).Code);
                        VMain.AddCodeLine(VMain.Equalize(row4VarMask, row4).Code);

                        matrix = VMain.CreateMat4x4(row1Var, row2Var, row3Var, row4Var);
                    }
                    // The built matrix is stored in a local named WorldMatrix, so later code can
                    // refer to it by the same name as the non-instanced uniform.
                    m_VertexWorldMatrixNoBillboard = VMain.DeclareVariable(matrix.Type, "WorldMatrix");
                    ShaderVariable temp = new ShaderVariable(m_VertexWorldMatrixNoBillboard.Type, m_VertexWorldMatrixNoBillboard.Code);
                    VMain.AddCodeLine(VMain.Equalize(temp, matrix).Code);
                    VMain.AddEmptyLine();
                }
            }
            // In the instanced branch, the returned name is the local WorldMatrix in VMain.
            // Otherwise it is the global created by AddGlobalVariable.
            return new ShaderVariable(m_VertexWorldMatrixNoBillboard.Type, m_VertexWorldMatrixNoBillboard.VariableName);
        }
        /// <summary>
        /// Returns the world matrix that positions and directions use. For billboarding materials
        /// it is the unbillboarded matrix with its rotation replaced by the billboard basis, while
        /// scale and translation are kept. For other materials it is simply the unbillboarded
        /// matrix.
        /// </summary>
        public ShaderVariable AddVertexWorldMatrix()
        {
            if (m_VertexWorldMatrix == null)
            {
                // IsBillboarding is read only on the first call. The branch taken is fixed from
                // then on, because the resulting matrix is cached.
                if (m_ParentMaterial.IsBillboarding)
                {
                    VMain.AddCommentLine("Billboarding");

                    // The billboard code indexes rows or columns by the shader-code order from
                    // GetMatrixOrder, even though the non-instanced world matrix was declared by
                    // the uniform order.
                    bool isMatrixColMajor = ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major;

                    // Requesting the unbillboarded matrix first places any instance-matrix
                    // construction above the billboard code in VMain. The scale and translation
                    // extraction further down reads that matrix.
                    ShaderVariable worldMtx = AddVertexWorldMatrixNoBillboard();

                    ShaderVariable defaultRightVector = VMain.CreateFloat3(1.0f, 0.0f, 0.0f);
                    ShaderVariable defaultUpVector = VMain.CreateFloat3(0.0f, 1.0f, 0.0f);
                    // The default forward vector is (0,1,0), the same as the up vector. Every
                    // alignment branch below overwrites the vectors it uses.
                    ShaderVariable defaultForwardVector = VMain.CreateFloat3(0.0f, 1.0f, 0.0f);

                    ShaderVariable forwardVector = defaultForwardVector;
                    ShaderVariable upVector = defaultUpVector;
                    ShaderVariable rightVector = defaultRightVector;

                    // Sphere alignment: forward points from the camera to the object. Right is
                    // up(0,1,0) x forward, normalized, and up is recomputed as forward x right, so
                    // the basis stays orthonormal. If forward is parallel to (0,1,0) the cross
                    // product is zero and normalizing it gives an undefined result.
                    if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.Sphere)
                    {
                        // The camera position is global_ViewPos.xyz, and the object position is
                        // the translation of the unbillboarded world matrix. Neither depends on
                        // the vertex, so every vertex of the object shares one forward vector.
                        ShaderVariable camPos = AddVertexCameraWorldPosition();
                        ShaderVariable objWorldPos = AddVertexObjectWorldPosition();

                        // Worked example: an object at (0,0,10) and a camera at the origin give
                        // forward (0,0,1). Then right = normalize(cross((0,1,0),(0,0,1))) =
                        // (1,0,0) and up = cross((0,0,1),(1,0,0)) = (0,1,0), which is the identity
                        // rotation.
                        ShaderVariable fwdVecUnnormalized = VMain.Subtract(objWorldPos, camPos);
                        ShaderVariable fwdVecNormalized = VMain.Normalize(fwdVecUnnormalized);
                        forwardVector = VMain.DeclareVariable(fwdVecNormalized.Type, "billboardForwardVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(forwardVector.Type, forwardVector.Code), fwdVecNormalized).Code);

                        ShaderVariable defUpXForward = VMain.Cross(defaultUpVector, forwardVector);
                        ShaderVariable rightVectorNormalized = VMain.Normalize(defUpXForward);
                        rightVector = VMain.DeclareVariable(rightVectorNormalized.Type, "billboardRightVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rightVector.Type, rightVector.Code), rightVectorNormalized).Code);

                        ShaderVariable upVectorUnnormalized = VMain.Cross(forwardVector, rightVector);
                        upVector = VMain.DeclareVariable(upVectorUnnormalized.Type, "billboardUpVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(upVector.Type, upVector.Code), upVectorUnnormalized).Code);
                    }
                    else if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.Camera)
                    {
                        ShaderVariable camPos = AddVertexCameraWorldPosition();
                        ShaderVariable objWorldPos = AddVertexObjectWorldPosition();

                        ShaderVariable fwdVecUnnormalized = VMain.Subtract(objWorldPos, camPos);
                        ShaderVariable fwdVecNormalized = VMain.Normalize(fwdVecUnnormalized);
                        forwardVector = VMain.DeclareVariable(fwdVecNormalized.Type, "billboardForwardVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(forwardVector.Type, forwardVector.Code), fwdVecNormalized).Code);

                        // In this branch, forward still points from the camera to the object, and
                        // up is read from the view matrix. Right is built from both, but forward
                        // is kept as computed. The three vectors are mutually perpendicular only
                        // when that direction is perpendicular to the camera's up vector.
                        ShaderVariable viewMtx = AddVertexViewMatrix();
                        ShaderVariable upVectorExtracted = null;
                        // A column-major view matrix stores the camera basis across columns, so up
                        // is gathered from the .y of each of the first three columns. In row-major
                        // order it is simply the xyz of row 1.
                        if (isMatrixColMajor)
                        {
                            upVectorExtracted = VMain.Combine(
                                VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(0)), Components.Y, Components.None, Components.None, Components.None),
                                VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.Y, Components.None, Components.None, Components.None),
                                VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(2)), Components.Y, Components.None, Components.None, Components.None)
                            );
                        }
                        else
                        {
                            upVectorExtracted = VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.X, Components.Y, Components.Z, Components.None);
                        }
                        upVector = VMain.DeclareVariable(upVectorExtracted.Type, "billboardUpVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(upVector.Type, upVector.Code), upVectorExtracted).Code);

                        ShaderVariable rightVectorUnnormalized = VMain.Cross(upVector, forwardVector);
                        ShaderVariable rightVectorNormalized = VMain.Normalize(rightVectorUnnormalized);
                        rightVector = VMain.DeclareVariable(rightVectorNormalized.Type, "billboardRightVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rightVector.Type, rightVector.Code), rightVectorNormalized).Code);
                    }
                    else if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.View)
                    {
                        // Right, up and forward are copied straight from the first three rows of
                        // the view rotation, gathered per column when col_major. No camera or
                        // object position is needed. With an identity view matrix they are
                        // (1,0,0), (0,1,0) and (0,0,1).
                        ShaderVariable viewMtx = AddVertexViewMatrix();

                        if (isMatrixColMajor)
                        {
                            ShaderVariable rightVector3 = VMain.Combine(
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(0)), Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(2)), Components.X, Components.None, Components.None, Components.None)
                            );
                            rightVector = VMain.DeclareVariable(rightVector3.Type, "billboardRightVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rightVector.Type, rightVector.Code), rightVector3).Code);

                            ShaderVariable upVector3 = VMain.Combine(
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(0)), Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(2)), Components.Y, Components.None, Components.None, Components.None)
                            );
                            upVector = VMain.DeclareVariable(upVector3.Type, "billboardUpVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(upVector.Type, upVector.Code), upVector3).Code);

                            ShaderVariable forwardVector3 = VMain.Combine(
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(0)), Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(2)), Components.Z, Components.None, Components.None, Components.None)
                            );
                            forwardVector = VMain.DeclareVariable(forwardVector3.Type, "billboardForwardVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(forwardVector.Type, forwardVector.Code), forwardVector3).Code);
                        }
                        else
                        {
                            ShaderVariable rightVector3 = VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(0)), Components.X, Components.Y, Components.Z, Components.None);
                            rightVector = VMain.DeclareVariable(rightVector3.Type, "billboardRightVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rightVector.Type, rightVector.Code), rightVector3).Code);

                            ShaderVariable upVector3 = VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(1)), Components.X, Components.Y, Components.Z, Components.None);
                            upVector = VMain.DeclareVariable(upVector3.Type, "billboardUpVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(upVector.Type, upVector.Code), upVector3).Code);

                            ShaderVariable forwardVector3 = VMain.Mask(VMain.Index(viewMtx, VMain.CreateInt(2)), Components.X, Components.Y, Components.Z, Components.None);
                            forwardVector = VMain.DeclareVariable(forwardVector3.Type, "billboardForwardVector");
                            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(forwardVector.Type, forwardVector.Code), forwardVector3).Code);
                        }
                    }
                    else if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.WorldX ||
                            m_ParentMaterial.BillboardAlignment == EBillboardAlignment.WorldY ||
                            m_ParentMaterial.BillboardAlignment == EBillboardAlignment.WorldZ)
                    {
                        // Worked example for WorldY: an object at (0,0,10) and a camera at (0,5,0)
                        // give forward = normalize(0,-5,10). cross((0,1,0), forward) normalizes to
                        // right (1,0,0), and the rebuilt forward,
                        // normalize(cross((1,0,0),(0,1,0))), is (0,0,1). The downward tilt toward
                        // the camera is removed, so the quad stays upright.
                        ShaderVariable camPos = AddVertexCameraWorldPosition();
                        ShaderVariable objWorldPos = AddVertexObjectWorldPosition();

                        ShaderVariable fwdVecUnnormalized = VMain.Subtract(objWorldPos, camPos);
                        ShaderVariable fwdVecNormalized = VMain.Normalize(fwdVecUnnormalized);
                        forwardVector = VMain.DeclareVariable(fwdVecNormalized.Type, "billboardForwardVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(forwardVector.Type, forwardVector.Code), fwdVecNormalized).Code);

                        // WorldX starts from the default right vector (1,0,0); WorldY and WorldZ
                        // replace it below. Whichever axis is chosen is stored in the variable
                        // named billboardUpVector.
                        ShaderVariable upOrRight3 = defaultRightVector;
                        if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.WorldY)
                        {
                            upOrRight3 = defaultUpVector;
                        }
                        else if (m_ParentMaterial.BillboardAlignment == EBillboardAlignment.WorldZ)
                        {
                            upOrRight3 = VMain.CreateFloat3(0.0f, 0.0f, 1.0f);
                        }

                        upVector = VMain.DeclareVariable(upOrRight3.Type, "billboardUpVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(upVector.Type, upVector.Code), upOrRight3).Code);

                        ShaderVariable rightVectorUnnormalized = VMain.Cross(upVector, forwardVector);
                        ShaderVariable rightVectorNormalized = VMain.Normalize(rightVectorUnnormalized);
                        rightVector = VMain.DeclareVariable(rightVectorNormalized.Type, "billboardRightVector");
                        VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rightVector.Type, rightVector.Code), rightVectorNormalized).Code);

                        // Forward is rebuilt as right x axis so that it is perpendicular to the
                        // locked axis. The assignment overwrites the already declared forward
                        // variable in place.
                        ShaderVariable forwardVectorUnnormalizedNew = VMain.Cross(rightVector, upOrRight3);
                        ShaderVariable forwardVectorNormalizedNew = VMain.Normalize(forwardVectorUnnormalizedNew);
                        VMain.AddCodeLine(VMain.Equalize(forwardVector, forwardVectorNormalizedNew).Code);
                    }

                    // Each per-axis scale is the length of one basis vector of the world matrix,
                    // for example a column (2,0,0) gives a scale of 2. Reapplying these scales
                    // keeps the object's size under the new rotation.
                    ShaderVariable scaleVector0 = null;
                    ShaderVariable scaleVector1 = null;
                    ShaderVariable scaleVector2 = null;
                    // In col_major order, each scale length gathers one component from each of
                    // indices 0, 1 and 2 of the unbillboarded matrix. In row-major order, it takes
                    // the xyz of rows 0, 1 and 2 directly.
                    if (isMatrixColMajor)
                    {
                        scaleVector0 = VMain.Length(VMain.Combine(
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(0)), Components.X, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(1)), Components.X, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(2)), Components.X, Components.None, Components.None, Components.None)
                            ));
                        scaleVector1 = VMain.Length(VMain.Combine(
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(0)), Components.Y, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(1)), Components.Y, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(2)), Components.Y, Components.None, Components.None, Components.None)
                        ));
                        scaleVector2 = VMain.Length(VMain.Combine(
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(0)), Components.Z, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(1)), Components.Z, Components.None, Components.None, Components.None), 
                            VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(2)), Components.Z, Components.None, Components.None, Components.None)
                        ));
                    }
                    else
                    {
                        scaleVector0 = VMain.Length(VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(0)), Components.X, Components.Y, Components.Z, Components.None));
                        scaleVector1 = VMain.Length(VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(1)), Components.X, Components.Y, Components.Z, Components.None));
                        scaleVector2 = VMain.Length(VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(2)), Components.X, Components.Y, Components.Z, Components.None));
                    }

                    // The diagonal scale matrix is given integer zeros for its off-diagonal
                    // entries. Its type is then forced to 3x3 for column-major or 4x3 for
                    // row-major, to match the rotation matrix it is multiplied with.
                    ShaderVariable scaleMatrix = VMain.CreateMat3x3(
                        scaleVector0, VMain.CreateInt(0), VMain.CreateInt(0),
                        VMain.CreateInt(0), scaleVector1, VMain.CreateInt(0),
                        VMain.CreateInt(0), VMain.CreateInt(0), scaleVector2);

                    // The same type, Float3x3 for col_major or Float4x3 otherwise, is used for the
                    // scale, rotation and product, so all three locals share one declared type.
                    Types matrixType = isMatrixColMajor ? Types.Float3x3 : Types.Float4x3;
                    scaleMatrix.Type = matrixType;
                    ShaderVariable scaleMatrixVar = VMain.DeclareVariable(matrixType, "scaleMatrix");
                    VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(scaleMatrixVar.Type, scaleMatrixVar.Code), scaleMatrix).Code);

                    ShaderVariable rotateMatrix = null;
                    if (isMatrixColMajor)
                    {
                        rotateMatrix = VMain.CreateMat3x3(rightVector, upVector, forwardVector);
                    } 
                    else
                    {
                        // In row-major order the basis vectors are laid out as columns by
                        // interleaving their components, so the rotation matrix matches the
                        // column-major constructor that takes three vectors.
                        rotateMatrix = VMain.CreateMat3x3(
                            VMain.Mask(rightVector, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(upVector, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(forwardVector, Components.X, Components.None, Components.None, Components.None),
                            VMain.Mask(rightVector, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(upVector, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(forwardVector, Components.Y, Components.None, Components.None, Components.None),
                            VMain.Mask(rightVector, Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(upVector, Components.Z, Components.None, Components.None, Components.None),
                            VMain.Mask(forwardVector, Components.Z, Components.None, Components.None, Components.None)
                        );
                    }
                    // The rotation expression is retagged with matrixType so that it carries the
                    // same type as the local it is assigned to. The scale matrix and the product
                    // are retagged the same way.
                    rotateMatrix.Type = matrixType;
                    ShaderVariable rotateMatrixVar = VMain.DeclareVariable(matrixType, "rotateMatrix");
                    VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(rotateMatrixVar.Type, rotateMatrixVar.Code), rotateMatrix).Code);

                    // The result is rotation multiplied by scale, so scaling is applied in the
                    // object's local axes before the billboard rotation.
                    ShaderVariable scaleRotateMatrix = VMain.MultiplyMatrix(rotateMatrixVar, scaleMatrixVar);
                    scaleRotateMatrix.Type = matrixType;
                    ShaderVariable scaleRotateMatrixVar = VMain.DeclareVariable(matrixType, "scaleRotateMatrix");
                    VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(scaleRotateMatrixVar.Type, scaleRotateMatrixVar.Code), scaleRotateMatrix).Code);

                    ShaderVariable vec0 = null;
                    ShaderVariable vec1 = null;
                    ShaderVariable vec2 = null;
                    ShaderVariable vec3 = null;
                    // In column-major order translation goes into a fourth column taken from
                    // worldMtx[3].xyz with w = 1. In row-major order it stays in the .w of each
                    // row, taken from the original rows, and the last row is 0,0,0,1.
                    if (isMatrixColMajor)
                    {
                        // Column-major example: the three basis columns of scaleRotateMatrix get 0
                        // in w, and the fourth vector is worldMtx[3].xyz with w = 1. A translation
                        // of (5,2,7) therefore ends up as (5,2,7,1).
                        vec0 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(0)), VMain.CreateInt(0));
                        vec1 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(1)), VMain.CreateInt(0));
                        vec2 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(2)), VMain.CreateInt(0));
                        vec3 = VMain.CreateVec4FromVec3AndScalar(VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(3)),
                            Components.X, Components.Y, Components.Z, Components.None), VMain.CreateFloat(1.0f));
                    }
                    else
                    {
                        // Row-major example: rows of the unbillboarded matrix ending in .w values
                        // 5, 2 and 7 keep those values, so the billboarded matrix still translates
                        // by (5,2,7).
                        vec0 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(0)), VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(0)), Components.W, Components.None, Components.None, Components.None));
                        vec1 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(1)), VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(1)), Components.W, Components.None, Components.None, Components.None));
                        vec2 = VMain.CreateVec4FromVec3AndScalar(VMain.Index(scaleRotateMatrixVar, VMain.CreateInt(2)), VMain.Mask(VMain.Index(worldMtx, VMain.CreateInt(2)), Components.W, Components.None, Components.None, Components.None));
                        vec3 = VMain.CreateVec4FromScalars(VMain.CreateFloat(0.0f), VMain.CreateFloat(0.0f), VMain.CreateFloat(0.0f), VMain.CreateFloat(1.0f));
                    }

                    // CreateMat4x4 receives the four vectors built above. The result is a local
                    // named worldMatrix, which differs only in case from WorldMatrix, the name
                    // used for the unbillboarded matrix.
                    ShaderVariable worldMatrix = VMain.CreateMat4x4(vec0, vec1, vec2, vec3);
                    m_VertexWorldMatrix = VMain.DeclareVariable(worldMatrix.Type, "worldMatrix");
                    VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexWorldMatrix.Type, m_VertexWorldMatrix.Code), worldMatrix).Code);
                    VMain.AddCommentLine("~Billboarding");
                    VMain.AddEmptyLine();
                }
                else
                {
                    // The same ShaderVariable object is cached here, so a non-billboarding
                    // material emits no extra code for this matrix.
                    m_VertexWorldMatrix = AddVertexWorldMatrixNoBillboard();
                }
            }
            return new ShaderVariable(m_VertexWorldMatrix.Type, m_VertexWorldMatrix.VariableName);
        }
        /// <summary>
        /// Declares the bone palette uniform with room for 128 matrices. How it is declared depends
        /// on bits of the generator type: a constant buffer, a define, a 3x4 or 4x3 array, or a
        /// row-major 3x4 array as the fallback. The bits are tested in that order, so the lowest
        /// matching bit wins.
        /// </summary>
        public ShaderVariable AddVertexBoneMatrices()
        {
            if (m_VertexBoneMatrices == null)
            {
                // The palette is sized for 128 matrices in every branch. The bone indices read
                // from the vertex are used directly as indices into it.
                int numBoneMatrices = 128;

                // Example: a generator type with bits 1 and 4 both set takes the constant-buffer
                // branch, because bit 1 is tested first.
                if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 1) > 0)
                {
                    VertexShader.AddBoneMatrixConstantBuffer(out m_VertexBoneMatrices, numBoneMatrices);
                }
                else if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 4) > 0)
                {
                    VertexShader.AddBoneMatrixDefine(out m_VertexBoneMatrices, numBoneMatrices);
                }
                else if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0)
                {
                    VertexShader.AddGlobalVariable(Types.Float3x4, "BoneMatrices", out m_VertexBoneMatrices, numBoneMatrices);
                }
                else if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 16) > 0)
                {
                    VertexShader.AddGlobalVariable(Types.Float4x3, "BoneMatrices", out m_VertexBoneMatrices, numBoneMatrices);
                }
                else
                {
                    VertexShader.AddGlobalVariable(Types.Float3x4RowMajor, "BoneMatrices", out m_VertexBoneMatrices, numBoneMatrices);
                }
            }
            // The copy keeps ArrayLength, which the other getters do not set on the copies they
            // return.
            return new ShaderVariable(m_VertexBoneMatrices.Type, m_VertexBoneMatrices.VariableName) { ArrayLength = m_VertexBoneMatrices.ArrayLength };
        }
        /// <summary>
        /// Selects the bone matrix for the first bone index (.x). When generator bit 8 is set, the
        /// returned type is reported as 4x3 whatever the declared type is, which changes the
        /// multiply order that callers emit. The other three methods do the same for .y, .z and .w.
        /// </summary>
        public ShaderVariable AddVertexBoneMatrix1()
        {
            // This bit-8 test runs on every call, outside the cache check, so it also decides the
            // reported type of copies returned after the first call.
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0;
            if (m_VertexBoneMatrix1 == null)
            {
                // Indices and palette are cached, so the four bone-matrix methods share one input
                // and one global. Each method then declares its own local, selected by one index
                // component.
                ShaderVariable boneIndices = AddVertexBoneIndices();
                ShaderVariable boneMatrices = AddVertexBoneMatrices();
                ShaderVariable boneMtx1Index = VMain.Mask(boneIndices, Components.X, Components.None, Components.None, Components.None);
                // Index emits the palette element chosen by indices.x. The local boneMatrix1 takes
                // whatever type Index reports for that element.
                ShaderVariable boneMatrix1 = VMain.Index(boneMatrices, boneMtx1Index);
                m_VertexBoneMatrix1 = VMain.DeclareVariable(boneMatrix1.Type, "boneMatrix1");
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexBoneMatrix1.Type, m_VertexBoneMatrix1.Code), boneMatrix1).Code);
            }
            return new ShaderVariable(pssl ? Types.Float4x3 : m_VertexBoneMatrix1.Type, m_VertexBoneMatrix1.VariableName);
        }
        /// <summary>
        /// Selects boneMatrix2 with the .y bone index, reusing the palette and index input if
        /// AddVertexBoneMatrix1 has already created them.
        /// </summary>
        public ShaderVariable AddVertexBoneMatrix2()
        {
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0;
            if (m_VertexBoneMatrix2 == null)
            {
                ShaderVariable boneIndices = AddVertexBoneIndices();
                ShaderVariable boneMatrices = AddVertexBoneMatrices();
                ShaderVariable boneMtx2Index = VMain.Mask(boneIndices, Components.Y, Components.None, Components.None, Components.None);
                ShaderVariable boneMatrix2 = VMain.Index(boneMatrices, boneMtx2Index);
                m_VertexBoneMatrix2 = VMain.DeclareVariable(boneMatrix2.Type, "boneMatrix2");
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexBoneMatrix2.Type, m_VertexBoneMatrix2.Code), boneMatrix2).Code);
            }
            return new ShaderVariable(pssl ? Types.Float4x3 : m_VertexBoneMatrix2.Type, m_VertexBoneMatrix2.VariableName);
        }
        public ShaderVariable AddVertexBoneMatrix3()
        {
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0;
            if (m_VertexBoneMatrix3 == null)
            {
                ShaderVariable boneIndices = AddVertexBoneIndices();
                ShaderVariable boneMatrices = AddVertexBoneMatrices();
                ShaderVariable boneMtx3Index = VMain.Mask(boneIndices, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable boneMatrix3 = VMain.Index(boneMatrices, boneMtx3Index);
                m_VertexBoneMatrix3 = VMain.DeclareVariable(boneMatrix3.Type, "boneMatrix3");
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexBoneMatrix3.Type, m_VertexBoneMatrix3.Code), boneMatrix3).Code);
            }
            return new ShaderVariable(pssl ? Types.Float4x3 : m_VertexBoneMatrix3.Type, m_VertexBoneMatrix3.VariableName);
        }
        public ShaderVariable AddVertexBoneMatrix4()
        {
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0;
            if (m_VertexBoneMatrix4 == null)
            {
                ShaderVariable boneIndices = AddVertexBoneIndices();
                ShaderVariable boneMatrices = AddVertexBoneMatrices();
                ShaderVariable boneMtx4Index = VMain.Mask(boneIndices, Components.W, Components.None, Components.None, Components.None);
                ShaderVariable boneMatrix4 = VMain.Index(boneMatrices, boneMtx4Index);
                m_VertexBoneMatrix4 = VMain.DeclareVariable(boneMatrix4.Type, "boneMatrix4");
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexBoneMatrix4.Type, m_VertexBoneMatrix4.Code), boneMatrix4).Code);
            }
            return new ShaderVariable(pssl ? Types.Float4x3 : m_VertexBoneMatrix4.Type, m_VertexBoneMatrix4.VariableName);
        }
        /// <summary>
        /// The view, projection and view-projection matrices are engine globals added to the shared
        /// constant block rather than declared per effect. Their 3x4 or 4x3 shape follows the
        /// uniform matrix order.
        /// </summary>
        public ShaderVariable AddVertexViewMatrix()
        {
            if (m_VertexViewMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                // This variable is created by name rather than through AddGlobalVariable, and is
                // handed to AddVertexGlobalConstants. The pixel-side method registers the same
                // name, global_View, through AddPixelGlobalConstants.
                m_VertexViewMatrix = new ShaderVariable(matrixType, "global_View");
                VertexShader.AddVertexGlobalConstants(m_VertexViewMatrix);
            }
            return new ShaderVariable(m_VertexViewMatrix.Type, m_VertexViewMatrix.VariableName);
        }
        /// <summary>
        /// Registers global_Projection with the vertex global constants, shaped by the uniform
        /// order. The projected position uses the combined global_ViewProjection rather than this
        /// matrix.
        /// </summary>
        public ShaderVariable AddVertexProjectionMatrix()
        {
            if (m_VertexProjectionMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_VertexProjectionMatrix = new ShaderVariable(matrixType, "global_Projection");
                VertexShader.AddVertexGlobalConstants(m_VertexProjectionMatrix);
            }
            return new ShaderVariable(m_VertexProjectionMatrix.Type, m_VertexProjectionMatrix.VariableName);
        }
        /// <summary>
        /// global_ViewProjection is the matrix that AddVertexProjectedPosition multiplies with the
        /// world position.
        /// </summary>
        public ShaderVariable AddVertexViewProjectionMatrix()
        {
            if (m_VertexViewProjectionMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_VertexViewProjectionMatrix = new ShaderVariable(matrixType, "global_ViewProjection");
                VertexShader.AddVertexGlobalConstants(m_VertexViewProjectionMatrix);
            }
            return new ShaderVariable(m_VertexViewProjectionMatrix.Type, m_VertexViewProjectionMatrix.VariableName);
        }
        /// <summary>
        /// This is the pixel-stage copy of global_View, registered with AddPixelGlobalConstants. It
        /// has its own cache field, separate from the vertex copy.
        /// </summary>
        public ShaderVariable AddPixelViewMatrix()
        {
            if (m_PixelViewMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_PixelViewMatrix = new ShaderVariable(matrixType, "global_View");
                PixelShader.AddPixelGlobalConstants(m_PixelViewMatrix);
            }
            return new ShaderVariable(m_PixelViewMatrix.Type, m_PixelViewMatrix.VariableName);
        }
        /// <summary>
        /// The inverse view matrix is a separate per-effect global, not part of the shared constant
        /// block.
        /// </summary>
        public ShaderVariable AddPixelInvViewMatrix()
        {
            if (m_PixelInvViewMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                // The volume-decal texture-coordinate code and the GBuffer normal code both
                // request this matrix. Each multiplies it with a float4: w = 1 for a position and
                // w = 0 for a normal.
                PixelShader.AddGlobalVariable(matrixType, "invViewMatrix", out m_PixelInvViewMatrix);
            }
            return new ShaderVariable(m_PixelInvViewMatrix.Type, m_PixelInvViewMatrix.VariableName);
        }
        public ShaderVariable AddPixelProjectionMatrix()
        {
            if (m_PixelProjectionMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_PixelProjectionMatrix = new ShaderVariable(matrixType, "global_Projection");
                PixelShader.AddPixelGlobalConstants(m_PixelProjectionMatrix);
            }
            return new ShaderVariable(m_PixelProjectionMatrix.Type, m_PixelProjectionMatrix.VariableName);
        }
        public ShaderVariable AddPixelViewProjectionMatrix()
        {
            if (m_PixelViewProjectionMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_PixelViewProjectionMatrix = new ShaderVariable(matrixType, "global_ViewProjection");
                PixelShader.AddPixelGlobalConstants(m_PixelViewProjectionMatrix);
            }
            return new ShaderVariable(m_PixelViewProjectionMatrix.Type, m_PixelViewProjectionMatrix.VariableName);
        }

        public ShaderVariable AddVertexBoneWeights()
        {
            if (m_VertexBoneWeights == null)
            {
                // Weights are a float4 on the reserved BLENDWEIGHT0 semantic, one per bone matrix.
                // The skinning code reads them as .x to .w.
                m_VertexBoneWeights = VertexInputStruct.AddVariable(Types.Float4, "BoneWeights", ESemantic.BlendWeight, 0);
                m_VertexBoneWeights.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexBoneWeights.VariableName;
            }
            return new ShaderVariable(m_VertexBoneWeights.Type, m_VertexBoneWeights.VariableName);
        }
        /// <summary>
        /// When generator bit 2 is set, bone indices arrive as float4; otherwise they arrive as
        /// uint4. Indexing the bone palette uses them directly either way.
        /// </summary>
        public ShaderVariable AddVertexBoneIndices()
        {
            if (m_VertexBoneIndices == null)
            {
                if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 2) > 0)
                {
                    m_VertexBoneIndices = VertexInputStruct.AddVariable(Types.Float4, "BoneIndices", ESemantic.BlendIndices, 0);
                }
                else
                {
                    m_VertexBoneIndices = VertexInputStruct.AddVariable(Types.UInt4, "BoneIndices", ESemantic.BlendIndices, 0);
                }

                m_VertexBoneIndices.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexBoneIndices.VariableName;
            }
            return new ShaderVariable(m_VertexBoneIndices.Type, m_VertexBoneIndices.VariableName);
        }

        public ShaderVariable AddVertexLightPropertyMatrix()
        {
            if (m_VertexLightPropertyMatrix == null)
            {
                // The light property matrix is registered like the view matrix: a fixed name,
                // global_LightPropertyMatrix, a shape chosen by the uniform order, and one
                // registration per stage.
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_VertexLightPropertyMatrix = new ShaderVariable(matrixType, "global_LightPropertyMatrix");
                VertexShader.AddVertexGlobalConstants(m_VertexLightPropertyMatrix);
            }
            return new ShaderVariable(m_VertexLightPropertyMatrix.Type, m_VertexLightPropertyMatrix.VariableName);
        }
        /// <summary>
        /// Pixel-stage registration of global_LightPropertyMatrix, with its own cache field.
        /// </summary>
        public ShaderVariable AddPixelLightPropertyMatrix()
        {
            if (m_PixelLightPropertyMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                m_PixelLightPropertyMatrix = new ShaderVariable(matrixType, "global_LightPropertyMatrix");
                PixelShader.AddPixelGlobalConstants(m_PixelLightPropertyMatrix);
            }
            return new ShaderVariable(m_PixelLightPropertyMatrix.Type, m_PixelLightPropertyMatrix.VariableName);
        }

        /// <summary>
        /// The fog property matrix is always 4x3, whatever the uniform matrix order. The fog code
        /// below indexes rows 2 and 3 of it.
        /// </summary>
        public ShaderVariable AddVertexFogPropertyMatrix()
        {
            if (m_VertexFogPropertyMatrix == null)
            {
                // AddVertexHeightFog and AddVertexDistanceFog register their own
                // global_FogPropertyMatrix variable instead of calling this method. This field can
                // therefore stay null while fog code still reads the same global.
                m_VertexFogPropertyMatrix = new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix");
                VertexShader.AddVertexGlobalConstants(m_VertexFogPropertyMatrix);
            }
            return new ShaderVariable(m_VertexFogPropertyMatrix.Type, m_VertexFogPropertyMatrix.VariableName);
        }
        public ShaderVariable AddPixelFogPropertyMatrix()
        {
            if (m_PixelFogPropertyMatrix == null)
            {
                m_PixelFogPropertyMatrix = new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix");
                PixelShader.AddPixelGlobalConstants(m_PixelFogPropertyMatrix);
            }
            return new ShaderVariable(m_PixelFogPropertyMatrix.Type, m_PixelFogPropertyMatrix.VariableName);
        }

        /// <summary>
        /// When generator bit 4 is set, position is read as a float4 because other data shares its
        /// w. Any consumer that needs a point must rebuild w as 1.
        /// </summary>
        public ShaderVariable AddVertexLocalPosition()
        {
            if (m_VertexLocalPosition == null)
            {
                string varName = "Position";
                if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 4) > 0)
                {
                    m_VertexLocalPosition = VertexInputStruct.AddVariable(Types.Float4, varName, ESemantic.Position, 0);
                }
                else
                {
                    m_VertexLocalPosition = VertexInputStruct.AddVariable(Types.Float3, varName, ESemantic.Position, 0);
                }
                m_VertexLocalPosition.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexLocalPosition.VariableName;
            }
            return new ShaderVariable(m_VertexLocalPosition.Type, m_VertexLocalPosition.VariableName);
        }
        /// <summary>
        /// Returns the world-space float4 position that other vertex values build on. The view
        /// position, projected position, world view vector, height fog and decal-space position all
        /// start from it.
        /// </summary>
        public ShaderVariable AddVertexWorldPosition()
        {
            if (m_VertexWorldPosition == null)
            {
                // Skinned is evaluated only on the first call. Both helpers set
                // m_VertexWorldPosition themselves, which is why the return statement can read the
                // field.
                if (Skinned)
                {
                    AddVertexWorldPositionSkinned();
                }
                else
                {
                    AddVertexWorldPositionStatic();
                }
            }
            return new ShaderVariable(m_VertexWorldPosition.Type, m_VertexWorldPosition.VariableName);
        }
        /// <summary>
        /// Static path: world = WorldMatrix * float4(local.xyz, 1). A float4 input first has its w
        /// replaced in a temporary, so the packed data in w is never treated as the homogeneous
        /// coordinate.
        /// </summary>
        private void AddVertexWorldPositionStatic()
        {
            // The position and world matrix are requested before anything is written here, so any
            // instance-matrix or billboard code they emit appears above the world-position lines.
            ShaderVariable localPosition = AddVertexLocalPosition();
            ShaderVariable worldMatrix = AddVertexWorldMatrix();

            ShaderVariable tempWorldPosition = null;
            if (localPosition.Type == Types.Float4)
            {
                //binormal or qtangent is stored in pos.w for DX9
                ShaderVariable localPosVarPos4W0 = VMain.DeclareVariable(Types.Float4, "tempPosStatic");
                ShaderVariable localPosPos4W0 = VMain.CreateVec4FromVec3AndScalar(VMain.Mask(localPosition, Components.X, Components.Y, Components.Z), VMain.CreateFloat(1));
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(localPosVarPos4W0.Type, localPosVarPos4W0.Code, localPosVarPos4W0.Code), localPosPos4W0).Code);
                tempWorldPosition = localPosVarPos4W0;
            }
            else
            {
                // A float3 input is widened inline as float4(position, 1). There is no fourth
                // component to override, so no temporary is declared.
                tempWorldPosition = VMain.CreateVec4FromVec3AndScalar(localPosition, VMain.CreateFloat(1));
            }
            // The local is declared before the multiply expression is built, but its first
            // assignment is written only after the comment line. The generated block therefore
            // reads the comment first, then the assignment.
            m_VertexWorldPosition = VMain.DeclareVariable(Types.Float4, "worldPosition");
            // Example: a world matrix that only translates by (5,2,7) maps local (1,0,0) to world
            // (6,2,7).
            ShaderVariable equalization = VMain.MultiplyMatrix(worldMatrix, tempWorldPosition);
            VMain.AddCommentLine("World space position");
            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexWorldPosition.Type, m_VertexWorldPosition.Code, m_VertexWorldPosition.Code), equalization).Code);
            VMain.AddEmptyLine();
        }
        /// <summary>
        /// Skinned path: the result starts at (0,0,0,1) and accumulates weight_i * (bone_i * pos)
        /// into xyz for all four bones, then is multiplied by the world matrix. For example,
        /// weights (0.5,0.5,0,0) average two bone transforms. The w stays 1 because only xyz is
        /// accumulated.
        /// </summary>
        private void AddVertexWorldPositionSkinned()
        {
            // All four bone matrices are selected before any weight is read, so their four local
            // declarations come first in the generated block.
            ShaderVariable boneMtx1 = AddVertexBoneMatrix1();
            ShaderVariable boneMtx2 = AddVertexBoneMatrix2();
            ShaderVariable boneMtx3 = AddVertexBoneMatrix3();
            ShaderVariable boneMtx4 = AddVertexBoneMatrix4();
            VMain.AddCommentLine("World space position");

            ShaderVariable boneWeights = AddVertexBoneWeights();
            ShaderVariable weight0 = VMain.Mask(boneWeights, Components.X, Components.None, Components.None, Components.None);
            ShaderVariable weight1 = VMain.Mask(boneWeights, Components.Y, Components.None, Components.None, Components.None);
            ShaderVariable weight2 = VMain.Mask(boneWeights, Components.Z, Components.None, Components.None, Components.None);
            ShaderVariable weight3 = VMain.Mask(boneWeights, Components.W, Components.None, Components.None, Components.None);
            m_VertexWorldPosition = VMain.DeclareVariable(Types.Float4, "worldPosition");
            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexWorldPosition.Type, m_VertexWorldPosition.Code, m_VertexWorldPosition.Code), VMain.CreateFloat4(0.0f, 0.0f, 0.0f, 1.0f)).Code);

            ShaderVariable localPosition = AddVertexLocalPosition();
            ShaderVariable tempWorldPosition = null;
            if (localPosition.Type == Types.Float4)
            {
                //binormal or qtangent is stored in pos.w for DX9
                ShaderVariable localPosVarPos4W0 = VMain.DeclareVariable(Types.Float4, "tempPosSkinned");
                ShaderVariable localPosPos4W0 = VMain.CreateVec4FromVec3AndScalar(VMain.Mask(localPosition, Components.X, Components.Y, Components.Z), VMain.CreateFloat(1));
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(localPosVarPos4W0.Type, localPosVarPos4W0.Code, localPosVarPos4W0.Code), localPosPos4W0).Code);
                tempWorldPosition = localPosVarPos4W0;
            }
            else
            {
                tempWorldPosition = VMain.CreateVec4FromVec3AndScalar(localPosition, VMain.CreateFloat(1));
            }
            ShaderVariable worldPosition = VMain.Mask(m_VertexWorldPosition, Components.X, Components.Y, Components.Z, Components.None);
            // This tests bit 16, while the bone matrix accessors test bit 8 to decide the 4x3
            // type. When bit 16 is set the vector goes on the left of the multiply.
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 16) > 0;
            // Example: weights (0.25,0.75,0,0), with bone 1 moving the point to (1,0,0) and bone 2
            // to (3,0,0), give xyz 0.25*1 + 0.75*3 = (2.5,0,0).
            VMain.AddCodeLine(VMain.Equalize(worldPosition, VMain.Add(worldPosition, VMain.Multiply(weight0, pssl ? VMain.MultiplyMatrix(tempWorldPosition, boneMtx1) : VMain.MultiplyMatrix(boneMtx1, tempWorldPosition)))).Code);
            VMain.AddCodeLine(VMain.Equalize(worldPosition, VMain.Add(worldPosition, VMain.Multiply(weight1, pssl ? VMain.MultiplyMatrix(tempWorldPosition, boneMtx2) : VMain.MultiplyMatrix(boneMtx2, tempWorldPosition)))).Code);
            VMain.AddCodeLine(VMain.Equalize(worldPosition, VMain.Add(worldPosition, VMain.Multiply(weight2, pssl ? VMain.MultiplyMatrix(tempWorldPosition, boneMtx3) : VMain.MultiplyMatrix(boneMtx3, tempWorldPosition)))).Code);
            VMain.AddCodeLine(VMain.Equalize(worldPosition, VMain.Add(worldPosition, VMain.Multiply(weight3, pssl ? VMain.MultiplyMatrix(tempWorldPosition, boneMtx4) : VMain.MultiplyMatrix(boneMtx4, tempWorldPosition)))).Code);
            // The world matrix is requested after the skinning lines. For a billboarding material,
            // its code is therefore emitted between the bone accumulation and the final multiply.
            ShaderVariable worldMatrix = AddVertexWorldMatrix();
            // The multiply uses the full float4 with w = 1, so the world translation is applied.
            // The result is written back into the same worldPosition local, which is reassigned
            // rather than redeclared.
            ShaderVariable mulPosResult = VMain.MultiplyMatrix(worldMatrix, m_VertexWorldPosition);
            VMain.AddCodeLine(VMain.Equalize(m_VertexWorldPosition, mulPosResult).Code);
            VMain.AddEmptyLine();
        }
        /// <summary>
        /// The view-space position is computed once, from the world position and global_View.
        /// AddVertexDepth reads its z.
        /// </summary>
        public ShaderVariable AddVertexViewPosition()
        {
            if (m_VertexViewPosition == null)
            {
                ShaderVariable worldPosition = AddVertexWorldPosition();
                ShaderVariable viewMatrix = AddVertexViewMatrix();

                // The type of viewPosition is whatever MultiplyMatrix reports for the view matrix
                // times the float4 world position, rather than a fixed type.
                ShaderVariable viewPositionWithoutVariable = VMain.MultiplyMatrix(viewMatrix, worldPosition);
                m_VertexViewPosition = VMain.DeclareVariable(viewPositionWithoutVariable.Type, "viewPosition");
                ShaderVariable viewPosition = new ShaderVariable(m_VertexViewPosition.Type, m_VertexViewPosition.Code);

                VMain.AddCommentLine("View space position");
                VMain.AddCodeLine(VMain.Equalize(viewPosition, viewPositionWithoutVariable).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexViewPosition.Type, m_VertexViewPosition.VariableName);
        }
        /// <summary>
        /// Clip-space position, from global_ViewProjection times the world position. The pixel
        /// projected position and the vertex screen position both reuse this cached local.
        /// </summary>
        public ShaderVariable AddVertexProjectedPosition()
        {
            if (m_VertexProjectedPosition == null)
            {
                ShaderVariable worldPosition = AddVertexWorldPosition();
                // The projected position is declared as a float4 holding clip-space x, y, z and w,
                // which the screen-position code reads.
                m_VertexProjectedPosition = VMain.DeclareVariable(Types.Float4, "projectedPosition");
                ShaderVariable viewProjectionMatrix = AddVertexViewProjectionMatrix();
                ShaderVariable projectedPositionUnnamed = VMain.MultiplyMatrix(viewProjectionMatrix, worldPosition);

                VMain.AddCommentLine("Projected position");
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexProjectedPosition.Type, m_VertexProjectedPosition.Code), projectedPositionUnnamed).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexProjectedPosition.Type, m_VertexProjectedPosition.VariableName);
        }
        /// <summary>
        /// Maps clip space to pixel coordinates. uv = 0.5 * (x + w, w - y), where generator bit 2
        /// uses w + y to account for the opposite vertical convention. The result is then divided
        /// by w and multiplied by global_ViewInfo.zw. For example, x = 0, y = 0, w = 1 on a
        /// 1920x1080 target gives (960, 540).
        /// </summary>
        public ShaderVariable AddVertexScreenPosition()
        {
            if (m_VertexScreenPosition == null)
            {
                ShaderVariable globalViewInfo = new ShaderVariable(Types.Float4, "global_ViewInfo");
                VertexShader.AddVertexGlobalConstants(globalViewInfo);
                ShaderVariable projectedPosition = AddVertexProjectedPosition();
                m_VertexScreenPosition = VMain.DeclareVariable(Types.Float2, "screenPosition");

                ShaderVariable screenSpacePosX_2 = VMain.Mask(projectedPosition, Components.X, Components.None, Components.None, Components.None);
                ShaderVariable screenSpacePosY_2 = VMain.Mask(projectedPosition, Components.Y, Components.None, Components.None, Components.None);
                ShaderVariable screenSpacePosW_2 = VMain.Mask(projectedPosition, Components.W, Components.None, Components.None, Components.None);
                ShaderVariable screenSpaceUNorm = null;
                if (((ushort)ShaderCodeGenerator.GetGeneratorType() & 2) > 0)
                {
                    screenSpaceUNorm = VMain.Combine(VMain.Add(screenSpacePosX_2, screenSpacePosW_2), VMain.Add(screenSpacePosW_2, screenSpacePosY_2), null, null);
                }
                else
                {
                    // Worked example without bit 2: clip position (0.5, 0.5, z, 1) gives 0.5 *
                    // (0.5 + 1, 1 - 0.5) = (0.75, 0.25). Dividing by w = 1 and scaling by a
                    // 1920x1080 size gives (1440, 270), so positive clip y lands in the upper part
                    // of the target.
                    screenSpaceUNorm = VMain.Combine(VMain.Add(screenSpacePosX_2, screenSpacePosW_2), VMain.Subtract(screenSpacePosW_2, screenSpacePosY_2), null, null);
                }
                screenSpaceUNorm = VMain.Multiply(VMain.CreateFloat(0.5f), screenSpaceUNorm);

                VMain.AddCommentLine("Screen position");
                // The half-scaled value is stored in the local screenSpaceUV. The division by w is
                // applied to that local in the next expression.
                ShaderVariable screenSpaceUNormVar = VMain.DeclareVariable(screenSpaceUNorm.Type, "screenSpaceUV");
                ShaderVariable screenSpaceUNormVarNoCode = new ShaderVariable(screenSpaceUNormVar.Type, screenSpaceUNormVar.Code);
                VMain.AddCodeLine(VMain.Equalize(screenSpaceUNormVarNoCode, screenSpaceUNorm).Code);
                ShaderVariable viewInfoZ_w = VMain.Mask(globalViewInfo, Components.Z, Components.W, Components.None, Components.None);

                //pixel width/height to half NDC conversion
                ShaderVariable equalizationInput = VMain.Multiply(VMain.Divide(screenSpaceUNormVar, screenSpacePosW_2), viewInfoZ_w);
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexScreenPosition.Type, m_VertexScreenPosition.Code), equalizationInput).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexScreenPosition.Type, m_VertexScreenPosition.VariableName);
        }

        /// <summary>
        /// Passes the raw vertex input position, not a transformed one, to the pixel shader.
        /// </summary>
        public ShaderVariable AddPixelLocalPosition()
        {
            if (m_PixelLocalPosition == null)
            {
                ShaderVariable localPosition = AddVertexLocalPosition();

                // The local position travels as a float3 on a TexCoord varying whose index the
                // struct assigns.
                ShaderVariable vPos = VertexOutputStruct.AddVariable(Types.Float3, "LocalPosition", ESemantic.TexCoord);
                vPos.VariableName = "Out." + vPos.VariableName;
                m_PixelLocalPosition = PixelInputStruct.AddVariable(Types.Float3, "LocalPosition", ESemantic.TexCoord);
                m_PixelLocalPosition.VariableName = "In." + m_PixelLocalPosition.VariableName;
                VMain.AddCommentLine("Pass local position to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vPos, localPosition).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelLocalPosition.Type, m_PixelLocalPosition.VariableName);
        }
        public ShaderVariable AddPixelWorldPosition()
        {
            if (m_PixelWorldPosition == null)
            {
                ShaderVariable worldPosition = AddVertexWorldPosition();
                // The world position is passed as a float4 varying, keeping the w produced by the
                // vertex world-position code.
                ShaderVariable vPos = VertexOutputStruct.AddVariable(Types.Float4, "WorldPosition", ESemantic.TexCoord);
                vPos.VariableName = "Out." + vPos.VariableName;
                m_PixelWorldPosition = PixelInputStruct.AddVariable(Types.Float4, "WorldPosition", ESemantic.TexCoord);
                m_PixelWorldPosition.VariableName = "In." + m_PixelWorldPosition.VariableName;
                VMain.AddCommentLine("Pass world position to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vPos, worldPosition).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldPosition.Type, m_PixelWorldPosition.VariableName);
        }
        /// <summary>
        /// Pixel-stage inverse world matrix, declared per effect with AddGlobalVariable. This class
        /// has no vertex counterpart for it, and the volume-decal code uses it.
        /// </summary>
        public ShaderVariable AddPixelInverseWorldMatrix()
        {
            if (m_PixelInverseWorldMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                PixelShader.AddGlobalVariable(matrixType, "InverseWorldMatrix", out m_PixelInverseWorldMatrix);
            }
            return new ShaderVariable(m_PixelInverseWorldMatrix.Type, m_PixelInverseWorldMatrix.VariableName);
        }

        /// <summary>
        /// Copies the projected position into a varying. Calling this also creates the vertex
        /// projected position if it does not exist yet.
        /// </summary>
        public ShaderVariable AddPixelProjectedPosition()
        {
            if (m_PixelProjectedPosition == null)
            {
                ShaderVariable projectedPosition = AddVertexProjectedPosition();
                // Unlike the other varyings, this pair uses the Position semantic on both the
                // vertex output and the pixel input.
                ShaderVariable vPos = VertexOutputStruct.AddVariable(Types.Float4, "ProjectedPosition", ESemantic.Position);
                vPos.VariableName = "Out." + vPos.VariableName;
                m_PixelProjectedPosition = PixelInputStruct.AddVariable(Types.Float4, "ProjectedPosition", ESemantic.Position);
                m_PixelProjectedPosition.VariableName = "In." + m_PixelProjectedPosition.VariableName;
                VMain.AddCommentLine("Pass projected position to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vPos, projectedPosition).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelProjectedPosition.Type, m_PixelProjectedPosition.VariableName);
        }
        /// <summary>
        /// GLSL-type back ends (bits 2 and 16) read gl_FragCoord.xy directly. Bits 1, 4 and 8 use
        /// the xy of the interpolated projected position. Any other generator leaves this field
        /// null, so the return line throws.
        /// </summary>
        public ShaderVariable AddPixelScreenPosition()
        {
            if (m_PixelScreenPosition == null)
            {
                string posName = "In_ScreenPosition";
                EMaterialGeneratorType generatorType = ShaderCodeGenerator.GetGeneratorType();
                if (((ushort)generatorType & 2) > 0 || ((ushort)generatorType & 16) > 0)
                {
                    posName = "gl_FragCoord.xy";
                    m_PixelScreenPosition = new ShaderVariable(Types.Float2, posName);
                }
                else if (((ushort)generatorType & 1) > 0 || ((ushort)generatorType & 4) > 0 || ((ushort)generatorType & 8) > 0)
                {
                    // This branch also pulls in AddPixelProjectedPosition, which adds the
                    // projected-position varying and its vertex-side copy if they are missing. The
                    // cached field is the masked expression itself, not a declared local.
                    m_PixelScreenPosition = PMain.Mask(AddPixelProjectedPosition(), Components.X, Components.Y, Components.None, Components.None);
                }
            }
            return new ShaderVariable(m_PixelScreenPosition.Type, m_PixelScreenPosition.VariableName);
        }
        /// <summary>
        /// Divides the pixel position by the screen size in global_ViewInfo.zw to get UV in the
        /// range [0,1]. Back ends that need it add half a pixel first so the sample lands on the
        /// texel centre. For example, pixel 0 on a 1920-wide target gives 0.5/1920.
        /// </summary>
        public ShaderVariable AddPixelUVPosition()
        {
            if (m_PixelUVPosition == null)
            {
                ShaderVariable pixelScreenPos = AddPixelScreenPosition();

                ShaderVariable globalViewInfo = new ShaderVariable(Types.Float4, "global_ViewInfo");
                PixelShader.AddPixelGlobalConstants(globalViewInfo);
                ShaderVariable screenDims = PMain.Mask(globalViewInfo, Components.Z, Components.W, Components.None, Components.None);
                ShaderVariable halfPixelScreenPos = null;
                // NeedsHalfPixelOffset is asked of the generator only on the first call, and the
                // answer is baked into the cached UV expression.
                if (ShaderCodeGenerator.NeedsHalfPixelOffset())
                {
                    halfPixelScreenPos = PMain.Divide(
                        PMain.Add(pixelScreenPos, PMain.CreateFloat2(0.5f, 0.5f)),
                        screenDims
                        );
                }
                else
                {
                    halfPixelScreenPos = PMain.Divide(
                        pixelScreenPos,
                        screenDims
                        );
                }

                // No name is passed to DeclareVariable, so the local gets whatever name the main
                // function picks. Callers must use the VariableName of the returned copy.
                m_PixelUVPosition = PMain.DeclareVariable(halfPixelScreenPos.Type);
                ShaderVariable uvPosper3NoDef = new ShaderVariable(m_PixelUVPosition.Type, m_PixelUVPosition.Code);
                PMain.AddCommentLine("UV position");
                PMain.AddCodeLine(PMain.Equalize(uvPosper3NoDef, halfPixelScreenPos).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelUVPosition.Type, m_PixelUVPosition.VariableName);
        }

        /// <summary>
        /// Reads the translation from the unbillboarded matrix, either from column 3 or from the .w
        /// of rows 0 to 2. This prevents a recursive dependency on the billboarded matrix, which
        /// itself needs this position.
        /// </summary>
        public ShaderVariable AddVertexObjectWorldPosition()
        {
            if (m_VertexObjectWorldPosition == null)
            {
                ShaderVariable worldMatrix = AddVertexWorldMatrixNoBillboard();

                ShaderVariable x, y, z;
                // GetMatrixOrder, not the uniform order, picks which of the two reads is emitted.
                // Example: a translation of (5,2,7) gives objectWorldPosition (5,2,7) with either
                // layout.
                if (ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major)
                {
                    x = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(3)), Components.X, Components.None, Components.None, Components.None);
                    y = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(3)), Components.Y, Components.None, Components.None, Components.None);
                    z = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(3)), Components.Z, Components.None, Components.None, Components.None);
                }
                else
                {
                    x = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(0)), Components.W, Components.None, Components.None, Components.None);
                    y = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(1)), Components.W, Components.None, Components.None, Components.None);
                    z = VMain.Mask(VMain.Index(worldMatrix, VMain.CreateInt(2)), Components.W, Components.None, Components.None, Components.None);
                }

                ShaderVariable objWorldPos3 = VMain.CreateVec3FromScalars(x, y, z);
                m_VertexObjectWorldPosition = VMain.DeclareVariable(objWorldPos3.Type, "objectWorldPosition");
                ShaderVariable objWorldPosExp = new ShaderVariable(m_VertexObjectWorldPosition.Type, m_VertexObjectWorldPosition.Code);
                VMain.AddCommentLine("Object World Position");
                VMain.AddCodeLine(VMain.Equalize(objWorldPosExp, objWorldPos3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexObjectWorldPosition.Type, m_VertexObjectWorldPosition.VariableName);
        }
        /// <summary>
        /// Pixel copy of the object world position. It is the same for every vertex of an object,
        /// because it comes from the world matrix translation.
        /// </summary>
        public ShaderVariable AddPixelObjectWorldPosition()
        {
            if (m_PixelObjectWorldPosition == null)
            {
                ShaderVariable objWorldPos3 = AddVertexObjectWorldPosition();

                // The varying takes the type of the vertex result from CreateVec3FromScalars, and
                // the copy line is emitted in VMain only once.
                ShaderVariable vObjWorldPos = VertexOutputStruct.AddVariable(objWorldPos3.Type, "ObjectWorldPosition", ESemantic.TexCoord);
                vObjWorldPos.VariableName = "Out." + vObjWorldPos.VariableName;
                m_PixelObjectWorldPosition = PixelInputStruct.AddVariable(objWorldPos3.Type, "ObjectWorldPosition", ESemantic.TexCoord);
                m_PixelObjectWorldPosition.VariableName = "In." + m_PixelObjectWorldPosition.VariableName;
                VMain.AddCommentLine("Pass object world position to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vObjWorldPos, objWorldPos3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelObjectWorldPosition.Type, m_PixelObjectWorldPosition.VariableName);
        }

        public ShaderVariable AddVertexDepth()
        {
            if (m_VertexDepth == null)
            {
                ShaderVariable viewPosition = AddVertexViewPosition();
                // Depth is view-space z with no sign change. For example, a view position of
                // (0,0,25) gives depth 25, so the sign follows the convention of the view matrix.
                ShaderVariable depthNoDef = VMain.Mask(viewPosition, Components.Z, Components.None, Components.None, Components.None);
                m_VertexDepth = VMain.DeclareVariable(depthNoDef.Type, "depth");
                ShaderVariable depth = new ShaderVariable(m_VertexDepth.Type, m_VertexDepth.Code);
                VMain.AddCommentLine("Depth");
                VMain.AddCodeLine(VMain.Equalize(depth, depthNoDef).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDepth.Type, m_VertexDepth.VariableName);
        }
        /// <summary>
        /// Divides view-space z by global_ViewInfo.x. The result is only in [0,1] when that value
        /// is the far distance.
        /// </summary>
        public ShaderVariable AddVertexDepthNormalized()
        {
            if (m_VertexDepthNormalized == null)
            {
                ShaderVariable depth = AddVertexDepth();
                ShaderVariable globalViewInfo = new ShaderVariable(Types.Float4, "global_ViewInfo");
                VertexShader.AddVertexGlobalConstants(globalViewInfo);
                // Only .x is masked here. Example: depth 50 with global_ViewInfo.x = 200 gives
                // 0.25.
                ShaderVariable globalViewInfox_y = VMain.Mask(globalViewInfo, Components.X, Components.None, Components.None, Components.None);
                ShaderVariable depthNormalizedEquation = VMain.Divide(depth, globalViewInfox_y);
                m_VertexDepthNormalized = VMain.DeclareVariable(depthNormalizedEquation.Type, "depthNormalized");
                ShaderVariable depthNormalized = new ShaderVariable(m_VertexDepthNormalized.Type, m_VertexDepthNormalized.Code);
                VMain.AddCommentLine("Normalized Depth");
                VMain.AddCodeLine(VMain.Equalize(depthNormalized, depthNormalizedEquation).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDepthNormalized.Type, m_VertexDepthNormalized.VariableName);
        }
        public ShaderVariable AddPixelDepth()
        {
            if (m_PixelDepth == null)
            {
                ShaderVariable depth = AddVertexDepth();

                // Depth is passed as a single float on a TexCoord varying.
                ShaderVariable vDepth = VertexOutputStruct.AddVariable(Types.Float, "Depth", ESemantic.TexCoord);
                vDepth.VariableName = "Out." + vDepth.VariableName;
                m_PixelDepth = PixelInputStruct.AddVariable(Types.Float, "Depth", ESemantic.TexCoord);
                m_PixelDepth.VariableName = "In." + m_PixelDepth.VariableName;
                VMain.AddCommentLine("Pass depth to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vDepth, depth).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDepth.Type, m_PixelDepth.VariableName);
        }
        /// <summary>
        /// Interpolates the normalized depth computed per vertex. No division happens in PMain.
        /// </summary>
        public ShaderVariable AddPixelDepthNormalized()
        {
            if (m_PixelDepthNormalized == null)
            {
                ShaderVariable depthNormalized = AddVertexDepthNormalized();

                ShaderVariable vDepthNormalized = VertexOutputStruct.AddVariable(Types.Float, "DepthNormalized", ESemantic.TexCoord);
                vDepthNormalized.VariableName = "Out." + vDepthNormalized.VariableName;
                m_PixelDepthNormalized = PixelInputStruct.AddVariable(Types.Float, "DepthNormalized", ESemantic.TexCoord);
                m_PixelDepthNormalized.VariableName = "In." + m_PixelDepthNormalized.VariableName;
                VMain.AddCommentLine("Pass normalized depth to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vDepthNormalized, depthNormalized).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDepthNormalized.Type, m_PixelDepthNormalized.VariableName);
        }

        /// <summary>
        /// Returns null for an index outside 0 to 3. Decal materials ignore the index and compute
        /// slot 0 from the decal-space position. Other materials create every input slot up to the
        /// requested index, so the TEXCOORD semantics stay contiguous.
        /// </summary>
        public ShaderVariable AddVertexTexCoords(int index)
        {
            if (index >= m_VertexTexCoords.Length || index < 0)
            {
                return null;
            }
            // IsDecalMaterial is tested after the bounds check. An out-of-range index returns null
            // even for a decal, and any valid index is then treated as 0.
            if (m_ParentMaterial.IsDecalMaterial)
            {
                //force index == 0
                index = 0;
                if (m_VertexTexCoords[index] == null)
                {
                    ShaderVariable localDecalPosition = AddVertexDecalSpacePosition();
                    ShaderVariable decalPositionXY = VMain.Mask(localDecalPosition, Components.X, Components.Y, Components.None, Components.None);
                    ShaderVariable decalDimensions = AddVertexDecalDimensions();
                    ShaderVariable decalDimensionsXY = VMain.Mask(decalDimensions, Components.X, Components.Y, Components.None, Components.None);
                    ShaderVariable tilingAndOffset = AddVertexDecalTilingAndOffset();
                    ShaderVariable tiling = VMain.Mask(tilingAndOffset, Components.X, Components.Y, Components.None, Components.None);
                    ShaderVariable offset = VMain.Mask(tilingAndOffset, Components.Z, Components.W, Components.None, Components.None);
                    VMain.AddCommentLine("Decal UV Calculation");

                    //calculate unit texcoords
                    ShaderVariable expression = VMain.Divide(decalPositionXY, decalDimensionsXY);
                    expression = VMain.Add(expression, VMain.CreateFloat(0.5f));
                    ShaderVariable unitTexCoords = VMain.DeclareVariable(expression.Type, "unitTexCoords");
                    ShaderVariable unitTexCoordsNoDef = new ShaderVariable(unitTexCoords.Type, unitTexCoords.Code);
                    VMain.AddCodeLine(VMain.Equalize(unitTexCoordsNoDef, expression).Code);
                    // texy is a mask of the declared local, so the assignment writes
                    // unitTexCoords.y in place.
                    ShaderVariable texy = VMain.Mask(unitTexCoords, Components.Y, Components.None, Components.None, Components.None);
                    expression = VMain.Subtract(VMain.CreateFloat(1.0f), texy);
                    VMain.AddCodeLine(VMain.Equalize(texy, expression).Code);

                    //calculate tiled texcoords to be used inside pixel shader
                    expression = VMain.Multiply(unitTexCoords, tiling);
                    expression = VMain.Add(expression, offset);
                    // The tiled result is the cached slot 0 value, a VMain local named texCoords
                    // rather than a vertex input. The TEXCOORD0 stream is therefore not declared
                    // for decals by this method.
                    m_VertexTexCoords[index] = VMain.DeclareVariable(expression.Type, "texCoords"); 
                    unitTexCoordsNoDef = new ShaderVariable(m_VertexTexCoords[index].Type, m_VertexTexCoords[index].Code);
                    VMain.AddCodeLine(VMain.Equalize(unitTexCoordsNoDef, expression).Code);

                    VMain.AddEmptyLine();
                }
                return new ShaderVariable(m_VertexTexCoords[index].Type, m_VertexTexCoords[index].VariableName, semantic: m_VertexTexCoords[index].Semantic);
            }
            else
            {
                // Example: a first request for index 2 creates TexCoords0, TexCoords1 and
                // TexCoords2 on TEXCOORD0 to TEXCOORD2. A later request for index 1 finds every
                // slot filled and creates nothing.
                for (int i = 0; i < index + 1; ++i)
                {
                    if (m_VertexTexCoords[i] == null)
                    {
                        m_VertexTexCoords[i] = VertexInputStruct.AddVariable(Types.Float2, "TexCoords" + i, ESemantic.TexCoord, i);
                        m_VertexTexCoords[i].VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexTexCoords[i].VariableName;
                    }
                }
                // The returned copy keeps the input's Semantic; the pixel-side copies do not carry
                // one.
                return new ShaderVariable(m_VertexTexCoords[index].Type, m_VertexTexCoords[index].VariableName, semantic: m_VertexTexCoords[index].Semantic);
            }
        }
        public ShaderVariable AddPixelTexCoords(int index)
        {
            if (index >= m_PixelTexCoords.Length || index < 0)
            {
                return null;
            }

            // The surface-decal branch is tested before the volumetric-decal branch, so a material
            // flagged as both takes the surface-decal path.
            if (m_ParentMaterial.IsDecalMaterial)
            {
                //force index == 0
                index = 0;
                if (m_PixelTexCoords[index] == null)
                {
                    // The vertex decal UVs are requested first and then copied into a TexCoords0
                    // varying.
                    ShaderVariable texcoords = AddVertexTexCoords(index);
                    ShaderVariable vtex = VertexOutputStruct.AddVariable(Types.Float2, "TexCoords" + index, ESemantic.TexCoord);
                    vtex.VariableName = "Out." + vtex.VariableName;
                    m_PixelTexCoords[index] = PixelInputStruct.AddVariable(Types.Float2, "TexCoords" + index, ESemantic.TexCoord);
                    m_PixelTexCoords[index].VariableName = "In." + m_PixelTexCoords[index].VariableName;
                    VMain.AddCodeLine(VMain.Equalize(vtex, texcoords).Code);
                }
                return new ShaderVariable(m_PixelTexCoords[index].Type, m_PixelTexCoords[index].VariableName);
            }
            else if (m_ParentMaterial.IsVolumetricDecalMaterial)
            {
                index = 0;
                if (m_PixelTexCoords[0] == null)
                {
                    PMain.AddCommentLine("Compute texture coordinates using GBuffer");

                    ShaderVariable frustumCorners;
                    // The four float4 corner rays are declared as one array global. The
                    // interpolation below uses elements 0 and 1 as the bottom pair and elements 2
                    // and 3 as the top pair.
                    PixelShader.AddGlobalVariable(Types.Float4, "FrustumCorners", out frustumCorners, 4);
                    // When generator bit 8 is set, the frustum corner array sits inside a
                    // "uniforms" struct, so the name needs that prefix when indexed by hand.
                    string frustumCornerNames = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 8) > 0 ? "uniforms." : "";
                    ShaderVariable vcBL = new ShaderVariable(Types.Float4, frustumCornerNames + "FrustumCorners[0]");
                    ShaderVariable vcBR = new ShaderVariable(Types.Float4, frustumCornerNames + "FrustumCorners[1]");
                    ShaderVariable vcTL = new ShaderVariable(Types.Float4, frustumCornerNames + "FrustumCorners[2]");
                    ShaderVariable vcTR = new ShaderVariable(Types.Float4, frustumCornerNames + "FrustumCorners[3]");

                    ShaderVariable invViewMatrix = AddPixelInvViewMatrix();
                    ShaderVariable inverseWorldMatrix = AddPixelInverseWorldMatrix();

                    ShaderVariable globalViewInfo = new ShaderVariable(Types.Float4, "global_ViewInfo");
                    PixelShader.AddPixelGlobalConstants(globalViewInfo);
                    ShaderVariable globalViewInfoX = PMain.Mask(globalViewInfo, Components.X, Components.None, Components.None, Components.None);

                    // The depth sampler state uses point filtering and mirror addressing and is
                    // looked up by name. The depth texture itself comes from
                    // AddPixelSceneDepthSampler.
                    string depthSamplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                    ShaderVariable depthSamplerState;
                    PixelShader.AddGlobalVariable(Types.SamplerState, depthSamplerStateName, out depthSamplerState);

                    ShaderVariable LinearSamplerState = AddPixelSceneDepthSampler();

                    ShaderVariable VALUEONE = PMain.CreateFloat(1);
                    ShaderVariable VALUEVEC1 = PMain.CreateFloat2(1, 1);
                    ShaderVariable VALUEVEC05 = PMain.CreateFloat2(0.5f, 0);
                    ShaderVariable VALUE05 = PMain.CreateFloat(0.5f);
                    ShaderVariable VALUEVEC2 = PMain.CreateFloat2(1, -1);
                    ShaderVariable VALUEVEC3 = PMain.CreateFloat2(0, 1);
                    ShaderVariable uvPosCalculated = AddPixelUVPosition();
                    // Sampling uses the screen UV from AddPixelUVPosition, and only .x of the
                    // sampled depth texture is kept.
                    ShaderVariable SceneLinearDepth = PMain.Sample2DTexture(LinearSamplerState.VariableName, depthSamplerState, uvPosCalculated);
                    SceneLinearDepth = PMain.Mask(SceneLinearDepth, Components.X, Components.None, Components.None, Components.None);

                    PMain.AddEmptyLine();

                    ShaderVariable oUV0 = PMain.Mask(uvPosCalculated, Components.X, Components.None, Components.None, Components.None);
                    ShaderVariable oUV1 = PMain.Mask(uvPosCalculated, Components.Y, Components.None, Components.None, Components.None);

                    // Bilinear interpolation of the four far-frustum corner rays by screen UV. The
                    // result is a view ray that, multiplied by linear depth, gives the view-space
                    // position.
                    ShaderVariable vFrustumVectorBottom = PMain.DeclareVariable(vcBL.Type, "frustumVectorBottom");
                    // Worked example: uv (0.25, 0.5) gives bottom = 0.75*BL + 0.25*BR and top =
                    // 0.75*TL + 0.25*TR, then frustumVector = 0.5*bottom + 0.5*top. At uv (0,0),
                    // the result is exactly element 0.
                    ShaderVariable vFrustumVectorBottomEqu = PMain.Add(PMain.Multiply(PMain.Subtract(VALUEONE, oUV0), vcBL), PMain.Multiply(oUV0, vcBR));
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(vFrustumVectorBottom.Type, vFrustumVectorBottom.Code, vFrustumVectorBottom.Code), vFrustumVectorBottomEqu).Code);

                    ShaderVariable vFrustumVectorTop = PMain.DeclareVariable(vcBL.Type, "frustumVectorTop");
                    ShaderVariable vFrustumVectorTopEqu = PMain.Add(PMain.Multiply(PMain.Subtract(VALUEONE, oUV0), vcTL), PMain.Multiply(oUV0, vcTR));
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(vFrustumVectorTop.Type, vFrustumVectorTop.Code, vFrustumVectorTop.Code), vFrustumVectorTopEqu).Code);

                    ShaderVariable vFrustumVector = PMain.DeclareVariable(vFrustumVectorTop.Type, "frustumVector");
                    ShaderVariable vFrustumVectorEqu = PMain.Add(PMain.Multiply(PMain.Subtract(VALUEONE, oUV1), vFrustumVectorBottom), PMain.Multiply(oUV1, vFrustumVectorTop));
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(vFrustumVector.Type, vFrustumVector.Code, vFrustumVector.Code), vFrustumVectorEqu).Code);

                    ShaderVariable viewPos = PMain.DeclareVariable(vFrustumVector.Type, "viewPos");
                    // Scaling the interpolated ray by the sampled depth gives viewPos. A ray with
                    // xyz (0.2,0.1,1) and depth 40 gives viewPos.xyz (8,4,40) before w is reset.
                    ShaderVariable viewPosEqu = PMain.Multiply(vFrustumVector, SceneLinearDepth);
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(viewPos.Type, viewPos.Code, viewPos.Code), viewPosEqu).Code);

                    ShaderVariable viewPosWMask = PMain.Mask(viewPos, Components.W, Components.None, Components.None, Components.None);
                    // w is forced to 1 after scaling by depth, so the inverse view multiply treats
                    // the result as a point.
                    PMain.AddCodeLine(PMain.Equalize(viewPosWMask, VALUEONE).Code);

                    ShaderVariable worldPos = PMain.DeclareVariable(viewPos.Type, "worldPos");
                    // worldPos is the inverse view matrix times viewPos. projectorSpacePos is then
                    // the inverse world matrix times worldPos, declared as a float3.
                    ShaderVariable worldPosEqu = PMain.MultiplyMatrix(invViewMatrix, viewPos);
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(worldPos.Type, worldPos.Code, worldPos.Code), worldPosEqu).Code);

                    ShaderVariable positionInProjectorSpace = PMain.DeclareVariable(Types.Float3, "projectorSpacePos");
                    ShaderVariable positionInProjectorSpaceEqu = PMain.MultiplyMatrix(inverseWorldMatrix, worldPos);
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(positionInProjectorSpace.Type, positionInProjectorSpace.Code, positionInProjectorSpace.Code), positionInProjectorSpaceEqu).Code);

                    ShaderVariable uvCoord = PMain.DeclareVariable(Types.Float2, "TexCoords");
                    ShaderVariable positionInProjectorSpaceBackProjection = PMain.Mask(positionInProjectorSpace, Components.X, Components.Z, Components.None, Components.None);
                    // Local xz is shifted by (0.5, 0) and then mapped as (0,1) + uv * (1,-1). For
                    // example, local x = 0, z = 0 gives uv (0.5, 1).
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(uvCoord.Type, uvCoord.Code, uvCoord.Code), PMain.Add(positionInProjectorSpaceBackProjection, VALUEVEC05)).Code);
                    // This second assignment reuses the existing local by its VariableName, so
                    // TexCoords is reassigned rather than declared again.
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(uvCoord.Type, uvCoord.VariableName, uvCoord.Code), PMain.Add(VALUEVEC3, PMain.Multiply(uvCoord, VALUEVEC2))).Code);

                    // Slot 0 now holds the PMain local TexCoords. No varying is created and the
                    // vertex array is left untouched.
                    m_PixelTexCoords[0] = uvCoord;
                }
                return new ShaderVariable(m_PixelTexCoords[index].Type, m_PixelTexCoords[index].VariableName);
            }
            else
            {
                if (m_PixelTexCoords[index] == null)
                {
                    // Requesting channel n creates vertex inputs 0 to n but adds only one varying,
                    // for channel n. A pixel request for channel 2 alone gives three vertex inputs
                    // and a single TexCoords2 varying.
                    ShaderVariable texcoords = AddVertexTexCoords(index);
                    ShaderVariable vtex = VertexOutputStruct.AddVariable(Types.Float2, "TexCoords" + index, ESemantic.TexCoord);
                    vtex.VariableName = "Out." + vtex.VariableName;
                    m_PixelTexCoords[index] = PixelInputStruct.AddVariable(Types.Float2, "TexCoords" + index, ESemantic.TexCoord);
                    m_PixelTexCoords[index].VariableName = "In." + m_PixelTexCoords[index].VariableName;
                    VMain.AddCodeLine(VMain.Equalize(vtex, texcoords).Code);
                }
                return new ShaderVariable(m_PixelTexCoords[index].Type, m_PixelTexCoords[index].VariableName);
            }
        }

        /// <summary>
        /// Transforms a direction with only the 3x3 part of the world matrix, so translation is
        /// ignored. Non-uniform scale is not corrected for.
        /// </summary>
        private void TransformDirectionToWorldStatic(ShaderVariable vec3Local, out ShaderVariable vec3World, string name)
        {
            // The 3x3 part carries rotation and scale, so for billboarding materials directions
            // follow the billboard basis too. The output local is named world plus the name
            // argument, for example worldNormal.
            ShaderVariable worldMatrix = AddVertexWorldMatrix();
            ShaderVariable worldMatrix3x3 = VMain.CreateMat3x3(worldMatrix);
            vec3World = VMain.DeclareVariable(Types.Float3, "world" + name);
            ShaderVariable equalizationInput = VMain.MultiplyMatrix(worldMatrix3x3, vec3Local);
            VMain.AddCommentLine("World space " + name);
            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(vec3World.Type, vec3World.Code), equalizationInput).Code);
            VMain.AddEmptyLine();
        }
        /// <summary>
        /// Transforms a direction like a skinned position but with w = 0, so bone and world
        /// translations drop out.
        /// </summary>
        private void TransformDirectionToWorldSkinned(ShaderVariable vec3Local, out ShaderVariable vec3World, string name)
        {
            ShaderVariable boneMtx1 = AddVertexBoneMatrix1();
            ShaderVariable boneMtx2 = AddVertexBoneMatrix2();
            ShaderVariable boneMtx3 = AddVertexBoneMatrix3();
            ShaderVariable boneMtx4 = AddVertexBoneMatrix4();
            VMain.AddCommentLine("World space " + name);

            ShaderVariable boneWeights = AddVertexBoneWeights();
            ShaderVariable weight0 = VMain.Mask(boneWeights, Components.X, Components.None, Components.None, Components.None);
            ShaderVariable weight1 = VMain.Mask(boneWeights, Components.Y, Components.None, Components.None, Components.None);
            ShaderVariable weight2 = VMain.Mask(boneWeights, Components.Z, Components.None, Components.None, Components.None);
            ShaderVariable weight3 = VMain.Mask(boneWeights, Components.W, Components.None, Components.None, Components.None);
            vec3World = VMain.DeclareVariable(Types.Float3, "world" + name);
            // The accumulator starts at zero, and each weight adds weight_i times bone_i applied
            // to (vec, 0). Unlike the position path, there is no w to keep.
            VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(vec3World.Type, vec3World.Code, vec3World.Code), VMain.CreateFloat3(0.0f, 0.0f, 0.0f)).Code);

            ShaderVariable localVec4 = VMain.CreateVec4FromVec3AndScalar(vec3Local, VMain.CreateFloat(0.0f));
            bool pssl = ((ushort)ShaderCodeGenerator.GetGeneratorType() & 16) > 0;
            VMain.AddCodeLine(VMain.Equalize(vec3World, VMain.Add(vec3World, VMain.Multiply(weight0, pssl ? VMain.MultiplyMatrix(localVec4, boneMtx1) : VMain.MultiplyMatrix(boneMtx1, localVec4)))).Code);
            VMain.AddCodeLine(VMain.Equalize(vec3World, VMain.Add(vec3World, VMain.Multiply(weight1, pssl ? VMain.MultiplyMatrix(localVec4, boneMtx2) : VMain.MultiplyMatrix(boneMtx2, localVec4)))).Code);
            VMain.AddCodeLine(VMain.Equalize(vec3World, VMain.Add(vec3World, VMain.Multiply(weight2, pssl ? VMain.MultiplyMatrix(localVec4, boneMtx3) : VMain.MultiplyMatrix(boneMtx3, localVec4)))).Code);
            VMain.AddCodeLine(VMain.Equalize(vec3World, VMain.Add(vec3World, VMain.Multiply(weight3, pssl ? VMain.MultiplyMatrix(localVec4, boneMtx4) : VMain.MultiplyMatrix(boneMtx4, localVec4)))).Code);
            ShaderVariable worldMatrix = AddVertexWorldMatrix();
            // The bone-space sum is widened again with w = 0, so the world matrix rotates and
            // scales it without translating. The result is written back into the same local.
            ShaderVariable world4 = VMain.CreateVec4FromVec3AndScalar(vec3World, VMain.CreateFloat(0.0f));
            ShaderVariable mulPosResult = VMain.MultiplyMatrix(worldMatrix, world4);
            VMain.AddCodeLine(VMain.Equalize(vec3World, mulPosResult).Code);
            VMain.AddEmptyLine();
        }

        /// <summary>
        /// The quaternion tangent frame is decoded once and shared by the local normal, binormal
        /// and tangent. Outside tangent-space normal mapping nothing is assigned here, and the
        /// return line throws because the frame is null.
        /// </summary>
        public ShaderVariable AddVertexLocalTangentFrame()
        {
            // The two fields are created together, so testing both makes them one cache entry.
            if (m_VertexLocalQTangent == null && m_VertexLocalTangentFrame == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    // The warning does not stop generation. The tangent frame is still built when
                    // the material uses tangent-space normal maps.
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexLocalQTangent() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    // The packed tangent frame arrives as a float4 on a Normal semantic with no
                    // explicit index, and it gets the usual input prefix.
                    m_VertexLocalQTangent = VertexInputStruct.AddVariable(Types.Float4, "LocalQTangent", ESemantic.Normal);
                    m_VertexLocalQTangent.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexLocalQTangent.VariableName;
                    // Float3x3 for col_major shader code and Float4x3 otherwise. The NBT matrix
                    // uses the same rule.
                    Types MatType = ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x3 : Types.Float4x3;
                    m_VertexLocalTangentFrame = VMain.DeclareVariable(MatType, "LocalTangentFrame");
                    ShaderVariable localTangentFrameNoDef = new ShaderVariable(m_VertexLocalTangentFrame.Type, m_VertexLocalTangentFrame.Code);
                    // GetTangentFrame is a shader library function called with the float4 input.
                    // Its result is assigned to the declared frame.
                    ShaderVariable FuncResult = VMain.CallLibraryFunction(MatType, "GetTangentFrame", m_VertexLocalQTangent);
                    VMain.AddCommentLine("Compute local tangent frame");
                    VMain.AddCodeLine(VMain.Equalize(localTangentFrameNoDef, FuncResult).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexLocalQTangent() should not be called if NormalMapSpace is not TangentSpace.");
                }
            }
            return new ShaderVariable(m_VertexLocalTangentFrame.Type, m_VertexLocalTangentFrame.VariableName);
        }

        public ShaderVariable AddVertexLocalNormal()
        {
            if (m_VertexLocalNormal == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexLocalNormal() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentFrame = AddVertexLocalTangentFrame();
                    // The local is named localNormal for eMatGenType_GLSL_NX and LocalNormal for
                    // every other generator. The pixel-side constant and flip code follow the same
                    // rule.
                    m_VertexLocalNormal = VMain.DeclareVariable(Types.Float3, ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX ? "localNormal" : "LocalNormal");
                    ShaderVariable localNormalNoDef = new ShaderVariable(m_VertexLocalNormal.Type, m_VertexLocalNormal.Code);
                    // Row 2 of the decoded frame is the normal, row 1 the binormal and row 0 the
                    // tangent.
                    ShaderVariable localTangentFrameZ = VMain.Index(localTangentFrame, VMain.CreateInt(2));
                    VMain.AddCodeLine(VMain.Equalize(localNormalNoDef, localTangentFrameZ).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    // Without tangent-space normal maps, a constant basis stands in: normal
                    // (0,1,0), binormal (0,0,1), tangent (1,0,0). These constants are already unit
                    // length, so the normalized variants reuse them directly.
                    m_VertexLocalNormal = VMain.DeclareVariable(Types.Float3, ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX ? "localNormal" : "LocalNormal");
                    ShaderVariable localNormalNoDef = new ShaderVariable(m_VertexLocalNormal.Type, m_VertexLocalNormal.Code);
                    ShaderVariable objSpaceUp = VMain.CreateFloat3(0, 1, 0);
                    VMain.AddCodeLine(VMain.Equalize(localNormalNoDef, objSpaceUp).Code);
                }
            }
            return new ShaderVariable(m_VertexLocalNormal.Type, m_VertexLocalNormal.VariableName);
        }
        public ShaderVariable AddVertexLocalNormalNormalized()
        {
            if (m_VertexLocalNormalNormalized == null)
            {
                ShaderVariable localNormal = AddVertexLocalNormal();
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localNormalNormalized3 = VMain.Normalize(localNormal);
                    m_VertexLocalNormalNormalized = VMain.DeclareVariable(localNormalNormalized3.Type, "localNormalNormalized");
                    ShaderVariable localNormalNormalizedNoDef = new ShaderVariable(m_VertexLocalNormalNormalized.Type, m_VertexLocalNormalNormalized.Code);
                    VMain.AddCommentLine("Normalize Local Normal");
                    VMain.AddCodeLine(VMain.Equalize(localNormalNormalizedNoDef, localNormalNormalized3).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_VertexLocalNormalNormalized = localNormal;
                }
            }
            return new ShaderVariable(m_VertexLocalNormalNormalized.Type, m_VertexLocalNormalNormalized.VariableName);
        }

        public ShaderVariable AddVertexWorldNormal()
        {
            if (m_VertexWorldNormal == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexWorldNormal() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                // The world normal is built from the normalized local normal by the skinned or
                // static direction helper, and the resulting local is named worldNormal.
                ShaderVariable localNormalNormalized = AddVertexLocalNormalNormalized();
                if (Skinned)
                {
                    TransformDirectionToWorldSkinned(localNormalNormalized, out m_VertexWorldNormal, "Normal");
                }
                else
                {
                    TransformDirectionToWorldStatic(localNormalNormalized, out m_VertexWorldNormal, "Normal");
                }
            }
            return new ShaderVariable(m_VertexWorldNormal.Type, m_VertexWorldNormal.VariableName);
        }
        public ShaderVariable AddVertexWorldNormalNormalized()
        {
            if (m_VertexWorldNormalNormalized == null)
            {
                ShaderVariable worldNormal = AddVertexWorldNormal();
                // The normal is normalized again because the world transform or the blended bone
                // matrices can change its length. For example, a uniform scale of 2 doubles it.
                ShaderVariable worldNormalNormalized3 = VMain.Normalize(worldNormal);
                m_VertexWorldNormalNormalized = VMain.DeclareVariable(worldNormalNormalized3.Type, "worldNormalNormalized");
                ShaderVariable worldNormalNormalizedNoDef = new ShaderVariable(m_VertexWorldNormalNormalized.Type, m_VertexWorldNormalNormalized.Code);
                VMain.AddCommentLine("Normalize World Normal");
                VMain.AddCodeLine(VMain.Equalize(worldNormalNormalizedNoDef, worldNormalNormalized3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexWorldNormalNormalized.Type, m_VertexWorldNormalNormalized.VariableName);
        }
        /// <summary>
        /// Provides the local normal in PMain. For tangent-space materials it is an interpolated
        /// vertex value; otherwise it is a constant. Either way it is flipped on back faces when
        /// the material asks for that.
        /// </summary>
        public ShaderVariable AddPixelLocalNormal()
        {
            if (m_PixelLocalNormal == null)
            {
                ShaderVariable localNormal = null;
                bool isNormalDefinedInPS;
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localNormalNormalized = AddVertexLocalNormalNormalized();

                    // The vertex side sends the normalized local normal on a TexCoord varying, and
                    // the pixel side receives it as In.LocalNormal.
                    ShaderVariable vNrm = VertexOutputStruct.AddVariable(Types.Float3, "LocalNormal", ESemantic.TexCoord);
                    vNrm.VariableName = "Out." + vNrm.VariableName;
                    VMain.AddCommentLine("Pass Local Normal to PS");
                    VMain.AddCodeLine(VMain.Equalize(vNrm, localNormalNormalized).Code);
                    VMain.AddEmptyLine();
                    localNormal = PixelInputStruct.AddVariable(Types.Float3, "LocalNormal", ESemantic.TexCoord);
                    localNormal.VariableName = "In." + localNormal.VariableName;
                    isNormalDefinedInPS = false;
                }
                else
                {
                    localNormal = PMain.DeclareVariable(Types.Float3, ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX ? "localNormal" : "LocalNormal");
                    ShaderVariable localNormalNoDef = new ShaderVariable(localNormal.Type, localNormal.Code);
                    ShaderVariable objSpaceUp = PMain.CreateFloat3(0, 1, 0);
                    PMain.AddCodeLine(PMain.Equalize(localNormalNoDef, objSpaceUp).Code);
                    isNormalDefinedInPS = true;
                }

                // The front-face value is +1 or -1 on most back ends, so multiplying by it mirrors
                // the normal on back faces. A normal that was a pixel input is copied into a new
                // local first, because interpolated inputs are not overwritten in place.
                if (m_ParentMaterial.FlipBackFaceNormals)
                {
                    PMain.AddCommentLine("Flip back-facing LocalSpace Normal");
                    ShaderVariable vFrontFace = AddPixelFrontFace();
                    ShaderVariable flippedLocalNormal = PMain.Multiply(localNormal, vFrontFace);
                    ShaderVariable flippedLocalNormalNoDef = null;
                    if (isNormalDefinedInPS)
                    {
                        // Here the constant local is reassigned in place by passing the variable
                        // itself to Equalize, so no second LocalNormal local is declared.
                        m_PixelLocalNormal = localNormal;
                        flippedLocalNormalNoDef = m_PixelLocalNormal;
                    }
                    else
                    {
                        // A pixel input is copied into a new local with the same name, so later
                        // code refers to the flipped local rather than the raw input.
                        m_PixelLocalNormal = PMain.DeclareVariable(Types.Float3, ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX ? "localNormal" : "LocalNormal");
                        flippedLocalNormalNoDef = new ShaderVariable(m_PixelLocalNormal.Type, m_PixelLocalNormal.Code);
                    }
                    PMain.AddCodeLine(PMain.Equalize(flippedLocalNormalNoDef, flippedLocalNormal).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalNormal = localNormal;
                }
            }
            return new ShaderVariable(m_PixelLocalNormal.Type, m_PixelLocalNormal.VariableName);
        }
        public ShaderVariable AddPixelLocalNormalNormalized()
        {
            if (m_PixelLocalNormalNormalized == null)
            {
                ShaderVariable localNormal = AddPixelLocalNormal();
                // As on the vertex side, only the tangent-space branch normalizes again, because
                // an interpolated normal can come out shorter than 1.
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localNormalNormalized3 = PMain.Normalize(localNormal);
                    m_PixelLocalNormalNormalized = PMain.DeclareVariable(localNormalNormalized3.Type, "localNormalNormalized");
                    ShaderVariable localNormalNormalizedNoDef = new ShaderVariable(m_PixelLocalNormalNormalized.Type, m_PixelLocalNormalNormalized.Code);
                    PMain.AddCommentLine("Normalize Local Normal");
                    PMain.AddCodeLine(PMain.Equalize(localNormalNormalizedNoDef, localNormalNormalized3).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalNormalNormalized = localNormal;
                }
            }
            return new ShaderVariable(m_PixelLocalNormalNormalized.Type, m_PixelLocalNormalNormalized.VariableName);
        }
        public ShaderVariable AddPixelWorldNormal()
        {
            if (m_PixelWorldNormal == null)
            {
                ShaderVariable worldNormal = null;
                bool isNormalDefinedInPS;
                // A volume decal takes the scene normal from the GBuffer. It decodes the
                // two-channel view-space normal, sets w = 0 so it is treated as a direction, and
                // rotates it into world space with the inverse view matrix.
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    //Read the normal from the GBuffer.
                    //In our deferred pipeline, we normals are encoded into a 2D vector.
                    PixelShader.AddDeferredInclude();
                    ShaderVariable samplerState;
                    string depthSamplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                    PixelShader.AddGlobalVariable(Types.SamplerState, depthSamplerStateName, out samplerState);
                    // The GBuffer2 sampler is stored in its own field, separate from the other
                    // sampler fields.
                    PixelShader.AddGlobalVariable(Types.Sampler2D, "GBuffer2", out m_PixelGBuffer2Sampler);
                    ShaderVariable texCoords = AddPixelUVPosition();
                    ShaderVariable inverseViewMatrix = AddPixelInvViewMatrix();

                    PMain.AddCommentLine("Reading encoded normal in View Space from GBuffer and transforming it to World Space");
                    ShaderVariable encodedViewNormal = PMain.DeclareVariable(Types.Float2, "encodedViewNormal");
                    // GBuffer2 is sampled at the pixel's screen UV with the point/mirror sampler
                    // state, and the result is stored as a float2.
                    ShaderVariable encodedViewNormalEq = PMain.Sample2DTexture(m_PixelGBuffer2Sampler.VariableName, samplerState, texCoords);
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(encodedViewNormal.Type, encodedViewNormal.Code, encodedViewNormal.Code), encodedViewNormalEq).Code);

                    ShaderVariable normalInViewSpace = PMain.DeclareVariable(Types.Float4, "viewNormal");
                    // The declaration is emitted on its own line, because xyz and w are then set
                    // in two separate assignments.
                    PMain.AddCodeLine(normalInViewSpace.Code);
                    ShaderVariable normalInViewSpaceXYZ = PMain.CallLibraryFunction(Types.Float3, "DecodeNormals", encodedViewNormal);
                    ShaderVariable normalInViewSpaceW = PMain.CreateFloat(0);
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(Types.Float3, normalInViewSpace.VariableName + ".xyz", normalInViewSpace.Code),
                        normalInViewSpaceXYZ).Code);
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(Types.Float, normalInViewSpace.VariableName + ".w", normalInViewSpace.Code),
                        normalInViewSpaceW).Code);
                    worldNormal = PMain.DeclareVariable(Types.Float3, "WorldNormal");
                    // With w = 0, the inverse view matrix rotates the normal without translating
                    // it. Only xyz of the product is kept.
                    ShaderVariable normalInWorldSpaceEq = PMain.MultiplyMatrix(inverseViewMatrix, normalInViewSpace);
                    PMain.AddCommentLine("World Space normal");
                    PMain.AddCodeLine(PMain.Equalize(new ShaderVariable(Types.Float3, worldNormal.Code, worldNormal.Code),
                        PMain.Mask(normalInWorldSpaceEq, Components.X, Components.Y, Components.Z, Components.None)).Code);

                    PMain.AddEmptyLine();
                    isNormalDefinedInPS = true;
                }
                else
                {
                    // Ordinary materials send the normalized vertex world normal through a
                    // WorldNormal varying.
                    ShaderVariable worldNormalNormalized = AddVertexWorldNormalNormalized();

                    ShaderVariable vNrm = VertexOutputStruct.AddVariable(Types.Float3, "WorldNormal", ESemantic.TexCoord);
                    vNrm.VariableName = "Out." + vNrm.VariableName;
                    VMain.AddCodeLine(VMain.Equalize(vNrm, worldNormalNormalized).Code);
                    VMain.AddEmptyLine();
                    worldNormal = PixelInputStruct.AddVariable(Types.Float3, "WorldNormal", ESemantic.TexCoord);
                    worldNormal.VariableName = "In." + worldNormal.VariableName;
                    isNormalDefinedInPS = false;
                }

                if (m_ParentMaterial.FlipBackFaceNormals)
                {
                    PMain.AddCommentLine("Flip back-facing WorldSpace Normal");
                    ShaderVariable vFrontFace = AddPixelFrontFace();
                    ShaderVariable flippedWorldNormal = PMain.Multiply(worldNormal, vFrontFace);
                    ShaderVariable flippedWorldNormalNoDef = null;
                    if (isNormalDefinedInPS)
                    {
                        m_PixelWorldNormal = worldNormal;
                        flippedWorldNormalNoDef = m_PixelWorldNormal;
                    }
                    else
                    {
                        m_PixelWorldNormal = PMain.DeclareVariable(Types.Float3, "WorldNormal");
                        flippedWorldNormalNoDef = new ShaderVariable(m_PixelWorldNormal.Type, m_PixelWorldNormal.Code);
                    }
                    PMain.AddCodeLine(PMain.Equalize(flippedWorldNormalNoDef, flippedWorldNormal).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelWorldNormal = worldNormal;
                }
            }
            return new ShaderVariable(m_PixelWorldNormal.Type, m_PixelWorldNormal.VariableName);
        }
        public ShaderVariable AddPixelWorldNormalNormalized()
        {
            if (m_PixelWorldNormalNormalized == null)
            {
                ShaderVariable worldNormal = AddPixelWorldNormal();
                // Interpolation shortens unit vectors. Halfway between (1,0,0) and (0,1,0) the
                // interpolated normal is (0.5,0.5,0), with a length of about 0.707, so it is
                // normalized again here.
                ShaderVariable worldNormalNormalized3 = PMain.Normalize(worldNormal);
                m_PixelWorldNormalNormalized = PMain.DeclareVariable(worldNormalNormalized3.Type, "worldNormalNormalized");
                ShaderVariable worldNormalNormalizedNoDef = new ShaderVariable(m_PixelWorldNormalNormalized.Type, m_PixelWorldNormalNormalized.Code);
                PMain.AddCommentLine("Normalize World Normal");
                PMain.AddCodeLine(PMain.Equalize(worldNormalNormalizedNoDef, worldNormalNormalized3).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldNormalNormalized.Type, m_PixelWorldNormalNormalized.VariableName);
        }

        public ShaderVariable AddVertexLocalBinormal()
        {
            if (m_VertexLocalBinormal == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexLocalBinormal() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentFrame = AddVertexLocalTangentFrame();
                    // The binormal is row 1 of the decoded frame, copied into the local
                    // LocalBinormal.
                    m_VertexLocalBinormal = VMain.DeclareVariable(Types.Float3, "LocalBinormal");
                    ShaderVariable localBinormalNoDef = new ShaderVariable(m_VertexLocalBinormal.Type, m_VertexLocalBinormal.Code);
                    ShaderVariable localTangentFrameY = VMain.Index(localTangentFrame, VMain.CreateInt(1));
                    VMain.AddCodeLine(VMain.Equalize(localBinormalNoDef, localTangentFrameY).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    // Without a tangent-space normal map, the binormal is the constant (0,0,1).
                    m_VertexLocalBinormal = VMain.DeclareVariable(Types.Float3, "LocalBinormal");
                    ShaderVariable localBinormalNoDef = new ShaderVariable(m_VertexLocalBinormal.Type, m_VertexLocalBinormal.Code);
                    ShaderVariable objSpaceBinormal = VMain.CreateFloat3(0, 0, 1);
                    VMain.AddCodeLine(VMain.Equalize(localBinormalNoDef, objSpaceBinormal).Code);
                }
            }
            return new ShaderVariable(m_VertexLocalBinormal.Type, m_VertexLocalBinormal.VariableName);
        }
        public ShaderVariable AddVertexLocalBinormalNormalized()
        {
            if (m_VertexLocalBinormalNormalized == null)
            {
                ShaderVariable localBinormal = AddVertexLocalBinormal();
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localBinormalNormalized3 = VMain.Normalize(localBinormal);
                    m_VertexLocalBinormalNormalized = VMain.DeclareVariable(localBinormalNormalized3.Type, "localBinormalNormalized");
                    ShaderVariable localBinormalNormalizedNoDef = new ShaderVariable(m_VertexLocalBinormalNormalized.Type, m_VertexLocalBinormalNormalized.Code);
                    VMain.AddCommentLine("Normalize Local Binormal");
                    VMain.AddCodeLine(VMain.Equalize(localBinormalNormalizedNoDef, localBinormalNormalized3).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_VertexLocalBinormalNormalized = localBinormal;
                }
            }
            return new ShaderVariable(m_VertexLocalBinormalNormalized.Type, m_VertexLocalBinormalNormalized.VariableName);
        }
        public ShaderVariable AddVertexWorldBinormal()
        {
            if (m_VertexWorldBinormal == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexWorldBinormal() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                // A surface decal builds its binormal in decal space and takes it back to world
                // space with the vector on the left of the multiply. That is the same as
                // multiplying by the transpose of the decal view rotation.
                if (m_ParentMaterial.IsDecalMaterial)
                {
                    // The decal view matrix is reduced to 3x3 here. The decal-space binormal it is
                    // multiplied with comes from the decal-space normal, which is itself computed
                    // from the object's world normal.
                    ShaderVariable decalViewMatrix = AddVertexDecalViewMatrix();
                    ShaderVariable decalViewMatrix3x3 = VMain.CreateMat3x3(decalViewMatrix);
                    ShaderVariable decalSpaceBinormal = AddVertexDecalSpaceBinormal();
                    ShaderVariable worldBinormalEq = VMain.MultiplyMatrix(decalSpaceBinormal, decalViewMatrix3x3);
                    m_VertexWorldBinormal = VMain.DeclareVariable(worldBinormalEq.Type, "worldBinormal");
                    ShaderVariable worldBinormalNoDef = new ShaderVariable(m_VertexWorldBinormal.Type, m_VertexWorldBinormal.Code);
                    VMain.AddCommentLine("World Space Binormal");
                    VMain.AddCodeLine(VMain.Equalize(worldBinormalNoDef, worldBinormalEq).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    // Other materials transform the normalized local binormal with the same
                    // skinned or static helper that normals use.
                    ShaderVariable localBinormalNormalized = AddVertexLocalBinormalNormalized();
                    if (Skinned)
                    {
                        TransformDirectionToWorldSkinned(localBinormalNormalized, out m_VertexWorldBinormal, "Binormal");
                    }
                    else
                    {
                        TransformDirectionToWorldStatic(localBinormalNormalized, out m_VertexWorldBinormal, "Binormal");
                    }
                }
            }
            return new ShaderVariable(m_VertexWorldBinormal.Type, m_VertexWorldBinormal.VariableName);
        }
        public ShaderVariable AddVertexWorldBinormalNormalized()
        {
            if (m_VertexWorldBinormalNormalized == null)
            {
                ShaderVariable worldBinormal = AddVertexWorldBinormal();
                ShaderVariable worldBinormalNormalized3 = VMain.Normalize(worldBinormal);
                m_VertexWorldBinormalNormalized = VMain.DeclareVariable(worldBinormalNormalized3.Type, "worldBinormalNormalized");
                ShaderVariable worldBinormalNormalizedNoDef = new ShaderVariable(m_VertexWorldBinormalNormalized.Type, m_VertexWorldBinormalNormalized.Code);
                VMain.AddCommentLine("Normalize World Binormal");
                VMain.AddCodeLine(VMain.Equalize(worldBinormalNormalizedNoDef, worldBinormalNormalized3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexWorldBinormalNormalized.Type, m_VertexWorldBinormalNormalized.VariableName);
        }
        public ShaderVariable AddPixelLocalBinormal()
        {
            if (m_PixelLocalBinormal == null)
            {
                // Tangent-space materials interpolate the vertex binormal. Otherwise the constant
                // (0,0,1) is declared directly in PMain and no varying is added.
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localBinormalNormalized = AddVertexLocalBinormalNormalized();

                    ShaderVariable vBnr = VertexOutputStruct.AddVariable(Types.Float3, "LocalBinormal", ESemantic.TexCoord);
                    vBnr.VariableName = "Out." + vBnr.VariableName;
                    m_PixelLocalBinormal = PixelInputStruct.AddVariable(Types.Float3, "LocalBinormal", ESemantic.TexCoord);
                    m_PixelLocalBinormal.VariableName = "In." + m_PixelLocalBinormal.VariableName;
                    VMain.AddCommentLine("Pass Local Binormal to PS");
                    VMain.AddCodeLine(VMain.Equalize(vBnr, localBinormalNormalized).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalBinormal = PMain.DeclareVariable(Types.Float3, "LocalBinormal");
                    ShaderVariable localBinormalNoDef = new ShaderVariable(m_PixelLocalBinormal.Type, m_PixelLocalBinormal.Code);
                    ShaderVariable objSpaceBinormal = PMain.CreateFloat3(0, 0, 1);
                    PMain.AddCodeLine(PMain.Equalize(localBinormalNoDef, objSpaceBinormal).Code);
                }
            }
            return new ShaderVariable(m_PixelLocalBinormal.Type, m_PixelLocalBinormal.VariableName);
        }
        public ShaderVariable AddPixelLocalBinormalNormalized()
        {
            if (m_PixelLocalBinormalNormalized == null)
            {
                ShaderVariable localBinormal = AddPixelLocalBinormal();
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localBinormalNormalized3 = PMain.Normalize(localBinormal);
                    m_PixelLocalBinormalNormalized = PMain.DeclareVariable(localBinormalNormalized3.Type, "localBinormalNormalized");
                    ShaderVariable localBinormalNormalizedNoDef = new ShaderVariable(m_PixelLocalBinormalNormalized.Type, m_PixelLocalBinormalNormalized.Code);
                    PMain.AddCommentLine("Normalize Local Binormal");
                    PMain.AddCodeLine(PMain.Equalize(localBinormalNormalizedNoDef, localBinormalNormalized3).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalBinormalNormalized = localBinormal;
                }
            }
            return new ShaderVariable(m_PixelLocalBinormalNormalized.Type, m_PixelLocalBinormalNormalized.VariableName);
        }
        public ShaderVariable AddPixelWorldBinormal()
        {
            if (m_PixelWorldBinormal == null)
            {
                // A volume decal has no vertex tangent basis. The decal's local z axis is rotated
                // into world space, then orthogonalized against the GBuffer normal: tangent = N x
                // B, B = T x N. As a side effect this also sets m_PixelWorldTangent.
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    PMain.AddCommentLine("Computing world binormal");
                    // With w = 0, the local z axis is treated as a direction, so the multiply
                    // below ignores the matrix translation.
                    ShaderVariable binormalLocal = PMain.DeclareVariable(Types.Float4, "binormalLocal");
                    ShaderVariable binormalLocalEqu = PMain.CreateFloat4(0, 0, 1, 0);
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(binormalLocal.Type, binormalLocal.Code, binormalLocal.Code),
                        binormalLocalEqu)
                        .Code);
                    ShaderVariable inverseWorldMatrix = AddPixelInverseWorldMatrix();
                    ShaderVariable binormalWorld = PMain.DeclareVariable(Types.Float3, "binormalWorld");
                    ShaderVariable binormalWorldEqu = PMain.Mask(PMain.MultiplyMatrix(inverseWorldMatrix, binormalLocal), Components.X, Components.Y, Components.Z, Components.None);
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(binormalWorld.Type, binormalWorld.Code, binormalWorld.Code),
                        binormalWorldEqu)
                        .Code);

                    //reconstruct tangent space using world binormal and normal
                    ShaderVariable worldNormalNormalized = AddPixelWorldNormalNormalized();
                    ShaderVariable tangentWorld = PMain.DeclareVariable(Types.Float3, "tangentWorld");
                    // Worked example: normal (0,1,0) and binormal (0,0,1) give tangent cross(N,B)
                    // = (1,0,0), and the rebuilt binormal cross(T,N) = (0,0,1). The three form an
                    // orthonormal set. If the binormal is parallel to the normal, both products
                    // are zero.
                    ShaderVariable tangentWorldEqu = PMain.Cross(worldNormalNormalized, binormalWorld);
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(tangentWorld.Type, tangentWorld.Code, tangentWorld.Code),
                        tangentWorldEqu)
                        .Code);
                    // The tangent local is stored in m_PixelWorldTangent here, so a later
                    // AddPixelWorldTangent call returns it without emitting anything.
                    m_PixelWorldTangent = tangentWorld;
                    ShaderVariable binormalWorldEqu2 = PMain.Cross(tangentWorld, worldNormalNormalized);
                    // The rebuilt binormal overwrites binormalWorld by its VariableName instead of
                    // declaring a new local.
                    PMain.AddCodeLine(PMain.Equalize(
                        new ShaderVariable(binormalWorld.Type, binormalWorld.VariableName, binormalWorld.Code),
                        binormalWorldEqu2)
                        .Code);
                    m_PixelWorldBinormal = binormalWorld;
                }
                else
                {
                    // Other materials interpolate the normalized vertex world binormal through a
                    // WorldBinormal varying.
                    ShaderVariable worldBinormalNormalized = AddVertexWorldBinormalNormalized();

                    ShaderVariable vBnr = VertexOutputStruct.AddVariable(Types.Float3, "WorldBinormal", ESemantic.TexCoord);
                    vBnr.VariableName = "Out." + vBnr.VariableName;
                    m_PixelWorldBinormal = PixelInputStruct.AddVariable(Types.Float3, "WorldBinormal", ESemantic.TexCoord);
                    m_PixelWorldBinormal.VariableName = "In." + m_PixelWorldBinormal.VariableName;
                    VMain.AddCodeLine(VMain.Equalize(vBnr, worldBinormalNormalized).Code);
                    VMain.AddEmptyLine();
                }
            }
            return new ShaderVariable(m_PixelWorldBinormal.Type, m_PixelWorldBinormal.VariableName);
        }
        public ShaderVariable AddPixelWorldBinormalNormalized()
        {
            if (m_PixelWorldBinormalNormalized == null)
            {
                ShaderVariable worldBinormal = AddPixelWorldBinormal();
                // The binormal is normalized again after interpolation, in the same way as the
                // world normal.
                ShaderVariable worldBinormalNormalized3 = PMain.Normalize(worldBinormal);
                m_PixelWorldBinormalNormalized = PMain.DeclareVariable(worldBinormalNormalized3.Type, "worldBinormalNormalized");
                ShaderVariable worldBinormalNormalizedNoDef = new ShaderVariable(m_PixelWorldBinormalNormalized.Type, m_PixelWorldBinormalNormalized.Code);
                PMain.AddCommentLine("Normalize World Binormal");
                PMain.AddCodeLine(PMain.Equalize(worldBinormalNormalizedNoDef, worldBinormalNormalized3).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldBinormalNormalized.Type, m_PixelWorldBinormalNormalized.VariableName);
        }

        public ShaderVariable AddVertexLocalTangent()
        {
            if (m_VertexLocalTangent == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexLocalTangent() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentFrame = AddVertexLocalTangentFrame();
                    m_VertexLocalTangent = VMain.DeclareVariable(Types.Float3, "LocalTangent");
                    ShaderVariable localTangentNoDef = new ShaderVariable(m_VertexLocalTangent.Type, m_VertexLocalTangent.Code);
                    ShaderVariable localTangentFrameX = VMain.Index(localTangentFrame, VMain.CreateInt(0));
                    VMain.AddCodeLine(VMain.Equalize(localTangentNoDef, localTangentFrameX).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_VertexLocalTangent = VMain.DeclareVariable(Types.Float3, "LocalTangent");
                    ShaderVariable localTangentNoDef = new ShaderVariable(m_VertexLocalTangent.Type, m_VertexLocalTangent.Code);
                    ShaderVariable objSpaceTangent = VMain.CreateFloat3(1, 0, 0);
                    VMain.AddCodeLine(VMain.Equalize(localTangentNoDef, objSpaceTangent).Code);
                }
            }
            return new ShaderVariable(m_VertexLocalTangent.Type, m_VertexLocalTangent.VariableName);
        }
        public ShaderVariable AddVertexLocalTangentNormalized()
        {
            if (m_VertexLocalTangentNormalized == null)
            {
                ShaderVariable localTangent = AddVertexLocalTangent();
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentNormalized3 = VMain.Normalize(localTangent);
                    m_VertexLocalTangentNormalized = VMain.DeclareVariable(localTangentNormalized3.Type, "localTangentNormalized");
                    ShaderVariable localTangentNormalizedNoDef = new ShaderVariable(m_VertexLocalTangentNormalized.Type, m_VertexLocalTangentNormalized.Code);
                    VMain.AddCommentLine("Normalize Local Tangent");
                    VMain.AddCodeLine(VMain.Equalize(localTangentNormalizedNoDef, localTangentNormalized3).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_VertexLocalTangentNormalized = localTangent;
                }
            }
            return new ShaderVariable(m_VertexLocalTangentNormalized.Type, m_VertexLocalTangentNormalized.VariableName);
        }
        /// <summary>
        /// Unlike the binormal version, this method posts no warning for volume decals.
        /// </summary>
        public ShaderVariable AddVertexWorldTangent()
        {
            if (m_VertexWorldTangent == null)
            {
                // Surface decals take the tangent from decal space back to world space the same
                // way as the binormal, with the vector on the left of the 3x3 multiply.
                if (m_ParentMaterial.IsDecalMaterial)
                {
                    ShaderVariable decalViewMatrix = AddVertexDecalViewMatrix();
                    ShaderVariable decalViewMatrix3x3 = VMain.CreateMat3x3(decalViewMatrix);
                    ShaderVariable decalSpaceTangent = AddVertexDecalSpaceTangent();
                    ShaderVariable worldTangentEqu = VMain.MultiplyMatrix(decalSpaceTangent, decalViewMatrix3x3);
                    m_VertexWorldTangent = VMain.DeclareVariable(worldTangentEqu.Type, "worldTangent");
                    ShaderVariable worldTangentNoDef = new ShaderVariable(m_VertexWorldTangent.Type, m_VertexWorldTangent.Code);
                    VMain.AddCommentLine("World Space Tangent");
                    VMain.AddCodeLine(VMain.Equalize(worldTangentNoDef, worldTangentEqu).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    // Other materials use the same static or skinned direction helper as normals
                    // and binormals, producing the local worldTangent.
                    ShaderVariable localTangentNormalized = AddVertexLocalTangentNormalized();
                    if (Skinned)
                    {
                        TransformDirectionToWorldSkinned(localTangentNormalized, out m_VertexWorldTangent, "Tangent");
                    }
                    else
                    {
                        TransformDirectionToWorldStatic(localTangentNormalized, out m_VertexWorldTangent, "Tangent");
                    }
                }
            }
            return new ShaderVariable(m_VertexWorldTangent.Type, m_VertexWorldTangent.VariableName);
        }
        public ShaderVariable AddVertexWorldTangentNormalized()
        {
            if (m_VertexWorldTangentNormalized == null)
            {
                ShaderVariable worldTangent = AddVertexWorldTangent();
                ShaderVariable worldTangentNormalized3 = VMain.Normalize(worldTangent);
                m_VertexWorldTangentNormalized = VMain.DeclareVariable(worldTangentNormalized3.Type, "worldTangentNormalized");
                ShaderVariable worldTangentNormalizedNoDef = new ShaderVariable(m_VertexWorldTangentNormalized.Type, m_VertexWorldTangentNormalized.Code);
                VMain.AddCommentLine("Normalize World Tangent");
                VMain.AddCodeLine(VMain.Equalize(worldTangentNormalizedNoDef, worldTangentNormalized3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexWorldTangentNormalized.Type, m_VertexWorldTangentNormalized.VariableName);
        }
        public ShaderVariable AddPixelLocalTangent()
        {
            if (m_PixelLocalTangent == null)
            {
                // As with binormals, only tangent-space materials add a varying. The other branch
                // declares the constant (1,0,0) in PMain.
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentNormalized = AddVertexLocalTangentNormalized();

                    ShaderVariable vTng = VertexOutputStruct.AddVariable(Types.Float3, "LocalTangent", ESemantic.TexCoord);
                    vTng.VariableName = "Out." + vTng.VariableName;
                    m_PixelLocalTangent = PixelInputStruct.AddVariable(Types.Float3, "LocalTangent", ESemantic.TexCoord);
                    m_PixelLocalTangent.VariableName = "In." + m_PixelLocalTangent.VariableName;
                    VMain.AddCommentLine("Pass Local Tangent to PS");
                    VMain.AddCodeLine(VMain.Equalize(vTng, localTangentNormalized).Code);
                    VMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalTangent = PMain.DeclareVariable(Types.Float3, "LocalTangent");
                    ShaderVariable localTangentNoDef = new ShaderVariable(m_PixelLocalTangent.Type, m_PixelLocalTangent.Code);
                    ShaderVariable objSpaceTangent = PMain.CreateFloat3(1, 0, 0);
                    PMain.AddCodeLine(PMain.Equalize(localTangentNoDef, objSpaceTangent).Code);
                }
            }
            return new ShaderVariable(m_PixelLocalTangent.Type, m_PixelLocalTangent.VariableName);
        }
        public ShaderVariable AddPixelLocalTangentNormalized()
        {
            if (m_PixelLocalTangentNormalized == null)
            {
                ShaderVariable localTangent = AddPixelLocalTangent();
                if (m_ParentMaterial.NormalMapSpace == NormalMapSpace.TangentSpace)
                {
                    ShaderVariable localTangentNormalized3 = PMain.Normalize(localTangent);
                    m_PixelLocalTangentNormalized = PMain.DeclareVariable(localTangentNormalized3.Type, "localTangentNormalized");
                    ShaderVariable localTangentNormalizedNoDef = new ShaderVariable(m_PixelLocalTangentNormalized.Type, m_PixelLocalTangentNormalized.Code);
                    PMain.AddCommentLine("Normalize Local Tangent");
                    PMain.AddCodeLine(PMain.Equalize(localTangentNormalizedNoDef, localTangentNormalized3).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelLocalTangentNormalized = localTangent;
                }
            }
            return new ShaderVariable(m_PixelLocalTangentNormalized.Type, m_PixelLocalTangentNormalized.VariableName);
        }

        public ShaderVariable AddPixelWorldTangent()
        {
            if (m_PixelWorldTangent == null)
            {
                // For volume decals the tangent is produced as a by-product of
                // AddPixelWorldBinormal.
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    // If AddPixelWorldBinormal had already run, this field would be set and this
                    // branch would not be reached. Calling it now fills both the binormal and this
                    // field.
                    AddPixelWorldBinormal();
                }
                else
                {
                    // Ordinary materials interpolate the normalized vertex world tangent through a
                    // WorldTangent varying.
                    ShaderVariable worldTangentNormalized = AddVertexWorldTangentNormalized();

                    ShaderVariable vTgt = VertexOutputStruct.AddVariable(Types.Float3, "WorldTangent", ESemantic.TexCoord);
                    vTgt.VariableName = "Out." + vTgt.VariableName;
                    m_PixelWorldTangent = PixelInputStruct.AddVariable(Types.Float3, "WorldTangent", ESemantic.TexCoord);
                    m_PixelWorldTangent.VariableName = "In." + m_PixelWorldTangent.VariableName;
                    VMain.AddCodeLine(VMain.Equalize(vTgt, worldTangentNormalized).Code);
                    VMain.AddEmptyLine();
                }
            }
            return new ShaderVariable(m_PixelWorldTangent.Type, m_PixelWorldTangent.VariableName);
        }
        public ShaderVariable AddPixelWorldTangentNormalized()
        {
            if (m_PixelWorldTangentNormalized == null)
            {
                ShaderVariable worldTangent = AddPixelWorldTangent();
                ShaderVariable worldTangentNormalized3 = PMain.Normalize(worldTangent);
                m_PixelWorldTangentNormalized = PMain.DeclareVariable(worldTangentNormalized3.Type, "worldTangentNormalized");
                ShaderVariable worldTangentNormalizedNoDef = new ShaderVariable(m_PixelWorldTangentNormalized.Type, m_PixelWorldTangentNormalized.Code);
                PMain.AddCommentLine("Normalize World Tangent");
                PMain.AddCodeLine(PMain.Equalize(worldTangentNormalizedNoDef, worldTangentNormalized3).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldTangentNormalized.Type, m_PixelWorldTangentNormalized.VariableName);
        }

        public ShaderVariable AddVertexNBT()
        {
            if (m_VertexNBT == null)
            {
                if (m_ParentMaterial.IsVolumetricDecalMaterial)
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("AddVertexNBT() for Decal Volumes is invalid because it can't produce adequate tangent space basis in vertex shader!");
                }
                // The three normalized world vectors are requested in normal, binormal, tangent
                // order, which fixes the order of their code in VMain.
                ShaderVariable worldNormalNormalized = AddVertexWorldNormalNormalized();
                ShaderVariable worldBinormalNormalized = AddVertexWorldBinormalNormalized();
                ShaderVariable worldTangentNormalized = AddVertexWorldTangentNormalized();

                Types matType = ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x3 : Types.Float4x3;
                m_VertexNBT = VMain.DeclareVariable(matType, "NBT");
                ShaderVariable worldTBN = new ShaderVariable(m_VertexNBT.Type, m_VertexNBT.Code);
                // The vectors are passed in tangent, normal, binormal order with the final
                // argument set to true. Callers multiply world vectors by this matrix to move them
                // into tangent space.
                ShaderVariable nbtVec = VMain.CreateMat3x3(worldTangentNormalized, worldNormalNormalized, worldBinormalNormalized, true);
                VMain.AddCodeLine(VMain.Equalize(worldTBN, nbtVec).Code);
            }
            return new ShaderVariable(m_VertexNBT.Type, m_VertexNBT.VariableName);
        }
        public ShaderVariable AddPixelNBT()
        {
            if (m_PixelNBT == null)
            {
                ShaderVariable worldNormalNormalized = AddPixelWorldNormalNormalized();
                ShaderVariable worldBinormalNormalized = AddPixelWorldBinormalNormalized();
                ShaderVariable worldTangentNormalized = AddPixelWorldTangentNormalized();

                Types matType = ShaderCodeGenerator.GetMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x3 : Types.Float4x3;
                m_PixelNBT = PMain.DeclareVariable(matType, "NBT");
                // The pixel NBT is assembled the same way from the pixel world vectors. For volume
                // decals, those vectors come from the GBuffer normal and the rebuilt decal axes.
                ShaderVariable worldTBN = new ShaderVariable(m_PixelNBT.Type, m_PixelNBT.Code, m_PixelNBT.Code);
                ShaderVariable nbtVec = PMain.CreateMat3x3(worldTangentNormalized, worldNormalNormalized, worldBinormalNormalized, true);
                PMain.AddCodeLine(PMain.Equalize(worldTBN, nbtVec).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelNBT.Type, m_PixelNBT.VariableName);
        }

        public ShaderVariable AddVertexCameraWorldPosition()
        {
            if (m_VertexCameraWorldPosition == null)
            {
                ShaderVariable globalViewPos = new ShaderVariable(Types.Float4, "global_ViewPos");
                VertexShader.AddVertexGlobalConstants(globalViewPos);
                // The cached value is the .xyz mask of global_ViewPos, not a declared local. The
                // .w of the same constant is read as wind speed.
                m_VertexCameraWorldPosition = VMain.Mask(globalViewPos, Components.X, Components.Y, Components.Z, Components.None);
            }
            return new ShaderVariable(m_VertexCameraWorldPosition.Type, m_VertexCameraWorldPosition.VariableName);
        }
        public ShaderVariable AddPixelCameraWorldPosition()
        {
            if (m_PixelCameraWorldPosition == null)
            {
                ShaderVariable globalViewPos = new ShaderVariable(Types.Float4, "global_ViewPos");
                PixelShader.AddPixelGlobalConstants(globalViewPos);
                m_PixelCameraWorldPosition = PMain.Mask(globalViewPos, Components.X, Components.Y, Components.Z, Components.None);
            }
            return new ShaderVariable(m_PixelCameraWorldPosition.Type, m_PixelCameraWorldPosition.VariableName);
        }

        public ShaderVariable AddVertexWorldView()
        {
            if (m_VertexWorldView == null)
            {
                ShaderVariable worldPosition = AddVertexWorldPosition();
                ShaderVariable worldPosition3 = VMain.Mask(worldPosition, Components.X, Components.Y, Components.Z, Components.None);
                ShaderVariable cameraWorldPosition = AddVertexCameraWorldPosition();
                m_VertexWorldView = VMain.DeclareVariable(Types.Float3, "worldView");
                ShaderVariable worldViewNoDef = new ShaderVariable(m_VertexWorldView.Type, m_VertexWorldView.Code);
                // The view vector points from the surface to the camera. A camera at the origin
                // and a point at (0,0,10) give (0,0,-10). The fog code takes its length as the
                // view distance.
                ShaderVariable worldViewEqu = VMain.Subtract(cameraWorldPosition, worldPosition3);
                VMain.AddCommentLine("World space view vector");
                VMain.AddCodeLine(VMain.Equalize(worldViewNoDef, worldViewEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexWorldView.Type, m_VertexWorldView.VariableName);
        }
        public ShaderVariable AddVertexWorldViewNormalized()
        {
            if (m_VertexWorldViewNormalized == null)
            {
                ShaderVariable worldView = AddVertexWorldView();
                VMain.AddCommentLine("Normalized world space view vector");
                m_VertexWorldViewNormalized = VMain.DeclareVariable(Types.Float3, "worldViewNormalized");
                ShaderVariable worldViewNormalizedNoDef = new ShaderVariable(m_VertexWorldViewNormalized.Type, m_VertexWorldViewNormalized.Code);
                ShaderVariable worldViewNormalized3 = VMain.Normalize(worldView);
                VMain.AddCodeLine(VMain.Equalize(worldViewNormalizedNoDef, worldViewNormalized3).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexWorldViewNormalized.Type, m_VertexWorldViewNormalized.VariableName);
        }
        public ShaderVariable AddPixelWorldView()
        {
            if (m_PixelWorldView == null)
            {
                ShaderVariable worldView = AddVertexWorldView();
                // The unnormalized view vector is what gets interpolated;
                // AddPixelWorldViewNormalized normalizes it per pixel.
                ShaderVariable vView = VertexOutputStruct.AddVariable(Types.Float3, "WorldView", ESemantic.TexCoord);
                vView.VariableName = "Out." + vView.VariableName;
                m_PixelWorldView = PixelInputStruct.AddVariable(Types.Float3, "WorldView", ESemantic.TexCoord);
                m_PixelWorldView.VariableName = "In." + m_PixelWorldView.VariableName;
                VMain.AddCodeLine(VMain.Equalize(vView, worldView).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldView.Type, m_PixelWorldView.VariableName);
        }
        public ShaderVariable AddPixelWorldViewNormalized()
        {
            if (m_PixelWorldViewNormalized == null)
            {
                ShaderVariable worldView = AddPixelWorldView();
                PMain.AddCommentLine("Normalized world space view vector");
                m_PixelWorldViewNormalized = PMain.DeclareVariable(Types.Float3, "worldViewNormalized");
                ShaderVariable worldViewNormalizedNoDef = new ShaderVariable(m_PixelWorldViewNormalized.Type, m_PixelWorldViewNormalized.Code);
                ShaderVariable worldViewNormalized3 = PMain.Normalize(worldView);
                PMain.AddCodeLine(PMain.Equalize(worldViewNormalizedNoDef, worldViewNormalized3).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelWorldViewNormalized.Type, m_PixelWorldViewNormalized.VariableName);
        }

        /// <summary>
        /// Requesting the tangent view in the vertex shader pulls in the whole world basis, the
        /// camera position and the world position.
        /// </summary>
        public ShaderVariable AddVertexTangentView()
        {
            if (m_VertexTangentView == null)
            {
                ShaderVariable nbt = AddVertexNBT();
                ShaderVariable worldViewNormalized = AddVertexWorldViewNormalized();
                m_VertexTangentView = VMain.DeclareVariable(Types.Float3, "tangentView");
                ShaderVariable tangentViewNoDef = new ShaderVariable(m_VertexTangentView.Type, m_VertexTangentView.Code);
                // Multiplying the NBT matrix by the normalized world view vector expresses the
                // view direction in the tangent basis.
                ShaderVariable tangentViewEqu = VMain.MultiplyMatrix(nbt, worldViewNormalized);
                VMain.AddCommentLine("Calculate tangent space view vector");
                VMain.AddCodeLine(VMain.Equalize(tangentViewNoDef, tangentViewEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexTangentView.Type, m_VertexTangentView.VariableName);
        }
        /// <summary>
        /// The pixel version is built from the interpolated pixel basis and the interpolated view
        /// vector. No vertex tangent view is passed across.
        /// </summary>
        public ShaderVariable AddPixelTangentView()
        {
            if (m_PixelTangentView == null)
            {
                ShaderVariable nbt = AddPixelNBT();
                ShaderVariable worldViewNormalized = AddPixelWorldViewNormalized();
                m_PixelTangentView = PMain.DeclareVariable(Types.Float3, "tangentView");
                ShaderVariable tangentViewNoDef = new ShaderVariable(m_PixelTangentView.Type, m_PixelTangentView.Code);
                ShaderVariable tangentViewEqu = PMain.MultiplyMatrix(nbt, worldViewNormalized);
                PMain.AddCommentLine("Calculate tangent space view vector");
                PMain.AddCodeLine(PMain.Equalize(tangentViewNoDef, tangentViewEqu).Code);
                PMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelTangentView.Type, m_PixelTangentView.VariableName);
        }

        public ShaderVariable AddVertexInstanceID()
        {
            if (m_VertexInstanceID == null)
            {
                // PS4 and Metal take the instance ID as an extra main-function parameter with a
                // system semantic. Other back ends read it from the vertex input struct.
                if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
                {
                    // The eMatGenType_PSSL_PS4 branch takes its name from SRT.s_InstanceIDStr and
                    // its semantic from the VertexSRTInputLayout type. Neither this branch nor the
                    // MSL_MAC branch adds the input prefix; both add the value as a main-function
                    // parameter.
                    m_VertexInstanceID = new ShaderVariable(Types.UInt, SRT.s_InstanceIDStr, semantic: ShaderCodeGenerator.GetSemantic(Types.VertexSRTInputLayout, ESemantic.InstanceID));
                    VertexShader.MainFunction.AddInputParameter((ShaderVariable)null, m_VertexInstanceID);
                }
                else if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC)
                {
                    m_VertexInstanceID = new ShaderVariable(Types.UInt, "InstanceID", semantic: ShaderCodeGenerator.GetSemantic(Types.VertexInput, ESemantic.InstanceID));
                    VertexShader.MainFunction.AddInputParameter((ShaderVariable)null, m_VertexInstanceID);
                }
                else
                {
                    // Other generators add the instance ID to the vertex input struct, with
                    // semantic index 0 and the usual input prefix.
                    m_VertexInstanceID = VertexInputStruct.AddVariable(Types.UInt, "InstanceID", ESemantic.InstanceID, 0);
                    m_VertexInstanceID.VariableName = ShaderCodeGenerator.AddInputVariableUseString() + m_VertexInstanceID.VariableName;
                }
            }
            return new ShaderVariable(m_VertexInstanceID.Type, m_VertexInstanceID.VariableName);
        }
        public ShaderVariable AddVertexRandomData()
        {
            if (m_VertexRandomData == null)
            {
                ShaderVariable instanceID = AddVertexInstanceID();
                ShaderVariable meshRandomData = null;
                // _MeshRandomData is a per-effect float4 global. The cached value is the
                // arithmetic expression, so it is written out again wherever it is used.
                VertexShader.AddGlobalVariable(Types.Float4, "_MeshRandomData", out meshRandomData);
                // Random data = _MeshRandomData * 16383 + InstanceID * 9, so each instance of a
                // mesh gets a different seed. For example, instance 2 adds 18.
                m_VertexRandomData = VMain.Add(VMain.Multiply(meshRandomData, VMain.CreateFloat(16383.0f)), VMain.Multiply(instanceID, VMain.CreateUInt(9u)));
            }
            return new ShaderVariable(m_VertexRandomData.Type, m_VertexRandomData.VariableName);
        }
        public ShaderVariable AddPixelRandomData()
        {
            if (m_PixelRandomData == null)
            {
                ShaderVariable randomData = AddVertexRandomData();
                // The random data reaches the pixel shader as a float4 TexCoord varying.
                ShaderVariable vRandom = VertexOutputStruct.AddVariable(Types.Float4, "RandomData", ESemantic.TexCoord);
                vRandom.VariableName = "Out." + vRandom.VariableName;
                m_PixelRandomData = PixelInputStruct.AddVariable(Types.Float4, "RandomData", ESemantic.TexCoord);
                m_PixelRandomData.VariableName = "In." + m_PixelRandomData.VariableName;
                VMain.AddCodeLine(VMain.Equalize(vRandom, randomData).Code);
            }
            return new ShaderVariable(m_PixelRandomData.Type, m_PixelRandomData.VariableName);
        }

        /// <summary>
        /// Produces a sign: +1 for front faces and -1 for back faces, computed as float(isFront) *
        /// 2 - 1. PS4 uses the input as it is, without this conversion.
        /// </summary>
        public ShaderVariable AddPixelFrontFace()
        {
            if (m_PixelFrontFace == null)
            {
                ShaderVariable frontFaceInput;
                // eMatGenType_HLSL_DX11 and eMatGenType_MSL_MAC take a bool main-function
                // parameter. The two GLSL generator types read a bool from the pixel input struct.
                // Every other type, including PSSL_PS4, reads a float named FrontFace from the
                // struct.
                if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_HLSL_DX11 || ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_MSL_MAC)
                {
                    frontFaceInput = new ShaderVariable(Types.Bool, "IsFrontFacing", semantic: ShaderCodeGenerator.GetSemantic(Types.PixelInput, ESemantic.FrontFace));
                    PMain.AddInputParameter((ShaderVariable)null, frontFaceInput);
                }
                else if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_OGL || ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_GLSL_NX)
                {
                    frontFaceInput = PixelInputStruct.AddVariable(Types.Bool, "IsFrontFacing", ESemantic.FrontFace, 0);
                    frontFaceInput.VariableName = "In." + frontFaceInput.VariableName;
                }
                else
                {
                    frontFaceInput = PixelInputStruct.AddVariable(Types.Float, "FrontFace", ESemantic.FrontFace, 0);
                    frontFaceInput.VariableName = "In." + frontFaceInput.VariableName;
                }

                if (ShaderCodeGenerator.GetGeneratorType() == EMaterialGeneratorType.eMatGenType_PSSL_PS4)
                {
                    m_PixelFrontFace = frontFaceInput;
                }
                else
                {
                    // Example: a true input casts to 1.0, giving 1*2-1 = 1, and false gives 0*2-1
                    // = -1. Multiplying a normal by this value therefore mirrors it only on back
                    // faces.
                    ShaderVariable frontFaceFloat = PMain.Cast(frontFaceInput, Types.Float);
                    ShaderVariable two = PMain.CreateFloat(2.0f);
                    ShaderVariable one = PMain.CreateFloat(1.0f);
                    ShaderVariable frontFaceSign = PMain.Subtract(PMain.Multiply(frontFaceFloat, two), one);
                    m_PixelFrontFace = PMain.DeclareVariable(Types.Float, "FrontFace");
                    ShaderVariable frontFaceNoDef = new ShaderVariable(m_PixelFrontFace.Type, m_PixelFrontFace.Code);
                    PMain.AddCodeLine(PMain.Equalize(frontFaceNoDef, frontFaceSign).Code);
                }
            }
            return new ShaderVariable(m_PixelFrontFace.Type, m_PixelFrontFace.VariableName);
        }

        /// <summary>
        /// Height fog combines a distance fade and a height density into one per-vertex factor,
        /// clamped to [0,1].
        /// </summary>
        public ShaderVariable AddVertexHeightFog()
        {
            if (m_VertexHeightFog == null)
            {
                // This method registers its own global_FogPropertyMatrix rather than calling
                // AddVertexFogPropertyMatrix. It reads base from row 2 .z, and start, end and
                // falloff from row 3 .x, .y and .z.
                ShaderVariable fogPropertyMatrix = new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix");
                VertexShader.AddVertexGlobalConstants(fogPropertyMatrix);
                ShaderVariable heightFogBase = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(2)), Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable heightFogStart = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(3)), Components.X, Components.None, Components.None, Components.None);
                ShaderVariable heightFogEnd = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(3)), Components.Y, Components.None, Components.None, Components.None);
                ShaderVariable heightFogFalloff = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(3)), Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable viewDistance = VMain.Length(AddVertexWorldView());
                ShaderVariable worldPosition = AddVertexWorldPosition();
                ShaderVariable worldHeight = VMain.Mask(worldPosition, Components.Y, Components.None, Components.None, Components.None);
                VMain.AddCommentLine("Calculate Height Fog");

                ShaderVariable depthValue = VMain.DeclareVariable(Types.Float, "depthValue");
                // depthValue = saturate((end - dist) / (end - start)). This is 1 at or before the
                // start distance and 0 at or beyond the end. For example, start 10, end 110, dist
                // 60 gives 0.5. It is combined with (height - base) / falloff by max and then
                // saturated.
                ShaderVariable depthValueEqu = VMain.Saturate(VMain.Divide(VMain.Subtract(heightFogEnd, viewDistance), VMain.Subtract(heightFogEnd, heightFogStart)));
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(depthValue.Type, depthValue.Code), depthValueEqu).Code);

                ShaderVariable heightDensity = VMain.DeclareVariable(Types.Float, "heightDensity");
                // Example: world height 30 with base 10 and falloff 40 gives heightDensity 0.5.
                // With depthValue 0.8, the fog factor is saturate(max(0.8, 0.5)) = 0.8. Heights
                // below the base give a negative density, which max and saturate clamp.
                ShaderVariable heightDensityEqu = VMain.Divide(VMain.Subtract(worldHeight, heightFogBase), heightFogFalloff);
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(heightDensity.Type, heightDensity.Code), heightDensityEqu).Code);

                m_VertexHeightFog = VMain.DeclareVariable(Types.Float, "heightFog");
                ShaderVariable heightFogEqu = VMain.Saturate(VMain.Max(depthValue, heightDensity));
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexHeightFog.Type, m_VertexHeightFog.Code), heightFogEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexHeightFog.Type, m_VertexHeightFog.VariableName);
        }
        public ShaderVariable AddPixelHeightFog()
        {
            if (m_PixelHeightFog == null)
            {
                ShaderVariable heightFog = AddVertexHeightFog();
                // The vertex height-fog factor is interpolated as a single float.
                ShaderVariable vFog = VertexOutputStruct.AddVariable(Types.Float, "HeightFog", ESemantic.TexCoord);
                vFog.VariableName = "Out." + vFog.VariableName;
                m_PixelHeightFog = PixelInputStruct.AddVariable(Types.Float, "HeightFog", ESemantic.TexCoord);
                m_PixelHeightFog.VariableName = "In." + m_PixelHeightFog.VariableName;
                VMain.AddCodeLine(VMain.Equalize(vFog, heightFog).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelHeightFog.Type, m_PixelHeightFog.VariableName);
        }

        /// <summary>
        /// Linear distance fog computed per vertex; the pixel version interpolates the result.
        /// </summary>
        public ShaderVariable AddVertexDistanceFog()
        {
            if (m_VertexDistanceFog == null)
            {
                ShaderVariable fogPropertyMatrix = new ShaderVariable(Types.Float4x3, "global_FogPropertyMatrix");
                VertexShader.AddVertexGlobalConstants(fogPropertyMatrix);
                VMain.AddCommentLine("Calculate Distance Fog");
                // Example: start 20, end 120 and a view distance of 70 give (120-70)/(120-20) =
                // 0.5. Distances beyond 120 clamp to 0.
                ShaderVariable fogStart = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(2)), Components.X, Components.None, Components.None, Components.None);
                ShaderVariable fogEnd = VMain.Mask(VMain.Index(fogPropertyMatrix, VMain.CreateInt(2)), Components.Y, Components.None, Components.None, Components.None);
                ShaderVariable viewDistance = VMain.Length(AddVertexWorldView());
                m_VertexDistanceFog = VMain.DeclareVariable(Types.Float, "distanceFog");
                // Linear fog factor, 1 at fogStart and 0 at fogEnd, taken from row 2 .x and .y of
                // the fog matrix. Equal start and end divide by zero.
                ShaderVariable distanceFogEqu = VMain.Saturate(VMain.Divide(VMain.Subtract(fogEnd, viewDistance), VMain.Subtract(fogEnd, fogStart)));
                VMain.AddCodeLine(VMain.Equalize(new ShaderVariable(m_VertexDistanceFog.Type, m_VertexDistanceFog.Code), distanceFogEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDistanceFog.Type, m_VertexDistanceFog.VariableName);
        }
        public ShaderVariable AddPixelDistanceFog()
        {
            if (m_PixelDistanceFog == null)
            {
                ShaderVariable distanceFog = AddVertexDistanceFog();
                // Interpolated as a single float, like the height fog.
                ShaderVariable vFog = VertexOutputStruct.AddVariable(Types.Float, "DistanceFog", ESemantic.TexCoord);
                vFog.VariableName = "Out." + vFog.VariableName;
                m_PixelDistanceFog = PixelInputStruct.AddVariable(Types.Float, "DistanceFog", ESemantic.TexCoord);
                m_PixelDistanceFog.VariableName = "In." + m_PixelDistanceFog.VariableName;
                VMain.AddCodeLine(VMain.Equalize(vFog, distanceFog).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDistanceFog.Type, m_PixelDistanceFog.VariableName);
        }

        public ShaderVariable AddVertexSceneDepthSampler()
        {
            if (m_VertexSceneDepthSampler == null)
            {
                ShaderVariable samplerState;
                // The point/mirror sampler state is registered under its Texture2DNode name before
                // the _sceneDepth texture. Several methods register that same name, including the
                // volume-decal texture-coordinate code.
                string samplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                VertexShader.AddGlobalVariable(Types.SamplerState, samplerStateName, out samplerState);
                VertexShader.AddGlobalVariable(Types.Sampler2D, "_sceneDepth", out m_VertexSceneDepthSampler);
            }
            return new ShaderVariable(m_VertexSceneDepthSampler.Type, m_VertexSceneDepthSampler.VariableName);
        }
        public ShaderVariable AddPixelSceneDepthSampler()
        {
            if (m_PixelSceneDepthSampler == null)
            {
                ShaderVariable samplerState;
                string samplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                PixelShader.AddGlobalVariable(Types.SamplerState, samplerStateName, out samplerState);
                PixelShader.AddGlobalVariable(Types.Sampler2D, "_sceneDepth", out m_PixelSceneDepthSampler);
            }
            return new ShaderVariable(m_PixelSceneDepthSampler.Type, m_PixelSceneDepthSampler.VariableName);
        }
        public ShaderVariable AddPixelSceneSampler()
        {
            if (m_PixelSceneSampler == null)
            {
                ShaderVariable samplerState;
                string samplerStateName = Texture2DNode.GetSamplerStateParameterName(TextureFilterOverride.Point, TextureAddressMode.Mirror);
                PixelShader.AddGlobalVariable(Types.SamplerState, samplerStateName, out samplerState);
                // _scene uses the same point/mirror sampler state as the depth samplers.
                PixelShader.AddGlobalVariable(Types.Sampler2D, "_scene", out m_PixelSceneSampler);
            }
            return new ShaderVariable(m_PixelSceneSampler.Type, m_PixelSceneSampler.VariableName);
        }

        public ShaderVariable AddVertexWindDirection()
        {
            if (m_VertexWindDirection == null)
            {
                // Wind direction lies in the horizontal plane, built from global_Data.zw with y =
                // 0. Wind speed shares its slot with global_ViewPos.w.
                ShaderVariable globalData = new ShaderVariable(Types.Float4, "global_Data");
                VertexShader.AddVertexGlobalConstants(globalData);
                ShaderVariable windX = VMain.Mask(globalData, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable windZ = VMain.Mask(globalData, Components.W, Components.None, Components.None, Components.None);
                // Example: global_Data.zw of (0.6, 0.8) gives the wind direction (0.6, 0, 0.8).
                // The cached value is this expression, which is written out again at each use.
                m_VertexWindDirection = VMain.CreateVec3FromScalars(windX, VMain.CreateFloat(0.0f), windZ);
            }
            return new ShaderVariable(m_VertexWindDirection.Type, m_VertexWindDirection.VariableName);
        }
        public ShaderVariable AddVertexWindSpeed()
        {
            if (m_VertexWindSpeed == null)
            {
                ShaderVariable globalViewPos = new ShaderVariable(Types.Float4, "global_ViewPos");
                VertexShader.AddVertexGlobalConstants(globalViewPos);
                // Wind speed is global_ViewPos.w, the component the camera position does not use.
                m_VertexWindSpeed = VMain.Mask(globalViewPos, Components.W, Components.None, Components.None, Components.None);
            }
            return new ShaderVariable(m_VertexWindSpeed.Type, m_VertexWindSpeed.VariableName);
        }
        /// <summary>
        /// Pixel copy of the wind direction, rebuilt from global_Data in PMain.
        /// </summary>
        public ShaderVariable AddPixelWindDirection()
        {
            if (m_PixelWindDirection == null)
            {
                ShaderVariable globalData = new ShaderVariable(Types.Float4, "global_Data");
                PixelShader.AddPixelGlobalConstants(globalData);
                ShaderVariable windX = PMain.Mask(globalData, Components.Z, Components.None, Components.None, Components.None);
                ShaderVariable windZ = PMain.Mask(globalData, Components.W, Components.None, Components.None, Components.None);
                m_PixelWindDirection = PMain.CreateVec3FromScalars(windX, PMain.CreateFloat(0.0f), windZ);
            }
            return new ShaderVariable(m_PixelWindDirection.Type, m_PixelWindDirection.VariableName);
        }
        public ShaderVariable AddPixelWindSpeed()
        {
            if (m_PixelWindSpeed == null)
            {
                ShaderVariable globalViewPos = new ShaderVariable(Types.Float4, "global_ViewPos");
                PixelShader.AddPixelGlobalConstants(globalViewPos);
                m_PixelWindSpeed = PMain.Mask(globalViewPos, Components.W, Components.None, Components.None, Components.None);
            }
            return new ShaderVariable(m_PixelWindSpeed.Type, m_PixelWindSpeed.VariableName);
        }

        public ShaderVariable AddVertexDecalViewMatrix()
        {
            if (m_VertexDecalViewMatrix == null)
            {
                // The decal view matrix is a per-effect global whose shape follows the uniform
                // order. The vertex and pixel stages each declare their own copy.
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                VertexShader.AddGlobalVariable(matrixType, "DecalViewMatrix", out m_VertexDecalViewMatrix);
            }
            return new ShaderVariable(m_VertexDecalViewMatrix.Type, m_VertexDecalViewMatrix.VariableName);
        }
        public ShaderVariable AddPixelDecalViewMatrix()
        {
            if (m_PixelDecalViewMatrix == null)
            {
                Types matrixType = ShaderCodeGenerator.GetUniformsMatrixOrder() == EMaterialGeneratorMatrixOrder.col_major ? Types.Float3x4 : Types.Float4x3;
                PixelShader.AddGlobalVariable(matrixType, "DecalViewMatrix", out m_PixelDecalViewMatrix);
            }
            return new ShaderVariable(m_PixelDecalViewMatrix.Type, m_PixelDecalViewMatrix.VariableName);
        }
        public ShaderVariable AddVertexDecalSpacePosition()
        {
            if (m_VertexDecalSpacePosition == null)
            {
                ShaderVariable decalViewMatrix = AddVertexDecalViewMatrix();
                ShaderVariable worldPosition = AddVertexWorldPosition();
                // The decal-space position is the decal view matrix times the world position. Its
                // type follows the multiply result, and the pixel varying reuses that type.
                ShaderVariable decalSpacePositionEqu = VMain.MultiplyMatrix(decalViewMatrix, worldPosition);
                m_VertexDecalSpacePosition = VMain.DeclareVariable(decalSpacePositionEqu.Type, "decalSpacePosition");
                ShaderVariable decalSpacePositionNoDef = new ShaderVariable(m_VertexDecalSpacePosition.Type, m_VertexDecalSpacePosition.Code);
                VMain.AddCommentLine("Decal space position");
                VMain.AddCodeLine(VMain.Equalize(decalSpacePositionNoDef, decalSpacePositionEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDecalSpacePosition.Type, m_VertexDecalSpacePosition.VariableName);
        }
        /// <summary>
        /// Passes the decal-space position on a TexCoord varying that has the type of the vertex
        /// result.
        /// </summary>
        public ShaderVariable AddPixelDecalSpacePosition()
        {
            if (m_PixelDecalSpacePosition == null)
            {
                ShaderVariable decalSpacePosition = AddVertexDecalSpacePosition();
                ShaderVariable vPos = VertexOutputStruct.AddVariable(decalSpacePosition.Type, "DecalSpacePosition", ESemantic.TexCoord);
                vPos.VariableName = "Out." + vPos.VariableName;
                m_PixelDecalSpacePosition = PixelInputStruct.AddVariable(decalSpacePosition.Type, "DecalSpacePosition", ESemantic.TexCoord);
                m_PixelDecalSpacePosition.VariableName = "In." + m_PixelDecalSpacePosition.VariableName;
                VMain.AddCommentLine("Pass decal space position to pixel shader");
                VMain.AddCodeLine(VMain.Equalize(vPos, decalSpacePosition).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDecalSpacePosition.Type, m_PixelDecalSpacePosition.VariableName);
        }
        /// <summary>
        /// The decal-space normal needs the normalized vertex world normal first, so it also pulls
        /// in the local normal and the world transform.
        /// </summary>
        public ShaderVariable AddVertexDecalSpaceNormal()
        {
            if (m_VertexDecalSpaceNormal == null)
            {
                ShaderVariable worldNormalNormalized = AddVertexWorldNormalNormalized();
                ShaderVariable decalViewMatrix = AddVertexDecalViewMatrix();
                ShaderVariable decalViewMatrix3x3 = VMain.CreateMat3x3(decalViewMatrix);
                // Only the 3x3 part of the decal view matrix is applied, so the world normal is
                // rotated into decal space without any translation.
                ShaderVariable decalSpaceNormalEqu = VMain.MultiplyMatrix(decalViewMatrix3x3, worldNormalNormalized);
                m_VertexDecalSpaceNormal = VMain.DeclareVariable(decalSpaceNormalEqu.Type, "decalSpaceNormal");
                ShaderVariable decalSpaceNormalNoDef = new ShaderVariable(m_VertexDecalSpaceNormal.Type, m_VertexDecalSpaceNormal.Code);
                VMain.AddCommentLine("Decal Space Normal");
                VMain.AddCodeLine(VMain.Equalize(decalSpaceNormalNoDef, decalSpaceNormalEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDecalSpaceNormal.Type, m_VertexDecalSpaceNormal.VariableName);
        }
        public ShaderVariable AddVertexDecalSpaceBinormal()
        {
            if (m_VertexDecalSpaceBinormal == null)
            {
                ShaderVariable decalSpaceNormal = AddVertexDecalSpaceNormal();
                // The binormal is the fixed decal x axis crossed with the decal-space normal, and
                // the tangent is N x B. This basis degenerates when the normal is parallel to x.
                ShaderVariable decalSpaceRight = VMain.CreateFloat3(1.0f, 0.0f, 0.0f);
                // Example: decal-space normal (0,1,0) gives binormal cross((1,0,0),(0,1,0)) =
                // (0,0,1). AddVertexDecalSpaceTangent then gives cross((0,1,0),(0,0,1)) = (1,0,0).
                ShaderVariable decalSpaceBinormalEqu = VMain.Cross(decalSpaceRight, decalSpaceNormal);
                m_VertexDecalSpaceBinormal = VMain.DeclareVariable(decalSpaceBinormalEqu.Type, "decalSpaceBinormal");
                ShaderVariable decalSpaceBinormalNoDef = new ShaderVariable(m_VertexDecalSpaceBinormal.Type, m_VertexDecalSpaceBinormal.Code);
                VMain.AddCommentLine("Decal Space Binormal");
                VMain.AddCodeLine(VMain.Equalize(decalSpaceBinormalNoDef, decalSpaceBinormalEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDecalSpaceBinormal.Type, m_VertexDecalSpaceBinormal.VariableName);
        }
        public ShaderVariable AddVertexDecalSpaceTangent()
        {
            if (m_VertexDecalSpaceTangent == null)
            {
                // The normal is requested before the binormal, so its code stays above the
                // binormal's even on a first call made from here.
                ShaderVariable decalSpaceNormal = AddVertexDecalSpaceNormal();
                ShaderVariable decalSpaceBinormal = AddVertexDecalSpaceBinormal();
                ShaderVariable decalSpaceTangentEqu = VMain.Cross(decalSpaceNormal, decalSpaceBinormal);
                m_VertexDecalSpaceTangent = VMain.DeclareVariable(decalSpaceTangentEqu.Type, "decalSpaceTangent");
                ShaderVariable decalSpaceTangentNoDef = new ShaderVariable(m_VertexDecalSpaceTangent.Type, m_VertexDecalSpaceTangent.Code);
                VMain.AddCommentLine("Decal Space Tangent");
                VMain.AddCodeLine(VMain.Equalize(decalSpaceTangentNoDef, decalSpaceTangentEqu).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_VertexDecalSpaceTangent.Type, m_VertexDecalSpaceTangent.VariableName);
        }
        public ShaderVariable AddPixelDecalSpaceNormal()
        {
            if (m_PixelDecalSpaceNormal == null)
            {
                ShaderVariable decalSpaceNormal = AddVertexDecalSpaceNormal();
                ShaderVariable vNrm = VertexOutputStruct.AddVariable(decalSpaceNormal.Type, "DecalSpaceNormal", ESemantic.TexCoord);
                vNrm.VariableName = "Out." + vNrm.VariableName;
                VMain.AddCommentLine("Pass Decal Space Normal to PS");
                VMain.AddCodeLine(VMain.Equalize(vNrm, decalSpaceNormal).Code);
                VMain.AddEmptyLine();
                ShaderVariable pixelDecalSpaceNormal = PixelInputStruct.AddVariable(decalSpaceNormal.Type, "DecalSpaceNormal", ESemantic.TexCoord);
                pixelDecalSpaceNormal.VariableName = "In." + pixelDecalSpaceNormal.VariableName;

                // Unlike the local and world normals, the flipped decal normal always goes into a
                // new local, because the unflipped value here is always a pixel input.
                if (m_ParentMaterial.FlipBackFaceNormals)
                {
                    PMain.AddCommentLine("Flip back-facing DecalSpace Normal");
                    ShaderVariable vFrontFace = AddPixelFrontFace();
                    ShaderVariable flippedDecalSpaceNormal = PMain.Multiply(pixelDecalSpaceNormal, vFrontFace);
                    m_PixelDecalSpaceNormal = PMain.DeclareVariable(Types.Float3, "DecalSpaceNormal");
                    ShaderVariable flippedDecalSpaceNormalNoDef = new ShaderVariable(m_PixelDecalSpaceNormal.Type, m_PixelDecalSpaceNormal.Code);
                    PMain.AddCodeLine(PMain.Equalize(flippedDecalSpaceNormalNoDef, flippedDecalSpaceNormal).Code);
                    PMain.AddEmptyLine();
                }
                else
                {
                    m_PixelDecalSpaceNormal = pixelDecalSpaceNormal;
                }
            }
            return new ShaderVariable(m_PixelDecalSpaceNormal.Type, m_PixelDecalSpaceNormal.VariableName);
        }
        /// <summary>
        /// A plain pass-through of the decal binormal. Unlike the decal normal, it is not flipped
        /// on back faces.
        /// </summary>
        public ShaderVariable AddPixelDecalSpaceBinormal()
        {
            if (m_PixelDecalSpaceBinormal == null)
            {
                ShaderVariable decalSpaceBinormal = AddVertexDecalSpaceBinormal();
                ShaderVariable vBnr = VertexOutputStruct.AddVariable(decalSpaceBinormal.Type, "DecalSpaceBinormal", ESemantic.TexCoord);
                vBnr.VariableName = "Out." + vBnr.VariableName;
                m_PixelDecalSpaceBinormal = PixelInputStruct.AddVariable(decalSpaceBinormal.Type, "DecalSpaceBinormal", ESemantic.TexCoord);
                m_PixelDecalSpaceBinormal.VariableName = "In." + m_PixelDecalSpaceBinormal.VariableName;
                VMain.AddCommentLine("Pass Decal Space Binormal to PS");
                VMain.AddCodeLine(VMain.Equalize(vBnr, decalSpaceBinormal).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDecalSpaceBinormal.Type, m_PixelDecalSpaceBinormal.VariableName);
        }
        /// <summary>
        /// A plain pass-through of the decal tangent, also not flipped on back faces.
        /// </summary>
        public ShaderVariable AddPixelDecalSpaceTangent()
        {
            if (m_PixelDecalSpaceTangent == null)
            {
                ShaderVariable decalSpaceTangent = AddVertexDecalSpaceTangent();
                ShaderVariable vTgt = VertexOutputStruct.AddVariable(decalSpaceTangent.Type, "DecalSpaceTangent", ESemantic.TexCoord);
                vTgt.VariableName = "Out." + vTgt.VariableName;
                m_PixelDecalSpaceTangent = PixelInputStruct.AddVariable(decalSpaceTangent.Type, "DecalSpaceTangent", ESemantic.TexCoord);
                m_PixelDecalSpaceTangent.VariableName = "In." + m_PixelDecalSpaceTangent.VariableName;
                VMain.AddCommentLine("Pass Decal Space Tangent to PS");
                VMain.AddCodeLine(VMain.Equalize(vTgt, decalSpaceTangent).Code);
                VMain.AddEmptyLine();
            }
            return new ShaderVariable(m_PixelDecalSpaceTangent.Type, m_PixelDecalSpaceTangent.VariableName);
        }
        public ShaderVariable AddVertexDecalDimensions()
        {
            if (m_VertexDecalDimensions == null)
            {
                // DecalDimensions is a float3 global. The decal UV code divides by its .xy.
                VertexShader.AddGlobalVariable(Types.Float3, "DecalDimensions", out m_VertexDecalDimensions);
            }
            return new ShaderVariable(m_VertexDecalDimensions.Type, m_VertexDecalDimensions.VariableName);
        }
        /// <summary>
        /// The pixel stage declares its own DecalDimensions global, with a cache field separate
        /// from the vertex one.
        /// </summary>
        public ShaderVariable AddPixelDecalDimensions()
        {
            if (m_PixelDecalDimensions == null)
            {
                PixelShader.AddGlobalVariable(Types.Float3, "DecalDimensions", out m_PixelDecalDimensions);
            }
            return new ShaderVariable(m_PixelDecalDimensions.Type, m_PixelDecalDimensions.VariableName);
        }
        public ShaderVariable AddVertexDecalTilingAndOffset()
        {
            if (m_VertexDecalTilingAndOffset == null)
            {
                // This float4 packs tiling in .xy and offset in .zw, which is how
                // AddVertexTexCoords reads it.
                VertexShader.AddGlobalVariable(Types.Float4, "DecalTilingAndOffset", out m_VertexDecalTilingAndOffset);
            }
            return new ShaderVariable(m_VertexDecalTilingAndOffset.Type, m_VertexDecalTilingAndOffset.VariableName);
        }
        public ShaderVariable AddPixelDecalTilingAndOffset()
        {
            if (m_PixelDecalTilingAndOffset == null)
            {
                PixelShader.AddGlobalVariable(Types.Float4, "DecalTilingAndOffset", out m_PixelDecalTilingAndOffset);
            }
            return new ShaderVariable(m_PixelDecalTilingAndOffset.Type, m_PixelDecalTilingAndOffset.VariableName);
        }

        /// <summary>
        /// Returns null for an index outside 0 to 4. Each render target uses the COLOR semantic
        /// that matches its index, which is why COLOR0 to COLOR4 are reserved.
        /// </summary>
        public ShaderVariable AddPixelOutputColor(int index)
        {
            if (index >= m_PixelOutputColor.Length || index < 0)
            {
                return null;
            }
            if (m_PixelOutputColor[index] == null)
            {
                // Each output is a float4 named Color followed by its index, on COLOR with that
                // index; for example, Color2 goes on COLOR2.
                m_PixelOutputColor[index] = PixelOutputStruct.AddVariable(Types.Float4, "Color" + index, ESemantic.Color, index);
                m_PixelOutputColor[index].VariableName = "Out." + m_PixelOutputColor[index].VariableName;
            }
            return new ShaderVariable(m_PixelOutputColor[index].Type, m_PixelOutputColor[index].VariableName);
        }
    }
}
