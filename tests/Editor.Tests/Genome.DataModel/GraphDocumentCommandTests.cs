/*
 * Drives a graph document over an animation blueprint through its command stack. The tests check
 * the order of undo and redo, a delete that removes nodes and their links as one step, a cut to
 * the clipboard, and entering a child graph. BlueprintGraphDocument takes the blueprint's graphs
 * as its root container and the blueprint's current context as its current graph; Load and Save
 * always return false and no view is made. Each test puts in an empty service manager and restores
 * the previous one on dispose.
 */
using System;
using System.Linq;
using BelraLor.Graph;
using Genome.DataModel;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using GraphLibrary.Clipboard;
using GraphLibrary.Commands;
using GraphLibrary.Documents;
using UiLibrary.Commands;
using Xunit;

namespace Editor.Tests
{
    // A graph document over an animation blueprint, joined the way the animation editor's
    // document joins them: the blueprint's graphs are the roots, its context the current graph.
    public class BlueprintGraphDocument : GraphDocument
    {
        /// <summary>
        /// Each document owns a new blueprint, so it starts with one graph that holds a final pose
        /// node.
        /// </summary>
        public AnimationBlueprint Blueprint { get; } = new AnimationBlueprint();

        public BlueprintGraphDocument() : base(null) { }

        public override GraphContainer RootGraphContainer => Blueprint.Graphs;

        public override Graph CurrentGraph
        {
            get => Blueprint.CurrentContext;
            // The cast means only a GenomeGraph can become current; any other graph throws
            // InvalidCastException.
            set => Blueprint.CurrentContext = (GenomeGraph)value;
        }

        public override bool Load(string filePath) => false;
        public override bool Save() => false;
        public override UiLibrary.Views.DocumentView CreateView() => null;
    }

    /// <summary>
    /// Runs in the short name collection, so it never overlaps the blueprint tests, which also use
    /// shared singletons.
    /// </summary>
    [Collection("Genome short names")]
    public class GraphDocumentCommandTests : IDisposable
    {
        // The document is no editor's: without services no save task is made for it.
        private readonly AlnoTix.ServiceManager m_SavedServices = AlnoTix.ToolFramework.Instance.ServiceManagerInstance;

        public GraphDocumentCommandTests()
        {
            // xUnit creates a new instance for each test and calls Dispose afterwards, so every
            // test gets its own manager.
            AlnoTix.ToolFramework.Instance.ServiceManagerInstance = new AlnoTix.ServiceManager();
        }

        public void Dispose()
        {
            AlnoTix.ToolFramework.Instance.ServiceManagerInstance = m_SavedServices;
        }

        private static Connection Connect(GraphDocument document, OutputSocket from, InputSocket to)
        {
            var connection = to.CreateConnection();
            connection.Begin = from;
            // The connection is built outside the command, so the test can compare the same object
            // after undo and redo.
            document.Commands.Do(new CreateConnectionCommand(document.CurrentGraph, connection));
            return connection;
        }

        [Fact]
        public void GraphEditsUndoAndRedoInOrder()
        {
            var document = new BlueprintGraphDocument();
            var graph = document.CurrentGraph;
            var final = graph.Items.OfType<FinalAnimationPoseNode>().Single();
            var machine = new StateMachineNode();

            // Create, connect, move and rename are done in that order; the undos below undo them
            // in reverse: rename, move, connect, create.
            document.Commands.Do(new CreateGraphItemCommand(graph, machine));
            var link = Connect(document, machine.Pose, final.Result);
            document.Commands.Do(new MoveGraphItemCommand(machine, 40, 60));
            document.Commands.Do(new RenameGraphItemCommand(machine, "Locomotion"));

            // Renaming a state machine also renames its child graph.
            Assert.Equal("Locomotion", machine.ChildGraph.Name);
            Assert.Equal(40f, machine.X);
            // The created node gets z index 1.
            Assert.Equal(1, machine.ZIndex);
            Assert.True(document.IsModified);

            document.Commands.Undo();
            Assert.NotEqual("Locomotion", machine.Name);
            document.Commands.Undo();
            Assert.Equal(0f, machine.X);
            document.Commands.Undo();
            Assert.Empty(graph.Connections.Connections);
            // Undoing the connection detaches it, so its Graph becomes null.
            Assert.Null(link.Graph);
            document.Commands.Undo();
            Assert.DoesNotContain(machine, graph.Items);
            // With every command undone, the document counts as unmodified again.
            Assert.False(document.IsModified);

            while (document.Commands.CanRedo)
            {
                document.Commands.Redo();
            }
            Assert.Same(graph, machine.Owner);
            // Redo restores the same connection object; it does not make a new one.
            Assert.Same(link, final.Result.Connections.Single());
            Assert.Equal(60f, machine.Y);
            Assert.Equal("Locomotion", machine.Name);
        }

        [Fact]
        public void DeletingNodesTakesTheirConnectionsAndUndoesAsOneStep()
        {
            var document = new BlueprintGraphDocument();
            var graph = document.CurrentGraph;
            var final = graph.Items.OfType<FinalAnimationPoseNode>().Single();
            // The node is added directly, with no command, so the delete below is the first
            // command on the stack after the link.
            var play = new PlayAnimationNode { Owner = graph };
            var link = Connect(document, play.Pose, final.Result);

            // The final pose node cannot be deleted, so only the animation node and its link go.
            document.DeleteItems(new GraphItem[] { play, final });
            // Removing the node and its link forms one undo step named "Delete Node".
            Assert.Equal("Delete Node", document.Commands.UndoCommandName);
            Assert.Equal(new GraphItem[] { final }, graph.Items);
            Assert.Empty(graph.Connections.Connections);

            // One undo brings back both the node and the very same link, attached to the graph
            // again.
            document.Commands.Undo();
            Assert.Contains(play, graph.Items);
            Assert.Same(link, graph.Connections.Connections.Single());
            Assert.Same(graph, link.Graph);
        }

        [Fact]
        public void CutCopiesTheSelectionAndRemovesIt()
        {
            // The clipboard is a singleton, so it is cleared first to keep out anything an earlier
            // test put there.
            ClipboardManager.Instance.Clear();
            var document = new BlueprintGraphDocument();
            var graph = document.CurrentGraph;
            var play = new PlayAnimationNode { Owner = graph, X = 130, Y = 70 };
            var blend = new LayeredBlendPerBoneNode { Owner = graph, X = 300, Y = 90 };
            Connect(document, play.Pose, blend.BasePose);
            document.Commands.Do(new SelectGraphItemCommand(play), new SelectGraphItemCommand(blend));

            Assert.True(document.CanCut);
            document.Cut();

            Assert.Equal("Cut Nodes", document.Commands.UndoCommandName);
            Assert.DoesNotContain(play, graph.Items);
            var copied = ClipboardManager.Instance.GraphSelection;
            Assert.Equal(2, copied.Items.Count);
            // The clipboard holds copies, never the nodes that were taken out of the graph.
            Assert.DoesNotContain(play, copied.Items);
            // A link whose both ends are selected is copied too, and now ends on the copied blend
            // node's socket.
            Assert.Same(copied.Items.OfType<LayeredBlendPerBoneNode>().Single().BasePose, copied.Connections.Single().End);
            // Positions are kept relative to the grid-aligned top-left corner of the selection.
            var copiedPlay = copied.Items.OfType<PlayAnimationNode>().Single();
            // The nodes sit at (130, 70) and (300, 90), and the aligned corner is (120, 60), so
            // the play node's copy sits at (10, 10).
            Assert.Equal(10f, copiedPlay.X);
            Assert.Equal(10f, copiedPlay.Y);
            Assert.True(document.CanPaste);

            // Undo puts the originals back at their old position, together with their one link.
            document.Commands.Undo();
            Assert.Contains(play, graph.Items);
            Assert.Equal(130f, play.X);
            Assert.Single(graph.Connections.Connections);
        }

        [Fact]
        public void EnteringAChildGraphIsUndoableAndKeptInTheNavigationHistory()
        {
            var document = new BlueprintGraphDocument();
            var root = document.CurrentGraph;
            var machine = new StateMachineNode { Owner = root };
            document.Commands.Do(new SelectGraphItemCommand(machine));

            // Changing the graph clears the selection and records the move in the navigation
            // history.
            document.ChangeCurrentGraph(machine.ChildGraph);
            Assert.Same(machine.ChildGraph, document.CurrentGraph);
            Assert.False(machine.Selected);
            Assert.True(document.NavigationHistory.HasPrev);

            document.NavigationHistory.GoToPrev();
            Assert.Same(root, document.CurrentGraph);
            Assert.True(document.NavigationHistory.HasNext);

            document.NavigationHistory.GoToNext();
            Assert.Same(machine.ChildGraph, document.CurrentGraph);

            // Undoing the graph change also restores the selection it cleared.
            document.Commands.Undo();
            document.Commands.Undo();
            document.Commands.Undo();
            // After these three undos, the root is current again and the machine is selected
            // again.
            Assert.Same(root, document.CurrentGraph);
            Assert.True(machine.Selected);
        }
    }
}
