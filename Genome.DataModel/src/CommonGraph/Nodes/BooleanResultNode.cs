/*
 * Models a node with one boolean input socket and no output socket, labelled "Can Enter
 * Transition", which reports that it can be neither created nor deleted. The constructors build or
 * copy the socket, Load finds it again by its fixed role tag, and Clear drops the reference.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public class BooleanResultNode : Node
	{
		private const string ResultTag = "BooleanResultNodeResultSocket";
		private const string ResultDefaultName = "Can Enter Transition";

		public BooleanInputSocket Result { get; private set; }

		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.BooleanResultNodeDescription;
			}
		}

		public BooleanResultNode()
		{
			Result = new BooleanInputSocket(ResultTag) {Id = Guid.NewGuid()};
			InputSockets.Add(Result);
			AssignOwnerToSockets();
		}

		public BooleanResultNode(BooleanResultNode booleanResultNode)
			: base(booleanResultNode)
		{
			Result = new BooleanInputSocket(booleanResultNode.Result);
			InputSockets.Add(Result);
			AssignOwnerToSockets();
		}

		public override GraphItem Clone()
		{
			return new BooleanResultNode(this);
		}

		public override bool CanBeCreated
		{
			get { return false; }
		}

		public override bool CanBeDeleted
		{
			get { return false; }
		}
		public override void Clear()
		{
			base.Clear();
			Result = null;
		}

		public override GraphItem Load(XElement item)
		{
			base.Load(item);
			// Runs after the base has loaded the sockets, then picks the socket by its exact role
			// tag; First throws InvalidOperationException if no input socket carries that role.
			Result = (BooleanInputSocket)InputSockets.First(s => s.FullRole == ResultTag);
			return this;
		}

		public override string GetSocketName(Socket s)
		{
			if (s.Equals(Result))
			{
				return ResultDefaultName;
			}

			return base.GetSocketName(s);
		}
	}
}
