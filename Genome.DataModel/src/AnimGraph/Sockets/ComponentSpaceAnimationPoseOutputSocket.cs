/*
 * Defines the output end of a component space pose link. It pairs only with the component space
 * pose input and creates links in its node's owning graph with itself as the beginning. Unlike the
 * plain pose output, it keeps the base connection limit.
 */
using Genome.DataModel.ShortNames;
using BelraLor.Graph;
using Genome.DataModel.Attributes;
using Genome.DataModel.AnimGraph.Links;

namespace Genome.DataModel.AnimGraph.Sockets
{
  [CounterpartSocketType(typeof(ComponentSpaceAnimationPoseInputSocket))]
  public sealed class ComponentSpaceAnimationPoseOutputSocket : OutputSocket
  {
    public ComponentSpaceAnimationPoseOutputSocket(string role) : base(role)
    {
    }

    public ComponentSpaceAnimationPoseOutputSocket(ComponentSpaceAnimationPoseOutputSocket animationPoseOutputSocket) : base(animationPoseOutputSocket)
    {
    }

    public override Connection CreateConnection()
    {
      return new ComponentSpaceAnimationPoseLink(Owner.Owner) { Begin = this };
    }

    public override bool CanConnectTo(Socket other)
    {
      return base.CanConnectTo(other) && other is ComponentSpaceAnimationPoseInputSocket;
    }
  }
}
