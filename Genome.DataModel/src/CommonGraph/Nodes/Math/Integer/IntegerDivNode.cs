/*
 * Declares the Math node labelled "Integer / Integer" for animation, condition-rule, conduit,
 * state and event graphs. TwoInOneOutNode provides its two integer inputs and its integer output,
 * and the class adds no fields.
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
    [Category("Math")]
    [DefaultName("Integer / Integer")]
    public sealed class IntegerDivNode : TwoInOneOutNode<IntegerInputSocket, IntegerOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.DivNodeDescription;

        public IntegerDivNode()
        {
        }

        public IntegerDivNode(IntegerDivNode other)
            : base(other)
        {
        }

        /// <summary>
        /// Copying happens only in the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new IntegerDivNode(this);
        }
    }
}
