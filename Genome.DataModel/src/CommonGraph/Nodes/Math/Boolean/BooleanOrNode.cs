/*
 * Declares a node type with a variable number of Boolean inputs and one Boolean output, allowed in
 * five graph types and shown under Logic Gates. It supplies a resource-backed description and
 * clones itself through its copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Boolean
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Performs logical disjunction of Boolean values.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Logic Gates")]
    [DefaultName("OR Boolean")]
    public sealed class BooleanOrNode : ManyInOneOutNode<BooleanInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanOrNodeDescription; }
        }


        public BooleanOrNode()
        {

        }


        public BooleanOrNode(BooleanOrNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the result keeps the concrete node type.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanOrNode(this);
        }


    }
}
