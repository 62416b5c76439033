/*
 * Declares a Conversion-category graph node with a BooleanInputSocket input and a
 * StringOutputSocket output, inherited from OneInOneOutNode, adding only a description resource
 * and cloning.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
	[DefaultName("ToString (Boolean)")]
	public sealed class BooleanToStringNode : OneInOneOutNode<BooleanInputSocket, StringOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.BooleanToStringNodeDescription;
			}
		}

		public BooleanToStringNode()
		{
		}

		public BooleanToStringNode(BooleanToStringNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor, so the copy remains a BooleanToStringNode,
		/// and the base constructor copies the inherited state.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new BooleanToStringNode(this);
		}
	}
}
