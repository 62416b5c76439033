/*
 * Extends the blend-poses node base with a boolean selector input, true and false pose inputs, and
 * a blend time input for each pose, with each blend time defaulting to 0.1. The constructors
 * create or copy these five input sockets, and Load rebinds the public properties to the loaded
 * sockets by role. The setters are private, so only this class reassigns them. Names come from
 * public constants. Only the two pose inputs get a description here; every other socket defers to
 * the base.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [DefaultName("Blend Poses by bool")]
    public sealed class BlendPosesByBoolNode : BlendPosesNode
    {
        public BooleanInputSocket ActiveValue { get; private set; }
        public AnimationPoseInputSocket TruePose { get; private set; }
        public AnimationPoseInputSocket FalsePose { get; private set; }
        public FloatInputSocket TrueBlendTime { get; private set; }
        public FloatInputSocket FalseBlendTime { get; private set; }

        /// <summary>
        /// Public so other code can identify these sockets by role; each must match the role Load
        /// searches for.
        /// </summary>
        public const string ActiveValueTag = "BlendPosesByBoolNodeActiveValueSocket";
        public const string TruePoseTag = "BlendPosesByBoolNodeTruePoseSocket";
        public const string FalsePoseTag = "BlendPosesByBoolNodeFalsePoseSocket";
        public const string TrueBlendTimeTag = "BlendPosesByBoolNodeTrueBlendTimeSocket";
        public const string FalseBlendTimeTag = "BlendPosesByBoolNodeFalseBlendTimeSocket";

        public const string ActiveValueDefaultName = "Active Value";
        public const string TruePoseDefaultName = "True Pose";
        public const string FalsePoseDefaultName = "False Pose";
        public const string TrueBlendTimeDefaultName = "True Blend Time";
        public const string FalseBlendTimeDefaultName = "False Blend Time";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BlendPosesByBoolNodeDescription; }
        }

        /// <summary>
        /// Runs after the base constructor and adds the sockets in this order: selector, true pose,
        /// false pose, true time, false time.
        /// </summary>
        public BlendPosesByBoolNode()
        {
            ActiveValue = new BooleanInputSocket(ActiveValueTag) { Id = Guid.NewGuid() };
            InputSockets.Add(ActiveValue);

            TruePose = new AnimationPoseInputSocket(TruePoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(TruePose);
            FalsePose = new AnimationPoseInputSocket(FalsePoseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(FalsePose);

            TrueBlendTime = new FloatInputSocket(TrueBlendTimeTag) { Id = Guid.NewGuid(), DefaultValue = 0.1f };
            InputSockets.Add(TrueBlendTime);
            FalseBlendTime = new FloatInputSocket(FalseBlendTimeTag) { Id = Guid.NewGuid(), DefaultValue = 0.1f };
            InputSockets.Add(FalseBlendTime);

            AssignOwnerToSockets();
        }

        /// <summary>
        /// Copies each socket from the source node in the same order as the default constructor,
        /// then assigns owners.
        /// </summary>
        public BlendPosesByBoolNode(BlendPosesByBoolNode blendPosesByBoolNode)
            : base(blendPosesByBoolNode)
        {
            ActiveValue = new BooleanInputSocket(blendPosesByBoolNode.ActiveValue);
            InputSockets.Add(ActiveValue);

            TruePose = new AnimationPoseInputSocket(blendPosesByBoolNode.TruePose);
            InputSockets.Add(TruePose);
            FalsePose = new AnimationPoseInputSocket(blendPosesByBoolNode.FalsePose);
            InputSockets.Add(FalsePose);

            TrueBlendTime = new FloatInputSocket(blendPosesByBoolNode.TrueBlendTime);
            InputSockets.Add(TrueBlendTime);
            FalseBlendTime = new FloatInputSocket(blendPosesByBoolNode.FalseBlendTime);
            InputSockets.Add(FalseBlendTime);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new BlendPosesByBoolNode(this);
        }

        /// <summary>
        /// Drops all five socket references after the base clear; only Load sets them again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            ActiveValue = null;
            TruePose = null;
            FalsePose = null;
            TrueBlendTime = null;
            FalseBlendTime = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws InvalidOperationException if a role is missing from the loaded sockets,
            // and the cast throws on a type mismatch.
            ActiveValue = (BooleanInputSocket)InputSockets.First(s => s.FullRole == ActiveValueTag);

            TruePose = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == TruePoseTag);
            FalsePose = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == FalsePoseTag);

            TrueBlendTime = (FloatInputSocket)InputSockets.First(s => s.FullRole == TrueBlendTimeTag);
            FalseBlendTime = (FloatInputSocket)InputSockets.First(s => s.FullRole == FalseBlendTimeTag);

            return this;
        }

        /// <summary>
        /// Tests this node's five sockets in turn and returns the matching constant name; any other
        /// socket gets the base name.
        /// </summary>
        public override String GetSocketName(Socket s)
        {
            if (s.Equals(ActiveValue))
            {
                return ActiveValueDefaultName;
            }
            if (s.Equals(TruePose))
            {
                return TruePoseDefaultName;
            }
            if (s.Equals(FalsePose))
            {
                return FalsePoseDefaultName;
            }
            if (s.Equals(TrueBlendTime))
            {
                return TrueBlendTimeDefaultName;
            }
            if (s.Equals(FalseBlendTime))
            {
                return FalseBlendTimeDefaultName;
            }
            return base.GetSocketName(s);
        }

        public override String GetSocketDescription(Socket s)
        {
            if (s.Equals(TruePose) || s.Equals(FalsePose))
            {
                // The resource key is the part of FullRole before the first space, so a role with
                // no space, like the tags used here, is taken whole. The selector and blend-time
                // inputs fall through to the base description.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
