/*
 * A graph node that owns a nested state machine graph and offers one animation pose output socket.
 * The constructor creates the pose socket, wraps a new state machine graph in a container and sets
 * socket owners. The copy constructor clones the container and points its graphs at the new node.
 * Save writes the transition limit, the child graph id and the container. Load reads the limit and
 * the container back and finds the pose socket among the loaded output sockets by its role tag.
 * Renaming the node also renames the first contained graph.
 */
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Property;
using Genome.DataModel.Resources;
using Genome.DataModel.StateMachine;
using BelraLor.Graph;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Genome.DataModel.AnimGraph.Nodes
{
    [DefaultName("New State Machine")]
    [Category("State Machines")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class StateMachineNode : Node
	{
        private const string PoseTag = "StateMachineNodePoseSocket";
        private const string PoseDefaultName = "";

		public override string Name
		{
            set
            {
                // The base name and the first child graph are updated only on a real change, which
                // keeps the node and its graph named alike.
                if (Name != value)
                {
                    base.Name = value;

                    // The container can be unassigned or empty here, and then only the node's own
                    // name changes.
                    if (GraphContainer?.First != null)
                        GraphContainer.First.Name = Name;
                }
            }
        }
        
        public readonly GraphContainer GraphContainer;
        public IntegerProperty MaxTransitionsPerFrame { get; }
        public AnimationPoseOutputSocket Pose { get; private set; }

        public override Graph ChildGraph
        {
            get
            {
                // The child graph is the container's first graph, and Save reads its Id, so the
                // container must hold a graph when saving.
                return GraphContainer.First;
            }
        }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.StateMachineNodeDescription; }
        }

        public StateMachineNode()
		{
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);
            GraphContainer = new GraphContainer(StateMachineGraph.CreateGraph(this));

            AssignOwnerToSockets();

            // The default allows one transition per frame, and Clear resets the limit to this same
            // value.
            MaxTransitionsPerFrame = new IntegerProperty(this, "MaxTransitionsPerFrame") { Value = 1 };
        }

        private StateMachineNode(StateMachineNode stateMachineNode)
            : base(stateMachineNode)
        {
            Pose = new AnimationPoseOutputSocket(stateMachineNode.Pose);
            OutputSockets.Add(Pose);
            GraphContainer = stateMachineNode.GraphContainer.Clone();
            // Without this step the cloned graphs would still name the source node as their owner.
            GraphContainer.SetOwnerForGraphs(this);

            AssignOwnerToSockets();

            MaxTransitionsPerFrame = new IntegerProperty(this, "MaxTransitionsPerFrame") { Value = stateMachineNode.MaxTransitionsPerFrame.Value };
        }

        public override GraphItem Clone()
        {
            return new StateMachineNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            // The pose reference is dropped here, and Load finds it again from OutputSockets.
            Pose = null;
            MaxTransitionsPerFrame.Value = 1;
            GraphContainer.Clear();
        }

        private const string MaxTransitionsPerFrameTag = "max_transitions_per_frame";
        private const string GraphIdTag = "graph_id";

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // The attribute is optional, so when it is absent the current value stays. Int32.Parse
            // throws on text that is not a number.
            if (item.Attribute(MaxTransitionsPerFrameTag) != null)
                MaxTransitionsPerFrame.Value = Int32.Parse(item.Attribute(MaxTransitionsPerFrameTag).Value);

            // First throws if no loaded output socket has the pose role tag.
            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            GraphContainer.Load(item.Element(GraphContainer.Tag));

            return this;
        }

        public override XElement Save()
        {
            var result = base.Save();
            result.Add(new XAttribute(MaxTransitionsPerFrameTag, MaxTransitionsPerFrame.Value.ToString()));
            result.Add(new XAttribute(GraphIdTag, ChildGraph.Id));
            result.Add(GraphContainer.Save());
            return result;
        }

        /// <summary>
        /// Keeping the current name is always valid. Otherwise the name must not be blank, must not
        /// match another state machine node in the owner, and must pass the base check.
        /// </summary>
        public override bool IsNameValid(String newName)
        {
            if (Name == newName)
                return true;

            if (String.IsNullOrWhiteSpace(newName))
                return false;

            // Same name?
            if (Owner.Items.OfType<StateMachineNode>().Any(stateMachineNode => stateMachineNode.Name == newName))
                return false;

            return base.IsNameValid(newName);
        }

        public override String GetSocketName(Socket s)
        {
            if (s.Equals(Pose))
                return PoseDefaultName;

            return base.GetSocketName(s);
        }

        public override String GetSocketDescription(Socket s)
        {
            if (s.Equals(Pose))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }
	}
}
