/*
 * Declares a node type with one Boolean input and one Boolean output, filed under Logic Gates with
 * a default name and allowed in five graph types. The base class supplies the sockets, and this
 * type adds its description text and cloning.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Boolean
{
    using Resources;
    using Sockets;
    using Attributes;
    

    /// <summary>
    /// Performs a negation of Boolean value.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Logic Gates")]
    [DefaultName("NOT Boolean")]
    public sealed class BooleanNotNode : OneInOneOutNode<BooleanInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanNotNodeDescription; }
        }


        public BooleanNotNode()
        {

        }


        /// <summary>
        /// No fields are added here, so copying is left entirely to the base copy constructor.
        /// </summary>
        public BooleanNotNode(BooleanNotNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanNotNode(this);
        }


    }
}
