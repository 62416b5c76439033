/*
 * Blend node that picks among several pose inputs by an integer index, each pose paired with a
 * float blend time at the same position. BlendPoses and BlendTimes mirror entries of the inherited
 * InputSockets list, always in the order index, poses, times, and the two lists are kept the same
 * length. Construction, copying, Load and UpdateInputSockets each rebuild these views and then
 * recompute the allowed index range. GetPairedSocket, CanRemoveSocket and CanRemoveAnySockets
 * support adding and removing pose/time pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Property;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using BelraLor.Property;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [DefaultName("Blend Poses by int")]
    public sealed class BlendPosesByIntNode : BlendPosesNode
    {
        public const string ActiveChildIndexTag = "BlendPosesByIntNodeActiveChildIndexSocket";
        /// <summary>
        /// The trailing space separates the tag from the appended index, e.g. "…BlendPoseSocket 0",
        /// and is what GetSocketDescription splits on.
        /// </summary>
        public const string BlendPoseTag = "BlendPosesByIntNodeBlendPoseSocket ";
        public const string BlendTimeTag = "BlendPosesByIntNodeBlendTimeSocket ";

        public const string ActiveChildIndexDefaultName = "Active Child Index";
        public const string BlendPoseDefaultName = "Blend Pose ";
        public const string BlendTimeDefaultName = "Blend Time ";

        /// <summary>
        /// Both new nodes and CanRemoveAnySockets use this floor: with 2 pairs no pair may be
        /// removed, with 3 one may.
        /// </summary>
        public const int MinimalBlendSocketNumber = 2;

        public List<AnimationPoseInputSocket> BlendPoses { get; } = new List<AnimationPoseInputSocket>();

        public List<FloatInputSocket> BlendTimes { get; } = new List<FloatInputSocket>();

        public IntegerInputSocket ActiveChildIndex { get; private set; }

        public override string TextDescription => GraphItemsTextDescriptions.BlendPosesByIntNodeDescription;

        public BlendPosesByIntNode()
        {
            ActiveChildIndex = new IntegerInputSocket(ActiveChildIndexTag) { Id = Guid.NewGuid() };
            InputSockets.Add(ActiveChildIndex);

            for (int index = 0; index < MinimalBlendSocketNumber; ++index)
            {
                BlendPoses.Add(new AnimationPoseInputSocket(BlendPoseTag + index) { Id = Guid.NewGuid() });
            }
            InputSockets.AddRange(BlendPoses);

            for (int index = 0; index < MinimalBlendSocketNumber; ++index)
            {
                // Each blend time starts at 0.1 unless changed.
                BlendTimes.Add(new FloatInputSocket(BlendTimeTag + index) { Id = Guid.NewGuid(), DefaultValue = 0.1f });
            }
            InputSockets.AddRange(BlendTimes);

            // Must run after BlendPoses is filled, because the index maximum is derived from its
            // count.
            UpdateActiveChildIndexLimits();
            AssignOwnerToSockets();
        }

        public BlendPosesByIntNode(BlendPosesByIntNode blendPosesByIntNode)
            : base(blendPosesByIntNode)
        {
            // The copy's sockets are added in the same order as in a fresh node, so roles and list
            // positions match the source.
            ActiveChildIndex = new IntegerInputSocket(blendPosesByIntNode.ActiveChildIndex);
            InputSockets.Add(ActiveChildIndex);

            blendPosesByIntNode.BlendPoses.ForEach(blendPose =>
            {
                BlendPoses.Add(new AnimationPoseInputSocket(blendPose));
            });
            InputSockets.AddRange(BlendPoses);

            blendPosesByIntNode.BlendTimes.ForEach(blendTime =>
            {
                BlendTimes.Add(new FloatInputSocket(blendTime));
            });
            InputSockets.AddRange(BlendTimes);

            UpdateActiveChildIndexLimits();
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new BlendPosesByIntNode(this);
        }

        public override void Clear()
        {
            base.Clear();

            ActiveChildIndex = null;
            BlendPoses.Clear();
            BlendTimes.Clear();
        }

        public override GraphItem Load(XElement item)
        {
            // The base Load fills InputSockets; the typed views are then rebuilt from the roles.
            // AddRange appends, so the lists are expected to be empty beforehand, as Clear leaves
            // them.
            base.Load(item);

            ActiveChildIndex = (IntegerInputSocket)InputSockets.First(s => s.FullRole == ActiveChildIndexTag);
            // StartsWith with the spaced tag matches every numbered pose socket whatever its
            // index.
            BlendPoses.AddRange(InputSockets.Where(s => s.FullRole.StartsWith(BlendPoseTag)).Select(s => (AnimationPoseInputSocket)s));
            BlendTimes.AddRange(InputSockets.Where(s => s.FullRole.StartsWith(BlendTimeTag)).Select(s => (FloatInputSocket)s));

            UpdateActiveChildIndexLimits();

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // Labels are positional: the second pose socket shows as "Blend Pose 1", regardless of
            // its stored role.
            if (s.Equals(ActiveChildIndex)) return ActiveChildIndexDefaultName;
            for (int index = 0; index < BlendPoses.Count; ++index)
            {
                if (s.Equals(BlendPoses[index])) return BlendPoseDefaultName + index;
            }

            for (int index = 0; index < BlendTimes.Count; ++index)
            {
                if (s.Equals(BlendTimes[index])) return BlendTimeDefaultName + index;
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (BlendPoses.Exists(s.Equals))
            {
                // Dropping the numeric suffix makes all pose sockets look up one shared
                // description string.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ').First());
            }
            return base.GetSocketDescription(s);
        }

        /// <summary>
        /// Re-derives the pose and time lists from InputSockets by type, renumbers their roles from
        /// 0 in list order, and restores the canonical socket order. The loop indexes BlendTimes
        /// with the pose index, so it needs at least as many time sockets as pose sockets.
        /// </summary>
        public void UpdateInputSockets()
        {
            BlendPoses.Clear();
            BlendPoses.AddRange(InputSockets.OfType<AnimationPoseInputSocket>());

            BlendTimes.Clear();
            BlendTimes.AddRange(InputSockets.OfType<FloatInputSocket>());

            for (int index = 0; index < BlendPoses.Count; ++index)
            {
                BlendPoses[index].FullRole = BlendPoseTag + index;
                BlendTimes[index].FullRole = BlendTimeTag + index;
            }

            InputSockets.Clear();
            InputSockets.Add(ActiveChildIndex);
            InputSockets.AddRange(BlendPoses);
            InputSockets.AddRange(BlendTimes);

            UpdateActiveChildIndexLimits();
        }

        private void UpdateActiveChildIndexLimits()
        {
            ActiveChildIndex.MinDefaultValue = 0;
            // With 2 poses the index is limited to 0..1; with 4 poses, to 0..3.
            ActiveChildIndex.MaxDefaultValue = BlendPoses.Count - 1;
        }

        /// <summary>
        /// Maps a pose to the time at the same position and any other socket, cast as a float
        /// socket, to the pose at its position; a socket not in either list yields index -1 and the
        /// lookup throws.
        /// </summary>
        public Socket GetPairedSocket(Socket socket)
        {
            if (socket is AnimationPoseInputSocket)
            {
                int index = BlendPoses.IndexOf((AnimationPoseInputSocket)socket);
                return BlendTimes[index];
            }

            int timeIndex = BlendTimes.IndexOf((FloatInputSocket)socket);
            return BlendPoses[timeIndex];
        }

        public bool CanRemoveSocket(Socket socket)
        {
            // The active index socket never matches either prefix, so it cannot be removed.
            return socket.FullRole.StartsWith(BlendPoseTag) || socket.FullRole.StartsWith(BlendTimeTag);
        }

        public bool CanRemoveAnySockets()
        {
            return BlendPoses.Count > MinimalBlendSocketNumber;
        }
    }
}
