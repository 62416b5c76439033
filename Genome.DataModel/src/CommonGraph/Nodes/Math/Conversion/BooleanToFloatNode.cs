/*
 * Declares a node type that takes one Boolean input and gives one Float output. It is listed in
 * the Conversion category for five graph types, and beyond its base it adds only a description
 * resource and cloning.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;
    

    /// <summary>
    /// Performs a conversion Boolean to Float.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToFloat (Boolean)")]
    public sealed class BooleanToFloatNode : OneInOneOutNode<BooleanInputSocket, FloatOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanToFloatNodeDescription; }
        }


        public BooleanToFloatNode()
        {

        }


        /// <summary>
        /// Copying is left to the base class, since this type declares no fields of its own.
        /// </summary>
        public BooleanToFloatNode(BooleanToFloatNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanToFloatNode(this);
        }

    }
}
