/*
 * Exposes a bound Rotator3 variable through one output socket. GetNode handles binding and
 * persistence of the variable. This class creates Result or copies it for clones, finds it again
 * by role after Load, and returns the variable's name as the socket name.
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
    [VariableType(typeof (Rotator3Variable))]
	public sealed class GetRotator3VariableNode : GetNode
	{
		private const string ResultTag = "GetRotator3VariableNodeResultSocket";

		public Rotator3OutputSocket Result { get; private set; }

		public GetRotator3VariableNode()
		{
			Result = new Rotator3OutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// This copy constructor is private, so Clone is the only copying path; Result is rebuilt
		/// from the source node's socket.
		/// </summary>
		private GetRotator3VariableNode(GetRotator3VariableNode getRotatorVariableNode)
			: base(getRotatorVariableNode)
		{
			Result = new Rotator3OutputSocket(getRotatorVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetRotator3VariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// First throws if no output socket has this role, and the cast throws on a type
			// mismatch.
			Result = (Rotator3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
