/*
 * Declares a node type that takes one Integer input and gives one Float output. It is filed under
 * Conversion with a default name, and beyond its base it adds only its description text and
 * cloning.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;
  

    /// <summary>
    /// Performs conversion from Integer to Float.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToFloat (Integer)")]
    public sealed class IntegerToFloatNode : OneInOneOutNode<IntegerInputSocket, FloatOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.IntegerToFloatNodeDescription; }
        }


        public IntegerToFloatNode()
        {

        }


        public IntegerToFloatNode(IntegerToFloatNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the copy keeps the concrete node type.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new IntegerToFloatNode(this);
        }

    }
}
