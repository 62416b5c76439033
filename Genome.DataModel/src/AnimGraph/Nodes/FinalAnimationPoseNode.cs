/*
 * Defines the output node of a pose graph: a single animation pose input whose value is the
 * graph's final pose. Its one socket is built fresh, copied from another node, or rebound by its
 * role tag after loading. The user can neither create nor delete this node.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.AnimGraph.Nodes
{
  [DefaultName("Final Animation Pose")]
  public sealed class FinalAnimationPoseNode : Node
  {
    public AnimationPoseInputSocket Result { get; private set; }
    const string ResultTag = "FinalAnimationPoseNodeResultSocket";
    const string ResultDefaultName = "Result";

    public override string TextDescription =>
        GraphItemsTextDescriptions.FinalAnimationPoseNodeDescription;

    public FinalAnimationPoseNode()
    {
      Result = new AnimationPoseInputSocket(ResultTag) { Id = Guid.NewGuid() };
      InputSockets.Add(Result);

      AssignOwnerToSockets();
    }

    public FinalAnimationPoseNode(FinalAnimationPoseNode finalAnimationPoseNode) : base(finalAnimationPoseNode)
    {
      Result = new AnimationPoseInputSocket(finalAnimationPoseNode.Result);
      InputSockets.Add(Result);

      AssignOwnerToSockets();
    }

    public override GraphItem Clone()
    {
      return new FinalAnimationPoseNode(this);
    }

    public override bool CanBeCreated => false;

    public override bool CanBeDeleted => false;

    public override void Clear()
    {
      base.Clear();
      Result = null;
    }

    public override GraphItem Load(XElement item)
    {
      base.Load(item);

      // After the base load fills the socket lists, the property is rebound by role. First throws
      // if the saved data lacks the socket.
      Result = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == ResultTag);

      return this;
    }

    public override string GetSocketName(Socket s)
    {
      if (s.Equals(Result))
        return ResultDefaultName;
      return base.GetSocketName(s);
    }

    public override string GetSocketDescription(Socket s)
    {
      if (s.Equals(Result))
        return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

      return base.GetSocketDescription(s);
    }
  }
}
