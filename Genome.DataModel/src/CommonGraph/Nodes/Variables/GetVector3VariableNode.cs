/*
 * Exposes a bound Vector3 variable through one output socket. GetNode binds the variable and
 * persists it by id. This class handles Result: it is created fresh, copied for clones, found
 * again by role after loading, and named after the variable.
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
    [VariableType(typeof (Vector3Variable))]
	public sealed class GetVector3VariableNode : GetNode
	{
		private const string ResultTag = "GetVector3VariableNodeResultSocket";

		public Vector3OutputSocket Result { get; private set; }

		public GetVector3VariableNode()
		{
			Result = new Vector3OutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// This copy constructor is private, so copies are made only through Clone.
		/// </summary>
		private GetVector3VariableNode(GetVector3VariableNode getVector3VariableNode)
			: base(getVector3VariableNode)
		{
			Result = new Vector3OutputSocket(getVector3VariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetVector3VariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// Throws if no output socket carries ResultTag, and the cast throws on a type
			// mismatch.
			Result = (Vector3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
