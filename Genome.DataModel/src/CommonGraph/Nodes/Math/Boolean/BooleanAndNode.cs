/*
 * Declares a node type with many Boolean inputs and one Boolean output. It is tagged for five
 * graph types combined with bitwise OR, the Logic Gates category and a default name, and it reads
 * its description from a resource string.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Boolean
{
    using Resources;
    using Sockets;
    using Attributes;
    

    /// <summary>
    /// Performs logical conjunction of Boolean values.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Logic Gates")]
    [DefaultName("AND Boolean")]
    public sealed class BooleanAndNode : ManyInOneOutNode<BooleanInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanAndNodeDescription; }
        }


        public BooleanAndNode()
        {

        }


        public BooleanAndNode(BooleanAndNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Builds the copy through the copy constructor, so the clone keeps the concrete node type.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanAndNode(this);
        }

    }
}
