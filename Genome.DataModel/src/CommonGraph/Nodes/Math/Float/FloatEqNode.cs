/*
 * Declares the Comparison node labelled "Float == Float", offered in animation, condition-rule,
 * conduit, state and event graphs. Two float inputs from TwoInOneOutNode feed a boolean output,
 * and the node has no fields of its own.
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
    [Category("Comparison")]
    [DefaultName("Float == Float")]
    public sealed class FloatEqNode : TwoInOneOutNode<FloatInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.FloatEqNodeDescription;

        public FloatEqNode()
        {
        }

        public FloatEqNode(FloatEqNode other)
            : base(other)
        {
        }

        /// <summary>
        /// Copying is left to the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new FloatEqNode(this);
        }
    }
}
