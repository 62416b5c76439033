/*
 * Exposes a bound string variable through a single output socket. GetNode manages the variable
 * binding and its saved id. This class creates the Result socket or copies it for clones, finds it
 * again by role after Load, and names it after the variable.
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
    [VariableType(typeof (StringVariable))]
	public sealed class GetStringVariableNode : GetNode
	{
		private const string ResultTag = "GetStringVariableNodeResultSocket";

		public StringOutputSocket Result { get; private set; }

		public GetStringVariableNode()
		{
            Result = new StringOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// This copy constructor is public. It builds Result from the source node's socket and
		/// assigns the owner afterwards.
		/// </summary>
		public GetStringVariableNode(GetStringVariableNode getStringVariableNode)
			: base(getStringVariableNode)
		{
			Result = new StringOutputSocket(getStringVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetStringVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// First throws when no socket matches ResultTag, so that string must stay stable.
			Result = (StringOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
