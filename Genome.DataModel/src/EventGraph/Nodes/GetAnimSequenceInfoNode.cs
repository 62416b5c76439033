/*
 * Describes a flow-control node that takes an animation sequence and exposes four values about it:
 * looping and immediate flags, duration and initial offset. ExecNode supplies the exec input and
 * output from the two roles passed to its constructor, and this class adds one input and four
 * outputs, each with its own role. The default constructor creates sockets with new ids, and the
 * copy constructor copies them from another node for Clone. Load re-binds the properties to the
 * sockets that base.Load read from XML. Names and descriptions are chosen by comparing a socket
 * with these properties.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("GetAnimSequenceInfo")]
    [Category("Flow Control")]
    public sealed class GetAnimSequenceInfoNode : ExecNode
    {
        public AnimationSequenceInputSocket AnimationSequence { get; private set; }
        public BooleanOutputSocket IsLooping { get; private set; }
        public BooleanOutputSocket IsImmediate { get; private set; }
        public FloatOutputSocket Duration { get; private set; }
        public FloatOutputSocket InitialOffset { get; private set; }

        /// <summary>
        /// Roles identify each socket in saved data and Load needs exactly these strings; none
        /// contains a space, so each whole role is also the description resource key.
        /// </summary>
        private const string AnimationSequenceTag = "GetAnimSequenceInfoNodeAnimationSequenceSocket";
        private const string IsLoopingTag = "GetAnimSequenceInfoNodeIsLoopingSocket";
        private const string IsImmediateTag = "GetAnimSequenceInfoNodeIsImmediateSocket";
        private const string DurationTag = "GetAnimSequenceInfoNodeDurationSocket";
        private const string InitialOffsetTag = "GetAnimSequenceInfoNodeInitialOffsetSocket";

        /// <summary>
        /// Display labels returned by GetSocketName; nothing looks sockets up by them.
        /// </summary>
        private const string AnimationSequenceDefaultName = "Animation Sequence";
        private const string IsLoopingDefaultName = "Is Looping";
        private const string IsImmediateDefaultName = "Is Immediate";
        private const string DurationDefaultName = "Duration";
        private const string InitialOffsetDefaultName = "Initial Offset";

        public override string TextDescription => GraphItemsTextDescriptions.GetAnimSequenceInfoNodeDescription;

        public GetAnimSequenceInfoNode()
            : base("ExecInputSocket", "ExecOutputSocket")
        {

            // Every socket gets a fresh Guid, so two default-constructed nodes do not share socket
            // ids.
            AnimationSequence = new AnimationSequenceInputSocket(AnimationSequenceTag)
            {
                Id = Guid.NewGuid()
            };
            InputSockets.Add(AnimationSequence);

            IsLooping = new BooleanOutputSocket(IsLoopingTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(IsLooping);

            IsImmediate = new BooleanOutputSocket(IsImmediateTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(IsImmediate);

            Duration = new FloatOutputSocket(DurationTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(Duration);

            InitialOffset = new FloatOutputSocket(InitialOffsetTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(InitialOffset);

            // Called only after all five sockets are in the lists, so owner assignment sees each
            // of them.
            AssignOwnerToSockets();
        }

        /// <summary>
        /// Copy constructor used by Clone; each socket is copied from the matching socket of
        /// branchNode and added in the same order as in the default constructor.
        /// </summary>
        public GetAnimSequenceInfoNode(GetAnimSequenceInfoNode branchNode)
            : base(branchNode)
        {
            AnimationSequence = new AnimationSequenceInputSocket(branchNode.AnimationSequence);
            InputSockets.Add(AnimationSequence);

            IsLooping = new BooleanOutputSocket(branchNode.IsLooping);
            OutputSockets.Add(IsLooping);

            IsImmediate = new BooleanOutputSocket(branchNode.IsImmediate);
            OutputSockets.Add(IsImmediate);

            Duration = new FloatOutputSocket(branchNode.Duration);
            OutputSockets.Add(Duration);

            InitialOffset = new FloatOutputSocket(branchNode.InitialOffset);
            OutputSockets.Add(InitialOffset);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new GetAnimSequenceInfoNode(this);
        }

        /// <summary>
        /// After the properties are nulled, no socket equals them, so GetSocketName and
        /// GetSocketDescription fall through to the base class.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            AnimationSequence = null;
            IsLooping = null;
            IsImmediate = null;
            Duration = null;
            InitialOffset = null;
        }

        public override GraphItem Load(XElement item)
        {
            // Each First throws InvalidOperationException when its role is absent, so a saved node
            // lacking any of the five sockets fails to load.
            base.Load(item);
            AnimationSequence = (AnimationSequenceInputSocket)InputSockets.First(s => s.FullRole == AnimationSequenceTag);
            IsLooping = (BooleanOutputSocket)OutputSockets.First(s => s.FullRole == IsLoopingTag);
            IsImmediate = (BooleanOutputSocket)OutputSockets.First(s => s.FullRole == IsImmediateTag);
            Duration = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == DurationTag);
            InitialOffset = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == InitialOffsetTag);
            return this;
        }

        /// <summary>
        /// Checks run in order and the first match wins; any other socket, such as the exec
        /// sockets, goes to the base class.
        /// </summary>
        public override string GetSocketName(Socket s)
        {
            if (s.Equals(AnimationSequence))
                return AnimationSequenceDefaultName;

            if (s.Equals(IsLooping))
                return IsLoopingDefaultName;

            if (s.Equals(IsImmediate))
                return IsImmediateDefaultName;

            if (s.Equals(Duration))
                return DurationDefaultName;

            if (s.Equals(InitialOffset))
                return InitialOffsetDefaultName;

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // The lookup key is the socket's whole role; for example, Duration looks up
            // GetAnimSequenceInfoNodeDurationSocket.
            if (s.Equals(AnimationSequence) || s.Equals(IsLooping) || s.Equals(IsImmediate) || s.Equals(Duration) || s.Equals(InitialOffset))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }
    }
}
