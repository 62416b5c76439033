/*
 * Declares a node labelled "AnimationSequence == AnimationSequence" with two AnimationSequence
 * inputs and one boolean output. It inherits its sockets and their handling from TwoInOneOutNode
 * and adds only its description text and a Clone.
 */
using System;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.Animation
{
    [GraphItemUsage(GraphTypes.EventGraph|GraphTypes.Conduit|GraphTypes.AnimationGraph|GraphTypes.State|GraphTypes.ConditionRule)]
    [Category("Comparison")]
    [DefaultName("AnimationSequence == AnimationSequence")]
    public sealed class AnimationSequenceEqNode : TwoInOneOutNode<AnimationSequenceInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.AnimationSequenceEqNodeDescription; }
        }

        public AnimationSequenceEqNode()
        {
            
        }

        public AnimationSequenceEqNode(AnimationSequenceEqNode other)
            : base(other)
        {

        }

        public override GraphItem Clone()
        {
            // The copy constructor keeps the clone as an AnimationSequenceEqNode and not as the
            // generic base type.
            return new AnimationSequenceEqNode(this);
        }
    }
}
