/*
 * Declares a comparison node type with two Float inputs and one Boolean output, allowed in five
 * graph types under Comparison. It adds a resource-backed description and a Clone that goes
 * through its copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns true if first is less then second
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Comparison")]
    [DefaultName("Float < Float")]
    public sealed class FloatLtNode : TwoInOneOutNode<FloatInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.LtNodeDescription; }
        }

        public FloatLtNode()
        {

        }

        /// <summary>
        /// No fields are added here, so copying is left entirely to the base class.
        /// </summary>
        public FloatLtNode(FloatLtNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatLtNode(this);
        }


    }
}
