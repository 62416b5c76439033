/*
 * Defines the input end of a component space pose link. On top of the base rules, it pairs only
 * with the component space pose output. It creates a link in its node's owning graph with itself
 * as the end.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.AnimGraph.Links;
using Genome.DataModel.ShortNames;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Sockets
{
  [CounterpartSocketType(typeof(ComponentSpaceAnimationPoseOutputSocket))]
  public sealed class ComponentSpaceAnimationPoseInputSocket : InputSocket
  {
    public ComponentSpaceAnimationPoseInputSocket(string role) : base(role)
    {
    }

    public ComponentSpaceAnimationPoseInputSocket(ComponentSpaceAnimationPoseInputSocket socket) : base(socket)
    {
    }

    public override Connection CreateConnection()
    {
      return new ComponentSpaceAnimationPoseLink(Owner.Owner) { End = this };
    }

    public override bool CanConnectTo(Socket other)
    {
      return base.CanConnectTo(other) && other is ComponentSpaceAnimationPoseOutputSocket;
    }
  }
}
