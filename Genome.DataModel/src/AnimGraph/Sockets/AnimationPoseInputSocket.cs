/*
 * Defines the input end of an animation pose link. On top of the base rules, it accepts only pose
 * output sockets. It creates a link in its node's owning graph with itself as the end.
 */
using Genome.DataModel.ShortNames;
using BelraLor.Graph;
using Genome.DataModel.Attributes;
using Genome.DataModel.AnimGraph.Links;

namespace Genome.DataModel.AnimGraph.Sockets
{
  [CounterpartSocketType(typeof(AnimationPoseOutputSocket))]
  public sealed class AnimationPoseInputSocket : InputSocket
  {
    public AnimationPoseInputSocket(string role) : base(role)
    {
    }

    public AnimationPoseInputSocket(AnimationPoseInputSocket animationPoseInputSocket) : base(animationPoseInputSocket)
    {
    }

    public override Connection CreateConnection()
    {
      return new AnimationPoseLink(Owner.Owner) { End = this };
    }

    public override bool CanConnectTo(Socket other)
    {
      return base.CanConnectTo(other) && other is AnimationPoseOutputSocket;
    }
  }
}
