/*
 * Builds small material node graphs, compiles them with MaterialBuilder into shader text for the
 * HLSL, GLSL, NX and Metal generators, and checks the text for key fragments. Most tests start
 * from BuildGraph, which adds the nodes to the graph before wiring them. Each build returns a
 * MaterialBuildResult that is checked twice: its Errors must be empty, and GetCode, keyed by
 * generator type and shader type, returns one text holding both the vertex and fragment stages.
 * The save test writes the graph to a temporary file and loads it back, then builds again and
 * compares the two texts.
 */
using System.IO;
using System.Linq;
using LSMaterialPlugin;
using MaterialGenerator;
using NodeGraph;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The material editor's jobs: a small graph (a colour times a float into the material's base
    /// colour) connected in the node graph, generated into shader text for two back-ends, saved
    /// and loaded.
    /// </summary>
    public class MaterialGenerationTests
    {
        /// <summary>
        /// Adds the root, a colour constant, a float constant and a multiply node, then wires
        /// colour and scale into the multiply and the multiply into the root's Base Color input. It
        /// returns the root, which is the only thing the builder is given. Each Connect result is
        /// asserted non-null so that a failed connection stops the test here rather than as a
        /// missing expression later.
        /// </summary>
        private static MaterialNode BuildGraph(NodeGraph.NodeGraph graph)
        {
            MaterialNode root = new MaterialNode();
            ConstantVector3Node color = new ConstantVector3Node { X = 1.0f, Y = 0.5f, Z = 0.25f };
            ConstantFloatNode scale = new ConstantFloatNode { X = 2.0f };
            MultiplyNode multiply = new MultiplyNode();
            graph.AddNode(root);
            graph.AddNode(color);
            graph.AddNode(scale);
            graph.AddNode(multiply);

            Assert.NotNull(graph.Connect(color.Outputs.First(), multiply.Inputs.ElementAt(0)));
            // Here the multiply's input is passed first and the scale's output second, and the
            // assertion expects Connect to accept the connectors in that order.
            Assert.NotNull(graph.Connect(multiply.Inputs.ElementAt(1), scale.Outputs.First()));
            Assert.NotNull(graph.Connect(multiply.Outputs.First(), root.GetConnector(ConnectorType.Input, "Base Color")));
            return root;
        }

        [Fact]
        public void GeneratesVertexAndPixelShadersForHlslAndGlsl()
        {
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                MaterialNode root = BuildGraph(graph);

                // Both generators run in one build, so the single result holds shaders for both
                // back-ends.
                MaterialBuildResult result = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new HLSLDX11CodeGenerator(), new GLSLOGLCodeGenerator() });

                Assert.Empty(result.Errors);
                // Expects one shader per generator for each shader type counted by
                // eShaderType_MAX, so with two generators the count is twice that value.
                Assert.Equal(2 * (int)EShaderType.eShaderType_MAX, result.Shaders.Count);

                string hlsl = result.GetCode(EMaterialGeneratorType.eMatGenType_HLSL_DX11, EShaderType.eShaderType_StaticForward);
                Assert.Contains("[Vertex shader]", hlsl);
                Assert.Contains("[Fragment shader]", hlsl);
                Assert.Contains("float4x3 WorldMatrix", hlsl);
                Assert.Contains("mul(WorldMatrix", hlsl);
                // The graph is expected inline as one expression: the colour literal times the
                // float literal, in parentheses.
                Assert.Contains("(float3(1.0f, 0.5f, 0.25f) * 2.0f)", hlsl);

                string glsl = result.GetCode(EMaterialGeneratorType.eMatGenType_GLSL_OGL, EShaderType.eShaderType_StaticForward);
                Assert.Contains("[Vertex shader]", glsl);
                Assert.Contains("[Fragment shader]", glsl);
                Assert.Contains("#version", glsl);
                Assert.Contains("(vec3(1.0f, 0.5f, 0.25f) * 2.0f)", glsl);
                // The GLSL text must use vec3 and carry no HLSL type name leaking from the other
                // generator.
                Assert.DoesNotContain("float3", glsl);

                // the skinned path multiplies by the bone matrices
                Assert.Contains("BoneMatrices", result.GetCode(EMaterialGeneratorType.eMatGenType_HLSL_DX11, EShaderType.eShaderType_SkinnedForward));
            }
        }

        [Fact]
        public void GeneratesVertexAndPixelShadersForNx()
        {
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                MaterialNode root = BuildGraph(graph);

                MaterialBuildResult result = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new GLSLNXCodeGenerator() });

                // Selecting the messages makes a failing assertion print the error texts rather
                // than the error objects.
                Assert.Empty(result.Errors.Select(e => e.ErrorMessage));
                string nx = result.GetCode(EMaterialGeneratorType.eMatGenType_GLSL_NX, EShaderType.eShaderType_StaticForward);
                Assert.Contains("[Vertex shader]", nx);
                Assert.Contains("[Fragment shader]", nx);
                // The NX output is expected to target version 450 and to redeclare the
                // gl_PerVertex output block.
                Assert.Contains("#version 450", nx);
                Assert.Contains("out gl_PerVertex", nx);
                Assert.Contains("void main()", nx);
                Assert.Contains("(vec3(1.0f, 0.5f, 0.25f) * 2.0f)", nx);
            }
        }

        [Fact]
        public void GlslScaleBiasStaysWithinVersion150()
        {
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                // This graph feeds only the Value input of the scale-bias node; its other inputs
                // are left unconnected.
                MaterialNode root = new MaterialNode();
                ConstantFloatNode value = new ConstantFloatNode { X = 2.0f };
                ScaleBiasNode scaleBias = new ScaleBiasNode();
                graph.AddNode(root);
                graph.AddNode(value);
                graph.AddNode(scaleBias);
                Assert.NotNull(graph.Connect(value.Outputs.First(), scaleBias.GetConnector(ConnectorType.Input, "Value")));
                Assert.NotNull(graph.Connect(scaleBias.Outputs.First(), root.GetConnector(ConnectorType.Input, "Base Color")));

                MaterialBuildResult result = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new GLSLOGLCodeGenerator() });

                Assert.Empty(result.Errors.Select(e => e.ErrorMessage));
                string glsl = result.GetCode(EMaterialGeneratorType.eMatGenType_GLSL_OGL, EShaderType.eShaderType_StaticForward);
                Assert.Contains("#version 150", glsl);
                // fma() needs GLSL 4.00
                Assert.DoesNotContain("fma(", glsl);
                // With fma ruled out, scale-bias is expected as a plain product starting with the
                // connected value 2.0f.
                Assert.Contains("((2.0f) * (", glsl);
            }
        }

        [Fact]
        public void GlslEarlyDepthStencilEnablesTheExtensionThatDeclaresIt()
        {
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                MaterialNode root = BuildGraph(graph);
                // Set before the build so that the generator sees it.
                root.EarlyDepthStencil = true;

                MaterialBuildResult result = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new GLSLOGLCodeGenerator() });

                Assert.Empty(result.Errors.Select(e => e.ErrorMessage));
                string glsl = result.GetCode(EMaterialGeneratorType.eMatGenType_GLSL_OGL, EShaderType.eShaderType_StaticForward);
                // Cutting from the fragment header keeps the assertions below from matching text
                // in the vertex stage. If the header were missing, IndexOf would return -1 and
                // Substring would throw.
                string fragment = glsl.Substring(glsl.IndexOf("[Fragment shader]"));
                Assert.Contains("layout(early_fragment_tests) in;", fragment);
                // early_fragment_tests is not in GLSL 1.50; its extension goes right after the version
                Assert.Contains("#version 150\n#extension GL_ARB_shader_image_load_store : enable\n", fragment);
            }
        }

        [Fact]
        public void SavedGraphLoadsAndGeneratesTheSameShaders()
        {
            // A fixed name in the temp folder; the file is deleted right after loading, before any
            // assertion can fail.
            string file = Path.Combine(Path.GetTempPath(), "material-graph-test.lsmg");
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                MaterialNode root = BuildGraph(graph);
                // The deferred static shader is the text compared after the round trip.
                string before = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new HLSLDX11CodeGenerator() })
                    .GetCode(EMaterialGeneratorType.eMatGenType_HLSL_DX11, EShaderType.eShaderType_StaticDeferred);

                MaterialGraphFile.Save(file, graph.Nodes);
                var loaded = MaterialGraphFile.Load(file);
                File.Delete(file);

                // Four nodes were saved: root, colour, scale and multiply.
                Assert.Equal(4, loaded.Count);
                MaterialNode loadedRoot = MaterialBuilder.FindMaterialNode(loaded);
                // The root must reach the other three nodes through its loaded connections, so the
                // links survive the file and not just the nodes.
                Assert.Equal(3, loadedRoot.GetAllChildNodes().Count);

                string after = MaterialBuilder.Build(loadedRoot, "test", new ShaderCodeGenerator[] { new HLSLDX11CodeGenerator() })
                    .GetCode(EMaterialGeneratorType.eMatGenType_HLSL_DX11, EShaderType.eShaderType_StaticDeferred);
                // Identical shader text shows that constant values and wiring both came back
                // unchanged.
                Assert.Equal(before, after);
            }
        }

        [Fact]
        public void MetalBroadcastsAComponentWithASwizzle()
        {
            using (NodeGraph.NodeGraph graph = new NodeGraph.NodeGraph())
            {
                // The colour's red broadcast to four components, then its first three into the
                // base colour.
                MaterialNode root = new MaterialNode();
                ConstantVector3Node color = new ConstantVector3Node { X = 1.0f, Y = 0.5f, Z = 0.25f };
                // All four components take X, so one value is broadcast to a four-component
                // result.
                ComponentMaskNode broadcast = new ComponentMaskNode { Component1 = Components.X, Component2 = Components.X, Component3 = Components.X, Component4 = Components.X };
                // Only the fourth component is set, to None, so a three-component result comes out
                // of the four-wide broadcast.
                ComponentMaskNode rgb = new ComponentMaskNode { Component4 = Components.None };
                graph.AddNode(root);
                graph.AddNode(color);
                graph.AddNode(broadcast);
                graph.AddNode(rgb);
                Assert.NotNull(graph.Connect(color.Outputs.First(), broadcast.Inputs.First()));
                Assert.NotNull(graph.Connect(broadcast.Outputs.First(), rgb.Inputs.First()));
                Assert.NotNull(graph.Connect(rgb.Outputs.First(), root.GetConnector(ConnectorType.Input, "Base Color")));

                MaterialBuildResult result = MaterialBuilder.Build(root, "test", new ShaderCodeGenerator[] { new MetalSLCodeGenerator() });

                Assert.Empty(result.Errors.Select(e => e.ErrorMessage));
                string metal = result.GetCode(EMaterialGeneratorType.eMatGenType_MSL_MAC, EShaderType.eShaderType_StaticForward);
                // Metal is expected to write the broadcast as a .xxxx swizzle on the colour
                // literal.
                Assert.Contains("float3(1.0f, 0.5f, 0.25f).xxxx;", metal);
            }
        }
    }
}
