/*
 * Declares the Comparison node labelled "Float >= Float" for animation, condition-rule, conduit,
 * state and event graphs. Its two float inputs and its boolean output come from TwoInOneOutNode,
 * and it adds no fields.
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
    [DefaultName("Float >= Float")]
    public sealed class FloatGeNode : TwoInOneOutNode<FloatInputSocket, BooleanOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.GeNodeDescription;

        public FloatGeNode()
        {
        }

        public FloatGeNode(FloatGeNode other)
            : base(other)
        {
        }

        /// <summary>
        /// All copying is left to the base copy constructor.
        /// </summary>
        public override GraphItem Clone()
        {
            return new FloatGeNode(this);
        }
    }
}
