/*
 * Declares the Math node labelled "Integer * Integer" for animation, condition-rule, conduit,
 * state and event graphs. It derives from ManyInOneOutNode with integer inputs and an integer
 * output, and it has no fields of its own.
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
    [DefaultName("Integer * Integer")]
    public sealed class IntegerMulNode : ManyInOneOutNode<IntegerInputSocket, IntegerOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.MulNodeDescription;

        public IntegerMulNode()
        {
        }

        public IntegerMulNode(IntegerMulNode other)
            : base(other)
        {
        }

        /// <summary>
        /// All copying is done by the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new IntegerMulNode(this);
        }
    }
}
