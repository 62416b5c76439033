/*
 * Abstract base for pose blend nodes: it owns the single pose output socket and a blend type
 * property that defaults to Linear. Derived nodes add their inputs; this class copies, clears,
 * saves and loads the output and the blend type, and supplies the output socket's label and
 * description.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Property;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [Category("Blends")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public abstract class BlendPosesNode : Node
    {
        private const string BlendTypeTag = "blend_type";
        private const string PoseTag = "BlendPosesNodePoseSocket";

        /// <summary>
        /// An empty name leaves the output socket unlabelled.
        /// </summary>
        private const string PoseDefaultName = "";

        public BlendTypeProperty BlendType { get; }

        public AnimationPoseOutputSocket Pose { get; private set; }

        protected BlendPosesNode()
        {
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);

            BlendType = new BlendTypeProperty(this, "Blend Type")
            {
                Value = Genome.DataModel.BlendType.Linear
            };
        }

        protected BlendPosesNode(BlendPosesNode blendPosesNode)
            : base(blendPosesNode)
        {
            // The copy gets a new output socket built from the source's, and the blend type value
            // is carried over into a fresh property owned by the copy.
            Pose = new AnimationPoseOutputSocket(blendPosesNode.Pose);
            OutputSockets.Add(Pose);

            BlendType = new BlendTypeProperty(this, "Blend Type") { Value = blendPosesNode.BlendType.Value };
        }

        public override void Clear()
        {
            base.Clear();
            BlendType.Value = Genome.DataModel.BlendType.Linear;
            // Load looks the output socket up again by role, so the reference is dropped here.
            Pose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // A missing attribute or a value that is not a BlendType name (matched ignoring case)
            // leaves the current value, Linear after Clear, in place.
            if (item.Attribute(BlendTypeTag) != null)
            {
                BlendType blendType;
                if (Enum.TryParse(item.Attribute(BlendTypeTag).Value, true, out blendType))
                    BlendType.Value = blendType;
            }

            // First throws if no output socket carries exactly this role.
            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            return this;
        }

        public override XElement Save()
        {
            XElement itemElement = base.Save();
            // The enum name is written, which Load parses back.
            itemElement.Add(new XAttribute(BlendTypeTag, BlendType.Value.ToString()));
            return itemElement;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(Pose)) return PoseDefaultName;
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(Pose))
            {
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ').First());
            }
            return base.GetSocketDescription(s);
        }
    }
}
