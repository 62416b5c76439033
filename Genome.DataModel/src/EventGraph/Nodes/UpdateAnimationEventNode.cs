/*
 * Event node that adds one float output, Duration, after the exec output from EventNode, and
 * reports CanBeCreated as false. Its blueprint component name is the node name alone. A new node
 * creates Duration with a fresh Guid, Clone copies it through the copy constructor, and Load finds
 * it again by role after base.Load has rebuilt the socket lists.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("Update Event")]
    [Category("Events")]
    public sealed class UpdateAnimationEventNode : EventNode
    {
        public FloatOutputSocket Duration { get; private set; }

        /// <summary>
        /// Load matches this role exactly; it contains no space, so it is also the description
        /// resource key.
        /// </summary>
        private const string DurationTag = "UpdateAnimationEventNodeDurationSocket";
        private const string DurationDefaultName = "Duration";

        public override string BlueprintComponentName => Name;
        public override bool CanBeCreated => false;

        public UpdateAnimationEventNode()
            : base()
        {
            Duration = new FloatOutputSocket(DurationTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(Duration);

            AssignOwnerToSockets();
        }

        public UpdateAnimationEventNode(UpdateAnimationEventNode updateAnimationEventNode)
            : base(updateAnimationEventNode)
        {
            // The base copy constructor has already added the exec output, so Duration comes after
            // it in OutputSockets, as in the default constructor.
            Duration = new FloatOutputSocket(updateAnimationEventNode.Duration);
            OutputSockets.Add(Duration);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new UpdateAnimationEventNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            // With Duration null, no socket equals it, so naming and description requests go to
            // EventNode.
            Duration = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // First throws InvalidOperationException if the saved node has no Duration socket.
            Duration = (FloatOutputSocket) OutputSockets.First(s => s.FullRole == DurationTag);
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // Any other socket goes to EventNode, which gives the exec output an empty label.
            if (s.Equals(Duration))
                return DurationDefaultName;

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(Duration))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }
    }
}
