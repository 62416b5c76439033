/*
 * Defines a graph node with an execution input and output plus three data sockets: an animation
 * sequence and a text key in, and an integer result out. Each data socket is found again by its
 * fixed role tag, so the constructors, Load, GetSocketName and GetSocketDescription all depend on
 * those tags staying the same. The constructors build or copy the sockets and then assign
 * ownership; Load rebinds the properties to the sockets restored by the base class.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using BelraLor.Graph;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("GetAnimSequenceTextKeyCount")]
    [Category("Flow Control")]
    public sealed class GetAnimSequenceTextKeyCountNode : ExecNode
    {
        #region Стандартные значения

        /// <summary>
        /// These role tags are stored in each socket's FullRole, and Load matches them exactly, so
        /// renaming one breaks Load for data saved with the old tag.
        /// </summary>
        private const string AnimSequenceTag = "GetAnimSequenceTextKeyCountNodeAnimationSequenceSocket";
        private const string TextKeyTag = "GetAnimSequenceTextKeyCountNodeTextKeySocket";
        private const string ResultTag = "GetAnimSequenceTextKeyCountNodeResultSocket";

        /// <summary>
        /// Display names returned by GetSocketName.
        /// </summary>
        private const string AnimSequenceDefaultName = "Animation Sequence";
        private const string TextKeyDefaultName = "TextKey";
        private const string ResultDefaultName = "Result";

        #endregion

        #region Сокеты

        public AnimationSequenceInputSocket AnimSequence { get; private set; }

        public FixedStringInputSocket TextKey { get; private set; }

        public IntegerOutputSocket Result { get; private set; }

        #endregion

        /// <summary>
        /// Описание ноды в формате текста
        /// </summary>
        public override string TextDescription => GraphItemsTextDescriptions.GetAnimSequenceTextKeyCountNodeDescription;

        #region Конструкторы

        /// <summary>
        /// Each new socket gets a fresh Guid, and ownership is assigned only after all three
        /// sockets are in the socket lists.
        /// </summary>
        public GetAnimSequenceTextKeyCountNode() : base("ExecInputSocket", "ExecOutputSocket")
        {
            AnimSequence = new AnimationSequenceInputSocket(AnimSequenceTag) { Id = Guid.NewGuid() };
            InputSockets.Add(AnimSequence);

            TextKey = new FixedStringInputSocket(TextKeyTag) { Id = Guid.NewGuid() };
            InputSockets.Add(TextKey);

            Result = new IntegerOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        /// <summary>
        /// Creates new socket objects from the source node's sockets instead of reusing them, then
        /// assigns ownership to this node.
        /// </summary>
        public GetAnimSequenceTextKeyCountNode(GetAnimSequenceTextKeyCountNode branchNode) : base(branchNode)
        {
            AnimSequence = new AnimationSequenceInputSocket(branchNode.AnimSequence);
            InputSockets.Add(AnimSequence);

            TextKey = new FixedStringInputSocket(branchNode.TextKey);
            InputSockets.Add(TextKey);

            Result = new IntegerOutputSocket(branchNode.Result);
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        #endregion

        #region Копирование нод

        public override GraphItem Clone()
        {
            return new GetAnimSequenceTextKeyCountNode(this);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Drops the socket references after the base clears its state; the properties stay null
        /// until a constructor or Load sets them again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            AnimSequence = null;
            TextKey = null;
            Result = null;
        }

        /// <summary>
        /// After base.Load fills the socket lists, each property is bound by exact FullRole. First
        /// throws InvalidOperationException if a tag is missing, and the cast throws if the socket
        /// found has another type.
        /// </summary>
        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            AnimSequence = (AnimationSequenceInputSocket)InputSockets.First(s => s.FullRole == AnimSequenceTag);
            TextKey = (FixedStringInputSocket)InputSockets.First(s => s.FullRole == TextKeyTag);
            Result = (IntegerOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
            return this;
        }

        /// <summary>
        /// Known sockets get fixed display names, and any other socket, such as the execution pair,
        /// falls back to the base. s must not be null, because Equals is called on it.
        /// </summary>
        public override string GetSocketName(Socket s)
        {
            if (s.Equals(AnimSequence))
            {
                return AnimSequenceDefaultName;
            }
            if (s.Equals(TextKey))
            {
                return TextKeyDefaultName;
            }
            if (s.Equals(Result))
            {
                return ResultDefaultName;
            }
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(AnimSequence) || s.Equals(TextKey) || s.Equals(Result))
            {
                // The resource key is the part of FullRole before the first space, or the whole
                // role when it has no space. The result is null when ResourceManager is null or
                // the key is not found.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }

        #endregion
    }
}
