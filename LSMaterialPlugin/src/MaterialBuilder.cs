/*
 * Generates shader text for a material graph across several back-ends. Build creates a Material
 * for each code generator, copies the MaterialNode settings into it, then for every shader type
 * updates that effect from the graph and asks the effect for its text. Node errors and exceptions
 * are gathered into one deduplicated list. Each generator's material is merged into the first one,
 * which becomes the result's Material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MaterialGenerator;
using NodeGraph;

namespace LSMaterialPlugin
{
    /// <summary>
    /// The shader text generated for one back-end and one shader type.
    /// </summary>
    public class GeneratedShader
    {
        public EMaterialGeneratorType Generator;
        public EShaderType ShaderType;
        public string FileName;
        public string Code;
    }

    /// <summary>
    /// What one generation run produced: the merged material (settings and parameters of every
    /// back-end), the shader text per back-end and shader type, and the errors of the nodes.
    /// </summary>
    public class MaterialBuildResult
    {
        public Material Material;
        public readonly List<GeneratedShader> Shaders = new List<GeneratedShader>();
        public readonly List<MaterialFragmentNodeError> Errors = new List<MaterialFragmentNodeError>();

        /// <summary>
        /// Returns the first shader recorded for that back-end and shader type, or null when none
        /// was generated, for example when the update for it returned false or threw.
        /// </summary>
        public string GetCode(EMaterialGeneratorType generator, EShaderType shaderType)
        {
            GeneratedShader shader = Shaders.FirstOrDefault(s => s.Generator == generator && s.ShaderType == shaderType);
            return shader == null ? null : shader.Code;
        }
    }

    /// <summary>
    /// Drives the generation of a material graph: one Material per back-end, each of its effects
    /// updated from the graph's MaterialNode and turned into shader text, the materials merged.
    /// </summary>
    public static class MaterialBuilder
    {
        /// <summary>
        /// The back-ends a material is generated for.
        /// </summary>
        public static ShaderCodeGenerator[] CreateGenerators()
        {
            // Makes a new set of generators on each call; the first generator's material becomes
            // the base that the others are merged into.
            return new ShaderCodeGenerator[]
            {
                new HLSLDX11CodeGenerator(),
                new GLSLOGLCodeGenerator(),
                new PSSLPS4CodeGenerator(),
                new MetalSLCodeGenerator(),
                new GLSLNXCodeGenerator(),
            };
        }

        public static MaterialNode FindMaterialNode(IEnumerable<Node> nodes)
        {
            // Returns null when the nodes hold no MaterialNode.
            return nodes.OfType<MaterialNode>().FirstOrDefault();
        }

        public static MaterialBuildResult Build(MaterialNode root, string materialName)
        {
            return Build(root, materialName, CreateGenerators());
        }

        public static MaterialBuildResult Build(MaterialNode root, string materialName, IEnumerable<ShaderCodeGenerator> generators)
        {
            // With no generators, Material stays null and both lists stay empty.
            MaterialBuildResult result = new MaterialBuildResult();

            foreach (ShaderCodeGenerator generator in generators)
            {
                Material material = new Material(generator);
                ApplySettings(root, material);

                // Effects are indexed by shader type, so effect i is generated as shader type i.
                for (int i = 0; i < (int)EShaderType.eShaderType_MAX; ++i)
                {
                    Effect effect = material.Effects[i];
                    EShaderType shaderType = (EShaderType)i;
                    // For a material named Rock, this gives Shaders/Materials/Rock/ followed by
                    // the shader type's path name.
                    string fileName = "Shaders/Materials/" + materialName + "/" + MaterialShaderPathNames.Get(shaderType);

                    try
                    {
                        bool updated = root.UpdateMaterialFragmentNode(material, effect, null, null);
                        // Errors are collected even when the update fails, so a skipped shader
                        // type still reports why.
                        CollectErrors(root, result.Errors);
                        // A false update means no shader text is produced for this type, and the
                        // loop moves on to the next one.
                        if (!updated)
                            continue;

                        string code = effect.GenerateEffect(fileName, shaderType, root.EarlyDepthStencil, root.Usage);
                        result.Shaders.Add(new GeneratedShader { Generator = generator.GetGeneratorType(), ShaderType = shaderType, FileName = fileName, Code = code });
                    }
                    catch (Exception e)
                    {
                        // The exception is recorded against the root, prefixed by back-end and
                        // shader path name, and the remaining shader types still run.
                        AddError(result.Errors, new MaterialFragmentNodeError(root, generator.GetGeneratorType() + " " + MaterialShaderPathNames.Get(shaderType) + ": " + e.Message));
                    }
                }

                // The first material becomes the result, and later ones are merged into it.
                if (result.Material == null)
                    result.Material = material;
                else
                    result.Material.Merge(material);
            }

            return result;
        }

        /// <summary>
        /// The material settings come from the MaterialNode's properties.
        /// </summary>
        static void ApplySettings(MaterialNode root, Material material)
        {
            material.ShadingModel = root.ShadingModel;
            material.ForwardLightingMode = root.ForwardLightingMode;
            // Only the Luminance emissive mode sets IsLuminanceEmissive; any other mode clears it.
            material.IsLuminanceEmissive = root.EmissiveMode == EmissiveMode.Luminance;
            material.BlendMode = root.BlendMode;
            material.AlphaTestClipValue = root.AlphaTestClipValue;
            material.TwoSided = root.TwoSided;
            material.FlipBackFaceNormals = root.FlipBackFaceNormals;
            material.Wireframe = root.Wireframe;
            material.PolygonOffset = root.PolygonOffset;
            material.DepthFunction = root.DepthFunction;
            material.DepthTest = root.DepthTest;
            material.DepthWrite = root.DepthWrite;
            material.RenderPass = root.RenderPass;
            // Usage drives four flags, and at most one of them is true: decal, volumetric decal,
            // painted decal or billboard. Any other usage leaves all four false.
            material.IsDecalMaterial = root.Usage == EUsage.Decal;
            material.IsVolumetricDecalMaterial = root.Usage == EUsage.DecalVolumetric;
            material.IsPaintedDecalMaterial = root.Usage == EUsage.DecalPainted;
            material.IsBillboarding = root.Usage == EUsage.Billboard;
            material.BillboardAlignment = root.BillboardAlignment;
            material.PostRefractionAlpha = root.PostRefractionAlpha;
            material.PreAlphaRefraction = root.PreAlphaRefraction;
            material.MaterialType = root.MaterialType;
            material.NormalMapSpace = root.NormalMapSpace;
        }

        static void CollectErrors(MaterialNode root, List<MaterialFragmentNodeError> errors)
        {
            // Scans the root and all its children, keeping only MaterialFragmentNode ones. This
            // runs after every shader type of every back-end, so the same errors come back many
            // times.
            foreach (MaterialFragmentNode node in new Node[] { root }.Concat(root.GetAllChildNodes()).OfType<MaterialFragmentNode>())
            {
                foreach (MaterialFragmentNodeError error in node.GetErrors())
                    AddError(errors, error);
            }
        }

        static void AddError(List<MaterialFragmentNodeError> errors, MaterialFragmentNodeError error)
        {
            // Drops an error when one with the same node and message is already listed; the check
            // scans the whole list each time.
            if (!errors.Any(e => e.Node == error.Node && e.ErrorMessage == error.ErrorMessage))
                errors.Add(error);
        }
    }
}
