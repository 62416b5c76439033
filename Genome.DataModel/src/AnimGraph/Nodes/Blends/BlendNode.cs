/*
 * Defines a two-input pose blend node with pose inputs A and B, a float Alpha input defaulting to
 * 0, and one pose output. The constructors fill private socket properties with new or copied
 * sockets, and Load rebinds them after base loading by matching each socket's FullRole against the
 * role strings. The node saves no attributes of its own. Its socket descriptions come from fixed
 * resource properties rather than from lookups by role.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [DefaultName("Blend")]
    [Category("Blends")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class BlendNode : Node
    {
        // ReSharper disable InconsistentNaming
        private const string ATag = "BlendNodeASocket";
            /// <summary>
            /// Private, so code outside the class reaches these sockets only through the
            /// InputSockets and OutputSockets lists.
            /// </summary>
            private AnimationPoseInputSocket A { get; set; }

            private const string BTag = "BlendNodeBSocket";
            private AnimationPoseInputSocket B { get; set; }

            private const string AlphaTag = "BlendNodeAlphaSocket";
            private FloatInputSocket Alpha { get; set; }

            private const string PoseTag = "BlendNodePoseSocket";
            private AnimationPoseOutputSocket Pose { get; set; }
        // ReSharper restore InconsistentNaming

        private const string ADefaultName = "A";
        private const string BDefaultName = "B";
        private const string AlphaDefaultName = "Alpha";
        private const string PoseDefaultName = "";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BlendNodeDescription; }
        }

        public BlendNode()
        {
            A = new AnimationPoseInputSocket(ATag) { Id = Guid.NewGuid() };
            InputSockets.Add(A);
            B = new AnimationPoseInputSocket(BTag) { Id = Guid.NewGuid() };
            InputSockets.Add(B);
            Alpha = new FloatInputSocket(AlphaTag) { Id = Guid.NewGuid(), DefaultValue = 0 };
            InputSockets.Add(Alpha);
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        /// <summary>
        /// Rebuilds each socket from the source's socket in the default constructor's order. Being
        /// in the same class, it can read the other node's private socket properties.
        /// </summary>
        public BlendNode(BlendNode other)
            : base(other)
        {
            A = new AnimationPoseInputSocket(other.A);
            InputSockets.Add(A);
            B = new AnimationPoseInputSocket(other.B);
            InputSockets.Add(B);
            Alpha = new FloatInputSocket(other.Alpha);
            InputSockets.Add(Alpha);
            Pose = new AnimationPoseOutputSocket(other.Pose);
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new BlendNode(this);
        }

        /// <summary>
        /// Drops the socket references after the base clear; Load assigns them again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            A = null;
            B = null;
            Alpha = null;
            Pose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws InvalidOperationException when no socket has the role, and a socket of
            // another type fails the cast.
            A = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == ATag);
            B = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == BTag);

            Alpha = (FloatInputSocket)InputSockets.First(s => s.FullRole == AlphaTag);

            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            return this;
        }

        public override String GetSocketName(Socket s)
        {
            if (s.Equals(A))
            {
                return ADefaultName;
            }
            if (s.Equals(B))
            {
                return BDefaultName;
            }
            if (s.Equals(Alpha))
            {
                return AlphaDefaultName;
            }
            // Pose is checked last; any socket that isn't one of these four gets the base name.
            return s.Equals(Pose)
                ? PoseDefaultName
                : base.GetSocketName(s);
        }

        /// <summary>
        /// Each socket maps to its own fixed resource property, so the text doesn't depend on the
        /// socket's FullRole.
        /// </summary>
        public override String GetSocketDescription(Socket s)
        {
            if (s.Equals(A))
            {
                return SocketsTextDescriptions.BlendNodeASocket;
            }
            if (s.Equals(B))
            {
                return SocketsTextDescriptions.BlendNodeBSocket;
            }
            if (s.Equals(Alpha))
            {
                return SocketsTextDescriptions.BlendNodeAlphaSocket;
            }
            return s.Equals(Pose)
                ? SocketsTextDescriptions.BlendNodePoseSocket
                : base.GetSocketDescription(s);
        }
    }
}
