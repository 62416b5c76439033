/*
 * Declares a conversion node type with one Boolean input and one Integer output, usable in five
 * graph types under a default name. Its description comes from a resource string, and it clones
 * itself through its copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Performs a conversion Boolean to Integer.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToInteger (Boolean)")]
    public sealed class BooleanToIntegerNode : OneInOneOutNode<BooleanInputSocket, IntegerOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanToIntegerNodeDescription; }
        }


        public BooleanToIntegerNode()
        {

        }


        public BooleanToIntegerNode(BooleanToIntegerNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the copy stays a BooleanToIntegerNode.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanToIntegerNode(this);
        }

    }
}
