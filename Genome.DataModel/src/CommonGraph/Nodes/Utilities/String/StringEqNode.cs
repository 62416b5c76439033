/*
 * Declares a Comparison-category node with two StringInputSocket inputs and one
 * BooleanOutputSocket output from TwoInOneOutNode. It carries no GraphItemUsage attribute of its
 * own.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
    [Category("Comparison")]
	[DefaultName("String == String")]
	public sealed class StringEqNode : TwoInOneOutNode<StringInputSocket, BooleanOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.StringEqNodeDescription;
			}
		}

		public StringEqNode()
		{
		}

		public StringEqNode(StringEqNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor so the copy stays a StringEqNode, with
		/// inherited state copied by the base.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new StringEqNode(this);
		}
	}
}
