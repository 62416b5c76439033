/*
 * Declares the Comparison node labelled "Integer >= Integer" for animation, condition-rule,
 * conduit, state and event graphs. Its two integer inputs and its boolean output come from
 * TwoInOneOutNode, and it adds no fields.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Integer
{
    [GraphItemUsage(GraphTypes.AnimationGraph
                  | GraphTypes.ConditionRule
                  | GraphTypes.Conduit
                  | GraphTypes.State
                  | GraphTypes.EventGraph)]
    [Category("Comparison")]
    [DefaultName("Integer >= Integer")]
    public sealed class IntegerGeNode : TwoInOneOutNode<IntegerInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.GeNodeDescription;

        public IntegerGeNode()
        {
        }

        public IntegerGeNode(IntegerGeNode other)
            : base(other)
        {
        }

        /// <summary>
        /// All copying is done by the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new IntegerGeNode(this);
        }
    }
}
