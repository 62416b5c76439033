/*
 * Two test classes share this file. The first writes a blueprint as XML to a temp folder, opens it
 * through a DocumentManager and edits it only through document calls and its command stack. It
 * checks that undo restores the graph and clears IsModified. The second sets the game data path to
 * a temp folder and ensures a file event service exists. It then compiles a saved blueprint
 * through the blueprint manager and restores the old path in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Graph;
using Genome.AnimEditor.Documents;
using Genome.DataModel;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.EventGraph.Nodes;
using GraphLibrary.Clipboard;
using GraphLibrary.Commands;
using UiLibrary.Documents;
using Xunit;
using Path = System.IO.Path;

namespace Editor.Tests
{
    // The editor's blueprint document, opened from a file the way the editor's document manager
    // opens it, and edited through the calls its panels and menus make.
    // Node descriptors read the short name list, a process-wide singleton.
    [Collection("Genome short names")]
    public class AnimationBlueprintDocumentTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "genome-doc-" + Guid.NewGuid().ToString("N"));

        public AnimationBlueprintDocumentTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Always writes Locomotion.lsabp, so every opened document has that name; the cast throws
        /// if the manager returns another document type.
        /// </summary>
        private AnimationBlueprintDocument Open(AnimationBlueprint blueprint, DocumentManager manager = null)
        {
            string path = Path.Combine(folder, "Locomotion.lsabp");
            new XDocument(blueprint.Save()).Save(path);
            return (AnimationBlueprintDocument)(manager ?? new DocumentManager()).OpenDocument(path);
        }

        // The library hands the document a position in the graph view, which is 10000 units wide
        // with the graph's origin in its middle.
        private static Vector2 InView(float x, float y) => new Vector2(5000 + x, 5000 + y);

        [Fact]
        public void OpeningABlueprintFileGivesOneCleanDocumentOverItsGraphs()
        {
            var blueprint = new AnimationBlueprint();
            // Setting Owner puts the node into the graph's items, so the file saved next contains
            // it.
            var machine = new StateMachineNode { Owner = blueprint.Graphs.First, X = 60, Y = 20 };
            var manager = new DocumentManager();

            var document = Open(blueprint, manager);

            Assert.Equal(blueprint.Id, document.AnimationBlueprint.Id);
            Assert.Same(document.AnimationBlueprint.Graphs.First, document.CurrentGraph);
            var loaded = document.CurrentGraph.Items.OfType<StateMachineNode>().Single();
            Assert.Equal(machine.Id, loaded.Id);
            Assert.False(document.IsModified);
            Assert.Equal("Locomotion.lsabp", document.Name);
            // A blueprint is open once: opening its file again gives the same document.
            Assert.Same(document, manager.OpenDocument(document.FileName));
            Assert.Same(document, manager.Documents.Single());
        }

        [Fact]
        public void LibraryNodesArePlacedOnTheGridAndConnectedWithUndo()
        {
            var document = Open(new AnimationBlueprint());
            var graph = document.CurrentGraph;
            var final = graph.Items.OfType<FinalAnimationPoseNode>().Single();
            var descriptor = document.AnimationBlueprint.GetDescriptorsOfAvailableGraphItems()
                .Single(item => item.GraphItemType == typeof(StateMachineNode));

            document.AddNewNode(descriptor, InView(130, 72));

            var machine = graph.Items.OfType<StateMachineNode>().Single();
            // The requested 130, 72 lands on the grid at 120, 80.
            Assert.Equal(120f, machine.X);
            Assert.Equal(80f, machine.Y);
            Assert.True(document.IsModified);

            // Begin is the machine's pose, so the link runs from the machine into the final pose's
            // result.
            var link = final.Result.CreateConnection();
            link.Begin = machine.Pose;
            // Done through the command stack so the first Undo below removes it.
            document.Commands.Do(new CreateConnectionCommand(graph, link));
            Assert.Same(link, final.Result.Connections.Single());

            // Event graph nodes don't belong in an animation graph: nothing is added.
            document.AddNewNode(new GraphItemDescriptor("Branch", typeof(BranchNode), "Flow"), InView(0, 0));
            // The rejected add pushes no command, so the two undos below reverse the connection
            // and then the state machine.
            Assert.DoesNotContain(graph.Items, item => item is BranchNode);

            document.Commands.Undo();
            Assert.Empty(graph.Connections.Connections);
            document.Commands.Undo();
            Assert.DoesNotContain(machine, graph.Items);
            // With every command undone, the document is no longer modified.
            Assert.False(document.IsModified);
        }

        [Fact]
        public void PastedNodesKeepTheirLinkAndAreSelectedAsOneUndoStep()
        {
            // The clipboard is a process-wide singleton; clearing it keeps earlier tests' contents
            // out.
            ClipboardManager.Instance.Clear();
            var document = Open(new AnimationBlueprint());
            var graph = document.CurrentGraph;
            var machine = new StateMachineNode { Owner = graph, X = 40, Y = 40 };
            var blend = new LayeredBlendPerBoneNode { Owner = graph, X = 240, Y = 40 };
            var link = blend.BasePose.CreateConnection();
            link.Begin = machine.Pose;
            // Built directly, without commands, so only the selection commands are on the stack
            // before the copy.
            graph.Connections.Connections.Add(link);
            // One Do call with both selection commands selects both nodes.
            document.Commands.Do(new SelectGraphItemCommand(machine), new SelectGraphItemCommand(blend));
            document.Copy();

            document.Paste(new Vector2(400, 300));

            Assert.Equal("Paste Nodes", document.Commands.UndoCommandName);
            var pasted = graph.Items.Where(item => item.Selected).ToList();
            Assert.Equal(2, pasted.Count);
            Assert.False(machine.Selected);
            var pastedMachine = pasted.OfType<StateMachineNode>().Single();
            // The copied state machine lands exactly on the paste point.
            Assert.Equal(400f, pastedMachine.X);
            Assert.Equal(300f, pastedMachine.Y);
            // The only connection other than the original is the pasted one, and it starts at the
            // pasted machine.
            var pastedLink = graph.Connections.Connections.Single(connection => connection != link);
            Assert.Same(pastedMachine, pastedLink.Begin.Owner);

            document.Commands.Undo();
            // The undo removes both pasted nodes and leaves the originals in their order.
            Assert.Equal(new GraphItem[] { machine, blend }, graph.Items.Where(item => !(item is FinalAnimationPoseNode)));
            Assert.Same(link, graph.Connections.Connections.Single());
        }

        [Fact]
        public void DeletingTheShownGraphDeletesItsNodeAndShowsTheGraphAbove()
        {
            var document = Open(new AnimationBlueprint());
            var root = document.CurrentGraph;
            var machine = new StateMachineNode { Owner = root };
            document.ChangeCurrentGraph(machine.ChildGraph);

            // The shown graph is the machine's child graph, so deleting it removes the machine
            // from root.
            document.DeleteGraph((GenomeGraph)machine.ChildGraph);

            Assert.Same(root, document.CurrentGraph);
            Assert.DoesNotContain(machine, root.Items);
            document.Commands.Undo();
            Assert.Contains(machine, root.Items);

            // The root animation graph has no node above it and stays.
            document.DeleteGraph((GenomeGraph)root);
            Assert.Same(root, document.AnimationBlueprint.Graphs.First);
        }

        // Compiling an unsaved blueprint reads a copy in the temp folder, so the user's file and
        // the modified state stay as they were.
        [Fact]
        public void TheCompileCopyLeavesTheFileAndTheModifiedStateAlone()
        {
            var document = Open(new AnimationBlueprint());
            string saved = File.ReadAllText(document.FileName);
            var machine = new StateMachineNode();
            document.Commands.Do(new CreateGraphItemCommand(document.CurrentGraph, machine));

            document.SaveBlueprintToTempFile();

            var copy = new AnimationBlueprint().Load(XDocument.Load(document.TempFileName).Root);
            Assert.Equal(machine.Id, copy.Graphs.First.Items.OfType<StateMachineNode>().Single().Id);
            Assert.Equal(saved, File.ReadAllText(document.FileName));
            Assert.True(document.IsModified);
            // The test deletes the copy itself.
            File.Delete(document.TempFileName);
        }

        // The components panel adds, renames, moves and deletes variables through the document.
        [Fact]
        public void AnAddedVariableIsRenamedWithUndoAndRefusesATakenName()
        {
            var document = Open(new AnimationBlueprint());
            document.AddNewVariable(typeof(bool));
            document.AddNewVariable(typeof(bool));
            var variables = document.AnimationBlueprint.Variables.Variables;
            Assert.Equal(2, variables.Count);
            var speed = variables[0];
            string oldName = speed.Name;

            document.RenameVariable(speed, "Speed");
            Assert.Equal("Speed", speed.Name);

            // A taken name and a blank name are both refused, and the variable keeps its
            // generated, non-blank name.
            document.RenameVariable(variables[1], "Speed");
            document.RenameVariable(variables[1], " ");
            Assert.NotEqual("Speed", variables[1].Name);
            Assert.False(string.IsNullOrWhiteSpace(variables[1].Name));

            // The refused renames pushed nothing, so this undo reverts the Speed rename.
            document.Commands.Undo();
            Assert.Equal(oldName, speed.Name);
            document.Commands.Redo();
            Assert.Equal("Speed", speed.Name);
            document.Commands.Undo();
            document.Commands.Undo();
            // These undo the rename and then both adds, emptying the list.
            document.Commands.Undo();
            Assert.Empty(variables);
            Assert.False(document.IsModified);
        }

        // Deleting a variable deletes the nodes that read it, as one step.
        [Fact]
        public void DeletingAMovedVariableTakesItsNodesAlongWithUndo()
        {
            var document = Open(new AnimationBlueprint());
            document.AddNewVariable(typeof(bool));
            document.AddNewVariable(typeof(bool));
            var variables = document.AnimationBlueprint.Variables.Variables;
            var speed = variables[0];
            var other = variables[1];
            var descriptor = document.AnimationBlueprint.GetDescriptorsOfAvailableGraphItems()
                .Single(item => item.UnderlyingVariableId == speed.Id);
            document.AddNewNode(descriptor, InView(0, 0));
            var node = document.CurrentGraph.Items.OfType<IVariableNode>().Single();
            Assert.Same(speed, node.Variable);

            // Index 1 moves speed behind other.
            document.MoveVariable(speed, 1);
            Assert.Equal(new[] { other, speed }, variables);

            document.DeleteVariable(speed);
            Assert.Equal(new[] { other }, variables);
            Assert.DoesNotContain(node, document.CurrentGraph.Items.OfType<IVariableNode>());

            // One undo brings back the variable at its place and the node that reads it.
            document.Commands.Undo();
            Assert.Equal(new[] { other, speed }, variables);
            Assert.Same(node, document.CurrentGraph.Items.OfType<IVariableNode>().Single());
            // The next undo reverses the move.
            document.Commands.Undo();
            Assert.Equal(new[] { speed, other }, variables);
        }

        // Graphs are renamed by the components panel through the document, as variables are.
        [Fact]
        public void RenamingAGraphIsUndoableAndRefusesABlankName()
        {
            var document = Open(new AnimationBlueprint());
            var machine = new StateMachineNode { Owner = document.CurrentGraph };
            var graph = (GenomeGraph)machine.ChildGraph;
            string oldName = graph.Name;

            document.RenameGraph(graph, "Locomotion");
            Assert.Equal("Locomotion", graph.Name);
            // Renaming the child graph also renames its state machine node.
            Assert.Equal("Locomotion", machine.Name);

            document.RenameGraph(graph, "  ");
            Assert.Equal("Locomotion", graph.Name);

            document.Commands.Undo();
            Assert.Equal(oldName, graph.Name);
            // Nothing can be undone after one undo, so the blank rename pushed no command.
            Assert.False(document.Commands.CanUndo);
            document.Commands.Redo();
            Assert.Equal("Locomotion", graph.Name);
        }

        [Fact]
        public void SavingWritesTheEditedBlueprintAndMarksItClean()
        {
            var document = Open(new AnimationBlueprint());
            var descriptor = document.AnimationBlueprint.GetDescriptorsOfAvailableGraphItems()
                .Single(item => item.GraphItemType == typeof(StateMachineNode));
            document.AddNewNode(descriptor, InView(200, 100));
            var machine = document.CurrentGraph.Items.OfType<StateMachineNode>().Single();
            document.RenameGraph((GenomeGraph)machine.ChildGraph, "Locomotion");
            Assert.True(document.IsModified);

            Assert.True(document.Save());

            Assert.False(document.IsModified);
            var reloaded = new AnimationBlueprint().Load(XDocument.Load(document.FileName).Root);
            var saved = reloaded.Graphs.First.Items.OfType<StateMachineNode>().Single();
            Assert.Equal(machine.Id, saved.Id);
            Assert.Equal("Locomotion", saved.ChildGraph.Name);
            // X keeps the 200 that InView(200, 100) placed it at.
            Assert.Equal(200f, saved.X);
        }
    }

    // The blueprint view's Compile of a saved blueprint: the engine compiles the file and calls
    // the blueprint manager back once it has reloaded the compiled blueprints; the resource
    // manager it asks for the file's resources listens to the start's file event service.
    [Collection("AlnoTix framework")]
    public class AnimationBlueprintCompileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "genome-compile-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Taken when the class is created and put back in Dispose.
        /// </summary>
        private readonly string oldGameDataPath = AlnoTix.ToolFramework.Instance.GameDataPath;

        public AnimationBlueprintCompileTests()
        {
            Directory.CreateDirectory(folder);
            AlnoTix.ToolFramework.Instance.GameDataPath = folder + "/";
            var services = AlnoTix.ToolFramework.Instance.ServiceManagerInstance;
            // Added only when absent, because the service manager is shared within the collection.
            if (services.GetService<AlnoTix.FileEventService>() == null)
                services.AddService(new AlnoTix.FileEventService());
        }

        public void Dispose()
        {
            AlnoTix.ToolFramework.Instance.GameDataPath = oldGameDataPath;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ASavedBlueprintCompilesAndTheEngineReloadsIt()
        {
            string path = Path.Combine(folder, "Locomotion.lsabp");
            new XDocument(new AnimationBlueprint().Save()).Save(path);
            var errors = new System.Collections.Generic.List<string>();
            var warnings = new System.Collections.Generic.List<string>();

            // Errors and warnings collect the compile messages, and both stay empty for a new
            // blueprint.
            Assert.True(DortaLor.AnimationBlueprintManager.Instance.Compile(path, false, errors, warnings));

            Assert.Empty(errors);
            Assert.Empty(warnings);
        }
    }
}
