/*
 * Output end of an animation-sequence connection. It starts an AnimationSequenceLink in its
 * owner's owner and accepts only an AnimationSequenceInputSocket as the other end.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(AnimationSequenceInputSocket))]
	public sealed class AnimationSequenceOutputSocket : OutputSocket
    {
		public AnimationSequenceOutputSocket(string role) 
			: base(role)
		{
		}

		public AnimationSequenceOutputSocket(AnimationSequenceOutputSocket animationSequenceOutputSocket)
			: base(animationSequenceOutputSocket)
        {
		}

		public override Connection CreateConnection()
		{
			// Only Begin is set on the new link; the other end is left unset here.
			return new AnimationSequenceLink(Owner.Owner)
			{
				Begin = this
			};
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && other is AnimationSequenceInputSocket;
		}
	}
}
