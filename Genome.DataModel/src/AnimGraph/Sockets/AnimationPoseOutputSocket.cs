/*
 * Defines the output end of an animation pose link. On top of the base rules, it connects only to
 * pose input sockets. It creates links in its node's owning graph with itself as the beginning,
 * and its connection limit of 1 lets a pose output feed at most one input.
 */
using Genome.DataModel.ShortNames;
using BelraLor.Graph;
using Genome.DataModel.Attributes;
using Genome.DataModel.AnimGraph.Links;

namespace Genome.DataModel.AnimGraph.Sockets
{
  [CounterpartSocketType(typeof(AnimationPoseInputSocket))]
  public sealed class AnimationPoseOutputSocket : OutputSocket
  {
    /// <inheritdoc cref="OutputSocket.MaxConnections"/>
    public override int MaxConnections => 1;

    public AnimationPoseOutputSocket(string role) : base(role)
    {
    }

    public AnimationPoseOutputSocket(AnimationPoseOutputSocket animationPoseOutputSocket) : base(animationPoseOutputSocket)
    {
    }

    public override Connection CreateConnection()
    {
      return new AnimationPoseLink(Owner.Owner) { Begin = this };
    }

    public override bool CanConnectTo(Socket other)
    {
      return base.CanConnectTo(other) && other is AnimationPoseInputSocket;
    }
  }
}
