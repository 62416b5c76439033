/*
 * Defines a node that takes a component-space pose on its input socket and exposes a local-space
 * pose on its output socket. Both sockets get new Guids in the default constructor, are copied
 * from the source in the copy constructor, and are rebound by role tag after XML loading. Both are
 * shown without labels, and their descriptions come from resources.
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
    [DefaultName("Component To Local")]
    [Category("Convert Spaces")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class ComponentToLocalNode : Node
    {
        /// <summary>
        /// Role tags are stored in FullRole. Load finds the sockets by these tags, and
        /// GetSocketDescription uses them whole as resource keys.
        /// </summary>
        public const string ResultPoseSocketTag = "ComponentToLocalNodeResultPoseSocket";
        public const string InputPosePoseTag = "ComponentToLocalNodeInputPoseSocket";

        public ComponentSpaceAnimationPoseInputSocket InputPose { get; set; }
        public AnimationPoseOutputSocket ResultPose { get; set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.ComponentToLocalNodeDescription; }
        }

        public ComponentToLocalNode()
        {
            InputPose = new ComponentSpaceAnimationPoseInputSocket(InputPosePoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(InputPose);

            ResultPose = new AnimationPoseOutputSocket(ResultPoseSocketTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(ResultPose);

            AssignOwnerToSockets();
        }

        public ComponentToLocalNode(ComponentToLocalNode node)
            : base(node)
        {
            // The copy builds each socket from the source's counterpart through the socket copy
            // constructors.
            InputPose = new ComponentSpaceAnimationPoseInputSocket(node.InputPose);
            InputSockets.Add(InputPose);

            ResultPose = new AnimationPoseOutputSocket(node.ResultPose);
            OutputSockets.Add(ResultPose);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new ComponentToLocalNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            InputPose = null;
            ResultPose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // After base.Load, each socket is found by its exact tag. First throws if one is
            // missing, and the as-cast gives null for a socket of another type.
            ResultPose = OutputSockets.First(s => s.FullRole == ResultPoseSocketTag) as AnimationPoseOutputSocket;
            InputPose = InputSockets.First(s => s.FullRole == InputPosePoseTag) as ComponentSpaceAnimationPoseInputSocket;

            return this;
        }

        public override string GetSocketDescription(Socket s)
        {
            if (ResultPose.Equals(s) || InputPose.Equals(s))
            {
                // The whole FullRole is the resource key, with no split at spaces. GetString
                // returns null for an unknown key.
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
