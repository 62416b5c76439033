/*
 * Declares a Conversion-category graph node with one AnimationSequenceInputSocket input and one
 * StringOutputSocket output, with the socket handling inherited from OneInOneOutNode; the class
 * itself supplies only the description resource and cloning.
 */
using System;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.String
{
	[GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
	[Category("Conversion")]
	[DefaultName("ToString (AnimationSequence)")]
	public sealed class AnimationSequenceToStringNode : OneInOneOutNode<AnimationSequenceInputSocket, StringOutputSocket>
	{
		public override string TextDescription
		{
			get
			{
				return GraphItemsTextDescriptions.AnimationSequenceToStringNodeDescription;
			}
		}

		public AnimationSequenceToStringNode()
		{
		}

		public AnimationSequenceToStringNode(AnimationSequenceToStringNode other)
			: base(other)
		{
		}

		/// <summary>
		/// Cloning goes through the copy constructor so the clone keeps this concrete type; all
		/// copying of sockets and state is left to OneInOneOutNode's copy constructor.
		/// </summary>
		public override BelraLor.Graph.GraphItem Clone()
		{
			return new AnimationSequenceToStringNode(this);
		}
	}
}
