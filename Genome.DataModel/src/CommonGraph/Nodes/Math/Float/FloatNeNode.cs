/*
 * Declares a node type with two Float inputs and a Boolean output, listed under Comparison for
 * five graph types. Its members are the description resource, the constructors and a Clone that
 * keeps the concrete type.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns true if first is not equal to second
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Comparison")]
    [DefaultName("Float != Float")]
    public sealed class FloatNeNode : TwoInOneOutNode<FloatInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.FloatNeNodeDescription; }
        }


        public FloatNeNode()
        {

        }


        /// <summary>
        /// Passes the source to the base copy constructor, because this type has no fields of its
        /// own.
        /// </summary>
        public FloatNeNode(FloatNeNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatNeNode(this);
        }


    }
}
