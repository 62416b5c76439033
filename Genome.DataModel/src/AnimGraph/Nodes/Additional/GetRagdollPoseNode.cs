/*
 * Defines a graph node that has no inputs and one animation-pose output socket, identified by a
 * fixed role string. Construction, copying and XML loading each finish with Pose bound to that
 * socket and registered in OutputSockets. The name and description lookups recognize the socket by
 * its equality with Pose.
 */
using Genome.DataModel.AnimGraph.Sockets;
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using GraphItemsTextDescriptions = Genome.DataModel.Resources.GraphItemsTextDescriptions;

namespace Genome.DataModel.AnimGraph.Nodes.Additional
{
    [Category("Additional")]
    [DefaultName("Get Ragdoll Pose")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class GetRagdollPoseNode : Node
    {
        public const string PoseTag = "GetRagdollPoseNodePoseSocket";
        /// <summary>
        /// Empty, so the output socket is shown without a label.
        /// </summary>
        public const string PoseDefaultName = "";

        public AnimationPoseOutputSocket Pose { get; private set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.GetRagdollPoseNodeDescription; }
        }

        public override string Name
        {
            get { return "Get Ragdoll Pose"; }
        }

        public GetRagdollPoseNode()
        {
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        public GetRagdollPoseNode(GetRagdollPoseNode getRagdollPoseNode)
            : base(getRagdollPoseNode)
        {
            // Built from the source's Pose through the socket copy constructor, whereas the
            // default constructor gives the socket a new Guid.
            Pose = new AnimationPoseOutputSocket(getRagdollPoseNode.Pose);
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new GetRagdollPoseNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            Pose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // Rebinds Pose after base.Load to the socket whose FullRole equals PoseTag. First
            // throws if no socket matches, and the as-cast yields null if the matching socket is
            // of another type.
            Pose = OutputSockets.First(s => s.FullRole == PoseTag) as AnimationPoseOutputSocket;

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(Pose))
            {
                return PoseDefaultName;
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(Pose))
            {
                // Only the text before the first space of FullRole is used as the resource key.
                // PoseTag contains no space, so the whole tag is the key. GetString returns null
                // when the key is absent.
                return SocketsTextDescriptions.ResourceManager.GetString(s.FullRole.Split(' ')[0]);
            }

            return base.GetSocketDescription(s);
        }
    }
}
