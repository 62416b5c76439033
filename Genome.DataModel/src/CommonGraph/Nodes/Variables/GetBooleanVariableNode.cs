/*
 * Node that exposes a boolean variable through one output socket, which is named after the bound
 * Variable. The constructors create or copy the socket, Load finds it again by its fixed role, and
 * Clear drops the reference.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Variables;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
	[VariableType(typeof(BooleanVariable))]
	public sealed class GetBooleanVariableNode : GetNode
	{
		private const string ResultTag = "GetBooleanVariableNodeResultSocket";

		public BooleanOutputSocket Result { get; private set; }
		
		#region Initializing and Cloning
		
		public GetBooleanVariableNode()
		{
			Result = new BooleanOutputSocket(ResultTag) { Id = Guid.NewGuid() };
			OutputSockets.Add(Result);
			AssignOwnerToSockets();
		}

		public GetBooleanVariableNode(GetBooleanVariableNode getBooleanVariableNode)
			: base(getBooleanVariableNode)
		{
			Result = new BooleanOutputSocket(getBooleanVariableNode.Result);
			OutputSockets.Add(Result);
			AssignOwnerToSockets();
		}
		
		public override GraphItem Clone()
		{
			return new GetBooleanVariableNode(this);
		}

		public override void Clear()
		{
			base.Clear();
			Result = null;
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);
			// First throws InvalidOperationException if no output socket carries the role tag.
			Result = (BooleanOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
		
			return this;
		}
		
		#endregion

		public override string GetSocketName(Socket s)
		{
			if (s.Equals(Result))
			{
				// With no bound variable the name is null; otherwise it is read from the variable
				// on each call, so it follows renames.
				return Variable == null ? null : Variable.Name;
			}
			return base.GetSocketName(s);
		}
	}
}
