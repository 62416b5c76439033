/*
 * Declares a node labelled "AnimationSequence != AnimationSequence" with two AnimationSequence
 * inputs and a boolean output. It inherits its sockets and their handling from TwoInOneOutNode, so
 * the class supplies only its description and a Clone.
 */
using System;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.Animation
{
    [GraphItemUsage(GraphTypes.EventGraph | GraphTypes.Conduit | GraphTypes.AnimationGraph | GraphTypes.State | GraphTypes.ConditionRule)]
    [Category("Comparison")]
    [DefaultName("AnimationSequence != AnimationSequence")]
    public sealed class AnimationSequenceNeNode : TwoInOneOutNode<AnimationSequenceInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.AnimationSequenceNeNodeDescription; }
        }

        public AnimationSequenceNeNode()
        {
            
        }

        public AnimationSequenceNeNode(AnimationSequenceNeNode other)
            : base(other)
        {

        }

        public override GraphItem Clone()
        {
            // Cloning through the copy constructor keeps the concrete type and lets the base class
            // copy its sockets.
            return new AnimationSequenceNeNode(this);
        }
    }
}
