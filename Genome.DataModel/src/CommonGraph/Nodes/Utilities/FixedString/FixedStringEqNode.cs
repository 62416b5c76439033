/*
 * Declares a graph node type in the Comparison category with two FixedStringInputSocket inputs and
 * one BooleanOutputSocket output, both supplied by TwoInOneOutNode; this class adds only its
 * description text and cloning.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.FixedString
{
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	[Category("Comparison")]
	[DefaultName("FixedString == FixedString")]
	public sealed class FixedStringEqNode : TwoInOneOutNode<FixedStringInputSocket, BooleanOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.FixedStringEqNodeDescription;
			}
		}

		public FixedStringEqNode()
		{
		}

		public FixedStringEqNode(FixedStringEqNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor, so the result keeps this concrete type and
		/// all state copying is left to the base constructor.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new FixedStringEqNode(this);
		}
	}
}
