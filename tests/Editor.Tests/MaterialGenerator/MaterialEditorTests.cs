/*
 * Drives the material editor through the handlers that a user's keys and clicks reach, then checks
 * the graph that results. AddByHotKey presses a key, clicks at a point and releases the key, and
 * returns whichever node the graph then focuses. The test adds nodes that way, connects them
 * through the graph's own rules, deletes a selection with the Delete key and finally generates
 * shader code from the editor. SendDelete reaches the graph's protected key handler by reflection,
 * so the whole path runs without a shown window having focus.
 */
using System.Linq;
using System.Windows.Forms;
using LSMaterialPlugin;
using MaterialGenerator;
using NodeGraph;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The material editor as the plugin opens it (without the engine preview): nodes added by
    /// hot-key and click, connected under the editor's rules, deleted with the Delete key.
    /// </summary>
    public class MaterialEditorTests
    {
        /// <summary>
        /// The key stays down across the click, so the click at (x, y) is handled while the hot-key
        /// is held. The node returned is whatever FocusElement holds afterwards, which the callers'
        /// type and count assertions take to be the node just added.
        /// </summary>
        private static Node AddByHotKey(NodeGraphPanel panel, Keys key, int x, int y)
        {
            panel.GraphKeyDown(panel.nodeGraph, new KeyEventArgs(key));
            panel.GraphMouseClick(panel.nodeGraph, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            panel.GraphKeyUp(panel.nodeGraph, new KeyEventArgs(key));
            return (Node)panel.nodeGraph.FocusElement;
        }

        [Fact]
        public void HotKeysAddNodesAndInputsKeepOneAcyclicConnection()
        {
            MaterialPlugin plugin = new MaterialPlugin();
            // The using block disposes the form and its graph even when an assertion fails.
            using (MaterialEditorForm editor = plugin.CreateEditor(false))
            {
                NodeGraph.NodeGraph graph = editor.Graph;
                // A new editor holds exactly one node, the material node; Single throws on any
                // other count.
                MaterialNode root = Assert.IsType<MaterialNode>(graph.Nodes.Single());

                Node multiply = AddByHotKey(editor.NodeGraphPanel, Keys.M, 100, 100);
                Node first = AddByHotKey(editor.NodeGraphPanel, Keys.D1, 300, 50);
                Node second = AddByHotKey(editor.NodeGraphPanel, Keys.D1, 300, 150);
                Assert.IsType<MultiplyNode>(multiply);
                Assert.IsType<ConstantFloatNode>(second);
                // The material node plus the multiply node and two constants gives 4.
                Assert.Equal(4, graph.Nodes.Count);
                // The properties panel shows the node added last.
                Assert.Same(second, editor.NodePropertiesPanel.PropertyGrid.SelectedObject);

                NodeConnector input = multiply.Inputs.First();
                // Connect returns null when it refuses a connection, so NotNull here means each
                // connection was accepted.
                Assert.NotNull(graph.Connect(first.Outputs.First(), input));
                Assert.NotNull(graph.Connect(second.Outputs.First(), input));
                // Feeding an input that already has a source replaces the old connection: the
                // input keeps only the second constant, and the first constant's output is left
                // unconnected.
                Assert.Same(second, input.Connections.Single().From.Node);
                Assert.False(first.Outputs.First().Connected);

                // the multiply node may not feed itself, directly or through the constant
                Assert.Null(graph.Connect(multiply.Outputs.First(), multiply.Inputs.ElementAt(1)));
                // The material's input is looked up by connector type and its display name "Base
                // Color".
                Assert.NotNull(graph.Connect(multiply.Outputs.First(), root.GetConnector(ConnectorType.Input, "Base Color")));

                // Delete removes the selected constant with its connection, but never the material node
                graph.SelectNodes(new[] { second, root });
                // The material node was in the selection but survives, so the count drops from 4
                // to 3 by the constant alone.
                SendDelete(graph);
                Assert.Equal(3, graph.Nodes.Count);
                Assert.DoesNotContain(second, graph.Nodes);
                Assert.Contains(root, graph.Nodes);
                // Removing the constant also removed its connection, leaving the multiply node's
                // first input unfed.
                Assert.False(input.Connected);

                // with both inputs fed again the graph generates
                Assert.NotNull(graph.Connect(first.Outputs.First(), input));
                // A third constant, added by hot-key below the others, feeds the multiply node's
                // second input.
                Assert.NotNull(graph.Connect(AddByHotKey(editor.NodeGraphPanel, Keys.D1, 300, 250).Outputs.First(), multiply.Inputs.ElementAt(1)));
                MaterialBuildResult result = editor.Generate();
                // Only errors whose message starts with the DX11 generator's enum name are
                // counted, so errors reported for other back-ends don't fail this check.
                Assert.Empty(result.Errors.Where(e => e.ErrorMessage.StartsWith(EMaterialGeneratorType.eMatGenType_HLSL_DX11.ToString())));
                Assert.NotNull(result.GetCode(EMaterialGeneratorType.eMatGenType_HLSL_DX11, EShaderType.eShaderType_StaticForward));
                // Generating also writes a statistics text into the panel's info label.
                Assert.StartsWith("Statistics", editor.NodeGraphPanel.LabelInfo.Text);
            }
        }

        /// <summary>
        /// OnKeyDown is a protected instance method of Control, hence the NonPublic and Instance
        /// flags. Invoking it on the graph runs its KeyDown handling as a real key press would,
        /// without the form needing focus.
        /// </summary>
        private static void SendDelete(NodeGraph.NodeGraph graph)
        {
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(graph, new object[] { new KeyEventArgs(Keys.Delete) });
        }
    }
}
