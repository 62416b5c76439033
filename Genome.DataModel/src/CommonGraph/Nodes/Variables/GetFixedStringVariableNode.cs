/*
 * Exposes a bound fixed-string variable through one output socket. GetNode manages the variable,
 * its saved id and its property setup. Here the Result socket is created, copied for clones, found
 * again by role after Load and named after the variable.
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
    [VariableType(typeof (FixedStringVariable))]
	public sealed class GetFixedStringVariableNode : GetNode
	{
		private const string ResultTag = "GetFixedStringVariableNodeResultSocket";

		public FixedStringOutputSocket Result { get; private set; }

		public GetFixedStringVariableNode()
		{
			Result = new FixedStringOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// Unlike some sibling nodes, this copy constructor is public, so the node can also be
		/// copied without calling Clone.
		/// </summary>
		public GetFixedStringVariableNode(GetFixedStringVariableNode getFixedStringVariableNode)
			: base(getFixedStringVariableNode)
		{
			Result = new FixedStringOutputSocket(getFixedStringVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetFixedStringVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// First throws when no socket carries ResultTag, and the cast throws if that socket is
			// of another type.
			Result = (FixedStringOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
