/*
 * Declares a node labelled "ShortNameReference == ShortNameReference" that has two
 * ShortNameReference inputs and one boolean output. It inherits its sockets from TwoInOneOutNode
 * and adds a description text and a Clone that keeps its concrete type.
 */
using System;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;

namespace Genome.DataModel.CommonGraph.Nodes.Utilities.Animation
{
    [GraphItemUsage(GraphTypes.EventGraph | GraphTypes.Conduit | GraphTypes.AnimationGraph | GraphTypes.State | GraphTypes.ConditionRule)]
    [Category("Comparison")]
    [DefaultName("ShortNameReference == ShortNameReference")]
    public sealed class ShortNameReferenceEqNode : TwoInOneOutNode<ShortNameReferenceInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.ShortNameReferenceEqNodeDescription; }
        }


        /// <summary>
        /// The body is empty because the base constructor sets up the sockets.
        /// </summary>
        public ShortNameReferenceEqNode()
        {

        }

        public ShortNameReferenceEqNode(ShortNameReferenceEqNode other)
            : base(other)
        {

        }

        public override GraphItem Clone()
        {
            // Returns a new instance built by the copy constructor, which leaves copying the
            // sockets to the base.
            return new ShortNameReferenceEqNode(this);
        }
    }
}
