/*
 * Exposes a bound float variable through a single output socket. GetNode handles the variable
 * binding and its persistence. This class creates the Result socket or copies it for clones, finds
 * it again by role after Load, and names it after the variable.
 */
using System;
using System.Linq;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Variables;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
    [VariableType(typeof (FloatVariable))]
	public sealed class GetFloatVariableNode : GetNode
	{
		private const string ResultTag = "GetFloatVariableNodeResultSocket";

		public FloatOutputSocket Result { get; private set; }

		public GetFloatVariableNode()
		{
			Result = new FloatOutputSocket(ResultTag) { Id = Guid.NewGuid() };

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		/// <summary>
		/// Builds Result from the source node's socket, then assigns the owner once Result is in
		/// the list.
		/// </summary>
		public GetFloatVariableNode(GetFloatVariableNode getFloatVariableNode)
			: base(getFloatVariableNode)
		{
			Result = new FloatOutputSocket(getFloatVariableNode.Result);

			OutputSockets.Add(Result);

			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetFloatVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();

			Result = null;
		}

		public override GraphItem Load(System.Xml.Linq.XElement item)
		{
			base.Load(item);

			// Throws if no output socket matches ResultTag, since First has no fallback.
			Result = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
