/*
 * Declares a node labelled "ShortNameReference != ShortNameReference" with two ShortNameReference
 * inputs and a boolean output. The sockets and their handling come from TwoInOneOutNode; this
 * class supplies only its description and a Clone.
 */
using System;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.Animation
{
    [GraphItemUsage(GraphTypes.EventGraph | GraphTypes.Conduit | GraphTypes.AnimationGraph | GraphTypes.State | GraphTypes.ConditionRule)]
    [Category("Comparison")]
    [DefaultName("ShortNameReference != ShortNameReference")]
    public sealed class ShortNameReferenceNeNode : TwoInOneOutNode<ShortNameReferenceInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.ShortNameReferenceNeNodeDescription; }
        }


        public ShortNameReferenceNeNode()
        {

        }

        public ShortNameReferenceNeNode(ShortNameReferenceNeNode other)
            : base(other)
        {

        }

        public override GraphItem Clone()
        {
            // The copy constructor keeps the clone as a ShortNameReferenceNeNode while the base
            // class copies the sockets.
            return new ShortNameReferenceNeNode(this);
        }
    }
}
