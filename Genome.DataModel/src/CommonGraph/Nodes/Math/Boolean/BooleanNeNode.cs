/*
 * Declares a two-input Boolean node with a Boolean result, allowed in five graph types and listed
 * under Logic Gates. Its only members are a resource-backed description, the constructors and a
 * Clone that keeps the concrete type.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Boolean
{
    using Resources;
    using Sockets;
    using Attributes;
  

    /// <summary>
    /// Performs not equal comparison of two Boolean values.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Logic Gates")]
    [DefaultName("NOT EQUAL Boolean")]
    public sealed class BooleanNeNode : TwoInOneOutNode<BooleanInputSocket, BooleanOutputSocket>
    {

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BooleanNeNodeDescription; }
        }


        public BooleanNeNode()
        {

        }


        public BooleanNeNode(BooleanNeNode other)
            : base(other)
        {

        }

        /// <summary>
        /// Clones through the copy constructor, so the copy is still a BooleanNeNode and not a
        /// plain base node.
        /// </summary>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BooleanNeNode(this);
        }


    }
}
