/*
 * Declares the Math node labelled "Float + Float" for animation, condition-rule, conduit, state
 * and event graphs. It has no fields of its own, so its float input sockets and its float output
 * all come from ManyInOneOutNode.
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
    [DefaultName("Float + Float")]
    public sealed class FloatAddNode : ManyInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        public override string TextDescription => GraphItemsTextDescriptions.AddNodeDescription;

        public FloatAddNode()
        {
        }

        public FloatAddNode(FloatAddNode other)
            : base(other)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, so all copying happens in the base class.
        /// </summary>
        public override GraphItem Clone()
        {
            return new FloatAddNode(this);
        }
    }
}
