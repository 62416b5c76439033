/*
 * Declares the Comparison node labelled "Integer == Integer" for animation, condition-rule,
 * conduit, state and event graphs. Two integer inputs from TwoInOneOutNode feed a boolean output,
 * and the node has no fields of its own.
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
    [DefaultName("Integer == Integer")]
    public sealed class IntegerEqNode : TwoInOneOutNode<IntegerInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.IntegerEqNodeDescription;

        public IntegerEqNode()
        {
        }

        public IntegerEqNode(IntegerEqNode other)
            : base(other)
        {
        }

        /// <summary>
        /// All copying is done by the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new IntegerEqNode(this);
        }
    }
}
