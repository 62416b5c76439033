/*
 * Defines the opposite conversion node: a local-space pose enters on InputPose and a
 * component-space pose leaves through ResultPose. Both sockets get new Guids in the default
 * constructor, are copied from the source in the copy constructor, and are rebound by role tag
 * after XML loading. Both are shown without labels, and their descriptions are read from
 * resources.
 */
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using System;
using System.Linq;
using System.Xml.Linq;
using GraphItemsTextDescriptions = Genome.DataModel.Resources.GraphItemsTextDescriptions;

namespace Genome.DataModel.AnimGraph.Nodes.ConvertSpaces
{
    [DefaultName("Local To Component")]
    [Category("Convert Spaces")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class LocalToComponentNode : Node
    {
        /// <summary>
        /// Role tags are stored in FullRole. Load locates the sockets by them, and
        /// GetSocketDescription uses them whole as resource keys.
        /// </summary>
        public const string InputPoseTag = "LocalToComponentNodeInputPoseSocket";
        public const string ResultPoseTag = "LocalToComponentNodeResultPoseSocket";

        public AnimationPoseInputSocket InputPose { get; set; }
        public ComponentSpaceAnimationPoseOutputSocket ResultPose { get; set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.LocalToComponentNodeDescription; }
        }

        public LocalToComponentNode()
        {
            InputPose = new AnimationPoseInputSocket(InputPoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(InputPose);

            ResultPose = new ComponentSpaceAnimationPoseOutputSocket(ResultPoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(ResultPose);

            AssignOwnerToSockets();
        }

        public LocalToComponentNode(LocalToComponentNode node)
            : base(node)
        {
            // The copy builds each socket from the source's counterpart through the socket copy
            // constructors.
            InputPose = new AnimationPoseInputSocket(node.InputPose);
            InputSockets.Add(InputPose);

            ResultPose = new ComponentSpaceAnimationPoseOutputSocket(node.ResultPose);
            OutputSockets.Add(ResultPose);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new LocalToComponentNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            ResultPose = null;
            InputPose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // After base.Load, each socket is found by its exact tag. First throws if one is
            // absent, and the as-cast gives null for a socket of another type.
            InputPose = InputSockets.First(s => s.FullRole == InputPoseTag) as AnimationPoseInputSocket;
            ResultPose = OutputSockets.First(s => s.FullRole == ResultPoseTag) as ComponentSpaceAnimationPoseOutputSocket;

            return this;
        }

        public override string GetSocketDescription(Socket s)
        {
            if (InputPose.Equals(s) || ResultPose.Equals(s))
            {
                // The whole FullRole is used as the resource key, without splitting at spaces.
                // GetString returns null for an unknown key.
                return SocketsTextDescriptions.ResourceManager.GetString(s.FullRole);
            }

            return base.GetSocketDescription(s);
        }

        public override string GetSocketName(Socket s)
        {
            // Every socket, including any handled by the base class, gets an empty label.
            return string.Empty;
        }
    }
}
