/*
 * Defines a node that feeds a pose into a cached pose held by the animation blueprint of the
 * owning graph. The node's name is the cached pose's name, and saving stores only the cached
 * pose's Guid. Loading resolves that Guid back through the owner graph's CachedPoses, so Owner
 * must already be a GenomeGraph whose blueprint holds that pose. A rename is checked against the
 * names of the poses already in that collection.
 */
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Resources;
using BelraLor.Graph;

using System;
using System.Linq;
using System.Xml.Linq;
using GraphItemsTextDescriptions = Genome.DataModel.Resources.GraphItemsTextDescriptions;

namespace Genome.DataModel.AnimGraph.Nodes.CachedPoses
{
    [DefaultName("New Save cached pose")]
    [Category("Cached Poses")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class NewSaveCachedPoseNode : Node
    {
        private const string CachedPoseIdTag = "cached_pose_id";
        private const string PoseTag = "NewSaveCachedPoseNodePoseSocket";
        private const string PoseDefaultName = "Pose";

        /// <summary>
        /// Both reads and writes go through CachedPose. The setter does nothing while CachedPose is
        /// null, and the getter reads CachedPose.Name directly.
        /// </summary>
        public override string Name
        {
            get { return CachedPose.Name; }
            set
            {
                if(CachedPose != null)
                {
                    CachedPose.Name = value;
                }
            }
        }

        public CachedPose CachedPose { get; set; }

        public AnimationPoseInputSocket Pose { get; private set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.NewSaveCachedPoseNodeDescription; }
        }

        public NewSaveCachedPoseNode()
        {
            Pose = new AnimationPoseInputSocket(PoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        public NewSaveCachedPoseNode(NewSaveCachedPoseNode newSaveCachedPoseNode):
            base(newSaveCachedPoseNode)
        {
            // The copy gets a fresh input socket with a new Guid rather than a copy of the
            // source's socket.
            Pose = new AnimationPoseInputSocket(PoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Pose);

            // This is a reference assignment: the copy shares the source's CachedPose, so renaming
            // one node through Name renames the other as well.
            CachedPose = newSaveCachedPoseNode.CachedPose;

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new NewSaveCachedPoseNode(this);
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

            GenomeGraph genomeGraph = (GenomeGraph)Owner;

            // The cached_pose_id attribute is parsed as a Guid and used as the key into Poses. A
            // missing attribute or a malformed Guid throws here.
            CachedPose = genomeGraph.AnimationBlueprint.CachedPoses.Poses[new Guid(item.Attribute(CachedPoseIdTag).Value)];

            Pose = InputSockets.First(s => s.FullRole == PoseTag) as AnimationPoseInputSocket;

            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();
            // Only the id is written; Load rebuilds the link by looking that id up in the
            // blueprint's cached poses.
            element.Add(new XAttribute(CachedPoseIdTag, CachedPose.Id.ToString()));
            return element;
        }

        public override bool IsNameValid(string newName)
        {
            // Keeping the current name is accepted first, before the uniqueness test, because the
            // node's own pose already holds that name.
            if (newName == Name)
            {
                return true;
            }
            
            // Empty and whitespace-only names are rejected. Any other name must not match a pose
            // in the blueprint's CachedPoses.
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            GenomeGraph genomeGraph = (GenomeGraph)Owner;
            return !genomeGraph.AnimationBlueprint.CachedPoses.HasPoseWithName(newName);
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
                return SocketsTextDescriptions.ResourceManager.GetString(s.FullRole.Split(' ')[0]);
            }

            return base.GetSocketDescription(s);
        }
    }
}
