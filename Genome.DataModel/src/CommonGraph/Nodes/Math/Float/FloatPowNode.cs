/*
 * Declares the Math node labelled "Float ^ Float" for animation, condition-rule, conduit, state
 * and event graphs. TwoInOneOutNode supplies both float inputs and the float output, and this
 * class adds no fields.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    [GraphItemUsage(GraphTypes.AnimationGraph
                  | GraphTypes.ConditionRule
                  | GraphTypes.Conduit
                  | GraphTypes.State
                  | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Float ^ Float")]
    public sealed class FloatPowNode : TwoInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.PowNodeDescription;

        public FloatPowNode()
        {
        }

        public FloatPowNode(FloatPowNode other)
            : base(other)
        {
        }

        /// <summary>
        /// Leaves all copying to the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new FloatPowNode(this);
        }
    }
}
