/*
 * Declares a Conversion-category graph node with an IntegerInputSocket input and a
 * StringOutputSocket output, supplied by OneInOneOutNode, adding only a description resource and
 * cloning.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	[Category("Conversion")]
	[DefaultName("ToString (Integer)")]
	public sealed class IntegerToStringNode : OneInOneOutNode<IntegerInputSocket, StringOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.IntegerToStringNodeDescription;
			}
		}

		public IntegerToStringNode()
		{
		}

		public IntegerToStringNode(IntegerToStringNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor, so the copy stays an IntegerToStringNode, and
		/// base(other) copies the inherited state.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new IntegerToStringNode(this);
		}
	}
}
