/*
 * Declares a Comparison-category node with two StringInputSocket inputs and a BooleanOutputSocket
 * output from TwoInOneOutNode. It has no GraphItemUsage attribute of its own.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
    [Category("Comparison")]
	[DefaultName("String != String")]
	public sealed class StringNeNode : TwoInOneOutNode<StringInputSocket, BooleanOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.StringNeNodeDescription;
			}
		}

		public StringNeNode()
		{
		}

		public StringNeNode(StringNeNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning uses the copy constructor so the copy remains a StringNeNode, and the base
		/// copies the inherited state.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new StringNeNode(this);
		}
	}
}
