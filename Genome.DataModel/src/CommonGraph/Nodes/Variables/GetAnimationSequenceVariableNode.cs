/*
 * Exposes a bound animation-sequence variable through a single output socket. GetNode handles
 * binding, saving and loading of the variable. This class creates or copies the Result socket,
 * finds it again by role after loading, and names it after the variable.
 */
using System;
using System.Linq;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using Genome.DataModel.Variables;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
    [VariableType(typeof (AnimationSequenceVariable))]
	public sealed class GetAnimationSequenceVariableNode : GetNode
	{
		private const string ResultTag = "GetAnimationSequenceVariableNodeResultSocket";

		public AnimationSequenceOutputSocket Result { get; private set; }

		public GetAnimationSequenceVariableNode()
		{
			Result = new AnimationSequenceOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// This copy constructor is private, so Clone is the only way to duplicate the node; Result
		/// is built from the source node's socket.
		/// </summary>
		private GetAnimationSequenceVariableNode(GetAnimationSequenceVariableNode getAnimationSequenceVariableNode)
			: base(getAnimationSequenceVariableNode)
		{
			Result = new AnimationSequenceOutputSocket(getAnimationSequenceVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetAnimationSequenceVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// First throws if no output socket has this role, so saved data must keep the tag
			// unchanged.
			Result = (AnimationSequenceOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

			return this;
		}

		public override string GetSocketName(Socket s)
		{
			// If it is one of our sockets
			if (s.Equals(Result))
			{
				// Returns null when no variable is bound.
				return Variable?.Name;
			}

			return base.GetSocketName(s);
		}
	}
}
