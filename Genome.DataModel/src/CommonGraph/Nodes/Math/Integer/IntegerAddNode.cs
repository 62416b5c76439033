/*
 * Declares the Math node labelled "Integer + Integer" for animation, condition-rule, conduit,
 * state and event graphs. Like the float adder it derives from ManyInOneOutNode, here with integer
 * inputs and an integer output, and it adds no fields.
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
    [DefaultName("Integer + Integer")]
    public sealed class IntegerAddNode : ManyInOneOutNode<IntegerInputSocket, IntegerOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.AddNodeDescription;

        public IntegerAddNode()
        {
        }

        public IntegerAddNode(IntegerAddNode other)
            : base(other)
        {
        }

        /// <summary>
        /// Copying happens only in the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new IntegerAddNode(this);
        }
    }
}
