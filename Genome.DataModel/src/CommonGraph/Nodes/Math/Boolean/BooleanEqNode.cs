/*
 * Declares a node type with two Boolean inputs and one Boolean output, filed under Logic Gates
 * with a default name and allowed in five graph types. Beyond its base, it adds only a description
 * text and cloning.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Boolean
{
    using Resources;
    using Sockets;
    using Attributes;
    

    /// <summary>
    /// Performs Logical Equality Comparison Between Two Boolean Values.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Logic Gates")]
    [DefaultName("EQUAL Boolean")]
    public sealed class BooleanEqNode : TwoInOneOutNode<BooleanInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanEqNodeDescription; }
        }


        public BooleanEqNode()
        {

        }


        /// <summary>
        /// Hands the source node to the base copy constructor, because this type holds no fields of
        /// its own to copy.
        /// </summary>
        public BooleanEqNode(BooleanEqNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanEqNode(this);
        }


    }
}
