/*
 * Declares a conversion node type with one Integer input and one Boolean output, allowed in five
 * graph types under Conversion. It supplies a resource-backed description and clones itself
 * through its copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;
  

    /// <summary>
    /// Performs a conversion Integer to Boolean.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToBoolean (Integer)")]
    public sealed class IntegerToBooleanNode : OneInOneOutNode<IntegerInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.IntegerToBooleanNodeDescription; }
        }


        public IntegerToBooleanNode()
        {

        }


        /// <summary>
        /// Copying is left to the base class, since this type adds no fields.
        /// </summary>
        public IntegerToBooleanNode(IntegerToBooleanNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new IntegerToBooleanNode(this);
        }

    }
}
