/*
 * Declares a node type with two Float inputs and one Float output, filed under Math with a default
 * name and allowed in five graph types. It adds only a description resource and a type-preserving
 * Clone.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns substraction of two Floats
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Float - Float")]
    public sealed class FloatSubNode : TwoInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.SubNodeDescription; }
        }

        public FloatSubNode()
        {

        }


        public FloatSubNode(FloatSubNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the copy keeps the concrete node type.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatSubNode(this);
        }


    }
}
