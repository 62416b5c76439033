/*
 * Defines a node with a single pose output that refers to a cached pose held by the owning graph's
 * blueprint. Only the referenced pose's id is persisted, as an XML attribute. Load reads that id
 * back and looks the pose up through the owning GenomeGraph, so the node must be owned by such a
 * graph when it loads. The display name is built from the cached pose's name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Nodes.CachedPoses
{
    [DefaultName("Use cached pose")]
    [Category("Cached Poses")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class UseCachedPoseNode : Node
    {
        private const string CachedPoseIdTag = "cached_pose_id";

        private const string PoseTag = "UseCachedPoseNodePoseSocket";
        private const string PoseDefaultName = "";

        public override string Name {
            // Reads CachedPose.Name on every call, so a pose named Idle gives "Use cached pose
            // 'Idle'". While CachedPose is null, as after the default constructor or Clear, this
            // throws NullReferenceException.
            get { return String.Format("Use cached pose '{0}'", CachedPose.Name); }
        }

        public Genome.DataModel.CachedPoses.CachedPose CachedPose { get; set; }

        public AnimationPoseOutputSocket Pose { get; private set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.UseCachedPoseNodeDescription; }
        }

        public UseCachedPoseNode()
        {
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        public UseCachedPoseNode(UseCachedPoseNode useCachedPoseNode)
            : base(useCachedPoseNode)
        {
            Pose = new AnimationPoseOutputSocket(useCachedPoseNode.Pose);
            OutputSockets.Add(Pose);

            CachedPose = useCachedPoseNode.CachedPose;

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new UseCachedPoseNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            CachedPose = null;
            Pose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // A missing cached_pose_id attribute throws NullReferenceException, and a value not in
            // Guid format throws FormatException.
            var guid = new Guid(item.Attribute(CachedPoseIdTag).Value);
            // The cast requires Owner to be a GenomeGraph at this point. The id is resolved
            // through that graph's blueprint cached pose collection.
            CachedPose = ((GenomeGraph)Owner).AnimationBlueprint.CachedPoses.Poses[guid];

            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            return this;
        }

        public override XElement Save()
        {
            XElement xElement = base.Save();
            // Only the id is written, and Load turns it back into the pose; this throws if
            // CachedPose is null.
            xElement.Add(new XAttribute(CachedPoseIdTag, CachedPose.Id.ToString()));
            return xElement;
        }

        public override String GetSocketName(Socket s)
        {
            return s.Equals(Pose)
                ? PoseDefaultName
                : base.GetSocketName(s);
        }

        public override String GetSocketDescription(Socket s)
        {
            // Uses the part of FullRole before the first space as the resource key; a null
            // ResourceManager yields null.
            return s.Equals(Pose)
                ? SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0])
                : base.GetSocketDescription(s);
        }
    }
}
