/*
 * Exposes a bound integer variable through one output socket. GetNode stores the variable, writes
 * its id on save and resolves it on load. This class manages the Result socket: it is created with
 * a new Id, copied for clones, found again by role after loading and named after the variable.
 */
using System;
using System.Linq;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Variables;

using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
    [VariableType(typeof (IntegerVariable))]
	public sealed class GetIntegerVariableNode : GetNode
	{
		private const string ResultTag = "GetIntegerVariableNodeResultSocket";

		public IntegerOutputSocket Result { get; private set; }

		public GetIntegerVariableNode()
		{
			Result = new IntegerOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// This copy constructor is private, so copies come only through Clone.
		/// </summary>
		private GetIntegerVariableNode(GetIntegerVariableNode getIntegerVariableNode)
			: base(getIntegerVariableNode)
		{
			Result = new IntegerOutputSocket(getIntegerVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetIntegerVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// First throws when no socket carries ResultTag, so that role string must match the
			// saved data.
			Result = (IntegerOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
