/*
 * Defines a node that plays one animation sequence and outputs the resulting pose; it can be used
 * in the root animation graph and in state graphs. Its four inputs (sequence, loop flag, play
 * rate, start offset) and one pose output are created with defaults, copied socket by socket, or
 * rebound by role tag after the base load. Loading also upgrades older saves in two ways. A
 * sequence socket of the older type is replaced at the same list position by a converted one, and
 * a missing start offset socket is added with its default. The node's name and description come
 * from the default sequence's name.
 */
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using System;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.AnimGraph.Nodes
{
  [Category("Additional")]
  [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
  public sealed class PlayAnimationNode : Node
  {
    /// <summary>
    /// Load finds each socket by matching FullRole against these role tags, so the tags must match
    /// what was saved.
    /// </summary>
    public const string SequenceTag = nameof(PlayAnimationNode) + "SequenceSocket";
    public const string LoopAnimationTag = nameof(PlayAnimationNode) + "LoopAnimationSocket";
    public const string PlayRateTag = nameof(PlayAnimationNode) + "PlayRateSocket";
    public const string StartOffsetTag = nameof(PlayAnimationNode) + "StartOffsetSocket";
    public const string PoseTag = nameof(PlayAnimationNode) + "PoseSocket";

    public const string SequenceDefaultName = "Sequence";
    public const string LoopAnimationDefaultName = "Loop Animation";
    public const string PlayRateDefaultName = "Play Rate";
    public const string StartOffsetDefaultName = "Start Offset";
    /// <summary>
    /// The pose output is shown without a label.
    /// </summary>
    public const string PoseDefaultName = "";

    public CommonGraph.Sockets.AnimationSequenceInputSocket Sequence { get; private set; }

    public BooleanInputSocket LoopAnimation { get; private set; }

    public FloatInputSocket PlayRate { get; private set; }

    public FloatInputSocket StartOffset { get; private set; }

    /// <summary>
    /// Cокет с позой
    /// </summary>
    public AnimationPoseOutputSocket Pose { get; private set; }

    public override string TextDescription => string.Format(GraphItemsTextDescriptions.PlayAnimationNodeDescription, Sequence.DefaultValue.Name);

    /// <summary>
    /// For a default sequence named Run, this gives "Play Run".
    /// </summary>
    public override string Name => $"Play {Sequence.DefaultValue.Name}";

    /// <summary>
    /// Defaults are looping on, play rate 1 and start offset 0.
    /// </summary>
    public PlayAnimationNode()
    {
      Sequence = new CommonGraph.Sockets.AnimationSequenceInputSocket(SequenceTag) { Id = Guid.NewGuid() };
      InputSockets.Add(Sequence);

      LoopAnimation = new BooleanInputSocket(LoopAnimationTag) { Id = Guid.NewGuid(), DefaultValue = true };
      InputSockets.Add(LoopAnimation);

      PlayRate = new FloatInputSocket(PlayRateTag) { Id = Guid.NewGuid(), DefaultValue = 1f };
      InputSockets.Add(PlayRate);

      StartOffset = new FloatInputSocket(StartOffsetTag) { Id = Guid.NewGuid(), DefaultValue = 0f };
      InputSockets.Add(StartOffset);

      Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
      OutputSockets.Add(Pose);

      AssignOwnerToSockets();
    }

    public PlayAnimationNode(PlayAnimationNode playAnimationNode) : base(playAnimationNode)
    {
      Sequence = new CommonGraph.Sockets.AnimationSequenceInputSocket(playAnimationNode.Sequence);
      InputSockets.Add(Sequence);

      LoopAnimation = new BooleanInputSocket(playAnimationNode.LoopAnimation);
      InputSockets.Add(LoopAnimation);

      PlayRate = new FloatInputSocket(playAnimationNode.PlayRate);
      InputSockets.Add(PlayRate);

      StartOffset = new FloatInputSocket(playAnimationNode.StartOffset);
      InputSockets.Add(StartOffset);

      Pose = new AnimationPoseOutputSocket(playAnimationNode.Pose);
      OutputSockets.Add(Pose);

      AssignOwnerToSockets();
    }

    public override GraphItem Clone()
    {
      return new PlayAnimationNode(this);
    }

    public override void Clear()
    {
      base.Clear();
      Sequence = null;
      LoopAnimation = null;
      PlayRate = null;
      StartOffset = null;
      Pose = null;
    }

    public override GraphItem Load(XElement item)
    {
      base.Load(item);

      // The as cast yields null when a socket with this role exists but is of the older sequence
      // socket type. If no socket has the role at all, First throws instead.
      Sequence = InputSockets.First(s => s.FullRole == SequenceTag) as CommonGraph.Sockets.AnimationSequenceInputSocket;

      if (Sequence == null)
      {
        // если последовательность тег с таким именем не нашла, это означает, что поменялся тип сокета. Пробуем загрузить депрекейтед сокет и на его основе создать новый;
        var depAnimSeqSocket =
          (AnimGraph.Sockets.AnimationSequenceInputSocket)InputSockets.First(s => s.FullRole == SequenceTag);
        Sequence = ConvertDeprecatedSequenceInputSocket(depAnimSeqSocket);
        Sequence.Owner = this;
        // Replacing the socket at the same index keeps the order of the socket list unchanged.
        InputSockets[InputSockets.IndexOf(depAnimSeqSocket)] = Sequence;
      }
      LoopAnimation = (BooleanInputSocket)InputSockets.First(s => s.FullRole == LoopAnimationTag);
      PlayRate = (FloatInputSocket)InputSockets.First(s => s.FullRole == PlayRateTag);
      StartOffset = (FloatInputSocket)InputSockets.FirstOrDefault(s => s.FullRole == StartOffsetTag); // ассет может не содержать данного сокета (если он был сделан до добавления), тогда будет null

      // создаем новый сокет
      if (StartOffset == null)
      {
        // The added socket gets the same defaults as on a newly created node, with this node as
        // its owner.
        StartOffset = new FloatInputSocket(StartOffsetTag) { Id = Guid.NewGuid(), DefaultValue = 0f, Owner = this };
        InputSockets.Add(StartOffset);
      }

      Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);
      return this;
    }

    /// <summary>
    /// Only the default sequence is carried over. The new socket gets a new Id, and the old socket
    /// is cleared, which resets its default to none.
    /// </summary>
    private CommonGraph.Sockets.AnimationSequenceInputSocket ConvertDeprecatedSequenceInputSocket(
      AnimGraph.Sockets.AnimationSequenceInputSocket deprecatedAnimationSequenceInputSocket)
    {
      var newAnimSeqInputSock = new CommonGraph.Sockets.AnimationSequenceInputSocket(SequenceTag);
      newAnimSeqInputSock.Id = Guid.NewGuid();
      newAnimSeqInputSock.DefaultValue = deprecatedAnimationSequenceInputSocket.DefaultValue;
      deprecatedAnimationSequenceInputSocket.Clear();
      return newAnimSeqInputSock;
    }

    /// <summary>
    /// Each property is compared by equality in turn; a socket that matches none of them falls back
    /// to the base name.
    /// </summary>
    public override string GetSocketName(Socket s)
    {
      if (s.Equals(Sequence))
        return SequenceDefaultName;
      if (s.Equals(LoopAnimation))
        return LoopAnimationDefaultName;
      if (s.Equals(PlayRate))
        return PlayRateDefaultName;
      if (s.Equals(StartOffset))
        return StartOffsetDefaultName;
      if (s.Equals(Pose))
        return PoseDefaultName;

      return base.GetSocketName(s);
    }

    /// <summary>
    /// Only the pose output has a resource-based description, keyed by the first word of its role;
    /// all inputs use the base description.
    /// </summary>
    public override string GetSocketDescription(Socket s)
    {
      if (s.Equals(Pose))
        return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

      return base.GetSocketDescription(s);
    }
  }
}
