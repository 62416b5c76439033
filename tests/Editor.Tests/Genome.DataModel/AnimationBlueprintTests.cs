/*
 * Checks the animation blueprint data model end to end. A blueprint is built in memory with a play
 * node, a cached pose that one node saves and another uses, a bone modifier and a per-bone layered
 * blend. It is saved to XML and loaded into a fresh blueprint, and the loaded graph must keep
 * positions, short-name sequences, the shared cached pose, both connections and nested property
 * values. Other tests check that a cloned layered blend ties its layer to its own socket, how
 * enumeration and short-name properties list their choices, and how find-references groups nest
 * and clear. Before the tests that read short names, LoadShortNames loads a small fixed set into
 * the process-wide list.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Graph;
using Genome.DataModel;
using Genome.DataModel.AnimGraph;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.AnimGraph.Nodes.Additional;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Nodes.CachedPoses;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.FindReferences;
using Genome.DataModel.Property;
using Genome.DataModel.Property.LayeredBlendPerBoneNode;
using Genome.DataModel.Property.TransformModifyBone;
using Genome.DataModel.ShortNames;
using Xunit;

namespace Editor.Tests
{
    // The short name list is a process-wide singleton, so these tests run one at a time.
    [CollectionDefinition("Genome short names", DisableParallelization = true)]
    public class GenomeShortNamesCollection { }

    /// <summary>
    /// Shares its collection with the document command tests, so the two classes never run at the
    /// same time over the same short name list.
    /// </summary>
    [Collection("Genome short names")]
    public class AnimationBlueprintTests
    {
        /// <summary>
        /// A fixed id lets the tests look the Idle short name up again after loading; the WeaponSet
        /// id is new on every call.
        /// </summary>
        private static readonly Guid IdleId = new Guid("6b0c3c8e-2f8e-4c55-9d3b-0e7d3f0a1a11");

        /// <summary>
        /// Loads one categorised name (Idle under Locomotion) and one uncategorised name
        /// (WeaponSet); the choice test expects exactly this set, in this order.
        /// </summary>
        internal static void LoadShortNames()
        {
            ShortNameListManager.Instance.Load(XElement.Parse(
                "<short_name_list><categories><category name='Locomotion' ref='3'><short_names>" +
                "<short_name id='" + IdleId + "' name='Idle'/></short_names></category></categories>" +
                "<short_names><short_name id='" + Guid.NewGuid() + "' name='WeaponSet'/></short_names></short_name_list>"));
        }

        /// <summary>
        /// The input socket creates the connection, and the output is set as its begin. The
        /// connection goes straight into the graph's list with no command. The cast throws if the
        /// socket makes a connection of another type.
        /// </summary>
        private static T Connect<T>(Graph graph, OutputSocket from, InputSocket to) where T : Connection
        {
            var connection = (T)to.CreateConnection();
            connection.Begin = from;
            graph.Connections.Connections.Add(connection);
            return connection;
        }

        [Fact]
        public void SavedBlueprintLoadsBackItsGraphSequencesCachedPosesAndNodeProperties()
        {
            LoadShortNames();
            var idle = ShortNameListManager.Instance.GetShortName(IdleId);
            var blueprint = new AnimationBlueprint();
            // A new blueprint's first graph already holds exactly one final pose node; Single
            // fails if there are none or several.
            var graph = (AnimationGraph)blueprint.Graphs.First;
            var final = graph.Items.OfType<FinalAnimationPoseNode>().Single();

            // The position is set so the test can check that it survives the round trip.
            var play = new PlayAnimationNode { Owner = graph, X = 120, Y = -40 };
            play.Sequence.DefaultValue = idle;
            var pose = new CachedPose { Name = blueprint.CachedPoses.GetUniqueCachedPoseName() };
            // The pose is registered in the blueprint by its id, so both pose nodes can resolve to
            // that one entry on load.
            blueprint.CachedPoses.Poses.Add(pose.Id, pose);
            var save = new NewSaveCachedPoseNode { Owner = graph, CachedPose = pose };
            var use = new UseCachedPoseNode { Owner = graph, CachedPose = pose };
            // Two links, play into save and use into the final result, are all the connections the
            // loaded graph should hold.
            Connect<Connection>(graph, play.Pose, save.Pose);
            Connect<Connection>(graph, use.Pose, final.Result);

            var bone = new TransformModifyBoneNode { Owner = graph };
            bone.PropertyContainer.Descendants.OfType<BoneProperty>().Single().Value = "spine_01";
            // Only the first bone space property is set, because the node may hold more than one.
            bone.PropertyContainer.Descendants.OfType<BoneSpaceProperty>().First().Value = BoneSpace.ParentBoneSpace;

            var layered = new LayeredBlendPerBoneNode { Owner = graph };
            var filters = layered.LayerSetupCategory.PropertyContainer.Descendants.OfType<BranchFiltersCategoryProperty>().Single();
            // The filter is created with the branch filters category as its parent, then its bone
            // and integer values are filled in.
            var filter = new SingleBranchFilterCategoryProperty(filters, "0");
            filter.PropertyContainer.Properties.OfType<BoneProperty>().Single().Value = "pelvis";
            filter.PropertyContainer.Properties.OfType<IntegerProperty>().Single().Value = 2;

            // The round trip goes through text, so the only objects the saved and loaded
            // blueprints share are those from the short name singleton.
            var xml = blueprint.Save().ToString();
            var loaded = new AnimationBlueprint().Load(XElement.Parse(xml));
            var loadedGraph = loaded.Graphs.First;

            // Types are stored by assembly-qualified name, which holds the assembly name.
            Assert.Contains("Genome.DataModel.AnimGraph.Nodes.PlayAnimationNode, Genome.DataModel, Version=", xml);
            Assert.Equal(blueprint.Id, loaded.Id);

            var loadedPlay = loadedGraph.Items.OfType<PlayAnimationNode>().Single();
            // Same, not Equal: on load the sequence resolves back to the very short name object in
            // the list.
            Assert.Same(idle, loadedPlay.Sequence.DefaultValue);
            Assert.Equal(120f, loadedPlay.X);
            // The node's name is derived from its sequence: "Play " followed by the short name's
            // name, here "Play Idle".
            Assert.Equal("Play Idle", loadedPlay.Name);

            var loadedSave = loadedGraph.Items.OfType<NewSaveCachedPoseNode>().Single();
            var loadedUse = loadedGraph.Items.OfType<UseCachedPoseNode>().Single();
            // Both loaded nodes must point at one loaded cached pose, and that pose is the one
            // stored under the original id.
            Assert.Same(loadedSave.CachedPose, loadedUse.CachedPose);
            Assert.Equal(pose.Name, loadedUse.CachedPose.Name);
            Assert.Same(loaded.CachedPoses.Poses[pose.Id], loadedSave.CachedPose);

            var links = loadedGraph.Connections.Connections;
            // Exactly the two links made before saving; loading adds none.
            Assert.Equal(2, links.Count);
            Assert.Contains(links, link => link.Begin == loadedPlay.Pose && link.End == loadedSave.Pose);
            Assert.Contains(links, link => link.Begin == loadedUse.Pose && link.End.Owner is FinalAnimationPoseNode);

            var loadedBone = loadedGraph.Items.OfType<TransformModifyBoneNode>().Single();
            Assert.Equal("spine_01", loadedBone.PropertyContainer.Descendants.OfType<BoneProperty>().Single().Value);
            Assert.Equal(BoneSpace.ParentBoneSpace, loadedBone.PropertyContainer.Descendants.OfType<BoneSpaceProperty>().First().Value);

            // The loaded layer still points at the loaded blend pose socket and keeps its filter.
            var loadedLayered = loadedGraph.Items.OfType<LayeredBlendPerBoneNode>().Single();
            var layer = loadedLayered.LayerSetupCategory.PropertyContainer.Properties.OfType<LayerCategoryProperty>().Single();
            // The layer refers to its blend pose socket by id, so this shows that the link
            // survives loading.
            Assert.Equal(loadedLayered.BlendPoses.Single().Id, layer.LayerReferenceId);
            // The first layer is named "Layer 0".
            Assert.Equal("Layer 0", layer.Name);
            var loadedFilter = layer.PropertyContainer.Descendants.OfType<SingleBranchFilterCategoryProperty>().Single();
            Assert.Equal("pelvis", loadedFilter.PropertyContainer.Properties.OfType<BoneProperty>().Single().Value);
            Assert.Equal(2, loadedFilter.PropertyContainer.Properties.OfType<IntegerProperty>().Single().Value);
        }

        [Fact]
        public void CopiedLayeredBlendNodeTiesItsLayersToItsOwnSockets()
        {
            var node = new LayeredBlendPerBoneNode();
            // The clone's layer must follow its own sockets, not the sockets of the node it was
            // copied from.
            var copy = (LayeredBlendPerBoneNode)node.Clone();

            var layer = copy.LayerSetupCategory.PropertyContainer.Properties.OfType<LayerCategoryProperty>().Single();
            Assert.Equal(copy.BlendPoses.Single().Id, layer.LayerReferenceId);
            // The clone's socket has a different id, so a layer that kept the source's reference
            // id would fail this check.
            Assert.NotEqual(node.BlendPoses.Single().Id, layer.LayerReferenceId);
            // The clone's filters category still lets new filters be added.
            Assert.True(layer.PropertyContainer.Properties.OfType<BranchFiltersCategoryProperty>().Single().IsExtendable);
        }

        [Fact]
        public void EnumerationPropertiesOfferTheirChoicesByDescription()
        {
            LoadShortNames();
            var node = new TransformModifyBoneNode();
            var space = node.PropertyContainer.Descendants.OfType<BoneSpaceProperty>().First();
            // A new node's bone space defaults to component space and shows its description text.
            Assert.Equal("Component Space", space.ValueAsString);
            // SelectedIndex is the position of the current value in Items.
            Assert.Equal(space.Items.ToList().FindIndex(item => Equals(item.Value, BoneSpace.ComponentSpace)), space.SelectedIndex);

            var sequence = new ShortNameProperty(node, "Sequence");
            // Choices list None first, then categorised names as Category/Name, then uncategorised
            // names.
            Assert.Equal(new[] { "None", "Locomotion/Idle", "WeaponSet" }, sequence.Items.Select(item => item.Name));
            sequence.Value = ShortNameListManager.Instance.GetShortName(IdleId);
            // Idle sits at index 1, just after None.
            Assert.Equal(1, sequence.SelectedIndex);

            // An unknown id falls back to None.
            Assert.Same(ShortName.None, ShortNameListManager.Instance.GetShortName(Guid.NewGuid()));
        }

        [Fact]
        public void FindReferencesResultsWalkGroupsAndTheirItems()
        {
            var blueprint = new AnimationBlueprint();
            var graph = blueprint.Graphs.First;
            var machine = new StateMachineNode { Owner = graph };
            var play = new PlayAnimationNode { Owner = graph };

            var results = blueprint.FindReferencesResults;
            var group = new GraphReference(machine.ChildGraph);
            group.ReferenceContainer.References.Add(new GraphItemReference(play));
            results.ReferenceContainer.References.Add(group);
            results.ReferenceContainer.References.Add(new EmptyReference());
            // The selected reference is the one nested inside the group, not a top-level one.
            group.ReferenceContainer.References.Single().IsSelected = true;

            // AllReferences walks into groups: the group, its one item and the empty reference
            // make three.
            Assert.Equal(3, results.ReferenceContainer.AllReferences.Count());
            Assert.IsType<GraphItemReference>(results.ReferenceContainer.AllReferences.Single(reference => reference.IsSelected));
            // The group's name is the "AnimGraph " prefix followed by the state machine's name.
            Assert.Equal("AnimGraph " + machine.Name, group.Name);
            Assert.True(group.IsExpanded);

            // Clear empties the whole tree, nested items included.
            results.ReferenceContainer.Clear();
            Assert.Empty(results.ReferenceContainer.AllReferences);
        }
    }
}
