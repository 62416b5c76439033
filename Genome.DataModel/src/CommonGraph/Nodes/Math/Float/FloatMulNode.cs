/*
 * Declares a node type with a variable number of Float inputs and one Float output, filed under
 * Math with a default name. Beyond its base, it supplies only description text and cloning.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns multiplication of several Floats
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Float * Float")]
    public sealed class FloatMulNode : ManyInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.MulNodeDescription; }
        }

        public FloatMulNode()
        {

        }

        public FloatMulNode(FloatMulNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the copy stays a FloatMulNode.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatMulNode(this);
        }


    }
}
