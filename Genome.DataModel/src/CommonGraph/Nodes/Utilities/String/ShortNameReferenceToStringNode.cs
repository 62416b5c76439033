/*
 * Declares a Conversion-category graph node with a ShortNameReferenceInputSocket input and a
 * StringOutputSocket output taken from OneInOneOutNode; only the description resource and cloning
 * are defined here.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	[Category("Conversion")]
	[DefaultName("ToString (ShortNameReference)")]
	public sealed class ShortNameReferenceToStringNode : OneInOneOutNode<ShortNameReferenceInputSocket, StringOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.ShortNameReferenceToStringNodeDescription;
			}
		}

		public ShortNameReferenceToStringNode()
		{
		}

		public ShortNameReferenceToStringNode(ShortNameReferenceToStringNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor so the result keeps this concrete type; socket
		/// and state copying is done entirely by the OneInOneOutNode copy constructor.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new ShortNameReferenceToStringNode(this);
		}
	}
}
