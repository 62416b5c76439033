/*
 * Node that exposes a short-name reference variable through one output socket, which is named
 * after the bound Variable. The constructors create or copy the socket, Load finds it again by its
 * fixed role, and Clear drops the reference.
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
	[VariableType(typeof(ShortNameReferenceVariable))]
	public sealed class GetShortNameReferenceVariableNode : GetNode
	{
		private const string ResultTag = "GetShortNameReferenceVariableNodeResultSocket";

		public ShortNameReferenceOutputSocket Result { get; private set; }

		#region Initializing and Cloning

		public GetShortNameReferenceVariableNode()
		{
			Result = new ShortNameReferenceOutputSocket(ResultTag) {Id = Guid.NewGuid()};
			OutputSockets.Add(Result);
			AssignOwnerToSockets();
		}

		/// <summary>
		/// The copy constructor is private, so copies are made only through Clone.
		/// </summary>
		private GetShortNameReferenceVariableNode(GetShortNameReferenceVariableNode getShortNameReferenceVariableNode)
			: base(getShortNameReferenceVariableNode)
		{
			Result = new ShortNameReferenceOutputSocket(getShortNameReferenceVariableNode.Result);
			OutputSockets.Add(Result);
			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new GetShortNameReferenceVariableNode(this);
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
			Result = (ShortNameReferenceOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
